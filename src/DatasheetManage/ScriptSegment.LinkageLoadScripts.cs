/*
 * Builds JavaScript text for cascading ("linkage") fields on a generated form, naming every
 * element after the XML TblName and FldName attributes. The two Linkage methods emit one level up:
 * each emitted statement appends a line to a script string variable named {table}_{field}_str, so
 * their literals carry two layers of escaping. The script held in that string synchronously loads
 * XML from a {table}_{field}_{link}_Linkage.ashx handler, passing the chosen values and the linked
 * field's previous values. It rebuilds the linked field's container from the returned nodes, then
 * calls that field's onchange so the cascade continues down the chain. The load methods emit plain
 * statements that fire a field's own onchange once.
 */
using System;
using System.Text;
using System.Xml;

namespace DatasheetManage
{
    public static partial class ScriptSegment
    {
        // 级联连接客户端脚本
        public static string GetSelectLinkageClientScript(XmlNode tableNode, XmlNode fieldNode, XmlNode xml_Link_Field, int tabs)
        {
            // This prefix starts every emitted line, so the generated code sits at the caller's
            // nesting depth.
            string preWord = BaseFuncLib.CreateTabs(tabs);

            string tableName = tableNode.Attributes["TblName"].Value;
            string fieldName = fieldNode.Attributes["FldName"].Value;
            string linkFieldName = xml_Link_Field.Attributes["FldName"].Value;

            StringBuilder jsStr = new StringBuilder();
            // In these literals, \\\" comes out as \" inside the emitted JS string, which is a "
            // in the final script. \\r\\n comes out as a \r\n escape, so each built line ends with
            // a newline. The trailing \r\n ends the emitted statement itself.
            jsStr.Append(preWord + tableName + "_" + fieldName + "_str += \"\tvar xmldoc = new ActiveXObject(\\\"msxml2.domdocument\\\");\\r\\n\";\r\n");
            jsStr.Append(preWord + tableName + "_" + fieldName + "_str += \"\tvar " + tableName + "_" + linkFieldName + "_obj = document.all(\\\"" + tableName + "_" + linkFieldName + "\\\");\\r\\n\";\r\n");
            // The linked select's current value is captured before its container is cleared, and
            // is sent as originalvalue so the handler can return the matching option as chosen.
            jsStr.Append(preWord + tableName + "_" + fieldName + "_str += \"\tvar original_values = " + tableName + "_" + linkFieldName + "_obj.value;\\r\\n\";\r\n");
            jsStr.Append(preWord + tableName + "_" + fieldName + "_str += \"\tvar " + tableName + "_" + linkFieldName + "_parentElement = document.all(\\\"" + tableName + "_" + linkFieldName + "_con\\\");\\r\\n\";\r\n");
            jsStr.Append(preWord + tableName + "_" + fieldName + "_str += \"\t" + tableName + "_" + linkFieldName + "_parentElement.innerHTML = \\\"\\\";\\r\\n\";\r\n");
            // The built code reads obj as an array of the triggering field's values, so obj must
            // be in scope wherever the built string ends up running.
            jsStr.Append(preWord + tableName + "_" + fieldName + "_str += \"\tvar linkage_values = obj.join(\\\",\\\");\\r\\n\";\r\n");
            // The load is synchronous, so the container is fully rebuilt before the code that
            // follows reads the new element.
            jsStr.Append(preWord + tableName + "_" + fieldName + "_str += \"\txmldoc.async = false;\\r\\n\";\r\n");
            jsStr.Append(preWord + tableName + "_" + fieldName + "_str += \"\txmldoc.load(\\\"" + tableName + "_" + fieldName + "_" + linkFieldName + "_Linkage.ashx?linkvalue=\\\" + linkage_values + \\\"&originalvalue=\\\" + original_values);\\r\\n\";\r\n");
            jsStr.Append(preWord + tableName + "_" + fieldName + "_str += \"\tfor (var i = 0; i < xmldoc.documentElement.childNodes.length; i++)\\r\\n\";\r\n");
            jsStr.Append(preWord + tableName + "_" + fieldName + "_str += \"\t{\\r\\n\";\r\n");
            // The text of each returned child node is appended as raw HTML. The handler's response
            // therefore has to be a root element whose children hold markup.
            jsStr.Append(preWord + tableName + "_" + fieldName + "_str += \"\t\t" + tableName + "_" + linkFieldName + "_parentElement.innerHTML += xmldoc.documentElement.childNodes.item(i).text;\\r\\n\";\r\n");
            jsStr.Append(preWord + tableName + "_" + fieldName + "_str += \"\t}\\r\\n\";\r\n");
            // The element is looked up again because replacing innerHTML discarded the one fetched
            // earlier. The stale reference would not point at the new select.
            jsStr.Append(preWord + tableName + "_" + fieldName + "_str += \"\t" + tableName + "_" + linkFieldName + "_obj = document.all(\\\"" + tableName + "_" + linkFieldName + "\\\");\\r\\n\";\r\n");
            // The new single value is wrapped in an array so every onchange handler takes the same
            // argument shape as the checkbox form.
            jsStr.Append(preWord + tableName + "_" + fieldName + "_str += \"\t" + tableName + "_" + linkFieldName + "_onchange(new Array(" + tableName + "_" + linkFieldName + "_obj.value));\\r\\n\";\r\n");
            return jsStr.ToString();
        }

