using System;

namespace JALSALIA.Common
{
    /// <summary>
    /// 成员的简单信息：Id，名称取自组织机构
    /// </summary>
    public partial class SimpleMemberInfo
    {
        private string _Name;

        public SimpleMemberInfo(Guid Id)
        {
            this.Id = Id;
        }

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
                    this.GetName(ref _Name);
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

        /// <summary>
        /// 按 Id 取组织机构中的成员名称，由 JALSALIA.Members 在本类的另一部分中实现
        /// </summary>
        partial void GetName(ref string Name);
    }
}
