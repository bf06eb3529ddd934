namespace JALSALIA.Extensions
{
	public static partial class MemberApplication
	{
		/// <summary>成员更新操作事件参数</summary>
		public class UpdateEventArgs : System.EventArgs
		{
			/// <summary>成员更新操作事件参数构造</summary>
			/// <param name="member">被更新操作的成员用户实例</param>
			/// <param name="application">被更新操作的成员用户的“应用程序设置”实例</param>
			/// <param name="oldapplication">被更新操作的成员用户的原“应用程序设置”XML文档实例</param>
			public UpdateEventArgs(Members.MemberCommon member, JALSALIA.MemberApplication.Application application, System.Xml.Linq.XElement oldapplication)
			{
				// Application is the new settings object, while OldApplication is an XML snapshot
				// of the previous settings. None of the arguments is checked for null.
				this.Member = member;
				this.Application = application;
				this.OldApplication = oldapplication;
			}
			/// <summary>被更新操作的成员用户实例 - public Members.MemberCommon { get; private set; }</summary>
			public Members.MemberCommon Member { get; private set; }
			/// <summary>被更新操作的成员用户的“应用程序设置” - public JALSALIA.MemberApplication.Application { get; private set; }</summary>
			public JALSALIA.MemberApplication.Application Application { get; private set; }
			/// <summary>被更新操作的成员用户的原“应用程序设置”XML文档实例 - public System.Xml.Linq.XElement { get; private set; }</summary>
			public System.Xml.Linq.XElement OldApplication { get; private set; }
		}
	}
}
