/*
 * Builds the relative folders where a workflow instance's attachments are stored and turns a
 * stored attachment list into HTML download links. GetBasePath chooses the folder, the suffix
 * helpers append a subfolder name to it, and GetAccessoryList resolves each stored relative path
 * against the file system, listing only files that exist.
 */
using System;
using System.Web;
using System.IO;

using JALSALIA.Workflow;

namespace JALSALIA.Extensions.Workflow
{
	public static class FileSystemUtility
	{
        /// <summary>
        /// For an existing instance the folder is keyed by the first task's receive time (the
        /// current time when there is no first task), the flow name and the converted instance key.
        /// With no instance it returns a temporary folder for the member id in the session, which
        /// must be present or ToString throws.
        /// </summary>
        public static string GetBasePath(this FlowInstance thisFlowInstance)
		{
            if (thisFlowInstance != null)
            {
                DateTime receiveDatetime = DateTime.Now;

                if (thisFlowInstance.FirstTask != null)
                {
                    receiveDatetime = thisFlowInstance.FirstTask.ReceiveDatetime;
                }

                return Share.IO.GetAccessoryRelativePath(receiveDatetime,
                                                        thisFlowInstance.Flow.Name,
                                                        FrameworkUtility.ConvertMasterDataSetPrimaryKeyValue(thisFlowInstance.Flow,
                                                        thisFlowInstance.Id.ToString()));
            }
            else
            {
                return Share.IO.GetNewTempRelativePath(HttpContext.Current.Session["memid"].ToString());
            }
		}


        /// <summary>
        /// The suffix is appended with no separator: a base path of "x/" gives "x/files", so the
        /// base must already end in one. Returns the same value as GetFilesPath.
        /// </summary>
        public static string GetAccessoriesPath(string basePath)
        {
            return basePath + "files";
        }

        /// <summary>
        /// 获取流程表单附件文件路径
        /// </summary>
        /// <returns>The files path.</returns>
        public static string GetFilesPath(string basePath)
		{
			return basePath + "files";
		}

        /// <summary>
        /// 获取环节公共文件路径
        /// </summary>
        /// <returns>The keeps path.</returns>
        public static string GetKeepsPath(string basePath)
        {
            return basePath + "keeps";
        }

        /// <summary>
        /// 通过附件字符串格式化为电子表单可识别的格式
        /// </summary>
        /// <param name="Accessories">附件ID列表</param>
        /// <returns></returns>
        public static string GetAccessoryList(string Accessories)
        {
            string downloadList = String.Empty;
            // Only the text before the first colon is used; that part is split on '|' with empty
            // entries dropped, so "a.doc||b.pdf:rest" yields the two paths a.doc and b.pdf.
            if (!String.IsNullOrEmpty(Accessories))
            {
                string[] strAccessories = Accessories.Split(new string[] { ":" }, StringSplitOptions.None);
                string[] accessories = new string[0];

                if (strAccessories.Length > 0)
                {
                    accessories = strAccessories[0].Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
                }

                string filePath;
                string relativePath;
                FileInfo file;
                foreach (string str in accessories)
                {
                    relativePath = str;
                    filePath = Share.IO.GetAbsolutePath(relativePath);
                    // Paths whose file does not exist are skipped without notice; each remaining
                    // link shows the file name, opens the download URL in a new window, and is
                    // separated from the previous one by four non-breaking spaces.
                    if (File.Exists(filePath))
                    {
                        file = new FileInfo(filePath);
                        if (String.IsNullOrEmpty(downloadList))
                            downloadList = downloadList + "<a target=\"_blank\" href=\"" + Share.IO.GetDownloadUrl(relativePath) + "\">" + file.Name + "</a>";
                        else
                            downloadList = downloadList + "&nbsp;&nbsp;&nbsp;&nbsp;<a target=\"_blank\" href=\"" + Share.IO.GetDownloadUrl(relativePath) + "\">" + file.Name + "</a>";
                    }
                }
            }

            // When nothing was listed a single non-breaking space is returned instead of an empty
            // string, so the caller always gets visible content.
            if (String.IsNullOrEmpty(downloadList))
                downloadList = "&nbsp;";

            return downloadList;
        }
	}
}
