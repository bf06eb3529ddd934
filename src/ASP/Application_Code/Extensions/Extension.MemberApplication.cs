/*
 * Keeps an in-memory XML cache of application settings for every department and station member,
 * plus one personnel entry, and refreshes it when member changes are announced. The static
 * constructor builds the cache from Member.Members and then subscribes its own handlers to the
 * private insert, update and delete events. Outside code raises those events through
 * OnInsertEventHandler, OnUpdateEventHandler and OnDeleteEventHandler after changing a member.
 * Every refresh goes through UpdateApplication, which swaps the member's cached element. Readers
 * get a freshly parsed copy from Application, so edits to the returned tree never reach the cache.
 */
using System.Linq;
using System.Xml.Linq;

namespace JALSALIA.Extensions
{
	public static partial class MemberApplication
	{
		/// <summary>判断是否已经初始化</summary>
		public static bool Initialize;

		/// <summary>更新事件委托</summary>
		public delegate void UpdateEventHandler(object sender, UpdateEventArgs e);
		/// <summary>
		/// Private backing event; the public OnUpdate accessor only forwards add and remove, so
		/// only this class can raise it, through OnUpdateEventHandler.
		/// </summary>
		static event UpdateEventHandler _OnUpdate;
		/// <summary>更新事件</summary>
		public static event UpdateEventHandler OnUpdate
		{
			add { _OnUpdate += value; }
			remove { _OnUpdate -= value; }
		}
		/// <summary>
		/// 成员更新事件处理程序，用于添加、修改、删除成员信息或内容后更新缓存的成员应用配置
		/// </summary>
		/// <param name="e">事件参数</param>
		public static void OnUpdateEventHandler(UpdateEventArgs e) { if (_OnUpdate != null) _OnUpdate(typeof(JALSALIA.ProgramLibrary.Instance), e); }

		/// <summary>删除事件委托</summary>
		public delegate void DeleteEventHandler(object sender, DeleteEventArgs e);
		/// <summary>
		/// Private backing event for OnDelete; it is raised only through OnDeleteEventHandler.
		/// </summary>
		static event DeleteEventHandler _OnDelete;
		/// <summary>删除事件</summary>
		public static event DeleteEventHandler OnDelete
		{
			add { _OnDelete += value; }
			remove { _OnDelete -= value; }
		}
		/// <summary>
		/// 成员删除事件处理程序，用于删除某成员信息或内容后更新缓存的成员应用配置
		/// </summary>
		/// <param name="e">事件参数</param>
		public static void OnDeleteEventHandler(DeleteEventArgs e) { if (_OnDelete != null) _OnDelete(typeof(JALSALIA.ProgramLibrary.Instance), e); }

		/// <summary>插入事件委托</summary>
		public delegate void InsertEventHandler(object sender, InsertEventArgs e);
		/// <summary>
		/// Private backing event for OnInsert; it is raised only through OnInsertEventHandler.
		/// </summary>
		static event InsertEventHandler _OnInsert;
		/// <summary>插入事件</summary>
		public static event InsertEventHandler OnInsert
		{
			add { _OnInsert += value; }
			remove { _OnInsert -= value; }
		}
		/// <summary>
		/// 成员插入事件处理程序，用于插入某成员信息或内容后更新缓存的成员应用配置
		/// </summary>
		/// <param name="e">事件参数</param>
		public static void OnInsertEventHandler(InsertEventArgs e) { if (_OnInsert != null) _OnInsert(typeof(JALSALIA.ProgramLibrary.Instance), e); }
		
		/// <summary>成员应用程序（XML格式）</summary>
		static System.Xml.Linq.XElement _Application = new System.Xml.Linq.XElement("MemberApplication");
		
		/// <summary>
		/// Runs once, on first use of the class. An ID attribute that is missing or not a valid
		/// Guid makes it throw, and the type then fails to initialize.
		/// </summary>
		static MemberApplication()
		{
			//取得所有成员
			System.Xml.Linq.XElement tmpMembers = Member.Members;
			//将上面所有GUID加入到容器GUID中
			System.Collections.Generic.List<System.Guid> tmpG = new System.Collections.Generic.List<System.Guid>();
			// DescendantsAndSelf also matches the root element when it is itself a Dept. Dept IDs
			// are gathered before Station IDs, so cached elements keep that order.
			tmpG.AddRange(from d in tmpMembers.DescendantsAndSelf(Members.MemberType.Dept.ToString()) select new System.Guid(d.Attribute("ID").Value));
			tmpG.AddRange(from d in tmpMembers.DescendantsAndSelf(Members.MemberType.Station.ToString()) select new System.Guid(d.Attribute("ID").Value));
			//生成所有组织和部门成员的应用程序XML
			foreach (Members.MemberCommon tmpMC in from g in tmpG select Members.Instance.GetMember(g))
			{
				JALSALIA.MemberApplication.Application tmpMA = tmpMC.GetApplication();
				// Members whose GetApplication returns null get no cache element at all.
				if (tmpMA != null)
					_Application.Add(new System.Xml.Linq.XElement(tmpMC.Type.ToString(), new System.Xml.Linq.XAttribute("ID", tmpMC.ID), tmpMA.ToXElement()));
			}
			//加载人员（特殊）应用设置
			UpdatePersonnelApplication();

			//最后确保添加删除、更新事件处理程序被添加到作为所有更新的接受者对象
			_OnDelete += new DeleteEventHandler(MemberApplication_OnDelete);
			// All three handlers pass only e.Member to UpdateApplication, so the application data
			// carried in the event arguments is not used here.
			_OnInsert += new InsertEventHandler(MemberApplication_OnInsert);
			_OnUpdate += new UpdateEventHandler(MemberApplication_OnUpdate);
		}

