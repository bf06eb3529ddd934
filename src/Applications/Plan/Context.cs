/*
 * Static helpers for the plan pages: a per-request LINQ to SQL data context, case-insensitive
 * lookup of request parameters, re-emission of request parameters as hidden inputs or a query
 * string, and task filtering. GetTasks narrows a set of task IDs through a chain of SQL queries.
 * Each query's surviving IDs go back into the next one as a quoted list built by GetSqlString.
 * GetTopLevelTasks applies the same filters recursively down the task tree. Visibility and manager
 * checks expand a user into their member, parent departments and stations, then match those IDs
 * against semicolon-delimited member columns.
 */
namespace Applications.Plan
{
	using JALSALIA.Common;
	using JALSALIA;
	using JALSALIA.Members;
	using Members = JALSALIA.Members;
	using System;
	using System.Web;
	using System.Collections.Generic;
	using System.Linq;

	using Newtonsoft.Json.Linq;

	

	public static class Context
	{
		#region 数据上下文
		/// <summary>
		/// Key for caching the context in HttpContext.Items, which lives only as long as one
		/// request, so each request gets its own instance.
		/// </summary>
		private const String DbContextItemKey = "Applications.Plan.Context.DbContext";

		/// <summary>
		/// 每个请求独立的数据上下文
		/// </summary>
		public static App_PlanDataClassesDataContext DbContext
		{
			get
			{
				System.Web.HttpContext http = System.Web.HttpContext.Current;
				// Outside a web request there is nowhere to cache, so every access builds a new
				// context and separate reads do not share change tracking.
				if (http == null)
				{
					return new App_PlanDataClassesDataContext();
				}
				// The first access in a request creates and stores the context, and later accesses
				// reuse it, so entities loaded by different helpers share one identity cache.
				App_PlanDataClassesDataContext db = http.Items[DbContextItemKey] as App_PlanDataClassesDataContext;
				if (db == null)
				{
					db = new App_PlanDataClassesDataContext();
					http.Items[DbContextItemKey] = db;
				}
				return db;
			}
		}
		#endregion

		#region 公共方法
		/// <summary>
		/// 请求參数
		/// </summary>
		/// <param name="ParamName"></param>
		/// <returns></returns>
		public static String GetRequest(String ParamName)
		{
			// The query string is searched before the form, so a name present in both returns the
			// query string value. Keys are compared in lower case, so "TaskId" finds a key
			// "taskid".
			foreach (object i in System.Web.HttpContext.Current.Request.QueryString)
			{
				if (!String.IsNullOrEmpty(i.ToString()))
				{
					if (i.ToString().ToLower() == ParamName.ToLower())
						return System.Web.HttpContext.Current.Request.QueryString[i.ToString()];
				}
			}
			foreach (object i in System.Web.HttpContext.Current.Request.Form)
			{
				if (!String.IsNullOrEmpty(i.ToString()))
				{
					if (i.ToString().ToLower() == ParamName.ToLower())
						return System.Web.HttpContext.Current.Request.Form[i.ToString()];
				}
			}
			// An absent parameter yields an empty string, not null, so callers cannot tell a
			// missing parameter from an empty one.
			return String.Empty;
		}

