using System;
using System.Collections.Concurrent;
using System.Collections.Specialized;
using System.Threading;
using JALSALIA.JobSchedulers;
using Xunit;

public class JobSchedulerTests
{
    class Probe : Job
    {
        internal static ConcurrentDictionary<string, JobExecutionContext> Runs = new ConcurrentDictionary<string, JobExecutionContext>();
        public override void Execute(JobExecutionContext context) { Runs[context.Key] = context; }
    }

    static Basic_JobSchedulers.CronTrigger Cron(string start, string expression)
    {
        var trigger = new Basic_JobSchedulers.CronTrigger();
        trigger.SetParameters(new NameValueCollection {
            { "Basic_JobSchedulers_CronTrigger_StartTime", start },
            { "Basic_JobSchedulers_CronTrigger_CronExpression", expression } });
        return trigger;
    }

    [Fact]
    public void D9_simple_trigger_runs_the_job_once_with_its_code_and_paramater()
    {
        var scheduler = new Scheduler();
        // a trigger without parameters is the simple trigger: it fires once, now
        scheduler.ScheduleJob("D9-simple", typeof(Probe), "p=1", new Basic_JobSchedulers.CronTrigger().ToITrigger());
        JobExecutionContext run = null;
        for (int i = 0; i < 100 && !Probe.Runs.TryGetValue("D9-simple", out run); i++) Thread.Sleep(50);
        Assert.NotNull(run);
        Assert.Equal("p=1", run.Paramater);
        Assert.Null(run.NextFireTime);
        Assert.True((DateTime.Now - run.FireTime).TotalSeconds < 10);
        Assert.False(scheduler.DeleteJob("D9-never-scheduled"));
    }

    [Fact]
    public void D9_cron_trigger_gives_the_next_fire_time_and_refuses_an_invalid_expression()
    {
        var scheduler = new Scheduler();
        var trigger = Cron("2030-01-01 00:00", "0 30 12 * * ?");
        Assert.Equal(new DateTime(2030, 1, 1, 12, 30, 0), scheduler.ScheduleJob("D9-cron", typeof(Probe), "", trigger.ToITrigger()));
        Assert.True(scheduler.DeleteJob("D9-cron"));
        // the stored paramater builds the same trigger again, as the registry does
        var again = new Basic_JobSchedulers.CronTrigger(trigger.Paramater);
        Assert.Equal(new DateTime(2030, 1, 1, 12, 30, 0), scheduler.ScheduleJob("D9-cron", typeof(Probe), "", again.ToITrigger()));
        Assert.True(scheduler.DeleteJob("D9-cron"));

        Assert.Throws<ArgumentException>(() => Cron("", "0 30 25 * * ?"));
        Assert.Throws<FormatException>(() => new CronTrigger("every day"));
    }
}
