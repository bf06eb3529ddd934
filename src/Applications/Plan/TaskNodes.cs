/*
 * Gives a plan task three collections that load on first read and are cached in their fields
 * afterwards: handling members, cycle tasks and child tasks. LoadNodes turns the matching rows
 * into nodes through the factory it is given.
 */
namespace Applications.Plan
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using JALSALIA.Common.HierarchyModel;

    public partial class Task
    {
        /// <summary>
        /// 处理人，首次读取时从数据库加载
        /// </summary>
        public IList<DisposeMember> DisposeMembers
        {
            get
            {
                if (_DisposeMembers == null)
                {
                    // task_id is compared here as a Guid, unlike the text comparison used for
                    // cycle tasks below.
                    _DisposeMembers = LoadNodes(this, Context.DbContext.App_Plan_Dispose_Member.Where(p => p.task_id == Id), p => p.id, DisposeMemberFactory.Instance());
                }
                return _DisposeMembers;
            }
        }

        /// <summary>
        /// 周期任务，首次读取时从数据库加载
        /// </summary>
        public IList<CycleTask> CycleTasks
        {
            get
            {
                if (_CycleTasks == null)
                {
                    string taskId = Id.ToString();
                    _CycleTasks = LoadNodes(this, Context.DbContext.App_Plan_Cycle_Task.Where(p => p.task_id == taskId), p => p.id, CycleTaskFactory.Instance());
                }
                return _CycleTasks;
            }
        }

        /// <summary>
        /// 子任务，首次读取时从数据库加载；加载或设置子任务的 ParentTask 时加入
        /// </summary>
        public IList<Task> ChildTasks
        {
            get
            {
                if (_ChildTasks == null)
                {
                    // The empty list is stored before LoadChildTasks runs, so any read of
                    // ChildTasks during that load gets this list instead of starting a second
                    // load.
                    _ChildTasks = new NodeList<Task>(this);
                    TaskFactory.Instance().LoadChildTasks(Id);
                }
                return _ChildTasks;
            }
        }

        /// <summary>
        /// 由工厂加载数据库中属于 owner 的节点
        /// </summary>
        internal static NodeList<T> LoadNodes<T, E>(Node owner, IQueryable<E> entities, Func<E, Guid> id, NodeFactory<T> factory) where T : Node
        {
            NodeList<T> nodes = new NodeList<T>(owner);
            // The query runs once through ToList, and each id is then loaded through the factory
            // in row order. When no rows match, the result is an empty list owned by owner.
            foreach (E entity in entities.ToList())
            {
                nodes.Add(factory.Load(id(entity)));
            }
            return nodes;
        }
    }
}
