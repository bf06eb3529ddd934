/*
 * Removes an application's entries through Basic_Shortcut.Common whenever MemberApplication raises
 * OnDelete; the subscription is made in the static constructor.
 */
using JALSALIA;
using Quartz;
using Quartz.Impl.Triggers;
using System;
using System.Data.SqlClient;
using System.Security.Principal;
using System.Web;
using System.Xml.Linq;

namespace PlatformManage
{
	/// <summary>
	/// 应用程序择要说明
	/// </summary>
	public static class Applications
	{
		#region Construction
		static Applications()
		{
			JALSALIA.Extensions.MemberApplication.OnDelete += new JALSALIA.Extensions.MemberApplication.DeleteEventHandler(MemberApplication_OnDelete);
		}
		#endregion

		/// <summary>
		/// Empty, but calling it makes the static constructor run, which attaches the OnDelete
		/// handler.
		/// </summary>
		public static void Init()
		{
		}

		static void MemberApplication_OnDelete(object sender, JALSALIA.Extensions.MemberApplication.DeleteEventArgs e)
		{
			// The application's ID attribute must exist and parse as a Guid, or this throws.
			Basic_Shortcut.Common.DeleteApplication(new Guid(e.Application.Attribute("ID").Value));
		}
	}
}