		#region 人员处理 - public static GetPersonnelMemberApplication()
		/// <summary>取得人员应用设置</summary>
		public static JALSALIA.MemberApplication.Application GetPersonnelMemberApplication()
		{
			// Reads the appSettings key PersonnelMemberApplication as a Guid. A missing key passes
			// null to the Guid constructor, which throws, and a malformed value throws a
			// FormatException.
			return JALSALIA.MemberApplication.Instance.GetApplication(new System.Guid(System.Configuration.ConfigurationManager.AppSettings["PersonnelMemberApplication"]));
		}
		#endregion
		#region 人员处理 - private static UpdatePersonnelApplication()
		/// <summary>加载人员（特殊）应用设置</summary>
		static void UpdatePersonnelApplication()
		{
			//除去缓存中的人员应用
			_Application.Elements("Personnel").Remove();
			//加载最新人员应用
			JALSALIA.MemberApplication.Application tmpMA = MemberApplication.GetPersonnelMemberApplication();
			// The Personnel element carries no ID attribute. Earlier Personnel elements were
			// removed first, so at most one stays cached.
			if (tmpMA != null)
				_Application.Add(new System.Xml.Linq.XElement("Personnel", tmpMA.ToXElement()));
		}
		#endregion
		#region 成员更新事件处理程序 - UpdateApplication(tmpMC)
		/// <summary>
		/// 成员更新事件处理程序，包括删除、插入、修改事件
		/// </summary>
		/// <param name="tmpMC">被更新的成员对象</param>
		static void UpdateApplication(Members.MemberCommon tmpMC)
		{
			// A null member or a Role member only reloads the personnel entry. Any other member
			// has every cached element of its type with a matching ID removed, and one is re-added
			// only if GetApplication is non-null. For example, an update to Station g replaces
			// <Station ID="g">, or drops it when no application comes back.
			if (tmpMC == null || tmpMC.Type == Members.MemberType.Role)
			{
				//加载最新人员应用
				UpdatePersonnelApplication();
			}
			else
			{
				//除去缓存中该成员已经存在的旧应用配置
				_Application.Elements(tmpMC.Type.ToString()).Where(x => x.Attribute("ID").Value.Equals(tmpMC.ID.ToString())).Remove();
                //取得该成员的应用配置XML
                JALSALIA.MemberApplication.Application tmpMA = tmpMC.GetApplication();
				//将应用配置XML添加到缓存中
				if (tmpMA != null)
					_Application.Add(new System.Xml.Linq.XElement(tmpMC.Type.ToString(), new System.Xml.Linq.XAttribute("ID", tmpMC.ID), tmpMA.ToXElement()));
			}
		}
		/// <summary>
		/// 成员更新事件处理程序，用于添加、修改、删除成员信息或内容后更新缓存的成员应用配置
		/// </summary>
		/// <param name="sender">成员对象</param>
		/// <param name="e">事件参数</param>
		static void MemberApplication_OnUpdate(object sender, UpdateEventArgs e) { UpdateApplication(e.Member); }
		/// <summary>
		/// 成员插入事件处理程序，用于插入某成员信息或内容后更新缓存的成员应用配置
		/// </summary>
		/// <param name="sender">成员对象</param>
		/// <param name="e">事件参数</param>
		static void MemberApplication_OnInsert(object sender, InsertEventArgs e) { UpdateApplication(e.Member); }
		/// <summary>
		/// 成员删除事件处理程序，用于删除某成员信息或内容后更新缓存的成员应用配置
		/// </summary>
		/// <param name="sender">成员对象</param>
		/// <param name="e">事件参数</param>
		static void MemberApplication_OnDelete(object sender, DeleteEventArgs e) { UpdateApplication(e.Member); }
		#endregion
		/// <summary>取得成员应用缓存中的xml数据 - public static Application</summary>
		public static System.Xml.Linq.XElement Application { get { return System.Xml.Linq.XElement.Parse(_Application.ToString()); } }
		
	}
}
