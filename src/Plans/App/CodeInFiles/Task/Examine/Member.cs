/*
 * Turns an integer type code into a strategy that expands a member (department, station or person)
 * into person IDs. Each strategy defines a different audience and display Name.
 * MemberFactory.GetMember picks the strategy, and callers then call GetUsers with or without a
 * member ID. Strategies add into their own users list without clearing it, so repeated calls on
 * one instance return the growing union.
 */
namespace Applications.Examine
{
	using System;
	using System.Collections.Generic;
	using System.Linq;


	using JALSALIA;
	using JALSALIA.Members;
	using Members = JALSALIA.Members;
	public class MemberFactory
	{
		private MemberFactory()
		{

		}

		/// <summary>
		/// Codes 0 to 8 map to Member0 through Member8. Any other code falls back to Member0. The
		/// initial assignment is replaced in every branch.
		/// </summary>
		public static Member GetMember(int type)
		{
			Member member = new Member0();
			switch (type)
			{
				case 0:
					member = new Member0();
					break;
				case 1:
					member = new Member1();
					break;
				case 2:
					member = new Member2();
					break;
				case 3:
					member = new Member3();
					break;
				case 4:
					member = new Member4();
					break;
				case 5:
					member = new Member5();
					break;
				case 6:
					member = new Member6();
					break;
				case 7:
					member = new Member7();
					break;
				case 8:
					member = new Member8();
					break;
				default:
					member = new Member0();
					break;
			}
			return member;
		}
	}


	public class Member
	{
		/// <summary>
		/// Accumulator that every GetUsers returns by reference, so changes a caller makes to the
		/// returned list change this object's state.
		/// </summary>
		protected List<Guid> users;
		public Member()
		{
			this.users = new List<Guid>();
		}
		public virtual string Name
		{
			get
			{
				return string.Empty;
			}
		}
		/// <summary>
		/// The base returns the list untouched, initially empty. A subclass that does not override
		/// an overload inherits this behaviour, e.g. Member2's parameterless call returns only what
		/// earlier calls added.
		/// </summary>
		public virtual List<Guid> GetUsers()
		{
			return this.users;
		}
		public virtual List<Guid> GetUsers(Guid MemberId)
		{
			return this.users;
		}
	}
	public class Member0 : Member
	{
		public override string Name
		{
			get
			{
				return "组织机构成员";
			}
		}
		public override List<Guid> GetUsers()
		{
			return base.GetUsers();
		}
		public override List<Guid> GetUsers(Guid MemberId)
		{
			// A department yields every person beneath it, a station yields its own persons, and a
			// person yields itself. Other member types add nothing.
			MemberCommon member = Members.Instance.GetMember(MemberId);
			switch (member.Type)
			{
				case MemberType.Dept:
					Personnel[] children = member.GetAllChildPersonnels();
					for (int i = 0; i < children.Length; i++)
					{
						Personnel person = children[i];
						if (!(this.users.Contains(person.ID)))
						{
							this.users.Add(person.ID);
						}
					}
					break;
				case MemberType.Station:
					Personnel[] pers = member.GetPersonnels();
					for (int i = 0; i < pers.Length; i++)
					{
						Personnel person = pers[i];
						if (!(this.users.Contains(person.ID)))
						{
							this.users.Add(person.ID);
						}
					}
					break;
				case MemberType.Personnel:
					this.users.Add(MemberId);
					break;
			}
			return this.users;
		}
	}
	public class Member1 : Member
	{
		public override string Name
		{
			get
			{
				return "所有人";
			}
		}
		public override List<Guid> GetUsers()
		{
			// Takes everyone under the root department. The overload with a member ID ignores that
			// ID and delegates here.
			MemberCommon dept = Members.Instance.GetRootDept();
			Personnel[] children = dept.GetAllChildPersonnels();
			for (int i = 0; i < children.Length; i++)
			{
				Personnel person = children[i];
				if (!(this.users.Contains(person.ID)))
				{
					this.users.Add(person.ID);
				}
			}
			return this.users;
		}
		public override List<Guid> GetUsers(Guid MemberId)
		{
			return GetUsers();
		}
	}
	public class Member2 : Member
	{
		public override string Name
		{
			get
			{
				return "除本人外所有人";
			}
		}

