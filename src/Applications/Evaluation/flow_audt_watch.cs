/*
 * Maps one row of dbo.flow_audt_watch for LINQ to SQL using the same pattern as flow_audt_process.
 * It has attribute-mapped private fields, setters that raise PropertyChanging before and
 * PropertyChanged after storing a differing value, and a database-generated id read back on
 * insert. Unlike that entity, itemInsId and feeInsId are nullable ints, and userId, reference,
 * content and comment are nullable strings, so a row can be saved without them.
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
	/// The Name here is the table LINQ to SQL uses for this type.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.flow_audt_watch")]
	public class flow_audt_watch : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// These are shared empty-name args, as in flow_audt_process, so PropertyChanging here
		/// likewise does not say which property is about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// LINQ to SQL fills these fields directly through the Storage names when it loads a row,
		/// bypassing the setters.
		/// </summary>
		private int _id;
		
		private string _number;
		
		private System.Nullable<int> _itemInsId;
		
		private string _type;
		
		private System.Nullable<int> _feeInsId;
		
		private string _deptId;
		
		private string _userId;
		
		private System.DateTime _createTime;
		
		private string _reference;
		
		private string _content;
		
		private string _comment;

        public flow_audt_watch()
		{
		}

		/// <summary>
		/// This is the identity primary key, so leave it unset on a new object. After insert, the
		/// generated value is synced back into _id.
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
				if ((this._id != value))
				{
					this.SendPropertyChanging();
					this._id = value;
					this.SendPropertyChanged("id");
				}
			}
		}

        /// <summary>
        /// This column is NOT NULL with CanBeNull = false, as are type and deptId. These three
        /// strings, plus createTime, need values before a row can be inserted.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_number", DbType = "VarChar(100) NOT NULL", CanBeNull = false)]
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

        /// <summary>
        /// This nullable int maps to a nullable column, so null writes SQL NULL. The lifted !=
        /// treats null-to-null as no change.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_itemInsId", DbType = "Int")]
        public System.Nullable<int> itemInsId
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

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_type", DbType = "VarChar(100) NOT NULL", CanBeNull = false)]
        public string type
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

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_feeInsId", DbType = "Int")]
        public System.Nullable<int> feeInsId
		{
			get
			{
				return this._feeInsId;
			}
			set
			{
				if ((this._feeInsId != value))
				{
					this.SendPropertyChanging();
					this._feeInsId = value;
					this.SendPropertyChanged("feeInsId");
				}
			}
		}

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_deptId", DbType = "VarChar(100) NOT NULL", CanBeNull = false)]
        public string deptId
		{
			get
			{
				return this._deptId;
			}
			set
			{
				if ((this._deptId != value))
				{
					this.SendPropertyChanging();
					this._deptId = value;
					this.SendPropertyChanged("deptId");
				}
			}
		}

        /// <summary>
        /// This column has neither NOT NULL nor CanBeNull = false, so LINQ to SQL treats it as
        /// nullable and null is a valid stored value.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_userId", DbType = "VarChar(100)")]
        public string userId
		{
			get
			{
				return this._userId;
			}
			set
			{
				if ((this._userId != value))
				{
					this.SendPropertyChanging();
					this._userId = value;
					this.SendPropertyChanged("userId");
				}
			}
		}

        /// <summary>
        /// An unset value here is DateTime.MinValue, which is below the SQL datetime range, so set
        /// it before insert.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_createTime", DbType = "DateTime NOT NULL")]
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

        /// <summary>
        /// Like content and comment, this nullable text column is capped at 8000 characters.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_reference", DbType = "VarChar(8000)")]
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

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_content", DbType = "VarChar(8000)")]
        public string content
		{
			get
			{
				return this._content;
			}
			set
			{
				if ((this._content != value))
				{
					this.SendPropertyChanging();
					this._content = value;
					this.SendPropertyChanged("content");
				}
			}
		}

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_comment", DbType = "VarChar(8000)")]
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
		/// LINQ to SQL listens to this event to snapshot the row before its first change.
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

		/// <summary>
		/// This sends the property name so listeners can tell which column changed, unlike the
		/// nameless changing event.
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
