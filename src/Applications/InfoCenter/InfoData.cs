/*
 * Keeps an in-memory XML tree of the information-center directories and manages directories,
 * documents, their view permissions and their read and modify logs through a LINQ to SQL data
 * context. UpdateXML rebuilds that tree, plus a snapshot of members and roles, from the database.
 * It runs once in the static constructor, again whenever a member is inserted, updated or deleted,
 * and at the end of every directory write, which always submits to the database first. Lookups and
 * validation read the cached tree, while a directory's position is stored as ParentID, the
 * concatenated IDs of its ancestors from the root down. Document methods also copy content and
 * accessory files into a per-document folder whose path comes from the publish date and the
 * document ID, and remove that folder when the document is deleted.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Text.RegularExpressions;
using JALSALIA;
using static Share;
using Newtonsoft.Json;

namespace Applications.InfoCenter
{
    public static class Manage
    {
        #region 目录数据的缓存
        /// <summary>
        /// 临时保存目录数据的XML
        /// </summary>
        internal static XElement tmpDirectoryXElement = null;

        /// <summary>
        /// 该过程加载时，目录数据的缓存过程
        /// </summary>
        static Manage()
        {
            // The cache must be filled before any lookup runs. Member changes trigger a rebuild
            // because every permission list in the tree is filtered against the current member and
            // role IDs.
            UpdateXML();
            JALSALIA.Extensions.Member.OnDelete += new JALSALIA.Extensions.Member.DeleteEventHandler(Member_OnDelete);
            JALSALIA.Extensions.Member.OnUpdate += new JALSALIA.Extensions.Member.UpdateEventHandler(Member_OnUpdate);
            // Inserts rebuild too, so a newly added member or role becomes valid in permission
            // lists and in allMemberID.
            JALSALIA.Extensions.Member.OnInsert += delegate { UpdateXML(); };
        }

        /// <summary>
        /// Handlers ignore their arguments and rebuild the whole cache.
        /// </summary>
        private static void Member_OnUpdate(object sender, JALSALIA.Extensions.Member.UpdateEventArgs e)
        {
            UpdateXML();
        }

        private static void Member_OnDelete(object sender, JALSALIA.Extensions.Member.DeleteEventArgs e)
        {
            UpdateXML();
        }

        /// <summary>
        /// Root element that holds the Members and Roles snapshots side by side; name lookups
        /// search it at any depth.
        /// </summary>
        internal static XElement memberXElement;

        /// <summary>
        /// Distinct ID attributes found anywhere under memberXElement, both members and roles.
        /// Every permission list, stored or cached, is intersected with it, so unknown IDs are
        /// dropped silently.
        /// </summary>
        internal static String[] allMemberID;

        /// <summary>
        /// Builds a new tree off to the side and swaps it in only at the end, so lookups keep using
        /// the old complete tree during the rebuild.
        /// </summary>
        private static void UpdateXML()
        {
            XElement newDirectoryXElement = new XElement("Directorys");
            using (DataClassesDataContext dataBase = new DataClassesDataContext())
            {
                // Ordering by ParentID length places every parent before its children, because a
                // child's path is the parent's path plus the parent's ID. Taxis then sets the
                // sibling order, and the children are appended in that order.
                var dirs = from id in dataBase.App_Info_Directory
                           orderby id.ParentID.Length, id.ParentID, id.Taxis
                           select new
                           {
                               id.ChildDirAppend,
                               id.Code,
                               id.ID,
                               id.DirManage,
                               id.DirRead,
                               id.DocRelease,
                               id.ParentID,
                               id.Title,
                           };
                var tmpDirs = dirs.ToArray();
                memberXElement = new XElement("Root", JALSALIA.Extensions.Member.Members, JALSALIA.Extensions.Member.Roles);
                // DescendantsAndSelf collects IDs at every depth. Distinct removes an ID that
                // appears under both Members and Roles.
                allMemberID = memberXElement.DescendantsAndSelf().Where(m => m.Attribute("ID") != null).Select(m => m.Attribute("ID").Value).Distinct().ToArray();
                if (tmpDirs.Length > 0)
                {

                    // Rows sharing a ParentID arrive together, so the parent element is looked up
                    // again only when the path changes. The first group starts at the root
                    // element.
                    var parentID = tmpDirs[0].ParentID;
                    var parentElement = newDirectoryXElement;
                    foreach (var item in tmpDirs)
                    {
                        if (!item.ParentID.Equals(parentID))
                        {
                            // Finds the already-built element whose ID matches the ID that
                            // Share.ID.GetParentIdByParent derives from the path. If none is
                            // found, parentElement becomes null.
                            parentElement = newDirectoryXElement.DescendantsAndSelf("Directory").Where(d => d.Attribute("ID").Value.Equals(Share.ID.GetParentIdByParent(item.ParentID).ToString())).FirstOrDefault();
                            parentID = item.ParentID;
                        }
                        // A row whose parent is not in the tree is left out, together with all of
                        // its descendants, because their parents are never added either.
                        if (parentElement != null)
                        {
                            // Each permission attribute keeps only the IDs that still exist. For
                            // example, "a;;b;x", with x no longer a member, becomes "a;b".
                            parentElement.Add(new XElement("Directory",
                                                new XAttribute("ID", item.ID),
                                                new XAttribute("Title", item.Title),
                                                new XAttribute("Code", item.Code),
                                                new XAttribute("ChildDirAppend", string.Join(";", item.ChildDirAppend.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).Intersect(allMemberID).ToArray())),
                                                new XAttribute("DirManage", string.Join(";", item.DirManage.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).Intersect(allMemberID).ToArray())),
                                                new XAttribute("DirRead", string.Join(";", item.DirRead.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).Intersect(allMemberID).ToArray())),
                                                new XAttribute("DocRelease", string.Join(";", item.DocRelease.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).Intersect(allMemberID).ToArray()))));
                        }
                    }
                }
            }

            // A single reference assignment publishes the new tree.
            tmpDirectoryXElement = newDirectoryXElement;
            // Drops the "InfoCenter" entry from each online user's Cache, so nothing stored there
            // outlives the rebuilt tree.
            foreach (var item in JALSALIA.OnLineUsers.Instance.GetOnLineUsers().Where(u => u.Cache.Contains("InfoCenter")))
            {
                item.Cache.Remove("InfoCenter");
            }
        }
        #endregion

        #region 目录数据

        /// <summary>
        /// 得到目录的XML数据
        /// </summary>
        public static XElement DirectoryXElement
        {
            get
            {
                // Returns a deep copy made by reparsing, so callers can modify it without touching
                // the shared cache.
                return XElement.Parse(tmpDirectoryXElement.ToString());
            }
        }

        /// <summary>
        /// 根据目录标识码的到目录标识
        /// </summary>
        /// <param name="code">目录标识码</param>
        /// <returns>目录标识</returns>
        public static Guid GetDirectoryIdByCode(string code)
        {
            // An empty or blank code returns Share.ID.Empty without searching.
            if (string.IsNullOrEmpty(code))
            {
                return Share.ID.Empty;
            }
            code = code.Trim();
            if (string.IsNullOrEmpty(code))
            {
                return Share.ID.Empty;
            }
            // The match here is case-sensitive and is made against the trimmed code. If nothing
            // matches, FirstOrDefault yields default(Guid).
            return tmpDirectoryXElement.DescendantsAndSelf("Directory").Where(d => d.Attribute("Code").Value.Equals(code)).Select(d => new Guid(d.Attribute("ID").Value)).FirstOrDefault();
        }

        /// <summary>
        /// Returns the live cached element, not a copy, and is kept private so callers outside the
        /// class only ever receive copies. The ID is compared as a string against id.ToString().
        /// </summary>
        private static XElement getXElement(Guid id)
        {
            return tmpDirectoryXElement.DescendantsAndSelf("Directory").Where(d => d.Attribute("ID").Value.Equals(id.ToString())).FirstOrDefault();
        }

        /// <summary>
        /// 根据目录标识得到一个目录的XML
        /// </summary>
        /// <param name="id">目录编号</param>
        /// <returns>一个目录的XML</returns>
        public static XElement GetDirectoryXElementById(Guid id)
        {
            // Defaults to a copy without subdirectories.
            return GetDirectoryXElementById(id, false);
        }

        /// <summary>
        /// 根据目录标识得到一个目录的XML
        /// </summary>
        /// <param name="id">目录编号</param>
        /// <returns>一个目录的XML</returns>
        public static XElement GetDirectoryXElementById(Guid id, bool child)
        {
            var element = getXElement(id);
            if (element == null)
                return null;
            // Copies the element before trimming it, so the removal below never touches the cache.
            element = XElement.Parse(element.ToString());
            if (!child)
            {
                // Removes the child Directory elements and keeps only this directory's own
                // attributes.
                element.Elements().Remove();
            }
            return element;
        }

        /// <summary>
        /// 根据目录标识得到对应操作权限的值
        /// </summary>
        /// <param name="id">目录编号</param>
        public static string GetDirectoryPopedomInfoById(Guid id, Directory.Popedom popedom)
        {
            // An unknown directory gives an empty string. A known one gives its
            // semicolon-separated ID list for the attribute that Directory.GetDescriptorByPopedom
            // names.
            var element = getXElement(id);
            if (element == null)
                return string.Empty;
            return element.Attribute(Directory.GetDescriptorByPopedom(popedom)).Value;
        }

        /// <summary>
        /// 根据目录标识得到对应操作权限的名称
        /// </summary>
        /// <param name="id">目录编号</param>
        public static string GetDirectoryPopedomNameInfoById(Guid id, Directory.Popedom popedom)
        {
            String[] tmpMemberID = GetDirectoryPopedomInfoById(id, popedom).Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            // Turns IDs into the Name attributes of the matching members or roles, in document
            // order of memberXElement, not in the order of the stored list.
            tmpMemberID = memberXElement.DescendantsAndSelf().Where(m => !(m.Attribute("ID") == null)).Where(m => tmpMemberID.Contains(m.Attribute("ID").Value)).Select(m => m.Attribute("Name").Value).ToArray();

            if (tmpMemberID.Length == 0)
            {
                // An empty manage or read list means unrestricted in IsHavePopedom, so it is shown
                // as everyone. Empty lists for the other permissions come back as an empty string.
                if (popedom == Directory.Popedom.DirManage ||
                    popedom == Directory.Popedom.DirRead)
                {
                    return "所有人";
                }
            }
            return string.Join("; ", tmpMemberID);
        }

        #region 新建目录
        /// <summary>
        /// 新建目录
        /// </summary>
        /// <param name="parentID">父目录编号</param>
        /// <param name="title">目录名称</param>
        /// <returns>新建目录的编号</returns>
        public static Guid InsertDirectory(Guid parentID, String title, String code, String[] dirManage, String[] childDirAppend, String[] docRelease, String[] dirRead)
        {
            String tmpParentID = String.Empty;
            // Appends the new directory after the existing siblings: top-level count plus one at
            // the root, or the parent's child count plus one otherwise.
            int taxis = tmpDirectoryXElement.Elements().Count() + 1;
            if (!parentID.Equals(Share.ID.Empty))
            {
                XElement element = getXElement(parentID);
                if (element == null)
                {
                    throw new Exception("父目录不存在！");
                }
                // AncestorsAndSelf runs from the parent up to the root, and Reverse puts it root
                // first. For parent B under root A, the new ParentID is "A" followed by "B". At
                // the root it stays empty.
                tmpParentID = string.Join(string.Empty, element.AncestorsAndSelf("Directory").Select(d => d.Attribute("ID").Value).Reverse().ToArray());
                taxis = element.Elements().Count() + 1;
            }
            // The title is required. The check runs again after trimming, so whitespace-only
            // titles are rejected as well.
            if (string.IsNullOrEmpty(title))
            {
                throw new Exception("目录名称不能为空！");
            }
            title = title.Trim();
            if (string.IsNullOrEmpty(title))
            {
                throw new Exception("目录名称不能为空！");
            }
            if (string.IsNullOrEmpty(code))
            {
                code = string.Empty;
            }
            code = code.Trim();
            // A non-empty code must be unique across all directories, compared case-insensitively.
            // An empty code is allowed any number of times.
            if (!string.IsNullOrEmpty(code))
            {
                if (tmpDirectoryXElement.DescendantsAndSelf("Directory").Where(d => d.Attribute("Code").Value.ToLower().Equals(code.ToLower())).Count() > 0)
                {
                    throw new Exception("目录标识已经存在！");
                }
            }

            using (DataClassesDataContext dataBase = new DataClassesDataContext())
            {
                App_Info_Directory dir = new App_Info_Directory();
                dir.ID = Share.ID.NewID();
                dir.ParentID = tmpParentID;
                dir.Taxis = taxis;
                dir.Title = title;
                dir.Code = code;
                // Each permission array is reduced to known member or role IDs and stored joined
                // by semicolons.
                dir.ChildDirAppend = string.Join(";", childDirAppend.Intersect(allMemberID).ToArray());
                dir.DirManage = string.Join(";", dirManage.Intersect(allMemberID).ToArray());
                dir.DirRead = string.Join(";", dirRead.Intersect(allMemberID).ToArray());
                dir.DocRelease = string.Join(";", docRelease.Intersect(allMemberID).ToArray());
                dataBase.App_Info_Directory.InsertOnSubmit(dir);
                dataBase.SubmitChanges();
                // Rebuilds the cache inside the using block, so the new directory is visible
                // before its ID is returned.
                UpdateXML();
                return dir.ID;
            }
        }
        #endregion

        #region 修改目录
        /// <summary>
        /// 修改目录标题
        /// </summary>
        /// <param name="id">目录编号</param>
        /// <param name="title">目录标题</param>
        public static void UpdateDirectory(Guid id, String title, String code, String[] dirManage, String[] childDirAppend, String[] docRelease, String[] dirRead)
        {
            // Validation runs against the cache. Only the title, code and permissions change; the
            // parent and Taxis stay as they are.
            var tmpXElement = getXElement(id);
            if (tmpXElement == null)
            {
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
            if (string.IsNullOrEmpty(code))
            {
                code = string.Empty;
            }
            code = code.Trim();
            if (!string.IsNullOrEmpty(code))
            {
                // Excludes this directory itself, so saving it with its current code does not
                // count as a duplicate.
                if (tmpDirectoryXElement.DescendantsAndSelf("Directory").Where(d => !d.Equals(tmpXElement)).Where(d => d.Attribute("Code").Value.ToLower().Equals(code.ToLower())).Count() > 0)
                {
                    throw new Exception("目录标识已经存在！");
                }
            }
            using (DataClassesDataContext dataBase = new DataClassesDataContext())
            {
                App_Info_Directory dir = dataBase.App_Info_Directory.Where(d => d.ID.Equals(id)).FirstOrDefault();
                dir.Title = title;
                dir.Code = code;
                dir.ChildDirAppend = string.Join(";", childDirAppend.Intersect(allMemberID).ToArray());
                dir.DirManage = string.Join(";", dirManage.Intersect(allMemberID).ToArray());
                dir.DirRead = string.Join(";", dirRead.Intersect(allMemberID).ToArray());
                dir.DocRelease = string.Join(";", docRelease.Intersect(allMemberID).ToArray());
                dataBase.SubmitChanges();
            }
            UpdateXML();
        }
        #endregion

        #region 删除目录
        /// <summary>
        /// 删除目录
        /// </summary>
        /// <param name="id">目录编号</param>
        public static void DeleteDirectory(Guid id)
        {
            // Only leaf directories can be deleted. Documents are removed with them, but
            // subdirectories are not.
            var xElement = getXElement(id);
            if (xElement == null)
            {
                throw new Exception("目录不存在！");
            }
            if (xElement.Elements().Count() > 0)
            {
                throw new Exception("有子目录存在，不能删除！");
            }
            using (DataClassesDataContext dataBase = new DataClassesDataContext())
            {
                // Deletes the directory's documents, their logs, permission rows and folders
                // first. That helper submits on its own, so the document deletion is committed
                // before the directory row is queued.
                DeleteDocument((from d in dataBase.App_Info_Document where d.DirID.Equals(id) select d.ID).ToArray(), dataBase);
                dataBase.App_Info_Directory.DeleteAllOnSubmit(from d in dataBase.App_Info_Directory where d.ID.Equals(id) select d);
                dataBase.SubmitChanges();
            }
            UpdateXML();
        }
        #endregion

        #region 移动目录
        /// <summary>
        /// 移动目录
        /// </summary>
        public static void MoveDirectory(Guid sourceId, Guid targetId)
        {
            // Moves the source and its whole subtree under the target by rewriting ParentID
            // prefixes. Taxis values are kept.
            var xElement = getXElement(sourceId);
            var targetXElement = getXElement(targetId);
            // Rejects a target that is the source or lies inside the source's subtree, since that
            // would produce a cycle.
            if (xElement.DescendantsAndSelf("Directory").Where(d => d.Equals(targetXElement)).Count() > 0)
            {
                throw new Exception("目录不能向它自己或其下级目录移动！");
            }

            // parentID is the target's full path including the target itself, which becomes the
            // new ParentID of the source. thisParentID is the source's current ParentID.
            var parentID = string.Join(string.Empty, targetXElement.AncestorsAndSelf("Directory").Select(d => d.Attribute("ID").Value).Reverse().ToArray());
            var thisParentID = string.Join(string.Empty, xElement.Ancestors("Directory").Select(d => d.Attribute("ID").Value).Reverse().ToArray());
            if (parentID == thisParentID)
            {
                throw new Exception("目录本来就是该目录的子目录！");
            }
            // Descendants are found by the prefix formed from the source's old ParentID plus its
            // own ID, and only the old ParentID part is replaced.
            var tmpSourceParentID = thisParentID;
            var tmpSourceParentIdLength = tmpSourceParentID.Length;
            tmpSourceParentID += sourceId.ToString();
            using (DataClassesDataContext dataBase = new DataClassesDataContext())
            {
                var dirs = (from d in dataBase.App_Info_Directory where d.ID.Equals(sourceId) || d.ParentID.StartsWith(tmpSourceParentID) select d).ToArray();
                foreach (var dir in dirs)
                {
                    // Example: S under A has "A", its child C has "AS". Moving S to root target T
                    // gives S "T" + "" = "T", and C "T" + "S" = "TS".
                    dir.ParentID = parentID + dir.ParentID.Substring(tmpSourceParentIdLength);
                }
                dataBase.SubmitChanges();
                UpdateXML();
            }
        }
        #endregion

        #region 目录排序
        /// <summary>
        /// 保存目录的排序信息
        /// </summary>
        /// <param name="id">目录编号</param>
        public static void TaxisDirectory(Guid[] id)
        {
            // The IDs arrive in the wanted order; the position in the array becomes the new Taxis.
            if (id.Length == 0)
            {
                return;
            }
            List<XElement> tmpXElement = new List<XElement>();
            foreach (var item in id)
            {
                tmpXElement.Add(getXElement(item));
            }
            var parentXElement = tmpXElement[0].Parent;
            // Every ID must be a sibling under the same parent, and together they must cover all
            // of that parent's children, so no sibling keeps an old position.
            if (tmpXElement.Where(d => !d.Parent.Equals(parentXElement)).Count() > 0)
            {
                throw new Exception("不是来自同一个父的子目录！");
            }
            if (!(parentXElement.Elements().Count() == tmpXElement.Count()))
            {
                throw new Exception("子目录不完整！");
            }
            using (DataClassesDataContext dataBase = new DataClassesDataContext())
            {
                // The query selects rows whose ParentID ends with the parent's ID. The root
                // element has no ID attribute, so EndsWith("") matches every row, and the ID
                // lookup below still picks the right rows.
                var app_Dirs = (from d in dataBase.App_Info_Directory where d.ParentID.EndsWith(parentXElement.Attribute("ID") == null ? string.Empty : parentXElement.Attribute("ID").Value) select d).ToArray();
                for (int i = 0; i < tmpXElement.Count; i++)
                {
                    // Taxis is written 0-based by index.
                    app_Dirs.Where(d => d.ID.Equals(Share.ID.GetIdByString(tmpXElement[i].Attribute("ID").Value))).FirstOrDefault().Taxis = i;
                }
                dataBase.SubmitChanges();
                UpdateXML();
            }
        }
        #endregion
        #endregion

        #region 检验权限
        /// <summary>
        /// 检验权限
        /// </summary>
        /// <param name="element">目录文档对象</param>
        /// <param name="members">成员编号</param>
        /// <param name="popedomFlag">权限标识</param>
        /// <returns>是否拥有该权限</returns>
        internal static Boolean IsHavePopedom(XElement element, String[] members, Directory.Popedom popedomFlag)
        {
            // Order of checks: an empty manage list grants every permission to everyone, and
            // membership in the manage list grants every permission. Only after that is the
            // requested list consulted.
            List<String> tmpArray = new List<string>();
            tmpArray.AddRange(element.Attribute(Directory.GetDescriptorByPopedom(Directory.Popedom.DirManage)).Value.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries));
            if (tmpArray.Count == 0)
                return true;
            if (members.Where(p => tmpArray.Contains(p)).Count() > 0)
                return true;

            tmpArray.Clear();
            tmpArray.AddRange(element.Attribute(Directory.GetDescriptorByPopedom(popedomFlag)).Value.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries));
            // For read access, an empty read list grants access to all. People allowed to add
            // subdirectories or publish documents can also read. For example, DirManage "m1",
            // DirRead "r1", DocRelease "p1" and members {"p1"} gives true.
            if (popedomFlag == Directory.Popedom.DirRead)
            {
                if (tmpArray.Count == 0)
                    return true;
                tmpArray.AddRange(element.Attribute(Directory.GetDescriptorByPopedom(Directory.Popedom.ChildDirAppend)).Value.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries));
                tmpArray.AddRange(element.Attribute(Directory.GetDescriptorByPopedom(Directory.Popedom.DocRelease)).Value.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries));
            }
            // For any permission other than read, an empty list grants nothing beyond the
            // managers.
            if (members.Where(p => tmpArray.Contains(p)).Count() > 0)
                return true;
            return false;
        }
        #endregion

        #region 文章数据
        /// <summary>
        /// 添加文章数据
        /// </summary>
        /// <param name="DirId">所属目录编号</param>
        /// <param name="title">文章标题</param>
        /// <param name="index">索引关键词</param>
        /// <param name="author">作者</param>
        /// <param name="source">来源</param>
        /// <param name="promulgator">发布者编号</param>
        /// <param name="purview">浏览权限</param>
        /// <param name="disabledDate">失效日期</param>
        /// <param name="saveLocus">存放到位置</param>
        /// <param name="texttype">文章类型</param>
        /// <param name="content">内容</param>
        /// <returns>文章编号</returns>
        public static Guid InsertDocument(Guid DirId, String title, String index, String author, String source, Guid promulgator, String promulgatorName, String purview,
                                        DateTime disabledDate, String saveLocus, String texttype, String content, String contentText, String contentPath, String accessoryPath)
        {
            // Title is trimmed and required.
            title = title.Trim();
            if (string.IsNullOrEmpty(title))
            {
                throw new Exception("标题不能为空！");
            }
            using (DataClassesDataContext dataBase = new DataClassesDataContext())
            {
                App_Info_Document wen = new App_Info_Document();
                wen.author = author;
                wen.DirID = DirId;
                wen.DisabledDate = disabledDate;
                wen.ID = Share.ID.NewID();
                wen.Index = index;

                wen.ContentText = contentText;
                wen.PDate = System.DateTime.Now;
                wen.promulgator = promulgator;
                wen.promulgatorName = promulgatorName;
                wen.SaveLocus = saveLocus;
                wen.Source = source;
                wen.Title = title;
                // Relative folder for this document, built from the publish date and the new ID.
                // Content and Accessory subfolders are created under it, and DeleteDocument later
                // rebuilds the same path from the stored PDate.
                String tmppath = IO.GetAccessoryRelativePath(wen.PDate, "InfoCenter", wen.ID.ToString());
                bool isRelativeContentPath = IO.IsRelativePath(contentPath);
                if (isRelativeContentPath)
                {
                    contentPath = IO.GetAbsolutePath(contentPath);
                }
                String tmpfoldurl = IO.GetAbsolutePath(tmppath + "Content");
                // For WORD and EXCEL, content is a file path. The file is copied to
                // Content/content.mht, overwriting any existing file, and the Content column is
                // left empty.
                if (Document.TextType.WORD.ToString().Equals(texttype, StringComparison.OrdinalIgnoreCase))
                {
                    System.IO.Directory.CreateDirectory(tmpfoldurl);
                    File.Copy(IO.GetAbsolutePath(content), System.IO.Path.Combine(tmpfoldurl, "content.mht"), true);
                    wen.Content = string.Empty;
                    wen.TextType = Document.TextType.WORD.ToString();
                }
                else if (Document.TextType.EXCEL.ToString().Equals(texttype, StringComparison.OrdinalIgnoreCase))
                {
                    System.IO.Directory.CreateDirectory(tmpfoldurl);
                    File.Copy(IO.GetAbsolutePath(content), System.IO.Path.Combine(tmpfoldurl, "content.mht"), true);
                    wen.Content = string.Empty;
                    wen.TextType = Document.TextType.EXCEL.ToString();
                }
                else
                {
                    // For HTML, each file under contentPath, searched recursively, that the
                    // content refers to is copied flat into the Content folder, and every
                    // reference is rewritten to the copy's relative path. Paths are matched in
                    // relative form when contentPath was given relative, so the form used in the
                    // content must match.
                    if (System.IO.Directory.Exists(contentPath))
                    {
                        FileInfo[] tmpfilels = new DirectoryInfo(contentPath).GetFiles("*", SearchOption.AllDirectories);
                        for (int i = 0; i < tmpfilels.Length; i++)
                        {
                            FileInfo tmpfil = tmpfilels[i];
                            String tmppatvir = tmpfil.FullName;
                            if (isRelativeContentPath)
                            {
                                tmppatvir = IO.GetRelativePath(tmppatvir);
                            }
                            // Escaping makes the path match literally and case-insensitively, not
                            // as a regex pattern.
                            tmppatvir = Regex.Escape(tmppatvir);
                            if (Regex.IsMatch(content, tmppatvir, RegexOptions.IgnoreCase))
                            {
                                System.IO.Directory.CreateDirectory(tmpfoldurl);
                                String tmppathVir = System.IO.Path.Combine(tmpfoldurl, tmpfil.Name);
                                tmpfil.CopyTo(tmppathVir, true);
                                content = Regex.Replace(content, tmppatvir, IO.GetRelativePath(tmppathVir), RegexOptions.IgnoreCase);
                            }
                        }
                    }
                    wen.Content = content;
                    wen.TextType = Document.TextType.HTML.ToString();
                }

                if (IO.IsRelativePath(accessoryPath))
                {
                    accessoryPath = IO.GetAbsolutePath(accessoryPath);
                }
                // The accessory folder, if present, is copied whole into the document's Accessory
                // folder through the CopyTo extension.
                tmpfoldurl = IO.GetAbsolutePath(tmppath + "Accessory");
                if (System.IO.Directory.Exists(accessoryPath))
                {
                    new DirectoryInfo(accessoryPath).CopyTo(tmpfoldurl, true);
                }

                dataBase.App_Info_Document.InsertOnSubmit(wen);
                // Purview IDs are filtered against allMemberID and stored as one row per ID, each
                // parsed as a Guid.
                String[] tmpar = (purview.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)).Intersect(allMemberID).ToArray();
                for (int i = 0; i < tmpar.Length; i++)
                {
                    String vud = tmpar[i];
                    App_Info_Purview pur = new App_Info_Purview();
                    pur.InfoID = wen.ID;
                    pur.MemberID = new Guid(vud);
                    dataBase.App_Info_Purview.InsertOnSubmit(pur);
                }
                try
                {
                    // The files are already copied, so if the insert fails the whole document
                    // folder is removed on a best-effort basis before the error is rethrown.
                    dataBase.SubmitChanges();
                }
                catch (Exception x)
                {
                    try
                    {
                        System.IO.Directory.Delete(IO.GetAbsolutePath(tmppath), true);
                    }
                    catch { }
                    throw x;
                }
                return wen.ID;
            }
        }

        /// <summary>
        /// 删除文章
        /// </summary>
        /// <param name="id">文章编号</param>
        public static void DeleteDocument(Guid id)
        {
            // Wraps the single ID and opens its own data context.
            DeleteDocument(new Guid[] { id });
        }

        /// <summary>
        /// 删除文章
        /// </summary>
        /// <param name="ids">文章编号</param>
        public static void DeleteDocument(Guid[] ids)
        {
            using (DataClassesDataContext dataBase = new DataClassesDataContext())
            {
                DeleteDocument(ids, dataBase);
            }
        }

        /// <summary>
        /// 删除文章
        /// </summary>
        /// <param name="ids">文章编号</param>
        /// <param name="db">删除数据的操作Database</param>
        private static void DeleteDocument(Guid[] ids, DataClassesDataContext db)
        {
            // Folder paths are computed before the rows are deleted, because the path needs each
            // document's PDate.
            var tmpArray = (from aid in db.App_Info_Document where ids.Contains(aid.ID) select IO.GetAbsolutePath(IO.GetAccessoryRelativePath(aid.PDate, "InfoCenter", aid.ID.ToString()))).ToArray();
            // Removes the documents together with their modify logs, read logs and permission rows
            // in a single submit.
            db.App_Info_Document.DeleteAllOnSubmit(from d in db.App_Info_Document where ids.Contains(d.ID) select d);
            db.App_Info_ModifyLog.DeleteAllOnSubmit(from m in db.App_Info_ModifyLog where ids.Contains(m.InfoID) select m);
            db.App_Info_ReadLog.DeleteAllOnSubmit(from r in db.App_Info_ReadLog where ids.Contains(r.InfoID) select r);
            db.App_Info_Purview.DeleteAllOnSubmit(from r in db.App_Info_Purview where ids.Contains(r.InfoID) select r);
            db.SubmitChanges();
            String ip = string.Empty;
            // Outside a web request, or without a logged-in user, the IP and user name simply stay
            // empty for the log entry.
            try
            {
                ip = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"];
            }
            catch { }
            String member = string.Empty;
            try
            {
                member = ((JALSALIA.Members.MemberCommon)(HttpContext.Current.Session["OnLineUser"] as JALSALIA.OnLineUser).Personnel).Name;
            }
            catch { }
            //下面是删除体积较大的内容文件，需捕获异常并记录日志
            foreach (var item in tmpArray)
            {
                if (System.IO.Directory.Exists(item))
                {
                    // A folder that cannot be deleted is logged as a warning and not thrown, so
                    // the already committed row deletion stands.
                    try
                    {
                        System.IO.Directory.Delete(item, true);
                    }
                    catch (Exception x)
                    {
                        JALSALIA.Extensions.EventLog.InsertLog(new JALSALIA.EventLog.Log()
                        {
                            Computer = ip,
                            Data = "删除信息文档的文件夹（" + item + "）失败，出现错误信息：" + x.Message,
                            Level = System.Diagnostics.EventLogEntryType.Warning,
                            Opcode = "删除",
                            TimeCreated = DateTime.Now,
                            Title = "信息中心",
                            UserName = member
                        });
                    }
                }
            }
        }

        /// <summary>
        /// 修改文章内容
        /// </summary>
        /// <param name="id">文章编号</param>
        /// <param name="title">文章标题</param>
        /// <param name="index">索引关键词</param>
        /// <param name="author">作者</param>
        /// <param name="source">来源</param>
        /// <param name="purview">浏览权限</param>
        /// <param name="disabledDate">失效日期</param>
        /// <param name="saveLocus">存放到位置</param>
        /// <param name="texttype">文章类型</param>
        /// <param name="content">内容</param>
        public static void UpdateDocument(Guid id, String title, String index, String author, String source, String purview, DateTime disabledDate, String saveLocus, String texttype, String content, string contentText)
        {
            // PDate, DirID and the publisher are left unchanged, so the folder path computed below
            // matches the one used at insert.
            title = title.Trim();
            if (string.IsNullOrEmpty(title))
            {
                throw new Exception("标题不能为空！");
            }
            using (DataClassesDataContext dataBase = new DataClassesDataContext())
            {
                App_Info_Document wen = dataBase.App_Info_Document.Where(d => d.ID.Equals(id)).FirstOrDefault();

                wen.author = author;
                wen.DisabledDate = disabledDate;
                wen.Index = index;

                wen.ContentText = contentText;
                wen.SaveLocus = saveLocus;
                wen.Source = source;
                wen.Title = title;
                String tmppath = IO.GetAccessoryRelativePath(wen.PDate, "InfoCenter", wen.ID.ToString());
                String tmpfoldurl = IO.GetAbsolutePath(tmppath + "Content");
                // WORD and EXCEL content overwrites content.mht. HTML content is stored as given,
                // without copying linked files or rewriting paths, and accessories are not
                // touched.
                if (Document.TextType.WORD.ToString().Equals(texttype, StringComparison.OrdinalIgnoreCase))
                {
                    System.IO.Directory.CreateDirectory(tmpfoldurl);
                    File.Copy(IO.GetAbsolutePath(content), System.IO.Path.Combine(tmpfoldurl, "content.mht"), true);
                    wen.Content = string.Empty;
                    wen.TextType = Document.TextType.WORD.ToString();
                }
                else if (Document.TextType.EXCEL.ToString().Equals(texttype, StringComparison.OrdinalIgnoreCase))
                {
                    System.IO.Directory.CreateDirectory(tmpfoldurl);
                    File.Copy(IO.GetAbsolutePath(content), System.IO.Path.Combine(tmpfoldurl, "content.mht"), true);
                    wen.Content = string.Empty;
                    wen.TextType = Document.TextType.EXCEL.ToString();
                }
                else
                {
                    wen.Content = content;
                    wen.TextType = Document.TextType.HTML.ToString();
                }

                // The permission set is replaced: all existing rows are queued for deletion, the
                // filtered new IDs are inserted, and both are submitted together.
                dataBase.App_Info_Purview.DeleteAllOnSubmit(wen.App_Info_Purview);
                String[] tmpar = (purview.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)).Intersect(allMemberID).ToArray();
                for (int i = 0; i < tmpar.Length; i++)
                {
                    String vud = tmpar[i];
                    App_Info_Purview pur = new App_Info_Purview();
                    pur.InfoID = wen.ID;
                    pur.MemberID = new Guid(vud);
                    dataBase.App_Info_Purview.InsertOnSubmit(pur);
                }
                dataBase.SubmitChanges();
            }
        }

        /// <summary>
        /// 插入查看文章的日志
        /// </summary>
        /// <param name="id">文章编号</param>
        /// <param name="userID">查看者编号</param>
        /// <param name="personName">查看者姓名</param>
        public static void InsertDocumentReadInfo(Guid id, Guid userID, String personName)
        {
            using (DataClassesDataContext dataBase = new DataClassesDataContext())
            {
                // Adds one row per read, stamped with the server's current time.
                dataBase.App_Info_ReadLog.InsertOnSubmit(new App_Info_ReadLog { InfoID = id, ReadDate = DateTime.Now, ReadPersonName = personName, UserID = userID, });
                dataBase.SubmitChanges();
            }
        }

        /// <summary>
        /// 插入修改文章的日志
        /// </summary>
        /// <param name="id">文章编号</param>
        /// <param name="userID">修改者编号</param>
        /// <param name="personName">修改者姓名</param>
        public static void InsertDocumentModifyLog(Guid id, Guid userID, String personName)
        {
            // Stamps the log entry with the current time.
            InsertDocumentModifyLog(id, userID, personName, DateTime.Now);
        }

        /// <summary>
        /// 插入修改文章的日志
        /// </summary>
        /// <param name="id">文章编号</param>
        /// <param name="userID">修改者编号</param>
        /// <param name="personName">修改者姓名</param>
        /// <param name="modifiedDate">修改日期</param>
        internal static void InsertDocumentModifyLog(Guid id, Guid userID, String personName, DateTime modifiedDate)
        {
            // The internal overload lets callers inside the assembly record an explicit
            // modification date.
            using (DataClassesDataContext dataBase = new DataClassesDataContext())
            {
                dataBase.App_Info_ModifyLog.InsertOnSubmit(new App_Info_ModifyLog { InfoID = id, ModifiedDate = modifiedDate, ModifiedPersonName = personName, UserID = userID });
                dataBase.SubmitChanges();
            }
        }

        #endregion
    }
}
