namespace JALSALIA.Extensions
{
	public static partial class MemberApplication
	{
		/// <summary>成员删除操作事件参数</summary>
		public class DeleteEventArgs : System.EventArgs
		{
			/// <summary>成员删除操作事件参数构造</summary>
			/// <param name="member">被删除操作的成员用户实例</param>
			/// <param name="application">被删除操作的成员用户的原“应用程序设置”XML文档实例</param>
			public DeleteEventArgs(Members.MemberCommon member, System.Xml.Linq.XElement application)
			{
				// Application is the member's settings XML as it was before deletion. Neither
				// argument is checked for null.
				this.Member = member;
				this.Application = application;
			}
			/// <summary>被删除操作的成员用户实例 - public Members.MemberCommon { get; private set; }</summary>
			public Members.MemberCommon Member { get; private set; }
			/// <summary>被删除操作的成员用户的原“应用程序设置”XML文档实例 - public System.Xml.Linq.XElement { get; private set; }</summary>
			public System.Xml.Linq.XElement Application { get; private set; }
		}
	}
}
