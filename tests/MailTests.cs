using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.SessionState;
using System.Xml.Linq;
using Basic_Messages;
using JALSALIA.Extensions;
using JALSALIA.Members;
using PlatformManage.HeadPageMagage;
using Xunit;

public class MailTests : IDisposable
{
    // System.Web takes the configuration over when a request is first made: the other tests read the test's own again
    static readonly FieldInfo configSystem = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic);
    static readonly object testConfig = configSystem.GetValue(null);

    public MailTests()
    {
        TestDatabase.Start();
    }

    public void Dispose()
    {
        HttpContext.Current = null;
        configSystem.SetValue(null, testConfig);
    }

    // a request of the member's session
    static void Session(Guid memID)
    {
        HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(TextWriter.Null));
        SessionStateUtility.AddHttpSessionStateToContext(HttpContext.Current, new HttpSessionStateContainer("t", new SessionStateItemCollection(),
            new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
        HttpContext.Current.Session["MemID"] = memID;
        configSystem.SetValue(null, testConfig);
    }

    // a person on a new station of a new department, in the member cache
    static Personnel Person(string name)
    {
        Dept dept = new Dept() { Name = name + "部" };
        JALSALIA.Members.Instance.GetRootDept().InsertDept(dept);
        Station station = new Station() { Name = name + "岗" };
        dept.InsertStation(station);
        Personnel p = new Personnel() { Name = name, UserName = "m" + Guid.NewGuid().ToString("N").Substring(0, 8), Password = "1" };
        station.InsertPersonnel(p);
        Member.OnInsertEventHandler(new Member.InsertEventArgs(dept, JALSALIA.Members.Instance.GetRootDept()));
        return p;
    }

    static Messages.Message Notice(Guid userID, string caption)
    {
        return new Messages.Message() { Title = "待办任务", Code = "T1", Caption = caption, URL = "/task", Type = "", UserID = userID };
    }

    [Fact]
    public void D5_A_notice_shows_in_the_head_page_block_of_its_member_until_removed()
    {
        Personnel p = Person("赵一");
        Messages.Message notice = Notice(p.ID, "请审批");
        Messages.InsertMessage(notice);
        Session(p.ID);
        XElement block = new MessagesItemObject().GetDataElement("待办任务", 5);
        Assert.Equal(new[] { "请审批" }, block.Elements("Row").Select(r => r.Attribute("Caption").Value));
        Assert.Contains("window.open('/task'", block.Element("Row").Attribute("Click").Value);
        Messages.DeleteMessage(notice);
        Assert.Null(new MessagesItemObject().GetDataElement("待办任务", 5));
    }
}
