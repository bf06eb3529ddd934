/*
 * Covers the info and archives centers, head-page portlets, application templates, page-designer
 * queries, asset parameters and devices, session helpers and the error log. Request builds a local
 * HttpContext with a session and logs in a user, and User creates that user in a new department
 * and station and raises the member insert events. Tests switch between users with Request to
 * check which of them may read or manage a directory or document. Logs and Scalar read event-log
 * and table rows back with plain SQL. InfoSiteTests instead calls the running site over HTTP
 * through the OrgSite fixture.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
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
    /// <summary>
    /// Both ids must already name directories; G7 and G9 read the title and code of InfoRoot.
    /// </summary>
    static readonly Guid InfoRoot = new Guid("00000000-0000-0000-0000-0000000000a1"), ArchivesRoot = new Guid("00000000-0000-0000-0000-0000000000a2");

    public InfoTests()
    {
        TestDatabase.Start();
        Member.Initialize = true;
    }

    public void Dispose()
    {
        HttpContext.Current = null;
    }

    // 本测试自己的请求，来自本机，给出用户时以其登录
    static void Request(Personnel user)
    {
        // A SimpleWorkerRequest for "/" mapped to the temp folder, with its output discarded.
        HttpContext.Current = new HttpContext(new System.Web.Hosting.SimpleWorkerRequest("/", Path.GetTempPath(), "", "", TextWriter.Null));
        // 发出请求时 System.Web 接管配置：立即放回测试自己的配置
        TestDatabase.Start();
        // An in-process session lets later code and G10 read and write Session values.
        SessionStateUtility.AddHttpSessionStateToContext(HttpContext.Current, new HttpSessionStateContainer("t", new SessionStateItemCollection(),
            new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
        // The user is marked online, so the directory and document calls that follow are checked
        // against this user; null leaves the request anonymous.
        if (user != null) JALSALIA.OnLineUsers.Instance.UserIn(new OnLineUser(user));
    }

    // 根下新部门的岗位中的用户，已加入成员缓存
    static Personnel User(string name)
    {
        Dept root = JALSALIA.Members.Instance.GetRootDept(), dept = new Dept { Name = name + "部" };
        Station station = new Station { Name = name + "岗" };
        // A GUID user name keeps logins unique across runs.
        Personnel user = new Personnel { Name = name, UserName = Guid.NewGuid().ToString("N"), Password = "1" };
        root.InsertDept(dept);
        dept.InsertStation(station);
        station.InsertPersonnel(user);
        // The events are raised parent first, department, then station, then user, so the member
        // cache holds each one before its children.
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
        // The last condition is a LIKE on a substring, so only part of the logged text has to
        // match.
        return (int)Scalar("SELECT COUNT(*) FROM dbo.JALSALIA_EventLog WHERE Title = N'" + title + "' AND Opcode = N'" + opcode + "' AND UserName = N'" + user + "' AND Data LIKE N'%" + data + "%'");
    }

    /// <summary>
    /// Passed for any of the four permission lists that are left empty.
    /// </summary>
    static readonly string[] None = new string[0];

    static string[] Ids(params Personnel[] users)
    {
        return users.Select(u => u.ID.ToString()).ToArray();
    }

    // 文件存储中的临时文件夹（按站点相对路径），内有该文件
    static string Folder(string file)
    {
        // Returns the relative folder; the file path is built by appending the file name directly
        // to it.
        string folder = Share.IO.GetNewTempRelativePath("info");
        System.IO.Directory.CreateDirectory(Share.IO.GetAbsolutePath(folder));
        // The file's content is its own name.
        File.WriteAllText(Share.IO.GetAbsolutePath(folder + file), file);
        return folder;
    }

    [Fact]
    public void G1_Directories_made_renamed_sorted_moved_and_deleted_by_their_manager_and_logged()
    {
        Personnel admin = User("甲");
        Request(admin);
        // The first list after title and code gives the managers, and the last gives the readers.
        Guid news = InfoDirectory.Instance.Insert(InfoRoot, "新闻", "", Ids(admin), None, None, None);
        Guid notice = InfoDirectory.Instance.Insert(news, "通知", "", None, None, None, None);
        Guid bulletin = InfoDirectory.Instance.Insert(news, "公告", "", None, None, None, None);
        // Taxis stores the given order of the children.
        InfoDirectory.Instance.Taxis(news, new[] { bulletin, notice });
        Assert.Equal(new[] { bulletin, notice }, InfoDirectory.Instance.GetChildIDById(news));
        InfoDirectory.Instance.Update(notice, "通告", "", None, None, None, None);
        InfoDirectory.Instance.Move(notice, bulletin);
        Assert.Equal(bulletin, InfoDirectory.Instance.GetParentIDById(notice));
        Assert.Equal("通告", InfoDirectory.Instance.GetTitleById(notice));
        // The test expects deleting news, which still holds bulletin, to throw.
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
        // Only a manager may read the manager list; for the reader the same call throws.
        Assert.Equal(admin.ID.ToString(), InfoDirectory.Instance.GetPopedomInfoById(dir, InfoDirectory.Popedom.DirManage));
        Request(reader);
        Assert.Equal("制度", InfoDirectory.Instance.GetTitleById(dir));
        Assert.False(InfoDirectory.Instance.IsHavePopedom(dir, InfoDirectory.Popedom.DocRelease));
        Assert.Throws<Exception>(() => InfoDirectory.Instance.Insert(dir, "下级", "", None, None, None, None));
        Assert.Throws<Exception>(() => InfoDirectory.Instance.Update(dir, "改", "", None, None, None, None));
        Assert.Throws<Exception>(() => InfoDirectory.Instance.Delete(dir));
        Assert.Throws<Exception>(() => InfoDirectory.Instance.GetPopedomInfoById(dir, InfoDirectory.Popedom.DirManage));
        Request(other);
        // A user on no list cannot see the directory or its documents; both calls give null.
        Assert.Null(InfoDirectory.Instance.GetXElementById(dir));
        Assert.Null(InfoDirectory.Instance.GetDocumentsById(dir));
    }

    [Fact]
    public void G1_Top_level_directories_are_sorted()
    {
        Request(User("己"));
        Guid top = InfoManage.InsertDirectory(Guid.Empty, "顶级", "", None, None, None, None);
        // All top-level directories are reversed, including the center roots, and the new order is
        // stored.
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
        // Two modify-log entries: the insert and the update.
        Assert.Equal(2, document.GetModifyLogById(id).Count());
        Guid copy = document.Copy(id, other);
        Assert.Equal("周报（二）", document.GetDocumentById(copy).Title);
        document.Move(id, other);
        // Both the copy and the moved original are now in other.
        Assert.Equal(2, InfoDirectory.Instance.GetDocumentsById(other).Count());
        document.Delete(new[] { id, copy });
        Assert.Null(document.GetDocumentById(id));
        // Deleting the document also deletes its stored content files.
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
        // The reader field names only reader, and the WORD content comes from the .mht file.
        Guid id = Document.Instance.Insert(dir, "内参一", "", "辛", "", reader.ID.ToString(), DateTime.Now.AddDays(1), "", "WORD", word, "", "", "");
        // The Word content is stored as Content/content.mht.
        Assert.EndsWith("/Content/content.mht", Document.Instance.GetContentFile(id));
        Guid copy = Document.Instance.Copy(id, dir);
        // The copy keeps the document's own reader list.
        Assert.Equal(new[] { reader.ID }, Document.Instance.GetDocumentPurviewById(copy));
        Request(reader);
        Assert.True(Document.Instance.IsHavePopedom(id, Document.Popedom.DocRead));
        Assert.False(Document.Instance.IsHavePopedom(id, Document.Popedom.DocManage));
        Assert.Throws<Exception>(() => Document.Instance.Delete(id));
        Request(other);
        // other may read the directory but is not a reader of the document, so the document is
        // hidden, even from the directory's list.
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
        // The update passes the same manager and reader lists again, so the rights stay as they
        // were.
        ArchivesDirectory.Instance.Update(a, "上级来文", "", Ids(admin), None, None, Ids(reader));
        ArchivesDirectory.Instance.Move(a, b);
        Assert.Equal(new[] { b }, ArchivesDirectory.Instance.GetChildIDById(dept));
        Assert.Equal("上级来文", ArchivesDirectory.Instance.GetTitleById(ArchivesDirectory.Instance.GetChildIDById(b)[0]));
        Request(reader);
        Assert.Equal("收文", ArchivesDirectory.Instance.GetTitleById(dept));
        // The reader may read but not delete.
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
        // The second argument is the document's reader list; the last two are an empty content
        // folder and an attachment folder.
        Guid id = ArchivesManage.InsertDocument(dir, reader.ID.ToString(), "关于放假的通知", "放假", "办公室", "办发", "1", new DateTime(2025, 1, 2), "<p>通知</p>", "通知", "", Folder("c.doc"));
        ArchivesManage.InsertDocumentModifyLog(id, admin.ID, admin.Name);
        Assert.Equal(new[] { "办发" }, ArchivesDirectory.Instance.GetArchivesWordsById(dir));
        // Years come from the document's date.
        Assert.Equal(new[] { 2025 }, ArchivesDirectory.Instance.GetYearsById(dir));
        Request(reader);
        Assert.Equal(id, ArchivesDirectory.Instance.GetDocumentsById(dir).Single().ID);
        ArchivesManage.InsertDocumentReadInfo(id, reader.ID, reader.Name);
        Assert.Equal(1, Scalar("SELECT COUNT(*) FROM dbo.App_Archives_ReadLog WHERE ArchivesID = '" + id + "' AND ReadPersonName = N'卯'"));
        Request(other);
        // other reads the directory but is not on the document's reader list.
        Assert.Empty(ArchivesDirectory.Instance.GetDocumentsById(dir));
        ArchivesManage.DeleteDocument(id);
        // Deleting the document also removes its modify-log rows.
        Assert.Equal(0, Scalar("SELECT COUNT(*) FROM dbo.App_Archives_ModifyLog WHERE ArchivesID = '" + id + "'"));
    }

    [Fact]
    public void G5_Portlets_list_the_unexpired_documents_a_user_may_read_and_mark_the_unread()
    {
        Personnel admin = User("巳"), reader = User("午");
        Request(admin);
        // The code is made unique with the admin id.
        Guid dir = InfoDirectory.Instance.Insert(InfoRoot, "要闻", "YW" + admin.ID.ToString("N"), Ids(admin), None, None, Ids(reader));
        Guid id = Document.Instance.Insert(dir, "要闻一", "", "巳", "", "", DateTime.Now.AddDays(1), "", "HTML", "要闻", "要闻", "", "");
        Document.Instance.Insert(dir, "旧闻", "", "巳", "", "", DateTime.Now.AddDays(-1), "", "HTML", "旧闻", "旧闻", "", "");
        // Only admin may read this archives directory.
        Guid archives = ArchivesDirectory.Instance.Insert(ArchivesRoot, "公报", "", Ids(admin), None, None, Ids(admin));
        ArchivesManage.InsertDocument(archives, "", "公报一", "", "", "", "", DateTime.Now, "公报", "公报", "", "");
        Request(reader);
        var info = new PlatformManage.HeadPageMagage.InfoItemObject();
        XElement rows = info.GetDataElement(dir.ToString(), 5);
        Assert.Equal(new[] { "要闻一" }, rows.Elements("Row").Select(r => r.Attribute("Caption").Value));
        // NewIcon is filled while the reader has not read the document, and becomes empty after
        // InsertReadInfo.
        Assert.NotEqual("", rows.Element("Row").Attribute("NewIcon").Value);
        Document.Instance.InsertReadInfo(id);
        Assert.Equal("", info.GetDataElement(dir.ToString(), 5).Element("Row").Attribute("NewIcon").Value);
        // The reader has no right on the archives directory, so the portlet returns null.
        Assert.Null(new PlatformManage.HeadPageMagage.ArchivesItemObject().GetDataElement(archives.ToString(), 5));
        Request(admin);
        Assert.Equal("公报一", new PlatformManage.HeadPageMagage.ArchivesItemObject().GetDataElement(archives.ToString(), 5).Element("Row").Attribute("Caption").Value);
    }

    [Fact]
    public void G6_Application_templates_and_their_library_tree()
    {
        var template = Basic_Application.ApplicationTemplate.InsertApplicationTemplate("模板" + Guid.NewGuid().ToString("N"));
        // A second template with the same name throws.
        Assert.Throws<Exception>(() => Basic_Application.ApplicationTemplate.InsertApplicationTemplate(template.Name));
        var root = template.RootApplication;
        Basic_Application.Application office = new Basic_Application.Application { Title = "办公" }, mail = new Basic_Application.Application { Title = "邮件" };
        root.InsertChild(office);
        root.InsertChild(mail);
        // Both are loaded again by id before the move.
        office = Basic_Application.Application.GetApplication(office.AppID);
        mail = Basic_Application.Application.GetApplication(mail.AppID);
        mail.MoveTo(office);
        Assert.Equal(office.AppID, Basic_Application.Application.GetApplication(mail.AppID).GetParent().AppID);
        // After the move the tree nests root > office > mail.
        Assert.Equal("邮件", root.ToXElement().Element("Application").Element("Application").Attribute("Title").Value);
        Basic_Application.ApplicationTemplate.DeleteName(template.Name);
        Assert.Null(Basic_Application.ApplicationTemplate.GetApplicationTemplate(template.Name));
    }

    [Fact]
    public void G7_The_page_designer_selects_through_the_provider_of_a_named_connection()
    {
        // The query runs through the named connection string, and the result table is named
        // "Dirs".
        var table = PlatformApplications.PageDesigner.Dao.ExecSelelctQuery("SELECT Title FROM dbo.App_Info_Directory WHERE ID = @ID", "JALSALIAApplicationConnectionString", "Dirs",
            new System.Data.SqlClient.SqlParameter("@ID", InfoRoot));
        Assert.Equal("信息中心", table.Rows[0]["Title"]);
        // Errors come out as SqlException, so the SQL Server client is used for this connection.
        Assert.Throws<System.Data.SqlClient.SqlException>(() => PlatformApplications.PageDesigner.Dao.ExecSelelctQuery("SELECT * FROM dbo.NoSuchTable", "JALSALIAApplicationConnectionString", null));
    }

    [Fact]
    public void G8_The_parameter_type_list_marks_the_given_type()
    {
        string options = new Parameter1().GetDataTypeString("2");
        Assert.Contains("<option value='2' selected>日期型</option>", options);
        // Exactly one option carries "selected".
        Assert.Equal(1, options.Split(new[] { "selected" }, StringSplitOptions.None).Length - 1);
    }

    [Fact]
    public void G8_An_asset_parameter_or_type_expands_to_its_whole_subtree_and_a_parameter_is_deleted_with_it()
    {
        parameter parameters = new parameter();
        // Inserts a parameter under `parent` and returns the highest id as the new row's id.
        Func<string, long, long> add = (name, parent) => { parameters.AddNew(name, 1, "米", 0, "", parent, 1); return Convert.ToInt64(Scalar("SELECT MAX(id) FROM app_assets_parameter")); };
        // The tree is size → length → inner, and size → weight.
        long size = add("尺寸", 0), length = add("长", size), inner = add("内长", length), weight = add("重量", size);
        // Ids are listed depth first: size, length and its child inner, then weight.
        Assert.Equal(string.Join(",", size, length, inner, weight), new Parameter1().GetSubParameterId(size.ToString()));
        // 同 OLE DB，展开末尾的 Conn.Close() 一并关闭经该连接打开而未关闭的读取器（各叶的，在另开的连接上）：站点的连接不致耗尽
        new GetData().GetDataReader("select id from app_assets_parameter");
        var leaf = new GetData().GetDataReader("select id from app_assets_parameter where parentid=" + inner);
        new Parameter1().GetSubParameterId(size.ToString());
        Assert.Throws<InvalidOperationException>(() => leaf.Read());
        // Returns the count of changed rows; the last argument is the id of the row to change.
        Assert.Equal(1, parameters.Modiyf("长", 1, "厘米", 0, "", 0, length.ToString()));
        Assert.Equal("厘米", Scalar("SELECT parameterunit FROM app_assets_parameter WHERE id = " + length));
        // Deleting length also deletes its child inner: two rows.
        Assert.Equal(2, parameters.Delete(length.ToString()));
        Assert.Equal(size + "," + weight, new Parameter1().GetSubParameterId(size.ToString()));

        Func<long, long> type = parent => Convert.ToInt64(Scalar("INSERT INTO app_assets_type (parentid) VALUES (" + parent + "); SELECT SCOPE_IDENTITY()"));
        long office = type(0), printer = type(office), laser = type(printer);
        Assert.Equal(string.Join(",", office, printer, laser), new AssetsType().GetSubTypeId(office.ToString()));
        // A type without children gives just its own id.
        Assert.Equal(laser.ToString(), new AssetsType().GetSubTypeId(laser.ToString()));
    }

    [Fact]
    public void G8_A_device_is_registered_with_its_mend_part_transfer_disposal_and_depreciation_records()
    {
        device devices = new device();
        Assert.Equal(1, devices.AddNew("打印机", "P-01", "办公室", "2020-01-02", "张三", "3", "", "", "", "2022-01-02", "采购", "2019-12-01", "惠普", "中国", "M1", ""));
        string id = Scalar("SELECT MAX(id) FROM app_assets_device").ToString();
        Assert.Equal(1, devices.AddNewMend(id, "2021-01-01", "卡纸", "2021-01-03", "", "20.5", "1", "1", "1", ""));
        Assert.Equal(1, devices.AddNewChange(id, "2021-01-03", "更换", "搓纸轮", "2", "个", "", ""));
        Assert.Equal(1, devices.AddNewTransfer(id, "财务科", "李四", "2021-05-01", ""));
        Assert.Equal(1, devices.AddNewDisposal(id, "100", "2023-01-01", "老化", "王五", "变卖", ""));
        Assert.Equal(1, devices.AddNewDeduct(id, "50.5", "2022-12-31", "年度折旧", "王五", ""));
        Assert.Equal(new DateTime(2020, 1, 2), Scalar("SELECT BuyDate FROM app_assets_device WHERE id = " + id));
        // 费用为空即无费用
        Assert.Equal(0m, Convert.ToDecimal(Scalar("SELECT mendfee FROM app_assets_mendlog WHERE deviceid = " + id)));
        // Disposal residual 100 plus depreciation 50.5 gives 150.5.
        Assert.Equal(150.5m, Convert.ToDecimal(Scalar("SELECT d.Disposal_Residuals + c.Deduct_Money FROM app_assets_Disposal d, App_Assets_Deduct c WHERE d.Device_ID = " + id + " AND c.Device_ID = " + id)));
    }

    [Fact]
    public void G9_Generic_data_access_reads_a_value_a_table_and_a_reader()
    {
        GetData data = new GetData();
        Assert.Equal("信息中心", data.GetOneData("App_Info_Directory", "Title", "Code = 'InfoCenter'"));
        Assert.True(Convert.ToInt32(data.GetOneData("App_Archives_Directory", "count(*)", null)) > 0);
        Assert.Equal("InfoCenter", data.GetDataTable("select Code from App_Info_Directory where ID = '" + InfoRoot + "'").Rows[0]["Code"]);
        var reader = data.GetDataReader("select Title from App_Info_Directory where ID = '" + InfoRoot + "'");
        Assert.True(reader.Read());
        Assert.Equal("信息中心", reader["Title"]);
        reader.Close();
        // GetDataReader reads through the shared Conn, so the connection is closed here as well as
        // the reader.
        Conn.Close();
    }

    [Fact]
    public void G10_The_current_user_and_department_from_the_session()
    {
        Personnel user = User("未");
        Request(user);
        // The helpers read the member from Session["MemID"].
        HttpContext.Current.Session["MemID"] = user.ID;
        Assert.Equal("未", DatasheetManage.Helper.CurrentMemName);
        // The department name is the user's department, named after the user plus "部".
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
        // With a logged-in user the message page links the Default theme's stylesheet.
        Assert.Contains("href='/Themes/Default/CSS/Share.css'", Share.Message("提示", "已保存"));
        string file = Share.IO.GetNewTempRelativePath("b11") + "Report.TXT";
        // Encrypting and decrypting the path gives it back with its capitals, including ".TXT".
        Assert.Equal(file, Share.IO.DecryptoRelativePath(Share.IO.EncryptoRelativePath(file)));
    }
}
/// <summary>
/// All tests of this class share one OrgSite, which gives a database connection and the site's base
/// URL.
/// </summary>
public class InfoSiteTests : IClassFixture<OrgSite>
{
    readonly OrgSite site;

    public InfoSiteTests(OrgSite site)
    {
        this.site = site;
    }

    [Fact]
    public void G8_The_device_handler_answers_the_date_of_the_next_transfer_and_the_options_of_a_dictionary()
    {
        Guid state = Guid.NewGuid();
        // Device 7 gets two transfers around one for device 8. Dictionary rows point at the row
        // named 设备状态 through f2, give a value in f5, and the expected list puts I (f7 = 1) before
        // U (f7 = 2).
        new System.Data.SqlClient.SqlCommand("insert into app_assets_transferlog (deviceid, usedept, transferdate) values (7, N'财务科', '2021-05-01'); "
            + "insert into app_assets_transferlog (deviceid, usedept, transferdate) values (8, N'总务科', '2021-09-01'); "
            + "insert into app_assets_transferlog (deviceid, usedept, transferdate) values (7, N'人事科', '2022-06-01'); "
            + "insert into t10 (f1, f2, f3, f5, f7) values ('" + state + "', '', N'设备状态', '', 0); "
            + "insert into t10 (f1, f2, f3, f5, f7) values ('" + Guid.NewGuid() + "', '" + state + "', N'在用', 'U', 2); "
            + "insert into t10 (f1, f2, f3, f5, f7) values ('" + Guid.NewGuid() + "', '" + state + "', N'闲置', 'I', 1)", site.Db).ExecuteNonQuery();
        Func<string, string> scalar = sql => new System.Data.SqlClient.SqlCommand(sql, site.Db).ExecuteScalar().ToString();
        System.Net.WebClient client = new System.Net.WebClient { Encoding = System.Text.Encoding.UTF8 };
        string handler = site.Url + "Ashx/GetDeviceUseEndDate.ashx?DeviceId=7&RecordId=";
        // From the first transfer of device 7, the handler gives the date of device 7's next
        // transfer and skips device 8's.
        Assert.Equal(new DateTime(2022, 6, 1), DateTime.Parse(client.DownloadString(handler + scalar("select min(id) from app_assets_transferlog where deviceid = 7"))));
        // For the last transfer there is no next one, so the answer is empty.
        Assert.Equal("", client.DownloadString(handler + scalar("select max(id) from app_assets_transferlog where deviceid = 7")));
        // The dictionary is found by its name; "u" selects the "U" option, and a blank "==请选择=="
        // option comes first.
        Assert.Equal("<option value=''>==请选择==</option><option value='I'>闲置</option><option value='U' selected>在用</option>",
            client.DownloadString(site.Url + "Ashx/GetDeviceUseEndDate.ashx?id=" + Uri.EscapeDataString("设备状态") + "&DefaultValue=u"));
    }

    [Fact]
    public void G5_The_site_lists_both_centers_directories_as_head_page_portlets_through_the_shipped_stylesheets()
    {
        XElement list = XElement.Parse(new System.Net.WebClient { Encoding = System.Text.Encoding.UTF8 }.DownloadString(site.Url + "PlatformManage/HeadPageMagage/HeadPage.ashx"));
        // MessageCenter items are left out; the two centers follow in this order.
        Assert.Equal(new[] { "信息中心:InfoCenter", "公文中心:ArchivesCenter" }, list.Descendants("Item").Where(i => i.Attribute("Source").Value != "MessageCenter").Select(i => i.Attribute("Title").Value + ":" + i.Attribute("Source").Value));
    }
}
