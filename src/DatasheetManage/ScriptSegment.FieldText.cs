/*
 * Generates C# source text, returned as strings, that a generated page runs to turn one column of
 * the current row `drCurr` into an HTML string for display or input. `GetField` finds the field
 * node's `Control` child whose `type` matches the field's `FldHtmlTag` and hands it to a generator
 * chosen by that type. Each generator indents with `BaseFuncLib.CreateTabs(tabs)` and emits a
 * comment line naming the `Table_Field` variable. Most also emit lines that load the column into
 * `Table_Field` and then set `Table_Field_str`. The emitted code assumes `drCurr` and both
 * variables already exist where it is pasted, and `strMode` picks which variant is written.
 */
using System;
using System.Linq;
using System.Web;
using System.Xml;
using System.Text;

namespace DatasheetManage
{
    public static partial class ScriptSegment
    {
        #region GetFileView
        /// <summary>
        /// Emits code that treats the column as a '|'-separated list of stored files and joins one
        /// download link per file into `Table_Field_str`. For example, "a.doc||b.pdf" yields two
        /// links, because empty entries are dropped, and the second link is prefixed with
        /// &amp;nbsp;.
        /// </summary>
        public static string GetFileView(XmlNodeList tableNodeList,XmlNode tableNode, 
            XmlNodeList fieldNodeList, XmlNode fieldNode, 
            XmlNode controlNode, 
            int tabs, string strMode)
        {
            //制表符
            string tableTabs = BaseFuncLib.CreateTabs(tabs);

            //循环体内容
            StringBuilder tempSBC = new StringBuilder();

            // Both attributes must be present; a missing one makes `Attributes[...]` return null
            // and `.Value` throws while generating.
            string tableName = tableNode.Attributes["TblName"].Value;
            string fieldName = fieldNode.Attributes["FldName"].Value;

            string tempValue = BaseFuncLib.GetTempNumber();

            tempSBC.Append(tableTabs + "//" + tableName + "_" + fieldName + "\r\n");
            // `Table_Field_str` is reset to "" so that a null, DBNull or empty column, which the
            // guard below skips, shows nothing.
            tempSBC.Append(tableTabs + tableName + "_" + fieldName + " = drCurr[\"" + fieldName + "\"].ToString();\r\n");
            tempSBC.Append(tableTabs + tableName + "_" + fieldName + "_str = \"\";\r\n");

            tempSBC.Append(tableTabs + "if ((!(drCurr[\"" + fieldName + "\"] == null || drCurr[\"" + fieldName + "\"] == DBNull.Value)) && (!drCurr[\"" + fieldName + "\"].ToString().Equals(\"\")))\r\n");
            tempSBC.Append(tableTabs + "{\r\n");

            tempSBC.Append(tableTabs + "\tforeach (string _item in drCurr[\"" + fieldName + "\"].ToString().Split(\"|\".ToCharArray(),StringSplitOptions.RemoveEmptyEntries))\r\n");

            tempSBC.Append(tableTabs + "\t{\r\n");

            // Only the first link is written without a separator, so links never start with
            // &nbsp;.
            tempSBC.Append(tableTabs + "\t    if (string.IsNullOrEmpty(" + tableName + "_" + fieldName + "_str))\r\n");
            // The `\\\"` sequences become `\"` in the emitted C#, which in turn become plain
            // quotes around the `href` value in the HTML; the link text comes from
            // `ProgRunLib.GetFileName` and the URL from `Share.IO.GetDownloadUrl`.
            tempSBC.Append(tableTabs + "\t        " + tableName + "_" + fieldName + "_str = \"<a href=\\\"\" + Share.IO.GetDownloadUrl(_item) + \"\\\" target=\\\"_blank\\\">\" + DatasheetManage.ProgRunLib.GetFileName(_item) + \"</a>\";\r\n");

            tempSBC.Append(tableTabs + "\t    else\r\n");
            tempSBC.Append(tableTabs + "\t        " + tableName + "_" + fieldName + "_str += \"&nbsp;<a href=\\\"\" + Share.IO.GetDownloadUrl(_item) + \"\\\" target=\\\"_blank\\\">\" + DatasheetManage.ProgRunLib.GetFileName(_item) + \"</a>\";\r\n");

            tempSBC.Append(tableTabs + "\t}\r\n");

            tempSBC.Append(tableTabs + "}\r\n");

            return tempSBC.ToString();
        }
        #endregion GetFileView

