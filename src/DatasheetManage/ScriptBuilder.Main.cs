/*
 * Generates a read-only record page, {table}_Main.aspx, for one table described by XML metadata.
 * The table is linked to a tree table through a sibling Table node whose TblTreeNexusTbl equals
 * this table's name. Create_Main_Script first builds three pieces: field-view code, one link row
 * for each detail table that names this table as a master, and the add, edit and delete buttons
 * switched on by TblAdd, TblEdit and TblDelete. It then joins these with ScriptSegment's header,
 * variable and data-row pieces into one page. The page text is written through
 * BaseFuncLib.CreateFile under ProjectPath, and the path is logged to OutBuilder.
 */
using System;
using System.Xml;
using System.Text;
using DatasheetManage;

namespace DatasheetManage
{
  public static partial class ScriptBuilder
  {
    /// <summary>
    /// Every attribute read through Attributes[...] must be present, because a missing one yields
    /// null and .Value then throws. Each matching detail table also starts
    /// Create_Master_Details_Script, so one call can start several other generators.
    /// </summary>
    public static void Create_Main_Script(XmlNodeList tablesNodeList, XmlNode tableNode, XmlNodeList fieldsNodeList)
    {
      StringBuilder strScript_robj = new StringBuilder();
      // Built once and reused in the detail links and in the edit and delete URLs, so every
      // generated link carries the same key parameters.
      string strKeyQueryString = ScriptSegment.CreateKeyQueryString(tableNode);
      StringBuilder strScript_master = new StringBuilder();
      string strName = tableNode.Attributes["TblName"].Value;
      // Only fields whose FldView is exactly "1" contribute. Their code is later wrapped in <% %>,
      // so it runs as server code before the data-row markup.
      foreach (XmlNode fieldNode in fieldsNodeList) {
        if (fieldNode.Attributes["FldView"].Value.Equals("1")) strScript_robj.Append(ScriptSegment.GetFieldView(tablesNodeList, tableNode, fieldsNodeList, fieldNode, 1, "view"));
      }
      foreach (XmlNode tableMasterNode in tablesNodeList) {
        if (BaseFuncLib.GetAttributeValue(tableMasterNode, "TblView").Equals("1")) {
          // Both sides are wrapped in commas and lowercased, so only a whole list entry matches.
          // For example, TblMasterTbl "Order,Customer" becomes ",order,customer,", which contains
          // ",order," for table "Order" but not ",ord," for table "Ord".
          if (("," + BaseFuncLib.GetAttributeValue(tableMasterNode, "TblMasterTbl").ToLower() + ",").IndexOf("," + strName.ToLower() + ",") >= 0) {
            strScript_master.Append("\t\t\t<tr height=\"25px\">\r\n");
            strScript_master.Append("\t\t\t\t<td width=\"20%\" class=\"Caption\" id=\"\" name=\"\">\r\n");
            strScript_master.Append("\t\t\t\t\t" + tableMasterNode.Attributes["TblCaption"].Value + "明细\r\n");
            strScript_master.Append("\t\t\t\t</td>\r\n");
            strScript_master.Append("\t\t\t\t<td width=\"80%\" class=\"Note\" id=\"\" name=\"\">\r\n");
            // For table "Order" and detail table "Item" the link is Order_Item_List.aspx?{key
            // string}&Order_back_page=Order_List.aspx.
            strScript_master.Append("\t\t\t\t\t" + "<a href=\"" + string.Format("{0}_{1}_List.aspx?{2}&{0}_back_page={0}_List.aspx\"><img src=\"../images/new.gif\" border=\"0\" alt=\"明细\" /></a>\r\n", strName, tableMasterNode.Attributes["TblName"].Value, strKeyQueryString) + "\r\n");
            strScript_master.Append("\t\t\t\t</td>\r\n");
            strScript_master.Append("\t\t\t</tr>\r\n");
            // Called inside the loop, once per matching detail table, with that detail table as
            // the last argument.
            Create_Master_Details_Script(tablesNodeList, tableNode, fieldsNodeList, tableMasterNode);
          }
        }
      }
      // Finds the sibling Table node whose TblTreeNexusTbl equals this table's name. Its
      // attributes are read below with no null check, so such a sibling must exist.
      XmlNode parenttableNode = tableNode.ParentNode.SelectSingleNode("./Table[@TblTreeNexusTbl='" + strName + "']");
      string strTed_addnew_btn = "";
      string strTed_edit_btn = "";
      string strTed_delete_btn = "";
      // With table "Dept", parent "Org", TblTreeParentFld "pid" and TblTreeChildFld "id", the
      // button opens Dept_AddNew.aspx?Dept_back_page=<%=back_page%>&Org_pid=<%=Org_id%>. The new
      // record therefore receives the current linkage value as its parent.
      if (tableNode.Attributes["TblAdd"].Value.Equals("1")) strTed_addnew_btn = string.Format("\t\t<button id=\"{0}_addnew_btn\" name=\"{0}_addnew_btn\" onclick=\"this.disabled = true;location.href='{0}_AddNew.aspx?{0}_back_page=<%=back_page%>&{1}_{2}=<%={1}_{3}%>'\">&nbsp;&nbsp;增加&nbsp;&nbsp;</button>&nbsp;\r\n", strName, parenttableNode.Attributes["TblName"].Value, parenttableNode.Attributes["TblTreeParentFld"].Value, parenttableNode.Attributes["TblTreeChildFld"].Value);
      if (tableNode.Attributes["TblEdit"].Value.Equals("1")) strTed_edit_btn = string.Format("\t\t<button id=\"{0}_edit_btn\" name=\"{0}_edit_btn\" onclick=\"this.disabled = true;location.href='{0}_Edit.aspx?{0}_back_page=<%=back_page%>&{1}';\">&nbsp;&nbsp;编辑&nbsp;&nbsp;</button>&nbsp;\r\n", strName, strKeyQueryString);
      // The doubled braces are escapes for string.Format and become literal JavaScript braces. The
      // \\n sequences reach the page as \n inside the confirm text.
      if (tableNode.Attributes["TblDelete"].Value.Equals("1")) strTed_delete_btn = string.Format("\t\t<button id=\"{0}_delete_btn\" name=\"{0}_delete_btn\" onclick=\"if (confirm('警告：\\n\\n该操作将删除数据。\\n\\n是否继续？')){{this.disabled = true;location.href = '{0}_Delete.ashx?{0}_back_page=<%=back_page%>&{1}';}}\">&nbsp;&nbsp;删除&nbsp;&nbsp;</button>&nbsp;\r\n", strName, strKeyQueryString);
      //生成文件
      StringBuilder strScript = new StringBuilder();
      // The order matters because everything up to "%>" forms one server block. The variables must
      // be defined before the request checks and the query that use them.
      strScript.Append(ScriptSegment.CreateAspxFileHeader());
      strScript.Append("<%\r\n");
      strScript.Append(ScriptSegment.CreateRequestVarDef(tableNode, fieldsNodeList, 0));
      strScript.Append(ScriptSegment.CreateVarControlDef(tableNode, fieldsNodeList, 0));
      // A request without a query string ends the response at once, so no page is rendered.
      strScript.Append("if (Request.QueryString.Count == 0)\r\n");
      strScript.Append("  Response.End();\r\n");
      strScript.Append("//得到联动字段值\r\n");
      // Assigns the two linkage values from the request to variables named {parent table}_{field}.
      // This method itself emits no declaration for them.
      strScript.Append(string.Format("{0}_{1} = Request[\"{0}_{1}\"];\r\n", parenttableNode.Attributes["TblName"].Value, parenttableNode.Attributes["TblTreeParentFld"].Value));
      strScript.Append(string.Format("{0}_{1} = Request[\"{0}_{1}\"];\r\n", parenttableNode.Attributes["TblName"].Value, parenttableNode.Attributes["TblTreeChildFld"].Value));
      strScript.Append("string strSQL = \"select * from " + strName + "\";\r\n");
      // TblSQL is placed verbatim inside a C# string literal. When it is not empty it must be
      // valid text that follows the table name, such as a where clause.
      strScript.Append("string sSql_where = \"" + BaseFuncLib.GetAttributeValue(tableNode, "TblSQL") + "\";\r\n");
      strScript.Append(string.Format("if (!string.IsNullOrEmpty({0}_{1}))\r\n", parenttableNode.Attributes["TblName"].Value, parenttableNode.Attributes["TblTreeChildFld"].Value));
      strScript.Append("{\r\n");
      strScript.Append("  if (string.IsNullOrEmpty(sSql_where))\r\n");
      // With TblTreeNexusChildFld "DeptId" and linkage variable Org_id, an empty filter becomes "
      // where (DeptId = '...')". An existing filter gains " and (DeptId = '...')" instead. Each
      // single quote in the value is doubled so the value stays inside the quoted literal.
      strScript.Append(string.Format("      sSql_where = \" where ({0} = '\" + {1}_{2}.Replace(\"'\", \"''\") + \"')\";\r\n", BaseFuncLib.GetAttributeValue(parenttableNode, "TblTreeNexusChildFld"), parenttableNode.Attributes["TblName"].Value, parenttableNode.Attributes["TblTreeChildFld"].Value));
      strScript.Append("  else\r\n");
      strScript.Append(string.Format("      sSql_where += \" and ({0} = '\" + {1}_{2}.Replace(\"'\", \"''\") + \"')\";\r\n", BaseFuncLib.GetAttributeValue(parenttableNode, "TblTreeNexusChildFld"), parenttableNode.Attributes["TblName"].Value, parenttableNode.Attributes["TblTreeChildFld"].Value));
      strScript.Append("}\r\n");
      // For table "Dept" with an empty filter and no linkage value, the query is "select * from
      // Dept " with nothing after it.
      strScript.Append("strSQL += \" \" + sSql_where;\r\n");
      strScript.Append(string.Format("DataTable rs_{0} = DatasheetManage.ProgRunLib.GetTable(objConn, strSQL);\r\n", strName));
      // An empty result ends the response. Otherwise only the first row becomes drCurr, even when
      // the filter matches several rows.
      strScript.Append("if (rs_" + strName + ".Rows.Count == 0)\r\n");
      strScript.Append("  Response.End();\r\n");
      strScript.Append("DataRow drCurr = rs_" + strName + ".Rows[0];\r\n");
      // The generated buttons send back_page as their return target, so pages opened from here can
      // come back to this one.
      strScript.Append("string back_page = \"" + strName + "_Main.aspx\";\r\n");
      strScript.Append("%>\r\n");
      strScript.Append("<html>\r\n");
      strScript.Append("<head>\r\n");
      strScript.Append("<meta http-equiv=\"content-type\" content=\"text/html; charset=utf-8\" charset=\"utf-8\">\r\n");
      strScript.Append("<link rel=\"stylesheet\" type=\"text/css\" href=\"<%=Session[\"ThemePath\"]%>/css/share.css\">\r\n");
      strScript.Append("<script type=\"text/javascript\" src=\"/PublicFunction/JALSALIALibrary/JALSALIA.js\"></script>\r\n");
      strScript.Append("<title>" + tableNode.Attributes["TblCaption"].Value + "查看</title>\r\n");
      strScript.Append("<script>\r\n");
      strScript.Append("<!--\r\n");
      strScript.Append("function MoveClass(src,clrName) {\r\n");
      strScript.Append("\tsrc.className = clrName;\r\n");
      strScript.Append("}\r\n");
      strScript.Append("-->\r\n");
      strScript.Append("</script>\r\n");
      strScript.Append("</head>\r\n");
      strScript.Append("<body leftMargin=\"0\" topMargin=\"0\" marginheight=\"0\" marginwidth=\"0\">\r\n");
      strScript.Append("<%=Share.strGetHeadbox(\"" + tableNode.Attributes["TblCaption"].Value + "查看\")%>\r\n");
      strScript.Append("<br />\r\n");
      strScript.Append("<div class=\"DataRepeater\">\r\n");
      strScript.Append("<table id=\"" + strName + "_con\" name=\"" + strName + "_con\" align=\"center\" width=\"95%\" border=\"0\" cellspacing=\"1\" cellpadding=\"1\" class=\"Border\">\r\n");
      // The collected field-view code is wrapped in its own server block inside the table element.
      strScript.Append("\t<%\r\n");
      strScript.Append(strScript_robj.ToString());
      strScript.Append("\t%>\r\n");
      strScript.Append(ScriptSegment.CreateDataRow(tableNode, fieldsNodeList, "FldView", 1));
      // The detail link rows follow the record's data rows inside the same table.
      strScript.Append(strScript_master.ToString());
      strScript.Append("</table>\r\n");
      strScript.Append("</div>\r\n");
      strScript.Append("<br />\r\n");
      strScript.Append("<center>\r\n");
      strScript.Append(strTed_addnew_btn);
      strScript.Append(strTed_edit_btn);
      strScript.Append(strTed_delete_btn);
      strScript.Append("</center>\r\n");
      strScript.Append("<br />\r\n");
      strScript.Append("</body>\r\n");
      strScript.Append("</html>\r\n");
      strScript.Append(ScriptSegment.CreateAspxFileFooter());
      // The file name depends only on TblName, so a later run for the same table overwrites it.
      BaseFuncLib.CreateFile(ProjectPath + @"\" + strName + "_Main.aspx", strScript.ToString());
      OutBuilder.Append("生成文件:" + ProjectPath + @"\" + strName + "_Main.aspx\r\n");
    }
  }
}
