/*
 * Base class for scheduled jobs whose subclasses implement only the abstract Execute. The sealed
 * override fetches the job's cached detail by the context key, copies the scheduler's context into
 * this namespace's context type and calls the subclass. Any exception from the subclass is written
 * to the event log instead of propagating. Whether or not the run failed, the fire times are then
 * copied onto the cached detail, and the previous fire time is saved to the database row with the
 * same Code.
 */
using System;
using System.Linq;
using System.Collections.Specialized;
using JALSALIA.Extensions;
using System.Diagnostics;
using Newtonsoft.Json;

namespace Basic_JobSchedulers
{
    public abstract class Job : JALSALIA.JobSchedulers.Job
    {
        private string _description;
        private string _paramater;

        #region 抽象方法
        /// <summary>
        /// 调度作业时执行的主方法
        /// 注来自QuartZ项目的Job，它可对象表示为一个任务
        /// 该方法是由JobExecutionContext实例调用，并提供它与作业实例运行的相关信息
        /// </summary>
        /// <param name="context">作业运行的相关信息</param>
        public abstract void Execute(JobExecutionContext context);
        #endregion

        #region 初始化类
        public Job() { }
        /// <summary>
        /// Sets Description to an empty string, while the parameterless constructor leaves both
        /// Description and Paramater null.
        /// </summary>
        public Job(string paramater)
        {
            this.Description = string.Empty;
            this.Paramater = paramater;
        }
        #endregion

        #region 对外属性
        public virtual string Description
        {
            get { return _description; }
            protected set { this._description = value; }
        }

        public virtual string Paramater
        {
            get { return _paramater; }
            protected set { this._paramater = value; }
        }
        #endregion

        #region 重写的方法
        /// <summary>
        /// 调度作业时执行的主方法
        /// 注来自QuartZ项目的Job，它可对象表示为一个任务
        /// 该方法是由JobExecutionContext实例调用，并提供它与作业实例运行的相关信息
        /// </summary>
        /// <param name="context">作业运行的相关信息</param>
        public sealed override void Execute(JALSALIA.JobSchedulers.JobExecutionContext context)
        {
            // The lookup sits outside the try, so an exception raised here is not logged by the
            // catch below.
            JobDetail tmpJob = JobSchedulers._JobDetail[context.Key];
            try
            {
                this.Execute(new JobExecutionContext
                {
                    FireTime = context.FireTime,
                    Key = context.Key,
                    NextFireTime = context.NextFireTime,
                    Paramater = context.Paramater,
                    PreviousFireTime = context.PreviousFireTime
                });
            }
            catch (Exception ex)
            {
                // Logs the inner exception's message and stack trace when there is one, otherwise
                // the outer one's. The job detail is serialized to JSON, wrapped under a JobDetail
                // root and converted to XML for the log text.
                JALSALIA.Extensions.EventLog.InsertLog(
                new JALSALIA.EventLog.Log
                {
                    Title = "作业调度",
                    Data = "作业(" + JsonConvert.DeserializeXmlNode("{\"JobDetail\":" + JsonConvert.SerializeObject(tmpJob) + "}").OuterXml +
                           ")调度时发生错误！\r\n\r\n" +
                           "错误 Message：" + (ex.InnerException == null ? ex.Message : ex.InnerException.Message) +
                           "\r\n\r\n错误 StackTrace：" + (ex.InnerException == null ? ex.StackTrace : ex.InnerException.StackTrace),
                    Level = EventLogEntryType.Error,
                    Opcode = tmpJob.Name
                });
            }
            // Placed after the catch so the cached fire times are updated even when the job threw.
            tmpJob.PreviousFireTime = context.FireTime;
            tmpJob.NextFireTime = context.NextFireTime;

            //作业调度完成，记录执行时间
            using (DataClassesDataContext dbContent = new DataClassesDataContext())
            {
                Basic_JobSchedulers jobDetail = dbContent.Basic_JobSchedulers
                    .Where(j => j.Code == tmpJob.Code).FirstOrDefault();
                // When no row matches the Code, nothing is saved. Only PreviousFireTime is
                // persisted; NextFireTime stays in memory.
                if (jobDetail != null)
                {
                    jobDetail.PreviousFireTime = tmpJob.PreviousFireTime;
                    dbContent.SubmitChanges();
                }
            }
        }

        public virtual string InputHTML
        {
            get
            {
                // Default text, meaning the job needs no parameters; subclasses that take input
                // override this.
                return "作业不需要参数";
            }
        }

        /// <summary>
        /// Default does nothing, so jobs without parameters ignore the request values.
        /// </summary>
        public virtual void SetParameters(NameValueCollection requestValue)
        {
        }
        #endregion
    }
}
