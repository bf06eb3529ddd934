/*
 * Builds and caches, for each signed-in user, a permission-filtered view of a shared directory
 * tree for the archives center, then answers directory, document and management requests against
 * that view. The Instance getter copies only the directories the user may read into a private XML
 * tree. Each copied directory is stamped with boolean attributes for its other permissions. Query
 * methods read that copy, and document queries join the copy's directory IDs with database tables
 * through LINQ. Management methods check permissions on the copy, hand the change to Manage, and
 * then write an event log entry; none of them edits xmlElement themselves.
 */
namespace Applications.ArchivesCenter
{
	using System;
	using System.Data;
	using System.Linq;
	using System.Web;
	using System.Xml.Linq;
	using System.Xml.XPath;
	using System.Collections.Generic;
	using System.Security;
	using System.Diagnostics;
    using static Share;
    using JALSALIA;
    using JALSALIA.Extensions;
    using JALSALIA.Members;
    using JALSALIA.EventLog;

	public class Directory 
    {
        
        /// <summary>
        /// Names of the Directory element and its attributes, shared by the source tree and the
        /// per-user copy; the last four also name the permission attributes.
        /// </summary>
        public struct Descriptor 
        {
            public const string Item = "Directory";
            public const string ID = "ID";
            public const string Title = "Title";
            public const string Code = "Code";
            public const string ChildDirAppend = "ChildDirAppend";
            public const string DirManage = "DirManage";
            public const string DirRead = "DirRead";
            public const string DocRelease = "DocRelease";
        }

        /// <summary>
        /// Each value maps to a Descriptor attribute name through GetDescriptorByPopedom.
        /// </summary>
        public enum Popedom : int
        {
            DirRead = 0,
            ChildDirAppend = 1,
            DirManage = 2,
            DocRelease = 3,
        }

