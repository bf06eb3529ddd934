/*
 * Generates C# source text that, when the generated page runs, builds an HTML select element for
 * one table field into a string variable named after the table and field, followed by a script
 * block defining that select's change handler. Options come from a dictionary tree when the
 * control node has a DictCode, and otherwise from a linked database table queried through
 * ProgRunLib.GetTable. The emitted code relies on RootDictElement, objConn, a variable holding the
 * field's current value and a table_field_str string being declared by the code it is pasted into.
 * Every other field whose control names this field as its parent, and has no DictCode, contributes
 * linkage script to the handler body through GetLinkageClientScript, and
 * ScriptBuilder.Create_Linkage_Script is also called for it.
 */
using System;
using System.Web;
using System.Text;
using System.Linq;
using System.Data;
using System.Xml;
using System.Xml.Linq;
using System.Data.OleDb;
using Newtonsoft.Json;
using JALSALIA;
using JALSALIA.Dictionary;
using JALSALIA.Common;
using JALSALIA.JobSchedulers;
using JALSALIA.Users;
using JALSALIA.Extensions;
using JALSALIA.Workflow;
using System.Web.UI.WebControls;

namespace DatasheetManage
{
    public static partial class ScriptSegment
    {
        public static string GetSelect(XmlNodeList tablesNodeList, XmlNode tableNode, XmlNodeList fieldsNodeList, XmlNode fieldNode, XmlNode controlNode, int tabs, string strMode)
        {
            // Every emitted line is prefixed with this indentation so the fragment lines up with
            // the generated code it is inserted into.
            string strTabNumber = BaseFuncLib.CreateTabs(tabs);
            StringBuilder sb = new StringBuilder();
            // Reading .Value straight off the attribute indexer throws a NullReferenceException if
            // the table node has no TblName attribute, and likewise for FldName on the next line.
            var tableName = tableNode.Attributes["TblName"].Value;
            var fieldName = fieldNode.Attributes["FldName"].Value;
            // The suffix is appended to the generated locals DictParent and rs_, so several select
            // blocks emitted into one generated method do not clash, provided each call yields a
            // different value.
            var strTemp = BaseFuncLib.GetTempNumber();
            sb.Append(strTabNumber + "//" + tableName + "_" + fieldName + "\r\n");
            // The mode is lowercased before comparing, so "AddNew" matches. A mode that is neither
            // addnew nor edit skips option building entirely, and only the handler script below is
            // emitted, appended with += to a _str variable that must already exist.
            if (strMode.ToLower().Equals("addnew"))
            {
                // IsNullOrEmpty treats a missing DictCode and an empty one alike, and both fall
                // through to the linked-table branch.
                if (!String.IsNullOrEmpty(BaseFuncLib.GetAttributeValue(controlNode, "DictCode")))
                {
                    // With FldViewTag exactly "text" (case-sensitive), each option's value is the
                    // dictionary item's Value attribute; any other tag uses the item's ID
                    // attribute instead. Title is the visible text either way.
                    if (BaseFuncLib.GetAttributeValue(fieldNode, "FldViewTag").Equals("text"))
                    {
                        // The generated code loads the dictionary root lazily, so later select
                        // blocks in the same generated method reuse the already loaded tree.
                        sb.Append(strTabNumber + "if (RootDictElement == null)\r\n");
                        sb.Append(strTabNumber + "   RootDictElement = JALSALIA.Extensions.Dictionary.Items;\r\n");
                        // At run time this takes the first Item element anywhere in the tree, the
                        // root included, whose Code equals the configured DictCode; FirstOrDefault
                        // yields null when none matches.
                        sb.Append(strTabNumber + "var DictParent" + strTemp + " = RootDictElement.DescendantsAndSelf(\"Item\").Where(p=>p.Attribute(\"Code\").Value == \"" + controlNode.Attributes["DictCode"].Value + "\").FirstOrDefault();\r\n");
                        // Id and name are both table_field, so the posted form key matches the
                        // generated variable names. For table Orders and field Status the select
                        // is Orders_Status and its handler is Orders_Status_onchange, called with
                        // the new value wrapped in a one-element array.
                        sb.Append(strTabNumber + tableName + "_" + fieldName + "_str = \"<select id=\\\"" + tableName + "_" + fieldName + "\\\" name=\\\"" + tableName + "_" + fieldName + "\\\" style=\\\"width:200px\\\" onchange=\\\"" + tableName + "_" + fieldName + "_onchange(new Array(this.value));\\\">\";\r\n");
                        sb.Append(strTabNumber + "if (DictParent" + strTemp + " != null)");
                        sb.Append(strTabNumber + "{\r\n");
                        // Only direct child Item elements of the matched entry become options;
                        // deeper descendants are not listed.
                        sb.Append(strTabNumber + "   foreach (var _item in DictParent" + strTemp + ".Elements(\"Item\"))\r\n");
                        sb.Append(strTabNumber + "   {\r\n");
                        // The comparison is an exact string match against the variable named
                        // table_field holding the current value. Every item that matches is marked
                        // selected, so duplicate values would mark several.
                        sb.Append(strTabNumber + "       if (_item.Attribute(\"Value\").Value.Equals(" + tableName + "_" + fieldName + "))\r\n");
                        // Both the option value and its title are HTML-encoded, so markup
                        // characters in dictionary data appear as text in the page.
                        sb.Append(strTabNumber + "           " + tableName + "_" + fieldName + "_str += \"<option value=\\\"\" + System.Web.HttpUtility.HtmlEncode(_item.Attribute(\"Value\").Value) + \"\\\" selected=\\\"selected\\\">\" + System.Web.HttpUtility.HtmlEncode(_item.Attribute(\"Title\").Value) + \"</option>\";\r\n");
                        sb.Append(strTabNumber + "       else\r\n");
                        sb.Append(strTabNumber + "           " + tableName + "_" + fieldName + "_str += \"<option value=\\\"\" + System.Web.HttpUtility.HtmlEncode(_item.Attribute(\"Value\").Value) + \"\\\">\" + System.Web.HttpUtility.HtmlEncode(_item.Attribute(\"Title\").Value) + \"</option>\";\r\n");
                        sb.Append(strTabNumber + "   }\r\n");
                        sb.Append(strTabNumber + "}\r\n");
                        // The closing tag is appended even when no dictionary entry was found,
                        // which leaves an empty select.
                        sb.Append(strTabNumber + tableName + "_" + fieldName + "_str += \"</select>\";\r\n");
                    }
                    else
                    {
                        sb.Append(strTabNumber + "if (RootDictElement == null)\r\n");
                        sb.Append(strTabNumber + "   RootDictElement = JALSALIA.Extensions.Dictionary.Items;\r\n");
                        sb.Append(strTabNumber + "var DictParent" + strTemp + " = RootDictElement.DescendantsAndSelf(\"Item\").Where(p=>p.Attribute(\"Code\").Value == \"" + controlNode.Attributes["DictCode"].Value + "\").FirstOrDefault();\r\n");
                        sb.Append(strTabNumber + tableName + "_" + fieldName + "_str = \"<select id=\\\"" + tableName + "_" + fieldName + "\\\" name=\\\"" + tableName + "_" + fieldName + "\\\" style=\\\"width:200px\\\" onchange=\\\"" + tableName + "_" + fieldName + "_onchange(new Array(this.value));\\\">\";\r\n");
                        sb.Append(strTabNumber + "if (DictParent" + strTemp + " != null)");
                        sb.Append(strTabNumber + "{\r\n");
                        sb.Append(strTabNumber + "   foreach (var _item in DictParent" + strTemp + ".Elements(\"Item\"))\r\n");
                        sb.Append(strTabNumber + "   {\r\n");
                        // Same as the text branch, except the item's ID attribute is both the
                        // compared value and the submitted option value.
                        sb.Append(strTabNumber + "       if (_item.Attribute(\"ID\").Value.Equals(" + tableName + "_" + fieldName + "))\r\n");
                        sb.Append(strTabNumber + "           " + tableName + "_" + fieldName + "_str += \"<option value=\\\"\" + System.Web.HttpUtility.HtmlEncode(_item.Attribute(\"ID\").Value) + \"\\\" selected=\\\"selected\\\">\" + System.Web.HttpUtility.HtmlEncode(_item.Attribute(\"Title\").Value) + \"</option>\";\r\n");
                        sb.Append(strTabNumber + "       else\r\n");
                        sb.Append(strTabNumber + "           " + tableName + "_" + fieldName + "_str += \"<option value=\\\"\" + System.Web.HttpUtility.HtmlEncode(_item.Attribute(\"ID\").Value) + \"\\\">\" + System.Web.HttpUtility.HtmlEncode(_item.Attribute(\"Title\").Value) + \"</option>\";\r\n");
                        sb.Append(strTabNumber + "   }\r\n");
                        sb.Append(strTabNumber + "}\r\n");
                        sb.Append(strTabNumber + tableName + "_" + fieldName + "_str += \"</select>\";\r\n");
                    }
                }
                else
                {
                    // These control attributes describe the lookup table: the key column becomes
                    // the option value and the display column the option text.
                    string FldTagLnkTbl = BaseFuncLib.GetAttributeValue(controlNode, "FldTagLnkTbl");
                    string FldTagLnkFld = BaseFuncLib.GetAttributeValue(controlNode, "FldTagLnkFld");
                    string FldTagLnkDisplayFld = BaseFuncLib.GetAttributeValue(controlNode, "FldTagLnkDisplayFld");
                    string FldTagLnkOrderByFld = BaseFuncLib.GetAttributeValue(controlNode, "FldTagLnkOrderByFld");
                    string FldTagLnkOrderType = BaseFuncLib.GetAttributeValue(controlNode, "FldTagLnkOrderType");
                    string FldTagLnkFilterFld = BaseFuncLib.GetAttributeValue(controlNode, "FldTagLnkFilterFld");
                    // Ordering defaults to the key column, ascending. For example, with table
                    // Dept, key DeptID, display DeptName and no order attributes, the emitted
                    // query is "select DeptID,DeptName from Dept order by DeptID asc".
                    if (String.IsNullOrEmpty(FldTagLnkOrderByFld))
                        FldTagLnkOrderByFld = FldTagLnkFld;
                    if (String.IsNullOrEmpty(FldTagLnkOrderType))
                        FldTagLnkOrderType = "asc";

                    // The query runs when the generated page runs, not now, using the objConn
                    // connection from the surrounding generated code. The column and table names
                    // are spliced into the SQL text as configured.
                    sb.Append(strTabNumber + "DataTable rs_" + strTemp + " = DatasheetManage.ProgRunLib.GetTable(objConn, \"select " + FldTagLnkFld + "," + FldTagLnkDisplayFld + " from " + FldTagLnkTbl + " order by " + FldTagLnkOrderByFld + " " + FldTagLnkOrderType + "\");\r\n");
                    sb.Append(strTabNumber + tableName + "_" + fieldName + "_str = \"<select id=\\\"" + tableName + "_" + fieldName + "\\\" name=\\\"" + tableName + "_" + fieldName + "\\\" style=\\\"width:200px\\\" onchange=\\\"" + tableName + "_" + fieldName + "_onchange(new Array(this.value));\\\">\";\r\n");
                    sb.Append(strTabNumber + "foreach(DataRow dr in rs_" + strTemp + ".Rows)\r\n");
                    sb.Append(strTabNumber + "{\r\n");
                    // Each row's key is converted with ToString and compared with the current
                    // value, so numeric keys match their string form; a DBNull key becomes an
                    // empty string.
                    sb.Append(strTabNumber + "   if (dr[\"" + FldTagLnkFld + "\"].ToString().Equals(" + tableName + "_" + fieldName + "))\r\n");
                    sb.Append(strTabNumber + "       " + tableName + "_" + fieldName + "_str += \"<option value=\\\"\" + System.Web.HttpUtility.HtmlEncode(dr[\"" + FldTagLnkFld + "\"].ToString()) + \"\\\" selected=\\\"selected\\\">\" + System.Web.HttpUtility.HtmlEncode(dr[\"" + FldTagLnkDisplayFld + "\"].ToString()) + \"</option>\";\r\n");
                    sb.Append(strTabNumber + "   else\r\n");
                    sb.Append(strTabNumber + "       " + tableName + "_" + fieldName + "_str += \"<option value=\\\"\" + System.Web.HttpUtility.HtmlEncode(dr[\"" + FldTagLnkFld + "\"].ToString()) + \"\\\">\" + System.Web.HttpUtility.HtmlEncode(dr[\"" + FldTagLnkDisplayFld + "\"].ToString()) + \"</option>\";\r\n");
                    sb.Append(strTabNumber + "}\r\n");
                    sb.Append(strTabNumber + tableName + "_" + fieldName + "_str += \"</select>\";\r\n");
                    // The generated code drops its reference to the DataTable once the options are
                    // built.
                    sb.Append(strTabNumber + "    rs_" + strTemp + " = null;\r\n");
                }
            }
            else if (strMode.ToLower().Equals("edit"))
            {
                // The edit branch emits text identical to addnew, so any change to one branch has
                // to be repeated in the other to keep both modes consistent.
                if (!String.IsNullOrEmpty(BaseFuncLib.GetAttributeValue(controlNode, "DictCode")))
                {
                    if (BaseFuncLib.GetAttributeValue(fieldNode, "FldViewTag").Equals("text"))
                    {
                        sb.Append(strTabNumber + "if (RootDictElement == null)\r\n");
                        sb.Append(strTabNumber + "   RootDictElement = JALSALIA.Extensions.Dictionary.Items;\r\n");
                        sb.Append(strTabNumber + "var DictParent" + strTemp + " = RootDictElement.DescendantsAndSelf(\"Item\").Where(p=>p.Attribute(\"Code\").Value == \"" + controlNode.Attributes["DictCode"].Value + "\").FirstOrDefault();\r\n");
                        sb.Append(strTabNumber + tableName + "_" + fieldName + "_str = \"<select id=\\\"" + tableName + "_" + fieldName + "\\\" name=\\\"" + tableName + "_" + fieldName + "\\\" style=\\\"width:200px\\\" onchange=\\\"" + tableName + "_" + fieldName + "_onchange(new Array(this.value));\\\">\";\r\n");
                        sb.Append(strTabNumber + "if (DictParent" + strTemp + " != null)");
                        sb.Append(strTabNumber + "{\r\n");
                        sb.Append(strTabNumber + "   foreach (var _item in DictParent" + strTemp + ".Elements(\"Item\"))\r\n");
                        sb.Append(strTabNumber + "   {\r\n");
                        sb.Append(strTabNumber + "       if (_item.Attribute(\"Value\").Value.Equals(" + tableName + "_" + fieldName + "))\r\n");
                        sb.Append(strTabNumber + "           " + tableName + "_" + fieldName + "_str += \"<option value=\\\"\" + System.Web.HttpUtility.HtmlEncode(_item.Attribute(\"Value\").Value) + \"\\\" selected=\\\"selected\\\">\" + System.Web.HttpUtility.HtmlEncode(_item.Attribute(\"Title\").Value) + \"</option>\";\r\n");
                        sb.Append(strTabNumber + "       else\r\n");
                        sb.Append(strTabNumber + "           " + tableName + "_" + fieldName + "_str += \"<option value=\\\"\" + System.Web.HttpUtility.HtmlEncode(_item.Attribute(\"Value\").Value) + \"\\\">\" + System.Web.HttpUtility.HtmlEncode(_item.Attribute(\"Title\").Value) + \"</option>\";\r\n");
                        sb.Append(strTabNumber + "   }\r\n");
                        sb.Append(strTabNumber + "}\r\n");
                        sb.Append(strTabNumber + tableName + "_" + fieldName + "_str += \"</select>\";\r\n");
                    }
                    else
                    {
                        sb.Append(strTabNumber + "if (RootDictElement == null)\r\n");
                        sb.Append(strTabNumber + "   RootDictElement = JALSALIA.Extensions.Dictionary.Items;\r\n");
                        sb.Append(strTabNumber + "var DictParent" + strTemp + " = RootDictElement.DescendantsAndSelf(\"Item\").Where(p=>p.Attribute(\"Code\").Value == \"" + controlNode.Attributes["DictCode"].Value + "\").FirstOrDefault();\r\n");
                        sb.Append(strTabNumber + tableName + "_" + fieldName + "_str = \"<select id=\\\"" + tableName + "_" + fieldName + "\\\" name=\\\"" + tableName + "_" + fieldName + "\\\" style=\\\"width:200px\\\" onchange=\\\"" + tableName + "_" + fieldName + "_onchange(new Array(this.value));\\\">\";\r\n");
                        sb.Append(strTabNumber + "if (DictParent" + strTemp + " != null)");
                        sb.Append(strTabNumber + "{\r\n");
                        sb.Append(strTabNumber + "   foreach (var _item in DictParent" + strTemp + ".Elements(\"Item\"))\r\n");
                        sb.Append(strTabNumber + "   {\r\n");
                        sb.Append(strTabNumber + "       if (_item.Attribute(\"ID\").Value.Equals(" + tableName + "_" + fieldName + "))\r\n");
                        sb.Append(strTabNumber + "           " + tableName + "_" + fieldName + "_str += \"<option value=\\\"\" + System.Web.HttpUtility.HtmlEncode(_item.Attribute(\"ID\").Value) + \"\\\" selected=\\\"selected\\\">\" + System.Web.HttpUtility.HtmlEncode(_item.Attribute(\"Title\").Value) + \"</option>\";\r\n");
                        sb.Append(strTabNumber + "       else\r\n");
                        sb.Append(strTabNumber + "           " + tableName + "_" + fieldName + "_str += \"<option value=\\\"\" + System.Web.HttpUtility.HtmlEncode(_item.Attribute(\"ID\").Value) + \"\\\">\" + System.Web.HttpUtility.HtmlEncode(_item.Attribute(\"Title\").Value) + \"</option>\";\r\n");
                        sb.Append(strTabNumber + "   }\r\n");
                        sb.Append(strTabNumber + "}\r\n");
                        sb.Append(strTabNumber + tableName + "_" + fieldName + "_str += \"</select>\";\r\n");
                    }
                }
                else
                {
                    // Same lookup-table attributes and defaults as the addnew branch.
                    string FldTagLnkTbl = BaseFuncLib.GetAttributeValue(controlNode, "FldTagLnkTbl");
                    string FldTagLnkFld = BaseFuncLib.GetAttributeValue(controlNode, "FldTagLnkFld");
                    string FldTagLnkDisplayFld = BaseFuncLib.GetAttributeValue(controlNode, "FldTagLnkDisplayFld");
                    string FldTagLnkOrderByFld = BaseFuncLib.GetAttributeValue(controlNode, "FldTagLnkOrderByFld");
                    string FldTagLnkOrderType = BaseFuncLib.GetAttributeValue(controlNode, "FldTagLnkOrderType");
                    string FldTagLnkFilterFld = BaseFuncLib.GetAttributeValue(controlNode, "FldTagLnkFilterFld");
                    if (String.IsNullOrEmpty(FldTagLnkOrderByFld))
                        FldTagLnkOrderByFld = FldTagLnkFld;
                    if (String.IsNullOrEmpty(FldTagLnkOrderType))
                        FldTagLnkOrderType = "asc";

                    sb.Append(strTabNumber + "DataTable rs_" + strTemp + " = DatasheetManage.ProgRunLib.GetTable(objConn, \"select " + FldTagLnkFld + "," + FldTagLnkDisplayFld + " from " + FldTagLnkTbl + " order by " + FldTagLnkOrderByFld + " " + FldTagLnkOrderType + "\");\r\n");
                    sb.Append(strTabNumber + tableName + "_" + fieldName + "_str = \"<select id=\\\"" + tableName + "_" + fieldName + "\\\" name=\\\"" + tableName + "_" + fieldName + "\\\" style=\\\"width:200px\\\" onchange=\\\"" + tableName + "_" + fieldName + "_onchange(new Array(this.value));\\\">\";\r\n");
                    sb.Append(strTabNumber + "foreach(DataRow dr in rs_" + strTemp + ".Rows)\r\n");
                    sb.Append(strTabNumber + "{\r\n");
                    sb.Append(strTabNumber + "   if (dr[\"" + FldTagLnkFld + "\"].ToString().Equals(" + tableName + "_" + fieldName + "))\r\n");
                    sb.Append(strTabNumber + "       " + tableName + "_" + fieldName + "_str += \"<option value=\\\"\" + System.Web.HttpUtility.HtmlEncode(dr[\"" + FldTagLnkFld + "\"].ToString()) + \"\\\" selected=\\\"selected\\\">\" + System.Web.HttpUtility.HtmlEncode(dr[\"" + FldTagLnkDisplayFld + "\"].ToString()) + \"</option>\";\r\n");
                    sb.Append(strTabNumber + "   else\r\n");
                    sb.Append(strTabNumber + "       " + tableName + "_" + fieldName + "_str += \"<option value=\\\"\" + System.Web.HttpUtility.HtmlEncode(dr[\"" + FldTagLnkFld + "\"].ToString()) + \"\\\">\" + System.Web.HttpUtility.HtmlEncode(dr[\"" + FldTagLnkDisplayFld + "\"].ToString()) + \"</option>\";\r\n");
                    sb.Append(strTabNumber + "}\r\n");
                    sb.Append(strTabNumber + tableName + "_" + fieldName + "_str += \"</select>\";\r\n");
                    sb.Append(strTabNumber + "    rs_" + strTemp + " = null;\r\n");
                }
            }
            sb.Append(strTabNumber + "\r\n");
            // The script block is appended to the same string right after the select, so the page
            // receives the select followed by the handler definition.
            sb.Append(strTabNumber + tableName + "_" + fieldName + "_str +=\"\\r\\n\\r\\n\";\r\n");
            sb.Append(strTabNumber + tableName + "_" + fieldName + "_str +=\"<script>\\r\\n\";\r\n");
            // The script body is wrapped in HTML comment markers inside the script tag.
            sb.Append(strTabNumber + tableName + "_" + fieldName + "_str +=\"<!--\\r\\n\";\r\n");
            // This function name must stay identical to the onchange attribute emitted with the
            // select, or the change event calls an undefined function.
            sb.Append(strTabNumber + tableName + "_" + fieldName + "_str +=\"function " + tableName + "_" + fieldName + "_onchange(obj)\\r\\n\";\r\n");
            sb.Append(strTabNumber + tableName + "_" + fieldName + "_str +=\"{\\r\\n\";\r\n");
            // Every field of the table is scanned to find the controls that depend on this field.
            foreach (XmlNode item in fieldsNodeList)
            {
                // For each field, the Control child whose type attribute equals that field's
                // FldHtmlTag in lowercase is selected.
                XmlNode _Control = item.SelectSingleNode("./Control[@type='" + BaseFuncLib.GetAttributeValue(item, "FldHtmlTag").ToLower() + "']");
                // The parent reference is compared with the bare field name, not the
                // table-qualified one, and case-sensitively.
                if (BaseFuncLib.GetAttributeValue(_Control, "FldParentFld").Equals(fieldName))
                {
                    // Only dependent controls without a DictCode get linkage script here;
                    // dictionary-backed children are skipped.
                    if (String.IsNullOrEmpty(BaseFuncLib.GetAttributeValue(_Control, "DictCode")))
                    {
                        // The linkage script for the child is inserted inside the handler body,
                        // between the opening and closing braces emitted around this loop.
                        sb.Append(GetLinkageClientScript(tableNode, fieldNode, item, tabs));
                        // This call's return value is not used here; it is made once for each
                        // qualifying child field.
                        ScriptBuilder.Create_Linkage_Script(tableNode, fieldNode, item);
                    }
                }
            }
            // The function is closed even when no children were found, leaving an empty handler so
            // the select's onchange call still finds a defined function.
            sb.Append(strTabNumber + tableName + "_" + fieldName + "_str += \"}\\r\\n\";\r\n");
            sb.Append(strTabNumber + tableName + "_" + fieldName + "_str += \"-->\\r\\n\";\r\n");
            sb.Append(strTabNumber + tableName + "_" + fieldName + "_str += \"</script>\\r\\n\";\r\n");

            // Returns the complete emitted fragment: the marker comment, the option-building code
            // when the mode matched, and the appended handler script.
            return sb.ToString();
        }
    }
}
