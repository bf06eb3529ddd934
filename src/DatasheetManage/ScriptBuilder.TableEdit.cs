/*
 * Writes four ASP.NET handler pages for one table from its XML description, plus a fifth that only
 * configures the table's edit form: the edit form itself, the save handler that form posts to, a
 * delete handler, a sort-order page, and the handler that sort page posts to. Each method reads
 * the table node's TblName and walks the field nodes to gather generated code fragments as
 * strings. It then assembles header, body and footer in a StringBuilder and writes the file under
 * ProjectPath. Finally it appends a "生成文件" line to OutBuilder. The methods share no state beyond
 * those static members, but the generated pages link to each other through the names
 * Table_Edit_Save.ashx, Table_OrderBy_Set.ashx, form_Table_edit, f_orderby and the Table_back_page
 * request value.
 */
using System;
using System.Xml;
using System.Text;
using ADODB;
using System.Data;
using ADOX;

namespace DatasheetManage
{
    /// <summary>
    /// ScriptBuilder 脚本生成器 的概要说明。
    /// </summary>
    public static partial class ScriptBuilder
    {
        #region 文件: 表名称_Edit.aspx (公共值)
        /// <summary>
        /// 创建编辑窗口
        /// </summary>
        /// <param name="tablesNodeList"></param>
        /// <param name="tableNode"></param>
        /// <param name="fieldsNodeList"></param>
        public static void Create_Table_Edit_Script(XmlNodeList tablesNodeList, XmlNode tableNode, XmlNodeList fieldsNodeList)
        {
            // Collects server-side code for the editable controls; it is emitted later inside a <%
            // %> block of the generated page.
            string strAllowFields = "";                            //允许修改的项目
            // Must end the quoted SQL literal itself, because the generated query at the DataTable
            // line opens a string that nothing else closes.
            string strKeyWhere = ScriptSegment.CreateKeyWhereString(tableNode);            //关键字的Where
            string strHiddenFields = ScriptSegment.CreateKeyTransfer(tableNode, 2);        //不可见项目的传送
            // Holds one hidden input per auto-increment field, so key values the user cannot edit
            // still reach the save handler.
            string strKeyAutoIncrementFields = "";                //自动增长字段（关键字）
            // Comma-joined list of Table_Field keys whose dependent lists already have init
            // script; it only serves as a duplicate guard in the field loop.
            string strLoadClient = "";                            //列表初始化脚本(关键字)
            string strWindow_onload = "";                        //window_onload函数
            string strVarDef = "";                                //rs_字段的默认值
            string strLoadClientScript = "";                    //初始化列表
            // Names of fields that CreateTransferField leaves out when forwarding request values.
            string strException = ScriptSegment.CreateException(tableNode);            //例外字段
            string strTable = tableNode.Attributes["TblName"].Value;//表名

            // One pass over all fields builds the row-to-variable assignments, the editable
            // controls, the dependent-list init script and the hidden auto-increment inputs.
            foreach (System.Xml.XmlNode fieldNode in fieldsNodeList)
            {
                string FldName = (string)fieldNode.Attributes["FldName"].Value;
                // Runs for every field, editable or not. For table Emp and field Name it emits:
                // Emp_Name = rs_Emp.Rows[0]["Name"].ToString(); so the variables are filled from
                // the first row the key query returned.
                strVarDef += strTable + "_" + FldName + " = rs_" + strTable + ".Rows[0][\"" + FldName + "\"].ToString();\r\n";
                // Only fields flagged editable ("1") and not auto-increment ("0") get an input
                // control; auto-increment fields are handled below as hidden inputs.
                if (fieldNode.Attributes["FldEdit"].Value.Equals("1") && fieldNode.Attributes["FldAutoIncrement"].Value.Equals("0"))
                {
                    //生成控件
                    strAllowFields += ScriptSegment.GetField(tablesNodeList, tableNode, fieldsNodeList, fieldNode, 3, "edit");
                    //附加下拉列表框的初始化
                    foreach (System.Xml.XmlNode subFldNode in fieldsNodeList)
                    {
                        // Picks the Control child whose type matches the field's FldHtmlTag in
                        // lower case, so each field's control settings depend on which HTML tag is
                        // configured.
                        System.Xml.XmlNode subCtlNode = subFldNode.SelectSingleNode("./Control[@type='" + BaseFuncLib.GetAttributeValue(subFldNode, "FldHtmlTag").ToLower() + "']");
                        // A sibling field counts as a dependent list of the current field when its
                        // control names this field in FldParentFld and has no DictCode.
                        if (BaseFuncLib.GetAttributeValue(subCtlNode, "FldParentFld").Equals(fieldNode.Attributes["FldName"].Value) && string.IsNullOrEmpty(BaseFuncLib.GetAttributeValue(subCtlNode, "DictCode")))
                        {
                            // Both sides are wrapped in commas so that only whole keys match.
                            // After Emp_Dept is added, strLoadClient is ",Emp_Dept", and the test
                            // on ",,Emp_Dept," finds ",Emp_Dept,". That means only the first
                            // matching child of a parent adds init script.
                            if (("," + strLoadClient + ",").IndexOf("," + tableNode.Attributes["TblName"].Value + "_" + fieldNode.Attributes["FldName"].Value + ",") < 0)
                            {
                                //列表初始化脚本
                                strLoadClientScript += ScriptSegment.GetLoadClientScript(tableNode, fieldNode, subFldNode, 1);

                                //window_onload 函数
                                strLoadClient = strLoadClient + "," + tableNode.Attributes["TblName"].Value + "_" + fieldNode.Attributes["FldName"].Value;
                            }
                        }
                    }
                }
                // Auto-increment fields are never rendered as editable controls. Their current
                // value is only carried back through a hidden input.
                if (fieldNode.Attributes["FldAutoIncrement"].Value.Equals("1"))
                {
                    // The closing ">" is passed as argument {2}, so "%{2}" becomes "%>". For Emp
                    // and ID the result is <input type="hidden" id="Emp_ID" name="Emp_ID"
                    // value="<%=Emp_ID%>" />.
                    if (string.IsNullOrEmpty(strKeyAutoIncrementFields))
                        strKeyAutoIncrementFields = string.Format("\t\t<input type=\"hidden\" id=\"{0}_{1}\" name=\"{0}_{1}\" value=\"<%={0}_{1}%{2}\" />\r\n", strTable, FldName, ">");
                    else
                        strKeyAutoIncrementFields += string.Format("\t\t<input type=\"hidden\" id=\"{0}_{1}\" name=\"{0}_{1}\" value=\"<%={0}_{1}%{2}\" />\r\n", strTable, FldName, ">");
                }
            }
            // The page's onload function first runs the dependent-list init script, then the
            // navigator bar control script.
            strWindow_onload = "function window_onload()\r\n";
            strWindow_onload += "{\r\n";
            strWindow_onload += strLoadClientScript;
            strWindow_onload += NavigatorTool.CreateNavigatorBarControlClientScript(1);
            strWindow_onload += "}\r\n";

            StringBuilder sb = new StringBuilder();
            sb.Append(ScriptSegment.CreateAspxFileHeader());
            // Declaration order matters: request variables and control variables come first, then
            // rs_Table is queried, and only then can the field assignments read rs_Table.Rows[0].
            sb.Append("<%\r\n");
            sb.Append(ScriptSegment.CreateRequestVarDef(tableNode, fieldsNodeList, 0));                      //创建传值变量的声明
            sb.Append(ScriptSegment.CreateVarControlDef(tableNode, fieldsNodeList, 0));
            // The query text reaches the generated page as a C# string literal; the key condition
            // appended here supplies its closing quote.
            sb.Append("DataTable rs_" + strTable + " = DatasheetManage.ProgRunLib.GetTable(objConn, " + "\"select * from " + strTable + " where " + strKeyWhere + ");\r\n");
            sb.Append(strVarDef);
            sb.Append("%>\r\n");
            sb.Append("<html>\r\n");                //html header
            sb.Append("<head>\r\n");
            sb.Append("<meta http-equiv=\"content-type\" content=\"text/html; charset=utf-8\" charset=\"utf-8\">\r\n");
            sb.Append("<link rel=\"stylesheet\" type=\"text/css\" href=\"<%=Session[\"ThemePath\"]%>/css/share.css\">\r\n");
            sb.Append("<script type=\"text/javascript\" src=\"/PublicFunction/JALSALIALibrary/JALSALIA.js\"></script>\r\n");
            // The page title is the project name, not the table caption.
            sb.Append("<title>" + ProjectNode.Attributes["ProjName"].Value + "</title>\r\n");

            sb.Append("<script>\r\n");
            sb.Append("<!--\r\n");
            // MoveClass just swaps an element's CSS class; generated markup can call it for hover
            // styling.
            sb.Append("function MoveClass(src,clrName) {\r\n");
            sb.Append("\tsrc.className = clrName;\r\n");
            sb.Append("}\r\n");

            // The window_onload function assembled above is placed here; the body's onload
            // attribute calls it.
            sb.Append(strWindow_onload);                //window_onload 函数
            sb.Append(NavigatorTool.CreateNavigatorBarClientScript(0));

            sb.Append("-->\r\n");
            sb.Append("</script>\r\n");
            sb.Append("</head>\r\n");           //html header_end

            // onload="window_onload();" relies on the function emitted in the head script.
            sb.Append("<body leftMargin=\"0\" topMargin=\"0\" marginheight=\"0\" marginwidth=\"0\" onload=\"window_onload();\">\r\n");
            sb.Append("\t<%=Share.strGetHeadbox(\"" + ProjectNode.Attributes["ProjName"].Value + "\")%>\r\n");

            sb.Append(NavigatorTool.CreateTblNavigatorData(tablesNodeList, 1));

            // Renders the navigator heading with the table caption and the action label "编辑".
            sb.Append("\t<%=DatasheetManage.ProgRunLib.CreateTblNavigatorBody(\"" + tableNode.Attributes["TblCaption"].Value + "\",\"编辑\")%>\r\n");

            sb.Append("\t<br />\r\n");
            sb.Append("\t<div class=\"DataRepeater\">\r\n");

            // The form's name form_Table_edit is what the save button submits. Its action targets
            // the handler written by Create_Table_Edit_Save_Script.
            sb.Append("\t<form id=\"form_" + strTable + "_edit\" name=\"form_" + strTable + "_edit\" action=\"" + strTable + "_Edit_Save.ashx\" method=\"post\">\r\n");
            // Forwards the incoming request values as hidden fields, except those listed in
            // strException.
            sb.Append("\t\t<%=DatasheetManage.ProgRunLib.CreateTransferField(\"" + strException + "\")%>\r\n");
            // Hidden key fields come from CreateKeyTransfer with mode 2; the save handler reads
            // them to find the original record.
            sb.Append(strHiddenFields);                //不可见项目传送     
            sb.Append(strKeyAutoIncrementFields);
            sb.Append("\t\t<table id=\"" + strTable + "_conn\" name=\"" + strTable + "_con\" align=\"center\" width=\"95%\" border=\"0\" cellspacing=\"1\" cellpadding=\"1\" class=\"Border\">\r\n");
            // strAllowFields is code, not markup, so it is wrapped in its own server block inside
            // the table.
            sb.Append("\t\t<%\r\n");
            sb.Append(strAllowFields);
            sb.Append("\t\t%>\r\n");
            // Adds rows for the fields according to their FldEdit flag, using the same layout mode
            // 3 as the editable controls.
            sb.Append(ScriptSegment.CreateDataRow(tableNode, fieldsNodeList, "FldEdit", 3));
            sb.Append("</table>\r\n");

            sb.Append("<br/>\r\n");
            sb.Append("<center>\r\n");
            // The save button disables itself before submitting so a second click does not post
            // twice.
            sb.Append(string.Format("\t<button id=\"{0}_save_btn\" name=\"{0}_save_btn\" onclick=\"this.disabled = true;form_{0}_edit.submit();\">&nbsp;&nbsp;保存&nbsp;&nbsp;</button>&nbsp;\r\n", strTable));
            // The back-page value is JavaScript-string encoded and then HTML-attribute encoded,
            // because it lands in a JS string inside an onclick attribute. Transfer values are
            // appended after "?".
            sb.Append("\t<button id=\"back_btn\" name=\"back_btn\" onclick=\"this.disabled = true;location.href='<%=System.Web.HttpUtility.HtmlAttributeEncode(System.Web.HttpUtility.JavaScriptStringEncode(Request[\"" + strTable + "_back_page\"]))%>?<%=Share.ShowDocToWrite(DatasheetManage.ProgRunLib.CreateTransferString(\"" + strTable + "_back_page\"))%>';\">&nbsp;&nbsp;返回&nbsp;&nbsp;</button>\r\n");
            sb.Append("</center>\r\n");
            sb.Append("</form>\r\n");

            sb.Append("</div>\r\n");

            sb.Append("<br/>\r\n");
            sb.Append("<br/>\r\n");
            sb.Append("</body>\r\n");
            sb.Append("</html>\r\n");               //html footer
            sb.Append(ScriptSegment.CreateAspxFileFooter());

            // The file is written as Table_Edit.aspx in ProjectPath; the form on that page posts
            // to the .ashx written by the next method.
            BaseFuncLib.CreateFile(ProjectPath + "\\" + tableNode.Attributes["TblName"].Value + "_Edit.aspx", sb.ToString());        //创建输出文件
            OutBuilder.Append("生成文件:" + ProjectPath + "\\" + tableNode.Attributes["TblName"].Value + "_Edit.aspx\r\n");
        }
        #endregion

