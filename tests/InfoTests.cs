using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.SessionState;
using System.Xml.Linq;
using JALSALIA;
using JALSALIA.Members;
using Xunit;
using Member = JALSALIA.Extensions.Member;
using InfoDirectory = Applications.InfoCenter.Directory;
using InfoManage = Applications.InfoCenter.Manage;
using ArchivesDirectory = Applications.ArchivesCenter.Directory;
using ArchivesManage = Applications.ArchivesCenter.Manage;
using Document = Applications.InfoCenter.Document;

public class InfoTests : IDisposable
{
    // System.Web takes the configuration over when a request is made: the test's own is put back at once
    static readonly FieldInfo configSystem = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic);
    static readonly object testConfig;
    static readonly Guid InfoRoot = new Guid("00000000-0000-0000-0000-0000000000a1"), ArchivesRoot = new Guid("00000000-0000-0000-0000-0000000000a2");

    static InfoTests()
    {
        testConfig = configSystem.GetValue(null);
    }

    public InfoTests()
    {
        TestDatabase.Start();
        Request(null);
        Member.Initialize = true;
    }

    public void Dispose()
    {
        HttpContext.Current = null;
        configSystem.SetValue(null, testConfig);
    }

    // a request of its own for the user (logged in when given)
    static void Request(Personnel user)
    {
        HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(TextWriter.Null));
        configSystem.SetValue(null, testConfig);
        SessionStateUtility.AddHttpSessionStateToContext(HttpContext.Current, new HttpSessionStateContainer("t", new SessionStateItemCollection(),
            new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
        if (user != null) JALSALIA.OnLineUsers.Instance.UserIn(new OnLineUser(user));
    }

    // a user in a station of a new department under the root, in the member caches
    static Personnel User(string name)
    {
        Dept root = JALSALIA.Members.Instance.GetRootDept(), dept = new Dept { Name = name + "部" };
        Station station = new Station { Name = name + "岗" };
        Personnel user = new Personnel { Name = name, UserName = Guid.NewGuid().ToString("N"), Password = "1" };
        root.InsertDept(dept);
        dept.InsertStation(station);
        station.InsertPersonnel(user);
        Member.OnInsertEventHandler(new Member.InsertEventArgs(dept, root));
        Member.OnInsertEventHandler(new Member.InsertEventArgs(station, dept));
        Member.OnInsertEventHandler(new Member.InsertEventArgs(user, station));
        return user;
    }

    static object Scalar(string sql)
    {
        using (var cn = new System.Data.SqlClient.SqlConnection(ConfigurationManager.ConnectionStrings["JALSALIAApplicationConnectionString"].ConnectionString))
        {
            cn.Open();
            return new System.Data.SqlClient.SqlCommand(sql, cn).ExecuteScalar();
        }
    }

    static int Logs(string title, string opcode, string user, string data)
    {
        return (int)Scalar("SELECT COUNT(*) FROM dbo.JALSALIA_EventLog WHERE Title = N'" + title + "' AND Opcode = N'" + opcode + "' AND UserName = N'" + user + "' AND Data LIKE N'%" + data + "%'");
    }

    static readonly string[] None = new string[0];

    static string[] Ids(params Personnel[] users)
    {
        return users.Select(u => u.ID.ToString()).ToArray();
    }

    static string Folder(string file)
    {
        string folder = Path.Combine(Path.GetTempPath(), "info_" + Guid.NewGuid().ToString("N"));
        System.IO.Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, file), file);
        return folder;
    }

    [Fact]
    public void G1_Directories_made_renamed_sorted_moved_and_deleted_by_their_manager_and_logged()
    {
        Personnel admin = User("甲");
        Request(admin);
        Guid news = InfoDirectory.Instance.Insert(InfoRoot, "新闻", "", Ids(admin), None, None, None);
        Guid notice = InfoDirectory.Instance.Insert(news, "通知", "", None, None, None, None);
        Guid bulletin = InfoDirectory.Instance.Insert(news, "公告", "", None, None, None, None);
        InfoDirectory.Instance.Taxis(news, new[] { bulletin, notice });
        Assert.Equal(new[] { bulletin, notice }, InfoDirectory.Instance.GetChildIDById(news));
        InfoDirectory.Instance.Update(notice, "通告", "", None, None, None, None);
        InfoDirectory.Instance.Move(notice, bulletin);
        Assert.Equal(bulletin, InfoDirectory.Instance.GetParentIDById(notice));
        Assert.Equal("通告", InfoDirectory.Instance.GetTitleById(notice));
        Assert.Throws<Exception>(() => InfoDirectory.Instance.Delete(news));
        InfoDirectory.Instance.Delete(notice);
        Assert.Null(InfoManage.GetDirectoryXElementById(notice));
        Assert.Equal(1, Logs("信息中心", "修改", "甲", "“通告”(ID:" + notice + ")子目录移动到“公告”"));
    }

    [Fact]
    public void G1_A_user_sees_the_directories_it_may_read_and_changes_only_those_it_manages()
    {
        Personnel admin = User("丙"), reader = User("丁"), other = User("戊");
        Request(admin);
        Guid dir = InfoDirectory.Instance.Insert(InfoRoot, "制度", "", Ids(admin), None, None, Ids(reader));
        Assert.Equal(admin.ID.ToString(), InfoDirectory.Instance.GetPopedomInfoById(dir, InfoDirectory.Popedom.DirManage));
        Request(reader);
        Assert.Equal("制度", InfoDirectory.Instance.GetTitleById(dir));
        Assert.False(InfoDirectory.Instance.IsHavePopedom(dir, InfoDirectory.Popedom.DocRelease));
        Assert.Throws<Exception>(() => InfoDirectory.Instance.Insert(dir, "下级", "", None, None, None, None));
        Assert.Throws<Exception>(() => InfoDirectory.Instance.Update(dir, "改", "", None, None, None, None));
        Assert.Throws<Exception>(() => InfoDirectory.Instance.Delete(dir));
        Assert.Throws<Exception>(() => InfoDirectory.Instance.GetPopedomInfoById(dir, InfoDirectory.Popedom.DirManage));
        Request(other);
        Assert.Null(InfoDirectory.Instance.GetXElementById(dir));
        Assert.Null(InfoDirectory.Instance.GetDocumentsById(dir));
    }

    [Fact]
    public void G1_Top_level_directories_are_sorted()
    {
        Request(User("己"));
        Guid top = InfoManage.InsertDirectory(Guid.Empty, "顶级", "", None, None, None, None);
        Guid[] order = InfoManage.DirectoryXElement.Elements().Select(d => new Guid(d.Attribute("ID").Value)).Reverse().ToArray();
        InfoManage.TaxisDirectory(order);
        Assert.Equal(order, InfoManage.DirectoryXElement.Elements().Select(d => new Guid(d.Attribute("ID").Value)));
        InfoManage.DeleteDirectory(top);
    }

    [Fact]
    public void G2_Documents_stored_with_content_and_attachments_read_changed_copied_moved_and_deleted_with_logs()
    {
        Personnel admin = User("庚");
        Request(admin);
        Guid dir = InfoDirectory.Instance.Insert(InfoRoot, "简报", "", Ids(admin), None, None, None);
        Guid other = InfoDirectory.Instance.Insert(InfoRoot, "专报", "", Ids(admin), None, None, None);
        string images = Folder("a.png"), files = Folder("b.txt");
        Document document = Document.Instance;
        Guid id = document.Insert(dir, "周报", "", "庚", "", "", DateTime.Now.AddDays(1), "", "HTML", "<img src=\"" + Path.Combine(images, "a.png") + "\"/>", "周报", images, files);
        string content = document.GetContentPathById(id) + "a.png";
        Assert.Contains(content, document.GetDocumentById(id).Content);
        Assert.True(File.Exists(Share.IO.GetAbsolutePath(content)));
        Assert.True(File.Exists(Share.IO.GetAbsolutePath(document.GetAccessoryPathById(id) + "b.txt")));
        document.InsertReadInfo(id);
        Assert.True(document.IsRead(id));
        Assert.Equal(1, document.GetReadLogCountById(id));
        document.Update(id, "周报（二）", "", "庚", "", "", DateTime.Now.AddDays(1), "", "HTML", "正文", "正文");
        Assert.Equal(2, document.GetModifyLogById(id).Count());
        Guid copy = document.Copy(id, other);
        Assert.Equal("周报（二）", document.GetDocumentById(copy).Title);
        document.Move(id, other);
        Assert.Equal(2, InfoDirectory.Instance.GetDocumentsById(other).Count());
        document.Delete(new[] { id, copy });
        Assert.Null(document.GetDocumentById(id));
        Assert.Equal(1, Logs("信息中心", "修改", "庚", "(ID:" + dir + ")目录下的“周报（二）”"));
        Assert.Equal(1, Logs("信息中心", "删除", "庚", "批量删除"));
    }
}
