/*
 * Builds planning Task objects from App_Plan_Task and App_Plan_Relationship rows and keeps them in
 * the single factory's Items cache. LoadByEntity maps one row, loads its parent through Load and
 * links predecessor and successor tasks. While related tasks load each other recursively, it uses
 * the shared _Loading list to avoid building the same task twice. The query methods first read
 * matching rows and add uncached ones to Items, then filter Items itself. Their results can
 * therefore include tasks cached earlier or created with Create.
 */
namespace Applications.Plan
{
    using System;
    using System.Collections.Generic;
    using System.Data.Linq;
    using System.Linq;
    using JALSALIA;
    using JALSALIA.Common;
    using JALSALIA.Common.HierarchyModel;
    using JALSALIA.CalendarUtility;

    /// <summary>
    /// One shared instance is reached through Instance(); _Loading belongs to it, so every nested
    /// load triggered during one LoadByEntity call sees the same in-progress list.
    /// </summary>
    public class TaskFactory : NodeFactory<Task>
    {
        //单例对象
        private static readonly TaskFactory _Factory = new TaskFactory();
        //正在加载的任务
        private readonly List<Task> _Loading = new List<Task>();
        //构造方法
        private TaskFactory() { }
        //获取单例对象
        public static TaskFactory Instance()
        {
            return TaskFactory._Factory;
        }

        /// <summary>
        /// 创建新任务
        /// </summary>
        public override Task Create()
        {
            Task t = new Task();
            // New tasks are marked Serializing, whereas tasks read from the database by the query
            // methods are marked Deserializing.
            t.SerializStatus = SerializStatusType.Serializing;
            t.CreateDatetime = DateTime.Now;
            t.Content = string.Empty;
            t.CurrCycleContent = string.Empty;
            t.EndEvent = string.Empty;
            t.Memo = string.Empty;
            t.Name = string.Empty;
            t.StartEvent = string.Empty;
            t.Accessories = string.Empty;
            // Start and end both default to the creation time, so a fresh task has zero duration
            // until edited.
            t.StartDatetime = t.CreateDatetime;
            t.EndDatetime = t.CreateDatetime;
            // The task enters the cache at once, before anything is stored, so later query methods
            // that filter Items also return it when it matches.
            this.Items.Add(t);
            return t;
        }

        /// <summary>
        /// 加载父任务的子任务；正在加载的子任务设置 ParentTask 时自行加入
        /// </summary>
        internal void LoadChildTasks(Guid ParentId)
        {
            // ToList reads all child rows up front, so the loop walks a fixed snapshot while Load
            // issues its own queries.
            foreach (App_Plan_Task entity in Context.DbContext.App_Plan_Task.Where(p => p.parent_task_id == ParentId).ToList())
            {
                // A child already in _Loading is being built further up the call stack; loading it
                // again would build a second copy of the same task.
                if (!_Loading.Any(p => p.Id == entity.id))
                    this.Load(entity.id);
            }
        }

        /// <summary>
        /// 根据主键id获取任务
        /// </summary>
        protected override object GetEntity(Guid Id)
        {
            // Returns null when no App_Plan_Task row has this id.
            return Context.DbContext.App_Plan_Task.FirstOrDefault(p => p.id == Id);
        }

