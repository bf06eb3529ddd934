/*
 * Answers per-user permission questions about info-center documents and carries out reading,
 * logging, publishing, editing, deleting, copying and moving of them. An instance comes from
 * Instance, which takes the data context, the current personnel and the member list from
 * Directory.Instance, and every later method works against that state. Access rests on
 * IsHavePopedom, which combines directory rights with the document's publisher and its purview
 * rows. GetDocumentById returns null for any document the user may not read, and most lookups
 * build on it. Write operations check rights first and throw on refusal. They then hand the
 * database change to Manage and write an event-log entry carrying the request's REMOTE_ADDR;
 * publish, update, copy and move also add a modify-log row for the current user.
 */
namespace Applications.InfoCenter
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Data;
    using System.Data.SqlClient;

    using System.Diagnostics;


    using System.Web;
    using System.Web.UI;
    using System.Web.SessionState;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

    using static Share;

    public class Document
    {
        /// <summary>
        /// Name of the sub-folder under a document's storage folder that holds its body file;
        /// GetContentPathById appends it with a trailing slash.
        /// </summary>
        internal const string ContentFolderName = "Content";
        /// <summary>
        /// Name of the sub-folder under a document's storage folder that holds its attachments;
        /// GetAccessoryPathById appends it with a trailing slash.
        /// </summary>
        internal const string AccessoryFolderName = "Accessory";
        /// <summary>
        /// Folder name passed to Share.IO.GetAccessoryRelativePath, so every document's storage
        /// path is built under it.
        /// </summary>
        internal const string FolderName = "InfoCenter";
        private Directory directory;
        /// <summary>
        /// Shared by all queries in this class; it is the same object the directory handed over in
        /// Instance. Move is the one place that opens a separate context.
        /// </summary>
        internal DataClassesDataContext dataContext;
        private JALSALIA.Members.Personnel personnel;
        /// <summary>
        /// Identifiers tied to the current user, held as strings; IsHavePopedom intersects them
        /// with a document's purview member IDs.
        /// </summary>
        private string[] memberList;

        #region 公共静态属性
        /// <summary>
        /// Every get builds a fresh Document and copies the directory, data context, personnel and
        /// member list from Directory.Instance, so the object reflects whatever user state the
        /// directory holds at that moment.
        /// </summary>
        public static Document Instance
        {
            get
            {
                Document document = new Document();
                document.directory = Directory.Instance;
                document.dataContext = document.directory.dataContext;
                document.personnel = document.directory.personnel;
                document.memberList = document.directory.memberList;
                return document;
            }
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// 确定本文档当前用户是否有某一权限
        /// </summary>
        /// <param name="id">文档id</param>
        /// <param name="popedom">查询的权限</param>
        /// <returns></returns>
        public bool IsHavePopedom(Guid id, Popedom popedom)
        {
            // Loaded directly, not through GetDocumentById, because GetDocumentById itself calls
            // this method.
            App_Info_Document document = dataContext.App_Info_Document.Where(d => d.ID.Equals(id)).FirstOrDefault();
            string[] purviews;
            if (document != null)
            {
                // A directory manager gets every document right, whichever popedom is asked for.
                if (directory.IsHavePopedom(document.DirID, Directory.Popedom.DirManage))
                {
                    return true;
                }
                // Without read rights on the directory, nothing is granted, and the method falls
                // through to false.
                if (directory.IsHavePopedom(document.DirID, Directory.Popedom.DirRead))
                {
                    // The publisher of a document in a readable directory gets both DocRead and
                    // DocManage.
                    if (document.promulgator.Equals(personnel.ID)) return true;
                    // For anyone else only DocRead can succeed, so a non-publisher, non-manager
                    // always gets false for DocManage.
                    if (popedom == Popedom.DocRead)
                    {
                        // Member GUIDs are turned into strings so they can be compared with
                        // memberList by plain string equality; both sides must use the same text
                        // form.
                        purviews = dataContext.App_Info_Purview.Where(p => p.InfoID.Equals(id)).Select(p => p.MemberID).ToArray().Select(p => p.ToString()).ToArray();
                        // An empty purview list opens the document to every directory reader.
                        // Otherwise one shared member ID suffices: for example, purview rows {A,
                        // B} and memberList {B, C} intersect on B, so read is granted.
                        if (purviews.Length == 0 || memberList.Intersect(purviews).Count() > 0)
                        {
                            return true;
                        }
                    }
                }

            }
            return false;
        }

        /// <summary>
        /// 获取文档阅读次数
        /// </summary>
        /// <param name="id">文档id</param>
        /// <returns>文档阅读次数</returns>
        public int GetReadLogCountById(Guid id)
        {
            // Returns 0 both for a missing document and for one the user may not read, because
            // GetDocumentById yields null in both cases.
            App_Info_Document document = GetDocumentById(id);
            if (document == null) return 0;
            return dataContext.App_Info_ReadLog.Where(r => r.InfoID.Equals(id)).Count();
        }

        /// <summary>
        /// 根据文档id，获取文档文件内容绝对路径
        /// </summary>
        /// <param name="id">文档id</param>
        /// <returns></returns>
        public string GetContentPathById(Guid id)
        {
            // An unreadable or missing document gives String.Empty rather than a path.
            App_Info_Document document = GetDocumentById(id);
            if (document == null) return String.Empty;
            // The path depends on the document's PDate and ID via
            // Share.IO.GetAccessoryRelativePath, then "Content/" is appended; GetContentFile adds
            // the file name to it.
            return Share.IO.GetAccessoryRelativePath(document.PDate, FolderName, document.ID.ToString()) + ContentFolderName + "/";
        }

        /// <summary>
        /// 根据文档id，获取文档附件所在目录绝对路径
        /// </summary>
        /// <param name="id">文档id</param>
        /// <returns></returns>
        public string GetAccessoryPathById(Guid id)
        {
            App_Info_Document document = GetDocumentById(id);
            if (document == null) return String.Empty;
            // Same base path as the content folder, but ending in "Accessory/".
            return Share.IO.GetAccessoryRelativePath(document.PDate, FolderName, document.ID.ToString()) + AccessoryFolderName + "/";
        }

        /// <summary>
        /// 获取文档阅读记录
        /// </summary>
        /// <param name="id">文档id</param>
        /// <returns>文档阅读记录</returns>
        public IQueryable<App_Info_ReadLog> GetReadLogById(Guid id)
        {
            App_Info_Document document = GetDocumentById(id);
            if (document == null) return null;
            // Read logs are shown only to a document manager (directory manager or publisher). The
            // query is returned unexecuted and runs against dataContext when enumerated.
            if (IsHavePopedom(document.ID, Popedom.DocManage))
            {
                return dataContext.App_Info_ReadLog.Where(r => r.InfoID.Equals(id));
            }
            // Null here means "no right", which callers cannot tell apart from "no document".
            return null;
        }

        /// <summary>
        /// 获取文档修改记录
        /// </summary>
        /// <param name="id">文档id</param>
        /// <returns>文档修改记录</returns>
        public IQueryable<App_Info_ModifyLog> GetModifyLogById(Guid id)
        {
            App_Info_Document document = GetDocumentById(id);
            if (document == null) return null;
            // Same DocManage gate and deferred query as GetReadLogById, over the modify log.
            if (IsHavePopedom(document.ID, Popedom.DocManage))
            {
                return dataContext.App_Info_ModifyLog.Where(r => r.InfoID.Equals(id));
            }
            return null;
        }

        /// <summary>
        /// 根据文档id查询文档
        /// </summary>
        /// <param name="id">文档id</param>
        /// <returns>文档数据集</returns>
        public App_Info_Document GetDocumentById(Guid id)
        {
            // The permission check runs first and loads the row once itself; the row is then
            // queried again for the return value.
            if (IsHavePopedom(id, Popedom.DocRead))
            {
                return dataContext.App_Info_Document.Where(d => d.ID.Equals(id)).FirstOrDefault();
            }
            return null;
        }

        /// <summary>
        /// 以数组获取文档允许阅读人员id列表
        /// </summary>
        /// <param name="id">文档id</param>
        /// <returns>文档权限</returns>
        public Guid[] GetDocumentPurviewById(Guid id)
        {
            // Only managers may see the purview list; others get an empty array rather than null.
            if (IsHavePopedom(id, Popedom.DocManage))
            {
                return dataContext.App_Info_Purview.Where(d => d.InfoID.Equals(id)).Select(m => m.MemberID).ToArray();
            }
            return new Guid[] { };
        }

        /// <summary>
        /// 确定文档是否已读
        /// </summary>
        /// <param name="id">文档id</param>
        /// <returns>文档是否已读</returns>
        public bool IsRead(Guid id)
        {
            App_Info_Document document = GetDocumentById(id);
            if (document == null) return false;
            if (IsHavePopedom(document.ID, Popedom.DocRead))
            {
                // True when at least one read-log row pairs this document with the current user's
                // ID.
                return dataContext.App_Info_ReadLog.Where(r => r.InfoID.Equals(id) && r.UserID.Equals(personnel.ID)).Count() > 0;
            }
            return false;
        }

        /// <summary>
        /// 插入文档阅读记录(当前进程用户)
        /// </summary>
        /// <param name="id">文档id</param>
        public void InsertReadInfo(Guid id)
        {
            // Records a read by the current user; this method does no permission check of its own.
            Manage.InsertDocumentReadInfo(id, personnel.ID, personnel.Name);
        }

        /// <summary>
        /// 新增文档修改记录(当前进程用户)
        /// </summary>
        /// <param name="id">操作对象GUID</param>
        public void InsertModifyLog(Guid id)
        {
            Manage.InsertDocumentModifyLog(id, personnel.ID, personnel.Name);
        }

        /// <summary>
        /// 发布文档
        /// </summary>
        /// <param name="DirId">所属目录ID</param>
        /// <param name="title">文档标题</param>
        /// <param name="index">内容索引</param>
        /// <param name="author">文档作者</param>
        /// <param name="source">内容来源</param>
        /// <param name="purview">允许阅读者</param>
        /// <param name="disabledDate">失效时间</param>
        /// <param name="saveLocus">存放位置</param>
        /// <param name="content">文档内容</param>
        /// <returns></returns>
        public Guid Insert(Guid DirId, String title, String index, String author, String source, string purview, DateTime disabledDate, String saveLocus, String texttype, String content, String contentText, String contentPath, String accessoryPath)
        {
            // Publishing needs DocRelease on the target directory; without it an Exception is
            // thrown before anything is written.
            if (!directory.IsHavePopedom(DirId, Directory.Popedom.DocRelease))
            {
                throw new Exception("拒绝的权限！");
            }
            // The current user is stored as promulgator, which makes them the publisher that
            // IsHavePopedom later grants read and manage rights to.
            Guid docid = Manage.InsertDocument(DirId, title, index, author, source, personnel.ID, personnel.Name, purview, disabledDate, saveLocus, texttype, content, contentText, contentPath, accessoryPath);
            InsertModifyLog(docid);
            // HttpContext.Current must exist, so this method has to run inside a web request.
            JALSALIA.Extensions.EventLog.InsertLog(new JALSALIA.EventLog.Log
            {
                Computer = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"],
                Data = String.Format("在“{0}”目录下发布文档“{1}”(ID:{2})！\r\n\r\n", directory.GetTitleById(DirId), title.Trim(), docid),
                Level = System.Diagnostics.EventLogEntryType.Information,
                Opcode = "新增",
                TimeCreated = System.DateTime.Now,
                Title = "信息中心",
                UserName = personnel.Name
            });
            return docid;
        }

        /// <summary>
        /// 修改文档
        /// </summary>
        /// <param name="id">要修改的文档id</param>
        /// <param name="title">要修改的文档新标题</param>
        /// <param name="index">要修改的文档新关键词</param>
        /// <param name="author">要修改的文档新作者</param>
        /// <param name="source">要修改的文档新来源</param>
        /// <param name="purview">要修改的文档新权限列表</param>
        /// <param name="disabledDate">要修改的文档新失效时间</param>
        /// <param name="saveLocus">要修改的文档新存放位置</param>
        /// <param name="content">要修改的文档新内容</param>
        public void Update(Guid id, String title, String index, String author, String source, String purview, DateTime disabledDate, String saveLocus, String texttype, String content, String contentText)
        {
            // DocManage implies DocRead here, so the GetDocumentById call below finds the row once
            // this check passes.
            if (!IsHavePopedom(id, Popedom.DocManage))
            {
                throw new Exception("拒绝的权限！");
            }
            App_Info_Document document = GetDocumentById(id);
            // Old title and directory are captured before the update so the event-log text can
            // show the name before and after.
            String OldName = document.Title;
            Guid DirId = document.DirID;
            // The update does not change the directory, so the DirId read above is still where the
            // document lives.
            Manage.UpdateDocument(id, title, index, author, source, purview, disabledDate, saveLocus, texttype, content, contentText);
            InsertModifyLog(id);
            JALSALIA.Extensions.EventLog.InsertLog(new JALSALIA.EventLog.Log
            {
                Computer = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"],
                Data = String.Format("修改“{0}”目录下文档“{1}”为“{2}”(ID:{3})！\r\n\r\n", directory.GetTitleById(DirId), OldName, title.Trim(), id),
                Level = System.Diagnostics.EventLogEntryType.Information,
                Opcode = "修改",
                TimeCreated = System.DateTime.Now,
                Title = "信息中心",
                UserName = personnel.Name
            });
        }

        /// <summary>
        /// 删除文档
        /// </summary>
        /// <param name="id">文档id</param>
        public void Delete(Guid id)
        {
            if (!IsHavePopedom(id, Popedom.DocManage))
            {
                throw new Exception("拒绝的权限！");
            }
            // Title and directory are read before Manage.DeleteDocument runs, because afterwards
            // the row can no longer be fetched for the log.
            App_Info_Document document = GetDocumentById(id);
            String Title = document.Title;
            Guid DirId = document.DirID;
            Manage.DeleteDocument(id);
            JALSALIA.Extensions.EventLog.InsertLog(new JALSALIA.EventLog.Log
            {
                Computer = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"],
                Data = String.Format("删除“{0}”目录下的文档“{1}”(ID:{2})！\r\n\r\n", directory.GetTitleById(DirId), Title, id),
                Level = System.Diagnostics.EventLogEntryType.Information,
                Opcode = "删除",
                TimeCreated = System.DateTime.Now,
                Title = "信息中心",
                UserName = personnel.Name
            });
        }

        /// <summary>
        /// 删除多个文档
        /// </summary>
        /// <param name="ids">要删除的文档id数列</param>
        public void Delete(Guid[] ids)
        {
            // Every ID is checked before any deletion, so one refused ID throws and deletes none
            // of the batch.
            foreach (var id in ids)
            {
                if (!IsHavePopedom(id, Popedom.DocManage))
                {
                    throw new Exception("拒绝的权限！");
                }
            }
            StringBuilder log = new StringBuilder();
            // Builds one log line per document, in the form "(directory title)document title(id)".
            // An empty array leaves only the header text in the log.
            foreach (var id in ids)
            {
                var document = GetDocumentById(id);
                log.AppendLine("(" + directory.GetTitleById(document.DirID) + ")" + document.Title + "(" + document.ID.ToString() + ")");
            }
            Manage.DeleteDocument(ids);
            JALSALIA.Extensions.EventLog.InsertLog(new JALSALIA.EventLog.Log
            {
                Computer = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"],
                Data = "批量删除以下文档:\r\n\r\n" + log.ToString(),
                Level = System.Diagnostics.EventLogEntryType.Information,
                Opcode = "删除",
                TimeCreated = System.DateTime.Now,
                Title = "信息中心",
                UserName = personnel.Name
            });
        }

        /// <summary>
        /// 复制某一文档中所有内容到指定目录下(使用默认权限)
        /// </summary>
        /// <param name="DocId">要复制的文档id</param>
        /// <param name="DirId">要复制的目录id</param>
        /// <returns>复制后的文档ID</returns>
        public Guid Copy(Guid DocId, Guid DirId)
        {
            // Copying needs only read rights on the source, plus DocRelease on the target
            // directory.
            if (!IsHavePopedom(DocId, Popedom.DocRead))
            {
                throw new Exception("缺少文档阅读权！");
            }
            if (!directory.IsHavePopedom(DirId, Directory.Popedom.DocRelease))
            {
                throw new Exception("缺少目录的文档发布权！");
            }
            App_Info_Document document = GetDocumentById(DocId);
            String OldDirTitle = directory.GetTitleById(document.DirID);
            String NewDirTitle = directory.GetTitleById(DirId);
            // Latest modify-log row of the source, which is replayed onto the copy with its
            // original date.
            var model = dataContext.App_Info_ModifyLog.Where(r => r.InfoID.Equals(DocId)).OrderByDescending(m => m.ModifiedDate).FirstOrDefault();
            var content = string.Empty;
            var texttype = string.Empty;
            // WORD and EXCEL copies carry the body file path returned by GetContentFile (empty if
            // the file is absent). Every other type, including unknown values, is stored as HTML
            // with the row's Content. Type names compare case-insensitively.
            if (TextType.WORD.ToString().Equals(document.TextType, StringComparison.OrdinalIgnoreCase))
            {
                content = GetContentFile(document.ID);
                texttype = TextType.WORD.ToString();
            }
            else if (TextType.EXCEL.ToString().Equals(document.TextType, StringComparison.OrdinalIgnoreCase))
            {
                content = GetContentFile(document.ID);
                texttype = TextType.EXCEL.ToString();
            }
            else
            {
                texttype = TextType.HTML.ToString();
                content = document.Content;
            }
            // The copy is published by the current user. Its purview is the source's member IDs
            // joined with ";", and it receives the source's content and accessory folder paths.
            Guid NewDocId = Manage.InsertDocument(DirId, document.Title, document.Index, document.author, document.Source, personnel.ID, personnel.Name, String.Join(";", dataContext.App_Info_Purview.Where(p => p.InfoID.Equals(DocId)).Select(p => p.MemberID).ToArray().Select(p => p.ToString()).ToArray()), document.DisabledDate, document.SaveLocus, texttype, content, document.ContentText, GetContentPathById(DocId), GetAccessoryPathById(DocId));
            if (model != null)
            {
                Manage.InsertDocumentModifyLog(NewDocId, model.UserID, model.ModifiedPersonName, model.ModifiedDate);
            }
            // A second modify row marks the copy itself, after the replayed one.
            Manage.InsertDocumentModifyLog(NewDocId, personnel.ID, personnel.Name);
            JALSALIA.Extensions.EventLog.InsertLog(new JALSALIA.EventLog.Log
            {
                Computer = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"],
                Data = String.Format("把“{0}”(ID:{1})目录下的“{2}”(ID:{3})文档复制到“{4}”(ID:{5})目录下(新ID:{6})！", OldDirTitle, document.DirID, document.Title, DocId, NewDirTitle, DirId, NewDocId),
                Level = System.Diagnostics.EventLogEntryType.Information,
                Opcode = "增加",
                TimeCreated = System.DateTime.Now,
                Title = "信息中心",
                UserName = personnel.Name
            });
            return NewDocId;
        }

        /// <summary>
        /// 移动某一文档中所有内容到指定目录下
        /// </summary>
        /// <param name="DocId">要移动的文档id</param>
        /// <param name="DirId">要移动的目录id</param>
        public void Move(Guid DocId, Guid DirId)
        {
            // Moving requires managing the document and DocRelease on the destination directory.
            if (!IsHavePopedom(DocId, Popedom.DocManage))
            {
                throw new Exception("缺少文档管理权！");
            }
            if (!directory.IsHavePopedom(DirId, Directory.Popedom.DocRelease))
            {
                throw new Exception("缺少目录的文档发布权！");
            }
            // The row is loaded and tracked in its own context, so SubmitChanges writes only the
            // DirID change and the shared dataContext is left as it was.
            using (DataClassesDataContext dataContextNew = new DataClassesDataContext())
            {
                App_Info_Document document = dataContextNew.App_Info_Document.Where(d => d.ID == DocId).FirstOrDefault();
                String OldDirTitle = directory.GetTitleById(document.DirID);
                String NewDirTitle = directory.GetTitleById(DirId);
                Guid OldDirId = document.DirID;
                // The old directory ID and both titles are taken before this assignment so the log
                // can name source and target.
                document.DirID = DirId;
                dataContextNew.SubmitChanges();
                Manage.InsertDocumentModifyLog(DocId, personnel.ID, personnel.Name);
                JALSALIA.Extensions.EventLog.InsertLog(new JALSALIA.EventLog.Log
                {
                    Computer = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"],
                    Data = String.Format("把“{0}”(ID:{1})目录下的“{2}”(ID:{3})文档移动到“{4}”(ID:{5})目录下！", OldDirTitle, OldDirId, document.Title, DocId, NewDirTitle, DirId),
                    Level = System.Diagnostics.EventLogEntryType.Information,
                    Opcode = "修改",
                    TimeCreated = System.DateTime.Now,
                    Title = "信息中心",
                    UserName = personnel.Name
                });
            }
        }

        /// <summary>
        /// 获取文档中所有内容
        /// </summary>
        /// <param name="id">文档id</param>
        /// <returns>取文档中所有内容</returns>
        public String GetContentFile(Guid id)
        {
            App_Info_Document document = GetDocumentById(id);
            String RelativePath = GetContentPathById(id);
            // WORD and EXCEL bodies are stored as "content.mht" in the content folder. For other
            // types no file name is appended, so the existence check is made on the folder path
            // itself.
            if (TextType.WORD.ToString().Equals(document.TextType, StringComparison.OrdinalIgnoreCase))
            {
                RelativePath += "content.mht";
            }
            else if (TextType.EXCEL.ToString().Equals(document.TextType, StringComparison.OrdinalIgnoreCase))
            {
                RelativePath += "content.mht";
            }
            // Returns the relative path, not the file's text, and only when the file exists on
            // disk.
            if (File.Exists(IO.GetAbsolutePath(RelativePath)))
            {
                return RelativePath;
            }
            return String.Empty;
        }
        #endregion

        /// <summary>
        /// 公共结构体
        /// </summary>
        public struct Descriptor
        {
            /// <summary>
            /// 书签根
            /// </summary>
            public const string Item = "Document";
            /// <summary>
            /// 记录属性:ID
            /// </summary>
            public const string ID = "ID";
            /// <summary>
            /// 记录属性:Title
            /// </summary>
            public const string Title = "Title";

        }

        /// <summary>
        /// 文档权限枚举
        /// </summary>
        public enum Popedom
        {
            /// <summary>
            /// 文档查看权限
            /// </summary>
            DocRead,
            /// <summary>
            /// 文档管理权限
            /// </summary>
            DocManage
        }

        /// <summary>
        /// 文档内容类型
        /// </summary>
        public enum TextType
        {
            /// <summary>
            /// HTML类型文档
            /// </summary>
            HTML,
            /// <summary>
            /// WORD类型文档
            /// </summary>
            WORD,
            /// <summary>
            /// EXCEL类型文档
            /// </summary>
            EXCEL
        }
    }
}
