/*
 * Keeps, per session, a filtered copy of the information-center directory tree that holds only the
 * directories the current user may read, each tagged with that user's append, manage and release
 * rights. It answers lookups, permission checks and document queries from that copy. The Instance
 * property builds the copy once from Manage's full tree and the user's member and role IDs, then
 * stores it in the online user's cache; every other member reads the xmlElement, memberList and
 * personnel values set there. Write operations check rights against the copy, hand the change to
 * Manage, and then write an event log entry naming the client address and the user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Xml.Linq;
using System.IO;
using System.Data.Linq;
using static Share;
using JALSALIA.Members;


namespace Applications.InfoCenter
{
    /// <summary>
    /// Per-user view of the directory tree, reached only through Instance because the constructor
    /// is private.
    /// </summary>
    public class Directory
    {
        /// <summary>
        /// 缓存键值。
        /// </summary>
        internal const string CacheKey = "InfoCenter";

        #region 类型

        /// <summary>
        /// 权限。
        /// </summary>
        public enum Popedom
        {
            /// <summary>
            /// 目录阅读权。
            /// </summary>
            DirRead,

            /// <summary>
            /// 子目录增加权。
            /// </summary>
            ChildDirAppend,

            /// <summary>
            /// 目录管理权。
            /// </summary>
            DirManage,

            /// <summary>
            /// 文档发布权。
            /// </summary>
            DocRelease,

        }
        /// <summary>
        /// Attribute and element names used on the nodes of the filtered tree; the four right names
        /// match the strings GetDescriptorByPopedom returns.
        /// </summary>
        public struct Descriptor
        {
            /// <summary>
            /// 数据项名称。
            /// </summary>
            public const string Item = "Directory";

            /// <summary>
            /// 唯一标识属性。
            /// </summary>
            public const string ID = "ID";

            /// <summary>
            /// 标题属性。
            /// </summary>
            public const string Title = "Title";

            /// <summary>
            /// 目录编码。
            /// </summary>
            public const string Code = "Code";

            /// <summary>
            /// 子目录增加权。
            /// </summary>
            public const string ChildDirAppend = "ChildDirAppend";

            /// <summary>
            /// 目录管理权。
            /// </summary>
            public const string DirManage = "DirManage";

            /// <summary>
            /// 目录阅读权。
            /// </summary>
            public const string DirRead = "DirRead";

            /// <summary>
            /// 文档发布权。
            /// </summary>
            public const string DocRelease = "DocRelease";

        }      // 配置文件描述字符串。

        #endregion 类型

        /// <summary>
        /// Used only for read queries in GetDocumentsById.
        /// </summary>
        internal DataClassesDataContext dataContext;    // 数据上下文实例
        /// <summary>
        /// IDs of the user and of every member or role element above the user, filled in by
        /// Instance; it decides rights when the tree is built and purview matches when documents
        /// are filtered.
        /// </summary>
        internal string[] memberList;                   // 当前用户的权限列表。

        /// <summary>
        /// Private, so instances come only from Instance, which fills in personnel, memberList and
        /// xmlElement before caching.
        /// </summary>
        private Directory()
        {
            dataContext = new DataClassesDataContext();
            // With tracking off, LINQ to SQL returns entities without change tracking, so this
            // context serves reads only and cannot submit changes.
            dataContext.ObjectTrackingEnabled = false;
        }

        #region 方法

        /// <summary>
        /// 获取权限的描述符。
        /// </summary>
        /// <param name="popedom">权限描述符。</param>
        /// <returns>返回权限描述符字符串。</returns>
        public static string GetDescriptorByPopedom(Directory.Popedom popedom)
        {
            // Maps a right to the attribute that stores it on a filtered node, so callers can read
            // that flag with Attribute(...).
            switch (popedom)
            {
                case Directory.Popedom.ChildDirAppend:
                    return "ChildDirAppend";
                case Directory.Popedom.DirManage:
                    return "DirManage";
                case Directory.Popedom.DirRead:
                    return "DirRead";
                case Directory.Popedom.DocRelease:
                    return "DocRelease";
            }
            // Reached only for an enum value outside the four declared members.
            return string.Empty;
        }

        #endregion 方法

        #region 用户管理结构

        /// <summary>
        /// 如果返回null表示目录不存在或是没有权限。
        /// 若目录存在而没有权限则返回空XElement，
        /// 前台页通过返回对象是否为Null来判断是否有权限。
        /// </summary>
        /// <param name="id">目录ID。</param>
        /// <returns>返回指定目录ID子树的副本。</returns>
        public XElement GetXElementById(Guid id)
        {
            // Looks the node up in the cached filtered tree, so an ID that does not exist and a
            // directory the user cannot read both give null.
            XElement xChild = this.getXElement(id);
            // Parsing the serialized text gives a detached deep copy, so callers cannot change the
            // cached tree through the result.
            return xChild == null ? null : XElement.Parse(xChild.ToString());
        }
        private XElement getXElement(Guid id)
        {
            // Linear search of the whole filtered tree, comparing the ID attribute text with the
            // Guid's default string form; the first match wins and null means not visible.
            return
                (from d in xmlElement.DescendantsAndSelf("Directory")
                 where d.Attribute("ID").Value.Equals(id.ToString())
                 select d).FirstOrDefault();
        }
        /// <summary>
        /// The logged-in person taken from the online user; its ID is compared with a document's
        /// promulgator, and its Name is written to every log entry.
        /// </summary>
        internal JALSALIA.Members.Personnel personnel = null; // 原始管理信息
        /// <summary>
        /// Root of the filtered tree built by Instance; every lookup in this class searches it.
        /// </summary>
        internal XElement xmlElement = null; // 缓存中的用户管理结构。
        #endregion 用户管理结构

        #region 工具方法

        /// <summary>
        /// 获取指定目录的标题。
        /// </summary>
        /// <param name="id">目录ID。</param>
        /// <returns>返回目录的标题。</returns>
        public string GetTitleById(Guid id)
        {
            XElement xChild = this.getXElement(id);
            // Returns an empty string rather than null when the node is not visible.
            return xChild == null ? string.Empty : xChild.Attribute("Title").Value;
        }

        /// <summary>
        /// 获取指定目录的编码。
        /// </summary>
        /// <param name="id">目录ID。</param>
        /// <returns>返回目录的编码。</returns>
        public string GetCodeById(Guid id)
        {
            XElement xChild = this.getXElement(id);
            return xChild == null ? string.Empty : xChild.Attribute("Code").Value;
        }

        /// <summary>
        /// 获取指定目录编码的目录ID。
        /// </summary>
        /// <param name="code">目录编码。</param>
        /// <returns>返回指定目录编码的目录ID，目录不存在返回Guid.Empty。</returns>
        public Guid GetIdByCode(string code)
        {
            // A null or empty code returns the same empty ID as a code that is not found.
            if (string.IsNullOrEmpty(code))
            {
                return Share.ID.Empty;
            }

            // Matches the Code attribute exactly, including case; when several visible nodes share
            // a code, the first in document order wins.
            string strid = (
                from d in xmlElement.DescendantsAndSelf("Directory")
                where d.Attribute("Code").Value.Equals(code)
                select d.Attribute("ID").Value).FirstOrDefault();

            if (string.IsNullOrEmpty(strid))
            {
                return Share.ID.Empty;
            }

            // Converts the ID attribute text back to a Guid through Share.
            return Share.ID.GetIdByString(strid);
        }

        /// <summary>
        /// 获取指定目录所在树的根目录ID。
        /// </summary>
        /// <param name="id">节点目录ID。</param>
        /// <returns>返回根目录ID。</returns>
        public Guid GetRootIDById(Guid id)
        {
            XElement xChild = this.getXElement(id);
            if (xChild == null)
            {
                return Share.ID.Empty;
            }

            // AncestorsAndSelf lists nodes from the node upward, so the last Directory element is
            // the topmost one; for a chain A > B > C, asking with C's ID yields A's ID.
            string strid = (
                from d in xChild.AncestorsAndSelf("Directory")
                select d.Attribute("ID").Value).LastOrDefault();

            if (string.IsNullOrEmpty(strid))
            {
                return Share.ID.Empty;
            }

            return Share.ID.GetIdByString(strid);
        }

        /// <summary>
        /// 获取指定子目录的父目录ID。
        /// </summary>
        /// <param name="id">子目录ID。</param>
        /// <returns>返回父目录ID,如果子目录不存在或是根目录返回 Guid.Empty。</returns>
        public Guid GetParentIDById(Guid id)
        {
            // The catch-all turns each failure into the empty ID: a node that is not visible, a
            // parent without an ID attribute (such as the tree root above a top-level directory),
            // or text Share cannot convert.
            try
            {
                return Share.ID.GetIdByString(
                    this.getXElement(id).Parent.Attribute("ID").Value);
            }
            catch { }

            return Share.ID.Empty;
        }

        /// <summary>
        /// 获取指定目录的子目录列表。
        /// </summary>
        /// <param name="id">目录ID。</param>
        /// <returns>返回指定目录的子目录ID列表。</returns>
        public Guid[] GetChildIDById(Guid id)
        {
            // Only visible nodes are searched, so an unknown ID gives an empty array rather than
            // an exception.
            XElement xChild = this.getXElement(id);
            if (xChild == null)
            {
                return new Guid[0];
            }

            // Elements gives direct children only, in document order, so the list also shows the
            // current sibling order.
            return Share.ID.GetIdArrayByStringArray(
                (
                from d in xChild.Elements("Directory")
                select d.Attribute("ID").Value
                ).ToArray()
                );
        }

        /// <summary>
        /// 判断是否拥有相应权限。
        /// </summary>
        /// <param name="id">目录节点ID。</param>
        /// <param name="popedom">权限描述符。</param>
        /// <returns>如果有权限返回真；否则假。</returns>
        public bool IsHavePopedom(Guid id, Directory.Popedom popedom)
        {
            XElement xChild = this.getXElement(id);
            if (xChild == null)
            {
                return false;
            }
            // Every node in the filtered tree passed the read check when it was built, so finding
            // the node is enough for the read right.
            if (popedom == Directory.Popedom.DirRead) return true;
            // The other rights were stored as "True"/"False" by Instance; bool.Parse reads them
            // back.
            return bool.Parse(xChild.Attribute(GetDescriptorByPopedom(popedom)).Value);
        }

        /// <summary>
        /// 获取指定目录节点的权限信息。
        /// </summary>
        /// <param name="id">目录节点的ID。</param>
        /// <param name="popedom">权限描述符。</param>
        /// <returns>返回权限信息字符串。</returns>
        public string GetPopedomInfoById(Guid id, Directory.Popedom popedom)
        {
            // Only users with the manage right on the directory may see its full permission
            // details; everyone else gets an exception rather than an empty result.
            if (this.IsHavePopedom(id, Popedom.DirManage))
            {
                return Applications.InfoCenter.Manage.GetDirectoryPopedomInfoById(id, popedom);
            }
            else
            {
                throw new Exception("拒绝的权限！");
            }
        }

        /// <summary>
        /// 获取指定目录下的文档列表，仅发布文档。
        /// </summary>
        /// <param name="id">目录ID。</param>
        /// <returns>返回文档ID列表。</returns>
        public IQueryable<App_Info_Document> GetDocumentsById(Guid id)
        {
            // Single-directory form; sorting by latest change is on by default.
            return this.GetDocumentsById(new Guid[] { id });
        }

        /// <summary>
        /// 按修改时间降序获取指定多个目录下的文档列表，仅发布文档。
        /// </summary>
        /// <param name="id">目录ID组。</param>
        /// <returns>返回文档ID列表。</returns>
        public IQueryable<App_Info_Document> GetDocumentsById(Guid[] id)
        {
            // Default ordering is newest modification first.
            return this.GetDocumentsById(id, true);
        }

        /// <summary>
        /// 获取指定多个目录下的文档列表，仅发布文档，权限过滤。。
        /// </summary>
        /// <param name="id">目录ID组。</param>
        /// <param name="taxis">如果为真按修改时间降序获取指定多个目录下的文档列表，仅发布文档。</param>
        /// <returns>返回文档ID列表。</returns>
        public IQueryable<App_Info_Document> GetDocumentsById(Guid[] id, bool taxis)
        {
            // 有权限的目录列表。
            List<XElement> manageXElements = new List<XElement>();
            XElement tmpX;
            // IDs that are not visible are skipped without error; only visible starting
            // directories count.
            foreach (Guid guid in id)
            {
                tmpX = getXElement(guid);
                if (tmpX!= null)
                {
                    manageXElements.Add(tmpX);
                }
            }
            // Returns null, not an empty query, when none of the IDs is visible, so callers must
            // check for null.
            if (manageXElements.Count == 0)
            {
                return null;
            }


            // 有阅读权的目录ID列表。
            List<Guid> tmpReadIDList = new List<Guid>();
            // 有管理权的目录ID列表。
            List<Guid> tmpManageIDList = new List<Guid>();


            // 获取目录阅读列表
            tmpReadIDList.AddRange(
                Share.ID.GetIdArrayByStringArray(
                    (from d in manageXElements.DescendantsAndSelf("Directory")
                     select d.Attribute("ID").Value).ToArray()));


            // 获取目录管理列表。
            tmpManageIDList.AddRange(
                Share.ID.GetIdArrayByStringArray(
                    (from d in manageXElements.DescendantsAndSelf("Directory")
                     where bool.Parse(d.Attribute(GetDescriptorByPopedom(Popedom.DirManage)).Value)
                     select d.Attribute("ID").Value).ToArray()));

            // 阅读列表中减去管理列表。
            tmpReadIDList = tmpReadIDList.Except(tmpManageIDList).ToList(); // 这样避免了重复记录的情况。

            // At this point the read list holds every visible directory in the subtrees of the
            // starting nodes, and the manage list holds those with DirManage set. Except removed
            // managed IDs and repeats from the read list, so a directory is in at most one list.
            // The starting nodes exist, so at least one list is non-empty and one branch below
            // always runs.
            Guid[] tmpGuidMemIDs = ID.GetIdArrayByStringArray(memberList);
            // The query is only composed here; it runs when the caller enumerates it, so the lists
            // captured in the lambdas must stay as they are until then.
            IQueryable<App_Info_Document> queryLinq = dataContext.App_Info_Document.AsQueryable();
            if (tmpReadIDList.Count > 0 && tmpManageIDList.Count > 0)      // 既有阅读权又有管理权
            {
                // Documents in managed directories are returned whatever their purview. In
                // read-only directories a document shows if the user published it, if it has no
                // purview rows, or if any purview row names the user or one of the user's groups
                // or roles.
                queryLinq = queryLinq.Where(d =>
                    tmpManageIDList.Contains(d.DirID)       // 管理列表单独查询，这让前台页面显示具有管理权管理权限的文档。
                    || (tmpReadIDList.Contains(d.DirID)
                    && (d.promulgator.Equals(this.personnel.ID) || d.App_Info_Purview.Count == 0 || d.App_Info_Purview.Where(p => System.Linq.Enumerable.Contains(tmpGuidMemIDs, p.MemberID)).Count() > 0)));
            }
            else if (tmpReadIDList.Count > 0)                               //  如果只有阅读权
            {
                // Same read-only test as above, without the managed-directory clause.
                queryLinq = queryLinq.Where(d => tmpReadIDList.Contains(d.DirID) &&
                    (d.promulgator.Equals(this.personnel.ID) || d.App_Info_Purview.Count == 0 || d.App_Info_Purview.Where(p => System.Linq.Enumerable.Contains(tmpGuidMemIDs, p.MemberID)).Count() > 0));
            }
            else if (tmpManageIDList.Count > 0)                             //  如果只有管理权
            {
                // Every directory in scope is managed, so no purview filtering is needed.
                queryLinq = queryLinq.Where(d => tmpManageIDList.Contains(d.DirID));
            }
            if (taxis)
            {
               // Sorts by each document's latest ModifiedDate in its modify log, newest first; the
               // inner FirstOrDefault picks the maximum date.
               return queryLinq.OrderByDescending(d => d.App_Info_ModifyLog.OrderByDescending(m => m.ModifiedDate).Select(m => m.ModifiedDate).FirstOrDefault());
            }
            return queryLinq;
        }

        #endregion 工具方法

        #region 数据操作方法

        /// <summary>
        /// 增加新目录。
        /// </summary>
        /// <param name="parentID">父目录ID。</param>
        /// <param name="title">新目录标题。</param>
        /// <param name="code">目录编码。</param>
        /// <param name="dirManage">目录管理权列表。</param>
        /// <param name="childDirAppend">子目录增加权列表。</param>
        /// <param name="docRelease">文档发布权列表。</param>
        /// <param name="dirRead">目录阅读权列表。</param>
        /// <returns>返回新目录ID。</returns>
        public Guid Insert(
            Guid parentID, string title, string code, string[] dirManage, string[] childDirAppend, string[] docRelease, string[] dirRead)
        {
            // The parent must be visible in the filtered tree; an unknown ID and an unreadable
            // parent give the same message.
            XElement xParent = this.getXElement(parentID);
            if (xParent == null)
            {
                throw new Exception("父目录不存在或拒绝的权限！");
            }

            // Adding a child needs ChildDirAppend on the parent itself, not on any ancestor.
            if (!this.IsHavePopedom(parentID, Popedom.ChildDirAppend))
            {
                throw new Exception("拒绝的权限！");
            }

            // The change is made through Manage on the full data, not on this session's filtered
            // copy.
            Guid result = Manage.InsertDirectory(parentID, title, code, dirManage, childDirAppend, docRelease, dirRead);

            // The log records the client address from REMOTE_ADDR, so an active HTTP request is
            // required, plus the new node's XML as Manage returns it after the insert.
            JALSALIA.Extensions.EventLog.InsertLog(
                new JALSALIA.EventLog.Log
                {
                    Computer = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"],
                    Data = "在“" + this.GetTitleById(parentID) + "”目录下增加“" + title + "”目录！" + "\r\n\r\n" + Manage.GetDirectoryXElementById(result).ToString(),
                    Level = System.Diagnostics.EventLogEntryType.Information,
                    Opcode = "新增",
                    TimeCreated = DateTime.Now,
                    Title = "信息中心",
                    UserName = personnel.Name
                });

            return result;
        }

        /// <summary>
        /// 更新目录节点。
        /// </summary>
        /// <param name="id">目录节点ID。</param>
        /// <param name="title">目录节点标题。</param>
        /// <param name="code">目录编码。</param>
        /// <param name="dirManage">目录管理权列表。</param>
        /// <param name="childDirAppend">子目录增加权列表。</param>
        /// <param name="docRelease">文档发布权列表。</param>
        /// <param name="dirRead">目录阅读权列表。</param>
        public void Update(
            Guid id, string title, string code, string[] dirManage, string[] childDirAppend, string[] docRelease, string[] dirRead)
        {
            // Same visibility and DirManage checks as Delete, in the same order, so a hidden
            // directory reports "does not exist" before rights are checked.
            XElement xelement = this.getXElement(id);
            if (xelement == null)
            {
                throw new Exception("目录不存在或拒绝的权限！");
            }

            if (!this.IsHavePopedom(id, Directory.Popedom.DirManage))
            {
                throw new Exception("拒绝的权限！");
            }

            // Taken before UpdateDirectory so the log can show the node before and after the
            // change.
            XElement oldElement = Manage.GetDirectoryXElementById(id);

            Manage.UpdateDirectory(id, title, code, dirManage, childDirAppend, docRelease, dirRead);

            JALSALIA.Extensions.EventLog.InsertLog(
                new JALSALIA.EventLog.Log
                {
                    Computer = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"],
                    Data = "修改目录信息！" + "\r\n\r\n" + "修改前：" + "\r\n" + oldElement.ToString() + "修改后：" + "\r\n" + Manage.GetDirectoryXElementById(id).ToString(),
                    Level = System.Diagnostics.EventLogEntryType.Information,
                    Opcode = "修改",
                    TimeCreated = DateTime.Now,
                    Title = "信息中心",
                    UserName = personnel.Name
                });

        }

        /// <summary>
        /// 删除根据ID信息中心目录。
        /// </summary>
        /// <param name="id">目录ID。</param>
        public void Delete(Guid id)
        {
            XElement xelement = this.getXElement(id);
            if (xelement == null)
            {
                throw new Exception("目录不存在或拒绝的权限！");
            }

            if (!this.IsHavePopedom(id, Directory.Popedom.DirManage))
            {
                throw new Exception("拒绝的权限！");
            }

            // Read before DeleteDirectory, because the node's XML cannot be fetched once it is
            // removed.
            XElement oldElement = Manage.GetDirectoryXElementById(id);
            string title = this.GetTitleById(id);

            // The log entry is written only if the delete returns without throwing.
            Manage.DeleteDirectory(id);

            JALSALIA.Extensions.EventLog.InsertLog(
                new JALSALIA.EventLog.Log
                {
                    Computer = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"],
                    Data = "删除目录“" + title + "”！" + "\r\n\r\n" + oldElement.ToString(),
                    Level = System.Diagnostics.EventLogEntryType.Information,
                    Opcode = "删除",
                    TimeCreated = DateTime.Now,
                    Title = "信息中心",
                    UserName = personnel.Name
                });

        }

        /// <summary>
        /// 目录排序。
        /// </summary>
        /// <param name="id">父目录ID。</param>
        /// <param name="ids">按顺序排列的子目录ID列表。</param>
        public void Taxis(Guid id, Guid[] ids)
        {
            // An empty list returns at once, with no permission check and no log entry.
            if (ids.Length == 0)
            {
                return;
            }

            XElement xelement = this.getXElement(id);
            if (xelement == null)
            {
                throw new Exception("目录不存在或拒绝的权限！");
            }

            if (!this.IsHavePopedom(id, Directory.Popedom.DirManage))
            {
                throw new Exception("拒绝的权限！");
            }

            // Every ID must be a visible direct child of the given directory; one hidden, unknown
            // or foreign ID rejects the whole reorder.
            if (ids.Any(c => this.getXElement(c) == null || !xelement.Equals(this.getXElement(c).Parent)))
            {
                throw new Exception("子目录与父目录不匹配！");
            }

            // Only the child IDs go to Manage; their order in the array is the new order.
            Manage.TaxisDirectory(ids);

            JALSALIA.Extensions.EventLog.InsertLog(
                new JALSALIA.EventLog.Log
                {
                    Computer = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"],
                    Data = "排序目录“" + this.GetTitleById(id) + "”！",
                    Level = System.Diagnostics.EventLogEntryType.Information,
                    Opcode = "修改",
                    TimeCreated = DateTime.Now,
                    Title = "信息中心",
                    UserName = personnel.Name
                });
        }

        /// <summary>
        /// 移动目录节点。
        /// </summary>
        /// <param name="sourceId">被移动的目录节点。</param>
        /// <param name="targetId">父目录节点。</param>
        public void Move(Guid sourceId, Guid targetId)
        {
            // IsHavePopedom returns false for nodes that are not visible, so unknown IDs also end
            // here with a rights message.
            if (!this.IsHavePopedom(sourceId, Popedom.DirManage))
            {
                throw new Exception("缺少目录的管理权！");
            }

            // The target needs ChildDirAppend, the same right Insert requires on a parent.
            if (!this.IsHavePopedom(targetId, Popedom.ChildDirAppend))
            {
                throw new Exception("缺少目录的子目录增加权！");
            }

            // Names and IDs are collected before the move so the log shows where the directory
            // came from. For a top-level source the parent lookup falls back to the empty ID, and
            // its title comes out empty.
            Guid parentID = this.GetParentIDById(sourceId);

            string parentTitle = this.GetTitleById(parentID);
            string sourceTitle = this.GetTitleById(sourceId);
            string targetTitle = this.GetTitleById(targetId);

            // Runs only after both checks pass.
            Manage.MoveDirectory(sourceId, targetId);

            JALSALIA.Extensions.EventLog.InsertLog(
                new JALSALIA.EventLog.Log
                {
                    Computer = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"],
                    Data = string.Format("把“{0}”(ID:{1})目录下的“{2}”(ID:{3})子目录移动到“{4}”(ID:{5})目录下！", parentTitle, parentID, sourceTitle, sourceId, targetTitle, targetId),
                    Level = System.Diagnostics.EventLogEntryType.Information,
                    Opcode = "修改",
                    TimeCreated = DateTime.Now,
                    Title = "信息中心",
                    UserName = personnel.Name
                });
        }
        #endregion 数据操作方法

        #region 单例外部接口

        /// <summary>
        /// 信息中心目录。
        /// 操作人不匹配则抛出异常。
        /// </summary>
        public static Applications.InfoCenter.Directory Instance
        {
            get
            {
                // The cached instance lives in the online user's session cache, so each session
                // builds its own filtered tree once.
                JALSALIA.OnLineUser olu = HttpContext.Current.Session["OnLineUser"] as JALSALIA.OnLineUser;
                // Built only on the first access in a session; later calls return the stored
                // object.
                if (!olu.Cache.Contains(CacheKey))    // 初始化缓存结构实例
                {
                    Applications.InfoCenter.Directory tmpDirectory = new Applications.InfoCenter.Directory();
                    tmpDirectory.personnel = olu.Personnel;
                    // Joins the Members and Roles trees under one root, finds every element whose
                    // ID equals the person's ID, and collects that element and each ancestor
                    // carrying an ID. For a user under a department under an organization, this
                    // yields the user, department and organization IDs; Distinct drops repeats
                    // when the user appears in several places.
                    tmpDirectory.memberList = (
                        from m in new XElement("Root", JALSALIA.Extensions.Member.Members, JALSALIA.Extensions.Member.Roles).DescendantsAndSelf()
                        where m.Attribute("ID") != null && m.Attribute("ID").Value.Equals(tmpDirectory.personnel.ID.ToString())
                        from n in m.AncestorsAndSelf()
                        where n.Attribute("ID") != null
                        select n.Attribute("ID").Value).Distinct().ToArray();


                    // 获取原始管理信息
                    XElement x = Applications.InfoCenter.Manage.tmpDirectoryXElement;
                    // The copy starts as an empty root with the source root's name and no
                    // attributes, which is why the ID checks below treat a parent without an ID as
                    // the root.
                    tmpDirectory.xmlElement = new XElement(x.Name);

                    // 按权限重构管理信息
                    XElement xmlParent = tmpDirectory.xmlElement;

                    // Walks the source tree one level at a time: first the root's children, then
                    // all children of that level. Each parent is therefore handled, and copied if
                    // readable, before any of its children.
                    for (IEnumerable<XElement> xmlChild = x.Elements("Directory"); xmlChild.Count() > 0; xmlChild = xmlChild.Elements("Directory"))
                    {
                        foreach (XElement tmpX in xmlChild)
                        {

                            // A top-level directory hangs directly under the copied root.
                            if (tmpX.Parent.Attribute("ID") == null)
                            {
                                xmlParent = tmpDirectory.xmlElement;
                            }
                            else
                            {
                                // xmlParent keeps the last parent found, so siblings processed one
                                // after another reuse it instead of searching the copy again.
                                if (xmlParent == null || xmlParent.Attribute("ID") == null || !xmlParent.Attribute("ID").Value.Equals(tmpX.Parent.Attribute("ID").Value))
                                {
                                    // Finds the copy of this node's parent; it is null when the
                                    // parent was left out for lack of read rights.
                                    xmlParent = tmpDirectory.xmlElement.DescendantsAndSelf("Directory").Where(d => d.Attribute("ID").Value.Equals(tmpX.Parent.Attribute("ID").Value)).FirstOrDefault();
                                }
                            }

                            // When the parent was left out, the node and, level by level, its
                            // whole subtree are left out, even where the user could read them.
                            if (xmlParent != null)
                            {
                                // Only nodes the user may read are copied; the three other rights
                                // are evaluated now and stored as boolean attributes.
                                if (Applications.InfoCenter.Manage.IsHavePopedom(tmpX, tmpDirectory.memberList, Popedom.DirRead))
                                {

                                    // ID, Title and Code come from the source node; the three
                                    // added attributes are what IsHavePopedom and GetDocumentsById
                                    // parse later.
                                    xmlParent.Add(
                                    new XElement("Directory",
                                        tmpX.Attribute("ID"),
                                        tmpX.Attribute("Title"),
                                        tmpX.Attribute("Code"),
                                        new XAttribute("ChildDirAppend", Applications.InfoCenter.Manage.IsHavePopedom(tmpX, tmpDirectory.memberList, Popedom.ChildDirAppend)),
                                        new XAttribute("DirManage", Applications.InfoCenter.Manage.IsHavePopedom(tmpX, tmpDirectory.memberList, Popedom.DirManage)),
                                        new XAttribute("DocRelease", Applications.InfoCenter.Manage.IsHavePopedom(tmpX, tmpDirectory.memberList, Popedom.DocRelease))
                                        ));
                                }

                            }
                        }
                    }
                    // Stored only after the tree is fully built, so later calls never see a partly
                    // built instance.
                    olu.Cache.Add(CacheKey, tmpDirectory);
                }

                // Returns the cached object; later changes made through Manage are not applied to
                // this copy here.
                return olu.Cache[CacheKey] as Applications.InfoCenter.Directory;
            }
        }
        #endregion 单例外部接口
    }
}