        /// <summary>
        /// 将entity转化成任务对象
        /// </summary>
        protected override Task LoadByEntity(object entity)
        {
            App_Plan_Task tentity = entity as App_Plan_Task;
            Task t = new Task();
            t.Id = tentity.id;
            t.Name = tentity.name;
            t.CreateDatetime = tentity.create_datetime;
            t.Content = tentity.content;
            t.Accessories = tentity.accessories;
            t.EndDatetime = tentity.end_datetime;
            t.EndEvent = tentity.end_event;
            t.EndFactDatetime = tentity.end_fact_datetime;
            t.Memo = tentity.memo;
            t.StartDatetime = tentity.start_datetime;
            t.StartEvent = tentity.start_event;
            t.StartFactDatetime = tentity.start_fact_datetime;
            t.Worktime = tentity.worktime;
            t.CurrCycleContent = tentity.cycle_content;
            t.CurrCycleEndScale = tentity.end_scale;
            t.CurrCycleStartScale = tentity.start_scale;
            t.Force = tentity.force;
            // Registering t in _Loading before resolving its parent and relationships lets
            // recursive loads of those tasks find t here. Without this, a cycle such as A→B→A
            // would keep loading tasks without end.
            _Loading.Add(t);
            // Guid.Empty in parent_task_id marks a task without a parent. Loading the parent can
            // start further loads that find t in _Loading.
            t.ParentTask = tentity.parent_task_id != Guid.Empty ? this.Load(tentity.parent_task_id) : null;
            //解析前后任务关系：另一端已加载时建立关系（另一端加载时已建立的除外），否则加载另一端，由它建立
            foreach (App_Plan_Relationship r in Context.DbContext.App_Plan_Relationship.Where(p => p.task_id == t.Id || p.previous_task_id == t.Id).ToList())
            {
                // Each row has t on one side; otherId is the opposite end. Take a row with
                // task_id=B and previous_task_id=A. Loaded while t=B, it gives otherId=A and the
                // link goes into B's Previoues; loaded while t=A, it gives otherId=B and the link
                // goes into A's Nexts.
                Guid otherId = r.task_id == t.Id ? r.previous_task_id : r.task_id;
                // The other end is looked up first in the cache, then among tasks still under
                // construction.
                Task other = this.FindByCache(otherId) ?? _Loading.FirstOrDefault(p => p.Id == otherId);
                RelationshipList relationships = r.task_id == t.Id ? t.Previoues : t.Nexts;
                // If the other task is unknown, loading it lets its own pass over this same row
                // find t in _Loading and add the link from its side. When the other end is known,
                // the Any check skips a link it has already added, so the pair is recorded once.
                if (other == null)
                    this.Load(otherId);
                else if (!relationships.Any(p => p.Previous == other || p.Next == other))
                    relationships.Add(other, new TaskRelationshipParameter(r.fire_scale, r.delay)).SerializStatus = SerializStatusType.Created;
            }
            // t leaves _Loading once its relationships are resolved; the member parsing below
            // loads no other tasks.
            _Loading.Remove(t);
            //解析Manage_Members
            string[] Manage_Members = tentity.manage_members.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
            // manage_members holds semicolon-separated entries, and RemoveEmptyEntries drops
            // blanks, so "a;;b;" yields two members.
            foreach (string member in Manage_Members) 
            {
                t.ManageMembers.Add(new SimpleMemberInfo(member));
            }

            //解析View_Members
            string[] View_Members = tentity.view_members.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string member in View_Members)
            {
                t.ViewMembers.Add(new SimpleMemberInfo(member));
            }
            return t;
        }

        /// <summary>
        /// 获取所有任务
        /// </summary>
        public IEnumerable<Task> GetAllTasks()
        {
            App_PlanDataClassesDataContext ctx = Context.DbContext;
            Task t = null;
            //源数据
            foreach (App_Plan_Task c in ctx.App_Plan_Task.OrderBy(p => p.create_datetime))
            {
                // A task already in the cache is kept as it is, so its in-memory state is not
                // replaced by the row's values.
                t = this.FindByCache(c.id);
                if (t == null)
                {
                    //获取对象
                    t = this.LoadByEntity(c);
                    // LoadByEntity does not add the task to Items itself, so each query method
                    // marks it and caches it here.
                    t.SerializStatus = SerializStatusType.Deserializing;
                    //加入对象缓存
                    this.Items.Add(t);
                }
            }
            // The result is a deferred query over Items, evaluated when enumerated, so it reflects
            // Items at that moment, including tasks made with Create.
            var queryResult = from p in this.Items
                              orderby p.CreateDatetime
                              select p;
            return queryResult;
        }


        /// <summary>
        /// 获取顶级任务(任务列表)
        /// </summary>
        public IEnumerable<Task> GetAllTopTasks()
        {
            Task t = null;

            App_PlanDataClassesDataContext ctx = Context.DbContext;
            Table<App_Plan_Task> ap_Plan_Task = ctx.App_Plan_Task;
            // In the database a task counts as top-level when its parent_task_id matches no
            // existing task id, for example Guid.Empty.
            var queryResult = from p in ap_Plan_Task.Where(x => !ctx.App_Plan_Task.Select(c => c.id).Contains((Guid)x.parent_task_id))
                              orderby p.create_datetime
                              select p;
            
            foreach (App_Plan_Task ctask in queryResult)
            {
                t = this.FindByCache(ctask.id);
                if (t == null)
                {
                    //获取对象
                    t = this.LoadByEntity(ctask);
                    t.SerializStatus = SerializStatusType.Deserializing;
                    //加入对象缓存
                    this.Items.Add(t);
                }
            }

            // The in-memory result uses the matching rule: tasks whose ParentTask is null or not
            // in Items, again evaluated lazily.
            IEnumerable<Task> ts = from t2 in this.Items
                                   where !(from c in this.Items select c).Contains(t2.ParentTask)
                                   orderby t2.CreateDatetime
                                   select t2;
            return ts;
        }
        /// <summary>
        /// 获取底层任务(子任务列表)
        /// </summary>
        public IEnumerable<Task> GetAllBottomTasks()
        {
            Task t = null;

            App_PlanDataClassesDataContext ctx = Context.DbContext;
            Table<App_Plan_Task> ap_Plan_Task = ctx.App_Plan_Task;
            // This is the inverse of the top-level filter: rows whose parent_task_id matches an
            // existing task id.
            var queryResult = from p in ap_Plan_Task.Where(x => ctx.App_Plan_Task.Select(c => c.id).Contains((Guid)x.parent_task_id))
                              orderby p.create_datetime
                              select p;
            foreach (App_Plan_Task ctask in queryResult)
            {
                t = this.FindByCache(ctask.id);
                if (t == null)
                {
                    //获取对象
                    t = this.LoadByEntity(ctask);
                    t.SerializStatus = SerializStatusType.Deserializing;
                    //加入对象缓存
                    this.Items.Add(t);
                }
            }

            // Keeps tasks whose ParentTask object is in Items, so tasks with a null ParentTask are
            // excluded.
            IEnumerable<Task> ts = from t2 in this.Items
                                   where (this.Items.Select(c => c)).Contains(t2.ParentTask)
                                   orderby t2.CreateDatetime
                                   select t2;
            return ts;
        }