        //复选框级联连接脚本
        public static string GetCheckBoxLinkageClientScript(XmlNode tableNode, XmlNode fieldNode, XmlNode xml_Link_Field, int tabs)
        {
            string preWord = BaseFuncLib.CreateTabs(tabs);

            string tableName = tableNode.Attributes["TblName"].Value;
            string fieldName = fieldNode.Attributes["FldName"].Value;
            string linkFieldName = xml_Link_Field.Attributes["FldName"].Value;

            StringBuilder jsStr = new StringBuilder();
            // Follows the same request and rebuild steps as the select variant, but a field may
            // have several checked values instead of one.
            jsStr.Append(preWord + tableName + "_" + fieldName + "_str += \"\tvar xmldoc = new ActiveXObject(\\\"msxml2.domdocument\\\");\\r\\n\";\r\n");
            jsStr.Append(preWord + tableName + "_" + fieldName + "_str += \"\tvar " + tableName + "_" + linkFieldName + "_parentElement = document.all(\\\"" + tableName + "_" + linkFieldName + "_con\\\");\\r\\n\";\r\n");
            // The checked boxes in the linked container are gathered before it is cleared. Their
            // values are joined with commas and sent as originalvalue, so the handler can keep
            // them ticked.
            jsStr.Append(preWord + tableName + "_" + fieldName + "_str += \"\tvar originalvalues = new Array();\\r\\n\";\r\n");
            jsStr.Append(preWord + tableName + "_" + fieldName + "_str += \"\tvar controls = " + tableName + "_" + linkFieldName + "_parentElement.all.tags(\\\"input\\\");\\r\\n\";\r\n");
            jsStr.Append(preWord + tableName + "_" + fieldName + "_str += \"\tfor (var i = 0; i < controls.length; i++)\\r\\n\";\r\n");
            jsStr.Append(preWord + tableName + "_" + fieldName + "_str += \"\t{\\r\\n\";\r\n");
            jsStr.Append(preWord + tableName + "_" + fieldName + "_str += \"\t\tif (controls[i].type.toLowerCase() == \\\"checkbox\\\")\\r\\n\";\r\n");
            jsStr.Append(preWord + tableName + "_" + fieldName + "_str += \"\t\t{\\r\\n\";\r\n");
            jsStr.Append(preWord + tableName + "_" + fieldName + "_str += \"\t\t\tif (controls[i].checked)\\r\\n\";\r\n");
            jsStr.Append(preWord + tableName + "_" + fieldName + "_str += \"\t\t\t{\\r\\n\";\r\n");
            jsStr.Append(preWord + tableName + "_" + fieldName + "_str += \"\t\t\t\toriginalvalues.push(controls[i].value);\\r\\n\";\r\n");
            jsStr.Append(preWord + tableName + "_" + fieldName + "_str += \"\t\t\t}\\r\\n\";\r\n");
            jsStr.Append(preWord + tableName + "_" + fieldName + "_str += \"\t\t}\\r\\n\";\r\n");
            jsStr.Append(preWord + tableName + "_" + fieldName + "_str += \"\t}\\r\\n\";\r\n");
            jsStr.Append(preWord + tableName + "_" + fieldName + "_str += \"\tvar original_values = originalvalues.join(\\\",\\\");\\r\\n\";\r\n");
            jsStr.Append(preWord + tableName + "_" + fieldName + "_str += \"\t" + tableName + "_" + linkFieldName + "_parentElement.innerHTML = \\\"\\\";\\r\\n\";\r\n");
            jsStr.Append(preWord + tableName + "_" + fieldName + "_str += \"\tvar linkage_values = obj.join(\\\",\\\");\\r\\n\";\r\n");
            jsStr.Append(preWord + tableName + "_" + fieldName + "_str += \"\txmldoc.async = false;\\r\\n\";\r\n");
            jsStr.Append(preWord + tableName + "_" + fieldName + "_str += \"\txmldoc.load(\\\"" + tableName + "_" + fieldName + "_" + linkFieldName + "_Linkage.ashx?linkvalue=\\\" + linkage_values + \\\"&originalvalue=\\\" + original_values);\\r\\n\";\r\n");
            jsStr.Append(preWord + tableName + "_" + fieldName + "_str += \"\tfor (var i = 0; i < xmldoc.documentElement.childNodes.length; i++)\\r\\n\";\r\n");
            jsStr.Append(preWord + tableName + "_" + fieldName + "_str += \"\t{\\r\\n\";\r\n");
            jsStr.Append(preWord + tableName + "_" + fieldName + "_str += \"\t\t" + tableName + "_" + linkFieldName + "_parentElement.innerHTML += xmldoc.documentElement.childNodes.item(i).text;\\r\\n\";\r\n");
            jsStr.Append(preWord + tableName + "_" + fieldName + "_str += \"\t}\\r\\n\";\r\n");

            // After the rebuild, the checked values are collected again from the new inputs. These
            // are the values passed on to the next onchange.
            jsStr.Append(preWord + tableName + "_" + fieldName + "_str += \"\tvar values = new Array();\\r\\n\";\r\n");
            // No var here, because controls was already declared earlier in the same built script.
            jsStr.Append(preWord + tableName + "_" + fieldName + "_str += \"\tcontrols = " + tableName + "_" + linkFieldName + "_parentElement.all.tags(\\\"input\\\");\\r\\n\";\r\n");
            jsStr.Append(preWord + tableName + "_" + fieldName + "_str += \"\tfor (var i = 0; i < controls.length; i++)\\r\\n\";\r\n");
            jsStr.Append(preWord + tableName + "_" + fieldName + "_str += \"\t{\\r\\n\";\r\n");
            jsStr.Append(preWord + tableName + "_" + fieldName + "_str += \"\t\tif (controls[i].type.toLowerCase() == \\\"checkbox\\\")\\r\\n\";\r\n");
            jsStr.Append(preWord + tableName + "_" + fieldName + "_str += \"\t\t{\\r\\n\";\r\n");
            jsStr.Append(preWord + tableName + "_" + fieldName + "_str += \"\t\t\tif (controls[i].checked)\\r\\n\";\r\n");
            jsStr.Append(preWord + tableName + "_" + fieldName + "_str += \"\t\t\t{\\r\\n\";\r\n");
            jsStr.Append(preWord + tableName + "_" + fieldName + "_str += \"\t\t\t\tvalues.push(controls[i].value);\\r\\n\";\r\n");
            jsStr.Append(preWord + tableName + "_" + fieldName + "_str += \"\t\t\t}\\r\\n\";\r\n");
            jsStr.Append(preWord + tableName + "_" + fieldName + "_str += \"\t\t}\\r\\n\";\r\n");
            jsStr.Append(preWord + tableName + "_" + fieldName + "_str += \"\t}\\r\\n\";\r\n");
            jsStr.Append(preWord + tableName + "_" + fieldName + "_str += \"\t" + tableName + "_" + linkFieldName + "_onchange(values);\\r\\n\";\r\n");
            return jsStr.ToString();
        }