		/// <summary>
		/// 生成隐藏域
		/// </summary>
		/// <param name="ExceptionField"></param>
		/// <returns></returns>
		public static String CreateTransferField(String ExceptionField)
		{
			// Emits one hidden input per form key, then one per query string key, with id, name
			// and value HTML-attribute encoded. ExceptionField is a comma-separated list of names
			// to leave out.
			String returnValue = String.Empty;
			if (String.IsNullOrEmpty(ExceptionField))
			{
				foreach (object i in System.Web.HttpContext.Current.Request.Form)
				{
					if (!String.IsNullOrEmpty(i.ToString()))
					{
						returnValue += "<input type=\"hidden\" id=\"" + HttpUtility.HtmlAttributeEncode(i.ToString()) + "\" name=\"" + HttpUtility.HtmlAttributeEncode(i.ToString()) + "\" value=\"" + HttpUtility.HtmlAttributeEncode(System.Web.HttpContext.Current.Request.Form[i.ToString()]) + "\" />";
					}
				}
				foreach (object i in System.Web.HttpContext.Current.Request.QueryString)
				{
					if (!String.IsNullOrEmpty(i.ToString()))
					{
						returnValue += "<input type=\"hidden\" id=\"" + HttpUtility.HtmlAttributeEncode(i.ToString()) + "\" name=\"" + HttpUtility.HtmlAttributeEncode(i.ToString()) + "\" value=\"" + HttpUtility.HtmlAttributeEncode(System.Web.HttpContext.Current.Request.QueryString[i.ToString()]) + "\" />";
					}
				}
			}
			else
			{
				foreach (object i in System.Web.HttpContext.Current.Request.Form)
				{
					if (!String.IsNullOrEmpty(i.ToString()))
					{
						// Both the list and the key are wrapped in commas so only whole names
						// match, case-insensitively. With "id,page" the list becomes ",id,page,";
						// key "pageSize" gives ",pagesize," and is kept, while "Page" is dropped.
						// Spaces around the commas in the list stop a match.
						if (("," + ExceptionField.ToLower() + ",").IndexOf("," + i.ToString().ToLower() + ",") == -1)
						{
							returnValue += "<input type=\"hidden\" id=\"" + HttpUtility.HtmlAttributeEncode(i.ToString()) + "\" name=\"" + HttpUtility.HtmlAttributeEncode(i.ToString()) + "\" value=\"" + HttpUtility.HtmlAttributeEncode(System.Web.HttpContext.Current.Request.Form[i.ToString()]) + "\" />";
						}
					}
				}
				foreach (object i in System.Web.HttpContext.Current.Request.QueryString)
				{
					if (!String.IsNullOrEmpty(i.ToString()))
					{
						if (("," + ExceptionField.ToLower() + ",").IndexOf("," + i.ToString().ToLower() + ",") == -1)
						{
							returnValue += "<input type=\"hidden\" id=\"" + HttpUtility.HtmlAttributeEncode(i.ToString()) + "\" name=\"" + HttpUtility.HtmlAttributeEncode(i.ToString()) + "\" value=\"" + HttpUtility.HtmlAttributeEncode(System.Web.HttpContext.Current.Request.QueryString[i.ToString()]) + "\" />";
						}
					}
				}
			}
			return returnValue;
		}

		/// <summary>
		/// 生成隐藏域参数
		/// </summary>
		/// <param name="ExceptionField"></param>
		/// <returns></returns>
		public static String CreateTransferString(String ExceptionField)
		{
			// Makes the same key selection as CreateTransferField but joins key=value pairs with
			// '&', form pairs first. Only values are URL-encoded. The result has no leading '?'
			// and is empty when no key remains.
			String returnValue = String.Empty;
			if (String.IsNullOrEmpty(ExceptionField))
			{
				foreach (object i in System.Web.HttpContext.Current.Request.Form)
				{
					if (!String.IsNullOrEmpty(i.ToString()))
					{
						if (String.IsNullOrEmpty(returnValue))
						{
							returnValue = i.ToString() + "=" + System.Web.HttpContext.Current.Server.UrlEncode(System.Web.HttpContext.Current.Request.Form[i.ToString()]);
						}
						else
						{
							returnValue += "&" + i.ToString() + "=" + System.Web.HttpContext.Current.Server.UrlEncode(System.Web.HttpContext.Current.Request.Form[i.ToString()]);
						}
					}
				}
				foreach (object i in System.Web.HttpContext.Current.Request.QueryString)
				{
					if (!String.IsNullOrEmpty(i.ToString()))
					{
						if (String.IsNullOrEmpty(returnValue))
						{
							returnValue = i.ToString() + "=" + System.Web.HttpContext.Current.Server.UrlEncode(System.Web.HttpContext.Current.Request.QueryString[i.ToString()]);
						}
						else
						{
							returnValue += "&" + i.ToString() + "=" + System.Web.HttpContext.Current.Server.UrlEncode(System.Web.HttpContext.Current.Request.QueryString[i.ToString()]);
						}
					}
				}
			}
			else
			{
				foreach (object i in System.Web.HttpContext.Current.Request.Form)
				{
					if (!String.IsNullOrEmpty(i.ToString()))
					{
						if (("," + ExceptionField.ToLower() + ",").IndexOf("," + i.ToString().ToLower() + ",") == -1)
						{
							if (String.IsNullOrEmpty(returnValue))
							{
								returnValue = i.ToString() + "=" + System.Web.HttpContext.Current.Server.UrlEncode(System.Web.HttpContext.Current.Request.Form[i.ToString()]);
							}
							else
							{
								returnValue += "&" + i.ToString() + "=" + System.Web.HttpContext.Current.Server.UrlEncode(System.Web.HttpContext.Current.Request.Form[i.ToString()]);
							}
						}
					}
				}
				foreach (object i in System.Web.HttpContext.Current.Request.QueryString)
				{
					if (!String.IsNullOrEmpty(i.ToString()))
					{
						if (("," + ExceptionField.ToLower() + ",").IndexOf("," + i.ToString().ToLower() + ",") == -1)
						{
							if (String.IsNullOrEmpty(returnValue))
							{
								returnValue = i.ToString() + "=" + System.Web.HttpContext.Current.Server.UrlEncode(System.Web.HttpContext.Current.Request.QueryString[i.ToString()]);
							}
							else
							{
								returnValue += "&" + i.ToString() + "=" + System.Web.HttpContext.Current.Server.UrlEncode(System.Web.HttpContext.Current.Request.QueryString[i.ToString()]);
							}
						}
					}
				}
			}
			return returnValue;
		}


