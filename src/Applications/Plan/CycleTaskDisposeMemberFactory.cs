/*
 * Creates and loads CycleTaskDisposeMember nodes, the per-member results of a cycle task, stored
 * in the App_Plan_Cycle_Dispose_Member table. Create returns a new unsaved member whose text
 * fields are all empty strings rather than null, and registers it in the shared cache. Loading
 * copies a row's fields and also loads the owning cycle task through CycleTaskFactory.
 */
namespace Applications.Plan
{
    using System;
    using System.Linq;
    using JALSALIA.Common;
    using JALSALIA.Common.HierarchyModel;

    /// <summary>
    /// 周工作任务处理结果成员工厂：按 Id 从缓存或数据库加载处理结果成员
    /// </summary>
    public class CycleTaskDisposeMemberFactory : NodeFactory<CycleTaskDisposeMember>
    {
        //单例对象
        private static readonly CycleTaskDisposeMemberFactory _Factory = new CycleTaskDisposeMemberFactory();
        //构造方法
        private CycleTaskDisposeMemberFactory() { }

        //获取单例对象
        public static CycleTaskDisposeMemberFactory Instance()
        {
            return _Factory;
        }

        public override CycleTaskDisposeMember Create()
        {
            CycleTaskDisposeMember member = new CycleTaskDisposeMember();
            member.Accessories = string.Empty;
            member.Auditing = string.Empty;
            member.Content = string.Empty;
            member.Examine = string.Empty;
            member.Memo = string.Empty;
            // Added has the same value as NEW and Default in SerializStatusType.
            member.SerializStatus = SerializStatusType.Added;
            this.Items.Add(member);
            return member;
        }

        /// <summary>
        /// 根据主键id获取处理结果成员
        /// </summary>
        protected override object GetEntity(Guid Id)
        {
            return Context.DbContext.App_Plan_Cycle_Dispose_Member.FirstOrDefault(p => p.id == Id);
        }

        /// <summary>
        /// 将entity转化成处理结果成员对象
        /// </summary>
        protected override CycleTaskDisposeMember LoadByEntity(object Entity)
        {
            App_Plan_Cycle_Dispose_Member entity = Entity as App_Plan_Cycle_Dispose_Member;
            // Each load also loads the owning cycle task by cycle_task_id and wraps the stored
            // member value in a new SimpleMemberInfo. WorkScale and CompleteScale are copied
            // unchanged from the row.
            return new CycleTaskDisposeMember(entity.id)
            {
                CycleTask = CycleTaskFactory.Instance().Load(entity.cycle_task_id),
                Member = new SimpleMemberInfo(entity.member),
                WorkScale = entity.work_scale,
                CompleteScale = entity.complete_scale,
                Accessories = entity.accessories,
                Auditing = entity.auditing,
                Content = entity.content,
                Examine = entity.examine,
                Memo = entity.memo
            };
        }
    }
}
