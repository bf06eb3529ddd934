/*
 * Builds C# source text that, once placed inside generated code, turns one field of the current
 * data row drCurr into a display string. Each method reads the table and field names from the XML
 * schema nodes, puts the tab prefix from CreateTabs in front of every emitted line, and emits
 * statements that assign the raw value to TableName_FieldName and readable text to
 * TableName_FieldName_str. The emitted code relies on the surrounding generated code to declare
 * drCurr, those two variables, and, for some controls, RootDictElement, RootMemberElement or
 * objConn. Check-box values are comma-separated and resolved through a dictionary XML tree or a
 * SQL lookup, dictionary and member values are semicolon-separated and resolved through XML trees,
 * and calendar values become short dates.
 */
using System.Xml;
using System.Text;
using JALSALIA;

using JALSALIA.Extensions;

namespace DatasheetManage
{
	public static partial class ScriptSegment
    {
        /// <summary>
        /// Emits code for a check-box field whose stored value is a comma-separated list of codes.
        /// If the control node has a DictCode, the codes are turned into titles through the
        /// dictionary XML. Otherwise the titles come from a linked table named by the FldTagLnk*
        /// attributes. In both cases the titles are joined with commas into
        /// TableName_FieldName_str.
        /// </summary>
        public static string GetCheckBoxView(XmlNodeList tableNodeList, XmlNode tableNode, XmlNodeList fieldNodeList, XmlNode fieldNode, XmlNode controlNode, int tabs, string strMode)
        {
            // The emitted lines carry no indentation of their own beyond explicit \t characters,
            // so this prefix is what places them at the caller's nesting depth.
            string tabStr = BaseFuncLib.CreateTabs(tabs);
			System.Text.StringBuilder sb = new StringBuilder();

            //查看取得CheckBox的代码
            string TableName = tableNode.Attributes["TblName"].Value;
            // Both attributes must exist on the schema nodes; their values are pasted unquoted
            // into the emitted code as variable-name parts and as drCurr column keys.
            string FieldName = fieldNode.Attributes["FldName"].Value;
            //生成一个序列变量，保证局部变量不重名
            string tempNumber = BaseFuncLib.GetTempNumber();

            // The emitted variable names are built as TableName_FieldName, so a table Orders with
            // field Color yields Orders_Color and Orders_Color_str, which the host code must
            // already declare.
            sb.Append(tabStr + "//" + TableName + "_" + FieldName + "\r\n");
            sb.Append(tabStr + TableName + "_" + FieldName + " = drCurr[\"" + FieldName + "\"].ToString();\r\n");
            sb.Append(tabStr + TableName + "_" + FieldName + "_str = \"\";\r\n");
            // A non-empty DictCode selects the dictionary-based branches; an empty or absent one
            // falls through to the database lookup.
            if (!string.IsNullOrEmpty(BaseFuncLib.GetAttributeValue(controlNode, "DictCode")))
            {
                // FldViewTag is read without a guard, so fieldNode must carry it. "text" matches
                // stored codes against each dictionary child's Value attribute, and any other
                // value matches against its ID attribute.
                if (fieldNode.Attributes["FldViewTag"].Value == "text")
                {
                    // The emitted guard treats null, DBNull and an empty string alike, all sending
                    // control to the else branch that leaves the display text empty.
                    sb.Append(tabStr + "if ((!(drCurr[\"" + FieldName + "\"] == null || drCurr[\"" + FieldName + "\"] == DBNull.Value)) && (!drCurr[\"" + FieldName + "\"].ToString().Equals(\"\")))\r\n");
                    sb.Append(tabStr + "{\r\n");
                    // RootDictElement is loaded only when still null, so later fields in the same
                    // generated method reuse the tree already fetched.
                    sb.Append(tabStr + "\tif (RootDictElement == null)\r\n");
                    sb.Append(tabStr + "\t\tRootDictElement = JALSALIA.Extensions.Dictionary.Items;\r\n");
                    // DictCode is pasted into the emitted code as a string literal; the first Item
                    // anywhere in the tree whose Code matches becomes the parent whose direct
                    // children hold the codes.
                    sb.Append(tabStr + "\tvar DictParent" + tempNumber + " = RootDictElement.DescendantsAndSelf(\"Item\").Where(p=>p.Attribute(\"Code\").Value == \"" + controlNode.Attributes["DictCode"].Value + "\").FirstOrDefault();\r\n");
                    // RemoveEmptyEntries drops blanks, so "1,,3" yields only "1" and "3". If the
                    // child with Value "1" has Title "Red" and "3" has no match, the result is
                    // "Red,3".
                    sb.Append(tabStr + "\tforeach (string _item in drCurr[\"" + FieldName + "\"].ToString().Split(\",\".ToCharArray(), StringSplitOptions.RemoveEmptyEntries))\r\n");
                    sb.Append(tabStr + "\t{\r\n");
                    // f records whether the current code found a dictionary child. When it did
                    // not, the raw code itself is appended in its place.
                    sb.Append(tabStr + "\t\tbool f = false;\r\n");
                    // The whole lookup, including the raw-code fallback, sits inside this null
                    // check, so when no Item carries the DictCode, nothing is appended and the
                    // display text stays empty.
                    sb.Append(tabStr + "\t\tif (DictParent" + tempNumber + " != null)\r\n");
                    sb.Append(tabStr + "\t\t{\r\n");
                    sb.Append(tabStr + "\t\t\tXElement ChildItem" + tempNumber + " = DictParent" + tempNumber + ".Elements(\"Item\").Where(p=>p.Attribute(\"Value\").Value == _item).FirstOrDefault();\r\n");
                    sb.Append(tabStr + "\t\t\tif (ChildItem" + tempNumber + " != null)\r\n");
                    sb.Append(tabStr + "\t\t\t{\r\n");
                    sb.Append(tabStr + "\t\t\t\tf = true;\r\n");
                    // The first piece is assigned and later pieces are prefixed with a comma, so
                    // the joined text never starts with a separator.
                    sb.Append(tabStr + "\t\t\t\tif (string.IsNullOrEmpty(" + TableName + "_" + FieldName + "_str))\r\n");
                    sb.Append(tabStr + "\t\t\t\t\t" + TableName + "_" + FieldName + "_str = ChildItem" + tempNumber + ".Attribute(\"Title\").Value;\r\n");
                    sb.Append(tabStr + "\t\t\t\telse\r\n");
                    sb.Append(tabStr + "\t\t\t\t\t" + TableName + "_" + FieldName + "_str += \",\" + ChildItem" + tempNumber + ".Attribute(\"Title\").Value;\r\n");
                    sb.Append(tabStr + "\t\t\t}\r\n");
                    sb.Append(tabStr + "\t\t\tif (!f)\r\n");
                    sb.Append(tabStr + "\t\t\t{\r\n");
                    sb.Append(tabStr + "\t\t\t\tif (string.IsNullOrEmpty(" + TableName + "_" + FieldName + "_str))\r\n");
                    sb.Append(tabStr + "\t\t\t\t\t" + TableName + "_" + FieldName + "_str = _item;\r\n");
                    sb.Append(tabStr + "\t\t\t\telse\r\n");
                    sb.Append(tabStr + "\t\t\t\t\t" + TableName + "_" + FieldName + "_str += \",\" + _item;\r\n");
                    sb.Append(tabStr + "\t\t\t}\r\n");
                    sb.Append(tabStr + "\t\t}\r\n");
                    sb.Append(tabStr + "\t}\r\n");
                    sb.Append(tabStr + "}\r\n");
                    sb.Append(tabStr + "else\r\n");
                    sb.Append(tabStr + "\t" + TableName + "_" + FieldName + "_str = \"\";\r\n");
                }
                else
                {
                    // This branch emits the same code as the "text" branch above, except that
                    // children are matched on ID instead of Value.
                    sb.Append(tabStr + "if ((!(drCurr[\"" + FieldName + "\"] == null || drCurr[\"" + FieldName + "\"] == DBNull.Value)) && (!drCurr[\"" + FieldName + "\"].ToString().Equals(\"\")))\r\n");
                    sb.Append(tabStr + "{\r\n");
                    sb.Append(tabStr + "\tif (RootDictElement == null)\r\n");
                    sb.Append(tabStr + "\t\tRootDictElement = JALSALIA.Extensions.Dictionary.Items;\r\n");
                    sb.Append(tabStr + "\tvar DictParent" + tempNumber + " = RootDictElement.DescendantsAndSelf(\"Item\").Where(p=>p.Attribute(\"Code\").Value == \"" + controlNode.Attributes["DictCode"].Value + "\").FirstOrDefault();\r\n");
                    sb.Append(tabStr + "\tforeach (string _item in drCurr[\"" + FieldName + "\"].ToString().Split(\",\".ToCharArray(),StringSplitOptions.RemoveEmptyEntries))\r\n");
                    sb.Append(tabStr + "\t{\r\n");
                    sb.Append(tabStr + "\t\tbool f = false;\r\n");
                    sb.Append(tabStr + "\t\tif (DictParent" + tempNumber + " != null)\r\n");
                    sb.Append(tabStr + "\t\t{\r\n");
                    // This ID comparison is the only line that differs from the Value-matching
                    // branch.
                    sb.Append(tabStr + "\t\t\tXElement ChildItem" + tempNumber + " = DictParent" + tempNumber + ".Elements(\"Item\").Where(p=>p.Attribute(\"ID\").Value == _item).FirstOrDefault();\r\n");
                    sb.Append(tabStr + "\t\t\tif (ChildItem" + tempNumber + " != null)\r\n");
                    sb.Append(tabStr + "\t\t\t{\r\n");
                    sb.Append(tabStr + "\t\t\t\tf = true;\r\n");
                    sb.Append(tabStr + "\t\t\t\tif (string.IsNullOrEmpty(" + TableName + "_" + FieldName + "_str))\r\n");
                    sb.Append(tabStr + "\t\t\t\t\t" + TableName + "_" + FieldName + "_str = ChildItem" + tempNumber + ".Attribute(\"Title\").Value;\r\n");
                    sb.Append(tabStr + "\t\t\t\telse\r\n");
                    sb.Append(tabStr + "\t\t\t\t\t" + TableName + "_" + FieldName + "_str += \",\" + ChildItem" + tempNumber + ".Attribute(\"Title\").Value;\r\n");
                    sb.Append(tabStr + "\t\t\t}\r\n");
                    sb.Append(tabStr + "\t\t\tif (!f)\r\n");
                    sb.Append(tabStr + "\t\t\t{\r\n");
                    sb.Append(tabStr + "\t\t\t\tif (string.IsNullOrEmpty(" + TableName + "_" + FieldName + "_str))\r\n");
                    sb.Append(tabStr + "\t\t\t\t\t" + TableName + "_" + FieldName + "_str = _item;\r\n");
                    sb.Append(tabStr + "\t\t\t\telse\r\n");
                    sb.Append(tabStr + "\t\t\t\t\t" + TableName + "_" + FieldName + "_str += \",\" + _item;\r\n");
                    sb.Append(tabStr + "\t\t\t}\r\n");
                    sb.Append(tabStr + "\t\t}\r\n");
                    sb.Append(tabStr + "\t}\r\n");
                    sb.Append(tabStr + "}\r\n");
                    sb.Append(tabStr + "else\r\n");
                    sb.Append(tabStr + "\t" + TableName + "_" + FieldName + "_str = \"\";\r\n");
                }
            }
            else
            {
                //查询用代码
                string FldTagLnkTbl, FldTagLnkFld, FldTagLnkDisplayFld, FldTagLnkOrderByFld, FldTagLnkOrderType, FldTagLnkFilterFld;
                // Attribute values come from GetAttributeValue, which is tested with
                // IsNullOrEmpty, so a missing attribute is handled the same way as an empty one
                // for the two defaults below.
                FldTagLnkTbl = BaseFuncLib.GetAttributeValue(controlNode, "FldTagLnkTbl");
                FldTagLnkFld = BaseFuncLib.GetAttributeValue(controlNode, "FldTagLnkFld");
                FldTagLnkDisplayFld = BaseFuncLib.GetAttributeValue(controlNode, "FldTagLnkDisplayFld");
                FldTagLnkOrderByFld = BaseFuncLib.GetAttributeValue(controlNode, "FldTagLnkOrderByFld");
                FldTagLnkOrderType = BaseFuncLib.GetAttributeValue(controlNode, "FldTagLnkOrderType");
                FldTagLnkFilterFld = BaseFuncLib.GetAttributeValue(controlNode, "FldTagLnkFilterFld");
                // With no explicit order column, the query sorts on the key column, and the sort
                // direction defaults to "asc".
                if (string.IsNullOrEmpty(FldTagLnkOrderByFld))
                    FldTagLnkOrderByFld = FldTagLnkFld;
                if (string.IsNullOrEmpty(FldTagLnkOrderType))
                    FldTagLnkOrderType = "asc";
                sb.Append(tabStr + "if ((!(drCurr[\"" + FieldName + "\"] == null || drCurr[\"" + FieldName + "\"] == DBNull.Value)) && (!drCurr[\"" + FieldName + "\"].ToString().Equals(\"\")))\r\n");
                sb.Append(tabStr + "{\r\n");
                //组合查询列表
                sb.Append(tabStr + "\tstring " + TableName + "_" + FieldName + "_list = \"\";\r\n");
                // Each comma-separated code becomes a quoted SQL literal for an IN list, with
                // every embedded single quote doubled so it stays inside the literal. For example,
                // "a,b'c" gives 'a','b''c'.
                sb.Append(tabStr + "\tforeach (string _item in drCurr[\"" + FieldName + "\"].ToString().Split(\",\".ToCharArray(),StringSplitOptions.RemoveEmptyEntries))\r\n");
                sb.Append(tabStr + "\t{\r\n");
                sb.Append(tabStr + "\t\tif (string.IsNullOrEmpty(" + TableName + "_" + FieldName + "_list))\r\n");
                sb.Append(tabStr + "\t\t\t" + TableName + "_" + FieldName + "_list = \"'\" + _item.Replace(\"'\", \"''\") + \"'\";\r\n");
                sb.Append(tabStr + "\t\telse\r\n");
                sb.Append(tabStr + "\t\t\t" + TableName + "_" + FieldName + "_list += \",'\" + _item.Replace(\"'\", \"''\") + \"'\";\r\n");
                sb.Append(tabStr + "\t}\r\n");
                // The list can still be empty when the value consists only of commas, such as
                // ",,". The '' placeholder keeps the emitted "in ('')" syntactically valid.
                sb.Append(tabStr + "\tif (string.IsNullOrEmpty(" + TableName + "_" + FieldName + "_list))\r\n");
                sb.Append(tabStr + "\t\t" + TableName + "_" + FieldName + "_list = \"''\";\r\n");

                //添加查询代码
                sb.Append(string.Format(
                                                    "{0}	DataTable rs_{1} = DatasheetManage.ProgRunLib.GetTable(objConn, {2});\r\n",
                                                    tabStr,
                                                    tempNumber,
                                                    "\"select " + FldTagLnkFld + "," + FldTagLnkDisplayFld + " from " + FldTagLnkTbl + " where " + FldTagLnkFld + " in (\" + " + TableName + "_" + FieldName + "_list + \") order by " + FldTagLnkOrderByFld + " " + FldTagLnkOrderType + "\""
                                                )
                            );
                // The emitted query is "select key,display from table where key in (list) order by
                // orderCol orderType", and the display column of each returned row is joined with
                // commas in the order the query returns them.
                sb.Append(tabStr + "\tif (rs_" + tempNumber + ".Rows.Count != 0)\r\n");
                sb.Append(tabStr + "\t{\r\n");
                sb.Append(tabStr + "\t\t" + TableName + "_" + FieldName + "_str = \"\";\r\n");
                sb.Append(tabStr + "\t\tforeach(DataRow dr in rs_" + tempNumber + ".Rows)\r\n");
                sb.Append(tabStr + "\t\t{\r\n");
                sb.Append(tabStr + "\t\t\tif (string.IsNullOrEmpty(" + TableName + "_" + FieldName + "_str))\r\n");
                sb.Append(tabStr + "\t\t\t\t" + TableName + "_" + FieldName + "_str = dr[\"" + FldTagLnkDisplayFld + "\"].ToString();\r\n");
                sb.Append(tabStr + "\t\t\telse\r\n");
                sb.Append(tabStr + "\t\t\t\t" + TableName + "_" + FieldName + "_str += \",\" +  dr[\"" + FldTagLnkDisplayFld + "\"].ToString();\r\n");
                sb.Append(tabStr + "\t\t}\r\n");
                sb.Append(tabStr + "\t}\r\n");
                sb.Append(tabStr + "\telse\r\n");
                // When no linked row matches, the raw stored value is shown instead of an empty
                // string.
                sb.Append(tabStr + "\t\t" + TableName + "_" + FieldName + "_str = drCurr[\"" + FieldName + "\"].ToString();\r\n");
                // rs_ carries the temp-number suffix, so several check-box fields emitted into one
                // method do not declare the same table variable twice.
                sb.Append(tabStr + "\trs_" + tempNumber + " = null;\r\n");
                sb.Append(tabStr + "}\r\n");
                sb.Append(tabStr + "else\r\n");
                sb.Append(tabStr + "\t" + TableName + "_" + FieldName + "_str = \"\";\r\n");
            }
            // The caller receives the code as a single string whose lines end in CRLF.
            return sb.ToString();
        }

