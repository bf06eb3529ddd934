/*
 * Runs platform services against a real database and local HTTP: signed date differences, work
 * time over a calendar with breaks, weekends and dated exceptions, the calendar mapped to a
 * member, a multipart post, event-log writes, and the dictionary and program caches with their
 * events. Database tests call TestDatabase.Start first, seed rows through Execute on a short-lived
 * DataContext over the configured connection string, then read back through the service or a LINQ
 * to SQL table.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Linq;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using JALSALIA.CalendarUtility;
using JALSALIA.EventLog;
using JALSALIA.ProgramLibrary;
using Xunit;

public class ServicesTests
{
    [Fact]
    public void F6_DateDiff_counts_the_second_boundaries_from_the_first_date_to_the_second()
    {
        // Start lies 900 ms into its second, so adding 200 ms crosses into the next second (1)
        // while adding 50 ms does not (0); one hour back gives -3600, so the result is signed.
        DateTime start = new DateTime(2026, 12, 7, 10, 0, 0, 900);
        Assert.Equal(1, DatetimeHelper.DateDiff(start, DateInterval.SECOND, start.AddMilliseconds(200)));
        Assert.Equal(0, DatetimeHelper.DateDiff(start, DateInterval.SECOND, start.AddMilliseconds(50)));
        Assert.Equal(-3600, DatetimeHelper.DateDiff(start, DateInterval.SECOND, start.AddHours(-1)));
    }

    /// <summary>
    /// Going by the Monday-based numbering checked in PlatformTests, "5,6" are Saturday and Sunday;
    /// work runs 08:30–12:00 and 13:30–17:30, 7.5 hours a day; 1 October is a holiday in any year
    /// and Saturday 10 October 2026 a temporary work day.
    /// </summary>
    static Calendar WorkCalendar()
    {
        return new Calendar
        {
            HoliDay = "5,6",
            WorkTime = "08:30-12:00,13:30-17:30",
            Days = "<days><day type='holiday'>2000-10-01</day><day type='workday'>2026-10-10</day></days>"
        };
    }

    [Fact]
    public void C8_Work_time_between_two_moments_skips_breaks_weekends_and_holidays()
    {
        Calendar cale = WorkCalendar();
        // Monday 7 December, 11:00 to 14:00: one hour to 12:00, nothing for the break to 13:30,
        // then half an hour to 14:00, giving 1.5.
        Assert.Equal(1.5, cale.GetWorkTimeSpan(new DateTime(2026, 12, 7, 11, 0, 0), new DateTime(2026, 12, 7, 14, 0, 0), IntervalType.HourAndMinute), 6);
        // Friday 13:30–17:30 is 4 hours and Monday 08:30–12:00 is 3.5 hours; the weekend adds
        // nothing, and the 7.5 hours make one full day.
        Assert.Equal(1, cale.GetWorkTimeSpan(new DateTime(2026, 12, 11, 13, 30, 0), new DateTime(2026, 12, 14, 12, 0, 0), IntervalType.Day), 6);
        // Wednesday 30 September 08:30 to Friday 2 October 08:30 spans two work days, but Thursday
        // 1 October is a holiday, leaving 1.
        Assert.Equal(1, cale.GetWorkTimeSpan(new DateTime(2026, 9, 30, 8, 30, 0), new DateTime(2026, 10, 2, 8, 30, 0), IntervalType.Day), 6);
        // Friday 9 October and the temporary work day Saturday 10 October both count before Monday
        // 08:30, giving 2.
        Assert.Equal(2, cale.GetWorkTimeSpan(new DateTime(2026, 10, 9, 8, 30, 0), new DateTime(2026, 10, 12, 8, 30, 0), IntervalType.Day), 6);
        // Reversing the two moments gives the same span with a negative sign.
        Assert.Equal(-1.5, cale.GetWorkTimeSpan(new DateTime(2026, 12, 7, 14, 0, 0), new DateTime(2026, 12, 7, 11, 0, 0), IntervalType.HourAndMinute), 6);
    }

    [Fact]
    public void C8_A_user_works_by_his_mapped_calendar_or_else_by_the_default_one()
    {
        TestDatabase.Start();
        Guid user = Guid.NewGuid(), calendar = Guid.NewGuid();
        // The mapped calendar lists only "6" (Sunday) as a holiday and works 08:00–12:00 with no
        // break, so Saturday 12 December is a work day for it.
        Execute("insert into JALSALIA_Calendar(ID,HoliDay,WorkTime,Days) values({0},'6','08:00-12:00',null)", calendar);
        Execute("insert into JALSALIA_CalendarMap(MemberID,CalendarID) values({0},{1})", user, calendar);
        DateTime saturday = new DateTime(2026, 12, 12, 8, 0, 0);
        Calendar own = CalendarFactory.Instance().GetUserMapCalendar(new JALSALIA.Common.SimpleMemberInfo(user));
        // 08:00 to 14:00 on that Saturday yields 4, the whole morning period.
        Assert.Equal(4, own.GetWorkTimeSpan(saturday, saturday.AddHours(6), IntervalType.HourAndMinute), 6);
        // A fresh member id has no mapping row, so the default calendar is expected, under which
        // the same Saturday gives 0.
        Calendar standard = CalendarFactory.Instance().GetUserMapCalendar(new JALSALIA.Common.SimpleMemberInfo(Guid.NewGuid()));
        Assert.Equal(0, standard.GetWorkTimeSpan(saturday, saturday.AddHours(6), IntervalType.HourAndMinute), 6);
        // Two working hours from Saturday 08:00 end on Monday 14 December at 10:30: the weekend is
        // skipped, which fits a working day that opens at 08:30.
        Assert.Equal(new DateTime(2026, 12, 14, 10, 30, 0), standard.GetWorkDateTime(2, saturday, IntervalType.HourAndMinute));
    }

    [Fact]
    public void C7_WebClient_posts_its_values_and_files_as_a_multipart_form()
    {
        // A random port from 20000 to 39999 for a one-off listener on localhost.
        int port = new Random().Next(20000, 40000);
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://localhost:" + port + "/");
        listener.Start();
        string file = Path.GetTempFileName();
        File.WriteAllText(file, "attachment body");
        string body = null;
        // The callback takes the single request, keeps its body and closes the response, which
        // lets Submit finish.
        listener.BeginGetContext(ar =>
        {
            HttpListenerContext ctx = listener.EndGetContext(ar);
            body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
            ctx.Response.Close();
        }, null);
        JALSALIA.Net.WebClient client = new JALSALIA.Net.WebClient();
        client.Values.Add("title", "公文");
        client.Files.Add(new FileInfo(file));
        client.Submit("http://localhost:" + port + "/archive");
        // body was set before the response closed, so it can be read once Submit has returned.
        listener.Stop();
        // Each value is expected as a form-data part whose name header is followed by a blank
        // line, the value and CRLF; the file part carries its file name and content.
        Assert.Contains("name=\"title\"\r\n\r\n公文\r\n", body);
        Assert.Contains("filename=\"" + Path.GetFileName(file) + "\"", body);
        Assert.Contains("attachment body", body);
    }
    /// <summary>
    /// The same named connection string serves Execute and every read-back in this class.
    /// </summary>
    static string ConnectionString
    {
        get { return ConfigurationManager.ConnectionStrings["JALSALIAApplicationConnectionString"].ConnectionString; }
    }

    [Fact]
    public void B7_InsertLog_writes_an_entry_that_reads_back()
    {
        TestDatabase.Start();
        object sender = null;
        // The handler keeps the sender so the last assert can check that the event is raised with
        // the EventLog.Instance type as sender.
        JALSALIA.Extensions.EventLog.OnInsert += (s, e) => sender = s;
        JALSALIA.Extensions.EventLog.InsertLog(new Log { Title = "成员管理", Opcode = "增加", Data = "新用户", Level = EventLogEntryType.Warning });
        using (DataContext db = new DataContext(ConnectionString))
        {
            Log log = db.GetTable<Log>().Single(p => p.Title == "成员管理");
            Assert.Equal("新用户", log.Data);
            Assert.Equal(EventLogEntryType.Warning, log.Level);
            // With no request user, the entry is expected to hold an empty user name and a
            // creation time within the last minute.
            Assert.Equal("", log.UserName);
            Assert.True((DateTime.Now - log.TimeCreated).TotalMinutes < 1);
        }
        Assert.Equal(typeof(JALSALIA.EventLog.Instance), sender);
    }

    [Fact]
    public void B6_Dictionary_cache_holds_the_item_tree_and_takes_a_top_level_item_added_under_the_root()
    {
        TestDatabase.Start();
        // The seeded dictionary is expected to have exactly one root item; Single throws
        // otherwise.
        JALSALIA.Dictionary.Item root = JALSALIA.Dictionary.Instance.GetRootItems().Single();
        Guid sex = Guid.NewGuid();
        // The sex item is inserted under the root, then its two children in reverse Sort order: 女
        // with Sort 2 before 男 with Sort 1.
        Execute("insert into JALSALIA_Dictionary(ID,ParentID,Code,Title,Value,Sort) values({0},{1},'sex','性别','',2)", sex, root.ID);
        Execute("insert into JALSALIA_Dictionary(ID,ParentID,Code,Title,Value,Sort) values({0},{1},'f','女','2',2)", Guid.NewGuid(), sex);
        Execute("insert into JALSALIA_Dictionary(ID,ParentID,Code,Title,Value,Sort) values({0},{1},'m','男','1',1)", Guid.NewGuid(), sex);
        // The cached XML nests Item elements, the root first, then its children; at this point sex
        // is expected to be the only child.
        XElement sexItem = JALSALIA.Extensions.Dictionary.Items.Element("Item").Elements("Item").Single();
        Assert.Equal(sex.ToString(), sexItem.Attribute("ID").Value);
        // Children are expected in Sort order, so 男 (Sort 1) comes before 女 (Sort 2) whatever the
        // insert order.
        Assert.Equal(new[] { "男", "女" }, sexItem.Elements("Item").Select(p => p.Attribute("Title").Value));

        // 站点运行时添加：插入事件以根项为父项
        Execute("insert into JALSALIA_Dictionary(ID,ParentID,Code,Title,Value,Sort) values({0},{1},'nation','民族','',1)", Guid.NewGuid(), root.ID);
        // Raising the insert handler with the root as parent makes the cache take in the new
        // top-level item; nation has Sort 1 and so is expected before sex with Sort 2.
        JALSALIA.Extensions.Dictionary.OnInsertEventHandler(new JALSALIA.Extensions.Dictionary.InsertEventArgs(null, root));
        Assert.Equal(new[] { "nation", "sex" }, JALSALIA.Extensions.Dictionary.Items.Element("Item").Elements("Item").Select(p => p.Attribute("Code").Value));
    }

    [Fact]
    public void B8_Program_insert_update_delete_raise_the_events_and_keep_the_cache()
    {
        TestDatabase.Start();
        List<string> events = new List<string>();
        // The handlers record each event as text so the last assert checks order and arguments:
        // the update event carries the old program as XML and the new one as an object, the delete
        // event only XML.
        JALSALIA.Extensions.ProgramLibrary.OnInsert += (s, e) => events.Add("insert " + e.Program.Title);
        JALSALIA.Extensions.ProgramLibrary.OnUpdate += (s, e) => events.Add("update " + e.OldProgram.Attribute("Title").Value + " " + e.Program.Title);
        JALSALIA.Extensions.ProgramLibrary.OnDelete += (s, e) => events.Add("delete " + e.Program.Attribute("ID").Value);
        Program program = new Program { Code = "app_notice", Title = "通知", URL = "/notice.aspx", ProgramSort = "flowpage" };
        JALSALIA.ProgramLibrary.Instance.InsertProgram(program);
        // InsertProgram is expected to fill in the ID of the object passed to it.
        Assert.NotEqual(Guid.Empty, program.ID);
        // Finds the program in the cached Programs XML by ID; called again after each step to see
        // the cache follow the change.
        Func<XElement> cached = () => JALSALIA.Extensions.ProgramLibrary.Programs.Elements("Program").SingleOrDefault(p => p.Attribute("ID").Value == program.ID.ToString());
        Assert.Equal("/notice.aspx", cached().Attribute("URL").Value);

        // The update runs on a copy loaded from the library, found by its unique Code.
        program = JALSALIA.ProgramLibrary.Instance.GetPrograms().Single(p => p.Code == "app_notice");
        program.Title = "公告";
        JALSALIA.ProgramLibrary.Instance.UpdateProgram(program);
        Assert.Equal("公告", cached().Attribute("Title").Value);

        JALSALIA.ProgramLibrary.Instance.DeleteProgram(program);
        Assert.Null(cached());
        Assert.Empty(JALSALIA.ProgramLibrary.Instance.GetPrograms().Where(p => p.Code == "app_notice"));
        // program still holds its ID after the delete, which is the value the delete event
        // reported.
        Assert.Equal(new[] { "insert 通知", "update 通知 公告", "delete " + program.ID }, events);
    }

    /// <summary>
    /// DataContext.ExecuteCommand turns the {0}-style placeholders into command parameters; each
    /// call opens and disposes its own context.
    /// </summary>
    static void Execute(string sql, params object[] values)
    {
        using (DataContext db = new DataContext(ConnectionString))
        {
            db.ExecuteCommand(sql, values);
        }
    }
}
