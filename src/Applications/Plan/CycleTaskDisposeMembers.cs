/*
 * Loads the result members of a cycle task from App_Plan_Cycle_Dispose_Member on the first read,
 * and returns that same list on every later read.
 */
namespace Applications.Plan
{
    using System.Collections.Generic;
    using System.Linq;

    public partial class CycleTask
    {
        /// <summary>
        /// 处理结果成员，首次读取时从数据库加载
        /// </summary>
        public IList<CycleTaskDisposeMember> CycleTaskDisposeMembers
        {
            get
            {
                if (_CycleTaskDisposeMembers == null)
                {
                    // cycle_task_id is compared as text, so the Guid is converted to its string
                    // form once, before the query is built.
                    string cycleTaskId = Id.ToString();
                    _CycleTaskDisposeMembers = Task.LoadNodes(this, Context.DbContext.App_Plan_Cycle_Dispose_Member.Where(p => p.cycle_task_id == cycleTaskId), p => p.id, CycleTaskDisposeMemberFactory.Instance());
                }
                return _CycleTaskDisposeMembers;
            }
        }
    }
}