        /// <summary>
        /// Emits code that formats a date field for display. This is the only method here that
        /// declares no suffixed local variables, so it needs no temp number.
        /// </summary>
        public static string GetCalendarView(XmlNodeList tableNodeList, XmlNode tableNode, XmlNodeList fieldNodeList, XmlNode fieldNode, XmlNode controlNode, int tabs, string strMode)
        {
            string tabStr = BaseFuncLib.CreateTabs(tabs);
			System.Text.StringBuilder sb = new StringBuilder();

            //查看取得Calendar的代码
            string TableName = tableNode.Attributes["TblName"].Value;
            string FieldName = fieldNode.Attributes["FldName"].Value;

            // As in the other methods, the raw value goes into TableName_FieldName and the text to
            // show goes into TableName_FieldName_str.
            sb.Append(tabStr + "//" + TableName + "_" + FieldName + "\r\n");
            sb.Append(tabStr + TableName + "_" + FieldName + " = drCurr[\"" + FieldName + "\"].ToString();\r\n");
            sb.Append(tabStr + TableName + "_" + FieldName + "_str = \"\";\r\n");
            sb.Append(tabStr + "if ((!(drCurr[\"" + FieldName + "\"] == null || drCurr[\"" + FieldName + "\"] == DBNull.Value)) && (!drCurr[\"" + FieldName + "\"].ToString().Equals(\"\")))\r\n");
            // Convert.ToDateTime parses the stored value, and ToShortDateString formats it with
            // the culture current when the generated code runs; a value that is not a date makes
            // the emitted code throw.
            sb.Append(tabStr + "\t" + TableName + "_" + FieldName + "_str = Convert.ToDateTime(drCurr[\"" + FieldName + "\"]).ToShortDateString();\r\n");
            sb.Append(tabStr + "else\r\n");
            sb.Append(tabStr + "\t" + TableName + "_" + FieldName + "_str = \"\";\r\n");
            return sb.ToString();
        }

