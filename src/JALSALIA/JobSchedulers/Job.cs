/*
 * Adapts Quartz's asynchronous job interface to a synchronous Execute. That Execute receives a
 * plain context with the job code, its parameter string and local fire times.
 */
using System;
using System.Threading.Tasks;
using Quartz;

namespace JALSALIA.JobSchedulers
{
    /// <summary>
    /// 作业，由调度器以无参数的构造函数创建，按触发器运行 Execute。
    /// </summary>
    public abstract class Job : IJob
    {
        public abstract void Execute(JobExecutionContext context);

        Task IJob.Execute(IJobExecutionContext context)
        {
            // Key is the code given to Scheduler.ScheduleJob, and the "Paramater" key matches the
            // job data written there. UTC fire times become local time, and missing next or
            // previous times stay null.
            this.Execute(new JobExecutionContext
            {
                Key = context.JobDetail.Key.Name,
                Paramater = context.MergedJobDataMap.GetString("Paramater"),
                FireTime = context.FireTimeUtc.LocalDateTime,
                NextFireTime = context.NextFireTimeUtc.HasValue ? context.NextFireTimeUtc.Value.LocalDateTime : (DateTime?)null,
                PreviousFireTime = context.PreviousFireTimeUtc.HasValue ? context.PreviousFireTimeUtc.Value.LocalDateTime : (DateTime?)null
            });
            // Execute has already finished, so a completed task is returned; an exception from
            // Execute leaves before any task is returned.
            return Task.FromResult(0);
        }
    }

    /// <summary>
    /// 作业运行的相关信息。
    /// </summary>
    public class JobExecutionContext
    {
        public string Key { get; set; }
        public string Paramater { get; set; }
        public DateTime FireTime { get; set; }
        public DateTime? NextFireTime { get; set; }
        public DateTime? PreviousFireTime { get; set; }
    }
}
