/*
 * Tests the SMS application against an in-process gateway stub: queuing outbox rows and reply
 * tasks, the channel built from configuration, the send job, reply handling, the site's scheduler,
 * and a workflow task answered by SMS. TestSmsGateway starts the stub once and points
 * WebRequest.DefaultWebProxy at it, so gateway calls reach it; Sent reads what it got and Reply
 * hands it an incoming message. Each class starts the database and gateway in its constructor
 * before any call to Send, Manage or the site.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using Applications.SMS;
using JALSALIA.Common;
using JALSALIA.Extensions.Workflow;
using JALSALIA.Members;
using JALSALIA.Workflow;
using Xunit;

/// <summary>
/// 本进程内的短信网关替代品（stubs/SmsGateway），端口 14331：即 tests/App.config 与
/// web/Web.config 的代理
/// </summary>
public static class TestSmsGateway
{
    /// <summary>
    /// The running stub, kept for the life of the process; non-null means Start has already run.
    /// </summary>
    private static object _gateway;

    public static void Start()
    {
        if (_gateway != null) return;
        // The stub type is loaded by TestStubs, built with its port through reflection and started
        // by its Start method.
        Type gateway = TestStubs.Load("SmsGateway", "Gateway");
        _gateway = Activator.CreateInstance(gateway, 14331);
        gateway.GetMethod("Start").Invoke(_gateway, null);
        // tests/App.config 的代理，之前的测试留下了 System.Web 的配置时也是
        WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:14331", true);
    }

    /// <summary>经网关发往此电话的短信</summary>
    public static XElement[] Sent(string phone)
    {
        // The stub lists what it sent as XML; the messages whose srctermid equals the phone are
        // returned, an empty array when none match.
        return XElement.Parse(new WebClient().DownloadString("http://127.0.0.1:14331/sent")).Elements().Where(m => (string)m.Element("srctermid") == phone).ToArray();
    }

    /// <summary>此电话发来的短信，回复以此序号发出的短信</summary>
    public static void Reply(string phone, string serial, string text)
    {
        // Posts the phone, the serial being answered and the escaped text to the stub's mo
        // address; ReceivSMS calls are expected to pick the reply up from there.
        new WebClient { Encoding = System.Text.Encoding.UTF8 }.UploadString("http://127.0.0.1:14331/mo", "srctermid=" + phone + "&addSerialRev=" + serial + "&msgcontent=" + Uri.EscapeDataString(text));
    }
}

public class SmsTests
{
    /// <summary>
    /// Connection opened in the constructor for Scalar and User.
    /// </summary>
    readonly SqlConnection _db;
    // 总是成功的回复任务是站点程序集内部的（internal）
    static readonly Type TaskNone = typeof(Send).Assembly.GetType("Applications.SMS.TaskNone");

    public SmsTests()
    {
        TestDatabase.Start();
        TestSmsGateway.Start();
        // 测试用过 System.Web 后，本进程读取 ASP.NET 的配置，其中没有 tests/App.config 的
        // 节：此时通道由站点的处理程序按同一节构建
        if (Manage.channelInterface == null)
        {
            // The channel is built from the SMSChannel node of the process configuration file with
            // the site's section handler, and only when Manage has none yet.
            XmlDocument config = new XmlDocument();
            config.Load(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
            Manage.channelInterface = (ChannelInterface)new ConfigurationSectionHandler().Create(null, null, config.SelectSingleNode("/configuration/SMSChannel"));
        }
        _db = new SqlConnection(ConfigurationManager.ConnectionStrings["JALSALIAApplicationConnectionString"].ConnectionString);
        _db.Open();
    }

    object Scalar(string sql, params object[] args)
    {
        // The arguments are formatted straight into the SQL text; ExecuteScalar gives the first
        // column of the first row, or null when there is no row.
        return new SqlCommand(string.Format(sql, args), _db).ExecuteScalar();
    }

    /// <summary>带这些号码的成员档案（App_Member_User）</summary>
    Guid User(string moveTel, string tel)
    {
        Guid id = Guid.NewGuid();
        // Every profile column gets a fixed placeholder except the id and the two numbers, {2} for
        // tel and {3} for moveTel.
        Scalar("INSERT INTO dbo.App_Member_User VALUES ('{0}', '', '{1}', '{1}', '', '{1}', '2000-01-01', '{1}', '{1}', '', '', '', '2000-01-01', '', '', '2000-01-01', '{1}', '', '2000-01-01', '{1}', '{1}', 0, '{1}', '', '2000-01-01', '2000-01-01', '', '{2}', '{3}', '', '', '', '', '', NULL)", id, Guid.Empty, tel, moveTel);
        return id;
    }

    static string Phone()
    {
        // A "139" prefix and eight random digits, so each test's outbox rows and gateway messages
        // can be told apart by phone.
        return "139" + new Random().Next(10000000, 99999999);
    }

    [Fact]
    public void D1_Append_queues_the_outbox_row_and_its_task_and_Remove_removes_the_pending_rows_by_mark()
    {
        string tel = Phone();
        // The mobile number is stored with spaces around it; the assert below expects the outbox
        // to hold it trimmed.
        Guid sender = Guid.NewGuid(), receiver = User(" " + tel + " ", "010-1234");
        // The short form queues to the member's stored mobile number, with an empty TaskID and
        // Code.
        Assert.True(Send.Append(sender, receiver, "D1 会议通知"));
        Assert.Equal(tel, Scalar("SELECT ReceiverTel FROM APP_SMS_OutBox WHERE Receiver = '{0}' AND TaskID = '' AND Code = ''", receiver));
        // 两个号码都没有或没有档案的成员：不排队
        Assert.False(Send.Append(sender, User("", ""), "D1"));
        Assert.False(Send.Append(sender, Guid.NewGuid(), "D1"));
        // Only the first D1 row exists: both failed Appends queued nothing.
        Assert.Equal(1, Scalar("SELECT COUNT(*) FROM APP_SMS_OutBox WHERE Content LIKE 'D1%'"));

        // The long form queues a message marked "D1-mark" with a TaskNone reply task and returns
        // the task id, expected within 1000–9998 like the channel's task id range.
        string task = Send.Append(sender, receiver, tel, "D1 请回复", DateTime.Now.AddHours(1), "D1-mark", TaskNone, "p", DateTime.Now.AddDays(1), "D1 回复");
        Assert.InRange(int.Parse(task), 1000, 9998);
        Assert.Equal("Applications.SMS.TaskNone", Scalar("SELECT Type FROM APP_SMS_Task WHERE ID = '{0}'", task));
        // Removing by mark deletes the pending rows with that Code together with their task, and
        // leaves the unmarked row.
        Send.Remove("D1-mark");
        Assert.Equal(0, Scalar("SELECT COUNT(*) FROM APP_SMS_OutBox WHERE Code = 'D1-mark'"));
        Assert.Equal(0, Scalar("SELECT COUNT(*) FROM APP_SMS_Task WHERE ID = '{0}'", task));
        Assert.Equal(1, Scalar("SELECT COUNT(*) FROM APP_SMS_OutBox WHERE Content LIKE 'D1%'"));
        // Neither the message text nor an empty string is a mark, so the unmarked row stays.
        Send.Remove("D1 会议通知");
        Send.Remove("");
        Assert.Equal(1, Scalar("SELECT COUNT(*) FROM APP_SMS_OutBox WHERE Content LIKE 'D1%'"));
        // Clears the D1 rows so a later run starts without them.
        Scalar("DELETE FROM APP_SMS_OutBox WHERE Content LIKE 'D1%'");
    }

    [Fact]
    public void D3_the_channel_is_built_from_the_SMSChannel_section()
    {
        HttpUrlChannelInterface channel = Assert.IsType<HttpUrlChannelInterface>(Manage.channelInterface);
        Assert.Equal("JALSALIA-SN", channel.SN);
        Assert.Equal("JALSALIA-KEY", channel.PWD);
        Assert.Equal(1000, channel.TaskIDMinNumber);
        Assert.Equal(9999, channel.TaskIDMaxNumber);
        // A return of 0 counts as a successful send.
        Assert.True(channel.IsSendSuccess(0));
        Assert.Equal("手机号码为空或者超过1000个(107)", channel.GetReturnDescribeByReturn(107));
    }

    [Fact]
    public void D2_the_job_sends_due_rows_to_sent_a_gateway_error_to_bad_and_clears_expired_tasks()
    {
        string tel = Phone();
        Guid sender = Guid.NewGuid(), receiver = Guid.NewGuid();
        // A 71-character text is expected to reach the gateway whole, yet be recorded with
        // SplitCount 2.
        Send.Append(sender, receiver, tel, new string('长', 71));
        // An empty number with a reply task described "D2 坏"; the gateway's error return is
        // expected to move the row to the bad table.
        string bad = Send.Append(sender, receiver, "", "D2 没有号码", TaskNone, "", DateTime.Now.AddDays(1), "D2 坏");
        // Due tomorrow, so the job has to leave it in the outbox.
        Send.Append(sender, receiver, tel, "D2 明天", DateTime.Now.AddDays(1), "D2-later");
        // Also due tomorrow, but its task expired yesterday: the job is expected to delete the
        // task while the row stays queued.
        string expired = Send.Append(sender, receiver, tel, "D2 过期", DateTime.Now.AddDays(1), "D2-later", TaskNone, "", DateTime.Now.AddDays(-1), "");

        // A single run with no job context: it sends due rows, records each result and clears
        // expired tasks.
        new Applications.SMS.Job().Execute(null);
        Assert.Equal(new string('长', 71), (string)TestSmsGateway.Sent(tel).Single().Element("msgcontent"));
        Assert.Equal(2, Scalar("SELECT SplitCount FROM APP_SMS_SendedOutBox WHERE ReceiverTel = '{0}' AND TaskDescribe = ''", tel));
        // 网关回答 107（无号码）：该行转入 bad 表，带其任务的描述；任务被删除
        Assert.Equal(107, Scalar("SELECT [Return] FROM APP_SMS_BadOutBox WHERE Receiver = '{0}' AND TaskDescribe = 'D2 坏'", receiver));
        Assert.Equal(0, Scalar("SELECT COUNT(*) FROM APP_SMS_Task WHERE ID IN ('{0}', '{1}')", bad, expired));
        // The two rows due tomorrow are the only ones left for this receiver.
        Assert.Equal(2, Scalar("SELECT COUNT(*) FROM APP_SMS_OutBox WHERE Receiver = '{0}'", receiver));
        // Both later rows share the D2-later mark, so one Remove clears them.
        Send.Remove("D2-later");
    }

    [Fact]
    public void D2_each_reply_reaches_its_task_and_is_stored_in_the_inbox()
    {
        string tel = Phone();
        Guid receiver = Guid.NewGuid(), personnel = Guid.NewGuid(), dept = Guid.NewGuid();
        // One member of type 2 and one of type 0, so TaskSimple can be given a personnel member in
        // one task and the department in another.
        Scalar("INSERT INTO dbo.App_Member (ID, Type, Name, Explain, Frozen, UserName, Password) VALUES ('{0}', 2, N'张三', N'', 0, '{0}', ''), ('{1}', 0, N'办公室', N'', 0, NULL, NULL)", personnel, dept);
        string none = Send.Append(Guid.Empty, receiver, tel, "D2", TaskNone, "", DateTime.Now.AddDays(1), "D2 none");
        // TaskSimple's parameter is two ids joined by ';'; the inbox row below gets the second as
        // Sender and the first as Receiver.
        string simple = Send.Append(Guid.Empty, receiver, tel, "D2", typeof(TaskSimple), personnel + ";" + receiver, DateTime.Now.AddDays(1), "D2 simple");
        // The same task with the department first: the reply is expected to fail (TaskState False)
        // and leave sender and receiver empty.
        string notPersonnel = Send.Append(Guid.Empty, receiver, tel, "D2", typeof(TaskSimple), dept + ";" + receiver, DateTime.Now.AddDays(1), "D2 dept");
        TestSmsGateway.Reply(tel, none, "好");
        TestSmsGateway.Reply(tel, simple, "同意");
        TestSmsGateway.Reply(tel, notPersonnel, "同意");
        // Serial "1" has no task; the reply is still stored, with an empty task description and
        // TaskState True.
        TestSmsGateway.Reply(tel, "1", "没有任务");

        // One receive takes all four replies from the gateway and hands each to the task with its
        // serial.
        Manage.ReceivSMS();
        // Reads this phone's inbox rows with the given content, ordered by task description, as
        // "describe state sender receiver" strings joined by commas.
        Func<string, string> inbox = content =>
        {
            using (SqlDataReader r = new SqlCommand("SELECT TaskDescribe, TaskState, Sender, Receiver FROM APP_SMS_InBox WHERE SenderTel = '" + tel + "' AND Content = N'" + content + "' ORDER BY TaskDescribe", _db).ExecuteReader())
                return string.Join(",", r.Cast<System.Data.IDataRecord>().Select(x => x[0] + " " + x[1] + " " + x[2] + " " + x[3]));
        };
        Assert.Equal("D2 none True " + Guid.Empty + " " + Guid.Empty, inbox("好"));
        Assert.Equal("D2 dept False " + Guid.Empty + " " + Guid.Empty + ",D2 simple True " + receiver + " " + personnel, inbox("同意"));
        Assert.Equal(" True " + Guid.Empty + " " + Guid.Empty, inbox("没有任务"));
        // Each task that got a reply is deleted, whether its handling succeeded or not.
        Assert.Equal(0, Scalar("SELECT COUNT(*) FROM APP_SMS_Task WHERE ID IN ('{0}', '{1}', '{2}')", none, simple, notPersonnel));
        Scalar("DELETE FROM APP_SMS_OutBox WHERE ReceiverTel = '{0}'", tel);
    }
}

public class SmsSiteTests : IClassFixture<OrgSite>
{
    readonly OrgSite _site;

    public SmsSiteTests(OrgSite site)
    {
        _site = site;
        TestSmsGateway.Start();
        // 测试自己的调度器不得取走站点作业所等待的来信（见 TestDatabase.Start）
        TestDatabase.Start();
    }

    object Scalar(string sql)
    {
        SqlCommand command = new SqlCommand(sql, _site.Db);
        command.Parameters.AddWithValue("@now", DateTime.Now);
        command.Parameters.AddWithValue("@later", DateTime.Now.AddDays(1));
        return command.ExecuteScalar();
    }

    /// <summary>
    /// Polls up to 300 times at 100 ms, about 30 seconds, and returns either way; the asserts that
    /// follow decide.
    /// </summary>
    static void Until(Func<bool> done)
    {
        for (int i = 0; i < 300 && !done(); i++) Thread.Sleep(100);
    }

    [Fact]
    public void D2_the_sites_scheduler_sends_the_due_sms_through_the_gateway_and_hands_the_reply_to_its_task()
    {
        // A "13" prefix and nine random digits, so this run's messages are found by phone.
        string tel = "13" + new Random().Next(100000000, 999999999);
        // Task 4321 is inserted directly and disabled only tomorrow, so it is still open when the
        // reply arrives.
        Scalar("INSERT INTO APP_SMS_Task (ID, Type, Parameter, DisabledDate, Describe) VALUES ('4321', 'Applications.SMS.TaskNone', '', @later, N'D2 站点')");
        // Outbox row for task 4321 due @now; the site's job is expected to send it with 4321 as
        // the gateway serial.
        Scalar("INSERT INTO APP_SMS_OutBox VALUES ('" + Guid.NewGuid() + "', '" + Guid.Empty + "', '" + Guid.NewGuid() + "', '" + tel + "', N'D2 请回复', '4321', @now, @now, '')");
        // 站点随首个请求启动；其后初始数据中的短信作业每 10 秒运行一次
        try { new WebClient().DownloadString(_site.Url + "Global.asax"); }
        catch (WebException) { }
        // Waits for the stub to report the message, then for the site to move the row into the
        // sent table.
        Until(() => TestSmsGateway.Sent(tel).Length > 0);
        Assert.Equal("4321", (string)TestSmsGateway.Sent(tel).Single().Element("addSerialRev"));
        Until(() => (int)Scalar("SELECT COUNT(*) FROM APP_SMS_SendedOutBox WHERE ReceiverTel = '" + tel + "' AND TaskDescribe = N'D2 站点'") == 1);
        Assert.Equal(0, Scalar("SELECT COUNT(*) FROM APP_SMS_OutBox WHERE ReceiverTel = '" + tel + "'"));

        // The reply quotes serial 4321; the site's job is expected to store it with TaskState true
        // and delete the task.
        TestSmsGateway.Reply(tel, "4321", "收到");
        Until(() => (int)Scalar("SELECT COUNT(*) FROM APP_SMS_InBox WHERE SenderTel = '" + tel + "'") == 1);
        Assert.Equal(true, Scalar("SELECT TaskState FROM APP_SMS_InBox WHERE SenderTel = '" + tel + "' AND Content = N'收到' AND TaskDescribe = N'D2 站点'"));
        Assert.Equal(0, Scalar("SELECT COUNT(*) FROM APP_SMS_Task WHERE ID = '4321'"));
    }
}

public class SmsWorkflowTests
{
    public SmsWorkflowTests()
    {
        TestDatabase.Start();
        TestSmsGateway.Start();
    }

    [Fact]
    public void D4_a_workflow_to_do_queues_its_sms_and_the_reply_submits_the_task()
    {
        // A "137" prefix and eight random digits for the head's mobile number.
        string tel = "137" + new Random().Next(10000000, 99999999);
        Station station = new Station() { Name = "办公室" };
        // Clerk and head are real personnel in a new station under the root department, so the
        // task can name them as sender and receiver.
        JALSALIA.Members.Instance.GetRootDept().InsertStation(station);
        Personnel clerk = new Personnel() { Name = "赵一", UserName = "s" + Guid.NewGuid().ToString("N"), Password = "1" };
        Personnel head = new Personnel() { Name = "赵二", UserName = "s" + Guid.NewGuid().ToString("N"), Password = "1" };
        station.InsertPersonnel(clerk);
        station.InsertPersonnel(head);
        SqlConnection db = new SqlConnection(ConfigurationManager.ConnectionStrings["JALSALIAApplicationConnectionString"].ConnectionString);
        db.Open();
        Func<string, object> scalar = sql => new SqlCommand(sql, db).ExecuteScalar();
        // Only the head gets a profile, with the phone in the same column User fills from moveTel,
        // so the to-do SMS goes to the head.
        scalar(string.Format("INSERT INTO dbo.App_Member_User VALUES ('{0}', '', '{1}', '{1}', '', '{1}', '2000-01-01', '{1}', '{1}', '', '', '', '2000-01-01', '', '', '2000-01-01', '{1}', '', '2000-01-01', '{1}', '{1}', 0, '{1}', '', '2000-01-01', '2000-01-01', '', '', '{2}', '', '', '', '', '', NULL)", head.ID, Guid.Empty, tel));
        Flow flow = FlowFactory.Instance().Create();
        flow.Name = "收文";
        // One hand-made step with no next step, so submitting its task completes the instance.
        flow.FirstStep = (HandcraftStep)flow.CreateStep(HandcraftStepFactory.Instance());
        flow.FirstStep.Name = "批办";
        flow.Update();
        FlowInstance instance = flow.CreateInstance(Guid.NewGuid());
        instance.Name = "关于年检的通知";
        HandcraftTask task = (HandcraftTask)instance.CreateTask(flow.FirstStep);
        task.SendUser = new SimpleMemberInfo(clerk.ID);
        task.ReceiveUser = new SimpleMemberInfo(head.ID);
        // A form skeleton with empty task, step, group, user, disposetype, hassign and
        // disposecontent params; the reply task's parameter is built from it.
        XElement form = XElement.Parse("<params><param name='task'><param name='id'/></param><param name='step'><param name='id'/></param><param name='group'><param name='id'/></param>"
            + "<param name='user'><param name='id'/><param name='name'/></param><param name='disposetype'/><param name='hassign'/><param name='disposecontent'/></params>");

        // Queues the to-do SMS for the head and a WfSms reply task described by flow, step and
        // instance name.
        new WfSms().SendSms(new RuntimeEventArgs(new RuntimeContext() { FormParams = form }), task);
        // The message text is expected to be the instance name followed by "-", and its TaskID is
        // the reply serial.
        string serial = (string)scalar("SELECT TaskID FROM APP_SMS_OutBox WHERE ReceiverTel = '" + tel + "' AND Content = N'关于年检的通知-'");
        string parameter = (string)scalar("SELECT Parameter FROM APP_SMS_Task WHERE ID = '" + serial + "' AND Type = 'JALSALIA.Extensions.Workflow.WfSms' AND Describe = N'流程 收文-批办-关于年检的通知'");
        // The parameter is the form XML, with the head's id in the first child of the user param.
        Assert.Equal(head.ID.ToString(), XElement.Parse(parameter).Elements().Single(p => (string)p.Attribute("name") == "user").Elements().First().Value);

        // 回复由短信作业在调度器的线程上取得（无请求），并提交任务：流程完成
        TestSmsGateway.Reply(tel, serial, "同意");
        Exception error = null;
        System.Web.HttpContext.Current = null;     // 其他测试留在此线程上的请求会传给作业的线程
        // ReceivSMS runs on a fresh thread, as under the scheduler; an exception is kept and
        // asserted null after Join.
        Thread thread = new Thread(() => { try { Manage.ReceivSMS(); } catch (Exception e) { error = e; } });
        thread.Start();
        thread.Join();
        Assert.Null(error);
        // Status is a set of flags; the AlreadySubmit bit has to be on.
        Assert.NotEqual(0, (int)(task.Status & TaskStatus.AlreadySubmit));
        Assert.True(instance.IsCompleted);
        // The inbox row records the head as sender and the clerk as receiver.
        Assert.Equal(true, scalar("SELECT TaskState FROM APP_SMS_InBox WHERE SenderTel = '" + tel + "' AND Sender = '" + head.ID + "' AND Receiver = '" + clerk.ID + "'"));
        // Completing the instance is logged in the platform event log from this machine.
        Assert.True(Convert.ToInt32(scalar("SELECT COUNT(*) FROM JALSALIA_EventLog WHERE Opcode = N'完成流程实例' AND Data LIKE N'%关于年检的通知%' AND Computer = '" + Environment.MachineName + "'")) > 0);
        // 已提交的任务不再提交
        Assert.False(new WfSms().Transact(serial, parameter, "同意").State);
        db.Close();
    }
}
