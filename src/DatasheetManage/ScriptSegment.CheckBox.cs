/*
 * Builds C# source text that, once placed in a generated page, renders one table field as a group
 * of HTML checkboxes and appends client script for it. The generated code appends to a variable
 * named after the table and field plus "_str", and decides which boxes start checked from that
 * field's current comma-separated value. Options come from a code dictionary when the control has
 * a DictCode, and otherwise from a lookup table queried over objConn. After the options, two
 * script functions are emitted: onchange, whose body is filled with linkage script for each field
 * whose control names this field as its parent, and onclick, which gathers the checked values and
 * passes them to onchange. The emitted text expects RootDictElement, objConn and the field's value
 * and "_str" variables to already exist in the scope it is pasted into.
 */
using System;
using System.Data;
using System.Xml;
using System.Xml.Linq;
using System.Text;
using System.Collections.Generic;
using System.Web;

using System.Xml.XPath;
using System.Xml.Xsl;


/* *
 * 功能：脚本片段处理类
 * */
namespace DatasheetManage
{
    public static partial class ScriptSegment
    {

        //设置单一选择字段属性(以checkbox方式显示)
        public static string GetCheckBox(XmlNodeList tablesNodeList, XmlNode tableNode, XmlNodeList fieldsNodeList, XmlNode fieldNode,
            XmlNode controlNode, int tabs, string strMode)
        {
            // Collects every generated line; each line is prefixed with strTabs and ends with CRLF
            // so the result can be pasted into the generated method at the caller's indentation.
            StringBuilder scriptString = new StringBuilder();
            // TblName and FldName are read through the attribute indexer and then .Value, so a
            // table or field node without them throws a NullReferenceException here instead of
            // yielding empty names.
            string strTblName = tableNode.Attributes["TblName"].Value;
            // The pair is joined as Tbl_Fld throughout; for table Orders and field Tags that is
            // Orders_Tags, which serves as the generated C# variable holding the current value,
            // the HTML id and name of every box, and the prefix of the script functions.
            string strFldName = fieldNode.Attributes["FldName"].Value;
            string strTabs = BaseFuncLib.CreateTabs(tabs);
            // The suffix is appended to the generated locals DictParent and rs_, so two segments
            // pasted into one generated method declare different names as long as each call yields
            // a different number.
            string strTempNumber = BaseFuncLib.GetTempNumber();
            // Emits a marker comment naming the field so the segment can be found in the generated
            // source.
            scriptString.Append(strTabs + "//" + strTblName + "_" + strFldName + "\r\n");
            // The mode is lower-cased before comparing, so "AddNew" and "addnew" behave alike; a
            // mode other than addnew or edit emits no option markup at all, only the script tail
            // that follows the two branches.
            if (strMode.ToLower().Equals("addnew"))
            {
                // A non-empty DictCode on the control selects the dictionary source; an empty or
                // missing one falls through to the lookup-table query below.
                if (!String.IsNullOrEmpty(BaseFuncLib.GetAttributeValue(controlNode, "DictCode")))
                {
                    // FldViewTag "text" makes each box carry the dictionary item's Value
                    // attribute; any other value, including empty, makes it carry the item's ID
                    // attribute. The test is case-sensitive.
                    if (BaseFuncLib.GetAttributeValue(fieldNode, "FldViewTag").Equals("text"))
                    {
                        // RootDictElement is filled only when still null in the generated code, so
                        // several checkbox segments in one method share one load of the dictionary
                        // items.
                        scriptString.Append(strTabs + "if (RootDictElement == null)\r\n");
                        scriptString.Append(strTabs + "   RootDictElement = JALSALIA.Extensions.Dictionary.Items;\r\n");
                        // Finds the first Item, the root included, whose Code equals the control's
                        // DictCode; that item's direct Item children become the options. If no
                        // item matches, the generated null test below emits no boxes.
                        scriptString.Append(strTabs + "var DictParent" + strTempNumber + " = RootDictElement.DescendantsAndSelf(\"Item\").Where(p=>p.Attribute(\"Code\").Value == \""
                            + controlNode.Attributes["DictCode"].Value + "\").FirstOrDefault();\r\n");
                        scriptString.Append(strTabs + "if (DictParent" + strTempNumber + " != null)\r\n");
                        scriptString.Append(strTabs + "{\r\n");
                        scriptString.Append(strTabs + "\tforeach (var _item in DictParent" + strTempNumber + ".Elements(\"Item\"))\r\n");
                        scriptString.Append(strTabs + "\t{\r\n");
                        scriptString.Append(strTabs + "\t    bool f = false;\r\n");
                        // An empty or null current value leaves every box unchecked.
                        scriptString.Append(strTabs + "\t    if (!string.IsNullOrEmpty(" + strTblName + "_" + strFldName + "))\r\n");
                        scriptString.Append(strTabs + "\t    {\r\n");
                        // Both sides are wrapped in commas so only whole entries match: a value
                        // "3,12" becomes ",3,12,", and for item "1" the search for ",1," fails, so
                        // "1" is not taken as part of "12", while ",12," is found.
                        scriptString.Append(strTabs + "\t        if ((\",\" + " + strTblName + "_" + strFldName + " + \",\").IndexOf(\",\" + _item.Attribute(\"Value\").Value + \",\") >= 0)\r\n");
                        scriptString.Append(strTabs + "\t            f = true;\r\n");
                        scriptString.Append(strTabs + "\t    }\r\n");
                        scriptString.Append(strTabs + "\t    if (f)\r\n");
                        // Checked variant; the triple-escaped quotes become escaped quotes in the
                        // generated C# and plain quotes in the HTML. The box label is the item's
                        // Title, and clicking calls the field's onclick function with the box
                        // itself.
                        scriptString.Append(strTabs + "\t        " + strTblName + "_" + strFldName + "_str += \"<input type=\\\"checkbox\\\" id=\\\"" + strTblName + "_" + strFldName + "\\\" name=\\\"" + strTblName + "_" + strFldName + "\\\" value=\\\"\" + _item.Attribute(\"Value\").Value + \"\\\" checked=\\\"checked\\\" onclick=\\\"" + strTblName + "_" + strFldName + "_onclick(this);\\\" /><span>\" + _item.Attribute(\"Title\").Value + \"</span>\";\r\n");
                        scriptString.Append(strTabs + "\t    else\r\n");
                        scriptString.Append(strTabs + "\t        " + strTblName + "_" + strFldName + "_str += \"<input type=\\\"checkbox\\\" id=\\\"" + strTblName + "_" + strFldName + "\\\" name=\\\"" + strTblName + "_" + strFldName + "\\\" value=\\\"\" + _item.Attribute(\"Value\").Value + \"\\\" onclick=\\\"" + strTblName + "_" + strFldName + "_onclick(this);\\\" /><span>\" + _item.Attribute(\"Title\").Value + \"</span>\";\r\n");
                        scriptString.Append(strTabs + "\t}\r\n");
                        scriptString.Append(strTabs + "}\r\n");
                    }
                    else
                    {
                        // Same generated dictionary walk as the text branch, except that matching
                        // and box values use each item's ID attribute.
                        scriptString.Append(strTabs + "if (RootDictElement == null)\r\n");
                        scriptString.Append(strTabs + "   RootDictElement = JALSALIA.Extensions.Dictionary.Items;\r\n");
                        scriptString.Append(strTabs + "var DictParent" + strTempNumber + " = RootDictElement.DescendantsAndSelf(\"Item\").Where(p=>p.Attribute(\"Code\").Value == \""
                            + controlNode.Attributes["DictCode"].Value + "\").FirstOrDefault();\r\n");
                        scriptString.Append(strTabs + "if (DictParent" + strTempNumber + " != null)\r\n");
                        scriptString.Append(strTabs + "{\r\n");
                        scriptString.Append(strTabs + "\tforeach (var _item in DictParent" + strTempNumber + ".Elements(\"Item\"))\r\n");
                        scriptString.Append(strTabs + "\t{\r\n");
                        scriptString.Append(strTabs + "\t    bool f = false;\r\n");
                        scriptString.Append(strTabs + "\t    if (!string.IsNullOrEmpty(" + strTblName + "_" + strFldName + "))\r\n");
                        scriptString.Append(strTabs + "\t    {\r\n");
                        // Matches the current value's comma-separated entries against the item's
                        // ID, with the same comma wrapping as the Value branch.
                        scriptString.Append(strTabs + "\t        if ((\",\" + " + strTblName + "_" + strFldName + " + \",\").IndexOf(\",\" + _item.Attribute(\"ID\").Value + \",\") >= 0)\r\n");
                        scriptString.Append(strTabs + "\t            f = true;\r\n");
                        scriptString.Append(strTabs + "\t    }\r\n");
                        scriptString.Append(strTabs + "\t    if (f)\r\n");
                        // Checked variant keyed on ID; the unchecked variant below differs only by
                        // lacking checked="checked".
                        scriptString.Append(strTabs + "\t        " + strTblName + "_" + strFldName + "_str += \"<input type=\\\"checkbox\\\" id=\\\"" + strTblName + "_" + strFldName + "\\\" name=\\\"" + strTblName + "_" + strFldName + "\\\" value=\\\"\" + _item.Attribute(\"ID\").Value + \"\\\" checked=\\\"checked\\\" onclick=\\\"" + strTblName + "_" + strFldName + "_onclick(this);\\\" /><span>\" + _item.Attribute(\"Title\").Value + \"</span>\";\r\n");
                        scriptString.Append(strTabs + "\t    else\r\n");
                        scriptString.Append(strTabs + "\t        " + strTblName + "_" + strFldName + "_str += \"<input type=\\\"checkbox\\\" id=\\\"" + strTblName + "_" + strFldName + "\\\" name=\\\"" + strTblName + "_" + strFldName + "\\\" value=\\\"\" + _item.Attribute(\"ID\").Value + \"\\\" onclick=\\\"" + strTblName + "_" + strFldName + "_onclick(this);\\\" /><span>\" + _item.Attribute(\"Title\").Value + \"</span>\";\r\n");
                        scriptString.Append(strTabs + "\t}\r\n");
                        scriptString.Append(strTabs + "}\r\n");
                    }
                }
                else
                {
                    // Lookup-table settings of the control: source table, value field, display
                    // field, ordering and a filter field.
                    string strLookupTable = BaseFuncLib.GetAttributeValue(controlNode, "FldTagLnkTbl");
                    string strLookupField = BaseFuncLib.GetAttributeValue(controlNode, "FldTagLnkFld");
                    string strLookupDisplayField = BaseFuncLib.GetAttributeValue(controlNode, "FldTagLnkDisplayFld");
                    string strOrderByField = BaseFuncLib.GetAttributeValue(controlNode, "FldTagLnkOrderByFld");
                    string strOrderType = BaseFuncLib.GetAttributeValue(controlNode, "FldTagLnkOrderType");
                    string strFilterField = BaseFuncLib.GetAttributeValue(controlNode, "FldTagLnkFilterFld");

                    // With no ordering given, rows are ordered by the value field, ascending; for
                    // example an empty FldTagLnkOrderByFld with FldTagLnkFld DeptID gives "order
                    // by DeptID asc".
                    if (String.IsNullOrEmpty(strOrderByField)) strOrderByField = strLookupField;
                    if (String.IsNullOrEmpty(strOrderType)) strOrderType = "asc";

                    // Emits a statement that runs the query at page run time; with table Dept,
                    // value field DeptID and display field DeptName it produces GetTable(objConn,
                    // "select DeptID,DeptName from Dept order by DeptID asc"). The setting values
                    // are copied into the SQL text as they are.
                    scriptString.Append(string.Format("{0}DataTable rs_{1} = DatasheetManage.ProgRunLib.GetTable(objConn, {2});\r\n", strTabs, strTempNumber, "\"select " + strLookupField + "," + strLookupDisplayField + " from "
                         + strLookupTable + " order by " + strOrderByField + " " + strOrderType + "\""));
                    scriptString.Append(strTabs + "foreach(DataRow dr in rs_" + strTempNumber + ".Rows)\r\n");
                    scriptString.Append(strTabs + "{\r\n");
                    scriptString.Append(strTabs + "   bool f = false;\r\n");
                    scriptString.Append(strTabs + "   if (!string.IsNullOrEmpty(" + strTblName + "_" + strFldName + "))\r\n");
                    scriptString.Append(strTabs + "\t{\r\n");
                    // Each row's value field, converted with ToString, is tested against the
                    // comma-wrapped current value in the same way as the dictionary branches.
                    scriptString.Append(strTabs + "\t    if ((\",\" + " + strTblName + "_" + strFldName + " + \",\").IndexOf(\",\" + dr[\"" + strLookupField + "\"].ToString() + \",\") >= 0)\r\n");
                    scriptString.Append(strTabs + "\t            f = true;\r\n");
                    scriptString.Append(strTabs + "\t    }\r\n");
                    scriptString.Append(strTabs + "\t    if (f)\r\n");
                    // Box value comes from the lookup value field and the label from the display
                    // field, so both columns must be in the select list above.
                    scriptString.Append(strTabs + "\t        " + strTblName + "_" + strFldName + "_str += \"<input type=\\\"checkbox\\\" id=\\\"" + strTblName + "_" + strFldName + "\\\" name=\\\"" + strTblName + "_" + strFldName + "\\\" value=\\\"\" + dr[\"" + strLookupField + "\"].ToString() + \"\\\" checked=\\\"checked\\\" onclick=\\\"" + strTblName + "_" + strFldName + "_onclick(this);\\\" /><span>\" + dr[\"" + strLookupDisplayField + "\"].ToString() + \"</span>\";\r\n");
                    scriptString.Append(strTabs + "\t    else\r\n");
                    scriptString.Append(strTabs + "\t        " + strTblName + "_" + strFldName + "_str += \"<input type=\\\"checkbox\\\" id=\\\"" + strTblName + "_" + strFldName + "\\\" name=\\\"" + strTblName + "_" + strFldName + "\\\" value=\\\"\" + dr[\"" + strLookupField + "\"].ToString() + \"\\\" onclick=\\\"" + strTblName + "_" + strFldName + "_onclick(this);\\\" /><span>\" + dr[\"" + strLookupDisplayField + "\"].ToString() + \"</span>\";\r\n");
                    scriptString.Append(strTabs + "}\r\n");
                    // Drops the generated table reference once every row has produced its box.
                    scriptString.Append(strTabs + "rs_" + strTempNumber + " = null;\r\n");
                }
            }
            else if (strMode.ToLower().Equals("edit"))
            {
                // Edit mode emits the same generated code as addnew, branch for branch, so in both
                // modes the boxes start checked from whatever the field variable holds when the
                // page runs.
                if (!String.IsNullOrEmpty(BaseFuncLib.GetAttributeValue(controlNode, "DictCode")))
                {
                    if (BaseFuncLib.GetAttributeValue(fieldNode, "FldViewTag").Equals("text"))
                    {
                        scriptString.Append(strTabs + "if (RootDictElement == null)\r\n");
                        scriptString.Append(strTabs + "   RootDictElement = JALSALIA.Extensions.Dictionary.Items;\r\n");
                        // Same dictionary lookup by Code as in addnew; only the first matching
                        // item is used.
                        scriptString.Append(strTabs + "var DictParent" + strTempNumber + " = RootDictElement.DescendantsAndSelf(\"Item\").Where(p=>p.Attribute(\"Code\").Value == \""
                            + controlNode.Attributes["DictCode"].Value + "\").FirstOrDefault();\r\n");
                        scriptString.Append(strTabs + "if (DictParent" + strTempNumber + " != null)\r\n");
                        scriptString.Append(strTabs + "{\r\n");
                        scriptString.Append(strTabs + "\tforeach (var _item in DictParent" + strTempNumber + ".Elements(\"Item\"))\r\n");
                        scriptString.Append(strTabs + "\t{\r\n");
                        scriptString.Append(strTabs + "\t    bool f = false;\r\n");
                        scriptString.Append(strTabs + "\t    if (!string.IsNullOrEmpty(" + strTblName + "_" + strFldName + "))\r\n");
                        scriptString.Append(strTabs + "\t    {\r\n");
                        scriptString.Append(strTabs + "\t        if ((\",\" + " + strTblName + "_" + strFldName + " + \",\").IndexOf(\",\" + _item.Attribute(\"Value\").Value + \",\") >= 0)\r\n");
                        scriptString.Append(strTabs + "\t            f = true;\r\n");
                        scriptString.Append(strTabs + "\t    }\r\n");
                        scriptString.Append(strTabs + "\t    if (f)\r\n");
                        scriptString.Append(strTabs + "\t        " + strTblName + "_" + strFldName + "_str += \"<input type=\\\"checkbox\\\" id=\\\"" + strTblName + "_" + strFldName + "\\\" name=\\\"" + strTblName + "_" + strFldName + "\\\" value=\\\"\" + _item.Attribute(\"Value\").Value + \"\\\" checked=\\\"checked\\\" onclick=\\\"" + strTblName + "_" + strFldName + "_onclick(this);\\\" /><span>\" + _item.Attribute(\"Title\").Value + \"</span>\";\r\n");
                        scriptString.Append(strTabs + "\t    else\r\n");
                        scriptString.Append(strTabs + "\t        " + strTblName + "_" + strFldName + "_str += \"<input type=\\\"checkbox\\\" id=\\\"" + strTblName + "_" + strFldName + "\\\" name=\\\"" + strTblName + "_" + strFldName + "\\\" value=\\\"\" + _item.Attribute(\"Value\").Value + \"\\\" onclick=\\\"" + strTblName + "_" + strFldName + "_onclick(this);\\\" /><span>\" + _item.Attribute(\"Title\").Value + \"</span>\";\r\n");
                        scriptString.Append(strTabs + "\t}\r\n");
                        scriptString.Append(strTabs + "}\r\n");
                    }
                    else
                    {
                        scriptString.Append(strTabs + "if (RootDictElement == null)\r\n");
                        scriptString.Append(strTabs + "   RootDictElement = JALSALIA.Extensions.Dictionary.Items;\r\n");
                        // ID-keyed dictionary branch for edit, identical to the addnew one.
                        scriptString.Append(strTabs + "var DictParent" + strTempNumber + " = RootDictElement.DescendantsAndSelf(\"Item\").Where(p=>p.Attribute(\"Code\").Value == \""
                            + controlNode.Attributes["DictCode"].Value + "\").FirstOrDefault();\r\n");
                        scriptString.Append(strTabs + "if (DictParent" + strTempNumber + " != null)\r\n");
                        scriptString.Append(strTabs + "{\r\n");
                        scriptString.Append(strTabs + "\tforeach (var _item in DictParent" + strTempNumber + ".Elements(\"Item\"))\r\n");
                        scriptString.Append(strTabs + "\t{\r\n");
                        scriptString.Append(strTabs + "\t    bool f = false;\r\n");
                        scriptString.Append(strTabs + "\t    if (!string.IsNullOrEmpty(" + strTblName + "_" + strFldName + "))\r\n");
                        scriptString.Append(strTabs + "\t    {\r\n");
                        scriptString.Append(strTabs + "\t        if ((\",\" + " + strTblName + "_" + strFldName + " + \",\").IndexOf(\",\" + _item.Attribute(\"ID\").Value + \",\") >= 0)\r\n");
                        scriptString.Append(strTabs + "\t            f = true;\r\n");
                        scriptString.Append(strTabs + "\t    }\r\n");
                        scriptString.Append(strTabs + "\t    if (f)\r\n");
                        scriptString.Append(strTabs + "\t        " + strTblName + "_" + strFldName + "_str += \"<input type=\\\"checkbox\\\" id=\\\"" + strTblName + "_" + strFldName + "\\\" name=\\\"" + strTblName + "_" + strFldName + "\\\" value=\\\"\" + _item.Attribute(\"ID\").Value + \"\\\" checked=\\\"checked\\\" onclick=\\\"" + strTblName + "_" + strFldName + "_onclick(this);\\\" /><span>\" + _item.Attribute(\"Title\").Value + \"</span>\";\r\n");
                        scriptString.Append(strTabs + "\t    else\r\n");
                        scriptString.Append(strTabs + "\t        " + strTblName + "_" + strFldName + "_str += \"<input type=\\\"checkbox\\\" id=\\\"" + strTblName + "_" + strFldName + "\\\" name=\\\"" + strTblName + "_" + strFldName + "\\\" value=\\\"\" + _item.Attribute(\"ID\").Value + \"\\\" onclick=\\\"" + strTblName + "_" + strFldName + "_onclick(this);\\\" /><span>\" + _item.Attribute(\"Title\").Value + \"</span>\";\r\n");
                        scriptString.Append(strTabs + "\t}\r\n");
                        scriptString.Append(strTabs + "}\r\n");
                    }
                }
                else
                {
                    string strLookupTable = BaseFuncLib.GetAttributeValue(controlNode, "FldTagLnkTbl");
                    string strLookupField = BaseFuncLib.GetAttributeValue(controlNode, "FldTagLnkFld");
                    string strLookupDisplayField = BaseFuncLib.GetAttributeValue(controlNode, "FldTagLnkDisplayFld");
                    string strOrderByField = BaseFuncLib.GetAttributeValue(controlNode, "FldTagLnkOrderByFld");
                    string strOrderType = BaseFuncLib.GetAttributeValue(controlNode, "FldTagLnkOrderType");
                    string strFilterField = BaseFuncLib.GetAttributeValue(controlNode, "FldTagLnkFilterFld");

                    if (String.IsNullOrEmpty(strOrderByField)) strOrderByField = strLookupField;
                    if (String.IsNullOrEmpty(strOrderType)) strOrderType = "asc";

                    // Same run-time lookup query as in addnew, using this control's table, fields
                    // and ordering defaults.
                    scriptString.Append(string.Format("{0}DataTable rs_{1} = DatasheetManage.ProgRunLib.GetTable(objConn, {2});\r\n", strTabs, strTempNumber, "\"select " + strLookupField + "," + strLookupDisplayField + " from "
                         + strLookupTable + " order by " + strOrderByField + " " + strOrderType + "\""));
                    scriptString.Append(strTabs + "foreach(DataRow dr in rs_" + strTempNumber + ".Rows)\r\n");
                    scriptString.Append(strTabs + "{\r\n");
                    scriptString.Append(strTabs + "   bool f = false;\r\n");
                    scriptString.Append(strTabs + "   if (!string.IsNullOrEmpty(" + strTblName + "_" + strFldName + "))\r\n");
                    scriptString.Append(strTabs + "\t{\r\n");
                    scriptString.Append(strTabs + "\t    if ((\",\" + " + strTblName + "_" + strFldName + " + \",\").IndexOf(\",\" + dr[\"" + strLookupField + "\"].ToString() + \",\") >= 0)\r\n");
                    scriptString.Append(strTabs + "\t            f = true;\r\n");
                    scriptString.Append(strTabs + "\t    }\r\n");
                    scriptString.Append(strTabs + "\t    if (f)\r\n");
                    scriptString.Append(strTabs + "\t        " + strTblName + "_" + strFldName + "_str += \"<input type=\\\"checkbox\\\" id=\\\"" + strTblName + "_" + strFldName + "\\\" name=\\\"" + strTblName + "_" + strFldName + "\\\" value=\\\"\" + dr[\"" + strLookupField + "\"].ToString() + \"\\\" checked=\\\"checked\\\" onclick=\\\"" + strTblName + "_" + strFldName + "_onclick(this);\\\" /><span>\" + dr[\"" + strLookupDisplayField + "\"].ToString() + \"</span>\";\r\n");
                    scriptString.Append(strTabs + "\t    else\r\n");
                    scriptString.Append(strTabs + "\t        " + strTblName + "_" + strFldName + "_str += \"<input type=\\\"checkbox\\\" id=\\\"" + strTblName + "_" + strFldName + "\\\" name=\\\"" + strTblName + "_" + strFldName + "\\\" value=\\\"\" + dr[\"" + strLookupField + "\"].ToString() + \"\\\" onclick=\\\"" + strTblName + "_" + strFldName + "_onclick(this);\\\" /><span>\" + dr[\"" + strLookupDisplayField + "\"].ToString() + \"</span>\";\r\n");
                    scriptString.Append(strTabs + "}\r\n");
                    scriptString.Append(strTabs + "rs_" + strTempNumber + " = null;\r\n");
                }
            }
            // Everything from here on is emitted for every mode, after any option markup.
            scriptString.Append(strTabs + "\r\n");
            scriptString.Append(strTabs + strTblName + "_" + strFldName + "_str +=\"\\r\\n\\r\\n\";\r\n");
            // The script body is wrapped in HTML comment markers inside the script element.
            scriptString.Append(strTabs + strTblName + "_" + strFldName + "_str +=\"<script>\\r\\n\";\r\n");
            scriptString.Append(strTabs + strTblName + "_" + strFldName + "_str +=\"<!--\\r\\n\";\r\n");
            // Opens the onchange function; its body is whatever linkage script the loop below
            // appends, and it may stay empty.
            scriptString.Append(strTabs + strTblName + "_" + strFldName + "_str +=\"function " + strTblName + "_" + strFldName + "_onchange(obj)\\r\\n\";\r\n");
            scriptString.Append(strTabs + strTblName + "_" + strFldName + "_str +=\"{\\r\\n\";\r\n");
            // For each field of the table, picks its Control child whose type equals that field's
            // FldHtmlTag lower-cased; when that control's FldParentFld equals this field's name
            // and it has no DictCode, linkage script is added for that child. The parent test
            // compares field names only.
            foreach (XmlNode ctrlNode in fieldsNodeList)
            {
                XmlNode testControlNode = ctrlNode.SelectSingleNode("./Control[@type='" + BaseFuncLib.GetAttributeValue(ctrlNode, "FldHtmlTag").ToLower() + "']");
                if (BaseFuncLib.GetAttributeValue(testControlNode, "FldParentFld").Equals(strFldName))
                {
                    if (String.IsNullOrEmpty(BaseFuncLib.GetAttributeValue(testControlNode, "DictCode")))
                    {
                        // The returned linkage text is inserted between the onchange braces, so it
                        // runs whenever onclick forwards the checked values.
                        scriptString.Append(ScriptSegment.GetLinkageClientScript(tableNode, fieldNode, ctrlNode, tabs));
                        // Builds the linkage script for this parent and child pair as a separate
                        // step; nothing from this call goes into scriptString.
                        ScriptBuilder.Create_Linkage_Script(tableNode, fieldNode, ctrlNode);
                    }
                }
            }
            // Closes onchange, then opens onclick, which every generated box calls with itself as
            // the argument.
            scriptString.Append(strTabs + strTblName + "_" + strFldName + "_str += \"}\\r\\n\";\r\n");
            scriptString.Append(strTabs + strTblName + "_" + strFldName + "_str +=\"function " + strTblName + "_" + strFldName + "_onclick(obj)\\r\\n\";\r\n");
            scriptString.Append(strTabs + strTblName + "_" + strFldName + "_str +=\"{\\r\\n\";\r\n");
            // onclick builds a fresh array on every click, so it always reflects the current state
            // of all boxes rather than only the one clicked.
            scriptString.Append(strTabs + strTblName + "_" + strFldName + "_str +=\"  var values = new Array();\\r\\n\";\r\n");
            scriptString.Append(strTabs + strTblName + "_" + strFldName + "_str +=\"  var parent = obj.parentElement;\\r\\n\";\r\n");
            // Inputs are collected from the clicked box's parent element only, so all boxes of the
            // field need to share that parent for the list to be complete.
            scriptString.Append(strTabs + strTblName + "_" + strFldName + "_str +=\"  var controls = parent.all.tags(\\\"input\\\");\\r\\n\";\r\n");
            scriptString.Append(strTabs + strTblName + "_" + strFldName + "_str +=\"  for (var i = 0; i < controls.length; i++)\\r\\n\";\r\n");
            scriptString.Append(strTabs + strTblName + "_" + strFldName + "_str +=\"  {\\r\\n\";\r\n");
            // Non-checkbox inputs under the same parent are skipped.
            scriptString.Append(strTabs + strTblName + "_" + strFldName + "_str +=\"      if (controls[i].type.toLowerCase() == \\\"checkbox\\\")\\r\\n\";\r\n");
            scriptString.Append(strTabs + strTblName + "_" + strFldName + "_str +=\"      {\\r\\n\";\r\n");
            scriptString.Append(strTabs + strTblName + "_" + strFldName + "_str +=\"          if (controls[i].checked)\\r\\n\";\r\n");
            scriptString.Append(strTabs + strTblName + "_" + strFldName + "_str +=\"          {\\r\\n\";\r\n");
            // Values are pushed in document order; with boxes 1, 2 and 3 and only 1 and 3 checked,
            // the array is [1, 3].
            scriptString.Append(strTabs + strTblName + "_" + strFldName + "_str +=\"              values.push(controls[i].value);\\r\\n\";\r\n");
            scriptString.Append(strTabs + strTblName + "_" + strFldName + "_str +=\"          }\\r\\n\";\r\n");
            scriptString.Append(strTabs + strTblName + "_" + strFldName + "_str +=\"      }\\r\\n\";\r\n");
            scriptString.Append(strTabs + strTblName + "_" + strFldName + "_str +=\"  }\\r\\n\";\r\n");
            // The array of checked values, not a single element, is what onchange receives.
            scriptString.Append(strTabs + strTblName + "_" + strFldName + "_str +=\"  " + strTblName + "_" + strFldName + "_onchange(values);\\r\\n\";\r\n");
            scriptString.Append(strTabs + strTblName + "_" + strFldName + "_str +=\"}\\r\\n\";\r\n");
            scriptString.Append(strTabs + strTblName + "_" + strFldName + "_str += \"-->\\r\\n\";\r\n");
            // Closes the script element; the caller gets back the generated C# text and is
            // responsible for placing it where the Tbl_Fld_str variable and its helpers exist.
            scriptString.Append(strTabs + strTblName + "_" + strFldName + "_str += \"</script>\\r\\n\";\r\n");
            return scriptString.ToString();
        }
    }
}
