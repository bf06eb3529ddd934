/*
 * Stores application trees in the Basic_AppTemplateLibrary table, each tree rooted at one
 * application and named by one row of Basic_ApplicationTemplate. ApplicationTemplate handles the
 * named template record and its root node, while Application wraps a single node and its tree
 * operations. A node's DeptID (exposed as ParentID) holds its ancestors' AppID strings joined with
 * no separator, and is empty for a root. A node's children therefore carry ParentID + AppID, and
 * all its descendants match that string as a LIKE prefix. Database access opens a fresh data
 * context per call, so property setters and SetOrder change only the in-memory object until Update
 * is called.
 */
using System;
using System.Data;
using System.Linq;
using System.Data.Linq;
using System.Data.Linq.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using Basic_Application;
using JALSALIA.Common;
using ID = Share.ID;
namespace Basic_Application
{
    /// <summary>
    /// 应用模板数据结构
    /// </summary>
    public class ApplicationTemplate
    {
        private string name;
        /// <summary>
        /// 模板名称
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Loaded once when the object is built and not refreshed if the stored tree changes later.
        /// </summary>
        private Application root_application;
        /// <summary>
        /// 跟应用
        /// </summary>
        public Application RootApplication
        {
            get { return root_application; }
            private set { root_application = value; }
        }

