/*
 * Unit and end-to-end tests for the member and organisation layer. The in-process tests call
 * library methods directly on a test database, and raise the member, member-application and
 * program-library events by hand where a cache must follow a database change. They then assert on
 * the cached XML and on table rows. OrgSite starts a database server and a separate web host once
 * per test class. OrgSiteTests drives that host over HTTP with cookie sessions through Post and
 * reads results back over OrgSite.Db. The HTTP tests therefore depend on OrgSite being constructed
 * before them and disposed after them.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Applications.MemberSystem;
using Basic_Shortcut;
using JALSALIA.Extensions;
using JALSALIA.Members;
using Xunit;
using Parse = JALSALIA.Extensions.Member.MemberUpdateEventArgsParse;

public class OrgTests
{
    public OrgTests()
    {
        // 发出过请求的测试留下了 Web 配置：TestDatabase.Start 交还测试自己的配置
        TestDatabase.Start();
        // 成员与成员应用的缓存，同站点启动时所建
        JALSALIA.Extensions.MemberApplication.Initialize = true;
    }

    static void Sql(string sql, params object[] args)
    {
        // The SQL is built with string.Format, so literal braces in a statement would have to be
        // doubled. Every caller here only fills {n} placeholders with Guids or short names.
        DBCommon.Instance.exeSQL(string.Format(sql, args));
    }

    static bool Has(XElement x, MemberCommon m)
    {
        // Matches on the element name produced by the member's Type and on the ID attribute. For a
        // Dept, for example, it looks for any descendant element named after that type whose ID
        // equals dept.ID, at any depth of the cache.
        return x.Descendants(m.Type.ToString()).Any(e => e.Attribute("ID").Value == m.ID.ToString());
    }

    [Fact]
    public void B2_Member_and_role_caches_follow_the_member_events()
    {
        Dept root = JALSALIA.Members.Instance.GetRootDept();
        Dept dept = new Dept() { Name = "档案室" };
        root.InsertDept(dept);
        // InsertDept on its own leaves the member cache unchanged. Only the insert event raised on
        // the next line adds the department.
        Assert.False(Has(Member.Members, dept));
        Member.OnInsertEventHandler(new Member.InsertEventArgs(dept, root));
        Assert.True(Has(Member.Members, dept));
        Role role = new Role() { Name = "档案员" };
        JALSALIA.Members.Instance.InsertRole(role);
        // A role is inserted with a null parent, and the test expects it in Member.Roles rather
        // than Member.Members.
        Member.OnInsertEventHandler(new Member.InsertEventArgs(role, null));
        Assert.True(Has(Member.Roles, role));
        // The XML snapshot is taken before Delete, because the delete event receives the member's
        // old XML together with its former parents, not the live object.
        XElement old = dept.ToXElement();
        dept.Delete();
        Member.OnDeleteEventHandler(new Member.DeleteEventArgs(old, new MemberCommon[] { root }));
        Assert.False(Has(Member.Members, dept));
        old = role.ToXElement();
        role.Delete();
        // A role has no parent members, so the delete event gets an empty array, not null.
        Member.OnDeleteEventHandler(new Member.DeleteEventArgs(old, new MemberCommon[0]));
        Assert.False(Has(Member.Roles, role));
    }

    [Fact]
    public void B3_Parse_reads_a_reorder_of_one_item_and_the_plurality_of_a_move()
    {
        Dept dept = new Dept(), child = new Dept();
        XElement x = new XElement("Dept");
        // For SetOrder, the first member is read as the department and the remaining members as
        // its new child order. With two members, DeptOrder therefore holds just the child.
        var order = (Parse.SetOrderByDept)Parse.Parse(new Member.UpdateEventArgs(new MemberCommon[] { dept, child }, new[] { x, x }, Member.UpdateAction.SetOrder));
        Assert.Same(dept, order.Dept);
        Assert.Equal(new[] { child }, order.DeptOrder);
        Personnel p = new Personnel();
        Station to = new Station(), from = new Station();
        // A Remove carrying a personnel and one station parses as a PersonnelMove whose
        // isPlurality is true.
        var plural = (Parse.PersonnelMove)Parse.Parse(new Member.UpdateEventArgs(new MemberCommon[] { p, to }, new[] { x, x }, Member.UpdateAction.Remove));
        Assert.True(plural.isPlurality);
        // Adding a third member flips isPlurality to false, and NewStations holds only that third
        // station.
        var moved = (Parse.PersonnelMove)Parse.Parse(new Member.UpdateEventArgs(new MemberCommon[] { p, to, from }, new[] { x, x, x }, Member.UpdateAction.Remove));
        Assert.False(moved.isPlurality);
        Assert.Equal(new[] { from }, moved.NewStations);
    }

    [Fact]
    public void B4_Deleting_a_program_deletes_its_member_applications_and_their_shortcuts()
    {
        // Init loads the application and style caches that the member-application update event and
        // the delete cascade read from.
        PlatformManage.Applications.Init();
        PlatformManage.Style.Init();
        Dept dept = new Dept() { Name = "后勤部" };
        JALSALIA.Members.Instance.GetRootDept().InsertDept(dept);
        JALSALIA.ProgramLibrary.Program program = new JALSALIA.ProgramLibrary.Program() { Title = "车辆管理", URL = "/car" };
        JALSALIA.ProgramLibrary.Instance.InsertProgram(program);
        Guid top = Guid.NewGuid(), app = Guid.NewGuid(), user = Guid.NewGuid();
        // Three rows are written directly. The first is a top-level application row bound to the
        // department with an empty program ID. The second is a child row with no member, bound to
        // the new program. The third is one shortcut for a random user that points at the child
        // application.
        Sql("INSERT INTO dbo.App_Member_Application (ID, ParentID, MemberID, ProgramID, Taxis) VALUES ('{0}', NULL, '{1}', '{2}', 0)\n" +
            "INSERT INTO dbo.App_Member_Application (ID, ParentID, MemberID, ProgramID, Taxis) VALUES ('{3}', '{0}', NULL, '{4}', 1)\n" +
            "INSERT INTO dbo.Basic_Shortcut (SID, UserID, AppID, Name, Icon, [Order]) VALUES (NEWID(), '{5}', '{3}', N'车辆', '', 1)",
            top, dept.ID, Guid.Empty, app, program.ID, user);
        // The update event reloads the department's applications into the cache, so the child
        // application becomes visible before the program is deleted.
        JALSALIA.Extensions.MemberApplication.OnUpdateEventHandler(new JALSALIA.Extensions.MemberApplication.UpdateEventArgs(dept, null, null));
        Assert.Contains(app.ToString(), JALSALIA.Extensions.MemberApplication.Application.Descendants("Application").Select(a => a.Attribute("ID").Value));

        XElement old = program.ToXElement();
        JALSALIA.ProgramLibrary.Instance.DeleteProgram(program);
        // As with members, the program's XML is captured before DeleteProgram, and the delete
        // event is raised by hand with that snapshot.
        JALSALIA.Extensions.ProgramLibrary.OnDeleteEventHandler(new JALSALIA.Extensions.ProgramLibrary.DeleteEventArgs(old));
        Assert.Null(JALSALIA.MemberApplication.Instance.GetApplication(app));
        // The cascade reaches the shortcut table. No shortcut is left for the user whose only
        // shortcut pointed at the removed application.
        Assert.Equal(0, DBCommon.Instance.GetResultViewBySql("SELECT SID FROM dbo.Basic_Shortcut WHERE UserID = '" + user + "'").Count);
        dept.Delete();
    }

    [Fact]
    public void B4_A_deleted_department_takes_its_application_out_of_the_cache_and_out_of_the_shortcut_templates()
    {
        PlatformManage.Applications.Init();
        Dept dept = new Dept() { Name = "车队" };
        JALSALIA.Members.Instance.GetRootDept().InsertDept(dept);
        Guid app = Guid.NewGuid();
        // A random six-character suffix keeps the template name unique, because all tests share
        // one database and template names are listed globally.
        string template = "模板" + Guid.NewGuid().ToString("N").Substring(0, 6);
        Sql("INSERT INTO dbo.App_Member_Application (ID, ParentID, MemberID, ProgramID, Taxis) VALUES ('{0}', NULL, '{1}', '{2}', 0)\n" +
            "INSERT INTO dbo.Basic_ShortcutTemplate (TID, TName, SAppID, SName, SICON, SOrder) VALUES (NEWID(), N'{3}', '{0}', N'车队', '', 1)", app, dept.ID, Guid.Empty, template);
        JALSALIA.Extensions.MemberApplication.OnUpdateEventHandler(new JALSALIA.Extensions.MemberApplication.UpdateEventArgs(dept, null, null));
        Func<bool> cached = () => JALSALIA.Extensions.MemberApplication.Application.Descendants("Application").Any(a => a.Attribute("ID").Value == app.ToString());
        Assert.True(cached());
        // Unlike the program case, no event is raised by hand here. Dept.Delete alone is expected
        // to drop the department's application from the cache and clear the template's shortcut to
        // it.
        dept.Delete();
        Assert.False(cached());
        Assert.Empty(ShortcutTemplate.GetShortcutTemplate(template).Shortcuts);
    }

    [Fact]
    public void B5_Personnel_shortcuts_keep_the_granted_applications_in_order()
    {
        Dept dept = new Dept() { Name = "研发部" };
        JALSALIA.Members.Instance.GetRootDept().InsertDept(dept);
        Station station = new Station() { Name = "工程师" };
        dept.InsertStation(station);
        Personnel p = new Personnel() { Name = "钱七", UserName = "s" + Guid.NewGuid().ToString("N").Substring(0, 8), Password = "1" };
        station.InsertPersonnel(p);
        // The insert event is raised only after the station and person exist, so the cached
        // department already holds them.
        Member.OnInsertEventHandler(new Member.InsertEventArgs(dept, JALSALIA.Members.Instance.GetRootDept()));
        Guid top = Guid.NewGuid(), granted = Guid.NewGuid();
        // The person gets two shortcuts. One points at the granted child application with Order 5.
        // The other points at a random application that no member application grants, and it has
        // Order 1.
        Sql("INSERT INTO dbo.App_Member_Application (ID, ParentID, MemberID, ProgramID, Taxis) VALUES ('{0}', NULL, '{1}', '{2}', 0)\n" +
            "INSERT INTO dbo.App_Member_Application (ID, ParentID, MemberID, ProgramID, Taxis) VALUES ('{3}', '{0}', NULL, NEWID(), 1)\n" +
            "INSERT INTO dbo.Basic_Shortcut (SID, UserID, AppID, Name, Icon, [Order]) VALUES (NEWID(), '{4}', '{3}', N'granted', '', 5)\n" +
            "INSERT INTO dbo.Basic_Shortcut (SID, UserID, AppID, Name, Icon, [Order]) VALUES (NEWID(), '{4}', NEWID(), N'revoked', '', 1)",
            top, dept.ID, Guid.Empty, granted, p.ID);
        JALSALIA.Extensions.MemberApplication.OnUpdateEventHandler(new JALSALIA.Extensions.MemberApplication.UpdateEventArgs(dept, null, null));

        PersonnelShortcut menu = PersonnelShortcut.GetPersonnelShortcut(p);
        // Only the shortcut whose application is granted is listed, even though the revoked one
        // has the lower Order.
        Assert.Equal(new[] { "granted" }, menu.Shortcuts.Select(s => s.Name));
        // The new shortcut has Order 0, below the existing 5. After Update and a reload, the
        // orders are renumbered to 1 and 2 in that sequence.
        menu.Add(new Shortcut() { AppID = granted, Name = "first", ICON = "", Order = 0 });
        menu.Update();
        Assert.Equal(new[] { "first", "granted" }, PersonnelShortcut.GetPersonnelShortcut(p).Shortcuts.Select(s => s.Name));
        Assert.Equal(new[] { 1, 2 }, PersonnelShortcut.GetPersonnelShortcut(p).Shortcuts.Select(s => s.Order));
        // DeletePersonnel takes the person's ID and removes all of that person's shortcuts. A
        // later read returns an empty list, not null.
        PersonnelShortcut.DeletePersonnel(p.ID);
        Assert.Empty(PersonnelShortcut.GetPersonnelShortcut(p).Shortcuts);
        dept.Delete();
        p.Delete();
    }

    [Fact]
    public void B5_Shortcut_template_adds_renumbers_removes_and_is_deleted_by_name()
    {
        string name = "模板" + Guid.NewGuid().ToString("N").Substring(0, 6);
        ShortcutTemplate template = ShortcutTemplate.GetShortcutTemplate(name);
        // Add returns the shortcut, and that reference is passed to Remove later on.
        Shortcut b = template.Add(new Shortcut() { AppID = Guid.NewGuid(), Name = "b", ICON = "", Order = 9 });
        template.Add(new Shortcut() { AppID = Guid.NewGuid(), Name = "a", ICON = "", Order = 3 });
        template.Update();
        Assert.Contains(name, ShortcutTemplate.GetNames());
        // Orders 9 and 3 come back sorted by Order, so "a" (3) is listed before "b" (9), whatever
        // the insertion order.
        Assert.Equal(new[] { "a", "b" }, ShortcutTemplate.GetShortcutTemplate(name).Shortcuts.Select(s => s.Name));
        template.Remove(b);
        template.Update();
        Assert.Equal(new[] { "a" }, ShortcutTemplate.GetShortcutTemplate(name).Shortcuts.Select(s => s.Name));
        // DeleteName removes the template by name, so it no longer appears in GetNames.
        ShortcutTemplate.DeleteName(name);
        Assert.DoesNotContain(name, ShortcutTemplate.GetNames());
    }

    [Fact]
    public void B10_Contact_groups_create_once_rename_and_delete_only_when_empty()
    {
        Guid member = Guid.NewGuid();
        ContactGroup group = ContactGroup.CreateNewGroup(member, "同学");
        // CreateNewGroup is idempotent per member and name. The second call returns the existing
        // group's ID, and only one group is listed.
        Assert.Equal(group.ID, ContactGroup.CreateNewGroup(member, "同学").ID);
        Assert.Single(ContactGroup.GetMemberGroupList(member));
        Assert.True(group.Rename("校友"));
        Assert.Equal("校友", ContactGroup.GetGroupByID(group.ID).GroupName);
        // A group that was never saved cannot be renamed, and Rename reports this with false.
        Assert.False(new ContactGroup().Rename("无"));
        // A recent contact row that references the group is written directly, so the group is in
        // use.
        Sql("INSERT INTO dbo.App_RecentContact (MemberID, ContactID, GroupID, ContactName, CityCode, ContactDate) VALUES ('{0}', NEWID(), '{1}', N'赵六', '', '2026-01-01')", member, group.ID);
        // Delete returns false and keeps the group while any contact still references it. Once the
        // contact row is removed, the same call returns true and the group is gone.
        Assert.False(group.Delete());
        Assert.NotNull(ContactGroup.GetGroupByID(group.ID));
        Sql("DELETE FROM dbo.App_RecentContact WHERE MemberID = '{0}'", member);
        Assert.True(group.Delete());
        Assert.Null(ContactGroup.GetGroupByID(group.ID));
    }

    // 部门（加入组织）的两个岗位，一人兼任两岗
    static Personnel AtTwoStations(string deptName, string first, string second, string name, out Dept dept, out Station a, out Station b)
    {
        // The department is inserted under the root and gets two stations. The same Personnel
        // object is inserted into both. The insert event is raised last, so the member cache sees
        // the department with both stations and the person. Each caller must delete the department
        // and the person afterwards.
        Dept root = JALSALIA.Members.Instance.GetRootDept();
        dept = new Dept() { Name = deptName };
        root.InsertDept(dept);
        a = new Station() { Name = first };
        b = new Station() { Name = second };
        dept.InsertStation(a);
        dept.InsertStation(b);
        Personnel p = new Personnel() { Name = name, UserName = "c" + Guid.NewGuid().ToString("N").Substring(0, 8), Password = "1" };
        a.InsertPersonnel(p);
        b.InsertPersonnel(p);
        Member.OnInsertEventHandler(new Member.InsertEventArgs(dept, root));
        return p;
    }

    [Fact]
    public void B10_A_contact_at_two_stations_is_taken_once_from_the_organisation()
    {
        Dept dept;
        Station a, b;
        Personnel p = AtTwoStations("客服部", "坐席", "质检", "孙八", out dept, out a, out b);
        Guid member = Guid.NewGuid();
        // The person appears under two stations in the organisation, but one ID is passed, so
        // exactly one contact must result.
        RecentContact[] made = RecentContact.CreateNewContact(member, new[] { p.ID }, ContactGroup.CreateNewGroup(member, "同事").ID);
        Assert.Equal("孙八", Assert.Single(made).ContactName);
        // The row count confirms the single contact in the table, not only in the returned array.
        Assert.Equal(1, DBCommon.Instance.GetResultViewBySql("SELECT ContactID FROM dbo.App_RecentContact WHERE MemberID = '" + member + "'").Count);
        dept.Delete();
        p.Delete();
    }

    [Fact]
    public void B11_Share_escapes_text_and_maps_file_store_paths()
    {
        // Each space becomes &nbsp;, and &, < and > are escaped. In the example, three characters
        // plus two spaces turn into five entities.
        Assert.Equal("a&nbsp;&amp;&nbsp;&lt;b&gt;", Share.FormatStr("a & <b>"));
        Guid parent = Guid.NewGuid(), child = Guid.NewGuid();
        // The argument is the two Guid strings joined with no separator, 36 characters each. The
        // expected result is the second Guid.
        Assert.Equal(child, Share.ID.GetParentIdByParent(parent.ToString() + child));
        string relative = Share.IO.GetAccessoryRelativePath(new DateTime(2026, 1, 2), "doc", "7");
        // The date is formatted as eight digits, followed by the type and the ID, each ending in a
        // slash.
        Assert.Equal("/Accessories/20260102/doc/7/", relative);
        // Mapping a relative path to an absolute one and back must return the same string.
        Assert.Equal(relative, Share.IO.GetRelativePath(Share.IO.GetAbsolutePath(relative)));
        // 站点相对路径始终是站点相对路径，无论本机磁盘上同名处有什么：不得离开文件存储
        Assert.Throws<ArgumentException>(() => Share.IO.GetAbsolutePath("/../../../etc"));
    }

    [Fact]
    public void B12_ProgRunLib_file_names_and_database_types()
    {
        // GetFileName takes the last path segment for both forward-slash and backslash separators.
        Assert.Equal("a.aspx", DatasheetManage.ProgRunLib.GetFileName("/site/x/a.aspx"));
        Assert.Equal("b.asp", DatasheetManage.ProgRunLib.GetFileName(@"c:\x\b.asp"));
        // The type comes from the Provider keyword. A string with no provider yields an empty
        // string, not an exception.
        Assert.Equal("SQLSERVER", DatasheetManage.ProgRunLib.GetDatabaseType("Provider=SQLOLEDB;Data Source=."));
        Assert.Equal("ORACLE", DatasheetManage.ProgRunLib.GetDatabaseType("Provider=OraOLEDB.Oracle"));
        Assert.Equal("", DatasheetManage.ProgRunLib.GetDatabaseType("Data Source=x.mdb"));
    }

    [Fact]
    public void B12_ProgRunLib_executes_SQL_and_reads_a_table_on_an_OLE_DB_connection()
    {
        // ExecSQL runs on a connection the caller has opened, so each call is wrapped in Open and
        // Close.
        Conn.Open();
        DatasheetManage.ProgRunLib.ExecSQL(Conn.conn, "insert into dbo.Province (ProvinceID, ProvinceName) values (99, N'安徽')");
        Conn.Close();
        // GetTable is called after Close, so the test expects it to read on a closed connection.
        Assert.Equal("安徽", DatasheetManage.ProgRunLib.GetTable(Conn.conn, "select ProvinceName from dbo.Province where ProvinceID = 99").Rows[0]["ProvinceName"]);
        Conn.Open();
        // The row is deleted again so the fixed key can be inserted on the next run.
        DatasheetManage.ProgRunLib.ExecSQL(Conn.conn, "delete dbo.Province where ProvinceID = 99");
        Conn.Close();
        Assert.Equal(0, DatasheetManage.ProgRunLib.GetTable(Conn.conn, "select ProvinceName from dbo.Province where ProvinceID = 99").Rows.Count);
    }

    [Fact]
    public void B14_Like_filters_by_a_property_name_in_SQL()
    {
        using (Basic_ShortcutDataClassesDataContext db = new Basic_ShortcutDataClassesDataContext())
        {
            // The random eight-hex tag appears only in the middle of the template name, so Single
            // proves that Like matches a substring and no other row.
            string tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            db.Basic_ShortcutTemplate.InsertOnSubmit(new Basic_ShortcutTemplate() { TID = Guid.NewGuid(), TName = "x" + tag + "y", SName = "", SICON = "" });
            db.SubmitChanges();
            // Like takes the column as a property name string and filters in SQL on the database
            // side.
            Assert.Single(db.Basic_ShortcutTemplate.Like("TName", tag));
        }
    }

    [Fact]
    public void B10_A_new_recent_contact_is_listed_with_its_default_date()
    {
        Guid member = Guid.NewGuid(), admin = new Guid("00000000-0000-0000-0000-000000000003");
        // No date is passed when the contact is created. The assertion then checks the fixed value
        // stored in ContatctDate by default.
        RecentContact.CreateNewContact(member, new[] { admin }, ContactGroup.CreateNewGroup(member, "常用").ID);
        RecentContact contact = Assert.Single(RecentContact.GetRecentContactList(member));
        Assert.Equal(new DateTime(1753, 1, 1, 12, 0, 0), contact.ContatctDate);
    }

    [Fact]
    public void B3_Parse_reads_the_events_of_a_stations_users_a_users_station_order_and_a_departments_governors()
    {
        Dept dept;
        Station a, b;
        Personnel p = AtTwoStations("审计部", "审计员", "复核员", "钱九", out dept, out a, out b);
        // 管理员的请求（放回测试的配置）：每次变更都连同其地址与用户记入日志
        System.Web.HttpContext.Current = new System.Web.HttpContext(new System.Web.HttpRequest("", "http://localhost/", ""), new System.Web.HttpResponse(TextWriter.Null));
        // Start runs again after the context is set, so the configuration switches back to the
        // test's own one while the request stays in place.
        TestDatabase.Start();
        // A session is attached to the context, and the admin is registered as an on-line user on
        // the next line. Together they give the logged changes a current user.
        System.Web.SessionState.SessionStateUtility.AddHttpSessionStateToContext(System.Web.HttpContext.Current, new System.Web.SessionState.HttpSessionStateContainer("b3", new System.Web.SessionState.SessionStateItemCollection(),
            new System.Web.HttpStaticObjectsCollection(), 20, true, System.Web.HttpCookieMode.UseCookies, System.Web.SessionState.SessionStateMode.InProc, false));
        JALSALIA.OnLineUsers.Instance.UserIn(new JALSALIA.OnLineUser((Personnel)JALSALIA.Members.Instance.GetMember(new Guid("00000000-0000-0000-0000-000000000003"))));
        var parsed = new System.Collections.Generic.List<Parse.MemberUpdateEventArgsParseStructure>();
        // Every update event raised by the calls below is parsed at once. parsed[0], [1] and [2]
        // depend on the order of the three calls that follow.
        Member.UpdateEventHandler handler = (sender, e) => parsed.Add(Parse.Parse(e));
        Member.OnUpdate += handler;
        try
        {
            // The person's ID is passed as a string, the form the station-user setter takes.
            Member.SetStationUser(a.ID, p.ID.ToString());
            // Station IDs are given comma-separated, b first. The parsed NewStations keep that
            // order.
            Member.SetStationLevel(p.ID, b.ID + "," + a.ID);
            Member.SetDeptStationLevel(dept.ID, b.ID.ToString(), a.ID.ToString(), "");
            // 不在任何岗位的人员
            a.DeletePersonnel(p);
            b.DeletePersonnel(p);
            // The test expects SetStationLevel with an empty list to succeed for a person who
            // holds no station.
            Assert.True(Member.SetStationLevel(p.ID, ""));
        }
        finally
        {
            // The handler is unsubscribed in finally, because Member.OnUpdate is static and would
            // otherwise keep collecting events from later tests.
            Member.OnUpdate -= handler;
            System.Web.HttpContext.Current = null;
            // 成员变更日志恢复为新数据库的样子（B7 读回其自己的记录）
            Sql("DELETE FROM dbo.JALSALIA_EventLog WHERE Title = N'成员管理'");
        }
        // The parse result for the station-user change lists the station, then its department,
        // then the new personnel.
        var users = (Parse.SetPersonnelForStation)parsed[0];
        Assert.Equal(new[] { a.ID, dept.ID, p.ID }, new MemberCommon[] { users.Station, users.Dept }.Concat(users.NewPersonnels).Select(m => m.ID));
        var order = (Parse.SetStationForPersonnel)parsed[1];
        Assert.Equal(new[] { p.ID, dept.ID, b.ID, a.ID }, new MemberCommon[] { order.Personnel, order.Dept }.Concat(order.NewStations).Select(m => m.ID));
        // The third call parses as an EditDept of the person's department.
        Assert.Equal(dept.ID, ((Parse.EditDept)parsed[2]).Dept.ID);
    }
}

/// <summary>
/// 站点（已完成启动），使用 web/Web.config 的新数据库
/// </summary>
public class OrgSite : IDisposable
{
    /// <summary>
    /// A database server started on a fixed port in the constructor and stopped in Dispose. The
    /// next fixture can reuse the port only after Dispose has waited for it to be free.
    /// </summary>
    readonly SqlServer.Server _Database = new SqlServer.Server();
    readonly System.Diagnostics.Process _Host;
    public readonly string Url;
    /// <summary>
    /// Pooling is off, so Close in Dispose really releases the connection before the database
    /// stops.
    /// </summary>
    public readonly System.Data.SqlClient.SqlConnection Db = new System.Data.SqlClient.SqlConnection("Data Source=127.0.0.1,14330;Initial Catalog=JALSALIA;User ID=sa;Password=sa;Encrypt=false;Pooling=false");

    public OrgSite()
    {
        string top = TestStubs.Top();
        // The web host project is built before the process that runs its output is started.
        TestStubs.Build("WebHost");
        // 端口可能仍被上一个站点的数据库占用片刻
        for (int i = 0; ; i++)
        {
            // Start is retried every 200 ms while the port still refuses binding. After 50 retries
            // the exception filter no longer matches and the exception propagates.
            try { _Database.Start(14330, Path.Combine(top, "db/schema.sql"), null); break; }
            catch (System.Net.Sockets.SocketException) when (i < 50) { System.Threading.Thread.Sleep(200); }
        }
        // Binding a listener to port 0 makes the operating system pick a free port. The listener
        // stops at once, and the port number goes to the host on its command line.
        System.Net.Sockets.TcpListener free = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        free.Start();
        int port = ((System.Net.IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        System.Diagnostics.ProcessStartInfo start = new System.Diagnostics.ProcessStartInfo("mono", "stubs/WebHost/bin/Debug/net48/WebHost.exe --port " + port + " --root web");
        start.WorkingDirectory = top;
        start.UseShellExecute = false;
        start.RedirectStandardOutput = true;
        _Host = System.Diagnostics.Process.Start(start);
        // The host's first line of standard output is read as the site URL. Callers append
        // relative paths to it, so it must end with a slash.
        Url = _Host.StandardOutput.ReadLine();
        Db.Open();
    }

    /// <summary>
    /// Teardown runs in a fixed order: first the SQL connection, then the host process (killed and
    /// awaited), then the database server.
    /// </summary>
    public void Dispose()
    {
        Db.Close();
        _Host.Kill();
        _Host.WaitForExit();
        _Database.Stop();
        // 端口空闲后，下一个站点的数据库才能占用
        for (int i = 0; i < 50; i++)
        {
            System.Net.Sockets.TcpListener port = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 14330);
            // The port counts as free once a listener can bind to it. The loop tries up to 50
            // times, 200 ms apart, and gives up silently.
            try { port.Start(); port.Stop(); break; }
            catch (System.Net.Sockets.SocketException) { System.Threading.Thread.Sleep(200); }
        }
    }
}

/// <summary>
/// IClassFixture gives every test in this class the same OrgSite instance. Their changes therefore
/// accumulate in one database, and each test reads counts relative to an earlier value or filters
/// by IDs it created itself.
/// </summary>
public class OrgSiteTests : IClassFixture<OrgSite>
{
    /// <summary>
    /// The fixed ID that the tests pass as iParentDeptID for top-level departments and stations.
    /// </summary>
    const string Root = "00000000-0000-0000-0000-000000000001";
    readonly OrgSite _Site;

    public OrgSiteTests(OrgSite site)
    {
        _Site = site;
    }

    /// <summary>
    /// The form arguments alternate between name and value. With no form, the request goes out as a
    /// GET. The session container carries the login cookie between calls.
    /// </summary>
    internal static string Post(System.Net.CookieContainer session, string url, params string[] form)
    {
        System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
        request.CookieContainer = session;
        if (form.Length > 0)
        {
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            // Values are URI-escaped and names are not. For example, the pair "strName" and "a b"
            // encodes as strName=a%20b, and pairs are joined with &.
            string body = string.Join("&", Enumerable.Range(0, form.Length / 2).Select(i => form[2 * i] + "=" + Uri.EscapeDataString(form[2 * i + 1])));
            using (StreamWriter writer = new StreamWriter(request.GetRequestStream())) writer.Write(body);
        }
        try
        {
            using (System.Net.WebResponse response = request.GetResponse()) return new StreamReader(response.GetResponseStream()).ReadToEnd();
        }
        catch (System.Net.WebException e)
        {
            // An HTTP error status is returned as its number in text form, such as "403", so tests
            // can compare it with ordinary response bodies.
            return ((int)((System.Net.HttpWebResponse)e.Response).StatusCode).ToString();
        }
    }

    /// <summary>
    /// Runs on the fixture's shared open connection. ExecuteScalar returns null when no row
    /// matches, which the deletion assertions rely on.
    /// </summary>
    static object Scalar(System.Data.SqlClient.SqlConnection cn, string sql)
    {
        return new System.Data.SqlClient.SqlCommand(sql, cn).ExecuteScalar();
    }

    [Fact]
    public void B1_Administered_through_the_site_with_a_user_name_from_pinyin_and_each_change_logged()
    {
        string site = _Site.Url;
        System.Data.SqlClient.SqlConnection cn = _Site.Db;
        string manage = site + "Applications/MemberSystem/OrganizeManage/Member.ashx", logged = "SELECT COUNT(*) FROM dbo.JALSALIA_EventLog WHERE Title = N'成员管理' AND UserName = N'系统管理员' AND Computer = '127.0.0.1'";
        System.Net.CookieContainer admin = new System.Net.CookieContainer();
        // The log count is read first, because the shared fixture database may already hold log
        // entries from other tests.
        int before = (int)Scalar(cn, logged);
        // Before login, the handler refuses the change with 403. That attempt is not logged.
        Assert.Equal("403", Post(admin, manage, "action", "InsertDept", "strName", "销售部", "strDescription", "", "iParentDeptID", Root));
        Assert.Equal("系统管理员", Post(admin, site + "Login.ashx", "UserName", "admin", "Password", "admin"));
        string dept = Post(admin, manage, "action", "InsertDept", "strName", "销售部", "strDescription", "", "iParentDeptID", Root);
        string station = Post(admin, manage, "action", "InsertStation", "strName", "销售员", "strDescription", "", "iParentDeptID", dept);
        // Both users get the same display name and an empty user name. The site derives the user
        // name from the name. The second user gets the suffix 1 because the first user already
        // holds the plain one.
        string first = Post(admin, manage, "action", "InsertUser", "strName", "张三", "strUserName", "", "strPassword", "1", "bFrozen", "False", "iStationID", station);
        string second = Post(admin, manage, "action", "InsertUser", "strName", "张三", "strUserName", "", "strPassword", "1", "bFrozen", "False", "iStationID", station);
        Assert.Equal("zhangsan", Scalar(cn, "SELECT UserName FROM dbo.App_Member WHERE ID = '" + first + "'"));
        Assert.Equal("zhangsan1", Scalar(cn, "SELECT UserName FROM dbo.App_Member WHERE ID = '" + second + "'"));
        Assert.Equal("True", Post(admin, manage, "action", "DeleteUser", "iMemberID", second));
        Assert.Null(Scalar(cn, "SELECT UserName FROM dbo.App_Member WHERE ID = '" + second + "'"));
        // Five logged changes are expected: the department, the station, two users and one
        // deletion.
        Assert.Equal(before + 5, Scalar(cn, logged));
    }

    [Fact]
    public void S1_A_person_deleted_after_the_sites_start_loses_his_notices()
    {
        string site = _Site.Url, manage = site + "Applications/MemberSystem/OrganizeManage/Member.ashx";
        System.Net.CookieContainer admin = new System.Net.CookieContainer();
        Post(admin, site + "Login.ashx", "UserName", "admin", "Password", "admin");
        // The station is placed directly under the root department, so this test needs no
        // department of its own.
        string station = Post(admin, manage, "action", "InsertStation", "strName", "收发员", "strDescription", "", "iParentDeptID", Root);
        string id = Post(admin, manage, "action", "InsertUser", "strName", "周九", "strUserName", "zhoujiu", "strPassword", "1", "bFrozen", "False", "iStationID", station);
        // 直接写入表中：站点启动以来没有任何部分用过这些通知
        Scalar(_Site.Db, "INSERT INTO dbo.Basic_Message (ID, Title, UserID, ValidTime, DisabledTime) VALUES (NEWID(), N'待办任务', '" + id + "', '2026-01-01 00:00:00', '9999-12-31 00:00:00')");
        // The notice was never loaded by the site, so removing it on DeleteUser has to act on the
        // table, not on an in-memory list.
        Assert.Equal("True", Post(admin, manage, "action", "DeleteUser", "iMemberID", id));
        Assert.Equal(0, Scalar(_Site.Db, "SELECT COUNT(*) FROM dbo.Basic_Message WHERE UserID = '" + id + "'"));
    }

    [Fact]
    public void B9_An_edited_user_on_line_takes_the_new_name_and_a_frozen_one_is_logged_out()
    {
        string site = _Site.Url;
        string manage = site + "Applications/MemberSystem/OrganizeManage/Member.ashx";
        System.Net.CookieContainer admin = new System.Net.CookieContainer(), user = new System.Net.CookieContainer();
        Post(admin, site + "Login.ashx", "UserName", "admin", "Password", "admin");
        string station = Post(admin, manage, "action", "InsertStation", "strName", "出纳", "strDescription", "", "iParentDeptID", Root);
        string id = Post(admin, manage, "action", "InsertUser", "strName", "李四", "strUserName", "lisi", "strPassword", "1", "bFrozen", "False", "iStationID", station);
        Assert.Equal("李四", Post(user, site + "Login.ashx", "UserName", "lisi", "Password", "1"));
        Post(admin, manage, "action", "UpdateUser", "iMemberID", id, "strName", "李斯", "strUserName", "lisi", "strPassword", "1", "strDescription", "", "bFrozen", "False");
        // A GET to the login handler with the existing session cookie returns the current display
        // name, which already reflects the admin's edit.
        Assert.Equal("李斯", Post(user, site + "Login.ashx"));
        Post(admin, manage, "action", "Frozen", "iID", id, "bFlag", "True");
        // Freezing ends the user's current session, so the login handler returns an empty body,
        // and a fresh login is refused with 403.
        Assert.Equal("", Post(user, site + "Login.ashx"));
        Assert.Equal("403", Post(user, site + "Login.ashx", "UserName", "lisi", "Password", "1"));
    }
}
