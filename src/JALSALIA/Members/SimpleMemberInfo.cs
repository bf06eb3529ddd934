namespace JALSALIA.Common
{
    public partial class SimpleMemberInfo
    {
        /// <summary>
        /// 按 Id 取组织机构中的成员名称，成员不存在时为空
        /// </summary>
        partial void GetName(ref string Name)
        {
            JALSALIA.Members.MemberCommon member = JALSALIA.Members.Instance.GetMember(this.Id);
            if (member != null) Name = member.Name;
        }
    }
}