        /// <summary>
        /// Key of the template row (TID); Update finds the row to rename by this value.
        /// </summary>
        private Guid id;
        /// <summary>
        /// 模板ID
        /// </summary>
        public Guid ID
        {
            get { return id; }
            private set { id = value; }
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        private ApplicationTemplate()
        { }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="template">应用模板</param>
        private ApplicationTemplate(Basic_ApplicationTemplate template)
        {
            // The root comes from a separate query against Basic_AppTemplateLibrary, so
            // RootApplication is null when no library row has the template's AppID.
            ID = template.TID;
            Name = template.TName;
            RootApplication = Application.GetApplication(template.AppID);
        }
        #region 模板名称操作函数
        /// <summary>
        /// 获取应用模板
        /// </summary>
        /// <param name="templateName">模板名称</param>
        /// <returns>应用模板数据结构</returns>
        public static ApplicationTemplate GetApplicationTemplate(string templateName)
        {
            // Returns null when no template has this exact name; if several rows share the name,
            // only the first row the query returns is used.
            using (Basic_ApplicationDataClassesDataContext DB = new Basic_ApplicationDataClassesDataContext())
            {
                // The row is only read, so change tracking is switched off and nothing is
                // submitted.
                DB.ObjectTrackingEnabled = false;
               Basic_ApplicationTemplate itemTemplate = (from p in DB.Basic_ApplicationTemplate where p.TName.Equals(templateName) select p).FirstOrDefault();
                if (itemTemplate == null)
                    return null;
                else
                    return new ApplicationTemplate(itemTemplate);
            }
        }
        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="templateName">模板名称</param>
        public static void DeleteName(string templateName)
        {
            using (Basic_ApplicationDataClassesDataContext DB= new Basic_ApplicationDataClassesDataContext())
            {

                // An unknown name does nothing: no rows are deleted and no error is raised.
                var itemTemplate = (from p in DB.Basic_ApplicationTemplate  where p.TName.Equals(templateName) select p).FirstOrDefault();
                if (itemTemplate != null)
                {
                    // Removes the root row (empty DeptID and the template's AppID) and every row
                    // whose DeptID starts with the root's AppID string, which is the whole tree
                    // because every descendant path begins with the root id. Example: root R,
                    // child C with DeptID "R", grandchild G with DeptID "RC"; both match "R%".
                    DB.Basic_AppTemplateLibrary.DeleteAllOnSubmit(from p in DB.Basic_AppTemplateLibrary where (p.DeptID.Equals("") && p.AppID.Equals(itemTemplate.AppID)) || SqlMethods.Like(p.DeptID, itemTemplate.AppID.ToString() + "%") select p);
                    DB.Basic_ApplicationTemplate.DeleteOnSubmit(itemTemplate);
                    // Tree rows and the template row are submitted in one call, so they are
                    // deleted together.
                    DB.SubmitChanges();
                }
            }  
        }
        /// <summary>
        /// 通过根节点应用ID删除应用模板
        /// </summary>
        /// <param name="AppID">根节点应用ID</param>
        public static void DeleteTemplateByRootAppID(Guid AppID)
        {
            using (Basic_ApplicationDataClassesDataContext DB = new Basic_ApplicationDataClassesDataContext())
            {
                // Same deletion as DeleteName, but the template is found by its root AppID;
                // Application.Delete calls this for root nodes.
                var itemTemplate = (from p in DB.Basic_ApplicationTemplate where p.AppID.Equals(AppID) select p).FirstOrDefault();
                if (itemTemplate != null)
                {
                    DB.Basic_AppTemplateLibrary.DeleteAllOnSubmit(from p in DB.Basic_AppTemplateLibrary where (p.DeptID.Equals("") && p.AppID.Equals(itemTemplate.AppID)) || SqlMethods.Like(p.DeptID, itemTemplate.AppID.ToString() + "%") select p);
                    DB.Basic_ApplicationTemplate.DeleteOnSubmit(itemTemplate);
                    DB.SubmitChanges();
                }
            }
        }
#endregion
        #region 获取应用模板函数
        /// <summary>
        /// 获取所有的模板名称
        /// </summary>
        /// <returns>名称列表</returns>
        public static string[] GetNames()
        {
            using (Basic_ApplicationDataClassesDataContext DB = new Basic_ApplicationDataClassesDataContext())
            {
                DB.ObjectTrackingEnabled = false;
                // Returns every template name with no ordering; an empty table gives an empty
                // array.
                return (from p in DB.Basic_ApplicationTemplate
                        select p.TName).ToArray();
            }
        }
        /// <summary>
        /// 获取所有应用模板数据
        /// </summary>
        /// <returns>应用模板列表</returns>
        public static ApplicationTemplate[] GetAllApplicationTemplate()
        {
            using (Basic_ApplicationDataClassesDataContext DB = new Basic_ApplicationDataClassesDataContext())
            {
                DB.ObjectTrackingEnabled = false;
                // The constructor runs in the client-side projection, so each template issues one
                // more query to load its root application.
                return DB.Basic_ApplicationTemplate.Select(p => new ApplicationTemplate(p)).ToArray();
            }
        }
        #endregion
        #region 修改模板名称以及插入应用模板
        /// <summary>
        /// 插入应用模板
        /// </summary>
        /// <param name="templateName">模板名称</param>
        /// <returns>生成的应用模板</returns>
        public static ApplicationTemplate InsertApplicationTemplate(string templateName)
        {
            using (Basic_ApplicationDataClassesDataContext DB = new Basic_ApplicationDataClassesDataContext())
            {
                //判断模板名称是否重复
                Basic_ApplicationTemplate itemTemplate = (from p in DB.Basic_ApplicationTemplate where p.TName.Equals(templateName) select p).FirstOrDefault();
                // Keeps names unique: a second template with the same name throws before anything
                // is inserted.
                if (itemTemplate != null)
                    throw new Exception("模板名称已存在!");
                //生成新的应用模板
                itemTemplate = new Basic_ApplicationTemplate();
                itemTemplate.TID = Share.ID.NewID();
                itemTemplate.TName = templateName;
                // The template's AppID is the id of a new root node, written below as a library
                // row with empty DeptID so it has no parent.
                itemTemplate.AppID = Share.ID.NewID();
                DB.Basic_ApplicationTemplate.InsertOnSubmit(itemTemplate);
                Basic_AppTemplateLibrary item = new Basic_AppTemplateLibrary();
                item.AppID = itemTemplate.AppID;
                item.DeptID = "";
                item.Icon = null;
                // The root is the first and only node at its level, so it starts at Index 1.
                item.Index = 1;
                item.IP = "";
                item.OpenMode = "";
                item.Parameter = "";
                item.StyleID = Share.ID.Empty;
                item.Title = templateName;
                DB.Basic_AppTemplateLibrary.InsertOnSubmit(item);
                // Template and root row are submitted together in one call.
                DB.SubmitChanges();
                // The returned object loads its root through a new context, which finds the row
                // just committed.
                return new ApplicationTemplate(itemTemplate);
            }
            
        }
        /// <summary>
        /// 更新模板名称
        /// </summary>
        public void Update()
        {
            using (Basic_ApplicationDataClassesDataContext DB = new Basic_ApplicationDataClassesDataContext())
            {
                // Fails only if a different template (other TID) already uses Name; saving the
                // same name on this template passes.
                Basic_ApplicationTemplate itemTemplate = (from p in DB.Basic_ApplicationTemplate where p.TName.Equals(Name) && !p.TID.Equals(ID) select p).FirstOrDefault();
                if (itemTemplate != null)
                    throw new Exception("模板名称重复!");
                itemTemplate = (from p in DB.Basic_ApplicationTemplate where p.TID.Equals(ID) select p).FirstOrDefault();
                // Throws when the template row no longer exists, for example after it was deleted
                // elsewhere.
                if(itemTemplate==null)
                    throw new Exception("该模板不存在!");
                // Only the template name changes; the root node's Title, set to the name at
                // insert, keeps its old value.
                itemTemplate.TName = Name;
                DB.SubmitChanges();
            }
        }
        #endregion
    }
    /// <summary>
    /// 应用数据结构
    /// </summary>
    public class Application
    {
        private Guid appID;
        /// <summary>
        /// 应用ID
        /// </summary>
        public Guid AppID
        {
            get { return appID; }
            set { appID = value; }
        }
        /// <summary>
        /// Path string taken from DeptID: the concatenated AppID strings of all ancestors, empty
        /// for a root, not a single parent id.
        /// </summary>
        private string parentID;
        /// <summary>
        /// 父应用ID
        /// </summary>
        public string ParentID
        {
            get { return parentID; }
            set { parentID = value; }
        }
        private string title;
        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return title; }
            set { title = value; }
        }
        private string parameter;
        /// <summary>
        /// 参数
        /// </summary>
        public string Parameter
        {
            get { return parameter; }
            set { parameter = value; }
        }
        private string openMode;
        /// <summary>
        /// 打开模式
        /// </summary>
        public string OpenMode
        {
            get { return openMode; }
            set { openMode = value; }
        }
        private string ip;
        /// <summary>
        /// 地址
        /// </summary>
        public string IP
        {
            get { return ip; }
            set { ip = value; }
        }
        private Guid styleID;
        /// <summary>
        /// 样式ID
        /// </summary>
        public Guid StyleID
        {
            get { return styleID; }
            set { styleID = value; }
        }
        /// <summary>
        /// Null means no icon; in the row it is stored as Binary.
        /// </summary>
        private byte[] icon;
        /// <summary>
        /// 应用图标
        /// </summary>
        public byte[] Icon
        {
            get { return icon; }
            set { icon = value; }
        }
        /// <summary>
        /// Position among siblings; GetChilds and InsertChild rely on it for ordering and
        /// appending.
        /// </summary>
        private int index;
        /// <summary>
        /// 排序序号
        /// </summary>
        public int Index
        {
            get { return index; }
            set { index = value; }
        }
        /// <summary>
        /// 构建函数
        /// </summary>
        public Application()
        {
            // A new node gets its id from ID.NewID() and an empty ParentID; InsertChild writes the
            // stored path itself without reading this value.
            this.AppID = ID.NewID();
            this.ParentID ="";
            this.Title="";
            this.Parameter ="";
            this.OpenMode="";
            this.IP="";
            this.StyleID = ID.Empty;
            this.Icon =null;
            this.Index = 1;
        }

