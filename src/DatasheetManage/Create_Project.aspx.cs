/*
 * Generates every page for every table in a project XML file and shows the generator's log.
 * Page_Load turns request parameters, or sample defaults, into server paths and writes the
 * HTML-encoded log inside a pre element. Create opens a ScriptBuilder session with the project
 * node and a shared output builder, then writes the default script. For each table it picks a set
 * of generators according to whether the table is a tree, has a master table, or is the node table
 * of some tree table. All generators share the Generator signature, so Create_Scripts can run any
 * list of them, and Create_Edit_Scripts adds the TblAdd, TblEdit and TblDelete gates.
 */
using System;
using System.IO;
using System.Text;
using System.Web;
using System.Xml;

namespace DatasheetManage
{
    /// <summary>
    /// 按项目XML生成数据表的全部页面,并显示生成过程
    /// </summary>
    public partial class Create_Project : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Request[...] also searches form, cookie and server variables, not only the query
            // string. Relative paths are mapped against the page's own folder.
            string strXmlFile = Server.MapPath(Request["project"] ?? "Project/Sample.xml");
            string strProjectPath = Server.MapPath(Request["path"] ?? "Project/Sample");
            // The log is HTML-encoded so that generated markup in it shows as text instead of
            // being rendered.
            Response.Write("<pre>" + HttpUtility.HtmlEncode(Create(strXmlFile, strProjectPath)) + "</pre>");
        }

        /// <summary>
        /// 生成项目的全部页面,返回生成过程的输出
        /// </summary>
        public static string Create(string strXmlFile, string strProjectPath)
        {
            XmlDocument xml = new XmlDocument();
            xml.Load(strXmlFile);
            // The root element must be Project. Otherwise xml_Project is null and the next line
            // throws.
            XmlNode xml_Project = xml.SelectSingleNode("/Project");
            XmlNodeList tablesNodeList = xml_Project.SelectNodes("./DataBase/Table");
            StringBuilder strOutBuilder = new StringBuilder();
            // This also creates missing parent folders, and does nothing if the folder already
            // exists.
            Directory.CreateDirectory(strProjectPath);
            // The session must be opened before any generator runs. It receives strOutBuilder,
            // whose contents Create returns.
            ScriptBuilder.SessionStart(strProjectPath, xml_Project, strOutBuilder);
            try
            {
                // The default script is built from the first table only. With no tables it is
                // skipped and the loop does nothing.
                if (tablesNodeList.Count > 0) ScriptBuilder.Create_Default_Script(tablesNodeList[0]);
                foreach (XmlNode tableNode in tablesNodeList)
                {
                    XmlNodeList fieldsNodeList = tableNode.SelectNodes("./Field");
                    // TblName is required. A missing attribute makes Attributes[...] null and
                    // throws here.
                    string strName = tableNode.Attributes["TblName"].Value;
                    string strNexusTbl = BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusTbl");
                    // A table counts as a tree only when the parent field, the child field and the
                    // nexus table are all non-empty.
                    bool isTree = !string.IsNullOrEmpty(BaseFuncLib.GetAttributeValue(tableNode, "TblTreeParentFld")) && !string.IsNullOrEmpty(BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld")) && !string.IsNullOrEmpty(strNexusTbl);
                    // Only a tree table without a master table gets the frame branch. A tree table
                    // that has a master table falls to the else branch and becomes a tree list.
                    if (isTree && string.IsNullOrEmpty(BaseFuncLib.GetAttributeValue(tableNode, "TblMasterTbl")))
                    {
                        //树形表:框架、树与展开;节点的表就是本表时,在框架中查看、增加、修改、删除,并有主从表中主表记录链接的查看页
                        Create_Scripts(tablesNodeList, tableNode, fieldsNodeList, ScriptBuilder.Create_Frame_Script, ScriptBuilder.Create_Body_Script, ScriptBuilder.Create_Tree_Script, ScriptBuilder.Create_Tree_Expand_Script);
                        // When the nexus table is another table, this table gets only the frame,
                        // body, tree and expand pages. For example, if table A has
                        // TblTreeNexusTbl="B", table B gets its main and edit pages through the
                        // check further down when its own entry is processed.
                        if (!strNexusTbl.Equals(strName)) continue;
                        // When the nexus table is this table, the main and view pages and the tree
                        // add, edit and delete pages are generated in the frame.
                        Create_Scripts(tablesNodeList, tableNode, fieldsNodeList, ScriptBuilder.Create_Main_Script, ScriptBuilder.Create_Table_View_Script);
                        Create_Edit_Scripts(tablesNodeList, tableNode, fieldsNodeList, ScriptBuilder.Create_Tree_AddNew_Script, ScriptBuilder.Create_Tree_AddNew_Save_Script, ScriptBuilder.Create_Tree_Edit_Script, ScriptBuilder.Create_Tree_Edit_Save_Script, ScriptBuilder.Create_Tree_Delete_Script);
                    }
                    else
                    {
                        //普通表(从表为树形表时是树形列表):列表(含主从表)、查看、增加、修改、删除、排序、查询、分类汇总;
                        //树形表所指的节点表在框架中查看、增加、修改、删除
                        if (isTree)
                            Create_Scripts(tablesNodeList, tableNode, fieldsNodeList, ScriptBuilder.Create_TreeTable_List_Script, ScriptBuilder.Create_TreeTable_Expand_Script);
                        else
                            ScriptBuilder.Create_Table_List_Script(tablesNodeList, tableNode, fieldsNodeList);
                        // A non-tree table that some other table names as its TblTreeNexusTbl gets
                        // the M_ main page and the M_ tree edit pages instead of the plain table
                        // edit pages.
                        if (!isTree && xml_Project.SelectSingleNode("./DataBase/Table[@TblTreeNexusTbl='" + strName + "']") != null)
                        {
                            ScriptBuilder.Create_M_Main_Script(tablesNodeList, tableNode, fieldsNodeList);
                            Create_Edit_Scripts(tablesNodeList, tableNode, fieldsNodeList, ScriptBuilder.Create_M_Tree_AddNew_Script, ScriptBuilder.Create_M_Tree_AddNew_Save_Script, ScriptBuilder.Create_M_Tree_Edit_Script, ScriptBuilder.Create_M_Tree_Edit_Save_Script, ScriptBuilder.Create_M_Tree_Delete_Script);
                        }
                        else
                            Create_Edit_Scripts(tablesNodeList, tableNode, fieldsNodeList, ScriptBuilder.Create_Table_AddNew_Script, ScriptBuilder.Create_Table_AddNew_Save_Script, ScriptBuilder.Create_Table_Edit_Script, ScriptBuilder.Create_Table_Edit_Save_Script, ScriptBuilder.Create_Table_Delete_Script);
                        // Every table in this branch also gets the view, sort, query, condition
                        // and summary pages, after its list and edit pages.
                        Create_Scripts(tablesNodeList, tableNode, fieldsNodeList, ScriptBuilder.Create_Table_View_Script, ScriptBuilder.Create_Table_OrderBy_Script, ScriptBuilder.Create_Table_OrderBy_Set_Script, ScriptBuilder.Create_Table_Query_Script, ScriptBuilder.Create_Table_Query_Set_Script, ScriptBuilder.Create_Table_Condition_Script, ScriptBuilder.Create_Table_Collect_Script, ScriptBuilder.Create_Table_Collect_Expand_Script);
                    }
                }
            }
            finally
            {
                // The session is closed even when a generator throws. The exception still
                // propagates, and the collected log is not returned.
                ScriptBuilder.SessionEnd();
            }
            return strOutBuilder.ToString();
        }

        /// <summary>
        /// Every generator receives all the tables, the current table and that table's fields, so
        /// each one can look up related tables by itself.
        /// </summary>
        public delegate void Generator(XmlNodeList tablesNodeList, XmlNode tableNode, XmlNodeList fieldsNodeList);

        static void Create_Scripts(XmlNodeList tablesNodeList, XmlNode tableNode, XmlNodeList fieldsNodeList, params Generator[] generators)
        {
            // Generators run in the order given, and an empty list does nothing.
            foreach (Generator generator in generators) generator(tablesNodeList, tableNode, fieldsNodeList);
        }

        /// <summary>
        /// 按表的TblAdd、TblEdit、TblDelete生成增加、修改、删除的页面
        /// </summary>
        static void Create_Edit_Scripts(XmlNodeList tablesNodeList, XmlNode tableNode, XmlNodeList fieldsNodeList, Generator addnew, Generator addnew_save, Generator edit, Generator edit_save, Generator delete)
        {
            // Each flag must be exactly "1". Any other value skips that page, and a missing
            // attribute throws. Add and edit each produce a form page followed by its save page;
            // delete produces a single page.
            if (tableNode.Attributes["TblAdd"].Value.Equals("1")) Create_Scripts(tablesNodeList, tableNode, fieldsNodeList, addnew, addnew_save);
            if (tableNode.Attributes["TblEdit"].Value.Equals("1")) Create_Scripts(tablesNodeList, tableNode, fieldsNodeList, edit, edit_save);
            if (tableNode.Attributes["TblDelete"].Value.Equals("1")) delete(tablesNodeList, tableNode, fieldsNodeList);
        }
    }
}
