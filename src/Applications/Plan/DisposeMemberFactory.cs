/*
 * Creates and loads DisposeMember nodes, the members handling a plan task, stored in the
 * App_Plan_Dispose_Member table. Create starts a member with empty Content and Memo and an unsaved
 * status, and adds it to the shared cache. Loading maps a row's fields and loads the owning task
 * through TaskFactory.
 */
namespace Applications.Plan
{
    using System;
    using System.Linq;
    using JALSALIA.Common;
    using JALSALIA.Common.HierarchyModel;

    /// <summary>
    /// 处理人工厂：按 Id 从缓存或数据库加载处理人
    /// </summary>
    public class DisposeMemberFactory : NodeFactory<DisposeMember>
    {
        //单例对象
        private static readonly DisposeMemberFactory _Factory = new DisposeMemberFactory();
        //构造方法
        private DisposeMemberFactory() { }

        //获取单例对象
        public static DisposeMemberFactory Instance()
        {
            return _Factory;
        }

        public override DisposeMember Create()
        {
            DisposeMember member = new DisposeMember();
            member.Content = string.Empty;
            member.Memo = string.Empty;
            // Added has the same value as NEW and Default in SerializStatusType.
            member.SerializStatus = SerializStatusType.Added;
            this.Items.Add(member);
            return member;
        }

        /// <summary>
        /// 根据主键id获取处理人
        /// </summary>
        protected override object GetEntity(Guid Id)
        {
            return Context.DbContext.App_Plan_Dispose_Member.FirstOrDefault(p => p.id == Id);
        }

        /// <summary>
        /// 将entity转化成处理人对象
        /// </summary>
        protected override DisposeMember LoadByEntity(object Entity)
        {
            App_Plan_Dispose_Member entity = Entity as App_Plan_Dispose_Member;
            // The owning task is loaded by task_id as part of building each member. The stored
            // member value is wrapped in a new SimpleMemberInfo.
            return new DisposeMember(entity.id)
            {
                Task = TaskFactory.Instance().Load(entity.task_id),
                Member = new SimpleMemberInfo(entity.member),
                WorkScale = entity.work_scale,
                Content = entity.content,
                Memo = entity.memo
            };
        }
    }
}