        /// <summary>
        /// Emits code that maps a semicolon-separated list of dictionary IDs to their titles,
        /// searching the whole dictionary tree rather than a single parent item.
        /// </summary>
        public static string GetDictView(XmlNodeList tableNodeList, XmlNode tableNode, XmlNodeList fieldNodeList, XmlNode fieldNode, XmlNode controlNode, int tabs, string strMode)
        {
            string tabStr = BaseFuncLib.CreateTabs(tabs);
			System.Text.StringBuilder sb = new StringBuilder();

            //查看取得Dict的代码
            string TableName = tableNode.Attributes["TblName"].Value;
            string FieldName = fieldNode.Attributes["FldName"].Value;
            //生成一个序列变量，保证局部变量不重名
            string tempNumber = BaseFuncLib.GetTempNumber();

            sb.Append(tabStr + "//" + TableName + "_" + FieldName + "\r\n");
            sb.Append(tabStr + TableName + "_" + FieldName + " = drCurr[\"" + FieldName + "\"].ToString();\r\n");
            sb.Append(tabStr + TableName + "_" + FieldName + "_str = \"\";\r\n");
            sb.Append(tabStr + "if ((!(drCurr[\"" + FieldName + "\"] == null || drCurr[\"" + FieldName + "\"] == DBNull.Value)) && (!drCurr[\"" + FieldName + "\"].ToString().Equals(\"\")))\r\n");
            sb.Append(tabStr + "{\r\n");
            // RootDictElement is fetched lazily here as well and shared with the check-box code
            // emitted into the same method.
            sb.Append(tabStr + "	if (RootDictElement == null)\r\n");
            sb.Append(tabStr + "		RootDictElement = JALSALIA.Extensions.Dictionary.Items;\r\n");
            // This emitted code splits on semicolons, unlike the comma-separated check-box values.
            sb.Append(tabStr + "	foreach (string _item in drCurr[\"" + FieldName + "\"].ToString().Split(\";\".ToCharArray(),StringSplitOptions.RemoveEmptyEntries))\r\n");
            sb.Append(tabStr + "	{\r\n");
            // The ID is looked up among all Item elements at any depth, and the first match wins.
            sb.Append(tabStr + "		XElement ChildItem" + tempNumber + " = RootDictElement.DescendantsAndSelf(\"Item\").Where(p=>p.Attribute(\"ID\").Value == _item).FirstOrDefault();\r\n");
            // An unmatched ID contributes an empty string. For "5;9" where only 5 is titled
            // "Apple", the result is "Apple," with a trailing comma. Where only 9 is titled
            // "Pear", the empty first piece leaves the text empty, so the result is just "Pear".
            sb.Append(tabStr + "		string tempValue = \"\";\r\n");
            sb.Append(tabStr + "		if (ChildItem" + tempNumber + " != null)\r\n");
            sb.Append(tabStr + "			tempValue = ChildItem" + tempNumber + ".Attribute(\"Title\").Value;\r\n");
            sb.Append(tabStr + "		if (string.IsNullOrEmpty(" + TableName + "_" + FieldName + "_str))\r\n");
            sb.Append(tabStr + "			" + TableName + "_" + FieldName + "_str = tempValue;\r\n");
            sb.Append(tabStr + "		else\r\n");
            sb.Append(tabStr + "			" + TableName + "_" + FieldName + "_str += \",\" + tempValue;\r\n");
            sb.Append(tabStr + "	}\r\n");
            // If no ID resolved, the joined text is still empty and the raw stored value is shown
            // instead.
            sb.Append(tabStr + "	if (string.IsNullOrEmpty(" + TableName + "_" + FieldName + "_str))\r\n");
            sb.Append(tabStr + "		" + TableName + "_" + FieldName + "_str = drCurr[\"" + FieldName + "\"].ToString();\r\n");
            // No else branch is emitted, so an empty or null field keeps the empty text assigned
            // at the start.
            sb.Append(tabStr + "}\r\n");

            return sb.ToString();
        }
        /// <summary>
        /// Emits code that maps a semicolon-separated list of member IDs to their Name attributes
        /// in the member XML tree, following the same join-and-fallback pattern as the dictionary
        /// view.
        /// </summary>
        public static string GetMemberView(XmlNodeList tableNodeList, XmlNode tableNode, XmlNodeList fieldNodeList, XmlNode fieldNode, XmlNode controlNode, int tabs, string strMode)
        {
            string tabStr = BaseFuncLib.CreateTabs(tabs);
			System.Text.StringBuilder sb = new StringBuilder();

            //查看取得Member的代码
            string TableName = tableNode.Attributes["TblName"].Value;
            string FieldName = fieldNode.Attributes["FldName"].Value;
            //生成一个序列变量，保证局部变量不重名
            string tempNumber = BaseFuncLib.GetTempNumber();

            sb.Append(tabStr + "//" + TableName + "_" + FieldName + "\r\n");
            sb.Append(tabStr + TableName + "_" + FieldName + " = drCurr[\"" + FieldName + "\"].ToString();\r\n");
            sb.Append(tabStr + TableName + "_" + FieldName + "_str = \"\";\r\n");
            sb.Append(tabStr + "if ((!(drCurr[\"" + FieldName + "\"] == null || drCurr[\"" + FieldName + "\"] == DBNull.Value)) && (!drCurr[\"" + FieldName + "\"].ToString().Equals(\"\")))\r\n");
            sb.Append(tabStr + "{\r\n");
            // RootMemberElement is loaded from Member.Members only once and then reused by later
            // member fields in the same generated method.
            sb.Append(tabStr + "	if (RootMemberElement == null)\r\n");
            sb.Append(tabStr + "      RootMemberElement = JALSALIA.Extensions.Member.Members;\r\n");
            sb.Append(tabStr + "	foreach (string _item in drCurr[\"" + FieldName + "\"].ToString().Split(\";\".ToCharArray(),StringSplitOptions.RemoveEmptyEntries))\r\n");
            sb.Append(tabStr + "	{\r\n");
            // DescendantsAndSelf() without a name filter compares elements of every name, the root
            // included, so the first element at any level whose ID matches is used.
            sb.Append(tabStr + "	    XElement ChildItem" + tempNumber + " = RootMemberElement.DescendantsAndSelf().Where(p=>p.Attribute(\"ID\").Value == _item).FirstOrDefault();\r\n");
            sb.Append(tabStr + "	    string tempValue = \"\";\r\n");
            sb.Append(tabStr + "	    if (ChildItem" + tempNumber + " != null)\r\n");
            // Members are shown by their Name attribute, whereas dictionary entries use Title.
            sb.Append(tabStr + "	        tempValue = ChildItem" + tempNumber + ".Attribute(\"Name\").Value;\r\n");
            sb.Append(tabStr + "	    if (string.IsNullOrEmpty(" + TableName + "_" + FieldName + "_str))\r\n");
            sb.Append(tabStr + "	        " + TableName + "_" + FieldName + "_str = tempValue;\r\n");
            sb.Append(tabStr + "	    else\r\n");
            sb.Append(tabStr + "	        " + TableName + "_" + FieldName + "_str += \",\" + tempValue;\r\n");
            sb.Append(tabStr + "	}\r\n");
            // When none of the IDs resolved to a name, the display falls back to the raw stored
            // value, for example "12;40" unchanged.
            sb.Append(tabStr + "	if (string.IsNullOrEmpty(" + TableName + "_" + FieldName + "_str))\r\n");
            sb.Append(tabStr + "	    " + TableName + "_" + FieldName + "_str = drCurr[\"" + FieldName + "\"].ToString();\r\n");
            sb.Append(tabStr + "}\r\n");
            return sb.ToString();
        }
    }
}