		/// <summary>
		/// 过滤字符
		/// </summary>
		/// <param name="str"></param>
		/// <returns></returns>
		public static String filterString(String str)
		{
			// Removes at most one trailing comma and then at most one leading comma, so ",a,b,"
			// becomes "a,b" and ",," becomes "". Null or empty input comes back unchanged.
			String Value = str;
			if (!String.IsNullOrEmpty(Value))
			{
				if (Value.Substring(Value.Length - 1, 1) == ",")
				{
					Value = Value.Substring(0, Value.Length - 1);
				}
			}
			if (!String.IsNullOrEmpty(Value))
			{
				if (Value.Substring(0, 1) == ",")
				{
					Value = Value.Substring(1, Value.Length - 1);
				}
			}
			return Value;
		}

		/// <summary>
		/// 数据转换字符串
		/// </summary>
		/// <param name="ids"></param>
		/// <returns></returns>
		public static string GetSqlString(IEnumerable<Guid> ids)
		{
			// Builds the body of a SQL IN list of single-quoted GUIDs, e.g. 'g1','g2'. Empty input
			// gives an empty string, so callers check for an empty set before putting the result
			// into "in (...)".
			String returnValue = String.Empty;
			foreach (Guid id in ids)
			{
				if (String.IsNullOrEmpty(returnValue))
				{
					returnValue = "'" + id.ToString() + "'";
				}
				else
				{
					returnValue = returnValue + ",'" + id.ToString() + "'";
				}
			}
			return returnValue;
		}
		/// <summary>
		/// Integer variant: the same comma joining without quotes, e.g. 3,7,9.
		/// </summary>
		public static string GetSqlString(IEnumerable<int> ids)
		{
			String returnValue = String.Empty;
			foreach (int id in ids)
			{
				if (String.IsNullOrEmpty(returnValue))
				{
					returnValue = id.ToString();
				}
				else
				{
					returnValue = returnValue + "," + id.ToString();
				}
			}
			return returnValue;
		}