        #region 文件: 表名称_Edit_Save.ashx (公共值)
        /// <summary>
        /// 创建保存数据的文件 
        /// </summary>
        /// <param name="tablesNodeList"></param>
        /// <param name="tableNode"></param>
        /// <param name="fieldsNodeList"></param>
        public static void Create_Table_Edit_Save_Script(XmlNodeList tablesNodeList, XmlNode tableNode, XmlNodeList fieldsNodeList)
        {
            // Accumulates the generated statements that fill the parallel Fields and FieldValues
            // lists.
            string allowFields = "";
            // Key values combined into a string; it is appended to strSave_Path to form the
            // storage location for attachments.
            string keyCombs = ScriptSegment.CreateKeyCombs(tableNode);                  //关键字字符输出
            string keyVarDef = ScriptSegment.CreateKeyVarDef(tableNode);                //定义关键字的输入变量
            // The "_old" suffix locates the record by the key values it had before editing, so a
            // changed key still finds the original row.
            string keyWhere = ScriptSegment.CreateKeyWhereString(tableNode, "_old");    //关键字的Where
            string strException = ScriptSegment.CreateException(tableNode);
            // Old-key variable names left out of the redirect's transfer string, together with
            // strException.
            string strKeyException = ScriptSegment.CreateKeyException(tableNode, "_old");
            string strTable = tableNode.Attributes["TblName"].Value;

            foreach (XmlNode fieldNode in fieldsNodeList)
            {
                // Looks up the field's active Control node by its lower-cased FldHtmlTag, as the
                // edit page does.
                System.Xml.XmlNode ctl = fieldNode.SelectSingleNode("./Control[@type='" + BaseFuncLib.GetAttributeValue(fieldNode, "FldHtmlTag").ToLower() + "']");
                // Auto-increment fields are skipped entirely and never written back.
                if (fieldNode.Attributes["FldAutoIncrement"].Value.Equals("0"))
                {
                    // File-upload fields store whatever GetCleanAccessories returns for the
                    // submitted value under the record's attachment path.
                    if (BaseFuncLib.GetAttributeValue(ctl, "type").ToLower().Equals("file"))
                    {
                        // For field Photo in table Emp the output is Fields.Add("Photo"); followed
                        // by a FieldValues.Add call on GetCleanAccessories(strSave_Path + keys,
                        // Emp_Photo).
                        allowFields += string.Format("Fields.Add(\"{0}\");\r\n" +
                                                     "FieldValues.Add(Share.IO.GetCleanAccessories(strSave_Path + {1},{2}_{0}));\r\n"
                                                     , fieldNode.Attributes["FldName"].Value, keyCombs, strTable);
                    }
                    else if (BaseFuncLib.GetAttributeValue(ctl, "type").ToLower().Equals("editor") && (ctl.Attributes["Mode"].Value.ToLower().Equals("office") || ctl.Attributes["Mode"].Value.ToLower().Equals("excel")))
                    {
                        // Office or Excel editor fields also pass the currently stored value
                        // rs.Fields[Field]. This works only because rs.Open is emitted before
                        // allowFields in the generated handler. Editor controls must carry a Mode
                        // attribute here.
                        allowFields += string.Format("Fields.Add(\"{0}\");\r\n" +
                                                     "FieldValues.Add(DatasheetManage.ProgRunLib.ClearUpAccessories(strSave_Path + {1},{2}_{0},rs.Fields[\"{0}\"].Value.ToString()));\r\n"
                                                     , fieldNode.Attributes["FldName"].Value, keyCombs, strTable);
                    }
                    else
                    {
                        // FldType holds ADO DataTypeEnum codes; parsing throws if the attribute is
                        // not an integer.
                        switch (Int32.Parse(fieldNode.Attributes["FldType"].Value))
                        {
                            // Numeric, currency, boolean and date/time codes fall here. An empty
                            // submitted value leaves the column out of the update, so its stored
                            // value stays unchanged.
                            case 2:
                            case 3:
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
                                      //判定是否为空，忽略空值
                                allowFields += string.Format("if (!string.IsNullOrEmpty({0}_{1}))\r\n{{\r\nFields.Add(\"{1}\");\r\nFieldValues.Add({0}_{1});\r\n}}\r\n", strTable, fieldNode.Attributes["FldName"].Value);
                                break;
                            // GUID values get braces around them, so submitted text X is stored as
                            // "{X}"; an empty value is skipped as for numbers.
                            case 72:   //guid
                                       //判定是否为空，忽略空值
                                allowFields += string.Format("if (!string.IsNullOrEmpty({0}_{1}))\r\n{{\r\nFields.Add(\"{1}\");\r\nFieldValues.Add(\"{{\" + {0}_{1} + \"}}\");\r\n}}\r\n", strTable, fieldNode.Attributes["FldName"].Value);
                                break;
                            default:
                                // Any other type, such as text, is always written, even when the
                                // submitted value is empty.
                                allowFields += string.Format("Fields.Add(\"{0}\");\r\nFieldValues.Add({1}_{0});\r\n", fieldNode.Attributes["FldName"].Value, strTable);
                                break;
                        }

                    }
                }
            }
            StringBuilder sb = new StringBuilder();
            // The AdoDB connection type is chosen because the generated code opens an ADODB
            // recordset on objConn.
            sb.Append(ScriptSegment.CreateAshxFileHeader(tableNode.Attributes["TblName"].Value + "_Edit_Save", DBConnType.AdoDB));
            sb.Append(ScriptSegment.CreateRequestVarDef(tableNode, fieldsNodeList, 0));                  //创建传值变量的声明
            sb.Append("//得到关键字段的原来的值\r\n");
            // Declares the "_old" key variables that the WHERE clause below refers to.
            sb.Append(keyVarDef);
            // Fields and FieldValues are filled in step, so index i of one always pairs with index
            // i of the other when both are passed to rs.Update.
            sb.Append("List<object> Fields = new List<object>();\r\n");
            sb.Append("List<object> FieldValues = new List<object>();\r\n");
            sb.Append("ADODB._Recordset rs = new ADODB.RecordsetClass();\r\n");
            // Opens a keyset cursor with optimistic locking so the row can be updated in place. As
            // on the edit page, keyWhere closes the quoted query literal.
            sb.Append("rs.Open(\"select * from " + strTable + " where " + keyWhere + "" +
                      ", objConn, ADODB.CursorTypeEnum.adOpenKeyset, ADODB.LockTypeEnum.adLockOptimistic, 8);\r\n");
            // When no row matches the old key, nothing is written, but the success message below
            // is still sent.
            sb.Append("if (rs.RecordCount != 0)\r\n{\r\n");
            sb.Append(allowFields);
            // Every field may have been skipped, for example when all numeric inputs were empty;
            // Update is called only when at least one column was collected.
            sb.Append("if (Fields.Count > 0)\r\n");
            sb.Append("  rs.Update(Fields.ToArray(), FieldValues.ToArray());\r\n");
            sb.Append("}\r\n");
            sb.Append("rs.Close();\r\n");
            // Replies with a script that shows "修改成功" and goes back to the encoded back page. The
            // back-page name, the exception fields and the old-key names are passed to
            // CreateTransferString.
            sb.Append("context.Response.Write(\"<script lanauage=\\\"jscript\\\">alert(\\\"修改成功\\\");location.href=\\\"\" + System.Web.HttpUtility.JavaScriptStringEncode(context.Request[\"" + tableNode.Attributes["TblName"].Value + "_back_page\"]) + \"?\" + DatasheetManage.ProgRunLib.CreateTransferString(\"" + tableNode.Attributes["TblName"].Value + "_back_page," + strException + "," + strKeyException + "\") + \"\\\";</script>\");\r\n");
            sb.Append(ScriptSegment.CreateAshxFileFooter());

            BaseFuncLib.CreateFile(ProjectPath + "\\" + tableNode.Attributes["TblName"].Value + "_Edit_Save.ashx", sb.ToString());       //创建输出文件
            OutBuilder.Append("生成文件:" + ProjectPath + "\\" + tableNode.Attributes["TblName"].Value + "_Edit_Save.ashx\r\n");
        }
        #endregion

