/*
 * Generates the add-new page and its save handler for tree tables from the XML project
 * description, writing each file under ProjectPath and logging its path to OutBuilder. The page
 * builders walk the table's Field nodes and collect server-side field code from
 * ScriptSegment.GetField and client loader code from ScriptSegment.GetLoadClientScript. They
 * splice both into a fixed ASPX skeleton whose form posts to {TblName}_AddNew_Save.ashx. The save
 * builder writes that handler; the main-table page and the handler get their request variable code
 * from CreateRequestVarDef with the same arguments. The M variant also renders the table that
 * names this one in TblTreeNexusTbl, as a first block on the same page.
 */
using System;
using System.Xml;
using System.Text;
using System.Collections.Generic;

namespace DatasheetManage
{
    public static partial class ScriptBuilder
    {
        /// <summary>
        /// Builds {TblName}_AddNew.aspx for a single tree table and overwrites whatever CreateFile
        /// finds at that path; the three XML inputs are read only, and TblName, TblCaption, FldAdd,
        /// FldAutoIncrement and FldName are read directly, so any of them missing throws.
        /// </summary>
        public static void Create_Tree_AddNew_Script(XmlNodeList tablesNodeList, XmlNode tableNode, XmlNodeList fieldsNodeList)
        {
            // Collects the GetField output for every addable field; it is emitted later inside one
            // server code block placed before the data rows.
            StringBuilder objTransferScriptBuilder = new StringBuilder();
            string strFunctionScriptCode = "";
            // The same exception list is passed to CreateTransferField in the page, so the fields
            // it names are left out of the transferred values.
            string strTransferExceptField = ScriptSegment.CreateException(tableNode);
            // Comma-joined keys of the form {TblName}_{FldName} that already produced a loader
            // script; used only for de-duplication inside this method.
            string strLoadedLinkTable = "";
            string strLoadClientScript = "";
            string strTableName = tableNode.Attributes["TblName"].Value;
            //遍历关键字段计算,初始化关键信息
            foreach (XmlNode fieldNode in fieldsNodeList)
            {
                // Only fields shown on the add page that the database does not fill itself get
                // field code and loader scripts.
                if (fieldNode.Attributes["FldAdd"].Value.Equals("1") && fieldNode.Attributes["FldAutoIncrement"].Value.Equals("0"))
                {
                    objTransferScriptBuilder.Append(ScriptSegment.GetField(tablesNodeList, tableNode, fieldsNodeList, fieldNode, 2, "addnew"));
                    foreach (XmlNode item in fieldsNodeList)
                    {
                        // Picks the Control child whose type equals the field's FldHtmlTag,
                        // lower-cased, so the attribute must be written in lower case on the
                        // Control node for a match.
                        XmlNode controlNode = item.SelectSingleNode("./Control[@type='" + BaseFuncLib.GetAttributeValue(item, "FldHtmlTag").ToLower() + "']");
                        // Selects controls whose parent field points at this same table and that
                        // have no dictionary code, meaning lists fed from the table itself rather
                        // than from a dictionary.
                        if (BaseFuncLib.GetAttributeValue(controlNode, "FldParentFld").Equals(strTableName) && string.IsNullOrEmpty(BaseFuncLib.GetAttributeValue(controlNode, "DictCode")))
                        {
                            // Both sides are wrapped in commas so a key can't match a prefix of
                            // another. Example: the list starts empty, ",,"; searching
                            // ",Dept_ParentId," fails, so the script is added and the list becomes
                            // ",Dept_ParentId". The next match searches ",,Dept_ParentId," and is
                            // skipped. Because the key is built from the outer field's name, each
                            // outer field adds the script of its first matching control only.
                            if (("," + strLoadedLinkTable + ",").IndexOf("," + strTableName + "_" + fieldNode.Attributes["FldName"].Value + ",") < 0)
                            {
                                strLoadClientScript += ScriptSegment.GetLoadClientScript(tableNode, fieldNode, item, 1);
                                strLoadedLinkTable += "," + strTableName + "_" + fieldNode.Attributes["FldName"].Value;
                            }
                        }
                    }
                }
            }
            //生成输入页
            strFunctionScriptCode +=
            "function window_onload()\r\n" +
            "{\r\n" +
            strLoadClientScript +
            "}\r\n";
            // The page is assembled in one pass in document order: header, server variables, head
            // with scripts, then the body with the form.
            StringBuilder objNewFileScriptBuilder = new StringBuilder();
            objNewFileScriptBuilder.Append(ScriptSegment.CreateAspxFileHeader());
            objNewFileScriptBuilder.Append("<%\r\n");
            // Request variables come before the control variables so the control code can use the
            // posted values; both use mode 0.
            objNewFileScriptBuilder.Append(ScriptSegment.CreateRequestVarDef(tableNode, fieldsNodeList, 0));
            objNewFileScriptBuilder.Append(ScriptSegment.CreateVarControlDef(tableNode, fieldsNodeList, 0));
            objNewFileScriptBuilder.Append("%>\r\n");
            objNewFileScriptBuilder.Append("<html>\r\n");
            objNewFileScriptBuilder.Append("<head>\r\n");
            objNewFileScriptBuilder.Append("<meta http-equiv=\"content-type\" content=\"text/html; charset=utf-8\" charset=\"utf-8\">\r\n");
            // The stylesheet path is resolved at request time from the session's theme path, not
            // when the page is generated.
            objNewFileScriptBuilder.Append("<link rel=\"stylesheet\" type=\"text/css\" href=\"<%=Session[\"ThemePath\"]%>/css/share.css\">\r\n");
            objNewFileScriptBuilder.Append("<script type=\"text/javascript\" src=\"/PublicFunction/JALSALIALibrary/JALSALIA.js\"></script>\r\n");
            // The title and the head box below both show the table caption followed by the word
            // for "add".
            objNewFileScriptBuilder.Append("<title>" + tableNode.Attributes["TblCaption"].Value + "增加</title>\r\n");
            objNewFileScriptBuilder.Append("<script>\r\n");
            objNewFileScriptBuilder.Append("<!--\r\n");
            objNewFileScriptBuilder.Append("function MoveClass(src,clrName) {\r\n");
            objNewFileScriptBuilder.Append("\tsrc.className = clrName;\r\n");
            objNewFileScriptBuilder.Append("}\r\n");
            objNewFileScriptBuilder.Append(strFunctionScriptCode);
            objNewFileScriptBuilder.Append("-->\r\n");
            objNewFileScriptBuilder.Append("</script>\r\n");
            objNewFileScriptBuilder.Append("</head>\r\n");
            // Runs the collected loader calls once the page has loaded, so every control they
            // target already exists.
            objNewFileScriptBuilder.Append("<body leftMargin=\"0\" topMargin=\"0\" marginheight=\"0\" marginwidth=\"0\" onload=\"window_onload();\">\r\n");
            objNewFileScriptBuilder.Append("<%=Share.strGetHeadbox(\"" + tableNode.Attributes["TblCaption"].Value + "增加\")%>\r\n");
            objNewFileScriptBuilder.Append("<br />\r\n");
            objNewFileScriptBuilder.Append("<div class=\"DataRepeater\">\r\n");
            // Form name and action are both derived from TblName; the save handler generated by
            // Create_Tree_AddNew_Save_Script has exactly this file name.
            objNewFileScriptBuilder.Append("\t<form id=\"form_" + strTableName + "_addnew\" name=\"form_" + strTableName + "_addnew\" action=\"" + strTableName + "_AddNew_Save.ashx\" method=\"post\">\r\n");
            objNewFileScriptBuilder.Append("\t\t<%=DatasheetManage.ProgRunLib.CreateTransferField(\"" + strTransferExceptField + "\")%>\r\n");
            objNewFileScriptBuilder.Append("\t\t<table id=\"" + strTableName + "_con\" name=\"" + strTableName + "_con\" align=\"center\" width=\"95%\" border=\"0\" cellspacing=\"1\" cellpadding=\"1\" class=\"Border\">\r\n");
            objNewFileScriptBuilder.Append("<%\r\n");
            // The collected field code goes inside its own <% %> block, so GetField must return
            // server code, not markup.
            objNewFileScriptBuilder.Append(objTransferScriptBuilder.ToString());
            objNewFileScriptBuilder.Append("%>\r\n");
            // Emits the visible input rows for fields flagged FldAdd, at the same level 2 used for
            // GetField above.
            objNewFileScriptBuilder.Append(ScriptSegment.CreateDataRow(tableNode, fieldsNodeList, "FldAdd", 2));
            objNewFileScriptBuilder.Append("\t\t</table>\r\n");
            objNewFileScriptBuilder.Append("\t\t<br/>\r\n");
            objNewFileScriptBuilder.Append("\t\t<center>\r\n");
            // The button disables itself before submitting so a second click can't post the same
            // record twice.
            objNewFileScriptBuilder.Append("\t\t\t<button id=\"" + strTableName + "_save_btn\" name=\"" + strTableName + "_save_btn\" onclick=\"this.disabled = true;form_" + strTableName + "_addnew.submit();\">&nbsp;&nbsp;保存&nbsp;&nbsp;</button>&nbsp;\r\n");
            objNewFileScriptBuilder.Append("\t\t\t<button id=\"back_btn\" name=\"back_btn\" onclick=\"this.disabled = true;history.back();\">&nbsp;&nbsp;返回&nbsp;&nbsp;</button>&nbsp;\r\n");
            objNewFileScriptBuilder.Append("\t\t</center>\r\n");
            objNewFileScriptBuilder.Append("\t</form>\r\n");
            objNewFileScriptBuilder.Append("</div>\r\n");
            objNewFileScriptBuilder.Append("<br />\r\n");
            objNewFileScriptBuilder.Append("<br />\r\n");
            objNewFileScriptBuilder.Append("</body>\r\n");
            objNewFileScriptBuilder.Append("</html>\r\n");
            objNewFileScriptBuilder.Append(ScriptSegment.CreateAspxFileFooter());
            // Paths are joined with a backslash, so ProjectPath is expected without a trailing
            // separator.
            BaseFuncLib.CreateFile(ProjectPath + @"\" + strTableName + "_AddNew.aspx", objNewFileScriptBuilder.ToString());
            OutBuilder.Append("生成文件:" + ProjectPath + @"\" + strTableName + "_AddNew.aspx" + "\r\n");
        }
        /// <summary>
        /// 创建单树表(窗体样式下)增加保存页脚本
        /// </summary>
        /// <param name="tablesNodeList">项目节点集对象</param>
        /// <param name="tableNode">生成文件的Table节点对象</param>
        /// <param name="fieldsNodeList">生成文件的Field节点对象集</param>
        public static void Create_Tree_AddNew_Save_Script(XmlNodeList tablesNodeList, XmlNode tableNode, XmlNodeList fieldsNodeList)
        {
            // The key pieces are computed once from the table node and pasted as text into the
            // generated handler at several places.
            string strKeyCombs = ScriptSegment.CreateKeyCombs(tableNode);
            string strKeyQueryState = ScriptSegment.CreateKeyQueryString1(tableNode);
            string strInitKeyScript = "";
            string strInitParameter = "";
            string strKeyWhereString = ScriptSegment.CreateKeyWhereString(tableNode);
            string strTransferExceptField = ScriptSegment.CreateException(tableNode);
            string strTableName = tableNode.Attributes["TblName"].Value;
            // TblKey is a comma list; empty entries are dropped, so "Id,,Code" yields the two keys
            // Id and Code.
            foreach (string str in tableNode.Attributes["TblKey"].Value.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
            {
                // The pieces carry no line break, so with several keys the assignments end up side
                // by side on one generated line.
                strInitParameter += strTableName + "_" + str + " = rs.Fields[\"" + str + "\"].Value.ToString();";
                // Copies a key value from the new record only when the posted value for it is
                // empty.
                strInitKeyScript += "if (string.IsNullOrEmpty(" + strTableName + "_" + str + "))\r\n{\r\n";
                strInitKeyScript += strTableName + "_" + str + " = rs.Fields[\"" + str + "\"].Value.ToString();\r\n";
                strInitKeyScript += "}\r\n";
            }
            // strFieldToInit holds the insert-time assignments; strFileFldToClear holds the
            // post-insert rewrites of attachment columns.
            string strFieldToInit = "";
            string strFileFldToClear = "";
            foreach (XmlNode ndField in fieldsNodeList)
            {
                // Auto-increment columns are left out of the insert so the database assigns them.
                if (ndField.Attributes["FldAutoIncrement"].Value.Equals("0"))
                {
                    // FldType is parsed as an integer, so a non-numeric value throws here and no
                    // handler file is written.
                    switch (int.Parse(ndField.Attributes["FldType"].Value))
                    {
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
                            // For the listed type codes an empty posted string is not inserted at
                            // all, leaving the column to its database default instead of an empty
                            // value.
                            strFieldToInit += "if (!string.IsNullOrEmpty(" + strTableName + "_" + ndField.Attributes["FldName"].Value + "))\r\n{\r\n";
                            strFieldToInit += "Fields.Add(\"" + ndField.Attributes["FldName"].Value + "\");\r\n";
                            strFieldToInit += "FieldValues.Add(" + strTableName + "_" + ndField.Attributes["FldName"].Value + ");\r\n";
                            strFieldToInit += "}\r\n";
                            break;
                        // For type 72 the posted value only decides whether the column is set; the
                        // inserted value is a new GUID in braces, such as "{3f2b...}".
                        case 72:
                            strFieldToInit += "if (!string.IsNullOrEmpty(" + strTableName + "_" + ndField.Attributes["FldName"].Value + "))\r\n{\r\n";
                            strFieldToInit += "Fields.Add(\"" + ndField.Attributes["FldName"].Value + "\");\r\n";
                            strFieldToInit += "FieldValues.Add(\"{\" + System.Guid.NewGuid().ToString() + \"}\");\r\n";
                            strFieldToInit += "}\r\n";
                            break;
                        // All other types are inserted unconditionally, so an empty posted string
                        // is stored as given.
                        default:
                            strFieldToInit += "Fields.Add(\"" + ndField.Attributes["FldName"].Value + "\");\r\n";
                            strFieldToInit += "FieldValues.Add(" + strTableName + "_" + ndField.Attributes["FldName"].Value + ");\r\n";
                            break;
                    }
                }
                // This check runs for every field, auto-increment ones included, since it sits
                // outside the type switch.
                XmlNode xnControl = ndField.SelectSingleNode("./Control[@type='" + BaseFuncLib.GetAttributeValue(ndField, "FldHtmlTag").ToLower() + "']");
                // File-upload columns are rewritten after the insert with the value
                // GetCleanAccessories builds from the save path plus the key combination and the
                // stored value.
                if (BaseFuncLib.GetAttributeValue(xnControl, "type").ToLower().Equals("file"))
                {
                    strFileFldToClear += "Fields.Add(\"" + ndField.Attributes["FldName"].Value + "\");\r\n";
                    strFileFldToClear += "FieldValues.Add(Share.IO.GetCleanAccessories(strSave_Path + " + strKeyCombs + ",rs.Fields[\"" + ndField.Attributes["FldName"].Value + "\"].Value.ToString()));\r\n";
                }
                else if (BaseFuncLib.GetAttributeValue(xnControl, "type").ToLower().Equals("editor") &&
                    (xnControl.Attributes["Mode"].Value.ToLower().Equals("office") ||
                    xnControl.Attributes["Mode"].Value.ToLower().Equals("excel")))
                {
                    // Office and Excel editor columns get the same treatment through
                    // ClearUpAccessories, which also receives the posted value; an editor control
                    // must carry a Mode attribute, as it is read directly.
                    strFileFldToClear += "Fields.Add(\"" + ndField.Attributes["FldName"].Value + "\");\r\n";
                    strFileFldToClear += "FieldValues.Add(DatasheetManage.ProgRunLib.ClearUpAccessories(strSave_Path + " + strKeyCombs + "," + strTableName + "_" + ndField.Attributes["FldName"].Value + ",rs.Fields[\"" + ndField.Attributes["FldName"].Value + "\"].Value.ToString()));\r\n";
                }
            }
            StringBuilder objScriptBuilder = new StringBuilder();
            objScriptBuilder.Append(ScriptSegment.CreateAshxFileHeader(strTableName + "_AddNew_Save", DBConnType.AdoDB));
            objScriptBuilder.Append(ScriptSegment.CreateRequestVarDef(tableNode, fieldsNodeList, 0));
            // A filter that matches no rows opens an empty recordset whose only use is to call
            // AddNew on it.
            objScriptBuilder.Append("          string strSQL = \"select * from " + strTableName + " where 1= 2\";\r\n");
            objScriptBuilder.Append("          List<object> Fields = new List<object>();\r\n");
            objScriptBuilder.Append("          List<object> FieldValues = new List<object>();\r\n");
            objScriptBuilder.Append("          ADODB._Recordset rs = new ADODB.RecordsetClass();\r\n");
            // Keyset cursor with optimistic locking is what makes the recordset updatable for
            // AddNew and Update.
            objScriptBuilder.Append("          rs.Open(strSQL,objConn,ADODB.CursorTypeEnum.adOpenKeyset,ADODB.LockTypeEnum.adLockOptimistic,8);\r\n");
            objScriptBuilder.Append(strFieldToInit);
            // The field and value lists are parallel, so their order must match; both are filled
            // together in strFieldToInit.
            objScriptBuilder.Append("          rs.AddNew(Fields.ToArray(), FieldValues.ToArray());\r\n");
            // Reads the keys back from the just-inserted row, so database-assigned keys become
            // available for the reopen query and the redirect.
            objScriptBuilder.Append(strInitParameter);
            objScriptBuilder.Append("          //如果是逻辑关键字段\r\n");
            objScriptBuilder.Append(strInitKeyScript);
            objScriptBuilder.Append("          rs.Close();\r\n");
            // Reopens the new row through the key condition from CreateKeyWhereString, which
            // depends on the key variables filled just above.
            objScriptBuilder.Append("          strSQL = \"select * from " + strTableName + " where " + strKeyWhereString + ";\r\n");
            objScriptBuilder.Append("          rs.Open(strSQL,objConn,ADODB.CursorTypeEnum.adOpenKeyset,ADODB.LockTypeEnum.adLockOptimistic,8);\r\n");
            // The lists are reused for the second update, so they are emptied before the
            // attachment rewrites are added.
            objScriptBuilder.Append("          Fields.Clear();\r\n");
            objScriptBuilder.Append("          FieldValues.Clear();\r\n");
            objScriptBuilder.Append(strFileFldToClear);
            // If the table has no file or office/excel editor columns the lists stay empty and no
            // update is sent.
            objScriptBuilder.Append("          if (Fields.Count > 0)\r\n");
            objScriptBuilder.Append("              rs.Update(Fields.ToArray(), FieldValues.ToArray());\r\n");
            objScriptBuilder.Append("          rs.Close();\r\n");
            // The handler answers with a script that shows a success alert, sends the frame back
            // to the posted back page with the key query and the transferred values, and calls the
            // parent frame's tree to add the node. That call gets the parent field value and name,
            // the child field value and name, the nexus table's text field value, and the back
            // page. Back-page values are JavaScript-encoded before being placed in the script.
            objScriptBuilder.Append("          context.Response.Write(\"<script>\\r\\n<!--\\r\\nalert(\\\"增加成功\\\");\\r\\nlocation.href=\\\"\" + System.Web.HttpUtility.JavaScriptStringEncode(context.Request[\"" + strTableName + "_back_page\"]) + \"?" + strKeyQueryState + "&\" + DatasheetManage.ProgRunLib.CreateTransferString(\"" +
                strTableName + "_back_page," + strTransferExceptField + "\") + \"\\\";parent.__tree.dynamic_addnew('\" + " + strTableName + "_" + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeParentFld") + " + \"','" + strTableName + "_" + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeParentFld") + "','\" + " + strTableName + "_" + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld") + " + \"','" + strTableName + "_" + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld") + "','\" + " + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusTbl") + "_" + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusChildTextFld") + " + \"','\" + System.Web.HttpUtility.JavaScriptStringEncode(context.Request[\"" + strTableName + "_back_page\"]) + \"');\\r\\n-->\\r\\n</script>\\r\\n\");");
            objScriptBuilder.Append(ScriptSegment.CreateAshxFileFooter());
            // The file name matches the form action written by both page builders.
            BaseFuncLib.CreateFile(ProjectPath + @"\" + strTableName + "_AddNew_Save.ashx", objScriptBuilder.ToString());
            OutBuilder.Append("生成文件:" + ProjectPath + @"\" + strTableName + "_AddNew_Save.ashx" + "\r\n");
        }
        /// <summary>
        /// Builds the same add page as Create_Tree_AddNew_Script, but with a first block for the
        /// nexus table that names this table in TblTreeNexusTbl; the file name is identical, so
        /// whichever builder runs last wins.
        /// </summary>
        public static void Create_M_Tree_AddNew_Script(XmlNodeList tablesNodeList, XmlNode tableNode, XmlNodeList fieldsNodeList)
        {
            StringBuilder objTransferScriptBuilder = new StringBuilder();
            string strFunctionScriptCode = "";
            string strTransferExceptField = ScriptSegment.CreateException(tableNode);
            string strLoadedLinkTable = "";
            string strLoadClientScript = "";
            string strTableName = tableNode.Attributes["TblName"].Value;
            //遍历关键字段计算,初始化关键信息
            foreach (XmlNode ndField in fieldsNodeList)
            {
                // Same main-table collection as the single-table builder: addable, non-auto fields
                // give field code and at most one loader script each.
                if (ndField.Attributes["FldAdd"].Value.Equals("1") && ndField.Attributes["FldAutoIncrement"].Value.Equals("0"))
                {
                    objTransferScriptBuilder.Append(ScriptSegment.GetField(tablesNodeList, tableNode, fieldsNodeList, ndField, 2, "addnew"));
                    foreach (XmlNode item in fieldsNodeList)
                    {
                        XmlNode xnControl = item.SelectSingleNode("./Control[@type='" + BaseFuncLib.GetAttributeValue(item, "FldHtmlTag").ToLower() + "']");
                        if (BaseFuncLib.GetAttributeValue(xnControl, "FldParentFld").Equals(strTableName) && string.IsNullOrEmpty(BaseFuncLib.GetAttributeValue(xnControl, "DictCode")))
                        {
                            // Same comma-wrapped de-duplication as in the single-table builder,
                            // keyed on the outer field's name.
                            if (("," + strLoadedLinkTable + ",").IndexOf("," + strTableName + "_" + ndField.Attributes["FldName"].Value + ",") < 0)
                            {
                                strLoadClientScript += ScriptSegment.GetLoadClientScript(tableNode, ndField, item, 1);
                                strLoadedLinkTable += "," + strTableName + "_" + ndField.Attributes["FldName"].Value;
                            }
                        }
                    }
                }
            }
            // Looks for a sibling Table node whose TblTreeNexusTbl names this table; if none
            // exists the result is null and the next line throws, so such a sibling is required.
            XmlNode xnTblackNezusTable = tableNode.ParentNode.SelectSingleNode("./Table[@TblTreeNexusTbl='" + strTableName + "']");
            XmlNodeList nlTblackNezusType = xnTblackNezusTable.SelectNodes("./Field");
            StringBuilder objNexusBuilder = new StringBuilder();
            string strNexusLinkTable = "";
            string strNexusFields = "";
            // Walks the nexus table's fields to build its own field code, loader scripts and the
            // list of field names kept out of transfer.
            foreach (XmlNode item in nlTblackNezusType)
            {
                XmlNode xnControl;
                string strTempFldName = item.Attributes["FldName"].Value;
                if (item.Attributes["FldAdd"].Value.Equals("1") && item.Attributes["FldAutoIncrement"].Value.Equals("0"))
                {
                    // The nexus table's tree child field gets no input of its own, but it is still
                    // added to strNexusFields below.
                    if (!xnTblackNezusTable.Attributes["TblTreeChildFld"].Value.Equals(strTempFldName))
                    {
                        objNexusBuilder.Append(ScriptSegment.GetField(tablesNodeList, xnTblackNezusTable, nlTblackNezusType, item, 1, "addnew"));
                        foreach (XmlNode field in nlTblackNezusType)
                        {
                            // Unlike the main-table lookup, FldHtmlTag is not lower-cased here, so
                            // the Control type must match its exact case.
                            xnControl = field.SelectSingleNode("./Control[@type='" + BaseFuncLib.GetAttributeValue(field, "FldHtmlTag") + "']");
                            // Here the condition is reversed from the main table: the parent field
                            // must be this nexus field and a dictionary code must be present.
                            if (BaseFuncLib.GetAttributeValue(xnControl, "FldParentFld").Equals(strTempFldName) && !string.IsNullOrEmpty(BaseFuncLib.GetAttributeValue(xnControl, "DictCode")))
                            {
                                if (("," + strNexusLinkTable + ",").IndexOf("," + xnTblackNezusTable.Attributes["TblName"].Value + "_" + strTempFldName + ",") < 0)
                                {
                                    strLoadClientScript += ScriptSegment.GetLoadClientScript(xnTblackNezusTable, item, field, 1);
                                    strNexusLinkTable += "," + xnTblackNezusTable.Attributes["TblName"].Value + "_" + strTempFldName;
                                }
                            }
                        }
                    }
                    // Builds a comma list without a leading comma, such as "Rel_ChildId,Rel_Note",
                    // which is appended to the transfer exception list.
                    if (string.IsNullOrEmpty(strNexusFields))
                        strNexusFields = xnTblackNezusTable.Attributes["TblName"].Value + "_" + strTempFldName;
                    else
                        strNexusFields += "," + xnTblackNezusTable.Attributes["TblName"].Value + "_" + strTempFldName;
                }
            }
            //生成输入页
            strFunctionScriptCode +=
            "function window_onload()\r\n" +
            "{\r\n" +
            strLoadClientScript +
            "}\r\n";
            StringBuilder objNewFileScriptBuilder = new StringBuilder();
            objNewFileScriptBuilder.Append(ScriptSegment.CreateAspxFileHeader());
            objNewFileScriptBuilder.Append("<%\r\n");
            // Nexus-table variables are defined before the main table's so both sets exist in the
            // page's server code.
            objNewFileScriptBuilder.Append(ScriptSegment.CreateRequestVarDef(xnTblackNezusTable, nlTblackNezusType, 0));
            objNewFileScriptBuilder.Append(ScriptSegment.CreateVarControlDef(xnTblackNezusTable, nlTblackNezusType, 0));
            objNewFileScriptBuilder.Append(ScriptSegment.CreateRequestVarDef(tableNode, fieldsNodeList, 0));
            objNewFileScriptBuilder.Append(ScriptSegment.CreateVarControlDef(tableNode, fieldsNodeList, 0));
            objNewFileScriptBuilder.Append("%>\r\n");
            objNewFileScriptBuilder.Append("<html>\r\n");
            objNewFileScriptBuilder.Append("<head>\r\n");
            objNewFileScriptBuilder.Append("<meta http-equiv=\"content-type\" content=\"text/html; charset=utf-8\" charset=\"utf-8\">\r\n");
            objNewFileScriptBuilder.Append("<link rel=\"stylesheet\" type=\"text/css\" href=\"<%=Session[\"ThemePath\"]%>/css/share.css\">\r\n");
            objNewFileScriptBuilder.Append("<script type=\"text/javascript\" src=\"/PublicFunction/JALSALIALibrary/JALSALIA.js\"></script>\r\n");
            objNewFileScriptBuilder.Append("<title>" + tableNode.Attributes["TblCaption"].Value + "增加</title>\r\n");
            objNewFileScriptBuilder.Append("<script>\r\n");
            objNewFileScriptBuilder.Append("<!--\r\n");
            objNewFileScriptBuilder.Append("function MoveClass(src,clrName) {\r\n");
            objNewFileScriptBuilder.Append("\tsrc.className = clrName;\r\n");
            objNewFileScriptBuilder.Append("}\r\n");
            objNewFileScriptBuilder.Append(strFunctionScriptCode);
            objNewFileScriptBuilder.Append("-->\r\n");
            objNewFileScriptBuilder.Append("</script>\r\n");
            objNewFileScriptBuilder.Append("</head>\r\n");
            objNewFileScriptBuilder.Append("<body leftMargin=\"0\" topMargin=\"0\" marginheight=\"0\" marginwidth=\"0\" onload=\"window_onload();\">\r\n");
            objNewFileScriptBuilder.Append("<%=Share.strGetHeadbox(\"" + tableNode.Attributes["TblCaption"].Value + "增加\")%>\r\n");
            objNewFileScriptBuilder.Append("<br />\r\n");
            objNewFileScriptBuilder.Append("<div class=\"DataRepeater\">\r\n");
            objNewFileScriptBuilder.Append("\t<form id=\"form_" + strTableName + "_addnew\" name=\"form_" + strTableName + "_addnew\" action=\"" + strTableName + "_AddNew_Save.ashx\" method=\"post\">\r\n");
            // Joins the exception lists with a comma; if CreateException returns an empty string
            // the result starts with a comma, as in ",Rel_ChildId".
            objNewFileScriptBuilder.Append("\t\t<%=DatasheetManage.ProgRunLib.CreateTransferField(\"" + strTransferExceptField + "," + strNexusFields + "\")%>\r\n");
            // The nexus block gets its own table id from the nexus TblName, so the two tables on
            // the page don't share an id.
            objNewFileScriptBuilder.Append("\t\t<table id=\"" + xnTblackNezusTable.Attributes["TblName"].Value + "_con\" name=\"" + xnTblackNezusTable.Attributes["TblName"].Value + "_con\" align=\"center\" width=\"95%\" border=\"0\" cellspacing=\"1\" cellpadding=\"1\" class=\"Border\">\r\n");
            objNewFileScriptBuilder.Append("<%\r\n");
            objNewFileScriptBuilder.Append(objNexusBuilder.ToString());
            objNewFileScriptBuilder.Append("%>\r\n");
            // The Field nodes are selected again here rather than reusing nlTblackNezusType; the
            // query is the same.
            objNewFileScriptBuilder.Append(ScriptSegment.CreateDataRow(xnTblackNezusTable, xnTblackNezusTable.SelectNodes("./Field"), "FldAdd", 2));
            objNewFileScriptBuilder.Append("\t\t</table>\r\n");
            objNewFileScriptBuilder.Append("\t\t<br/><br/>\r\n");
            // The main-table block follows, separated by two line breaks, and both blocks sit in
            // the one form posting to the main table's save handler.
            objNewFileScriptBuilder.Append("\t\t<table id=\"" + strTableName + "_con\" name=\"" + strTableName + "_con\" align=\"center\" width=\"95%\" border=\"0\" cellspacing=\"1\" cellpadding=\"1\" class=\"Border\">\r\n");
            objNewFileScriptBuilder.Append("<%\r\n");
            objNewFileScriptBuilder.Append(objTransferScriptBuilder.ToString());
            objNewFileScriptBuilder.Append("%>\r\n");
            objNewFileScriptBuilder.Append(ScriptSegment.CreateDataRow(tableNode, fieldsNodeList, "FldAdd", 2));
            objNewFileScriptBuilder.Append("\t\t</table>\r\n");
            objNewFileScriptBuilder.Append("\t\t<br/>\r\n");
            objNewFileScriptBuilder.Append("\t\t<center>\r\n");
            objNewFileScriptBuilder.Append("\t\t\t<button id=\"" + strTableName + "_save_btn\" name=\"" + strTableName + "_save_btn\" onclick=\"this.disabled = true;form_" + strTableName + "_addnew.submit();\">&nbsp;&nbsp;保存&nbsp;&nbsp;</button>&nbsp;\r\n");
            objNewFileScriptBuilder.Append("\t\t\t<button id=\"back_btn\" name=\"back_btn\" onclick=\"this.disabled = true;history.back();\">&nbsp;&nbsp;返回&nbsp;&nbsp;</button>&nbsp;\r\n");
            objNewFileScriptBuilder.Append("\t\t</center>\r\n");
            objNewFileScriptBuilder.Append("\t</form>\r\n");
            objNewFileScriptBuilder.Append("</div>\r\n");
            objNewFileScriptBuilder.Append("<br />\r\n");
            objNewFileScriptBuilder.Append("<br />\r\n");
            objNewFileScriptBuilder.Append("</body>\r\n");
            objNewFileScriptBuilder.Append("</html>\r\n");
            objNewFileScriptBuilder.Append(ScriptSegment.CreateAspxFileFooter());
            // Written under the main table's name, so it replaces any page
            // Create_Tree_AddNew_Script produced for the same table.
            BaseFuncLib.CreateFile(ProjectPath + @"\" + strTableName + "_AddNew.aspx", objNewFileScriptBuilder.ToString());
            OutBuilder.Append("生成文件:" + ProjectPath + @"\" + strTableName + "_AddNew.aspx" + "\r\n");
        }
    }
}
