/*
 * Generates a {table}_Tree_Expand.ashx handler that returns the children of one tree node as XML.
 * The handler reads the node id from __id and a comma list of indent flags from __level. It joins
 * the table with its nexus table to get display text, then emits a <result> document with one
 * <row> for each child record. Each row holds a <cell> filled from the child field's display
 * variable when that variable is non-empty. The field loop decides which fields add per-row code
 * and which add the cell code.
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
    /// Only fields with FldList "1" are considered. Among them, only the TblTreeChildFld and
    /// TblTreeParentFld fields add code; all other fields are ignored.
    /// </summary>
    public static void Create_Tree_Expand_Script(XmlNodeList tablesNodeList, XmlNode tableNode, XmlNodeList fieldsNodeList) {
      StringBuilder strScript_robj = new StringBuilder();
      StringBuilder strScript_js = new StringBuilder();
      string strName = tableNode.Attributes["TblName"].Value;
      foreach (XmlNode fieldNode in fieldsNodeList) {
        string fldName = fieldNode.Attributes["FldName"].Value;
        if (BaseFuncLib.GetAttributeValue(fieldNode, "FldList").Equals("1")) {
          // This branch is taken when the table is its own nexus table. In that case the fields
          // named by the two nexus text attributes are skipped.
          if (strName.Equals(BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusTbl")))
          {
            // Both XPath lookups must find a Field node, or reading Attributes on the null result
            // throws. The lookups therefore require those text fields to exist under the table
            // node.
            if ((!fldName.Equals(tableNode.SelectSingleNode("./Field[@FldName='" + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusChildTextFld") + "']").Attributes["FldName"].Value)) && (!fldName.Equals(tableNode.SelectSingleNode("./Field[@FldName='" + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusParentTextFld") + "']").Attributes["FldName"].Value)))
            {
              // The child field gets the tree-expand view code and the only cell of each row. The
              // cell is filled from a variable named {table}_{field}_str.
              if (fldName.Equals(BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld"))) {
                strScript_robj.Append(ScriptSegment.GetTreeNExpandView(tableNode, fieldNode, 1));
                strScript_js.Append("\r\n");
                // The cell stays empty when the display string is null or empty. In that case no
                // CDATA section is added.
                strScript_js.Append("XmlElement newCell = xmldoc.CreateElement(\"cell\");\r\n");
                strScript_js.Append("if (!string.IsNullOrEmpty(" + strName + "_" + fldName + "_str))\r\n");
                strScript_js.Append("{\r\n");
                strScript_js.Append("   XmlCDataSection newCDATASection = xmldoc.CreateCDataSection(" + strName + "_" + fldName + "_str);\r\n");
                strScript_js.Append("   newCell.AppendChild(newCDATASection);\r\n");
                strScript_js.Append("}\r\n");
                strScript_js.Append("newRow.AppendChild(newCell);\r\n");
              }
              // The parent field adds list-mode view code to each row, but no cell.
              if (fldName.Equals(BaseFuncLib.GetAttributeValue(tableNode, "TblTreeParentFld"))) strScript_robj.Append(ScriptSegment.GetFieldView(tablesNodeList, tableNode, fieldsNodeList, fieldNode, 4, "list"));
            }
          }
          else
          {
            // This branch handles a separate nexus table. It matches the child and parent fields
            // the same way, without excluding the text fields.
            if (fldName.Equals(BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld"))) {
              strScript_robj.Append(ScriptSegment.GetTreeNExpandView(tableNode, fieldNode, 1));
              strScript_js.Append("\r\n");
              strScript_js.Append("XmlElement newCell = xmldoc.CreateElement(\"cell\");\r\n");
              strScript_js.Append("if (!string.IsNullOrEmpty(" + strName + "_" + fldName + "_str))\r\n");
              strScript_js.Append("{\r\n");
              strScript_js.Append("   XmlCDataSection newCDATASection = xmldoc.CreateCDataSection(" + strName + "_" + fldName + "_str);\r\n");
              strScript_js.Append("   newCell.AppendChild(newCDATASection);\r\n");
              strScript_js.Append("}\r\n");
              strScript_js.Append("newRow.AppendChild(newCell);\r\n");
            }
            if (fldName.Equals(BaseFuncLib.GetAttributeValue(tableNode, "TblTreeParentFld"))) strScript_robj.Append(ScriptSegment.GetFieldView(tablesNodeList, tableNode, fieldsNodeList, fieldNode, 4, "list"));
          }
        }
      }
      //生成文件
      StringBuilder strScript = new StringBuilder();
      // The handler header selects the OleDB connection type.
      strScript.Append(ScriptSegment.CreateAshxFileHeader(strName + "_Tree_Expand", DBConnType.OleDB));
      strScript.Append(ScriptSegment.CreateVarDef(tableNode, fieldsNodeList, 0));
      strScript.Append(ScriptSegment.CreateVarControlDef(tableNode, fieldsNodeList, 0));
      strScript.Append("  //建立向客户端传送数据的xml对象\r\n");
      strScript.Append("  XmlDocument xmldoc = new XmlDocument();\r\n");
      strScript.Append("  xmldoc.LoadXml(\"<result/>\");\r\n");
      // __id must parse as a decimal in invariant culture, or the handler throws. It is
      // reformatted before being placed unquoted into the SQL, so "007" becomes 7 and "12.50"
      // stays 12.50.
      strScript.Append("  string expand_id = decimal.Parse(context.Request[\"__id\"], System.Globalization.CultureInfo.InvariantCulture).ToString(System.Globalization.CultureInfo.InvariantCulture);\r\n");
      strScript.Append("  string expand_level = context.Request[\"__level\"];\r\n");
      strScript.Append("  int expand_intRecord = 1;\r\n");
      strScript.Append("  string expand_level_images = \"\";\r\n");
      strScript.Append("//创建前面的空白和连接图片\r\n");
      // Each "0" adds blank.gif and each "1" adds blankdots.gif; other entries and empty entries
      // add nothing. For example, "1,0" gives blankdots then blank. __level must be present,
      // because Split is called on it directly.
      strScript.Append("  foreach (string item in expand_level.Split(\",\".ToCharArray(),StringSplitOptions.RemoveEmptyEntries))\r\n");
      strScript.Append("  {\r\n");
      strScript.Append("      if (item.Equals(\"0\"))\r\n");
      strScript.Append("          expand_level_images += \"<img src=\\\"../images/blank.gif\\\" border=\\\"0\\\" align=\\\"absmiddle\\\" />\";\r\n");
      strScript.Append("      if (item.Equals(\"1\"))\r\n");
      strScript.Append("          expand_level_images += \"<img src=\\\"../images/blankdots.gif\\\" border=\\\"0\\\" align=\\\"absmiddle\\\" />\";\r\n");
      strScript.Append("  }\r\n");
      // With table Dept, nexus Org, text field Name, child field oid, nexus child field id and
      // parent field pid, the query is "select a.*,b.Name as display from Dept a, Org b where
      // a.oid= b.id and a.pid = 7". TblTreeNexusChildFld is read through Attributes directly, so
      // it must be present.
      strScript.Append("  string strSQL = \"select a.*,b." + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusChildTextFld") + " as display from " + strName + " a, " + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusTbl") + " b where a." + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld") + "= b." + tableNode.Attributes["TblTreeNexusChildFld"].Value + " and a." + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeParentFld") + " = \" + expand_id;\r\n");
      strScript.Append(string.Format("DataTable rs_{0} = DatasheetManage.ProgRunLib.GetTable(objConn, strSQL);\r\n", strName));
      // The collected per-field code runs once per child row before that row's XML element is
      // built.
      strScript.Append("  foreach(DataRow drCurr in rs_" + strName + ".Rows)\r\n");
      strScript.Append("  {\r\n");
      strScript.Append(strScript_robj.ToString());
      strScript.Append("      XmlElement newRow = xmldoc.CreateElement(\"row\");\r\n");
      strScript.Append(strScript_js.ToString());
      strScript.Append("\r\n");
      strScript.Append("      xmldoc.DocumentElement.AppendChild(newRow);\r\n");
      // expand_intRecord starts at 1 and increases after each row is appended.
      strScript.Append("      expand_intRecord = expand_intRecord + 1;\r\n");
      strScript.Append("  }\r\n");
      // When there are no children, the response is just an empty result element.
      strScript.Append("  context.Response.Write(xmldoc.OuterXml);\r\n");
      strScript.Append(ScriptSegment.CreateAshxFileFooter());
      BaseFuncLib.CreateFile(ProjectPath + @"\" + strName + "_Tree_Expand.ashx", strScript.ToString());
      OutBuilder.Append("生成文件:" + ProjectPath + @"\" + strName + "_Tree_Expand.ashx\r\n");
    }
  }
}
