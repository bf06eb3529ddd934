using System;
using Quartz;
using Quartz.Impl;

namespace JALSALIA.JobSchedulers
{
    /// <summary>
    /// 作业调度器，封装 Quartz 的调度器，创建时即开始调度。
    /// </summary>
    public class Scheduler
    {
        IScheduler eScheduler;

        public Scheduler()
        {
            eScheduler = new StdSchedulerFactory().GetScheduler().GetAwaiter().GetResult();
            eScheduler.Start().GetAwaiter().GetResult();
        }

        /// <summary>
        /// 调度一个作业，作业类型须继承 Job 并有无参数的构造函数。
        /// </summary>
        /// <param name="code">作业的 Code，作业运行时即 JobExecutionContext.Key。</param>
        /// <param name="jobType">作业类型。</param>
        /// <param name="paramater">作业参数，作业运行时即 JobExecutionContext.Paramater。</param>
        /// <param name="trigger">作业的触发器。</param>
        /// <returns>作业下次运行的时间。</returns>
        public DateTime? ScheduleJob(string code, Type jobType, string paramater, ITrigger trigger)
        {
            IJobDetail job = JobBuilder.Create(jobType).WithIdentity(code).UsingJobData("Paramater", paramater).Build();
            return eScheduler.ScheduleJob(job, trigger.ToQuartzTrigger(code)).GetAwaiter().GetResult().LocalDateTime;
        }

        /// <summary>
        /// 从调度器中删除作业，作业不存在时返回 false。
        /// </summary>
        public bool DeleteJob(string code)
        {
            return eScheduler.DeleteJob(new JobKey(code)).GetAwaiter().GetResult();
        }
    }
}
