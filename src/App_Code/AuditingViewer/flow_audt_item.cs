/*
 * Maps each row of the dbo.flow_audt_item table to one object for LINQ to SQL. Each property
 * matches one column, and its ColumnAttribute gives the column's SQL type, nullability and key
 * settings. Every getter returns its private backing field. Every setter that receives a different
 * value raises PropertyChanging, then writes the field, then raises PropertyChanged with the
 * property's name. A DataContext tracking these objects listens to those two events to learn which
 * objects were modified before SubmitChanges. No property checks anything beyond that equality
 * test; the column rules in the attributes are enforced by the database.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data;
using System.Linq.Expressions;
using System.ComponentModel;
using System;
namespace Applications.AuditingViewer
{
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.flow_audt_item")]
	public partial class flow_audt_item : INotifyPropertyChanging, INotifyPropertyChanged
	{

		/// <summary>
		/// One args instance is created once and shared by all objects of this class, and it is
		/// passed with every PropertyChanging event. Its property name is empty, so a handler
		/// learns only that this object is about to change, not which property.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		private int _id;

		private int _ownerId;

		private int _parentId;

		private System.Guid _flowId;

		private System.Guid _itemId;

		private string _itemName;

		private int _type;

		private string _title;

		private string _number;

		private string _password;

		private System.DateTime _createTime;

		private string _receiveDept;

		private string _receiveUser;

		private string _applyDept;

		private string _contactUser;

		private string _certType;

		private string _certNumber;

		private string _address;

		private string _tel;

		private string _fax;

		private string _email;

		private string _status;

		private int _timeStatus;

		private System.DateTime _startTime;

		private decimal _usedDayCount;

		private System.DateTime _enterTime;

		private System.Nullable<System.DateTime> _endTime;

		private string _thingType;

		private int _thingCount;

		private int _dayCount;

		private int _aheadDayCount;

		private decimal _price;

		private string _planTotalPrice;

		private decimal _totalPrice;

		private string _reference;

		private string _condition;

		private string _provideData;

		private string _auditingProcess;

		private string _other;

		private string _accessories;

		private string _results;

		private string _comment;

		private string _flowComment;

		private string _bill1;

		private string _bill2;

		private string _bill3;

		private string _bill4;

		private string _bill5;

		private string _windowPhone;

		private System.Nullable<int> _Flow_Completed;

		private System.Nullable<System.DateTime> _Flow_CompleteDateTime;

		#region 构造分部方法

    /// <summary>
    /// Partial method hook called by the constructor. If no other part of this partial class
    /// implements it, the call does nothing. If one does, it runs while every field still holds its
    /// default value.
    /// </summary>
    partial void OnCreated();

    #endregion

    /// <summary>
    /// Leaves numbers at 0 and strings and nullable fields at null, and only calls OnCreated. The
    /// NOT NULL columns therefore have to be filled by the caller before the object is inserted.
    /// </summary>
    public flow_audt_item()
		{
			OnCreated();
		}

		/// <summary>
		/// The database assigns id as an identity value. IsDbGenerated keeps LINQ to SQL from
		/// sending it on insert, and AutoSync.OnInsert makes LINQ to SQL read the new value back
		/// afterwards. Because Storage names _id, that read-back writes the field directly rather
		/// than going through this setter.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_id", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int id
		{
			get
			{
				return this._id;
			}
			set
			{
				// Assigning the value already held returns without raising either event, so
				// repeated assignments of the same number produce no notifications.
				if ((this._id != value))
				{
					// PropertyChanging must fire while the field still holds the old value. A
					// change tracker listening to it can copy the object's original state at that
					// moment. Raising it after the assignment would let the tracker copy the new
					// value instead.
					this.SendPropertyChanging();
					this._id = value;
					this.SendPropertyChanged("id");
				}
			}
		}

		/// <summary>
		/// Int NOT NULL maps to a plain int, which cannot be null. An object whose ownerId was
		/// never set keeps 0, and that 0 is what gets written.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ownerId", DbType="Int NOT NULL")]
		public int ownerId
		{
			get
			{
				return this._ownerId;
			}
			set
			{
				if ((this._ownerId != value))
				{
					this.SendPropertyChanging();
					this._ownerId = value;
					this.SendPropertyChanged("ownerId");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_parentId", DbType="Int NOT NULL")]
		public int parentId
		{
			get
			{
				return this._parentId;
			}
			set
			{
				if ((this._parentId != value))
				{
					this.SendPropertyChanging();
					this._parentId = value;
					this.SendPropertyChanged("parentId");
				}
			}
		}

		/// <summary>
		/// Guid is a value type, so this NOT NULL column can never receive null from the object.
		/// Whatever the field holds is written as it is on insert.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_flowId", DbType="UniqueIdentifier NOT NULL")]
		public System.Guid flowId
		{
			get
			{
				return this._flowId;
			}
			set
			{
				if ((this._flowId != value))
				{
					this.SendPropertyChanging();
					this._flowId = value;
					this.SendPropertyChanged("flowId");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_itemId", DbType="UniqueIdentifier NOT NULL")]
		public System.Guid itemId
		{
			get
			{
				return this._itemId;
			}
			set
			{
				if ((this._itemId != value))
				{
					this.SendPropertyChanging();
					this._itemId = value;
					this.SendPropertyChanged("itemId");
				}
			}
		}

		/// <summary>
		/// CanBeNull=false tells LINQ to SQL the string column is NOT NULL. The property can still
		/// hold null in memory, so itemName must be given a string, even an empty one, before the
		/// object is inserted.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_itemName", DbType="VarChar(8000) NOT NULL", CanBeNull=false)]
		public string itemName
		{
			get
			{
				return this._itemName;
			}
			set
			{
				// String != compares contents, not references. Assigning a different string object
				// with the same characters therefore raises no events.
				if ((this._itemName != value))
				{
					this.SendPropertyChanging();
					this._itemName = value;
					this.SendPropertyChanged("itemName");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_type", DbType="Int NOT NULL")]
		public int type
		{
			get
			{
				return this._type;
			}
			set
			{
				if ((this._type != value))
				{
					this.SendPropertyChanging();
					this._type = value;
					this.SendPropertyChanged("type");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_title", DbType="VarChar(8000) NOT NULL", CanBeNull=false)]
		public string title
		{
			get
			{
				return this._title;
			}
			set
			{
				if ((this._title != value))
				{
					this.SendPropertyChanging();
					this._title = value;
					this.SendPropertyChanged("title");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_number", DbType="VarChar(8000) NOT NULL", CanBeNull=false)]
		public string number
		{
			get
			{
				return this._number;
			}
			set
			{
				if ((this._number != value))
				{
					this.SendPropertyChanging();
					this._number = value;
					this.SendPropertyChanged("number");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_password", DbType="VarChar(8000) NOT NULL", CanBeNull=false)]
		public string password
		{
			get
			{
				return this._password;
			}
			set
			{
				if ((this._password != value))
				{
					this.SendPropertyChanging();
					this._password = value;
					this.SendPropertyChanged("password");
				}
			}
		}

		/// <summary>
		/// The default DateTime left by the constructor lies below the lowest value the SQL
		/// datetime type can store. So createTime, like the other NOT NULL DateTime columns here,
		/// needs a real value before insert.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_createTime", DbType="DateTime NOT NULL")]
		public System.DateTime createTime
		{
			get
			{
				return this._createTime;
			}
			set
			{
				if ((this._createTime != value))
				{
					this.SendPropertyChanging();
					this._createTime = value;
					this.SendPropertyChanged("createTime");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_receiveDept", DbType="VarChar(8000) NOT NULL", CanBeNull=false)]
		public string receiveDept
		{
			get
			{
				return this._receiveDept;
			}
			set
			{
				if ((this._receiveDept != value))
				{
					this.SendPropertyChanging();
					this._receiveDept = value;
					this.SendPropertyChanged("receiveDept");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_receiveUser", DbType="VarChar(8000) NOT NULL", CanBeNull=false)]
		public string receiveUser
		{
			get
			{
				return this._receiveUser;
			}
			set
			{
				if ((this._receiveUser != value))
				{
					this.SendPropertyChanging();
					this._receiveUser = value;
					this.SendPropertyChanged("receiveUser");
				}
			}
		}

		/// <summary>
		/// Without NOT NULL or CanBeNull=false, this string column accepts null. LINQ to SQL writes
		/// that as SQL NULL and reads NULL back as a null string.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_applyDept", DbType="VarChar(8000)")]
		public string applyDept
		{
			get
			{
				return this._applyDept;
			}
			set
			{
				if ((this._applyDept != value))
				{
					this.SendPropertyChanging();
					this._applyDept = value;
					this.SendPropertyChanged("applyDept");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_contactUser", DbType="VarChar(8000)")]
		public string contactUser
		{
			get
			{
				return this._contactUser;
			}
			set
			{
				if ((this._contactUser != value))
				{
					this.SendPropertyChanging();
					this._contactUser = value;
					this.SendPropertyChanged("contactUser");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_certType", DbType="VarChar(8000)")]
		public string certType
		{
			get
			{
				return this._certType;
			}
			set
			{
				if ((this._certType != value))
				{
					this.SendPropertyChanging();
					this._certType = value;
					this.SendPropertyChanged("certType");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_certNumber", DbType="VarChar(8000)")]
		public string certNumber
		{
			get
			{
				return this._certNumber;
			}
			set
			{
				if ((this._certNumber != value))
				{
					this.SendPropertyChanging();
					this._certNumber = value;
					this.SendPropertyChanged("certNumber");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_address", DbType="VarChar(8000)")]
		public string address
		{
			get
			{
				return this._address;
			}
			set
			{
				if ((this._address != value))
				{
					this.SendPropertyChanging();
					this._address = value;
					this.SendPropertyChanged("address");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_tel", DbType="VarChar(8000)")]
		public string tel
		{
			get
			{
				return this._tel;
			}
			set
			{
				if ((this._tel != value))
				{
					this.SendPropertyChanging();
					this._tel = value;
					this.SendPropertyChanged("tel");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_fax", DbType="VarChar(8000)")]
		public string fax
		{
			get
			{
				return this._fax;
			}
			set
			{
				if ((this._fax != value))
				{
					this.SendPropertyChanging();
					this._fax = value;
					this.SendPropertyChanged("fax");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_email", DbType="VarChar(8000)")]
		public string email
		{
			get
			{
				return this._email;
			}
			set
			{
				if ((this._email != value))
				{
					this.SendPropertyChanging();
					this._email = value;
					this.SendPropertyChanged("email");
				}
			}
		}

		/// <summary>
		/// VarChar stores non-Unicode text in the database's code page, so characters outside it
		/// may not come back unchanged. Here the column holds at most 100 characters, and the
		/// setter does not enforce that length.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_status", DbType="VarChar(100) NOT NULL", CanBeNull=false)]
		public string status
		{
			get
			{
				return this._status;
			}
			set
			{
				if ((this._status != value))
				{
					this.SendPropertyChanging();
					this._status = value;
					this.SendPropertyChanged("status");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_timeStatus", DbType="Int NOT NULL")]
		public int timeStatus
		{
			get
			{
				return this._timeStatus;
			}
			set
			{
				if ((this._timeStatus != value))
				{
					this.SendPropertyChanging();
					this._timeStatus = value;
					this.SendPropertyChanged("timeStatus");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_startTime", DbType="DateTime NOT NULL")]
		public System.DateTime startTime
		{
			get
			{
				return this._startTime;
			}
			set
			{
				if ((this._startTime != value))
				{
					this.SendPropertyChanging();
					this._startTime = value;
					this.SendPropertyChanged("startTime");
				}
			}
		}

		/// <summary>
		/// Decimal(18,2) keeps two digits after the point, so a usedDayCount of 2.5 is stored as
		/// 2.50 and reads back equal to 2.5. The property itself accepts any decimal.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_usedDayCount", DbType="Decimal(18,2) NOT NULL")]
		public decimal usedDayCount
		{
			get
			{
				return this._usedDayCount;
			}
			set
			{
				if ((this._usedDayCount != value))
				{
					this.SendPropertyChanging();
					this._usedDayCount = value;
					this.SendPropertyChanged("usedDayCount");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_enterTime", DbType="DateTime NOT NULL")]
		public System.DateTime enterTime
		{
			get
			{
				return this._enterTime;
			}
			set
			{
				if ((this._enterTime != value))
				{
					this.SendPropertyChanging();
					this._enterTime = value;
					this.SendPropertyChanged("enterTime");
				}
			}
		}

		/// <summary>
		/// Nullable DateTime pairs with a DateTime column that allows NULL. A null endTime is
		/// written as SQL NULL, and a NULL read back gives a value whose HasValue is false.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_endTime", DbType="DateTime")]
		public System.Nullable<System.DateTime> endTime
		{
			get
			{
				return this._endTime;
			}
			set
			{
				// The != test on Nullable<DateTime> is lifted. Null against null counts as equal
				// and raises nothing. Null against any date, in either direction, counts as
				// different and raises both events.
				if ((this._endTime != value))
				{
					this.SendPropertyChanging();
					this._endTime = value;
					this.SendPropertyChanged("endTime");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_thingType", DbType="VarChar(8000)")]
		public string thingType
		{
			get
			{
				return this._thingType;
			}
			set
			{
				if ((this._thingType != value))
				{
					this.SendPropertyChanging();
					this._thingType = value;
					this.SendPropertyChanged("thingType");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_thingCount", DbType="Int NOT NULL")]
		public int thingCount
		{
			get
			{
				return this._thingCount;
			}
			set
			{
				if ((this._thingCount != value))
				{
					this.SendPropertyChanging();
					this._thingCount = value;
					this.SendPropertyChanged("thingCount");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_dayCount", DbType="Int NOT NULL")]
		public int dayCount
		{
			get
			{
				return this._dayCount;
			}
			set
			{
				if ((this._dayCount != value))
				{
					this.SendPropertyChanging();
					this._dayCount = value;
					this.SendPropertyChanged("dayCount");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_aheadDayCount", DbType="Int NOT NULL")]
		public int aheadDayCount
		{
			get
			{
				return this._aheadDayCount;
			}
			set
			{
				if ((this._aheadDayCount != value))
				{
					this.SendPropertyChanging();
					this._aheadDayCount = value;
					this.SendPropertyChanged("aheadDayCount");
				}
			}
		}

		/// <summary>
		/// SQL money keeps four digits after the point and maps to decimal, so a price such as
		/// 12.3456 round-trips unchanged.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_price", DbType="Money NOT NULL")]
		public decimal price
		{
			get
			{
				return this._price;
			}
			set
			{
				if ((this._price != value))
				{
					this.SendPropertyChanging();
					this._price = value;
					this.SendPropertyChanged("price");
				}
			}
		}

		/// <summary>
		/// NChar(10) is fixed-length Unicode text, and the database pads shorter values with spaces
		/// to 10 characters. A stored "150" comes back as "150" plus seven spaces, so assigning
		/// "150" again counts as a change and raises both events.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_planTotalPrice", DbType="NChar(10) NOT NULL", CanBeNull=false)]
		public string planTotalPrice
		{
			get
			{
				return this._planTotalPrice;
			}
			set
			{
				if ((this._planTotalPrice != value))
				{
					this.SendPropertyChanging();
					this._planTotalPrice = value;
					this.SendPropertyChanged("planTotalPrice");
				}
			}
		}

		/// <summary>
		/// Held as a decimal from a money column, whereas planTotalPrice is held as text.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_totalPrice", DbType="Money NOT NULL")]
		public decimal totalPrice
		{
			get
			{
				return this._totalPrice;
			}
			set
			{
				if ((this._totalPrice != value))
				{
					this.SendPropertyChanging();
					this._totalPrice = value;
					this.SendPropertyChanged("totalPrice");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_reference", DbType="VarChar(8000) NOT NULL", CanBeNull=false)]
		public string reference
		{
			get
			{
				return this._reference;
			}
			set
			{
				if ((this._reference != value))
				{
					this.SendPropertyChanging();
					this._reference = value;
					this.SendPropertyChanged("reference");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_condition", DbType="VarChar(8000) NOT NULL", CanBeNull=false)]
		public string condition
		{
			get
			{
				return this._condition;
			}
			set
			{
				if ((this._condition != value))
				{
					this.SendPropertyChanging();
					this._condition = value;
					this.SendPropertyChanged("condition");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_provideData", DbType="VarChar(8000) NOT NULL", CanBeNull=false)]
		public string provideData
		{
			get
			{
				return this._provideData;
			}
			set
			{
				if ((this._provideData != value))
				{
					this.SendPropertyChanging();
					this._provideData = value;
					this.SendPropertyChanged("provideData");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_auditingProcess", DbType="VarChar(8000) NOT NULL", CanBeNull=false)]
		public string auditingProcess
		{
			get
			{
				return this._auditingProcess;
			}
			set
			{
				if ((this._auditingProcess != value))
				{
					this.SendPropertyChanging();
					this._auditingProcess = value;
					this.SendPropertyChanged("auditingProcess");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_other", DbType="VarChar(8000) NOT NULL", CanBeNull=false)]
		public string other
		{
			get
			{
				return this._other;
			}
			set
			{
				if ((this._other != value))
				{
					this.SendPropertyChanging();
					this._other = value;
					this.SendPropertyChanged("other");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_accessories", DbType="VarChar(8000)")]
		public string accessories
		{
			get
			{
				return this._accessories;
			}
			set
			{
				if ((this._accessories != value))
				{
					this.SendPropertyChanging();
					this._accessories = value;
					this.SendPropertyChanged("accessories");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_results", DbType="VarChar(8000)")]
		public string results
		{
			get
			{
				return this._results;
			}
			set
			{
				if ((this._results != value))
				{
					this.SendPropertyChanging();
					this._results = value;
					this.SendPropertyChanged("results");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_comment", DbType="VarChar(8000)")]
		public string comment
		{
			get
			{
				return this._comment;
			}
			set
			{
				if ((this._comment != value))
				{
					this.SendPropertyChanging();
					this._comment = value;
					this.SendPropertyChanged("comment");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_flowComment", DbType="VarChar(8000)")]
		public string flowComment
		{
			get
			{
				return this._flowComment;
			}
			set
			{
				if ((this._flowComment != value))
				{
					this.SendPropertyChanging();
					this._flowComment = value;
					this.SendPropertyChanged("flowComment");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_bill1", DbType="VarChar(8000)")]
		public string bill1
		{
			get
			{
				return this._bill1;
			}
			set
			{
				if ((this._bill1 != value))
				{
					this.SendPropertyChanging();
					this._bill1 = value;
					this.SendPropertyChanged("bill1");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_bill2", DbType="VarChar(8000)")]
		public string bill2
		{
			get
			{
				return this._bill2;
			}
			set
			{
				if ((this._bill2 != value))
				{
					this.SendPropertyChanging();
					this._bill2 = value;
					this.SendPropertyChanged("bill2");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_bill3", DbType="VarChar(8000)")]
		public string bill3
		{
			get
			{
				return this._bill3;
			}
			set
			{
				if ((this._bill3 != value))
				{
					this.SendPropertyChanging();
					this._bill3 = value;
					this.SendPropertyChanged("bill3");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_bill4", DbType="VarChar(8000)")]
		public string bill4
		{
			get
			{
				return this._bill4;
			}
			set
			{
				if ((this._bill4 != value))
				{
					this.SendPropertyChanging();
					this._bill4 = value;
					this.SendPropertyChanged("bill4");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_bill5", DbType="VarChar(8000)")]
		public string bill5
		{
			get
			{
				return this._bill5;
			}
			set
			{
				if ((this._bill5 != value))
				{
					this.SendPropertyChanging();
					this._bill5 = value;
					this.SendPropertyChanged("bill5");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_windowPhone", DbType="VarChar(8000)")]
		public string windowPhone
		{
			get
			{
				return this._windowPhone;
			}
			set
			{
				if ((this._windowPhone != value))
				{
					this.SendPropertyChanging();
					this._windowPhone = value;
					this.SendPropertyChanged("windowPhone");
				}
			}
		}

		/// <summary>
		/// Nullable int maps to an Int column that allows NULL. Null and 0 are different values
		/// here, so setting 0 on an object holding null raises both events.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Flow_Completed", DbType="Int")]
		public System.Nullable<int> Flow_Completed
		{
			get
			{
				return this._Flow_Completed;
			}
			set
			{
				if ((this._Flow_Completed != value))
				{
					this.SendPropertyChanging();
					this._Flow_Completed = value;
					this.SendPropertyChanged("Flow_Completed");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Flow_CompleteDateTime", DbType="DateTime")]
		public System.Nullable<System.DateTime> Flow_CompleteDateTime
		{
			get
			{
				return this._Flow_CompleteDateTime;
			}
			set
			{
				if ((this._Flow_CompleteDateTime != value))
				{
					this.SendPropertyChanging();
					this._Flow_CompleteDateTime = value;
					this.SendPropertyChanged("Flow_CompleteDateTime");
				}
			}
		}

		/// <summary>
		/// Raised just before a field changes. LINQ to SQL subscribes to it on the objects it
		/// tracks, which is how it learns that an object is about to be modified.
		/// </summary>
		public event PropertyChangingEventHandler PropertyChanging;

		/// <summary>
		/// Raised just after a field changes. It carries the property name for listeners, such as
		/// data binding, that need to know which value was updated.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Virtual and protected so a derived class can replace or extend the notification. Each
		/// setter calls it before writing its field, and it always passes the shared empty-named
		/// args.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			// With no subscribers the event field is null, so this check avoids a
			// NullReferenceException. An object used outside any DataContext or binding simply
			// raises nothing.
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}

		/// <summary>
		/// propertyName has to match the public property's name exactly, because listeners match on
		/// that string. Each setter passes its own name as a literal.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				// Unlike the changing event, a new args object is made on each call because each
				// one carries a specific property name.
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
