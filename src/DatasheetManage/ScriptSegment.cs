/*
 * Generates source text for a table's query and filter screen, driven by table, field and control
 * settings read from XML nodes. Most search methods return C# statements, as text, that set a
 * `{table}_{field}_str` variable to an HTML operator dropdown followed by an input or select for
 * the value. CreateFldQueryServerScriptByPart runs only when some Field has FldFilter "1". It
 * emits code that builds an XmlDocument, then each filtered field's snippet, then code that wraps
 * each `_str` into a CDATA `control` element. CreateFldQueryBody emits page markup that prints
 * that document and adds the form and buttons, linked to the other methods only through generated
 * names that must match.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

/// <summary>
/// ScriptSegment 的摘要说明
/// </summary>
namespace DatasheetManage
{
    public static partial class ScriptSegment
    {
        #region 查询

        /// <summary>
        /// 获取复显框的搜索按钮框
        /// </summary>
        /// <param name="tablesNodeList"></param>
        /// <param name="tableNode"></param>
        /// <param name="fieldsNodeList"></param>
        /// <param name="fieldNode"></param>
        /// <param name="controlNode"></param>
        /// <returns></returns>
        public static string GetCheckBoxBySearch(XmlNodeList tablesNodeList, XmlNode tableNode, XmlNodeList fieldsNodeList, XmlNode fieldNode, XmlNode controlNode, int tabs)
        {
            // The indentation string is prefixed to each emitted line, so the returned snippet
            // lines up with the code it is pasted into.
            string space = BaseFuncLib.CreateTabs(tabs);
            StringBuilder sbResult = new StringBuilder();
            // TblName and FldName are read through the indexer, so a node missing either attribute
            // makes `.Value` throw NullReferenceException before any text is produced.
            string tblName = tableNode.Attributes["TblName"].Value;
            string fldName = fieldNode.Attributes["FldName"].Value;

            // The value is appended to the generated `DictParent` and `rs_` variable names so that
            // several snippets placed in one generated method can each declare their own variable,
            // provided each call yields a different value.
            string tempNumber = BaseFuncLib.GetTempNumber();
            //获取模型
            sbResult.Append(space + "//" + tblName + "_" + fldName + "\r\n");
            //获取操作符
            string operatorStr = "<select style=\\\"width:50px\\\" id=\\\"_operator\\\" name=\\\"_operator\\\"><option value=\\\"=\\\">等于</option><option value=\\\"<>\\\">不等于</option><option value=\\\"like\\\">包含</option></select>";
            // A non-empty DictCode on the control selects the dictionary-backed list. Otherwise
            // the options come from a linked database table described by the FldTagLnk attributes.
            if (!string.IsNullOrEmpty(BaseFuncLib.GetAttributeValue(controlNode, "DictCode")))
            {
                // With FldViewTag "text" each option submits the dictionary item's Value
                // attribute. Any other view tag submits the item's ID, so the stored field format
                // decides which of the two branches applies.
                if (BaseFuncLib.GetAttributeValue(fieldNode, "FldViewTag").Equals("text"))
                {//以数据字典值作为查询
                    // The generated code uses a RootDictElement variable that it does not declare.
                    // The null check loads the dictionary items once, and later snippets in the
                    // same generated method reuse them.
                    sbResult.Append(space + "if (RootDictElement == null)\r\n");
                    sbResult.Append(space + "   RootDictElement = JALSALIA.Extensions.Dictionary.Items;\r\n");
                    // The generated lookup takes the first Item, searching the root and all its
                    // descendants, whose Code equals the control's DictCode. FirstOrDefault yields
                    // null when none matches, which the emitted null check handles.
                    sbResult.Append(space + "var DictParent" + tempNumber + " = RootDictElement.DescendantsAndSelf(\"Item\").Where(p=>p.Attribute(\"Code\").Value == \"" + controlNode.Attributes["DictCode"].Value + "\").FirstOrDefault();\r\n");

                    // The `_str` value is built in three steps: the operator dropdown plus an
                    // opening value select, then one option per child item, then the closing tag.
                    // If no dictionary parent is found, the page gets the operator dropdown and an
                    // empty select.
                    sbResult.Append(space + tblName + "_" + fldName + "_str = \"" + operatorStr + "<select id=\\\"_param\\\" name=\\\"_param\\\" style=\\\"width:100px\\\">\";\r\n");
                    sbResult.Append(space + "if (DictParent" + tempNumber + " != null)");
                    sbResult.Append(space + "{\r\n");
                    sbResult.Append(space + "   foreach (var _item in DictParent" + tempNumber + ".Elements(\"Item\"))\r\n");
                    sbResult.Append(space + "   {\r\n");
                    // Only the direct child Items of the matched parent become options, with Title
                    // shown as the option text.
                    sbResult.Append(space + "       " + tblName + "_" + fldName + "_str += \"<option value=\\\"\" + _item.Attribute(\"Value\").Value + \"\\\">\" + _item.Attribute(\"Title\").Value + \"</option>\";\r\n");
                    sbResult.Append(space + "   }\r\n");
                    sbResult.Append(space + "}\r\n");

                    sbResult.Append(space + tblName + "_" + fldName + "_str += \"</select>\";\r\n");
                }
                else
                {//以数据字典ID作为查询
                    // This branch emits the same lookup as the text branch. The only difference is
                    // the option value attribute, so a change to either branch usually needs the
                    // same change in the other.
                    sbResult.Append(space + "if (RootDictElement == null)\r\n");
                    sbResult.Append(space + "   RootDictElement = JALSALIA.Extensions.Dictionary.Items;\r\n");
                    sbResult.Append(space + "var DictParent" + tempNumber + " = RootDictElement.DescendantsAndSelf(\"Item\").Where(p=>p.Attribute(\"Code\").Value == \"" + controlNode.Attributes["DictCode"].Value + "\").FirstOrDefault();\r\n");

                    sbResult.Append(space + tblName + "_" + fldName + "_str = \"" + operatorStr + "<select id=\\\"_param\\\" name=\\\"_param\\\" style=\\\"width:100px\\\">\";\r\n");
                    sbResult.Append(space + "if (DictParent" + tempNumber + " != null)");
                    sbResult.Append(space + "{\r\n");
                    sbResult.Append(space + "   foreach (var _item in DictParent" + tempNumber + ".Elements(\"Item\"))\r\n");
                    sbResult.Append(space + "   {\r\n");
                    // Options submit the dictionary item's ID rather than its Value.
                    sbResult.Append(space + "       " + tblName + "_" + fldName + "_str += \"<option value=\\\"\" + _item.Attribute(\"ID\").Value + \"\\\">\" + _item.Attribute(\"Title\").Value + \"</option>\";\r\n");
                    sbResult.Append(space + "   }\r\n");
                    sbResult.Append(space + "}\r\n");

                    sbResult.Append(space + tblName + "_" + fldName + "_str += \"</select>\";\r\n");
                }
            }
            else
            {
                string fldTagLnkTbl = BaseFuncLib.GetAttributeValue(controlNode, "FldTagLnkTbl");
                string fldTagLnkFld = BaseFuncLib.GetAttributeValue(controlNode, "FldTagLnkFld");
                string fldTagLnkDisplayFld = BaseFuncLib.GetAttributeValue(controlNode, "FldTagLnkDisplayFld");
                string fldTagLnkOrderByFld = BaseFuncLib.GetAttributeValue(controlNode, "FldTagLnkOrderByFld");
                string fldTagLnkOrderType = BaseFuncLib.GetAttributeValue(controlNode, "FldTagLnkOrderType");
                string fldTagLnkFilterFld = BaseFuncLib.GetAttributeValue(controlNode, "FldTagLnkFilterFld");
                // The sort settings default to the key column in ascending order. For example,
                // FldTagLnkTbl "Dept", FldTagLnkFld "ID" and FldTagLnkDisplayFld "Name" with no
                // order settings emit the query `select ID,Name from Dept order by ID asc`.
                if (string.IsNullOrEmpty(fldTagLnkOrderByFld))
                    fldTagLnkOrderByFld = fldTagLnkFld;
                if (string.IsNullOrEmpty(fldTagLnkOrderType))
                    fldTagLnkOrderType = "asc";

                // The SQL text is fixed when the code is generated and embedded as a string
                // literal. At run time it is executed through ProgRunLib.GetTable with an
                // `objConn` connection that the generated method must have in scope.
                sbResult.Append(string.Format("{0}DataTable rs_{1} = DatasheetManage.ProgRunLib.GetTable(objConn, {2});\r\n", space, tempNumber, "\"select " + fldTagLnkFld + "," + fldTagLnkDisplayFld + " from " + fldTagLnkTbl + " order by " + fldTagLnkOrderByFld + " " + fldTagLnkOrderType + "\""));

                sbResult.Append(space + tblName + "_" + fldName + "_str = \"" + operatorStr + "<select id=\\\"_param\\\" name=\\\"_param\\\" style=\\\"width:100px\\\">\";\r\n");
                sbResult.Append(space + "foreach(DataRow dr in rs_" + tempNumber + ".Rows)\r\n");
                sbResult.Append(space + "{\r\n");
                // Each row's key column becomes the option value and its display column the option
                // text. The columns are read by name, so both names must match the ones in the
                // select list above.
                sbResult.Append(space + "   " + tblName + "_" + fldName + "_str += \"<option value=\\\"\" + dr[\"" + fldTagLnkFld + "\"].ToString() + \"\\\">\" + dr[\"" + fldTagLnkDisplayFld + "\"].ToString() + \"</option>\";\r\n");
                sbResult.Append(space + "}\r\n");
                sbResult.Append(space + tblName + "_" + fldName + "_str += \"</select>\";\r\n");
                // The generated code drops its reference to the table once all options have been
                // appended.
                sbResult.Append(space + "    rs_" + tempNumber + " = null;\r\n");
            }

            return sbResult.ToString();
        }
        /// <summary>
        /// 获取日历框的搜索按钮框
        /// </summary>
        /// <param name="tablesNodeList"></param>
        /// <param name="tableNode"></param>
        /// <param name="fieldsNodeList"></param>
        /// <param name="fieldNode"></param>
        /// <param name="controlNode"></param>
        /// <returns></returns>
        public static string GetCalendarBySearch(XmlNodeList tablesNodeList, XmlNode tableNode, XmlNodeList fieldsNodeList, XmlNode fieldNode, XmlNode controlNode, int tabs)
        {
            // Unlike the other fields, calendar fields offer six ordering comparisons and no
            // "like", since dates are compared rather than matched as text.
            string space = BaseFuncLib.CreateTabs(tabs);
            string tblName = tableNode.Attributes["TblName"].Value;
            string fldName = fieldNode.Attributes["FldName"].Value;
            string operatorStr = "<select style=\\\"width:50px\\\" id=\\\"_operator\\\" name=\\\"_operator\\\"><option value=\\\"=\\\">等于</option><option value=\\\">\\\">大于</option><option value=\\\"<\\\">小于</option><option value=\\\">=\\\">大于等于</option><option value=\\\"<=\\\">小于等于</option><option value=\\\"<>\\\">不等于</option></select>";
            //获取日历框字符串
            return space + "//" + tblName + "_" + fldName + "\r\n" +
                space + tblName + "_" + fldName + "_str = \"" + operatorStr + "<input type=\\\"text\\\" id=\\\"_param\\\" name=\\\"_param\\\" style=\\\"width:100px\\\" class=\\\"MyCalendar\\\" isTime=\\\"" + controlNode.Attributes["isTime"].Value + "\\\" />\";\r\n";
        }
        /// <summary>
        /// 获取字典框的搜索按钮框
        /// </summary>
        /// <param name="tablesNodeList"></param>
        /// <param name="tableNode"></param>
        /// <param name="fieldsNodeList"></param>
        /// <param name="fieldNode"></param>
        /// <param name="controlNode"></param>
        /// <returns></returns>
        public static string GetDictBySearch(XmlNodeList tablesNodeList, XmlNode tableNode, XmlNodeList fieldsNodeList, XmlNode fieldNode, XmlNode controlNode, int tabs)
        {
            // This method always takes the dictionary path and always submits item IDs, matching
            // the non-text branch of GetCheckBoxBySearch. A DictCode attribute on the control is
            // therefore required.
            string space = BaseFuncLib.CreateTabs(tabs);
            string operatorStr = "<select style=\\\"width:50px\\\" id=\\\"_operator\\\" name=\\\"_operator\\\"><option value=\\\"=\\\">等于</option><option value=\\\"<>\\\">不等于</option><option value=\\\"like\\\">包含</option></select>";

            string tempNumber = BaseFuncLib.GetTempNumber();
            StringBuilder sbResult = new StringBuilder();
            string tblName = tableNode.Attributes["TblName"].Value;
            string fldName = fieldNode.Attributes["FldName"].Value;

            //获取模型
            sbResult.Append(space + "//" + tblName + "_" + fldName + "\r\n");
            sbResult.Append(space + "if (RootDictElement == null)\r\n");
            sbResult.Append(space + "   RootDictElement = JALSALIA.Extensions.Dictionary.Items;\r\n");
            // The generated lookup takes the first Item at any depth whose Code equals DictCode.
            // When none is found, the generated null check leaves only the empty value select.
            sbResult.Append(space + "var DictParent" + tempNumber + " = RootDictElement.DescendantsAndSelf(\"Item\").Where(p=>p.Attribute(\"Code\").Value == \"" + controlNode.Attributes["DictCode"].Value + "\").FirstOrDefault();\r\n");

            sbResult.Append(space + tblName + "_" + fldName + "_str = \"" + operatorStr + "<select id=\\\"_param\\\" name=\\\"_param\\\" style=\\\"width:100px\\\">\";\r\n");
            sbResult.Append(space + "if (DictParent" + tempNumber + " != null)");
            sbResult.Append(space + "{\r\n");
            sbResult.Append(space + "   foreach (var _item in DictParent" + tempNumber + ".Elements(\"Item\"))\r\n");
            sbResult.Append(space + "   {\r\n");
            sbResult.Append(space + "       " + tblName + "_" + fldName + "_str += \"<option value=\\\"\" + _item.Attribute(\"ID\").Value + \"\\\">\" + _item.Attribute(\"Title\").Value + \"</option>\";\r\n");
            sbResult.Append(space + "   }\r\n");
            sbResult.Append(space + "}\r\n");

            sbResult.Append(space + tblName + "_" + fldName + "_str += \"</select>\";\r\n");
            return sbResult.ToString();
        }
        /// <summary>
        /// 获取人员框的搜索按钮框
        /// </summary>
        /// <param name="tablesNodeList"></param>
        /// <param name="tableNode"></param>
        /// <param name="fieldsNodeList"></param>
        /// <param name="fieldNode"></param>
        /// <param name="controlNode"></param>
        /// <returns></returns>
        public static string GetMemberBySearch(XmlNodeList tablesNodeList, XmlNode tableNode, XmlNodeList fieldsNodeList, XmlNode fieldNode, XmlNode controlNode, int tabs)
        {
            string space = BaseFuncLib.CreateTabs(tabs);
            string tblName = tableNode.Attributes["TblName"].Value;
            string fldName = fieldNode.Attributes["FldName"].Value;
            // The member picker input receives the control's isUser, isDept, isVG, isStation and
            // DeptID attributes, and all five must be present. MinNum and MaxNum are both fixed at
            // 1, so the picker is configured to select exactly one entry for the search.
            string operatorStr = "<select style=\\\"width:50px\\\" id=\\\"_operator\\\" name=\\\"_operator\\\"><option value=\\\"=\\\">等于</option><option value=\\\"<>\\\">不等于</option><option value=\\\"like\\\">包含</option></select>";
            return space + "//" + tblName + "_" + fldName + "\r\n" +
                space + tblName + "_" + fldName + "_str = \"" + operatorStr + "<input type=\\\"text\\\" id=\\\"_param\\\" name=\\\"_param\\\" style=\\\"width:100px\\\" class=\\\"MyMember\\\" isUser=\\\"" + controlNode.Attributes["isUser"].Value + "\\\" isDept=\\\"" + controlNode.Attributes["isDept"].Value + "\\\" isVG=\\\"" + controlNode.Attributes["isVG"].Value + "\\\" isStation=\\\"" + controlNode.Attributes["isStation"].Value + "\\\" DeptID=\\\"" + controlNode.Attributes["DeptID"].Value + "\\\" MinNum=\\\"1\\\" MaxNum=\\\"1\\\" />\";\r\n";
        }
        /// <summary>
        /// 获取附件框的搜索按钮框
        /// </summary>
        /// <param name="tablesNodeList"></param>
        /// <param name="tableNode"></param>
        /// <param name="fieldsNodeList"></param>
        /// <param name="fieldNode"></param>
        /// <param name="controlNode"></param>
        /// <returns></returns>
        public static string GetFileBySearch(XmlNodeList tablesNodeList, XmlNode tableNode, XmlNodeList fieldsNodeList, XmlNode fieldNode, XmlNode controlNode, int tabs)
        {
            string space = BaseFuncLib.CreateTabs(tabs);
            string tblName = tableNode.Attributes["TblName"].Value;
            string fldName = fieldNode.Attributes["FldName"].Value;

            // Attachment fields are searched through a plain `MyText` text box with the equality
            // and "like" operators, as with ordinary text.
            string operatorStr = "<select style=\\\"width:50px\\\" id=\\\"_operator\\\" name=\\\"_operator\\\"><option value=\\\"=\\\">等于</option><option value=\\\"<>\\\">不等于</option><option value=\\\"like\\\">包含</option></select>";
            //获取文本框字符串
            return space + "//" + tblName + "_" + fldName + "\r\n" +
                space + tblName + "_" + fldName + "_str = \"" + operatorStr + "<input type=\\\"text\\\" id=\\\"_param\\\" name=\\\"_param\\\" style=\\\"width:100px\\\" class=\\\"MyText\\\" />\";\r\n";
        }
        /// <summary>
        /// 获取编辑器框的搜索按钮框
        /// </summary>
        /// <param name="tablesNodeList"></param>
        /// <param name="tableNode"></param>
        /// <param name="fieldsNodeList"></param>
        /// <param name="fieldNode"></param>
        /// <param name="controlNode"></param>
        /// <returns></returns>
        public static string GetEditorBySearch(XmlNodeList tablesNodeList, XmlNode tableNode, XmlNodeList fieldsNodeList, XmlNode fieldNode, XmlNode controlNode, int tabs)
        {
            string space = BaseFuncLib.CreateTabs(tabs);
            string operatorStr = "<select style=\\\"width:50px\\\" id=\\\"_operator\\\" name=\\\"_operator\\\"><option value=\\\"=\\\">等于</option><option value=\\\"<>\\\">不等于</option><option value=\\\"like\\\">包含</option></select>";
            // A Mode value not listed in the switch leaves the result empty, so no `_str`
            // assignment is emitted for that field.
            string outResult = string.Empty;
            // Mode is lower-cased so that values such as "HTML" or "Textarea" match the cases
            // below. A missing Mode attribute throws instead.
            switch (controlNode.Attributes["Mode"].Value.ToLower())
            {
                case "textarea":
                    outResult = string.Format("{0}//{1}_{2}\r\n{0}{1}_{2}_str = \"{3}<input type=\\\"text\\\" id=\\\"_param\\\" name=\\\"_param\\\" style=\\\"width:100px\\\" class=\\\"MyText\\\" />\";\r\n", space, tableNode.Attributes["TblName"].Value, fieldNode.Attributes["FldName"].Value, operatorStr);
                    break;
                case "html":
                    outResult = string.Format("{0}//{1}_{2}\r\n{0}{1}_{2}_str = \"{3}<input type=\\\"text\\\" id=\\\"_param\\\" name=\\\"_param\\\" style=\\\"width:100px\\\" class=\\\"MyText\\\" />\";\r\n", space, tableNode.Attributes["TblName"].Value, fieldNode.Attributes["FldName"].Value, operatorStr);
                    break;
                // Office and Excel editor fields get only a message saying that no query condition
                // can be set for them, with no operator dropdown and no input named `_param`.
                case "office":
                    outResult = string.Format("{0}//{1}_{2}\r\n{0}{1}_{2}_str = \"<div>不能针对该字段设置查询条件。</div>\";\r\n", space, tableNode.Attributes["TblName"].Value, fieldNode.Attributes["FldName"].Value);
                    break;
                case "excel":
                    outResult = string.Format("{0}//{1}_{2}\r\n{0}{1}_{2}_str = \"<div>不能针对该字段设置查询条件。</div>\";\r\n", space, tableNode.Attributes["TblName"].Value, fieldNode.Attributes["FldName"].Value);
                    break;
            }
            return outResult;
        }

        #endregion 查询

        /// <summary>
        /// 创建查询控制器服务端脚本
        /// </summary>
        /// <returns></returns>
        public static string CreateFldQueryServerScript(XmlNodeList tablesNodeList, XmlNode xml_table, int tabs)
        {
            // Only delegates, so callers can use this name while the ByPart method holds the
            // logic.
            return CreateFldQueryServerScriptByPart(tablesNodeList, xml_table, tabs);
        }

        /// <summary>
        /// 创建查询控制器客户端脚本
        /// </summary>
        /// <returns></returns>
        public static string CreateFldQueryClientScript(XmlNode xml_table, int tabs)
        {
            return CreateFldQueryClientScriptByPart(xml_table, tabs);
        }
        /// <summary>
        /// 创建查询和过滤控制器的脚本文件
        /// </summary>
        /// <returns></returns>
        public static string CreateFldQueryBody(XmlNodeList tablesNodeList, XmlNode xml_table, int tabs)
        {
            // The emitted markup refers to names created by the server script.
            // `{Tbl}_query_xmldoc` must be declared by CreateFldQueryServerScriptByPart for the
            // page to compile.
            StringBuilder sbResult = new StringBuilder();
            string space = BaseFuncLib.CreateTabs(tabs);
            //加入HTML代码输出XML脚本
            sbResult.Append(space + "<%=" + xml_table.Attributes["TblName"].Value + "_query_xmldoc.OuterXml%>\r\n");
            //创建表单
            sbResult.Append(space + "<form id=\"" + xml_table.Attributes["TblName"].Value + "_query_form\" name=\"" + xml_table.Attributes["TblName"].Value + "_query_form\" action=\"" + xml_table.Attributes["TblName"].Value + "_Query_Set.ashx\" method=\"post\">\r\n");
            // The form posts to `{Tbl}_Query_Set.ashx` and carries a transfer field named
            // `{Tbl}_where`. Both names are derived from TblName, so renaming a table changes the
            // handler the page expects.
            sbResult.Append(space + "	<%=DatasheetManage.ProgRunLib.CreateTransferField(\"" + xml_table.Attributes["TblName"].Value + "_where\")%>\r\n");
            sbResult.Append(space + "</form>\r\n");
            //创建表格代码begin
            sbResult.Append(space + "<div class=\"DataRepeater\">\r\n");
            sbResult.Append(space + "	<table id=\"" + xml_table.Attributes["TblName"].Value + "_query_con\" name=\"" + xml_table.Attributes["TblName"].Value + "_query_con\" align=\"center\" width=\"95%\" border=\"0\" cellspacing=\"1\" cellpadding=\"1\" class=\"Border\">\r\n");
            //生成行
            sbResult.Append(space + CreateFldQueryDataRow(xml_table, 2));
            sbResult.Append(space + "	</table>\r\n");
            sbResult.Append(space + "</div>\r\n");
            //创建表格代码end
            sbResult.Append(space + "<br/>\r\n");
            sbResult.Append(space + "<center>\r\n");
            // The query button disables itself and then calls a client function named
            // `{Tbl}_query_submit_onclick`, which the page must define. This button's id has no
            // underscore after the table name.
            sbResult.Append(space + "<button id=\"" + xml_table.Attributes["TblName"].Value + "query_submit_btn\" name=\"" + xml_table.Attributes["TblName"].Value + "query_submit_btn\" onclick=\"this.disabled = true;" + xml_table.Attributes["TblName"].Value + "_query_submit_onclick();\">&nbsp;&nbsp;查询&nbsp;&nbsp;</button>&nbsp;\r\n");
            // The back target comes from the `{Tbl}_back_page` request value, but only when it is
            // a well-formed relative URI; otherwise it is empty. The result is
            // JavaScript-string-encoded because it is placed inside a single-quoted
            // `location.href` assignment.
            sbResult.Append(space + "	<button id=\"back_btn\" name=\"back_btn\" onclick=\"this.disabled = true;location.href='<%=System.Web.HttpUtility.JavaScriptStringEncode(System.Uri.IsWellFormedUriString(Request[\"" + xml_table.Attributes["TblName"].Value + "_back_page\"], System.UriKind.Relative) ? Request[\"" + xml_table.Attributes["TblName"].Value + "_back_page\"] : string.Empty)%>?<%=Share.ShowDocToWrite(DatasheetManage.ProgRunLib.CreateTransferString(\"" + xml_table.Attributes["TblName"].Value + "_back_page\"))%>';\">&nbsp;&nbsp;返回&nbsp;&nbsp;</button>&nbsp;\r\n");
            sbResult.Append(space + "</center>\r\n");
            return sbResult.ToString();
        }
        /// <summary>
        /// 创建数据表各字段在查询界面中的一行数据
        /// </summary>
        /// <returns></returns>
        public static string CreateFldQueryDataRow(XmlNode xml_table, int tabs)
        {
            // Only delegates to the ByPart method.
            return CreateFldQueryDataRowByPart(xml_table, tabs);
        }

        /// <summary>
        /// 数据库表的所有字段是否都存在过滤条件，如果都不存在过滤条件，那么不输出查询模块的客户端脚本
        /// </summary>
        /// <param name="xml_table"></param>
        /// <returns></returns>
        public static bool IsShowFldQueryPart(XmlNode xml_table)
        {
            // `./Field` selects only the table node's direct Field children.
            XmlNodeList xml_table_flds = xml_table.SelectNodes("./Field");
            foreach (XmlNode xml_fld in xml_table_flds)
            {
                // The loop stops at the first field whose FldFilter is "1". It returns false when
                // no field qualifies or the table has no Field children. Each field checked before
                // a match must carry FldFilter, or `.Value` throws.
                if (xml_fld.Attributes["FldFilter"].Value.Equals("1"))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 返回查询控制器函数的服务端脚本，此函数为数据表配置过滤功能是适用
        /// </summary>
        /// <param name="xml_table"></param>
        /// <param name="tabs"></param>
        /// <returns></returns>
        public static string CreateFldQueryServerScriptByPart(XmlNodeList tablesNodeList, XmlNode xml_table, int tabs)
        {
            // A table with no filtered fields produces no server script at all, and
            // CreateFldQueryBody still refers to `{Tbl}_query_xmldoc`.
            if (!IsShowFldQueryPart(xml_table))
                return string.Empty;
            StringBuilder sbResult = new StringBuilder();
            string space = BaseFuncLib.CreateTabs(tabs);
            // Two buffers are filled in the same loop: one with each field's `_str` snippet and
            // one with the code that reads those values. They are appended in that order so that
            // every `_str` is assigned before it is wrapped into the document.
            string xmlLand = string.Empty;
            string xmlLandAppend = string.Empty;
            XmlNodeList xml_table_flds = xml_table.SelectNodes("./Field");
            foreach (XmlNode xml_fld in xml_table_flds)
            {
                if (xml_fld.Attributes["FldFilter"].Value.Equals("1"))
                {
                    // Fields whose FldFilter is anything other than "1" contribute nothing to
                    // either buffer, so they neither get a search control nor appear in the
                    // document.
                    xmlLand += space + GetFieldBySearch(tablesNodeList, xml_table, xml_table_flds, xml_fld, 0);
                    xmlLandAppend += "\r\n";
                    xmlLandAppend += space + "//构造查询和过滤使用的数据\r\n";
                    // Each filtered field gets a new `control` element whose id and name combine
                    // table and field. For table "Orders" and field "Status" both become
                    // `Orders_Status`.
                    xmlLandAppend += space + xml_table.Attributes["TblName"].Value + "_query_newRow = " + xml_table.Attributes["TblName"].Value + "_query_xmldoc.CreateElement(\"control\");\r\n";
                    xmlLandAppend += space + xml_table.Attributes["TblName"].Value + "_query_newRow.SetAttribute(\"id\", \"" + xml_table.Attributes["TblName"].Value + "_" + xml_fld.Attributes["FldName"].Value + "\");\r\n";
                    xmlLandAppend += space + xml_table.Attributes["TblName"].Value + "_query_newRow.SetAttribute(\"name\",\"" + xml_table.Attributes["TblName"].Value + "_" + xml_fld.Attributes["FldName"].Value + "\");\r\n";
                    // When the field's `_str` is empty, the element is still added, with id and
                    // name but no content.
                    xmlLandAppend += space + "if (!string.IsNullOrEmpty(" + xml_table.Attributes["TblName"].Value + "_" + xml_fld.Attributes["FldName"].Value + "_str))\r\n";
                    xmlLandAppend += space + "{\r\n";
                    // The HTML is stored as a CDATA section so that its markup is not parsed as
                    // XML. The section variable is declared inside the emitted braces, so
                    // repeating the same name for every field does not clash.
                    xmlLandAppend += space + "	XmlCDataSection " + xml_table.Attributes["TblName"].Value + "_query_newCDATASection = " + xml_table.Attributes["TblName"].Value + "_query_xmldoc.CreateCDataSection(" + xml_table.Attributes["TblName"].Value + "_" + xml_fld.Attributes["FldName"].Value + "_str);\r\n";
                    xmlLandAppend += space + "	" + xml_table.Attributes["TblName"].Value + "_query_newRow.AppendChild(" + xml_table.Attributes["TblName"].Value + "_query_newCDATASection);\r\n";
                    xmlLandAppend += space + "}\r\n";
                    // Every control element is appended to the shared `controls` element in field
                    // order, so the document lists the filter controls in the order of the table's
                    // Field nodes.
                    xmlLandAppend += space + xml_table.Attributes["TblName"].Value + "_query_newRoot.AppendChild(" + xml_table.Attributes["TblName"].Value + "_query_newRow);\r\n";
                }
            }
            //加入XML文件管理操作定义
            sbResult.Append(space + "XmlDocument " + xml_table.Attributes["TblName"].Value + "_query_xmldoc = new XmlDocument();\r\n");
            sbResult.Append(space + xml_table.Attributes["TblName"].Value + "_query_xmldoc.LoadXml(\"<xml/>\");\r\n");
            sbResult.Append(space + xml_table.Attributes["TblName"].Value + "_query_xmldoc.DocumentElement.SetAttribute(\"id\", \"" + xml_table.Attributes["TblName"].Value + "_controls_land\");\r\n");
            sbResult.Append(space + xml_table.Attributes["TblName"].Value + "_query_xmldoc.DocumentElement.SetAttribute(\"name\", \"" + xml_table.Attributes["TblName"].Value + "_controls_land\");\r\n");
            sbResult.Append(space + "XmlElement " + xml_table.Attributes["TblName"].Value + "_query_newRoot = " + xml_table.Attributes["TblName"].Value + "_query_xmldoc.CreateElement(\"controls\");\r\n");
            sbResult.Append(space + xml_table.Attributes["TblName"].Value + "_query_xmldoc.DocumentElement.AppendChild(" + xml_table.Attributes["TblName"].Value + "_query_newRoot);\r\n");
            // `{Tbl}_query_newRow` is declared once here, before both buffers, and is reassigned
            // for each field by the appended code.
            sbResult.Append(space + "XmlElement " + xml_table.Attributes["TblName"].Value + "_query_newRow = null;\r\n");
            sbResult.Append(xmlLand);
            sbResult.Append(xmlLandAppend);
            return sbResult.ToString();
        }
    }
}