        #region GetEditorView
        /// <summary>
        /// Emits the display code for editor-type fields; the control's `Mode` attribute, compared
        /// in lower case, decides how the stored text reaches `Table_Field_str`.
        /// </summary>
        public static string GetEditorView(XmlNodeList tableNodeList, XmlNode tableNode,
            XmlNodeList fieldNodeList, XmlNode fieldNode,
            XmlNode controlNode,
            int tabs, string strMode)
        {
            //制表符
            string tableTabs = BaseFuncLib.CreateTabs(tabs);

            //循环体内容
            StringBuilder tempSBC = new StringBuilder();

            string tableName = tableNode.Attributes["TblName"].Value;
            string fieldName = fieldNode.Attributes["FldName"].Value;

            tempSBC.Append(tableTabs + "//" + tableName + "_" + fieldName + "\r\n");
            tempSBC.Append(tableTabs + tableName + "_" + fieldName + " = drCurr[\"" + fieldName + "\"].ToString();\r\n");
            tempSBC.Append(tableTabs + tableName + "_" + fieldName + "_str = \"\";\r\n");

            // Only "list" and "view" add an assignment; any other mode, or an unmatched `Mode`,
            // leaves just the three header lines, so `Table_Field_str` stays "".
            if (strMode.ToLower().Equals("list"))
            {
                switch (controlNode.Attributes["Mode"].Value.ToLower())
                {
                    case "textarea":
                        // Plain textarea content is HTML-encoded, while "html" content is emitted
                        // as stored so its markup renders.
                        tempSBC.Append(tableTabs + tableName + "_" + fieldName + "_str = System.Web.HttpUtility.HtmlEncode(drCurr[\"" + fieldName + "\"].ToString());\r\n");
                        break;
                    case "html":
                        tempSBC.Append(tableTabs + tableName + "_" + fieldName + "_str = drCurr[\"" + fieldName + "\"].ToString();\r\n");
                        break;
                    case "office":
                        // In list mode, office and excel fields get a fixed notice string instead
                        // of their content.
                        tempSBC.Append(tableTabs + tableName + "_" + fieldName + "_str = \"该模式下不能查看\";\r\n");
                        break;
                    case "excel":
                        tempSBC.Append(tableTabs + tableName + "_" + fieldName + "_str = \"该模式下不能查看\";\r\n");
                        break;
                    default:
                        break;
                }
            }
            else if (strMode.ToLower().Equals("view"))
            {
                switch (controlNode.Attributes["Mode"].Value.ToLower())
                {
                    case "textarea":
                        tempSBC.Append(tableTabs + tableName + "_" + fieldName + "_str = System.Web.HttpUtility.HtmlEncode(drCurr[\"" + fieldName + "\"].ToString());\r\n");
                        break;
                    case "html":
                        tempSBC.Append(tableTabs + tableName + "_" + fieldName + "_str = drCurr[\"" + fieldName + "\"].ToString();\r\n");
                        break;
                    case "office":
                        // In view mode the display URL of the stored value is placed inside a
                        // textarea with class `MyWord`, or `MyExcel` for excel; its id and name
                        // are the bare field name, without the table prefix used elsewhere.
                        tempSBC.Append(tableTabs + tableName + "_" + fieldName + "_str = \"<textarea id=\\\"" + fieldName + "\\\" name=\\\"" + fieldName + "\\\" value=\\\"\\\" class=\\\"MyWord\\\" style=\\\"width:100%;height:100%\\\">\" + Share.IO.GetDisplayUrl(drCurr[\"" + fieldName + "\"].ToString()) + \"</textarea>\";\r\n");
                        break;
                    case "excel":
                        tempSBC.Append(tableTabs + tableName + "_" + fieldName + "_str = \"<textarea id=\\\"" + fieldName + "\\\" name=\\\"" + fieldName + "\\\" value=\\\"\\\" class=\\\"MyExcel\\\" style=\\\"width:100%;height:100%\\\">\" + Share.IO.GetDisplayUrl(drCurr[\"" + fieldName + "\"].ToString()) + \"</textarea>\";\r\n");
                        break;
                    default:
                        break;
                }
            }

            return tempSBC.ToString();
        }
        #endregion GetEditorView

        #region GetField
        /// <summary>
        /// Entry point for one field: selects the control definition and returns the generated
        /// code, or "" when the control type is not one of the eight handled.
        /// </summary>
        public static string GetField(XmlNodeList tablesNodeList, XmlNode tableNode,
            XmlNodeList fieldsNodeList, XmlNode fieldNode,
            int tabs, string strMode)
        {
            string tempStr = "";

            XmlNode controlNode;
            // Builds an XPath from the lower-cased `FldHtmlTag`; for example, "Select" gives
            // `./Control[@type='select']`. If no child matches, `controlNode` is null and the
            // switch below throws.
            controlNode = fieldNode.SelectSingleNode("./Control" + "[@type=\'" + fieldNode.Attributes["FldHtmlTag"].Value.ToLower() + "\']");

            // Because the XPath matched the lower-cased tag, the `type` value here is already
            // lower case, so these case-sensitive labels line up with it.
            switch (controlNode.Attributes["type"].Value)
            {
                case "text":
                    tempStr = GetText(tablesNodeList, tableNode, fieldsNodeList, fieldNode, controlNode, tabs, strMode);
                    break;
                case "select":
                    tempStr = GetSelect(tablesNodeList, tableNode, fieldsNodeList, fieldNode, controlNode, tabs, strMode);
                    break;
                case "checkbox":
                    tempStr = GetCheckBox(tablesNodeList, tableNode, fieldsNodeList, fieldNode, controlNode, tabs, strMode);
                    break;
                case "calendar":
                    tempStr = GetCalendar(tablesNodeList, tableNode, fieldsNodeList, fieldNode, controlNode, tabs, strMode);
                    break;
                case "dict":
                    tempStr = GetDict(tablesNodeList, tableNode, fieldsNodeList, fieldNode, controlNode, tabs, strMode);
                    break;
                case "member":
                    tempStr = GetMember(tablesNodeList, tableNode, fieldsNodeList, fieldNode, controlNode, tabs, strMode);
                    break;
                case "file":
                    tempStr = GetFile(tablesNodeList, tableNode, fieldsNodeList, fieldNode, controlNode, tabs, strMode);
                    break;
                case "editor":
                    tempStr = GetEditor(tablesNodeList, tableNode, fieldsNodeList, fieldNode, controlNode, tabs, strMode);
                    break;
                default:
                    break;
            }

            return tempStr;
        }
        #endregion GetField

