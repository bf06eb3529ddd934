/*
 * Generates the client-side JavaScript for a table's simple query form from the table's XML
 * definition. The C# part takes the Field nodes flagged for simple filtering. It classifies each
 * by its HTML tag, data type and Control settings into a kind string, and emits one push per field
 * into a TblName_flds array. The emitted TblName_query_submit_onclick function scans the query
 * container's cells and finds each one in that array. It turns every non-empty input into a SQL
 * condition according to its kind, joins the conditions with and, and sends them in a hidden
 * f_where field by submitting TblName_query_form. Cell ids are matched as TblName_FldName_con, so
 * the page markup must follow that naming.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace DatasheetManage
{
    /// <summary>
    /// HTML片段构造类
    ///     构造常用的脚本函数。
    /// </summary>
    public static partial class ScriptSegment
    {
        /// <summary>
        /// 根据数据表查询的Field构造简单模式客户端查询使用的客户端调用脚本
        ///     函数名构成：数据表名_query_submit_onclick()
        /// </summary>
        /// <param name="xml_table">数据表节点</param>
        /// <param name="tabs">Tab数</param>
        /// <returns>HTML片段</returns>
        public static string CreateFldQueryClientScriptBySimplePart(XmlNode xml_table, int tabs)
        {
            // When the simple query part is not to be shown, nothing is emitted and an empty
            // string is returned.
            if (IsShowFldQuerySimplePart(xml_table) == false) return string.Empty;
            // f_flds holds the kind code chosen for the current field by the switch below;
            // fld_flds accumulates one JavaScript push statement per field, each ending in CRLF.
            string f_flds = string.Empty;
            string fld_flds = string.Empty;

            // Fields are collected first and then processed in document order, which is also the
            // order of the entries in the generated array and the order in which the client-side
            // lookup searches them.
            List<XmlNode> xml_flds = new List<XmlNode>();
            foreach (XmlNode fld in xml_table.SelectNodes("./Field"))
            {
                // Only a value of exactly "1" selects a field; every Field node must carry
                // FldSimpleFilter, since reading Value of a missing attribute throws
                // NullReferenceException.
                if (fld.Attributes["FldSimpleFilter"].Value.Equals("1")) xml_flds.Add(fld);
            }
            foreach (XmlNode fld in xml_flds)
            {
                // Looks up the Control child whose type attribute equals the field's FldHtmlTag as
                // written; con is null when no such child exists, and the editor branch below
                // dereferences it directly, so editor fields need a matching Control.
                XmlNode con = fld.SelectSingleNode("./Control[@type='" +
                    BaseFuncLib.GetAttributeValue(fld, "FldHtmlTag") + "']");
                // The tag is lowercased for the switch, so "Select" and "select" reach the same
                // case, while the XPath lookup above stays case-sensitive. Tags outside these
                // cases assign no kind.
                switch (BaseFuncLib.GetAttributeValue(fld, "FldHtmlTag").ToLower())
                {
                    case "text":
                        // FldType holds a numeric ADODB DataTypeEnum value, and a non-numeric
                        // attribute makes int.Parse throw FormatException. The type only matters
                        // for text inputs, where it decides whether the generated condition quotes
                        // the value.
                        switch (int.Parse(fld.Attributes["FldType"].Value))
                        {
                            case (int)ADODB.DataTypeEnum.adSmallInt:
                            case (int)ADODB.DataTypeEnum.adInteger:
                            case (int)ADODB.DataTypeEnum.adTinyInt:
                            case (int)ADODB.DataTypeEnum.adUnsignedTinyInt:
                            case (int)ADODB.DataTypeEnum.adUnsignedSmallInt:
                            case (int)ADODB.DataTypeEnum.adUnsignedInt:
                            case (int)ADODB.DataTypeEnum.adBigInt:
                            case (int)ADODB.DataTypeEnum.adUnsignedBigInt:
                                // Integer column types get "text-integer", whose client-side
                                // condition inserts the typed value without quotes, e.g. Emp.Age =
                                // 30.
                                f_flds = "text-integer";
                                break;
                            case (int)ADODB.DataTypeEnum.adSingle:
                            case (int)ADODB.DataTypeEnum.adDouble:
                            case (int)ADODB.DataTypeEnum.adCurrency:
                            case (int)ADODB.DataTypeEnum.adDecimal:
                            case (int)ADODB.DataTypeEnum.adNumeric:
                                // Floating, currency, decimal and numeric types also compare
                                // unquoted on the client.
                                f_flds = "text-decimal";
                                break;
                            // Every other type, such as strings or dates, falls back to "text", a
                            // quoted equality with single quotes doubled.
                            default: f_flds = "text"; break;
                        }
                        break;
                    case "select":
                        // A Control with no DictCode gives the dataset kind and one with a
                        // DictCode gives the dict kind; the generated script handles both select
                        // kinds with the same quoted equality.
                        if (string.IsNullOrEmpty(BaseFuncLib.GetAttributeValue(con, "DictCode"))) f_flds = "select-dataset";
                        else f_flds = "select-dict";
                        break;
                    case "checkbox":
                        // Checkbox fields split the same way, and both kinds generate the
                        // comma-list match built further down instead of an equality.
                        if (string.IsNullOrEmpty(BaseFuncLib.GetAttributeValue(con, "DictCode"))) f_flds = "checkbox-dataset";
                        else f_flds = "checkbox-dict";
                        break;
                    case "calendar": f_flds = "calendar"; break;
                    case "dict": f_flds = "dict"; break;
                    case "member": f_flds = "member"; break;
                    case "file": f_flds = "file"; break;
                    case "editor":
                        // Editor fields need a Control with a Mode attribute; only the modes
                        // textarea, html and office assign a kind, and editor-office later
                        // produces no condition at all.
                        switch (con.Attributes["Mode"].Value.ToLower())
                        {
                            case "textarea": f_flds = "editor-textarea"; break;
                            case "html": f_flds = "editor-html"; break;
                            case "office": f_flds = "editor-office"; break;
                        }
                        break;
                }
                // Appends one entry of table name, field name and kind. For table Emp, field Age
                // and kind text-integer it yields Emp_flds.push(new
                // Array("Emp","Age","text-integer")); followed by CRLF. Both names are placed
                // inside double quotes as they stand.
                fld_flds += xml_table.Attributes["TblName"].Value +
                    "_flds.push(new Array(\"" +
                    xml_table.Attributes["TblName"].Value + "\",\"" +
                    fld.Attributes["FldName"].Value + "\",\"" + f_flds + "\"));\r\n";
            }

            //---------------------------------------
            StringBuilder js = new StringBuilder();
            // TTT is the indentation prefix for the requested tab count and starts each emitted
            // line; only the first push line receives it because fld_flds is appended as one
            // block.
            string TTT = BaseFuncLib.CreateTabs(tabs);

            js.Append(TTT + "//构造查询和过滤使用的javascript脚本\r\n");
            // The array must be declared before the push statements that follow it, otherwise the
            // first push would run against an undefined variable.
            js.Append(TTT + "var " + xml_table.Attributes["TblName"].Value + "_flds = new Array();\r\n");
            js.Append(TTT + fld_flds);
            
            // Inside the emitted function, result collects the combined where clause, segment
            // holds the current cell's condition and t holds a single condition before it is
            // wrapped.
            js.Append(TTT + "function " + xml_table.Attributes["TblName"].Value + "_query_submit_onclick()\r\n");
            js.Append(TTT + "{\r\n");
            js.Append(TTT + "\tvar result=\"\";\r\n");
            js.Append(TTT + "\tvar segment = \"\";\r\n");
            js.Append(TTT + "\tvar tbl_fld_name;\r\n");
            js.Append(TTT + "\tvar control_type;\r\n");
            js.Append(TTT + "\tvar _operator;\r\n");
            js.Append(TTT + "\tvar _param;\r\n");
            js.Append(TTT + "\tvar t;\r\n");
            js.Append(TTT + "\tvar fld_con;\r\n");
            js.Append(TTT + "\tvar sub_con;\r\n");
            // document.all and all.tags are Internet Explorer style DOM accessors; the function
            // takes the container whose id is TblName_query_con and walks every td inside it.
            js.Append(TTT + "\tvar con = document.all(\"" + xml_table.Attributes["TblName"].Value + "_query_con\");\r\n");
            js.Append(TTT + "\tvar rows = con.all.tags(\"td\");\r\n");
            js.Append(TTT + "\tfor (var i = 0; i < rows.length; i++)\r\n");
            js.Append(TTT + "\t{\r\n");
            // Only cells whose id contains "_con" are treated as filter cells.
            js.Append(TTT + "\t\tif (rows[i].id.indexOf(\"_con\") != -1)\r\n");
            js.Append(TTT + "\t\t{\r\n");
            js.Append(TTT + "\t\t\tfld_con = rows[i];\r\n");
            // Drops the four characters of the "_con" suffix, so a cell with id Emp_Age_con yields
            // Emp_Age. That is also the id or name used to fetch the input inside the cell.
            js.Append(TTT + "\t\t\ttbl_fld_name = fld_con.id.substr(0,(fld_con.id.length - 4));\r\n");
            // control_type and segment are reset for each cell so a cell without a matching entry
            // or value cannot reuse the previous cell's kind or condition.
            js.Append(TTT + "\t\t\tcontrol_type = \"\";\r\n");
            js.Append(TTT + "\t\t\tsegment = \"\";\r\n");
            // Searches the array linearly: an entry matches when its table and field names joined
            // by an underscore equal the cell's name. break leaves key at the matching index, and
            // the case branches below reuse it to build the column reference Table.Field. When
            // nothing matches, control_type stays empty and the default case adds no condition.
            js.Append(TTT + "\t\t\tfor (key in " + xml_table.Attributes["TblName"].Value + "_flds)\r\n");
            js.Append(TTT + "\t\t\t{\r\n");
            js.Append(TTT + "\t\t\t\tif (" + xml_table.Attributes["TblName"].Value + "_flds[key][0] + \"_\" + " +
                xml_table.Attributes["TblName"].Value + "_flds[key][1] == tbl_fld_name)\r\n");
            js.Append(TTT + "\t\t\t\t{\r\n");
            js.Append(TTT + "\t\t\t\t\tcontrol_type = " + xml_table.Attributes["TblName"].Value + "_flds[key][2];\r\n");
            js.Append(TTT + "\t\t\t\t\tbreak;\r\n");
            js.Append(TTT + "\t\t\t\t}\r\n");
            js.Append(TTT + "\t\t\t}\r\n");
            js.Append(TTT + "\t\t\tswitch (control_type.toLowerCase())\r\n");
            js.Append(TTT + "\t\t\t{\r\n");
            js.Append(TTT + "\t\t\t\tcase \"text\":\r\n");
            js.Append(TTT + "\t\t\t\t\t_param = fld_con.all(tbl_fld_name);\r\n");
            js.Append(TTT + "\t\t\t\t\tif (_param.value == \"\")\r\n");
            js.Append(TTT + "\t\t\t\t\t{\r\n");
            // In JavaScript a continue inside a switch continues the enclosing for loop. An empty
            // input therefore skips both this condition and the combining step after the switch,
            // so a blank field adds nothing to the where clause.
            js.Append(TTT + "\t\t\t\t\t\tcontinue;\r\n");
            js.Append(TTT + "\t\t\t\t\t}\r\n");
            js.Append(TTT + "\t\t\t\t\tif (segment == \"\")\r\n");
            js.Append(TTT + "\t\t\t\t\t{\r\n");
            // Builds a quoted equality with single quotes doubled: input a'b for Emp.Name gives
            // Emp.Name = 'a''b', which the next line wraps as " (Emp.Name = 'a''b')".
            js.Append(TTT + "\t\t\t\t\t\tt = " + xml_table.Attributes["TblName"].Value + "_flds[key][0] + \".\" + " +
                xml_table.Attributes["TblName"].Value + "_flds[key][1] + \" = '\" + _param.value.replace(/'/g, \"''\") + \"'\";\r\n");
            js.Append(TTT + "\t\t\t\t\t\tsegment = \" (\" + t + \")\";\r\n");
            js.Append(TTT + "\t\t\t\t\t}\r\n");
            js.Append(TTT + "\t\t\t\t\telse\r\n");
            js.Append(TTT + "\t\t\t\t\t{\r\n");
            js.Append(TTT + "\t\t\t\t\t\tt = " + xml_table.Attributes["TblName"].Value + "_flds[key][0] + \".\" + " +
                xml_table.Attributes["TblName"].Value + "_flds[key][1] + \" = '\" + _param.value.replace(/'/g, \"''\") + \"'\";\r\n");
            js.Append(TTT + "\t\t\t\t\t\tsegment += \" (\" + t + \")\";\r\n");
            js.Append(TTT + "\t\t\t\t\t}\r\n");
            js.Append(TTT + "\t\t\t\t\tbreak;\r\n");
            js.Append(TTT + "\t\t\t\tcase \"text-integer\":\r\n");
            js.Append(TTT + "\t\t\t\t\t_param = fld_con.all(tbl_fld_name);\r\n");
            js.Append(TTT + "\t\t\t\t\tif (_param.value == \"\")\r\n");
            js.Append(TTT + "\t\t\t\t\t{\r\n");
            js.Append(TTT + "\t\t\t\t\t\tcontinue;\r\n");
            js.Append(TTT + "\t\t\t\t\t}\r\n");
            js.Append(TTT + "\t\t\t\t\tif (segment == \"\")\r\n");
            js.Append(TTT + "\t\t\t\t\t{\r\n");
            // Numeric kinds put the typed value into the condition without quotes, so 30 typed
            // into Emp_Age gives " (Emp.Age = 30)".
            js.Append(TTT + "\t\t\t\t\t\tsegment = \" (\" + " + xml_table.Attributes["TblName"].Value + "_flds[key][0] + \".\" + " +
                xml_table.Attributes["TblName"].Value + "_flds[key][1] + \" = \" + _param.value + \")\";\r\n");
            js.Append(TTT + "\t\t\t\t\t}\r\n");
            js.Append(TTT + "\t\t\t\t\telse\r\n");
            js.Append(TTT + "\t\t\t\t\t{\r\n");
            js.Append(TTT + "\t\t\t\t\t\tsegment += \" (\" + " + xml_table.Attributes["TblName"].Value + "_flds[key][0] + \".\" + " +
                xml_table.Attributes["TblName"].Value + "_flds[key][1] + \" = \" + _param.value + \")\";\r\n");
            js.Append(TTT + "\t\t\t\t\t}\r\n");
            js.Append(TTT + "\t\t\t\t\tbreak;\r\n");
            // text-decimal generates the same unquoted equality as text-integer, e.g. " (Emp.Rate
            // = 1.5)".
            js.Append(TTT + "\t\t\t\tcase \"text-decimal\":\r\n");
            js.Append(TTT + "\t\t\t\t\t_param = fld_con.all(tbl_fld_name);\r\n");
            js.Append(TTT + "\t\t\t\t\tif (_param.value == \"\")\r\n");
            js.Append(TTT + "\t\t\t\t\t{\r\n");
            js.Append(TTT + "\t\t\t\t\t\tcontinue;\r\n");
            js.Append(TTT + "\t\t\t\t\t}\r\n");
            js.Append(TTT + "\t\t\t\t\tif (segment == \"\")\r\n");
            js.Append(TTT + "\t\t\t\t\t{\r\n");
            js.Append(TTT + "\t\t\t\t\t\tsegment = \" (\" + " + xml_table.Attributes["TblName"].Value + "_flds[key][0] + \".\" + " +
                xml_table.Attributes["TblName"].Value + "_flds[key][1] + \" = \" + _param.value + \")\";\r\n");
            js.Append(TTT + "\t\t\t\t\t}\r\n");
            js.Append(TTT + "\t\t\t\t\telse\r\n");
            js.Append(TTT + "\t\t\t\t\t{\r\n");
            js.Append(TTT + "\t\t\t\t\t\tsegment += \" (\" + " + xml_table.Attributes["TblName"].Value + "_flds[key][0] + \".\" + " +
                xml_table.Attributes["TblName"].Value + "_flds[key][1] + \" = \" + _param.value + \")\";\r\n");
            js.Append(TTT + "\t\t\t\t\t}\r\n");
            js.Append(TTT + "\t\t\t\t\tbreak;\r\n");
            // Both select kinds generate the same quoted equality with single quotes doubled,
            // compared against the selected value.
            js.Append(TTT + "\t\t\t\tcase \"select-dataset\":\r\n");
            js.Append(TTT + "\t\t\t\t\t_param = fld_con.all(tbl_fld_name);\r\n");
            js.Append(TTT + "\t\t\t\t\tif (_param.value == \"\")\r\n");
            js.Append(TTT + "\t\t\t\t\t{\r\n");
            js.Append(TTT + "\t\t\t\t\t\tcontinue;\r\n");
            js.Append(TTT + "\t\t\t\t\t}\r\n");
            js.Append(TTT + "\t\t\t\t\tif (segment == \"\")\r\n");
            js.Append(TTT + "\t\t\t\t\t{\r\n");
            js.Append(TTT + "\t\t\t\t\t\tsegment = \" (\" + " + xml_table.Attributes["TblName"].Value + "_flds[key][0] + \".\" + " +
                xml_table.Attributes["TblName"].Value + "_flds[key][1] + \" = '\" + _param.value.replace(/'/g, \"''\") + \"')\";\r\n");
            js.Append(TTT + "\t\t\t\t\t}\r\n");
            js.Append(TTT + "\t\t\t\t\telse\r\n");
            js.Append(TTT + "\t\t\t\t\t{\r\n");
            js.Append(TTT + "\t\t\t\t\t\tsegment += \" (\" + " + xml_table.Attributes["TblName"].Value + "_flds[key][0] + \".\" + " +
                xml_table.Attributes["TblName"].Value + "_flds[key][1] + \" = '\" + _param.value.replace(/'/g, \"''\") + \"')\";\r\n");
            js.Append(TTT + "\t\t\t\t\t}\r\n");
            js.Append(TTT + "\t\t\t\t\tbreak;\r\n");
            js.Append(TTT + "\t\t\t\tcase \"select-dict\":\r\n");
            js.Append(TTT + "\t\t\t\t\t_param = fld_con.all(tbl_fld_name);\r\n");
            js.Append(TTT + "\t\t\t\t\tif (_param.value == \"\")\r\n");
            js.Append(TTT + "\t\t\t\t\t{\r\n");
            js.Append(TTT + "\t\t\t\t\t\tcontinue;\r\n");
            js.Append(TTT + "\t\t\t\t\t}\r\n");
            js.Append(TTT + "\t\t\t\t\tif (segment == \"\")\r\n");
            js.Append(TTT + "\t\t\t\t\t{\r\n");
            js.Append(TTT + "\t\t\t\t\t\tsegment = \" (\" + " + xml_table.Attributes["TblName"].Value + "_flds[key][0] + \".\" + " +
                xml_table.Attributes["TblName"].Value + "_flds[key][1] + \" = '\" + _param.value.replace(/'/g, \"''\") + \"')\";\r\n");
            js.Append(TTT + "\t\t\t\t\t}\r\n");
            js.Append(TTT + "\t\t\t\t\telse\r\n");
            js.Append(TTT + "\t\t\t\t\t{\r\n");
            js.Append(TTT + "\t\t\t\t\t\tsegment += \" (\" + " + xml_table.Attributes["TblName"].Value + "_flds[key][0] + \".\" + " +
                xml_table.Attributes["TblName"].Value + "_flds[key][1] + \" = '\" + _param.value.replace(/'/g, \"''\") + \"')\";\r\n");
            js.Append(TTT + "\t\t\t\t\t}\r\n");
            js.Append(TTT + "\t\t\t\t\tbreak;\r\n");
            js.Append(TTT + "\t\t\t\tcase \"checkbox-dataset\":\r\n");
            js.Append(TTT + "\t\t\t\t\t_param = fld_con.all(tbl_fld_name);\r\n");
            js.Append(TTT + "\t\t\t\t\tif (_param.value == \"\")\r\n");
            js.Append(TTT + "\t\t\t\t\t{\r\n");
            js.Append(TTT + "\t\t\t\t\t\tcontinue;\r\n");
            js.Append(TTT + "\t\t\t\t\t}\r\n");
            js.Append(TTT + "\t\t\t\t\tif (segment == \"\")\r\n");
            js.Append(TTT + "\t\t\t\t\t{\r\n");
            // Builds a comma-list match by wrapping both the column and the value in commas. A
            // column holding 1,3,5 matches input 3 because ",1,3,5," like "%,3,%" holds, while
            // input 1 does not match a column holding 11.
            js.Append(TTT + "\t\t\t\t\t\tt = \"',' + \" + " + xml_table.Attributes["TblName"].Value + "_flds[key][0] + \".\" + " +
                xml_table.Attributes["TblName"].Value + "_flds[key][1] + \" + ',' like '%,\" + _param.value.replace(/'/g, \"''\") + \",%'\"\r\n");
            js.Append(TTT + "\t\t\t\t\t\tsegment = \" (\" + t + \")\";\r\n");
            js.Append(TTT + "\t\t\t\t\t}\r\n");
            js.Append(TTT + "\t\t\t\t\telse\r\n");
            js.Append(TTT + "\t\t\t\t\t{\r\n");
            js.Append(TTT + "\t\t\t\t\t\tt = \"',' + \" + " + xml_table.Attributes["TblName"].Value + "_flds[key][0] + \".\" + " +
                xml_table.Attributes["TblName"].Value + "_flds[key][1] + \" + ',' like '%,\" + _param.value.replace(/'/g, \"''\") + \",%'\"\r\n");
            js.Append(TTT + "\t\t\t\t\t\tsegment += \" (\" + t + \")\";\r\n");
            js.Append(TTT + "\t\t\t\t\t}\r\n");
            js.Append(TTT + "\t\t\t\t\tbreak;\r\n");
            // checkbox-dict generates the same comma-list match as checkbox-dataset.
            js.Append(TTT + "\t\t\t\tcase \"checkbox-dict\":\r\n");
            js.Append(TTT + "\t\t\t\t\t_param = fld_con.all(tbl_fld_name);\r\n");
            js.Append(TTT + "\t\t\t\t\tif (_param.value == \"\")\r\n");
            js.Append(TTT + "\t\t\t\t\t{\r\n");
            js.Append(TTT + "\t\t\t\t\t\tcontinue;\r\n");
            js.Append(TTT + "\t\t\t\t\t}\r\n");
            js.Append(TTT + "\t\t\t\t\tif (segment == \"\")\r\n");
            js.Append(TTT + "\t\t\t\t\t{\r\n");
            js.Append(TTT + "\t\t\t\t\t\tt = \"',' + \" + " + xml_table.Attributes["TblName"].Value + "_flds[key][0] + \".\" + " +
                xml_table.Attributes["TblName"].Value + "_flds[key][1] + \" + ',' like '%,\" + _param.value.replace(/'/g, \"''\") + \",%'\"\r\n");
            js.Append(TTT + "\t\t\t\t\t\tsegment = \" (\" + t + \")\";\r\n");
            js.Append(TTT + "\t\t\t\t\t}\r\n");
            js.Append(TTT + "\t\t\t\t\telse\r\n");
            js.Append(TTT + "\t\t\t\t\t{\r\n");
            js.Append(TTT + "\t\t\t\t\t\tt = \"',' + \" + " + xml_table.Attributes["TblName"].Value + "_flds[key][0] + \".\" + " +
                xml_table.Attributes["TblName"].Value + "_flds[key][1] + \" + ',' like '%,\" + _param.value.replace(/'/g, \"''\") + \",%'\"\r\n");
            js.Append(TTT + "\t\t\t\t\t\tsegment += \" (\" + t + \")\";\r\n");
            js.Append(TTT + "\t\t\t\t\t}\r\n");
            js.Append(TTT + "\t\t\t\t\tbreak;\r\n");
            // Calendar values become a quoted literal compared by exact equality, with no date
            // range.
            js.Append(TTT + "\t\t\t\tcase \"calendar\":\r\n");
            js.Append(TTT + "\t\t\t\t\t_param = fld_con.all(tbl_fld_name);\r\n");
            js.Append(TTT + "\t\t\t\t\tif (_param.value == \"\")\r\n");
            js.Append(TTT + "\t\t\t\t\t{\r\n");
            js.Append(TTT + "\t\t\t\t\t\tcontinue;\r\n");
            js.Append(TTT + "\t\t\t\t\t}\r\n");
            js.Append(TTT + "\t\t\t\t\tif (segment == \"\")\r\n");
            js.Append(TTT + "\t\t\t\t\t{\r\n");
            js.Append(TTT + "\t\t\t\t\t\tsegment = \" (\" + " + xml_table.Attributes["TblName"].Value + "_flds[key][0] + \".\" + " +
                xml_table.Attributes["TblName"].Value + "_flds[key][1] + \" = '\" + _param.value.replace(/'/g, \"''\") + \"')\";\r\n");
            js.Append(TTT + "\t\t\t\t\t}\r\n");
            js.Append(TTT + "\t\t\t\t\telse\r\n");
            js.Append(TTT + "\t\t\t\t\t{\r\n");
            js.Append(TTT + "\t\t\t\t\t\tsegment += \" (\" + " + xml_table.Attributes["TblName"].Value + "_flds[key][0] + \".\" + " +
                xml_table.Attributes["TblName"].Value + "_flds[key][1] + \" = '\" + _param.value.replace(/'/g, \"''\") + \"')\";\r\n");
            js.Append(TTT + "\t\t\t\t\t}\r\n");
            js.Append(TTT + "\t\t\t\t\tbreak;\r\n");
            // dict and member fields use the same comma-list match as the checkbox kinds.
            js.Append(TTT + "\t\t\t\tcase \"dict\":\r\n");
            js.Append(TTT + "\t\t\t\t\t_param = fld_con.all(tbl_fld_name);\r\n");
            js.Append(TTT + "\t\t\t\t\tif (_param.value == \"\")\r\n");
            js.Append(TTT + "\t\t\t\t\t{\r\n");
            js.Append(TTT + "\t\t\t\t\t\tcontinue;\r\n");
            js.Append(TTT + "\t\t\t\t\t}\r\n");
            js.Append(TTT + "\t\t\t\t\tif (segment == \"\")\r\n");
            js.Append(TTT + "\t\t\t\t\t{\r\n");
            js.Append(TTT + "\t\t\t\t\t\tt = \"',' + \" + " + xml_table.Attributes["TblName"].Value + "_flds[key][0] + \".\" + " +
                xml_table.Attributes["TblName"].Value + "_flds[key][1] + \" + ',' like '%,\" + _param.value.replace(/'/g, \"''\") + \",%'\"\r\n");
            js.Append(TTT + "\t\t\t\t\t\tsegment = \" (\" + t + \")\";\r\n");
            js.Append(TTT + "\t\t\t\t\t}\r\n");
            js.Append(TTT + "\t\t\t\t\telse\r\n");
            js.Append(TTT + "\t\t\t\t\t{\r\n");
            js.Append(TTT + "\t\t\t\t\t\tt = \"',' + \" + " + xml_table.Attributes["TblName"].Value + "_flds[key][0] + \".\" + " +
                xml_table.Attributes["TblName"].Value + "_flds[key][1] + \" + ',' like '%,\" + _param.value.replace(/'/g, \"''\") + \",%'\"\r\n");
            js.Append(TTT + "\t\t\t\t\t\tsegment += \" (\" + t + \")\";\r\n");
            js.Append(TTT + "\t\t\t\t\t}\r\n");
            js.Append(TTT + "\t\t\t\t\tbreak;\r\n");
            js.Append(TTT + "\t\t\t\tcase \"member\":\r\n");
            js.Append(TTT + "\t\t\t\t\t_param = fld_con.all(tbl_fld_name);\r\n");
            js.Append(TTT + "\t\t\t\t\tif (_param.value == \"\")\r\n");
            js.Append(TTT + "\t\t\t\t\t{\r\n");
            js.Append(TTT + "\t\t\t\t\t\tcontinue;\r\n");
            js.Append(TTT + "\t\t\t\t\t}\r\n");
            js.Append(TTT + "\t\t\t\t\tif (segment == \"\")\r\n");
            js.Append(TTT + "\t\t\t\t\t{\r\n");
            js.Append(TTT + "\t\t\t\t\t\tt = \"',' + \" + " + xml_table.Attributes["TblName"].Value + "_flds[key][0] + \".\" + " +
                xml_table.Attributes["TblName"].Value + "_flds[key][1] + \" + ',' like '%,\" + _param.value.replace(/'/g, \"''\") + \",%'\"\r\n");
            js.Append(TTT + "\t\t\t\t\t\tsegment = \" (\" + t + \")\";\r\n");
            js.Append(TTT + "\t\t\t\t\t}\r\n");
            js.Append(TTT + "\t\t\t\t\telse\r\n");
            js.Append(TTT + "\t\t\t\t\t{\r\n");
            js.Append(TTT + "\t\t\t\t\t\tt = \"',' + \" + " + xml_table.Attributes["TblName"].Value + "_flds[key][0] + \".\" + " +
                xml_table.Attributes["TblName"].Value + "_flds[key][1] + \" + ',' like '%,\" + _param.value.replace(/'/g, \"''\") + \",%'\"\r\n");
            js.Append(TTT + "\t\t\t\t\t\tsegment += \" (\" + t + \")\";\r\n");
            js.Append(TTT + "\t\t\t\t\t}\r\n");
            js.Append(TTT + "\t\t    \t\tbreak;\r\n");
            // file, editor-textarea and editor-html all generate the quoted equality used by text,
            // with single quotes doubled.
            js.Append(TTT + "\t\t\t\tcase \"file\":\r\n");
            js.Append(TTT + "\t\t\t\t\t_param = fld_con.all(tbl_fld_name);\r\n");
            js.Append(TTT + "\t\t\t\t\tif (_param.value == \"\")\r\n");
            js.Append(TTT + "\t\t\t\t\t{\r\n");
            js.Append(TTT + "\t\t\t\t\t\tcontinue;\r\n");
            js.Append(TTT + "\t\t\t\t\t}\r\n");
            js.Append(TTT + "\t\t\t\t\tif (segment == \"\")\r\n");
            js.Append(TTT + "\t\t\t\t\t{\r\n");
            js.Append(TTT + "\t\t\t\t\t\tt = " + xml_table.Attributes["TblName"].Value + "_flds[key][0] + \".\" + " +
                xml_table.Attributes["TblName"].Value + "_flds[key][1] + \" = '\" + _param.value.replace(/'/g, \"''\") + \"'\";\r\n");
            js.Append(TTT + "\t\t\t\t\t\tsegment = \" (\" + t + \")\";\r\n");
            js.Append(TTT + "\t\t\t\t\t}\r\n");
            js.Append(TTT + "\t\t\t\t\telse\r\n");
            js.Append(TTT + "\t\t\t\t\t{\r\n");
            js.Append(TTT + "\t\t\t\t\t\tt = " + xml_table.Attributes["TblName"].Value + "_flds[key][0] + \".\" + " +
                xml_table.Attributes["TblName"].Value + "_flds[key][1] + \" = '\" + _param.value.replace(/'/g, \"''\") + \"'\";\r\n");
            js.Append(TTT + "\t\t\t\t\t\tsegment += \" (\" + t + \")\";\r\n");
            js.Append(TTT + "\t\t\t\t\t}\r\n");
            js.Append(TTT + "\t\t\t\t\tbreak;\r\n");
            js.Append(TTT + "\t\t\t\tcase \"editor-textarea\":\r\n");
            js.Append(TTT + "\t\t\t\t\t_param = fld_con.all(tbl_fld_name);\r\n");
            js.Append(TTT + "\t\t\t\t\tif (_param.value == \"\")\r\n");
            js.Append(TTT + "\t\t\t\t\t{\r\n");
            js.Append(TTT + "\t\t\t\t\t\tcontinue;\r\n");
            js.Append(TTT + "\t\t\t\t\t}\r\n");
            js.Append(TTT + "\t\t\t\t\tif (segment == \"\")\r\n");
            js.Append(TTT + "\t\t\t\t\t{\r\n");
            js.Append(TTT + "\t\t\t\t\t\tt = " + xml_table.Attributes["TblName"].Value + "_flds[key][0] + \".\" + " +
                xml_table.Attributes["TblName"].Value + "_flds[key][1] + \" = '\" + _param.value.replace(/'/g, \"''\") + \"'\";\r\n");
            js.Append(TTT + "\t\t\t\t\t\tsegment = \" (\" + t + \")\";\r\n");
            js.Append(TTT + "\t\t\t\t\t}\r\n");
            js.Append(TTT + "\t\t\t\t\telse\r\n");
            js.Append(TTT + "\t\t\t\t\t{\r\n");
            js.Append(TTT + "\t\t\t\t\t\tt = " + xml_table.Attributes["TblName"].Value + "_flds[key][0] + \".\" + " +
                xml_table.Attributes["TblName"].Value + "_flds[key][1] + \" = '\" + _param.value.replace(/'/g, \"''\") + \"'\";\r\n");
            js.Append(TTT + "\t\t\t\t\t\tsegment += \" (\" + t + \")\";\r\n");
            js.Append(TTT + "\t\t\t\t\t}\r\n");
            js.Append(TTT + "\t\t\t\t\tbreak;\r\n");
            js.Append(TTT + "\t\t\t\tcase \"editor-html\":\r\n");
            js.Append(TTT + "\t\t\t\t\t_param = fld_con.all(tbl_fld_name);\r\n");
            js.Append(TTT + "\t\t\t\t\tif (_param.value == \"\")\r\n");
            js.Append(TTT + "\t\t\t\t\t{\r\n");
            js.Append(TTT + "\t\t\t\t\t\tcontinue;\r\n");
            js.Append(TTT + "\t\t\t\t\t}\r\n");
            js.Append(TTT + "\t\t\t\t\tif (segment == \"\")\r\n");
            js.Append(TTT + "\t\t\t\t\t{\r\n");
            js.Append(TTT + "\t\t\t\t\t\tt = " + xml_table.Attributes["TblName"].Value + "_flds[key][0] + \".\" + " +
                xml_table.Attributes["TblName"].Value + "_flds[key][1] + \" = '\" + _param.value.replace(/'/g, \"''\") + \"'\";\r\n");
            js.Append(TTT + "\t\t\t\t\t\tsegment = \" (\" + t + \")\";\r\n");
            js.Append(TTT + "\t\t\t\t\t}\r\n");
            js.Append(TTT + "\t\t\t\t\telse\r\n");
            js.Append(TTT + "\t\t\t\t\t{\r\n");
            js.Append(TTT + "\t\t\t\t\t\tt = " + xml_table.Attributes["TblName"].Value + "_flds[key][0] + \".\" + " +
                xml_table.Attributes["TblName"].Value + "_flds[key][1] + \" = '\" + _param.value.replace(/'/g, \"''\") + \"'\";\r\n");
            js.Append(TTT + "\t\t\t\t\t\tsegment += \" (\" + t + \")\";\r\n");
            js.Append(TTT + "\t\t\t\t\t}\r\n");
            js.Append(TTT + "\t\t\t\t\tbreak;\r\n");
            // editor-office fields, and any cell whose kind was not found, add no condition; with
            // segment still empty the combining step below skips them.
            js.Append(TTT + "\t\t\t\tcase \"editor-office\":\r\n");
            js.Append(TTT + "\t\t\t\t\tbreak;\r\n");
            js.Append(TTT + "\t\t\t\tdefault:\r\n");
            js.Append(TTT + "\t\t\t\t\tbreak;\r\n");
            js.Append(TTT + "\t\t\t}\r\n");                       
            // Each cell condition is wrapped once more and joined with and: for Name a'b and Age
            // 30 on table Emp, result becomes "( (Emp.Name = 'a''b')) and ( (Emp.Age = 30))".
            js.Append(TTT + "\t\t\tif (segment != \"\")\r\n");
            js.Append(TTT + "\t\t\t{\r\n");
            js.Append(TTT + "\t\t\t\tif (result == \"\")\r\n");
            js.Append(TTT + "\t\t\t\t{\r\n");
            js.Append(TTT + "\t\t\t\t\tresult = \"(\" + segment + \")\";\r\n");
            js.Append(TTT + "\t\t\t\t}\r\n");
            js.Append(TTT + "\t\t\t\telse\r\n");
            js.Append(TTT + "\t\t\t\t{\r\n");
            js.Append(TTT + "\t\t\t\t\tresult += \" and \" + \"(\" + segment + \")\";\r\n");
            js.Append(TTT + "\t\t\t\t}\r\n");
            js.Append(TTT + "\t\t\t}\r\n");
            js.Append(TTT + "\t\t}\r\n");
            js.Append(TTT + "\t}\r\n");
            js.Append(TTT + "\t//\r\n");
            // The where clause reaches the server as a hidden input named f_where; when every
            // input was empty, result is an empty string and the field is still sent.
            js.Append(TTT + "\tvar newItem = document.createElement(\"input\");\r\n");
            js.Append(TTT + "\tnewItem.type = \"hidden\";\r\n");
            js.Append(TTT + "\tnewItem.id = \"f_where\";\r\n");
            js.Append(TTT + "\tnewItem.name = \"f_where\";\r\n");
            js.Append(TTT + "\tnewItem.value = result;\r\n");
            // The form is referenced by the bare name TblName_query_form, and the hidden input is
            // appended before the submit below so that it is part of the posted data.
            js.Append(TTT + "\t" + xml_table.Attributes["TblName"].Value + "_query_form.appendChild(newItem);\r\n");
            js.Append(TTT + "\t//\r\n");
            js.Append(TTT + "\t" + xml_table.Attributes["TblName"].Value + "_query_form.submit();\r\n");
            js.Append(TTT + "}\r\n");
                       
            // Returns the array declaration, the pushes and the function as one CRLF-separated
            // string.
            return js.ToString();
        }
    }
}