		/// <summary>
		/// 获取指定条件的任务
		/// </summary>
		/// <param name="tasks">指定的任务</param>
		/// <param name="start_datetime">开始时间</param>
		/// <param name="end_datetime">结束时间</param>
		/// <param name="disposemembers">责任人</param>
		/// <param name="status">状态</param>
		/// <param name="is_exceed">是否超期</param>
		/// <returns></returns>
		public static IEnumerable<Task> GetTasks(
			IEnumerable<Task> tasks
			, DateTime? start_datetime
			, DateTime? end_datetime
			, IEnumerable<SimpleMemberInfo> disposemembers
			, StatusType? status
			, bool? is_exceed
			)
		{
			// Each stage queries only the IDs that survived the previous stage and then rewrites
			// str with the new survivors. A stage whose filter argument is null is skipped. Any
			// stage that returns no rows ends the method with an empty list. The visibility stage
			// always runs first.
			List<Task> returnValue = new List<Task>();
			string str = string.Empty;
			string sql = string.Empty;
			if (tasks != null && tasks.Count() > 0)
			{
				str = Context.GetSqlString(tasks.Select(p => p.Id));
				sql = string.Empty;
				// Session["memid"] must hold the current user's GUID. The user, their parent
				// departments and their stations each add an OR'd charindex clause. Wrapping both
				// the ID and view_members in ';' matches whole entries: "A;B" becomes ";A;B;", so
				// ";B;" is found but a partial ID is not.
				IEnumerable<MemberCommon> members = Context.GetAllMembersByUser(new Guid(System.Web.HttpContext.Current.Session["memid"].ToString()));
				foreach (MemberCommon member in members)
				{
					if (string.IsNullOrEmpty(sql))
					{
						sql = " charindex(';" + member.ID.ToString() + ";', ';' + view_members + ';') <> 0";
					}
					else
					{
						sql = sql + " or charindex(';" + member.ID.ToString() + ";', ';' + view_members + ';') <> 0";
					}
				}
				sql = "select id from app_plan_task where id in (" + str + ") and (" + sql + ")";
				IEnumerable<Guid> fiters = Context.DbContext.ExecuteQuery(typeof(Guid), sql).Cast<Guid>().ToList();
				if (fiters.Count() == 0)
				{
					return returnValue.OrderBy(p => p.CreateDatetime).ToList();
				}
				str = Context.GetSqlString(fiters);

				if (start_datetime.HasValue && end_datetime.HasValue)
				{
					// This stage needs both bounds; a single bound is ignored. It keeps tasks
					// whose start or end lies inside the range, compared to the minute. For a
					// range of day 1 to day 10, a task starting on day 5 is kept, but one running
					// from day 0 to day 20 matches neither condition.
					sql = "select id from app_plan_task where id in (" + str + ") and ((datediff(n, start_datetime, {0}) <= 0 and datediff(n, start_datetime, {1}) >= 0) or (datediff(n, end_datetime, {0}) <= 0 and datediff(n, end_datetime, {1}) >= 0))";
					fiters = Context.DbContext.ExecuteQuery(typeof(Guid), sql, start_datetime.Value, end_datetime.Value).Cast<Guid>().ToList();
					if (fiters.Count() == 0)
					{
						return returnValue.OrderBy(p => p.CreateDatetime).ToList();
					}
					str = Context.GetSqlString(fiters);
				}
				if (status.HasValue)
				{
					// Derives one status per task. It is 0 when the task has no cycle task. It is
					// 2 when the lowest cycle-task status is 2 and the summed completion is
					// exactly 100. Otherwise it is 1. Completion sums work_scale/100 ×
					// complete_scale/100 × (end_scale − start_scale). For example, one member with
					// work 100 and complete 100 on a 0–100 span gives 100, so status 2. The result
					// is compared with the enum's integer value.
					sql = "select id from (select b.id, (case when min(b.status) is null then 0 else (case when min(b.status) = 2 then (case when sum(complete_scale) = 100 then 2 else 1 end) else 1 end) end) as status from (select app_plan_task.id, a.plan_cycle_task_id, a.status, a.complete_scale from app_plan_task left join (select app_plan_cycle_task.task_id, a1.plan_cycle_task_id, a1.status, a1.complete_scale from app_plan_cycle_task left join (select app_plan_cycle_task.id as plan_cycle_task_id, min(app_plan_cycle_task.status) as status, sum((app_plan_cycle_dispose_member.work_scale / 100) * (app_plan_cycle_dispose_member.complete_scale / 100) * (app_plan_cycle_task.end_scale - app_plan_cycle_task.start_scale)) as complete_scale from app_plan_cycle_task left join app_plan_cycle_dispose_member on app_plan_cycle_task.id = app_plan_cycle_dispose_member.cycle_task_id group by app_plan_cycle_task.id) a1 on app_plan_cycle_task.id = plan_cycle_task_id) a on app_plan_task.id = a.task_id where app_plan_task.id in (" + str + ")) b group by b.id) c where c.status = " + ((int)status.Value).ToString();
					fiters = Context.DbContext.ExecuteQuery(typeof(Guid), sql).Cast<Guid>().ToList();
					if (fiters.Count() == 0)
					{
						return returnValue.OrderBy(p => p.CreateDatetime).ToList();
					}
					str = Context.GetSqlString(fiters);
				}
				if (disposemembers != null && disposemembers.Count() > 0)
				{
					string dispose_members = Context.GetSqlString(disposemembers.Select(p => p.Id));
					// Keeps a task when any given member is among its direct dispose members or
					// among the dispose members of its cycle tasks. The left joins keep tasks
					// without cycle tasks, so their direct members still count.
					sql = "select id from (select b.id, b.member as member1, a.member as member2 from (select app_plan_task.id, app_plan_dispose_member.member from app_plan_task left join app_plan_dispose_member on app_plan_task.id = app_plan_dispose_member.task_id) b left join (select app_plan_cycle_task.task_id as task_id, app_plan_cycle_task.id as plan_cycle_task_id, app_plan_cycle_dispose_member.member as member from app_plan_cycle_task left join app_plan_cycle_dispose_member on app_plan_cycle_task.id = app_plan_cycle_dispose_member.cycle_task_id) a on b.id = a.task_id where b.id in (" + str + ")) c where c.member1 in (" + dispose_members + ") or c.member2 in (" + dispose_members + ")";
					fiters = Context.DbContext.ExecuteQuery(typeof(Guid), sql).Cast<Guid>().ToList();
					if (fiters.Count() == 0)
					{
						return returnValue.OrderBy(p => p.CreateDatetime).ToList();
					}
					str = Context.GetSqlString(fiters);
				}
				if (is_exceed.HasValue)
				{
					// A task counts as overdue (1) when the latest end_datetime of its cycles is
					// later than the task's own end_datetime, compared to the minute. A task with
					// no cycles counts as not overdue. HasValue is already true inside this
					// branch, so the condition only picks 1 or 0.
					sql = "select id from (select app_plan_task.id as id, (case when max(a.end_datetime) is null then 0 else case when datediff(n, max(a.end_datetime), max(app_plan_task.end_datetime)) < 0 then 1 else 0 end end) as is_exceed from app_plan_task left join (select app_plan_cycle_task.task_id, app_plan_cycle.start_datetime, app_plan_cycle.end_datetime from app_plan_cycle_task left join app_plan_cycle on app_plan_cycle_task.cycle_id = app_plan_cycle.id) a on app_plan_task.id = a.task_id where app_plan_task.id in (" + str + ") group by app_plan_task.id) b where b.is_exceed = " + (is_exceed.HasValue && is_exceed.Value ? "1" : "0");
					fiters = Context.DbContext.ExecuteQuery(typeof(Guid), sql).Cast<Guid>().ToList();
					if (fiters.Count() == 0)
					{
						return returnValue.OrderBy(p => p.CreateDatetime).ToList();
					}
					str = Context.GetSqlString(fiters);
				}
				// str holds quoted IDs such as 'x','y'. Each piece loses its first and last
				// character, the quotes, before TaskFactory loads the task. The final list is
				// ordered by CreateDatetime.
				foreach (string t in str.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries))
				{
					string taskId = t.Substring(1, t.Length - 1);
					taskId = taskId.Substring(0, taskId.Length - 1);
					returnValue.Add(TaskFactory.Instance().Load(taskId));
				}
				returnValue = returnValue.OrderBy(p => p.CreateDatetime).ToList();
			}
			return returnValue;
		}


