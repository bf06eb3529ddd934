/*
 * Tests for internal notices and mail. MailTests calls the Messages API directly against the test
 * database, using people it creates in the member tree. MailSite is a class fixture: it starts the
 * site and a local SMTP server process that stores each received mail as a file in a Maildir
 * folder, then signs in three new users on one station. MailSiteTests posts actions to Mail.ashx
 * as those users and checks the replies, the database rows and the delivered mail files. All
 * MailSiteTests share one MailSite, so server rows, mailbox limits and Maildir files build up
 * across tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Basic_Messages;
using JALSALIA.Extensions;
using JALSALIA.Members;
using Xunit;

/// <summary>
/// Each test instance makes sure the test database is running.
/// </summary>
public class MailTests
{
    public MailTests()
    {
        TestDatabase.Start();
    }

    // 新部门新岗位上的人员，已加入成员缓存
    static Personnel Person(string name)
    {
        // Each call creates a new department under the root, with a station holding one person.
        // The user name is "m" plus 8 random hex digits, so repeated calls do not collide.
        Dept dept = new Dept() { Name = name + "部" };
        JALSALIA.Members.Instance.GetRootDept().InsertDept(dept);
        Station station = new Station() { Name = name + "岗" };
        dept.InsertStation(station);
        Personnel p = new Personnel() { Name = name, UserName = "m" + Guid.NewGuid().ToString("N").Substring(0, 8), Password = "1" };
        station.InsertPersonnel(p);
        // The insert event tells the member cache about the new branch, with the root as its
        // parent. InsertMessage rejects users it does not know.
        Member.OnInsertEventHandler(new Member.InsertEventArgs(dept, JALSALIA.Members.Instance.GetRootDept()));
        return p;
    }

    static Messages.Message Notice(Guid userID, string caption)
    {
        // Every notice made here shares one title and code, so title-based queries in a test see
        // all of them.
        return new Messages.Message() { Title = "待办任务", Code = "T1", Caption = caption, URL = "/task", Type = "", UserID = userID };
    }

    [Fact]
    public void D5_Only_notices_in_their_valid_time_are_listed_and_a_removed_person_loses_his_notices()
    {
        Personnel p = Person("钱二");
        Messages.Message future = Notice(p.ID, "明天"), past = Notice(p.ID, "昨天");
        // One notice becomes valid only tomorrow. Another was valid from two days ago but was
        // disabled yesterday. The third has no times set and is listed.
        future.ValidTime = DateTime.Now.AddDays(1);
        past.ValidTime = DateTime.Now.AddDays(-2);
        past.DisabledTime = DateTime.Now.AddDays(-1);
        Messages.InsertMessage(future);
        Messages.InsertMessage(past);
        Messages.InsertMessage(Notice(p.ID, "今天"));
        Assert.Equal(new[] { "今天" }, Messages.GetUserValidMessages(p.ID, "待办任务", null, null).Select(m => m.Caption));
        // The title count includes all three notices, whether or not they are valid now.
        Assert.Equal(3, Messages.GetMessageTitleCount(p.ID, "待办任务"));
        // The department is reached from the person's first station through its first parent.
        Dept dept = p.GetStations()[0].GetParentDepts().First();
        // The department's XML is taken before deleting it, because the delete event carries the
        // old data.
        XElement old = dept.ToXElement();
        dept.Delete();
        // The delete event, with the root as the former parent, removes the person's notices.
        Member.OnDeleteEventHandler(new Member.DeleteEventArgs(old, new MemberCommon[] { JALSALIA.Members.Instance.GetRootDept() }));
        Assert.Empty(Messages.FindMessages(null, null, null, p.ID, null, null, null));
    }

    [Fact]
    public void D5_A_notice_needs_a_known_person_and_a_title()
    {
        // A random user id is not a known member, so InsertMessage throws with this message.
        Assert.Equal("无效的用户！", Assert.Throws<Exception>(() => Messages.InsertMessage(Notice(Guid.NewGuid(), "x"))).Message);
        Messages.Message untitled = Notice(Person("孙三").ID, "x");
        // A title made only of white space counts as no title.
        untitled.Title = " ";
        Assert.Throws<Exception>(() => Messages.InsertMessage(untitled));
    }
}

/// <summary>
/// 站点（OrgSite），带 Web.config 邮件端口上的 SMTP 替代品（Debian 的 aiosmtpd，每封邮件存入 Maildir），
/// 及同一岗位的三个人：一个发件人与两个收件人，均已登录
/// </summary>
public class MailSite : IDisposable
{
    /// <summary>
    /// Id of the department the new station is created under.
    /// </summary>
    public const string Root = "00000000-0000-0000-0000-000000000001";
    /// <summary>
    /// Maildir is unique per fixture. Files must be the site's file store, since the upload and
    /// attachment paths are built from it.
    /// </summary>
    public readonly string Site, Maildir = Path.Combine(Path.GetTempPath(), "mail_" + Guid.NewGuid().ToString("N")), Files = "/tmp/JALSALIA/Files";
    public readonly System.Data.SqlClient.SqlConnection Db;
    public readonly string Sender, First, Second;
    public readonly System.Net.CookieContainer SenderSession = new System.Net.CookieContainer(), FirstSession = new System.Net.CookieContainer(), SecondSession = new System.Net.CookieContainer();
    readonly OrgSite site = new OrgSite();
    readonly System.Diagnostics.Process smtp;

    public MailSite()
    {
        Site = site.Url;
        Db = site.Db;
        // Starts the SMTP server process on local port 2525 with a mailbox handler that writes
        // each mail into Maildir.
        smtp = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("/usr/bin/python3", "-m aiosmtpd -n -l 127.0.0.1:2525 -c aiosmtpd.handlers.Mailbox " + Maildir) { UseShellExecute = false });
        System.Net.CookieContainer admin = new System.Net.CookieContainer();
        Post(admin, "Login.ashx", "UserName", "admin", "Password", "admin");
        // InsertStation replies with the new station's id, which the users below are put on.
        string station = Post(admin, Manage, "action", "InsertStation", "strName", "文员", "strDescription", "", "iParentDeptID", Root);
        // Each user gets a new member id, and their own cookie container is signed in as that
        // user.
        Sender = User(admin, station, "周发", SenderSession);
        First = User(admin, station, "吴收", FirstSession);
        Second = User(admin, station, "郑收", SecondSession);
        // SMTP 替代品接受连接即已启动
        for (int i = 0; i < 50; i++)
        {
            try { new System.Net.Sockets.TcpClient("127.0.0.1", 2525).Close(); break; }
            catch (System.Net.Sockets.SocketException) { System.Threading.Thread.Sleep(200); }
        }
    }

    const string Manage = "Applications/MemberSystem/OrganizeManage/Member.ashx";

    string User(System.Net.CookieContainer admin, string station, string name, System.Net.CookieContainer session)
    {
        string userName = "m" + Guid.NewGuid().ToString("N").Substring(0, 8);
        // InsertUser replies with the new member's id. The user is created unfrozen with password
        // "1".
        string id = Post(admin, Manage, "action", "InsertUser", "strName", name, "strUserName", userName, "strPassword", "1", "bFrozen", "False", "iStationID", station);
        Post(session, "Login.ashx", "UserName", userName, "Password", "1");
        return id;
    }

    // 在会话（其 Cookie）中向站点页面提交表单；错误页面也照样返回
    public string Post(System.Net.CookieContainer session, string page, params string[] form)
    {
        System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(Site + page);
        request.CookieContainer = session;
        request.Method = "POST";
        request.ContentType = "application/x-www-form-urlencoded";
        System.Collections.Specialized.NameValueCollection values = new System.Collections.Specialized.NameValueCollection();
        for (int i = 0; i < form.Length; i += 2) values.Add(form[i], form[i + 1]);
        // The body is built by hand: each name=value pair has its value escaped but not its name,
        // and the pairs are joined with "&". A name given twice comes out once, with its values
        // joined by commas.
        byte[] body = System.Text.Encoding.UTF8.GetBytes(string.Join("&", values.AllKeys.Select(k => k + "=" + Uri.EscapeDataString(values[k])).ToArray()));
        request.GetRequestStream().Write(body, 0, body.Length);
        System.Net.WebResponse response;
        // An error status raises a WebException whose Response holds the error page, so that page
        // is read and returned like any other reply.
        try { response = request.GetResponse(); }
        catch (System.Net.WebException e) { response = e.Response; }
        using (response) return new StreamReader(response.GetResponseStream()).ReadToEnd();
    }

    public object Sql(string sql)
    {
        return new System.Data.SqlClient.SqlCommand(sql, Db).ExecuteScalar();
    }

    // 放入文件存储的文件，返回其相对于存储的路径
    public string Upload(string folder, string name, string text)
    {
        // The file goes into a new random folder under /Temp/ followed by the given folder name.
        // The returned path ends in "/" and leaves out the file name.
        string relative = "/Temp/" + Guid.NewGuid().ToString("N") + "/" + folder + "/";
        Directory.CreateDirectory(Files + relative);
        File.WriteAllText(Files + relative + name, text);
        return relative;
    }

    public void Dispose()
    {
        // The SMTP process is stopped before the site is disposed.
        smtp.Kill();
        site.Dispose();
    }
}

public class MailSiteTests : IClassFixture<MailSite>
{
    /// <summary>
    /// The shared fixture, with the three signed-in users and helpers for posting, SQL and uploads.
    /// </summary>
    readonly MailSite site;

    public MailSiteTests(MailSite site)
    {
        this.site = site;
    }

    /// <summary>
    /// Posts an action form to the mail handler in the given user's session.
    /// </summary>
    string Mail(System.Net.CookieContainer session, params string[] form)
    {
        return site.Post(session, "Applications/EMail/Mail.ashx", form);
    }

    [Fact]
    public void D5_A_notice_shows_in_the_head_page_block_of_its_member_until_removed()
    {
        // InsertMessage replies with the new notice's id, which is used below to delete it.
        string id = Mail(site.SenderSession, "action", "InsertMessage", "title", "待办任务", "code", "T1", "caption", "请审批", "url", "/task", "user", site.First);
        // MessageCenter replies with XML holding one Row per notice. Once the notice is deleted,
        // the reply is an empty string.
        XElement block = XElement.Parse(Mail(site.FirstSession, "action", "MessageCenter", "title", "待办任务"));
        Assert.Equal(new[] { "请审批" }, block.Elements("Row").Select(r => r.Attribute("Caption").Value));
        Assert.Contains("window.open('/task'", block.Element("Row").Attribute("Click").Value);
        Mail(site.SenderSession, "action", "DeleteMessage", "ID", id);
        Assert.Equal("", Mail(site.FirstSession, "action", "MessageCenter", "title", "待办任务"));
    }

    [Fact]
    public void D6_An_external_mail_reaches_the_SMTP_server_with_its_body_and_attachment()
    {
        // A server row marks the sender as allowed to send external mail through the local server.
        site.Sql("INSERT INTO dbo.App_Mail_Server (ID, MemberID, SMTPServer, MailAddress, UserName, Password, IsValid) VALUES (NEWID(), '" + site.Sender + "', 'localhost', 'zhou@example.org', 'zhou', 'pw', 1)");
        string path = site.Upload("out", "report.txt", "quarterly figures");
        // An empty reply means no error, even though one entry in the recipient list is not an
        // address. Single() expects Maildir to hold exactly this one mail.
        Assert.Equal("", Mail(site.SenderSession, "action", "SendInternetMail", "to", "wu@example.org;not-an-address", "body", "<p>See the report</p>", "title", "Report", "exigence", "3", "path", path));
        string message = File.ReadAllText(Directory.GetFiles(Path.Combine(site.Maildir, "new")).Single());
        Assert.Contains("To: wu@example.org", message);
        Assert.Contains("<p>See the report</p>", message);
        Assert.Contains("report.txt", message);
        // The attachment arrives Base64 encoded, so its encoded text is searched for.
        Assert.Contains(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("quarterly figures")), message);
    }

    [Fact]
    public void D6_Without_a_valid_address_or_a_server_of_the_sender_nothing_is_sent()
    {
        // The first recipient has no server row, so sending is refused with this message.
        Assert.Equal("你没有设置外部邮件地址，不能发送外部邮件！", Mail(site.FirstSession, "action", "SendInternetMail", "to", "zhou@example.org", "body", "x", "title", "x", "exigence", "3", "path", "/Temp/none/"));
        site.Sql("INSERT INTO dbo.App_Mail_Server (ID, MemberID, SMTPServer, MailAddress, UserName, Password, IsValid) VALUES (NEWID(), '" + site.Second + "', 'localhost', 'zheng@example.org', 'zheng', 'pw', 1)");
        // The second user has a server row, but the address list is rejected.
        Assert.Equal("邮件地址不正确，不能发送邮件！", Mail(site.SecondSession, "action", "SendInternetMail", "to", "a@b;x y@example.org", "body", "x", "title", "x", "exigence", "3", "path", "/Temp/none/"));
    }

    [Fact]
    public void D7_An_internal_mail_lands_in_both_inboxes_with_a_notice_and_in_the_senders_outbox()
    {
        // The recipient list ends with ";". Send replies with the new mail id.
        string id = Mail(site.SenderSession, "action", "Send", "to", site.First + ";" + site.Second + ";", "title", "周会", "body", "<p>周五开会</p>", "files", "");
        // Each recipient gets one index row, still marked new.
        Assert.Equal(2L, Convert.ToInt64(site.Sql("SELECT COUNT(*) FROM dbo.App_Mail_Index WHERE MailID = '" + id + "' AND InceptMember IN ('" + site.First + "', '" + site.Second + "') AND IsNew = 1")));
        Assert.Equal("周会", site.Sql("SELECT Title FROM dbo.App_Mail_Send WHERE SendMember = '" + site.Sender + "' AND ReceiveID = '" + id + "'"));
        Assert.Contains("周会", Mail(site.FirstSession, "action", "MessageCenter", "title", "电子邮件"));
        Assert.Contains("MailReceiveContent.aspx?ID=" + id, Mail(site.SecondSession, "action", "MessageCenter", "title", "电子邮件"));
    }

    [Fact]
    public void D7_An_attachment_is_stored_with_the_mail_and_counted_in_its_size()
    {
        string folder = site.Upload("up", "plan.txt", "第一季度计划");
        string id = Mail(site.SenderSession, "action", "Send", "to", site.First + ";", "title", "计划", "body", "见附件", "files", folder + "plan.txt|");
        // Attachments are stored under a folder named by the day (yyyyMMdd), then MailReceive,
        // then the mail id.
        string stored = site.Files + "/Accessories/" + DateTime.Today.ToString("yyyyMMdd") + "/MailReceive/" + id + "/plan.txt";
        Assert.Equal("第一季度计划", File.ReadAllText(stored));
        // Size is the body's character count plus the attachment's byte length. Here that is 3
        // characters plus 18 UTF-8 bytes for 6 characters, giving 21, in both the receive and send
        // rows.
        Assert.Equal("见附件".Length + new FileInfo(stored).Length, Convert.ToInt64(site.Sql("SELECT Size FROM dbo.App_Mail_Receive WHERE ID = '" + id + "'")));
        Assert.Equal("见附件".Length + new FileInfo(stored).Length, Convert.ToInt64(site.Sql("SELECT Size FROM dbo.App_Mail_Send WHERE ReceiveID = '" + id + "'")));
    }

    [Fact]
    public void D7_An_edited_draft_keeps_the_new_body()
    {
        string id = Mail(site.SenderSession, "action", "SaveMailDraft", "to", site.First, "title", "草稿", "body", "初稿", "files", "");
        // Saving again with the draft's ID updates that draft and replies with the same id.
        Assert.Equal(id, Mail(site.SenderSession, "action", "SaveMailDraft", "ID", id, "to", site.First, "title", "草稿", "body", "定稿", "files", ""));
        Assert.Equal("定稿", site.Sql("SELECT Body FROM dbo.App_Mail_Draft WHERE ID = '" + id + "'"));
    }

    [Fact]
    public void D7_The_mailbox_use_is_the_size_of_its_mails_and_a_full_one_is_reported()
    {
        // A MaxSize of 0 makes the second user's mailbox count as full.
        site.Sql("INSERT INTO dbo.App_Mail_Size (MemberID, MaxSize) VALUES ('" + site.Second + "', 0)");
        // SendInnerMail replies with the recipients whose mailbox was full, here only the second
        // user.
        Assert.Equal(site.Second, Mail(site.SenderSession, "action", "SendInnerMail", "to", site.First + ";" + site.Second, "title", "通知", "body", "放假"));
        long use = Convert.ToInt64(site.Sql("SELECT SUM(r.Size) FROM dbo.App_Mail_Receive r JOIN dbo.App_Mail_Index i ON i.MailID = r.ID WHERE i.InceptMember = '" + site.First + "'"));
        // MailBoxSize replies "used;max;full", where used is the sum of the Size of every mail
        // indexed for the member.
        Assert.Equal(use + ";104857600;False", Mail(site.FirstSession, "action", "MailBoxSize"));
        Assert.EndsWith(";0;True", Mail(site.SecondSession, "action", "MailBoxSize"));
    }

    [Fact]
    public void D7_A_mail_that_cannot_be_stored_is_not_reported_as_sent()
    {
        // 同一收件人列了两次：邮件索引的键重复，邮件没有存入收件箱；发送报错，而不是答复没有失败的收件人（空）
        Assert.NotEqual("", Mail(site.SenderSession, "action", "SendInnerMail", "to", site.First + ";" + site.First, "title", "重复", "body", "两次"));
    }

    /// <summary>
    /// Member id of the admin account, used for its server row and as a full-mailbox recipient.
    /// </summary>
    const string Admin = "00000000-0000-0000-0000-000000000003";

    [Fact]
    public void D6_An_inline_image_is_embedded_and_the_body_refers_to_its_content_id()
    {
        System.Net.CookieContainer admin = new System.Net.CookieContainer();
        site.Post(admin, "Login.ashx", "UserName", "admin", "Password", "admin");
        site.Sql("INSERT INTO dbo.App_Mail_Server (ID, MemberID, SMTPServer, MailAddress, UserName, Password, IsValid) VALUES (NEWID(), '" + Admin + "', 'localhost', 'admin@example.org', 'admin', 'pw', 1)");
        // The file is uploaded into an "Image" folder, then "Image/" is stripped so path names the
        // parent folder. The body then refers to the image as path + "image/logo.png".
        string path = site.Upload("Image", "logo.png", "PNG logo").Replace("Image/", "");
        Assert.Equal("", Mail(admin, "action", "SendInternetMail", "to", "wu@example.org", "body", "<img src=\"" + path + "image/logo.png\">", "title", "Logo", "exigence", "3", "path", path));
        // 本测试的那一封邮件（另一个 D6 测试统计邮件数）
        string file = Directory.GetFiles(Path.Combine(site.Maildir, "new")).Single(f => File.ReadAllText(f).Contains("Subject: Logo"));
        // Only the mail with the Logo subject is read, and it is deleted afterwards, so the other
        // D6 test still finds exactly one file in Maildir.
        string message = File.ReadAllText(file);
        File.Delete(file);
        // The content id is taken case-insensitively from the header. "=3D" is how
        // quoted-printable encodes "=", so it is turned back to read the HTML.
        string id = System.Text.RegularExpressions.Regex.Match(message, "(?i)content-id: <([^>]+)>").Groups[1].Value, html = message.Replace("=3D", "=");
        Assert.Contains("<img src=\"cid:" + id + "\">", html);
        // The local image path must be gone from the body, replaced by the cid reference.
        Assert.DoesNotContain(path + "image/", html);
        Assert.Contains(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("PNG logo")), message);
    }

    [Fact]
    public void D7_A_full_mailbox_is_marked_on_its_own_index_row_whichever_recipient_comes_first()
    {
        // A MaxSize of 0 makes the admin's mailbox full.
        site.Sql("INSERT INTO dbo.App_Mail_Size (MemberID, MaxSize) VALUES ('" + Admin + "', 0)");
        // Both recipient orders are tried, so the full flag must follow the full recipient whether
        // it is listed first or second.
        foreach (string to in new[] { Admin + ";" + site.First, site.First + ";" + Admin })
        {
            Assert.Equal(Admin, Mail(site.SenderSession, "action", "SendInnerMail", "to", to, "title", to, "body", "满"));
            // Each mail is found by its title, which is the recipient list itself. Exactly one
            // index row may be flagged full, and it must be the admin's.
            string full = "SELECT COUNT(*) FROM dbo.App_Mail_Index i JOIN dbo.App_Mail_Receive r ON r.ID = i.MailID WHERE r.Title = '" + to + "' AND i.IsFull = 1";
            Assert.Equal(1L, Convert.ToInt64(site.Sql(full)));
            Assert.Equal(1L, Convert.ToInt64(site.Sql(full + " AND i.InceptMember = '" + Admin + "'")));
        }
    }
}
