/*
 * Maps one row of the dbo.flow_audt_process table to an object that LINQ to SQL can query, insert
 * and update, using attributes on the class and properties to name the table, columns and SQL
 * types. The column values are held in private fields that the public properties read directly.
 * Their setters ignore an equal value; otherwise they raise PropertyChanging, store the value,
 * then raise PropertyChanged. LINQ to SQL uses those events to learn which entities changed before
 * a submit, so writes should go through the properties rather than the fields. The id column is
 * generated by the database and read back after insert.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data;
using System.Linq.Expressions;
using System.ComponentModel;

namespace Applications.Evaluation
{
	/// <summary>
	/// The Name here is the table LINQ to SQL reads and writes for this type.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.flow_audt_process")]
	public class flow_audt_process : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// A single shared instance with an empty property name serves every PropertyChanging
		/// raise, so nothing is allocated per set. Listeners learn only that this object is about
		/// to change, not which property.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// LINQ to SQL fills these fields directly, through the Storage names in the column
		/// attributes, when it loads a row. Materializing a query result therefore bypasses the
		/// setters and raises no change events.
		/// </summary>
		private int _id;
		
		private int _itemInsId;
		
		private System.Guid _stepId;
		
		private string _stepName;
		
		private string _receiveUser;
		
		private string _receiveUserName;
		
		private string _receiveDept;
		
		private string _receiveDeptName;
		
		private decimal _dayCount;
		
		private decimal _aheadDayCount;
		
		private System.DateTime _aheadDateTime;
		
		private int _aheadCmpl;
		
		private decimal _usedDayCount;
		
		private System.DateTime _enterTime;
		
		private System.Nullable<System.DateTime> _needEndTime;
		
		private System.Nullable<System.DateTime> _endTime;
		
		private System.DateTime _yellowDateTime;
		
		private int _yellowCompl;
		
		private System.DateTime _redDateTime;
		
		private int _redCompl;
		
		private int _timeStatus;
		
		private string _result;
		
		private string _comment;

        public flow_audt_process()
		{
		}

		/// <summary>
		/// IsDbGenerated with AutoSync.OnInsert leaves the value to the IDENTITY column on insert
		/// and copies the generated number back into _id afterward. As primary key, it is also what
		/// updates and deletes use to find the row.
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
				// An equal value returns without any event, so reassigning the current id does not
				// mark the entity as changed.
				if ((this._id != value))
				{
					// PropertyChanging fires while the field still holds the old value, and
					// PropertyChanged fires after the new one is stored. Swapping them would let a
					// tracker snapshot a row that has already changed.
					this.SendPropertyChanging();
					this._id = value;
					this.SendPropertyChanged("id");
				}
			}
		}

        /// <summary>
        /// This is a plain int NOT NULL, unlike the nullable itemInsId in flow_audt_watch, so an
        /// unset value is 0 and is written as 0.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_itemInsId", DbType = "Int NOT NULL")]
        public int itemInsId
		{
			get
			{
				return this._itemInsId;
			}
			set
			{
				if ((this._itemInsId != value))
				{
					this.SendPropertyChanging();
					this._itemInsId = value;
					this.SendPropertyChanged("itemInsId");
				}
			}
		}

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_stepId", DbType = "UniqueIdentifier NOT NULL")]
        public System.Guid stepId
		{
			get
			{
				return this._stepId;
			}
			set
			{
				if ((this._stepId != value))
				{
					this.SendPropertyChanging();
					this._stepId = value;
					this.SendPropertyChanged("stepId");
				}
			}
		}

        /// <summary>
        /// CanBeNull = false declares the column non-nullable to LINQ to SQL, but the setter itself
        /// does not refuse null.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_stepName", DbType = "VarChar(8000) NOT NULL", CanBeNull = false)]
        public string stepName
		{
			get
			{
				return this._stepName;
			}
			set
			{
				// String != compares contents, so assigning an equal but separate string instance
				// raises no events.
				if ((this._stepName != value))
				{
					this.SendPropertyChanging();
					this._stepName = value;
					this.SendPropertyChanged("stepName");
				}
			}
		}

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_receiveUser", DbType = "VarChar(50) NOT NULL", CanBeNull = false)]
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

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_receiveUserName", DbType = "VarChar(100) NOT NULL", CanBeNull = false)]
        public string receiveUserName
		{
			get
			{
				return this._receiveUserName;
			}
			set
			{
				if ((this._receiveUserName != value))
				{
					this.SendPropertyChanging();
					this._receiveUserName = value;
					this.SendPropertyChanged("receiveUserName");
				}
			}
		}

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_receiveDept", DbType = "VarChar(50) NOT NULL", CanBeNull = false)]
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

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_receiveDeptName", DbType = "VarChar(100) NOT NULL", CanBeNull = false)]
        public string receiveDeptName
		{
			get
			{
				return this._receiveDeptName;
			}
			set
			{
				if ((this._receiveDeptName != value))
				{
					this.SendPropertyChanging();
					this._receiveDeptName = value;
					this.SendPropertyChanged("receiveDeptName");
				}
			}
		}

        /// <summary>
        /// Decimal(18,2) keeps two places after the point, so 1.5 is stored as 1.50. Any further
        /// decimal digits held in memory are not kept by the column.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_dayCount", DbType = "Decimal(18,2) NOT NULL")]
        public decimal dayCount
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

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_aheadDayCount", DbType = "Decimal(18,2) NOT NULL")]
        public decimal aheadDayCount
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
        /// A non-nullable DateTime left unset holds DateTime.MinValue, which lies below the range
        /// SQL datetime accepts. NOT NULL date columns like this one need a real value before
        /// insert.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_aheadDateTime", DbType = "DateTime NOT NULL")]
        public System.DateTime aheadDateTime
		{
			get
			{
				return this._aheadDateTime;
			}
			set
			{
				if ((this._aheadDateTime != value))
				{
					this.SendPropertyChanging();
					this._aheadDateTime = value;
					this.SendPropertyChanged("aheadDateTime");
				}
			}
		}

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_aheadCmpl", DbType = "Int NOT NULL")]
        public int aheadCmpl
		{
			get
			{
				return this._aheadCmpl;
			}
			set
			{
				if ((this._aheadCmpl != value))
				{
					this.SendPropertyChanging();
					this._aheadCmpl = value;
					this.SendPropertyChanged("aheadCmpl");
				}
			}
		}

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_usedDayCount", DbType = "Decimal(18,2) NOT NULL")]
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

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_enterTime", DbType = "DateTime NOT NULL")]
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
        /// This column is nullable, so null maps to SQL NULL. It and endTime are the only nullable
        /// columns in this entity.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_needEndTime", DbType = "DateTime")]
        public System.Nullable<System.DateTime> needEndTime
		{
			get
			{
				return this._needEndTime;
			}
			set
			{
				// The lifted != on Nullable<DateTime> treats null-to-null as equal, so that
				// assignment raises nothing. Null to a date, or a date back to null, counts as a
				// change.
				if ((this._needEndTime != value))
				{
					this.SendPropertyChanging();
					this._needEndTime = value;
					this.SendPropertyChanged("needEndTime");
				}
			}
		}

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_endTime", DbType = "DateTime")]
        public System.Nullable<System.DateTime> endTime
		{
			get
			{
				return this._endTime;
			}
			set
			{
				if ((this._endTime != value))
				{
					this.SendPropertyChanging();
					this._endTime = value;
					this.SendPropertyChanged("endTime");
				}
			}
		}

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_yellowDateTime", DbType = "DateTime NOT NULL")]
        public System.DateTime yellowDateTime
		{
			get
			{
				return this._yellowDateTime;
			}
			set
			{
				if ((this._yellowDateTime != value))
				{
					this.SendPropertyChanging();
					this._yellowDateTime = value;
					this.SendPropertyChanged("yellowDateTime");
				}
			}
		}

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_yellowCompl", DbType = "Int NOT NULL")]
        public int yellowCompl
		{
			get
			{
				return this._yellowCompl;
			}
			set
			{
				if ((this._yellowCompl != value))
				{
					this.SendPropertyChanging();
					this._yellowCompl = value;
					this.SendPropertyChanged("yellowCompl");
				}
			}
		}

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_redDateTime", DbType = "DateTime NOT NULL")]
        public System.DateTime redDateTime
		{
			get
			{
				return this._redDateTime;
			}
			set
			{
				if ((this._redDateTime != value))
				{
					this.SendPropertyChanging();
					this._redDateTime = value;
					this.SendPropertyChanged("redDateTime");
				}
			}
		}

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_redCompl", DbType = "Int NOT NULL")]
        public int redCompl
		{
			get
			{
				return this._redCompl;
			}
			set
			{
				if ((this._redCompl != value))
				{
					this.SendPropertyChanging();
					this._redCompl = value;
					this.SendPropertyChanged("redCompl");
				}
			}
		}

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_timeStatus", DbType = "Int NOT NULL")]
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

        /// <summary>
        /// VarChar(8000) is the longest varchar short of MAX, so text longer than 8000 characters
        /// does not fit this column.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_result", DbType = "VarChar(8000) NOT NULL", CanBeNull = false)]
        public string result
		{
			get
			{
				return this._result;
			}
			set
			{
				if ((this._result != value))
				{
					this.SendPropertyChanging();
					this._result = value;
					this.SendPropertyChanged("result");
				}
			}
		}

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_comment", DbType = "VarChar(8000) NOT NULL", CanBeNull = false)]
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
		
		/// <summary>
		/// Raised before a property's field is overwritten. LINQ to SQL subscribes to it to record
		/// the entity's original state.
		/// </summary>
		public event PropertyChangingEventHandler PropertyChanging;
		
		/// <summary>
		/// Raised after the new value is stored, carrying the property name, for bindings and other
		/// listeners.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// A subclass can override this to add work, but an override that skips the raise hides the
		/// change from LINQ to SQL tracking.
		/// </summary>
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
				// A new args object is created on each call because the property name differs from
				// call to call.
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