		/// <summary>
		/// 获取指定条件的最上级任务
		/// </summary>
		/// <param name="alltasks">指定的任务</param>
		/// <param name="start_datetime">开始时间</param>
		/// <param name="end_datetime">结束时间</param>
		/// <param name="disposemembers">责任人</param>
		/// <param name="status">状态</param>
		/// <param name="is_exceed">是否超期</param>
		/// <returns></returns>
		public static IEnumerable<Task> GetTopLevelTasks(
			IEnumerable<Task> alltasks
			, DateTime? start_datetime
			, DateTime? end_datetime
			, IEnumerable<SimpleMemberInfo> disposemembers
			, StatusType? status
			, bool? is_exceed
			)
		{
			// Returns the highest matching tasks on each branch. Matches in alltasks are kept.
			// Only the children of tasks that did not match are searched further. If parent P
			// fails and its child C matches, C is returned; if P matches, C is never examined.
			List<Task> returnValue = new List<Task>();
			if (alltasks == null || alltasks.Count() == 0)
				return returnValue;
			// The full input set, not just the matches, limits which children are looked up.
			string taskstr = Context.GetSqlString(alltasks.Select(p => p.Id));
			string sql = string.Empty;
			IEnumerable<Task> tasks = Context.GetTasks(alltasks, start_datetime, end_datetime, disposemembers, status, is_exceed);
			string tasks_str;
			if (tasks.Count() > 0)
			{
				tasks_str = Context.GetSqlString(tasks.Select(p => p.Id));
				sql = "select id from app_plan_task where parent_task_id in (" + taskstr + ") and parent_task_id not in (" + tasks_str + ")";
			}
			else
			{
				sql = "select id from app_plan_task where parent_task_id in (" + taskstr + ")";
			}
			List<Guid> fiters = Context.DbContext.ExecuteQuery(typeof(Guid), sql).Cast<Guid>().ToList();
			if (fiters.Count() == 0)
			{
				return tasks.OrderBy(p => p.CreateDatetime);
			}
			List<Task> alltask = tasks.ToList();
			// Children are loaded by ID and passed back through the same filters. Recursion stops
			// when no unmatched task at a level has children, so the depth follows the task tree.
			alltask.AddRange(Context.GetTopLevelTasks(fiters.Select(p => TaskFactory.Instance().Load(p)), start_datetime, end_datetime, disposemembers, status, is_exceed));
			return alltask.OrderBy(p => p.CreateDatetime);
		}