        /// <summary>
        /// Any integer cast to Popedom outside the four defined values falls to default and yields
        /// string.Empty, e.g. (Popedom)7.
        /// </summary>
        public static string GetDescriptorByPopedom(Popedom popedom)
        {
            switch (popedom)
            {
                case Popedom.ChildDirAppend:
                    return Descriptor.ChildDirAppend;
                case Popedom.DirManage:
                    return Descriptor.DirManage;
                case Popedom.DirRead:
                    return Descriptor.DirRead;
                case Popedom.DocRelease:
                    return Descriptor.DocRelease;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Key under which the built Directory is stored in the user's cache, so each user's
        /// session reuses one instance.
        /// </summary>
        internal const string CacheKey = "ArchivesCenter";

        /// <summary>
        /// Object tracking is turned off in the constructor, so this LINQ to SQL context serves
        /// queries only and cannot submit changes.
        /// </summary>
        internal DataClassesDataContext dataContext;

        /// <summary>
        /// The user whose permissions shaped xmlElement; its Name is written as UserName in every
        /// log entry.
        /// </summary>
        internal Personnel personnel = null;

        /// <summary>
        /// String IDs of the user and of every enclosing element in the member and role XML, used
        /// both for Manage.IsHavePopedom and, parsed to Guids, for document purview checks.
        /// </summary>
        internal string[] memberList;

        /// <summary>
        /// Root of the per-user copy: it has the source root's name but no attributes, and its
        /// Directory descendants carry ID, Title, Code and the three boolean permissions; read
        /// permission is implied by presence.
        /// </summary>
        internal XElement xmlElement = null;

        /// <summary>
        /// Private, so instances come only from Instance, which also fills the remaining fields.
        /// </summary>
        private Directory() 
        {
            this.dataContext = new DataClassesDataContext();
            this.dataContext.ObjectTrackingEnabled = false;
        }
        
        /// <summary>
        /// 获得当前服务实例。
        /// </summary>
        public static Directory Instance
        {
            get
            {
                // The session must hold an OnLineUser under "OnLineUser", otherwise user is null
                // and the next line throws.
                OnLineUser user = HttpContext.Current.Session["OnLineUser"] as OnLineUser;
                if (!user.Cache.Contains(CacheKey))
                {
                    var tmpDirectory = new Directory();
                    tmpDirectory.personnel = user.Personnel;
                    // Wraps Members and Roles under a temporary root, finds each element whose ID
                    // equals the user's ID, and climbs to all ancestors that have an ID; e.g. the
                    // user inside an element with ID A inside one with ID B gives the user's ID, A
                    // and B, duplicates removed.
                    tmpDirectory.memberList = new XElement("Root", JALSALIA.Extensions.Member.Members, JALSALIA.Extensions.Member.Roles).DescendantsAndSelf().Where(m => m.Attribute("ID") != null && m.Attribute("ID").Value.Equals(tmpDirectory.personnel.ID.ToString())).AncestorsAndSelf().Where(m => m.Attribute("ID") != null).Select(m => m.Attribute("ID").Value).Distinct().ToArray();
                    XElement dirElement = Manage.tmpDirectoryXElement;
                    tmpDirectory.xmlElement = new XElement(dirElement.Name);
                    XElement xml = tmpDirectory.xmlElement;
                    // Walks the source tree level by level: first all top-level Directory
                    // elements, then all their Directory children, and so on, so a parent's copy
                    // already exists before its children are visited.
                    for (var xdes = dirElement.Elements(Descriptor.Item); xdes.Count() > 0; xdes = xdes.Elements(Descriptor.Item))
                        foreach (XElement x in xdes)
                        {
                            // Top-level directories attach to the root; otherwise xml is reused
                            // when it is already the parent's copy, else the parent's copy is
                            // searched for, giving null when the parent was not readable.
                            if (x.Parent.Attribute(Descriptor.ID) == null) xml = tmpDirectory.xmlElement;
                            else if (xml == null || xml.Attribute(Descriptor.ID) == null || !xml.Attribute(Descriptor.ID).Value.Equals(x.Parent.Attribute(Descriptor.ID).Value))
                                xml = tmpDirectory.xmlElement.DescendantsAndSelf(Descriptor.Item).Where(d => d.Attribute(Descriptor.ID).Value.Equals(x.Parent.Attribute(Descriptor.ID).Value)).FirstOrDefault();
                            // A directory whose parent was dropped is dropped too, even if
                            // readable, so one unreadable directory hides its whole subtree.
                            if (xml != null && Manage.IsHavePopedom(x, tmpDirectory.memberList, Popedom.DirRead)) xml.Add(new XElement(Descriptor.Item, x.Attribute(Descriptor.ID), x.Attribute(Descriptor.Title), x.Attribute(Descriptor.Code), new XAttribute(Descriptor.ChildDirAppend, Manage.IsHavePopedom(x, tmpDirectory.memberList, Popedom.ChildDirAppend)), new XAttribute(Descriptor.DirManage, Manage.IsHavePopedom(x, tmpDirectory.memberList, Popedom.DirManage)), new XAttribute(Descriptor.DocRelease, Manage.IsHavePopedom(x, tmpDirectory.memberList, Popedom.DocRelease))));
                        }
                    // Later calls in the same session return this cached instance without
                    // rebuilding.
                    user.Cache.Add(CacheKey, tmpDirectory);
                }
                // Read back from the cache so both the fresh and the existing path return the
                // stored object.
                Directory directory = user.Cache[CacheKey] as Directory;
                return directory;
            }
        }
        #region 查询信息

        /// <summary>
        /// 通过ID获取XML信息。
        /// </summary>
        /// <param name="id">目录的ID</param>
        /// <returns>XML信息</returns>
        public XElement GetXElementById(Guid id)
        {
            // Round-trips through a string to return a detached deep copy, so callers cannot alter
            // the cached tree.
            XElement xml = getXElement(id);
            return xml == null ? null : XElement.Parse(xml.ToString());
        }

        private XElement getXElement(Guid id)
        {
            // Linear scan of the whole copy in document order; IDs the user cannot read are absent
            // and give null.
            var tmpXElements = xmlElement.DescendantsAndSelf(Descriptor.Item).Where(d => d.Attribute(Descriptor.ID).Value.Equals(id.ToString())).FirstOrDefault();
            return tmpXElements;
        }

        /// <summary>
        /// 通过ID获取标题。
        /// </summary>
        /// <param name="id">目录的ID</param>
        /// <returns>目录的标题</returns>
        public string GetTitleById(Guid id)
        {
            XElement tmpXElements = getXElement(id);
            // Unknown or unreadable directories yield string.Empty rather than an exception.
            return tmpXElements == null ? string.Empty : tmpXElements.Attribute(Descriptor.Title).Value;
        }

        /// <summary>
        /// 通过ID获取目录编码。
        /// </summary>
        /// <param name="id">目录的ID</param>
        /// <returns>目录的编码</returns>
        public string GetCodeById(Guid id)
        {
            XElement tmpXElements = getXElement(id);
            return tmpXElements == null ? string.Empty : tmpXElements.Attribute(Descriptor.Code).Value;
        }

        /// <summary>
        /// 通过编码获取ID。
        /// </summary>
        /// <param name="code">目录的编码</param>
        /// <returns>目录的ID</returns>
        public Guid GetIdByCode(string code)
        {
            if (string.IsNullOrEmpty(code)) return ID.Empty;
            // Takes the first match in document order; nothing here requires codes to be unique.
            string id = xmlElement.DescendantsAndSelf(Descriptor.Item).Where(d => d.Attribute(Descriptor.Code).Value.Equals(code)).Select(d => d.Attribute(Descriptor.ID).Value).FirstOrDefault();
            if (string.IsNullOrEmpty(id)) return ID.Empty;
            return ID.GetIdByString(id);
        }

        /// <summary>
        /// 通过ID获取交换目录的ID。
        /// </summary>
        /// <param name="id">目录的ID</param>
        /// <returns>交换目录的ID</returns>
        public Guid GetRootIDById(Guid id)
        {
            XElement tmpXElements = getXElement(id);
            if (tmpXElements == null) return ID.Empty;
            // AncestorsAndSelf lists nearest first, so LastOrDefault is the top-level directory;
            // e.g. C under B under A gives A.
            string rootID = tmpXElements.AncestorsAndSelf(Descriptor.Item).Select(d => d.Attribute(Descriptor.ID).Value).LastOrDefault();
            if (string.IsNullOrEmpty(rootID)) return ID.Empty;
            return ID.GetIdByString(rootID);
        }

        /// <summary>
        /// 通过ID获取父目录的ID。
        /// </summary>
        /// <param name="id">目录的ID</param>
        /// <returns>父目录的ID</returns>
        public Guid GetParentIDById(Guid id)
        {
            // Any failure falls through to ID.Empty, including an unknown id and a top-level
            // directory whose parent, the root, has no ID attribute.
            try
            {
                return ID.GetIdByString(getXElement(id).Parent.Attribute(Descriptor.ID).Value);
            }
            catch { }
            return ID.Empty;
        }

        /// <summary>
        /// 通过ID获取子目录的ID数组。
        /// </summary>
        /// <param name="id">目录的ID</param>
        /// <returns>子目录数组</returns>
        public Guid[] GetChildIDById(Guid id)
        {
            XElement tmpXElements = getXElement(id);
            if (tmpXElements == null) return new Guid[] { };
            // Only direct children, and only those present in the user's copy.
            return ID.GetIdArrayByStringArray(tmpXElements.Elements(Descriptor.Item).Select(d => d.Attribute(Descriptor.ID).Value).ToArray());
        }

        /// <summary>
        /// 用户对目录是否有权限。
        /// </summary>
        /// <param name="id">目录的ID</param>
        /// <param name="popedom">权限类型</param>
        /// <returns>是否有权限</returns>
        public bool IsHavePopedom(Guid id, Popedom popedom)
        {
            XElement tmpXElements = getXElement(id);
            if (tmpXElements == null) return false;
            // Presence in the copy already means read was granted; the other permissions come from
            // the stored "True"/"False" attribute.
            if (popedom == Popedom.DirRead) return true;
            return bool.Parse(tmpXElements.Attribute(GetDescriptorByPopedom(popedom)).Value);
        }

        /// <summary>
        /// 获取某一ID的目录授权信息。
        /// </summary>
        /// <param name="id">目录的ID</param>
        /// <param name="popedom">权限类型</param>
        /// <returns>授权信息</returns>
        public string GetPopedomInfoById(Guid id, Popedom popedom)
        {
            // Permission details are only handed out to users who manage this directory; everyone
            // else gets an exception.
            if (this.IsHavePopedom(id, Popedom.DirManage))
            {
                return Manage.GetDirectoryPopedomInfoById(id, popedom);
            }
            else throw new Exception("拒绝的权限！");
        }

        #endregion
        #region 文件信息

        /// <summary>
        /// 获取目录下的文件集合。
        /// </summary>
        /// <param name="id">目录的ID</param>
        /// <returns>目录下的文件集合</returns>
        public IQueryable<App_Archives_Document> GetDocumentsById(Guid id)
        {
            // Wraps the single id in an array and delegates, so sorting is on by default.
            return this.GetDocumentsById(new Guid[] { id });
        }

        /// <summary>
        /// 获取目录下的文件集合。
        /// </summary>
        /// <param name="id">目录的IDs数组</param>
        /// <returns>目录下的文件集合</returns>
        public IQueryable<App_Archives_Document> GetDocumentsById(Guid[] id)
        {
            // Delegates with taxis set to true.
            return this.GetDocumentsById(id, true);
        }

        /// <summary>
        /// 获取目录下的文件集合。
        /// </summary>
        /// <param name="id">目录的IDs数组</param>
        /// <param name="taxis">是否排序</param>
        /// <returns>目录下的文件集合</returns>
        public IQueryable<App_Archives_Document> GetDocumentsById(Guid[] id, bool taxis)
        {
            // IDs missing from the user's copy are skipped silently.
            List<XElement> tmpXElements = new List<XElement>();
            foreach (Guid strID in id)
            {
                XElement tmp = getXElement(strID);
                if (tmp != null)
                {
                    tmpXElements.Add(tmp);
                }
            }
            // Returns null, not an empty query, when none of the IDs is visible, so callers must
            // check for null.
            if (tmpXElements.Count == 0) return null;
            List<Guid> tmpReadIDList = new List<Guid>() ;
            List<Guid> tmpManageIDList = new List<Guid>() ;
            // Every readable directory in the requested subtrees; overlapping subtrees can repeat
            // an ID, which Contains tolerates.
            tmpReadIDList.AddRange(ID.GetIdArrayByStringArray(tmpXElements.DescendantsAndSelf(Descriptor.Item).Select(d => d.Attribute(Descriptor.ID).Value).ToArray()));
            // The subset of those directories where the user has DirManage.
            tmpManageIDList.AddRange(ID.GetIdArrayByStringArray(tmpXElements.DescendantsAndSelf(Descriptor.Item).Where(d => bool.Parse(d.Attribute(GetDescriptorByPopedom(Popedom.DirManage)).Value)).Select(d => d.Attribute(Descriptor.ID).Value).ToArray()));
            // After this the read list holds only read-only directories.
            tmpReadIDList = tmpReadIDList.Except(tmpManageIDList).ToList();
            Guid[] tmpGuidMemIDs = ID.GetIdArrayByStringArray(this.memberList);
            IQueryable<App_Archives_Document> docs = dataContext.App_Archives_Document.AsQueryable();
            // Managed directories expose all their documents, while read-only ones expose a
            // document only if it has no purview rows or one row names the user or one of
            // memberList's groups; e.g. a document with purview only for role R shows to R's
            // members.
            if (tmpReadIDList.Count > 0 && tmpManageIDList.Count > 0)
            {
                docs = docs.Where(d => tmpManageIDList.Contains(d.DirID) || (tmpReadIDList.Contains(d.DirID) && (d.App_Archives_Purview.Count == 0 || d.App_Archives_Purview.Where(p => tmpGuidMemIDs.Contains(p.MemberID)).Count() > 0)));
            }
            else if (tmpReadIDList.Count > 0)
            {
                docs = docs.Where(d => tmpReadIDList.Contains(d.DirID) && (d.App_Archives_Purview.Count == 0 || d.App_Archives_Purview.Where(p => tmpGuidMemIDs.Contains(p.MemberID)).Count() > 0));
            }
            else if (tmpManageIDList.Count > 0)
            {
                docs = docs.Where(d => tmpManageIDList.Contains(d.DirID));
            }
            if (taxis)
            {
                // Newest first by the latest ModifiedDate in each document's modify log.
                docs = docs.OrderByDescending(d => d.App_Archives_ModifyLog.OrderByDescending(m => m.ModifiedDate).Select(m => m.ModifiedDate).FirstOrDefault());
            }
            return docs;
        }

        /// <summary>
        /// 获取目录下文件的业务字集合。
        /// </summary>
        /// <param name="id">目录的ID</param>
        /// <returns>目录下文件的业务字集合</returns>
        public string[] GetArchivesWordsById(Guid id)
        {
            XElement tmpXElements = getXElement(id);
            List<Guid> tmpReadIDList = new List<Guid>();
            // Covers the directory and all its readable descendants in the user's copy.
            tmpReadIDList.AddRange(ID.GetIdArrayByStringArray(tmpXElements.DescendantsAndSelf(Descriptor.Item).Select(d => d.Attribute(Descriptor.ID).Value).ToArray()));
            // Distinct ArchivesWord values of every document in those directories.
            return dataContext.App_Archives_Document.Where(d => tmpReadIDList.Contains(d.DirID)).Select(d => d.ArchivesWord).Distinct().ToArray();
        }

        /// <summary>
        /// 获取目录下文件的年份集合。
        /// </summary>
        /// <param name="id">目录的ID</param>
        /// <returns>目录下文件的年份集合</returns>
        public int[] GetYearsById(Guid id)
        {
            XElement tmpXElements = getXElement(id);
            List<Guid> tmpReadIDList = new List<Guid>();
            tmpReadIDList.AddRange(ID.GetIdArrayByStringArray(tmpXElements.DescendantsAndSelf(Descriptor.Item).Select(d => d.Attribute(Descriptor.ID).Value).ToArray()));
            // Distinct PDate years of every document in the directory and its readable
            // descendants.
            return dataContext.App_Archives_Document.Where(d => tmpReadIDList.Contains(d.DirID)).Select(d => d.PDate.Year).Distinct().ToArray();
        }

        #endregion

        #region 管理信息

        /// <summary>
        /// 添加一个目录。
        /// </summary>
        /// <param name="parentID">父目录的ID</param>
        /// <param name="title">目录的标题</param>
        /// <param name="code">目录的编码</param>
        /// <param name="dirManage">目录管理权</param>
        /// <param name="childDirAppend">子目录添加权</param>
        /// <param name="docRelease">文件发布权</param>
        /// <param name="dirRead">目录读取权</param>
        /// <returns>新目录的ID</returns>
        public Guid Insert(Guid parentID, string title, string code, string[] dirManage, string[] childDirAppend, string[] docRelease, string[] dirRead)
        {
            // The parent must be visible in the user's copy and carry ChildDirAppend before Manage
            // creates anything.
            XElement tmpXElements = getXElement(parentID);
            if (tmpXElements == null)
            {
                throw new Exception("父目录不存在或拒绝的权限！");
            }
            if (!this.IsHavePopedom(parentID, Popedom.ChildDirAppend))
            {
                throw new Exception("拒绝的权限！");
            }
            Guid id = Manage.InsertDirectory(parentID, title, code, dirManage, childDirAppend, docRelease, dirRead);
            // The log records the caller's remote address and the new directory's XML as returned
            // by Manage.
            JALSALIA.Extensions.EventLog.InsertLog(new Log() { Computer = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"], Data = "在“" + this.GetTitleById(parentID) + "”目录下增加“" + title + "”目录！\r\n\r\n" + Manage.GetDirectoryXElementById(id).ToString(), Level = EventLogEntryType.Information, Opcode = "新增", TimeCreated = DateTime.Now, Title = "公文中心", UserName = this.personnel.Name });
            return id;
        }

        /// <summary>
        /// 修改目录信息。
        /// </summary>
        /// <param name="id">目录的ID</param>
        /// <param name="title">目录的标题</param>
        /// <param name="code">目录的编码</param>
        /// <param name="dirManage">目录管理权</param>
        /// <param name="childDirAppend">子目录添加权</param>
        /// <param name="docRelease">文件发布权</param>
        /// <param name="dirRead">目录读取权</param>
        public void Update(Guid id, string title, string code, string[] dirManage, string[] childDirAppend, string[] docRelease, string[] dirRead)
        {
            XElement tmpXElements = getXElement(id);
            if (tmpXElements == null)
            {
                throw new Exception("目录不存在或拒绝的权限！");
            }
            if (!this.IsHavePopedom(id, Popedom.DirManage))
            {
                throw new Exception("拒绝的权限！");
            }
            // Captured before the update so the log can show the before and after XML.
            XElement oldInfo = Manage.GetDirectoryXElementById(id);
            Manage.UpdateDirectory(id, title, code, dirManage, childDirAppend, docRelease, dirRead);
            JALSALIA.Extensions.EventLog.InsertLog(new Log() { Computer = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"], Data = "修改目录信息！\r\n\r\n修改前：\r\n" + oldInfo.ToString() + "修改后：\r\n" + Manage.GetDirectoryXElementById(id).ToString(), Level = EventLogEntryType.Information, Opcode = "修改", TimeCreated = DateTime.Now, Title = "公文中心", UserName = this.personnel.Name });
        }

        /// <summary>
        /// 删除目录。
        /// </summary>
        /// <param name="id">目录的ID</param>
        public void Delete(Guid id)
        {
            XElement tmpXElements = getXElement(id);
            if (tmpXElements == null)
            {
                throw new Exception("目录不存在或拒绝的权限！");
            }
            if (!this.IsHavePopedom(id, Popedom.DirManage))
            {
                throw new Exception("拒绝的权限！");
            }
            XElement oldInfo = Manage.GetDirectoryXElementById(id);
            // Title and XML are read before DeleteDirectory so the log entry still has them.
            string title = this.GetTitleById(id);
            Manage.DeleteDirectory(id);
            JALSALIA.Extensions.EventLog.InsertLog(new Log() { Computer = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"], Data = "删除目录“" + title + "”！\r\n\r\n" + oldInfo.ToString(), Level = EventLogEntryType.Information, Opcode = "删除", TimeCreated = DateTime.Now, Title = "公文中心", UserName = this.personnel.Name });
        }

        /// <summary>
        /// 排序目录。
        /// </summary>
        /// <param name="id">目录的ID</param>
        /// <param name="ids">子目录的IDs数组</param>
        public void Taxis(Guid id, Guid[] ids)
        {
            // An empty list returns before any existence or permission check.
            if (ids.Length == 0) return;
            XElement tmpXElements = getXElement(id);
            if (tmpXElements == null)
            {
                throw new Exception("目录不存在或拒绝的权限！");
            }
            if (!this.IsHavePopedom(id, Popedom.DirManage))
            {
                throw new Exception("拒绝的权限！");
            }
            // Each ID must be a visible direct child of this directory; XElement.Equals is
            // reference equality, so it compares against the same cached parent node.
            if (ids.Any(c => getXElement(c) == null || !tmpXElements.Equals(getXElement(c).Parent)))
            {
                throw new Exception("子目录与父目录不匹配！");
            }
            // Manage receives only the child IDs in their new order, not the parent.
            Manage.TaxisDirectory(ids);
            JALSALIA.Extensions.EventLog.InsertLog(new Log() { Computer = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"], Data = "排序目录“" + this.GetTitleById(id) + "”！", Level = EventLogEntryType.Information, Opcode = "修改", TimeCreated = DateTime.Now, Title = "公文中心", UserName = this.personnel.Name });
        }

        /// <summary>
        /// 移动目录至另一个目录下。
        /// </summary>
        /// <param name="sourceId">被移动的目录的ID</param>
        /// <param name="targetId">目标目录的ID</param>
        public void Move(Guid sourceId, Guid targetId)
        {
            // An unknown or unreadable source makes IsHavePopedom return false, so it surfaces as
            // this permission exception.
            if (!this.IsHavePopedom(sourceId, Popedom.DirManage))
            {
                throw new Exception("缺少目录的管理权！");
            }
            // Moving also needs the right to add children under the target.
            if (!this.IsHavePopedom(targetId, Popedom.ChildDirAppend))
            {
                throw new Exception("缺少目录的子目录增加权！");
            }
            // Names and parent are read before the move so the log describes the old location; a
            // top-level source gives ID.Empty and an empty parent title.
            Guid parentId = this.GetParentIDById(sourceId);
            string parentTitle = this.GetTitleById( parentId ) ;
            string sourceTitle = this.GetTitleById(sourceId);
            string targetTitle = this.GetTitleById(targetId);
            Manage.MoveDirectory(sourceId, targetId);
            JALSALIA.Extensions.EventLog.InsertLog(new Log() { Computer = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"], Data = string.Format("把“{0}”(ID:{1})目录下的“{2}”(ID:{3})子目录移动到“{4}”(ID:{5})目录下！", parentTitle, parentId, sourceTitle, sourceId, targetTitle, targetId), Level = EventLogEntryType.Information, Opcode = "修改", TimeCreated = DateTime.Now, Title = "公文中心", UserName = this.personnel.Name });
        }

        #endregion
    }
}