        // 载入联动脚本
        public static string GetLoadClientScript(XmlNode tableNode, XmlNode fieldNode, XmlNode xml_Link_Field, int tabs)
        {
            // Stays empty for every control type except select and checkbox, including types not
            // listed in the switch.
            string jsStr = "";
            // Picks the Control child whose type equals the field's FldHtmlTag. If none matches,
            // controlNode is null and the switch line throws.
            XmlNode controlNode = fieldNode.SelectSingleNode("./Control[@type='" + fieldNode.Attributes["FldHtmlTag"].Value + "']");
            switch (controlNode.Attributes["type"].Value)
            {
                case "text":
                    break;
                case "select":
                    jsStr = GetSelectLoadClientScript(tableNode, fieldNode, xml_Link_Field, tabs);
                    break;
                case "checkbox":
                    jsStr = GetCheckBoxLoadClientScript(tableNode, fieldNode, xml_Link_Field, tabs);
                    break;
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
            return jsStr;
        }

        // 下拉列表加载脚本
        public static string GetSelectLoadClientScript(XmlNode tableNode, XmlNode fieldNode, XmlNode xml_Link_Field, int tabs)
        {
            // Format slots: {0} the prefix, {1} the table, {2} the field. Example: table T and
            // field A give var T_A_obj = document.all("T_A"); followed by T_A_onchange(new
            // Array(T_A_obj.value));.
            string preWord = BaseFuncLib.CreateTabs(tabs);
            // Fires the field's own onchange once at load with its current value, so fields that
            // depend on it fill without a user change.
            return string.Format("{0}var {1}_{2}_obj = document.all(\"{1}_{2}\");\r\n{0}{1}_{2}_onchange(new Array({1}_{2}_obj.value));\r\n", preWord, tableNode.Attributes["TblName"].Value, fieldNode.Attributes["FldName"].Value);
        }

        // 复选框加载脚本
        public static string GetCheckBoxLoadClientScript(XmlNode tableNode, XmlNode fieldNode, XmlNode xml_Link_Field, int tabs)
        {
            string preWord = BaseFuncLib.CreateTabs(tabs);
            StringBuilder jsStr = new StringBuilder();

            // The template is passed through string.Format at the end. {0}, {1} and {2} are the
            // prefix, table and field, and the doubled braces become the script's literal { and }.
            jsStr.Append("{0}var {1}_{2}_parentElement = document.all(\"{1}_{2}_con\");\r\n");
            jsStr.Append("{0}var values = new Array();\r\n");
            jsStr.Append("{0}var controls = {1}_{2}_parentElement.all.tags(\"input\");\r\n");
            jsStr.Append("{0}for (var i = 0;i < controls.length;i++)\r\n");
            jsStr.Append("{0}{{\r\n");
            // Type and checked state are tested in one condition, so only ticked checkboxes are
            // collected. Other inputs in the container are skipped.
            jsStr.Append("{0}    if (controls[i].type.toLowerCase() == \"checkbox\" && controls[i].checked)\r\n");
            jsStr.Append("{0}    {{\r\n");
            jsStr.Append("{0}        values.push(controls[i].value);\r\n");
            jsStr.Append("{0}    }}\r\n");
            jsStr.Append("{0}}}\r\n");
            jsStr.Append("{0}{1}_{2}_onchange(values);\r\n");

            // Filled with the field's own table and field names. With nothing ticked, onchange
            // receives an empty array.
            return string.Format(jsStr.ToString(), preWord, tableNode.Attributes["TblName"].Value, fieldNode.Attributes["FldName"].Value);
        }
    }
}
