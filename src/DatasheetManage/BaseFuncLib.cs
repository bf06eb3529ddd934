/*
 * Static helpers for the datasheet tools. They write text files, build tab indents, and read
 * comma-separated key lists from a table's XML attributes. They also copy directory trees, hand
 * out a per-session counter, and read attributes with an empty-string fallback. The foreign-key
 * helpers treat TblMasterTbl, TblMasterFld and TblDetailFld as parallel lists that are matched by
 * position.
 */
using System;
using System.Web;
using System.IO;
using System.Text;
using System.Data.SqlClient;
using System.Xml;

namespace DatasheetManage
{
    public static class BaseFuncLib
    {
        #region CreateFile 通过字符串 创建指定文件
        /// <summary>
        /// CreateFile
        /// </summary>
        /// <param name="strFileName"></param>
        /// <param name="strContent"></param>
        public static void CreateFile(string strFileName, string strContent)
        {
            // Backslashes become the platform separator so Windows-style paths work elsewhere too.
            // Passing false overwrites any existing file. UTF8Encoding(true) writes a byte-order
            // mark at the start.
            StreamWriter sw = new StreamWriter(strFileName.Replace('\\', Path.DirectorySeparatorChar), false, new UTF8Encoding(true));
            sw.Write(strContent);
            sw.Close();
        }
        #endregion

        #region CreateTabs
        /// <summary>
        /// CreateTabs
        /// </summary>
        /// <param name="tabs"></param>
        /// <returns></returns>
        public static string CreateTabs(int tabs)
        {
            string strTabs = "";
            // For example, tabs = 3 gives "\t\t\t". A value of zero or less gives an empty string.
            for (int i = 0; i < tabs; i++) strTabs += "\t";
            return strTabs;
        }
        #endregion


        #region Get_Master_ForeignKeys
        /// <summary>
        /// Get_Master_ForeignKeys
        /// </summary>
        /// <param name="strMasterTable"></param>
        /// <param name="xml_table"></param>
        /// <returns></returns>
        public static string Get_Master_ForeignKeys(string strMasterTable, XmlNode xml_table)
        {
            string ForeignKeys = string.Empty;
            // Entry i of TblMasterTbl pairs with entry i of TblMasterFld. For example,
            // TblMasterTbl "Order,Order,Customer", TblMasterFld "OrderId,LineNo,CustId" and
            // strMasterTable "order" give "OrderId,LineNo". The match ignores case, and the result
            // is empty if no table matches.
            string[] mList = xml_table.Attributes["TblMasterTbl"].Value.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            string[] fList = xml_table.Attributes["TblMasterFld"].Value.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < mList.Length; i++)
            {
                if (mList[i].ToLower().Equals(strMasterTable.ToLower()))
                {
                    if (string.IsNullOrEmpty(ForeignKeys))
                        ForeignKeys = fList[i];
                    else
                        ForeignKeys = ForeignKeys + "," + fList[i];
                }
            }
            return ForeignKeys;
        }
        #endregion

        #region Get_Detail_ForeignKeys
        /// <summary>
        /// Get_Detail_ForeignKeys
        /// </summary>
        /// <param name="strMasterTable"></param>
        /// <param name="xml_table"></param>
        /// <returns></returns>
        public static string Get_Detail_ForeignKeys(string strMasterTable, XmlNode xml_table)
        {
            string ForeignKeys = string.Empty;
            string[] mList = xml_table.Attributes["TblMasterTbl"].Value.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            // Works the same way as Get_Master_ForeignKeys, but collects the paired entries from
            // TblDetailFld. These are the detail table's columns for the same master tables.
            string[] dList = xml_table.Attributes["TblDetailFld"].Value.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < mList.Length; i++)
            {
                if (mList[i].ToLower().Equals(strMasterTable.ToLower()))
                {
                    if (string.IsNullOrEmpty(ForeignKeys))
                        ForeignKeys = dList[i];
                    else
                        ForeignKeys = ForeignKeys + "," + dList[i];
                }
            }
            return ForeignKeys;
        }
        #endregion

        #region CopyDirectory 复制目录、文件夹
        /// <summary>
        /// CopyDirectory 复制目录
        /// </summary>
        /// <param name="srcDirectory">源目录</param>
        /// <param name="descDirectory">目标目录</param>
        public static void CopyDirectory(DirectoryInfo srcDirectory, DirectoryInfo descDirectory)
        {
            // Despite its name, srcPath is the target folder: a folder named after the source,
            // created inside descDirectory. It is created before any files are copied, so an empty
            // source folder still appears in the copy.
            string srcPath = Path.Combine(descDirectory.FullName, srcDirectory.Name);
            if (!Directory.Exists(srcPath))
                Directory.CreateDirectory(srcPath);
            //:这行原来没有,后来发现如果下面的文件夹中是空，则不会创建文件夹
            foreach (System.IO.FileInfo file in srcDirectory.GetFiles())
                File.Copy(file.FullName, Path.Combine(srcPath, file.Name), true);

            System.IO.DirectoryInfo descDir = new DirectoryInfo(srcPath);
            // Each subfolder is copied recursively into the new target folder, so the whole tree
            // is reproduced with existing files overwritten.
            foreach (System.IO.DirectoryInfo sourceDir in srcDirectory.GetDirectories())
            {
                // 复制文件夹到指定路径 

                CopyDirectory(sourceDir, descDir);


            }
        }
        #endregion

        #region GetTempNumber 获取 随机 XmlName
        /// <summary>
        /// GetTempNumber
        /// </summary>
        /// <returns></returns>
        public static string GetTempNumber()
        {
            // The counter lives in the session. It resets to 0 when missing or above 10000, and is
            // then incremented, so values run from 1 to 10001. For example, a stored 10000 becomes
            // 10001; on the next call 10001 is over the limit, resets, and 1 is returned.
            if (HttpContext.Current.Session["DataSheetNumber"] == null || (int)HttpContext.Current.Session["DataSheetNumber"] > 10000) HttpContext.Current.Session["DataSheetNumber"] = 0;
            HttpContext.Current.Session["DataSheetNumber"] = (int)HttpContext.Current.Session["DataSheetNumber"] + 1;
            return HttpContext.Current.Session["DataSheetNumber"].ToString();
        }
        #endregion

        #region GetAttributeValue 获取节点属性
        /// <summary>
        /// GetAttributeValue
        /// </summary>
        /// <param name="node"></param>
        /// <param name="strName"></param>
        /// <returns></returns>
        public static string GetAttributeValue(XmlNode node, string strName)
        {
            // Both a null node and a missing attribute give "", so callers cannot tell these apart
            // from an empty value.
            if (node == null) return "";
            XmlAttribute attr = node.Attributes[strName];
            if (attr == null) return "";
            return attr.Value;
        }
        #endregion
    }
}
