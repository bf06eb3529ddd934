/*
 * Generates two files from XML metadata for a table whose rows form a tree. One is a list page,
 * <table>_List.aspx, that shows the root rows. The other is a handler, <table>_Expand.ashx, that
 * returns the child rows of one node as XML. Both methods filter the table's field nodes in the
 * same way: they drop the fields named by the nexus text attributes when the nexus table is the
 * table itself, and the tree parent field never gets a column, so expanded rows carry the same
 * own-field cells as list rows. The list page's tree script is given the handler's file name. Each
 * file is written under ProjectPath and its path is logged to OutBuilder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Web;

namespace DatasheetManage
{
    public static partial class ScriptBuilder
    {
        /// <summary>
        /// 创建树型表格式的列表文件
        /// </summary>
        /// <param name="tablesNodeList">表集合</param>
        /// <param name="tableNode">表节点</param>
        /// <param name="fieldsNodeList">字段集合</param>
        public static void Create_TreeTable_List_Script(XmlNodeList tablesNodeList, XmlNode tableNode, XmlNodeList fieldsNodeList)
        {
            // The TblName attribute must exist, because its Value is read directly. The name
            // becomes the prefix of every generated variable, request key and file name, so "Dept"
            // gives Dept_List.aspx, rs_Dept and Request["Dept_where"].
            string tableName = tableNode.Attributes["TblName"].Value;
            // The default ordering is computed once and is used only when the request carries no
            // <table>_orderby value.
            string strDefaultOrderby = ScriptSegment.CreateDefaultOrderby(tableNode);
            string strSqlWhere = "";
            string strListHead = "";
            string strFieldList = "";
            string strListRecord = "";

            // A single pass over the fields builds three strings: server code per field
            // (strFieldList), header cells (strListHead) and record cells (strListRecord). Each
            // field is appended in document order, so column order follows the metadata order.
            foreach (XmlNode fieldNode in fieldsNodeList)
            {
                // This test does not depend on fieldNode; it asks whether the nexus table is the
                // table itself. If it is, the fields that hold the nexus child and parent texts
                // are skipped.
                if (BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusTbl").Equals(tableName))
                {
                    // The table node must contain Field children named by TblTreeNexusChildTextFld
                    // and TblTreeNexusParentTextFld. Otherwise SelectSingleNode returns null and
                    // reading .Attributes throws.
                    if (!fieldNode.Attributes["FldName"].Value.Equals(tableNode.SelectSingleNode("./Field[@FldName='" + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusChildTextFld") + "']").Attributes["FldName"].Value) &&
                        !fieldNode.Attributes["FldName"].Value.Equals(tableNode.SelectSingleNode("./Field[@FldName='" + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusParentTextFld") + "']").Attributes["FldName"].Value)
                        )
                    {
                        // The tree child field gets the tree-view fragment, and every other kept
                        // field gets the ordinary "list" fragment at indent 4. Both are later
                        // placed inside a <% %> block, so they run as server code for each record.
                        if (fieldNode.Attributes["FldName"].Value.Equals(BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld")))
                            strFieldList += ScriptSegment.GetTreeView(tableNode, fieldNode, 4);
                        else
                            strFieldList += ScriptSegment.GetFieldView(tablesNodeList, tableNode, fieldsNodeList, fieldNode, 4, "list");
                    }
                }
                else
                {
                    // If the nexus table is a different table, no field is filtered out and every
                    // field gets a fragment.
                    if (fieldNode.Attributes["FldName"].Value.Equals(BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld")))
                        strFieldList += ScriptSegment.GetTreeView(tableNode, fieldNode, 4);
                    else
                        strFieldList += ScriptSegment.GetFieldView(tablesNodeList, tableNode, fieldsNodeList, fieldNode, 4, "list");
                }

                // Only fields with FldList equal to "1" get a visible column.
                if (BaseFuncLib.GetAttributeValue(fieldNode, "FldList").Equals("1"))
                {
                    // The tree parent field never gets a header or a cell, whatever its FldList
                    // value.
                    if (!fieldNode.Attributes["FldName"].Value.Equals(BaseFuncLib.GetAttributeValue(tableNode, "TblTreeParentFld")))
                    {
                        if (BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusTbl").Equals(tableName))
                        {
                            if (!fieldNode.Attributes["FldName"].Value.Equals(tableNode.SelectSingleNode("./Field[@FldName='" + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusChildTextFld") + "']").Attributes["FldName"].Value) &&
                                !fieldNode.Attributes["FldName"].Value.Equals(tableNode.SelectSingleNode("./Field[@FldName='" + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusParentTextFld") + "']").Attributes["FldName"].Value)
                                )
                            {
                                // For the child field, the header shows the FldCaption of the
                                // field named by TblTreeNexusChildTextFld rather than the child
                                // field's own caption.
                                if (fieldNode.Attributes["FldName"].Value.Equals(BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld")))
                                    strListHead += "\t\t\t\t<td align=\"center\" nowrap>" + tableNode.SelectSingleNode("./Field[@FldName='" + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusChildTextFld") + "']").Attributes["FldCaption"].Value + "</td>\r\n";
                                else
                                    strListHead += "\t\t\t\t<td align=\"center\" nowrap>" + fieldNode.Attributes["FldCaption"].Value + "</td>\r\n";
                            }
                        }
                        else
                        {
                            // In this branch the child field's header cell holds the
                            // TblTreeNexusChildTextFld attribute value itself, not a looked-up
                            // caption.
                            if (fieldNode.Attributes["FldName"].Value.Equals(BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld")))
                                strListHead += "\t\t\t\t<td align=\"center\" nowrap>" + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusChildTextFld") + "</td>\r\n";
                            else
                                strListHead += "\t\t\t\t<td align=\"center\" nowrap>" + fieldNode.Attributes["FldCaption"].Value + "</td>\r\n";
                        }

                        // The record cells below pass the same conditions as the header cells
                        // above, so each header lines up with exactly one data cell.
                        if (!fieldNode.Attributes["FldName"].Value.Equals(BaseFuncLib.GetAttributeValue(tableNode, "TblTreeParentFld")))
                        {
                            if (BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusTbl").Equals(tableName))
                            {
                                if (!fieldNode.Attributes["FldName"].Value.Equals(tableNode.SelectSingleNode("./Field[@FldName='" + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusChildTextFld") + "']").Attributes["FldName"].Value) &&
                                    !fieldNode.Attributes["FldName"].Value.Equals(tableNode.SelectSingleNode("./Field[@FldName='" + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusParentTextFld") + "']").Attributes["FldName"].Value)
                                    )
                                {
                                    // Each cell prints a server variable named
                                    // <table>_<field>_str. For table Dept and field Name this is
                                    // Dept_Name_str.
                                    strListRecord += "\t\t\t\t<td nowrap><%=" + tableName + "_" + fieldNode.Attributes["FldName"].Value + "_str%></td>\r\n";
                                }
                            }
                            else
                            {
                                strListRecord += "\t\t\t\t<td nowrap><%=" + tableName + "_" + fieldNode.Attributes["FldName"].Value + "_str%></td>\r\n";
                            }
                        }
                    }
                }
            }

            // The detail-table header and cell strings are appended after the table's own columns
            // at the same indent, which keeps the extra columns aligned.
            string strDetailTblHeads = ScriptSegment.CreateDetailTblHeads(tablesNodeList, tableNode, 4);

            string strDetailTblCells = ScriptSegment.CreateDetailTblCells(tablesNodeList, tableNode, 4);

            ScriptSegment.CreateMasterDetailsScriptPage(tablesNodeList, tableNode, fieldsNodeList);

            // sqlParams stays null when TblSQLParams is empty. The generated page then gets a
            // plain string literal instead of a string.Format call.
            string[] sqlParams = null;
            if (!string.IsNullOrEmpty(BaseFuncLib.GetAttributeValue(tableNode, "TblSQLParams")))
            {
                // Empty entries are dropped, so "a;;b;" yields ["a","b"]. These entries are later
                // joined with commas as the arguments of the generated Format call.
                sqlParams = BaseFuncLib.GetAttributeValue(tableNode, "TblSQLParams").Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            }

            // Root rows are those whose parent value appears in no row's child field. With parent
            // ParentId, child Id and table Dept this yields " where (ParentId not in (select Id
            // from Dept))".
            strSqlWhere = " where ("+BaseFuncLib.GetAttributeValue(tableNode, "TblTreeParentFld")+" not in (select "+BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld")+" from "+tableName+"))";
            if (!string.IsNullOrEmpty(BaseFuncLib.GetAttributeValue(tableNode, "TblSQL")))
            {
                // A custom TblSQL condition is added with "and" inside its own parentheses, so its
                // own "or" terms cannot escape the root filter.
                strSqlWhere += " and (" + BaseFuncLib.GetAttributeValue(tableNode, "TblSQL") + ")";
            }

            StringBuilder sbWriter = new StringBuilder();

            // The page text is built in a fixed order: header, server code that runs the query,
            // HTML head with scripts, body with grid, buttons, then footer.
            sbWriter.Append(ScriptSegment.CreateAspxFileHeader());
            sbWriter.Append("<%\r\n");
            sbWriter.Append(ScriptSegment.CreateVarDef(tableNode, fieldsNodeList, 0));
            sbWriter.Append(ScriptSegment.CreateVarControlDef(tableNode, fieldsNodeList, 0));
            sbWriter.Append("//构造SQL语句\r\n");
            // The generated code assembles its SQL in this order: select, where, then order by.
            // The order by clause must come last, so it is appended only after strSql_Where has
            // been added.
            sbWriter.Append("string strSQL = \"select * from " + tableName + "\";\r\n");
            if (sqlParams != null && sqlParams.Length > 0)
            {
                // The outer Format only inserts its arguments, so braces in strSqlWhere reach the
                // generated code unchanged. There the inner string.Format fills them from the
                // TblSQLParams expressions; for example, params "a;b" produce
                // string.Format("...",a,b).
                sbWriter.Append(string.Format("string strSql_Where = string.Format(\"{0}\",{1});\r\n",strSqlWhere,string.Join(",",sqlParams)));
            }
            else
            {
                sbWriter.Append("string strSql_Where = \"" + strSqlWhere + "\";\r\n");
            }
            // where_values starts empty, so the GetTable call below always receives an array.
            // CreateWhereString fills it only when the request carries a <table>_where filter.
            sbWriter.Append("object[] where_values = new object[0];\r\n");
            sbWriter.Append("if (!string.IsNullOrEmpty(Request[\"" + tableName + "_where\"]))\r\n");
            sbWriter.Append("{\r\n");
            // A request filter is joined with "and" when a where clause already exists; otherwise
            // it starts a new " where (...)".
            sbWriter.Append("  if (string.IsNullOrEmpty(strSql_Where.Trim()))\r\n");
            sbWriter.Append("      strSql_Where = \" where (\" + DatasheetManage.ProgRunLib.CreateWhereString(Request[\"" + tableName + "_where\"], out where_values) + \")\";\r\n");
            sbWriter.Append("  else\r\n");
            sbWriter.Append("      strSql_Where += \" and (\" + DatasheetManage.ProgRunLib.CreateWhereString(Request[\"" + tableName + "_where\"], out where_values) + \")\";\r\n");
            sbWriter.Append("}\r\n");
            sbWriter.Append("strSQL += \" \" + strSql_Where;\r\n");
            sbWriter.Append("if (!string.IsNullOrEmpty(Request[\"" + tableName + "_orderby\"]))\r\n");
            // A request ordering replaces the default ordering entirely rather than adding to it.
            sbWriter.Append("  strSQL += \" order by \" + DatasheetManage.ProgRunLib.CreateOrderByString(Request[\"" + tableName + "_orderby\"]);\r\n");
            sbWriter.Append("else\r\n");
            sbWriter.Append("  strSQL += \" order by " + strDefaultOrderby + "\";\r\n");
            sbWriter.Append("//构造记录集\r\n");
            // objConn is referenced by name, so it must already be declared by the header code
            // that CreateAspxFileHeader emits.
            sbWriter.Append(string.Format("DataTable rs_{0} = DatasheetManage.ProgRunLib.GetTable(objConn, strSQL, where_values);\r\n", tableName));
            sbWriter.Append("%>\r\n");
            sbWriter.Append("<html>\r\n");
            sbWriter.Append("<head>\r\n");
            sbWriter.Append("<meta http-equiv=\"content-type\" content=\"text/html; charset=utf-8\" charset=\"utf-8\">\r\n");
            sbWriter.Append("<link rel=\"stylesheet\" type=\"text/css\" href=\"<%=Session[\"ThemePath\"]%>/css/share.css\">\r\n");
            sbWriter.Append("<script type=\"text/javascript\" src=\"/PublicFunction/JALSALIALibrary/JALSALIA.js\"></script>\r\n");
            // ProjectNode must carry a ProjName attribute. It supplies both the page title and the
            // head box text.
            sbWriter.Append("<title>" + ProjectNode.Attributes["ProjName"].Value + "</title>\r\n");
            sbWriter.Append("<script>\r\n");
            sbWriter.Append("<!--\r\n");
            sbWriter.Append("function MoveClass(src,clrName) {\r\n");
            sbWriter.Append("\tsrc.className = clrName;\r\n");
            sbWriter.Append("}\r\n");
            // The tree client script is pointed at <table>_Expand.ashx, the file written by
            // Create_TreeTable_Expand_Script, so both files must be generated together.
            sbWriter.Append(ScriptSegment.CreateTreeBaseClientScript(tableNode.Attributes["TblName"].Value + "_Expand.ashx", tableNode, 0));
            sbWriter.Append("function window_onload()\r\n");
            sbWriter.Append("{\r\n");
            // The navigator control script is emitted inside window_onload, which the body's
            // onload attribute calls.
            sbWriter.Append(NavigatorTool.CreateNavigatorBarControlClientScript(1));
            sbWriter.Append("}\r\n");
            sbWriter.Append(NavigatorTool.CreateNavigatorBarClientScript(0));
            sbWriter.Append("-->\r\n");
            sbWriter.Append("</script>\r\n");
            sbWriter.Append("</head>\r\n");
            sbWriter.Append("<body leftMargin=\"0\" topMargin=\"0\" marginheight=\"0\" marginwidth=\"0\" onload=\"window_onload();\">\r\n");
            sbWriter.Append("\t<%=Share.strGetHeadbox(\"" + ProjectNode.Attributes["ProjName"].Value + "\")%>\r\n");
            sbWriter.Append(NavigatorTool.CreateTblNavigatorData(tablesNodeList, 1));
            sbWriter.Append("\t<%=DatasheetManage.ProgRunLib.CreateTblNavigatorBody(\"" + tableNode.Attributes["TblCaption"].Value + "\",\"列表\")%>\r\n");
            sbWriter.Append("\t<br />\r\n");
            sbWriter.Append("\t<div class=\"DataGrid\">\r\n");
            sbWriter.Append("\t\t<table id=\"" + tableName + "_con\" name=\"" + tableName + "_con\" align=\"center\" width=\"95%\" border=\"0\" cellspacing=\"1\" cellpadding=\"0\" class=\"Border\">\r\n");
            sbWriter.Append("\t\t\t<!-- 表头行开始 -->\r\n");
            // TblRecPerPage must exist on the table node. Its text is passed as the page size for
            // the rs_<table> record set.
            sbWriter.Append(NavigatorTool.CreateNavigatorHead(tableName, "rs_" + tableName, tableName, tableNode.Attributes["TblRecPerPage"].Value, 0));
            sbWriter.Append("\t\t\t<tr class=\"Head\">\r\n");
            sbWriter.Append(strListHead);
            sbWriter.Append(strDetailTblHeads);
            sbWriter.Append("\t\t\t</tr>\r\n");
            sbWriter.Append("\t\t\t<!-- 表头行结束 -->\r\n");
            sbWriter.Append("\t\t\t<!-- 数据行开始 -->\r\n");
            // The field code and the data row between the navigator begin and end fragments are
            // emitted once, as the row template.
            sbWriter.Append(NavigatorTool.CreateNavigatorBegin("rs_" + tableName, 0));
            sbWriter.Append("\t\t\t<%\r\n");
            sbWriter.Append(strFieldList);
            sbWriter.Append("\t\t\t%>\r\n");
            // Rows swap between the List and Move CSS classes on hover through the MoveClass
            // function defined in the head script.
            sbWriter.Append("\t\t\t<tr class=\"List\" onmouseover=\"MoveClass(this,'Move');\" onmouseout=\"MoveClass(this,'List');\">\r\n");
            sbWriter.Append(strListRecord);
            sbWriter.Append(strDetailTblCells);
            sbWriter.Append("\t\t\t</tr>\r\n");
            sbWriter.Append(NavigatorTool.CreateNavigatorEnd(0));
            sbWriter.Append("\t\t\t<!-- 数据行结束 -->\r\n");
            sbWriter.Append("\t\t</table>\r\n");
            sbWriter.Append("\t</div>\r\n");
            sbWriter.Append(NavigatorTool.CreateNavigatorBody(tableName, tableName, 1));
            // The collect form and the buttons all use the table name as their key, which matches
            // the <table>_where and <table>_orderby request names read above.
            sbWriter.Append(ScriptSegment.CreateCollectForm(tableName, 1));
            sbWriter.Append("\t<center>\r\n");
            sbWriter.Append(ScriptSegment.CreateAddNewButton(tableNode, string.Empty, string.Empty, 2));
            sbWriter.Append(ScriptSegment.CreateQueryButton(tableName, 2));
            sbWriter.Append(ScriptSegment.CreateOrderbyButton(tableName, 2));
            sbWriter.Append(ScriptSegment.CreateCollectButton(tableName, 2));
            sbWriter.Append("\t</center>\r\n");
            sbWriter.Append("</body>\r\n");
            sbWriter.Append("</html>");
            sbWriter.Append(ScriptSegment.CreateAspxFileFooter());

            //生成aspx文件
            BaseFuncLib.CreateFile(ProjectPath + "\\" + tableName + "_List.aspx", sbWriter.ToString());
            // Each generated file's full path is logged so the caller can report what was written.
            OutBuilder.Append("生成文件:" + ProjectPath + "\\" + tableName + "_List.aspx\r\n");
        }

        /// <summary>
        /// 创建树型表格式的节点展开文件
        /// </summary>
        /// <param name="tablesNodeList">表集合</param>
        /// <param name="tableNode">表节点</param>
        /// <param name="fieldsNodeList">字段集合</param>
        public static void Create_TreeTable_Expand_Script(XmlNodeList tablesNodeList, XmlNode tableNode, XmlNodeList fieldsNodeList)
        {
            // strAllCell receives the per-field server code, strAllCell2 the generated code that
            // builds the <cell> elements, and oMasterTables the cells that link to detail lists.
            string strAllCell = "";
            string strAllCell2 = "";
            string oMasterTables = "";
            string strPKey = "";
            string strPKey_Value = "";
            string tableName = tableNode.Attributes["TblName"].Value;

            // Builds a query-string expression from TblKey. For table Dept and TblKey "Id,Ver" it
            // gives Dept_Id=" + Dept_Id + "&amp;Dept_Ver=" + Dept_Ver; empty entries are skipped.
            foreach (string item in tableNode.Attributes["TblKey"].Value.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
            {
                strPKey = item;
                if (string.IsNullOrEmpty(strPKey_Value))
                {
                    strPKey_Value = tableName + "_" + strPKey + "=\" + " + tableName + "_" + strPKey;
                }
                else
                {
                    strPKey_Value = strPKey_Value + " + \"&amp;" + tableName + "_" + strPKey + "=\" + " + tableName + "_" + strPKey;
                }
            }//foreach

            // This loop mirrors the list page's field loop, with the same filters, so the handler
            // emits cells for the same own fields as the list page.
            foreach (XmlNode fieldNode in fieldsNodeList)
            {
                // strPKey is reused here to hold each field's name, not a key column.
                strPKey = fieldNode.Attributes["FldName"].Value;

                if (BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusTbl").Equals(tableName))
                {
                    if (!strPKey.Equals(tableNode.SelectSingleNode("./Field[@FldName='" + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusChildTextFld") + "']").Attributes["FldName"].Value) &&
                        !strPKey.Equals(tableNode.SelectSingleNode("./Field[@FldName='" + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusParentTextFld") + "']").Attributes["FldName"].Value)
                        )
                    {
                        // The child field uses the tree-expand fragment at indent 1 instead of the
                        // list page's tree view, and all other kept fields use the "list"
                        // fragment.
                        if (strPKey.Equals(BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld")))
                            strAllCell += ScriptSegment.GetTreeExpandView(tableNode, fieldNode, 1);
                        else
                            strAllCell += ScriptSegment.GetFieldView(tablesNodeList, tableNode, fieldsNodeList, fieldNode, 1, "list");
                    }
                }
                else
                {
                    if (strPKey.Equals(BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld")))
                        strAllCell += ScriptSegment.GetTreeExpandView(tableNode, fieldNode, 1);
                    else
                        strAllCell += ScriptSegment.GetFieldView(tablesNodeList, tableNode, fieldsNodeList, fieldNode, 1, "list");
                }

                // Cells are added under the same conditions as the list page's record cells.
                // Changing one filter without the other shifts the columns of expanded rows.
                if (BaseFuncLib.GetAttributeValue(fieldNode, "FldList").Equals("1"))
                {
                    if (!strPKey.Equals(BaseFuncLib.GetAttributeValue(tableNode, "TblTreeParentFld")))
                    {
                        if (BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusTbl").Equals(tableName))
                        {
                            if (!strPKey.Equals(tableNode.SelectSingleNode("./Field[@FldName='" + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusChildTextFld") + "']").Attributes["FldName"].Value) &&
                                !strPKey.Equals(tableNode.SelectSingleNode("./Field[@FldName='" + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusParentTextFld") + "']").Attributes["FldName"].Value)
                                )
                            {
                                // The generated code always appends a <cell>, even when the value
                                // is empty. Only the CDATA content is conditional, so the cell
                                // count per row stays fixed.
                                strAllCell2 = strAllCell2 + "\r\n";
                                strAllCell2 = strAllCell2 + "newCell = xmldoc.CreateElement(\"cell\");\r\n";
                                strAllCell2 = strAllCell2 + "if (!string.IsNullOrEmpty(" + tableName + "_" + strPKey + "_str))\r\n";
                                strAllCell2 = strAllCell2 + "{\r\n";
                                strAllCell2 = strAllCell2 + "   newCDATASection = xmldoc.CreateCDataSection(" + tableName + "_" + strPKey + "_str);\r\n";
                                strAllCell2 = strAllCell2 + "   newCell.AppendChild(newCDATASection);\r\n";
                                strAllCell2 = strAllCell2 + "}\r\n";
                                strAllCell2 = strAllCell2 + "newRow.AppendChild(newCell);\r\n";
                            }
                        }
                        else
                        {
                            strAllCell2 = strAllCell2 + "\r\n";
                            strAllCell2 = strAllCell2 + "newCell = xmldoc.CreateElement(\"cell\");\r\n";
                            strAllCell2 = strAllCell2 + "if (!string.IsNullOrEmpty(" + tableName + "_" + strPKey + "_str))\r\n";
                            strAllCell2 = strAllCell2 + "{\r\n";
                            strAllCell2 = strAllCell2 + "   newCDATASection = xmldoc.CreateCDataSection(" + tableName + "_" + strPKey + "_str);\r\n";
                            strAllCell2 = strAllCell2 + "   newCell.AppendChild(newCDATASection);\r\n";
                            strAllCell2 = strAllCell2 + "}\r\n";
                            strAllCell2 = strAllCell2 + "newRow.AppendChild(newCell);\r\n";
                        }

                    }
                }
            }//foreach

            oMasterTables = "";
            // Builds a link cell for each table whose TblView is "1" and whose TblMasterTbl list
            // names this table.
            foreach (XmlNode table in tablesNodeList)
            {
                if (BaseFuncLib.GetAttributeValue(table, "TblView").Equals("1"))
                {
                    // The key string is rebuilt for each table from the foreign keys that
                    // Get_Master_ForeignKeys returns, with the same format as the TblKey string
                    // above.
                    strPKey_Value = "";
                    foreach (string item in BaseFuncLib.Get_Master_ForeignKeys(tableName, table).Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
                    {
                        strPKey = item;
                        if (string.IsNullOrEmpty(strPKey_Value))
                        {
                            strPKey_Value = tableName + "_" + strPKey + "=\" + " + tableName + "_" + strPKey;
                        }
                        else
                        {
                            strPKey_Value = strPKey_Value + " + \"&amp;" + tableName + "_" + strPKey + "=\" + " + tableName + "_" + strPKey;
                        }
                    }//foreach
                    // Wrapping both sides in commas makes this a case-insensitive match on whole
                    // list entries. TblMasterTbl "Org,Dept" matches table "dept" through ",dept,",
                    // while "Department" would not.
                    if (("," + BaseFuncLib.GetAttributeValue(table, "TblMasterTbl").ToLower() + ",").IndexOf("," + tableName.ToLower() + ",") >= 0)
                    {
                        oMasterTables = oMasterTables + "\r\n";
                        oMasterTables = oMasterTables + " newCell = xmldoc.CreateElement(\"cell\");\r\n";
                        // There are three layers of escaping: \\\" in this source becomes \" in
                        // the generated code and a plain quote in the HTML. The link target is
                        // <table>_<detail>_List.aspx, with the key values and the transferred __id
                        // and __level.
                        oMasterTables = oMasterTables + " newCDATASection = xmldoc.CreateCDataSection(\"<center><a href=\\\"" + tableName + "_" + table.Attributes["TblName"].Value + "_List.aspx?" + strPKey_Value + " + \"&amp;\" + DatasheetManage.ProgRunLib.CreateTransferString(\"__id,__level\") + \"\\\"><img src=\\\"../images/new.gif\\\" border=\\\"0\\\" alt=\\\"明细\\\" /></a></center>\");\r\n";
                        oMasterTables = oMasterTables + " newCell.AppendChild(newCDATASection);\r\n";
                        oMasterTables = oMasterTables + "newRow.AppendChild(newCell);\r\n";
                    }
                }
            }//foreach

            StringBuilder sbWriter = new StringBuilder();
            // The handler header is created for an OleDB connection and named <table>_Expand.
            sbWriter.Append(ScriptSegment.CreateAshxFileHeader(tableName + "_Expand", DBConnType.OleDB));
            sbWriter.Append(ScriptSegment.CreateVarDef(tableNode, fieldsNodeList, 0));
            sbWriter.Append(ScriptSegment.CreateVarControlDef(tableNode, fieldsNodeList, 0));
            sbWriter.Append("context.Response.ContentType = \"text/xml\";\r\n");
            sbWriter.Append("//建立向客户端传送数据的xml对象\r\n");
            sbWriter.Append("XmlDocument xmldoc = new XmlDocument();\r\n");
            // The response is one <result> root with a <row> of <cell> elements for each child
            // record.
            sbWriter.Append("xmldoc.LoadXml(\"<result/>\");\r\n");
            sbWriter.Append("XmlElement newCell = null;\r\n");
            sbWriter.Append("XmlElement newRow = null;\r\n");
            sbWriter.Append("XmlCDataSection newCDATASection = null;\r\n");
            // __id is the parent value to expand. __level is a comma list of 0 and 1 flags that
            // describe the indentation.
            sbWriter.Append("string expand_id = context.Request[\"__id\"];\r\n");
            sbWriter.Append("string expand_level = context.Request[\"__level\"];\r\n");
            sbWriter.Append("int expand_intRecord = 1;\r\n");
            sbWriter.Append("string expand_level_images = \"\";\r\n");
            sbWriter.Append("//创建前面的空白和连接图片;\r\n");
            // The generated code calls Split on __level directly, so requests must carry it. For
            // "1,0,1" the result is blankdots, blank and blankdots images; values other than 0 and
            // 1 add nothing.
            sbWriter.Append("foreach(string _item in expand_level.Split(\",\".ToCharArray(),StringSplitOptions.RemoveEmptyEntries))\r\n");
            sbWriter.Append("{\r\n");
            sbWriter.Append("  if (_item.Equals(\"0\"))\r\n");
            sbWriter.Append("      expand_level_images += \"<img src=\\\"../images/blank.gif\\\" border=\\\"0\\\" align=\\\"absmiddle\\\" />\";\r\n");
            sbWriter.Append("  if (_item.Equals(\"1\"))\r\n");
            sbWriter.Append("      expand_level_images += \"<img src=\\\"../images/blankdots.gif\\\" border=\\\"0\\\" align=\\\"absmiddle\\\" />\";\r\n");
            sbWriter.Append("}\r\n");
            string strRandNumber = BaseFuncLib.GetTempNumber();
            // The generated check accepts either one single-quoted text with no inner quote, such
            // as 'A01', or a run of word characters, dots and hyphens, such as 12. Anything else,
            // including a missing value, becomes the SQL word null.
            sbWriter.Append("if (!System.Text.RegularExpressions.Regex.IsMatch(expand_id ?? \"\", @\"^('[^']*'|[\\w.\\-]+)$\"))\r\n");
            // With null the query compares "= null", which standard SQL never treats as true, so
            // the handler returns an empty result.
            sbWriter.Append("    expand_id = \"null\";\r\n");
            // Joins the table (a) to the nexus table (b) on child field equals
            // TblTreeNexusChildFld, and exposes the nexus child text as display. It keeps rows
            // whose parent field equals the requested id. TblTreeNexusChildFld is read directly
            // and must exist.
            sbWriter.Append("string strSQL = \"select a.*, b."+BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusChildTextFld")+" as display from " + tableName + " a, "+BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusTbl")+" b where a."+BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld")+" = b."+tableNode.Attributes["TblTreeNexusChildFld"].Value+" and a."+BaseFuncLib.GetAttributeValue(tableNode, "TblTreeParentFld")+" = \" + expand_id;\r\n");
            sbWriter.Append(string.Format("DataTable rs_{0} = DatasheetManage.ProgRunLib.GetTable(objConn, strSQL);\r\n", tableName));
            sbWriter.Append(string.Format("foreach (DataRow drCurr in rs_{0}.Rows)\r\n", tableName));
            sbWriter.Append("{\r\n");
            // The per-field code runs for each row before the row element is created, so the *_str
            // values exist when the cell code reads them.
            sbWriter.Append(strAllCell);
            sbWriter.Append("    newRow = xmldoc.CreateElement(\"row\");\r\n");
            sbWriter.Append(strAllCell2 + "\r\n");
            sbWriter.Append(oMasterTables + "\r\n");
            sbWriter.Append("    xmldoc.DocumentElement.AppendChild(newRow);\r\n");
            // The record counter starts at 1 and is advanced after each row is appended.
            sbWriter.Append("    expand_intRecord += 1;\r\n");
            sbWriter.Append("}\r\n");
            // The whole XML document is written to the response only after every row has been
            // appended.
            sbWriter.Append("xmldoc.Save(context.Response.Output);\r\n");
            sbWriter.Append(ScriptSegment.CreateAshxFileFooter());

            //生成ashx文件
            BaseFuncLib.CreateFile(ProjectPath + "\\" + tableName + "_Expand.ashx", sbWriter.ToString());
            // The handler's path is logged in the same format as the list page's path.
            OutBuilder.Append("生成文件:" + ProjectPath + "\\" + tableName + "_Expand.ashx\r\n");
        }
    }
}
