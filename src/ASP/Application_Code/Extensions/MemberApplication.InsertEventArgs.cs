namespace JALSALIA.Extensions
{
	public static partial class MemberApplication
	{
		/// <summary>成员插入事件参数</summary>
		public class InsertEventArgs : System.EventArgs
		{
			/// <summary>成员插入操作事件参数构造</summary>
			/// <param name="member">被插入操作的成员用户实例</param>
			/// <param name="application">被插入操作的成员用户的“应用程序设置”实例</param>
			public InsertEventArgs(Members.MemberCommon member, JALSALIA.MemberApplication.Application application)
			{
				// Application is the inserted member's settings object, not XML. Neither argument
				// is checked for null.
				this.Member = member;
				this.Application = application;
			}
			/// <summary>被插入操作的成员用户实例 - public Members.MemberCommon { get; private set; }</summary>
			public Members.MemberCommon Member { get; private set; }
			/// <summary>被插入操作的成员用户的“应用程序设置” - public JALSALIA.MemberApplication.Application { get; private set; }</summary>
			public JALSALIA.MemberApplication.Application Application { get; private set; }
		}
	}
}
