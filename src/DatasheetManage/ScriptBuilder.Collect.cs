/*
 * Generates two web files for grouped summary reports on one data table described by XML project
 * nodes: an ASPX page and an ASHX handler. Create_Table_Collect_Script makes one pass over the
 * fields, collecting server-side C# and HTML fragments in several StringBuilders. It then joins
 * them into a page that reads the grouping field, aggregate function and items from the request,
 * runs a GROUP BY query, and renders one row per group plus a grand-total row. Each group row can
 * be expanded in the browser. Create_Table_Collect_Expand_Script builds the handler those expand
 * clicks call, which returns the matching detail rows as XML. Both methods walk fieldsNodeList in
 * the same order and keep only FldList "1" fields as columns, so the handler's cells line up with
 * the page's header cells.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace DatasheetManage
{
    /// <summary>
    /// 脚本构造器
    /// </summary>
    public static partial class ScriptBuilder
    {
        /// <summary>
        /// 创建分类汇总模块
        /// </summary>
        /// <param name="tablesNodeList">工程表节点列表</param>
        /// <param name="tableNode">数据表节点</param>
        /// <param name="fieldsNodeList">数据表的字段节点列表</param>
        public static void Create_Table_Collect_Script(XmlNodeList tablesNodeList, XmlNode tableNode, XmlNodeList fieldsNodeList)
        {
            // Each builder gathers one kind of per-field fragment and is emitted at a fixed spot
            // in the page. varCollectDef holds type declarations, varSumDef summary cells,
            // varGroupViewDef the numeric check, tableHeadDef header cells, and tableRowDef the
            // per-row capture of the grouping value.
            StringBuilder varCollectDef = new StringBuilder();
            StringBuilder varSumDef = new StringBuilder();
            StringBuilder varGroupViewDef = new StringBuilder();
            StringBuilder tableHeadDef = new StringBuilder();
            StringBuilder tableRowDef = new StringBuilder();
            string strTableName = tableNode.Attributes["TblName"].Value;
            //数据表汇总方式字符串
            string strTableCollectTypeList = ",2,3,4,5,6,14,16,17,18,19,20,21,131,";
            // The generated check wraps a field's FldType in commas and searches this
            // comma-bounded list. So type 2 matches ",2," but not the "2" inside ",21,". These are
            // the only types the page accepts for any aggregate mode other than count.
            foreach (XmlNode field in fieldsNodeList)
            {
                string fldName = field.Attributes["FldName"].Value;
                // Emits a page-level declaration holding this field's FldType as text. For table T
                // and field price it is named T_price_type_str, and the numeric check below reads
                // it by that name.
                varCollectDef.Append("string " + strTableName + "_" + fldName + "_type_str = \"" + field.Attributes["FldType"].Value + "\";\r\n");
                // Adds one branch of the check that runs for each requested item, comparing names
                // case-insensitively. When the type is not in the list, the page alerts with the
                // mode caption, redirects to the back page, and Response.End stops it before any
                // SQL is built.
                varGroupViewDef.Append("\t\t\tif (item.ToLower().Equals(\"" + fldName + "\".ToLower()))\r\n\t\t\t{\r\n");
                varGroupViewDef.Append("\t\t\t\tif\t(\"" + strTableCollectTypeList + "\".IndexOf(\",\" + " + strTableName + "_" + fldName + "_type_str + \",\") < 0)");
                varGroupViewDef.Append("\r\n\t\t\t\t{\r\n");
                varGroupViewDef.Append("                  Response.Write(\"<script>alert('汇总方式[\" + HttpUtility.JavaScriptStringEncode(" + strTableName + "_CollectModeExplain) + \"]需要选中的汇总项都为数字型！');location.href='\" + HttpUtility.JavaScriptStringEncode(Request[\"" + strTableName + "_back_page\"]) + \"?\" + DatasheetManage.ProgRunLib.CreateTransferString(\"" + strTableName + "_back_page\") + \"';</script>\");\r\n");
                varGroupViewDef.Append("                  Response.End();\r\n");
                varGroupViewDef.Append("\t\t\t\t}\r\n");
                varGroupViewDef.Append("\t\t\t}\r\n");
                tableRowDef.Append("\r\n");
                // Runs in the generated data-row loop. When the grouping field is this field,
                // GetFieldView's display code (level 4, "list1") is inserted. The fragment then
                // copies T_F and T_F_str into collect_class_field and collect_class_field_display
                // for the expander and the category cell.
                tableRowDef.Append("\t\t\t<%if (" + strTableName + "_ClassField.ToLower().Equals(\"" + fldName + "\".ToLower()))\r\n");
                tableRowDef.Append("\t\t\t{\r\n");
                tableRowDef.Append(ScriptSegment.GetFieldView(tablesNodeList, tableNode, fieldsNodeList, field, 4, "list1"));
                tableRowDef.Append("\r\n");
                tableRowDef.Append("\t\t\t    collect_class_field = " + strTableName + "_" + fldName + ";\r\n");
                tableRowDef.Append("               collect_class_field_display = " + strTableName + "_" + fldName + "_str;\r\n");
                tableRowDef.Append("           }%>\r\n");
                //界面召回数据定义
                if (BaseFuncLib.GetAttributeValue(field, "FldList").Equals("1"))
                {
                    // Only FldList "1" fields get a column: a header cell here and a summary cell
                    // in varSumDef. Both are appended in the same order, so each value sits under
                    // its caption.
                    tableHeadDef.Append("\t\t\t\t<td align=\"center\" nowrap>" + field.Attributes["FldCaption"].Value + "</td>\r\n");
                    varSumDef.Append("\r\n");
                    varSumDef.Append("\t\t\t<%\r\n");
                    // The cell shows drCurr["collect_F"] only when F is among the requested items.
                    // Wrapping both sides in commas keeps "price" from matching "unitprice". Other
                    // listed fields get a blank cell so columns stay aligned. The fragment needs a
                    // DataRow named drCurr wherever it is emitted.
                    varSumDef.Append("\t\t\tif ((\",\" + " + strTableName + "_CollectItem.ToLower() + \",\").IndexOf(\",\" + \"" + fldName + "\".ToLower() + \",\") >= 0)\r\n");
                    varSumDef.Append("\t\t\t    Response.Write(\"<td nowrap><b>\" + drCurr[\"collect_" + fldName + "\"].ToString() + \"</b></td>\");\r\n");

                    varSumDef.Append("\t\t\telse\r\n");
                    varSumDef.Append("\t\t\t    Response.Write(\"<td nowrap>&nbsp;</td>\");\r\n");
                    varSumDef.Append("\t\t\t%>\r\n");
                }
            }
            // Assembles the page in order: file header, a server block with variable definitions
            // and the query, the HTML head with client script, then the table body and back
            // button.
            StringBuilder sbScriptOut = new StringBuilder();
            sbScriptOut.Append(ScriptSegment.CreateAspxFileHeader());
            //列表文件
            sbScriptOut.Append("<%\r\n");
            sbScriptOut.Append(ScriptSegment.CreateVarDef(tableNode, fieldsNodeList, 0));
            sbScriptOut.Append(ScriptSegment.CreateVarControlDef(tableNode, fieldsNodeList, 0));
            // Four request values drive the report, each keyed by the table name: the grouping
            // field, the aggregate function name, its display caption, and the comma-separated
            // list of fields to aggregate.
            sbScriptOut.Append("  string " + strTableName + "_ClassField = Request[\"" + strTableName + "_Collect_ClassField\"];\r\n");
            sbScriptOut.Append("  string " + strTableName + "_CollectMode = Request[\"" + strTableName + "_Collect_CollectMode\"];\r\n");
            sbScriptOut.Append("  string " + strTableName + "_CollectModeExplain = Request[\"" + strTableName + "_Collect_CollectModeExplain\"];\r\n");
            sbScriptOut.Append("  string " + strTableName + "_CollectItem = Request[\"" + strTableName + "_Collect_CollectItem\"];\r\n");
            sbScriptOut.Append(varCollectDef.ToString());
            sbScriptOut.Append("  //构造SQL语句\r\n");
            sbScriptOut.Append("  string strSQL = \"\";\r\n");
            // TblSQL is pasted verbatim after the table name in every query, so it must be empty
            // or text that can follow "from T". It also sits inside a generated C# string literal.
            sbScriptOut.Append("  string sSql_where = \"" + tableNode.Attributes["TblSQL"].Value + "\";\r\n");
            sbScriptOut.Append("  string sSql_collect = \"\";\r\n");
            sbScriptOut.Append("  string collect_class_field = \"\";\r\n");
            sbScriptOut.Append("  string collect_class_field_display = \"\";\r\n");
            // Empty entries are removed, so "price,,qty," yields two items.
            sbScriptOut.Append("  foreach(string item in " + strTableName + "_CollectItem.Split(\",\".ToCharArray(),StringSplitOptions.RemoveEmptyEntries))\r\n");
            sbScriptOut.Append("  {\r\n");
            // Only modes other than count go through the numeric-type check; count is allowed on
            // any column type.
            sbScriptOut.Append("      if (!" + strTableName + "_CollectMode.ToLower().Equals(\"count\"))\r\n");
            sbScriptOut.Append("      {\r\n");
            sbScriptOut.Append(varGroupViewDef.ToString());
            sbScriptOut.Append("      }\r\n");
            // The mode must be letters only and each item a single word-character token before
            // either is spliced into SQL. Otherwise the request ends here.
            sbScriptOut.Append("      if (!System.Text.RegularExpressions.Regex.IsMatch(" + strTableName + "_CollectMode, \"^[A-Za-z]+$\") || !System.Text.RegularExpressions.Regex.IsMatch(item, \"^\\\\w+$\"))\r\n");
            sbScriptOut.Append("          Response.End();\r\n");
            // Worked example: mode sum with items "price,qty" gives "sum(price) as
            // collect_price,sum(qty) as collect_qty". The collect_ aliases are the column names
            // the summary cells read.
            sbScriptOut.Append("      if (string.IsNullOrEmpty(sSql_collect))\r\n");
            sbScriptOut.Append("          sSql_collect = " + strTableName + "_CollectMode + \"(\" + item + \") as collect_\" + item;\r\n");
            sbScriptOut.Append("      else\r\n");
            sbScriptOut.Append("          sSql_collect += \",\" + " + strTableName + "_CollectMode + \"(\" + item + \") as collect_\" + item;\r\n");
            sbScriptOut.Append("  }\r\n");
            // With no grouping field the query returns one aggregate row. With one, the field is
            // checked as a word token, selected first and grouped on, for example "select area,
            // sum(price) as collect_price from T group by area".
            sbScriptOut.Append("  if (string.IsNullOrEmpty(" + strTableName + "_ClassField))\r\n");
            sbScriptOut.Append("  {\r\n");
            sbScriptOut.Append("      if (string.IsNullOrEmpty(sSql_where))\r\n");
            sbScriptOut.Append("          strSQL = \"select \" + sSql_collect + \" from " + strTableName + "\";\r\n");
            sbScriptOut.Append("      else\r\n");
            sbScriptOut.Append("          strSQL = \"select \" + sSql_collect + \" from " + strTableName + " \" + sSql_where;\r\n");
            sbScriptOut.Append("  }\r\n");
            sbScriptOut.Append("  else\r\n");
            sbScriptOut.Append("  {\r\n");
            sbScriptOut.Append("      if (!System.Text.RegularExpressions.Regex.IsMatch(" + strTableName + "_ClassField, \"^\\\\w+$\"))\r\n");
            sbScriptOut.Append("          Response.End();\r\n");
            sbScriptOut.Append("      if (string.IsNullOrEmpty(sSql_where))\r\n");
            sbScriptOut.Append("          strSQL = \"select \" + " + strTableName + "_ClassField + \", \" + sSql_collect + \" from " + strTableName + " group by \" + " + strTableName + "_ClassField;\r\n");
            sbScriptOut.Append("      else\r\n");
            sbScriptOut.Append("          strSQL = \"select \" + " + strTableName + "_ClassField + \", \" + sSql_collect + \" from " + strTableName + " \" + sSql_where + \" group by \" + " + strTableName + "_ClassField;\r\n");
            sbScriptOut.Append("  }\r\n");
            sbScriptOut.Append("DataTable rs_" + strTableName + " = DatasheetManage.ProgRunLib.GetTable(objConn, strSQL);\r\n");
            sbScriptOut.Append("%>\r\n");
            sbScriptOut.Append("<html>\r\n");
            sbScriptOut.Append("<head>\r\n");
            sbScriptOut.Append("<meta http-equiv=\"content-type\" content=\"text/html; charset=utf-8\" charset=\"utf-8\">\r\n");
            sbScriptOut.Append("<link rel=\"stylesheet\" type=\"text/css\" href=\"<%=Session[\"ThemePath\"]%>/css/share.css\">\r\n");
            sbScriptOut.Append("<script type=\"text/javascript\" src=\"/PublicFunction/JALSALIALibrary/JALSALIA.js\"></script>\r\n");
            // The project name from ProjectNode becomes both the page title and the head box
            // caption.
            sbScriptOut.Append("<title>" + ProjectNode.Attributes["ProjName"].Value + "</title>\r\n");
            sbScriptOut.Append("<script>\r\n");
            sbScriptOut.Append("<!--\r\n");
            // Hover effect: rows swap between the Move and List CSS classes.
            sbScriptOut.Append("function MoveClass(src,clrName) {\r\n");
            sbScriptOut.Append("\tsrc.className = clrName;\r\n");
            sbScriptOut.Append("}\r\n");
            // Switches the icon from collapse.gif to expand.gif and rebinds its click to collapse.
            // params carries the grouping field and value that are sent to the handler.
            sbScriptOut.Append("function expand(obj,params)\r\n");
            sbScriptOut.Append("{\r\n");
            sbScriptOut.Append("\tswitch (obj.src.substr(obj.src.lastIndexOf(\"/\") + 1,obj.src.length).toLowerCase())\r\n");
            sbScriptOut.Append("\t{\r\n");
            sbScriptOut.Append("\t\tcase \"collapse.gif\":\r\n");
            sbScriptOut.Append("\t\t\tobj.src = \"../images/expand.gif\";\r\n");
            sbScriptOut.Append("\t\t\tbreak;\r\n");
            sbScriptOut.Append("\t}\r\n");
            sbScriptOut.Append("\tobj.onclick = function() {collapse(this);};\r\n");
            sbScriptOut.Append("\tvar newRow;\r\n");
            sbScriptOut.Append("\tvar newCell;\r\n");
            sbScriptOut.Append("\tvar currRow = obj.parentElement.parentElement;\r\n");
            // The status expando records whether details were already fetched. Only the first
            // expansion loads XML; later ones just unhide the rows linked to this group row.
            sbScriptOut.Append("\tif (currRow.status != \"expanded\" && currRow.status != \"collapsed\")\r\n");
            sbScriptOut.Append("\t{\r\n");
            sbScriptOut.Append("\t\tcurrRow.status = \"expanded\";\r\n");
            // Loads synchronously through the MSXML ActiveX object, so it needs a browser that
            // provides it. The handler's <result> holds one <row> per detail record.
            sbScriptOut.Append("\t\tvar xmldoc = new ActiveXObject(\"msxml2.domdocument\");\r\n");
            sbScriptOut.Append("\t\txmldoc.async = false;\r\n");
            sbScriptOut.Append("\t\txmldoc.load(\"" + strTableName + "_Collect_Expand.ashx?\" + params);\r\n");
            sbScriptOut.Append("\t\tfor (var i = 0; i < xmldoc.documentElement.childNodes.length; i++)\r\n");
            sbScriptOut.Append("\t\t{\r\n");
            // Each detail row is inserted right after the previous one as currRow advances, which
            // keeps the handler's order. Its parent expando points at the group row so the linkage
            // functions can find it.
            sbScriptOut.Append("\t\t\tnewRow = " + strTableName + "_con.insertRow(currRow.rowIndex + 1);\r\n");
            sbScriptOut.Append("\t\t\tnewRow.parent = obj.parentElement.parentElement;\r\n");
            sbScriptOut.Append("\t\t\tnewRow.status = \"none\";\r\n");
            sbScriptOut.Append("\t\t\tnewRow.className = \"List\";\r\n");
            sbScriptOut.Append("\t\t\tnewRow.onmouseover = function() {MoveClass(this,'Move');};\r\n");
            sbScriptOut.Append("\t\t\tnewRow.onmouseout = function() {MoveClass(this,'List');};\r\n");
            // Two blank leading cells line up with the expander and category columns. Then each
            // <cell> becomes a table cell holding the joined text of its children, which is empty
            // when the cell has none.
            sbScriptOut.Append("\t\t\tnewCell = newRow.insertCell();\r\n");
            sbScriptOut.Append("\t\t\tnewCell.noWrap = true;\r\n");
            sbScriptOut.Append("\t\t\tnewCell.innerHTML = ' ';\r\n");
            sbScriptOut.Append("\t\t\tnewCell = newRow.insertCell();\r\n");
            sbScriptOut.Append("\t\t\tnewCell.noWrap = true;\r\n");
            sbScriptOut.Append("\t\t\tnewCell.innerHTML = ' ';\r\n");
            sbScriptOut.Append("\t\t\tfor (var j = 0; j < xmldoc.documentElement.childNodes[i].childNodes.length; j++)\r\n");
            sbScriptOut.Append("\t\t\t{\r\n");
            sbScriptOut.Append("\t\t\t\tnewCell = newRow.insertCell();\r\n");
            sbScriptOut.Append("\t\t\t\tnewCell.noWrap = true;\r\n");
            sbScriptOut.Append("\t\t\t\tfor (var m = 0; m < xmldoc.documentElement.childNodes[i].childNodes[j].childNodes.length; m++)\r\n");
            sbScriptOut.Append("\t\t\t\t{\r\n");
            sbScriptOut.Append("\t\t\t\t\tnewCell.innerHTML += xmldoc.documentElement.childNodes[i].childNodes[j].childNodes[m].text;\r\n");
            sbScriptOut.Append("\t\t\t\t}\r\n");
            sbScriptOut.Append("\t\t\t}\r\n");
            sbScriptOut.Append("\t\t\tcurrRow = newRow;\r\n");
            sbScriptOut.Append("\t\t}\r\n");
            sbScriptOut.Append("\t}\r\n");
            sbScriptOut.Append("\telse\r\n");
            sbScriptOut.Append("\t{\r\n");
            sbScriptOut.Append("\t\tcurrRow.status = \"expanded\";\r\n");
            sbScriptOut.Append("\t\tlinkageExpand(currRow);\r\n");
            sbScriptOut.Append("\t}\r\n");
            sbScriptOut.Append("}\r\n");
            sbScriptOut.Append("function collapse(obj)\r\n");
            sbScriptOut.Append("{\r\n");
            sbScriptOut.Append("\tswitch (obj.src.substr(obj.src.lastIndexOf(\"/\") + 1,obj.src.length).toLowerCase())\r\n");
            sbScriptOut.Append("\t{\r\n");
            sbScriptOut.Append("\t\tcase \"expand.gif\":\r\n");
            sbScriptOut.Append("\t\t\tobj.src = \"../images/collapse.gif\";\r\n");
            sbScriptOut.Append("\t\t\tbreak;\r\n");
            sbScriptOut.Append("\t}\r\n");
            sbScriptOut.Append("\tvar currRow = obj.parentElement.parentElement;\r\n");
            sbScriptOut.Append("\tcurrRow.status = \"collapsed\";\r\n");
            sbScriptOut.Append("\tlinkageCollapse(currRow);\r\n");
            // The new handler passes no params, which is enough: status is already set, so the
            // loading branch is never taken again for this row.
            sbScriptOut.Append("\tobj.onclick = function() {expand(this);};\r\n");
            sbScriptOut.Append("}\r\n");
            sbScriptOut.Append("function linkageCollapse(obj)\r\n");
            sbScriptOut.Append("{\r\n");
            // Starts at row 1 to skip the header. Only rows whose parent is this group row are
            // hidden, leaving other groups and the total row alone.
            sbScriptOut.Append("\tfor (var i = 1; i < " + strTableName + "_con.rows.length; i++)\r\n");
            sbScriptOut.Append("\t{\r\n");
            sbScriptOut.Append("\t\tif (" + strTableName + "_con.rows(i).parent != undefined)\r\n");
            sbScriptOut.Append("\t\t{\r\n");
            sbScriptOut.Append("\t\t\tif (" + strTableName + "_con.rows(i).parent == obj)\r\n");
            sbScriptOut.Append("\t\t\t{\r\n");
            sbScriptOut.Append("              " + strTableName + "_con.rows(i).style.display = \"none\";\r\n");
            sbScriptOut.Append("\t\t\t}\r\n");
            sbScriptOut.Append("\t\t}\r\n");
            sbScriptOut.Append("\t}\r\n");
            sbScriptOut.Append("}\r\n");
            sbScriptOut.Append("function linkageExpand(obj)\r\n");
            sbScriptOut.Append("{\r\n");
            // Mirror of linkageCollapse: clearing display shows this group's detail rows again.
            sbScriptOut.Append("\tfor (var i = 1; i < " + strTableName + "_con.rows.length; i++)\r\n");
            sbScriptOut.Append("\t{\r\n");
            sbScriptOut.Append("\t\tif (" + strTableName + "_con.rows(i).parent != undefined)\r\n");
            sbScriptOut.Append("\t\t{\t\r\n");
            sbScriptOut.Append("\t\t\tif (" + strTableName + "_con.rows(i).parent == obj)\r\n");
            sbScriptOut.Append("\t\t\t{\r\n");
            sbScriptOut.Append("              " + strTableName + "_con.rows(i).style.display = \"\";\r\n");
            sbScriptOut.Append("\t\t\t}\r\n");
            sbScriptOut.Append("\t\t}\r\n");
            sbScriptOut.Append("\t}\r\n");
            sbScriptOut.Append("}\r\n");
            // Page load and the shared navigator script come from NavigatorTool.
            sbScriptOut.Append("function window_onload()\r\n");
            sbScriptOut.Append("{\r\n");
            sbScriptOut.Append(NavigatorTool.CreateNavigatorBarControlClientScript(1));
            sbScriptOut.Append("}\r\n");
            sbScriptOut.Append(NavigatorTool.CreateNavigatorBarClientScript(0));
            sbScriptOut.Append("-->\r\n");
            sbScriptOut.Append("</script>\r\n");
            sbScriptOut.Append("</head>\r\n");
            sbScriptOut.Append("<body leftmargin=\"0\" rightmargin=\"0\" bottommargin=\"0\" topmargin=\"0\" onload=\"window_onload();\">\r\n");
            sbScriptOut.Append("\t<%=Share.strGetHeadbox(\"" + ProjectNode.Attributes["ProjName"].Value + "\")%>\r\n");
            sbScriptOut.Append(NavigatorTool.CreateTblNavigatorData(tablesNodeList, 1));
            sbScriptOut.Append("\t<%=DatasheetManage.ProgRunLib.CreateTblNavigatorBody(\"" + tableNode.Attributes["TblCaption"].Value + "\",\"分类汇总\")%>\r\n");
            sbScriptOut.Append("\t<br />\r\n");
            sbScriptOut.Append("\t<div class=\"DataGrid\">\r\n");
            // The client functions refer to this table through its id, T_con, when inserting and
            // scanning rows.
            sbScriptOut.Append("\t\t<table id=\"" + strTableName + "_con\" name=\"" + strTableName + "_con\" align=\"center\" width=\"95%\" border=\"0\" cellspacing=\"1\" cellpadding=\"1\" class=\"Border\">\r\n");
            sbScriptOut.Append("\t\t\t<!-- 表头行开始 -->\r\n");
            sbScriptOut.Append("\t\t\t<tr class=\"Head\">\r\n");
            sbScriptOut.Append("\t\t\t\t<td nowrap width=\"20\">&nbsp;</td>\r\n");
            sbScriptOut.Append("\t\t\t\t<td nowrap align=\"center\">分类</td>\r\n");
            sbScriptOut.Append(tableHeadDef.ToString());
            sbScriptOut.Append("\t\t\t</tr>\r\n");
            sbScriptOut.Append("\t\t\t<!-- 表头行结束 -->\r\n");
            sbScriptOut.Append("\t\t\t<!-- 数据行开始 -->\r\n");
            sbScriptOut.Append("<%\r\n");
            sbScriptOut.Append("foreach (DataRow drCurr in rs_" + strTableName + ".Rows)\r\n");
            sbScriptOut.Append("{%>\r\n");
            // For each group row, tableRowDef runs first to fill collect_class_field and its
            // display text. If the grouping field matches no field, both keep their last values,
            // which start empty.
            sbScriptOut.Append(tableRowDef.ToString());
            sbScriptOut.Append("\t\t\t<tr class=\"List\" onmouseover=\"MoveClass(this,'Move');\" onmouseout=\"MoveClass(this,'List');\">\r\n");
            // The expander sends the URL-encoded grouping field name and the group value to the
            // handler as expand_groupby and expand_groupby_value.
            sbScriptOut.Append("\t\t\t\t<td nowrap width=\"20\" align=\"center\"><img src=\"../images/collapse.gif\" border=\"0\" onclick=\"expand(this,'expand_groupby=<%=Server.UrlEncode(" + strTableName + "_ClassField)%>&expand_groupby_value=<%=collect_class_field%>')\" title=\"单击展开详细信息\" style=\"cursor: hand;\"></td>\r\n");
            sbScriptOut.Append("\t\t\t\t<td nowrap><b><%=collect_class_field_display%>（<%=Server.HtmlEncode(" + strTableName + "_CollectModeExplain)%>）</b></td>\r\n");
            sbScriptOut.Append(varSumDef.ToString());
            sbScriptOut.Append("\t\t\t</tr>\r\n");
            sbScriptOut.Append("<%\r\n");
            sbScriptOut.Append("}\r\n");
            // Grand total: the same aggregate list is run again without GROUP BY. Its first row is
            // shown through the same varSumDef cells, which only need a row named drCurr.
            sbScriptOut.Append("if (string.IsNullOrEmpty(sSql_where))\r\n");
            sbScriptOut.Append("\tstrSQL = \"select \" + sSql_collect + \" from " + strTableName + "\";\r\n");
            sbScriptOut.Append("else\r\n");
            sbScriptOut.Append("\tstrSQL = \"select \" + sSql_collect + \" from " + strTableName + " \" + sSql_where;\r\n");
            sbScriptOut.Append("rs_" + strTableName + " = DatasheetManage.ProgRunLib.GetTable(objConn, strSQL);\r\n");
            // If the total query returns no rows, the total row is omitted.
            sbScriptOut.Append("if (rs_" + strTableName + ".Rows.Count > 0)\r\n");
            sbScriptOut.Append("{\r\n");
            sbScriptOut.Append("  DataRow drCurr = rs_" + strTableName + ".Rows[0];%>\r\n");
            sbScriptOut.Append("\t\t\t<tr class=\"List\" onmouseover=\"MoveClass(this,'Move');\" onmouseout=\"MoveClass(this,'List');\">\r\n");
            sbScriptOut.Append("\t\t\t\t<td nowrap width=\"20\">&nbsp;</td>\r\n");
            sbScriptOut.Append("\t\t\t\t<td nowrap><b>总（<%=Server.HtmlEncode(" + strTableName + "_CollectModeExplain)%>）</b></td>\r\n");
            sbScriptOut.Append(varSumDef.ToString());
            sbScriptOut.Append("\t\t\t</tr>\r\n");
            sbScriptOut.Append("<%\r\n");
            sbScriptOut.Append("}\r\n");
            sbScriptOut.Append("%>\r\n");
            sbScriptOut.Append("\t\t\t<!-- 数据行结束 -->\r\n");
            sbScriptOut.Append("\t\t</table>\r\n");
            sbScriptOut.Append("\t</div>\r\n");
            sbScriptOut.Append("<br />\r\n");
            sbScriptOut.Append("<center>\r\n");
            // The back page value is JavaScript-string-encoded and then attribute-encoded, because
            // it lands inside a quoted onclick handler.
            sbScriptOut.Append("\t<button id=\"back_btn\" name=\"back_btn\" onclick=\"this.disabled = true;location.href='<%=HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(Request[\"" + strTableName + "_back_page\"]))%>?<%=Share.ShowDocToWrite(DatasheetManage.ProgRunLib.CreateTransferString(\"" + strTableName + "_back_page\"))%>';\">&nbsp;&nbsp;返回&nbsp;&nbsp;</button>\r\n");
            sbScriptOut.Append("</center>\r\n");
            sbScriptOut.Append("<br />\r\n");
            sbScriptOut.Append("<br />\r\n");
            sbScriptOut.Append("</body>\r\n");
            sbScriptOut.Append("</html>");
            sbScriptOut.Append(ScriptSegment.CreateAspxFileFooter());
            // Writes T_Collect.aspx under ProjectPath and records the generated path in
            // OutBuilder.
            BaseFuncLib.CreateFile(ProjectPath + "\\" + strTableName + "_Collect.aspx", sbScriptOut.ToString());
            OutBuilder.Append("生成文件:" + ProjectPath + "\\" + strTableName + "_Collect.aspx\r\n");
        }
        /// <summary>
        /// 创建扩展
        /// </summary>
        /// <param name="tablesNodeList">工程表节点列表</param>
        /// <param name="tableNode">数据表节点</param>
        /// <param name="fieldsNodeList">数据表的字段节点列表</param>
        public static void Create_Table_Collect_Expand_Script(XmlNodeList tablesNodeList, XmlNode tableNode, XmlNodeList fieldsNodeList)
        {
            // varDef collects view code that runs for each detail row. varCDATA collects the XML
            // cell code, for list fields only.
            StringBuilder varDef = new StringBuilder();
            StringBuilder varCDATA = new StringBuilder();
            string strTableName = tableNode.Attributes["TblName"].Value;
            foreach (XmlNode field in fieldsNodeList)
            {
                // Every field gets view code here, not just listed ones; the cell code below reads
                // the resulting T_F_str values by name.
                varDef.Append(ScriptSegment.GetFieldView(tablesNodeList, tableNode, fieldsNodeList, field, 1, "list1"));
                //界面召回数据定义
                if (BaseFuncLib.GetAttributeValue(field, "FldList").Equals("1"))
                {
                    // Adds one <cell> per FldList "1" field, in the page header's order. A null or
                    // empty display string leaves the cell childless, which the client shows as
                    // empty. CDATA keeps markup in the text from being parsed as XML.
                    varCDATA.Append("\r\n");
                    varCDATA.Append("   newCell = xmldoc.CreateElement(\"cell\");\r\n");
                    varCDATA.Append("   if (!string.IsNullOrEmpty(" + strTableName + "_" + field.Attributes["FldName"].Value + "_str))\r\n");
                    varCDATA.Append("   {\r\n");
                    varCDATA.Append("       XmlCDataSection newCDATASection = xmldoc.CreateCDataSection(" + strTableName + "_" + field.Attributes["FldName"].Value + "_str);\r\n");
                    varCDATA.Append("       newCell.AppendChild(newCDATASection);\r\n");
                    varCDATA.Append("   }\r\n");
                    varCDATA.Append("   newRow.AppendChild(newCell);\r\n");
                }
            }
            StringBuilder sbScriptOut = new StringBuilder();
            // The handler header is created for an OleDB connection and named T_Collect_Expand.
            sbScriptOut.Append(ScriptSegment.CreateAshxFileHeader(strTableName + "_Collect_Expand", DBConnType.OleDB));
            //列表文件
            sbScriptOut.Append(ScriptSegment.CreateVarDef(tableNode, fieldsNodeList, 0));
            sbScriptOut.Append(ScriptSegment.CreateVarControlDef(tableNode, fieldsNodeList, 0));
            sbScriptOut.Append("  //建立向客户端传送数据的xml对象\r\n");
            sbScriptOut.Append("  XmlDocument xmldoc = new XmlDocument();\r\n");
            // The response starts as an empty <result/> root; with no matching records the client
            // receives just that and adds no rows.
            sbScriptOut.Append("  xmldoc.LoadXml(\"<result/>\");\r\n");
            sbScriptOut.Append("  XmlElement newCell = null;\r\n");
            sbScriptOut.Append("  string expand_groupby = context.Request[\"expand_groupby\"];\r\n");
            sbScriptOut.Append("  string expand_groupby_value = context.Request[\"expand_groupby_value\"];\r\n");
            sbScriptOut.Append("  string strSQL = \"\";\r\n");
            // A grouping name that is not a single word token is discarded rather than rejected,
            // so the handler falls back to all rows.
            sbScriptOut.Append("  if (!string.IsNullOrEmpty(expand_groupby) && !System.Text.RegularExpressions.Regex.IsMatch(expand_groupby, \"^\\\\w+$\"))\r\n");
            sbScriptOut.Append("      expand_groupby = null;\r\n");
            sbScriptOut.Append("  if (string.IsNullOrEmpty(expand_groupby) || string.IsNullOrEmpty(expand_groupby_value))\r\n");
            sbScriptOut.Append("      strSQL = \"select * from " + strTableName + "\";\r\n");
            sbScriptOut.Append("  else\r\n");
            // The value is quoted with single quotes doubled, so a'b becomes 'a''b'. A missing
            // value also returns every row in the table.
            sbScriptOut.Append("      strSQL = \"select * from " + strTableName + " where \" + expand_groupby + \" = '\" + expand_groupby_value.Replace(\"'\", \"''\") + \"'\";\r\n");
            sbScriptOut.Append("DataTable rs_" + strTableName + " = DatasheetManage.ProgRunLib.GetTable(objConn, strSQL);\r\n");
            sbScriptOut.Append("  foreach(DataRow drCurr in rs_" + strTableName + ".Rows)\r\n");
            sbScriptOut.Append("  {\r\n");
            sbScriptOut.Append(varDef.ToString());
            // One <row> is made per record, after that record's view code has set the display
            // strings.
            sbScriptOut.Append("      XmlElement newRow = xmldoc.CreateElement(\"row\");\r\n");
            sbScriptOut.Append(varCDATA.ToString());
            sbScriptOut.Append("\r\n");
            sbScriptOut.Append("      xmldoc.DocumentElement.AppendChild(newRow);\r\n");
            sbScriptOut.Append("  }\r\n");
            // Writes the whole document as a single XML string; the client reads rows and cells by
            // position.
            sbScriptOut.Append("  context.Response.Write(xmldoc.OuterXml);\r\n");
            sbScriptOut.Append(ScriptSegment.CreateAshxFileFooter());
            //输出文件
            BaseFuncLib.CreateFile(ProjectPath + "\\" + strTableName + "_Collect_Expand.ashx", sbScriptOut.ToString());
            // Records the generated handler path in OutBuilder, as the page method does.
            OutBuilder.Append("生成文件:" + ProjectPath + "\\" + strTableName + "_Collect_Expand.ashx\r\n");
        }
    }
}
