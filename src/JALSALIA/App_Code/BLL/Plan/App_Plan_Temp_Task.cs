/*
 * Maps one row of dbo.App_Plan_Temp_Task to a LINQ to SQL entity keyed by id. The row holds a
 * name, content and text fields, create, start and end DateTimes that are always present, a double
 * work time, an int flow_completed and a nullable flow_completedatetime. Every setter compares the
 * new value with the stored one and leaves both events unraised when they are equal. Otherwise it
 * raises PropertyChanging with shared empty args, stores the value, and raises PropertyChanged
 * naming the property.
 */
namespace Applications.Plan{
	using System;
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System.ComponentModel;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.App_Plan_Temp_Task")]
	public class App_Plan_Temp_Task : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// Reused for every PropertyChanging call; because its name is empty, a listener learns
		/// that something is changing but not what.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private System.Guid _id;
		
		private string _name;
		
		private string _content;
		
		private System.DateTime _create_datetime;
		
		private System.DateTime _start_datetime;
		
		private System.DateTime _end_datetime;
		
		private double _worktime;
		
		private string _accessories;
		
		private string _memo;
		
		private string _auditing;
		
		private string _examine;
		
		private int _flow_completed;
		
		private System.Nullable<System.DateTime> _flow_completedatetime;

		#pragma warning disable 0067
		    public event PropertyChangingEventHandler PropertyChanging;
		#pragma warning restore 0067
		
		#pragma warning disable 0067
		    public event PropertyChangedEventHandler PropertyChanged;
		#pragma warning restore 0067
		
		public App_Plan_Temp_Task()
		{
		}

		/// <summary>
		/// id is the sole primary key, so two rows can never share an id, whatever their other
		/// fields hold.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_id", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
		public System.Guid id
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
		/// The setter accepts null and any length; the NOT NULL rule and the 1000-character limit
		/// take effect only in the database.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_name", DbType="VarChar(1000) NOT NULL", CanBeNull=false)]
		public string name
		{
			get
			{
				return this._name;
			}
			set
			{
				// The string comparison is by value, so reassigning identical text produces no
				// notifications.
				if ((this._name != value))
				{
					this.SendPropertyChanging();
					this._name = value;
					this.SendPropertyChanged("name");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_content", DbType="VarChar(1000) NOT NULL", CanBeNull=false)]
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
		
		/// <summary>
		/// These three DateTime columns are NOT NULL and the fields are plain DateTime, so each row
		/// always has all three; nothing here requires start to precede end.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_create_datetime", DbType="DateTime NOT NULL")]
		public System.DateTime create_datetime
		{
			get
			{
				return this._create_datetime;
			}
			set
			{
				if ((this._create_datetime != value))
				{
					this.SendPropertyChanging();
					this._create_datetime = value;
					this.SendPropertyChanged("create_datetime");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_start_datetime", DbType="DateTime NOT NULL")]
		public System.DateTime start_datetime
		{
			get
			{
				return this._start_datetime;
			}
			set
			{
				if ((this._start_datetime != value))
				{
					this.SendPropertyChanging();
					this._start_datetime = value;
					this.SendPropertyChanged("start_datetime");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_end_datetime", DbType="DateTime NOT NULL")]
		public System.DateTime end_datetime
		{
			get
			{
				return this._end_datetime;
			}
			set
			{
				if ((this._end_datetime != value))
				{
					this.SendPropertyChanging();
					this._end_datetime = value;
					this.SendPropertyChanged("end_datetime");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_worktime", DbType="Float NOT NULL")]
		public double worktime
		{
			get
			{
				return this._worktime;
			}
			set
			{
				// Compared with != on doubles: a NaN value raises both events each time it is
				// assigned, since NaN differs from itself.
				if ((this._worktime != value))
				{
					this.SendPropertyChanging();
					this._worktime = value;
					this.SendPropertyChanged("worktime");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_accessories", DbType="VarChar(1000) NOT NULL", CanBeNull=false)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_memo", DbType="VarChar(1000) NOT NULL", CanBeNull=false)]
		public string memo
		{
			get
			{
				return this._memo;
			}
			set
			{
				if ((this._memo != value))
				{
					this.SendPropertyChanging();
					this._memo = value;
					this.SendPropertyChanged("memo");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_auditing", DbType="VarChar(1000) NOT NULL", CanBeNull=false)]
		public string auditing
		{
			get
			{
				return this._auditing;
			}
			set
			{
				if ((this._auditing != value))
				{
					this.SendPropertyChanging();
					this._auditing = value;
					this.SendPropertyChanged("auditing");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_examine", DbType="VarChar(1000) NOT NULL", CanBeNull=false)]
		public string examine
		{
			get
			{
				return this._examine;
			}
			set
			{
				if ((this._examine != value))
				{
					this.SendPropertyChanging();
					this._examine = value;
					this.SendPropertyChanged("examine");
				}
			}
		}
		
		/// <summary>
		/// An int column the class does not restrict: any int, negative included, is stored.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_flow_completed", DbType="Int NOT NULL")]
		public int flow_completed
		{
			get
			{
				return this._flow_completed;
			}
			set
			{
				if ((this._flow_completed != value))
				{
					this.SendPropertyChanging();
					this._flow_completed = value;
					this.SendPropertyChanged("flow_completed");
				}
			}
		}
		
		/// <summary>
		/// This field and its column accept null, so a row can carry flow_completed without any
		/// flow_completedatetime; the two are not kept in step here.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_flow_completedatetime", DbType="DateTime")]
		public System.Nullable<System.DateTime> flow_completedatetime
		{
			get
			{
				return this._flow_completedatetime;
			}
			set
			{
				// Nullable comparison: null to null is no change, while null to a time or a time
				// to null raises both events.
				if ((this._flow_completedatetime != value))
				{
					this.SendPropertyChanging();
					this._flow_completedatetime = value;
					this.SendPropertyChanged("flow_completedatetime");
				}
			}
		}
		
		/// <summary>
		/// Every setter calls this before the field changes, so listeners observe the old value at
		/// that point.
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
			// Guarded because the event is null when nothing has subscribed; a new args object
			// carries the changed property's name.
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
