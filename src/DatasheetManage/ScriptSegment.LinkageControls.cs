/*
 * Generates C# source text that builds the HTML and client script for linked form fields, where
 * one field's choice refills others, as described by XML table, field and control nodes.
 * GetLinkageSelect and GetLinkageCheckBox each emit code that queries the linked table with a
 * filter value and renders a select list or a set of checkboxes into a string variable named after
 * the table and field. Each also opens a JavaScript onchange function for that field. Into that
 * function body they splice a fragment from GetLinkageClientScript for each sibling field that
 * names this field as its parent and has no dictionary code. GetLinkageClientScript picks the
 * fragment by the child control's type, and GetTextLinkageClientScript writes the one that reloads
 * a child container from a server handler. The emitted code refers to objConn, linkvalue and a
 * variable holding the field's current value, so it compiles only where those names exist.
 */
using System;
using System.Data;
using System.Text;
using System.Runtime.InteropServices;
using ADODB;
using ADOX;
using System.Xml;
using System.Xml.XPath;
using System.ServiceModel.Security;
using System.ServiceModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace DatasheetManage
{
    /// <summary>
    /// 表单片断脚本代码合成类
    /// </summary>
    public static partial class ScriptSegment
    {
        #region GetLinkageField表单联动

        #region GetLinkageSelect获取联动下拉框的脚本代码

        /// <summary>
        /// 获取联动下拉框的脚本代码。
        /// </summary>
        /// <returns>返回生成的脚本代码。</returns>
        public static string GetLinkageSelect(XmlNode tableNode, XmlNode fieldNode, XmlNode controlNode, XmlNode xml_Link_Field, XmlNode xml_Link_Control, int tabs, string strMode)
        {
            // Reads the link settings from the linked field's control node: the table to query,
            // the value and display columns, the ordering, and the column that the runtime
            // linkvalue is matched against.
            string _linkTableName = BaseFuncLib.GetAttributeValue(xml_Link_Control, "FldTagLnkTbl");
            string _linkDataValueField = BaseFuncLib.GetAttributeValue(xml_Link_Control, "FldTagLnkFld");
            string _linkDataTextField = BaseFuncLib.GetAttributeValue(xml_Link_Control, "FldTagLnkDisplayFld");
            string _linkOrderBy = BaseFuncLib.GetAttributeValue(xml_Link_Control, "FldTagLnkOrderByFld");
            string _linkOrderType = BaseFuncLib.GetAttributeValue(xml_Link_Control, "FldTagLnkOrderType");
            string _linkFilterField = BaseFuncLib.GetAttributeValue(xml_Link_Control, "FldTagLnkFilterFld");
            string strTabs = BaseFuncLib.CreateTabs(tabs);
            // Ordering falls back to the value column and ascending, so with FldTagLnkFld "ID" and
            // both order attributes empty the emitted query ends in "order by ID asc".
            if (string.IsNullOrEmpty(_linkOrderBy))
                _linkOrderBy = _linkDataValueField;
            if (string.IsNullOrEmpty(_linkOrderType))
                _linkOrderType = "asc";

            StringBuilder codes_Temp = new StringBuilder();
            // The emitted code opens with a C# comment such as "//Orders_Province". The same
            // "<table>_<field>" pair names every generated variable, element id and function
            // below.
            codes_Temp.Append(strTabs + "//" + tableNode.Attributes["TblName"].Value + "_" + xml_Link_Field.Attributes["FldName"].Value + "\r\n");

            //获取临时变量编号
            string strNumber = BaseFuncLib.GetTempNumber();
            // The emitted statement fetches rows whose filter column is in the runtime linkvalue
            // list, which is spliced into the SQL text when the generated code runs; for example,
            // linkvalue "1,2" gives "... where ProvinceID in (1,2) order by ID asc". The DataTable
            // variable is rs_ plus the temporary number, so two blocks in one scope compile only
            // if those numbers differ.
            codes_Temp.Append(strTabs + "DataTable rs_" + strNumber + " = DatasheetManage.ProgRunLib.GetTable(objConn, " + "\"select " + _linkDataValueField + ", " + _linkDataTextField + " from " + _linkTableName + " where " + _linkFilterField + " in (\" + linkvalue + \") order by " + _linkOrderBy + " " + _linkOrderType + "\"" + ");" + "\r\n");

            // Escapes work on two levels: \\\" here becomes \" in the generated C# and a plain
            // quote in the HTML. The onchange handler wraps the one selected value in an array, so
            // the client function gets the same shape as in the checkbox path, which passes every
            // checked value.
            codes_Temp.Append(strTabs + "string " + tableNode.Attributes["TblName"].Value + "_" + xml_Link_Field.Attributes["FldName"].Value + "_str = \"<select id=\\\"" + tableNode.Attributes["TblName"].Value + "_" + xml_Link_Field.Attributes["FldName"].Value + "\\\" name=\\\"" + tableNode.Attributes["TblName"].Value + "_" + xml_Link_Field.Attributes["FldName"].Value + "\\\" style=\\\"width:200px\\\" onchange=\\\"" + tableNode.Attributes["TblName"].Value + "_" + xml_Link_Field.Attributes["FldName"].Value + "_onchange(new Array(this.value));\\\">\";" + "\r\n");
            codes_Temp.Append(strTabs + "foreach(DataRow dr in rs_" + strNumber + ".Rows)\r\n");
            codes_Temp.Append(strTabs + "{\r\n");
            // Each row becomes an option, and the one whose value string equals the field's
            // current value variable is marked selected, so an existing record shows its stored
            // choice. The comparison is exact and case-sensitive.
            codes_Temp.Append(strTabs + "	if (dr[\"" + _linkDataValueField + "\"].ToString().Equals(" + tableNode.Attributes["TblName"].Value + "_" + xml_Link_Field.Attributes["FldName"].Value + "))\r\n");
            codes_Temp.Append(strTabs + "		" + tableNode.Attributes["TblName"].Value + "_" + xml_Link_Field.Attributes["FldName"].Value + "_str += \"<option value=\\\"\" +  dr[\"" + _linkDataValueField + "\"].ToString() + \"\\\" selected=\\\"selected\\\">\" + dr[\"" + _linkDataTextField + "\"].ToString() + \"</option>\";\r\n");
            codes_Temp.Append(strTabs + "	else\r\n");
            codes_Temp.Append(strTabs + "		" + tableNode.Attributes["TblName"].Value + "_" + xml_Link_Field.Attributes["FldName"].Value + "_str += \"<option value=\\\"\" +  dr[\"" + _linkDataValueField + "\"].ToString() + \"\\\">\" + dr[\"" + _linkDataTextField + "\"].ToString() + \"</option>\";\r\n");
            codes_Temp.Append(strTabs + "}\r\n");
            codes_Temp.Append(strTabs + tableNode.Attributes["TblName"].Value + "_" + xml_Link_Field.Attributes["FldName"].Value + "_str += \"</select>\";\r\n");
            // Two line breaks separate the control markup from the script block that follows in
            // the same string.
            codes_Temp.Append(strTabs + tableNode.Attributes["TblName"].Value + "_" + xml_Link_Field.Attributes["FldName"].Value + "_str += \"\\r\\n\\r\\n\";\r\n");

            // The script is wrapped in HTML comment markers. The onchange function opened here
            // stays open, because the child fragments below fill its body and it is closed after
            // the loop.
            codes_Temp.Append(strTabs + tableNode.Attributes["TblName"].Value + "_" + xml_Link_Field.Attributes["FldName"].Value + "_str += \"<script>\\r\\n\";\r\n");
            codes_Temp.Append(strTabs + tableNode.Attributes["TblName"].Value + "_" + xml_Link_Field.Attributes["FldName"].Value + "_str += \"<!--\\r\\n\";\r\n");
            codes_Temp.Append(strTabs + tableNode.Attributes["TblName"].Value + "_" + xml_Link_Field.Attributes["FldName"].Value + "_str += \"function " + tableNode.Attributes["TblName"].Value + "_" + xml_Link_Field.Attributes["FldName"].Value + "_onchange(obj)\\r\\n\";\r\n");
            codes_Temp.Append(strTabs + tableNode.Attributes["TblName"].Value + "_" + xml_Link_Field.Attributes["FldName"].Value + "_str += \"{\\r\\n\";\r\n");

            //获取引起子表单域的子字段域 集
            XmlNodeList subFieldNodeList = xml_Link_Field.ParentNode.SelectNodes("./Field");
            // Scans every Field sibling of the linked field, including the field itself. A child
            // qualifies when its control, the Control whose type equals the field's FldHtmlTag as
            // written, names this field in FldParentFld and has an empty DictCode. Each qualifying
            // child adds its statements to the onchange body in document order.
            foreach (XmlNode _fieldNode in subFieldNodeList)
            {
                XmlNode xmlControlNode = _fieldNode.SelectSingleNode("./Control[@type='" + BaseFuncLib.GetAttributeValue(_fieldNode, "FldHtmlTag") + "']");
                // Argument order matters here: the driving field goes into
                // GetLinkageClientScript's fieldNode slot and the child into its xml_Link_Field
                // slot.
                if (BaseFuncLib.GetAttributeValue(xmlControlNode, "FldParentFld").Equals(xml_Link_Field.Attributes["FldName"].Value) && BaseFuncLib.GetAttributeValue(xmlControlNode, "DictCode").Equals(""))
                    codes_Temp.Append(GetLinkageClientScript(tableNode, xml_Link_Field, _fieldNode, tabs));
            }
            // Closes the onchange function and the script block. With no qualifying children, the
            // function is emitted with an empty body.
            codes_Temp.Append(strTabs + tableNode.Attributes["TblName"].Value + "_" + xml_Link_Field.Attributes["FldName"].Value + "_str += \"}\\r\\n\";\r\n");
            codes_Temp.Append(strTabs + tableNode.Attributes["TblName"].Value + "_" + xml_Link_Field.Attributes["FldName"].Value + "_str += \"-->\\r\\n\";\r\n");
            codes_Temp.Append(strTabs + tableNode.Attributes["TblName"].Value + "_" + xml_Link_Field.Attributes["FldName"].Value + "_str += \"</script>\\r\\n\";\r\n");

            // The result is source text only, so nothing is queried or rendered until the
            // generated code runs.
            return codes_Temp.ToString();
        }
        #endregion

        #region GetLinkageCheckBox获取联动多选框的脚本代码

        /// <summary>
        /// 获取联动多选框的脚本代码。
        /// </summary>
        /// <returns>返回生成的脚本代码。</returns>
        public static string GetLinkageCheckBox(XmlNode tableNode, XmlNode fieldNode, XmlNode controlNode, XmlNode xml_Link_Field, XmlNode xml_Link_Control, int tabs, string strMode)
        {
            // Uses the same link settings and ordering defaults as the select version, for example
            // "order by ID asc" when both order attributes are empty.
            string _linkTableName = BaseFuncLib.GetAttributeValue(xml_Link_Control, "FldTagLnkTbl");
            string _linkDataValueField = BaseFuncLib.GetAttributeValue(xml_Link_Control, "FldTagLnkFld");
            string _linkDataTextField = BaseFuncLib.GetAttributeValue(xml_Link_Control, "FldTagLnkDisplayFld");
            string _linkOrderBy = BaseFuncLib.GetAttributeValue(xml_Link_Control, "FldTagLnkOrderByFld");
            string _linkOrderType = BaseFuncLib.GetAttributeValue(xml_Link_Control, "FldTagLnkOrderType");
            string _linkFilterField = BaseFuncLib.GetAttributeValue(xml_Link_Control, "FldTagLnkFilterFld");
            string strTabs = BaseFuncLib.CreateTabs(tabs);
            if (string.IsNullOrEmpty(_linkOrderBy))
                _linkOrderBy = _linkDataValueField;
            if (string.IsNullOrEmpty(_linkOrderType))
                _linkOrderType = "asc";

            StringBuilder codes_Temp = new StringBuilder();

            // Table and field names are read once here; the select version reads them from the
            // nodes at each use, which gives identical text.
            string _tableName = tableNode.Attributes["TblName"].Value;
            string _fieldName = xml_Link_Field.Attributes["FldName"].Value;
            codes_Temp.Append(strTabs + "//" + _tableName + "_" + _fieldName + "\r\n");

            //设置初始值
            codes_Temp.Append(strTabs + "string " + _tableName + "_" + _fieldName + "_str = \"\";\r\n");

            //获取临时变量编号
            string strNumber = BaseFuncLib.GetTempNumber();
            // Same query as the select version, filtered by the runtime linkvalue.
            codes_Temp.Append(strTabs + "DataTable rs_" + strNumber + " = DatasheetManage.ProgRunLib.GetTable(objConn, " + "\"select " + _linkDataValueField + ", " + _linkDataTextField + " from " + _linkTableName + " where " + _linkFilterField + " in (\" + linkvalue + \") order by " + _linkOrderBy + " " + _linkOrderType + "\"" + ");" + "\r\n");
            codes_Temp.Append(strTabs + "foreach(DataRow dr in rs_" + strNumber + ".Rows)\r\n");
            codes_Temp.Append(strTabs + "{\r\n");
            // For each row, the emitted loop sets f when the row value matches any comma-separated
            // item of the field's current value. Both sides are trimmed and empty items are
            // dropped, so a stored "3, 5," checks the rows whose values are "3" and "5". A null or
            // empty current value leaves every box unchecked.
            codes_Temp.Append(strTabs + "   bool f = false;\r\n");
            codes_Temp.Append(strTabs + "   if (!string.IsNullOrEmpty(" + _tableName + "_" + _fieldName + "))\r\n");
            codes_Temp.Append(strTabs + "   {\r\n");
            codes_Temp.Append(strTabs + "       foreach(string _item in " + _tableName + "_" + _fieldName + ".Split(\",\".ToCharArray(),StringSplitOptions.RemoveEmptyEntries))\r\n");
            codes_Temp.Append(strTabs + "       {\r\n");
            codes_Temp.Append(strTabs + "           if (dr[\"" + _linkDataValueField + "\"].ToString().Trim().Equals(_item.Trim()))\r\n");
            codes_Temp.Append(strTabs + "           {\r\n");
            codes_Temp.Append(strTabs + "               f = true;\r\n");
            codes_Temp.Append(strTabs + "               break;\r\n");
            codes_Temp.Append(strTabs + "           }\r\n");
            codes_Temp.Append(strTabs + "       }\r\n");
            codes_Temp.Append(strTabs + "   }\r\n");
            codes_Temp.Append(strTabs + "   if (f)\r\n");
            // All checkboxes share one id and name, so a posted form carries every checked value
            // under that name. Each box's label text follows it in a span.
            codes_Temp.Append(strTabs + "       " + _tableName + "_" + _fieldName + "_str += \"<input type=\\\"checkbox\\\" id=\\\"" + _tableName + "_" + _fieldName + "\\\" name=\\\"" + _tableName + "_" + _fieldName + "\\\" value=\\\"\" + dr[\"" + _linkDataValueField + "\"].ToString() + \"\\\" checked=\\\"checked\\\" onclick=\\\"" + _tableName + "_" + _fieldName + "_onclick(this);\\\" /><span>\" + dr[\"" + _linkDataTextField + "\"].ToString() + \"</span>\";\r\n");
            codes_Temp.Append(strTabs + "   else\r\n");
            codes_Temp.Append(strTabs + "       " + _tableName + "_" + _fieldName + "_str += \"<input type=\\\"checkbox\\\" id=\\\"" + _tableName + "_" + _fieldName + "\\\" name=\\\"" + _tableName + "_" + _fieldName + "\\\" value=\\\"\" + dr[\"" + _linkDataValueField + "\"].ToString() + \"\\\" onclick=\\\"" + _tableName + "_" + _fieldName + "_onclick(this);\\\" /><span>\" + dr[\"" + _linkDataTextField + "\"].ToString() + \"</span>\";\r\n");
            codes_Temp.Append(strTabs + "}\r\n");
            // No wrapper element surrounds the checkboxes, so their common parent is whatever
            // container the generated string is placed in, and the onclick function below depends
            // on that parent.
            codes_Temp.Append(strTabs + _tableName + "_" + _fieldName + "_str += \"\\r\\n\\r\\n\";\r\n");

            codes_Temp.Append(strTabs + _tableName + "_" + _fieldName + "_str += \"<script>\\r\\n\";\r\n");
            codes_Temp.Append(strTabs + _tableName + "_" + _fieldName + "_str += \"<!--\\r\\n\";\r\n");
            // The onchange function is built the same way as for the select list, with child
            // fragments spliced into its body before it is closed.
            codes_Temp.Append(strTabs + _tableName + "_" + _fieldName + "_str += \"function " + _tableName + "_" + _fieldName + "_onchange(obj)\\r\\n\";\r\n");
            codes_Temp.Append(strTabs + _tableName + "_" + _fieldName + "_str += \"{\\r\\n\";\r\n");


            //获取引起子表单域的子字段域 集
            XmlNodeList subFieldNodeList = xml_Link_Field.ParentNode.SelectNodes("./Field");
            // Uses the same child selection as the select version; each qualifying child adds its
            // own statements to the onchange body.
            foreach (XmlNode _fieldNode in subFieldNodeList)
            {
                XmlNode xmlControlNode = _fieldNode.SelectSingleNode("./Control[@type='" + BaseFuncLib.GetAttributeValue(_fieldNode, "FldHtmlTag") + "']");
                if (BaseFuncLib.GetAttributeValue(xmlControlNode, "FldParentFld").Equals(_fieldName) && string.IsNullOrEmpty(BaseFuncLib.GetAttributeValue(xmlControlNode, "DictCode")))
                    codes_Temp.Append(GetLinkageClientScript(tableNode, xml_Link_Field, _fieldNode, tabs));
            }
            codes_Temp.Append(strTabs + _tableName + "_" + _fieldName + "_str += \"}\\r\\n\";\r\n");
            codes_Temp.Append(strTabs + _tableName + "_" + _fieldName + "_str += \"-->\\r\\n\";\r\n");
            codes_Temp.Append(strTabs + _tableName + "_" + _fieldName + "_str += \"</script>\\r\\n\";\r\n");

            // A second script block defines the onclick handler that each checkbox calls with
            // itself.
            codes_Temp.Append(strTabs + _tableName + "_" + _fieldName + "_str += \"<script>\\r\\n\";\r\n");
            codes_Temp.Append(strTabs + _tableName + "_" + _fieldName + "_str += \"<!--\\r\\n\";\r\n");
            codes_Temp.Append(strTabs + _tableName + "_" + _fieldName + "_str += \"function " + _tableName + "_" + _fieldName + "_onclick(obj)\\r\\n\";\r\n");
            codes_Temp.Append(strTabs + _tableName + "_" + _fieldName + "_str += \"{\\r\\n\";\r\n");
            codes_Temp.Append(strTabs + _tableName + "_" + _fieldName + "_str += \"	var values = new Array();\\r\\n\";\r\n");
            // The handler takes the clicked box's parent element and walks its
            // parent.all.tags("input") collection, keeping only checked checkboxes. Any other
            // checkboxes inside the same parent are gathered too.
            codes_Temp.Append(strTabs + _tableName + "_" + _fieldName + "_str += \"	var parent = obj.parentElement;\\r\\n\";\r\n");
            codes_Temp.Append(strTabs + _tableName + "_" + _fieldName + "_str += \"	var controls = parent.all.tags(\\\"input\\\");\\r\\n\";\r\n");
            codes_Temp.Append(strTabs + _tableName + "_" + _fieldName + "_str += \"	for (var i = 0; i < controls.length; i++)\\r\\n\";\r\n");
            codes_Temp.Append(strTabs + _tableName + "_" + _fieldName + "_str += \"	{\\r\\n\";\r\n");
            codes_Temp.Append(strTabs + _tableName + "_" + _fieldName + "_str += \"		if (controls[i].type.toLowerCase() == \\\"checkbox\\\")\\r\\n\";\r\n");
            codes_Temp.Append(strTabs + _tableName + "_" + _fieldName + "_str += \"		{\\r\\n\";\r\n");
            codes_Temp.Append(strTabs + _tableName + "_" + _fieldName + "_str += \"			if (controls[i].checked)\\r\\n\";\r\n");
            codes_Temp.Append(strTabs + _tableName + "_" + _fieldName + "_str += \"			{\\r\\n\";\r\n");
            codes_Temp.Append(strTabs + _tableName + "_" + _fieldName + "_str += \"				values.push(controls[i].value);\\r\\n\";\r\n");
            codes_Temp.Append(strTabs + _tableName + "_" + _fieldName + "_str += \"			}\\r\\n\";\r\n");
            codes_Temp.Append(strTabs + _tableName + "_" + _fieldName + "_str += \"		}\\r\\n\";\r\n");
            codes_Temp.Append(strTabs + _tableName + "_" + _fieldName + "_str += \"	}\\r\\n\";\r\n");
            // Passes the array of checked values, which may be empty, to onchange, so child fields
            // reload for a multi-value filter that the text fragment joins with commas.
            codes_Temp.Append(strTabs + _tableName + "_" + _fieldName + "_str += \"	" + _tableName + "_" + _fieldName + "_onchange(values);\\r\\n\";\r\n");
            codes_Temp.Append(strTabs + _tableName + "_" + _fieldName + "_str += \"}\\r\\n\";\r\n");
            codes_Temp.Append(strTabs + _tableName + "_" + _fieldName + "_str += \"-->\\r\\n\";\r\n");
            codes_Temp.Append(strTabs + _tableName + "_" + _fieldName + "_str += \"</script>\\r\\n\";\r\n");

            return codes_Temp.ToString();
        }
        #endregion

        #region GetLinkageClientScript联动的客户端脚本

        /// <summary>
        /// 表单联动的客户端脚本
        /// </summary>
        /// <param name="tableNode">表节点</param>
        public static string GetLinkageClientScript(XmlNode tableNode, XmlNode fieldNode, XmlNode xml_Link_Field, int tabs)
        {
            // Finds the child's control by lowercasing its FldHtmlTag, so a tag of "Select"
            // matches a Control whose type is "select". If no such Control exists, reading its
            // type attribute below throws a NullReferenceException.
            XmlNode xmlControlNode = xml_Link_Field.SelectSingleNode("./Control[@type='" + BaseFuncLib.GetAttributeValue(xml_Link_Field, "FldHtmlTag").ToLower() + "']");

            // Only text, select and checkbox children produce script. Calendar, dict, member,
            // file, editor and any unlisted type return an empty string and add nothing to the
            // parent's onchange body.
            switch (xmlControlNode.Attributes["type"].Value)
            {
                case "text":
                    return GetTextLinkageClientScript(tableNode, fieldNode, xml_Link_Field, tabs);
                case "select":
                    return GetSelectLinkageClientScript(tableNode, fieldNode, xml_Link_Field, tabs);
                case "checkbox":
                    return GetCheckBoxLinkageClientScript(tableNode, fieldNode, xml_Link_Field, tabs);
                case "calendar":
                    break;
                case "dict":
                    break;
                case "member":
                    break;
                case "file":
                    break;
                case "editor":
                    break;
            }
            return "";
        }
        #endregion

        #region GetTextLinkageClientScript文本框联动的客户端脚本
        /// <summary>
        /// 文本框联动的客户端脚本
        /// </summary>
        public static string GetTextLinkageClientScript(XmlNode tableNode, XmlNode fieldNode, XmlNode xml_Link_Field, int tabs)
        {
            // Here fieldNode is the driving field and xml_Link_Field is the child being refilled.
            // Every emitted line appends to the driving field's "<table>_<field>_str", so it lands
            // inside that field's open onchange function.
            string strTabs = BaseFuncLib.CreateTabs(tabs);
            string _sourceTableName = tableNode.Attributes["TblName"].Value;
            string _sourceFieldName = fieldNode.Attributes["FldName"].Value;
            StringBuilder sb_Script = new StringBuilder();
            XmlNode xmlControlNode = xml_Link_Field.SelectSingleNode("./Control[@type='" + BaseFuncLib.GetAttributeValue(xml_Link_Field, "FldHtmlTag").ToLower() + "']");
            // The fragment is emitted only when the child control has a link table, link column,
            // filter column and parent field. If any of them is empty, the method returns an empty
            // string.
            if (!string.IsNullOrEmpty(BaseFuncLib.GetAttributeValue(xmlControlNode, "FldTagLnkTbl")) && !string.IsNullOrEmpty(BaseFuncLib.GetAttributeValue(xmlControlNode, "FldTagLnkFld")) && !string.IsNullOrEmpty(BaseFuncLib.GetAttributeValue(xmlControlNode, "FldTagLnkFilterFld")) && !string.IsNullOrEmpty(BaseFuncLib.GetAttributeValue(xmlControlNode, "FldParentFld")))
            {
                sb_Script.Append(strTabs + _sourceTableName + "_" + _sourceFieldName + "_str += \"	var xmldoc = new ActiveXObject(\\\"msxml2.domdocument\\\");\\r\\n\";\r\n");//引入ActiveXObject用于对XML文件的解析

                // The child's current value is read from the element with id "<table>_<child>"
                // before its container is cleared, so it can still be sent as originalvalue.
                sb_Script.Append(strTabs + _sourceTableName + "_" + _sourceFieldName + "_str += \"	var " + _sourceTableName + "_" + xml_Link_Field.Attributes["FldName"].Value + "_obj = document.all(\\\"" + _sourceTableName + "_" + xml_Link_Field.Attributes["FldName"].Value + "\\\");\\r\\n\";\r\n");//当前表单域的获得
                sb_Script.Append(strTabs + _sourceTableName + "_" + _sourceFieldName + "_str += \"	var original_values = " + _sourceTableName + "_" + xml_Link_Field.Attributes["FldName"].Value + "_obj.value;\\r\\n\";\r\n");

                // The container has id "<table>_<child>_con". Emptying it before the reload keeps
                // content from an earlier change from piling up under the new results.
                sb_Script.Append(strTabs + _sourceTableName + "_" + _sourceFieldName + "_str += \"	var " + _sourceTableName + "_" + xml_Link_Field.Attributes["FldName"].Value + "_parentElement = document.all(\\\"" + _sourceTableName + "_" + xml_Link_Field.Attributes["FldName"].Value + "_con\\\");\\r\\n\";\r\n");//被联动表单域对象控件的获取
                sb_Script.Append(strTabs + _sourceTableName + "_" + _sourceFieldName + "_str += \"	" + _sourceTableName + "_" + xml_Link_Field.Attributes["FldName"].Value + "_parentElement.innerHTML = \\\"\\\";\\r\\n\";\r\n");//初始化联动的表单域


                //参数
                sb_Script.Append(strTabs + _sourceTableName + "_" + _sourceFieldName + "_str += \"	var linkage_values = obj.join(\\\",\\\");\\r\\n\";\r\n");

                //关闭异步加载，保证XML文件加载完成后再继续处理
                sb_Script.Append(strTabs + _sourceTableName + "_" + _sourceFieldName + "_str += \"	xmldoc.async = false;\\r\\n\";\r\n");

                //加载联动页面动态生成的XML，页面名格式为[表名]_[字段名]_[联动表单域名]_linkage.aspx?linkvalue=\" + linkage_values 
                sb_Script.Append(strTabs + _sourceTableName + "_" + _sourceFieldName + "_str += \"	xmldoc.load(\\\"" + _sourceTableName + "_" + fieldNode.Attributes["FldName"].Value + "_" + xml_Link_Field.Attributes["FldName"].Value + "_Linkage.ashx?linkvalue=\\\" + linkage_values + \\\"&originalvalue=\\\" + original_values);\\r\\n\";\r\n");

                // For example, with table "Orders", parent "Province", child "City" and provinces
                // 1 and 2 chosen, the script loads
                // "Orders_Province_City_Linkage.ashx?linkvalue=1,2&originalvalue=" followed by the
                // old value. The load is synchronous, so this loop runs on the finished document
                // and appends each root child node's text to the container as HTML.
                sb_Script.Append(strTabs + _sourceTableName + "_" + _sourceFieldName + "_str += \"	for (var i = 0; i < xmldoc.documentElement.childNodes.length; i++)\\r\\n\";\r\n");


                sb_Script.Append(strTabs + _sourceTableName + "_" + _sourceFieldName + "_str += \"	{\\r\\n\";\r\n");

                //将返回的各节点内容写入被联动表单域
                sb_Script.Append(strTabs + _sourceTableName + "_" + _sourceFieldName + "_str += \"		" + _sourceTableName + "_" + xml_Link_Field.Attributes["FldName"].Value + "_parentElement.innerHTML += xmldoc.documentElement.childNodes.item(i).text;\\r\\n\";\r\n");
                // Closes only the for loop; the caller closes the enclosing onchange function
                // after all children are added.
                sb_Script.Append(strTabs + _sourceTableName + "_" + _sourceFieldName + "_str += \"	}\\r\\n\";\r\n");
            }
            // Returns the fragment, or an empty string when the child's link attributes are
            // incomplete.
            return sb_Script.ToString();
        }
        #endregion

        #endregion
    }
}