        #region GetText
        /// <summary>
        /// Emits a text input for the field, tagging it with a `valueType` derived from `FldType`
        /// and with `trueBound`/`falseBound` copied from the control node.
        /// </summary>
        public static string GetText(XmlNodeList tablesNodeList, XmlNode tableNode,
            XmlNodeList fieldsNodeList, XmlNode fieldNode,
            XmlNode controlNode,
            int tabs, string strMode)
        {
            string tableTabs = BaseFuncLib.CreateTabs(tabs);

            string tempType = "";

            // `FldType` must be an integer string or `int.Parse` throws; the listed codes map to
            // "integer" or "decimal", and every other code leaves `valueType` empty.
            switch (int.Parse(fieldNode.Attributes["FldType"].Value))
            {
                case 2:
                case 3:
                case 16:
                case 17:
                case 18:
                case 19:
                case 20:
                case 21:
                    tempType = "integer";
                    break;
                case 4:
                case 5:
                case 6:
                case 14:
                case 131: //decimal (10, 3)
                    tempType = "decimal";
                    break;
                default:
                    tempType = ""; // nchar nvarchar 的类型
                    break;
            }

            string tempList = "";
            // For table T and field Name in add-new mode this emits `T_Name_str = "<input
            // type=\"text\" id=\"T_Name\" name=\"T_Name\" value=\"" + T_Name + "\" ... />";`,
            // inserting the variable as it is.
            if (strMode.ToLower().Equals("addnew"))
            {
                tempList = tableTabs + tableNode.Attributes["TblName"].Value + "_" + fieldNode.Attributes["FldName"].Value + "_str = \"<input type=\\\"text\\\" id=\\\"" + tableNode.Attributes["TblName"].Value + "_" + fieldNode.Attributes["FldName"].Value + "\\\" name=\\\"" + tableNode.Attributes["TblName"].Value + "_" + fieldNode.Attributes["FldName"].Value + "\\\" value=\\\"\" + " + tableNode.Attributes["TblName"].Value + "_" + fieldNode.Attributes["FldName"].Value + " + \"\\\" style=\\\"width:200px\\\" class=\\\"MyText\\\" valueType=\\\"" + tempType + "\\\" trueBound=\\\"" + BaseFuncLib.GetAttributeValue(controlNode, "trueBound") + "\\\" falseBound=\\\"" + BaseFuncLib.GetAttributeValue(controlNode, "falseBound") + "\\\" />\";\r\n";
            }
            else if (strMode.ToLower().Equals("edit"))
            {
                // Edit mode differs only in wrapping the current value in `HtmlEncode`, so quotes
                // or angle brackets in stored data cannot end the `value` attribute.
                tempList = tableTabs + tableNode.Attributes["TblName"].Value + "_" + fieldNode.Attributes["FldName"].Value + "_str = \"<input type=\\\"text\\\" id=\\\"" + tableNode.Attributes["TblName"].Value + "_" + fieldNode.Attributes["FldName"].Value + "\\\" name=\\\"" + tableNode.Attributes["TblName"].Value + "_" + fieldNode.Attributes["FldName"].Value + "\\\" value=\\\"\" + System.Web.HttpUtility.HtmlEncode(" + tableNode.Attributes["TblName"].Value + "_" + fieldNode.Attributes["FldName"].Value + ") + \"\\\" style=\\\"width:200px\\\" class=\\\"MyText\\\" valueType=\\\"" + tempType + "\\\" trueBound=\\\"" + BaseFuncLib.GetAttributeValue(controlNode, "trueBound") + "\\\" falseBound=\\\"" + BaseFuncLib.GetAttributeValue(controlNode, "falseBound") + "\\\" />\";\r\n";
            }

            // For any mode other than addnew or edit, `tempList` is empty and only the comment
            // line is returned.
            string tempStr = tableTabs + "//" + tableNode.Attributes["TblName"].Value + "_" + fieldNode.Attributes["FldName"].Value + "\r\n" + tempList;
            return tempStr;
        }
        #endregion GetText
    }
}
