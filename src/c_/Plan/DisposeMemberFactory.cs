namespace Applications.Plan
{
    using System;
    using System.Linq;
    using JALSALIA.Common;
    using JALSALIA.Common.HierarchyModel;

    public class DisposeMemberFactory : NodeFactory<DisposeMember>
    {
        private static readonly DisposeMemberFactory _Factory = new DisposeMemberFactory();
        private DisposeMemberFactory() { }

        public static DisposeMemberFactory Instance()
        {
            return _Factory;
        }

        public override DisposeMember Create()
        {
            DisposeMember member = new DisposeMember();
            member.Content = string.Empty;
            member.Memo = string.Empty;
            member.SerializStatus = SerializStatusType.Added;
            this.Items.Add(member);
            return member;
        }

        protected override object GetEntity(Guid Id)
        {
            return Context.DbContext.App_Plan_Dispose_Member.FirstOrDefault(p => p.id == Id);
        }

        protected override DisposeMember LoadByEntity(object Entity)
        {
            App_Plan_Dispose_Member entity = Entity as App_Plan_Dispose_Member;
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
