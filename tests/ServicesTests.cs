using System;
using System.IO;
using System.Net;
using JALSALIA.CalendarUtility;
using Xunit;

public class ServicesTests
{
    [Fact]
    public void F6_DateDiff_counts_the_second_boundaries_from_the_first_date_to_the_second()
    {
        DateTime start = new DateTime(2026, 12, 7, 10, 0, 0, 900);
        Assert.Equal(1, DatetimeHelper.DateDiff(start, DateInterval.SECOND, start.AddMilliseconds(200)));
        Assert.Equal(0, DatetimeHelper.DateDiff(start, DateInterval.SECOND, start.AddMilliseconds(50)));
        Assert.Equal(-3600, DatetimeHelper.DateDiff(start, DateInterval.SECOND, start.AddHours(-1)));
    }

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
        Assert.Equal(1.5, cale.GetWorkTimeSpan(new DateTime(2026, 12, 7, 11, 0, 0), new DateTime(2026, 12, 7, 14, 0, 0), IntervalType.HourAndMinute), 6);
        Assert.Equal(1, cale.GetWorkTimeSpan(new DateTime(2026, 12, 11, 13, 30, 0), new DateTime(2026, 12, 14, 12, 0, 0), IntervalType.Day), 6);
        Assert.Equal(1, cale.GetWorkTimeSpan(new DateTime(2026, 9, 30, 8, 30, 0), new DateTime(2026, 10, 2, 8, 30, 0), IntervalType.Day), 6);
        Assert.Equal(2, cale.GetWorkTimeSpan(new DateTime(2026, 10, 9, 8, 30, 0), new DateTime(2026, 10, 12, 8, 30, 0), IntervalType.Day), 6);
        Assert.Equal(-1.5, cale.GetWorkTimeSpan(new DateTime(2026, 12, 7, 14, 0, 0), new DateTime(2026, 12, 7, 11, 0, 0), IntervalType.HourAndMinute), 6);
    }

    [Fact]
    public void C8_Work_date_time_after_a_span_of_work()
    {
        Calendar cale = WorkCalendar();
        Assert.Equal(new DateTime(2026, 12, 7, 14, 0, 0), cale.GetWorkDateTime(1.5, new DateTime(2026, 12, 7, 11, 0, 0), IntervalType.HourAndMinute));
        Assert.Equal(new DateTime(2026, 12, 15, 10, 0, 0), cale.GetWorkDateTime(2, new DateTime(2026, 12, 11, 10, 0, 0), IntervalType.Day));
        Assert.Equal(new DateTime(2026, 12, 14, 9, 30, 0), cale.GetWorkDateTime(1, new DateTime(2026, 12, 12, 9, 0, 0), IntervalType.HourAndMinute));
        Assert.Equal(new DateTime(2026, 10, 10, 17, 30, 0), cale.GetWorkDateTime(2, new DateTime(2026, 10, 9, 8, 30, 0), IntervalType.Day));
    }

    [Fact]
    public void C7_WebClient_posts_its_values_and_files_as_a_multipart_form()
    {
        int port = new Random().Next(20000, 40000);
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://localhost:" + port + "/");
        listener.Start();
        string file = Path.GetTempFileName();
        File.WriteAllText(file, "attachment body");
        string body = null;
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
        listener.Stop();
        Assert.Contains("name=\"title\"\r\n\r\n公文\r\n", body);
        Assert.Contains("filename=\"" + Path.GetFileName(file) + "\"", body);
        Assert.Contains("attachment body", body);
    }
}
