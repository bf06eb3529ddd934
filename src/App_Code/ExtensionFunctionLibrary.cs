/*
 * Static helpers for pages that work over an OLE DB database. The first group echoes the current
 * request's form and query-string values back, either as a URL query string or as hidden inputs,
 * so they carry over to the next page. Others build a navigation bar snippet, run queries, and
 * check where and order-by fragments submitted by pages before they go into SQL text.
 * CreateWhereString turns string literals into ? marks and returns their values in order, which
 * matches how GetTable binds its params. ClearUpAccessories copies a temporary upload into a
 * target folder. The request-based methods need HttpContext.Current, so they only work during a
 * request.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Web;
using JALSALIA.Users;
using System.Text;
using System.Data.SqlClient;
using System.IO;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace DatasheetManage
{
    /// <summary>
    /// 用于运行时功能性类
    /// </summary>
    public static class ProgRunLib
    {

        /// <summary>
        /// 构建页面转换字符串
        /// </summary>
        /// <param name="strExceptionField">构建字符串需要排除的字段名，用逗号分割 ie:strExceptionField="ie_strButtonValue,ie_strDBOperator"</param>
        /// <returns></returns>
        public static string CreateTransferString(string strExceptionField)
        {
            // strResult stays empty until the first pair is added, so the first pair gets no
            // leading "&".
            string strResult = "";
            string strName;
            // With no exclusions, every non-empty key is emitted: form keys first, then
            // query-string keys. A key present in both sources appears twice.
            if (string.IsNullOrEmpty(strExceptionField))
            {
                //记录form页面传递过的对象
                foreach (object key in HttpContext.Current.Request.Form)
                {
                    strName = (string)key;
                    if (strName != null && strName != string.Empty)
                    {
                        if (string.IsNullOrEmpty(strResult))
                        {
                            // UrlEncode with Encoding.Default uses the system ANSI code page, so
                            // the receiving page must decode with the same encoding. For example,
                            // a=1 and b="x y" give "a=1&b=x+y".
                            strResult = strName + "=" + HttpUtility.UrlEncode(HttpContext.Current.Request.Form[strName] , Encoding.Default);
                        }
                        else
                        {
                            strResult += "&" + strName + "=" + HttpUtility.UrlEncode(HttpContext.Current.Request.Form[strName] , Encoding.Default);
                        }
                    }
                }
                //记录URL页面传递过的对象
                foreach (object key2 in HttpContext.Current.Request.QueryString)
                {
                    strName = (string)key2;
                    if (strName != null && strName != string.Empty)
                    {
                        if (string.IsNullOrEmpty(strResult))
                        {
                            strResult = strName + "=" + HttpUtility.UrlEncode(HttpContext.Current.Request.QueryString[strName] , Encoding.Default);
                        }
                        else
                        {
                            strResult += "&" + strName + "=" + HttpUtility.UrlEncode(HttpContext.Current.Request.QueryString[strName] , Encoding.Default);
                        }
                    }
                }

            }
            else
            {
                // Wrapping the list in commas makes IndexOf match whole names only. "ie_a,ie_b"
                // becomes ",ie_a,ie_b,", so key "ie_a" is excluded but key "ie" is not.
                // Lowercasing both sides makes the match case-insensitive. Names in the list must
                // have no spaces around the commas, or they won't match.
                strExceptionField = "," + strExceptionField.ToLower () + ",";
                //记录form页面传递过的对象
                foreach (object key in HttpContext.Current.Request.Form)
                {
                    strName = (string)key;
                    if (strName != null && strName != string.Empty)
                    {
                        if (strExceptionField.IndexOf ("," + strName.ToString ().ToLower () + ",") < 0)
                        {
                            if (string.IsNullOrEmpty(strResult))
                            {
                                strResult = strName + "=" + HttpUtility.UrlEncode(HttpContext.Current.Request.Form[strName] , Encoding.Default);
                            }
                            else
                            {
                                strResult += "&" + strName + "=" + HttpUtility.UrlEncode(HttpContext.Current.Request.Form[strName] , Encoding.Default);
                            }
                        }
                    }
                }
                //记录URL页面传递过的对象
                foreach (object key2 in HttpContext.Current.Request.QueryString)
                {
                    strName = (string)key2;
                    if (strName != null && strName != string.Empty)
                    {
                        if (strExceptionField.IndexOf ("," + strName.ToString ().ToLower () + ",") < 0)
                        {
                            if (string.IsNullOrEmpty(strResult))
                            {
                                strResult = strName + "=" + HttpUtility.UrlEncode(HttpContext.Current.Request.QueryString[strName] , Encoding.Default);
                            }
                            else
                            {
                                strResult += "&" + strName + "=" + HttpUtility.UrlEncode(HttpContext.Current.Request.QueryString[strName] , Encoding.Default);
                            }
                        }
                    }
                }
            }
            return strResult;
        }

        /// <summary>
        /// 根据虚拟路径解析文件名
        /// </summary>
        /// <param name="strVirtualPath"></param>
        /// <returns></returns>
        public static string GetFileName(string strVirtualPath)
        {
            // A forward slash takes priority; a backslash is only used when the path has no "/".
            // For example, "a\b/c.txt" gives "c.txt", but "a/b\c.txt" gives "b\c.txt".
            int lastSlack = strVirtualPath.LastIndexOf("/");
            if (lastSlack < 0)
            {
                lastSlack = strVirtualPath.LastIndexOf("\\");
            }
            if (lastSlack < 0)
            {
                // With no separator, the input comes back unchanged. A trailing separator gives
                // "".
                return strVirtualPath;
            }
            else
            {
                // Length-lastSlack-1 is the number of characters after the separator.
                return strVirtualPath.Substring(lastSlack+1,strVirtualPath.Length-lastSlack-1);
            }
        }

        
        /// <summary>
        /// 创建表格导航栏
        /// </summary>
        /// <param name="strTableName">表格名称</param>
        /// <param name="strActionName">动作名称</param>
        /// <returns></returns>
        public static string CreateTblNavigatorBody(string strTableName, string strActionName)
        {
            // The bar starts hidden (display:none). Clicking the table name calls the page's
            // showTableList(), and its return value decides whether the about:blank link is
            // followed. Both arguments are inserted verbatim, so any markup in them is rendered.
            return "<div id=\"area_Navigation\" style=\"display:none;width:100%;height:22px;background-color:sandybrown;padding:4px\">\r\n"
                    + "\t导航条： <a href=\"about:blank\" onclick=\"return showTableList();\" id=\"Navigation_Table_Menu\">" + strTableName + "</a> --> <span id=\"Navigation_Action\">" + strActionName + "</span>\r\n"
                  + "</div>\r\n";
        }

        /// <summary>
        /// 创建页面传递所需的隐藏
        /// </summary>
        /// <param name="strExceptionField">构建字符串需要排除的字段名，用逗号分割 ie:strExceptionField="ie_strButtonValue,ie_strDBOperator"</param>
        /// <returns></returns>
        public static string CreateTransferField(string strExceptionField)
        {
            StringBuilder sb = new StringBuilder();
            object key;
            string strTemp;
            // Uses the same source order and the same exclusion rule as CreateTransferString, but
            // writes one hidden input per key.
            if (string.IsNullOrEmpty(strExceptionField))
            {
                //记录form页面传递过的对象
                foreach (object tempKey in HttpContext.Current.Request.Form)
                {
                    key = tempKey;
                    if (key != null && !string.IsNullOrEmpty(key.ToString()))
                    {
                        // HtmlAttributeEncode escapes quotes and ampersands, so names and values
                        // stay inside the double-quoted attributes. A key present in both form and
                        // query string yields two inputs with the same id.
                        sb.Append("<input type=\"hidden\" id=\"" + HttpUtility.HtmlAttributeEncode(key.ToString()) + "\" name=\"" + HttpUtility.HtmlAttributeEncode(key.ToString()) + "\" value=\"" + HttpUtility.HtmlAttributeEncode(HttpContext.Current.Request.Form[key.ToString()]) + "\" />");

                    }
                }

                //记录URL页面传递过的对象
                foreach (object tempKey in HttpContext.Current.Request.QueryString)
                {
                    key = tempKey;
                    if (key != null && !string.IsNullOrEmpty(key.ToString()))
                    {
                        sb.Append("<input type=\"hidden\" id=\"" + HttpUtility.HtmlAttributeEncode(key.ToString()) + "\" name=\"" + HttpUtility.HtmlAttributeEncode(key.ToString()) + "\" value=\"" + HttpUtility.HtmlAttributeEncode(HttpContext.Current.Request.QueryString[key.ToString()]) + "\" />");
                    }
                }

            }
            else
            {
                // Comma wrapping gives whole-name, case-insensitive matching. For example,
                // ",ie_strbuttonvalue," excludes only that exact key.
                strTemp = "," + strExceptionField.ToLower () + ",";

                //记录form页面传递过的对象
                foreach (object tempKey in HttpContext.Current.Request.Form)
                {
                    key = tempKey;
                    if (key != null && !string.IsNullOrEmpty(key.ToString()))
                    {
                        if (strTemp.IndexOf ("," + key.ToString().ToLower () + ",") < 0)
                        {
                            sb.Append("<input type=\"hidden\" id=\"" + HttpUtility.HtmlAttributeEncode(key.ToString()) + "\" name=\"" + HttpUtility.HtmlAttributeEncode(key.ToString()) + "\" value=\"" + HttpUtility.HtmlAttributeEncode(HttpContext.Current.Request.Form[key.ToString()]) + "\" />");
                        }
                    }
                }
                //记录URL页面传递过的对象
                foreach (object tempKey in HttpContext.Current.Request.QueryString)
                {
                    key = tempKey;
                    if (key != null && !string.IsNullOrEmpty(key.ToString()))
                    {
                        if (strTemp.IndexOf ("," + key.ToString().ToLower () + ",") < 0)
                        {
                            sb.Append("<input type=\"hidden\" id=\"" + HttpUtility.HtmlAttributeEncode(key.ToString()) + "\" name=\"" + HttpUtility.HtmlAttributeEncode(key.ToString()) + "\" value=\"" + HttpUtility.HtmlAttributeEncode(HttpContext.Current.Request.QueryString[key.ToString()]) + "\" />");
                        }
                    }
                }
            }
            return sb.ToString();

        }

        /// <summary>
        /// 获取数据库中的数据表
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="strcmdText"></param>
        /// <param name="values">语句中参数（?）的值，依次</param>
        /// <returns></returns>
        public static DataTable GetTable(OleDbConnection conn, string strcmdText, params object[] values)
        {
            DataSet Ds = new DataSet();
            // OLE DB parameters are positional: every parameter is named "?", and values must be
            // given in the same order as the ? marks in the command text.
            OleDbDataAdapter da = new OleDbDataAdapter(strcmdText, conn);
            foreach (object value in values) da.SelectCommand.Parameters.AddWithValue("?", value);
            // Fill opens the connection if it is closed and closes it again afterwards. A command
            // that returns no result set leaves Tables empty, so Tables[0] throws.
            da.Fill(Ds);
            return (Ds.Tables[0]);
        }
        /// <summary>
        /// 查询页构造的条件：只能由字段（表名.字段名）、数、字符串、比较符、and、or、not、like 与括号组成，
        /// 其中的字符串改为参数（?），其值依次放入 values；有其余内容的条件不予执行
        /// </summary>
        /// <param name="strWhere">查询页提交的条件</param>
        /// <param name="values">参数的值</param>
        /// <returns>带参数的条件</returns>
        public static string CreateWhereString(string strWhere, out object[] values)
        {
            List<object> list = new List<object>();
            // Every character is consumed by one alternative. The alternatives are: a quoted
            // string with '' escapes (group 1), a number, a table.field name not followed by "(",
            // and/or/not/like, an operator or parenthesis, or whitespace. Anything else falls into
            // group 2. Bare unqualified names, function calls, semicolons and unterminated quotes
            // all end up in group 2. Example: "t.name like 'O''Brien%' and t.age>=18" becomes
            // "t.name like ? and t.age>=18" with values ["O'Brien%"].
            string result = Regex.Replace(strWhere, @"'((?:[^']|'')*)'|-?\d+(?:\.\d+)?\b|\w+\.\w+\b(?!\s*\()|\b(?:and|or|not|like)\b|<>|<=|>=|[=<>+()]|\s+|(.)", m =>
            {
                // A single disallowed character rejects the whole condition, and the exception
                // message quotes that character.
                if (m.Groups[2].Success) throw new ArgumentException("查询条件中不能有“" + m.Value + "”");
                // Names, numbers, keywords, operators and whitespace are copied unchanged; only
                // string literals are replaced.
                if (!m.Groups[1].Success) return m.Value;
                // Doubled quotes are unescaped, and each value is added as a string in
                // left-to-right order, matching the order of the ? marks.
                list.Add(m.Groups[1].Value.Replace("''", "'"));
                return "?";
            }, RegexOptions.IgnoreCase);
            // Reached only if Replace finished without throwing, so values always lines up with
            // the returned text.
            values = list.ToArray();
            return result;
        }

        /// <summary>
        /// 列表页的排序：只能是以逗号分隔的字段名，各带 asc 或 desc，否则不予执行
        /// </summary>
        /// <param name="strOrderBy">列表页提交的排序</param>
        /// <returns>排序</returns>
        public static string CreateOrderByString(string strOrderBy)
        {
            // Accepts one or more comma-separated names made of word characters and dots, each
            // optionally followed by asc or desc. "t.a desc, b" passes. "a desc desc", "a;b" and
            // the empty string fail.
            if (!Regex.IsMatch(strOrderBy, @"^\s*[\w\.]+(\s+(asc|desc))?(\s*,\s*[\w\.]+(\s+(asc|desc))?)*\s*$", RegexOptions.IgnoreCase))
                throw new ArgumentException("排序中不能有“" + strOrderBy + "”");
            // On success the input is returned unchanged, including surrounding whitespace.
            return strOrderBy;
        }

        /// <summary>
        /// 执行SQL语句
        /// </summary>
        /// <param name="conn">数据库连接</param>
        /// <param name="strcmdText">语句</param>
        /// <returns></returns>
        public static bool ExecSQL(OleDbConnection conn ,string strcmdText)
        {
            // The connection must already be open, because ExecuteNonQuery does not open it. The
            // text is run as-is with no parameters.
            OleDbCommand cmd = new OleDbCommand(strcmdText,conn);
            cmd.ExecuteNonQuery();
            // Failures surface as exceptions, so the result is true whenever the method returns.
            return true;
        }

        /// <summary>
        /// 获取数据库类型
        /// </summary>
        /// <param name="strConnString">链接字符串</param>
        /// <returns></returns>
        public static string GetDatabaseType(string strConnString)
        {
            // The result comes from a case-insensitive substring search. "sqloledb" is tested
            // first, so a string containing both words gives "SQLSERVER". Any other provider gives
            // "".
            string strTemp = strConnString.ToLower();
            string result = "";
            if (strTemp.IndexOf("sqloledb") >= 0)
            {
                result = "SQLSERVER";
            }
            else if (strTemp.IndexOf("oracle") >= 0)
            {
                result = "ORACLE";
            }
            return result;
        }

        #region 文件上传删除接口

        /// <summary>
        /// 将附件从临时文件路径复制到目标路径
        /// </summary>
        /// <param name="RelativeTargetPath">目标文件保存的相对路径</param>
        /// <param name="strTempFilePath">临时文件路径</param>
        /// <param name="strSrcFilePath">源文件路径(原先的相对路径)</param>
        /// <returns></returns>
        public static string ClearUpAccessories(string RelativeTargetPath, string strTempFilePath, string strSrcFilePath)
        {
            // A temporary file that doesn't exist returns "" without copying anything.
            if (!File.Exists(Share.IO.GetAbsolutePath(strTempFilePath)))
                return ""; //路径不存在则退出
            // The backslash is checked first here, the reverse of GetFileName's order. A path with
            // no separator returns "" without copying.
            int startIndex = strTempFilePath.LastIndexOf('\\');
            if (startIndex < 0)
            {
                startIndex = strTempFilePath.LastIndexOf('/');
                if (startIndex < 0) return "";
            }
            string fileName = strTempFilePath.Substring(startIndex + 1);
            // The trailing slash makes the returned relative path well-formed when fileName is
            // appended.
            if (!RelativeTargetPath.EndsWith("/")) RelativeTargetPath = RelativeTargetPath + "/";
            string destFileWholePath = Share.IO.GetAbsolutePath(RelativeTargetPath); //目标文件保存的绝对路径
            // CreateDirectory also creates any missing parent folders.
            if (!Directory.Exists(destFileWholePath)) Directory.CreateDirectory(destFileWholePath);
            // The overwrite flag is true, so an existing file with the same name in the target
            // folder is replaced.
            System.IO.File.Copy(Share.IO.GetAbsolutePath(strTempFilePath),destFileWholePath + fileName,true);
            // Returns the new relative path. For example, target "upload/docs" with temp file
            // "temp/abc.pdf" gives "upload/docs/abc.pdf".
            return RelativeTargetPath + fileName;

        }
        #endregion
    }
}
