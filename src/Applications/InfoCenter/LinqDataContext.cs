/*
 * Maps the JALSALIAApplication database for LINQ to SQL. DataClassesDataContext exposes queryable
 * tables, and the App_Info_Directory, App_Info_ReadLog and App_Info_Document classes bind each
 * property to a column through attributes. A directory holds many documents linked by DirID, and a
 * document holds many read-log rows linked by InfoID. Both sides of each link stay in step through
 * EntitySet attach and detach callbacks on the parent and the reference setter on the child. Each
 * column setter raises PropertyChanging before writing its field, so the context can capture the
 * old value, then raises PropertyChanged after.
 */
namespace Applications.InfoCenter {
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="JALSALIAApplication")]
	internal partial class DataClassesDataContext : System.Data.Linq.DataContext {
		
		/// <summary>
		/// One attribute-based mapping, built once and shared by every context whose constructor
		/// doesn't supply its own MappingSource.
		/// </summary>
		private static MappingSource mappingSource = new AttributeMappingSource();

		#region Extensibility Method Definitions
		/// <summary>
		/// Partial hook called by every constructor. If no other part of this partial class
		/// implements it, the compiler removes the calls.
		/// </summary>
		partial void OnCreated();
		#endregion

		/// <summary>
		/// Reads the JALSALIAApplicationConnectionString entry from configuration. If that entry is
		/// missing, the indexer yields null and the .ConnectionString access throws
		/// NullReferenceException before the base constructor runs.
		/// </summary>
		public DataClassesDataContext() : 
				base(global::System.Configuration.ConfigurationManager.ConnectionStrings["JALSALIAApplicationConnectionString"].ConnectionString, mappingSource) {
			OnCreated();
		}
		
		/// <summary>
		/// Uses the given connection string instead of configuration, together with the shared
		/// attribute mapping.
		/// </summary>
		public DataClassesDataContext(string connection) : 
				base(connection, mappingSource) {
			OnCreated();
		}
		
		/// <summary>
		/// Uses a connection object the caller already created.
		/// </summary>
		public DataClassesDataContext(System.Data.IDbConnection connection) : 
				base(connection, mappingSource) {
			OnCreated();
		}
		
		/// <summary>
		/// This overload and the next let a caller replace the shared attribute mapping with
		/// another MappingSource.
		/// </summary>
		public DataClassesDataContext(string connection, MappingSource mappingSource) : 
				base(connection, mappingSource) {
			OnCreated();
		}
		
		public DataClassesDataContext(System.Data.IDbConnection connection, MappingSource mappingSource) : 
				base(connection, mappingSource) {
			OnCreated();
		}
		
		/// <summary>
		/// Each table property calls GetTable for its entity type. Queries composed on the returned
		/// table run only when they are enumerated or when a method such as First forces them.
		/// </summary>
		public System.Data.Linq.Table<App_Info_Directory> App_Info_Directory {
			get {
				return this.GetTable<App_Info_Directory>();
			}
		}
		
		public System.Data.Linq.Table<App_Info_ReadLog> App_Info_ReadLog {
			get {
				return this.GetTable<App_Info_ReadLog>();
			}
		}
		
		public System.Data.Linq.Table<App_Info_Document> App_Info_Document {
			get {
				return this.GetTable<App_Info_Document>();
			}
		}
		
		public System.Data.Linq.Table<App_Info_ModifyLog> App_Info_ModifyLog {
			get {
				return this.GetTable<App_Info_ModifyLog>();
			}
		}

		public System.Data.Linq.Table<App_Info_Purview> App_Info_Purview
		{
			get
			{
				return this.GetTable<App_Info_Purview>();
			}
		}
	}
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.App_Info_Directory")]
    public partial class App_Info_Directory : INotifyPropertyChanging, INotifyPropertyChanged
    {
		
		/// <summary>
		/// One instance shared by all directories, carrying an empty property name.
		/// PropertyChanging handlers therefore learn only that some property of the sender is about
		/// to change, not which one.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private System.Guid _ID;
		
		private string _ParentID;
		
		private string _Title;
		
		private string _Code;
		
		private string _ChildDirAppend;
		
		private string _DirManage;
		
		private string _DirRead;
		
		private string _DocRelease;
		
		private int _Taxis;
		
		/// <summary>
		/// Documents whose DirID equals this directory's ID.
		/// </summary>
		private EntitySet<App_Info_Document> _App_Info_Document;

		#region Extensibility Method Definitions
		/// <summary>
		/// Each OnXChanging hook receives the incoming value before the field changes, and
		/// OnXChanged runs after. Both compile away unless another part of the partial class
		/// implements them.
		/// </summary>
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

		/// <summary>
		/// Wires the document set so that adding or removing a document also sets or clears that
		/// document's App_Info_Directory back-reference.
		/// </summary>
		public App_Info_Directory()
		{
			this._App_Info_Document = new EntitySet<App_Info_Document>(new Action<App_Info_Document>(this.attach_App_Info_Document), new Action<App_Info_Document>(this.detach_App_Info_Document));
		}
		
		/// <summary>
		/// Primary key. The context uses it for object identity, so two queries returning the same
		/// ID yield the same tracked object.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
		public System.Guid ID {
			get {
				return this._ID;
			}
			set {
				// Assigning the current value again does nothing: no hooks, no events, no tracked
				// change. SendPropertyChanging must run while the field still holds the old value,
				// so the change tracker can record the original.
				if ((this._ID != value)) {
					this.OnIDChanging(value);
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
					this.OnIDChanged();
				}
			}
		}
		
		/// <summary>
		/// UpdateCheck.Never leaves this column out of optimistic-concurrency checks, so an update
		/// is not rejected when another writer changed it in the meantime. CanBeNull=false mirrors
		/// the NOT NULL column, which refuses a null on submit.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ParentID", DbType="VarChar(MAX) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string ParentID {
			get {
				return this._ParentID;
			}
			set {
				// String != compares contents, so assigning an equal string held in a different
				// instance counts as no change.
				if ((this._ParentID != value)) {
					this.OnParentIDChanging(value);
					this.SendPropertyChanging();
					this._ParentID = value;
					this.SendPropertyChanged("ParentID");
					this.OnParentIDChanged();
				}
			}
		}
		
		/// <summary>
		/// Length is not checked here. Only the database's VarChar(500) limit applies when the row
		/// is submitted.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Title", DbType="VarChar(500) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string Title {
			get {
				return this._Title;
			}
			set {
				if ((this._Title != value)) {
					this.OnTitleChanging(value);
					this.SendPropertyChanging();
					this._Title = value;
					this.SendPropertyChanged("Title");
					this.OnTitleChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Code", DbType="VarChar(100) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string Code {
			get {
				return this._Code;
			}
			set {
				if ((this._Code != value)) {
					this.OnCodeChanging(value);
					this.SendPropertyChanging();
					this._Code = value;
					this.SendPropertyChanged("Code");
					this.OnCodeChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ChildDirAppend", DbType="VarChar(MAX) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string ChildDirAppend {
			get {
				return this._ChildDirAppend;
			}
			set {
				if ((this._ChildDirAppend != value)) {
					this.OnChildDirAppendChanging(value);
					this.SendPropertyChanging();
					this._ChildDirAppend = value;
					this.SendPropertyChanged("ChildDirAppend");
					this.OnChildDirAppendChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DirManage", DbType="VarChar(MAX) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string DirManage {
			get {
				return this._DirManage;
			}
			set {
				if ((this._DirManage != value)) {
					this.OnDirManageChanging(value);
					this.SendPropertyChanging();
					this._DirManage = value;
					this.SendPropertyChanged("DirManage");
					this.OnDirManageChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DirRead", DbType="VarChar(MAX) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string DirRead {
			get {
				return this._DirRead;
			}
			set {
				if ((this._DirRead != value)) {
					this.OnDirReadChanging(value);
					this.SendPropertyChanging();
					this._DirRead = value;
					this.SendPropertyChanged("DirRead");
					this.OnDirReadChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DocRelease", DbType="VarChar(MAX) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string DocRelease {
			get {
				return this._DocRelease;
			}
			set {
				if ((this._DocRelease != value)) {
					this.OnDocReleaseChanging(value);
					this.SendPropertyChanging();
					this._DocRelease = value;
					this.SendPropertyChanged("DocRelease");
					this.OnDocReleaseChanged();
				}
			}
		}
		
		/// <summary>
		/// Int NOT NULL maps to a non-nullable int, so a new directory that never sets Taxis is
		/// submitted with 0.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Taxis", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public int Taxis {
			get {
				return this._Taxis;
			}
			set {
				if ((this._Taxis != value)) {
					this.OnTaxisChanging(value);
					this.SendPropertyChanging();
					this._Taxis = value;
					this.SendPropertyChanged("Taxis");
					this.OnTaxisChanged();
				}
			}
		}
		
		/// <summary>
		/// One-to-many side. OtherKey names DirID on App_Info_Document, and with no ThisKey given
		/// the match is made against this primary key, ID.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="App_Info_Directory_App_Info_Document", Storage="_App_Info_Document", OtherKey="DirID")]
		public EntitySet<App_Info_Document> App_Info_Document {
			get {
				return this._App_Info_Document;
			}
			set {
				// Assign replaces the set's contents with the given sequence. Entities leaving or
				// entering the set pass through the detach and attach callbacks below.
				this._App_Info_Document.Assign(value);
			}
		}

		#region INotifyPropertyChanging Members

		public event PropertyChangingEventHandler PropertyChanging;

		/// <summary>
		/// The null check skips raising the event when nobody, including a tracking context, has
		/// subscribed.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}

		#endregion INotifyPropertyChanging Members

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Unlike PropertyChanging, this allocates arguments that carry the property name, for
		/// example "Taxis" after the Taxis setter stores a new value.
		/// </summary>
		protected virtual void SendPropertyChanged( String propertyName )
		{
			if( PropertyChanged != null )
			{
				PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
			}
		}

		#endregion INotifyPropertyChanged Members

		/// <summary>
		/// Runs when a document enters this set. Assigning the back-reference goes through the
		/// document's App_Info_Directory setter, which also writes this ID into the document's
		/// DirID field. Example: adding a document to a directory whose ID is G leaves that
		/// document's DirID equal to G without the DirID setter ever running.
		/// </summary>
		private void attach_App_Info_Document(App_Info_Document entity)
		{
			this.SendPropertyChanging();
			entity.App_Info_Directory = this;
		}

		/// <summary>
		/// Runs when a document leaves this set. Clearing the back-reference makes the document's
		/// setter reset its DirID field to default(Guid).
		/// </summary>
		private void detach_App_Info_Document(App_Info_Document entity)
		{
			this.SendPropertyChanging();
			entity.App_Info_Directory = null;
		}
	}
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.App_Info_ReadLog")]
    public partial class App_Info_ReadLog : INotifyPropertyChanging, INotifyPropertyChanged
    {
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// InfoID, UserID and ReadDate are all marked IsPrimaryKey and form a composite key. One
		/// user can have several rows for the same document as long as their ReadDate values
		/// differ.
		/// </summary>
		private System.Guid _InfoID;
		
		private System.Guid _UserID;
		
		private System.DateTime _ReadDate;
		
		private string _ReadPersonName;
		
		/// <summary>
		/// Reference to the parent document matched through InfoID. default(EntityRef) in the
		/// constructor means nothing has been loaded or assigned yet.
		/// </summary>
		private EntityRef<App_Info_Document> _App_Info_Document;

		#region Extensibility Method Definitions
		partial void OnInfoIDChanging(System.Guid value);
		partial void OnInfoIDChanged();
		partial void OnUserIDChanging(System.Guid value);
		partial void OnUserIDChanged();
		partial void OnReadDateChanging(System.DateTime value);
		partial void OnReadDateChanged();
		partial void OnReadPersonNameChanging(string value);
		partial void OnReadPersonNameChanged();
		#endregion

		public App_Info_ReadLog()
		{
			this._App_Info_Document = default(EntityRef<App_Info_Document>);
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_InfoID", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
		public System.Guid InfoID {
			get {
				return this._InfoID;
			}
			set {
				// Once the document reference has been loaded or assigned, changing the key
				// directly throws ForeignKeyReferenceAlreadyHasValueException, because the key and
				// the reference would disagree. Assign App_Info_Document instead, which rewrites
				// _InfoID itself.
				if ((this._InfoID != value)) {
					if (this._App_Info_Document.HasLoadedOrAssignedValue) {
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnInfoIDChanging(value);
					this.SendPropertyChanging();
					this._InfoID = value;
					this.SendPropertyChanged("InfoID");
					this.OnInfoIDChanged();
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
				// No association guards this key, so the setter accepts any new value. As an
				// identity member, though, changing it on a row the context already tracks makes
				// SubmitChanges throw.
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
		/// Part of the key. SQL Server DateTime stores only about 3.33 ms precision, so two reads
		/// whose times round to the same stored value share one key.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ReadDate", DbType="DateTime NOT NULL", IsPrimaryKey=true)]
		public System.DateTime ReadDate {
			get {
				return this._ReadDate;
			}
			set {
				if ((this._ReadDate != value)) {
					this.OnReadDateChanging(value);
					this.SendPropertyChanging();
					this._ReadDate = value;
					this.SendPropertyChanged("ReadDate");
					this.OnReadDateChanged();
				}
			}
		}
		
		/// <summary>
		/// Not part of the key and excluded from concurrency checks. The column holds at most 50
		/// characters.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ReadPersonName", DbType="VarChar(50) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string ReadPersonName {
			get {
				return this._ReadPersonName;
			}
			set {
				if ((this._ReadPersonName != value)) {
					this.OnReadPersonNameChanging(value);
					this.SendPropertyChanging();
					this._ReadPersonName = value;
					this.SendPropertyChanged("ReadPersonName");
					this.OnReadPersonNameChanged();
				}
			}
		}
		
		/// <summary>
		/// Foreign-key side of the document link. ThisKey InfoID holds the parent document's ID,
		/// and the setter below keeps that key and both ends of the link consistent.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="App_Info_Document_App_Info_ReadLog", Storage="_App_Info_Document", ThisKey="InfoID", IsForeignKey=true)]
		public App_Info_Document App_Info_Document {
			get {
				return this._App_Info_Document.Entity;
			}
			set {
				App_Info_Document previousValue = this._App_Info_Document.Entity;
				// The body runs when the target changes or when the reference was never loaded or
				// assigned. So even assigning null on a fresh row marks the reference as assigned,
				// after which the InfoID setter refuses changes.
				if (((previousValue != value) 
							|| (this._App_Info_Document.HasLoadedOrAssignedValue == false))) {
					this.SendPropertyChanging();
					if ((previousValue != null)) {
						// Clearing the entity before Remove matters. Remove triggers the old
						// document's detach callback, which sets this property to null again. With
						// the entity already null and marked assigned, that nested call fails the
						// check above and does nothing.
						this._App_Info_Document.Entity = null;
						previousValue.App_Info_ReadLog.Remove(this);
					}
					this._App_Info_Document.Entity = value;
					if ((value != null)) {
						// Add triggers the new document's attach callback, which assigns this same
						// value back. Because the value is already stored and marked assigned,
						// that nested call is skipped.
						value.App_Info_ReadLog.Add(this);
						// Writes the field rather than the InfoID property, so the property's
						// foreign-key guard cannot throw. Example: assigning a document whose ID
						// is G sets InfoID to G; assigning null sets it to default(Guid).
						this._InfoID = value.ID;
					}
					else {
						this._InfoID = default(System.Guid);
					}
					this.SendPropertyChanged("App_Info_Document");
				}
			}
		}

		#region INotifyPropertyChanging Members

		public event PropertyChangingEventHandler PropertyChanging;

		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}

		#endregion INotifyPropertyChanging Members

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void SendPropertyChanged( String propertyName )
		{
			if( PropertyChanged != null )
			{
				PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
			}
		}

		#endregion INotifyPropertyChanged Members
	}

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.App_Info_Document")]
    public partial class App_Info_Document : INotifyPropertyChanging, INotifyPropertyChanged
    {
		
		/// <summary>
		/// Same shared empty-name arguments as in the other entities.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private System.Guid _ID;
		
		private System.Guid _DirID;
		
		private string _Title;
		
		private string _Content;
		
		private string _author;
		
		private System.Guid _promulgator;
		
		private string _Index;
		
		private System.DateTime _PDate;
		
		private System.DateTime _DisabledDate;
		
		private string _Source;
		
		private string _SaveLocus;
		
		private string _promulgatorName;
		
		private string _ContentText;
		
		private string _TextType;
		
		/// <summary>
		/// The three child sets are matched on their rows' InfoID against this document's ID. The
		/// single parent reference below is matched through DirID.
		/// </summary>
		private EntitySet<App_Info_ReadLog> _App_Info_ReadLog;
		
		private EntitySet<App_Info_ModifyLog> _App_Info_ModifyLog;

        private EntitySet<App_Info_Purview> _App_Info_Purview;

		private EntityRef<App_Info_Directory> _App_Info_Directory;

		#region Extensibility Method Definitions
		partial void OnIDChanging(System.Guid value);
		partial void OnIDChanged();
		partial void OnDirIDChanging(System.Guid value);
		partial void OnDirIDChanged();
		partial void OnTitleChanging(string value);
		partial void OnTitleChanged();
		partial void OnContentChanging(string value);
		partial void OnContentChanged();
		partial void OnauthorChanging(string value);
		partial void OnauthorChanged();
		partial void OnpromulgatorChanging(System.Guid value);
		partial void OnpromulgatorChanged();
		partial void OnIndexChanging(string value);
		partial void OnIndexChanged();
		partial void OnPDateChanging(System.DateTime value);
		partial void OnPDateChanged();
		partial void OnDisabledDateChanging(System.DateTime value);
		partial void OnDisabledDateChanged();
		partial void OnSourceChanging(string value);
		partial void OnSourceChanged();
		partial void OnSaveLocusChanging(string value);
		partial void OnSaveLocusChanged();
		partial void OnpromulgatorNameChanging(string value);
		partial void OnpromulgatorNameChanged();
		partial void OnContentTextChanging(string value);
		partial void OnContentTextChanged();
		partial void OnTextTypeChanging(string value);
		partial void OnTextTypeChanged();
		#endregion

		/// <summary>
		/// Wires each child set's callbacks so membership changes also update the child's
		/// App_Info_Document reference. The parent reference starts as neither loaded nor assigned.
		/// </summary>
		public App_Info_Document()
		{
			this._App_Info_ReadLog = new EntitySet<App_Info_ReadLog>(new Action<App_Info_ReadLog>(this.attach_App_Info_ReadLog), new Action<App_Info_ReadLog>(this.detach_App_Info_ReadLog));
			this._App_Info_ModifyLog = new EntitySet<App_Info_ModifyLog>(new Action<App_Info_ModifyLog>(this.attach_App_Info_ModifyLog), new Action<App_Info_ModifyLog>(this.detach_App_Info_ModifyLog));
            this._App_Info_Purview = new EntitySet<App_Info_Purview>(new Action<App_Info_Purview>(this.attach_App_Info_Purview), new Action<App_Info_Purview>(this.detach_App_Info_Purview));
            this._App_Info_Directory = default(EntityRef<App_Info_Directory>);
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
		public System.Guid ID {
			get {
				return this._ID;
			}
			set {
				if ((this._ID != value)) {
					this.OnIDChanging(value);
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
					this.OnIDChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DirID", DbType="UniqueIdentifier NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public System.Guid DirID {
			get {
				return this._DirID;
			}
			set {
				if ((this._DirID != value)) {
					// Same rule as InfoID on the read log. After the directory reference is set,
					// DirID can only change by assigning App_Info_Directory, which rewrites _DirID
					// itself.
					if (this._App_Info_Directory.HasLoadedOrAssignedValue) {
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
		public string Title {
			get {
				return this._Title;
			}
			set {
				if ((this._Title != value)) {
					this.OnTitleChanging(value);
					this.SendPropertyChanging();
					this._Title = value;
					this.SendPropertyChanged("Title");
					this.OnTitleChanged();
				}
			}
		}
		
		/// <summary>
		/// SQL Server cannot compare Text values with =, so this column has to stay out of the
		/// concurrency checks that UpdateCheck.Never disables.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Content", DbType="Text NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string Content {
			get {
				return this._Content;
			}
			set {
				if ((this._Content != value)) {
					this.OnContentChanging(value);
					this.SendPropertyChanging();
					this._Content = value;
					this.SendPropertyChanged("Content");
					this.OnContentChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_author", DbType="VarChar(100) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string author {
			get {
				return this._author;
			}
			set {
				if ((this._author != value)) {
					this.OnauthorChanging(value);
					this.SendPropertyChanging();
					this._author = value;
					this.SendPropertyChanged("author");
					this.OnauthorChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_promulgator", DbType="UniqueIdentifier NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public System.Guid promulgator {
			get {
				return this._promulgator;
			}
			set {
				if ((this._promulgator != value)) {
					this.OnpromulgatorChanging(value);
					this.SendPropertyChanging();
					this._promulgator = value;
					this.SendPropertyChanged("promulgator");
					this.OnpromulgatorChanged();
				}
			}
		}
		
		/// <summary>
		/// Name="[Index]" brackets the column name because INDEX is a reserved word in SQL Server.
		/// Unbracketed, the generated SQL would not parse.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name="[Index]", Storage="_Index", DbType="VarChar(500) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string Index {
			get {
				return this._Index;
			}
			set {
				if ((this._Index != value)) {
					this.OnIndexChanging(value);
					this.SendPropertyChanging();
					this._Index = value;
					this.SendPropertyChanged("Index");
					this.OnIndexChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PDate", DbType="DateTime NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public System.DateTime PDate {
			get {
				return this._PDate;
			}
			set {
				if ((this._PDate != value)) {
					this.OnPDateChanging(value);
					this.SendPropertyChanging();
					this._PDate = value;
					this.SendPropertyChanged("PDate");
					this.OnPDateChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DisabledDate", DbType="DateTime NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public System.DateTime DisabledDate {
			get {
				return this._DisabledDate;
			}
			set {
				if ((this._DisabledDate != value)) {
					this.OnDisabledDateChanging(value);
					this.SendPropertyChanging();
					this._DisabledDate = value;
					this.SendPropertyChanged("DisabledDate");
					this.OnDisabledDateChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Source", DbType="VarChar(500) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string Source {
			get {
				return this._Source;
			}
			set {
				if ((this._Source != value)) {
					this.OnSourceChanging(value);
					this.SendPropertyChanging();
					this._Source = value;
					this.SendPropertyChanged("Source");
					this.OnSourceChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SaveLocus", DbType="VarChar(500) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string SaveLocus {
			get {
				return this._SaveLocus;
			}
			set {
				if ((this._SaveLocus != value)) {
					this.OnSaveLocusChanging(value);
					this.SendPropertyChanging();
					this._SaveLocus = value;
					this.SendPropertyChanged("SaveLocus");
					this.OnSaveLocusChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_promulgatorName", DbType="VarChar(50) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string promulgatorName {
			get {
				return this._promulgatorName;
			}
			set {
				if ((this._promulgatorName != value)) {
					this.OnpromulgatorNameChanging(value);
					this.SendPropertyChanging();
					this._promulgatorName = value;
					this.SendPropertyChanged("promulgatorName");
					this.OnpromulgatorNameChanged();
				}
			}
		}
		
		/// <summary>
		/// Another Text NOT NULL column, so the same no-comparison rule as Content applies.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ContentText", DbType="Text NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string ContentText {
			get {
				return this._ContentText;
			}
			set {
				if ((this._ContentText != value)) {
					this.OnContentTextChanging(value);
					this.SendPropertyChanging();
					this._ContentText = value;
					this.SendPropertyChanged("ContentText");
					this.OnContentTextChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TextType", DbType="VarChar(50) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string TextType {
			get {
				return this._TextType;
			}
			set {
				if ((this._TextType != value)) {
					this.OnTextTypeChanging(value);
					this.SendPropertyChanging();
					this._TextType = value;
					this.SendPropertyChanged("TextType");
					this.OnTextTypeChanged();
				}
			}
		}
		
		/// <summary>
		/// Read-log rows whose InfoID equals this ID. This is the collection that
		/// App_Info_ReadLog's reference setter adds to and removes from.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="App_Info_Document_App_Info_ReadLog", Storage="_App_Info_ReadLog", OtherKey="InfoID")]
		public EntitySet<App_Info_ReadLog> App_Info_ReadLog {
			get {
				return this._App_Info_ReadLog;
			}
			set {
				this._App_Info_ReadLog.Assign(value);
			}
		}
		
		/// <summary>
		/// Rows matched by their InfoID against this document's ID, kept in step by
		/// attach_App_Info_ModifyLog and detach_App_Info_ModifyLog.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="App_Info_Document_App_Info_ModifyLog", Storage="_App_Info_ModifyLog", OtherKey="InfoID")]
		public EntitySet<App_Info_ModifyLog> App_Info_ModifyLog {
			get {
				return this._App_Info_ModifyLog;
			}
			set {
				this._App_Info_ModifyLog.Assign(value);
			}
		}

        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="App_Info_Document_App_Info_Purview", Storage="_App_Info_Purview", OtherKey="InfoID")]
        public EntitySet<App_Info_Purview> App_Info_Purview
		{
			get
			{
                return this._App_Info_Purview;
			}
			set
			{
                this._App_Info_Purview.Assign(value);
			}
		}
		
		/// <summary>
		/// Foreign-key side of the directory link. The setter mirrors the one on App_Info_ReadLog:
		/// it leaves the old directory's set, joins the new one's, and copies the new directory's
		/// ID into _DirID.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="App_Info_Directory_App_Info_Document", Storage="_App_Info_Directory", ThisKey="DirID", IsForeignKey=true)]
		public App_Info_Directory App_Info_Directory {
			get {
				return this._App_Info_Directory.Entity;
			}
			set {
				App_Info_Directory previousValue = this._App_Info_Directory.Entity;
				if (((previousValue != value) 
							|| (this._App_Info_Directory.HasLoadedOrAssignedValue == false))) {
					this.SendPropertyChanging();
					if ((previousValue != null)) {
						// Nulling the entity first makes the detach callback that fires inside
						// Remove find nothing left to clear, so the nested assignment stops at the
						// check above.
						this._App_Info_Directory.Entity = null;
						previousValue.App_Info_Document.Remove(this);
					}
					this._App_Info_Directory.Entity = value;
					if ((value != null)) {
						value.App_Info_Document.Add(this);
						// Writes the field directly so the DirID guard cannot throw. Assigning
						// null resets it to default(Guid).
						this._DirID = value.ID;
					}
					else {
						this._DirID = default(System.Guid);
					}
					this.SendPropertyChanged("App_Info_Directory");
				}
			}
		}

		#region INotifyPropertyChanging Members

		public event PropertyChangingEventHandler PropertyChanging;

		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}

		#endregion INotifyPropertyChanging Members

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void SendPropertyChanged( String propertyName )
		{
			if( PropertyChanged != null )
			{
				PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
			}
		}

		#endregion INotifyPropertyChanged Members

		/// <summary>
		/// Called by the read-log set on Add. Pointing the row at this document also copies this ID
		/// into the row's InfoID.
		/// </summary>
		private void attach_App_Info_ReadLog(App_Info_ReadLog entity)
		{
			this.SendPropertyChanging();
			entity.App_Info_Document = this;
		}

		/// <summary>
		/// Called by the read-log set on Remove. The row's reference is cleared and its InfoID
		/// falls back to default(Guid).
		/// </summary>
		private void detach_App_Info_ReadLog(App_Info_ReadLog entity)
		{
			this.SendPropertyChanging();
			entity.App_Info_Document = null;
		}

		/// <summary>
		/// The modify-log and purview callbacks follow the same pattern: set the child's
		/// App_Info_Document to this document when it is added, and clear it when it is removed.
		/// </summary>
		private void attach_App_Info_ModifyLog(App_Info_ModifyLog entity)
		{
			this.SendPropertyChanging();
			entity.App_Info_Document = this;
		}

		private void detach_App_Info_ModifyLog(App_Info_ModifyLog entity)
		{
			this.SendPropertyChanging();
			entity.App_Info_Document = null;
		}

		private void attach_App_Info_Purview(App_Info_Purview entity)
		{
			this.SendPropertyChanging();
			entity.App_Info_Document = this;
		}

		private void detach_App_Info_Purview(App_Info_Purview entity)
		{
			this.SendPropertyChanging();
			entity.App_Info_Document = null;
		}
	}
}
#pragma warning restore 1591
