/*
 * LINQ to SQL mapping for two tables. App_RecentContact holds one row per member and contact pair,
 * with its group, name, city code and contact date. App_RecentContact_Group holds named groups,
 * each with a member column. The DataContext exposes both as Table properties; queries against
 * them become SQL, and the rows returned become entity objects. Each entity setter raises
 * PropertyChanging before and PropertyChanged after a real change, which is how the DataContext
 * tracks modified objects for SubmitChanges.
 */
namespace Applications.MemberSystem
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;
	using System.Configuration;

	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="JALSALIAApplication_NC")]
	public partial class RecentContactDataClassesDataContext : System.Data.Linq.DataContext
	{	
		/// <summary>
		/// Shared by every instance built without an explicit mapping source. It reads the Table
		/// and Column attributes on the entity classes below.
		/// </summary>
		private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();
		
		/// <summary>
		/// Reads the named connection string from configuration. If that entry is missing, the
		/// indexer returns null and this constructor throws NullReferenceException.
		/// </summary>
		public RecentContactDataClassesDataContext() : 
				base(ConfigurationManager.ConnectionStrings["JALSALIAApplicationConnectionString"].ConnectionString, mappingSource)
		{
		}
		
		public RecentContactDataClassesDataContext(string connection) : 
				base(connection, mappingSource)
		{
		}
		
		public RecentContactDataClassesDataContext(System.Data.IDbConnection connection) : 
				base(connection, mappingSource)
		{
		}
		
		public RecentContactDataClassesDataContext(string connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
		}
		
		public RecentContactDataClassesDataContext(System.Data.IDbConnection connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
		}

		
		public System.Data.Linq.Table<App_RecentContact> App_RecentContact
		{
			get
			{
				return this.GetTable<App_RecentContact>();
			}
		}
		
		public System.Data.Linq.Table<App_RecentContact_Group> App_RecentContact_Group
		{
			get
			{
				return this.GetTable<App_RecentContact_Group>();
			}
		}
	}
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.App_RecentContact")]
	public partial class App_RecentContact : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared instance with an empty property name is sent for every PropertyChanging.
		/// Listeners learn only that something is about to change, not which property.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private System.Guid _GroupID;
		
		private System.Guid _MemberID;
		
		private System.Guid _ContactID;
		
		private string _ContactName;
		
		private string _CityCode;
		
		private System.DateTime _ContactDate;
    
		public App_RecentContact()
		{
			OnCreated();
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_GroupID", DbType="UniqueIdentifier NOT NULL")]
		public System.Guid GroupID
		{
			get
			{
				return this._GroupID;
			}
			set
			{
				// Assigning the current value does nothing, so no change is tracked. Order
				// matters: the Changing hook and PropertyChanging run before the field is written,
				// so the original value can still be captured; PropertyChanged and the Changed
				// hook follow.
				if ((this._GroupID != value))
				{
					this.GroupIDChanging(value);
					this.SendPropertyChanging();
					this._GroupID = value;
					this.SendPropertyChanged("GroupID");
					this.GroupIDChanged();
				}
			}
		}
		
		/// <summary>
		/// MemberID and ContactID together form the primary key, so a member has at most one row
		/// per contact. GroupID, name, city code and date are ordinary columns.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MemberID", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
		public System.Guid MemberID
		{
			get
			{
				return this._MemberID;
			}
			set
			{
				if ((this._MemberID != value))
				{
					this.MemberIDChanging(value);
					this.SendPropertyChanging();
					this._MemberID = value;
					this.SendPropertyChanged("MemberID");
					this.MemberIDChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ContactID", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
		public System.Guid ContactID
		{
			get
			{
				return this._ContactID;
			}
			set
			{
				if ((this._ContactID != value))
				{
					this.ContactIDChanging(value);
					this.SendPropertyChanging();
					this._ContactID = value;
					this.SendPropertyChanged("ContactID");
					this.ContactIDChanged();
				}
			}
		}
		
		/// <summary>
		/// CanBeNull=false mirrors the NOT NULL column, but the setter itself does not check for
		/// null.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ContactName", DbType="VarChar(8000) NOT NULL", CanBeNull=false)]
		public string ContactName
		{
			get
			{
				return this._ContactName;
			}
			set
			{
				if ((this._ContactName != value))
				{
					this.ContactNameChanging(value);
					this.SendPropertyChanging();
					this._ContactName = value;
					this.SendPropertyChanged("ContactName");
					this.ContactNameChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CityCode", DbType="VarChar(8000) NOT NULL", CanBeNull=false)]
		public string CityCode
		{
			get
			{
				return this._CityCode;
			}
			set
			{
				if ((this._CityCode != value))
				{
					this.CityCodeChanging(value);
					this.SendPropertyChanging();
					this._CityCode = value;
					this.SendPropertyChanged("CityCode");
					this.CityCodeChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ContactDate", DbType="DateTime NOT NULL")]
		public System.DateTime ContactDate
		{
			get
			{
				return this._ContactDate;
			}
			set
			{
				if ((this._ContactDate != value))
				{
					this.ContactDateChanging(value);
					this.SendPropertyChanging();
					this._ContactDate = value;
					this.SendPropertyChanged("ContactDate");
					this.ContactDateChanged();
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raised before a field changes. With no handler attached, nothing is called.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}

		/// <summary>
		/// Builds new arguments on each call so listeners receive the changed property's name.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#region Extensibility Method Definitions
		/// <summary>
		/// Optional hooks that another part of this partial class may implement. Under C# rules for
		/// partial methods, any hook left without a body is removed together with its calls.
		/// </summary>
		partial void OnCreated();
		partial void GroupIDChanging(System.Guid value);
		partial void GroupIDChanged();
		partial void MemberIDChanging(System.Guid value);
		partial void MemberIDChanged();
		partial void ContactIDChanging(System.Guid value);
		partial void ContactIDChanged();
		partial void ContactNameChanging(string value);
		partial void ContactNameChanged();
		partial void CityCodeChanging(string value);
		partial void CityCodeChanged();
		partial void ContactDateChanging(System.DateTime value);
		partial void ContactDateChanged();
		#endregion
	}
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.App_RecentContact_Group")]
	public partial class App_RecentContact_Group : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private System.Guid _ID;
		
		private string _Name;
		
		private System.Guid _MemberID;

		public App_RecentContact_Group()
		{
			// Runs from the constructor, so when rows are loaded it runs before any column value
			// is set.
			OnCreated();
		}
		
		/// <summary>
		/// ID alone is the key of a group. MemberID below is a plain column, so many groups may
		/// share one member.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
		public System.Guid ID
		{
			get
			{
				return this._ID;
			}
			set
			{
				if ((this._ID != value))
				{
					this.IDChanging(value);
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
					this.IDChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", DbType="VarChar(8000) NOT NULL", CanBeNull=false)]
		public string Name
		{
			get
			{
				return this._Name;
			}
			set
			{
				if ((this._Name != value))
				{
					this.NameChanging(value);
					this.SendPropertyChanging();
					this._Name = value;
					this.SendPropertyChanged("Name");
					this.NameChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MemberID", DbType="UniqueIdentifier NOT NULL")]
		public System.Guid MemberID
		{
			get
			{
				return this._MemberID;
			}
			set
			{
				if ((this._MemberID != value))
				{
					this.MemberIDChanging(value);
					this.SendPropertyChanging();
					this._MemberID = value;
					this.SendPropertyChanged("MemberID");
					this.MemberIDChanged();
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}

		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#region Extensibility Method Definitions
		partial void OnCreated();
		partial void IDChanging(System.Guid value);
		partial void IDChanged();
		partial void NameChanging(string value);
		partial void NameChanged();
		partial void MemberIDChanging(System.Guid value);
		partial void MemberIDChanged();
		#endregion
	}
}
