/*
 * Fills any null Computer, Data, Opcode, Title or UserName on a log with an empty string, stores
 * it through the shared JALSALIA.EventLog instance, then raises the static OnInsert event with the
 * same log. The static constructor attaches an empty handler, so OnInsert has a subscriber from
 * the moment the class is first used.
 */
using JALSALIA;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web;
using System.Xml.Linq;
using Log = JALSALIA.EventLog.Log;

namespace JALSALIA.Extensions
{
	/// <summary>
	/// 扩展的事件日志类。
	/// </summary>
	public static class EventLog
	{
		#region Delegate
		public delegate void InsertEventHandler(object sender, InsertEventArgs e);
		#endregion

		#region InsertEventArgs
		public class InsertEventArgs : EventArgs
		{
			#region Construction
			public InsertEventArgs(Log log)
			{
				Log = log;
			}
			#endregion

			#region Property
			Log m_Log = null;
			public Log Log
			{
				get { return m_Log; }
				private set { m_Log = value; }
			}
			#endregion
		}
		#endregion

		public static bool Initialize = false;


		public static event InsertEventHandler OnInsert;
		/// <summary>
		/// The sender passed to handlers is the Type object of JALSALIA.EventLog.Instance, not an
		/// object instance.
		/// </summary>
		public static void OnInsertEventHandler(InsertEventArgs e)
		{
			if (OnInsert != null)
				OnInsert(typeof(global::JALSALIA.EventLog.Instance), e);
		}

		static EventLog()
		{
			OnInsert += new InsertEventHandler(EventLog_OnInsert);
		}

		static void EventLog_OnInsert(object sender, InsertEventArgs e)
		{
		}

		public static void InsertLog(Log log)
		{
			if (log.Computer == null)
				log.Computer = String.Empty;
			if (log.Data == null)
				log.Data = String.Empty;
			if (log.Opcode == null)
				log.Opcode = String.Empty;
			if (log.Title == null)
				log.Title = String.Empty;
			if (log.UserName == null)
				log.UserName = String.Empty;

			// Storing comes before the event, so handlers see a log that was already inserted, and
			// if this call throws, no event is raised.
			global::JALSALIA.EventLog.Instance.InsertLog(log);

			OnInsertEventHandler(new InsertEventArgs(log));
		}


	}
}
