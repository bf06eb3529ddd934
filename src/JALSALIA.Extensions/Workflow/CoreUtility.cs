/*
 * Extension methods that let workflow callers start from a user, a task or a handcrafted step.
 * Calls that start from a user go to singleton factories. Consigns and the calendar each come
 * straight from one factory. Task lists are merged from the handcraft, auto and flow-reference
 * task factories and sorted newest first. GetTaskStatusComment turns a task's combined status
 * flags into a semicolon-separated label string, and GetDefaultHandlers picks a step's handlers by
 * its transactor type.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using JALSALIA;
using JALSALIA.Common;
using JALSALIA.Workflow;
using TaskStatusType = JALSALIA.Workflow.TaskStatus;
using System.ServiceModel;
using System;

namespace JALSALIA.Extensions.Workflow
{
    /// <summary>
    /// Object 扩展方法
    /// </summary>
    public static class CoreUtility
    {
        #region 该工作流静态帮助函数

        /// <summary>
        /// 根据当前人员信息得到委托列表
        /// </summary>
        /// <param name="User">当前人员信息</param>
        /// <returns></returns>
        public static IEnumerable<Consign> GetConsigns(this SimpleMemberInfo User)
        {
            // Returns whatever the consign factory singleton gives for this user, passed through
            // unchanged.
            return ConsignFactory.Instance().GetConsignsByUser(User);
        }

        /// <summary>
        /// 根据当前人员信息得到所有委托列表
        /// </summary>
        /// <param name="User">当前人员信息</param>
        /// <returns></returns>
        public static IEnumerable<Consign> GetAllConsigns(this SimpleMemberInfo User)
        {
            // Works like GetConsigns but uses the factory's all-consigns query for the user
            // instead.
            return ConsignFactory.Instance().GetAllConsignsByUser(User);
        }

        /// <summary>
        /// 根据当前人员信息得到日历
        /// </summary>
        /// <param name="User">当前人员信息</param>
        /// <returns></returns>
        public static JALSALIA.CalendarUtility.Calendar GetCalendar(this SimpleMemberInfo User)
        {
            // Returns the calendar that the calendar factory singleton maps to this user.
            return JALSALIA.CalendarUtility.CalendarFactory.Instance().GetUserMapCalendar(User);
        }

        /// <summary>
        /// 根据当前人员信息得到任务列表
        /// 由于任务分类型处理，需要排序
        /// 由于工作流设计时，手工制作类型可以关联自动类型和参考类型，考虑效率问题 增加方法，对工作流类型分类处理
        /// </summary>
        /// <param name="User">当前人员信息</param>
        /// <returns></returns>
        public static IEnumerable<Task> GetTasks(this SimpleMemberInfo User)
        {
            List<Task> TaskList = new List<Task>();
            // OfType<Task> keeps only elements that are Task instances, so nulls and other types
            // coming from a factory are dropped before the merge.
            TaskList.AddRange(HandcraftTaskFactory.Instance().GetTasks(User).OfType<Task>());
            TaskList.AddRange(AutoTaskFactory.Instance().GetTasks(User).OfType<Task>());
            TaskList.AddRange(FlowReferenceTaskFactory.Instance().GetTasks(User).OfType<Task>());

            // The merged list is sorted by ReceiveDatetime descending when the result is
            // enumerated. The sort is stable, so tasks with equal times keep the handcraft, auto,
            // flow-reference order they were added in.
            return TaskList.OrderByDescending(p => p.ReceiveDatetime);
        }

        /// <summary>
        /// 根据当前人员信息得到任务列表
        /// </summary>
        /// <param name="User">当前人员信息</param>
        /// <param name="thisTaskStatusType">当前状态</param>
        /// <returns></returns>
        public static IEnumerable<Task> GetTasks(this SimpleMemberInfo User, TaskStatusType thisTaskStatusType)
        {
            List<Task> TaskList = new List<Task>();
            // Each factory is asked only for tasks with the given status. The merge and ordering
            // match the parameterless overload.
            TaskList.AddRange(HandcraftTaskFactory.Instance().GetTasks(User, thisTaskStatusType).OfType<Task>());
            TaskList.AddRange(AutoTaskFactory.Instance().GetTasks(User, thisTaskStatusType).OfType<Task>());
            TaskList.AddRange(FlowReferenceTaskFactory.Instance().GetTasks(User, thisTaskStatusType).OfType<Task>());
            return TaskList.OrderByDescending(p => p.ReceiveDatetime);
        }

        /// <summary>
        /// 根据任务状态得到状态的文字表达，多个状态以分号分隔
        /// </summary>
        /// <param name="thisTask">任务信息</param>
        /// <returns></returns>
        public static string GetTaskStatusComment(this Task thisTask)
        {
            // Each flag is tested on its own, so one task can yield several labels, and the order
            // of the checks below fixes their order in the output. For example, a status with Open
            // and Wait set gives "打开;等待". A status with none of these flags gives an empty string.
            string str = string.Empty;
            if ((thisTask.Status & TaskStatusType.Open) == TaskStatusType.Open)
            {
                // The first matched label is assigned with no separator and later ones are
                // prefixed with a semicolon, so the result never starts or ends with one.
                if (string.IsNullOrEmpty(str)) str = "打开";
                else str += ";打开";
            }
            if ((thisTask.Status & TaskStatusType.Save) == TaskStatusType.Save)
            {
                if (string.IsNullOrEmpty(str)) str = "保存";
                else str += ";保存";
            }
            if ((thisTask.Status & TaskStatusType.Process) == TaskStatusType.Process)
            {
                if (string.IsNullOrEmpty(str)) str = "归档";
                else str += ";归档";
            }
            if ((thisTask.Status & TaskStatusType.Suspend) == TaskStatusType.Suspend)
            {
                if (string.IsNullOrEmpty(str)) str = "暂停";
                else str += ";暂停";
            }
            if ((thisTask.Status & TaskStatusType.SelfProcess) == TaskStatusType.SelfProcess)
            {
                if (string.IsNullOrEmpty(str)) str = "他人已处理";
                else str += ";他人已处理";
            }
            if ((thisTask.Status & TaskStatusType.Wait) == TaskStatusType.Wait)
            {
                if (string.IsNullOrEmpty(str)) str = "等待";
                else str += ";等待";
            }
            if ((thisTask.Status & TaskStatusType.Deliver) == TaskStatusType.Deliver)
            {
                if (string.IsNullOrEmpty(str)) str = "待处理";
                else str += ";待处理";
            }
            if ((thisTask.Status & TaskStatusType.Return) == TaskStatusType.Return)
            {
                if (string.IsNullOrEmpty(str)) str = "退回";
                else str += ";退回";
            }
            if ((thisTask.Status & TaskStatusType.FreeProcess) == TaskStatusType.FreeProcess)
            {
                if (string.IsNullOrEmpty(str)) str = "完成";
                else str += ";完成";
            }
            return str;
        }


        /// <summary>
        /// 获得缺省的处理人
        /// 用于委托操作时处理
        /// </summary>
        /// <param name="thisStep">步骤信息</param>
        /// <param name="thisTask">任务信息</param>
        /// <param name="thisUser">当前人员信息</param>
        /// <returns></returns>
        public static IEnumerable<SimpleMemberInfo> GetDefaultHandlers(this HandcraftStep thisStep, Task thisTask, SimpleMemberInfo thisUser)
        {
            // Transactor types whose handlers are fixed on the step return the step's Handlers
            // directly. Types resolved at run time compute their users from the task and the
            // current user.
            switch (thisStep.Transactor)
            {
                case TransactorType.Anybody:
                case TransactorType.User:
                case TransactorType.Group:
                case TransactorType.Attribute:
                case TransactorType.OrgAttribute:
                case TransactorType.StationAttribute:
                    return thisStep.Handlers;
                case TransactorType.Dynamic:
                case TransactorType.ParticipantDept:
                case TransactorType.ModuleSet:
                case TransactorType.CustomDynamic:
                case TransactorType.ParticipantDuty:
                case TransactorType.PreDept:
                case TransactorType.PreDeptDuty:
                case TransactorType.PreStep:
                    // The users come from the step's GetDisposeUsers for this task and user, with
                    // the third argument passed as null.
                    return thisStep.GetDisposeUsers(thisTask, thisUser, null);
                default:
                    // Unlisted transactor types get a new empty list rather than null, so callers
                    // can enumerate the result without a null check.
                    return new List<SimpleMemberInfo>();
            }
        }
        #endregion
    }
}
