/*
 * Keeps an in-memory XML tree of archive directories, rebuilt from the App_Archives_Directory
 * table, and serves lookups, permission checks and edits from it. It also handles database writes
 * for documents, their copied files, per-member read rights, and read and modify logs. The static
 * constructor builds the tree first, then subscribes to member insert, update and delete events,
 * so the tree is rebuilt when members change; its permission lists hold only IDs that still exist
 * among members and roles. Each directory edit validates against the cached tree, writes the
 * database, then calls UpdateXML, which replaces tmpDirectoryXElement and removes the
 * "ArchivesCenter" entry from online users' caches. A directory's ParentID is its ancestors' IDs
 * concatenated from the top down, and the tree builder, the move method and the reorder method all
 * depend on that form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Linq.Expressions;
using System.IO;
using System.Diagnostics;
using JALSALIA.EventLog;
namespace Applications.ArchivesCenter
{
    /// <summary>
    /// 管理器
    /// </summary>
    public static class Manage
    {
        #region 构造器
        /// <summary>
        /// Runs once, before the first use of Manage. The tree must exist before any lookup, so
        /// UpdateXML runs before the event subscriptions.
        /// </summary>
        static Manage()
        {
            /// <summary>
            /// 加载目录XML的 XmlDocument
            /// </summary>
            UpdateXML();

            // Member changes alter allMemberID, which filters every permission list in the tree,
            // so each member deletion, update and insert triggers a full rebuild. The insert
            // handler ignores its arguments through an anonymous delegate.
            JALSALIA.Extensions.Member.OnDelete +=new JALSALIA.Extensions.Member.DeleteEventHandler(Member_OnDelete);
            JALSALIA.Extensions.Member.OnUpdate += new JALSALIA.Extensions.Member.UpdateEventHandler(Member_OnUpdate);
            JALSALIA.Extensions.Member.OnInsert += delegate { UpdateXML(); };
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void Member_OnUpdate(object sender, JALSALIA.Extensions.Member.UpdateEventArgs e)
        {
            // Rebuilds the whole tree; the event arguments are not used.
            UpdateXML();
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void Member_OnDelete(object sender, JALSALIA.Extensions.Member.DeleteEventArgs e)
        {            
             // Same full rebuild as the update handler; a deleted member's ID drops out of every
             // permission attribute on the next build.
             UpdateXML();            
        }
        #endregion

        #region 更新XML
        /// <summary>
        /// tmpDirectoryXElement
        /// </summary>
        internal static XElement tmpDirectoryXElement = null;
        /// <summary>
        /// Snapshot of members and roles taken at each rebuild, held under a "Root" element.
        /// GetDirectoryPopedomNameInfoById reads the Name attribute of its ID-bearing elements.
        /// Like the directory tree, it is replaced on each rebuild, not edited.
        /// </summary>
        internal static XElement memberXElement = null;
        /// <summary>
        /// Distinct ID attribute values found anywhere under memberXElement. Intersecting with it
        /// drops unknown IDs from directory permission lists on rebuild, insert and update, and
        /// from document purview lists.
        /// </summary>
        internal static string[] allMemberID = null;
        /// <summary>
        /// 更新XML
        /// </summary>
        /// <returns></returns>
        private static void UpdateXML()
        {
            //创建xml
            XElement newDirectoryXElement = new XElement("Directorys");
            // Each rebuild opens its own data context and reads every directory row. Ordering by
            // ParentID length, then ParentID, then Taxis places every parent before its children,
            // because a child's ParentID is its parent's ParentID plus the parent's ID and so is
            // longer. It also keeps siblings together in Taxis order, which the single pass below
            // needs.
            using (DataClassesDataContext db = new DataClassesDataContext())
            {
                //取所有记录
                var alldir = (from id in db.App_Archives_Directory
                             orderby id.ParentID.Length, id.ParentID, id.Taxis
                             select new
                             {
                                 ID = id.ID,
                                 Title = id.Title,
                                 Code = id.Code,
                                 ChildDirAppend = id.ChildDirAppend,
                                 DirRead = id.DirRead,
                                 DirManage = id.DirManage,
                                 DocRelease = id.DocRelease,
                                 ParentID = id.ParentID
                             }).ToArray();
                // memberXElement and allMemberID are refreshed before the directory rows are
                // processed, since each permission attribute is intersected with the new ID list.
                memberXElement = new XElement("Root", JALSALIA.Extensions.Member.Members, JALSALIA.Extensions.Member.Roles);
                allMemberID = memberXElement.DescendantsAndSelf().Where(m => m.Attribute("ID") != null).Select(m => m.Attribute("ID").Value).Distinct().ToArray();
                // An empty table leaves just the empty "Directorys" root.
                if (alldir.Count() > 0)
                {                                                   
                    // The first group has the shortest ParentID (empty for top-level rows) and
                    // goes under the root. parentElement changes only when a new ParentID group
                    // begins, so each parent is looked up once per group.
                    string parentId = alldir.First().ParentID;
                    XElement parentElement = newDirectoryXElement;

                    foreach (var item in alldir)
                    {
                        if (!item.ParentID.Equals(parentId))
                        {
                            // Finds the already-built Directory element whose ID equals what
                            // Share.ID.GetParentIdByParent returns for this ParentID. The search
                            // covers the whole new tree, which works because the ordering put
                            // every parent ahead of its children.
                            parentElement = newDirectoryXElement.DescendantsAndSelf("Directory").Where(d => d.Attribute("ID").Value.Equals(Share.ID.GetParentIdByParent(item.ParentID).ToString())).FirstOrDefault();
                            parentId = item.ParentID;
                        }
                        // Rows whose parent element is not found are left out of the tree, and so
                        // is any row that would hang under them.
                        if (parentElement != null)
                        {

                            // Each permission string is split on ';', with empty parts dropped,
                            // then reduced to IDs present in allMemberID and rejoined; Intersect
                            // also removes duplicates. Example: "a;;b;a;x" with known IDs a and b
                            // becomes "a;b".
                            parentElement.Add(new XElement("Directory",
                                                                 new XAttribute("ID", item.ID),
                                                                 new XAttribute("Title", item.Title),
                                                                 new XAttribute("Code", item.Code),
                                                                 new XAttribute("ChildDirAppend", string.Join(";",item.ChildDirAppend.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).Intersect(allMemberID).ToArray())),
                                                                 new XAttribute("DirManage", string.Join(";",item.DirManage.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).Intersect(allMemberID).ToArray())),
                                                                 new XAttribute("DirRead", string.Join(";",item.DirRead.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).Intersect(allMemberID).ToArray())),
                                                                 new XAttribute("DocRelease", string.Join(";",item.DocRelease.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).Intersect(allMemberID).ToArray()))
                                                                 ));
                        }
                    }
                }                

            }
            // The finished tree is swapped in with one assignment, so readers see either the old
            // tree or the complete new one.
            tmpDirectoryXElement = newDirectoryXElement;
            #region 清除用户缓存
            // Per-user data cached under "ArchivesCenter" may reflect the old tree, so it is
            // removed from each online user who has it.
            foreach (var item in JALSALIA.OnLineUsers.Instance.GetOnLineUsers().Where(u=>u.Cache.Contains("ArchivesCenter")))
            {
                item.Cache.Remove("ArchivesCenter");
            }
            #endregion

        }
        #endregion

        #region 获取目录信息
        /// <summary>
        /// 获取目录信息
        /// </summary>
        public static XElement DirectoryXElement
        {
            get
            {
                // Hands out a deep copy made by serializing and reparsing. Callers can change the
                // result without altering the shared tree, but each call pays for a full copy.
                return XElement.Parse(tmpDirectoryXElement.ToString());
            }
        }

        /// <summary>
        /// 通过目录标识（Code）获取目录ID
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static Guid GetDirectoryIdByCode(string code)
        {
            // Null, empty or whitespace codes return Share.ID.Empty. Otherwise the match on Code
            // is exact and case-sensitive, and an unknown code yields default(Guid) from
            // FirstOrDefault.
            if (string.IsNullOrEmpty(code)) { return Share.ID.Empty; }
            code = code.Trim();
            if (string.IsNullOrEmpty(code)) { return Share.ID.Empty; }
            return tmpDirectoryXElement.DescendantsAndSelf("Directory").Where(d => d.Attribute("Code").Value.Equals(code)).Select(d => new Guid(d.Attribute("ID").Value)).FirstOrDefault();
        }

        /// <summary>
        /// 获取 Directory 内的 XElement
        /// </summary>
        /// <param name="id">目录ID</param>
        /// <returns></returns>
        private static XElement getXElement(Guid id)
        {
            // Returns the live element inside the shared tree, not a copy, so callers here must
            // not modify it. Matching compares the ID attribute with the Guid's ToString text, the
            // same form the tree builder wrote.
            return tmpDirectoryXElement.DescendantsAndSelf("Directory").Where(d => d.Attribute("ID").Value.Equals(id.ToString())).FirstOrDefault();
        }

        /// <summary>
        /// 按目录id返回目录的XML数据，不包含子目录
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static XElement GetDirectoryXElementById(Guid id)
        {
            // Shorthand for the two-argument overload with child set to false.
            return GetDirectoryXElementById(id, false);
        }
        /// <summary>
        /// 按目录id返回目录的XML数据
        /// </summary>
        /// <param name="id">目录id</param>
        /// <param name="child">是否含有子目录</param>
        /// <returns></returns>
        public static XElement GetDirectoryXElementById(Guid id, bool child)
        {
            XElement result = getXElement(id);
            if (result == null) return null;
            // Copied first so that removing children leaves the shared tree intact. With child
            // false, the copy keeps its attributes but loses all nested Directory elements.
            result = XElement.Parse(result.ToString());
            if (!child)
            {
                result.Elements().Remove();
            }
            return result;
        }

        /// <summary>
        /// 按照目录权限类型返回与目录ID对应的数据
        /// </summary>
        /// <param name="id">目录id</param>
        /// <param name="popedom">权限类型 Directory.Popedom</param>
        /// <returns></returns>
        public static string GetDirectoryPopedomInfoById(Guid id, Directory.Popedom popedom)
        {
            XElement result = getXElement(id);
            if (result == null) return string.Empty;
            // Returns the raw ';'-separated ID list held in the attribute that
            // Directory.GetDescriptorByPopedom names for this permission type. An unknown
            // directory gives an empty string.
            return result.Attribute(Directory.GetDescriptorByPopedom(popedom)).Value;
        }

        /// <summary>
        /// 按照目录权限类型返回目录ID对应的人员姓名组
        /// </summary>
        /// <param name="id"></param>
        /// <param name="popedom"></param>
        /// <returns></returns>
        public static string GetDirectoryPopedomNameInfoById(Guid id, Directory.Popedom popedom)
        {
            // Turns the ID list into names by matching every element of memberXElement that has an
            // ID attribute; an unknown directory yields an empty list here.
            string[] tmpMemberID = GetDirectoryPopedomInfoById(id, popedom).Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            tmpMemberID = memberXElement.DescendantsAndSelf().Where(m => !(m.Attribute("ID")==null)).Where(m => tmpMemberID.Contains(m.Attribute("ID").Value)).Select(m => m.Attribute("Name").Value).ToArray();
            if (tmpMemberID.Length == 0)
            {
                // An empty DirManage or DirRead list is shown as "所有人", because IsHavePopedom
                // treats those empty lists as open access. Empty ChildDirAppend or DocRelease
                // lists return an empty string instead.
                if (popedom == Directory.Popedom.DirManage || popedom == Directory.Popedom.DirRead)
                {
                    return "所有人";
                }
            }
            // Names are joined with "; " (semicolon and space), unlike the plain ';' used for
            // stored ID lists.
            return string.Join("; ", tmpMemberID);
        }
        #endregion

        #region 目录编辑方法
        /// <summary>
        /// 插入目录记录
        /// </summary>
        /// <param name="parentID">父目录ID, 传入Share.ID.Empty为顶级目录。</param>
        /// <param name="title">目录名</param>
        /// <param name="code">目录标识，每个目录唯一标识</param>
        /// <param name="dirManage">管理权限列表</param>
        /// <param name="childDirAppend">创建子目录权限列表</param>
        /// <param name="docRelease">发文权限列表</param>
        /// <param name="dirRead">目录阅读列表</param>
        public static Guid InsertDirectory(Guid parentID, string title, string code, string[] dirManage, string[] childDirAppend, string[] docRelease, string[] dirRead)
        {

            // The new row's ParentID is the parent's ancestors-and-self IDs joined top-down with
            // no separator, or empty for a top-level directory. Taxis is the current number of
            // siblings plus one. Example: adding under top-level A, which has 3 children, gives a
            // ParentID equal to A's ID text and a Taxis of 4.
            string tmpParentID = string.Empty;
            //获取子目录数,+1生成出当前目录应在位置
            int tmpTaxis = tmpDirectoryXElement.Elements().Count() + 1;
            //获取父目录ID组
            if (!parentID.Equals(Share.ID.Empty))
            {
                //查找目录
                XElement parentXElement = getXElement(parentID);
                // An unknown parent ID stops the insert before anything is written.
                if (parentXElement == null)
                {
                    throw new Exception("父目录不存在！");
                }
                //获取父目录ID字符串
                tmpParentID = string.Join(string.Empty, parentXElement.AncestorsAndSelf("Directory").Select(d => d.Attribute("ID").Value).Reverse().ToArray());
                //获取父目录子目录数量，不能与现存目录相同
                tmpTaxis = parentXElement.Elements().Count() + 1;
            }
            //查空
            if (string.IsNullOrEmpty(title))
            {
                throw new Exception("目录名称不能为空！");
            }
            // The title is checked before and after trimming, so null, empty and whitespace-only
            // titles are all rejected.
            title = title.Trim();
            if (string.IsNullOrEmpty(title))
            {
                throw new Exception("目录名称不能为空！");
            }
            // A missing code becomes an empty string. Empty codes skip the uniqueness check, so
            // any number of directories may have none.
            if (string.IsNullOrEmpty(code))
            {
                code = string.Empty;
            }
            code = code.Trim();
            //查code是否存在
            if (!string.IsNullOrEmpty(code))
            {
                // Codes must be unique across the whole tree, compared without regard to case,
                // although GetDirectoryIdByCode matches case-sensitively.
                if (tmpDirectoryXElement.DescendantsAndSelf("Directory").Where(d => d.Attribute("Code").Value.ToLower().Equals(code.ToLower())).Count() > 0)
                {
                    throw new Exception("目录标识已经存在！");
                }
            }
            //插入数据库
            using (DataClassesDataContext db = new DataClassesDataContext())
            {
                App_Archives_Directory direc = new App_Archives_Directory();
                direc.ID = Share.ID.NewID();
                direc.ParentID = tmpParentID;
                direc.Taxis = tmpTaxis;
                direc.Title = title;
                direc.Code = code;

                // Only IDs known in allMemberID are stored, joined with ';'; duplicates collapse
                // through Intersect.
                direc.ChildDirAppend = string.Join(";", childDirAppend.Intersect(allMemberID).ToArray());
                direc.DirManage = string.Join(";", dirManage.Intersect(allMemberID).ToArray());
                direc.DirRead = string.Join(";", dirRead.Intersect(allMemberID).ToArray());
                direc.DocRelease = string.Join(";", docRelease.Intersect(allMemberID).ToArray());

                db.App_Archives_Directory.InsertOnSubmit(direc);
                db.SubmitChanges();
                // The tree is rebuilt before returning so the new directory is visible to the next
                // lookup.
                UpdateXML();
                return direc.ID;
            }
        }
        /// <summary>
        /// 更新目录记录
        /// </summary>
        /// <param name="id">标识符</param>
        /// <param name="title">目录名</param>
        /// <param name="code">目录标识，每个目录唯一标识</param>
        /// <param name="dirManage">管理权限列表</param>
        /// <param name="childDirAppend">创建子目录权限列表</param>
        /// <param name="docRelease">发文权限列表</param>
        /// <param name="dirRead">目录阅读列表</param>
        public static void UpdateDirectory(Guid id, string title, string code, string[] dirManage, string[] childDirAppend, string[] docRelease, string[] dirRead)
        {
            //查找目录
            XElement tmpXElement = getXElement(id);
            //检查是否存在
            if (tmpXElement == null)
            {
                // Validation mirrors InsertDirectory and runs against the cached tree before the
                // database is opened.
                throw new Exception("目录不存在！");
            }
            if (string.IsNullOrEmpty(title))
            {
                throw new Exception("目录名称不能为空！");
            }
            title = title.Trim();
            if (string.IsNullOrEmpty(title))
            {
                throw new Exception("目录名称不能为空！");
            }
            //查空
            if (string.IsNullOrEmpty(code))
            {
                code = string.Empty;
            }
            code = code.Trim();
            //查code是否存在
            if (!string.IsNullOrEmpty(code))
            {
                // The directory's own element is excluded, so keeping its current code does not
                // count as a clash.
                if (tmpDirectoryXElement.DescendantsAndSelf("Directory").Where(d => !d.Equals(tmpXElement)).Where(d => d.Attribute("Code").Value.ToLower().Equals(code.ToLower())).Count() > 0)
                {
                    throw new Exception("目录标识已经存在！");
                }
            }
            //插入数据库
            using (DataClassesDataContext db = new DataClassesDataContext())
            {
                // Only the title, code and the four permission lists change. ParentID and Taxis
                // stay as they are, so this never moves or reorders a directory.
                App_Archives_Directory direc = db.App_Archives_Directory.Where(d => d.ID.Equals(id)).FirstOrDefault();
                direc.Title = title;
                direc.Code = code;
                direc.ChildDirAppend = string.Join(";", childDirAppend.Intersect(allMemberID).ToArray());
                direc.DirManage = string.Join(";", dirManage.Intersect(allMemberID).ToArray());
                direc.DirRead = string.Join(";", dirRead.Intersect(allMemberID).ToArray());
                direc.DocRelease = string.Join(";", docRelease.Intersect(allMemberID).ToArray());
                db.SubmitChanges();
            }
            // The rebuild runs after the context is disposed, so the tree reflects the saved row.
            UpdateXML();
        }

        /// <summary>
        /// 删除目录记录
        /// </summary>
        /// <param name="id">标识符</param>
        public static void DeleteDirectory(Guid id)
        {
            //查找目录
            XElement tmpXElement = getXElement(id);
            //检查是否存在
            if (tmpXElement == null)
            {
                throw new Exception("目录不存在！");
            }
            //检查子目录是否存在
            if (tmpXElement.Elements().Count() > 0)
            {
                // Only leaf directories can be deleted; their children must be moved or deleted
                // first.
                throw new Exception("有子目录存在，不能删除！");
            }
            // Documents in the directory go first through the shared-context helper, which submits
            // their row deletions and removes their folders. The directory row is then removed in
            // a second SubmitChanges, so the documents are already gone if that second step fails.
            using (DataClassesDataContext db = new DataClassesDataContext())
            {
                #region 删除公文
                //删除记录                
                DeleteDocument((from d in db.App_Archives_Document where d.DirID.Equals(id) select d.ID).ToArray(),db);
                #endregion
                //删除数据
                db.App_Archives_Directory.DeleteAllOnSubmit(db.App_Archives_Directory.Where(d => d.ID.Equals(id)));
                db.SubmitChanges();
                
            }
            UpdateXML();
        }



        /// <summary>
        /// 移动目录
        /// </summary>
        /// <param name="sourceId">源</param>
        /// <param name="targetId">目的</param>
        public static void MoveDirectory(Guid sourceId, Guid targetId)
        {
            //查找目录
            XElement sourceXElement = getXElement(sourceId);
            // Both ends are looked up in the cached tree. The move is rejected when the target is
            // the source itself or any directory below it.
            XElement targetXElement = getXElement(targetId);
            //检查是否存在
            if (sourceXElement.DescendantsAndSelf("Directory").Where(d => d.Equals(targetXElement)).Count() > 0)
            {
                throw new Exception("目录不能向它自己或其下级目录移动！");
            }
            //目标路径
            string tmpTargetParentID = string.Join(string.Empty, targetXElement.AncestorsAndSelf("Directory").Select(d => d.Attribute("ID").Value).Reverse().ToArray());
            //移动源工作路径，不含源，查出用于替换
            string tmpSourceParentID = string.Join(string.Empty, sourceXElement.Ancestors("Directory").Select(d => d.Attribute("ID").Value).Reverse().ToArray());
            //检查父ID是否一致
            if (tmpTargetParentID == tmpSourceParentID)
            {
                // The source's ancestor path equals the target's own path exactly when the target
                // is already its parent. Example: S under top-level A has ancestor path A, so
                // moving it to A is refused.
                throw new Exception("目录本来就是该目录的子目录！");
            }
            /*
             * 源路径细分 tmpParentID = tmpSourceParentID +"/"+Source.Attribute("ID").Value
             * 则：
             * 子路径 tmpSubParentPath = tmpParentID +"/"+ subItem.Attribute("ID").Value
             * 目标路径 = tmpTargetParentID + tmpSubParentPath.Substring(tmpSourceParentID.Length) 
             */
            int tmpIndex = tmpSourceParentID.Length;
            // tmpIndex is the length of the old ancestor path, the prefix to replace. Appending
            // the source ID turns the string into the ParentID prefix shared by every descendant
            // of the source.
            tmpSourceParentID = tmpSourceParentID + sourceId.ToString();
            //插入数据库
            using (DataClassesDataContext db = new DataClassesDataContext())
            {
                //查找需要修改的记录
                App_Archives_Directory[] directory = db.App_Archives_Directory.Where(d => d.ID.Equals(sourceId) || d.ParentID.StartsWith(tmpSourceParentID)).ToArray();
                //修改ParentID
                foreach (App_Archives_Directory item in directory)
                {
                    // Replaces the old prefix with the target's path. Example: moving S from under
                    // top-level A to top-level T turns S's ParentID A into T, and its child's
                    // ParentID A+S into T+S.
                    item.ParentID = tmpTargetParentID + item.ParentID.Substring(tmpIndex);
                }
                // Taxis values are left unchanged, so the moved directory keeps its old position
                // number among its new siblings.
                db.SubmitChanges();
                UpdateXML();
            }
        }

        /// <summary>
        /// 按id数组的顺序重新排序
        /// </summary>
        /// <param name="id"></param>
        public static void TaxisDirectory(Guid[] id)
        {
            // An empty array is a no-op.
            if (id.Length == 0) return;
            #region 验证重置数据
            List<XElement> tmpXElement = new List<XElement>();
            foreach (Guid item in id)
            {
                tmpXElement.Add(getXElement(item));
            }
            // All listed directories must share the parent of the first one, and the array must
            // name as many directories as that parent has children.
            XElement parentXElement = tmpXElement[0].Parent;
            //如果有不同父，报错，退出
            if (tmpXElement.Where(d => !d.Parent.Equals(parentXElement)).Count() > 0)
            {
                throw new Exception("不是来自同一个父的子目录！");
            }
            //验证完整性
            if (!(parentXElement.Elements().Count() == (tmpXElement.Count)))
            {
                throw new Exception("子目录不完整！");
            }
            #endregion
            //顶级目录的父节点没有ID
            string tmpParentID = parentXElement.Attribute("ID") == null ? string.Empty : parentXElement.Attribute("ID").Value;
            // tmpParentID is the parent directory's ID, or empty when the parent is the root
            // element. Rows whose ParentID ends with it are loaded once; these include the
            // parent's direct children, since a ParentID ends with the direct parent's ID. For the
            // root, the empty suffix matches every row.
            using (DataClassesDataContext db = new DataClassesDataContext())
            {
                //重置Taxis，为了效率只查找父目录一次
                App_Archives_Directory[] tmpDirs = db.App_Archives_Directory.Where(d => d.ParentID.EndsWith(tmpParentID)).ToArray();
                for (int i = 0; i < tmpXElement.Count; i++)
                {
                    // Each listed directory gets its zero-based position in the array as Taxis.
                    // Example: [C, A, B] gives C 0, A 1 and B 2.
                    tmpDirs.Where(d => d.ID.Equals(Share.ID.GetIdByString(tmpXElement[i].Attribute("ID").Value))).FirstOrDefault().Taxis = i;
                }
                db.SubmitChanges();
                // Rebuild so the tree shows the new sibling order.
                UpdateXML();
            }

        }
        #endregion

        #region 权限判断
        /// <summary>
        /// 是否有权限
        /// </summary>
        /// <param name="element">权限判定元素</param>
        /// <param name="members">被判定的人员组</param>
        /// <param name="popedomFlag">权限标识</param>
        /// <returns>返回布尔值</returns>
        internal static bool IsHavePopedom(XElement element, string[] members, Directory.Popedom popedomFlag)
        {
            // Grants access when the DirManage list is empty or contains any of the given IDs;
            // otherwise it checks the list for the requested permission type.
            List<string> tmpArray = new List<string>();
            tmpArray.AddRange(element.Attribute(Directory.GetDescriptorByPopedom(Directory.Popedom.DirManage)).Value.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries));
            //如果管理权限为空，则为所有人
            if (tmpArray.Count == 0)
            {
                // An empty management list opens every permission type to everyone.
                return true;
            }
            //判断是否有管理权限
            if (members.Where(p => tmpArray.Contains(p)).Count() > 0)
            {
                return true;
            }
            //添加阅读权限
            tmpArray.Clear();
            // The list is reused for the requested permission type. When that type is DirManage,
            // this re-checks the same list and so gives false.
            tmpArray.AddRange(element.Attribute(Directory.GetDescriptorByPopedom(popedomFlag)).Value.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries));
            //如果权限是阅读权限，那么需要添加三个权限
            if (popedomFlag == Directory.Popedom.DirRead)
            {
                //如果阅读权限本身是空的，那么继续其子目录的阅读权限
                if (tmpArray.Count == 0)
                {
                    // An empty DirRead list lets anyone read, and holders of ChildDirAppend or
                    // DocRelease rights also count as readers. Example: with DirManage "m",
                    // DirRead "r", DocRelease "d", members ["d"] and DirRead requested, there is
                    // no manage match, the read list becomes r plus d, and the result is true.
                    return true;
                }
                tmpArray.AddRange(element.Attribute(Directory.GetDescriptorByPopedom(Directory.Popedom.ChildDirAppend)).Value.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries));
                tmpArray.AddRange(element.Attribute(Directory.GetDescriptorByPopedom(Directory.Popedom.DocRelease)).Value.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries));
            }
            //如果有交集，返回真
            if (members.Where(p => tmpArray.Contains(p)).Count() > 0)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region 公文编辑方法
        /// <summary>
        /// 插入记录
        /// </summary>
        /// <param name="DirId">目录ID</param>
        /// <param name="purview">用于阅读公文权限</param>
        /// <param name="title">标题</param>
        /// <param name="themeWord">实质词</param>
        /// <param name="archivesUnit">文号组织单位</param>
        /// <param name="archivesWord">公文文号</param>
        /// <param name="archivesNumber">归档号</param>
        /// <param name="PDate">拟发文日期</param>
        /// <param name="content">正文</param>        
        /// <param name="contentText">内容纯文本</param>
        /// <param name="contentPath">正文路径，绝对路径或相对路径</param>
        /// <param name="accessoryPath">附件路径，绝对路径或相对路径</param>
        public static Guid InsertDocument(Guid DirId, string purview, string title, string themeWord, string archivesUnit, string archivesWord, string archivesNumber, DateTime PDate, string content, string contentText, string contentPath, string accessoryPath)
        {
            title = title.Trim();
            if(string.IsNullOrEmpty(title))
            {
                //如果标题为空那么跳过
                throw new Exception("标题不能为空！");
            }
            using (DataClassesDataContext db = new DataClassesDataContext())
            {
                //创建对象
                App_Archives_Document doc = new App_Archives_Document();
                //设置目录ID
                doc.DirID = DirId;
                //新建ID
                doc.ID = Share.ID.NewID();

                doc.ContentText = contentText;
                doc.PDate = PDate;
                doc.Title = title;
                doc.ArchivesNumber = archivesNumber;
                doc.ArchivesUnit = archivesUnit;
                doc.ArchivesWord = archivesWord;
                doc.ThemeWord = themeWord;
                //创建文件夹
                string tmpAccessoryRelativePath = Share.IO.GetAccessoryRelativePath(doc.PDate, "ArchivesCenter", doc.ID.ToString());

                //获取content是否为绝对路径
                bool tmpIsRelative = Share.IO.IsRelativePath(contentPath);
                // contentPath may be relative or absolute. A relative one is resolved to absolute
                // for the file scan, and tmpIsRelative is kept so file names can be matched in the
                // form the content uses.
                string tmpContentPath = contentPath;
                if (tmpIsRelative)
                {
                    tmpContentPath = Share.IO.GetAbsolutePath(contentPath);
                }
                // Files referenced by the content are copied into a Content subfolder of the
                // document's folder, which is derived from PDate, "ArchivesCenter" and the new ID.
                // DeleteDocument derives the same folder from the same values.
                string tmpAccessoryAbPath = Share.IO.GetAbsolutePath(tmpAccessoryRelativePath + "Content");

                //遍历目录寻找资源
                if (System.IO.Directory.Exists(tmpContentPath))
                {
                    // Every file under the content folder, subfolders included, is tested. If the
                    // folder does not exist, nothing is copied and the content is stored
                    // unchanged.
                    DirectoryInfo tmpDir = new DirectoryInfo(tmpContentPath);
                    //获取目录中的文件
                    FileInfo[] files = tmpDir.GetFiles("*", SearchOption.AllDirectories);
                    foreach (FileInfo f in files)
                    {
                        string tmpFileName = f.FullName;
                        if (tmpIsRelative)
                        {
                            // For a relative contentPath, the file name is turned back into a
                            // relative path so it matches how the content refers to the file. It
                            // is then regex-escaped so dots and other special characters match
                            // literally.
                            tmpFileName = Share.IO.GetRelativePath(tmpFileName);
                        }
                        //对正则特殊字符进行转换
                        tmpFileName = System.Text.RegularExpressions.Regex.Escape(tmpFileName);
                        //判断正文中是否包含当前文件名
                        if (System.Text.RegularExpressions.Regex.IsMatch(content, tmpFileName, System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                        {
                            //创建一个文件夹
                            System.IO.Directory.CreateDirectory(tmpAccessoryAbPath);
                            // Only files the content mentions, matched case-insensitively, are
                            // copied, flat into the Content folder by file name with overwrite on.
                            // Each mention is then replaced by the copy's relative path.
                            string tmpNewFileName = tmpAccessoryAbPath +System.IO.Path.DirectorySeparatorChar +f.Name;
                            //如果包含则复制文件
                            f.CopyTo(tmpNewFileName, true);
                            //同时修改正文为相对地址
                            content = System.Text.RegularExpressions.Regex.Replace(content, tmpFileName, Share.IO.GetRelativePath(tmpNewFileName), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                        }
                    }
                }
                // The rewritten content is what gets stored.
                doc.Content = content;
                //拷贝附件
                tmpIsRelative = Share.IO.IsRelativePath(accessoryPath);
                // The accessory folder, relative or absolute, is resolved the same way and copied
                // whole into an Accessory subfolder; a missing folder is skipped.
                tmpContentPath = accessoryPath;
                if (tmpIsRelative)
                {
                    tmpContentPath = Share.IO.GetAbsolutePath(accessoryPath);
                }
                tmpAccessoryAbPath = Share.IO.GetAbsolutePath(tmpAccessoryRelativePath + "Accessory");
                if (System.IO.Directory.Exists(tmpContentPath))
                {
                    new DirectoryInfo(tmpContentPath).CopyTo(tmpAccessoryAbPath, true);
                }
                                
                db.App_Archives_Document.InsertOnSubmit(doc);
                //获取有效人员集合
                string[] tmpMember = purview.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).Intersect(allMemberID).ToArray();
                // One App_Archives_Purview row is queued per distinct purview ID still known in
                // allMemberID, and each ID must parse as a Guid.
                for (int i = 0; i < tmpMember.Length; i++)
                {
                    string tmpMemberID = tmpMember[i];
                    //写入权限
                    App_Archives_Purview tmpPurview = new App_Archives_Purview();
                    tmpPurview.ArchivesID = doc.ID;
                    tmpPurview.MemberID = new Guid(tmpMemberID);
                    db.App_Archives_Purview.InsertOnSubmit(tmpPurview);
                }        
                // The document row and its purview rows are saved in one SubmitChanges. On
                // failure, the whole document folder, with any copied files, is deleted and the
                // exception is rethrown.
                try
                {
                    //保存数据全部成功
                    db.SubmitChanges();
                }
                catch(Exception ex)
                {
                    //与数据库交换出现异常，那么将出现数据不一致，需要删除掉文件
                    try
                    {
                        // A failure while deleting the folder is swallowed, so the database error
                        // is the one reported.
                        System.IO.Directory.Delete(Share.IO.GetAbsolutePath(tmpAccessoryRelativePath), true);
                    }
                    catch
                    {
                    }                    
                    throw ex;
                }
                return doc.ID;
            }
        }
       
        /// <summary>
        /// 删除记录
        /// </summary>
        /// <param name="id">标识符</param>
        public static void DeleteDocument(Guid id)
        {
            // Single-ID form of the array overload.
            DeleteDocument(new Guid[] { id });
        }

        /// <summary>
        /// 删除记录
        /// </summary>
        /// <param name="ids">标识符</param>
        public static void DeleteDocument(Guid[] ids)
        {
            // Opens its own context; DeleteDirectory instead passes its context to the private
            // overload.
            using (DataClassesDataContext db = new DataClassesDataContext())
            {
                DeleteDocument(ids, db);
            }
        }

        /// <summary>
        /// 删除记录
        /// </summary>
        /// <param name="ids">标识符</param>
        /// <param name="db">与数据库连接</param>
        private static void DeleteDocument(Guid[] ids, DataClassesDataContext db)
        {
            //删文件
            string[] tmpAccessoryRelativePath = (from aid in db.App_Archives_Document where ids.Contains(aid.ID) select Share.IO.GetAbsolutePath(Share.IO.GetAccessoryRelativePath(aid.PDate, "ArchivesCenter", aid.ID.ToString()))).ToArray();
            //删数据
            db.App_Archives_Document.DeleteAllOnSubmit(db.App_Archives_Document.Where(d => ids.Contains(d.ID)));
            //删修改记录
            db.App_Archives_ModifyLog.DeleteAllOnSubmit(db.App_Archives_ModifyLog.Where(m => ids.Contains(m.ArchivesID)));
            //删浏览记录
            db.App_Archives_ReadLog.DeleteAllOnSubmit(db.App_Archives_ReadLog.Where(r => ids.Contains(r.ArchivesID)));
            //删权限记录
            db.App_Archives_Purview.DeleteAllOnSubmit(db.App_Archives_Purview.Where(p => ids.Contains(p.ArchivesID)));
            //确认更改
            db.SubmitChanges();
            //最后删除文件夹
            string tmpUserIP = string.Empty;
            // Folder paths are computed before the rows go, because they depend on each document's
            // PDate and ID. The document, modify log, read log and purview rows are submitted
            // together first, then the folders are removed. The client address and user name are
            // used only for the warning log, and any failure reading them, such as no current
            // request or session, leaves them empty.
            try
            {
                tmpUserIP = System.Web.HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"];
            }
            catch
            {
            }
            string tmpName = string.Empty;
            try
            {
                tmpName = ((JALSALIA.Members.MemberCommon)(System.Web.HttpContext.Current.Session["OnLineUser"] as JALSALIA.OnLineUser).Personnel).Name;
            }
            catch
            {
            }
            // A folder that cannot be deleted is logged as a warning and skipped, so the rest are
            // still removed; its database rows are already gone.
            foreach (string item in tmpAccessoryRelativePath)
            {
                if (System.IO.Directory.Exists(item))
                {
                    try
                    {
                        System.IO.Directory.Delete(item, true);
                    }
                    catch (Exception ex)
                    {
                        //如果删除文件夹出现失败，则记录操作并跳过该文件夹
                        JALSALIA.Extensions.EventLog.InsertLog(new JALSALIA.EventLog.Log()
                        {
                            Computer = tmpUserIP,
                            Data = "删除公文文档的文件夹（" + item + "）失败，出现错误信息：" + ex.Message,
                            Level = EventLogEntryType.Warning,
                            Opcode = "删除",
                            TimeCreated = DateTime.Now,
                            Title = "公文中心",
                            UserName = tmpName
                        });
                    }
                }
            }
        }

        /// <summary>
        /// 更新记录
        /// </summary>
        /// <param name="id">标识符</param>
        /// <param name="purview">用于阅读公文权限</param>
        /// <param name="title">标题</param>
        /// <param name="themeWord">实质词</param>
        /// <param name="archivesUnit">文号组织单位</param>
        /// <param name="archivesWord">公文文号</param>
        /// <param name="archivesNumber">归档号</param>
        /// <param name="PDate">拟发文日期</param>
        /// <param name="content">正文</param>
        /// <param name="contentText">内容纯文本</param>
        public static void UpdateDocument(Guid id, string purview, string title, string themeWord, string archivesUnit, string archivesWord, string archivesNumber, DateTime PDate, string content, string contentText)
        {
            title = title.Trim();
            if (string.IsNullOrEmpty(title))
            {
                //如果标题为空那么跳过
                throw new Exception("标题不能为空！");
            }
            // Updates the stored fields in place. Files and folders are not touched, so the
            // content is saved as given, without the path rewriting done on insert.
            using (DataClassesDataContext db = new DataClassesDataContext())
            {
                //创建对象
                App_Archives_Document doc = db.App_Archives_Document.Where(d => d.ID.Equals(id)).FirstOrDefault();
                doc.ContentText = contentText;
                doc.Title = title;
                doc.ArchivesNumber = archivesNumber;
                doc.ArchivesUnit = archivesUnit;
                doc.ArchivesWord = archivesWord;
                doc.ThemeWord = themeWord;
                doc.PDate = PDate;
                doc.Content = content;
                //删除权限
                db.App_Archives_Purview.DeleteAllOnSubmit(doc.App_Archives_Purview);
                //获取有效人员集合
                string[] tmpMember = purview.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).Intersect(allMemberID).ToArray();
                // Existing purview rows are queued for deletion and replaced by one row per known
                // purview ID, all applied in a single SubmitChanges at the end.
                for (int i = 0; i < tmpMember.Length; i++)
                {
                    string tmpMemberID = tmpMember[i];
                    //写入权限
                    App_Archives_Purview tmpPurview = new App_Archives_Purview();
                    tmpPurview.ArchivesID = doc.ID;
                    tmpPurview.MemberID = new Guid(tmpMemberID);
                    db.App_Archives_Purview.InsertOnSubmit(tmpPurview);
                }
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// 添加查看信息
        /// </summary>
        /// <param name="id"></param>
        /// <param name="userID"></param>
        public static void InsertDocumentReadInfo(Guid id, Guid userID, string personName)
        {
            // Appends one read record per call, stamped with the server's local time, so repeat
            // reads add repeat rows.
            using (DataClassesDataContext db = new DataClassesDataContext())
            {
                //记录用户查看信息
                App_Archives_ReadLog log = new App_Archives_ReadLog();
                log.ArchivesID = id;
                log.ReadDate = DateTime.Now;
                log.ReadPersonName = personName;
                log.UserID = userID;
                db.App_Archives_ReadLog.InsertOnSubmit(log);
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// 添加修改信息 
        /// </summary>
        /// <param name="id"></param>
        /// <param name="userID"></param>
        public static void InsertDocumentModifyLog(Guid id, Guid userID, string personName)
        {
            // Stamps the record with the current local time; the internal overload accepts an
            // explicit date.
            InsertDocumentModifyLog(id, userID, personName, DateTime.Now);
        }

        /// <summary>
        /// 添加修改信息
        /// </summary>
        /// <param name="id"></param>
        /// <param name="userID"></param>
        /// <param name="personName"></param>
        /// <param name="modifiedDate"></param>
        internal static void InsertDocumentModifyLog(Guid id,Guid userID,string personName,DateTime modifiedDate)
        {
            // Appends one modify record with the given date, person name and user ID, using its
            // own context.
            using (DataClassesDataContext db = new DataClassesDataContext())
            {
                //记录用户修改信息
                App_Archives_ModifyLog log = new App_Archives_ModifyLog();
                log.ArchivesID = id;
                log.ModifiedDate = modifiedDate;
                log.ModifiedPersonName = personName;
                log.UserID = userID;                
                db.App_Archives_ModifyLog.InsertOnSubmit(log);
                db.SubmitChanges();
            }
        }
        #endregion

    }

}
