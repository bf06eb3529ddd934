/*
 * Maps an SMS database to LINQ to SQL. DataClassesDataContext exposes one Table<T> for each of
 * five entity classes, and each entity class maps one dbo table with one column per property.
 * Every setter compares the new value with the stored one, and only when they differ raises
 * PropertyChanging before writing the field and PropertyChanged after it; this is how the context
 * finds the rows to update on SubmitChanges. All column mappings come from attributes read through
 * one shared AttributeMappingSource, and no associations are declared, so columns of matching type
 * in different tables are not linked by the mapping.
 */
namespace Applications.SMS
{
    using System.Data.Linq;
    using System.Data.Linq.Mapping;
    using System.Data;
    using System.Linq.Expressions;
    using System.ComponentModel;
    using System;
    /// <summary>
    /// Name is the database name the mapping reports; the database actually reached is set by the
    /// connection each constructor receives.
    /// </summary>
    [global::System.Data.Linq.Mapping.DatabaseAttribute(Name="JALSALIAApplication")]
	public class DataClassesDataContext : System.Data.Linq.DataContext
	{
		
		/// <summary>
		/// A static mapping source shared by every context built without an explicit source, so all
		/// such instances work from the same attribute metadata.
		/// </summary>
		private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();
		
    /// <summary>
    /// Reads the connection string named JALSALIAApplicationConnectionString from application
    /// configuration. If that entry is missing, the indexer yields null and accessing
    /// ConnectionString throws before the context exists.
    /// </summary>
    public DataClassesDataContext() : 
    		base(global::System.Configuration.ConfigurationManager.ConnectionStrings["JALSALIAApplicationConnectionString"].ConnectionString, mappingSource)
    {
    }
		
    /// <summary>
    /// Accepts a connection string or database file path directly and keeps the shared attribute
    /// mapping.
    /// </summary>
    public DataClassesDataContext(string connection) : 
    		base(connection, mappingSource)
    {
    }
		
    /// <summary>
    /// Wraps a connection object the caller has already created, still using the shared attribute
    /// mapping.
    /// </summary>
    public DataClassesDataContext(System.Data.IDbConnection connection) : 
    		base(connection, mappingSource)
    {
    }
		
