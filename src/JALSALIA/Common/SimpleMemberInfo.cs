/*
 * Holds a member's Guid and looks up the member's name from the organization store on first read,
 * caching it once found.
 */
using System;

namespace JALSALIA.Common
{
    /// <summary>
    /// 成员的简单信息：Id，名称取自组织机构
    /// </summary>
    public class SimpleMemberInfo
    {
        private string _Name;

        public SimpleMemberInfo(Guid Id)
        {
            this.Id = Id;
        }

        /// <summary>
        /// The string must be in a Guid format; otherwise the Guid constructor throws.
        /// </summary>
        public SimpleMemberInfo(string Id)
            : this(new Guid(Id)) { }

        public Guid Id { get; private set; }

        /// <summary>
        /// 成员名称，首次读取时取自组织机构
        /// </summary>
        public string Name
        {
            get
            {
                if (_Name == null)
                {
                    JALSALIA.Members.MemberCommon member = JALSALIA.Members.Instance.GetMember(this.Id);
                    // When no member has this Id, the name stays null and the next read queries
                    // again.
                    if (member != null)
                        _Name = member.Name;
                }
                return _Name;
            }
        }

        /// <summary>
        /// 成员在组织机构中的名称
        /// </summary>
        public string OriginalName
        {
            get { return this.Name; }
        }
    }
}
