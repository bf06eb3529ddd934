/*
 * Keeps one scheduler and an in-memory dictionary of job details in step with the
 * Basic_JobSchedulers table. The static constructor loads every row and schedules it. InsertJob,
 * UpdateJob and DeleteJob write the database first, then adjust the scheduler and the dictionary.
 * ScheduleJob stores a clone, and GetJob and GetJobs hand out clones, so edits to a caller's
 * JobDetail change nothing cached until it is passed to UpdateJob.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Basic_JobSchedulers
{
    /// <summary>
    /// 作业列表。
    /// </summary>
    public static class JobSchedulers
    {
        /// <summary>
        /// The single scheduler that every method schedules into and deletes from.
        /// </summary>
        static JALSALIA.JobSchedulers.Scheduler eScheduler = new JALSALIA.JobSchedulers.Scheduler();

        /// <summary>
        /// 指示静态类 JobSchedulers 是否已经被初始化。
        /// </summary>
        public static bool Initialize = false;

        /// <summary>
        /// Keyed by Code. It holds one clone per job, including invalid jobs and jobs whose types
        /// did not resolve.
        /// </summary>
        internal static Dictionary<string, JobDetail> _JobDetail = new Dictionary<string, JobDetail>();

        /// <summary>
        /// Runs on first use. Two rows with the same Code would make Dictionary.Add throw, and the
        /// type would fail to initialize.
        /// </summary>
        static JobSchedulers()
        {
            using (DataClassesDataContext dataContext = new DataClassesDataContext())
            {
                foreach (var jobData in dataContext.Basic_JobSchedulers)
                {
                    ScheduleJob(new JobDetail(jobData));
                }
            }
        }

        internal static void ScheduleJob(JobDetail jobDetail)
        {
            // Invalid jobs, and jobs whose type names do not resolve (GetType returns null instead
            // of throwing), are still recorded below but never scheduled.
            if (jobDetail.Valid)
            {
                Type jobType = Type.GetType(jobDetail.JobType, false);
                Type triggerType = Type.GetType(jobDetail.TriggerType, false);
                if (jobType != null && triggerType != null)
                {
                    // Builds the trigger with TriggerParamater as its single constructor argument.
                    // This call sits outside the try block, so its exceptions reach the caller.
                    Trigger trigger = jobDetail.TriggerType.CreateTypeInstance(new object[] { jobDetail.TriggerParamater }) as Trigger;
                    try
                    {
                        // Any exception from converting the trigger or scheduling is swallowed.
                        // The job is then cached with NextFireTime unchanged.
                        jobDetail.NextFireTime = eScheduler.ScheduleJob(jobDetail.Code, jobType, jobDetail.JobParamater, trigger.ToITrigger());
                    }
                    catch
                    {
                    }
                }
            }

            // Add throws if the Code is already present, which is why UpdateJob removes the entry
            // first. The clone is taken after NextFireTime is set, so the cache keeps it.
            _JobDetail.Add(jobDetail.Code, jobDetail.Clone());
        }

        /// <summary>
        /// 从调度器中删除某个作业，如果系统数据库中存储了该作业信息，则同时删除。
        /// </summary>
        /// <param name="code">欲删除的作业的 Code。</param>
        public static void DeleteJob(string code)
        {
            // An unknown Code does nothing, even when a database row with that Code exists.
            if (_JobDetail.ContainsKey(code))
            {
                using (DataClassesDataContext dataContext = new DataClassesDataContext())
                {
                    // Database rows go first. If SubmitChanges throws, the scheduler and the
                    // dictionary are left untouched.
                    dataContext.Basic_JobSchedulers.DeleteAllOnSubmit(dataContext.Basic_JobSchedulers.Where(j => j.Code.Equals(code)));
                    dataContext.SubmitChanges();
                }
                eScheduler.DeleteJob(code);
                _JobDetail.Remove(code);
            }
        }

        /// <summary>
        /// 更新某个作业的属性。
        /// </summary>
        /// <param name="jobDetail">欲更新的作业对象。</param>
        public static void UpdateJob(JobDetail jobDetail)
        {
            using (DataClassesDataContext dataContext = new DataClassesDataContext())
            {
                // Without a matching row the method throws and nothing else changes.
                // PreviousFireTime and NextFireTime are not written to the row.
                Basic_JobSchedulers jobData = dataContext.Basic_JobSchedulers.Where(j => j.Code.Equals(jobDetail.Code)).FirstOrDefault();
                if (jobData == null)
                {
                    throw new ArgumentException("没有找到需要更新的作业。");
                }
                jobData.JobParamater = jobDetail.JobParamater;
                jobData.JobType = jobDetail.JobType;
                jobData.Name = jobDetail.Name;
                jobData.TriggerType = jobDetail.TriggerType;
                jobData.TriggerParamater = jobDetail.TriggerParamater;
                jobData.Valid = jobDetail.Valid;
                dataContext.SubmitChanges();
            }
            // Clears the caller's NextFireTime so an invalid or unschedulable job carries no stale
            // time. ScheduleJob sets it again only if scheduling succeeds.
            jobDetail.NextFireTime = null;
            eScheduler.DeleteJob(jobDetail.Code);
            _JobDetail.Remove(jobDetail.Code);
            ScheduleJob(jobDetail);
        }

        /// <summary>
        /// 插入一个作业到系统数据库中。
        /// </summary>
        /// <param name="jobDetail">欲插入的作业对象。</param>
        public static void InsertJob(JobDetail jobDetail)
        {
            using (DataClassesDataContext dataContext = new DataClassesDataContext())
            {
                // Rejects a duplicate Code before inserting. The row is stored with a null
                // NextFireTime, and the scheduled time is kept only in memory.
                if (dataContext.Basic_JobSchedulers.Where(j => j.Code.Equals(jobDetail.Code)).Count() > 0)
                {
                    throw new ArgumentException("Code 已经存在。");
                }
                Basic_JobSchedulers jobData = new Basic_JobSchedulers();
                jobData.Code = jobDetail.Code;
                jobData.JobParamater = jobDetail.JobParamater;
                jobData.JobType = jobDetail.JobType;
                jobData.Name = jobDetail.Name;
                jobData.PreviousFireTime = jobDetail.PreviousFireTime;
                jobData.NextFireTime = null;
                jobData.TriggerParamater = jobDetail.TriggerParamater;
                jobData.TriggerType = jobDetail.TriggerType;
                jobData.Valid = jobDetail.Valid;
                dataContext.Basic_JobSchedulers.InsertOnSubmit(jobData);
                dataContext.SubmitChanges();
            }

            ScheduleJob(jobDetail);
        }

        /// <summary>
        /// 枚举系统数据库中所有作业的属性。
        /// </summary>
        /// <returns>当前系统数据库中的作业列表。</returns>
        public static JobDetail[] GetJobs()
        {
            // Snapshots the values and clones each one, so callers cannot alter the cache. An
            // empty dictionary yields an empty array.
            JobDetail[] copy = _JobDetail.Values.ToArray();
            JobDetail[] copy2 = new JobDetail[copy.Length];
            for (int i = 0; i < copy.Length; i++)
            {
                copy2[i] = copy[i].Clone();
            }
            return copy2;
        }

        /// <summary>
        /// 通过一个 Code 取得相应作业的详细属性。
        /// </summary>
        /// <param name="code">欲取得的作业</param>
        /// <returns>如果指定的 Code 在系统数据库中存在，则返回对应的作业详细属性数据，如果没有找到则返回 null。</returns>
        public static JobDetail GetJob(string code)
        {
            if (_JobDetail.ContainsKey(code))
            {
                // Returns a clone, or null for a Code that is not cached.
                return _JobDetail[code].Clone();
            }
            else
                return null;
        }
    }
}
