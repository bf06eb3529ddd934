/*
 * Generates three files for one table of the project's XML definition: a list query page, a small
 * handler that sends the query condition back to a calling page, and a dialog for choosing
 * grouping and summary options. Each method builds the whole file text in a StringBuilder by
 * appending fixed markup and fragments from ScriptSegment and NavigatorTool in page order. It then
 * writes the file under ProjectPath, naming it from the table's TblName attribute, and appends a
 * log line to OutBuilder. ProjectPath, OutBuilder and, for the query page, ProjectNode are shared
 * static members read here, so they must be populated before any of these methods run.
 */
using System;
using System.Xml;
using System.Text;

namespace DatasheetManage
{
  /// <summary>
  /// 创建脚本的整体框架。
  /// </summary>
  public static partial class ScriptBuilder
  {
    /// <summary>
    /// 列表查询的主界面。
    /// </summary>
    /// <param name="tablesNodeList">数据库数据表定义的节点列表。</param>
    /// <param name="tableNode">当前页面所对应数据表的节点。</param>
    /// <param name="fieldsNodeList">当前数据表所定义字段的节点列表。</param>
    public static void Create_Table_Query_Script(XmlNodeList tablesNodeList, XmlNode tableNode, XmlNodeList fieldsNodeList)
    {
      // The tag serves both as the file name prefix and as the prefix of identifiers in the
      // generated code. The XmlAttributeCollection indexer returns null for a missing attribute,
      // so a table node without TblName throws NullReferenceException here.
      string tbl_tag = tableNode.Attributes["TblName"].Value;
      StringBuilder build_file_content = new StringBuilder();

      build_file_content.Append(ScriptSegment.CreateAspxFileHeader());

      // Everything appended before the closing "%>" runs as server-side C# in the generated page,
      // so these segments must produce code rather than markup.
      build_file_content.Append("<%\r\n");
      // 输出表格变量定义部分。
      build_file_content.Append(ScriptSegment.CreateVarDef(tableNode, fieldsNodeList, 0));
      // 输出表格域成员变量定义部分，为表格域成员变量数据一致性处理。
      build_file_content.Append(ScriptSegment.CreateVarControlDef(tableNode, fieldsNodeList, 0));
      // 生成服务器端脚本的内容。
      build_file_content.Append(ScriptSegment.CreateFldQueryServerScript(tablesNodeList, tableNode, 0));
      build_file_content.Append("%>\r\n");
      // 生成表头部分。
      build_file_content.Append("<html>\r\n");
      build_file_content.Append("<head>\r\n");
      build_file_content.Append("<meta http-equiv=\"content-type\" content=\"text/html; charset=utf-8\" charset=\"utf-8\">\r\n");
      // The escaped quotes produce Session["ThemePath"] in the generated page, so the stylesheet
      // folder is resolved per request at run time, not at generation time.
      build_file_content.Append("<link rel=\"stylesheet\" type=\"text/css\" href=\"<%=Session[\"ThemePath\"]%>/css/share.css\">\r\n");
      build_file_content.Append("<script type=\"text/javascript\" src=\"/PublicFunction/JALSALIALibrary/JALSALIA.js\"></script>\r\n");
      // ProjectNode is the shared project node; its ProjName attribute becomes a literal in the
      // page title.
      build_file_content.Append("<title>" + ProjectNode.Attributes["ProjName"].Value + "</title>\r\n");
      build_file_content.Append("<script>\r\n");
      // The script body is wrapped in an HTML comment that is closed by the "-->" appended before
      // "</script>"; the two must stay paired.
      build_file_content.Append("<!--\r\n");
      build_file_content.Append("function MoveClass(src,clrName) {\r\n");
      build_file_content.Append("\tsrc.className = clrName;\r\n");
      build_file_content.Append("}\r\n");
      // The field query client script goes into the same script block as window_onload, ahead of
      // it.
      build_file_content.Append(ScriptSegment.CreateFldQueryClientScript(tableNode, 0));
      // The body's onload attribute calls this function by name, so the two names must match.
      build_file_content.Append("function window_onload()\r\n");
      build_file_content.Append("{\r\n");
      build_file_content.Append(NavigatorTool.CreateNavigatorBarControlClientScript(1));
      build_file_content.Append("}\r\n");
      // The navigator bar script is emitted after window_onload but still inside the same
      // comment-wrapped block.
      build_file_content.Append(NavigatorTool.CreateNavigatorBarClientScript(0));
      build_file_content.Append("-->\r\n");
      build_file_content.Append("</script>\r\n");
      build_file_content.Append("</head>\r\n");
      build_file_content.Append("<body leftMargin=\"0\" topMargin=\"0\" marginheight=\"0\" marginwidth=\"0\" onload=\"window_onload();\">\r\n");
      // The project name is written as a string literal argument that Share.strGetHeadbox receives
      // when the generated page runs.
      build_file_content.Append("\t<%=Share.strGetHeadbox(\"" + ProjectNode.Attributes["ProjName"].Value + "\")%>\r\n");
      // 输出导航信息。
      build_file_content.Append(NavigatorTool.CreateTblNavigatorData(tablesNodeList, 1));
      // The table caption and the fixed label "查询" are passed to a call that builds the navigator
      // body when the page runs.
      build_file_content.Append("\t<%=DatasheetManage.ProgRunLib.CreateTblNavigatorBody(\"" + tableNode.Attributes["TblCaption"].Value + "\",\"查询\")%>\r\n");
      build_file_content.Append("\t<br />\r\n");
      // 生成列表域查询界面的客户端界面内容。
      build_file_content.Append(ScriptSegment.CreateFldQueryBody(tablesNodeList, tableNode, 1));

      build_file_content.Append("\t<br/>\r\n");
      build_file_content.Append("\t<br/>\r\n");
      build_file_content.Append("</body>\r\n");
      build_file_content.Append("</html>\r\n");

      // The path is joined with a backslash; for example, TblName "Order" writes
      // ProjectPath\Order_Query.aspx.
      BaseFuncLib.CreateFile(ProjectPath + "\\" + tbl_tag + "_Query.aspx", build_file_content.ToString());
      // The log line comes after the write, so if CreateFile throws, the file is not reported.
      OutBuilder.Append("生成文件:" + ProjectPath + "\\" + tbl_tag + "_Query.aspx\r\n");
    }

