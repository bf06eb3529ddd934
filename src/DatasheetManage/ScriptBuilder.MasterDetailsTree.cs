/*
 * Builds the list page for a detail table that is also a tree, shown beneath one master record,
 * and writes it as {master}_{detail}_List.aspx under ProjectPath, logging the path to OutBuilder.
 * Create_Master_Details_Script calls it when the detail table has all seven tree attributes. View
 * code, headings and cells are first collected per detail field, with the TblTreeChildFld column
 * rendered through GetTreeView; when the detail table is its own nexus table, its parent-text and
 * child-text fields are left out. The generated detail query lists only top-level rows, further
 * filtered by the master keys, an optional request condition and an order. The
 * {detail}_Expand.ashx name is passed to the tree client script.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace DatasheetManage
{
    public static partial class ScriptBuilder
    {
        // 生成主从关系列表应用脚本,树形表脚本，本身有主从关系和树形关系
        // tableNodeList是Field表中所有数据对象的集合
        // tableNode是主表在Field表中对应的节点
        // fieldNodeList是主表中所有字段的信息的集合
        // xml_d_table是主表的具有主从关系的明细表在Table表中对应的结点
        public static void Create_Master_Details_Tree_List_Script(XmlNodeList tableNodeList, XmlNode tableNode, XmlNodeList fieldNodeList, XmlNode xml_d_table)
        {
            // 明细表字段列表
            XmlNodeList tableFieldNodeList = xml_d_table.SelectNodes("./Field");
            // 主表名称
            string sTableName = tableNode.Attributes["TblName"].Value;
            // 明细表的默认排序方式
            string sDfOrderby = ScriptSegment.CreateDefaultOrderby(xml_d_table);
            // 明细表判断关键字段是否重复SQL语句
            string sKeyException = ScriptSegment.CreateKeyException(xml_d_table);

            StringBuilder sbTitle = new StringBuilder();
            StringBuilder sbDetails = new StringBuilder();
            StringBuilder sbDetailsStr = new StringBuilder();
            foreach (XmlNode fldNode in fieldNodeList)
            {
                // 字段名称
                string sFldName = fldNode.Attributes["FldName"].Value;
                // 创建基础字段的查看状态代码
                sbDetails.Append(ScriptSegment.GetFieldView(tableNodeList, tableNode, fieldNodeList, fldNode, 4, "list"));
                // 显示在数据列表
                if (BaseFuncLib.GetAttributeValue(fldNode, "FldList").Equals("1"))
                {
                    sbTitle.Append(String.Format("\t\t\t\t<td nowrap>{0}</td>\r\n", fldNode.Attributes["FldCaption"].Value));
                    sbDetailsStr.Append(String.Format("\t\t\t\t<td nowrap><%={0}_{1}_str%></td>\r\n", sTableName, sFldName));
                }
            }
            StringBuilder sbTitleD = new StringBuilder();
            StringBuilder sbDetailsD = new StringBuilder();
            StringBuilder sbDetailsStrD = new StringBuilder();
            // For each detail field, sbDetailsD collects the server code placed before each grid
            // row, sbTitleD the heading cells, and sbDetailsStrD the data cells, which print
            // {detail}_{field}_str.
            foreach (XmlNode fldNode in tableFieldNodeList)
            {
                // 字段名称
                string sFldName = fldNode.Attributes["FldName"].Value;
                // 树结点字段的超链接
                // 树形表的字段处理细节
                if (BaseFuncLib.GetAttributeValue(xml_d_table, "TblTreeNexusTbl").Equals(xml_d_table.Attributes["TblName"].Value))
                {
                    // When the detail table is its own nexus table, the fields named by
                    // TblTreeNexusChildTextFld and TblTreeNexusParentTextFld get no view code.
                    // Each lookup finds the Field node carrying that name and compares against its
                    // FldName.
                    if (!fldNode.Attributes["FldName"].Value.Equals(xml_d_table.SelectSingleNode("./Field[@FldName='" + BaseFuncLib.GetAttributeValue(xml_d_table, "TblTreeNexusChildTextFld") + "']").Attributes["FldName"].Value))
                    {
                        if (!fldNode.Attributes["FldName"].Value.Equals(xml_d_table.SelectSingleNode("./Field[@FldName='" + BaseFuncLib.GetAttributeValue(xml_d_table, "TblTreeNexusParentTextFld") + "']").Attributes["FldName"].Value))
                        {
                            // The TblTreeChildFld field gets tree-node view code from GetTreeView;
                            // every other field gets the ordinary "list" view code from
                            // GetFieldView.
                            if (fldNode.Attributes["FldName"].Value.Equals(BaseFuncLib.GetAttributeValue(xml_d_table, "TblTreeChildFld")))
                                sbDetailsD.Append(ScriptSegment.GetTreeView(xml_d_table, fldNode, 4));
                            else
                                sbDetailsD.Append(ScriptSegment.GetFieldView(tableNodeList, xml_d_table, tableFieldNodeList, fldNode, 4, "list"));
                        }
                    }
                }
                else
                {
                    // When the nexus is another table, every detail field gets view code, with the
                    // child field again going through GetTreeView.
                    if (fldNode.Attributes["FldName"].Value.Equals(BaseFuncLib.GetAttributeValue(xml_d_table, "TblTreeChildFld")))
                        sbDetailsD.Append(ScriptSegment.GetTreeView(xml_d_table, fldNode, 4));
                    else
                        sbDetailsD.Append(ScriptSegment.GetFieldView(tableNodeList, xml_d_table, tableFieldNodeList, fldNode, 4, "list"));
                }
                // 显示在数据列表
                if (BaseFuncLib.GetAttributeValue(fldNode, "FldList").Equals("1"))
                {
                    // Headings are made only for fields with FldList "1". They skip the
                    // TblTreeParentFld field and, for a self-nexus table, the two text fields as
                    // well.
                    if (!fldNode.Attributes["FldName"].Value.Equals(BaseFuncLib.GetAttributeValue(xml_d_table, "TblTreeParentFld")))
                    {
                        if (BaseFuncLib.GetAttributeValue(xml_d_table, "TblTreeNexusTbl").Equals(xml_d_table.Attributes["TblName"].Value))
                        {
                            if (!fldNode.Attributes["FldName"].Value.Equals(xml_d_table.SelectSingleNode("./Field[@FldName='" + BaseFuncLib.GetAttributeValue(xml_d_table, "TblTreeNexusChildTextFld") + "']").Attributes["FldName"].Value))
                            {
                                if (!fldNode.Attributes["FldName"].Value.Equals(xml_d_table.SelectSingleNode("./Field[@FldName='" + BaseFuncLib.GetAttributeValue(xml_d_table, "TblTreeNexusParentTextFld") + "']").Attributes["FldName"].Value))
                                {
                                    // In a self-nexus table, the child field's heading shows the
                                    // FldCaption of the child-text field instead of its own
                                    // caption.
                                    if (fldNode.Attributes["FldName"].Value.Equals(BaseFuncLib.GetAttributeValue(xml_d_table, "TblTreeChildFld")))
                                        sbTitleD.Append("\t\t\t\t<td align=\"center\" nowrap>" + xml_d_table.SelectSingleNode("./Field[@FldName='" + BaseFuncLib.GetAttributeValue(xml_d_table, "TblTreeNexusChildTextFld") + "']").Attributes["FldCaption"].Value + "</td>\r\n");
                                    else
                                        sbTitleD.Append("\t\t\t\t<td align=\"center\" nowrap>" + fldNode.Attributes["FldCaption"].Value + "</td>\r\n");
                                }
                            }
                        }
                        else
                        {
                            // With a separate nexus table, the child field's heading is the
                            // TblTreeNexusChildTextFld attribute text as written; other fields use
                            // their FldCaption.
                            if (fldNode.Attributes["FldName"].Value.Equals(BaseFuncLib.GetAttributeValue(xml_d_table, "TblTreeChildFld")))
                                sbTitleD.Append("\t\t\t\t<td align=\"center\" nowrap>" + BaseFuncLib.GetAttributeValue(xml_d_table, "TblTreeNexusChildTextFld") + "</td>\r\n");
                            else
                                sbTitleD.Append("\t\t\t\t<td align=\"center\" nowrap>" + fldNode.Attributes["FldCaption"].Value + "</td>\r\n");
                        }
                    }
                    // Data cells apply exactly the same exclusions as the headings above. This
                    // keeps the count and order of cells equal to the count and order of heading
                    // cells.
                    if (!fldNode.Attributes["FldName"].Value.Equals(BaseFuncLib.GetAttributeValue(xml_d_table, "TblTreeParentFld")))
                    {
                        if (BaseFuncLib.GetAttributeValue(xml_d_table, "TblTreeNexusTbl").Equals(xml_d_table.Attributes["TblName"].Value))
                        {
                            if (!fldNode.Attributes["FldName"].Value.Equals(xml_d_table.SelectSingleNode("./Field[@FldName='" + BaseFuncLib.GetAttributeValue(xml_d_table, "TblTreeNexusChildTextFld") + "']").Attributes["FldName"].Value))
                            {
                                if (!fldNode.Attributes["FldName"].Value.Equals(xml_d_table.SelectSingleNode("./Field[@FldName='" + BaseFuncLib.GetAttributeValue(xml_d_table, "TblTreeNexusParentTextFld") + "']").Attributes["FldName"].Value))
                                {
                                    sbDetailsStrD.Append("\t\t\t\t<td><%=" + xml_d_table.Attributes["TblName"].Value + "_" + fldNode.Attributes["FldName"].Value + "_str%></td>\r\n");
                                }
                            }
                        }
                        else
                        {
                            sbDetailsStrD.Append("\t\t\t\t<td><%=" + xml_d_table.Attributes["TblName"].Value + "_" + fldNode.Attributes["FldName"].Value + "_str%></td>\r\n");
                        }
                    }
                }
            }

            // 获取主表的关键字段
            string[] sTableKeys = BaseFuncLib.Get_Master_ForeignKeys(sTableName, xml_d_table).Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            // 获取明细表的关键字段
            string[] sTableFKeys = BaseFuncLib.Get_Detail_ForeignKeys(sTableName, xml_d_table).Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            // 主表字段变量定义
            StringBuilder sbMasterVarDef = new StringBuilder();
            // Emitted code copies non-empty {master}_{field} request parameters into the matching
            // page variables, so the key filters below see the master record's values.
            foreach (XmlNode fldNode in fieldNodeList)
            {
                sbMasterVarDef.Append(string.Format("if (!string.IsNullOrEmpty(Request[\"{0}_{1}\"]))\r\n", sTableName, fldNode.Attributes["FldName"].Value));
                sbMasterVarDef.Append(string.Format(" {0}_{1} = Request[\"{0}_{1}\"];\r\n", sTableName, fldNode.Attributes["FldName"].Value));
            }
            StringBuilder sbSqlWhere1 = new StringBuilder();
            // Pairs master and detail keys by position, as in the non-tree builder, indexing
            // sTableFKeys with sTableKeys' index. Because sSql_where always starts with the root
            // filter, each key test in the generated page takes the " and (" branch. Example: key
            // pair DeptID/DeptNo adds and (DeptNo = '<Dept_DeptID with quotes doubled>').
            for (int i = 0; i < sTableKeys.Length; i++)
            {
                sbSqlWhere1.Append(string.Format("if (!string.IsNullOrEmpty({0}_{1}))\r\n", sTableName, sTableKeys[i]));
                sbSqlWhere1.Append("{\r\n");
                sbSqlWhere1.Append("  if (string.IsNullOrEmpty(sSql_where))\r\n");
                sbSqlWhere1.Append(string.Format("      sSql_where = \" where ({0} = '\" + {1}_{2}.Replace(\"'\", \"''\") + \"')\";\r\n", sTableFKeys[i], sTableName, sTableKeys[i]));
                sbSqlWhere1.Append("  else\r\n");
                sbSqlWhere1.Append(string.Format("      sSql_where += \" and ({0} = '\" + {1}_{2}.Replace(\"'\", \"''\") + \"')\";\r\n", sTableFKeys[i], sTableName, sTableKeys[i]));
                sbSqlWhere1.Append("}\r\n");
            }
            StringBuilder sbSqlWhere2 = new StringBuilder();
            // Master record filter: every master field that holds a value adds an equality test,
            // with the column and the variable suffix both being FldName. It runs after sSql_where
            // has been reset to the master's TblSQL.
            foreach (XmlNode fldNode in fieldNodeList)
            {
                sbSqlWhere2.Append(string.Format("if (!string.IsNullOrEmpty({0}_{1}))\r\n", sTableName, fldNode.Attributes["FldName"].Value));
                sbSqlWhere2.Append("{\r\n");
                sbSqlWhere2.Append("  if (string.IsNullOrEmpty(sSql_where))\r\n");
                sbSqlWhere2.Append(string.Format("      sSql_where = \" where ({0} = '\" + {1}_{0}.Replace(\"'\", \"''\") + \"')\";\r\n", fldNode.Attributes["FldName"].Value, sTableName));
                sbSqlWhere2.Append("  else\r\n");
                sbSqlWhere2.Append(string.Format("      sSql_where += \" and ({0} = '\" + {1}_{0}.Replace(\"'\", \"''\") + \"')\";\r\n", fldNode.Attributes["FldName"].Value, sTableName));
                sbSqlWhere2.Append("}\r\n");
            }
            // 增加新记录时传递的变量参数
            string sGetStr = "";
            // Query string for the add-new button: one
            // {detail}_{detailKey}=<%={master}_{masterKey}%> pair per key, joined by &, so a new
            // detail row receives the current master key values.
            for (int i = 0; i < sTableKeys.Length; i++)
            {
                if (string.IsNullOrEmpty(sGetStr))
                    sGetStr = string.Format("{0}_{1}=<%={2}_{3}%>", xml_d_table.Attributes["TblName"].Value, sTableFKeys[i], sTableName, sTableKeys[i]);
                else
                    sGetStr += string.Format("&{0}_{1}=<%={2}_{3}%>", xml_d_table.Attributes["TblName"].Value, sTableFKeys[i], sTableName, sTableKeys[i]);
            }

            // 保存使用的明细关系字段
            string sTransferString = "";
            string sTransferString1 = "";
            // Builds one extra heading and one link cell for each table that has TblView "1" and
            // whose comma-separated TblMasterTbl names this detail table. The names are compared
            // case-insensitively and by whole entry. The key strings are built first and are
            // discarded when the table is skipped.
            foreach (XmlNode tableNode_d in tableNodeList)
            {
                if (tableNode_d.Attributes["TblView"].Value.Equals("1"))
                {
                    // 获取明细表的关键字段
                    string[] sTableKeysTemp = BaseFuncLib.Get_Master_ForeignKeys(xml_d_table.Attributes["TblName"].Value, tableNode_d).Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    // 明细关系字段
                    string sTransferString_d = "";
                    string sTransferString_d1 = "";
                    foreach (string tStr in sTableKeysTemp)
                    {
                        // sTransferString_d passes the detail row's own key variables as
                        // {detail}_{key}=<%={detail}_{key}%> pairs. sTransferString_d1 lists the
                        // same variable names, comma-separated, for CreateTransferString.
                        if (string.IsNullOrEmpty(sTransferString_d))
                            sTransferString_d = string.Format("{0}_{1}=<%={0}_{1}%>", xml_d_table.Attributes["TblName"].Value, tStr);
                        else
                            sTransferString_d += string.Format("&{0}_{1}=<%={0}_{1}%>", xml_d_table.Attributes["TblName"].Value, tStr);

                        if (string.IsNullOrEmpty(sTransferString_d1))
                            sTransferString_d1 = xml_d_table.Attributes["TblName"].Value + "_" + tStr;
                        else
                            sTransferString_d1 += "," + xml_d_table.Attributes["TblName"].Value + "_" + tStr;
                    }
                    // 去掉不能查看明细的表
                    if (("," + BaseFuncLib.GetAttributeValue(tableNode_d, "TblMasterTbl").ToLower() + ",").IndexOf("," + xml_d_table.Attributes["TblName"].Value.ToLower() + ",") < 0)
                        continue;

                    // The heading reads the other table's TblCaption followed by the detail label.
                    // The link cell targets {detail}_{other}_List.aspx with the key pairs and the
                    // current back_page, pagesize and absolutepage under {detail}_-prefixed names.
                    sTransferString += string.Format("\t\t\t\t<td align=\"center\" nowrap>{0}明细</td>\r\n", tableNode_d.Attributes["TblCaption"].Value);
                    sTransferString1 +=
                        string.Format(
                            "\t\t\t\t<td align=\"center\"><a href=\"{0}_{1}_List.aspx?{2}&{0}_back_page=<%=back_page%>&{0}_pagesize=<%=pagesize%>&{0}_absolutepage=<%=absolutepage%>&<%=Share.ShowDocToWrite(DatasheetManage.ProgRunLib.CreateTransferString(\"{0}_back_page,{0}_pagesize,{0}_absolutepage,{3}\"))%>\"><img src=\"../images/new.gif\" border=\"0\" alt=\"明细\" /></a></td>\r\n",
                            xml_d_table.Attributes["TblName"].Value, tableNode_d.Attributes["TblName"].Value, sTransferString_d, sTransferString_d1);
                }
            }
            // 增加层级的数据
            string s_data_name = "";
            // s_data_name is the comma-separated list of {detail}_{detailKey} variable names
            // handed to the add-new and collect buttons.
            for (int i = 0; i < sTableFKeys.Length; i++)
            {
                if (string.IsNullOrEmpty(s_data_name))
                    s_data_name = xml_d_table.Attributes["TblName"].Value + "_" + sTableFKeys[i];
                else
                    s_data_name += "," + xml_d_table.Attributes["TblName"].Value + "_" + sTableFKeys[i];
            }
            // Root filter: keeps rows whose TblTreeParentFld value matches no TblTreeChildFld
            // value in the same table. Example: with ParentID/ID, a row whose ParentID equals some
            // row's ID is left out, while a row whose ParentID appears in no ID stays. The detail
            // TblSQL, when non-empty, is appended as an extra and clause.
            string sWhereAT = string.Format(" where ({0} not in (select {1} from {2}))", BaseFuncLib.GetAttributeValue(xml_d_table, "TblTreeParentFld"), BaseFuncLib.GetAttributeValue(xml_d_table, "TblTreeChildFld"), xml_d_table.Attributes["TblName"].Value);
            // 明细表SQL
            if (!string.IsNullOrEmpty(xml_d_table.Attributes["TblSQL"].Value)) sWhereAT = sWhereAT + " and (" + xml_d_table.Attributes["TblSQL"].Value + ")"; ;

            // The server block runs in this order: variables for both tables, master values from
            // the request, paging parameters, the detail query and recordset, then the master
            // query. The HTML after it reads rs_{detail} and rs_{master}.
            StringBuilder sbResult = new StringBuilder();
            sbResult.Append(ScriptSegment.CreateAspxFileHeader());
            sbResult.Append("<%\r\n");
            // 主表变量初始化
            sbResult.Append(ScriptSegment.CreateVarDef(tableNode, fieldNodeList, 0));
            sbResult.Append(ScriptSegment.CreateVarControlDef(tableNode, fieldNodeList, 0));
            // 明细表变量初始化
            sbResult.Append(ScriptSegment.CreateVarDef(xml_d_table, tableFieldNodeList, 0));
            sbResult.Append(ScriptSegment.CreateVarControlDef(xml_d_table, tableFieldNodeList, 0));
            // 主表信息初始化
            sbResult.Append("//初始化主表信息\r\n");
            sbResult.Append(sbMasterVarDef);
            sbResult.Append(ScriptSegment.CreatePageBreakParamVarDef(sTableName, 0));
            // 构造SQL语句: 
            sbResult.Append("//构造SQL语句\r\n");
            sbResult.Append("string s_default_orderby = \"" + sDfOrderby + "\";\r\n");
            sbResult.Append("string strSQL = \"select * from " + xml_d_table.Attributes["TblName"].Value + "\";\r\n");
            // sSql_where starts as the root filter rather than as TblSQL alone; this is what sets
            // the detail query apart from the non-tree page.
            sbResult.Append("string sSql_where = \"" + sWhereAT + "\";\r\n");
            sbResult.Append(sbSqlWhere1);
            sbResult.Append("object[] where_values = new object[0];\r\n");
            // An optional {detail}_where request condition becomes an extra clause, and its values
            // come back through where_values for GetTable. A {detail}_orderby parameter overrides
            // the default order, which applies only when non-empty.
            sbResult.Append("if (!string.IsNullOrEmpty(Request[\"" + xml_d_table.Attributes["TblName"].Value + "_where\"]))\r\n");
            sbResult.Append("{\r\n");
            sbResult.Append("  if (string.IsNullOrEmpty(sSql_where))\r\n");
            sbResult.Append("      sSql_where = \" where (\" + DatasheetManage.ProgRunLib.CreateWhereString(Request[\"" + xml_d_table.Attributes["TblName"].Value + "_where\"], out where_values) + \")\";\r\n");
            sbResult.Append("  else\r\n");
            sbResult.Append("      sSql_where += \" and (\" + DatasheetManage.ProgRunLib.CreateWhereString(Request[\"" + xml_d_table.Attributes["TblName"].Value + "_where\"], out where_values) + \")\";\r\n");
            sbResult.Append("}\r\n");
            sbResult.Append("strSQL += \" \" + sSql_where;\r\n");
            sbResult.Append("if (!string.IsNullOrEmpty(Request[\"" + xml_d_table.Attributes["TblName"].Value + "_orderby\"]))\r\n");
            sbResult.Append("  strSQL += \" order by \" + DatasheetManage.ProgRunLib.CreateOrderByString(Request[\"" + xml_d_table.Attributes["TblName"].Value + "_orderby\"]);\r\n");
            sbResult.Append("else\r\n");
            sbResult.Append("{\r\n");
            sbResult.Append("  if (!string.IsNullOrEmpty(s_default_orderby))\r\n");
            sbResult.Append("      strSQL += \" order by \" + s_default_orderby;\r\n");
            sbResult.Append("}\r\n");
            sbResult.Append("//构造记录集\r\n");
            sbResult.Append(string.Format("DataTable rs_{0} = DatasheetManage.ProgRunLib.GetTable(objConn, strSQL, where_values);\r\n", xml_d_table.Attributes["TblName"].Value));
            sbResult.Append("//构造主表记录集\r\n");
            // The master query reuses strSQL and sSql_where, starts from the master's TblSQL, and
            // is run without parameter values.
            sbResult.Append("strSQL = \"select * from " + sTableName + "\";\r\n");
            sbResult.Append("sSql_where = \"" + BaseFuncLib.GetAttributeValue(tableNode, "TblSQL") + "\";\r\n");
            sbResult.Append(sbSqlWhere2);
            sbResult.Append("strSQL += \" \" + sSql_where;\r\n");
            sbResult.Append(string.Format("DataTable rs_{0} = DatasheetManage.ProgRunLib.GetTable(objConn, strSQL);\r\n", sTableName));

            sbResult.Append("%>\r\n");

            sbResult.Append("<html>\r\n");
            sbResult.Append("<head>\r\n");
            sbResult.Append("<meta http-equiv=\"content-type\" content=\"text/html; charset=utf-8\" charset=\"utf-8\">\r\n");
            sbResult.Append("<link rel=\"stylesheet\" type=\"text/css\" href=\"<%=Session[\"ThemePath\"]%>/css/share.css\">\r\n");
            sbResult.Append("<script type=\"text/javascript\" src=\"/PublicFunction/JALSALIALibrary/JALSALIA.js\"></script>\r\n");
            sbResult.Append("<title>" + ProjectNode.Attributes["ProjName"].Value + "</title>\r\n");
            sbResult.Append("<script>\r\n");
            sbResult.Append("<!--\r\n");
            sbResult.Append("function MoveClass(src,clrName) {\r\n");
            sbResult.Append("\tsrc.className = clrName;\r\n");
            sbResult.Append("}\r\n");
            // The tree client script is generated with the {detail}_Expand.ashx handler name and
            // the detail table node, ahead of the onload function.
            sbResult.Append(ScriptSegment.CreateTreeBaseClientScript(xml_d_table.Attributes["TblName"].Value + "_Expand.ashx", xml_d_table, 0));
            sbResult.Append("function window_onload()\r\n");
            sbResult.Append("{\r\n");
            sbResult.Append(NavigatorTool.CreateNavigatorBarControlClientScript(1));
            sbResult.Append("}\r\n");
            sbResult.Append(NavigatorTool.CreateNavigatorBarClientScript(0));
            sbResult.Append("-->\r\n");
            sbResult.Append("</script>\r\n");
            sbResult.Append("</head>\r\n");
            sbResult.Append("<body leftMargin=\"0\" topMargin=\"0\" marginheight=\"0\" marginwidth=\"0\" onload=\"window_onload();\">\r\n");
            sbResult.Append("\t<%=Share.strGetHeadbox(\"" + ProjectNode.Attributes["ProjName"].Value + "\")%>\r\n");
            sbResult.Append(NavigatorTool.CreateTblNavigatorData(tableNodeList, 1));
            sbResult.Append("\t<%=DatasheetManage.ProgRunLib.CreateTblNavigatorBody(\"与" + tableNode.Attributes["TblCaption"].Value + "相关联的" + xml_d_table.Attributes["TblCaption"].Value + "中的记录\",\"列表\")%>\r\n");
            sbResult.Append("\t<br />\r\n");
            // 明细表导航条
            sbResult.Append(NavigatorTool.CreateNavigatorHead(sTableName + "_" + xml_d_table.Attributes["TblName"].Value, "rs_" + xml_d_table.Attributes["TblName"].Value, xml_d_table.Attributes["TblName"].Value, xml_d_table.Attributes["TblRecPerPage"].Value, 1));
            // 主表数据
            sbResult.Append("\t<div class=\"DataRepeater\">\r\n");
            sbResult.Append("\t<table id=\"" + sTableName + "_conn\" name=\"" + sTableName + "_con\" align=\"center\" width=\"95%\" border=\"0\" cellspacing=\"1\" cellpadding=\"1\" class=\"Border\">\r\n");
            sbResult.Append("\t<%\r\n");
            sbResult.Append("\t{\r\n");
            // Only the first row of rs_{master} is read, into drCurr, which is scoped by the
            // surrounding braces.
            sbResult.Append("\t\tDataRow drCurr = rs_" + sTableName + ".Rows[0];\r\n");
            sbResult.Append(ScriptSegment.CreateFldContents(tableNodeList, tableNode, 2));
            sbResult.Append("\t}\r\n");
            sbResult.Append("\t%>\r\n");
            sbResult.Append(ScriptSegment.CreateDataRow(tableNode, fieldNodeList, "FldView", 1));
            sbResult.Append("\t\t</table>\r\n");
            sbResult.Append("\t</div>\r\n");
            sbResult.Append("\t<br/>\r\n");
            // 明细表数据
            sbResult.Append("\t<div class=\"DataGrid\">\r\n");
            // The heading row is sbTitleD followed by the link headings. Each data row is the
            // sbDetailsD code, then the sbDetailsStrD cells, then the link cells, in matching
            // order.
            sbResult.Append("\t\t<table id=\"" + xml_d_table.Attributes["TblName"].Value + "_con\" name=\"" + xml_d_table.Attributes["TblName"].Value + "_con\" align=\"center\" width=\"95%\" border=\"0\" cellspacing=\"1\" cellpadding=\"1\" class=\"Border\">");
            sbResult.Append("\t\t\t<!-- 表头行开始 -->\r\n");
            sbResult.Append("\t\t\t<tr class=\"Head\">\r\n");
            sbResult.Append(sbTitleD.ToString());
            sbResult.Append(sTransferString);
            sbResult.Append("\t\t\t</tr>\r\n");
            sbResult.Append("\t\t\t<!-- 表头行结束 -->\r\n");
            sbResult.Append("\t\t\t<!-- 数据行开始 -->\r\n");
            // The row markup sits between the CreateNavigatorBegin and CreateNavigatorEnd output
            // for rs_{detail}, keyed to the same recordset as the navigator head.
            sbResult.Append(NavigatorTool.CreateNavigatorBegin("rs_" + xml_d_table.Attributes["TblName"].Value, 0));
            sbResult.Append("<%\r\n");
            sbResult.Append(sbDetailsD.ToString());
            sbResult.Append("%>\r\n");
            sbResult.Append("\t\t\t<tr class=\"List\" onmouseover=\"MoveClass(this,'Move');\" onmouseout=\"MoveClass(this,'List');\">\r\n");
            sbResult.Append(sbDetailsStrD.ToString());
            sbResult.Append(sTransferString1);
            sbResult.Append("\t\t\t</tr>\r\n");
            sbResult.Append(NavigatorTool.CreateNavigatorEnd(0));
            sbResult.Append("\t\t\t<!-- 数据行结束 -->\r\n");
            sbResult.Append("\t\t</table>\r\n");
            sbResult.Append("\t</div>\r\n");
            sbResult.Append("\t<br/>\r\n");
            // 导航条
            sbResult.Append(NavigatorTool.CreateNavigatorBody(sTableName + "_" + xml_d_table.Attributes["TblName"].Value, xml_d_table.Attributes["TblName"].Value, 1));
            // 表单
            sbResult.Append(ScriptSegment.CreateCollectForm(xml_d_table.Attributes["TblName"].Value, 1));
            sbResult.Append("\t<center>\r\n");
            // The buttons receive sGetStr and s_data_name; the back button gets the master table
            // name.
            sbResult.Append(ScriptSegment.CreateAddNewButton(xml_d_table, sGetStr, s_data_name, 4));
            sbResult.Append(ScriptSegment.CreateQueryButton(xml_d_table.Attributes["TblName"].Value, 2));
            sbResult.Append(ScriptSegment.CreateOrderbyButton(xml_d_table.Attributes["TblName"].Value, 2));
            sbResult.Append(ScriptSegment.CreateCollectButton(xml_d_table.Attributes["TblName"].Value, s_data_name, 2));
            sbResult.Append(ScriptSegment.CreateBackButton(sTableName, 2));
            sbResult.Append("\t</center>\r\n");
            sbResult.Append("</body>\r\n");
            sbResult.Append("</html>");
            sbResult.Append(ScriptSegment.CreateAspxFileFooter());

            // This is the same file name the non-tree builder uses, so the dispatcher's choice
            // decides which page ends up in it.
            string fileName = ProjectPath + "\\" + sTableName + "_" + xml_d_table.Attributes["TblName"].Value + "_List.aspx";
            // 生成aspx文件
            BaseFuncLib.CreateFile(fileName, sbResult.ToString());
            OutBuilder.Append("生成文件:" + ProjectPath + "\\" + sTableName + "_" + xml_d_table.Attributes["TblName"].Value + "_List.aspx" + "\r\n");
        }
    }
}