    /// <summary>
    /// The mappingSource parameter hides the static field, so the caller's source, for example an
    /// XmlMappingSource, replaces the attribute mapping for this instance.
    /// </summary>
    public DataClassesDataContext(string connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
    		base(connection, mappingSource)
    {
    }
		
    public DataClassesDataContext(System.Data.IDbConnection connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
    		base(connection, mappingSource)
    {
    }

    /// <summary>
    /// GetTable returns the context's table for the entity type. Queries on it run only when
    /// enumerated, and InsertOnSubmit or DeleteOnSubmit on it take effect at SubmitChanges.
    /// </summary>
    public System.Data.Linq.Table<APP_SMS_BadOutBox> APP_SMS_BadOutBox
		{
			get
			{
				return this.GetTable<APP_SMS_BadOutBox>();
			}
		}
		
		/// <summary>
		/// Task rows, the only table here keyed by a string instead of a Guid.
		/// </summary>
		public System.Data.Linq.Table<APP_SMS_Task> APP_SMS_Task
		{
			get
			{
				return this.GetTable<APP_SMS_Task>();
			}
		}
		
		/// <summary>
		/// Received messages, read and written as APP_SMS_InBox objects.
		/// </summary>
		public System.Data.Linq.Table<APP_SMS_InBox> APP_SMS_InBox
		{
			get
			{
				return this.GetTable<APP_SMS_InBox>();
			}
		}
		
		/// <summary>
		/// Outgoing messages; unlike the other two outbox tables, each row carries a TaskID and a
		/// Code.
		/// </summary>
		public System.Data.Linq.Table<APP_SMS_OutBox> APP_SMS_OutBox
		{
			get
			{
				return this.GetTable<APP_SMS_OutBox>();
			}
		}
		
		/// <summary>
		/// Sent messages, which record CompleteDate and SplitCount instead of the TaskID,
		/// CreateDate, SendDate and Code kept by the outbox.
		/// </summary>
		public System.Data.Linq.Table<APP_SMS_SendedOutBox> APP_SMS_SendedOutBox
		{
			get
			{
				return this.GetTable<APP_SMS_SendedOutBox>();
			}
		}
	}

	/// <summary>
	/// Rows of dbo.APP_SMS_BadOutBox. The columns match APP_SMS_SendedOutBox, except that an int
	/// Return column takes the place of SplitCount.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.APP_SMS_BadOutBox")]
	public class APP_SMS_BadOutBox : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared argument object with an empty property name is passed on every
		/// PropertyChanging, so setters allocate nothing for it. Listeners therefore cannot tell
		/// from it which property is about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private System.Guid _ID;
		
		private System.Guid _Sender;
		
		private System.Guid _Receiver;
		
		private string _ReceiverTel;
		
		private string _Content;
		
		private int _Return;
		
		private string _TaskDescribe;
		
		private System.DateTime _CompleteDate;

		public APP_SMS_BadOutBox()
		{
		}

    /// <summary>
    /// Primary key. LINQ to SQL uses it to find the row for updates and deletes and to keep a
    /// single object per key within one context. It is not marked as database generated, so code
    /// must assign a value before a new entity is inserted.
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
		    // Equal assignments return without raising any event, so setting a property to its
		    // current value does not mark the entity as changed.
		    if ((this._ID != value))
		    {
			    // PropertyChanging has to fire before the field is overwritten so the change
			    // tracker can capture the original values; raising it after the write would lose
			    // them.
			    this.SendPropertyChanging();
			    this._ID = value;
			    this.SendPropertyChanged("ID");
		    }
	    }
    }
		
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Sender", DbType="UniqueIdentifier NOT NULL")]
    public System.Guid Sender
    {
	    get
	    {
		    return this._Sender;
	    }
	    set
	    {
		    if ((this._Sender != value))
		    {
			    this.SendPropertyChanging();
			    this._Sender = value;
			    this.SendPropertyChanged("Sender");
		    }
	    }
    }
		
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Receiver", DbType="UniqueIdentifier NOT NULL")]
    public System.Guid Receiver
    {
	    get
	    {
		    return this._Receiver;
	    }
	    set
	    {
		    if ((this._Receiver != value))
		    {
			    this.SendPropertyChanging();
			    this._Receiver = value;
			    this.SendPropertyChanged("Receiver");
		    }
	    }
    }
		
    /// <summary>
    /// Neither null nor length is checked in the setter. The NOT NULL and VarChar(100) limits apply
    /// only when the row reaches the database on submit.
    /// </summary>
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ReceiverTel", DbType="VarChar(100) NOT NULL", CanBeNull=false)]
    public string ReceiverTel
    {
	    get
	    {
		    return this._ReceiverTel;
	    }
	    set
	    {
		    if ((this._ReceiverTel != value))
		    {
			    this.SendPropertyChanging();
			    this._ReceiverTel = value;
			    this.SendPropertyChanged("ReceiverTel");
		    }
	    }
    }
		