        #region 文件: 表名称_Delete.ashx (公共值)
        /// <summary>
        /// 创建删除数据的文件 
        /// </summary>
        /// <param name="tablesNodeList"></param>
        /// <param name="tableNode"></param>
        /// <param name="fieldsNodeList"></param>
        public static void Create_Table_Delete_Script(XmlNodeList tablesNodeList, XmlNode tableNode, XmlNodeList fieldsNodeList)
        {
            string strTable = tableNode.Attributes["TblName"].Value;
            // No suffix here: the delete handler matches on the current key request values, not on
            // "_old" ones.
            string KeyWhere = ScriptSegment.CreateKeyWhereString(tableNode);

            StringBuilder sb = new StringBuilder();
            sb.Append(ScriptSegment.CreateAshxFileHeader(tableNode.Attributes["TblName"].Value + "_Delete", DBConnType.AdoDB));
            sb.Append(ScriptSegment.CreateRequestVarDef(tableNode, fieldsNodeList, 0));                  //创建传值变量的声明
            sb.Append("ADODB._Recordset rs = new ADODB.RecordsetClass();\r\n");
            // Same keyset/optimistic open as the save handler; KeyWhere supplies the closing quote
            // of the query literal.
            sb.Append("rs.Open(\"select * from " + strTable + " where " + KeyWhere + ",objConn,ADODB.CursorTypeEnum.adOpenKeyset, ADODB.LockTypeEnum.adLockOptimistic,8);\r\n");
            sb.Append("if (rs.RecordCount != 0)\r\n");
            sb.Append("{\r\n");
            // adAffectCurrent deletes the record the cursor is on, which right after Open is the
            // first row matching the key.
            sb.Append("  rs.Delete(ADODB.AffectEnum.adAffectCurrent);\r\n");
            sb.Append("}\r\n");
            sb.Append("rs.Close();\r\n");
            // The redirect script reports "删除成功" and forwards request values to the back page, as
            // the save handler does.
            sb.Append("context.Response.Write(\"<script lanauage=\\\"jscript\\\">alert(\\\"删除成功\\\");location.href=\\\"\" + System.Web.HttpUtility.JavaScriptStringEncode(context.Request[\"" + strTable + "_back_page\"]) + \"?\" + DatasheetManage.ProgRunLib.CreateTransferString(\"" + strTable + "_back_page\") + \"\\\";</script>\");\r\n");
            sb.Append(ScriptSegment.CreateAshxFileFooter());

            BaseFuncLib.CreateFile(ProjectPath + "\\" + tableNode.Attributes["TblName"].Value + "_Delete.ashx", sb.ToString());      //创建输出文件
            OutBuilder.Append("生成文件:" + ProjectPath + "\\" + tableNode.Attributes["TblName"].Value + "_Delete.ashx\r\n");
        }
        #endregion