		/// <summary>
		/// 人员所属角色
		/// 与该用户有关的所有成员
		/// 包括直接所在部门，直接所在部门的所有上级部门及其所有上级机构，以及用户的所有岗位
		/// </summary>
		public static IEnumerable<MemberCommon> GetAllMembersByUser(Guid UserID)
		{
			// Order is the member itself, then all its parent departments, then its stations, with
			// no duplicate removal. Callers turn each entry into one OR'd SQL condition.
			MemberCommon member = Members.Instance.GetMember(UserID);
			List<MemberCommon> users = new List<MemberCommon>();
			users.Add(member);
			users.AddRange(member.GetAllParentDepts());
			users.AddRange(member.GetStations());
			return users;
		}

		/// <summary>
		/// 判断是否是筹划的负责人
		/// </summary>
		/// <param name="UserID"></param>
		/// <returns></returns>
		public static bool IsManager(Task Task, Guid UserID)
		{
			// Uses the same whole-entry ';' match as the visibility filter, but against
			// manage_members and limited to the single given task. The method returns true when
			// that row comes back.
			Boolean returnValue = false;
			String sql = String.Empty;
			IEnumerable<MemberCommon> members = Context.GetAllMembersByUser(UserID);
			foreach (MemberCommon member in members)
			{
				if (String.IsNullOrEmpty(sql))
				{
					sql = " charindex(';" + member.ID.ToString() + ";', ';' + manage_members + ';') <> 0";
				}
				else
				{
					sql = sql + " or charindex(';" + member.ID.ToString() + ";', ';' + manage_members + ';') <> 0";
				}
			}
			sql = "select id from app_plan_task where id = '" + Task.Id.ToString() + "' and (" + sql + ")";
			List<Guid> fiters = Context.DbContext.ExecuteQuery(typeof(Guid), sql).Cast<Guid>().ToList();
			if (fiters.Count() != 0)
			{
				returnValue = true;
			}
			return returnValue;
		}


		/// <summary>
		/// 设置标题长度
		/// </summary>
		/// <param name="title"></param>
		/// <param name="length"></param>
		/// <returns></returns>
		public static String SetTitle(String title, Int32 length)
		{
			// Cuts the title to length characters and appends six dots, so "abcdef" with 3 gives
			// "abc......". A title of length characters or fewer is returned as is. title must not
			// be null.
			if (title.Length > length)
			{
				return title.Substring(0, length) + "......";
			}
			else
			{
				return title;
			}
		}
		#endregion
	}
}
