/*
 * Tests two scheduling paths: an in-memory Scheduler that runs a job type on a trigger, and the
 * registry in JobSchedulers that keeps job rows in the Basic_JobSchedulers table and schedules
 * them. Jobs run apart from the test, so Probe and Failing record each run in static state, and
 * the tests poll for up to about five seconds (100 tries of 50 ms). Cron builds a cron trigger
 * from a start time and an expression. The registry tests check what the scheduler stored by
 * reading the database through their own connection.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Specialized;
using System.Configuration;
using System.Data.SqlClient;
using System.Threading;
using JALSALIA.JobSchedulers;
using Xunit;

public class JobSchedulerTests
{
    /// <summary>
    /// Keeps the context of each run under the job key. It is static because the scheduler gets
    /// only the type, so the test never holds the instance that runs.
    /// </summary>
    class Probe : Job
    {
        internal static ConcurrentDictionary<string, JobExecutionContext> Runs = new ConcurrentDictionary<string, JobExecutionContext>();
        /// <summary>
        /// A second run with the same key replaces the earlier context.
        /// </summary>
        public override void Execute(JobExecutionContext context) { Runs[context.Key] = context; }
    }

    /// <summary>
    /// Passes the start time and cron expression as named parameters. An hour of 25 makes this
    /// helper throw ArgumentException, as the second test checks.
    /// </summary>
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
        // 无参数的触发器即简单触发器：立即运行一次
        scheduler.ScheduleJob("D9-simple", typeof(Probe), "p=1", new Basic_JobSchedulers.CronTrigger().ToITrigger());
        JobExecutionContext run = null;
        // Stops as soon as Probe has recorded the key. If the job never ran, run stays null and
        // the next assert fails.
        for (int i = 0; i < 100 && !Probe.Runs.TryGetValue("D9-simple", out run); i++) Thread.Sleep(50);
        Assert.NotNull(run);
        Assert.Equal("p=1", run.Paramater);
        // A trigger without parameters fires once only, so there is no next fire time.
        Assert.Null(run.NextFireTime);
        Assert.True((DateTime.Now - run.FireTime).TotalSeconds < 10);
        // Deleting a key that was never scheduled returns false and does not throw.
        Assert.False(scheduler.DeleteJob("D9-never-scheduled"));
    }

    [Fact]
    public void D9_cron_trigger_gives_the_next_fire_time_and_refuses_an_invalid_expression()
    {
        var scheduler = new Scheduler();
        var trigger = Cron("2030-01-01 00:00", "0 30 12 * * ?");
        // The fields are seconds 0, minutes 30 and hour 12, so the first firing after the start
        // time is 12:30 on the start day, which ScheduleJob returns.
        Assert.Equal(new DateTime(2030, 1, 1, 12, 30, 0), scheduler.ScheduleJob("D9-cron", typeof(Probe), "", trigger.ToITrigger()));
        Assert.True(scheduler.DeleteJob("D9-cron"));

        Assert.Throws<ArgumentException>(() => Cron("", "0 30 25 * * ?"));
        // This CronTrigger is a different type from the Basic_JobSchedulers one, and it rejects
        // text that is not a cron expression with FormatException.
        Assert.Throws<FormatException>(() => new CronTrigger("every day"));
    }

    /// <summary>
    /// Counts its runs and always throws, with the job parameter in the message, so the test can
    /// find that parameter in the event log.
    /// </summary>
    public class Failing : Basic_JobSchedulers.Job
    {
        internal static int Runs;
        public override void Execute(Basic_JobSchedulers.JobExecutionContext context)
        {
            Interlocked.Increment(ref Runs);
            throw new InvalidOperationException("D9 " + context.Paramater);
        }
    }

    /// <summary>
    /// A trigger type with no overrides, stored in the registry test by its assembly-qualified
    /// name.
    /// </summary>
    public class Once : Basic_JobSchedulers.Trigger
    {
        public Once(string paramater) : base(paramater) { }
    }

    static SqlConnection Open()
    {
        // The database must be running before a connection is opened from the configured
        // connection string.
        TestDatabase.Start();
        var connection = new SqlConnection(ConfigurationManager.ConnectionStrings["JALSALIAApplicationConnectionString"].ConnectionString);
        connection.Open();
        return connection;
    }

    static object Scalar(SqlConnection connection, string sql)
    {
        return new SqlCommand(sql, connection).ExecuteScalar();
    }

    [Fact]
    public void D9_registered_job_runs_its_failure_is_logged_and_PreviousFireTime_is_stored()
    {
        // 在作业运行前打开的同一个连接，读取作业所存的内容
        using (var connection = Open())
        {
            // Nothing else schedules the job: the test expects it to run after this insert alone.
            Basic_JobSchedulers.JobSchedulers.InsertJob(new Basic_JobSchedulers.JobDetail("D9-registry")
            {
                Name = "D9 registry", JobType = typeof(Failing).AssemblyQualifiedName, JobParamater = "p=2",
                TriggerType = typeof(Once).AssemblyQualifiedName, TriggerParamater = "", Valid = true
            });
            object stored = null;
            // Stops once the row's PreviousFireTime is no longer DBNull, meaning the run has been
            // recorded.
            for (int i = 0; i < 100 && (stored = Scalar(connection, "SELECT PreviousFireTime FROM Basic_JobSchedulers WHERE Code = 'D9-registry'")) is DBNull; i++) Thread.Sleep(50);
            Assert.Equal(1, Failing.Runs);
            Assert.True((DateTime.Now - (DateTime)stored).TotalSeconds < 10);
            // datetime 列保存的运行时间精确到 1/300 秒
            Assert.True(Math.Abs(((DateTime)stored - Basic_JobSchedulers.JobSchedulers.GetJob("D9-registry").PreviousFireTime.Value).TotalMilliseconds) < 5);
            // The failure is logged with the job Name as Opcode and the exception message, which
            // contains the parameter, in Data.
            Assert.Equal(1, Scalar(connection, "SELECT COUNT(*) FROM JALSALIA_EventLog WHERE Opcode = 'D9 registry' AND Data LIKE '%D9 p=2%'"));
            Basic_JobSchedulers.JobSchedulers.DeleteJob("D9-registry");
            Assert.Null(Basic_JobSchedulers.JobSchedulers.GetJob("D9-registry"));
            Assert.Equal(0, Scalar(connection, "SELECT COUNT(*) FROM Basic_JobSchedulers WHERE Code = 'D9-registry'"));
        }
    }

    [Fact]
    public void D9_registry_keeps_the_cron_next_fire_time_and_does_not_schedule_an_invalid_trigger()
    {
        using (var connection = Open())
        {
            // TriggerType here is a FullName, not an assembly-qualified name as above, and
            // TriggerParamater is the parameter text built by the Cron helper.
            var job = new Basic_JobSchedulers.JobDetail("D9-registry-cron")
            {
                Name = "D9 cron", JobType = typeof(Failing).AssemblyQualifiedName, JobParamater = "",
                TriggerType = typeof(Basic_JobSchedulers.CronTrigger).FullName, TriggerParamater = Cron("2030-01-01 00:00", "0 30 12 * * ?").Paramater, Valid = true
            };
            Basic_JobSchedulers.JobSchedulers.InsertJob(job);
            Assert.Equal(new DateTime(2030, 1, 1, 12, 30, 0), Basic_JobSchedulers.JobSchedulers.GetJob("D9-registry-cron").NextFireTime);
            // Changes hour 12 to 25, which makes the stored expression invalid.
            job.TriggerParamater = job.TriggerParamater.Replace("12 *", "25 *");
            Basic_JobSchedulers.JobSchedulers.UpdateJob(job);
            // The invalid trigger is saved but not scheduled, so NextFireTime is null while the
            // row holds the new text.
            Assert.Null(Basic_JobSchedulers.JobSchedulers.GetJob("D9-registry-cron").NextFireTime);
            Assert.Equal(job.TriggerParamater, Scalar(connection, "SELECT TriggerParamater FROM Basic_JobSchedulers WHERE Code = 'D9-registry-cron'"));
            Basic_JobSchedulers.JobSchedulers.DeleteJob("D9-registry-cron");
        }
    }
}
