/*
 * Builds pieces of ASP.NET page and handler source text from XML table definitions, where a table
 * node has a TblName, a comma-separated TblKey and Field child nodes. The header methods write
 * page directives or open an IHttpHandler class, then add code that opens a database connection
 * named by the DataBase node under ScriptBuilder.ProjectNode. The matching footers close that
 * connection through objConn, so a generated file needs its header, then its body, then its
 * footer. The key helpers split TblKey and join one piece per key into ORDER BY, WHERE,
 * query-string and name-list text. Other methods write a simple query form, or wrap a field's
 * display expression in a link to the table's _View.aspx page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Xml;

namespace DatasheetManage
{
	public static partial class ScriptSegment
	{
        /// <summary>
        /// Returns an empty string when IsShowFldQuerySimplePart rejects the table. Otherwise it
        /// builds a centred outer table that holds a fieldset. The fieldset contains a form that
        /// posts to &lt;TblName&gt;_Query_Set.ashx, the condition grid from
        /// CreateFldQueryDataRowBySimplePart, and a query button. A table node without a TblName
        /// attribute makes the first .Value access throw NullReferenceException.
        /// </summary>
        public static string CreateFldQueryBodyBySimplePart(XmlNodeList tablesNodeList, XmlNode xml_table, int tabs)
        {
            // CreateFldQueryDataRowBySimplePart runs the same check, so the grid is also empty for
            // a table that is rejected here.
            if (!IsShowFldQuerySimplePart(xml_table)) return string.Empty;
            System.Text.StringBuilder strTemp = new System.Text.StringBuilder();
            // Every emitted line starts with this prefix, so the fragment nests at the caller's
            // indentation.
            string strPrefix = BaseFuncLib.CreateTabs(tabs);
            strTemp.Append(strPrefix + "<table align=\"center\" width=\"95%\" border=\"0\" cellspacing=\"0\" cellpadding=\"0\">\r\n");
            strTemp.Append(strPrefix + "\t<tr>\r\n");
            strTemp.Append(strPrefix + "\t\t<td>\r\n");
            strTemp.Append(strPrefix + "\t\t\t<fieldset id=\"" + xml_table.Attributes["TblName"].Value + "_query_body\" name=\"" + xml_table.Attributes["TblName"].Value + "_query_body\">\r\n");
            strTemp.Append(strPrefix + "\t\t\t\t<legend align=\"left\">简单查询</legend>\r\n");
            strTemp.Append(strPrefix + "\t\t\t\t<br />\r\n");
            strTemp.Append(strPrefix + "\t\t\t\t<form id=\"" + xml_table.Attributes["TblName"].Value + "_query_form\" name=\"" + xml_table.Attributes["TblName"].Value + "_query_form\" action=\"" + xml_table.Attributes["TblName"].Value + "_Query_Set.ashx\" method=\"post\">\r\n");
            // The hidden paging fields print back_page, pagesize and absolutepage through <%= %>,
            // so the page that includes this fragment must define variables with those names.
            strTemp.Append(strPrefix + "\t\t\t\t\t<input type=\"hidden\" id=\"" + xml_table.Attributes["TblName"].Value + "_back_page\" name=\"" + xml_table.Attributes["TblName"].Value + "_back_page\" value=\"<%=back_page%>\" />\r\n");
            strTemp.Append(strPrefix + "\t\t\t\t\t<input type=\"hidden\" id=\"" + xml_table.Attributes["TblName"].Value + "_pagesize\" name=\"" + xml_table.Attributes["TblName"].Value + "_pagesize\" value=\"<%=pagesize%>\" />\r\n");
            strTemp.Append(strPrefix + "\t\t\t\t\t<input type=\"hidden\" id=\"" + xml_table.Attributes["TblName"].Value + "_absolutepage\" name=\"" + xml_table.Attributes["TblName"].Value + "_absolutepage\" value=\"<%=absolutepage%>\" />\r\n");
            // CreateTransferField receives one comma-separated string naming the table's _where
            // field and the three paging fields.
            strTemp.Append(strPrefix + "\t\t\t\t\t<%=DatasheetManage.ProgRunLib.CreateTransferField(\"" + xml_table.Attributes["TblName"].Value + "_where," + xml_table.Attributes["TblName"].Value + "_back_page," + xml_table.Attributes["TblName"].Value + "_pagesize," + xml_table.Attributes["TblName"].Value + "_absolutepage\")%>\r\n");
            strTemp.Append(strPrefix + "\t\t\t\t</form>\r\n");
            strTemp.Append(strPrefix + "\t\t\t\t<div class=\"DataRepeater\">\r\n");
            strTemp.Append(strPrefix + "\t\t\t\t\t<table id=\"" + xml_table.Attributes["TblName"].Value + "_query_con\" id=\"" + xml_table.Attributes["TblName"].Value + "_query_con\" align=\"center\" width=\"100%\" border=\"0\" cellspacing=\"1\" cellpadding=\"1\" class=\"Border\">\r\n");
            // The grid is built with a fixed indent of 6, whatever tabs is, and this prefix is
            // added only before its first line.
            strTemp.Append(strPrefix + CreateFldQueryDataRowBySimplePart(tablesNodeList, xml_table, 6));
            strTemp.Append(strPrefix + "\t\t\t\t\t</table>\r\n");
            strTemp.Append(strPrefix + "\t\t\t\t</div>\r\n");
            strTemp.Append(strPrefix + "\t\t\t\t<br />\r\n");
            strTemp.Append(strPrefix + "\t\t\t\t<center>\r\n");
            // The onclick disables the button before it calls <TblName>_query_submit_onclick(), so
            // the generated page must also define that script function.
            strTemp.Append(strPrefix + "\t\t\t\t\t<button id=\"" + xml_table.Attributes["TblName"].Value + "query_submit_btn\" name=\"" + xml_table.Attributes["TblName"].Value + "query_submit_btn\" onclick=\"this.disabled = true;" + xml_table.Attributes["TblName"].Value + "_query_submit_onclick();\">&nbsp;&nbsp;查询&nbsp;&nbsp;</button>&nbsp;\r\n");
            strTemp.Append(strPrefix + "\t\t\t\t</center>\r\n");
            strTemp.Append(strPrefix + "\t\t\t\t<br />\r\n");
            strTemp.Append(strPrefix + "\t\t\t</fieldset>\r\n");
            strTemp.Append(strPrefix + "\t\t</td>\r\n");
            strTemp.Append(strPrefix + "\t</tr>\r\n");
            strTemp.Append(strPrefix + "</table>\r\n");
            return strTemp.ToString();
        }

        /// <summary>
        /// Collects the table's Field children flagged for simple filtering, then writes the server
        /// block from CreateFldQueryServerScriptBySimplePart inside &lt;% %&gt;. After that it lays
        /// the fields out two per row, and each field fills a caption cell (20%) and a value cell
        /// (30%). Example: three fields give a first row with fields 0 and 1, and a second row with
        /// field 2 plus one empty cell pair.
        /// </summary>
        public static string CreateFldQueryDataRowBySimplePart(XmlNodeList tablesNodeList, XmlNode xml_table, int tabs)
        {
            if (!IsShowFldQuerySimplePart(xml_table)) return string.Empty;
            string strTemp = string.Empty;
            string strPrefix = BaseFuncLib.CreateTabs(tabs);

            List<XmlNode> LstXmlTemp = new List<XmlNode>();
            XmlNode xml_fld;
            foreach(XmlNode xml_item in xml_table.SelectNodes("./Field"))
            {
                xml_fld = (XmlNode)xml_item;
                // Every Field must carry FldSimpleFilter. Only the exact string "1" includes the
                // field, so values like "true" or " 1" leave it out.
                if(xml_fld.Attributes["FldSimpleFilter"].Value.Equals("1"))
                {
                    LstXmlTemp.Add(xml_fld);
                }
            }
            strTemp += strPrefix + "  <%\r\n";
            // Each value cell prints <TblName>_<FldName>_str, so that variable must be declared
            // earlier in the generated page; CreateVarControlDef emits declarations with this
            // naming pattern.
            strTemp += strPrefix + CreateFldQueryServerScriptBySimplePart(tablesNodeList, xml_table, tabs);
            strTemp += strPrefix + "  %>\r\n";            
            for (int i = 0; i < LstXmlTemp.Count; i++)
            {
                xml_fld = LstXmlTemp[i];
                // An even index starts a new row. From the second row on, the previous row is
                // closed first, so rows are closed lazily, one step behind.
                if (i % 2 == 0)
                {
                    if (i != 0) strTemp += strPrefix + "</tr>\r\n";
                    strTemp += strPrefix + "<tr height=\"25px\">\r\n";                    
                }
                strTemp += strPrefix + "\t<td width=\"20%\" class=\"Caption\" id=\"" + xml_table.Attributes["TblName"].Value + "_" + xml_fld.Attributes["FldName"].Value + "_caption\" name=\"" + xml_table.Attributes["TblName"].Value + "_" + xml_fld.Attributes["FldName"].Value + "_caption\">\r\n";
                strTemp += strPrefix + "\t\t" + xml_fld.Attributes["FldCaption"].Value + "&nbsp;\r\n";
                strTemp += strPrefix + "\t</td>\r\n";
                strTemp += strPrefix + "\t<td width=\"30%\" class=\"Note\" id=\"" + xml_table.Attributes["TblName"].Value + "_" + xml_fld.Attributes["FldName"].Value + "_con\" name=\"" + xml_table.Attributes["TblName"].Value + "_" + xml_fld.Attributes["FldName"].Value + "_con\"><%=" + xml_table.Attributes["TblName"].Value + "_" + xml_fld.Attributes["FldName"].Value + "_str%></td>\r\n";
            }
            // An even count means the last row already holds two fields and only needs closing. An
            // odd count pads the row with one empty caption and value pair, so every row has four
            // cells.
            if (LstXmlTemp.Count % 2 == 0)
            {
                strTemp += strPrefix + "</tr>\r\n";
            }
            else
            {
                strTemp += strPrefix + "\t<td width=\"20%\" class=\"Caption\">&nbsp;</td>\r\n";
                strTemp += strPrefix + "\t<td width=\"30%\" class=\"Note\">&nbsp;</td>\r\n";
                strTemp += strPrefix + "</tr>\r\n";
            }
            return strTemp;
        }

        /// <summary>
        /// Writes the page directive, the namespace imports and an opening server block that
        /// disables caching and buffering and clears the response. It then opens the OleDb
        /// connection at indent 0 and declares strSave_Path. CreateAspxFileFooter must close the
        /// page, because it is the part that closes objConn.
        /// </summary>
        public static string CreateAspxFileHeader()
        {
            System.Text.StringBuilder strTemp = new System.Text.StringBuilder();
            strTemp.Append("<%@Page Language=\"C#\" %>\r\n");
            strTemp.Append("<%@ Import Namespace=\"System.Collections.Generic\" %>\r\n");
            strTemp.Append("<%@ Import Namespace=\"System.Linq\" %>\r\n");
            strTemp.Append("<%@ Import Namespace=\"System.Xml.Linq\" %>\r\n");
            strTemp.Append("<%@ Import Namespace=\"System.Xml\" %>\r\n");
            strTemp.Append("<%@ Import Namespace=\"System.Data.Linq\" %>\r\n");
            strTemp.Append("<%@ Import Namespace=\"System.Data.Linq.Mapping\" %>\r\n");
            strTemp.Append("<%@ Import Namespace=\"System.Data.OleDb\" %>\r\n");
            strTemp.Append("<%@ Import Namespace=\"System.Data\" %>\r\n");
            strTemp.Append("\r\n");
            strTemp.Append("<%\r\n");
            strTemp.Append("Response.Expires = 0;\r\n");
            strTemp.Append("Response.Buffer = false;\r\n");
            strTemp.Append("Response.Clear();\r\n");
            strTemp.Append("\r\n");

            // ScriptBuilder.ProjectNode must be set before this call. If the DataBase node or its
            // DBConnstr attribute is missing, the lookup returns null and the next line throws
            // NullReferenceException.
            XmlNode xmlDataBaseNode= ScriptBuilder.ProjectNode.SelectSingleNode("./DataBase");
            // DBConnstr is used as a key into the configuration's ConnectionStrings collection,
            // not as a connection string itself.
            strTemp.Append(CreateOleDbConnOpenScript(xmlDataBaseNode.Attributes["DBConnstr"].Value, 0));
            strTemp.Append("string strSave_Path = Share.IO.GetAccessoryRelativePath(System.DateTime.Now, \"Datasheet\", \"ProductListSample\");\r\n");
            strTemp.Append("%>\r\n");
            return strTemp.ToString();
        }

        public static string CreateAspxFileFooter()
        {
            // The close script gets its own <% %> block, so the footer can follow any markup in
            // the page body.
            return "<%\r\n" + CreateConnCloseScript(0) + "%>\r\n";
        }

        /// <summary>
        /// Opens a handler source file: the WebHandler directive, the using lines, and a class
        /// implementing IHttpHandler and IRequiresSessionState so the generated handler can use
        /// session state. It then opens ProcessRequest, sets a text/plain response and writes
        /// connection code at indent 2. The class and ProcessRequest are left open, and
        /// CreateAshxFileFooter closes them.
        /// </summary>
        public static string CreateAshxFileHeader(string strClassName, DBConnType conntype)
        {
            System.Text.StringBuilder strTemp = new System.Text.StringBuilder();
            strTemp.Append("<%@ WebHandler Language=\"C#\" Class=\""+strClassName+"\" %>\r\n");
            strTemp.Append("\r\n");
            strTemp.Append("using System;\r\n");
            strTemp.Append("using System.Web;\r\n");
            strTemp.Append("using System.Web.SessionState;\r\n");
            strTemp.Append("using System.Linq;\r\n");
            strTemp.Append("using System.Collections.Generic;\r\n");
            strTemp.Append("using System.Xml.Linq;\r\n");
            strTemp.Append("using System.Data.Linq;\r\n");
            strTemp.Append("using System.Data.Linq.Mapping;\r\n");
            strTemp.Append("using System.Data.OleDb;\r\n");
            strTemp.Append("using System.Data;\r\n");
            strTemp.Append("using System.Xml;\r\n");
            strTemp.Append("public class " + strClassName + " : IHttpHandler, IRequiresSessionState{\r\n");
            strTemp.Append("\r\n");
            strTemp.Append("\tpublic void ProcessRequest (HttpContext context) {\r\n");
            strTemp.Append("\t\tcontext.Response.Expires = 0;\r\n");
            strTemp.Append("\t\tcontext.Response.Buffer = false;\r\n");
            strTemp.Append("\t\tcontext.Response.Clear();\r\n");
            strTemp.Append("\r\n");
            strTemp.Append("\t\tcontext.Response.ContentType = \"text/plain\";\r\n");
            XmlNode xmlDataBaseNode = ScriptBuilder.ProjectNode.SelectSingleNode("./DataBase");
            // Only AdoDB selects the ADODB script. OleDB and None both use the OleDb script;
            // either one declares objConn for the footer's close code.
            switch (conntype)
            {
                case DBConnType.AdoDB:
                    strTemp.Append(CreateADODbConnOpenScript(xmlDataBaseNode.Attributes["DBConnstr"].Value, 2)); break;
                case DBConnType.OleDB:
                    strTemp.Append(CreateOleDbConnOpenScript(xmlDataBaseNode.Attributes["DBConnstr"].Value, 2)); break;
                case DBConnType.None:
                    strTemp.Append(CreateOleDbConnOpenScript(xmlDataBaseNode.Attributes["DBConnstr"].Value, 2)); break;
            }            
            strTemp.Append("\t\tstring strSave_Path = Share.IO.GetAccessoryRelativePath(System.DateTime.Now, \"Datasheet\", \"ProductListSample\");\r\n");
            return strTemp.ToString();
        }

        /// <summary>
        /// Closes objConn, ends the response and closes ProcessRequest. It then writes IsReusable
        /// returning false, so ASP.NET does not reuse a handler instance across requests, and
        /// closes the class opened by CreateAshxFileHeader.
        /// </summary>
        public static string CreateAshxFileFooter()
        {
            System.Text.StringBuilder strTemp = new System.Text.StringBuilder();
            strTemp.Append(CreateConnCloseScript(2));
            strTemp.Append("\t\tcontext.Response.End();\r\n");
            strTemp.Append("\t}\r\n");
            strTemp.Append("\r\n");
            strTemp.Append("\tpublic bool IsReusable {\r\n");
            strTemp.Append("\t\tget {\r\n");
            strTemp.Append("\t\t\treturn false;\r\n");
            strTemp.Append("\t\t}\r\n");
            strTemp.Append("\t}\r\n");
            strTemp.Append("}\r\n");
            return strTemp.ToString();
        }

        /// <summary>
        /// The connection name is spliced in first, and then every {0} is replaced by the indent
        /// through string.Format. A name containing { or } would therefore be read as a format item
        /// and make Format throw. The emitted code looks up the named connection string, gets
        /// conn_type from it, opens objConn and declares two XElement variables as null for later
        /// generated code.
        /// </summary>
        public static string CreateOleDbConnOpenScript(string strConnName, int tabs)
        {
            System.Text.StringBuilder strTemp = new System.Text.StringBuilder();
            strTemp.Append("{0}string conn_str = System.Configuration.ConfigurationManager.ConnectionStrings[\"" + strConnName + "\"].ConnectionString;\r\n");
            strTemp.Append("{0}string conn_type = DatasheetManage.ProgRunLib.GetDatabaseType(conn_str);\r\n");
            strTemp.Append("{0}OleDbConnection objConn = new OleDbConnection(conn_str);\r\n");
            strTemp.Append("{0}objConn.Open();\r\n");
            strTemp.Append("{0}XElement RootDictElement = null;\r\n");
            strTemp.Append("{0}XElement RootMemberElement = null;\r\n");                        
            return string.Format(strTemp.ToString(), BaseFuncLib.CreateTabs(tabs));
        }

        /// <summary>
        /// Declares the same variable names as the OleDb script (conn_str, conn_type, objConn and
        /// the two XElements), so the body code and CreateConnCloseScript work with either
        /// connection type.
        /// </summary>
        public static string CreateADODbConnOpenScript(string strConnName, int tabs)
        {
            System.Text.StringBuilder strTemp = new System.Text.StringBuilder();
            strTemp.Append("{0}string conn_str = System.Configuration.ConfigurationManager.ConnectionStrings[\"" + strConnName + "\"].ConnectionString;\r\n");
            strTemp.Append("{0}string conn_type = DatasheetManage.ProgRunLib.GetDatabaseType(conn_str);\r\n");
            strTemp.Append("{0}ADODB.Connection objConn = new ADODB.ConnectionClass();\r\n");
            strTemp.Append("{0}objConn.Open(conn_str, null, null, 0);\r\n");
            strTemp.Append("{0}XElement RootDictElement = null;\r\n");
            strTemp.Append("{0}XElement RootMemberElement = null;\r\n");            
            return string.Format(strTemp.ToString(), BaseFuncLib.CreateTabs(tabs));
        }

        /// <summary>
        /// Emits code that depends on objConn having been declared by one of the two open scripts
        /// in the same generated scope.
        /// </summary>
        public static string CreateConnCloseScript(int tabs)
        {
            System.Text.StringBuilder strTemp = new System.Text.StringBuilder();
            strTemp.Append("{0}objConn.Close();\r\n");
            strTemp.Append("{0}objConn = null;\r\n");
            return string.Format(strTemp.ToString(), BaseFuncLib.CreateTabs(tabs));
        }

        /// <summary>
        /// Emits one empty string variable per field. Example: table T with field A gives string
        /// T_A = "";.
        /// </summary>
        public static string CreateVarDef(XmlNode tableNode, XmlNodeList fieldNodeList, int tabs)
        {
            System.Text.StringBuilder strTemp = new System.Text.StringBuilder();
            strTemp.Append("{0}//初始化字段变量\r\n");
            foreach (XmlNode fieldNode in fieldNodeList)
            {
                strTemp.Append("{0}string " + tableNode.Attributes["TblName"].Value + "_" + fieldNode.Attributes["FldName"].Value + " = \"\";\r\n");
            }
            strTemp.Append("\r\n");
            return string.Format(strTemp.ToString(), BaseFuncLib.CreateTabs(tabs));
        }

        /// <summary>
        /// Same as CreateVarDef but with an _str suffix. These are the display variables that the
        /// simple query cells print.
        /// </summary>
        public static string CreateVarControlDef(XmlNode tableNode, XmlNodeList fieldNodeList, int tabs)
        {
            System.Text.StringBuilder strTemp = new System.Text.StringBuilder();
            strTemp.Append("{0}//初始化字段显示变量\r\n");
            foreach (XmlNode fieldNode in fieldNodeList)
            {
                strTemp.Append("{0}string " + tableNode.Attributes["TblName"].Value + "_" + fieldNode.Attributes["FldName"].Value + "_str = \"\";\r\n");
            }
            strTemp.Append("\r\n");
            return string.Format(strTemp.ToString(), BaseFuncLib.CreateTabs(tabs));
        }

        /// <summary>
        /// Each variable is initialised from the request value whose key equals its own name;
        /// HttpRequest's indexer yields null when the key is absent. The variable names match
        /// CreateVarDef's, so the two cannot both be emitted into the same C# scope without a
        /// duplicate declaration.
        /// </summary>
        public static string CreateRequestVarDef(XmlNode tableNode, XmlNodeList fieldNodeList, int tabs)
        {
            System.Text.StringBuilder strTemp = new System.Text.StringBuilder();
            strTemp.Append("{0}//得到传入值\r\n");
            foreach (XmlNode fieldNode in fieldNodeList)
            {
                strTemp.Append("{0}string " + tableNode.Attributes["TblName"].Value + "_" + fieldNode.Attributes["FldName"].Value + " = HttpContext.Current.Request[\"" + tableNode.Attributes["TblName"].Value + "_" + fieldNode.Attributes["FldName"].Value + "\"];\r\n");
            }
            strTemp.Append("\r\n");
            return string.Format(strTemp.ToString(), BaseFuncLib.CreateTabs(tabs));
        }
        /// <summary>
        /// 生成字段的次序
        /// </summary>
        public static string CreateDefaultOrderby(XmlNode xml_table)
        {
            // Example: TblKey "Id,Code" gives "Id asc, Code asc". Empty entries such as in
            // "Id,,Code," are dropped, but spaces are not trimmed. An empty TblKey gives an empty
            // string.
            string strTemp = string.Empty;
            string[] strTemps = xml_table.Attributes["TblKey"].Value.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            //生成SQL中的主键部分
            foreach (string strFldName in strTemps)
            {
                if (string.IsNullOrEmpty(strTemp)) strTemp = strFldName + " asc";
                else strTemp += ", " + strFldName + " asc";
            }
            return strTemp;
        }

        /// <summary>
        /// 生成主键href字符串
        /// </summary>
        public static string CreateKeyQueryString(XmlNode xml_table)
        {
            // Example: table T with keys Id,Code gives T_Id=<%=T_Id%>&amp;T_Code=<%=T_Code%>. The
            // ampersand is written as &amp; because the text goes into an HTML attribute.
            string strTemp = string.Empty;
            string[] strTemps = xml_table.Attributes["TblKey"].Value.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            foreach (string strFldName in strTemps)
            {
                if (string.IsNullOrEmpty(strTemp)) strTemp = string.Format("{0}_{1}=<%={0}_{1}%>", xml_table.Attributes["TblName"].Value, strFldName);
                else strTemp += string.Format("&amp;{0}_{1}=<%={0}_{1}%>", xml_table.Attributes["TblName"].Value, strFldName);
            }
            return strTemp;
        }

        /// <summary>
        /// The output sits inside a C# string literal in the generated code: it closes the literal
        /// before each key variable and reopens it after. Example: T_Id=" + T_Id +
        /// "&amp;amp;T_Code=" + T_Code+ ". The caller supplies the quotes around the whole thing.
        /// </summary>
        public static string CreateKeyQueryString1(XmlNode xml_table)
        {
            string strTemp = string.Empty;
            string[] strTemps = xml_table.Attributes["TblKey"].Value.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            foreach (string strFldName in strTemps)
            {
                if (string.IsNullOrEmpty(strTemp)) strTemp = string.Format("{0}_{1}=\" + {0}_{1} + \"", xml_table.Attributes["TblName"].Value, strFldName);
                else strTemp += string.Format("&amp;{0}_{1}=\" + {0}_{1}+ \"", xml_table.Attributes["TblName"].Value, strFldName);
            }
            return strTemp;
        }

        public static string CreateKeyWhereString(XmlNode xml_table)
        {
            // Uses the key variables without a suffix, for example T_Id.
            return CreateKeyWhereString(xml_table, string.Empty);
        }

        /// <summary>
        /// The fragment starts inside an open string literal in the generated code and ends by
        /// closing it. Example: key Id, table T and postfix "_old" give (Id = '" + ("" +
        /// T_Id_old).Replace("'", "''") + "')". Prefixing "" turns a null value into an empty
        /// string before Replace, and single quotes in the value are doubled inside the SQL
        /// literal.
        /// </summary>
        public static string CreateKeyWhereString(XmlNode xml_table, string postfix)
        {
            string strTemp = string.Empty;
            string[] strTemps = xml_table.Attributes["TblKey"].Value.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            //生成SQL中的主键部分
            foreach (string strFldName in strTemps)
            {
                if (string.IsNullOrEmpty(strTemp)) strTemp = "(" + strFldName + " = '\" + (\"\" + " + xml_table.Attributes["TblName"].Value + "_" + strFldName + postfix + ").Replace(\"'\", \"''\") + \"')";
                else strTemp += " and (" + strFldName + " = '\" + (\"\" + " + xml_table.Attributes["TblName"].Value + "_" + strFldName + postfix + ").Replace(\"'\", \"''\") + \"')";
            }
            // The closing quote is added only when at least one key produced a condition, so an
            // empty key list yields an empty string.
            if(!string.IsNullOrEmpty(strTemp))strTemp +="\"";
            return strTemp;
        }

        public static string CreateKeyException(XmlNode xml_table)
        {
            return CreateKeyException(xml_table, string.Empty);
        }
        /// <summary>
        /// Returns the key variable names joined by commas, each with the postfix. Example: T with
        /// keys Id,Code and postfix "_old" gives T_Id_old,T_Code_old.
        /// </summary>
        public static string CreateKeyException(XmlNode xml_table, string postfix)
        {
            string strTemp = string.Empty;
            string[] strTemps = xml_table.Attributes["TblKey"].Value.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            foreach (string strFldName in strTemps)
            {
                if (string.IsNullOrEmpty(strTemp)) strTemp = string.Format("{0}_{1}{2}", xml_table.Attributes["TblName"].Value, strFldName, postfix);
                else strTemp += string.Format(",{0}_{1}{2}", xml_table.Attributes["TblName"].Value, strFldName, postfix);
            }
            return strTemp;
        }

        /// <summary>
        /// Like CreateKeyException but covers every Field child instead of only the key fields, and
        /// takes no postfix.
        /// </summary>
        public static string CreateException(XmlNode xml_table)
        {
            string strTemp = string.Empty;
            foreach (XmlNode xml_field in xml_table.SelectNodes("./Field"))
            {
                if (string.IsNullOrEmpty(strTemp)) strTemp = xml_table.Attributes["TblName"].Value + "_" + xml_field.Attributes["FldName"].Value;
                else strTemp += "," + xml_table.Attributes["TblName"].Value + "_" + xml_field.Attributes["FldName"].Value;
            }
            return strTemp;
        }

        /// <summary>
        /// Builds a C# expression joining the key values with an underscore. Example: T_Id + "_" +
        /// T_Code, or just T_Id for a single key.
        /// </summary>
        public static string CreateKeyCombs(XmlNode xml_table)
        {
            string strTemp = string.Empty;
            string[] strTemps = xml_table.Attributes["TblKey"].Value.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            foreach (string strFldName in strTemps)
            {
                if (string.IsNullOrEmpty(strTemp)) strTemp = xml_table.Attributes["TblName"].Value + "_" + strFldName;
                else strTemp += " + \"_\" + " + xml_table.Attributes["TblName"].Value + "_" + strFldName;
            }
            return strTemp;
        }

        /// <summary>
        /// Writes one hidden &lt;TblName&gt;_&lt;key&gt;_old input per key, holding the key's
        /// current value. CreateKeyVarDef reads these back, so the handler gets the key values as
        /// they were when the page was rendered.
        /// </summary>
        public static string CreateKeyTransfer(XmlNode xml_table, int tabs)
        {
            string strTemp = string.Empty;
            string[] strTemps = xml_table.Attributes["TblKey"].Value.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            foreach (string strFldName in strTemps)
            {
                strTemp += BaseFuncLib.CreateTabs(tabs) + string.Format("<input type=\"hidden\" id=\"{0}_{1}_old\" name=\"{0}_{1}_old\" value=\"<%={0}_{1}%>\" />\r\n", xml_table.Attributes["TblName"].Value, strFldName);
            }
            return strTemp;
        }

        /// <summary>
        /// The emitted lines use context.Request and have no indentation, so they only compile
        /// inside a ProcessRequest like the one CreateAshxFileHeader opens.
        /// </summary>
        public static string CreateKeyVarDef(XmlNode xml_table)
        {
            string strTemp = string.Empty;
            string[] strTemps = xml_table.Attributes["TblKey"].Value.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            foreach (string strFldName in strTemps)
            {
                strTemp += string.Format("string {0}_{1}_old = context.Request[\"{0}_{1}_old\"];\r\n", xml_table.Attributes["TblName"].Value, strFldName);
            }
            return strTemp;
        }

        /// <summary>
        /// 如果添加入口点，生成入口点字符串
        /// </summary>
        public static string AppendDataGridFldEnter(XmlNode xml_table, XmlNode xml_fild, string Mode, int tabs)
        {
            // Returns code only in list mode (the comparison ignores case) and only for a field
            // whose FldEnter is "1"; every other case gives an empty string. The emitted code
            // wraps a non-empty <TblName>_<FldName>_str in the link built by CreateBeginFldEnter
            // and CreateEndFldEnter. A null Mode throws.
            string strTemp = string.Empty;
            if (Mode.ToLower().Equals("list"))
            {
                if (xml_fild.Attributes["FldEnter"].Value.Equals("1"))
                {
                    string strPrefix = BaseFuncLib.CreateTabs(tabs);
                    strTemp = strPrefix + "//添加查看该条记录的入口点\r\n" +
                        strPrefix + "if (!string.IsNullOrEmpty(" + xml_table.Attributes["TblName"].Value + "_" + xml_fild.Attributes["FldName"].Value + "_str))\r\n" +
                        strPrefix + "{\r\n" +
                        strPrefix + "\t" + xml_table.Attributes["TblName"].Value + "_" + xml_fild.Attributes["FldName"].Value + "_str = " + CreateBeginFldEnter(xml_table) + xml_table.Attributes["TblName"].Value + "_" + xml_fild.Attributes["FldName"].Value + "_str" + CreateEndFldEnter() + ";\r\n" +
                        strPrefix + "}\r\n";
                }
            }
            return strTemp;
        }

        /// <summary>
        /// content must be a C# expression, because it is placed between the link's opening and
        /// closing concatenations.
        /// </summary>
        public static string AppendFldEnterForTree(XmlNode xml_table, XmlNode xml_fild, string content)
        {
            if (xml_fild.Attributes["FldEnter"].Value.Equals("1"))
            {
                return CreateBeginFldEnter(xml_table) + content + CreateEndFldEnter();
            }
            else return content;
        }

        /// <summary>
        /// Returns the start of a C# concatenation that builds an &lt;a href&gt; to
        /// &lt;TblName&gt;_View.aspx with the paging values, the key query string and the result of
        /// Share.ShowDocToWrite over the transfer string. It ends with " + ", so an expression and
        /// then CreateEndFldEnter must follow. The generated code needs back_page, pagesize,
        /// absolutepage and the key variables in scope.
        /// </summary>
        public static string CreateBeginFldEnter(XmlNode xml_table)
        {
            return "\"<a href=\\\"" + xml_table.Attributes["TblName"].Value + "_View.aspx?" + xml_table.Attributes["TblName"].Value + "_back_page=\" + back_page + \"&amp;" + xml_table.Attributes["TblName"].Value + "_pagesize=\" + pagesize + \"&amp;" + xml_table.Attributes["TblName"].Value + "_absolutepage=\" + absolutepage+ \"&amp;" + CreateKeyQueryString1(xml_table) + "&amp;\" + Share.ShowDocToWrite(DatasheetManage.ProgRunLib.CreateTransferString(\"" + xml_table.Attributes["TblName"].Value + "_back_page," + xml_table.Attributes["TblName"].Value + "_pagesize," + xml_table.Attributes["TblName"].Value + "_absolutepage," + CreateKeyException(xml_table) + "\")) + \"\\\">\" + ";
        }
        /// <summary>
        /// Same wrapping as AppendFldEnterForTree, but it uses the tree-expand link.
        /// </summary>
        public static string AppendFldEnterForTreeExpand(XmlNode xml_table, XmlNode xml_fild, string content)
        {
            if (xml_fild.Attributes["FldEnter"].Value.Equals("1"))
            {
                return CreateBeginFldEnterForTreeExpand(xml_table) + content + CreateEndFldEnter();
            }
            else return content;
        }

        /// <summary>
        /// Unlike CreateBeginFldEnter, this link carries no paging parameters, and its transfer
        /// list names only the key variables.
        /// </summary>
        public static string CreateBeginFldEnterForTreeExpand(XmlNode xml_table)
        {

            return "\"<a href=\\\"" + xml_table.Attributes["TblName"].Value + "_View.aspx?" + CreateKeyQueryString1(xml_table) + "&amp;\" + Share.ShowDocToWrite(DatasheetManage.ProgRunLib.CreateTransferString(\"" + CreateKeyException(xml_table) + "\")) + \"\\\">\" + ";
        }

        /// <summary>
        /// Closes the concatenation opened by either CreateBeginFldEnter variant.
        /// </summary>
        public static string CreateEndFldEnter()
        {
            return " + \"</a>\"";
        }
	}
}