    /// <summary>
    /// VarChar(MAX) puts no practical length limit on message text, but NOT NULL still rejects a
    /// null value at submit.
    /// </summary>
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Content", DbType="VarChar(MAX) NOT NULL", CanBeNull=false)]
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
			    this.SendPropertyChanging();
			    this._Content = value;
			    this.SendPropertyChanged("Content");
		    }
	    }
    }
		
    /// <summary>
    /// The column name is bracketed because RETURN is a reserved word in T-SQL, and generated SQL
    /// uses the name exactly as written here.
    /// </summary>
    [global::System.Data.Linq.Mapping.ColumnAttribute(Name="[Return]", Storage="_Return", DbType="Int NOT NULL")]
    public int Return
    {
	    get
	    {
		    return this._Return;
	    }
	    set
	    {
		    if ((this._Return != value))
		    {
			    this.SendPropertyChanging();
			    this._Return = value;
			    this.SendPropertyChanged("Return");
		    }
	    }
    }
		
    /// <summary>
    /// Up to 500 characters; longer text fails at the database, not here.
    /// </summary>
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TaskDescribe", DbType="VarChar(500) NOT NULL", CanBeNull=false)]
    public string TaskDescribe
    {
	    get
	    {
		    return this._TaskDescribe;
	    }
	    set
	    {
		    if ((this._TaskDescribe != value))
		    {
			    this.SendPropertyChanging();
			    this._TaskDescribe = value;
			    this.SendPropertyChanged("TaskDescribe");
		    }
	    }
    }
		
    /// <summary>
    /// default(DateTime) falls in year 1, below the SQL Server datetime range that starts in 1753,
    /// so this must be set to a real date before the row is inserted.
    /// </summary>
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CompleteDate", DbType="DateTime NOT NULL")]
    public System.DateTime CompleteDate
    {
	    get
	    {
		    return this._CompleteDate;
	    }
	    set
	    {
		    if ((this._CompleteDate != value))
		    {
			    this.SendPropertyChanging();
			    this._CompleteDate = value;
			    this.SendPropertyChanged("CompleteDate");
		    }
	    }
    }

   /// <summary>
   /// The context subscribes to these two events when it tracks an attached entity; other listeners
   /// may subscribe as well.
   /// </summary>
   public event PropertyChangingEventHandler PropertyChanging;

    public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Virtual so a subclass can extend it; an override that does not call the base method
		/// leaves PropertyChanging unraised for every property.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Creates new arguments on each call so that listeners learn exactly which property
		/// changed.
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
	/// Rows of dbo.APP_SMS_Task: a string-keyed record holding Type, Parameter and Describe text
	/// plus a DisabledDate.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.APP_SMS_Task")]
	public class APP_SMS_Task : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private string _ID;
		
		private string _Type;
		
		private string _Parameter;
		
		private System.DateTime _DisabledDate;
		
		private string _Describe;

		public APP_SMS_Task()
		{
		}

    /// <summary>
    /// String primary key of at most 15 characters. String != compares by value, so assigning an
    /// equal string raises no events. The key must be assigned in code and be non-null before
    /// insert.
    /// </summary>
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", DbType="VarChar(15) NOT NULL", CanBeNull=false, IsPrimaryKey=true)]
    public string ID
    {
	    get
	    {
		    return this._ID;
	    }
	    set
	    {
		    if ((this._ID != value))
		    {
			    this.SendPropertyChanging();
			    this._ID = value;
			    this.SendPropertyChanged("ID");
		    }
	    }
    }
		
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Type", DbType="VarChar(50) NOT NULL", CanBeNull=false)]
    public string Type
    {
	    get
	    {
		    return this._Type;
	    }
	    set
	    {
		    if ((this._Type != value))
		    {
			    this.SendPropertyChanging();
			    this._Type = value;
			    this.SendPropertyChanged("Type");
		    }
	    }
    }
		
    /// <summary>
    /// Parameter holds text of any length in a VarChar(MAX) column; its format is not interpreted
    /// anywhere in this mapping.
    /// </summary>
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Parameter", DbType="VarChar(MAX) NOT NULL", CanBeNull=false)]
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
		
    /// <summary>
    /// As with every NOT NULL DateTime column here, an unset value would be year 1 and falls
    /// outside the database's datetime range.
    /// </summary>
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DisabledDate", DbType="DateTime NOT NULL")]
    public System.DateTime DisabledDate
    {
	    get
	    {
		    return this._DisabledDate;
	    }
	    set
	    {
		    if ((this._DisabledDate != value))
		    {
			    this.SendPropertyChanging();
			    this._DisabledDate = value;
			    this.SendPropertyChanged("DisabledDate");
		    }
	    }
    }
		
    /// <summary>
    /// Free text of up to 500 characters, required by the column.
    /// </summary>
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Describe", DbType="VarChar(500) NOT NULL", CanBeNull=false)]
    public string Describe
    {
	    get
	    {
		    return this._Describe;
	    }
	    set
	    {
		    if ((this._Describe != value))
		    {
			    this.SendPropertyChanging();
			    this._Describe = value;
			    this.SendPropertyChanged("Describe");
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

	/// <summary>
	/// Rows of dbo.APP_SMS_InBox: received messages with the sender's Guid and phone text, the
	/// receiver's Guid, the receive time, and a task description and state.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.APP_SMS_InBox")]
	public class APP_SMS_InBox : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private System.Guid _ID;
		
		private System.Guid _Sender;
		
		private string _SenderTel;
		
		private System.Guid _Receiver;
		
		private string _Content;
		
		/// <summary>
		/// With no Name given, the column name is taken from the property name, so renaming
		/// ReceivDate would change the column this property maps to.
		/// </summary>
		private System.DateTime _ReceivDate;

		private string _TaskDescribe;

		private bool _TaskState;

		public APP_SMS_InBox()
		{
		}

    /// <summary>
    /// Guid primary key assigned in code, as in the other Guid-keyed tables.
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
			    this.SendPropertyChanging();
			    this._ID = value;
			    this.SendPropertyChanged("ID");
		    }
	    }
    }
		
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Sender", DbType="UniqueIdentifier NOT NULL")]
    public System.Guid Sender
    {
	    get
	    {
		    return this._Sender;
	    }
	    set
	    {
		    if ((this._Sender != value))
		    {
			    this.SendPropertyChanging();
			    this._Sender = value;
			    this.SendPropertyChanged("Sender");
		    }
	    }
    }
		
    /// <summary>
    /// Sender phone as text of at most 100 characters; no format is enforced here.
    /// </summary>
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SenderTel", DbType="VarChar(100) NOT NULL", CanBeNull=false)]
    public string SenderTel
    {
	    get
	    {
		    return this._SenderTel;
	    }
	    set
	    {
		    if ((this._SenderTel != value))
		    {
			    this.SendPropertyChanging();
			    this._SenderTel = value;
			    this.SendPropertyChanged("SenderTel");
		    }
	    }
    }
		
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Receiver", DbType="UniqueIdentifier NOT NULL")]
    public System.Guid Receiver
    {
	    get
	    {
		    return this._Receiver;
	    }
	    set
	    {
		    if ((this._Receiver != value))
		    {
			    this.SendPropertyChanging();
			    this._Receiver = value;
			    this.SendPropertyChanged("Receiver");
		    }
	    }
    }
		
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Content", DbType="VarChar(MAX) NOT NULL", CanBeNull=false)]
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
			    this.SendPropertyChanging();
			    this._Content = value;
			    this.SendPropertyChanged("Content");
		    }
	    }
    }
		
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ReceivDate", DbType="DateTime NOT NULL")]
    public System.DateTime ReceivDate
    {
	    get
	    {
		    return this._ReceivDate;
	    }
	    set
	    {
		    if ((this._ReceivDate != value))
		    {
			    this.SendPropertyChanging();
			    this._ReceivDate = value;
			    this.SendPropertyChanged("ReceivDate");
		    }
	    }
    }
		
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TaskDescribe", DbType="VarChar(500) NOT NULL", CanBeNull=false)]
    public string TaskDescribe
    {
	    get
	    {
		    return this._TaskDescribe;
	    }
	    set
	    {
		    if ((this._TaskDescribe != value))
		    {
			    this.SendPropertyChanging();
			    this._TaskDescribe = value;
			    this.SendPropertyChanged("TaskDescribe");
		    }
	    }
    }
		
    /// <summary>
    /// Bit NOT NULL maps to bool; a new entity holds false until this is set.
    /// </summary>
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TaskState", DbType="Bit NOT NULL")]
    public bool TaskState
    {
	    get
	    {
		    return this._TaskState;
	    }
	    set
	    {
		    if ((this._TaskState != value))
		    {
			    this.SendPropertyChanging();
			    this._TaskState = value;
			    this.SendPropertyChanged("TaskState");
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
		/// Same notification pattern as the other entities; each class carries its own copy,
		/// because the mapping uses no shared base class.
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
	/// Rows of dbo.APP_SMS_OutBox: queued messages carrying a task reference, creation and send
	/// times, and a Code.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.APP_SMS_OutBox")]
	public class APP_SMS_OutBox : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private System.Guid _ID;
		
		private System.Guid _Sender;
		
		private System.Guid _Receiver;
		
		private string _ReceiverTel;
		
		private string _Content;
		
		private string _TaskID;
		
		private System.DateTime _CreateDate;

		private System.DateTime _SendDate;

        private string _Code;

		public APP_SMS_OutBox()
		{
		}

    /// <summary>
    /// Guid key that must be assigned before insert; it also identifies the row for updates and
    /// deletes.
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
			    this.SendPropertyChanging();
			    this._ID = value;
			    this.SendPropertyChanged("ID");
		    }
	    }
    }
		
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Sender", DbType="UniqueIdentifier NOT NULL")]
    public System.Guid Sender
    {
	    get
	    {
		    return this._Sender;
        }
	    set
	    {
		    if ((this._Sender != value))
		    {
			    this.SendPropertyChanging();
			    this._Sender = value;
			    this.SendPropertyChanged("Sender");
		    }
	    }
    }
		
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Receiver", DbType="UniqueIdentifier NOT NULL")]
    public System.Guid Receiver
    {
	    get
	    {
		    return this._Receiver;
        }
	    set
	    {
		    if ((this._Receiver != value))
		    {
			    this.SendPropertyChanging();
			    this._Receiver = value;
			    this.SendPropertyChanged("Receiver");
		    }
	    }
    }
		
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ReceiverTel", DbType="VarChar(100) NOT NULL", CanBeNull=false)]
    public string ReceiverTel
    {
	    get
	    {
		    return this._ReceiverTel;
        }
	    set
	    {
		    if ((this._ReceiverTel != value))
		    {
			    this.SendPropertyChanging();
			    this._ReceiverTel = value;
			    this.SendPropertyChanged("ReceiverTel");
		    }
	    }
    }
		
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Content", DbType="VarChar(MAX) NOT NULL", CanBeNull=false)]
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
			    this.SendPropertyChanging();
			    this._Content = value;
			    this.SendPropertyChanged("Content");
		    }
	    }
    }
		
    /// <summary>
    /// VarChar(15), the same type and width as APP_SMS_Task.ID. The mapping declares no
    /// relationship, so matching the two must be written into queries.
    /// </summary>
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TaskID", DbType="VarChar(15) NOT NULL", CanBeNull=false)]
    public string TaskID
    {
	    get
	    {
		    return this._TaskID;
	    }
	    set
	    {
		    if ((this._TaskID != value))
		    {
			    this.SendPropertyChanging();
			    this._TaskID = value;
			    this.SendPropertyChanged("TaskID");
		    }
	    }
    }
		
    /// <summary>
    /// Both CreateDate and SendDate are NOT NULL, so even a row that has not been sent yet must
    /// hold some SendDate value.
    /// </summary>
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CreateDate", DbType="DateTime NOT NULL")]
    public System.DateTime CreateDate
    {
	    get
	    {
		    return this._CreateDate;
        }
	    set
	    {
		    if ((this._CreateDate != value))
		    {
			    this.SendPropertyChanging();
			    this._CreateDate = value;
			    this.SendPropertyChanged("CreateDate");
		    }
	    }
    }
		
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SendDate", DbType="DateTime NOT NULL")]
    public System.DateTime SendDate
    {
	    get
	    {
		    return this._SendDate;
        }
	    set
	    {
		    if ((this._SendDate != value))
		    {
			    this.SendPropertyChanging();
			    this._SendDate = value;
			    this.SendPropertyChanged("SendDate");
		    }
	    }
    }

    /// <summary>
    /// A required text column of up to 200 characters; the spaces around '=' in this attribute do
    /// not change its meaning.
    /// </summary>
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Code", DbType = "VarChar(200) NOT NULL", CanBeNull = false)]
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
                this.SendPropertyChanging();
                this._Code = value;
                this.SendPropertyChanged("Code");
            }
        }
    }

    /// <summary>
    /// As in the other entities, the setters raise these events only when a value actually changes.
    /// </summary>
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

	/// <summary>
	/// Rows of dbo.APP_SMS_SendedOutBox: messages recorded as sent, with a completion time and a
	/// SplitCount.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.APP_SMS_SendedOutBox")]
	public class APP_SMS_SendedOutBox : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private System.Guid _ID;
		
		private System.Guid _Sender;
		
		private System.Guid _Receiver;
		
		private string _ReceiverTel;
		
		private string _Content;
		
		private string _TaskDescribe;
		
		private System.DateTime _CompleteDate;

		private int _SplitCount;

		public APP_SMS_SendedOutBox()
		{
		}

    /// <summary>
    /// Guid primary key set in code before insert.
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
			    this.SendPropertyChanging();
			    this._ID = value;
			    this.SendPropertyChanged("ID");
		    }
	    }
    }
		
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Sender", DbType="UniqueIdentifier NOT NULL")]
    public System.Guid Sender
    {
	    get
	    {
		    return this._Sender;
	    }
	    set
	    {
		    if ((this._Sender != value))
		    {
			    this.SendPropertyChanging();
			    this._Sender = value;
			    this.SendPropertyChanged("Sender");
		    }
	    }
    }
		
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Receiver", DbType="UniqueIdentifier NOT NULL")]
    public System.Guid Receiver
    {
	    get
	    {
		    return this._Receiver;
	    }
	    set
	    {
		    if ((this._Receiver != value))
		    {
			    this.SendPropertyChanging();
			    this._Receiver = value;
			    this.SendPropertyChanged("Receiver");
		    }
	    }
    }
		
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ReceiverTel", DbType="VarChar(100) NOT NULL", CanBeNull=false)]
    public string ReceiverTel
    {
	    get
	    {
		    return this._ReceiverTel;
	    }
	    set
	    {
		    if ((this._ReceiverTel != value))
		    {
			    this.SendPropertyChanging();
			    this._ReceiverTel = value;
			    this.SendPropertyChanged("ReceiverTel");
		    }
	    }
    }
		
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Content", DbType="VarChar(MAX) NOT NULL", CanBeNull=false)]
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
			    this.SendPropertyChanging();
			    this._Content = value;
			    this.SendPropertyChanged("Content");
		    }
	    }
    }
		
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TaskDescribe", DbType="VarChar(500) NOT NULL", CanBeNull=false)]
    public string TaskDescribe
    {
	    get
	    {
		    return this._TaskDescribe;
	    }
	    set
	    {
		    if ((this._TaskDescribe != value))
		    {
			    this.SendPropertyChanging();
			    this._TaskDescribe = value;
			    this.SendPropertyChanged("TaskDescribe");
		    }
	    }
    }
		
    /// <summary>
    /// Must hold a date in the database's datetime range before insert, as with the other NOT NULL
    /// DateTime columns.
    /// </summary>
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CompleteDate", DbType="DateTime NOT NULL")]
    public System.DateTime CompleteDate
    {
	    get
	    {
		    return this._CompleteDate;
	    }
	    set
	    {
		    if ((this._CompleteDate != value))
		    {
			    this.SendPropertyChanging();
			    this._CompleteDate = value;
			    this.SendPropertyChanged("CompleteDate");
		    }
	    }
    }
		
    /// <summary>
    /// Int NOT NULL; a new entity stores 0 here unless the value is set before submit.
    /// </summary>
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SplitCount", DbType="Int NOT NULL")]
    public int SplitCount
    {
	    get
	    {
		    return this._SplitCount;
	    }
	    set
	    {
		    if ((this._SplitCount != value))
		    {
			    this.SendPropertyChanging();
			    this._SplitCount = value;
			    this.SendPropertyChanged("SplitCount");
		    }
	    }
    }

   public event PropertyChangingEventHandler PropertyChanging;

    public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Passes the shared empty-name arguments, the same as the other four entity classes.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Each call allocates arguments naming the changed property, so listeners can react to
		/// individual columns.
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