		/// <summary>
		/// Builds the excluded set the way Member0 expands a member, then adds each person under
		/// the root not in that set. A station holding A and B, under a root holding A, B and C,
		/// yields C.
		/// </summary>
		public override List<Guid> GetUsers(Guid MemberId)
		{
			bool continued;
			List<Guid> ExceptionUsers = new List<Guid>();
			MemberCommon member = Members.Instance.GetMember(MemberId);
			switch (member.Type)
			{
				case MemberType.Dept:
					foreach (Personnel item in member.GetAllChildPersonnels())
					{
						if (!(ExceptionUsers.Contains(item.ID)))
						{
							ExceptionUsers.Add(item.ID);
						}
					}
					break;
				case MemberType.Station:
					foreach (Personnel item in member.GetPersonnels())
					{
						if (!(ExceptionUsers.Contains(item.ID)))
						{
							ExceptionUsers.Add(item.ID);
						}
					}
					break;
				case MemberType.Personnel:
					ExceptionUsers.Add(MemberId);
					break;
			}
			foreach (Personnel p in Members.Instance.GetRootDept().GetAllChildPersonnels())
			{
				continued = true;
				foreach (Guid g in ExceptionUsers)
				{
					if (g == p.ID)
					{
						continued = false;
						break;
					}
				}
				if (continued)
				{
					if (!(this.users.Contains(p.ID)))
					{
						this.users.Add(p.ID);
					}
				}
			}
			return this.users;
		}
	}
	public class Member3 : Member
	{
		public override string Name
		{
			get
			{
				return "本部门所有人";
			}
		}
		public override List<Guid> GetUsers(Guid MemberId)
		{
			MemberCommon member = Members.Instance.GetMember(MemberId);
			switch (member.Type)
			{
				case MemberType.Dept:
					Personnel[] children = member.GetAllChildPersonnels();
					for (int i = 0; i < children.Length; i++)
					{
						Personnel person = children[i];
						if (!(this.users.Contains(person.ID)))
						{
							this.users.Add(person.ID);
						}
					}
					break;
				case MemberType.Station:
					// For a station, only the first parent department counts. For a person, the
					// persons of all parent departments are merged.
					Dept dept = member.GetParentDepts().FirstOrDefault() as Dept;
					Personnel[] pers = dept.GetAllChildPersonnels();
					for (int i = 0; i < pers.Length; i++)
					{
						Personnel person = pers[i];
						if (!(this.users.Contains(person.ID)))
						{
							this.users.Add(person.ID);
						}
					}
					break;
				case MemberType.Personnel:
					Dept[] ds = member.GetParentDepts();
					foreach (Dept d in ds)
					{
						Personnel[] ps = d.GetAllChildPersonnels();
						for (int i = 0; i < ps.Length; i++)
						{
							Personnel person = ps[i];
							if (!(this.users.Contains(person.ID)))
							{
								this.users.Add(person.ID);
							}
						}
					}
					break;
			}
			return this.users;
		}
	}
	public class Member4 : Member
	{
		public override string Name
		{
			get
			{
				return "除本部门外所有人";
			}
		}
		public override List<Guid> GetUsers(Guid MemberId)
		{
			// Fresh Member3 and Member1 instances start with empty lists, so the result is exactly
			// everyone minus the member's departments.
			Member m3 = new Member3();
			List<Guid> exceptMembers = m3.GetUsers(MemberId);
			Member m1 = new Member1();
			List<Guid> allMembers = m1.GetUsers(MemberId);
			foreach (Guid mId in allMembers)
			{
				if (!exceptMembers.Contains(mId))
				{
					if (!this.users.Contains(mId))
						this.users.Add(mId);
				}
			}
			return this.users;
		}
	}
}