        /// <summary>
        /// 根据起始日期获取任务
        /// </summary>
        public IEnumerable<Task> GetTasksByStartTimeSpace(DateTime StartDatetime, DateTime EndDatetime)
        {
            Task t = null;
            App_PlanDataClassesDataContext ctx = Context.DbContext;
            // ToList loads the whole table so DatetimeHelper.DateDiff can run in memory. The two
            // DateDiff calls bound start_datetime, in seconds, against StartDatetime and
            // EndDatetime. The last condition keeps only tasks that no row names as parent, that
            // is, tasks without children.
            var task_queryResult = from task in ctx.App_Plan_Task.ToList()
                                   where DatetimeHelper.DateDiff(task.start_datetime, DateInterval.SECOND, StartDatetime) <= 0 &&
                                         DatetimeHelper.DateDiff(task.start_datetime, DateInterval.SECOND, EndDatetime) >= 0 &&
                                         !ctx.App_Plan_Task.Select(c => c.parent_task_id).Contains((Guid)task.id)
                                   select task;
            foreach (App_Plan_Task ctask in task_queryResult)
            {
                t = this.FindByCache(ctask.id);
                if (t == null)
                {
                    //获取对象
                    t = this.LoadByEntity(ctask);
                    t.SerializStatus = SerializStatusType.Deserializing;
                    //加入对象缓存
                    this.Items.Add(t);
                }
            }
            // The cache is filtered the same way; the leaf test here is that no cached task has t1
            // as its ParentTask.
            var query_Result = from t1 in this.Items
                               where DatetimeHelper.DateDiff(t1.StartDatetime, DateInterval.SECOND, StartDatetime) <= 0 &&
                                     DatetimeHelper.DateDiff(t1.StartDatetime, DateInterval.SECOND, EndDatetime) >= 0 &&                                     
                                     !this.Items.Select(c => c.ParentTask).Contains(t1)
                               orderby t1.CreateDatetime
                               select t1;
            return query_Result;
        }

        /// <summary>
        ///  根据截至日期获取任务
        /// </summary>
        public IEnumerable<Task> GetTasksByEndTimeSpace(DateTime StartDatetime, DateTime EndDatetime)
        {
            Task t = null;
            App_PlanDataClassesDataContext ctx = Context.DbContext;
            // This is like the start-time filter, but the comparison with StartDatetime is strict
            // (< 0) where GetTasksByStartTimeSpace uses <= 0, so a zero-second difference from
            // StartDatetime is excluded here.
            var taskQeuryResult = from ttask in ctx.App_Plan_Task.ToList()
                                  where DatetimeHelper.DateDiff(ttask.end_datetime, DateInterval.SECOND, StartDatetime) < 0 &&
                                        DatetimeHelper.DateDiff(ttask.end_datetime, DateInterval.SECOND, EndDatetime) >= 0 &&
                                        !ctx.App_Plan_Task.Select(c => c.parent_task_id).Contains((Guid)ttask.id)
                                  select ttask;
            foreach (App_Plan_Task item in taskQeuryResult)
            {
                // Checks Items by id directly instead of calling FindByCache as the other query
                // methods do.
                t = this.Items.FirstOrDefault(p=>p.Id == item.id);
                if (t == null)
                {
                    //获取对象
                    t = this.LoadByEntity(item);
                    t.SerializStatus = SerializStatusType.Deserializing;
                    //加入对象缓存
                    this.Items.Add(t);
                }
            }
            // The cached tasks are filtered with the same end-time bounds and the same leaf rule
            // as the row query above.
            var query_Result = from t1 in this.Items
                               where DatetimeHelper.DateDiff(t1.EndDatetime, DateInterval.SECOND, StartDatetime) < 0 &&
                                     DatetimeHelper.DateDiff(t1.EndDatetime, DateInterval.SECOND, EndDatetime) >= 0 &&
                                     !this.Items.Select(c => c.ParentTask).Contains(t1)
                               orderby t1.CreateDatetime
                               select t1;
            return query_Result;
        }
    }
}
