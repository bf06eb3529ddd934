/*
 * Builds C# source text, as strings, for generated data-sheet pages: a paging block and its
 * request-parameter variables, and per-field display code that reads the current row. Each method
 * turns its indent count into a tab prefix through BaseFuncLib.CreateTabs and puts that prefix in
 * front of the lines it emits. GetFieldView is the entry for one field: it picks the field's
 * Control node, hands off to a type-specific builder such as GetTextView or GetSelectView, and
 * then appends AppendDataGridFldEnter output. The emitted code uses names it does not declare,
 * such as Request, drCurr, objConn, RootDictElement, pagesize and absolutepage, so it only
 * compiles where the surrounding generated code supplies them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Data;
using ADODB;
namespace DatasheetManage
{
    /// <summary>
    /// 生成代码脚本片断
    /// </summary>
    public static partial class ScriptSegment
    {
        /// <summary>
        /// 创建分页函数引用
        /// </summary>
        /// <param name="strdtTableName">数据表名</param>
        /// <param name="strUrl">提交页面地址</param>
        /// <param name="strPostHtml">要提交的html内容</param>
        /// <param name="strContentName">返回html字符串变量名</param>
        /// <param name="strPage_Size">分页单次提交数量</param>
        /// <param name="strTableName">分页控件前缀</param>
        /// <param name="tabs">缩进制表符数量</param>
        public static string CreatePageBreak(
            string strdtTableName,
            string strUrl,
            string strPostHtml,
            string strContentName,
            string strPage_Size,
            string strTableName, 
            int tabs)
        {
            StringBuilder builder = new StringBuilder();
            string Tabs = BaseFuncLib.CreateTabs(tabs);
            // strContentName names the generated string that receives the paging HTML. If the
            // table has no rows, that string stays empty and iStartPosition stays 0, because the
            // block below is skipped.
            builder.Append(Tabs + "string " + strContentName + " = string.Empty;\r\n");
            builder.Append(Tabs + "int iNum = " + strdtTableName + ".Rows.Count;\r\n");
            builder.Append(Tabs + "int Record = 0;\r\n");
            builder.Append(Tabs + "int PageNum = 0;\r\n");
            builder.Append(Tabs + "int iStartPosition = 0;\r\n");
            builder.Append(Tabs + "if (iNum != 0)\r\n");
            builder.Append(Tabs + "{\r\n");
            // A non-empty Record parameter selects the Record/PageNum pair. Otherwise the
            // table-prefixed _pagesize and _absolutepage parameters are read, falling back to
            // strPage_Size and page 1. strPage_Size is pasted in unquoted, so it must be an int
            // expression in the generated code.
            builder.Append(Tabs + "\tif (!string.IsNullOrEmpty(Request[\"Record\"]))\r\n");
            builder.Append(Tabs + "\t{\r\n");
            builder.Append(Tabs + "\t\tRecord = string.IsNullOrEmpty(Request[\"Record\"]) ? " + strPage_Size + " : int.Parse(Request[\"Record\"]);\r\n");
            builder.Append(Tabs + "\t\tPageNum = string.IsNullOrEmpty(Request[\"PageNum\"]) ? 1 : int.Parse(Request[\"PageNum\"]);\r\n");
            builder.Append(Tabs + "\t}\r\n");
            builder.Append(Tabs + "\telse\r\n");
            builder.Append(Tabs + "\t{\r\n");
            builder.Append(Tabs + "\t\tRecord = string.IsNullOrEmpty(Request[\"" + strTableName + "_pagesize\"]) ? " + strPage_Size + " : int.Parse(Request[\"" + strTableName + "_pagesize\"]);\r\n");
            builder.Append(Tabs + "\t\tPageNum = string.IsNullOrEmpty(Request[\"" + strTableName + "_absolutepage\"]) ? 1 : int.Parse(Request[\"" + strTableName + "_absolutepage\"]);\r\n");
            builder.Append(Tabs + "\t}\r\n");
            // Record is clamped to 1..iNum, so the division below never sees zero. For example, a
            // requested size of 50 with 23 rows becomes 23.
            builder.Append(Tabs + "\tif (Record > iNum)\r\n");
            builder.Append(Tabs + "\t{\r\n");
            builder.Append(Tabs + "\t\tRecord = iNum;\r\n");
            builder.Append(Tabs + "\t}\r\n");
            builder.Append(Tabs + "\tif (Record < 1)\r\n");
            builder.Append(Tabs + "\t{\r\n");
            builder.Append(Tabs + "\t\tRecord = 1;\r\n");
            builder.Append(Tabs + "\t}\r\n");
            // MaxPage is the ceiling of iNum / Record: 23 rows at 10 per page gives 2 with
            // remainder 3, so 3 pages. PageNum is then clamped to 1..MaxPage, so a request for
            // page 5 becomes 3.
            builder.Append(Tabs + "\tint MaxPage = iNum / Record;\r\n");
            builder.Append(Tabs + "\tif (iNum % Record > 0)\r\n");
            builder.Append(Tabs + "\t{\r\n");
            builder.Append(Tabs + "\t\tMaxPage = MaxPage + 1;\r\n");
            builder.Append(Tabs + "\t}\r\n");
            builder.Append(Tabs + "\tif (PageNum > MaxPage) PageNum = MaxPage;\r\n");
            builder.Append(Tabs + "\tif (PageNum < 1) PageNum = 1;\r\n");
            // strUrl is emitted as a quoted string literal, while strPostHtml is inserted as an
            // expression. Record and PageNum are passed by ref, so whatever values Share.PageBreak
            // leaves in them feed the start position and the two strings below.
            builder.Append(Tabs + "\t" + strContentName + " = Share.PageBreak(ref Record, ref PageNum, iNum, \"" + strUrl + "\", " + strPostHtml + ");\r\n");
            // Zero-based index of the first row on the page: page 3 at 10 rows per page starts at
            // 20.
            builder.Append(Tabs + "\tiStartPosition = Record * (PageNum - 1);\r\n");
            // pagesize and absolutepage are assigned here but not declared, so the surrounding
            // generated code must declare them.
            builder.Append(Tabs + "\tpagesize = Record.ToString();\r\n");
            builder.Append(Tabs + "\tabsolutepage = PageNum.ToString();\r\n");
            builder.Append(Tabs + "}\r\n");
            return builder.ToString();
        }

        /// <summary>
        /// Emits three string locals named after strTblName with the suffixes _back_page, _pagesize
        /// and _absolutepage. Each starts empty and takes the same-named request parameter only
        /// when that parameter is non-empty. For a table Orders, this declares Orders_pagesize and
        /// reads Request["Orders_pagesize"].
        /// </summary>
        public static string CreatePageBreakParamVarDef(string strTblName, int tabs)
        { 
            StringBuilder builder = new StringBuilder();

            string Tabs = BaseFuncLib.CreateTabs(tabs);

            builder.Append(Tabs + "string " + strTblName + "_back_page = \"\";\r\n");
            builder.Append(Tabs + "string " + strTblName + "_pagesize = \"\";\r\n");
            builder.Append(Tabs + "string " + strTblName + "_absolutepage = \"\";\r\n");

            // Each if is emitted without braces, so only the single tab-indented assignment after
            // it is conditional.
            builder.Append(Tabs + "if (!string.IsNullOrEmpty(Request[\"" + strTblName + "_back_page\"]))\r\n");
            builder.Append(Tabs + string.Format("\t{0}_back_page = Request[\"{0}_back_page\"];\r\n", strTblName));
            
            builder.Append(Tabs + "if (!string.IsNullOrEmpty(Request[\"" + strTblName + "_pagesize\"]))\r\n");
            builder.Append(Tabs + string.Format("\t{0}_pagesize = Request[\"{0}_pagesize\"];\r\n", strTblName));

            builder.Append(Tabs + "if (!string.IsNullOrEmpty(Request[\"" + strTblName + "_absolutepage\"]))\r\n");
            builder.Append(Tabs + string.Format("\t{0}_absolutepage = Request[\"{0}_absolutepage\"];\r\n", strTblName));

            // The trailing blank line separates this block from whatever is emitted next and is
            // not indented.
            builder.Append("\r\n");

            return builder.ToString();
        }



        /// <summary>
        /// 获取当前字段的显示代码
        /// </summary>
        public static string GetFieldView(
            XmlNodeList tableNodeList, 
            XmlNode tableNode, 
            XmlNodeList fieldNodeList, 
            XmlNode fieldNode,
            int tabs, string strMode)
        {
            string strScript = string.Empty;

            // Only FldHtmlTag is lowercased, so Control type attributes must be written in lower
            // case to match. SelectSingleNode returns null when no Control child matches, and the
            // switch below would then throw.
            XmlNode controlNode=fieldNode.SelectSingleNode("./Control[@type='"+fieldNode.Attributes["FldHtmlTag"].Value.ToLower()+"']");

            // A type with no case here leaves strScript empty, yet the data-grid part below is
            // still appended.
            switch (controlNode.Attributes["type"].Value)
            { 
                case "text":
                    strScript = GetTextView(tableNodeList, tableNode, fieldNodeList, fieldNode, controlNode, tabs, strMode);
                    break;
                case "select":
                    strScript = GetSelectView(tableNodeList, tableNode, fieldNodeList, fieldNode, controlNode, tabs, strMode);
                    break;
                case "checkbox":
                    strScript = GetCheckBoxView(tableNodeList, tableNode, fieldNodeList, fieldNode, controlNode, tabs, strMode);
                    break;
                case "calendar":
                    strScript = GetCalendarView(tableNodeList, tableNode, fieldNodeList, fieldNode, controlNode, tabs, strMode);
                    break;
                case "dict":
                    strScript = GetDictView(tableNodeList, tableNode, fieldNodeList, fieldNode, controlNode, tabs, strMode);
                    break;
                case "member":
                    strScript = GetMemberView(tableNodeList, tableNode, fieldNodeList, fieldNode, controlNode, tabs, strMode);
                    break;
                case "file":
                    strScript = GetFileView(tableNodeList, tableNode, fieldNodeList, fieldNode, controlNode, tabs, strMode);
                    break;
                case "editor":
                    strScript = GetEditorView(tableNodeList, tableNode, fieldNodeList, fieldNode, controlNode, tabs, strMode);
                    break;
            }

            // Runs after every branch, so each field's view code is followed by whatever
            // AppendDataGridFldEnter builds for the mode.
            strScript=strScript+AppendDataGridFldEnter(tableNode,fieldNode,
                strMode,tabs);

            return strScript;
        }

        /// <summary>
        /// 获取文本类型字段的存储代码
        /// </summary>
        public static string GetTextView(
            XmlNodeList tableNodeList,
            XmlNode tableNode,
            XmlNodeList fieldNodeList,
            XmlNode fieldNode,
            XmlNode controlNode,
            int tabs, string strMode)
        {
            //获取制表符
            string Tabs = BaseFuncLib.CreateTabs(tabs);

            //获取表名和字段名
            string strTblName = tableNode.Attributes["TblName"].Value;
            string strFldName = fieldNode.Attributes["FldName"].Value;

            // A text field needs no lookup, so the raw value and the display (_str) value are both
            // the column's ToString(). The emitted comment line names the variable being set, as
            // Tbl_Fld.
            return Tabs + "//" + strTblName + "_" + strFldName + "\r\n" +
                     Tabs + strTblName + "_" + strFldName + " = drCurr[\"" + strFldName + "\"].ToString();\r\n"
                     + Tabs + strTblName + "_" + strFldName + "_str = drCurr[\"" + strFldName + "\"].ToString();\r\n";
        }

        /// <summary>
        /// 获取下拉框类型字段的存储代码
        /// </summary>
        /// <param name="tabs">缩进制表符数量</param>
        public static string GetSelectView(
            XmlNodeList tableNodeList, 
            XmlNode tableNode, 
            XmlNodeList fieldNodeList, 
            XmlNode fieldNode,
            XmlNode controlNode,
            int tabs, string strMode)
        {
            //获取制表符
            string Tabs = BaseFuncLib.CreateTabs(tabs);
            StringBuilder builder = new StringBuilder();

            //获取表名和字段名
            string strTblName = tableNode.Attributes["TblName"].Value;
            string strFldName = fieldNode.Attributes["FldName"].Value;

            // This text is appended to the generated locals DictParent, ChildItem and rs_. Without
            // it, those names would be identical for every select field emitted into one scope.
            string strNumber = BaseFuncLib.GetTempNumber();

            builder.Append( Tabs + "//" + strTblName + "_" + strFldName + "\r\n" );
            builder.Append( Tabs + strTblName + "_" + strFldName + " = drCurr[\"" + strFldName + "\"].ToString();\r\n" );
            // _str starts empty and is filled by one of the three lookup paths below. Each path
            // also sets it back to empty when the column is null, DBNull or an empty string.
            builder.Append( Tabs + strTblName + "_" + strFldName + "_str = \"\";\r\n" );

            // A DictCode on the Control selects an XML dictionary lookup. Without one, the display
            // text comes from a linked database table.
            if (!string.IsNullOrEmpty(BaseFuncLib.GetAttributeValue(controlNode, "DictCode")))
            {
                //如果设置代码为 存储实际值
                if (fieldNode.Attributes["FldViewTag"].Value.Equals("text"))
                {
                    // In this branch (FldViewTag "text") the stored value is matched against each
                    // child Item's Value attribute. The else branch below matches the ID attribute
                    // instead.
                    builder.Append(Tabs + "if ((!(drCurr[\"" + strFldName + "\"] == null || drCurr[\"" + strFldName + "\"] == DBNull.Value)) && (!drCurr[\"" + strFldName + "\"].ToString().Equals(\"\")))\r\n");
                    builder.Append(Tabs + "{\r\n");
                        // RootDictElement is loaded on first use and reused by later fields
                        // emitted into the same generated scope.
                        builder.Append(Tabs + "\tif (RootDictElement == null)\r\n");
                        builder.Append(Tabs + "\t\tRootDictElement = JALSALIA.Extensions.Dictionary.Items;\r\n");
                        // Finds the first Item anywhere in the tree whose Code equals the
                        // DictCode. Among that Item's direct child Items, it then takes the one
                        // matching the row value and uses its Title.
                        builder.Append(Tabs + "\tvar DictParent" + strNumber + " = RootDictElement.DescendantsAndSelf(\"Item\").Where(p=>p.Attribute(\"Code\").Value == \"" + controlNode.Attributes["DictCode"].Value + "\").FirstOrDefault();\r\n");
                        builder.Append(Tabs + "\tif (DictParent" + strNumber + " != null)");
                        builder.Append(Tabs + "\t{\r\n");
                            builder.Append(Tabs + "\t\tXElement ChildItem" + strNumber + " = DictParent" + strNumber + ".Elements(\"Item\").Where(p=>p.Attribute(\"Value\").Value == drCurr[\"" + strFldName + "\"].ToString()).FirstOrDefault();\r\n");
                            builder.Append(Tabs + "\t\tif (ChildItem" + strNumber + " != null)\r\n");
                                builder.Append(Tabs + "\t\t\t" + strTblName + "_" + strFldName + "_str = ChildItem" + strNumber + ".Attribute(\"Title\").Value;\r\n");
                        builder.Append(Tabs + "\t}\r\n");
                        // When no matching dictionary entry was found, the raw column value is
                        // shown instead.
                        builder.Append(Tabs + "\tif (string.IsNullOrEmpty(" + strTblName + "_" + strFldName + "_str))\r\n");
                            builder.Append(Tabs + "\t\t" + strTblName + "_" + strFldName + "_str = drCurr[\"" + strFldName + "\"].ToString();\r\n");
                    builder.Append(Tabs + "}\r\n");
                    builder.Append(Tabs + "else\r\n");
                    builder.Append(Tabs + "\t" + strTblName + "_" + strFldName + "_str = \"\";\r\n");
                }
                else
                {
                    builder.Append(Tabs + "if ((!(drCurr[\"" + strFldName + "\"] == null || drCurr[\"" + strFldName + "\"] == DBNull.Value)) && (!drCurr[\"" + strFldName + "\"].ToString().Equals(\"\")))\r\n");
                    builder.Append(Tabs + "{\r\n");
                        builder.Append(Tabs + "\tif (RootDictElement == null)\r\n");
                        builder.Append(Tabs + "\t\tRootDictElement = JALSALIA.Extensions.Dictionary.Items;\r\n");
                        builder.Append(Tabs + "\tvar DictParent" + strNumber + " = RootDictElement.DescendantsAndSelf(\"Item\").Where(p=>p.Attribute(\"Code\").Value == \"" + controlNode.Attributes["DictCode"].Value + "\").FirstOrDefault();\r\n");
                        builder.Append(Tabs + "\tif (DictParent" + strNumber + " != null)");
                        builder.Append(Tabs + "\t{\r\n");
                            // Same lookup as above, except the row value is compared with the
                            // child Item's ID attribute.
                            builder.Append(Tabs + "\t\tXElement ChildItem" + strNumber + " = DictParent" + strNumber + ".Elements(\"Item\").Where(p=>p.Attribute(\"ID\").Value == drCurr[\"" + strFldName + "\"].ToString()).FirstOrDefault();\r\n");
                            builder.Append(Tabs + "\t\tif (ChildItem" + strNumber + " != null)\r\n");
                                builder.Append(Tabs + "\t\t\t" + strTblName + "_" + strFldName + "_str = ChildItem" + strNumber + ".Attribute(\"Title\").Value;\r\n");
                    builder.Append(Tabs + "\t}\r\n");
                        builder.Append(Tabs + "\tif (string.IsNullOrEmpty(" + strTblName + "_" + strFldName + "_str))\r\n");
                            builder.Append(Tabs + "\t\t" + strTblName + "_" + strFldName + "_str = drCurr[\"" + strFldName + "\"].ToString();\r\n");
                    builder.Append(Tabs + "}\r\n");
                    builder.Append(Tabs + "else\r\n");
                    builder.Append(Tabs + "\t" + strTblName + "_" + strFldName + "_str = \"\";\r\n");
                }
                
            }
            else
            {
                // The linked-table settings are read through GetAttributeValue. An empty order
                // field falls back to the link field, and an empty order type falls back to asc.
                string strFldTagLnkTbl = BaseFuncLib.GetAttributeValue(controlNode, "FldTagLnkTbl");
                string strFldTagLnkFld = BaseFuncLib.GetAttributeValue(controlNode, "FldTagLnkFld");
                string strFldTagLnkDisplayFld = BaseFuncLib.GetAttributeValue(controlNode, "FldTagLnkDisplayFld");
                string strFldTagLnkOrderByFld = BaseFuncLib.GetAttributeValue(controlNode, "FldTagLnkOrderByFld");
                string strFldTagLnkOrderType = BaseFuncLib.GetAttributeValue(controlNode, "FldTagLnkOrderType");
                string strFldTagLnkFilterFld = BaseFuncLib.GetAttributeValue(controlNode, "FldTagLnkFilterFld");

                if (string.IsNullOrEmpty(strFldTagLnkOrderByFld)) strFldTagLnkOrderByFld = strFldTagLnkFld;
                if (string.IsNullOrEmpty(strFldTagLnkOrderType)) strFldTagLnkOrderType = "asc";

                builder.Append(Tabs + "if ((!(drCurr[\"" + strFldName + "\"] == null || drCurr[\"" + strFldName + "\"] == DBNull.Value)) && (!drCurr[\"" + strFldName + "\"].ToString().Equals(\"\")))\r\n");
                builder.Append(Tabs + "{\r\n");
                // The generated query selects the link and display columns where the link column
                // equals the row value, with single quotes in the value doubled inside the emitted
                // string. For link table T, link field Id and display field Name, it reads: select
                // Id,Name from T where Id='value' order by Id asc.
                builder.Append(string.Format("{0}\tDataTable rs_{1} = DatasheetManage.ProgRunLib.GetTable(objConn, {2});\r\n",
                    Tabs,strNumber,"\"select " + strFldTagLnkFld + "," + strFldTagLnkDisplayFld + " from " + strFldTagLnkTbl + " where " +
                        strFldTagLnkFld + "='\" + drCurr[\"" + strFldName + "\"].ToString().Replace(\"'\", \"''\") + \"' order by " 
                        + strFldTagLnkOrderByFld+" "+strFldTagLnkOrderType+"\""));

                // The display text is taken from the first returned row. When the query returns no
                // rows, the raw column value is shown.
                builder.Append(Tabs + "\tif (rs_" + strNumber + ".Rows.Count != 0)\r\n");
                    builder.Append(Tabs + "\t\t" + strTblName + "_" + strFldName + "_str = rs_" + strNumber + ".Rows[0][\"" + strFldTagLnkDisplayFld + "\"].ToString();\r\n");
                builder.Append(Tabs + "\telse\r\n");
                    builder.Append(Tabs + "\t\t" + strTblName + "_" + strFldName + "_str = drCurr[\"" + strFldName + "\"].ToString();\r\n");
                builder.Append(Tabs + "}\r\n");
                builder.Append(Tabs + "else\r\n");
                    builder.Append(Tabs + "\t" + strTblName + "_" + strFldName + "_str = \"\";\r\n");
            }

            // Blank line ending this field's generated block.
            builder.Append("\r\n");

            return builder.ToString();
        }
    }
}