        #region 文件: 表名称_OrderBy.aspx (公共值)
        /// <summary>
        /// 创建排序窗口
        /// </summary>
        /// <param name="tablesNodeList"></param>
        /// <param name="tableNode"></param>
        /// <param name="fieldsNodeList"></param>
        public static void Create_Table_OrderBy_Script(XmlNodeList tablesNodeList, XmlNode tableNode, XmlNodeList fieldsNodeList)
        {
            // Comma-joined column names offered for sorting; every field is included, with no
            // filter on edit or display flags.
            string allowFields = "";
            // Comma-joined captions in the same order as allowFields, so that the same index
            // refers to the same field.
            string allowCaptions = "";
            string strTable = tableNode.Attributes["TblName"].Value;

            foreach (XmlNode fieldNode in fieldsNodeList)
            {
                // The first entry gets no leading comma. Fields ID/编号 and Name/姓名 give "ID,Name"
                // and "编号,姓名".
                if (string.IsNullOrEmpty(allowFields))
                    allowFields = fieldNode.Attributes["FldName"].Value;           //允许排序的项目
                else
                    allowFields = allowFields + "," + fieldNode.Attributes["FldName"].Value;

                if (string.IsNullOrEmpty(allowCaptions))
                    allowCaptions = fieldNode.Attributes["FldCaption"].Value;      //允许排序的项目标题
                else
                    allowCaptions = allowCaptions + "," + fieldNode.Attributes["FldCaption"].Value;
            }

            StringBuilder sb = new StringBuilder();
            sb.Append(ScriptSegment.CreateAspxFileHeader());
            sb.Append("<html>\r\n");                //html header
            sb.Append("<head>\r\n");

            sb.Append("<meta http-equiv=\"content-type\" content=\"text/html; charset=utf-8\" charset=\"utf-8\">\r\n");
            sb.Append("<link rel=\"stylesheet\" type=\"text/css\" href=\"<%=Session[\"ThemePath\"]%>/css/share.css\">\r\n");
            sb.Append("<script type=\"text/javascript\" src=\"/PublicFunction/JALSALIALibrary/JALSALIA.js\"></script>\r\n");
            sb.Append("<title>" + ProjectNode.Attributes["ProjName"].Value + "</title>\r\n");

            sb.Append("<script>\r\n");
            sb.Append("<!--\r\n");
            sb.Append("function MoveClass(src,clrName) {\r\n");
            sb.Append("\tsrc.className = clrName;\r\n");
            sb.Append("}\r\n");
            // Both lists are split on commas in the browser and paired by index, so captions must
            // not contain commas or the option texts would shift against their values.
            sb.Append("var aFields = \"" + allowFields + "\".split(\",\");\r\n");
            sb.Append("var oFields = \"" + allowCaptions + "\".split(\",\");\r\n");
            // button1_onclick reads every row under "con" and joins "field direction" pairs with
            // commas, skipping a pair already present in the result. Rows Name asc, Name asc, ID
            // desc give "Name asc,ID desc". The result goes into a new hidden f_orderby input and
            // form1 is submitted.
            sb.Append("function button1_onclick()\r\n");
            sb.Append("{\r\n");
            sb.Append("  var _f;\r\n");
            sb.Append("  var _orderby;\r\n");
            sb.Append("  var result = \"\";\r\n");
            sb.Append("  var sub_con;\r\n");
            sb.Append("  var con = document.all(\"con\");\r\n");
            sb.Append("  for (var i = 0;i < con.childNodes.length;i++)\r\n");
            sb.Append("  {\r\n");
            sb.Append("      sub_con = con.childNodes[i];\r\n");
            sb.Append("      var _f = sub_con.all(\"_f\");\r\n");
            sb.Append("      var _orderby = sub_con.all(\"_orderby\");\r\n");
            sb.Append("      if (result == \"\")\r\n");
            sb.Append("      {\r\n");
            sb.Append("          result = _f.value + \" \" + _orderby.value;\r\n");
            sb.Append("      }\r\n");
            sb.Append("      else\r\n");
            sb.Append("      {\r\n");
            // The duplicate test is a substring search on the text built so far, not a comparison
            // of whole entries.
            sb.Append("          if (result.indexOf(_f.value + \" \" + _orderby.value) == -1)\r\n");
            sb.Append("          {\r\n");
            sb.Append("              result += \",\" + _f.value + \" \" + _orderby.value;\r\n");
            sb.Append("          }\r\n");
            sb.Append("      }\r\n");
            sb.Append("  }\r\n");
            sb.Append("  var newItem = document.createElement(\"input\");\r\n");
            sb.Append("  newItem.type = \"hidden\";\r\n");
            sb.Append("  newItem.id = \"f_orderby\";\r\n");
            sb.Append("  newItem.name = \"f_orderby\";\r\n");
            sb.Append("  newItem.value = result;\r\n");
            sb.Append("  form1.appendChild(newItem);\r\n");
            sb.Append("  form1.submit();\r\n");
            sb.Append("}\r\n");
            // button2_onclick appends one sort row to "con": a field select filled from
            // aFields/oFields, an asc/desc select, and a delete link, followed by two line breaks.
            sb.Append("function button2_onclick()\r\n");
            sb.Append("{\r\n");
            sb.Append("  var newItem;\r\n");
            sb.Append("  var newOpt;\r\n");
            sb.Append("\tvar con = document.all(\"con\");\r\n");
            sb.Append("\tvar sub_con = document.createElement(\"div\");\r\n");
            sb.Append("\t//\r\n");
            sb.Append("\tnewItem = document.createTextNode(\" 以 \");\r\n");
            sb.Append("\tsub_con.appendChild(newItem);\r\n");
            sb.Append("\t//\r\n");
            sb.Append("\tnewItem = document.createElement(\"select\");\r\n");
            sb.Append("\tnewItem.id = \"_f\";\r\n");
            sb.Append("\tnewItem.name = \"_f\";\r\n");
            sb.Append("\tnewItem.style.width = \"150px\";\r\n");
            // for-in walks the array indexes, so option i gets value aFields[i] and text
            // oFields[i].
            sb.Append("\tfor (i in aFields)\r\n");
            sb.Append("\t{\r\n");
            sb.Append("\t\tnewOpt = document.createElement(\"option\");\r\n");
            sb.Append("\t\tnewOpt.value = aFields[i];\r\n");
            sb.Append("\t\tnewOpt.text = oFields[i];\r\n");
            sb.Append("\t\tnewItem.add(newOpt);\r\n");
            sb.Append("\t}\r\n");
            sb.Append("\tsub_con.appendChild(newItem);\r\n");
            sb.Append("\t//\r\n");
            sb.Append("\tnewItem = document.createTextNode(\" 列进行排序，按照 \");\r\n");
            sb.Append("\tsub_con.appendChild(newItem);\r\n");
            sb.Append("\t//\r\n");
            sb.Append("\tnewItem = document.createElement(\"select\");\r\n");
            sb.Append("\tnewItem.id = \"_orderby\";\r\n");
            sb.Append("\tnewItem.name = \"_orderby\";\r\n");
            sb.Append("\tnewItem.style.width = \"150px\";\r\n");
            sb.Append("\tnewOpt = document.createElement(\"option\");\r\n");
            sb.Append("\tnewOpt.value = \"asc\";\r\n");
            sb.Append("\tnewOpt.text = \"升序\";\r\n");
            sb.Append("\tnewItem.add(newOpt);\r\n");
            sb.Append("\tnewOpt = document.createElement(\"option\");\r\n");
            sb.Append("\tnewOpt.value = \"desc\";\r\n");
            sb.Append("\tnewOpt.text = \"降序\";\r\n");
            sb.Append("\tnewItem.add(newOpt);\r\n");
            sb.Append("\tsub_con.appendChild(newItem);\r\n");
            sb.Append("\t//\r\n");
            sb.Append("\tnewItem = document.createTextNode(\" 排列 \");\r\n");
            sb.Append("\tsub_con.appendChild(newItem);\r\n");
            sb.Append("\t//\r\n");
            sb.Append("\tnewItem = document.createElement(\"a\");\r\n");
            sb.Append("\tnewItem.href = \"#\";\r\n");
            // The delete link passes itself to del_relation, which removes its parent div and with
            // it that whole sort row.
            sb.Append("\tnewItem.onclick = function() {del_relation(this);}\r\n");
            sb.Append("\tvar newImg;\r\n");
            sb.Append("\tnewImg = document.createElement(\"img\");\r\n");
            sb.Append("\tnewImg.src = \"../images/delete.gif\";\r\n");
            sb.Append("\tnewImg.border = \"0\";\r\n");
            sb.Append("\tnewImg.alt = \"删除\";\r\n");
            sb.Append("\tnewItem.appendChild(newImg);\r\n");
            sb.Append("\tsub_con.appendChild(newItem);\r\n");
            sb.Append("\t//\r\n");
            sb.Append("\tnewItem = document.createElement(\"br\");\r\n");
            sb.Append("\tsub_con.appendChild(newItem);\r\n");
            sb.Append("\tnewItem = document.createElement(\"br\");\r\n");
            sb.Append("\tsub_con.appendChild(newItem);\r\n");
            sb.Append("\t//\r\n");
            sb.Append("\tcon.appendChild(sub_con);\r\n");
            sb.Append("}\r\n");
            sb.Append("function del_relation(obj)\r\n");
            sb.Append("{\r\n");
            sb.Append("\tvar con = obj.parentElement;\r\n");
            // Clearing outerHTML removes the row element from the DOM, so button1_onclick no
            // longer sees it among con's children.
            sb.Append("\tcon.outerHTML = \"\";\r\n");
            sb.Append("}\r\n");
            // The sort page's onload only installs the navigator bar script; there are no
            // dependent lists to set up here.
            sb.Append("function window_onload()\r\n");
            sb.Append("{\r\n");
            sb.Append(NavigatorTool.CreateNavigatorBarClientScript(0));
            sb.Append("}\r\n");
            sb.Append("-->\r\n");
            sb.Append("</script>\r\n");
            sb.Append("</head>\r\n");           //html header_end

            sb.Append("<body leftMargin=\"0\" topMargin=\"0\" marginheight=\"0\" marginwidth=\"0\" onload=\"window_onload();\">\r\n");
            sb.Append("\t<%=Share.strGetHeadbox(\"" + ProjectNode.Attributes["ProjName"].Value + "\")%>\r\n");

            sb.Append(NavigatorTool.CreateTblNavigatorData(tablesNodeList, 1));
            sb.Append("\t<%=DatasheetManage.ProgRunLib.CreateTblNavigatorBody(\"" + tableNode.Attributes["TblCaption"].Value + "\",\"排序\")%>\r\n");

            sb.Append("\t<br />\r\n");

            // form1 starts with only the forwarded transfer fields; button1_onclick adds f_orderby
            // just before it submits.
            sb.Append("  <form id=\"form1\" name=\"form1\" action=\"" + strTable + "_OrderBy_Set.ashx\" method=\"post\">\r\n");
            // Table_orderby is left out of the forwarded fields so that the newly chosen order
            // replaces any previous one.
            sb.Append("      <%=DatasheetManage.ProgRunLib.CreateTransferField(\"" + strTable + "_orderby\")%>\r\n");
            sb.Append("  </form>\r\n");

            sb.Append("  <div class=\"DataGrid\">\r\n");

            sb.Append("\t<table id=\"" + strTable + "_orderby_conn\" name=\"" + strTable + "_orderby_con\" align=\"center\" width=\"95%\" border=\"0\" cellspacing=\"1\" cellpadding=\"1\" class=\"Border\">\r\n");
            sb.Append("\t<tr height=\"25px\" class=\"Head\" align=\"center\">\r\n");
            // "return false" keeps the "#" link from navigating after a new sort row is added.
            sb.Append("\t\t\t\t<td>设置排序条件<a href=\"#\" onclick=\"button2_onclick();return false;\"><img src=\"../images/new.gif\" border=\"0\" alt=\"增加排序\" /></a></td>\r\n");
            sb.Append("\t\t\t</tr>\r\n");
            sb.Append("\t\t\t<tr height=\"25px\" class=\"List\">\r\n");
            // The cell with id "con" is the container that button2_onclick fills and
            // button1_onclick reads.
            sb.Append("\t\t\t\t<td id=\"con\" name=\"con\"></td>\r\n");
            sb.Append("\t\t\t</tr>\r\n");
            sb.Append("</table>\r\n");

            sb.Append("</div>\r\n");

            sb.Append("<br/>\r\n");
            sb.Append("<center>\r\n");
            // The confirm button disables itself and then builds and submits the order string.
            sb.Append("  <button id=\"submit_btn\" name=\"submit_btn\" onclick=\"this.disabled = true;button1_onclick();\">&nbsp;&nbsp;确定&nbsp;&nbsp;</button>&nbsp;\r\n");
            sb.Append("\t<button id=\"back_btn\" name=\"back_btn\" onclick=\"this.disabled = true;location.href='<%=System.Web.HttpUtility.HtmlAttributeEncode(System.Web.HttpUtility.JavaScriptStringEncode(Request[\"" + strTable + "_back_page\"]))%>?<%=Share.ShowDocToWrite(DatasheetManage.ProgRunLib.CreateTransferString(\"" + strTable + "_back_page\"))%>';\">&nbsp;&nbsp;返回&nbsp;&nbsp;</button>\r\n");
            sb.Append("</center>\r\n");

            sb.Append("<br/>\r\n");
            sb.Append("<br/>\r\n");
            sb.Append("</body>\r\n");
            sb.Append("</html>\r\n");           //html footer
            sb.Append(ScriptSegment.CreateAspxFileFooter());

            // Written as Table_OrderBy.aspx; its form posts to the handler from
            // Create_Table_OrderBy_Set_Script.
            BaseFuncLib.CreateFile(ProjectPath + "\\" + strTable + "_OrderBy.aspx", sb.ToString());    //创建输出文件
            OutBuilder.Append("生成文件:" + ProjectPath + "\\" + strTable + "_OrderBy.aspx\r\n");
        }
        #endregion

