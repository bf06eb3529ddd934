/*
 * Generates ASPX page source as text and writes each page to disk under ScriptBuilder.ProjectPath,
 * logging every written path to ScriptBuilder.OutBuilder. Create_Master_Details_Script builds the
 * list page for one detail table shown beneath one master record. When the detail table carries
 * all seven tree attributes, it hands the same arguments to Create_Master_Details_Tree_List_Script
 * instead. Create_Frame_Script writes {table}_List.aspx, whose iframe loads the {table}_Body.aspx
 * that Create_Body_Script writes; that page splits into a tree frame and a main frame. Every page
 * is wrapped in ScriptSegment's header and footer output, and table and field names come from the
 * TblName and FldName attributes of the XML nodes.
 */
using System;
using System.Xml;
using System.Text;
using DatasheetManage;

namespace DatasheetManage
{
	public static partial class ScriptBuilder
	{
		//创建普通的主表明细表的脚本代码
		public static void Create_Master_Details_Script(XmlNodeList tableNodeList, XmlNode tableNode, XmlNodeList fieldNodeList, XmlNode xml_d_table)
		{
			//如果是树形表结构
			if (!string.IsNullOrEmpty(BaseFuncLib.GetAttributeValue(xml_d_table, "TblTreeParentFld")) && 
				!string.IsNullOrEmpty(BaseFuncLib.GetAttributeValue(xml_d_table, "TblTreeChildFld")) && 
				!string.IsNullOrEmpty(BaseFuncLib.GetAttributeValue(xml_d_table, "TblTreeNexusTbl")) && 
				!string.IsNullOrEmpty(xml_d_table.Attributes["TblTreeNexusParentFld"].Value) && 
				!string.IsNullOrEmpty(BaseFuncLib.GetAttributeValue(xml_d_table, "TblTreeNexusParentTextFld")) && 
				!string.IsNullOrEmpty(BaseFuncLib.GetAttributeValue(xml_d_table, "TblTreeNexusChildFld")) && 
				!string.IsNullOrEmpty(BaseFuncLib.GetAttributeValue(xml_d_table, "TblTreeNexusChildTextFld")))
				Create_Master_Details_Tree_List_Script(tableNodeList, tableNode, fieldNodeList, xml_d_table);
			else
			{
				// Non-tree path: every piece of the page is first built as a string from the XML,
				// then the pieces are concatenated into builder in page order. Nothing is written
				// to disk until the whole text is ready.
				XmlNodeList xml_d_fieldsNodeList = xml_d_table.SelectNodes("./Field");
				string sTable = tableNode.Attributes["TblName"].Value;
				// The default order-by text is embedded as a C# string literal in the generated
				// page. It is used only when the request carries no {detail}_orderby parameter.
				string s_default_orderby = ScriptSegment.CreateDefaultOrderby(xml_d_table);
				string strKeyException = ScriptSegment.CreateKeyException(xml_d_table);
				// MFKeys and DFKeys are paired by position: the i-th master key column matches the
				// i-th detail column. The loops below index DFKeys with MFKeys' index, so the
				// detail list needs at least as many entries as the master list. Empty entries
				// from stray commas are dropped by RemoveEmptyEntries.
				string[] MFKeys = BaseFuncLib.Get_Master_ForeignKeys(sTable, xml_d_table).Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
				string[] DFKeys = BaseFuncLib.Get_Detail_ForeignKeys(sTable, xml_d_table).Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
				
				//保存主表的关键字段值(何处需要初始化时用)
				StringBuilder strKeysInitScript = new StringBuilder();
				// Emits generated code that copies each request parameter named {master}_{field}
				// into the page variable of the same name, but only when it is non-empty. A
				// missing parameter therefore leaves the variable as it was declared earlier in
				// the page.
				foreach (XmlNode xml_fieldNode in fieldNodeList)
				{
					strKeysInitScript.Append("if (!string.IsNullOrEmpty(Request[\"" + sTable + "_" + xml_fieldNode.Attributes["FldName"].Value + "\"]))\r\n");
					strKeysInitScript.Append("\t" + sTable + "_" + xml_fieldNode.Attributes["FldName"].Value + " = Request[\"" + sTable + "_" + xml_fieldNode.Attributes["FldName"].Value + "\"];\r\n");
				}
				
				
				//获取需要从表之间建立的连接条件
				StringBuilder strSqlString = new StringBuilder();
				// For each key pair, emits code that adds an equality test on the detail column to
				// sSql_where. The code starts the clause with " where (" when sSql_where is empty
				// and adds " and (" otherwise. Example: master Dept with key DeptID and detail key
				// DeptNo gives DeptNo = '<value of Dept_DeptID>', with single quotes doubled so
				// the value stays inside the SQL literal. An empty key variable adds no test.
				for(int iLoop = 0;iLoop < MFKeys.Length;iLoop++)
				{
					strSqlString.Append("if (!string.IsNullOrEmpty(" + sTable + "_" + MFKeys[iLoop] + "))\r\n");
					strSqlString.Append("{\r\n");
					strSqlString.Append("\tif (string.IsNullOrEmpty(sSql_where))\r\n");
					strSqlString.Append("\t\tsSql_where = \" where (" + DFKeys[iLoop] + " = '\" + " + sTable + "_" + MFKeys[iLoop] + ".Replace(\"'\", \"''\") + \"')\";\r\n");					
					strSqlString.Append("\telse\r\n");
					strSqlString.Append("\t\tsSql_where += \" and (" + DFKeys[iLoop] + " = '\" + " + sTable + "_" + MFKeys[iLoop] + ".Replace(\"'\", \"''\") + \"')\";\r\n");
					strSqlString.Append("}\r\n");
				}

				//获取主表的Where表达式
				StringBuilder strSqlString_m = new StringBuilder();
				// Same pattern for the master record query, but it covers every master field
				// rather than only the keys; the column name and the variable suffix are both
				// FldName. It is spliced in after the detail recordset is built, once sSql_where
				// has been reset to the master's TblSQL.
				foreach (XmlNode xml_fieldNode in fieldNodeList)
				{
					strSqlString_m.Append("if (!string.IsNullOrEmpty(" + sTable + "_" + xml_fieldNode.Attributes["FldName"].Value + "))\r\n");
					strSqlString_m.Append("{\r\n");
					strSqlString_m.Append("\tif (string.IsNullOrEmpty(sSql_where))\r\n");
					strSqlString_m.Append("\t\tsSql_where = \" where (" + xml_fieldNode.Attributes["FldName"].Value + " = '\" + " + sTable + "_" + xml_fieldNode.Attributes["FldName"].Value + ".Replace(\"'\", \"''\") + \"')\";\r\n");					
					strSqlString_m.Append("\telse\r\n");
					strSqlString_m.Append("\t\tsSql_where += \" and (" + xml_fieldNode.Attributes["FldName"].Value + " = '\" + " + sTable + "_" + xml_fieldNode.Attributes["FldName"].Value + ".Replace(\"'\", \"''\") + \"')\";\r\n");
					strSqlString_m.Append("}\r\n");
				}				
				
				//构造当前表记录集的传输参数
				string strTemp = "";
				// Builds the query string handed to the add-new button. Each key pair becomes
				// {detail}_{detailKey}=<%={master}_{masterKey}%>, joined by &, so the new-record
				// page receives the current master key values. Example:
				// Emp_DeptNo=<%=Dept_DeptID%>.
				for(int iLoop = 0;iLoop < MFKeys.Length;iLoop++)
				{
					if (string.IsNullOrEmpty(strTemp))
                        strTemp = string.Format("{0}_{1}=<%={2}_{3}%>", xml_d_table.Attributes["TblName"].Value, DFKeys[iLoop], sTable, MFKeys[iLoop]);
					else
                        strTemp = strTemp + string.Format("&{0}_{1}=<%={2}_{3}%>", xml_d_table.Attributes["TblName"].Value, DFKeys[iLoop], sTable, MFKeys[iLoop]);
				}
				
				//构建连接表的数据列
				string strsLinkTables = "";
				string strLinkTableFields = "";
				// Adds one extra column for each table in tableNodeList that has TblView "1" and
				// lists this detail table in its comma-separated TblMasterTbl. strLinkTableFields
				// collects the header cells and strsLinkTables the per-row link cells, built in
				// the same order so that headers and cells line up.
				foreach (XmlNode xml_DTable in tableNodeList)
				{
					if (xml_DTable.Attributes["TblView"].Value.Equals("1"))
					{
						string strTemp_m = "";
						string strExePars_m = "";
						// The keys linking the detail table to the further table become
						// query-string pairs that pass the detail row's own variables forward. The
						// same variable names are also collected into a comma list that is given
						// to CreateTransferString inside the link.
						foreach (string strKey in BaseFuncLib.Get_Master_ForeignKeys(xml_d_table.Attributes["TblName"].Value, xml_DTable).Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
						{
							if (string.IsNullOrEmpty(strTemp_m))
                                strTemp_m = string.Format("{0}_{1}=<%={0}_{1}%>", xml_d_table.Attributes["TblName"].Value, strKey);
							else
                                strTemp_m += string.Format("&{0}_{1}=<%={0}_{1}%>", xml_d_table.Attributes["TblName"].Value, strKey);
								
							if (string.IsNullOrEmpty(strExePars_m))
								strExePars_m = xml_d_table.Attributes["TblName"].Value + "_" + strKey;
							else
								strExePars_m = strExePars_m + "," + xml_d_table.Attributes["TblName"].Value + "_" + strKey;
						}
						string strLinkMasterTbls = BaseFuncLib.GetAttributeValue(xml_DTable, "TblMasterTbl").ToLower();
						// Both sides are wrapped in commas and lower-cased, so this is a
						// whole-entry, case-insensitive match. With TblMasterTbl "EmpX,Dept" and
						// detail table "Emp", ",empx,dept," does not contain ",emp,", so no link
						// is made.
						bool bLink = ("," + strLinkMasterTbls + ",").IndexOf("," + xml_d_table.Attributes["TblName"].Value.ToLower() + ",") >= 0;
						if (bLink)
						{
							strLinkTableFields += string.Format("\t\t\t\t<td align=\"center\" nowrap>{0}明细</td>\r\n", xml_DTable.Attributes["TblCaption"].Value);
							// The link targets {detail}_{other}_List.aspx. It carries the key
							// pairs, the current back_page, pagesize and absolutepage under
							// {detail}_-prefixed names, and whatever CreateTransferString returns
							// for those names and the key variables.
							strsLinkTables += String.Format("\t\t\t\t<td align=\"center\"><a href=\"{0}_{1}_List.aspx?{2}&{0}_back_page=<%=back_page%>&{0}_pagesize=<%=pagesize%>&{0}_absolutepage=<%=absolutepage%>&<%=Share.ShowDocToWrite(DatasheetManage.ProgRunLib.CreateTransferString(\"{0}_back_page,{0}_pagesize,{0}_absolutepage,{3}\"))%>\"><img src=\"../images/new.gif\" border=\"0\" alt=\"明细\" /></a></td>\r\n", xml_d_table.Attributes["TblName"].Value, xml_DTable.Attributes["TblName"].Value, strTemp_m, strExePars_m);
						}
					}
				}

				//构造子表的关联参数
				string strP = "";
				// strP is the comma-separated list of {detail}_{detailKey} variable names, for
				// example Emp_DeptNo, passed to the add-new and collect buttons.
				for(int iLoop = 0;iLoop < DFKeys.Length;iLoop++)
				{
					if (string.IsNullOrEmpty(strP))
						strP = xml_d_table.Attributes["TblName"].Value + "_" + DFKeys[iLoop];
					else
						strP = strP + "," + xml_d_table.Attributes["TblName"].Value + "_" + DFKeys[iLoop];
				}
				
				// The server block must run in this order: declare variables for both tables, fill
				// the master ones from the request, set paging parameters, run the detail query,
				// then run the master query. Only after that comes the HTML that reads rs_{detail}
				// and rs_{master}.
				StringBuilder builder = new StringBuilder();

				//生成页首标题
				builder.Append(ScriptSegment.CreateAspxFileHeader());

				//生成脚本块
				builder.Append("<%\r\n");
				
				//定义变量
				builder.Append(ScriptSegment.CreateVarDef(tableNode, fieldNodeList, 0));
				builder.Append(ScriptSegment.CreateVarControlDef(tableNode, fieldNodeList, 0));
				builder.Append(ScriptSegment.CreateVarDef(xml_d_table, xml_d_fieldsNodeList, 0));
				builder.Append(ScriptSegment.CreateVarControlDef(xml_d_table, xml_d_fieldsNodeList, 0));

				builder.Append("//初始化主表信息\r\n");
				// The request-copy code goes here so the master key variables hold their values
				// before the SQL filters below test them.
				builder.Append(strKeysInitScript.ToString() + "\r\n");
				
				//分页参数初始化
				builder.Append(ScriptSegment.CreatePageBreakParamVarDef(sTable, 0));
				
				//生成SQL语句
				builder.Append("//构造SQL语句\r\n");
				builder.Append("string s_default_orderby = \"" + s_default_orderby + "\";\r\n");
				builder.Append("string strSQL = \"select * from " + xml_d_table.Attributes["TblName"].Value + "\";\r\n");
				// sSql_where starts as the detail table's TblSQL text. When that text is
				// non-empty, every later filter is joined with " and (" rather than opening a new
				// where clause.
				builder.Append("string sSql_where = \"" + xml_d_table.Attributes["TblSQL"].Value + "\";\r\n");
				builder.Append(strSqlString.ToString());
				builder.Append("object[] where_values = new object[0];\r\n");
				// CreateWhereString turns an optional {detail}_where request parameter into a
				// condition, with its values returned through where_values. Those values are then
				// passed to GetTable along with the SQL; without the parameter, where_values stays
				// an empty array.
				builder.Append("if (!string.IsNullOrEmpty(Request[\"" + xml_d_table.Attributes["TblName"].Value + "_where\"]))\r\n");
				builder.Append("{\r\n");
				builder.Append("\tif (string.IsNullOrEmpty(sSql_where))\r\n");
                builder.Append("\t\tsSql_where = \" where (\" + DatasheetManage.ProgRunLib.CreateWhereString(Request[\"" + xml_d_table.Attributes["TblName"].Value + "_where\"], out where_values) + \")\";\r\n");
				builder.Append("\telse\r\n");
                builder.Append("\t\tsSql_where += \" and (\" + DatasheetManage.ProgRunLib.CreateWhereString(Request[\"" + xml_d_table.Attributes["TblName"].Value + "_where\"], out where_values) + \")\";\r\n");
				builder.Append("}\r\n");
				builder.Append("strSQL += \" \" + sSql_where;\r\n");
                // A {detail}_orderby request parameter takes precedence. Otherwise the default
                // order-by is applied only when it is non-empty, so the query may end up with no
                // order by at all.
                builder.Append("if (!string.IsNullOrEmpty(Request[\"" + xml_d_table.Attributes["TblName"].Value + "_orderby\"]))\r\n");
                builder.Append("\tstrSQL += \" order by \" + DatasheetManage.ProgRunLib.CreateOrderByString(Request[\"" + xml_d_table.Attributes["TblName"].Value + "_orderby\"]);\r\n");
				builder.Append("else\r\n");
				builder.Append("{\r\n");
				builder.Append("\tif (!string.IsNullOrEmpty(s_default_orderby))\r\n");
				builder.Append("\t\tstrSQL += \" order by \" + s_default_orderby;\r\n");
				builder.Append("}\r\n");
				builder.Append("//构造记录集\r\n");
				builder.Append(string.Format("DataTable rs_{0} = DatasheetManage.ProgRunLib.GetTable(objConn, strSQL, where_values);\r\n", xml_d_table.Attributes["TblName"].Value));
				builder.Append("//构造主表记录集\r\n");
				// The master query reuses the strSQL and sSql_where variables, starting from the
				// master's TblSQL and filtering on every master field that holds a value. It is
				// passed to GetTable without parameter values.
				builder.Append("strSQL = \"select * from " + sTable + "\";\r\n");
				builder.Append("sSql_where = \"" + BaseFuncLib.GetAttributeValue(tableNode, "TblSQL") + "\";\r\n");
				builder.Append(strSqlString_m.ToString());
				builder.Append("strSQL += \" \" + sSql_where;\r\n");
				builder.Append(string.Format("DataTable rs_{0} = DatasheetManage.ProgRunLib.GetTable(objConn, strSQL);\r\n", sTable));
				builder.Append("%>\r\n");

				//构造页面
				builder.Append("<html>\r\n");
				builder.Append("<head>\r\n");
				builder.Append("<meta http-equiv=\"content-type\" content=\"text/html; charset=utf-8\" charset=\"utf-8\">\r\n");
				builder.Append("<link rel=\"stylesheet\" type=\"text/css\" href=\"<%=Session[\"ThemePath\"]%>/css/share.css\">\r\n");
				builder.Append("<script type=\"text/javascript\" src=\"/PublicFunction/JALSALIALibrary/JALSALIA.js\"></script>\r\n");
				builder.Append("<title>" + ScriptBuilder.ProjectNode.Attributes["ProjName"].Value + "</title>\r\n");
				builder.Append("<script>\r\n");
				builder.Append("<!--\r\n");
				builder.Append("function MoveClass(src,clrName) {\r\n");
				builder.Append("\tsrc.className = clrName;\r\n");
				builder.Append("}\r\n");
				builder.Append("function window_onload()\r\n");
				builder.Append("{\r\n");
				builder.Append(NavigatorTool.CreateNavigatorBarControlClientScript(1));
				builder.Append("}\r\n");
				builder.Append(NavigatorTool.CreateNavigatorBarClientScript(0));
				builder.Append("-->\r\n");
				builder.Append("</script>\r\n");
				builder.Append("</head>\r\n");
				builder.Append("<body leftMargin=\"0\" topMargin=\"0\" marginheight=\"0\" marginwidth=\"0\" onload=\"window_onload();\">\r\n");
				builder.Append("\t<%=Share.strGetHeadbox(\"" + ScriptBuilder.ProjectNode.Attributes["ProjName"].Value + "\")%>\r\n");
				builder.Append(NavigatorTool.CreateTblNavigatorData(tableNodeList, 1));
				builder.Append("\r\n");
				builder.Append("\t<%=DatasheetManage.ProgRunLib.CreateTblNavigatorBody(\"与" + tableNode.Attributes["TblCaption"].Value + "相关联的" + xml_d_table.Attributes["TblCaption"].Value +"中的记录\",\"列表\")%>\r\n");
				builder.Append("\t<br />\r\n");
				// The navigator head is keyed by {master}_{detail} and points at rs_{detail} with
				// the detail table's TblRecPerPage. The CreateNavigatorBody call further down uses
				// the same key.
				builder.Append(NavigatorTool.CreateNavigatorHead(sTable + "_" + xml_d_table.Attributes["TblName"].Value, "rs_" + xml_d_table.Attributes["TblName"].Value, xml_d_table.Attributes["TblName"].Value, xml_d_table.Attributes["TblRecPerPage"].Value, 1));
				builder.Append("\t<div class=\"DataRepeater\">\r\n");
				builder.Append("\t<table id=\"" + sTable + "_conn\" name=\"" + sTable + "_con\" align=\"center\" width=\"95%\" border=\"0\" cellspacing=\"1\" cellpadding=\"1\" class=\"Border\">\r\n");
				builder.Append("\t<%\r\n");
				builder.Append("\t{\r\n");
				// The master block reads only the first row of rs_{master}, into drCurr, which is
				// declared inside braces so the name is scoped to this block.
				builder.Append("\t\tDataRow drCurr = rs_" + sTable + ".Rows[0];\r\n");
				builder.Append(ScriptSegment.CreateFldContents(tableNodeList, tableNode, 2));
				builder.Append("\t}\r\n");
				builder.Append("\t%>\r\n");
				builder.Append(ScriptSegment.CreateDataRow(tableNode, fieldNodeList, "FldView", 1));
				builder.Append("\t\t</table>\r\n");
				builder.Append("\t</div>\r\n");
				builder.Append("\t<br/>\r\n");
				builder.Append("\t<div class=\"DataGrid\">\r\n");
				// The detail grid's header row is the field headings followed by the link headers,
				// and each data row is the field cells followed by the link cells. The two link
				// lists must therefore stay in the same order.
				builder.Append("\t\t<table id=\"" + xml_d_table.Attributes["TblName"].Value + "_con\" name=\"" + xml_d_table.Attributes["TblName"].Value + "_con\" align=\"center\" width=\"95%\" border=\"0\" cellspacing=\"1\" cellpadding=\"1\" class=\"Border\">\r\n");
				builder.Append("\t\t\t<!-- 表头行开始 -->\r\n");
				builder.Append("\t\t\t<tr class=\"Head\">\r\n");
				builder.Append(ScriptSegment.CreateFldHeads(xml_d_table, 4));
				builder.Append(strLinkTableFields);
				builder.Append("\t\t\t</tr>\r\n");
				builder.Append("\t\t\t<!-- 表头行结束 -->\r\n");
				builder.Append("\t\t\t<!-- 数据行开始 -->\r\n");
				// The row markup sits between the CreateNavigatorBegin and CreateNavigatorEnd
				// output for rs_{detail}. The CreateFldContents code is placed just before the
				// row's cells.
				builder.Append(NavigatorTool.CreateNavigatorBegin("rs_" + xml_d_table.Attributes["TblName"].Value, 3));
				builder.Append("<%\r\n");
				builder.Append(ScriptSegment.CreateFldContents(tableNodeList, xml_d_table, 4));
				builder.Append("%>\r\n");
				builder.Append("\t\t\t<tr class=\"List\" onmouseover=\"MoveClass(this,'Move');\" onmouseout=\"MoveClass(this,'List');\">\r\n");
				builder.Append(ScriptSegment.CreateFldCells(xml_d_table, 4));
				builder.Append(strsLinkTables);
				builder.Append("\t\t\t</tr>\r\n");
				builder.Append(NavigatorTool.CreateNavigatorEnd(0));
				builder.Append("\t\t\t<!-- 数据行结束 -->\r\n");
				builder.Append("\t\t</table>\r\n");
				builder.Append("\t</div>\r\n");
				builder.Append("\t<br/>\r\n");
				builder.Append(NavigatorTool.CreateNavigatorBody(sTable + "_" + xml_d_table.Attributes["TblName"].Value, xml_d_table.Attributes["TblName"].Value, 1));
				builder.Append(ScriptSegment.CreateCollectForm(xml_d_table.Attributes["TblName"].Value, 1));
				builder.Append("\t<center>\r\n");
				// The buttons receive strTemp (key pairs for a new record) and strP (key variable
				// names); the back button is given the master table name.
				builder.Append(ScriptSegment.CreateAddNewButton(xml_d_table, strTemp, strP, 4));
				builder.Append(ScriptSegment.CreateQueryButton(xml_d_table.Attributes["TblName"].Value, 4));
				builder.Append(ScriptSegment.CreateOrderbyButton(xml_d_table.Attributes["TblName"].Value, 4));
				builder.Append(ScriptSegment.CreateCollectButton(xml_d_table.Attributes["TblName"].Value, strP, 4));
				builder.Append(ScriptSegment.CreateBackButton(sTable, 4));
				builder.Append("\t</center>\r\n");
				builder.Append("\t<br/>\r\n");
				builder.Append("\t<br/>\r\n");
				builder.Append("</body>\r\n");
				builder.Append("</html>\r\n");
				
				//生成页首结尾
				builder.Append(ScriptSegment.CreateAspxFileFooter());

				// The output file is {master}_{detail}_List.aspx, the same name the tree variant
				// writes, so only one of the two pages exists for each master and detail pair.
				BaseFuncLib.CreateFile(ScriptBuilder.ProjectPath + "\\" + sTable + "_" + xml_d_table.Attributes["TblName"].Value + "_List.aspx", builder.ToString());
				ScriptBuilder.OutBuilder.Append("生成文件:" + ScriptBuilder.ProjectPath + "\\" + sTable + "_" + xml_d_table.Attributes["TblName"].Value + "_List.aspx\r\n");
			}
		}

		//创建普通的框架脚本代码
		public static void Create_Frame_Script(XmlNodeList tablesNodeList, XmlNode tableNode, XmlNodeList fieldsNodeList)
		{
			// Writes {table}_List.aspx as a shell page holding the header box, the table
			// navigator, and an iframe named __body. The iframe loads {table}_Body.aspx, which
			// Create_Body_Script produces.
			string strTableName = tableNode.Attributes["TblName"].Value;
			StringBuilder strBuilder = new StringBuilder(); 
			
			//写页首
			strBuilder.Append(ScriptSegment.CreateAspxFileHeader());
			
			//创建页面
			strBuilder.Append("<html>\r\n");
			strBuilder.Append("<head>\r\n");
			strBuilder.Append("<meta http-equiv=\"content-type\" content=\"text/html; charset=utf-8\">\r\n");
			strBuilder.Append("<title>" + ScriptBuilder.ProjectNode.Attributes["ProjName"].Value + "</title>\r\n");
			strBuilder.Append("<link rel=\"stylesheet\" type=\"text/css\" href=\"<%=Session[\"ThemePath\"]%>/css/share.css\">\r\n");
			strBuilder.Append("<script type=\"text/javascript\" src=\"/PublicFunction/JALSALIALibrary/JALSALIA.js\"></script>\r\n"); 
			strBuilder.Append("<script>\r\n");
			strBuilder.Append("<!--\r\n");
			strBuilder.Append("function window_onload()\r\n");
			strBuilder.Append("{\r\n");
			strBuilder.Append(NavigatorTool.CreateNavigatorBarControlClientScript(1));
			strBuilder.Append("}\r\n");
			strBuilder.Append(NavigatorTool.CreateNavigatorBarClientScript(0));
			strBuilder.Append("-->\r\n");
			strBuilder.Append("</script>\r\n");
			strBuilder.Append("</head>\r\n");
			// Body overflow is hidden, so the page itself does not scroll around the full-size
			// iframe.
			strBuilder.Append("<body leftMargin=\"0\" topMargin=\"0\" marginheight=\"0\" marginwidth=\"0\" style=\"overflow:hidden;\" onload=\"window_onload();\">\r\n");
			strBuilder.Append("   <%=Share.strGetHeadbox(\"" + ScriptBuilder.ProjectNode.Attributes["ProjName"].Value + "\")%>\r\n");
			strBuilder.Append(NavigatorTool.CreateTblNavigatorData(tablesNodeList, 1));
			strBuilder.Append("   <%=DatasheetManage.ProgRunLib.CreateTblNavigatorBody(\"" + tableNode.Attributes["TblCaption"].Value + "\",\"列表\")%>\r\n");
			strBuilder.Append("   <iframe id=\"__body\" name=\"__body\" src=\"" + tableNode.Attributes["TblName"].Value + "_Body.aspx\" style=\"width:100%; height:100%\"></iframe>\r\n");
			strBuilder.Append("</body>\r\n");
			strBuilder.Append("</html>\r\n");

			//写页尾
			strBuilder.Append(ScriptSegment.CreateAspxFileFooter());

			//创建文件
			BaseFuncLib.CreateFile(ScriptBuilder.ProjectPath + "\\" + strTableName + "_List.aspx", strBuilder.ToString());
			ScriptBuilder.OutBuilder.Append("生成文件:" + ScriptBuilder.ProjectPath + "\\" + strTableName + "_List.aspx\r\n");
		}
		
		//创建普通的框架页脚本代码
		public static void Create_Body_Script(XmlNodeList tablesNodeList, XmlNode tableNode, XmlNodeList fieldsNodeList)
		{
			// Chooses the start page for the right-hand frame. It is the table's own
			// {table}_Main.aspx when the table names itself as TblTreeNexusTbl, or when no Table
			// node under the project's DataBase node has the nexus name; otherwise it is
			// {nexus}_Main.aspx. Example: table Area with TblTreeNexusTbl Shop, where a Shop table
			// exists, starts at Shop_Main.aspx.
			string strHomePage = "";
			string strTableName = tableNode.Attributes["TblName"].Value;
            XmlNode xml_DataBaseNode = ScriptBuilder.ProjectNode.SelectSingleNode("./DataBase");
			XmlNodeList tableDataNodeList = xml_DataBaseNode.SelectNodes("./Table[@TblName='" + BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusTbl") + "']");
			if (tableNode.Attributes["TblName"].Value.Equals(BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusTbl")) || tableDataNodeList.Count == 0)
				strHomePage = tableNode.Attributes["TblName"].Value + "_Main.aspx";
			else
				strHomePage = BaseFuncLib.GetAttributeValue(tableNode, "TblTreeNexusTbl") + "_Main.aspx";
			StringBuilder strBuilder = new StringBuilder(); 
			
			//写页首
			strBuilder.Append(ScriptSegment.CreateAspxFileHeader());

			//创建页面
			strBuilder.Append("<html>\r\n");
			strBuilder.Append("<head>\r\n");
			strBuilder.Append("<meta http-equiv=\"content-type\" content=\"text/html; charset=utf-8\">\r\n");
			strBuilder.Append("<title>" + ScriptBuilder.ProjectNode.Attributes["ProjName"].Value + "</title>\r\n");
			strBuilder.Append("<link rel=\"stylesheet\" type=\"text/css\" href=\"<%=Session[\"ThemePath\"]%>/css/share.css\">\r\n");
			strBuilder.Append("<script type=\"text/javascript\" src=\"/PublicFunction/JALSALIALibrary/JALSALIA.js\"></script>\r\n"); 
			strBuilder.Append("<script>\r\n");
			strBuilder.Append("<!--\r\n");
			strBuilder.Append("-->\r\n");
			strBuilder.Append("</script>\r\n");
			strBuilder.Append("<noscript>\r\n");
			strBuilder.Append("</head>\r\n");
			strBuilder.Append("<body leftMargin=\"0\" topMargin=\"0\" marginheight=\"0\" marginwidth=\"0\" style=\"overflow:hidden;\">\r\n");
			strBuilder.Append("</noscript>\r\n");
			// The frameset puts a 200-pixel-wide __tree frame loading {table}_Tree.aspx on the
			// left and gives the remaining width to __main.
			strBuilder.Append("\t<frameset marginwidth=\"0\" marginheight=\"0\" leftmargin=\"0\" topmargin=\"0\" framespacing=\"4\" border=\"1\" frameborder=\"1\" cols=\"200,*\">\r\n");
			strBuilder.Append("\t\t<frame id=\"__tree\" name=\"__tree\" style=\"border-top: 1px solid; border-right: 1px groove\" marginwidth=\"0\" marginheight=\"0\" leftmargin=\"0\" topmargin=\"0\" border=\"0\" frameborder=\"0\" scrolling=\"auto\" src=\"" + tableNode.Attributes["TblName"].Value + "_Tree.aspx\">\r\n");
			strBuilder.Append("\t\t<frame id=\"__main\" name=\"__main\" style=\"border-top: 1px solid; border-left: 2px groove\" border=\"0\" frameborder=\"no\" scrolling=\"auto\" src=\"" + strHomePage + "\">\r\n");
			strBuilder.Append("\t</frameset>\r\n");
			strBuilder.Append("</body>\r\n");
			strBuilder.Append("</html>\r\n");

			//写页尾
			strBuilder.Append(ScriptSegment.CreateAspxFileFooter());

			//创建文件
			BaseFuncLib.CreateFile(ScriptBuilder.ProjectPath + "\\" + strTableName + "_Body.aspx", strBuilder.ToString());
			ScriptBuilder.OutBuilder.Append("生成文件:" + ScriptBuilder.ProjectPath + "\\" + strTableName + "_Body.aspx\r\n");
		}
	}
}
