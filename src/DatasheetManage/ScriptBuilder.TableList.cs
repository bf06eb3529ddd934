/*
 * Generates the ASP.NET pages for one table of a project described in XML. It writes a default
 * redirect page, a paged list page, a detail view page, an add form, and the handler that saves
 * that form. SessionStart must run before any Create_ method, because all of them read the project
 * path, the project node and the log builder back from the current user's session, and SessionEnd
 * clears them. Each Create_ method builds the page text in a StringBuilder from fixed markup and
 * segments returned by ScriptSegment and NavigatorTool. It then writes the file under ProjectPath
 * and, except for the default page, logs the file path to OutBuilder.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using System.Xml;

namespace DatasheetManage
{
    /// <summary>
    /// 生成脚本页面模块类
    /// </summary>
    public static partial class ScriptBuilder
    {
        /// <summary>
        /// Stores the generation context in the session so the static properties below can return
        /// it during later calls in the same session; it needs a live HttpContext, so it only works
        /// while a request is being handled.
        /// </summary>
        static public void SessionStart(string strProjectPath, XmlNode xml_Project,StringBuilder strOutBuilder)
        {
            // The keys written here must match the ones the ProjectPath, ProjectNode and
            // OutBuilder getters read back.
            HttpContext.Current.Session["ProjectPath"] = strProjectPath;
            HttpContext.Current.Session["XmlProject"] = xml_Project;
            HttpContext.Current.Session["OutBuilder"] = strOutBuilder;
        }
        static public void SessionEnd()
        {
            // Clears all three keys, after which the getters return null and any Create_ method
            // fails at its first use of ProjectPath, ProjectNode or OutBuilder.
            HttpContext.Current.Session["XmlProject"] = null;
            HttpContext.Current.Session["OutBuilder"] = null;
            HttpContext.Current.Session["ProjectPath"] = null;
        }

        /// <summary>
        /// 自动生成脚本的项目节点
        /// </summary>
        static public XmlNode ProjectNode
        {
            // Returns null if SessionStart was not called in this session; the page generators
            // read its ProjName attribute directly.
            get { return (XmlNode)HttpContext.Current.Session["XmlProject"]; }
        }

        /// <summary>
        /// 自动生成脚本过程输出的位置
        /// </summary>
        static public StringBuilder OutBuilder
        {
            // Every generator except Create_Default_Script appends one log line per written file
            // to this shared builder.
            get { return (StringBuilder)HttpContext.Current.Session["OutBuilder"]; }
        }
        /// <summary>
        /// 项目路径
        /// </summary>
        static public string ProjectPath
        {
            // Used as a directory prefix joined with a backslash, so it is expected without a
            // trailing separator.
            get { return (string)HttpContext.Current.Session["ProjectPath"]; }
        }
        /// <summary>
        /// 创建默认脚本页
        /// </summary>
        static public void Create_Default_Script(XmlNode tableNode)
        {
            // The generated Default.aspx holds only a server block that redirects, so opening the
            // project root lands on this table's list page.
            StringBuilder strBuildContent = new StringBuilder();
            strBuildContent.Append("<%@Page Language=\"C#\" %>\r\n");
            strBuildContent.Append("<%\r\n");
            // The target name is the trimmed TblName plus "_List.aspx", which must match the file
            // name Create_Table_List_Script writes; for TblName "Orders" it redirects to
            // Orders_List.aspx.
            strBuildContent.Append("Response.Redirect(\"" + tableNode.Attributes["TblName"].Value.Trim() + "_List.aspx\");\r\n");
            strBuildContent.Append("%>\r\n");
            // No log line is added to OutBuilder for this file, unlike the other generators.
            BaseFuncLib.CreateFile(ProjectPath + "\\Default.aspx", strBuildContent.ToString());

        }
        /// <summary>
        /// 创建列表页
        /// </summary>
        /// <param name="tableNode">表节点</param>
        /// <param name="fieldsNodeList">字段节点列表</param>
        static public void Create_Table_List_Script(XmlNodeList tablesNodeList,XmlNode tableNode, XmlNodeList fieldsNodeList)
        {
            //构造文件头
            string strName = tableNode.Attributes["TblName"].Value;
            // These segments are computed before the page text is assembled; the two detail
            // segments are inserted later in the header row and the data row, so both come from
            // the same table list and indent level.
            string strDefaulOrderby = ScriptSegment.CreateDefaultOrderby(tableNode);
            string HeadTDScript = ScriptSegment.CreateDetailTblHeads(tablesNodeList, tableNode,4);
            string ValueTDScript = ScriptSegment.CreateDetailTblCells(tablesNodeList, tableNode,4);
            // Called here for its side effect; any return value is discarded.
            ScriptSegment.CreateMasterDetailsScriptPage(tablesNodeList, tableNode, fieldsNodeList);
            // Starts empty so that a table without a static filter produces an empty where clause
            // in the generated page.
            string strSQL_Where = "";
            // TblSQL is read without a null check, so the table node must carry it, unlike
            // TblSQLParams below.
            if (!string.IsNullOrEmpty(tableNode.Attributes["TblSQL"].Value))
            {
                // The static filter is wrapped in parentheses so a later " and (...)" added by the
                // generated page cannot change its precedence; TblSQL "State=1" gives " where
                // (State=1)".
                strSQL_Where += " where (" + tableNode.Attributes["TblSQL"].Value + ")";
            }
            string[] s_params = null;
            if (tableNode.Attributes["TblSQLParams"] != null)
            {
                if (!string.IsNullOrEmpty(tableNode.Attributes["TblSQLParams"].Value))
                {
                    // Splits on semicolons and drops empty pieces, so "a;;b;" gives two entries;
                    // each piece is pasted as a C# expression into the generated code.
                    s_params = tableNode.Attributes["TblSQLParams"].Value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                }
            }
            StringBuilder strBuildContent = new StringBuilder();
            strBuildContent.Append(ScriptSegment.CreateAspxFileHeader());
            strBuildContent.Append("<%\r\n");
            strBuildContent.Append(ScriptSegment.CreateVarDef(tableNode, fieldsNodeList, 0));
            strBuildContent.Append(ScriptSegment.CreateVarControlDef(tableNode, fieldsNodeList, 0));
            strBuildContent.Append("//构造SQL语句\r\n");
            strBuildContent.Append("string s_default_orderby = \"" + strDefaulOrderby + "\";\r\n");
            strBuildContent.Append("string strSQL = \"select * from " + strName + "\";\r\n");
            if (s_params != null && s_params.Length > 0)
            {
                // With parameters, the generated page formats the filter at run time; TblSQL
                // "Dept={0}" and TblSQLParams "Session[\"Dept\"]" emit string.Format(" where
                // (Dept={0})",Session["Dept"]). The filter is passed as a format argument here, so
                // its braces are kept as placeholders in the output instead of being consumed by
                // this call.
                strBuildContent.Append(string.Format("string strSql_Where = string.Format(\"{0}\",{1});\r\n", strSQL_Where, string.Join(",", s_params)));
            }
            else
            {
                // Without parameters the filter is emitted as a plain string literal, and braces
                // in TblSQL stay literal.
                strBuildContent.Append("string strSql_Where = \"" + strSQL_Where + "\";\r\n");
            }
            // Starts as an empty array so GetTable receives a value even when the request carries
            // no filter.
            strBuildContent.Append("object[] where_values = new object[0];\r\n");
            // The generated page reads an extra filter from the request variable "{TblName}_where"
            // and turns it into SQL text plus the values returned through where_values.
            strBuildContent.Append("if (!string.IsNullOrEmpty(Request[\"" + strName + "_where\"]))\r\n");
            strBuildContent.Append("{\r\n");
            // The keyword is chosen at run time: " where (" if the static filter is empty,
            // otherwise " and (", so a static " where (State=1)" becomes " where (State=1) and
            // (...)".
            strBuildContent.Append("\tif (string.IsNullOrEmpty(strSql_Where.Trim()))\r\n");
            strBuildContent.Append("\t\tstrSql_Where = \" where (\" + DatasheetManage.ProgRunLib.CreateWhereString(Request[\"" + strName + "_where\"], out where_values) + \")\";\r\n");
            strBuildContent.Append("\telse\r\n");
            strBuildContent.Append("\tstrSql_Where += \" and (\" + DatasheetManage.ProgRunLib.CreateWhereString(Request[\"" + strName + "_where\"], out where_values) + \")\";\r\n");
            strBuildContent.Append("}\r\n");
            // With no filter at all this only adds a trailing space to the select.
            strBuildContent.Append("strSQL += \" \" + strSql_Where;\r\n");
            // A sort order from the "{TblName}_orderby" request variable takes priority; the
            // table's default order is used only when the request gives none, and no order by is
            // added when both are empty.
            strBuildContent.Append("if (!string.IsNullOrEmpty(Request[\"" + strName + "_orderby\"]))\r\n");
            strBuildContent.Append("\tstrSQL += \" order by \" + DatasheetManage.ProgRunLib.CreateOrderByString(Request[\"" + strName + "_orderby\"]);\r\n");
            strBuildContent.Append("else if (!string.IsNullOrEmpty(s_default_orderby))\r\n");
            strBuildContent.Append("\tstrSQL += \" order by \" + s_default_orderby;\r\n");
            strBuildContent.Append("//构造记录集\r\n");
            // The recordset is named "rs_" plus the table name; the navigator segments below refer
            // to it by the same name, so the two must change together.
            strBuildContent.Append(string.Format("DataTable rs_{0} = DatasheetManage.ProgRunLib.GetTable(objConn,strSQL, where_values);\r\n", strName));
            strBuildContent.Append("%>\r\n");
            strBuildContent.Append("<html>\r\n");
            strBuildContent.Append("<head>\r\n");
            strBuildContent.Append("<meta http-equiv=\"content-type\" content=\"text/html; charset=utf-8\" charset=\"utf-8\">\r\n");
            strBuildContent.Append("<link rel=\"stylesheet\" type=\"text/css\" href=\"<%=Session[\"ThemePath\"]%>/css/share.css\">\r\n");
            strBuildContent.Append("<script type=\"text/javascript\" src=\"/PublicFunction/JALSALIALibrary/JALSALIA.js\"></script>\r\n");
            // ProjectNode must hold a ProjName attribute; it is also passed to the page header box
            // in the body.
            strBuildContent.Append("<title>" + ProjectNode.Attributes["ProjName"].Value + "</title>\r\n");
            strBuildContent.Append("<script>\r\n");
            strBuildContent.Append("<!--\r\n");
            strBuildContent.Append("function MoveClass(src,clrName) {\r\n");
            strBuildContent.Append("\tsrc.className = clrName;\r\n");
            strBuildContent.Append("}\r\n");
            // The query client script sits before window_onload so both are defined inside the
            // same script block that the body's onload calls.
            strBuildContent.Append(ScriptSegment.CreateFldQueryClientScriptBySimplePart(tableNode, 0));
            strBuildContent.Append("function window_onload()\r\n");
            strBuildContent.Append("{\r\n");
            // The body of window_onload comes entirely from the navigator bar control script,
            // indented one level.
            strBuildContent.Append(NavigatorTool.CreateNavigatorBarControlClientScript(1));
            strBuildContent.Append("}\r\n");
            strBuildContent.Append(NavigatorTool.CreateNavigatorBarClientScript(0));
            strBuildContent.Append("-->\r\n");
            strBuildContent.Append("</script>\r\n");
            strBuildContent.Append("</head>\r\n");
            strBuildContent.Append("<body leftMargin=\"0\" topMargin=\"0\" marginheight=\"0\" marginwidth=\"0\" onload=\"window_onload();\">\r\n");
            strBuildContent.Append("\t<%=Share.strGetHeadbox(\"" + ProjectNode.Attributes["ProjName"].Value + "\")%>\r\n");
            strBuildContent.Append(NavigatorTool.CreateTblNavigatorData(tablesNodeList, 1));
            // The caption comes from TblCaption and the second argument labels the page as the
            // list.
            strBuildContent.Append("\t<%=DatasheetManage.ProgRunLib.CreateTblNavigatorBody(\"" + tableNode.Attributes["TblCaption"].Value + "\",\"列表\")%>\r\n");
            //创建查询表单部分信息
            strBuildContent.Append("\t<br />\r\n");
            // The page size is passed as the raw TblRecPerPage string, and the recordset name must
            // match the one declared in the server block above.
            strBuildContent.Append(NavigatorTool.CreateNavigatorHead(strName, "rs_" + strName, strName, tableNode.Attributes["TblRecPerPage"].Value, 1));
            strBuildContent.Append(ScriptSegment.CreateFldQueryBodyBySimplePart(tablesNodeList, tableNode, 1));
            //创建数据表格
            strBuildContent.Append("\t<br />\r\n");
            strBuildContent.Append("\t<div class=\"DataGrid\">\r\n");
            // The grid table's id and name are "{TblName}_con".
            strBuildContent.Append("\t\t<table id=\"" + strName + "_con\" name=\"" + strName + "_con\" align=\"center\" width=\"95%\" border=\"0\" cellspacing=\"1\" cellpadding=\"1\" class=\"Border\">\r\n");
            strBuildContent.Append("\t\t\t<!-- 表头行开始 -->\r\n");
            strBuildContent.Append("\t\t\t<tr class=\"Head\">\r\n");
            // Field headers come first and detail headers second; the data row below keeps the
            // same order so each cell stays under its header.
            strBuildContent.Append(ScriptSegment.CreateFldHeads(tableNode,4));
            strBuildContent.Append(HeadTDScript);
            strBuildContent.Append("\t\t\t</tr>\r\n");
            strBuildContent.Append("\t\t\t<!-- 表头行结束 -->\r\n");
            strBuildContent.Append("\t\t\t<!-- 数据行开始 -->\r\n");
            // The navigator begin and end segments bracket the data row template, so the row
            // markup and its server block must stay between them.
            strBuildContent.Append(NavigatorTool.CreateNavigatorBegin("rs_" + strName, 3));
            strBuildContent.Append("\t\t\t<%\r\n");
            // This server code is emitted inside the repeated region, ahead of the row markup that
            // uses it.
            strBuildContent.Append(ScriptSegment.CreateFldContents(tablesNodeList,tableNode,4));
            strBuildContent.Append("\t\t\t%>\r\n");
            // Rows switch between the "List" and "Move" CSS classes on hover through the MoveClass
            // function defined in the head.
            strBuildContent.Append("\t\t\t<tr class=\"List\" onmouseover=\"MoveClass(this,'Move');\" onmouseout=\"MoveClass(this,'List');\">\r\n");
            strBuildContent.Append(ScriptSegment.CreateFldCells(tableNode,4));
            strBuildContent.Append(ValueTDScript);
            strBuildContent.Append("\t\t\t</tr>\r\n");
            strBuildContent.Append(NavigatorTool.CreateNavigatorEnd(3));
            strBuildContent.Append("\t\t\t<!-- 数据行结束 -->\r\n");
            strBuildContent.Append("\t\t</table>\r\n");
            strBuildContent.Append("\t</div>\r\n");
            strBuildContent.Append(NavigatorTool.CreateNavigatorBody(strName, strName, 1));
            strBuildContent.Append(ScriptSegment.CreateCollectForm(strName,1));
            strBuildContent.Append("\t<center>\r\n");
            // The two empty strings are passed because the list page has no master record to link
            // the new row to.
            strBuildContent.Append(ScriptSegment.CreateAddNewButton(tableNode,string.Empty,string.Empty,2));
            strBuildContent.Append(ScriptSegment.CreateQueryButton(strName,2));
            strBuildContent.Append(ScriptSegment.CreateOrderbyButton(strName, 2));
            strBuildContent.Append(ScriptSegment.CreateCollectButton(strName, 2));
            strBuildContent.Append("\t</center>\r\n");
            strBuildContent.Append("\t<br/>\r\n");
            strBuildContent.Append("\t<br/>\r\n");
            strBuildContent.Append("</body>\r\n");
            strBuildContent.Append("</html>\r\n");
            strBuildContent.Append(ScriptSegment.CreateAspxFileFooter());
            // The file name "{TblName}_List.aspx" is the target of the redirect written by
            // Create_Default_Script.
            BaseFuncLib.CreateFile(ProjectPath + "\\" + strName + "_List.aspx", strBuildContent.ToString());
            // One log line per generated file is appended to the shared output builder.
            OutBuilder.Append("生成文件:" + ProjectPath + "\\" + strName + "_List.aspx\r\n");
        }
        /// <summary>
        /// 创建查看详细页
        /// </summary>
        /// <param name="tableNode">表节点</param>
        /// <param name="fieldsNodeList">字段节点列表</param>
        static public void Create_Table_View_Script(XmlNodeList tablesNodeList, XmlNode tableNode, XmlNodeList fieldsNodeList)
        {
            // Collects the server code of every viewable field, which is inserted into the detail
            // table below.
            string ViewData = "";
            // The key condition is inserted into the generated select so the view page loads one
            // record by its key.
            string strWhere = ScriptSegment.CreateKeyWhereString(tableNode);
            string strName = tableNode.Attributes["TblName"].Value;
            //创建显示字段数据
            foreach (XmlNode fldNode in fieldsNodeList)
            {
                // Only fields whose FldView attribute is exactly "1" are shown; the attribute must
                // be present on every field node.
                if (fldNode.Attributes["FldView"].Value.Equals("1"))
                    ViewData += ScriptSegment.GetFieldView(tablesNodeList, tableNode, fieldsNodeList, fldNode, 1, "view");
            }
            //创建文件内容
            StringBuilder strBuildContent = new StringBuilder();
            strBuildContent.Append(ScriptSegment.CreateAspxFileHeader());
            strBuildContent.Append("<%\r\n");
            // The view page declares its variables from request values, unlike the list page,
            // which uses CreateVarDef.
            strBuildContent.Append(ScriptSegment.CreateRequestVarDef(tableNode, fieldsNodeList, 0));
            strBuildContent.Append(ScriptSegment.CreateVarControlDef(tableNode, fieldsNodeList, 0));
            strBuildContent.Append("string strSQL = \"select * from " + strName + " where " + strWhere + ";\r\n");
            strBuildContent.Append(string.Format("DataTable rs_{0} = DatasheetManage.ProgRunLib.GetTable(objConn, strSQL);\r\n", strName));
            // The generated page reads the first row directly, so it expects the key condition to
            // match a record.
            strBuildContent.Append("DataRow drCurr = rs_" + strName + ".Rows[0];\r\n");
            strBuildContent.Append("%>\r\n");
            strBuildContent.Append("<html>\r\n");
            strBuildContent.Append("<head>\r\n");
            strBuildContent.Append("<meta http-equiv=\"content-type\" content=\"text/html; charset=utf-8\" charset=\"utf-8\">\r\n");
            strBuildContent.Append("<link rel=\"stylesheet\" type=\"text/css\" href=\"<%=Session[\"ThemePath\"]%>/css/share.css\">\r\n");
            strBuildContent.Append("<script type=\"text/javascript\" src=\"/PublicFunction/JALSALIALibrary/JALSALIA.js\"></script>\r\n");
            strBuildContent.Append("<title>" + ProjectNode.Attributes["ProjName"].Value + "</title>\r\n");
            strBuildContent.Append("<script>\r\n");
            strBuildContent.Append("<!--\r\n");
            strBuildContent.Append("function MoveClass(src,clrName) {\r\n");
            strBuildContent.Append("\tsrc.className = clrName;\r\n");
            strBuildContent.Append("}\r\n");
            strBuildContent.Append("function window_onload()\r\n");
            strBuildContent.Append("{\r\n");
            strBuildContent.Append(NavigatorTool.CreateNavigatorBarControlClientScript(1));
            strBuildContent.Append("}\r\n");
            strBuildContent.Append(NavigatorTool.CreateNavigatorBarClientScript(0));
            strBuildContent.Append("-->\r\n");
            strBuildContent.Append("</script>\r\n");
            strBuildContent.Append("</head>\r\n");
            strBuildContent.Append("<body leftMargin=\"0\" topMargin=\"0\" marginheight=\"0\" marginwidth=\"0\" onload=\"window_onload();\">\r\n");
            strBuildContent.Append("\t<%=Share.strGetHeadbox(\"" + ProjectNode.Attributes["ProjName"].Value + "\")%>\r\n");
            strBuildContent.Append(NavigatorTool.CreateTblNavigatorData(tablesNodeList, 1));
            // The page is labelled as the detail view in the table navigator body.
            strBuildContent.Append("\t<%=DatasheetManage.ProgRunLib.CreateTblNavigatorBody(\"" + tableNode.Attributes["TblCaption"].Value + "\",\"查看详情\")%>\r\n");
            strBuildContent.Append("\t<br />\r\n");
            strBuildContent.Append("\t<div class=\"DataRepeater\">\r\n");
            strBuildContent.Append("\t<table id=\"" + strName + "_conn\" name=\"" + strName + "_con\" align=\"center\" width=\"95%\" border=\"0\" cellspacing=\"1\" cellpadding=\"1\" class=\"Border\">\r\n");
            strBuildContent.Append("  <%\r\n");
            strBuildContent.Append(ViewData);
            strBuildContent.Append("  %>\r\n");
            // "FldView" tells CreateDataRow which flag selects the fields for this page.
            strBuildContent.Append(ScriptSegment.CreateDataRow(tableNode, fieldsNodeList, "FldView",1));
            strBuildContent.Append("</table>\r\n");
            strBuildContent.Append("</div>\r\n");
            strBuildContent.Append("<br/>\r\n");
            strBuildContent.Append("<center>\r\n");
            // The edit and delete buttons are generated from the table node.
            strBuildContent.Append(ScriptSegment.CreateEditButton(tableNode,1));
            strBuildContent.Append(ScriptSegment.CreateDeleteButton(tableNode, 1));
            // The back link goes to the page named in the "{TblName}_back_page" request variable.
            // The value is JavaScript-encoded because it sits in a script string, then
            // attribute-encoded because that script sits inside an HTML attribute, which the
            // browser decodes first.
            strBuildContent.Append("\t<button id=\"back_btn\" name=\"back_btn\" onclick=\"this.disabled = true;location.href='<%=HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(Request[\"" + strName + "_back_page\"]))%>?<%=Share.ShowDocToWrite(DatasheetManage.ProgRunLib.CreateTransferString(\"" + strName + "_back_page\"))%>';\">&nbsp;&nbsp;返回&nbsp;&nbsp;</button>\r\n");
            strBuildContent.Append("</center>\r\n");
            strBuildContent.Append("<br/>\r\n");
            strBuildContent.Append("<br/>\r\n");
            strBuildContent.Append("</body>\r\n");
            strBuildContent.Append("</html>\r\n");
            strBuildContent.Append(ScriptSegment.CreateAspxFileFooter());
            // Written as "{TblName}_View.aspx".
            BaseFuncLib.CreateFile(ProjectPath + "\\" + strName + "_View.aspx", strBuildContent.ToString());
            OutBuilder.Append("生成文件:" + ProjectPath + "\\" + strName + "_View.aspx\r\n");
        }

        /// <summary>
        /// 创建新增页
        /// </summary>
        /// <param name="tableNode">表节点</param>
        /// <param name="fieldsNodeList">字段节点列表</param>
        static public void Create_Table_AddNew_Script(XmlNodeList tablesNodeList, XmlNode tableNode, XmlNodeList fieldsNodeList)
        {
            // CtlList gathers the input control code for each insertable field, and ClientScript
            // gathers the scripts that load dependent controls when the page opens.
            string CtlList = "";
            // A comma-separated list of "{TblName}_{FldName}" keys for parent fields that already
            // have a load script.
            string strLoadCtlList = "";
            string ClientScript = "";
            string strSave_Path_Script = "";
            // The same transfer field list is used for the hidden transfer field on this form and
            // for the query string the save handler builds on redirect.
            string strTransferField = ScriptSegment.CreateException(tableNode);
            foreach (XmlNode fldNode in fieldsNodeList)
            {
                // A field gets an input control only when FldAdd is "1" and FldAutoIncrement is
                // "0"; both attributes must be present.
                if (fldNode.Attributes["FldAdd"].Value.Equals("1") && fldNode.Attributes["FldAutoIncrement"].Value.Equals("0"))
                {
                    
                    // The "addnew" mode tells GetField to produce an input control rather than the
                    // read-only output used on the view page.
                    CtlList += ScriptSegment.GetField(tablesNodeList,tableNode,fieldsNodeList,fldNode, 2, "addnew");
                    // Scans all fields for controls whose FldParentFld names the current field and
                    // that have no DictCode, which makes them dependents loaded from this parent.
                    foreach (XmlNode _fldNode in fieldsNodeList)
                    {
                        // The control node is the Control child whose type equals the field's
                        // FldHtmlTag in lower case.
                        XmlNode ctlNode = _fldNode.SelectSingleNode("./Control[@type='" + BaseFuncLib.GetAttributeValue(_fldNode, "FldHtmlTag").ToLower() + "']");
                        if (BaseFuncLib.GetAttributeValue(ctlNode, "FldParentFld").Equals(fldNode.Attributes["FldName"].Value) && string.IsNullOrEmpty(BaseFuncLib.GetAttributeValue(ctlNode, "DictCode")))
                        {
                            // Both the list and the key are wrapped in commas so only whole keys
                            // match. With list ",Orders_Dept", searching ",,Orders_Dept," for
                            // ",Orders_Dept," finds it, so only the first dependent found for each
                            // parent produces a load script.
                            if ((("," + strLoadCtlList + ",").IndexOf(","+tableNode.Attributes["TblName"].Value+"_" + fldNode.Attributes["FldName"].Value + ",")) < 0)
                            {
                                ClientScript += ScriptSegment.GetLoadClientScript(tableNode, fldNode,_fldNode,1);
                                strLoadCtlList += "," +tableNode.Attributes["TblName"].Value+ "_" + fldNode.Attributes["FldName"].Value;
                            }

                        }
                    }

                }
            }
            string strName = tableNode.Attributes["TblName"].Value;

            // The doubled braces emit literal braces in the output. The dependent load scripts run
            // before the navigator bar control script inside window_onload.
            strSave_Path_Script = string.Format("function window_onload()\r\n{{\r\n{0}{1}}}\r\n", ClientScript, NavigatorTool.CreateNavigatorBarControlClientScript(1));
            //创建文件内容
            StringBuilder strBuildContent = new StringBuilder();
            strBuildContent.Append(ScriptSegment.CreateAspxFileHeader());
            strBuildContent.Append("<%\r\n");
            // Variables are declared from request values, so an add page opened with prefilled
            // request values starts with those values.
            strBuildContent.Append(ScriptSegment.CreateRequestVarDef(tableNode, fieldsNodeList, 0));
            strBuildContent.Append(ScriptSegment.CreateVarControlDef(tableNode, fieldsNodeList, 0));
            strBuildContent.Append("%>\r\n");
            strBuildContent.Append("<html>\r\n");
            strBuildContent.Append("<head>\r\n");
            strBuildContent.Append("<meta http-equiv=\"content-type\" content=\"text/html; charset=utf-8\" charset=\"utf-8\">\r\n");
            strBuildContent.Append("<link rel=\"stylesheet\" type=\"text/css\" href=\"<%=Session[\"ThemePath\"]%>/css/share.css\">\r\n");
            strBuildContent.Append("<script type=\"text/javascript\" src=\"/PublicFunction/JALSALIALibrary/JALSALIA.js\"></script>\r\n");
            strBuildContent.Append("<title>" + ProjectNode.Attributes["ProjName"].Value + "</title>\r\n");
            strBuildContent.Append("<script>\r\n");
            strBuildContent.Append("<!--\r\n");
            strBuildContent.Append("function MoveClass(src,clrName) {\r\n");
            strBuildContent.Append("\tsrc.className = clrName;\r\n");
            strBuildContent.Append("}\r\n");
            strBuildContent.Append(strSave_Path_Script);
            strBuildContent.Append(NavigatorTool.CreateNavigatorBarClientScript(0));
            strBuildContent.Append("-->\r\n");
            strBuildContent.Append("</script>\r\n");
            strBuildContent.Append("</head>\r\n");
            strBuildContent.Append("<body leftMargin=\"0\" topMargin=\"0\" marginheight=\"0\" marginwidth=\"0\" onload=\"window_onload();\">\r\n");
            strBuildContent.Append("\t<%=Share.strGetHeadbox(\"" + ProjectNode.Attributes["ProjName"].Value + "\")%>\r\n");
            strBuildContent.Append(NavigatorTool.CreateTblNavigatorData(tablesNodeList, 1));
            strBuildContent.Append("\t<%=DatasheetManage.ProgRunLib.CreateTblNavigatorBody(\"" + tableNode.Attributes["TblCaption"].Value + "\",\"增加\")%>\r\n");
            strBuildContent.Append("\t<br />\r\n");
            strBuildContent.Append("\t<div class=\"DataRepeater\">\r\n");
            // The form posts to "{TblName}_AddNew_Save.ashx", the handler that
            // Create_Table_AddNew_Save_Script writes, so the two names must stay in step.
            strBuildContent.Append("  <form id=\"form_" + strName + "_addnew\" name=\"form_" + strName + "_addnew\" action=\"" + strName + "_AddNew_Save.ashx\" method=\"post\">\r\n");
            // Emits a hidden field carrying the transfer values listed by CreateException, so the
            // save handler receives them with the form data.
            strBuildContent.Append("      <%=DatasheetManage.ProgRunLib.CreateTransferField(\"" + strTransferField + "\")%>\r\n");
            strBuildContent.Append("\t<table id=\"" + strName + "_conn\" name=\"" + strName + "_con\" align=\"center\" width=\"95%\" border=\"0\" cellspacing=\"1\" cellpadding=\"1\" class=\"Border\">\r\n");
            strBuildContent.Append("  <%\r\n");
            strBuildContent.Append(CtlList);
            strBuildContent.Append("  %>\r\n");
            // "FldAdd" selects the fields for the extra data row on this page.
            strBuildContent.Append(ScriptSegment.CreateDataRow(tableNode, fieldsNodeList, "FldAdd",2));
            strBuildContent.Append("</table>\r\n");
            strBuildContent.Append("<br/>\r\n");
            strBuildContent.Append("<center>\r\n");
            // The save button disables itself before it submits, so a second click cannot post the
            // form twice.
            strBuildContent.Append(string.Format("  <button id=\"{0}_save_btn\" name=\"{0}_save_btn\" onclick=\"this.disabled = true;form_{0}_addnew.submit();\">&nbsp;&nbsp;保存&nbsp;&nbsp;</button>&nbsp;\r\n", strName));
            strBuildContent.Append("\t<button id=\"back_btn\" name=\"back_btn\" onclick=\"this.disabled = true;location.href='<%=HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(Request[\"" + strName + "_back_page\"]))%>?<%=Share.ShowDocToWrite(DatasheetManage.ProgRunLib.CreateTransferString(\"" + strName + "_back_page\"))%>';\">&nbsp;&nbsp;返回&nbsp;&nbsp;</button>\r\n");
            strBuildContent.Append("</center>\r\n");
            strBuildContent.Append("</form>\r\n");
            strBuildContent.Append("</div>\r\n");
            strBuildContent.Append("<br/>\r\n");
            strBuildContent.Append("<br/>\r\n");
            strBuildContent.Append("</body>\r\n");
            strBuildContent.Append("</html>\r\n");
            strBuildContent.Append(ScriptSegment.CreateAspxFileFooter());
            // Written as "{TblName}_AddNew.aspx".
            BaseFuncLib.CreateFile(ProjectPath + "\\" + strName + "_AddNew.aspx", strBuildContent.ToString());
            OutBuilder.Append("生成文件:" + ProjectPath + "\\" + strName + "_AddNew.aspx\r\n");

        }

        /// <summary>
        /// 创建新增保存页
        /// </summary>
        /// <param name="tableNode">表节点</param>
        /// <param name="fieldsNodeList">字段节点列表</param>
        static public void Create_Table_AddNew_Save_Script(XmlNodeList tablesNodeList, XmlNode tableNode, XmlNodeList fieldsNodeList)
        {
            // strSave_Addnew_Script collects the columns for the insert, and strSave_Dimage_Script
            // collects the attachment columns set in a second pass once the row exists.
            string strSave_Addnew_Script = "";
            string strSave_Dimage_Script = "";

            // An expression built from the key fields; it is appended to strSave_Path to form the
            // attachment folder of the new record.
            string ControlParams = ScriptSegment.CreateKeyCombs(tableNode);

            string strGetOldKey = "";

            string strGetNewKey = "";
            // Used when the inserted row is reopened by key.
            string strKeyWhereString = ScriptSegment.CreateKeyWhereString(tableNode);
            string strTransferField = ScriptSegment.CreateException(tableNode);
            string layPreName = tableNode.Attributes["TblName"].Value;
            // TblKey is a comma-separated list of key field names; empty entries are dropped.
            foreach (string s_keyFld in tableNode.Attributes["TblKey"].Value.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
            {
                strGetOldKey += layPreName+"_"+s_keyFld + "= rs.Fields[\"" + s_keyFld + "\"].Value.ToString();\r\n";
                // For key "ID" of table "Orders" this emits: if (string.IsNullOrEmpty(Orders_ID))
                // { Orders_ID = rs.Fields["ID"].Value.ToString(); }. A key the form did not
                // supply, such as one the database generated, is taken from the row just added,
                // before the row is looked up again by key.
                strGetNewKey += string.Format("if (string.IsNullOrEmpty({0}_{1}))\r\n{{\r\n{0}_{1} = rs.Fields[\"{1}\"].Value.ToString();\r\n}}\r\n",layPreName,s_keyFld);
            }
            foreach (XmlNode FldNode in fieldsNodeList)
            {
                // Auto-increment fields are left out of the insert, but the attachment checks
                // further down still run for every field.
                if (FldNode.Attributes["FldAutoIncrement"].Value.Equals("0"))
                {
                    // FldType must be numeric, because int.Parse throws on any other text.
                    switch (int.Parse(FldNode.Attributes["FldType"].Value))
                    {
                        case 2:             //整型
                        case 3:             //整型
                        case 4:
                        case 5:
                        case 6:
                        case 7:
                        case 11:
                        case 14:
                        case 16:
                        case 17:
                        case 18:
                        case 19:
                        case 20:
                        case 21:
                        case 131:
                        case 133:
                        case 134:
                        case 135:
                        case 139:
                            // For codes in this group the column is added only when the submitted
                            // value is non-empty; an empty value leaves the column out of the
                            // AddNew call instead of passing an empty string.
                            strSave_Addnew_Script += string.Format("if (!string.IsNullOrEmpty({0}_{1}))\r\n{{\r\nFields.Add(\"{1}\");\r\nFieldValues.Add({0}_{1});\r\n}}\r\n",  layPreName, FldNode.Attributes["FldName"].Value);
                            break;
                        case 72:          //guid
                            // A field coded 72 is also added only when its request value is
                            // non-empty, but the stored value is a new GUID in braces, not the
                            // submitted text.
                            strSave_Addnew_Script += string.Format("if (!string.IsNullOrEmpty({0}_{1}))\r\n{{\r\nFields.Add(\"{1}\");\r\nFieldValues.Add(\"{{\" + System.Guid.NewGuid().ToString() + \"}}\");\r\n}}\r\n", layPreName, FldNode.Attributes["FldName"].Value);
                            break;
                        default:
                            // Any other type is always inserted, so an empty submission is stored
                            // as an empty string.
                            strSave_Addnew_Script += string.Format("Fields.Add(\"{0}\");\r\nFieldValues.Add({1}_{0});\r\n", FldNode.Attributes["FldName"].Value, layPreName);
                            break;
                    }
                }
                XmlNode ctlNode = FldNode.SelectSingleNode("./Control[@type='" + BaseFuncLib.GetAttributeValue(FldNode, "FldHtmlTag").ToLower() + "']");
                // File controls get a second-pass value computed by Share.IO.GetCleanAccessories
                // from the record's attachment folder and the value already stored in the row.
                if (BaseFuncLib.GetAttributeValue(ctlNode, "type").ToLower().Equals("file"))
                    strSave_Dimage_Script += string.Format("Fields.Add(\"{0}\");\r\nFieldValues.Add(Share.IO.GetCleanAccessories(strSave_Path + {1},rs.Fields[\"{0}\"].Value.ToString()));\r\n",FldNode.Attributes["FldName"].Value,ControlParams);
                else if(BaseFuncLib.GetAttributeValue(ctlNode, "type").ToLower().Equals("editor") && (ctlNode.Attributes["Mode"].Value.ToLower().Equals("office") || ctlNode.Attributes["Mode"].Value.ToLower().Equals("excel")))
                    strSave_Dimage_Script += string.Format("Fields.Add(\"{0}\");\r\nFieldValues.Add(DatasheetManage.ProgRunLib.ClearUpAccessories(strSave_Path + {1},{2}_{0},rs.Fields[\"{0}\"].Value.ToString()));\r\n", FldNode.Attributes["FldName"].Value, ControlParams, layPreName);

            }


            StringBuilder strCreateContent = new StringBuilder();
            // Starts a generic handler named after the save page, using an ADODB connection type.
            strCreateContent.Append(ScriptSegment.CreateAshxFileHeader(layPreName + "_AddNew_Save", DBConnType.AdoDB));
            strCreateContent.Append(ScriptSegment.CreateRequestVarDef(tableNode, fieldsNodeList, 0));
            strCreateContent.Append("List<object> Fields = new List<object>();\r\n");
            strCreateContent.Append("List<object> FieldValues = new List<object>();\r\n");
            strCreateContent.Append("ADODB._Recordset rs = new ADODB.RecordsetClass();\r\n");
            // The "where 1=2" condition matches no rows, so the recordset opens empty with only
            // its column layout, ready for AddNew.
            strCreateContent.Append("rs.Open(\"select * from " + layPreName + " where 1=2\",objConn,ADODB.CursorTypeEnum.adOpenKeyset, ADODB.LockTypeEnum.adLockOptimistic,8);\r\n");
            strCreateContent.Append(strSave_Addnew_Script);
            // Passing field and value arrays makes ADO write the new row in this one call.
            strCreateContent.Append("rs.AddNew(Fields.ToArray(), FieldValues.ToArray());\r\n");
            strCreateContent.Append("//如果是逻辑关键字段\r\n");
            strCreateContent.Append(strGetNewKey);
            strCreateContent.Append("rs.Close();\r\n");
            // The recordset is reopened on the new row by its key, which is why the key variables
            // were filled in first.
            strCreateContent.Append("rs.Open(\"select * from " + layPreName + " where " + strKeyWhereString + ",objConn,ADODB.CursorTypeEnum.adOpenKeyset, ADODB.LockTypeEnum.adLockOptimistic,8);\r\n");
            // The same lists are cleared and reused for the attachment columns.
            strCreateContent.Append("Fields.Clear();\r\n");
            strCreateContent.Append("FieldValues.Clear();\r\n");
            strCreateContent.Append(strSave_Dimage_Script);
            // The update runs only if at least one file or editor field produced a value.
            strCreateContent.Append("if (Fields.Count > 0)\r\n");
            strCreateContent.Append("  rs.Update(Fields.ToArray(), FieldValues.ToArray());\r\n");
            strCreateContent.Append("rs.Close();\r\n");
            // The handler replies with a script that shows a message and returns to the back page,
            // passing on the back page name and the transfer fields in the query string.
            strCreateContent.Append("context.Response.Write(\"<script lanauage=\\\"jscript\\\">alert(\\\"增加成功\\\");location.href=\\\"\" + System.Web.HttpUtility.JavaScriptStringEncode(context.Request[\"" + layPreName + "_back_page\"]) + \"?\" + DatasheetManage.ProgRunLib.CreateTransferString(\"" + layPreName + "_back_page,"+strTransferField+"\") + \"\\\";</script>\");\r\n");
            strCreateContent.Append(ScriptSegment.CreateAshxFileFooter());
            // Written as "{TblName}_AddNew_Save.ashx", the form action of the add page.
            BaseFuncLib.CreateFile(ProjectPath + "\\" + layPreName + "_AddNew_Save.ashx", strCreateContent.ToString());
            OutBuilder.Append("生成文件:" + ProjectPath + "\\" + layPreName + "_AddNew_Save.ashx\r\n");

        }
    }
}
