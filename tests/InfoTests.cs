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
        TestDatabase.Start();
        testConfig = configSystem.GetValue(null);
        if (testConfig.GetType().Name == "ClientConfigurationSystem") return;
        // a test before left System.Web's configuration: read the test's own again, with the database's connection strings
        ConnectionStringSettings[] database = ConfigurationManager.ConnectionStrings.Cast<ConnectionStringSettings>().ToArray();
        testConfig = Activator.CreateInstance(typeof(ConfigurationManager).Assembly.GetType("System.Configuration.ClientConfigurationSystem"), true);
        configSystem.SetValue(null, testConfig);
        foreach (ConnectionStringSettings c in database.Where(c => ConfigurationManager.ConnectionStrings[c.Name] != null))
        {
            typeof(ConfigurationElement).GetField("readOnly", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ConfigurationManager.ConnectionStrings[c.Name], false);
            ConfigurationManager.ConnectionStrings[c.Name].ConnectionString = c.ConnectionString;
        }
    }

    public InfoTests()
    {
        TestDatabase.Start();
        Member.Initialize = true;
    }

    public void Dispose()
    {
        HttpContext.Current = null;
        configSystem.SetValue(null, testConfig);
    }

    // a request of its own, from this machine, for the user (logged in when given)
    static void Request(Personnel user)
    {
        HttpContext.Current = new HttpContext(new System.Web.Hosting.SimpleWorkerRequest("/", Path.GetTempPath(), "", "", TextWriter.Null));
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

    // a temporary folder of the file store, by its site-relative path, holding the file
    static string Folder(string file)
    {
        string folder = Share.IO.GetNewTempRelativePath("info");
        System.IO.Directory.CreateDirectory(Share.IO.GetAbsolutePath(folder));
        File.WriteAllText(Share.IO.GetAbsolutePath(folder + file), file);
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
        Assert.False(File.Exists(Share.IO.GetAbsolutePath(content)));
        Assert.Equal(1, Logs("信息中心", "修改", "庚", "(ID:" + dir + ")目录下的“周报（二）”"));
        Assert.Equal(1, Logs("信息中心", "删除", "庚", "批量删除"));
    }

    [Fact]
    public void G2_Only_the_readers_of_a_document_read_it_and_a_copy_keeps_them()
    {
        Personnel admin = User("辛"), reader = User("壬"), other = User("癸");
        Request(admin);
        Guid dir = InfoDirectory.Instance.Insert(InfoRoot, "内参", "", Ids(admin), None, None, Ids(reader, other));
        string word = Path.Combine(Folder("x.mht"), "x.mht");
        Guid id = Document.Instance.Insert(dir, "内参一", "", "辛", "", reader.ID.ToString(), DateTime.Now.AddDays(1), "", "WORD", word, "", "", "");
        Assert.EndsWith("/Content/content.mht", Document.Instance.GetContentFile(id));
        Guid copy = Document.Instance.Copy(id, dir);
        Assert.Equal(new[] { reader.ID }, Document.Instance.GetDocumentPurviewById(copy));
        Request(reader);
        Assert.True(Document.Instance.IsHavePopedom(id, Document.Popedom.DocRead));
        Assert.False(Document.Instance.IsHavePopedom(id, Document.Popedom.DocManage));
        Assert.Throws<Exception>(() => Document.Instance.Delete(id));
        Request(other);
        Assert.False(Document.Instance.IsHavePopedom(id, Document.Popedom.DocRead));
        Assert.Null(Document.Instance.GetDocumentById(id));
        Assert.Empty(InfoDirectory.Instance.GetDocumentsById(dir));
    }

    [Fact]
    public void G3_Archives_directories_made_renamed_sorted_moved_and_deleted_with_rights_checked_and_logged()
    {
        Personnel admin = User("子"), reader = User("丑");
        Request(admin);
        Guid dept = ArchivesDirectory.Instance.Insert(ArchivesRoot, "收文", "", Ids(admin), None, None, Ids(reader));
        Guid a = ArchivesDirectory.Instance.Insert(dept, "来文", "", Ids(admin), None, None, Ids(reader));
        Guid b = ArchivesDirectory.Instance.Insert(dept, "函件", "", None, None, None, None);
        ArchivesDirectory.Instance.Taxis(dept, new[] { b, a });
        ArchivesDirectory.Instance.Update(a, "上级来文", "", Ids(admin), None, None, Ids(reader));
        ArchivesDirectory.Instance.Move(a, b);
        Assert.Equal(new[] { b }, ArchivesDirectory.Instance.GetChildIDById(dept));
        Assert.Equal("上级来文", ArchivesDirectory.Instance.GetTitleById(ArchivesDirectory.Instance.GetChildIDById(b)[0]));
        Request(reader);
        Assert.Equal("收文", ArchivesDirectory.Instance.GetTitleById(dept));
        Assert.Throws<Exception>(() => ArchivesDirectory.Instance.Delete(a));
        Request(admin);
        ArchivesDirectory.Instance.Delete(a);
        Assert.Null(ArchivesManage.GetDirectoryXElementById(a));
        Assert.Equal(1, Logs("公文中心", "删除", "子", "上级来文"));
    }

    [Fact]
    public void G4_Archive_documents_stored_read_logged_and_listed_to_their_readers()
    {
        Personnel admin = User("寅"), reader = User("卯"), other = User("辰");
        Request(admin);
        Guid dir = ArchivesDirectory.Instance.Insert(ArchivesRoot, "发文", "", Ids(admin), None, None, Ids(reader, other));
        Guid id = ArchivesManage.InsertDocument(dir, reader.ID.ToString(), "关于放假的通知", "放假", "办公室", "办发", "1", new DateTime(2025, 1, 2), "<p>通知</p>", "通知", "", Folder("c.doc"));
        ArchivesManage.InsertDocumentModifyLog(id, admin.ID, admin.Name);
        Assert.Equal(new[] { "办发" }, ArchivesDirectory.Instance.GetArchivesWordsById(dir));
        Assert.Equal(new[] { 2025 }, ArchivesDirectory.Instance.GetYearsById(dir));
        Request(reader);
        Assert.Equal(id, ArchivesDirectory.Instance.GetDocumentsById(dir).Single().ID);
        ArchivesManage.InsertDocumentReadInfo(id, reader.ID, reader.Name);
        Assert.Equal(1, Scalar("SELECT COUNT(*) FROM dbo.App_Archives_ReadLog WHERE ArchivesID = '" + id + "' AND ReadPersonName = N'卯'"));
        Request(other);
        Assert.Empty(ArchivesDirectory.Instance.GetDocumentsById(dir));
        ArchivesManage.DeleteDocument(id);
        Assert.Equal(0, Scalar("SELECT COUNT(*) FROM dbo.App_Archives_ModifyLog WHERE ArchivesID = '" + id + "'"));
    }

    [Fact]
    public void G5_Portlets_list_the_unexpired_documents_a_user_may_read_and_mark_the_unread()
    {
        Personnel admin = User("巳"), reader = User("午");
        Request(admin);
        Guid dir = InfoDirectory.Instance.Insert(InfoRoot, "要闻", "YW" + admin.ID.ToString("N"), Ids(admin), None, None, Ids(reader));
        Guid id = Document.Instance.Insert(dir, "要闻一", "", "巳", "", "", DateTime.Now.AddDays(1), "", "HTML", "要闻", "要闻", "", "");
        Document.Instance.Insert(dir, "旧闻", "", "巳", "", "", DateTime.Now.AddDays(-1), "", "HTML", "旧闻", "旧闻", "", "");
        Guid archives = ArchivesDirectory.Instance.Insert(ArchivesRoot, "公报", "", Ids(admin), None, None, Ids(admin));
        ArchivesManage.InsertDocument(archives, "", "公报一", "", "", "", "", DateTime.Now, "公报", "公报", "", "");
        Request(reader);
        var info = new PlatformManage.HeadPageMagage.InfoItemObject();
        XElement rows = info.GetDataElement(dir.ToString(), 5);
        Assert.Equal(new[] { "要闻一" }, rows.Elements("Row").Select(r => r.Attribute("Caption").Value));
        Assert.NotEqual("", rows.Element("Row").Attribute("NewIcon").Value);
        Document.Instance.InsertReadInfo(id);
        Assert.Equal("", info.GetDataElement(dir.ToString(), 5).Element("Row").Attribute("NewIcon").Value);
        Assert.Null(new PlatformManage.HeadPageMagage.ArchivesItemObject().GetDataElement(archives.ToString(), 5));
        Request(admin);
        Assert.Equal("公报一", new PlatformManage.HeadPageMagage.ArchivesItemObject().GetDataElement(archives.ToString(), 5).Element("Row").Attribute("Caption").Value);
    }

    [Fact]
    public void G6_Application_templates_and_their_library_tree()
    {
        var template = Basic_Application.ApplicationTemplate.InsertApplicationTemplate("模板" + Guid.NewGuid().ToString("N"));
        Assert.Throws<Exception>(() => Basic_Application.ApplicationTemplate.InsertApplicationTemplate(template.Name));
        var root = template.RootApplication;
        Basic_Application.Application office = new Basic_Application.Application { Title = "办公" }, mail = new Basic_Application.Application { Title = "邮件" };
        root.InsertChild(office);
        root.InsertChild(mail);
        office = Basic_Application.Application.GetApplication(office.AppID);
        mail = Basic_Application.Application.GetApplication(mail.AppID);
        mail.MoveTo(office);
        Assert.Equal(office.AppID, Basic_Application.Application.GetApplication(mail.AppID).GetParent().AppID);
        Assert.Equal("邮件", root.ToXElement().Element("Application").Element("Application").Attribute("Title").Value);
        Basic_Application.ApplicationTemplate.DeleteName(template.Name);
        Assert.Null(Basic_Application.ApplicationTemplate.GetApplicationTemplate(template.Name));
    }

    [Fact]
    public void G7_The_page_designer_selects_through_the_provider_of_a_named_connection()
    {
        var table = PlatformApplications.PageDesigner.Dao.ExecSelelctQuery("SELECT Title FROM dbo.App_Info_Directory WHERE ID = @ID", "JALSALIAApplicationConnectionString", "Dirs",
            new System.Data.SqlClient.SqlParameter("@ID", InfoRoot));
        Assert.Equal("信息中心", table.Rows[0]["Title"]);
        Assert.Throws<System.Data.SqlClient.SqlException>(() => PlatformApplications.PageDesigner.Dao.ExecSelelctQuery("SELECT * FROM dbo.NoSuchTable", "JALSALIAApplicationConnectionString", null));
    }

    [Fact]
    public void G8_The_parameter_type_list_marks_the_given_type()
    {
        string options = new Parameter1().GetDataTypeString("2");
        Assert.Contains("<option value='2' selected>日期型</option>", options);
        Assert.Equal(1, options.Split(new[] { "selected" }, StringSplitOptions.None).Length - 1);
    }

    [Fact]
    public void G10_The_current_user_and_department_from_the_session()
    {
        Personnel user = User("未");
        Request(user);
        HttpContext.Current.Session["MemID"] = user.ID;
        Assert.Equal("未", DatasheetManage.Helper.CurrentMemName);
        Assert.Equal("未部", DatasheetManage.Helper.CurrentDeptName);
        Assert.Equal(20, AuditingSystem.Helper.accountCreator().Length);
    }

    [Fact]
    public void B7_An_error_met_by_a_logged_in_user_is_logged_with_his_name_and_address()
    {
        Request(User("申"));
        JALSALIA.Extensions.Workflow.LogUtility.AddNewErrorLog(new Exception("磁盘已满"));
        Assert.Equal("127.0.0.1", Scalar("SELECT Computer FROM dbo.JALSALIA_EventLog WHERE Title = N'运行环境' AND UserName = N'申' AND Data LIKE N'%磁盘已满%'"));
    }

    [Fact]
    public void B11_After_login_the_message_page_takes_the_theme_and_a_download_path_keeps_its_capitals()
    {
        Request(User("酉"));
        Assert.Contains("href='/Themes/Default/CSS/Share.css'", Share.Message("提示", "已保存"));
        string file = Share.IO.GetNewTempRelativePath("b11") + "Report.TXT";
        Assert.Equal(file, Share.IO.DecryptoRelativePath(Share.IO.EncryptoRelativePath(file)));
    }
}
public class InfoSiteTests : IClassFixture<OrgSite>
{
    readonly OrgSite site;

    public InfoSiteTests(OrgSite site)
    {
        this.site = site;
    }

    [Fact]
    public void G5_The_site_lists_both_centers_directories_as_head_page_portlets_through_the_shipped_stylesheets()
    {
        XElement list = XElement.Parse(new System.Net.WebClient { Encoding = System.Text.Encoding.UTF8 }.DownloadString(site.Url + "PlatformManage/HeadPageMagage/HeadPage.ashx"));
        Assert.Equal(new[] { "信息中心:InfoCenter", "公文中心:ArchivesCenter" }, list.Descendants("Item").Where(i => i.Attribute("Source").Value != "MessageCenter").Select(i => i.Attribute("Title").Value + ":" + i.Attribute("Source").Value));
    }
}
