/*
 * Shared helpers for the web pages. They build HTML fragments and whole message pages, with theme
 * image and CSS paths taken from the session's "ThemePath"; they escape text for JavaScript, SQL
 * literals, HTML and regex patterns; they build Oracle date expressions; and they reduce HTML to
 * plain text. The nested IO class maps relative paths starting with "/" to absolute paths under
 * the configured FileSavePath root and back, copies and prunes attachment files, and rewrites
 * attachment links inside HTML between a stored form and a per-user encrypted form. The nested ID
 * class splits and joins "parent" strings made of concatenated 36-character Guid texts.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using JALSALIA;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using JALSALIA.Common.Serialize;
using System.Runtime.Serialization.Json;
using System.ServiceModel.Channels;
using Newtonsoft.Json;
using System.Web.Script.Serialization;
using System.Text;
using System.Data.Linq;
using System.Linq;
using System.Linq.Expressions;
using System.Xml.Serialization;

public static class Share
{


    /// <summary>
    /// Runs the platform's application and style initialisation once, the first time a member of
    /// Share itself is used. Using only Share.IO or Share.ID does not run it, because a nested
    /// class has its own type initialiser.
    /// </summary>
    static Share()
    {
        PlatformManage.Applications.Init();
        PlatformManage.Style.Init();
    }

    /// <summary>
    /// 创建翻页区
    /// 分页控件
    /// </summary>
    /// <param name="Record">每页多少条</param>
    /// <param name="PageNum">第几页</param>
    /// <param name="RecordMax">记录集</param>
    /// <param name="ActionURL">目标URL</param>
    /// <param name="Hidden">保留变量</param>
    /// <returns></returns>
    [Obsolete("已过时，建议使用列表页控件")]
    public static string PageBreak(ref int Record, ref int PageNum, int RecordMax, string ActionURL, string Hidden)
    {
        // Pagination bar. Record (page size) and PageNum are clamped in place, so the caller sees
        // the corrected values after the call.
        System.Text.StringBuilder _HTML = new System.Text.StringBuilder();

        //条数
        if (Record > RecordMax) { Record = RecordMax; }
        // An empty result set still yields a page size of 1: with RecordMax 0, Record is first cut
        // to 0 and then raised to 1, which keeps the division below from dividing by zero.
        if (Record < 1) { Record = 1; }

        //生成页数
        int PageMax = RecordMax / Record;
        // Rounds up: 25 records at 10 per page gives 25 / 10 = 2 with remainder 5, so PageMax is
        // 3.
        if (RecordMax % Record > 0) { PageMax = PageMax + 1; }

        // The lower clamp runs last, so when PageMax is 0 (no records) PageNum ends at 1 and the
        // drop-down below gets no options.
        if (PageNum > PageMax) PageNum = PageMax;
        if (PageNum < 1) PageNum = 1;


        // A GET form, so the chosen page and page size reach the target as query values; Hidden is
        // written inside the form so any extra fields it carries are submitted with them.
        _HTML.AppendFormat("<form method=\"get\" action=\"{0}\">", ActionURL);
        //保留变量
        _HTML.Append(Hidden);


        _HTML.Append("<div style=\"float: left;width:26%;padding: 10px 0px 0px 0px;text-align : center;\">");
        //生成点击页数的URL
        int SelectPageNum = 1;
        // With a single page (or none), all four navigation words are shown as plain text with no
        // links.
        if (PageMax > 1)
        {
            if (PageNum > 1)
            {
                // Each link climbs two parents (anchor, then div) to reach the form. It writes the
                // target page into the form's PageNum field, which is the select element created
                // below, and then submits; moving these anchors to another nesting depth would
                // break this.
                _HTML.Append("<a href=\"#\" onclick=\"JScript:this.parentNode.parentNode.PageNum.value='1';this.parentNode.parentNode.submit();return false;\">首页</a>&nbsp;");
                _HTML.AppendFormat("<a href=\"#\" onclick=\"JScript:this.parentNode.parentNode.PageNum.value='{0}';this.parentNode.parentNode.submit();return false;\">前页</a>", PageNum - 1);
            }
            else
            {
                _HTML.Append("首页&nbsp;前页");
            }
            if (PageNum < PageMax)
            {
                _HTML.AppendFormat("&nbsp;<a href=\"#\" onclick=\"JScript:this.parentNode.parentNode.PageNum.value='{0}';this.parentNode.parentNode.submit();return false;\">后页</a>&nbsp;", PageNum + 1);
                _HTML.AppendFormat("<a href=\"#\" onclick=\"JScript:this.parentNode.parentNode.PageNum.value='{0}';this.parentNode.parentNode.submit();return false;\">尾页</a>", PageMax);
                // The drop-down preselects the page after the current one, or page 1 when the
                // current page is the last.
                SelectPageNum = PageNum + 1;
            }
            else
            {
                _HTML.AppendFormat("&nbsp;后页&nbsp;尾页");
            }
        }
        else
        {
            _HTML.AppendFormat("首页&nbsp;前页&nbsp;后页&nbsp;尾页");
        }

        _HTML.AppendFormat("</div>");

        // This select is the only PageNum field in the form, so both the links and the Go button
        // submit whatever value it holds.
        _HTML.AppendFormat("<div style=\"float: right;width:30%;text-align : center;\">转到:<select name=\"PageNum\">");

        for (int i = 1; i <= PageMax; i++)
        {
            _HTML.AppendFormat("<option value=\"{0}\"", i);
            if (i == SelectPageNum)
            {
                _HTML.Append(" selected=\"selected\"");
            }
            _HTML.AppendFormat(">{0}</option>", i);
        }
        // Calls ToString on the session's ThemePath, so a session without that value throws a
        // NullReferenceException here.
        _HTML.AppendFormat("</select>&nbsp;<button onclick=\"JScript:this.form.submit();\"><img border=\"0\" src=\"{0}/Images/Goto.Gif\" align=\"absbottom\" />&nbsp;翻页</button>", HttpContext.Current.Session["ThemePath"].ToString());
        _HTML.Append("</div>");

        _HTML.Append("<div style=\"padding: 3px 0px 0px 0px;text-align : center;\">");
        // The editable Record box sends a new page size with the next submit; the caller passes it
        // back in and the method clamps it again.
        _HTML.AppendFormat("共{0}条信息&nbsp;每页<input maxlength=\"4\" class=\"MyText\" valueType=\"integer\" type=\"text\" name=\"Record\" size=\"2\" value=\"{1}\" />条&nbsp;&nbsp;页次:<span style=\"font-weight:bold;color:red\">{2}</span>/{3}页", RecordMax, Record, PageNum, PageMax);
        _HTML.Append("</div></form>");
        return _HTML.ToString();
    }
    /// <summary>
    /// 返回提示信息
    /// </summary>
    /// <param name="MTitle">提示内容</param>
    /// <returns></returns>
    public static string Message(string MTitle, string MNote)
    {
        // Builds a whole standalone HTML page: a title, the theme's Share.css, the strGetHeadbox
        // banner with the title, and the note centred in a bordered box. MTitle and MNote are
        // inserted as given.
        System.Text.StringBuilder _HTML = new System.Text.StringBuilder();
        _HTML.AppendFormat("<html><head><title>{0}</title><meta http-equiv='Content-Type' content='text/html; charset=gb2312'>", MTitle);
        _HTML.AppendFormat("<LINK href='{0}/CSS/Share.css' type=text/css rel=stylesheet></head>", HttpContext.Current.Session["ThemePath"].ToString());

        // The title appears twice, in the head's title element and in the red banner.
        _HTML.AppendFormat("<body leftMargin=0 topMargin=0 MARGINHEIGHT=0 MARGINWIDTH=0>{0}", strGetHeadbox(MTitle));
        _HTML.Append("<br><br><br><br><TABLE WIDTH=100% BORDER=0 CELLSPACING=0 CELLPADDING=0><TR>");
        _HTML.Append("<td width=30%></td><TD><TABLE WIDTH=100% height=70 BORDER=2 bordercolor=#ff9900 CELLSPACING=0 CELLPADDING=0><tr><td><TABLE WIDTH=100% height=70 BORDER=0 CELLSPACING=0 CELLPADDING=0><TR bgcolor=#eeeeee>");
        _HTML.AppendFormat("<td>&nbsp;&nbsp;&nbsp;&nbsp;</td><td align=center nowrap>{0}</td><td>&nbsp;&nbsp;&nbsp;&nbsp;</td></tr></table></td></tr></table></td><td width=30%></td></tr></table>", MNote);
        _HTML.Append("<br><br></BODY></HTML>");
        return _HTML.ToString();
    }
    /// <summary>
    /// 输出消息框
    /// </summary>
    /// <param name="HTML">信息内容</param>
    /// <returns></returns>
    public static string strGetHeadbox(string HTML)
    {
        System.Text.StringBuilder _HTML = new System.Text.StringBuilder();

        _HTML.Append("<table width='100%' height='30' cellspacing='0' cellpadding='0'>");
        _HTML.Append("<tr valign=center>");
        // The text goes after a leading "*" and is inserted as raw HTML, not escaped.
        _HTML.AppendFormat("<td style=\"background-image: url({0}/Images/bg1.jpg);color: red;font-size: 12px\" align=left valign=center ID=\"strGetHeadbox\">&nbsp;*&nbsp;{1}</td>", HttpContext.Current.Session["ThemePath"].ToString(), HTML);
        _HTML.Append("</tr>");
        _HTML.Append("</table>");

        return _HTML.ToString();
    }
    /// <summary>
    /// 输出带按钮区的消息框
    /// </summary>
    /// <param name="Title">消息内容</param>
    /// <param name="HTML">按钮区</param>
    /// <returns></returns>
    public static string strGetHeadboxButton(string Title, string HTML)
    {
        System.Text.StringBuilder _HTML = new System.Text.StringBuilder();
        _HTML.Append("<table width=\"100%\" height=\"30\" cellspacing=\"0\" cellpadding=\"0\"><tr valign=center>");
        // Unlike strGetHeadbox, ThemePath is passed to AppendFormat without ToString, so a missing
        // value gives an empty prefix here instead of an exception.
        _HTML.AppendFormat("<td style=\"background-image: url({0}/Images/bg1.jpg);color: red;font-size: 12px;\"><table width=\"100%\" border=\"0\" cellspacing=\"0\" cellpadding=\"0\"><tr>", HttpContext.Current.Session["ThemePath"]);
        _HTML.AppendFormat("<td align=left valign=center style=\"color: red;font-size: 12px\">&nbsp;*&nbsp;{0}</td>", Title);
        // The right-hand cell holds caller-supplied markup, such as buttons, next to the red title
        // text.
        _HTML.AppendFormat("<td align=right valign=center style=\"color: red;font-size: 12px\">{0}&nbsp;</td>", HTML);
        _HTML.Append("</tr></table></td></tr></table>");
        return _HTML.ToString();
    }
    /// <summary>
    /// 格式化Doc文本文件,将文本文件输出为JS用，特殊字符采用转义过
    /// </summary>
    /// <param name="content">doc文件</param>
    /// <returns></returns>
    [Obsolete("已过时，无利用价值")]
    public static string ShowDocToWrite(string content)
    {
        // Escapes text for use inside a JavaScript string literal. Backslashes are doubled first
        // so the backslashes added by the later replacements are not doubled again: a'b becomes
        // a\'b, not a\\'b. Null or whitespace-only input returns "".
        if (content == null || content.Trim() == "")
        {
            return "";
        }
        else
        {
            //过滤 \
            content = content.Replace("\\", "\\\\");
            //过滤 /
            content = content.Replace("/", "\\/");
            //过滤回车
            content = content.Replace("\r", "\\r");
            //过滤换行
            content = content.Replace("\n", "\\n");
            //过滤单引号
            content = content.Replace("'", "\\'");
            //过滤双引号
            content = content.Replace("\"", "\\\"");
            return content;
        }
    }
    /// <summary>
    /// 清理字符串，以便入库
    /// </summary>
    /// <param name="content">文本内容</param>
    /// <returns></returns>
    public static string CleanUpStrWriteBase(string content)
    {
        // Doubles single quotes so the text fits inside a SQL single-quoted literal: O'Neil
        // becomes O''Neil. Whitespace-only input collapses to "" rather than being kept.
        if (content == null || content.Trim() == "")
        {
            return "";
        }
        else
            return content.Replace("'", "''");
    }
    /// <summary>
    /// 格式化文本输出为Html格式
    /// </summary>
    /// <param name="content">文本内容</param>
    /// <returns></returns>
    public static string FormatStr(string content)
    {
        // Replaces '&' first; doing it later would turn the entities made by the other
        // replacements into "&amp;lt;" and so on. Every space becomes &nbsp;, so runs of spaces
        // survive when the text is shown as HTML.
        if (content == null || content.Trim() == "")
        {
            return "";
        }
        else
        {
            //过滤 &        
            content = content.Replace("&", "&amp;");
            //过滤<
            content = content.Replace("<", "&lt;");
            //过滤>
            content = content.Replace(">", "&gt;");
            //过滤空格
            content = content.Replace(" ", "&nbsp;");
            //过滤双引号
            content = content.Replace("\"", "&quot;");
            return content;
        }
    }
    /// <summary>
    /// 数据库时间格式化
    /// </summary>
    /// <param name="vDate">格式化对象</param>
    /// <param name="interval">日期尺度</param>
    /// <returns>格式化后的日期字符串, Y => yyyy
    ///  M => yyyy-MM
    ///  D => yyyy-MM-dd
    ///  H => yyyy-MM-dd hh24
    ///  N => yyyy-MM-dd hh24:mi 
    ///  S => yyyy-MM-dd hh24:mi:ss</returns>
    public static string GetORACLEDateString(DateTime vDate, string interval)
    {
        string ret = "";
        // interval is matched without regard to case, and a null interval throws on ToUpper. Date
        // parts are written without zero padding, so month 3 and day 7 appear as "-3-7".
        // DateTime.Hour is already 0–23, which matches the hh24 format.
        switch (interval.ToUpper())
        {
            case "Y":
                {
                    ret = "TO_DATE('" + vDate.Year.ToString() + "', 'yyyy')";
                    break;
                }
            case "M":
                {
                    ret = "TO_DATE('" + vDate.Year.ToString() + "-" + vDate.Month.ToString() + "', 'yyyy-mm')";
                    break;
                }
            case "D":
                {
                    ret = "TO_DATE('" + vDate.Year.ToString() + "-" + vDate.Month.ToString() + "-" + vDate.Day.ToString() + "', 'yyyy-mm-dd')";
                    break;
                }
            case "H":
                {
                    ret = "TO_DATE('" + vDate.Year.ToString() + "-" + vDate.Month.ToString() + "-" + vDate.Day.ToString() + " " + vDate.Hour.ToString() + "', 'yyyy-mm-dd hh24')";
                    break;
                }
            case "N":
                {
                    ret = "TO_DATE('" + vDate.Year.ToString() + "-" + vDate.Month.ToString() + "-" + vDate.Day.ToString() + " " + vDate.Hour.ToString() + ":" + vDate.Minute.ToString() + "', 'yyyy-mm-dd hh24:mi')";
                    break;
                }
            // Any interval other than Y, M, D, H or N, including "S", gives full second precision.
            default:
                {
                    ret = "TO_DATE('" + vDate.Year.ToString() + "-" + vDate.Month.ToString() + "-" + vDate.Day.ToString() + " " + vDate.Hour.ToString() + ":" + vDate.Minute.ToString() + ":" + vDate.Second.ToString() + "', 'yyyy-mm-dd hh24:mi:ss')";
                    break;
                }
        }
        return ret;
    }
    /// <summary>
    /// 数据库时间字段格式化
    /// </summary>
    /// <param name="vField">日期字段</param>
    /// <param name="interval">日期尺度</param>
    /// <returns>格式化后的日期字符串</returns>
    public static string GetORACLEDateFieldString(string vField, string interval)
    {
        // Truncates a column or expression to the given unit by converting it to text in the
        // unit's format and parsing that text back, for example to the day for "D". vField is
        // placed into the SQL as given. Unknown intervals fall back to seconds, as in
        // GetORACLEDateString.
        string ret = "";
        switch (interval.ToUpper())
        {
            case "Y":
                {
                    ret = "TO_DATE(TO_CHAR(" + vField + ",'yyyy'), 'yyyy')";
                    break;
                }
            case "M":
                {
                    ret = "TO_DATE(TO_CHAR(" + vField + ",'yyyy-mm'), 'yyyy-mm')";
                    break;
                }
            case "D":
                {
                    ret = "TO_DATE(TO_CHAR(" + vField + ",'yyyy-mm-dd'), 'yyyy-mm-dd')";
                    break;
                }
            case "H":
                {
                    ret = "TO_DATE(TO_CHAR(" + vField + ",'yyyy-mm-dd hh24'), 'yyyy-mm-dd hh24')";
                    break;
                }
            case "N":
                {
                    ret = "TO_DATE(TO_CHAR(" + vField + ",'yyyy-mm-dd hh24:mi'), 'yyyy-mm-dd hh24:mi')";
                    break;
                }
            default:
                {
                    ret = "TO_DATE(TO_CHAR(" + vField + ",'yyyy-mm-dd hh24:mi:ss'), 'yyyy-mm-dd hh24:mi:ss')";
                    break;
                }
        }

        return ret;
    }

    /// <summary>
    /// 清理附件文件
    /// </summary>
    /// <param name="defaultPath">默认保存路径</param>
    /// <param name="pendingAccessories">用|分隔的待清理附件的相对路径</param>
    /// <returns>已清理保存的附件</returns>
    [Obsolete("updated exist,please use the IO.GetCleanAccessories().")]
    public static string ClearUpAccessories(string defaultPath, string pendingAccessories)
    {
        // This and the three methods below always throw; the message names the Share.IO method to
        // use instead.
        throw new Exception("该方法已过时，请使用 IO.GetCleanAccessories 方法！");
    }
    [Obsolete("已经作废,请使用IO.GetAccessoryRelativePath()方法")]
    public static string GetBackupDateFolder(DateTime DateStr)
    {
        throw new System.Exception("该方法已作废！");
    }
    [Obsolete("该方法已过时，请使用 IO.GetAbsolutePath 方法！", false)]
    public static string GetPhysicalPath(string path)
    {
        throw new System.Exception("该方法已过时，请使用 IO.GetAbsolutePath 方法！");
    }
    [Obsolete("该方法已过时，请使用 IO.GetSize 方法！", false)]
    public static long GetFolderSize(string path)
    {
        throw new System.Exception("该方法已过时，请使用 IO.GetSize 方法！");
    }

    /// <summary>
    /// 返回正则替换的字符串
    /// \ . $ ^ { [ ( | ) * + ?
    /// </summary>
    /// <param name="content"></param>
    /// <returns></returns>
    public static string GetRegexByString(string content)
    {
        // Backslash is escaped first so the backslashes added for the other characters are not
        // escaped a second time. Characters not in this list, such as ']', '}' and '#', are left
        // unchanged.
        content = content.Replace(@"\", @"\\");
        content = content.Replace(".", @"\.");
        content = content.Replace("$", @"\$");
        content = content.Replace("^", @"\^");
        content = content.Replace("{", @"\{");
        content = content.Replace("[", @"\[");
        content = content.Replace("(", @"\(");
        content = content.Replace("|", @"\|");
        content = content.Replace(")", @"\)");
        content = content.Replace("*", @"\*");
        content = content.Replace("+", @"\+");
        content = content.Replace("?", @"\?");
        return content;
    }
    /// <summary>
    /// 获取HTML源码中的文本
    /// </summary>
    /// <param name="source">HTML源码</param>
    /// <returns></returns>
    public static string GetTextByHTML(string source)
    {
        string result;

        // Line breaks and tabs become spaces before the regexes run, because '.' does not match
        // '\n' without RegexOptions.Singleline; this lets the head, script and style removals span
        // what were separate lines.
        result = source.Replace("\r", " ");
        result = result.Replace("\n", " ");
        result = result.Replace("\t", " ");

        // Greedy match: everything from the first <head> to the last </head> is removed.
        result = System.Text.RegularExpressions.Regex.Replace(result, @"(<head>).*(</head>)", string.Empty, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        // Script opening tags with attributes are first reduced to a bare <script>, so the lazy
        // pattern on the next line can remove each block through its nearest </script>. Style tags
        // get the same two steps.
        result = System.Text.RegularExpressions.Regex.Replace(result, @"<( )*script([^>])*>", "<script>", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        result = System.Text.RegularExpressions.Regex.Replace(result, @"(<script>).*?(</script>)", string.Empty, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        result = System.Text.RegularExpressions.Regex.Replace(result, @"<( )*style([^>])*>", "<style>", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        result = System.Text.RegularExpressions.Regex.Replace(result, @"(<style>).*?(</style>)", string.Empty, System.Text.RegularExpressions.RegexOptions.IgnoreCase);

        // Layout tags become whitespace before all other tags are stripped: a table cell becomes a
        // space, br and li become one '\r', and tr and p become two.
        result = System.Text.RegularExpressions.Regex.Replace(result, @"<( )*td([^>])*>", " ", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        result = System.Text.RegularExpressions.Regex.Replace(result, @"<( )*br( )*>", "\r", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        result = System.Text.RegularExpressions.Regex.Replace(result, @"<( )*li( )*>", "\r", System.Text.RegularExpressions.RegexOptions.IgnoreCase);

        result = System.Text.RegularExpressions.Regex.Replace(result, @"<( )*tr([^>])*>", "\r\r", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        result = System.Text.RegularExpressions.Regex.Replace(result, @"<( )*p([^>])*>", "\r\r", System.Text.RegularExpressions.RegexOptions.IgnoreCase);


        // Removes every remaining tag, including closing tags and self-closing forms such as <br/>
        // that the br pattern above does not match.
        result = System.Text.RegularExpressions.Regex.Replace(result, @"<[^>]*>", string.Empty, System.Text.RegularExpressions.RegexOptions.IgnoreCase);

        // Only these four entities are decoded. Any other entity whose name is 2 to 6 characters
        // long is then removed outright, so "&copy;" disappears instead of becoming a symbol.
        result = System.Text.RegularExpressions.Regex.Replace(result, @"&amp;", "&", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        result = System.Text.RegularExpressions.Regex.Replace(result, @"&nbsp;", " ", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        result = System.Text.RegularExpressions.Regex.Replace(result, @"&lt;", "<", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        result = System.Text.RegularExpressions.Regex.Replace(result, @"&gt;", ">", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        result = System.Text.RegularExpressions.Regex.Replace(result, @"&(.{2,6});", string.Empty, System.Text.RegularExpressions.RegexOptions.IgnoreCase);

        // Whitespace normalisation: space runs become one space, spaces between two '\r' are
        // removed, and each run of '\r' pairs becomes one "\r\n". For example "a\r\r\r\rb" ends as
        // "a\r\nb". A single '\r' from br or li is not changed by the last step.
        result = System.Text.RegularExpressions.Regex.Replace(result, @" ( )+", " ");
        result = System.Text.RegularExpressions.Regex.Replace(result, @"(\r)( )+(\r)", "\r\r");
        result = System.Text.RegularExpressions.Regex.Replace(result, @"(\r\r)+", "\r\n");

        return result;
    }
    /// <summary>
    /// File storage helpers. Relative paths use '/' and start with it, such as "/Temp/x/a.txt", and
    /// always map under RootPath.
    /// </summary>
    public static class IO
    {
        /// <summary>
        /// DownloadUrl and DisplayUrl are handler paths; the encrypted, URL-encoded path code is
        /// appended after "Code=".
        /// </summary>
        public const string DisplayUrlKey = "DISPLAY_URL_KEY_PLACEHOLDER";
        public const string DownloadUrl = "/PublicFunction/FileManage/Download.ashx?Code=";
        public const string DisplayUrl = "/PublicFunction/FileManage/Display.ashx?Code=";

        static IO()
        {
            // Static field initialisers run before this constructor body, so Separator is already
            // set here. If FileSavePath is missing from appSettings, RootPath is null, EndsWith
            // throws, and every use of IO then fails with a TypeInitializationException.
            RootPath = System.Configuration.ConfigurationManager.AppSettings["FileSavePath"];
            RootPath = RootPath.EndsWith(Separator) ? RootPath : RootPath + Separator;
        }

        /// <summary>
        /// The configured root, always ending with the platform separator.
        /// </summary>
        private static readonly string RootPath;
        // 本机的目录分隔符（站点也运行于 Mono/Linux）
        private static readonly string Separator = System.IO.Path.DirectorySeparatorChar.ToString();
        /// <summary>
        /// 获取日期目录
        /// </summary>
        private static string GetDateFolder(DateTime DateStr)
        {
            // Eight-digit yyyyMMdd folder name; for example, month 3 and day 7 become "03" and
            // "07".
            return DateStr.Year.ToString().PadLeft(4, '0') + DateStr.Month.ToString().PadLeft(2, '0') + DateStr.Day.ToString().PadLeft(2, '0');
        }

        public static bool IsAbsolutePath(string Path)
        {
            // A plain prefix test against RootPath that ignores case, without resolving ".."
            // parts.
            return Path.StartsWith(RootPath, StringComparison.CurrentCultureIgnoreCase);
        }

        public static bool IsRelativePath(string Path)
        {
            // A path counts as relative when it is not blank, does not start with RootPath, and
            // contains no backslash. A null path throws on Trim.
            bool IsRelativePath = false;
            if (Path.Trim() != "")
            {
                if (!IsAbsolutePath(Path))
                {
                    IsRelativePath = (Path.IndexOf("\\") < 0);
                }
            }
            return IsRelativePath;
        }

        /// <summary>
        /// 获取相对路径
        /// </summary>
        /// <param name="AbsolutePath"></param>
        /// <returns></returns>
        public static string GetRelativePath(string AbsolutePath)
        {
            if (IsAbsolutePath(AbsolutePath))
            {
                // Cuts one character before the end of RootPath so the separator that ends the
                // root becomes the leading character. With a root of "D:\Files\",
                // "D:\Files\Temp\a.txt" becomes "\Temp\a.txt" and then "/Temp/a.txt".
                return AbsolutePath.Substring(RootPath.Length - 1).Replace("\\", "/");
            }
            else
                return AbsolutePath;
        }

        /// <summary>
        /// 获取绝对路径
        /// </summary>
        /// <param name="RelativePath"></param>
        /// <returns></returns>
        public static string GetAbsolutePath(string RelativePath)
        {
            if (IsRelativePath(RelativePath))
            {
                // Drops the leading '/' so the path joins RootPath with no doubled separator, then
                // turns '/' into the local separator.
                RelativePath = RelativePath.StartsWith("/") ? RelativePath.Substring(1) : RelativePath;
                string AbsolutePath = RootPath + RelativePath.Replace("/", Separator);
                // Both paths are resolved with GetFullPath before comparing, so ".." parts count:
                // "/Temp/../../x" resolves outside the root and causes an ArgumentException.
                string FullRootPath = System.IO.Path.GetFullPath(RootPath);
                if (!System.IO.Path.GetFullPath(AbsolutePath).StartsWith(FullRootPath, StringComparison.OrdinalIgnoreCase))
                {
                    throw new ArgumentException("路径超出文件保存目录！", "RelativePath");
                }
                return AbsolutePath;
            }
            else
            {
                // A non-relative input is returned unchanged when blank. Otherwise it must also
                // resolve under the root, or the same ArgumentException is thrown.
                if (RelativePath.Trim() != "" && !System.IO.Path.GetFullPath(RelativePath).StartsWith(System.IO.Path.GetFullPath(RootPath), StringComparison.OrdinalIgnoreCase))
                {
                    throw new ArgumentException("路径超出文件保存目录！", "RelativePath");
                }
                return RelativePath;
            }
        }

        /// <summary>
        /// 获取附件的相对路径（返回值收尾包含/）
        /// </summary>
        public static string GetAccessoryRelativePath(DateTime date, string type, string code)
        {
            // For example "/Accessories/yyyyMMdd/type/code/", with type and code trimmed; the
            // result starts and ends with '/'.
            return "/Accessories/" + GetDateFolder(date) + "/" + type.Trim() + "/" + code.Trim() + "/";
        }

        /// <summary>
        /// 获取数据库的相对路径（返回值收尾包含/）
        /// </summary>
        public static string GetDatabaseRelativePath(string code)
        {
            return "/Database/" + code.Trim() + "/";
        }

        /// <summary>
        /// 获取临时备份目录的相对路径（返回值收尾包含/）
        /// </summary>
        public static string GetTempRelativePath(string MemID)
        {
            return "/Temp/" + MemID.Trim() + "/";
        }
        public static string GetNewTempRelativePath(string MemID)
        {
            // Each call adds a fresh Guid folder, so two calls for the same MemID never share a
            // folder.
            return "/Temp/" + MemID.Trim() + "/" + Guid.NewGuid() + "/";
        }

        /// <summary>
        /// 获取下载文件URL
        /// </summary>
        /// <param name="RelativePath"></param>
        /// <returns></returns>
        public static string GetDownloadUrl(string RelativePath)
        {
            // Returns "" unless the path is relative and names an existing file. The code is
            // encrypted with the current user's key and URL-encoded; if no user key is available,
            // the encryption yields "" and the URL ends in an empty Code.
            if (IsRelativePath(RelativePath))
            {
                if (File.Exists(GetAbsolutePath(RelativePath)))
                {
                    return DownloadUrl + HttpContext.Current.Server.UrlEncode(EncryptoRelativePath(RelativePath));
                }
            }
            return "";
        }

        /// <summary>
        /// 获取显示文件URL
        /// </summary>
        public static string GetDisplayUrl(string RelativePath)
        {
            // Same rules as GetDownloadUrl, but the result points at the display handler.
            if (IsRelativePath(RelativePath))
            {
                if (File.Exists(GetAbsolutePath(RelativePath)))
                {
                    return DisplayUrl + HttpContext.Current.Server.UrlEncode(EncryptoRelativePath(RelativePath));
                }
            }
            return "";
        }

        /// <summary>
        /// 获取文件或文件夹大小
        /// </summary>
        public static long GetSize(string RelativePath)
        {
            // Returns a file's length, or the total length of all files in a folder and its
            // subfolders. Returns 0 for a path that is missing or not relative.
            long Size = 0;

            if (IsRelativePath(RelativePath))
            {
                string AbsolutePath = GetAbsolutePath(RelativePath);
                if (File.Exists(AbsolutePath))
                {
                    Size = new FileInfo(AbsolutePath).Length;
                }
                else if (Directory.Exists(AbsolutePath))
                {
                    Size = new DirectoryInfo(AbsolutePath).GetFiles("*", SearchOption.AllDirectories).Sum(f => f.Length);
                }
            }

            return Size;
        }

        /// <summary>
        /// 清理附件文件
        /// </summary>
        /// <param name="RelativeTargetPath">相对目标路径</param>
        /// <param name="pendingAccessories">用:分割的相对旧/新路径</param>
        /// <returns>已清理保存的附件</returns>
        public static string GetCleanAccessories(string RelativeTargetPath, string pendingAccessories)
        {
            // pendingAccessories has the form "keep1|keep2:del1|del2". The part before ':' lists
            // files to keep in the target folder, the part after lists files to delete, and either
            // part may be empty. Returns the kept files' relative paths joined by '|'.
            if (pendingAccessories.Trim() == "")
            {
                return "";
            }

            string[] cd = pendingAccessories.Split(new string[] { ":" }, StringSplitOptions.None);
            string[] cs = new string[0];
            string[] ds = new string[0];
            if (cd.Length > 0)
            {
                string c = cd[0];
                cs = c.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
            }
            if (cd.Length > 1)
            {
                string d = cd[1];
                ds = d.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
            }

            // The target folder is created only when a file actually has to be copied into it.
            string AbsoluteTargetPath = GetAbsolutePath(RelativeTargetPath);
            AbsoluteTargetPath = AbsoluteTargetPath.EndsWith(Separator) ? AbsoluteTargetPath : AbsoluteTargetPath + Separator;
            bool HasDirectory = Directory.Exists(AbsoluteTargetPath);

            // Deletions run before copies and only touch files that resolve inside the target
            // folder. A file named in both lists that already sits in the target is therefore
            // deleted first and left out of the result.
            foreach (string d in ds)
            {
                string AbsoluteOldFile = System.IO.Path.GetFullPath(GetAbsolutePath(d));
                if (AbsoluteOldFile.StartsWith(System.IO.Path.GetFullPath(AbsoluteTargetPath), StringComparison.CurrentCultureIgnoreCase))
                {
                    FileInfo f = new FileInfo(AbsoluteOldFile);
                    if (f.Exists)
                    {
                        f.Delete();
                    }
                }
            }

            List<string> NewfilePathList = new List<string>();
            foreach (string c in cs)
            {
                string AbsoluteNewFile = GetAbsolutePath(c);
                FileInfo f = new FileInfo(AbsoluteNewFile);

                // A listed file already inside the target is kept where it is. One outside is
                // copied into the target root under its file name, overwriting a file of the same
                // name. Listed files that do not exist are dropped from the result.
                if (AbsoluteNewFile.StartsWith(AbsoluteTargetPath, StringComparison.CurrentCultureIgnoreCase))
                {
                    if (f.Exists)
                    {
                        NewfilePathList.Add(GetRelativePath(AbsoluteNewFile));
                    }
                }
                else
                {
                    if (f.Exists)
                    {
                        if (!HasDirectory)
                        {
                            HasDirectory = Directory.CreateDirectory(AbsoluteTargetPath).Exists;
                        }
                        NewfilePathList.Add(GetRelativePath(f.CopyTo(AbsoluteTargetPath + f.Name, true).FullName));
                    }
                }
            }
            // An empty keep list, or one whose files all fail to exist, returns "".
            return string.Join("|", NewfilePathList.ToArray());
        }

        /// <summary>
        /// 通过附件相对路径获取附件WEB引用路径，以“|”分隔
        /// </summary>
        public static string GetAccessoriesInfoByPath(string accessoriesRelativePath)
        {
            // Lists every file under the folder, subfolders included, as relative paths joined by
            // '|'. A missing folder gives "".
            List<string> Accessories = new List<string>();
            if (Directory.Exists(GetAbsolutePath(accessoriesRelativePath)))
            {
                foreach (string file in Directory.GetFiles(GetAbsolutePath(accessoriesRelativePath), "*", SearchOption.AllDirectories))
                {
                    Accessories.Add(GetRelativePath(file));
                }
            }
            return string.Join("|", Accessories.ToArray());
        }

        public static string GetDisplayHTML(string RelativeTargetPath, string HTML)
        {
            // Turns stored HTML into rendered HTML. Each plain link DisplayUrl + relativePath that
            // points at a file in the target folder is replaced with that file's per-user
            // encrypted display URL. GetSaveHTML performs the reverse step.
            string AbsoluteTargetPath = GetAbsolutePath(RelativeTargetPath);
            AbsoluteTargetPath = AbsoluteTargetPath.EndsWith(Separator) ? AbsoluteTargetPath : AbsoluteTargetPath + Separator;
            DirectoryInfo TargetDirectory = new DirectoryInfo(AbsoluteTargetPath);

            if (TargetDirectory.Exists)
            {
                foreach (FileInfo file in TargetDirectory.GetFiles("*", SearchOption.AllDirectories))
                {
                    string RelativePath = GetRelativePath(file.FullName);
                    // Regex.Escape makes the path match literally, so '.', '?' and similar
                    // characters in it are not treated as regex syntax.
                    HTML = Regex.Replace(HTML, Regex.Escape(DisplayUrl + RelativePath), GetDisplayUrl(RelativePath), RegexOptions.IgnoreCase);
                }
            }
            return HTML;
        }

        public static string GetSaveHTML(string RelativeTargetPath, string RelativeTempPath, string HTML)
        {
            // Prepares HTML for storage. Files in the temp folder that the HTML references by
            // encrypted display URL are copied into the target folder; then every encrypted link
            // to a file in the target is turned back into plain DisplayUrl + relative path.
            // Matching relies on GetDisplayUrl producing the same text it produced when the HTML
            // was rendered for this user.
            string AbsoluteTempPath = GetAbsolutePath(RelativeTempPath);
            AbsoluteTempPath = AbsoluteTempPath.EndsWith(Separator) ? AbsoluteTempPath : AbsoluteTempPath + Separator;

            string AbsoluteTargetPath = GetAbsolutePath(RelativeTargetPath);
            AbsoluteTargetPath = AbsoluteTargetPath.EndsWith(Separator) ? AbsoluteTargetPath : AbsoluteTargetPath + Separator;
            bool HasTargetDirectory = Directory.Exists(AbsoluteTargetPath);

            // Skipped when there is no temp path or when it is the target itself (compared without
            // regard to case), because a file must not be copied onto itself.
            if (!string.IsNullOrEmpty(RelativeTempPath) && AbsoluteTempPath.ToLower() != AbsoluteTargetPath.ToLower())
            {
                DirectoryInfo TempDirectory = new DirectoryInfo(AbsoluteTempPath);
                if (TempDirectory.Exists)
                {
                    foreach (FileInfo file in TempDirectory.GetFiles("*", SearchOption.AllDirectories))
                    {
                        string RelativePath = GetDisplayUrl(GetRelativePath(file.FullName));
                        // This presence check is case-sensitive, while the replacement that
                        // follows ignores case.
                        if (HTML.IndexOf(RelativePath) >= 0)
                        {
                            if (!HasTargetDirectory)
                            {
                                HasTargetDirectory = Directory.CreateDirectory(AbsoluteTargetPath).Exists;
                            }
                            // The copied file goes to the target root under its own name,
                            // overwriting any file of that name, and the link is rewritten to the
                            // copy's plain stored form.
                            HTML = Regex.Replace(HTML, Regex.Escape(RelativePath), DisplayUrl + GetRelativePath(file.CopyTo(AbsoluteTargetPath + file.Name, true).FullName), RegexOptions.IgnoreCase);
                        }
                    }
                }
            }

            if (HasTargetDirectory)
            {
                DirectoryInfo TargetDirectory = new DirectoryInfo(AbsoluteTargetPath);
                foreach (FileInfo file in TargetDirectory.GetFiles("*", SearchOption.AllDirectories))
                {
                    string RelativePath = GetRelativePath(file.FullName);
                    // Also rewrites links to files that were already in the target before this
                    // call.
                    HTML = Regex.Replace(HTML, Regex.Escape(GetDisplayUrl(RelativePath)), DisplayUrl + RelativePath, RegexOptions.IgnoreCase);
                }
            }

            return HTML;
        }

        public static string EncryptoRelativePath(string RelativePath)
        {
            if (IsRelativePath(RelativePath))
            {
                // The key is the ID of the OnLineUser object in the session, so a code works only
                // for the same user ID. Any failure while reading it, such as no HTTP context, no
                // session or no user, is swallowed and gives "".
                string key = null;

                try
                {
                    OnLineUser olu = HttpContext.Current.Session["OnLineUser"] as OnLineUser;
                    key = olu.ID.ToString();
                }
                catch { }

                if (!string.IsNullOrEmpty(key))
                {
                    // Encrypto returns Base64 text; its bytes are decoded and passed to
                    // GetStringByByte to form the code. DecryptoRelativePath reverses these steps
                    // in the opposite order.
                    return JALSALIA.Common.Cryptography.GetStringByByte(Convert.FromBase64String(JALSALIA.Common.Cryptography.Encrypto(RelativePath, key)));
                }
            }
            return "";
        }

        public static string DecryptoRelativePath(string encryptoRelativePath)
        {
            // Uses the same session key lookup as EncryptoRelativePath, with failures likewise
            // giving "".
            string key = null;

            try
            {
                OnLineUser olu = HttpContext.Current.Session["OnLineUser"] as OnLineUser;
                key = olu.ID.ToString();
            }
            catch { }

            if (!string.IsNullOrEmpty(key))
            {
                return JALSALIA.Common.Cryptography.Decrypto(Convert.ToBase64String(JALSALIA.Common.Cryptography.GetByteByString(encryptoRelativePath)), key);
            }

            return "";
        }
    }



    /// <summary>
    /// Guid 处理类
    /// GUID（仅用于新记录）(36)
    ///</summary>
    public static class ID
    {

        /// <summary>
        /// 36 is the length of a Guid's default string form (32 hex digits plus 4 hyphens). The
        /// parent strings below are concatenations of such strings.
        /// </summary>
        public const int IdLength = 36;
        public static readonly Guid Empty = Guid.Empty;

        /// <summary>
        /// 获取一个新 ID
        ///</summary>
        public static Guid NewID()
        {
            return Guid.NewGuid();
        }

        /// <summary>
        /// 通过字符串获取一个 ID
        ///</summary>
        public static Guid GetIdByString(string id)
        {
            // Throws FormatException for text that is not a valid Guid.
            return new Guid(id);
        }

        /// <summary>
        /// 通过父目录路径获取直接上级
        ///</summary>
        public static Guid GetParentIdByParent(string parent)
        {
            // The direct parent is the last 36-character block: a 72-character string yields its
            // second Guid. Empty strings, or lengths not divisible by 36, give Guid.Empty.
            if (!string.IsNullOrEmpty(parent) && parent.Length % IdLength == 0)
            {
                return new Guid(parent.Substring(parent.Length - IdLength));
            }
            return Guid.Empty;
        }

        /// <summary>
        /// 通过父目录路径获取第一级
        ///</summary>
        public static Guid GetRootIdByParent(string parent)
        {
            if (!string.IsNullOrEmpty(parent) && parent.Length % IdLength == 0)
            {
                // The root is the first 36-character block, under the same length rule.
                return new Guid(parent.Substring(0, IdLength));
            }
            return Guid.Empty;
        }

        /// <summary>
        /// 通过父目录路径获取ID集合，由第一级往后
        ///</summary>
        public static Guid[] GetIdArrayByParent(string parent)
        {
            List<Guid> list = new List<Guid>();
            if (!string.IsNullOrEmpty(parent) && parent.Length % IdLength == 0)
            {
                // Walks the string in 36-character steps, root first. A length not divisible by 36
                // gives an empty array, not a partial one.
                for (int i = 0; i < parent.Length; i += IdLength)
                {
                    list.Add(new Guid(parent.Substring(i, IdLength)));
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// 通过ID集合获取父级
        ///</summary>
        public static string GetParentById(Guid[] id)
        {
            // Inverse of GetIdArrayByParent: joins the Guid strings with no separator, so the
            // result's length is 36 times the number of ids.
            StringBuilder sb = new StringBuilder();
            foreach (Guid gid in id)
            {
                sb.Append(gid.ToString());
            }
            return sb.ToString();
        }


        /// <summary>
        /// 通过字符串数组获取一个 ID 数组
        ///</summary>
        public static Guid[] GetIdArrayByStringArray(string[] id)
        {
            List<Guid> reslut = new List<Guid>();
            // A null or malformed entry makes the Guid constructor throw, and the whole conversion
            // fails.
            foreach (string sid in id)
            {
                reslut.Add(new Guid(sid));
            }
            return reslut.ToArray();
        }

        /// <summary>
        /// 通过字符串数组获取一个 ID 数组
        ///</summary>
        public static string[] GetStringArrayByIdArray(Guid[] id)
        {
            List<string> reslut = new List<string>();
            foreach (Guid sid in id)
            {
                reslut.Add(sid.ToString());
            }
            return reslut.ToArray();
        }
    }
}
