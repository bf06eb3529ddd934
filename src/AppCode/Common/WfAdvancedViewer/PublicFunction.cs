/*
 * Helpers for list pages in the advanced viewer. FormatDate turns a date string into a short date,
 * and GetPagerString counts matching rows and builds the HTML for pager links and a page
 * drop-down. GetDeptName turns a semicolon-separated id list into comma-joined member names, and
 * CutString shortens text by its byte width. None of the helpers keep state between calls, so they
 * can be called in any order.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using System.Reflection;
using JALSALIA.Members;
using JALSALIA.Dictionary;

public class PublicFunction
{
    public PublicFunction()
	{
	}

    public static void CheckApplication()
    {
    }
    
    /// <summary>
    /// Null or empty input gives an empty string. Any other input is parsed by Convert.ToDateTime
    /// under the current culture, so text that is not a date throws FormatException.
    /// </summary>
    public string FormatDate(string Date)
    {
        if (Date == null || Date == "")
        {
            return string.Empty;
        }
        else
        {
            string str = Convert.ToDateTime(Date).ToShortDateString();
            return str;
        }
    }

    /// <summary>
    /// PageNumber is passed by ref, so the caller gets back the clamped page it should load. The
    /// row count comes from a count(*) over TableName filtered by WhereStr.
    /// </summary>
    public static string GetPagerString(string TableName, int PageSize, ref int PageNumber, string WhereStr, string Url, string Parameters)
    {
        StringBuilder str = new StringBuilder();
        StringBuilder ddl = new StringBuilder();

        GetData gt = new GetData();

        int RecordCount = Convert.ToInt32(gt.GetOneData(TableName, "count(*)", WhereStr));

        int PageCount = 0;

        //总页数计算
        if (RecordCount % PageSize == 0)
        {
            PageCount = RecordCount / PageSize;
        }
        else
        {
            // Rounds the page count up: 23 records at PageSize 10 give 23 % 10 = 3, so 2 + 1 = 3
            // pages. A PageSize of 0 throws DivideByZeroException.
            PageCount = RecordCount / PageSize + 1;
        }

        //PageNumber规范判断,避免传入的参数在实际页数之外
        if (PageNumber < 1)
        {
            PageNumber = 1;
        }
        else if (PageNumber > PageCount)
        {
            // The lower bound is checked first. With 0 records PageCount is 0, so an input of 5
            // becomes 0 while an input of -2 becomes 1.
            PageNumber = PageCount;
        }

        // A single page or no rows produces no pager at all.
        if (PageCount > 1)
        {
            for (int i = 1; i <= PageCount; i++)
            {
                if (PageNumber == i)
                {
                    ddl.Append("<option value='" + i.ToString() + "' selected>" + i.ToString() + "</option>");
                }
                else
                {
                    ddl.Append("<option value='" + i.ToString() + "'>" + i.ToString() + "</option>");
                }
            }

            str.Append("共" + RecordCount.ToString() + "条记录&nbsp;&nbsp;每页" + PageSize.ToString() + "条&nbsp;&nbsp;");
            str.Append("页次&nbsp;<font color='red'><b>" + PageNumber.ToString() + "</b></font>/" + PageCount.ToString() + "&nbsp;&nbsp;");
            // The previous and next links are not clamped. On page 1 "previous" points to
            // PageNumber=0 and on the last page "next" points past the end; the clamping above
            // corrects this on the next request. Parameters is appended raw, so it must start with
            // '&'.
            str.Append("<a href='" + Url + "?PageNumber=1" + Parameters + "'>最前页</a>&nbsp&nbsp;<a href='" + Url + "?PageNumber=" + Convert.ToString(PageNumber - 1) + Parameters + "'>上一页</a>&nbsp;&nbsp;<a href='" + Url + "?PageNumber=" + Convert.ToString(PageNumber + 1) + Parameters + "'>下一页</a>&nbsp;&nbsp;<a href='" + Url + "?PageNumber=" + PageCount + Parameters + "'>最后页</a>&nbsp;&nbsp;");
            str.Append("转到&nbsp;<select name='PageNumber' onchange=\"window.location='" + Url + "?PageNumber='+this.value+'" + Parameters + "'\">" + ddl.ToString() + "</select>&nbsp;页");

            return str.ToString();
        }
        else
        {
            return string.Empty;
        }
    }

    public string GetDeptName(string DeptId)
    {
        // A null DeptId throws at Split. Empty segments such as in "a;;b" are dropped before the
        // ids are converted and looked up.
        return string.Join(",", JALSALIA.Members.Instance.GetMember(Share.ID.GetIdArrayByStringArray(DeptId.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries))).Select(m => m.Name).ToArray());
    }

    public string GetDeptFromId(string MemId)
    {
        return string.Empty;
    }

    //CutString用于截取部分长度的string
    public string CutString(string str, int length, string overstr)
    {
        // An empty or null suffix falls back to an ellipsis.
        if (string.IsNullOrEmpty(overstr))
        {
            overstr = "...";
        }

        // The length is counted in half-width units and compared against bytes under
        // Encoding.Default, so a character that takes two bytes in that code page uses two units.
        // A null str throws at Trim.
        length *= 2;

        str = str.Trim();

        byte[] sarr = Encoding.Default.GetBytes(str);
        if (sarr.Length > length)
        {
            string result = "";
            // Characters are added one at a time, and the result is re-encoded before each step.
            // With length 3 (6 bytes), "abcdefgh" becomes "abcdef...". A two-byte character added
            // at 5 bytes can push the result to 7 bytes.
            for (int i = 0; i < str.Length; i++)
            {
                byte[] itemb = Encoding.Default.GetBytes(result);
                if (itemb.Length >= length)
                    break;
                result += str.Substring(i, 1);
            }
            return result + overstr;
        }
        else
            return str;
    }
}
