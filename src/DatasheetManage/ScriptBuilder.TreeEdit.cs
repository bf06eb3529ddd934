/*
 * Generates three server-side source files for a tree-structured data sheet, working from XML
 * table and field descriptions: an .ashx handler that inserts a main-table row and its linked
 * child-table row, an .aspx edit form, and an .ashx handler that saves the edit. Each method reads
 * attributes such as TblName, TblKey, FldName, FldType, FldAutoIncrement and the Control child
 * whose type matches FldHtmlTag. It joins text fragments from ScriptSegment helpers with its own
 * C# and HTML strings, writes the result under ProjectPath with BaseFuncLib.CreateFile and appends
 * the path to OutBuilder. Apart from ProjectPath and OutBuilder, each method keeps all its working
 * state in locals. The generated handlers build Fields/FieldValues lists for ADODB recordsets and
 * finish by writing a script that alerts, redirects to the back page and calls parent.__tree to
 * refresh the tree.
 */
using System;
using System.Xml;
using System.Text;

namespace DatasheetManage
{
    public static partial class ScriptBuilder
    {
        /// <summary>
        /// 生成树状结构的增加保存脚本
        /// </summary>
        public static void Create_M_Tree_AddNew_Save_Script(XmlNodeList tablesNodeList, XmlNode tableNode, XmlNodeList fieldsNodeList)
        {
            //变量与表达式定义
            string strKeyCombs = ScriptSegment.CreateKeyCombs(tableNode);
            // The key query string goes into the redirect URL of the generated response script, so
            // the back page reopens on the same record.
            string strKeyQueryString = ScriptSegment.CreateKeyQueryString1(tableNode);
            string strKeyVarDef = "";
            string strKeyExpression = "";
            // The key where clause is pasted into the generated SQL that reopens the just-inserted
            // main row for the attachment update pass.
            string strKeyWhereString = ScriptSegment.CreateKeyWhereString(tableNode);
            // The exception list is passed to CreateTransferString in the generated redirect,
            // together with the back-page parameter name.
            string strFiledException = ScriptSegment.CreateException(tableNode);
            //主表中间变量
            string strMainTableName = tableNode.Attributes["TblName"].Value;
            //生成关键字变量定义部分
            foreach (string str in tableNode.Attributes["TblKey"].Value.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
            {
                // TblKey is split on commas with empty entries dropped, so "ID,,Code," yields only
                // ID and Code.
                string strKey = str;
                // For table Dept and key ID this emits "if (string.IsNullOrEmpty(Dept_ID)) {
                // Dept_ID = rs.Fields["ID"].Value.ToString(); }". A key the request left empty is
                // therefore filled from the row the database just created, while a key supplied by
                // the form is kept.
                strKeyVarDef += string.Format("if (string.IsNullOrEmpty({0}_{1}))\r\n{{\r\n{0}_{1} = rs.Fields[\"{1}\"].Value.ToString();\r\n}}\r\n", strMainTableName, strKey);
                // These assignments run unconditionally right after AddNew and overwrite every key
                // variable with the stored value. Unlike the guards above, they are joined with no
                // line break between statements.
                strKeyExpression = strKeyExpression + strMainTableName + "_" + strKey + " = rs.Fields[\"" + strKey + "\"].Value.ToString();";
            }
            //主表的变量与表达式定义
            string strMainTableVarDef = "";
            string strMainTableExpresssion = "";
            foreach (XmlNode node in fieldsNodeList)
            {
                // The field name serves both as the column name in Fields.Add and as the suffix of
                // the generated request variable {Table}_{Field}.
                string strFieldName = node.Attributes["FldName"].Value;
                //生成插入的字段和赋值部分
                if (node.Attributes["FldAutoIncrement"].Value.Equals("0"))
                {
                    // Only fields with FldAutoIncrement "0" reach this switch, so identity columns
                    // are never part of the insert. FldType must be an integer string, because
                    // int.Parse throws on anything else.
                    switch (int.Parse(node.Attributes["FldType"].Value))
                    {
                        case (int)ADOX.DataTypeEnum.adBoolean:
                        case (int)ADOX.DataTypeEnum.adCurrency:
                        case (int)ADOX.DataTypeEnum.adDate:
                        case (int)ADOX.DataTypeEnum.adDBDate:
                        case (int)ADOX.DataTypeEnum.adDBTimeStamp:
                        case (int)ADOX.DataTypeEnum.adDecimal:
                        case (int)ADOX.DataTypeEnum.adDouble:
                        case (int)ADOX.DataTypeEnum.adInteger:
                        case (int)ADOX.DataTypeEnum.adSingle:
                        case (int)ADOX.DataTypeEnum.adSmallInt:
                        case (int)ADOX.DataTypeEnum.adTinyInt:
                        case (int)ADOX.DataTypeEnum.adUnsignedInt:
                        case (int)ADOX.DataTypeEnum.adUnsignedSmallInt:
                        case (int)ADOX.DataTypeEnum.adUnsignedTinyInt:
                        case (int)ADOX.DataTypeEnum.adBigInt:
                        case (int)ADOX.DataTypeEnum.adUnsignedBigInt:
                        case (int)ADOX.DataTypeEnum.adNumeric:
                        case (int)ADOX.DataTypeEnum.adDBTime:
                        case (int)ADOX.DataTypeEnum.adVarNumeric:
                            // Numeric, date, time and boolean columns are added only when the
                            // request value is non-empty. A blank input then leaves the column to
                            // its database default instead of passing an empty string to a typed
                            // column.
                            strMainTableVarDef += string.Format("if (!string.IsNullOrEmpty({0}_{1}))\r\n{{\r\nFields.Add(\"{1}\");\r\nFieldValues.Add({0}_{1});\r\n}}\r\n", strMainTableName, strFieldName);
                            break;
                        case (int)ADOX.DataTypeEnum.adGUID:
                            // For GUID columns the generated handler creates a new braced Guid at
                            // run time. This happens only when the request variable is non-empty,
                            // and the submitted text itself is not stored.
                            strMainTableVarDef += string.Format("if (!string.IsNullOrEmpty({0}_{1}))\r\n{{\r\nFields.Add(\"{1}\");\r\nFieldValues.Add(\"{{\" + Guid.NewGuid().ToString() + \"}}\");\r\n}}\r\n", strMainTableName, strFieldName);
                            break;
                        default:
                            // Text and every other type not listed above are always added, so an
                            // empty input is saved as an empty string.
                            strMainTableVarDef += "Fields.Add(\"" + strFieldName + "\");" +
                                                  "\r\n" +
                                                  "FieldValues.Add(" + strMainTableName + "_" + strFieldName + ");" +
                                                  "\r\n";
                            break;
                    }

                }

                //处理附件的变量与表达式部分
                XmlNode tmpCtrlNode = node.SelectSingleNode("./Control[@type='" + BaseFuncLib.GetAttributeValue(node, "FldHtmlTag").ToLower() + "']");
                // Attachment fields go into strMainTableExpresssion rather than the insert,
                // because their storage folder is strSave_Path plus the key combination, which is
                // known only after the row exists. A file control cleans the attachments named in
                // the stored column value, while an editor in office or excel mode also receives
                // the request value through ClearUpAccessories.
                if (BaseFuncLib.GetAttributeValue(tmpCtrlNode, "type").ToLower().Equals("file"))
                    strMainTableExpresssion += "Fields.Add(\"" + node.Attributes["FldName"].Value + "\");" +
                                          "\r\n" +
                                          "FieldValues.Add(Share.IO.GetCleanAccessories(strSave_Path + " + strKeyCombs + ",rs.Fields[\"" + node.Attributes["FldName"].Value + "\"].Value.ToString()));" +
                                          "\r\n";
                else if (BaseFuncLib.GetAttributeValue(tmpCtrlNode, "type").ToLower().Equals("editor") && (tmpCtrlNode.Attributes["Mode"].Value.ToLower().Equals("office") || tmpCtrlNode.Attributes["Mode"].Value.ToLower().Equals("excel")))
                    strMainTableExpresssion += "Fields.Add(\"" + node.Attributes["FldName"].Value + "\");" +
                                              "\r\n" +
                                              "FieldValues.Add(DatasheetManage.ProgRunLib.ClearUpAccessories(strSave_Path + " + strKeyCombs + "," + strMainTableName + "_" + node.Attributes["FldName"].Value + ",rs.Fields[\"" + node.Attributes["FldName"].Value + "\"].Value.ToString()));" +
                                              "\r\n";
            }
            //生成子表一的变量定义/表达式定义
            XmlNode tableNodeOne = tableNode.ParentNode.SelectSingleNode("./Table[@TblTreeNexusTbl='" + strMainTableName + "']");
            // The child table is the sibling Table whose TblTreeNexusTbl equals the main table
            // name, and the first match is used. This method requires such a table to exist, since
            // its attributes are read directly afterwards.
            XmlNodeList fieldsNodeListOne = tableNodeOne.SelectNodes("./Field");
            // The child's key combination, key query string and name feed the second insert and
            // the child attachment pass, just as the main-table values did above.
            string strKeyCombsOne = ScriptSegment.CreateKeyCombs(tableNodeOne);
            string strKeyQueryStringOne = ScriptSegment.CreateKeyQueryString1(tableNodeOne);
            string strTableNameOne = tableNodeOne.Attributes["TblName"].Value;

            string strTableKeyVarDefOne = "";
            string strTableKetExpressionOne = "";
            // The child's where clause lets the generated code reopen the newly added child row by
            // its keys.
            string strKeyWhereStringOne = ScriptSegment.CreateKeyWhereString(tableNodeOne);
            //生成关键字变量定义部分
            foreach (string str in tableNodeOne.Attributes["TblKey"].Value.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
            {
                // Child keys are split the same way as the main keys, with empty entries dropped.
                string strKey = str;
                strTableKeyVarDefOne += string.Format("if (string.IsNullOrEmpty({0}_{1}))\r\n{{\r\n{0}_{1} = rs.Fields[\"{1}\"].Value.ToString();\r\n}}\r\n", strMainTableName, strKey);
                // Each child key variable is copied from the recordset after the child AddNew, one
                // statement per line.
                strTableKetExpressionOne = strTableKetExpressionOne + strTableNameOne + "_" + strKey + " = rs.Fields[\"" + strKey + "\"].Value.ToString();" +
                                           "\r\n";
            }
            //子表的变量与表达式定义
            string strTableOneVarDef = "";
            string strTableOneExpresssion = "";
            // The child exception list is passed alongside the main one to CreateTransferString in
            // the final redirect.
            string strFiledExceptionOne = ScriptSegment.CreateException(tableNodeOne);
            foreach (XmlNode node in fieldsNodeListOne)
            {
                string strFieldName = node.Attributes["FldName"].Value;
                //生成插入的字段和赋值部分
                if (node.Attributes["FldAutoIncrement"].Value.Equals("0"))
                {
                    // This applies the same typed rule as the main table: typed columns are
                    // inserted only when non-empty and text columns always.
                    switch (int.Parse(node.Attributes["FldType"].Value))
                    {
                        case (int)ADOX.DataTypeEnum.adBoolean:
                        case (int)ADOX.DataTypeEnum.adCurrency:
                        case (int)ADOX.DataTypeEnum.adDate:
                        case (int)ADOX.DataTypeEnum.adDBDate:
                        case (int)ADOX.DataTypeEnum.adDBTimeStamp:
                        case (int)ADOX.DataTypeEnum.adDecimal:
                        case (int)ADOX.DataTypeEnum.adDouble:
                        case (int)ADOX.DataTypeEnum.adInteger:
                        case (int)ADOX.DataTypeEnum.adSingle:
                        case (int)ADOX.DataTypeEnum.adSmallInt:
                        case (int)ADOX.DataTypeEnum.adTinyInt:
                        case (int)ADOX.DataTypeEnum.adUnsignedInt:
                        case (int)ADOX.DataTypeEnum.adUnsignedSmallInt:
                        case (int)ADOX.DataTypeEnum.adUnsignedTinyInt:
                        case (int)ADOX.DataTypeEnum.adBigInt:
                        case (int)ADOX.DataTypeEnum.adUnsignedBigInt:
                        case (int)ADOX.DataTypeEnum.adNumeric:
                        case (int)ADOX.DataTypeEnum.adDBTime:
                        case (int)ADOX.DataTypeEnum.adVarNumeric:
                            strTableOneVarDef += string.Format("if (!string.IsNullOrEmpty({0}_{1}))\r\n{{\r\nFields.Add(\"{1}\");\r\nFieldValues.Add({0}_{1});\r\n}}\r\n", strTableNameOne, strFieldName);
                            break;
                        // Child GUID columns emit nothing, so they are left out of the child
                        // insert entirely.
                        case (int)ADOX.DataTypeEnum.adGUID:
                            break;
                        default:
                            // Other child columns are always added, so an empty input becomes an
                            // empty string.
                            strTableOneVarDef += "Fields.Add(\"" + strFieldName + "\");" +
                                              "\r\n" +
                                              "FieldValues.Add(" + strTableNameOne + "_" + strFieldName + ");" +
                                              "\r\n";
                            break;
                    }

                }
                //处理附件的变量与表达式部分
                XmlNode tmpCtrlNode = node.SelectSingleNode("./Control[@type='" + BaseFuncLib.GetAttributeValue(node, "FldHtmlTag").ToLower() + "']");
                // Child attachments follow the same two-pass scheme, but their folder is based on
                // the child key combination.
                if (BaseFuncLib.GetAttributeValue(tmpCtrlNode, "type").ToLower().Equals("file"))
                    strTableOneExpresssion += "Fields.Add(\"" + node.Attributes["FldName"].Value + "\");" +
                                         "\r\n" +
                                         "FieldValues.Add(Share.IO.GetCleanAccessories(strSave_Path + " + strKeyCombsOne + ",rs.Fields[\"" + node.Attributes["FldName"].Value + "\"].Value.ToString()));" +
                                         "\r\n";
                else if (BaseFuncLib.GetAttributeValue(tmpCtrlNode, "type").ToLower().Equals("editor") && (tmpCtrlNode.Attributes["Mode"].Value.ToLower().Equals("office") || tmpCtrlNode.Attributes["Mode"].Value.ToLower().Equals("excel")))
                    strTableOneExpresssion += "Fields.Add(\"" + node.Attributes["FldName"].Value + "\");" +
                                              "\r\n" +
                                              "FieldValues.Add(DatasheetManage.ProgRunLib.ClearUpAccessories(strSave_Path + " + strKeyCombsOne + "," + strTableNameOne + "_" + node.Attributes["FldName"].Value + ",rs.Fields[\"" + node.Attributes["FldName"].Value + "\"].Value.ToString()));" +
                                              "\r\n";
            }

            //向代码文件框架中填充数据
            StringBuilder sbAshxFile = new StringBuilder();
            // The handler class is named {TblName}_AddNew_Save and opened with an ADODB
            // connection, which the generated code refers to as objConn.
            sbAshxFile.Append(ScriptSegment.CreateAshxFileHeader(strMainTableName + "_AddNew_Save", DBConnType.AdoDB));
            // Request variables are declared for the fields of both tables, so the generated body
            // can reference {Main}_{Field} and {Child}_{Field} alike.
            sbAshxFile.Append(ScriptSegment.CreateRequestVarDef(tableNode, fieldsNodeList, 0));
            // The body appended next first inserts the main row through an empty "where 1= 2"
            // recordset. It then copies the keys back and sets the child's TblTreeChildFld
            // variable from the main row's TblTreeNexusChildFld column. If that variable is still
            // empty, it reads max() of that column from the main table. It then reopens the main
            // row and applies attachment updates only when Fields is non-empty, and finally
            // inserts the child row and applies the child attachment updates in the same way.
            sbAshxFile.Append(ScriptSegment.CreateRequestVarDef(tableNodeOne, tableNodeOne.SelectNodes("./Field"), 0));
            //生成主表插入的sql
            sbAshxFile.Append("          string strSQL = \"select * from " + strMainTableName + " where 1= 2\";" +
                       "\r\n" +
                       "List<object> Fields = new List<object>();" +
                       "\r\n" +
                       "List<object> FieldValues = new List<object>();" +
                       "\r\n" +
                       "          ADODB._Recordset rs = new ADODB.RecordsetClass();" +
                       "\r\n" +
                       "          rs.Open(strSQL,objConn,ADODB.CursorTypeEnum.adOpenKeyset,ADODB.LockTypeEnum.adLockOptimistic,8);" +
                       "\r\n" +
                       strMainTableVarDef +
                       "          rs.AddNew(Fields.ToArray(), FieldValues.ToArray());" +
                       "\r\n" +
                       strKeyExpression +
                       "          " + strTableNameOne + "_" + tableNodeOne.Attributes["TblTreeChildFld"].Value + " = rs.Fields[\"" + BaseFuncLib.GetAttributeValue(tableNodeOne, "TblTreeNexusChildFld") + "\"].Value.ToString();" +
                       "\r\n" +
                       "          //如果是逻辑关键字段" +
                       "\r\n" +
                       "          Fields.Clear();" +
                       "\r\n" +
                       "          FieldValues.Clear();" +
                       "\r\n" +
                       strKeyVarDef +
                       "          rs.Close();" +
                       "\r\n" +
                       "          if (string.IsNullOrEmpty(" + strTableNameOne + "_" + tableNodeOne.Attributes["TblTreeChildFld"].Value + "))" +
                       "\r\n" +
                       "          {" +
                       "\r\n" +
                       "              strSQL = \"select max(" + BaseFuncLib.GetAttributeValue(tableNodeOne, "TblTreeNexusChildFld") + ") as " + BaseFuncLib.GetAttributeValue(tableNodeOne, "TblTreeNexusChildFld") + " from " + strMainTableName + "\";" +
                       "\r\n" +
                       "              rs.Open(strSQL,objConn,ADODB.CursorTypeEnum.adOpenKeyset,ADODB.LockTypeEnum.adLockOptimistic,8);" +
                       "\r\n" +
                       "              " + strTableNameOne + "_" + tableNodeOne.Attributes["TblTreeChildFld"].Value + " = rs.Fields[\"" + BaseFuncLib.GetAttributeValue(tableNodeOne, "TblTreeNexusChildFld") + "\"].Value.ToString();" +
                       "\r\n" +
                       "              rs.Close();" +
                       "\r\n" +
                       "          }" +
                       "\r\n" +
                       "          strSQL = \"select * from " + strMainTableName + " where " + strKeyWhereString + ";" +
                       "\r\n" +
                       "          rs.Open(strSQL,objConn,ADODB.CursorTypeEnum.adOpenKeyset,ADODB.LockTypeEnum.adLockOptimistic,8);" +
                       "\r\n" +
                       strMainTableExpresssion +
                       "          if (Fields.Count > 0)" +
                       "\r\n" +
                       "              rs.Update(Fields.ToArray(), FieldValues.ToArray());" +
                       "\r\n" +
                       "          rs.Close();" +
                       "\r\n" +
                       "          Fields.Clear();" +
                       "\r\n" +
                       "          FieldValues.Clear();" +
                       "\r\n" +
                       "          strSQL = \"select * from " + strTableNameOne + " where 1= 2\";" +
                       "\r\n" +
                       "          rs.Open(strSQL,objConn,ADODB.CursorTypeEnum.adOpenKeyset,ADODB.LockTypeEnum.adLockOptimistic,8);" +
                       "\r\n" +
                       strTableOneVarDef +
                       "          rs.AddNew(Fields.ToArray(), FieldValues.ToArray());" +
                       "\r\n" +
                       strTableKetExpressionOne +
                       "          //如果是逻辑关键字段" +
                       "\r\n" +
                       "          Fields.Clear();" +
                       "\r\n" +
                       "          FieldValues.Clear();" +
                       "\r\n" +
                       strTableKeyVarDefOne +
                       "          rs.Close();" +
                       "\r\n" +
                       "          strSQL = \"select * from " + strTableNameOne + " where " + strKeyWhereStringOne + ";" +
                       "\r\n" +
                       "          rs.Open(strSQL,objConn,ADODB.CursorTypeEnum.adOpenKeyset,ADODB.LockTypeEnum.adLockOptimistic,8);" +
                       "\r\n" +
                       strTableOneExpresssion +
                       "          if (Fields.Count > 0)" +
                       "\r\n" +
                       "              rs.Update(Fields.ToArray(), FieldValues.ToArray());" +
                       "\r\n" +
                       "          rs.Close();" +
                       "\r\n" +
                       string.Format("          context.Response.Write(\"<script>\\r\\n<!--\\r\\nalert(\\\"增加成功\\\");\\r\\nlocation.href=\\\"\" + System.Web.HttpUtility.JavaScriptStringEncode(context.Request[\"{0}_back_page\"]) + \"?{1}&{2}&\" + DatasheetManage.ProgRunLib.CreateTransferString(\"{0}_back_page,{3},{4}\") + \"\\\";parent.__tree.dynamic_addnew('\" + {5}_{6} + \"','{5}_{6}','\" + {5}_{7} + \"','{5}_{7}','\" + {8}_{9} + \"','\" + System.Web.HttpUtility.JavaScriptStringEncode(context.Request[\"{0}_back_page\"]) + \"');\\r\\n-->\\r\\n</script>\\r\\n\");", strMainTableName, strKeyQueryString, strKeyQueryStringOne, strFiledException, strFiledExceptionOne, strTableNameOne, tableNodeOne.Attributes["TblTreeParentFld"].Value, tableNodeOne.Attributes["TblTreeChildFld"].Value, tableNodeOne.Attributes["TblTreeNexusTbl"].Value, tableNodeOne.Attributes["TblTreeNexusChildTextFld"].Value));

            // Before this footer, the response script alerts success and redirects to the
            // request's {Main}_back_page with both key query strings. It then calls
            // parent.__tree.dynamic_addnew with the child's parent-field and child-field values
            // and the nexus table's child-text value, so the tree gains the new node without a
            // reload.
            sbAshxFile.Append(ScriptSegment.CreateAshxFileFooter());

            // The handler is written as {TblName}_AddNew_Save.ashx directly under ProjectPath.
            BaseFuncLib.CreateFile(ProjectPath + "\\" + strMainTableName + "_AddNew_Save.ashx", sbAshxFile.ToString());
            // Each generated file path is logged to OutBuilder, one line per file.
            OutBuilder.Append("生成文件:" + ProjectPath + "\\" + strMainTableName + "_AddNew_Save.ashx" + "\r\n");
        }

        /// <summary>
        /// 生成树状结构的修改表页面的脚本
        /// </summary>
        public static void Create_Tree_Edit_Script(XmlNodeList tablesNodeList, XmlNode tableNode, XmlNodeList fieldsNodeList)
        {
            //变量与表达式定义
            string strKeyWhereString = ScriptSegment.CreateKeyWhereString(tableNode);
            // Key values are carried in hidden inputs, so the save handler receives the original
            // keys of the record being edited.
            string strKeyTransfer = ScriptSegment.CreateKeyTransfer(tableNode, (int)KeyTransferType.HtmlInputHidden);
            string strMainTableName = tableNode.Attributes["TblName"].Value;

            // sbMainTableExp collects one assignment per field from Rows[0] of the loaded table,
            // so the generated page needs the key query to return at least one row.
            StringBuilder sbMainTableExp = new StringBuilder();
            StringBuilder sbCtrlContent = new StringBuilder();

            // strMainTableKeyList holds hidden inputs for auto-increment fields,
            // strClientScriptContent holds cascade load scripts, and strJSFuncCollection records
            // the parent fields already handled.
            string strMainTableKeyList = "";
            string strClientScriptContent = "";
            string strJSFuncCollection = "";
            string strFieldException = ScriptSegment.CreateException(tableNode);

            foreach (XmlNode node in fieldsNodeList)
            {
                string strFieldName = node.Attributes["FldName"].Value;
                // Every field is bound to a variable, including non-editable and auto-increment
                // ones, so the page can show or carry all of them.
                sbMainTableExp.Append(strMainTableName + "_" + strFieldName + " = rs_" + strMainTableName + ".Rows[0][\"" + strFieldName + "\"].ToString();\r\n");
                //生成修改的控件内容
                //跳过不修改的字段和自动增量的字段
                if (node.Attributes["FldEdit"].Value.Equals("1") && node.Attributes["FldAutoIncrement"].Value.Equals("0"))
                {
                    // Only fields with FldEdit "1" that are not auto-increment get an input
                    // control, built in TreeEdit mode with the "edit" action.
                    sbCtrlContent.Append(ScriptSegment.GetField(tablesNodeList, tableNode, fieldsNodeList, node, (int)TableEditType.TreeEdit, "edit"));
                    // This scans all fields for controls whose FldParentFld names the current
                    // field and which have no DictCode. Those dependent controls need a client
                    // script that loads their content from this parent's value.
                    foreach (XmlNode tmpNode in fieldsNodeList)
                    {
                        XmlNode tmpCtrlNode = tmpNode.SelectSingleNode("./Control[@type='" + BaseFuncLib.GetAttributeValue(tmpNode, "FldHtmlTag").ToLower() + "']");
                        if (BaseFuncLib.GetAttributeValue(tmpCtrlNode, "FldParentFld").Equals(strFieldName) && string.IsNullOrEmpty(BaseFuncLib.GetAttributeValue(tmpCtrlNode, "DictCode")))
                        {
                            // Wrapping the list in commas forces whole-name matches: with
                            // ",Dept_A" the search for ",Dept_A," succeeds, while ",Dept_AB" would
                            // not match. As a result only the first dependent found adds a load
                            // script for a given parent field.
                            if (("," + strJSFuncCollection + ",").IndexOf("," + strMainTableName + "_" + strFieldName + ",") < 0)
                            {
                                strClientScriptContent += ScriptSegment.GetLoadClientScript(tableNode, node, tmpNode, (int)UICtrlNodeLoadType.OnceLoad);
                                strJSFuncCollection += "," + strMainTableName + "_" + strFieldName;
                            }
                        }
                    }
                }
                // Auto-increment fields have no input control, so they are emitted as hidden
                // inputs to reach the save handler.
                if (node.Attributes["FldAutoIncrement"].Value.Equals("1"))
                    //生成隐藏的树形表字段
                    strMainTableKeyList += "\t\t<input type=\"hidden\" id=\"" + strFieldName +
                                           "\" name=\"" + strFieldName + "\" value=\"<%=" + strMainTableName + "_" + strFieldName + "%>\" />" +
                                           "\r\n";
            }

            StringBuilder sbClientControlFunc = new StringBuilder();
            // window_onload wraps the collected cascade scripts, and the generated body tag calls
            // it, so dependent controls are filled once the page has loaded.
            sbClientControlFunc.Append("function window_onload()\r\n" + "{\r\n");
            //客户端根据级联框层次对控件内容赋值的函数
            sbClientControlFunc.Append(strClientScriptContent + "}\r\n");


            //向代码文件框架中填充数据
            StringBuilder sbAspxFile = new StringBuilder();
            // The server block opened here declares request variables and control variables,
            // queries the record and binds its fields, all before any HTML is written.
            sbAspxFile.Append(ScriptSegment.CreateAspxFileHeader());
            sbAspxFile.Append("<%\r\n");
            sbAspxFile.Append(ScriptSegment.CreateRequestVarDef(tableNode, fieldsNodeList, 0));
            //生成变量参数的定义部分
            sbAspxFile.Append(ScriptSegment.CreateVarControlDef(tableNode, fieldsNodeList, 0));
            // The generated SQL selects the record by the key where clause, and GetTable returns
            // it as a DataTable named rs_{TblName}.
            sbAspxFile.Append("  string strSQL = \"select * from " + strMainTableName + " where " + strKeyWhereString + ";\r\n");
            sbAspxFile.Append("DataTable rs_" + strMainTableName + " = DatasheetManage.ProgRunLib.GetTable(objConn, strSQL);\r\n");
            //绑定表的字段变量到变量定义中
            sbAspxFile.Append(sbMainTableExp.ToString());
            // The server block is closed before the HTML so that the bound variables are in scope
            // for the <%= %> expressions below.
            sbAspxFile.Append("%>\r\n");
            // The form posts to {TblName}_Edit_Save.ashx. Each button disables itself before
            // acting, so a second click cannot post or navigate twice.
            sbAspxFile.Append("<html>\r\n" +
                                  "<head>\r\n" +
                                  "<meta http-equiv=\"content-type\" content=\"text/html; charset=utf-8\" charset=\"utf-8\">\r\n" +
                                  "<link rel=\"stylesheet\" type=\"text/css\" href=\"<%=Session[\"ThemePath\"]%>/css/share.css\">\r\n" +
                                  "<script type=\"text/javascript\" src=\"/PublicFunction/JALSALIALibrary/JALSALIA.js\"></script>\r\n" +
                                  "<title>" + tableNode.Attributes["TblCaption"].Value + "编辑</title>\r\n" +
                                  "<script>\r\n" +
                                  "<!--\r\n" +
                                  "function MoveClass(src,clrName) {\r\n" +
                                  "\tsrc.className = clrName;\r\n" +
                                  "}\r\n" +
                                  sbClientControlFunc.ToString() +
                                  "-->\r\n" +
                                  "</script>\r\n" +
                                  "</head>\r\n" +
                                  "<body leftMargin=\"0\" topMargin=\"0\" marginheight=\"0\" marginwidth=\"0\" onload=\"window_onload();\">\r\n" +
                                  "<%=Share.strGetHeadbox(\"" + tableNode.Attributes["TblCaption"].Value + "编辑\")%>\r\n" +
                                  "\t<br />\r\n" +
                                  "\t<div class=\"DataRepeater\">\r\n" +
                                  "\t<form id=\"form_" + strMainTableName + "_edit\" name=\"form_" + strMainTableName + "_edit\" action=\"" + strMainTableName + "_Edit_Save.ashx\" method=\"post\">\r\n" +
                                  "\t\t<%=DatasheetManage.ProgRunLib.CreateTransferField(\"" + strFieldException + "\")%>\r\n" +
                                  strKeyTransfer +
                                  strMainTableKeyList +
                                  "\t\t<table id=\"" + strMainTableName + "_con\" name=\"" + strMainTableName + "_con\" align=\"center\" width=\"95%\" border=\"0\" cellspacing=\"1\" cellpadding=\"1\" class=\"Border\">\r\n" +
                                  "<%\r\n" + sbCtrlContent.ToString() + "%>\r\n" +
                                  ScriptSegment.CreateDataRow(tableNode, fieldsNodeList, "FldEdit", (int)TableEditType.TreeEdit) +
                                  "\t\t</table>\r\n" +
                                  "\t\t<br/>\r\n" +
                                  "\t\t<center>\r\n" +
                                  "\t\t\t<button id=\"" + strMainTableName + "_save_btn\" name=\"" + strMainTableName + "_save_btn\" onclick=\"this.disabled = true;form_" + strMainTableName + "_edit.submit();\">&nbsp;&nbsp;保存&nbsp;&nbsp;</button>&nbsp;\r\n" +
                                  "\t\t\t<button id=\"back_btn\" name=\"back_btn\" onclick=\"this.disabled = true;history.back();\">&nbsp;&nbsp;返回&nbsp;&nbsp;</button>&nbsp;\r\n" +
                                  "\t\t</center>\r\n" +
                                  "\t</form>\r\n" +
                                  "\t</div>\r\n" +
                                  "<br />\r\n" +
                                  "<br />\r\n" +
                                  "</body>\r\n" +
                                  "</html>\r\n");

            // The footer closes what CreateAspxFileHeader opened.
            sbAspxFile.Append(ScriptSegment.CreateAspxFileFooter());

            // The page is written as {TblName}_Edit.aspx under ProjectPath, with its path logged
            // as for the other files.
            BaseFuncLib.CreateFile(ProjectPath + "\\" + strMainTableName + "_Edit.aspx", sbAspxFile.ToString());
            OutBuilder.Append("生成文件:" + ProjectPath + "\\" + strMainTableName + "_Edit.aspx" + "\r\n");
        }

        /// <summary>
        /// 生成树状结构的修改表保存页面的脚本
        /// </summary>
        public static void Create_Tree_Edit_Save_Script(XmlNodeList tablesNodeList, XmlNode tableNode, XmlNodeList fieldsNodeList)
        {
            //变量与表达式定义
            string strKeyCombs = ScriptSegment.CreateKeyCombs(tableNode);
            // The key query string rebuilds the redirect URL, so the back page shows the edited
            // record.
            string strKeyQueryString = ScriptSegment.CreateKeyQueryString1(tableNode);
            // The "_old" suffix makes the where clause match the key values the record had before
            // editing, so a form that changes a key still finds the row.
            string strKeyWhereString = ScriptSegment.CreateKeyWhereString(tableNode, "_old");
            string strFiledException = ScriptSegment.CreateException(tableNode);
            // These key variable definitions are emitted after the request variables, under a
            // generated comment that they hold the original key values.
            string strKeyVarDef = ScriptSegment.CreateKeyVarDef(tableNode);
            // The "_old" key exception is passed to CreateTransferString, so the old-key
            // parameters are listed with the other excluded names in the redirect.
            string strKeyException = ScriptSegment.CreateKeyException(tableNode, "_old");
            string strTableName = tableNode.Attributes["TblName"].Value;
            string strTableVarDef = "";
            string strTableExpresssion = "";
            //把剩下的字段生成插入部分
            foreach (XmlNode node in fieldsNodeList)
            {
                // The Control child is chosen by the lowercased FldHtmlTag. Every
                // non-auto-increment field needs one, because its type attribute is read directly
                // below.
                XmlNode tmpNode = node.SelectSingleNode("./Control[@type='" + BaseFuncLib.GetAttributeValue(node, "FldHtmlTag").ToLower() + "']");
                string strFieldName = node.Attributes["FldName"].Value;
                //生成插入的字段和赋值部分
                if (node.Attributes["FldAutoIncrement"].Value.Equals("0"))
                {
                    // Here the record and its keys already exist, so attachment fields are written
                    // in the same update as the other fields. A file control cleans based on the
                    // submitted value, while an office or excel editor compares the submitted
                    // value with the stored one.
                    if (tmpNode.Attributes["type"].Value.ToLower().Equals("file"))
                        strTableVarDef += "Fields.Add(\"" + strFieldName + "\");" +
                                          "\r\n" +
                                          "FieldValues.Add(Share.IO.GetCleanAccessories(strSave_Path + " + strKeyCombs + "," + strTableName + "_" + strFieldName + "));" +
                                          "\r\n";
                    else if (BaseFuncLib.GetAttributeValue(tmpNode, "type").ToLower().Equals("editor") && (tmpNode.Attributes["Mode"].Value.ToLower().Equals("office") || tmpNode.Attributes["Mode"].Value.ToLower().Equals("excel")))
                        strTableVarDef += "Fields.Add(\"" + strFieldName + "\");" +
                                          "\r\n" +
                                          "FieldValues.Add(ProgRunLib.ClearUpAccessories(strSave_Path + " + strKeyCombs + "," + strTableName + "_" + strFieldName + ",rs.Fields[\"" + strFieldName + "\"].Value.ToString()));" +
                                          "\r\n";
                    else
                    {
                        // The typed rule matches the add-new handler: typed columns are updated
                        // only when the request value is non-empty and text columns always.
                        switch (int.Parse(node.Attributes["FldType"].Value))
                        {
                            case (int)ADOX.DataTypeEnum.adBoolean:
                            case (int)ADOX.DataTypeEnum.adCurrency:
                            case (int)ADOX.DataTypeEnum.adDate:
                            case (int)ADOX.DataTypeEnum.adDBDate:
                            case (int)ADOX.DataTypeEnum.adDBTimeStamp:
                            case (int)ADOX.DataTypeEnum.adDecimal:
                            case (int)ADOX.DataTypeEnum.adDouble:
                            case (int)ADOX.DataTypeEnum.adInteger:
                            case (int)ADOX.DataTypeEnum.adSingle:
                            case (int)ADOX.DataTypeEnum.adSmallInt:
                            case (int)ADOX.DataTypeEnum.adTinyInt:
                            case (int)ADOX.DataTypeEnum.adUnsignedInt:
                            case (int)ADOX.DataTypeEnum.adUnsignedSmallInt:
                            case (int)ADOX.DataTypeEnum.adUnsignedTinyInt:
                            case (int)ADOX.DataTypeEnum.adBigInt:
                            case (int)ADOX.DataTypeEnum.adUnsignedBigInt:
                            case (int)ADOX.DataTypeEnum.adNumeric:
                            case (int)ADOX.DataTypeEnum.adDBTime:
                            case (int)ADOX.DataTypeEnum.adVarNumeric:
                                strTableVarDef += string.Format("if (!string.IsNullOrEmpty({0}_{1}))\r\n{{\r\nFields.Add(\"{1}\");\r\nFieldValues.Add({0}_{1});\r\n}}\r\n", strTableName, strFieldName);
                                break;
                            case (int)ADOX.DataTypeEnum.adGUID:
                                // Unlike the insert, a GUID column here stores the submitted value
                                // wrapped in braces instead of a newly generated Guid.
                                strTableVarDef += string.Format("if (!string.IsNullOrEmpty({0}_{1}))\r\n{{\r\nFields.Add(\"{1}\");\r\nFieldValues.Add(\"{{\" + {0}_{1} + \"}}\");\r\n}}\r\n", strTableName, strFieldName);
                                break;
                            default:
                                strTableVarDef += "Fields.Add(\"" + strFieldName + "\");" +
                                                  "\r\n" +
                                                  "FieldValues.Add(" + strTableName + "_" + strFieldName + ");" +
                                                  "\r\n";
                                break;
                        }
                    }
                }
                // After the update, every field, including auto-increment ones, is read back from
                // the recordset. The response script then reports the values as stored, not as
                // submitted.
                strTableExpresssion += " " + strTableName + "_" + strFieldName + " = rs.Fields[\"" + strFieldName + "\"].Value.ToString();\r\n";
            }
            //向代码文件框架中填充数据
            StringBuilder sbAshxFile = new StringBuilder();
            // The handler is named {TblName}_Edit_Save and opened with an ADODB connection, the
            // same as the add-new handler.
            sbAshxFile.Append(ScriptSegment.CreateAshxFileHeader(strTableName + "_Edit_Save", DBConnType.AdoDB));
            sbAshxFile.Append(ScriptSegment.CreateRequestVarDef(tableNode, fieldsNodeList, 0));
            //生成修改表前得到原来数据的sql
            sbAshxFile.Append("          //得到关键字段的原来的值" + "\r\n" + strKeyVarDef);
            // The generated SQL still needs the text from strKeyWhereString to complete its quoted
            // string, so that value and this concatenation must change together.
            sbAshxFile.Append("          string strSQL = \"select * from " + strTableName + " where " + strKeyWhereString + ";" + "\r\n");
            // The generated code updates only when RecordCount is non-zero, and only if Fields is
            // non-empty. If no row matches the old keys, nothing is changed, yet the success
            // script below is still written. That script calls parent.__tree.dynamic_edit with the
            // table's parent-field and child-field values and the nexus child-text value.
            sbAshxFile.Append("List<object> Fields = new List<object>();" +
                               "\r\n" +
                               "List<object> FieldValues = new List<object>();" +
                               "\r\n" +
                               "          ADODB._Recordset rs = new ADODB.RecordsetClass();" +
                               "\r\n" +
                               "          rs.Open(strSQL,objConn,ADODB.CursorTypeEnum.adOpenKeyset,ADODB.LockTypeEnum.adLockOptimistic,8);" +
                               "\r\n" +
                               "          if (rs.RecordCount != 0)" +
                               "\r\n" +
                               "          {" +
                               "\r\n" +
                               strTableVarDef +
                               "          if (Fields.Count > 0)" +
                               "\r\n" +
                               "              rs.Update(Fields.ToArray(), FieldValues.ToArray());" +
                               "\r\n" +
                               strTableExpresssion +
                               "          }" +
                               "\r\n" +
                               "          rs.Close();" +
                               "\r\n" +
                               string.Format("          context.Response.Write(\"<script>\\r\\n<!--\\r\\nalert(\\\"修改成功\\\");\\r\\nlocation.href=\\\"\" + System.Web.HttpUtility.JavaScriptStringEncode(context.Request[\"{0}_back_page\"]) + \"?{1}&\" + DatasheetManage.ProgRunLib.CreateTransferString(\"{0}_back_page,{2},{3}\") + \"\\\";parent.__tree.dynamic_edit('\" + {0}_{4} + \"','{0}_{4}','\" + {0}_{5} + \"','{0}_{5}','\" + {6}_{7} + \"','\" + System.Web.HttpUtility.JavaScriptStringEncode(context.Request[\"{0}_back_page\"]) + \"');\\r\\n-->\\r\\n</script>\\r\\n\");", strTableName, strKeyQueryString, strFiledException, strKeyException, BaseFuncLib.GetAttributeValue(tableNode, "TblTreeParentFld"), BaseFuncLib.GetAttributeValue(tableNode, "TblTreeChildFld"), BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusTbl"), BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusChildTextFld")));

            // The footer closes the handler opened by CreateAshxFileHeader.
            sbAshxFile.Append(ScriptSegment.CreateAshxFileFooter());

            // The handler is written as {TblName}_Edit_Save.ashx, the action target of the form
            // generated by Create_Tree_Edit_Script.
            BaseFuncLib.CreateFile(ProjectPath + "\\" + strTableName + "_Edit_Save.ashx", sbAshxFile.ToString());
            // The output path is logged to OutBuilder in the same format as the other generated
            // files.
            OutBuilder.Append("生成文件:" + ProjectPath + "\\" + strTableName + "_Edit_Save.ashx" + "\r\n");
        }
    }
}
