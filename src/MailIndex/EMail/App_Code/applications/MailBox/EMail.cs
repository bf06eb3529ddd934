/*
 * Maps one row of dbo.App_Mail_Index to an object that raises change notifications before and
 * after each column changes. The static Style class subscribes to program-library update and
 * delete events the first time the class is touched, which an empty Init call triggers. When a
 * program is deleted, each application element bound to it is removed, and a member-application
 * delete event is raised carrying the removed data.
 */
namespace Applications.EMail
{
	[System.Data.Linq.Mapping.Table(Name="dbo.App_Mail_Index")]
	public class App_Mail_Index : System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// One shared instance serves every changing notification, so setters allocate nothing for
		/// it.
		/// </summary>
		private static System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs = new System.ComponentModel.PropertyChangingEventArgs(string.Empty);
		
		private System.Guid _InceptMember;
		
		private System.Guid _MailID;
		
		private bool _IsNew;
		
		private bool _IsFull;
		
		public App_Mail_Index()
		{
		}

		/// <summary>
		/// InceptMember and MailID are both key columns, so a row is identified by the pair.
		/// </summary>
		[System.Data.Linq.Mapping.ColumnAttribute(Storage="_InceptMember", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
		public System.Guid InceptMember
		{
			get
			{
				return this._InceptMember;
			}
			set
			{
				// Notifications fire only on a real change, and changing is raised before
				// assignment so listeners can still read the old value.
				if ((this._InceptMember != value))
				{
					this.SendPropertyChanging();
					this._InceptMember = value;
					this.SendPropertyChanged("InceptMember");
				}
			}
		}
		
		[System.Data.Linq.Mapping.ColumnAttribute(Storage="_MailID", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
		public System.Guid MailID
		{
			get
			{
				return this._MailID;
			}
			set
			{
				if ((this._MailID != value))
				{
					this.SendPropertyChanging();
					this._MailID = value;
					this.SendPropertyChanged("MailID");
				}
			}
		}
		
		[System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsNew", DbType="Bit NOT NULL")]
		public bool IsNew
		{
			get
			{
				return this._IsNew;
			}
			set
			{
				if ((this._IsNew != value))
				{
					this.SendPropertyChanging();
					this._IsNew = value;
					this.SendPropertyChanged("IsNew");
				}
			}
		}
		
		[System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsFull", DbType="Bit NOT NULL")]
		public bool IsFull
		{
			get
			{
				return this._IsFull;
			}
			set
			{
				if ((this._IsFull != value))
				{
					this.SendPropertyChanging();
					this._IsFull = value;
					this.SendPropertyChanged("IsFull");
				}
			}
		}
		
		public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;
		
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// No property name is passed here, unlike SendPropertyChanged.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(string propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
namespace PlatformManage
{
    using System;
    using System.Linq;
    using System.Web;
    using System.Xml.Linq;
    using JALSALIA;
    using JALSALIA.Members;
    using Members = JALSALIA.Members;
    using Extensions = JALSALIA.Extensions;
    using MemberApplication = JALSALIA.MemberApplication;

    public static class Style
    {
        /// <summary>
        /// The runtime runs this before the first member access, so calling Init is enough to
        /// attach both handlers once.
        /// </summary>
        static Style()
        {
            Extensions.ProgramLibrary.OnUpdate += new Extensions.ProgramLibrary.UpdateEventHandler(ProgramLibrary_OnUpdate);
            Extensions.ProgramLibrary.OnDelete += new Extensions.ProgramLibrary.DeleteEventHandler(ProgramLibrary_OnDelete);
        }
        public static void Init()
        { 
        }

        public static void ProgramLibrary_OnDelete(object sender, Extensions.ProgramLibrary.DeleteEventArgs e)
        {
            string ProgramID = e.Program.Attribute("ID").Value;
            // Finds every Application element anywhere in the application tree whose ProgramID
            // matches the deleted program's ID.
            var app = from Item in Extensions.MemberApplication.Application.Descendants("Application")
                      where Item.Attribute("ProgramID").Value == ProgramID
                      select Item;

            foreach (XElement Item in app)
            {
                var tmpMemberType = Enum.GetNames(typeof(JALSALIA.Members.MemberType));

                MemberApplication.Application tmpApp = MemberApplication.Instance.GetApplication(new Guid(Item.Attribute("ID").Value));
                // The XML snapshot is taken before Delete so the later event still has the
                // application's data.
                XElement tmpElement = tmpApp.ToXElement();
                tmpApp.Delete();

                // Ancestors are walked from the nearest parent outward, so this picks the closest
                // enclosing element named after a MemberType value.
                XElement membercom = (from x in Item.Ancestors() where tmpMemberType.Contains(x.Name.LocalName) select x).FirstOrDefault();
                // For a Personnel owner, the member stays null in the event.
                MemberCommon imemberCommon = null;
                if (membercom.Name != "Personnel")
                {
                    imemberCommon = Members.Instance.GetMember(new Guid(membercom.Attribute("ID").Value));
                }

                // The event is raised once per removed application, after that application's
                // Delete has run.
                Extensions.MemberApplication.OnDeleteEventHandler(
                    new Extensions.MemberApplication.DeleteEventArgs(imemberCommon, tmpElement));
            }
        }

        public static void ProgramLibrary_OnUpdate(object sender, Extensions.ProgramLibrary.UpdateEventArgs e)
        { 
        }
    }
}
