/*
 * Maps an archive database onto LINQ to SQL. A DataContext exposes its tables, and the entity
 * classes hold rows of directories, documents, read logs and modify logs. The directory, document
 * and log entities raise PropertyChanging before and PropertyChanged after each column change, so
 * a context tracking them can keep original values and write back only what changed. Links between
 * directory and document, and between document and logs, are two-sided: setting a child's
 * reference adds the child to the parent's EntitySet, and adding to that set calls back into the
 * reference setter. That setter also copies the parent's ID into the child's foreign key column.
 */
#pragma warning disable 1591

namespace Applications.ArchivesCenter
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="JALSALIAApplication")]
	public partial class DataClassesDataContext : System.Data.Linq.DataContext
	{
		
		/// <summary>
		/// Every context built without an explicit mapping source shares this one. It reads the
		/// Table, Column and Association attributes on the entity classes below, so editing those
		/// attributes changes the SQL the context produces.
		/// </summary>
		private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();
		
    #region 可扩展性方法定义
    /// <summary>
    /// A partial method with no implementing declaration makes each call to it a no-op. Every
    /// constructor calls it last, so an implementation sees a fully built context.
    /// </summary>
    partial void OnCreated();
    #endregion

		/// <summary>
		/// Looks the connection string up by name in the application configuration. If that entry
		/// is absent, the indexer returns null and reading ConnectionString throws a
		/// NullReferenceException before the base constructor runs.
		/// </summary>
		public DataClassesDataContext() : 
				base(global::System.Configuration.ConfigurationManager.ConnectionStrings["JALSALIAApplicationConnectionString"].ConnectionString, mappingSource)
		{
			OnCreated();
		}
		
		public DataClassesDataContext(string connection) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		/// <summary>
		/// Works over a connection object the caller already holds, instead of opening one from a
		/// string.
		/// </summary>
		public DataClassesDataContext(System.Data.IDbConnection connection) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		/// <summary>
		/// Lets a caller replace the attribute mapping with another MappingSource, such as an XML
		/// mapping, for the same classes.
		/// </summary>
		public DataClassesDataContext(string connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		public DataClassesDataContext(System.Data.IDbConnection connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		/// <summary>
		/// GetTable returns the context's Table for this entity type. Queries written against it
		/// run only when enumerated, and new rows reach the database only after InsertOnSubmit and
		/// SubmitChanges.
		/// </summary>
		public System.Data.Linq.Table<App_Archives_Directory> App_Archives_Directory
		{
			get
			{
				return this.GetTable<App_Archives_Directory>();
			}
		}
		
		public System.Data.Linq.Table<App_Archives_ReadLog> App_Archives_ReadLog
		{
			get
			{
				return this.GetTable<App_Archives_ReadLog>();
			}
		}
		
		public System.Data.Linq.Table<App_Archives_Document> App_Archives_Document
		{
			get
			{
				return this.GetTable<App_Archives_Document>();
			}
		}
		
		public System.Data.Linq.Table<App_Archives_ModifyLog> App_Archives_ModifyLog
		{
			get
			{
				return this.GetTable<App_Archives_ModifyLog>();
			}
		}
		
		public System.Data.Linq.Table<App_Archives_Purview> App_Archives_Purview
		{
			get
			{
				return this.GetTable<App_Archives_Purview>();
			}
		}
	}
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.App_Archives_Directory")]
	public partial class App_Archives_Directory : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// PropertyChanging is always raised with this one shared instance and an empty property
		/// name, because the change tracker only needs to know that the entity as a whole is about
		/// to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// Primary key with no IsDbGenerated flag, so the value held here is what gets inserted. A
		/// new directory left unassigned is inserted with Guid.Empty.
		/// </summary>
		private System.Guid _ID;
		
		/// <summary>
		/// Held as unbounded text rather than as a Guid, unlike the ID column.
		/// </summary>
		private string _ParentID;
		
		private string _Title;
		
		private string _Code;
		
		private string _ChildDirAppend;
		
		private string _DirManage;
		
		private string _DirRead;
		
		private string _DocRelease;
		
		private int _Taxis;
		
		/// <summary>
		/// Documents whose DirID equals this directory's ID. When the directory is attached to a
		/// context, this set is filled from the database on first enumeration.
		/// </summary>
		private EntitySet<App_Archives_Document> _App_Archives_Document;

    #region 可扩展性方法定义
    partial void OnLoaded();
    partial void OnValidate(System.Data.Linq.ChangeAction action);
    partial void OnCreated();
    partial void OnIDChanging(System.Guid value);
    partial void OnIDChanged();
    partial void OnParentIDChanging(string value);
    partial void OnParentIDChanged();
    partial void OnTitleChanging(string value);
    partial void OnTitleChanged();
    partial void OnCodeChanging(string value);
    partial void OnCodeChanged();
    partial void OnChildDirAppendChanging(string value);
    partial void OnChildDirAppendChanged();
    partial void OnDirManageChanging(string value);
    partial void OnDirManageChanged();
    partial void OnDirReadChanging(string value);
    partial void OnDirReadChanged();
    partial void OnDocReleaseChanging(string value);
    partial void OnDocReleaseChanged();
    partial void OnTaxisChanging(int value);
    partial void OnTaxisChanged();
    #endregion
		
		public App_Archives_Directory()
		{
			// Adding a document to the set runs attach_App_Archives_Document, and removing one
			// runs detach_App_Archives_Document, so each document's own reference stays in step
			// with this set.
			this._App_Archives_Document = new EntitySet<App_Archives_Document>(new Action<App_Archives_Document>(this.attach_App_Archives_Document), new Action<App_Archives_Document>(this.detach_App_Archives_Document));
			OnCreated();
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
		public System.Guid ID
		{
			get
			{
				return this._ID;
			}
			set
			{
				// Assigning an equal value raises no events and marks nothing changed. The order
				// is fixed: the Changing hook runs first, then PropertyChanging lets the tracker
				// take the original value, then the field is written. Raising PropertyChanging
				// after the write would record the new value as the original.
				if ((this._ID != value))
				{
					this.OnIDChanging(value);
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
					this.OnIDChanged();
				}
			}
		}
		
		/// <summary>
		/// UpdateCheck.Never leaves this column out of the WHERE clause of the UPDATE. The row is
		/// found by ID alone, so when two contexts edit this column, the later submit wins without
		/// a conflict.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ParentID", DbType="VarChar(MAX) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string ParentID
		{
			get
			{
				return this._ParentID;
			}
			set
			{
				if ((this._ParentID != value))
				{
					this.OnParentIDChanging(value);
					this.SendPropertyChanging();
					this._ParentID = value;
					this.SendPropertyChanged("ParentID");
					this.OnParentIDChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Title", DbType="VarChar(500) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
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
					this.OnTitleChanging(value);
					this.SendPropertyChanging();
					this._Title = value;
					this.SendPropertyChanged("Title");
					this.OnTitleChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Code", DbType="VarChar(100) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string Code
		{
			get
			{
				return this._Code;
			}
			set
			{
				if ((this._Code != value))
				{
					this.OnCodeChanging(value);
					this.SendPropertyChanging();
					this._Code = value;
					this.SendPropertyChanged("Code");
					this.OnCodeChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ChildDirAppend", DbType="VarChar(MAX) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string ChildDirAppend
		{
			get
			{
				return this._ChildDirAppend;
			}
			set
			{
				if ((this._ChildDirAppend != value))
				{
					this.OnChildDirAppendChanging(value);
					this.SendPropertyChanging();
					this._ChildDirAppend = value;
					this.SendPropertyChanged("ChildDirAppend");
					this.OnChildDirAppendChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DirManage", DbType="VarChar(MAX) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string DirManage
		{
			get
			{
				return this._DirManage;
			}
			set
			{
				if ((this._DirManage != value))
				{
					this.OnDirManageChanging(value);
					this.SendPropertyChanging();
					this._DirManage = value;
					this.SendPropertyChanged("DirManage");
					this.OnDirManageChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DirRead", DbType="VarChar(MAX) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string DirRead
		{
			get
			{
				return this._DirRead;
			}
			set
			{
				if ((this._DirRead != value))
				{
					this.OnDirReadChanging(value);
					this.SendPropertyChanging();
					this._DirRead = value;
					this.SendPropertyChanged("DirRead");
					this.OnDirReadChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DocRelease", DbType="VarChar(MAX) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string DocRelease
		{
			get
			{
				return this._DocRelease;
			}
			set
			{
				if ((this._DocRelease != value))
				{
					this.OnDocReleaseChanging(value);
					this.SendPropertyChanging();
					this._DocRelease = value;
					this.SendPropertyChanged("DocRelease");
					this.OnDocReleaseChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Taxis", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public int Taxis
		{
			get
			{
				return this._Taxis;
			}
			set
			{
				if ((this._Taxis != value))
				{
					this.OnTaxisChanging(value);
					this.SendPropertyChanging();
					this._Taxis = value;
					this.SendPropertyChanged("Taxis");
					this.OnTaxisChanged();
				}
			}
		}
		
		/// <summary>
		/// OtherKey names the document-side column that must equal this directory's primary key.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="App_Archives_Directory_App_Archives_Document", Storage="_App_Archives_Document", OtherKey="DirID")]
		public EntitySet<App_Archives_Document> App_Archives_Document
		{
			get
			{
				return this._App_Archives_Document;
			}
			set
			{
				// Assign replaces the set's contents. Each item leaving the set goes through the
				// detach callback and each item entering goes through attach, so the documents'
				// DirID values follow the new contents.
				this._App_Archives_Document.Assign(value);
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// With no subscribers, for example on an entity that no context is tracking, nothing is
		/// raised.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Unlike PropertyChanging, each notification carries the name of the changed property in a
		/// new args object.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// The document's reference setter does the real work. It removes the document from any
		/// earlier directory's set and copies this directory's ID into the document's DirID.
		/// </summary>
		private void attach_App_Archives_Document(App_Archives_Document entity)
		{
			this.SendPropertyChanging();
			entity.App_Archives_Directory = this;
		}
		
		/// <summary>
		/// Setting the reference to null makes the document's setter reset its DirID to Guid.Empty.
		/// </summary>
		private void detach_App_Archives_Document(App_Archives_Document entity)
		{
			this.SendPropertyChanging();
			entity.App_Archives_Directory = null;
		}
	}
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.App_Archives_ReadLog")]
	public partial class App_Archives_ReadLog : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// The primary key spans three columns: ArchivesID, UserID and ReadDate. Two reads of the
		/// same document by the same user therefore need distinct ReadDate values, or the second
		/// insert collides with the first.
		/// </summary>
		private System.Guid _ArchivesID;
		
		private System.Guid _UserID;
		
		private System.DateTime _ReadDate;
		
		private string _ReadPersonName;
		
		/// <summary>
		/// Starts empty with HasLoadedOrAssignedValue false. It becomes true once a document is
		/// loaded through the association or assigned through the App_Archives_Document setter.
		/// </summary>
		private EntityRef<App_Archives_Document> _App_Archives_Document;

    #region 可扩展性方法定义
    partial void OnLoaded();
    partial void OnValidate(System.Data.Linq.ChangeAction action);
    partial void OnCreated();
    partial void OnArchivesIDChanging(System.Guid value);
    partial void OnArchivesIDChanged();
    partial void OnUserIDChanging(System.Guid value);
    partial void OnUserIDChanged();
    partial void OnReadDateChanging(System.DateTime value);
    partial void OnReadDateChanged();
    partial void OnReadPersonNameChanging(string value);
    partial void OnReadPersonNameChanged();
    #endregion
		
		public App_Archives_ReadLog()
		{
			this._App_Archives_Document = default(EntityRef<App_Archives_Document>);
			OnCreated();
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ArchivesID", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
		public System.Guid ArchivesID
		{
			get
			{
				return this._ArchivesID;
			}
			set
			{
				if ((this._ArchivesID != value))
				{
					// Once a document reference is loaded or assigned, the key must keep agreeing
					// with that document's ID, so a direct change throws. For example, after
					// log.App_Archives_Document = doc, setting log.ArchivesID to another Guid
					// throws, and the document must be changed through the reference instead.
					if (this._App_Archives_Document.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnArchivesIDChanging(value);
					this.SendPropertyChanging();
					this._ArchivesID = value;
					this.SendPropertyChanged("ArchivesID");
					this.OnArchivesIDChanged();
				}
			}
		}
		
		/// <summary>
		/// This column is part of the key. LINQ to SQL rejects a changed key on an entity it
		/// already tracks when changes are submitted, so key values must be set before the row is
		/// handed to the context.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserID", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
		public System.Guid UserID
		{
			get
			{
				return this._UserID;
			}
			set
			{
				if ((this._UserID != value))
				{
					this.OnUserIDChanging(value);
					this.SendPropertyChanging();
					this._UserID = value;
					this.SendPropertyChanged("UserID");
					this.OnUserIDChanged();
				}
			}
		}
		
		/// <summary>
		/// SQL Server datetime keeps about 3 ms precision, so a ReadDate read back from the
		/// database can differ slightly from the DateTime that was assigned.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ReadDate", DbType="DateTime NOT NULL", IsPrimaryKey=true)]
		public System.DateTime ReadDate
		{
			get
			{
				return this._ReadDate;
			}
			set
			{
				if ((this._ReadDate != value))
				{
					this.OnReadDateChanging(value);
					this.SendPropertyChanging();
					this._ReadDate = value;
					this.SendPropertyChanged("ReadDate");
					this.OnReadDateChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ReadPersonName", DbType="VarChar(50) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string ReadPersonName
		{
			get
			{
				return this._ReadPersonName;
			}
			set
			{
				if ((this._ReadPersonName != value))
				{
					this.OnReadPersonNameChanging(value);
					this.SendPropertyChanging();
					this._ReadPersonName = value;
					this.SendPropertyChanged("ReadPersonName");
					this.OnReadPersonNameChanged();
				}
			}
		}
		
		/// <summary>
		/// ThisKey ties the reference to ArchivesID. IsForeignKey marks this side as the one
		/// holding the key, so the setter below copies the document's ID into it.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="App_Archives_Document_App_Archives_ReadLog", Storage="_App_Archives_Document", ThisKey="ArchivesID", IsForeignKey=true)]
		public App_Archives_Document App_Archives_Document
		{
			get
			{
				return this._App_Archives_Document.Entity;
			}
			set
			{
				App_Archives_Document previousValue = this._App_Archives_Document.Entity;
				// The setter runs when the value differs, or when nothing was ever loaded or
				// assigned. So even a first assignment of null on a new log runs: it sets
				// ArchivesID to Guid.Empty and marks the reference assigned, after which the
				// ArchivesID setter throws on any change.
				if (((previousValue != value) 
							|| (this._App_Archives_Document.HasLoadedOrAssignedValue == false)))
				{
					// Announced once, before either side of the link is touched, so the tracker
					// keeps this log's original state.
					this.SendPropertyChanging();
					// The reference is cleared before Remove. The detach callback then sets this
					// reference to null, finds it already null and assigned, and returns without
					// running this body again.
					if ((previousValue != null))
					{
						this._App_Archives_Document.Entity = null;
						previousValue.App_Archives_ReadLog.Remove(this);
					}
					// Assigned before Add for the same reason. The attach callback sets this
					// reference to the same document, the condition above is false, and the setter
					// does not recurse.
					this._App_Archives_Document.Entity = value;
					if ((value != null))
					{
						value.App_Archives_ReadLog.Add(this);
						// Written to the field rather than through the ArchivesID setter, which
						// would now throw because the reference has a value.
						this._ArchivesID = value.ID;
					}
					else
					{
						// Detaching from every document leaves the key at Guid.Empty, not at the
						// old document's ID.
						this._ArchivesID = default(System.Guid);
					}
					this.SendPropertyChanged("App_Archives_Document");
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
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.App_Archives_Document")]
	public partial class App_Archives_Document : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// Shared for the same reason as in the directory class: the tracker needs no property name
		/// on PropertyChanging.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// Assigned by the caller before insert, since no database generation is declared. Read
		/// logs and modify logs use it as their ArchivesID.
		/// </summary>
		private System.Guid _ID;
		
		/// <summary>
		/// Foreign key to the directory's ID. It is kept in step by the App_Archives_Directory
		/// setter and locked against direct change once that reference has a value.
		/// </summary>
		private System.Guid _DirID;
		
		private string _Title;
		
		private string _ThemeWord;
		
		private string _ArchivesWord;
		
		private string _ArchivesNumber;
		
		private string _ArchivesUnit;
		
		private System.DateTime _PDate;
		
		private string _Content;
		
		private string _ContentText;
		
		/// <summary>
		/// Each of these three sets is matched on its children's ArchivesID column.
		/// </summary>
		private EntitySet<App_Archives_ReadLog> _App_Archives_ReadLog;
		
		private EntitySet<App_Archives_ModifyLog> _App_Archives_ModifyLog;
		
		private EntitySet<App_Archives_Purview> _App_Archives_Purview;
		
		private EntityRef<App_Archives_Directory> _App_Archives_Directory;

    #region 可扩展性方法定义
    partial void OnLoaded();
    partial void OnValidate(System.Data.Linq.ChangeAction action);
    partial void OnCreated();
    partial void OnIDChanging(System.Guid value);
    partial void OnIDChanged();
    partial void OnDirIDChanging(System.Guid value);
    partial void OnDirIDChanged();
    partial void OnTitleChanging(string value);
    partial void OnTitleChanged();
    partial void OnThemeWordChanging(string value);
    partial void OnThemeWordChanged();
    partial void OnArchivesWordChanging(string value);
    partial void OnArchivesWordChanged();
    partial void OnArchivesNumberChanging(string value);
    partial void OnArchivesNumberChanged();
    partial void OnArchivesUnitChanging(string value);
    partial void OnArchivesUnitChanged();
    partial void OnPDateChanging(System.DateTime value);
    partial void OnPDateChanged();
    partial void OnContentChanging(string value);
    partial void OnContentChanged();
    partial void OnContentTextChanging(string value);
    partial void OnContentTextChanged();
    #endregion
		
		public App_Archives_Document()
		{
			// Each set gets its own attach and detach pair, so adding a read log, modify log or
			// purview row to a document points that row's document reference, and its ArchivesID,
			// at this document.
			this._App_Archives_ReadLog = new EntitySet<App_Archives_ReadLog>(new Action<App_Archives_ReadLog>(this.attach_App_Archives_ReadLog), new Action<App_Archives_ReadLog>(this.detach_App_Archives_ReadLog));
			this._App_Archives_ModifyLog = new EntitySet<App_Archives_ModifyLog>(new Action<App_Archives_ModifyLog>(this.attach_App_Archives_ModifyLog), new Action<App_Archives_ModifyLog>(this.detach_App_Archives_ModifyLog));
			this._App_Archives_Purview = new EntitySet<App_Archives_Purview>(new Action<App_Archives_Purview>(this.attach_App_Archives_Purview), new Action<App_Archives_Purview>(this.detach_App_Archives_Purview));
			// The directory reference starts unloaded, which is what lets DirID be set directly on
			// a new document before any directory is assigned.
			this._App_Archives_Directory = default(EntityRef<App_Archives_Directory>);
			OnCreated();
		}
		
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
					this.OnIDChanging(value);
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
					this.OnIDChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DirID", DbType="UniqueIdentifier NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public System.Guid DirID
		{
			get
			{
				return this._DirID;
			}
			set
			{
				if ((this._DirID != value))
				{
					// Example: after doc.App_Archives_Directory = dir, an assignment to doc.DirID
					// with another Guid throws ForeignKeyReferenceAlreadyHasValueException; moving
					// the document means assigning another directory to the reference.
					if (this._App_Archives_Directory.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnDirIDChanging(value);
					this.SendPropertyChanging();
					this._DirID = value;
					this.SendPropertyChanged("DirID");
					this.OnDirIDChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Title", DbType="VarChar(500) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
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
					this.OnTitleChanging(value);
					this.SendPropertyChanging();
					this._Title = value;
					this.SendPropertyChanged("Title");
					this.OnTitleChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ThemeWord", DbType="VarChar(500) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string ThemeWord
		{
			get
			{
				return this._ThemeWord;
			}
			set
			{
				if ((this._ThemeWord != value))
				{
					this.OnThemeWordChanging(value);
					this.SendPropertyChanging();
					this._ThemeWord = value;
					this.SendPropertyChanged("ThemeWord");
					this.OnThemeWordChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ArchivesWord", DbType="VarChar(500) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string ArchivesWord
		{
			get
			{
				return this._ArchivesWord;
			}
			set
			{
				if ((this._ArchivesWord != value))
				{
					this.OnArchivesWordChanging(value);
					this.SendPropertyChanging();
					this._ArchivesWord = value;
					this.SendPropertyChanged("ArchivesWord");
					this.OnArchivesWordChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ArchivesNumber", DbType="VarChar(500) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string ArchivesNumber
		{
			get
			{
				return this._ArchivesNumber;
			}
			set
			{
				if ((this._ArchivesNumber != value))
				{
					this.OnArchivesNumberChanging(value);
					this.SendPropertyChanging();
					this._ArchivesNumber = value;
					this.SendPropertyChanged("ArchivesNumber");
					this.OnArchivesNumberChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ArchivesUnit", DbType="VarChar(500) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string ArchivesUnit
		{
			get
			{
				return this._ArchivesUnit;
			}
			set
			{
				if ((this._ArchivesUnit != value))
				{
					this.OnArchivesUnitChanging(value);
					this.SendPropertyChanging();
					this._ArchivesUnit = value;
					this.SendPropertyChanged("ArchivesUnit");
					this.OnArchivesUnitChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PDate", DbType="DateTime NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public System.DateTime PDate
		{
			get
			{
				return this._PDate;
			}
			set
			{
				if ((this._PDate != value))
				{
					this.OnPDateChanging(value);
					this.SendPropertyChanging();
					this._PDate = value;
					this.SendPropertyChanged("PDate");
					this.OnPDateChanged();
				}
			}
		}
		
		/// <summary>
		/// SQL Server cannot compare text columns with =, so leaving Content and ContentText out of
		/// update checks keeps the generated UPDATE valid.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Content", DbType="Text NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string Content
		{
			get
			{
				return this._Content;
			}
			set
			{
				if ((this._Content != value))
				{
					this.OnContentChanging(value);
					this.SendPropertyChanging();
					this._Content = value;
					this.SendPropertyChanged("Content");
					this.OnContentChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ContentText", DbType="Text NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string ContentText
		{
			get
			{
				return this._ContentText;
			}
			set
			{
				if ((this._ContentText != value))
				{
					this.OnContentTextChanging(value);
					this.SendPropertyChanging();
					this._ContentText = value;
					this.SendPropertyChanged("ContentText");
					this.OnContentTextChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="App_Archives_Document_App_Archives_ReadLog", Storage="_App_Archives_ReadLog", OtherKey="ArchivesID")]
		public EntitySet<App_Archives_ReadLog> App_Archives_ReadLog
		{
			get
			{
				return this._App_Archives_ReadLog;
			}
			set
			{
				// Replaces the read logs. Logs dropped from the set pass through
				// detach_App_Archives_ReadLog, which resets their ArchivesID to Guid.Empty.
				this._App_Archives_ReadLog.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="App_Archives_Document_App_Archives_ModifyLog", Storage="_App_Archives_ModifyLog", OtherKey="ArchivesID")]
		public EntitySet<App_Archives_ModifyLog> App_Archives_ModifyLog
		{
			get
			{
				return this._App_Archives_ModifyLog;
			}
			set
			{
				this._App_Archives_ModifyLog.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="App_Archives_Document_App_Archives_Purview", Storage="_App_Archives_Purview", OtherKey="ArchivesID")]
		public EntitySet<App_Archives_Purview> App_Archives_Purview
		{
			get
			{
				return this._App_Archives_Purview;
			}
			set
			{
				this._App_Archives_Purview.Assign(value);
			}
		}
		
		/// <summary>
		/// The child side of the directory link, with DirID as the key that this document holds.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="App_Archives_Directory_App_Archives_Document", Storage="_App_Archives_Directory", ThisKey="DirID", IsForeignKey=true)]
		public App_Archives_Directory App_Archives_Directory
		{
			get
			{
				return this._App_Archives_Directory.Entity;
			}
			set
			{
				App_Archives_Directory previousValue = this._App_Archives_Directory.Entity;
				// A null assigned to a document that never had a directory still runs the body,
				// setting DirID to Guid.Empty and marking the reference assigned.
				if (((previousValue != value) 
							|| (this._App_Archives_Directory.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._App_Archives_Directory.Entity = null;
						// Clearing the reference first means the detach callback, which sets this
						// reference to null, changes nothing and ends the recursion.
						previousValue.App_Archives_Document.Remove(this);
					}
					this._App_Archives_Directory.Entity = value;
					if ((value != null))
					{
						// The attach callback reassigns this same directory, finds it unchanged,
						// and stops there.
						value.App_Archives_Document.Add(this);
						// Copies the key into the field directly, because the DirID setter throws
						// once the reference has a value.
						this._DirID = value.ID;
					}
					else
					{
						this._DirID = default(System.Guid);
					}
					this.SendPropertyChanged("App_Archives_Directory");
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
		
		/// <summary>
		/// Called by the read log set on Add. The log's setter moves the log out of any earlier
		/// document's set and copies this document's ID into the log's ArchivesID.
		/// </summary>
		private void attach_App_Archives_ReadLog(App_Archives_ReadLog entity)
		{
			this.SendPropertyChanging();
			entity.App_Archives_Document = this;
		}
		
		/// <summary>
		/// Called on Remove. Nulling the log's reference resets its ArchivesID to Guid.Empty, while
		/// the row stays tracked by the context.
		/// </summary>
		private void detach_App_Archives_ReadLog(App_Archives_ReadLog entity)
		{
			this.SendPropertyChanging();
			entity.App_Archives_Document = null;
		}
		
		/// <summary>
		/// Same two-sided update as for read logs, applied to the modify log set.
		/// </summary>
		private void attach_App_Archives_ModifyLog(App_Archives_ModifyLog entity)
		{
			this.SendPropertyChanging();
			entity.App_Archives_Document = this;
		}
		
		private void detach_App_Archives_ModifyLog(App_Archives_ModifyLog entity)
		{
			this.SendPropertyChanging();
			entity.App_Archives_Document = null;
		}
		
		/// <summary>
		/// Sets the purview row's document reference through the App_Archives_Purview class's own
		/// setter, so this document's set and that row stay consistent.
		/// </summary>
		private void attach_App_Archives_Purview(App_Archives_Purview entity)
		{
			this.SendPropertyChanging();
			entity.App_Archives_Document = this;
		}
		
		private void detach_App_Archives_Purview(App_Archives_Purview entity)
		{
			this.SendPropertyChanging();
			entity.App_Archives_Document = null;
		}
	}
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.App_Archives_ModifyLog")]
	public partial class App_Archives_ModifyLog : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// The key is composite, as in the read log: ArchivesID, UserID and ModifiedDate together
		/// identify one modification.
		/// </summary>
		private System.Guid _ArchivesID;
		
		private System.Guid _UserID;
		
		private System.DateTime _ModifiedDate;
		
		private string _ModifiedPersonName;
		
		private EntityRef<App_Archives_Document> _App_Archives_Document;

    #region 可扩展性方法定义
    partial void OnLoaded();
    partial void OnValidate(System.Data.Linq.ChangeAction action);
    partial void OnCreated();
    partial void OnArchivesIDChanging(System.Guid value);
    partial void OnArchivesIDChanged();
    partial void OnUserIDChanging(System.Guid value);
    partial void OnUserIDChanged();
    partial void OnModifiedDateChanging(System.DateTime value);
    partial void OnModifiedDateChanged();
    partial void OnModifiedPersonNameChanging(string value);
    partial void OnModifiedPersonNameChanged();
    #endregion
		
		public App_Archives_ModifyLog()
		{
			// Unloaded until a document is loaded or assigned. Until then, ArchivesID can be set
			// directly.
			this._App_Archives_Document = default(EntityRef<App_Archives_Document>);
			OnCreated();
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ArchivesID", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
		public System.Guid ArchivesID
		{
			get
			{
				return this._ArchivesID;
			}
			set
			{
				if ((this._ArchivesID != value))
				{
					// The same lock as in the read log: once a document is linked, ArchivesID can
					// only follow that document's ID.
					if (this._App_Archives_Document.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnArchivesIDChanging(value);
					this.SendPropertyChanging();
					this._ArchivesID = value;
					this.SendPropertyChanged("ArchivesID");
					this.OnArchivesIDChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserID", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
		public System.Guid UserID
		{
			get
			{
				return this._UserID;
			}
			set
			{
				if ((this._UserID != value))
				{
					this.OnUserIDChanging(value);
					this.SendPropertyChanging();
					this._UserID = value;
					this.SendPropertyChanged("UserID");
					this.OnUserIDChanged();
				}
			}
		}
		
		/// <summary>
		/// Being part of the key, two modifications by one user of one document must not share a
		/// ModifiedDate, and the value is subject to datetime rounding in storage.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ModifiedDate", DbType="DateTime NOT NULL", IsPrimaryKey=true)]
		public System.DateTime ModifiedDate
		{
			get
			{
				return this._ModifiedDate;
			}
			set
			{
				if ((this._ModifiedDate != value))
				{
					this.OnModifiedDateChanging(value);
					this.SendPropertyChanging();
					this._ModifiedDate = value;
					this.SendPropertyChanged("ModifiedDate");
					this.OnModifiedDateChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ModifiedPersonName", DbType="VarChar(50) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string ModifiedPersonName
		{
			get
			{
				return this._ModifiedPersonName;
			}
			set
			{
				if ((this._ModifiedPersonName != value))
				{
					this.OnModifiedPersonNameChanging(value);
					this.SendPropertyChanging();
					this._ModifiedPersonName = value;
					this.SendPropertyChanged("ModifiedPersonName");
					this.OnModifiedPersonNameChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="App_Archives_Document_App_Archives_ModifyLog", Storage="_App_Archives_Document", ThisKey="ArchivesID", IsForeignKey=true)]
		public App_Archives_Document App_Archives_Document
		{
			get
			{
				return this._App_Archives_Document.Entity;
			}
			set
			{
				App_Archives_Document previousValue = this._App_Archives_Document.Entity;
				// True when the document changes, or on the first assignment of any value,
				// including null.
				if (((previousValue != value) 
							|| (this._App_Archives_Document.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// Clearing first lets the detach callback, run by Remove, return at once
						// instead of re-entering this setter.
						this._App_Archives_Document.Entity = null;
						previousValue.App_Archives_ModifyLog.Remove(this);
					}
					this._App_Archives_Document.Entity = value;
					if ((value != null))
					{
						// Add runs attach_App_Archives_ModifyLog, which reassigns this same
						// document and stops because nothing differs.
						value.App_Archives_ModifyLog.Add(this);
						// Bypasses the ArchivesID setter and its events. Only the
						// App_Archives_Document notification below reports this change.
						this._ArchivesID = value.ID;
					}
					else
					{
						this._ArchivesID = default(System.Guid);
					}
					this.SendPropertyChanged("App_Archives_Document");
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
		
		/// <summary>
		/// PropertyChanged fires only after the field holds the new value, so handlers read the
		/// updated state.
		/// </summary>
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
