/*
 * Generates server-side web files for a table that is paired with a tree-node table, which is the
 * sibling Table element whose TblTreeNexusTbl attribute equals the table's TblName. One method
 * builds an edit page whose form shows both tables' current rows. Another builds the handler that
 * page posts to, which updates the tree row first and then the table row through ADODB recordsets.
 * Two more build delete handlers, one for a lone tree table and one that deletes the tree row and
 * then the table row. Each method joins ScriptSegment fragments with literal markup, writes the
 * text with BaseFuncLib.CreateFile under ProjectPath and appends the file path to OutBuilder.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

/// <summary>
///ScriptBuilder 的脚本范本
/// </summary>
namespace DatasheetManage
{
    public static partial class ScriptBuilder
    {
        #region 带有树型节点表关系的写编辑页面

        /// <summary>
        /// 生成 带有树型节点表关系的编辑文件 编辑文件名:[表名]_Edit.aspx 编辑页面编码格式:utf-8 使用Server端控件编写
        /// </summary>
        /// <param name="tablesNodeList">项目中的所有表</param>
        /// <param name="tableNode">编辑表</param>
        /// <param name="fieldsNodeList">编辑表字段</param>
        public static void Create_M_Tree_Edit_Script(XmlNodeList tablesNodeList,XmlNode tableNode,  XmlNodeList fieldsNodeList)
        {
            //得到编辑表
            string editTableName = tableNode.Attributes["TblName"].Value;
            //得到编辑表关联的树型节点表
            XmlNode treeNode = tableNode.ParentNode.SelectSingleNode("./Table[@TblTreeNexusTbl='" + editTableName + "']");
            //得到关联的树型节点表的字段列表
            XmlNodeList treeNodeFieldsNodeList = treeNode.SelectNodes("./Field");
            //设置变量
            StringBuilder table_rs_key_cookie = new StringBuilder();
            // Collects server code that defines variables and control markup for the tree table's
            // editable fields; it is emitted inside the first table's server block, after drCurr
            // points at the tree row.
            StringBuilder var_def_and_control_set = new StringBuilder();
            // Collects hidden inputs for the tree table's auto-increment fields, so that their
            // values are posted with the form.
            string editTableVarInput = "";
            // Shared by both field passes; the loader scripts of both tables become the body of
            // one window_onload function.
            string clientScript_AutoLoad_DropDown_All = "";
            // Key helpers run on the tree table here; if no sibling Table names this table in
            // TblTreeNexusTbl, treeNode is null and the earlier SelectNodes call has already
            // thrown.
            string queryKeyTransferException = ScriptSegment.CreateException(treeNode);
            string editTableKeyWhereString = ScriptSegment.CreateKeyWhereString(treeNode);
            string queryKeyTransferField = ScriptSegment.CreateKeyTransfer(treeNode, 2);
            // The tree table's name prefixes every generated variable as Table_Field, and it names
            // the rs_Table data table.
            string relational_Table_Name = treeNode.Attributes["TblName"].Value;
            // Comma-joined list of Table_Field keys whose loader script has already been
            // generated, so that a key is not emitted twice; it starts empty.
            string clientScript_AutoLoad_DropDown_Part = "";
            //生成关联表的内容
            foreach (XmlNode fieldNode in treeNodeFieldsNodeList)
            {
                // Every tree field gets an assignment, editable or not, so that later generated
                // code can read each Table_Field variable.
                string fldName = fieldNode.Attributes["FldName"].Value;
                // For example, table Dept and field Name give: Dept_Name =
                // rs_Dept.Rows[0]["Name"].ToString(); the generated page reads row 0, so its query
                // must return a row.
                table_rs_key_cookie.Append(String.Format("{0}_{1} = rs_{0}.Rows[0][\"{1}\"].ToString();\r\n", relational_Table_Name, fldName));
                // Only editable, non-auto-increment fields get controls; the FldEdit and
                // FldAutoIncrement attributes must exist, because the indexer returns null for a
                // missing attribute and .Value then throws.
                if (fieldNode.Attributes["FldEdit"].Value.Equals("1") && fieldNode.Attributes["FldAutoIncrement"].Value.Equals("0"))
                {
                    //关联到不是子关键字段
                    if (!treeNode.Attributes["TblTreeChildFld"].Value.Equals(fldName))
                    {
                        //生成:[表名]_[字段名]=字段值
                        //生成:[表名]_[字段名]_auto=键值/树节点显示值/字段显示值
                        var_def_and_control_set.Append(ScriptSegment.GetField(tablesNodeList, treeNode, treeNodeFieldsNodeList, fieldNode, 3, "edit"));

                        #region 生成自动加载下拉菜单的客户端脚本

                        // Scans every tree field for one whose control names the current field in
                        // FldParentFld and has no DictCode; such a field's drop-down is loaded
                        // from the current field.
                        foreach (XmlNode parentNode in treeNodeFieldsNodeList)
                        {
                            // The field's Control element is picked by matching its type attribute
                            // to the field's FldHtmlTag in lower case.
                            XmlNode parentControl = parentNode.SelectSingleNode("./Control[@type='" + BaseFuncLib.GetAttributeValue(parentNode, "FldHtmlTag").ToLower() + "']");
                            //有子加载的字段
                            if (BaseFuncLib.GetAttributeValue(parentControl, "FldParentFld").Equals(fldName) && string.IsNullOrEmpty(BaseFuncLib.GetAttributeValue(parentControl, "DictCode")))
                            {
                                // Wrapping the list in commas makes IndexOf match whole entries:
                                // with the list ",Dept_A", it searches ",Dept_A," and so "Dept_AB"
                                // cannot match "Dept_A". Since the key is the current field, only
                                // the first dependent field in document order yields a script.
                                string parentAll = "," + clientScript_AutoLoad_DropDown_Part + ",";
                                //此父字段还没有脚本的生成
                                if (parentAll.IndexOf("," + relational_Table_Name + "_" + fldName + ",")<0)
                                {
                                    //生成自动加载下拉菜单的客户端脚本
                                    clientScript_AutoLoad_DropDown_All += ScriptSegment.GetLoadClientScript(treeNode, fieldNode, parentNode,1);
                                    //添加到字符串中
                                    clientScript_AutoLoad_DropDown_Part = clientScript_AutoLoad_DropDown_Part + "," + relational_Table_Name + "_" + fldName;
                                }
                            }
                        }

                        #endregion

                    }
                    else
                    {
                        //树编辑内容
                        //生成:[表名]_[字段名]=字段值
                        //生成:[表名]_[字段名]_Str=树节点路径
                        //生成:[表名]_[字段名]_str=写隐藏变量的控件
                        var_def_and_control_set.Append(ScriptSegment.GetFieldView(tablesNodeList, treeNode, treeNodeFieldsNodeList, fieldNode, 3, "view"));
                        // The tree child field is rendered through GetFieldView as view-only, and
                        // its value is added to its _str markup as a hidden input so it is still
                        // posted; the newline separates the two emitted fragments.
                        var_def_and_control_set.Append("\r\n");
                        //生成:[表名]_[字段名]_str="<input type=\"hidden\" id=\"[表名]_[字段名]\" name=\"[表名]_[字段名]\" value=\"" + [表名]_[字段名] + "\">";
                        var_def_and_control_set.Append("\t\t\t" + relational_Table_Name + "_" + fldName + "_str += \"<input type=\\\"hidden\\\" id=\\\"" + relational_Table_Name + "_" + fldName + "\\\" + name=\\\"" + relational_Table_Name + "_" + fldName + "\\\" value=\\\"\" + " + relational_Table_Name + "_" + fldName + " + \"\\\">\";\r\n");
                    }
                }
                //自动加增字段编辑品++
                if (fieldNode.Attributes["FldAutoIncrement"].Value.Equals("1"))
                    editTableVarInput += String.Format("\t\t<input type=\"hidden\" id=\"{0}_{1}\" name=\"{0}_{1}\" value=\"<%={0}_{1}%>\" />\r\n", relational_Table_Name, fldName);
            }

            #region 生成编辑关联表的对应的各种部分的代码块

            //得到编辑表关键字字段where Fld1="+Fld1+" and Fld2="+Fld2+";
            string table_key_where = ScriptSegment.CreateKeyWhereString(tableNode);
            //编辑表关键字传递Fld1="+Fld1+"&Fld2="+Fld2
            string table_key_cookie = ScriptSegment.CreateKeyTransfer(tableNode, 2);
            // Same row-0 assignments as in the tree pass, but read from rs_[edit table].
            StringBuilder table_rs_input = new StringBuilder();
            // Variable and control code for the edit table, emitted in the second server block.
            StringBuilder var_def_and_control_set_table = new StringBuilder();
            // Hidden inputs for the edit table's auto-increment fields.
            string relational_Table_VarInput = "";
            // This dedupe list is separate from the tree table's list, but the script text still
            // goes into the shared window_onload body.
            string clientScript_AutoLoad_DropDown_Tbl = "";
            //得到异常信息
            string table_query_qs_Exception = ScriptSegment.CreateException(tableNode);
            // Mirrors the tree pass for the edit table; here the view-only field is the one named
            // by the tree node's TblTreeNexusChildFld.
            foreach (XmlNode fieldNode in fieldsNodeList)
            {
                // fldName feeds both the assignment below and the Table_Field keys used in the
                // dedupe list.
                string fldName = fieldNode.Attributes["FldName"].Value;
                // Emitted after rs_[edit table] is loaded in the generated page.
                table_rs_input.Append(String.Format("{0}_{1} = rs_{0}.Rows[0][\"{1}\"].ToString();\r\n", editTableName, fldName));
                // The same FldEdit and FldAutoIncrement attribute requirements apply to edit-table
                // fields.
                if (fieldNode.Attributes["FldEdit"].Value.Equals("1") && fieldNode.Attributes["FldAutoIncrement"].Value.Equals("0"))
                {
                    //关联到不是子关键字段
                    if (!BaseFuncLib.GetAttributeValue(treeNode, "TblTreeNexusChildFld").Equals(fldName))
                    {
                        //生成:[表名]_[字段名]=字段值
                        //生成:[表名]_[字段名]_auto=键值/树节点显示值/字段显示值
                        var_def_and_control_set_table.Append(ScriptSegment.GetField(tablesNodeList, tableNode, fieldsNodeList, fieldNode, 3, "edit"));

                        #region 生成自动加载下拉菜单的客户端脚本

                        // The search stays inside the edit table's own fields; tree-table fields
                        // are not considered as dependents here.
                        foreach (XmlNode parentNode in fieldsNodeList)
                        {
                            // Same control lookup as in the tree pass: type attribute against the
                            // lower-cased FldHtmlTag.
                            XmlNode parentControl = parentNode.SelectSingleNode("./Control[@type='" + BaseFuncLib.GetAttributeValue(parentNode, "FldHtmlTag").ToLower() + "']");
                            //有子加载的字段
                            if (BaseFuncLib.GetAttributeValue(parentControl, "FldParentFld").Equals(fldName) && string.IsNullOrEmpty(BaseFuncLib.GetAttributeValue(parentControl, "DictCode")))
                            {
                                // Same comma-wrapping technique as the tree pass, applied to the
                                // edit table's list.
                                string parentAll = "," + clientScript_AutoLoad_DropDown_Tbl + ",";
                                //此父字段还没有脚本的生成
                                if (parentAll.IndexOf("," + editTableName + "_" + fldName + ",") < 0)
                                {
                                    //生成自动加载下拉菜单的客户端脚本
                                    clientScript_AutoLoad_DropDown_All += ScriptSegment.GetLoadClientScript(tableNode, fieldNode, parentNode,1);
                                    //添加到字符串中
                                    clientScript_AutoLoad_DropDown_Tbl = clientScript_AutoLoad_DropDown_Tbl + "," + editTableName + "_" + fldName;
                                }
                            }
                        }

                        #endregion

                    }
                    else
                    {
                        //树编辑内容
                        //生成:[表名]_[字段名]=字段值
                        //生成:[表名]_[字段名]_Str=树节点路径
                        //生成:[表名]_[字段名]_str=写隐藏变量的控件
                        var_def_and_control_set_table.Append(ScriptSegment.GetFieldView(tablesNodeList, tableNode, fieldsNodeList, fieldNode, 3, "view"));
                        // The hidden input line that follows carries the view-only field's value
                        // back with the form.
                        var_def_and_control_set_table.Append("\r\n");
                        //生成:[表名]_[字段名]_str="<input type=\"hidden\" id=\"[表名]_[字段名]\" name=\"[表名]_[字段名]\" value=\"" + [表名]_[字段名] + "\">";
                        var_def_and_control_set_table.Append("\t\t\t" + editTableName + "_" + fldName + "_str += \"<input type=\\\"hidden\\\" id=\\\"" + editTableName + "_" + fldName + "\\\" + name=\\\"" + editTableName + "_" + fldName + "\\\" value=\\\"\" + " + editTableName + "_" + fldName + " + \"\\\">\";\r\n");
                    }
                }

                //自动加增字段编辑品++
                if (fieldNode.Attributes["FldAutoIncrement"].Value.Equals("1"))
                    relational_Table_VarInput += String.Format("\t\t<input type=\"hidden\" id=\"{0}_{1}\" name=\"{0}_{1}\" value=\"<%={0}_{1}%>\" />\r\n", editTableName, fldName);
            }
            #endregion

            //生成客户端脚本
            string clientScript = "function window_onload()\r\n{\r\n" + clientScript_AutoLoad_DropDown_All + "}\r\n";

            #region 生成输出的文件

            // Page assembly order: header, one server block with declarations and both queries,
            // then head, body, form, the two tables and the buttons, then footer.
            StringBuilder fileString = new StringBuilder();
            fileString.Append(ScriptSegment.CreateAspxFileHeader());
            // Opens the server block in which all request variables and both row data tables are
            // defined before the markup uses them.
            fileString.Append("<%\r\n");
            //定义变量,得到请求变量和控件的值
            fileString.Append(ScriptSegment.CreateRequestVarDef(treeNode, treeNodeFieldsNodeList, 0));
            // Tree-table declarations come first, matching the order of the queries below.
            fileString.Append(ScriptSegment.CreateVarControlDef(treeNode, treeNodeFieldsNodeList, 0));
            fileString.Append(ScriptSegment.CreateRequestVarDef(tableNode, fieldsNodeList, 0));
            // Edit-table declarations complete the variables needed before the second query.
            fileString.Append(ScriptSegment.CreateVarControlDef(tableNode, fieldsNodeList, 0));
            //查询
            fileString.Append("  string strSQL = \"select * from " + relational_Table_Name + " where " + editTableKeyWhereString + ";\r\n");
            // The rs_ prefix here matches the name that the tree pass's assignments read from.
            fileString.Append(String.Format("DataTable rs_{0} = DatasheetManage.ProgRunLib.GetTable(objConn, strSQL);\r\n", relational_Table_Name));
            //级联的表
            fileString.Append(table_rs_key_cookie.ToString());
            //查询
            fileString.Append("  strSQL = \"select * from " + editTableName + " where " + table_key_where + ";\r\n");
            // Loads rs_[edit table], which the edit-table assignments and the second drCurr read
            // from.
            fileString.Append(String.Format("DataTable rs_{0} = DatasheetManage.ProgRunLib.GetTable(objConn, strSQL);\r\n", editTableName));
            // These assignments must follow the query above because they index Rows[0] of its
            // result.
            fileString.Append(table_rs_input.ToString());
            // Closes the server block; the HTML markup follows.
            fileString.Append("%>\r\n");
            fileString.Append("<html>\r\n");
            fileString.Append("<head>\r\n");
            fileString.Append("<meta http-equiv=\"content-type\" content=\"text/html; charset=utf-8\" charset=\"utf-8\">\r\n");
            fileString.Append("<link rel=\"stylesheet\" type=\"text/css\" href=\"<%=Session[\"ThemePath\"]%>/css/share.css\">\r\n");
            fileString.Append("<script type=\"text/javascript\" src=\"/PublicFunction/JALSALIALibrary/JALSALIA.js\"></script>\r\n");
            // Title and head box both use the edit table's TblCaption followed by the word for
            // edit.
            fileString.Append("<title>" + tableNode.Attributes["TblCaption"].Value + "编辑</title>\r\n");
            fileString.Append("<script>\r\n");
            fileString.Append("<!--\r\n");
            fileString.Append("function MoveClass(src,clrName) {\r\n");
            fileString.Append("\tsrc.className = clrName;\r\n");
            fileString.Append("}\r\n");
            // The generated window_onload is placed inside the HTML-commented script block.
            fileString.Append(clientScript);
            fileString.Append("-->\r\n");
            fileString.Append("</script>\r\n");
            fileString.Append("</head>\r\n");
            // The body onload calls window_onload, so the dependent drop-downs load once the page
            // has loaded.
            fileString.Append("<body leftMargin=\"0\" topMargin=\"0\" marginheight=\"0\" marginwidth=\"0\" onload=\"window_onload();\">\r\n");
            fileString.Append("<%=Share.strGetHeadbox(\"" + tableNode.Attributes["TblCaption"].Value + "编辑\")%>\r\n");
            //文件
            fileString.Append("	<br />\r\n");
            fileString.Append("	<div class=\"DataRepeater\">\r\n");
            // Posts to [table]_Edit_Save.ashx, the handler generated by the next method.
            fileString.Append("	<form id=\"form_" + editTableName + "_edit\" name=\"form_" + editTableName + "_edit\" action=\"" + editTableName + "_Edit_Save.ashx\" method=\"post\">\r\n");
            // CreateTransferField gets the exception lists of the edit table and the tree table
            // joined by a comma.
            fileString.Append("		<%=DatasheetManage.ProgRunLib.CreateTransferField(\"" + table_query_qs_Exception + "," + queryKeyTransferException + "\")%>\r\n");
            // Key transfer fields and auto-increment hidden inputs for both tables sit inside the
            // form, so they are posted with the edited values.
            fileString.Append(table_key_cookie);
            fileString.Append(relational_Table_VarInput);
            fileString.Append(queryKeyTransferField);
            fileString.Append(editTableVarInput);
            //显示关系表的内容
            fileString.Append("		<table id=\"" + relational_Table_Name + "_con\" name=\"" + relational_Table_Name + "_con\" align=\"center\" width=\"95%\" border=\"0\" cellspacing=\"1\" cellpadding=\"1\" class=\"Border\">\r\n");
            fileString.Append("<%\r\n");
            // drCurr is declared with its type here; the second block only reassigns it, so this
            // block must stay first.
            fileString.Append("DataRow drCurr = rs_" + relational_Table_Name + ".Rows[0];\r\n");
            fileString.Append(var_def_and_control_set.ToString());
            fileString.Append("%>\r\n");
            // Rows are built from the tree table's own Field list, selected by FldEdit.
            fileString.Append(ScriptSegment.CreateDataRow(treeNode, treeNode.SelectNodes("./Field"), "FldEdit", 2));
            fileString.Append("		</table>\r\n");
            fileString.Append("		<br/><br/>\r\n");
            //显示编辑表的内容
            fileString.Append("		<table id=\"" + editTableName + "_con\" name=\"" + editTableName + "_con\" align=\"center\" width=\"95%\" border=\"0\" cellspacing=\"1\" cellpadding=\"1\" class=\"Border\">\r\n");
            fileString.Append("<%\r\n");
            // Reassigns drCurr to the edit table's row for the second block's control code.
            fileString.Append("drCurr = rs_" + editTableName + ".Rows[0];\r\n");
            fileString.Append(var_def_and_control_set_table.ToString());
            fileString.Append("%>\r\n");
            // Rows are built for the edit table's fields, selected by FldEdit.
            fileString.Append(ScriptSegment.CreateDataRow(tableNode, fieldsNodeList, "FldEdit", 3));
            fileString.Append("		</table>\r\n");
            fileString.Append("		<br/>\r\n");
            fileString.Append("		<center>\r\n");
            // The save button disables itself and submits the form by its generated name.
            fileString.Append("			<button id=\"" + editTableName + "_save_btn\" name=\"" + editTableName + "_save_btn\" onclick=\"this.disabled = true;form_" + editTableName + "_edit.submit();\">&nbsp;&nbsp;保存&nbsp;&nbsp;</button>&nbsp;\r\n");
            // The back button disables itself and returns through browser history.
            fileString.Append("			<button id=\"back_btn\" name=\"back_btn\" onclick=\"this.disabled = true;history.back();\">&nbsp;&nbsp;返回&nbsp;&nbsp;</button>&nbsp;\r\n");
            fileString.Append("		</center>\r\n");
            fileString.Append("	</form>\r\n");
            fileString.Append("	</div>\r\n");
            fileString.Append("<br />\r\n");
            fileString.Append("<br />\r\n");
            fileString.Append("</body>\r\n");
            fileString.Append("</html>\r\n");
            // Footer closes the page; the file is then written as [table]_Edit.aspx.
            fileString.Append(ScriptSegment.CreateAspxFileFooter());

            #endregion

            //生成Aspx文件
            BaseFuncLib.CreateFile(ProjectPath + "\\" + editTableName + "_Edit.aspx", fileString.ToString());

            //输出文件名称
            OutBuilder.Append("生成文件:" + ProjectPath + "\\" + editTableName + "_Edit.aspx\r\n");
        }

        /// <summary>
        /// 生成 带有树型节点表关系的编辑保存文件 编辑保存文件名:[表名]_Edit_Save.ashx 编辑保存页面编码格式:utf-8 使用Libary Request获得参数,Response输出结果
        /// </summary>
        /// <param name="tablesNodeList">项目中的所有表</param>
        /// <param name="tableNode">编辑表</param>
        /// <param name="fieldsNodeList">编辑表字段</param>
        public static void Create_M_Tree_Edit_Save_Script(XmlNodeList tablesNodeList, XmlNode tableNode, XmlNodeList fieldsNodeList)
        {
            //得到树型节点表的变量赋值字符串
            string s_text = "";
            //得到编辑表名
            string table_name = tableNode.Attributes["TblName"].Value;
            // Key helpers for the edit table; the _old suffix makes the where clause and key
            // exception use the _old-suffixed key variables, so the row is found by its previous
            // key values.
            string combs = ScriptSegment.CreateKeyCombs(tableNode);
            string query = ScriptSegment.CreateKeyQueryString1(tableNode);
            string keysWhereString_old = ScriptSegment.CreateKeyWhereString(tableNode, "_old");
            // Exception and key-exception lists feed the transfer string in the final redirect.
            string exceptionString = ScriptSegment.CreateException(tableNode);
            string KeyVarDefString = ScriptSegment.CreateKeyVarDef(tableNode);
            string KeyExceptionString = ScriptSegment.CreateKeyException(tableNode, "_old");
            //存储声明装入关键字变量的代码
            string updateString_table = "";
            //对表的编辑字段增加保存
            foreach (XmlNode fieldNode in fieldsNodeList)
            {
                // If no Control matches FldHtmlTag, fieldControlNode is null and the type check
                // below throws.
                XmlNode fieldControlNode = fieldNode.SelectSingleNode("./Control[@type='" + BaseFuncLib.GetAttributeValue(fieldNode, "FldHtmlTag").ToLower() + "']");
                string fldName = fieldNode.Attributes["FldName"].Value;
                // Auto-increment fields are never written back.
                if (fieldNode.Attributes["FldAutoIncrement"].Value.Equals("0"))
                {
                    // File controls store the result of GetCleanAccessories for path strSave_Path
                    // plus the key combination.
                    if (fieldControlNode.Attributes["type"].Value.ToLower().Equals("file"))
                        updateString_table += String.Format("Fields.Add(\"{0}\");\r\nFieldValues.Add(Share.IO.GetCleanAccessories(strSave_Path + {1},{2}_{0}));\r\n", fldName, combs, table_name);
                    else if (BaseFuncLib.GetAttributeValue(fieldControlNode, "type").ToLower().Equals("editor") && (fieldControlNode.Attributes["Mode"].Value.ToLower().Equals("office") || (fieldControlNode.Attributes["Mode"].Value.ToLower().Equals("excel"))))
                        updateString_table += String.Format("Fields.Add(\"{0}\");\r\nFieldValues.Add(ProgRunLib.ClearUpAccessories(strSave_Path + {1},{2}_{0},rs.Fields[\"{0}\"].Value.ToString()));\r\n", fldName, combs, table_name);
                    else
                    {
                        // FldType must parse as an int; a non-numeric value throws FormatException
                        // while the file is being generated.
                        switch (int.Parse(fieldNode.Attributes["FldType"].Value))
                        {
                            // For these types the value is added only when it is not empty, so an
                            // empty input leaves the column as it was.
                            case 2: case 3: case 4: case 5: case 6: case 7: case 11:  case 14:  case 16: case 17: case 18: case 19: case 20: case 21: case 131: case 133: case 134: case 135: case 139:
                                updateString_table += String.Format("if (!string.IsNullOrEmpty({0}_{1}))\r\n{{\r\nFields.Add(\"{1}\");\r\nFieldValues.Add({0}_{1});\r\n}}\r\n", table_name, fldName);
                                break;
                            case 72:
                                // Type 72 wraps the value in braces: "abc" is stored as "{abc}".
                                updateString_table += String.Format("if (!string.IsNullOrEmpty({0}_{1}))\r\n{{\r\nFields.Add(\"{1}\");\r\nFieldValues.Add(\"{{\" + {0}_{1} + \"}}\");\r\n}}\r\n", table_name, fldName);
                                break;
                            default:
                                // Every other type is always added, even when its value is empty.
                                updateString_table += String.Format("Fields.Add(\"{0}\");\r\nFieldValues.Add({1}_{0});\r\n", fldName, table_name);
                                break;
                        }
                    }    
                }
            }

            //得到编辑表关联的树型节点表
            XmlNode tree_Node = tableNode.ParentNode.SelectSingleNode("./Table[@TblTreeNexusTbl='" + table_name + "']");
            //得到树节点表的字段
            XmlNodeList tree_fieldNodeList = tree_Node.SelectNodes("./Field");
            //得到关联表名
            string relational_Table_Name = tree_Node.Attributes["TblName"].Value;
            // Key helpers for the tree table, built the same way as the edit table's.
            string combs_tree = ScriptSegment.CreateKeyCombs(tree_Node);
            string query_tree = ScriptSegment.CreateKeyQueryString1(tree_Node);
            string keysWhereString_old_tree = ScriptSegment.CreateKeyWhereString(tree_Node, "_old");
            string exceptionString_tree = ScriptSegment.CreateException(tree_Node);
            string KeyVarDefString_tree = ScriptSegment.CreateKeyVarDef(tree_Node);
            string KeyExceptionString_tree = ScriptSegment.CreateKeyException(tree_Node, "_old");
            //存储声明装入关键字变量的代码
            string updateString_tree = "";
            //对关联表的编辑字段增加保存
            foreach (XmlNode fieldNode in tree_fieldNodeList)
            {
                // Same control lookup and the same null requirement as in the edit-table loop.
                XmlNode fieldControlNode = fieldNode.SelectSingleNode("./Control[@type='" + BaseFuncLib.GetAttributeValue(fieldNode, "FldHtmlTag").ToLower() + "']");
                string fldName = fieldNode.Attributes["FldName"].Value;
                // Mirrors the edit-table update rules for the tree table's fields.
                if (fieldNode.Attributes["FldAutoIncrement"].Value.Equals("0"))
                {
                    // File controls store the result of GetCleanAccessories using the tree table's
                    // key combination.
                    if (fieldControlNode.Attributes["type"].Value.ToLower().Equals("file"))
                        updateString_tree += String.Format("Fields.Add(\"{0}\");\r\nFieldValues.Add(Share.IO.GetCleanAccessories(strSave_Path + {1},{2}_{0}));\r\n", fldName, combs_tree, relational_Table_Name);
                    else if (BaseFuncLib.GetAttributeValue(fieldControlNode, "type").ToLower().Equals("editor") && (fieldControlNode.Attributes["Mode"].Value.ToLower().Equals("office") || (fieldControlNode.Attributes["Mode"].Value.ToLower().Equals("excel"))))
                        updateString_tree += String.Format("Fields.Add(\"{0}\");\r\nFieldValues.Add(ProgRunLib.ClearUpAccessories(strSave_Path + {1},{2}_{0},rs.Fields[\"{0}\"].Value.ToString()));\r\n", fldName, combs_tree, relational_Table_Name);
                    else
                    {
                        // FldType must parse as an int here as well.
                        switch (int.Parse(fieldNode.Attributes["FldType"].Value))
                        {
                            // Non-empty values only for these types.
                            case 2: case 3: case 4: case 5: case 6: case 7: case 11:  case 14:  case 16: case 17: case 18: case 19: case 20: case 21: case 131: case 133: case 134: case 135: case 139:
                                updateString_tree += String.Format("if (!string.IsNullOrEmpty({0}_{1}))\r\n{{\r\nFields.Add(\"{1}\");\r\nFieldValues.Add({0}_{1});\r\n}}\r\n", relational_Table_Name, fldName);
                                break;
                            case 72:
                                // Type 72 wraps the value in braces.
                                updateString_tree += String.Format("if (!string.IsNullOrEmpty({0}_{1}))\r\n{{\r\nFields.Add(\"{1}\");\r\nFieldValues.Add(\"{{\" + {0}_{1} + \"}}\");\r\n}}\r\n", relational_Table_Name, fldName);
                                break;
                            default:
                                // Other types are always added.
                                updateString_tree += String.Format("Fields.Add(\"{0}\");\r\nFieldValues.Add({1}_{0});\r\n", fldName, relational_Table_Name);
                                break;
                        }
                    }
                }
                // Built for every tree field, auto-increment ones included; it is emitted after
                // the update, so the variables hold the saved row's values for the dynamic_edit
                // call.
                s_text += " " + relational_Table_Name + "_" + fldName + " = rs.Fields[\"" + fldName + "\"].Value.ToString();\r\n";
            }

            #region 生成输出的文件

            // The handler header is named [table]_Edit_Save and uses the AdoDB connection type.
            StringBuilder fileString = new StringBuilder();
            fileString.Append(ScriptSegment.CreateAshxFileHeader(table_name + "_Edit_Save", DBConnType.AdoDB));
            // Request variables for both tables are declared before any key or update code uses
            // them.
            fileString.Append(ScriptSegment.CreateRequestVarDef(tree_Node, tree_fieldNodeList, 0));
            fileString.Append(ScriptSegment.CreateRequestVarDef(tableNode, fieldsNodeList, 0));
            fileString.Append("          //得到关键字段的原来的值\r\n");
            // Declares the tree table's old key values that the _old where clause uses.
            fileString.Append(KeyVarDefString_tree);
            fileString.Append("          string strSQL = \"select * from " + relational_Table_Name + " where " + keysWhereString_old_tree + ";\r\n");
            // These two lists are shared by both updates and are cleared before the second one.
            fileString.Append("List<object> Fields = new List<object>();\r\n");
            fileString.Append("List<object> FieldValues = new List<object>();\r\n");
            // One recordset object is opened, closed and reopened for the two tables in turn.
            fileString.Append("          ADODB._Recordset rs = new ADODB.RecordsetClass();\r\n");
            fileString.Append("          rs.Open(strSQL,objConn,ADODB.CursorTypeEnum.adOpenKeyset,ADODB.LockTypeEnum.adLockOptimistic,8);\r\n");
            // If no row matches, nothing is updated and the handler goes on to the edit table.
            fileString.Append("          if (rs.RecordCount != 0)\r\n");
            fileString.Append("          {\r\n");
            fileString.Append(updateString_tree);
            fileString.Append("          if (Fields.Count > 0)\r\n");
            // Update runs only when at least one field was collected.
            fileString.Append("              rs.Update(Fields.ToArray(), FieldValues.ToArray());\r\n");
            // Re-reads the tree row's values after the update.
            fileString.Append(s_text);
            fileString.Append("          }\r\n");
            // Closing before the reopen for the edit table is needed because the same rs is
            // reused.
            fileString.Append("          rs.Close();\r\n");
            fileString.Append("          //得到关键字段的原来的值\r\n");
            fileString.Append(KeyVarDefString);
            // Clears the tree table's entries so that they are not written into the edit table.
            fileString.Append("          Fields.Clear();\r\n");
            fileString.Append("          FieldValues.Clear();\r\n");
            fileString.Append("          strSQL = \"select * from " + table_name + " where " + keysWhereString_old + ";\r\n");
            fileString.Append("          rs.Open(strSQL,objConn,ADODB.CursorTypeEnum.adOpenKeyset,ADODB.LockTypeEnum.adLockOptimistic,8);\r\n");
            fileString.Append("          if (rs.RecordCount != 0)\r\n");
            fileString.Append("          {\r\n");
            fileString.Append(updateString_table);
            fileString.Append("          if (Fields.Count > 0)\r\n");
            fileString.Append("              rs.Update(Fields.ToArray(), FieldValues.ToArray());\r\n");
            fileString.Append("          }\r\n");
            fileString.Append("          rs.Close();\r\n");
            // Backslashes become slashes, and a value with ":" or a leading "//" is emptied:
            // "\\h\x" becomes "//h/x" and is cleared, while "list.aspx" is kept. The response
            // script alerts, redirects with both tables' key query strings, and calls
            // parent.__tree.dynamic_edit with the tree parent and child values and the edit
            // table's nexus text field, because TblTreeNexusTbl equals table_name.
            fileString.Append(String.Format("          string strBackPage = (context.Request[\"{0}_back_page\"] ?? \"\").Replace(\"\\\\\", \"/\");\r\n", table_name));
            fileString.Append("          if (strBackPage.Contains(\":\") || strBackPage.StartsWith(\"//\")) strBackPage = \"\";\r\n");
            fileString.Append(String.Format("          context.Response.Write(\"<script>\\r\\n<!--\\r\\nalert(\\\"修改成功\\\");\\r\\nlocation.href=\\\"\" + System.Web.HttpUtility.JavaScriptStringEncode(strBackPage) + \"?{1}&{2}&\" + DatasheetManage.ProgRunLib.CreateTransferString(\"{0}_back_page,{3},{4},{5},{6}\") + \"\\\";parent.__tree.dynamic_edit('\" + System.Web.HttpUtility.JavaScriptStringEncode({11}_{7}) + \"','{11}_{7}','\" + System.Web.HttpUtility.JavaScriptStringEncode({11}_{8}) + \"','{11}_{8}','\" + System.Web.HttpUtility.JavaScriptStringEncode({9}_{10}) + \"','\" + System.Web.HttpUtility.JavaScriptStringEncode(strBackPage) + \"');\\r\\n-->\\r\\n</script>\\r\\n\");",
            new object[]{
                        table_name,
                        query,
                        query_tree,
                        exceptionString,
                        KeyExceptionString,
                        exceptionString_tree,
                        KeyExceptionString_tree,
                        tree_Node.Attributes["TblTreeParentFld"].Value,
                        tree_Node.Attributes["TblTreeChildFld"].Value,
                        tree_Node.Attributes["TblTreeNexusTbl"].Value,
                        tree_Node.Attributes["TblTreeNexusChildTextFld"].Value,
                        relational_Table_Name
                      }));
            // Footer closes the handler; the file is then written as [table]_Edit_Save.ashx.
            fileString.Append(ScriptSegment.CreateAshxFileFooter());

            #endregion

            //生成
            BaseFuncLib.CreateFile(ProjectPath + "\\" + table_name + "_Edit_Save.ashx", fileString.ToString());

            //输出文件名称
            OutBuilder.Append("生成文件:" + ProjectPath + "\\" + table_name + "_Edit_Save.ashx\r\n");
        }

        #endregion

        #region 带有节点树的删除文件

        /// <summary>
        /// 生成 带有树型节点的删除文件 删除文件名:[表名]_Delete.ashx 删除保存页面编码格式:utf-8 使用Libary Request获得参数,Response输出结果
        /// </summary>
        /// <param name="tablesNodeList">项目中的所有表</param>
        /// <param name="tableNode">删除表</param>
        /// <param name="fieldsNodeList">删除表字段</param>
        public static void Create_Tree_Delete_Script(XmlNodeList tablesNodeList, XmlNode tableNode, XmlNodeList fieldsNodeList)
        {
            //得到编辑表关键字字段
            string keysWhereString = ScriptSegment.CreateKeyWhereString(tableNode);
            // The exception list is passed to the transfer string in the redirect.
            string exceptionString = ScriptSegment.CreateException(tableNode);
            //记得表名
            string table_name = tableNode.Attributes["TblName"].Value;
            // The handler deletes only the row matched by the table's keys.
            StringBuilder content = new StringBuilder();
            content.Append(ScriptSegment.CreateAshxFileHeader(table_name + "_Delete", DBConnType.AdoDB));
            // Request variables are declared before the where clause that uses them.
            content.Append(ScriptSegment.CreateRequestVarDef(tableNode, fieldsNodeList, 0));
            content.Append("          string strSQL = \"select * from " + table_name + " where " + keysWhereString + ";\r\n");
            content.Append("          ADODB._Recordset rs = new ADODB.RecordsetClass();\r\n");
            content.Append("          rs.Open(strSQL,objConn,ADODB.CursorTypeEnum.adOpenKeyset,ADODB.LockTypeEnum.adLockOptimistic,8);\r\n");
            // If no row matches, nothing is deleted, but the success alert and redirect still run.
            content.Append("          if (rs.RecordCount != 0)\r\n");
            content.Append("          {\r\n");
            // adAffectCurrent removes only the current record, which is the first matched row.
            content.Append("              rs.Delete(ADODB.AffectEnum.adAffectCurrent);\r\n");
            content.Append("          }\r\n");
            content.Append("          rs.Close();\r\n");
            // The back page is cleaned the same way as in the edit-save handler.
            content.Append(String.Format("          string strBackPage = (context.Request[\"{0}_back_page\"] ?? \"\").Replace(\"\\\\\", \"/\");\r\n", table_name));
            content.Append("          if (strBackPage.Contains(\":\") || strBackPage.StartsWith(\"//\")) strBackPage = \"\";\r\n");
            // After the alert and redirect, dynamic_delete receives the value of the variable for
            // [table]_[TblTreeChildFld], JavaScript-encoded.
            content.Append(String.Format("          context.Response.Write(\"<script>\\r\\n<!--\\r\\nalert(\\\"删除成功\\\");\\r\\nlocation.href=\\\"\" + System.Web.HttpUtility.JavaScriptStringEncode(strBackPage) + \"?\" + DatasheetManage.ProgRunLib.CreateTransferString(\"{0}_back_page,{1}\") + \"\\\";parent.__tree.dynamic_delete('\" + System.Web.HttpUtility.JavaScriptStringEncode({0}_{2}) + \"');\\r\\n-->\\r\\n</script>\\r\\n\");", table_name, exceptionString, BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld")));
            // Footer closes the handler; the file is written as [table]_Delete.ashx.
            content.Append(ScriptSegment.CreateAshxFileFooter());
            //生成
            BaseFuncLib.CreateFile(ProjectPath + "\\" + table_name + "_Delete.ashx", content.ToString());
            
            //输出文件名称
            OutBuilder.Append("生成文件:" + ProjectPath + "\\" + table_name + "_Delete.ashx\r\n");
        }

        /// <summary>
        /// 生成 带有树型节点表关系的删除文件 删除文件名:[表名]_Delete.ashx 删除页面编码格式:utf-8 使用Libary Request获得参数,Response输出结果
        /// </summary>
        /// <param name="tablesNodeList">项目中的所有表</param>
        /// <param name="tableNode">删除表</param>
        /// <param name="fieldsNodeList">删除表字段</param>
        public static void Create_M_Tree_Delete_Script(XmlNodeList tablesNodeList, XmlNode tableNode, XmlNodeList fieldsNodeList)
        {
            //得到编辑表关键字字段
            string keysWhereString = ScriptSegment.CreateKeyWhereString(tableNode);
            // Keys for the edit table; the tree table is then found by TblTreeNexusTbl, and it
            // must exist or SelectNodes throws.
            string exceptionString = ScriptSegment.CreateException(tableNode);
            //记得表名
            string table_name = tableNode.Attributes["TblName"].Value;
            //得到编辑表关联的树型节点表
            XmlNode treeNode = tableNode.ParentNode.SelectSingleNode("./Table[@TblTreeNexusTbl='" + table_name + "']");
            //得到关联的树型节点表的字段列表
            XmlNodeList treeNodeFieldsNodeList = treeNode.SelectNodes("./Field");
            //得到编辑表关键字字段
            string keysWhereString_Tree = ScriptSegment.CreateKeyWhereString(treeNode);
            // The tree table's exception list joins the edit table's list in the redirect transfer
            // string.
            string exceptionString_Tree = ScriptSegment.CreateException(treeNode);
            //记得表名
            string tree_table_name = treeNode.Attributes["TblName"].Value;
            // Order in the handler: tree row deleted first, then the edit table's row, using one
            // recordset object.
            StringBuilder content = new StringBuilder();
            content.Append(ScriptSegment.CreateAshxFileHeader(table_name + "_Delete", DBConnType.AdoDB));
            // Request variables for both tables are declared before either delete query.
            content.Append(ScriptSegment.CreateRequestVarDef(treeNode, treeNodeFieldsNodeList, 0));
            content.Append(ScriptSegment.CreateRequestVarDef(tableNode, fieldsNodeList, 0));
            // Selects the tree row by the tree table's own keys.
            content.Append("          string strSQL = \"select * from " + tree_table_name + " where " + keysWhereString_Tree + ";\r\n");
            content.Append("          ADODB._Recordset rs = new ADODB.RecordsetClass();\r\n");
            content.Append("          rs.Open(strSQL,objConn,ADODB.CursorTypeEnum.adOpenKeyset,ADODB.LockTypeEnum.adLockOptimistic,8);\r\n");
            content.Append("          if (rs.RecordCount != 0)\r\n");
            content.Append("          {\r\n");
            // Only the current, first matched tree row is deleted.
            content.Append("              rs.Delete(ADODB.AffectEnum.adAffectCurrent);\r\n");
            content.Append("          }\r\n");
            // rs must be closed before it is reopened for the edit table.
            content.Append("          rs.Close();\r\n");
            // Selects the edit table's row by its keys.
            content.Append("          strSQL = \"select * from " + table_name + " where " + keysWhereString + ";\r\n");
            content.Append("          rs.Open(strSQL,objConn,ADODB.CursorTypeEnum.adOpenKeyset,ADODB.LockTypeEnum.adLockOptimistic,8);\r\n");
            content.Append("          if (rs.RecordCount != 0)\r\n");
            content.Append("          {\r\n");
            // Only the current, first matched row of the edit table is deleted.
            content.Append("              rs.Delete(ADODB.AffectEnum.adAffectCurrent);\r\n");
            content.Append("          }\r\n");
            content.Append("          rs.Close();\r\n");
            // The redirect JavaScript-encodes the back page read straight from the request, and
            // dynamic_delete receives the tree table's child-field variable concatenated into the
            // script as it is.
            content.Append(String.Format("          context.Response.Write(\"<script>\\r\\n<!--\\r\\nalert(\\\"删除成功\\\");\\r\\nlocation.href=\\\"\" + System.Web.HttpUtility.JavaScriptStringEncode(context.Request[\"{0}_back_page\"]) + \"?\" + DatasheetManage.ProgRunLib.CreateTransferString(\"{0}_back_page,{1},{2}\") + \"\\\";parent.__tree.dynamic_delete('\" + {3}_{4} + \"');\\r\\n-->\\r\\n</script>\\r\\n\");", table_name, exceptionString, exceptionString_Tree, tree_table_name, treeNode.Attributes["TblTreeChildFld"].Value));
            // Footer closes the handler; the file is written under the edit table's name as
            // [table]_Delete.ashx.
            content.Append(ScriptSegment.CreateAshxFileFooter());
            //生成
            BaseFuncLib.CreateFile(ProjectPath + "\\" + table_name + "_Delete.ashx", content.ToString());

            //输出文件名称
            OutBuilder.Append("生成文件:" + ProjectPath + "\\" + table_name + "_Delete.ashx\r\n");
        }

        #endregion

    }
}
