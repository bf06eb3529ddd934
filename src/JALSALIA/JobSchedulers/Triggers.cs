/*
 * Wraps Quartz triggers behind a small interface. Each implementation builds a named Quartz
 * trigger when the scheduler asks for one, either firing once immediately or on a cron schedule
 * between a start and an optional end.
 */
using System;
using Quartz;

namespace JALSALIA.JobSchedulers
{
    /// <summary>
    /// 作业的触发器。
    /// </summary>
    public interface ITrigger
    {
        /// <summary>
        /// 生成名为 name 的 Quartz 触发器。
        /// </summary>
        Quartz.ITrigger ToQuartzTrigger(string name);
    }

    /// <summary>
    /// 立即运行一次的触发器。
    /// </summary>
    public class SimpleTrigger : ITrigger
    {
        public Quartz.ITrigger ToQuartzTrigger(string name)
        {
            // With no schedule, the trigger fires one time at its start.
            return TriggerBuilder.Create().WithIdentity(name).StartNow().Build();
        }
    }

    /// <summary>
    /// 按 Cron 表达式运行的触发器，表达式无效时构造即抛出 FormatException。
    /// </summary>
    public class CronTrigger : ITrigger
    {
        DateTime startTime;
        DateTime? endTime;
        CronExpression cronExpression;

        /// <summary>
        /// The start time is taken when this object is constructed, not when the job is scheduled.
        /// </summary>
        public CronTrigger(string cronExpression)
            : this(DateTime.Now, null, cronExpression)
        {
        }

        public CronTrigger(DateTime startTime, DateTime? endTime, string cronExpression)
        {
            this.startTime = startTime;
            this.endTime = endTime;
            this.cronExpression = new CronExpression(cronExpression);
        }

        public Quartz.ITrigger ToQuartzTrigger(string name)
        {
            // A null end time leaves the trigger with no end; the name is the job code Scheduler
            // passes in.
            return TriggerBuilder.Create().WithIdentity(name).StartAt(startTime).EndAt(endTime)
                .WithSchedule(CronScheduleBuilder.CronSchedule(cronExpression)).Build();
        }
    }
}
