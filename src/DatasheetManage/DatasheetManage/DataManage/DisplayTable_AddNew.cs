/*
 * Generates fragments of C# source text that, once placed into a page, build HTML form controls
 * for table fields described in XML. Each generator reads the table node's TblName and the field
 * node's FldName. It returns a //<table>_<field> comment line, indented by the tab count, followed
 * by code that assigns HTML to a variable named <table>_<field>_str. The calendar, dictionary,
 * member, file and editor generators emit input or textarea markup for the addnew and edit modes.
 * GetFieldBySearch finds the field's Control node and hands it to a *BySearch generator, which
 * emits an operator drop-down plus a value control for list filtering. The emitted code needs its
 * surrounding scope to declare these variables, and for select filters also RootDictElement and
 * objConn.
 */
namespace DatasheetManage
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Linq;
    using System.Data.SqlClient;
    using System.Data.SqlTypes;
    using System.IO;
    using System.Linq;
    using System.Transactions;
    using System.ServiceModel;
    using System.Security.Principal;
    using System.Text;
    using System.Web;
    using System.Xml;
    using System.Xml.XPath;
    using JALSALIA;

    public static partial class ScriptSegment
    {
        #region 日历脚本

        /// <summary>
        /// 是普通日历字段时生成的字符串
        /// </summary>
        public static string GetCalendar(XmlNodeList tablesNodeList, XmlNode tableNode, XmlNodeList fieldsNodeList, XmlNode fieldNode, XmlNode controlNode, int tabs, string strMode)
        {
            // The prefix from CreateTabs goes in front of every emitted line so the fragment lines
            // up with the code it is pasted into.
            string tabsString = BaseFuncLib.CreateTabs(tabs);
            string strContent = "";
            string tblName = tableNode.Attributes["TblName"].Value;
            string fldName = fieldNode.Attributes["FldName"].Value;

            // Mode matching ignores case through ToLower, so "AddNew" and "addnew" take the same
            // branch. Any other mode leaves strContent empty, and only the comment line is
            // returned.
            if (strMode.ToLower().Equals("addnew"))
            {
                // Three levels of quoting meet here: \\\" in this source becomes \" in the emitted
                // text, which is a quote inside the emitted string literal. Example with TblName
                // "Orders" and FldName "Date": this emits Orders_Date_str = "<input ...
                // id=\"Orders_Date\" ... value=\"" +
                // System.Web.HttpUtility.HtmlEncode(Orders_Date) + "\" ... />"; so the value is
                // encoded when the generated code runs, not here. The control node must carry
                // isTime: if it is absent, the indexer returns null and .Value throws.
                strContent = tabsString + tblName + "_" + fldName + "_str = \"<input type=\\\"text\\\" id=\\\"" + tblName + "_" + fldName + "\\\" name=\\\"" + tblName + "_" + fldName + "\\\" value=\\\"\" + System.Web.HttpUtility.HtmlEncode(" + tblName + "_" + fldName + ") + \"\\\" style=\\\"width:200px\\\" class=\\\"MyCalendar\\\" isTime=\\\"" + controlNode.Attributes["isTime"].Value + "\\\" />\";\r\n";

            }
            else if (strMode.ToLower().Equals("edit"))
            {
                // Emits the same text as the addnew branch. The current value of the
                // <table>_<field> variable fills the input in both modes.
                strContent = tabsString + tblName + "_" + fldName + "_str = \"<input type=\\\"text\\\" id=\\\"" + tblName + "_" + fldName + "\\\" name=\\\"" + tblName + "_" + fldName + "\\\" value=\\\"\" + System.Web.HttpUtility.HtmlEncode(" + tblName + "_" + fldName + ") + \"\\\" style=\\\"width:200px\\\" class=\\\"MyCalendar\\\" isTime=\\\"" + controlNode.Attributes["isTime"].Value + "\\\" />\";\r\n";
            }

            // The //<table>_<field> line is always prepended, so a mode or control that produces
            // no content still yields one comment line.
            return tabsString + "//" + tblName + "_" + fldName + "\r\n" + strContent;
        }

        #endregion

        #region 数据字典脚本

        /// <summary>
        /// 是普通数据字典字段时生成的字符串
        /// </summary>
        public static string GetDict(XmlNodeList tablesNodeList, XmlNode tableNode, XmlNodeList fieldsNodeList, XmlNode fieldNode, XmlNode controlNode, int tabs, string strMode)
        {
            string tabsString = BaseFuncLib.CreateTabs(tabs);
            string strContent = "";
            string tblName = tableNode.Attributes["TblName"].Value;
            string fldName = fieldNode.Attributes["FldName"].Value;

            // Behaves like GetCalendar, but the markup is class MyDict and also carries DictCode,
            // Directory, MinNum and MaxNum, copied from the control node when the code is
            // generated.
            if (strMode.ToLower().Equals("addnew"))
            {
                // All four control attributes must exist on the control node. A missing one throws
                // NullReferenceException through .Value before anything is returned.
                strContent = tabsString + tblName + "_" + fldName + "_str = \"<input type=\\\"text\\\" id=\\\"" + tblName + "_" + fldName + "\\\" name=\\\"" + tblName + "_" + fldName + "\\\" value=\\\"\" + System.Web.HttpUtility.HtmlEncode(" + tblName + "_" + fldName + ") + \"\\\" style=\\\"width:200px\\\" class=\\\"MyDict\\\" DictCode=\\\"" + controlNode.Attributes["DictCode"].Value + "\\\" Directory=\\\"" + controlNode.Attributes["Directory"].Value + "\\\" MinNum=\\\"" + controlNode.Attributes["MinNum"].Value + "\\\" MaxNum=\\\"" + controlNode.Attributes["MaxNum"].Value + "\\\" />\";\r\n";
            }
            else if (strMode.ToLower().Equals("edit"))
            {
                // The edit text is the same as the addnew text, so both modes show the existing
                // value of the field variable.
                strContent = tabsString + tblName + "_" + fldName + "_str = \"<input type=\\\"text\\\" id=\\\"" + tblName + "_" + fldName + "\\\" name=\\\"" + tblName + "_" + fldName + "\\\" value=\\\"\" + System.Web.HttpUtility.HtmlEncode(" + tblName + "_" + fldName + ") + \"\\\" style=\\\"width:200px\\\" class=\\\"MyDict\\\" DictCode=\\\"" + controlNode.Attributes["DictCode"].Value + "\\\" Directory=\\\"" + controlNode.Attributes["Directory"].Value + "\\\" MinNum=\\\"" + controlNode.Attributes["MinNum"].Value + "\\\" MaxNum=\\\"" + controlNode.Attributes["MaxNum"].Value + "\\\" />\";\r\n";
            }

            return tabsString + "//" + tblName + "_" + fldName + "\r\n" + strContent;
        }

        #endregion

        #region 人员脚本

        /// <summary>
        /// 是普通人员字段时生成的字符串
        /// </summary>
        public static string GetMember(XmlNodeList tablesNodeList, XmlNode tableNode, XmlNodeList fieldsNodeList, XmlNode fieldNode, XmlNode controlNode, int tabs, string strMode)
        {
            string tabsString = BaseFuncLib.CreateTabs(tabs);
            string strContent = "";
            string tblName = tableNode.Attributes["TblName"].Value;
            string fldName = fieldNode.Attributes["FldName"].Value;

            if (strMode.ToLower().Equals("addnew"))
            {
                // The member input carries seven attributes taken from the control node: isUser,
                // isDept, isVG, isStation, DeptID, MinNum and MaxNum. Their values go into the
                // HTML as they stand, with no encoding, and each one must be present.
                strContent = tabsString + tblName + "_" + fldName + "_str = \"<input type=\\\"text\\\" id=\\\"" + tblName + "_" + fldName + "\\\" name=\\\"" + tblName + "_" + fldName + "\\\" value=\\\"\" + System.Web.HttpUtility.HtmlEncode(" + tblName + "_" + fldName + ") + \"\\\" style=\\\"width:200px\\\" class=\\\"MyMember\\\" isUser=\\\"" + controlNode.Attributes["isUser"].Value + "\\\" isDept=\\\"" + controlNode.Attributes["isDept"].Value + "\\\" isVG=\\\"" + controlNode.Attributes["isVG"].Value + "\\\" isStation=\\\"" + controlNode.Attributes["isStation"].Value + "\\\" DeptID=\\\"" + controlNode.Attributes["DeptID"].Value + "\\\" MinNum=\\\"" + controlNode.Attributes["MinNum"].Value + "\\\" MaxNum=\\\"" + controlNode.Attributes["MaxNum"].Value + "\\\" />\";\r\n";
            }
            else if (strMode.ToLower().Equals("edit"))
            {
                strContent = tabsString + tblName + "_" + fldName + "_str = \"<input type=\\\"text\\\" id=\\\"" + tblName + "_" + fldName + "\\\" name=\\\"" + tblName + "_" + fldName + "\\\" value=\\\"\" + System.Web.HttpUtility.HtmlEncode(" + tblName + "_" + fldName + ") + \"\\\" style=\\\"width:200px\\\" class=\\\"MyMember\\\" isUser=\\\"" + controlNode.Attributes["isUser"].Value + "\\\" isDept=\\\"" + controlNode.Attributes["isDept"].Value + "\\\" isVG=\\\"" + controlNode.Attributes["isVG"].Value + "\\\" isStation=\\\"" + controlNode.Attributes["isStation"].Value + "\\\" DeptID=\\\"" + controlNode.Attributes["DeptID"].Value + "\\\" MinNum=\\\"" + controlNode.Attributes["MinNum"].Value + "\\\" MaxNum=\\\"" + controlNode.Attributes["MaxNum"].Value + "\\\" />\";\r\n";
            }

            return tabsString + "//" + tblName + "_" + fldName + "\r\n" + strContent;
        }
        #endregion

        #region 文件脚本

        /// <summary>
        /// 生成文件脚本
        /// </summary>
        public static string GetFile(XmlNodeList tablesNodeList, XmlNode tableNode, XmlNodeList fieldsNodeList, XmlNode fieldNode, XmlNode controlNode, int tabs, string strMode)
        {
            string tabsString = BaseFuncLib.CreateTabs(tabs);
            string strContent = "";
            string tblName = tableNode.Attributes["TblName"].Value;
            string fldName = fieldNode.Attributes["FldName"].Value;

            // Only the class MyFile tells this input apart from a plain text box. Both modes emit
            // the same line, with no extra attributes from the control node.
            if (strMode.ToLower().Equals("addnew"))
            {
                strContent = tabsString + tblName + "_" + fldName + "_str = \"<input type=\\\"text\\\" id=\\\"" + tblName + "_" + fldName + "\\\" name=\\\"" + tblName + "_" + fldName + "\\\" value=\\\"\" + System.Web.HttpUtility.HtmlEncode(" + tblName + "_" + fldName + ") + \"\\\" style=\\\"width:200px\\\" class=\\\"MyFile\\\"/>\";\r\n";
            }
            else if (strMode.ToLower().Equals("edit"))
            {
                strContent = tabsString + tblName + "_" + fldName + "_str = \"<input type=\\\"text\\\" id=\\\"" + tblName + "_" + fldName + "\\\" name=\\\"" + tblName + "_" + fldName + "\\\" value=\\\"\" + System.Web.HttpUtility.HtmlEncode(" + tblName + "_" + fldName + ") + \"\\\" style=\\\"width:200px\\\" class=\\\"MyFile\\\"/>\";\r\n";
            }

            return tabsString + "//" + tblName + "_" + fldName + "\r\n" + strContent;
        }
        #endregion

        #region 编辑器脚本

        /// <summary>
        /// 生成编辑器脚本
        /// </summary>
        public static string GetEditor(XmlNodeList tablesNodeList, XmlNode tableNode, XmlNodeList fieldsNodeList, XmlNode fieldNode, XmlNode controlNode, int tabs, string strMode)
        {
            string tabsString = BaseFuncLib.CreateTabs(tabs);
            string strContent = "";
            string tblName = tableNode.Attributes["TblName"].Value;
            string fldName = fieldNode.Attributes["FldName"].Value;

            if (strMode.ToLower().Equals("addnew"))
            {
                // The control node's Mode attribute picks the editor kind, ignoring case. An
                // unknown Mode falls to default, leaves strContent empty, and only the comment
                // line is returned.
                switch (controlNode.Attributes["Mode"].Value.ToLower())
                {
                    case "textarea":
                        // In addnew mode the textarea starts empty. The value="" attribute is
                        // emitted, but a textarea's text comes from its content, and that content
                        // is empty here.
                        strContent = tabsString + tblName + "_" + fldName + "_str = \"<textarea id=\\\"" + tblName + "_" + fldName + "\\\" name=\\\"" + tblName + "_" + fldName + "\\\" value=\\\"\\\" style=\\\"width:100%;height:100%\\\"></textarea>\";\r\n";
                        break;
                    case "html":
                        // The html kind adds class MyTextarea and mode="html" on top of the plain
                        // textarea markup.
                        strContent = tabsString + tblName + "_" + fldName + "_str = \"<textarea id=\\\"" + tblName + "_" + fldName + "\\\" name=\\\"" + tblName + "_" + fldName + "\\\" value=\\\"\\\" class=\\\"MyTextarea\\\" style=\\\"width:100%;height:100%\\\" mode=\\\"html\\\"></textarea>\";\r\n";
                        break;
                    case "office":
                        // For new records, the office and excel kinds put the fixed path of a
                        // blank template inside the textarea: blank.doc for office, blank.xls for
                        // excel. They use classes MyWord and MyExcel.
                        strContent = tabsString + tblName + "_" + fldName + "_str = \"<textarea id=\\\"" + tblName + "_" + fldName + "\\\"  name=\\\"" + tblName + "_" + fldName + "\\\" value=\\\"\\\" class=\\\"MyWord\\\" style=\\\"width:100%;height:100%\\\">/DatasheetManage/Project/blank.doc</textarea>\";\r\n";
                        break;
                    case "excel":
                        strContent = tabsString + tblName + "_" + fldName + "_str = \"<textarea id=\\\"" + tblName + "_" + fldName + "\\\"  name=\\\"" + tblName + "_" + fldName + "\\\" value=\\\"\\\" class=\\\"MyExcel\\\" style=\\\"width:100%;height:100%\\\">/DatasheetManage/Project/blank.xls</textarea>\";\r\n";
                        break;
                    default:
                        break;
                }


            }
            else if (strMode.ToLower().Equals("edit"))
            {
                switch (controlNode.Attributes["Mode"].Value.ToLower())
                {
                    case "textarea":
                        // In edit mode the stored value goes between the textarea tags,
                        // HTML-encoded at run time, so text holding < or & is shown literally.
                        strContent = tabsString + tblName + "_" + fldName + "_str = \"<textarea id=\\\"" + tblName + "_" + fldName + "\\\" name=\\\"" + tblName + "_" + fldName + "\\\" value=\\\"\\\" style=\\\"width:100%;height:100%\\\">\" + System.Web.HttpUtility.HtmlEncode(" + tblName + "_" + fldName + ") + \"</textarea>\";\r\n";
                        break;
                    case "html":
                        strContent = tabsString + tblName + "_" + fldName + "_str = \"<textarea id=\\\"" + tblName + "_" + fldName + "\\\" name=\\\"" + tblName + "_" + fldName + "\\\" value=\\\"\\\" class=\\\"MyTextarea\\\" style=\\\"width:100%;height:100%\\\" mode=\\\"html\\\">\" + System.Web.HttpUtility.HtmlEncode(" + tblName + "_" + fldName + ") + \"</textarea>\";\r\n";
                        break;
                    case "office":
                        // The emitted code makes its choice at run time. If System.IO.File.Exists
                        // is true for Share.IO.GetAbsolutePath of the stored value, the textarea
                        // holds the encoded Share.IO.GetDisplayUrl of that value. Otherwise it
                        // falls back to the same blank.doc template used for new records. The if
                        // and else bodies are each one indented statement, with no braces.
                        strContent = tabsString + "if (System.IO.File.Exists(Share.IO.GetAbsolutePath(" + tblName + "_" + fldName + ")))" + "\r\n" +
                            tabsString + "    " + tblName + "_" + fldName + "_str = \"<textarea id=\\\"" + tblName + "_" + fldName + "\\\"  name=\\\"" + tblName + "_" + fldName + "\\\" value=\\\"\\\" class=\\\"MyWord\\\" style=\\\"width:100%;height:100%\\\">\" + System.Web.HttpUtility.HtmlEncode(Share.IO.GetDisplayUrl(" + tblName + "_" + fldName + ")) + \"</textarea>\";\r\n" +
                            tabsString + "else" + "\r\n" +
                            tabsString + "    " + tblName + "_" + fldName + "_str = \"<textarea id=\\\"" + tblName + "_" + fldName + "\\\"  name=\\\"" + tblName + "_" + fldName + "\\\" value=\\\"\\\" class=\\\"MyWord\\\" style=\\\"width:100%;height:100%\\\">/DatasheetManage/Project/blank.doc</textarea>\";\r\n";
                        break;
                    case "excel":
                        // This is the excel version of the office branch above. It makes the same
                        // run-time file check and falls back to blank.xls.
                        strContent = tabsString + "if (System.IO.File.Exists(Share.IO.GetAbsolutePath(" + tblName + "_" + fldName + ")))" + "\r\n" +
                            tabsString + "    " + tblName + "_" + fldName + "_str = \"<textarea id=\\\"" + tblName + "_" + fldName + "\\\"  name=\\\"" + tblName + "_" + fldName + "\\\" value=\\\"\\\" class=\\\"MyExcel\\\" style=\\\"width:100%;height:100%\\\">\" + System.Web.HttpUtility.HtmlEncode(Share.IO.GetDisplayUrl(" + tblName + "_" + fldName + ")) + \"</textarea>\";\r\n" +
                            tabsString + "else" + "\r\n" +
                            tabsString + "    " + tblName + "_" + fldName + "_str = \"<textarea id=\\\"" + tblName + "_" + fldName + "\\\"  name=\\\"" + tblName + "_" + fldName + "\\\" value=\\\"\\\" class=\\\"MyExcel\\\" style=\\\"width:100%;height:100%\\\">/DatasheetManage/Project/blank.xls</textarea>\";\r\n";
                        break;
                    default:
                        break;
                }
            }

            // The comment line comes first and strContent follows. strContent already holds one or
            // more full lines, each ending in \r\n.
            return tabsString + "//" + tblName + "_" + fldName + "\r\n" + strContent;
        }
        #endregion

        #region 通过字段类型进行分离
        /// <summary>
        /// 生成列表中的查询条件
        /// </summary>
        public static string GetFieldBySearch(XmlNodeList tablesNodeList, XmlNode tableNode, XmlNodeList fieldsNodeList, XmlNode fieldNode, int tabs)
        {
            string strContent = "";

            // The XPath picks the child Control whose type equals the field's FldHtmlTag, so the
            // tag decides which of several Control definitions is used. If no such child exists,
            // controlNode is null and the switch below throws.
            System.Xml.XmlNode controlNode = fieldNode.SelectSingleNode("./Control[@type='" + fieldNode.Attributes["FldHtmlTag"].Value + "']");

            // The match is on the exact type value and is case-sensitive, unlike the mode checks
            // elsewhere. All four node arguments and tabs are passed through unchanged.
            switch (controlNode.Attributes["type"].Value)
            {
                case "text":
                    strContent = GetTextBySearch(tablesNodeList, tableNode, fieldsNodeList, fieldNode, controlNode, tabs);
                    break;
                case "select":
                    strContent = GetSelectBySearch(tablesNodeList, tableNode, fieldsNodeList, fieldNode, controlNode, tabs);
                    break;
                case "checkbox":
                    strContent = GetCheckBoxBySearch(tablesNodeList, tableNode, fieldsNodeList, fieldNode, controlNode, tabs);
                    break;
                case "calendar":
                    strContent = GetCalendarBySearch(tablesNodeList, tableNode, fieldsNodeList, fieldNode, controlNode, tabs);
                    break;
                case "dict":
                    strContent = GetDictBySearch(tablesNodeList, tableNode, fieldsNodeList, fieldNode, controlNode, tabs);
                    break;
                case "member":
                    strContent = GetMemberBySearch(tablesNodeList, tableNode, fieldsNodeList, fieldNode, controlNode, tabs);
                    break;
                case "file":
                    strContent = GetFileBySearch(tablesNodeList, tableNode, fieldsNodeList, fieldNode, controlNode, tabs);
                    break;
                case "editor":
                    strContent = GetEditorBySearch(tablesNodeList, tableNode, fieldsNodeList, fieldNode, controlNode, tabs);
                    break;
                // An unrecognised control type returns an empty string, so the field adds nothing
                // to the search area.
                default:
                    break;
            }

            return strContent;
        }
        #endregion

        #region 文本框脚本


        /// <summary>
        /// 生成普通文本框脚本
        /// </summary>
        public static string GetTextBySearch(XmlNodeList tablesNodeList, XmlNode tableNode, XmlNodeList fieldsNodeList, XmlNode fieldNode, XmlNode controlNode, int tabs)
        {
            string tabsString = BaseFuncLib.CreateTabs(tabs);
            string valueType = "";
            string opstrContent = "";
            // FldType must be a decimal integer string: int.Parse throws on anything else. The
            // number is compared against ADODB DataTypeEnum codes to choose the value type and the
            // operators offered.
            switch (int.Parse(fieldNode.Attributes["FldType"].Value))
            {
                // All signed and unsigned integer widths share one case. They get valueType
                // "integer" and six comparison operators whose labels mean equal, greater, less,
                // greater or equal, less or equal, and not equal.
                case (int)ADODB.DataTypeEnum.adSmallInt:
                case (int)ADODB.DataTypeEnum.adInteger:
                case (int)ADODB.DataTypeEnum.adTinyInt:
                case (int)ADODB.DataTypeEnum.adUnsignedTinyInt:
                case (int)ADODB.DataTypeEnum.adUnsignedSmallInt:
                case (int)ADODB.DataTypeEnum.adUnsignedInt:
                case (int)ADODB.DataTypeEnum.adBigInt:
                case (int)ADODB.DataTypeEnum.adUnsignedBigInt:
                    valueType = "integer";
                    // This string is already escaped for embedding inside the emitted string
                    // literal, which is why it uses \\\" and not plain quotes.
                    opstrContent = "<select style=\\\"width:50px\\\" id=\\\"_operator\\\" name=\\\"_operator\\\"><option value=\\\"=\\\">等于</option><option value=\\\">\\\">大于</option><option value=\\\"<\\\">小于</option><option value=\\\">=\\\">大于等于</option><option value=\\\"<=\\\">小于等于</option><option value=\\\"<>\\\">不等于</option></select>";
                    break;
                // Floating, currency, decimal and numeric codes get the same six operators but
                // valueType "decimal".
                case (int)ADODB.DataTypeEnum.adSingle:
                case (int)ADODB.DataTypeEnum.adDouble:
                case (int)ADODB.DataTypeEnum.adCurrency:
                case (int)ADODB.DataTypeEnum.adDecimal:
                case (int)ADODB.DataTypeEnum.adNumeric:
                    valueType = "decimal";
                    opstrContent = "<select style=\\\"width:50px\\\" id=\\\"_operator\\\" name=\\\"_operator\\\"><option value=\\\"=\\\">等于</option><option value=\\\">\\\">大于</option><option value=\\\"<\\\">小于</option><option value=\\\">=\\\">大于等于</option><option value=\\\"<=\\\">小于等于</option><option value=\\\"<>\\\">不等于</option></select>";
                    break;
                // Every other type, text included, gets valueType "" and only equal, not equal and
                // like. The like option's label means contains.
                default:
                    valueType = "";
                    opstrContent = "<select style=\\\"width:50px\\\" id=\\\"_operator\\\" name=\\\"_operator\\\"><option value=\\\"=\\\">等于</option><option value=\\\"<>\\\">不等于</option><option value=\\\"like\\\">包含</option></select>";
                    break;
            }

            // The operator select and the value input use the fixed ids _operator and _param, not
            // names built from the table and field.
            var strContent = tabsString + "//" + tableNode.Attributes["TblName"].Value + "_" + fieldNode.Attributes["FldName"].Value + "\r\n";
            // The assignment joins the operator drop-down and a 100px MyText input, whose
            // valueType attribute passes the chosen numeric kind to the page.
            strContent += tabsString + tableNode.Attributes["TblName"].Value + "_" + fieldNode.Attributes["FldName"].Value + "_str = \"" + opstrContent + "<input type=\\\"text\\\" id=\\\"_param\\\" name=\\\"_param\\\" style=\\\"width:100px\\\" class=\\\"MyText\\\" valueType=\\\"" + valueType + "\\\" />\";\r\n";

            return strContent;
        }
        #endregion

        #region 下拉菜单脚本

        /// <summary>
        /// 生成下拉菜单脚本
        /// </summary>
        public static string GetSelectBySearch(XmlNodeList tablesNodeList, XmlNode tableNode, XmlNodeList fieldsNodeList, XmlNode fieldNode, XmlNode controlNode, int tabs)
        {
            string tabsString = BaseFuncLib.CreateTabs(tabs);
            StringBuilder strContent = new StringBuilder();
            string tblName = tableNode.Attributes["TblName"].Value;
            string fldName = fieldNode.Attributes["FldName"].Value;
            // The number from GetTempNumber is added to the emitted local names DictParent and
            // rs_. If two fields in the same generated scope got the same number, those
            // declarations would clash.
            string temp = BaseFuncLib.GetTempNumber();
            strContent.Append(tabsString + "//" + tblName + "_" + fldName + "\r\n");
            // Select filters only offer equal and not equal, because the value comes from a fixed
            // list of options.
            string opstrContent = "<select style=\\\"width:50px\\\" id=\\\"_operator\\\" name=\\\"_operator\\\"><option value=\\\"=\\\">等于</option><option value=\\\"<>\\\">不等于</option></select>";
            //先判断是不是数据字典
            if (!string.IsNullOrEmpty(BaseFuncLib.GetAttributeValue(controlNode, "DictCode")))
            {
                // A non-empty DictCode on the control means the options come from the dictionary
                // tree. FldViewTag "text" makes each option's value the item's Value attribute;
                // any other view tag uses the item's ID attribute.
                if (BaseFuncLib.GetAttributeValue(fieldNode, Enumerator.BuildParam.FldViewTag.ToString()).Equals("text"))
                {
                    // RootDictElement is filled from JALSALIA.Extensions.Dictionary.Items only
                    // while it is null. Several dictionary fields in one generated scope therefore
                    // load it once, but the scope must declare the variable.
                    strContent.Append(tabsString + "if (RootDictElement == null)\r\n");
                    strContent.Append(tabsString + "   RootDictElement = JALSALIA.Extensions.Dictionary.Items;\r\n");
                    // The emitted lookup searches the whole tree, root included, for the first
                    // Item whose Code equals DictCode. DictCode is written into the emitted
                    // literal as it stands. If no Item matches, FirstOrDefault gives null.
                    strContent.Append(tabsString + "var DictParent" + temp + " = RootDictElement.DescendantsAndSelf(\"Item\").Where(p=>p.Attribute(\"Code\").Value == \"" + controlNode.Attributes["DictCode"].Value + "\").FirstOrDefault();\r\n");
                    // The text view uses a 200px select. The ID-valued view below uses 100px.
                    strContent.Append(tabsString + tblName + "_" + fldName + "_str = \"" + opstrContent + "<select id=\\\"_param\\\" name=\\\"_param\\\" style=\\\"width:200px\\\">\";\r\n");
                    // The null test means a DictCode with no matching Item still yields a valid
                    // but empty select, closed by the append after the loop.
                    strContent.Append(tabsString + "if (DictParent" + temp + " != null)");
                    strContent.Append(tabsString + "{\r\n");
                    // Only direct child Items of the matched node become options, not deeper ones.
                    strContent.Append(tabsString + "   foreach (var _item in DictParent" + temp + ".Elements(\"Item\"))\r\n");
                    strContent.Append(tabsString + "   {\r\n");
                    // Both the option value and the visible Title are HTML-encoded when the
                    // generated code runs.
                    strContent.Append(tabsString + "       " + tblName + "_" + fldName + "_str += \"<option value=\\\"\" + System.Web.HttpUtility.HtmlEncode(_item.Attribute(\"Value\").Value) + \"\\\">\" + System.Web.HttpUtility.HtmlEncode(_item.Attribute(\"Title\").Value) + \"</option>\";\r\n");
                    strContent.Append(tabsString + "   }\r\n");
                    strContent.Append(tabsString + "}\r\n");
                    strContent.Append(tabsString + tblName + "_" + fldName + "_str += \"</select>\";\r\n");
                }
                else
                {
                    strContent.Append(tabsString + "if (RootDictElement == null)\r\n");
                    strContent.Append(tabsString + "   RootDictElement = JALSALIA.Extensions.Dictionary.Items;\r\n");
                    strContent.Append(tabsString + "var DictParent" + temp + " = RootDictElement.DescendantsAndSelf(\"Item\").Where(p=>p.Attribute(\"Code\").Value == \"" + controlNode.Attributes["DictCode"].Value + "\").FirstOrDefault();\r\n");
                    strContent.Append(tabsString + tblName + "_" + fldName + "_str = \"" + opstrContent + "<select id=\\\"_param\\\" name=\\\"_param\\\" style=\\\"width:100px\\\">\";\r\n");
                    strContent.Append(tabsString + "if (DictParent" + temp + " != null)");
                    strContent.Append(tabsString + "{\r\n");
                    strContent.Append(tabsString + "   foreach (var _item in DictParent" + temp + ".Elements(\"Item\"))\r\n");
                    strContent.Append(tabsString + "   {\r\n");
                    // Here the option value is the item's ID rather than its Value, which matches
                    // fields that store dictionary IDs.
                    strContent.Append(tabsString + "       " + tblName + "_" + fldName + "_str += \"<option value=\\\"\" + System.Web.HttpUtility.HtmlEncode(_item.Attribute(\"ID\").Value) + \"\\\">\" + System.Web.HttpUtility.HtmlEncode(_item.Attribute(\"Title\").Value) + \"</option>\";\r\n");
                    strContent.Append(tabsString + "   }\r\n");
                    strContent.Append(tabsString + "}\r\n");
                    strContent.Append(tabsString + tblName + "_" + fldName + "_str += \"</select>\";\r\n");
                }
            }
            else //如果是链接型的
            {
                // Without a DictCode, the options come from a linked table described by six
                // control attributes: table, key field, display field, order field, order
                // direction and filter field.
                string LnkTbl = BaseFuncLib.GetAttributeValue(controlNode, Enumerator.BuildParam.FldTagLnkTbl.ToString());
                string LnkFld = BaseFuncLib.GetAttributeValue(controlNode, Enumerator.BuildParam.FldTagLnkFld.ToString());
                string LnkDisplayFld = BaseFuncLib.GetAttributeValue(controlNode, Enumerator.BuildParam.FldTagLnkDisplayFld.ToString());
                string LnkOrderByFld = BaseFuncLib.GetAttributeValue(controlNode, Enumerator.BuildParam.FldTagLnkOrderByFld.ToString());
                string LnkOrderType = BaseFuncLib.GetAttributeValue(controlNode, Enumerator.BuildParam.FldTagLnkOrderType.ToString());
                string LnkFilterFld = BaseFuncLib.GetAttributeValue(controlNode, Enumerator.BuildParam.FldTagLnkFilterFld.ToString());

                // With no order field, the list is sorted by the key field. With no direction, it
                // uses asc. Example: LnkTbl "Dept", LnkFld "ID", LnkDisplayFld "Name" and neither
                // order attribute give "select ID,Name from Dept order by ID asc".
                if (string.IsNullOrEmpty(LnkOrderByFld))
                    LnkOrderByFld = LnkFld;

                if (string.IsNullOrEmpty(LnkOrderType))
                    LnkOrderType = "asc";

                // The SQL text is fixed when the code is generated and embedded as a literal. At
                // run time it goes to ProgRunLib.GetTable with the objConn the surrounding scope
                // must supply. LnkFilterFld is read but not used in the query.
                strContent.Append(tabsString + "DataTable rs_" + temp + " = DatasheetManage.ProgRunLib.GetTable(objConn, " + "\"select " + LnkFld + "," + LnkDisplayFld + " from " + LnkTbl + " order by " + LnkOrderByFld + " " + LnkOrderType + "\"" + ");\r\n");
                strContent.Append(tabsString + tblName + "_" + fldName + "_str = \"" + opstrContent + "<select id=\\\"_param\\\" name=\\\"_param\\\" style=\\\"width:100px\\\">\";\r\n");
                // Each returned row becomes one option. The key column gives the value and the
                // display column gives the text, both read by name through ToString and
                // HTML-encoded.
                strContent.Append(tabsString + "foreach(DataRow dr in rs_" + temp + ".Rows)\r\n");
                strContent.Append(tabsString + "{\r\n");
                strContent.Append(tabsString + "   " + tblName + "_" + fldName + "_str += \"<option value=\\\"\" + System.Web.HttpUtility.HtmlEncode(dr[\"" + LnkFld + "\"].ToString()) + \"\\\">\" + System.Web.HttpUtility.HtmlEncode(dr[\"" + LnkDisplayFld + "\"].ToString()) + \"</option>\";\r\n");
                strContent.Append(tabsString + "}\r\n");
                strContent.Append(tabsString + tblName + "_" + fldName + "_str += \"</select>\";\r\n");
                // After the select is closed, the emitted code sets the row table variable to
                // null.
                strContent.Append(tabsString + "    rs_" + temp + " = null;\r\n");
            }

            // Both branches begin with the same //<table>_<field> line, appended before the branch
            // is chosen.
            return strContent.ToString();
        }
        #endregion
    }
}