    /// <summary>
    /// 列表查询的保护处理界面。
    /// </summary>
    /// <param name="tablesNodeList">数据库数据表定义的节点列表。</param>
    /// <param name="tableNode">当前页面所对应数据表的节点。</param>
    /// <param name="fieldsNodeList">当前数据表所定义字段的节点列表。</param>
    public static void Create_Table_Query_Set_Script(XmlNodeList tablesNodeList, XmlNode tableNode, XmlNodeList fieldsNodeList)
    {
      string tbl_tag = tableNode.Attributes["TblName"].Value;
      StringBuilder build_file_content = new StringBuilder();

      // The statements appended from here up to the footer become the handler's method body,
      // placed between the header and CreateAshxFileFooter.
      build_file_content.Append(ScriptSegment.CreateAshxFileHeader(tbl_tag + "_Query_Set", DBConnType.None));
      // The condition is URL-encoded so it can sit as a single query-string value in the redirect;
      // for example, "a=1 and b=2" becomes "a%3d1+and+b%3d2".
      build_file_content.Append("      string " + tbl_tag + "_where = context.Server.UrlEncode(context.Request[\"f_where\"]);\r\n");
      build_file_content.Append("      string " + tbl_tag + "_back_page = context.Request[\"" + tbl_tag + "_back_page\"] ?? \"\";\r\n");
      // Leading whitespace is trimmed only for the prefix checks, so a leading space cannot hide a
      // "//" or backslash prefix.
      build_file_content.Append("      string " + tbl_tag + "_back_page_start = " + tbl_tag + "_back_page.TrimStart();\r\n");
      build_file_content.Append("      System.Uri " + tbl_tag + "_back_uri;\r\n");
      // The generator escapes each backslash twice, so the emitted checks reject a back page that
      // begins with "//", "\" or "/\". They also reject anything that is not a relative URI. Such
      // a request gets status 400 and no redirect; "Order_List.aspx" passes, while "//host/x" is
      // refused.
      build_file_content.Append("      if (!System.Uri.TryCreate(" + tbl_tag + "_back_page, System.UriKind.Relative, out " + tbl_tag + "_back_uri) || " + tbl_tag + "_back_page_start.StartsWith(\"//\") || " + tbl_tag + "_back_page_start.StartsWith(\"\\\\\") || " + tbl_tag + "_back_page_start.StartsWith(\"/\\\\\"))\r\n");
      build_file_content.Append("      {\r\n");
      build_file_content.Append("        context.Response.StatusCode = 400;\r\n");
      build_file_content.Append("        return;\r\n");
      build_file_content.Append("      }\r\n");
      // The target is the back page plus "?" plus the encoded condition under the tag-prefixed
      // name plus "&" plus CreateTransferString's result. With tag Order and back page
      // "Order_List.aspx", this gives "Order_List.aspx?Order_where=…&…".
      build_file_content.Append("      context.Response.Redirect(" + tbl_tag + "_back_page + \"?" + tbl_tag + "_where=\" + " + tbl_tag + "_where + \"&\" + DatasheetManage.ProgRunLib.CreateTransferString(\"" + tbl_tag + "_back_page,f_where\"));\r\n");
      build_file_content.Append(ScriptSegment.CreateAshxFileFooter());
      
      // The handler file is named from the tag, for example Order_Query_Set.ashx.
      BaseFuncLib.CreateFile(ProjectPath + "\\" + tbl_tag + "_Query_Set.ashx", build_file_content.ToString());
      OutBuilder.Append("生成文件:" + ProjectPath + "\\" + tbl_tag + "_Query_Set.ashx\r\n");
    }

