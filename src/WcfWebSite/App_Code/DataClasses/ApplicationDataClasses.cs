/*
 * Maps two SQL Server tables for LINQ to SQL: a data context bound to the JALSALIAApplication
 * database, and one entity class per table. Each column property names its backing field and
 * database type in a ColumnAttribute. Each setter raises PropertyChanging before and
 * PropertyChanged after a real change, which lets the context track edits for SubmitChanges. Both
 * tables carry an AppID Guid column, but no association between them is mapped here. Warning 1591
 * is disabled for the file and restored at its end.
 */
#pragma warning disable 1591

namespace Basic_Application
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="JALSALIAApplication")]
	public class Basic_ApplicationDataClassesDataContext : System.Data.Linq.DataContext
	{
		
		/// <summary>
		/// A single attribute-based mapping source is held in a static field. It is shared by every
		/// context built with the first three constructors, so all of them read the same attribute
		/// mapping.
		/// </summary>
		private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();
		
    /// <summary>
    /// Reads the JALSALIAApplicationConnectionString entry from configuration. If that entry is
    /// missing, the indexer returns null and reading ConnectionString throws before the context
    /// exists.
    /// </summary>
    public Basic_ApplicationDataClassesDataContext() : 
				base(global::System.Configuration.ConfigurationManager.ConnectionStrings["JALSALIAApplicationConnectionString"].ConnectionString, mappingSource)
    {
    }
		
		public Basic_ApplicationDataClassesDataContext(string connection) : 
				base(connection, mappingSource)
		{
		}
		
		public Basic_ApplicationDataClassesDataContext(System.Data.IDbConnection connection) : 
				base(connection, mappingSource)
		{
		}
		
		/// <summary>
		/// Lets a caller pass another mapping source, such as an XmlMappingSource, to use in place
		/// of the attributes on these classes.
		/// </summary>
		public Basic_ApplicationDataClassesDataContext(string connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
		}
		
		public Basic_ApplicationDataClassesDataContext(System.Data.IDbConnection connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
		}
		
		/// <summary>
		/// Each read returns the context's table object for the entity. Queries built on it run
		/// against dbo.Basic_ApplicationTemplate only when enumerated.
		/// </summary>
		public System.Data.Linq.Table<Basic_ApplicationTemplate> Basic_ApplicationTemplate
		{
			get
			{
				return this.GetTable<Basic_ApplicationTemplate>();
			}
		}
		
		public System.Data.Linq.Table<Basic_AppTemplateLibrary> Basic_AppTemplateLibrary
		{
			get
			{
				return this.GetTable<Basic_AppTemplateLibrary>();
			}
		}
	}
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Basic_ApplicationTemplate")]
	public class Basic_ApplicationTemplate : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// A single shared argument object with an empty property name is raised before any column
		/// changes. The empty name signals a change to the object rather than to one named
		/// property.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private System.Guid _TID;
		
		private string _TName;
		
		private System.Guid _AppID;
		
		public Basic_ApplicationTemplate()
		{
		}
		
		/// <summary>
		/// The primary key; LINQ to SQL identifies the row by this value when it updates or deletes
		/// it.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TID", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
		public System.Guid TID
		{
			get
			{
				return this._TID;
			}
			set
			{
				// Events fire only when the value differs, so assigning the same Guid does not
				// register a change with the tracker.
				if ((this._TID != value))
				{
					this.SendPropertyChanging();
					this._TID = value;
					this.SendPropertyChanged("TID");
				}
			}
		}
		
		/// <summary>
		/// The mapping expects a non-null name of at most 50 characters. The setter itself checks
		/// neither the null nor the length; the database enforces them on submit.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TName", DbType="VarChar(50) NOT NULL", CanBeNull=false)]
		public string TName
		{
			get
			{
				return this._TName;
			}
			set
			{
				if ((this._TName != value))
				{
					this.SendPropertyChanging();
					this._TName = value;
					this.SendPropertyChanged("TName");
				}
			}
		}
		
		/// <summary>
		/// A plain, non-key Guid column with the same name as the key of Basic_AppTemplateLibrary.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AppID", DbType="UniqueIdentifier NOT NULL")]
		public System.Guid AppID
		{
			get
			{
				return this._AppID;
			}
			set
			{
				if ((this._AppID != value))
				{
					this.SendPropertyChanging();
					this._AppID = value;
					this.SendPropertyChanged("AppID");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raises the shared empty-name arguments; when no handler is attached, nothing is raised.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Builds fresh arguments that carry the name of the changed property.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
	
	/// <summary>
	/// Maps dbo.Basic_AppTemplateLibrary, keyed by AppID. Icon is the only column mapped without
	/// NOT NULL. As in the template class, each setter raises change events only on a real change.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Basic_AppTemplateLibrary")]
	public class Basic_AppTemplateLibrary : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private System.Guid _AppID;
		
		private string _DeptID;
		
		private string _Title;
		
		private string _Parameter;
		
		private string _OpenMode;
		
		private string _IP;
		
		private System.Guid _StyleID;
		
		private System.Data.Linq.Binary _Icon;
		
		private int _Index;
		
		public Basic_AppTemplateLibrary()
		{
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AppID", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
		public System.Guid AppID
		{
			get
			{
				return this._AppID;
			}
			set
			{
				if ((this._AppID != value))
				{
					this.SendPropertyChanging();
					this._AppID = value;
					this.SendPropertyChanged("AppID");
				}
			}
		}
		
		/// <summary>
		/// VarChar(MAX) sets no length limit in the mapping, but the column must not be null.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DeptID", DbType="VarChar(MAX) NOT NULL", CanBeNull=false)]
		public string DeptID
		{
			get
			{
				return this._DeptID;
			}
			set
			{
				if ((this._DeptID != value))
				{
					this.SendPropertyChanging();
					this._DeptID = value;
					this.SendPropertyChanged("DeptID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Title", DbType="VarChar(255) NOT NULL", CanBeNull=false)]
		public string Title
		{
			get
			{
				return this._Title;
			}
			set
			{
				if ((this._Title != value))
				{
					this.SendPropertyChanging();
					this._Title = value;
					this.SendPropertyChanged("Title");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Parameter", DbType="VarChar(2000) NOT NULL", CanBeNull=false)]
		public string Parameter
		{
			get
			{
				return this._Parameter;
			}
			set
			{
				if ((this._Parameter != value))
				{
					this.SendPropertyChanging();
					this._Parameter = value;
					this.SendPropertyChanged("Parameter");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OpenMode", DbType="VarChar(255) NOT NULL", CanBeNull=false)]
		public string OpenMode
		{
			get
			{
				return this._OpenMode;
			}
			set
			{
				if ((this._OpenMode != value))
				{
					this.SendPropertyChanging();
					this._OpenMode = value;
					this.SendPropertyChanged("OpenMode");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IP", DbType="VarChar(255) NOT NULL", CanBeNull=false)]
		public string IP
		{
			get
			{
				return this._IP;
			}
			set
			{
				if ((this._IP != value))
				{
					this.SendPropertyChanging();
					this._IP = value;
					this.SendPropertyChanged("IP");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StyleID", DbType="UniqueIdentifier NOT NULL")]
		public System.Guid StyleID
		{
			get
			{
				return this._StyleID;
			}
			set
			{
				if ((this._StyleID != value))
				{
					this.SendPropertyChanging();
					this._StyleID = value;
					this.SendPropertyChanged("StyleID");
				}
			}
		}
		
		/// <summary>
		/// UpdateCheck.Never leaves this large binary column out of the optimistic-concurrency
		/// comparison when the row is updated or deleted, so changes to it elsewhere are not
		/// detected as conflicts.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Icon", DbType="VarBinary(MAX)", UpdateCheck=UpdateCheck.Never)]
		public System.Data.Linq.Binary Icon
		{
			get
			{
				return this._Icon;
			}
			set
			{
				if ((this._Icon != value))
				{
					this.SendPropertyChanging();
					this._Icon = value;
					this.SendPropertyChanged("Icon");
				}
			}
		}
		
		/// <summary>
		/// The column name is written as [Index] because INDEX is a reserved word in SQL Server.
		/// The brackets make the generated SQL quote it, while the property keeps the plain name
		/// Index.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name="[Index]", Storage="_Index", DbType="Int NOT NULL")]
		public int Index
		{
			get
			{
				return this._Index;
			}
			set
			{
				if ((this._Index != value))
				{
					this.SendPropertyChanging();
					this._Index = value;
					this.SendPropertyChanged("Index");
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
	}
}
#pragma warning restore 1591