        #region 文件: 表名称_OrderBy_Set.ashx (公共值)
        /// <summary>
        /// 创建保存排序条件的文件
        /// </summary>
        /// <param name="tablesNodeList"></param>
        /// <param name="tableNode"></param>
        /// <param name="fieldsNodeList"></param>
        public static void Create_Table_OrderBy_Set_Script(XmlNodeList tablesNodeList, XmlNode tableNode, XmlNodeList fieldsNodeList)
        {
            StringBuilder sb = new StringBuilder();
            // DBConnType.None is used because this handler only rewrites the request into a
            // redirect and touches no database.
            sb.Append(ScriptSegment.CreateAshxFileHeader(tableNode.Attributes["TblName"].Value + "OrderBy_Set", DBConnType.None));
            // URL-encodes the posted f_orderby value so its spaces and commas survive as a
            // query-string value.
            sb.Append("          string " + tableNode.Attributes["TblName"].Value + "_orderby = context.Server.UrlEncode(context.Request[\"f_orderby\"]);\r\n");
            // Redirects to the back page with Table_orderby set to the encoded order. The other
            // request values follow after "&", with Table_back_page and f_orderby passed to
            // CreateTransferString.
            sb.Append("context.Response.Redirect(context.Request[\"" + tableNode.Attributes["TblName"].Value + "_back_page\"] + \"?" + tableNode.Attributes["TblName"].Value + "_orderby=\" + " + tableNode.Attributes["TblName"].Value + "_orderby + \"&\" + DatasheetManage.ProgRunLib.CreateTransferString(\"" + tableNode.Attributes["TblName"].Value + "_back_page,f_orderby\"));\r\n");
            sb.Append(ScriptSegment.CreateAshxFileFooter());
            // Written as Table_OrderBy_Set.ashx, which matches the form action emitted on the sort
            // page.
            BaseFuncLib.CreateFile(ProjectPath + "\\" + tableNode.Attributes["TblName"].Value + "_OrderBy_Set.ashx", sb.ToString());      //创建输出文件
            OutBuilder.Append("生成文件:" + ProjectPath + "\\" + tableNode.Attributes["TblName"].Value + "_OrderBy_Set.ashx\r\n");
        }
        #endregion
    }
}