    /// <summary>
    /// 分类汇总的条件设置界面。
    /// </summary>
    /// <param name="tablesNodeList">数据库数据表定义的节点列表。</param>
    /// <param name="tableNode">当前页面所对应数据表的节点。</param>
    /// <param name="fieldsNodeList">当前数据表所定义字段的节点列表。</param>
    public static void Create_Table_Condition_Script(XmlNodeList tablesNodeList, XmlNode tableNode, XmlNodeList fieldsNodeList)
    {
      // Both lists are filled in fieldsNodeList order, one entry per field. An empty field list
      // leaves only the "不指定分类字段" option and no checkboxes, so the dialog's confirm check can
      // never pass.
      string OptionFieldsList = "";
      string CheckBoxFieldsList = "";
      string tbl_tag = tableNode.Attributes["TblName"].Value;
      StringBuilder build_file_content = new StringBuilder();

      foreach (XmlNode node in fieldsNodeList)
      {
        // The option value is the field name and the visible text is its caption.
        OptionFieldsList += "<option value=\"" + node.Attributes["FldName"].Value + "\">" + node.Attributes["FldCaption"].Value + "</option>\r\n";
        // Every checkbox shares the id and name "CollectItem"; the client script gathers them with
        // getElementsByName rather than by id.
        CheckBoxFieldsList += "<input id=\"CollectItem\" name=\"CollectItem\" type=\"checkbox\" value=\"" + node.Attributes["FldName"].Value + "\">" + node.Attributes["FldCaption"].Value + "<br/>\r\n";
      }

      build_file_content.Append(ScriptSegment.CreateAspxFileHeader());
      build_file_content.Append("<%\r\n");
      // Only the variable definitions go into the server block; unlike the query page, no server
      // script segment is emitted.
      build_file_content.Append(ScriptSegment.CreateVarDef(tableNode, fieldsNodeList, 0));
      build_file_content.Append(ScriptSegment.CreateVarControlDef(tableNode, fieldsNodeList, 0));
      build_file_content.Append("%>\r\n");
      build_file_content.Append("<html>\r\n");
      build_file_content.Append("<head>\r\n");
      build_file_content.Append("<meta http-equiv=\"content-type\" content=\"text/html; charset=utf-8\" charset=\"utf-8\">\r\n");
      build_file_content.Append("<link rel=\"stylesheet\" type=\"text/css\" href=\"<%=Session[\"ThemePath\"]%>/css/share.css\">\r\n");
      build_file_content.Append("<script type=\"text/javascript\" src=\"/PublicFunction/JALSALIALibrary/JALSALIA.js\"></script>\r\n");
      build_file_content.Append("<title>分类汇总" + tableNode.Attributes["TblCaption"].Value + "</title>\r\n");
      build_file_content.Append("<script>\r\n");
      build_file_content.Append("<!--\r\n");
      build_file_content.Append("function button1_onclick()\r\n");
      build_file_content.Append("{\r\n");
      // The dialog writes its results into the form passed as window.dialogArguments, whose fields
      // are named with the tag followed by "_Collect_".
      build_file_content.Append("\tvar form_condition_set = window.dialogArguments;\r\n");
      // All four target fields are cleared first, so earlier choices do not survive when an item
      // is left unselected.
      build_file_content.Append("\tform_condition_set." + tbl_tag + "_Collect_ClassField.value = \"\";\r\n");
      build_file_content.Append("\tform_condition_set." + tbl_tag + "_Collect_CollectMode.value = \"\";\r\n");
      build_file_content.Append("\tform_condition_set." + tbl_tag + "_Collect_CollectModeExplain.value = \"\";\r\n");
      build_file_content.Append("\tform_condition_set." + tbl_tag + "_Collect_CollectItem.value = \"\";\r\n");
      // selectedIndex is -1 when nothing is selected. Choosing the first option writes its empty
      // value, meaning no grouping field.
      build_file_content.Append("\tif (ClassField.selectedIndex >= 0)\r\n");
      build_file_content.Append("\t{\r\n");
      build_file_content.Append("\t\tform_condition_set." + tbl_tag + "_Collect_ClassField.value = ClassField.options[ClassField.selectedIndex].value;\r\n");
      build_file_content.Append("\t}\r\n");
      build_file_content.Append("\tif (CollectMode.selectedIndex >= 0)\r\n");
      build_file_content.Append("\t{\r\n");
      build_file_content.Append("\t\tform_condition_set." + tbl_tag + "_Collect_CollectMode.value = CollectMode.options[CollectMode.selectedIndex].value;\r\n");
      // innerHTML gives the shown label, so choosing SUM stores "求和" as the explanation.
      build_file_content.Append("\t\tform_condition_set." + tbl_tag + "_Collect_CollectModeExplain.value = CollectMode.options[CollectMode.selectedIndex].innerHTML;\r\n");
      build_file_content.Append("\t}\r\n");
      // The values of the checked boxes are joined with commas in document order; checking Qty and
      // then Price yields "Qty,Price".
      build_file_content.Append("\tvar CollectItem = document.getElementsByName(\"CollectItem\");\r\n");
      build_file_content.Append("\tfor(i = 0; i < CollectItem.length; i++)\r\n");
      build_file_content.Append("\t{\r\n");
      build_file_content.Append("\t\tif(CollectItem[i].checked)\r\n");
      build_file_content.Append("\t\t{\r\n");
      build_file_content.Append("\t\t\tif(form_condition_set." + tbl_tag + "_Collect_CollectItem.value == \"\")\r\n");
      build_file_content.Append("\t\t\t{\r\n");
      build_file_content.Append("\t\t\t\tform_condition_set." + tbl_tag + "_Collect_CollectItem.value = CollectItem[i].value;\r\n");
      build_file_content.Append("\t\t\t}\r\n");
      build_file_content.Append("\t\t\telse\r\n");
      build_file_content.Append("\t\t\t{\r\n");
      build_file_content.Append("\t\t\t\tform_condition_set." + tbl_tag + "_Collect_CollectItem.value += \",\" + CollectItem[i].value;\r\n");
      build_file_content.Append("\t\t\t}\r\n");
      build_file_content.Append("\t\t}\r\n");
      build_file_content.Append("\t}\r\n");
      // On failure the function returns false and leaves the dialog open. ClassField and
      // CollectMode have already been written to the opener's form by then.
      build_file_content.Append("\tif(form_condition_set." + tbl_tag + "_Collect_CollectItem.value == \"\")\r\n");
      build_file_content.Append("\t{\r\n");
      build_file_content.Append("\t\talert(\"需要至少选定一个汇总项！\");\r\n");
      build_file_content.Append("\t\treturn false;\r\n");
      build_file_content.Append("\t}\r\n");
      // A returnValue of true marks confirmation for the opener; the cancel button closes the
      // dialog without setting it.
      build_file_content.Append("\twindow.returnValue = true;\r\n");
      build_file_content.Append("\tself.close();\r\n");
      build_file_content.Append("}\r\n");
      build_file_content.Append("-->\r\n");
      build_file_content.Append("</script>\r\n");
      build_file_content.Append("</head>\r\n");
      build_file_content.Append("<body leftmargin=\"0\" rightmargin=\"0\" bottommargin=\"0\" topmargin=\"0\" onload=\"window.document.body.style.backgroundColor='ThreeDFace';\">\r\n");
      build_file_content.Append("\t<br>\r\n");
      build_file_content.Append("\t分类字段：<br>\r\n");
      build_file_content.Append("\t<select id=\"ClassField\" name=\"ClassField\" style=\"width: 196px;\">\r\n");
      build_file_content.Append("\t\t<option value=\"\">不指定分类字段</option>\r\n");
      build_file_content.Append(OptionFieldsList);
      build_file_content.Append("\t</select>\r\n");
      build_file_content.Append("\t<br>\r\n");
      build_file_content.Append("\t选定汇总项：<br>\r\n");
      build_file_content.Append("\t<div style=\"height:80px;width: 196px;overflow: scroll;border: 2px inset;background-color: #ffffff;\">\r\n");
      build_file_content.Append(CheckBoxFieldsList);
      build_file_content.Append("\t</div>\r\n");
      build_file_content.Append("\t<br>\r\n");
      build_file_content.Append("\t汇总方式：<br>\r\n");
      build_file_content.Append("\t<select id=\"CollectMode\" name=\"CollectMode\" style=\"width: 196px;\">\r\n");
      build_file_content.Append("\t<option value=\"SUM\">求和</option>\r\n");
      build_file_content.Append("\t<option value=\"COUNT\">计数</option>\r\n");
      build_file_content.Append("\t<option value=\"AVG\">平均值</option>\r\n");
      build_file_content.Append("\t<option value=\"MAX\">最大值</option>\r\n");
      build_file_content.Append("\t<option value=\"MIN\">最小值</option>\r\n");
      build_file_content.Append("\t<%\r\n");
      // string.Equals is an exact, case-sensitive comparison, so only "ORACLE" gets STDDEV and
      // VARIANCE; every other value gets STDEV and VAR.
      build_file_content.Append("\tif (conn_type.Equals(\"ORACLE\"))\r\n");
      build_file_content.Append("{\r\n");
      build_file_content.Append("\t%>\r\n");
      build_file_content.Append("\t<option value=\"STDDEV\">标准偏差</option>\r\n");
      build_file_content.Append("\t<option value=\"VARIANCE\">方差</option>\r\n");
      build_file_content.Append("\t<%}\r\n");
      build_file_content.Append("else\r\n");
      build_file_content.Append("{%>\r\n");
      build_file_content.Append("\t<option value=\"STDEV\">标准偏差</option>\r\n");
      build_file_content.Append("\t<option value=\"VAR\">方差</option>\r\n");
      build_file_content.Append("\t<%}%>\r\n");
      build_file_content.Append("\t</select>\r\n");
      build_file_content.Append("\t<br>\r\n");
      build_file_content.Append("\t<center>\r\n");
      build_file_content.Append("\t\t<button id=\"button1\" name=\"button1\" onclick=\"button1_onclick();\">&nbsp;&nbsp;确定&nbsp;&nbsp;</button>&nbsp;\r\n");
      build_file_content.Append("\t\t<button onclick=\"JScript:self.close();\">&nbsp;&nbsp;取消&nbsp;&nbsp;</button>&nbsp;\r\n");
      build_file_content.Append("\t</center>\r\n");
      build_file_content.Append("</body>\r\n");
      build_file_content.Append("</html>\r\n");
      // Of the three pages, only this one appends the aspx footer.
      build_file_content.Append(ScriptSegment.CreateAspxFileFooter());

      // The dialog file is named from the tag, for example Order_Condition.aspx.
      BaseFuncLib.CreateFile(ProjectPath + "\\" + tbl_tag + "_Condition.aspx", build_file_content.ToString());
      OutBuilder.Append("生成文件:" + ProjectPath + "\\" + tbl_tag + "_Condition.aspx\r\n");
    }
  }
}
