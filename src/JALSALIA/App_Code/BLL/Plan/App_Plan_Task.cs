/*
 * Maps one row of dbo.App_Plan_Task to a LINQ to SQL entity keyed by id alone. The row holds a
 * parent task Guid and several text fields. It also has start and end DateTimes, each with a
 * nullable companion time, start and end event text, work time, member strings and two scale
 * values. Every setter follows the same order: skip when the value is unchanged, else raise
 * PropertyChanging, store, then raise PropertyChanged with the property name. Because of that
 * order, a tracker that takes a snapshot on PropertyChanging sees the old value.
 */
namespace Applications.Plan{
	using System;
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System.ComponentModel;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.App_Plan_Task")]
	public class App_Plan_Task : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// A single empty-named args instance is shared by all instances and all properties, so
		/// PropertyChanging never says which column is changing; only PropertyChanged carries the
		/// name.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private System.Guid _id;
		
		/// <summary>
		/// Both the field and its column are non-nullable, so every row carries some Guid here;
		/// nothing in this class marks a task as having no parent.
		/// </summary>
		private System.Guid _parent_task_id;
		
		private string _name;
		
		private string _content;
		
		private bool _force;
		
		private System.DateTime _create_datetime;
		
		private System.DateTime _start_datetime;
		
		private System.Nullable<System.DateTime> _start_fact_datetime;
		
		private string _start_event;
		
		private System.DateTime _end_datetime;
		
		private System.Nullable<System.DateTime> _end_fact_datetime;
		
		private string _end_event;
		
		private double _worktime;
		
		private string _manage_members;
		
		private string _view_members;
		
		private string _accessories;
		
		private string _memo;
		
		private double _start_scale;
		
		private double _end_scale;
		
		private string _cycle_content;

		#pragma warning disable 0067
		    public event PropertyChangingEventHandler PropertyChanging;
		#pragma warning restore 0067
		
		#pragma warning disable 0067
		    public event PropertyChangedEventHandler PropertyChanged;
		#pragma warning restore 0067
		
		public App_Plan_Task()
		{
		}

		/// <summary>
		/// Only id is the primary key, so changing it on a tracked entity changes its identity as
		/// the DataContext sees it.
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_parent_task_id", DbType="UniqueIdentifier NOT NULL")]
		public System.Guid parent_task_id
		{
			get
			{
				return this._parent_task_id;
			}
			set
			{
				if ((this._parent_task_id != value))
				{
					this.SendPropertyChanging();
					this._parent_task_id = value;
					this.SendPropertyChanged("parent_task_id");
				}
			}
		}
		
		/// <summary>
		/// The setter accepts any string, null included. The NOT NULL rule and the 1000-character
		/// limit of the column are enforced by the database, not by this class.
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
				// For strings, != compares text, not references, so assigning an equal but
				// separate string raises no events.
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_force", DbType="Bit NOT NULL")]
		public bool force
		{
			get
			{
				return this._force;
			}
			set
			{
				if ((this._force != value))
				{
					this.SendPropertyChanging();
					this._force = value;
					this.SendPropertyChanged("force");
				}
			}
		}
		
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
		
		/// <summary>
		/// This column is NOT NULL and the field is a plain DateTime, so it always holds a value,
		/// unlike start_fact_datetime below.
		/// </summary>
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
		
		/// <summary>
		/// Unlike start_datetime, both this field and its column accept null, so a row may carry no
		/// value here.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_start_fact_datetime", DbType="DateTime")]
		public System.Nullable<System.DateTime> start_fact_datetime
		{
			get
			{
				return this._start_fact_datetime;
			}
			set
			{
				// Comparing two Nullable values: null against null counts as equal and raises
				// nothing, while setting a time or clearing one to null raises both events.
				if ((this._start_fact_datetime != value))
				{
					this.SendPropertyChanging();
					this._start_fact_datetime = value;
					this.SendPropertyChanged("start_fact_datetime");
				}
			}
		}
		
		/// <summary>
		/// start_event and end_event map to VarChar(8000), a wider column than the 1000-character
		/// text fields.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_start_event", DbType="VarChar(8000) NOT NULL", CanBeNull=false)]
		public string start_event
		{
			get
			{
				return this._start_event;
			}
			set
			{
				if ((this._start_event != value))
				{
					this.SendPropertyChanging();
					this._start_event = value;
					this.SendPropertyChanged("start_event");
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_end_fact_datetime", DbType="DateTime")]
		public System.Nullable<System.DateTime> end_fact_datetime
		{
			get
			{
				return this._end_fact_datetime;
			}
			set
			{
				if ((this._end_fact_datetime != value))
				{
					this.SendPropertyChanging();
					this._end_fact_datetime = value;
					this.SendPropertyChanged("end_fact_datetime");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_end_event", DbType="VarChar(8000) NOT NULL", CanBeNull=false)]
		public string end_event
		{
			get
			{
				return this._end_event;
			}
			set
			{
				if ((this._end_event != value))
				{
					this.SendPropertyChanging();
					this._end_event = value;
					this.SendPropertyChanged("end_event");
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
				// Doubles are compared with !=, so a value that differs only in the last bit still
				// counts as a change, and assigning NaN raises both events every time because NaN
				// never equals itself.
				if ((this._worktime != value))
				{
					this.SendPropertyChanging();
					this._worktime = value;
					this.SendPropertyChanged("worktime");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_manage_members", DbType="VarChar(1000) NOT NULL", CanBeNull=false)]
		public string manage_members
		{
			get
			{
				return this._manage_members;
			}
			set
			{
				if ((this._manage_members != value))
				{
					this.SendPropertyChanging();
					this._manage_members = value;
					this.SendPropertyChanged("manage_members");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_view_members", DbType="VarChar(1000) NOT NULL", CanBeNull=false)]
		public string view_members
		{
			get
			{
				return this._view_members;
			}
			set
			{
				if ((this._view_members != value))
				{
					this.SendPropertyChanging();
					this._view_members = value;
					this.SendPropertyChanged("view_members");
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
		
		/// <summary>
		/// No range is checked on start_scale or end_scale; any double, negative or above one
		/// included, is stored as given.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_start_scale", DbType="Float NOT NULL")]
		public double start_scale
		{
			get
			{
				return this._start_scale;
			}
			set
			{
				if ((this._start_scale != value))
				{
					this.SendPropertyChanging();
					this._start_scale = value;
					this.SendPropertyChanged("start_scale");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_end_scale", DbType="Float NOT NULL")]
		public double end_scale
		{
			get
			{
				return this._end_scale;
			}
			set
			{
				if ((this._end_scale != value))
				{
					this.SendPropertyChanging();
					this._end_scale = value;
					this.SendPropertyChanged("end_scale");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_cycle_content", DbType="VarChar(1000) NOT NULL", CanBeNull=false)]
		public string cycle_content
		{
			get
			{
				return this._cycle_content;
			}
			set
			{
				if ((this._cycle_content != value))
				{
					this.SendPropertyChanging();
					this._cycle_content = value;
					this.SendPropertyChanged("cycle_content");
				}
			}
		}
		
		/// <summary>
		/// Being protected virtual, these two methods let a subclass add behaviour around every
		/// notification, since all setters route through them.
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
				// A new PropertyChangedEventArgs is built on each call because it carries the
				// property name, unlike the shared changing args.
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