        /// <summary>
        /// 构建函数
        /// </summary>
        /// <param name="basic_application">数据库应用数据</param>
        public Application(Basic_AppTemplateLibrary basic_application)
        {
            this.AppID = basic_application.AppID;
            this.ParentID = basic_application.DeptID;
            this.Title = basic_application.Title;
            this.Parameter = basic_application.Parameter;
            this.OpenMode = basic_application.OpenMode;
            this.IP = basic_application.IP;
            this.StyleID = basic_application.StyleID;
            // Icon bytes are copied out of the Binary so the object holds a plain array.
            if (basic_application.Icon == null)
                this.Icon = null;
            else
                this.Icon = basic_application.Icon.ToArray();
            this.Index = basic_application.Index;
        }

        #region 操作应用方法
        //获取应用类
        public static Application GetApplication(Guid AppID)
        {
            using (Basic_ApplicationDataClassesDataContext DB = new Basic_ApplicationDataClassesDataContext())
            {
                DB.ObjectTrackingEnabled = false;
                // Null when no row has this AppID.
                Basic_AppTemplateLibrary item = (from p in DB.Basic_AppTemplateLibrary where p.AppID.Equals(AppID) select p).FirstOrDefault();
                if (item == null)
                    return null;
                else
                    return new Application(item);
            }
        }
        //删除本应用
        public void Delete()
        {
            // An empty ParentID marks a root, and removing a root removes its template together
            // with the whole tree.
            if (ParentID.Equals(""))
            {
                ApplicationTemplate.DeleteTemplateByRootAppID(AppID);
            }
            else
            {
                using (Basic_ApplicationDataClassesDataContext DB = new Basic_ApplicationDataClassesDataContext())
                {
                    Basic_AppTemplateLibrary item = (from p in DB.Basic_AppTemplateLibrary where p.AppID.Equals(AppID) select p).FirstOrDefault();
                    if (item != null)
                    {
                        // Descendants are matched by this node's path prefix ParentID + AppID;
                        // example: node C under root R has ParentID "R", so rows with DeptID
                        // starting "RC" go. The in-memory ParentID is used, so it has to match the
                        // stored DeptID.
                        DB.Basic_AppTemplateLibrary.DeleteAllOnSubmit(from p in DB.Basic_AppTemplateLibrary where SqlMethods.Like(p.DeptID, ParentID.ToString() + AppID.ToString() + "%") select p);
                        DB.Basic_AppTemplateLibrary.DeleteOnSubmit(item);
                        // Descendants and the node itself are deleted in one submit; if the node
                        // row is already gone, nothing is deleted.
                        DB.SubmitChanges();
                    }
                }
            }
        }
        //判断是否相等
        public override bool Equals(object obj)
        {
            // Identity is AppID alone; all other fields are ignored, matching GetHashCode.
            if (!(obj is Application))
                return false;
            return (obj as Application).AppID.Equals(AppID);
        }
        //获取子应用
        public Application[] GetChilds()
        {
            using (Basic_ApplicationDataClassesDataContext DB = new Basic_ApplicationDataClassesDataContext())
            {
                DB.ObjectTrackingEnabled = false;
                // Direct children only, by exact DeptID match, ordered by Index. Example: for node
                // C under R, children have DeptID "RC"; grandchildren with "RCX" do not match.
                return (from p in DB.Basic_AppTemplateLibrary
                        where p.DeptID.Equals(ParentID + AppID.ToString())
                        orderby p.Index
                        select new Application(p)).ToArray();
            }
        }
        //获取目录链接下所有的应用
        public Application[] GetAllChildApplications()
        {
            using (Basic_ApplicationDataClassesDataContext DB = new Basic_ApplicationDataClassesDataContext())
            {
                DB.ObjectTrackingEnabled = false;
                // Sorting by DeptID first keeps each sibling group together, then Index orders
                // within the group; the node itself is excluded because its DeptID equals
                // ParentID.
                return (from p in DB.Basic_AppTemplateLibrary
                        where SqlMethods.Like(p.DeptID, ParentID + AppID.ToString() + "%")//过滤出所有子目录下的应用
                        orderby p.DeptID,p.Index
                        select new Application(p)).ToArray();
            }
        }
        //获取hash值
        public override int GetHashCode()
        {
            return AppID.GetHashCode();
        }
        //获取排序的序号
        public int GetOrder()
        {
            return Index;
        }
        //获取父应用
        public Application GetParent()
        {
            // A root, with an empty or whitespace-only ParentID, has no parent, so null is
            // returned.
            if (string.IsNullOrEmpty(ParentID) || ParentID.Trim().Equals(""))
                return null;
            else
            {
                // The Guid obtained from ParentID by ID.GetParentIdByParent is looked up; the
                // result is null if no row has it.
                Guid guid = ID.GetParentIdByParent(ParentID);
                return Application.GetApplication(guid);
            }
        }
        //将应用插入当前应用的子节点中
        public void InsertChild(Application application)
        {
            using (Basic_ApplicationDataClassesDataContext DB = new Basic_ApplicationDataClassesDataContext())
            {
                Basic_AppTemplateLibrary item = new Basic_AppTemplateLibrary();
                item.AppID = application.AppID;
                // The child is stored under this node's path; application.ParentID is neither read
                // nor updated, so the passed object keeps its old value.
                item.DeptID = ParentID + AppID.ToString();
                if (application.Icon == null)
                    item.Icon = null;
                else
                    item.Icon = new Binary(application.Icon);
                // Appends after the existing children: GetChilds counts them in its own context
                // before this insert, so 3 children give Index 4; application.Index is ignored.
                item.Index = GetChilds().Length + 1;
                item.IP = application.IP;
                item.OpenMode = application.OpenMode;
                item.Parameter = application.Parameter;
                item.StyleID = application.StyleID;
                item.Title = application.Title;
                DB.Basic_AppTemplateLibrary.InsertOnSubmit(item);
                DB.SubmitChanges();
            }
        }
        //移到目标应用中,左后一个为父节点
        public void MoveTo(Application application)
        {
            // The node's new path: the target's path followed by the target's id.
            string new_parent_id = application.ParentID + application.AppID.ToString();
            using (Basic_ApplicationDataClassesDataContext DB = new Basic_ApplicationDataClassesDataContext())
            {
                // Selects all descendants of this node but not the node itself, whose DeptID
                // equals ParentID.
                var item = from p in DB.Basic_AppTemplateLibrary where SqlMethods.Like(p.DeptID, ParentID + AppID + "%") select p;
                foreach (var i in item)
                {
                    // Swaps the old parent path for the new one inside each descendant path.
                    // Example: node C at ParentID "R" moving under T with ParentID "R": descendant
                    // path "RC" becomes "RTC".
                    i.DeptID = i.DeptID.Replace(ParentID, new_parent_id);
                }
                // Descendants are saved here first; the node's own row is written afterwards by
                // Update in a separate context.
                DB.SubmitChanges();
            }
            //更改节点的父节目
            ParentID = new_parent_id;
            // ParentID was reassigned only after the loop, which needed the old value; Update then
            // writes it to DeptID and throws if the row no longer exists.
            this.Update();
        }
        //设置排序的顺序
        public void SetOrder(int index)
        {
            // Changes only the in-memory Index; Update must be called to store it.
            Index = index;
            
        }
        //以字符显示
        public override string ToString()
        {
            return Title;
        }
        //转换为XML
        public XElement ToXElement()
        {
            // Builds the subtree recursively: each node runs GetChilds, one query per node, and
            // nests its children in Index order, with ID and Title as attributes.
            XElement item = new XElement("Application",
                                from p in GetChilds()
                                select p.ToXElement(),
                                  new XAttribute("ID", AppID.ToString()),
                              new XAttribute("Title", Title));
            return item;
        }
        //修改应用数据
        public void Update()
        {
            using (Basic_ApplicationDataClassesDataContext DB = new Basic_ApplicationDataClassesDataContext())
            {
                Basic_AppTemplateLibrary item= (from p in DB.Basic_AppTemplateLibrary where p.AppID.Equals(AppID) select p).FirstOrDefault();
                if (item != null)
                {
                    // All fields of this object overwrite the stored row, including DeptID from
                    // ParentID; AppID serves only as the lookup key.
                    item.DeptID = ParentID;
                    if (Icon == null)
                        item.Icon = null;
                    else
                        item.Icon = new Binary(Icon);
                    item.Index = Index;
                    item.IP = IP;
                    item.OpenMode = OpenMode;
                    item.Parameter = Parameter;
                    item.StyleID = StyleID;
                    item.Title = Title;
                    DB.SubmitChanges();
                }
                else
                    throw new Exception("应用不存在!");

            }
        }
        #endregion
    }
    
}
