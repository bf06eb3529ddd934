/*
 * Maps one scheduled-job row of dbo.Basic_JobSchedulers, keyed by Code, to an object the LINQ to
 * SQL context tracks. Setters change nothing when the value is equal; otherwise they raise
 * PropertyChanging, store the value and raise PropertyChanged. Every non-key column sets
 * UpdateCheck.Never, so updates match rows by Code alone and write over concurrent edits rather
 * than failing with a conflict. NextFireTime has no column mapping, so it lives only in memory.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Basic_JobSchedulers
{
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Basic_JobSchedulers")]
	internal class Basic_JobSchedulers : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One shared instance suffices because the changing notification never names a property.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private string _Code;
		
		private string _Name;
		
		private System.Nullable<System.DateTime> _PreviousFireTime;
		
		private string _JobType;
		
		private string _JobParamater;
		
		private string _TriggerType;
		
		private string _TriggerParamater;
		
		private bool _Valid;

		public Basic_JobSchedulers()
		{
		}
		
		/// <summary>
		/// The only key and the only column used to find the row on update or delete; it is a
		/// caller-assigned string, not generated.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Code", DbType="VarChar(200) NOT NULL", CanBeNull=false, IsPrimaryKey=true)]
		public string Code
		{
			get
			{
				return this._Code;
			}
			set
			{
				// String comparison is by value, so assigning an equal code raises no events.
				if ((this._Code != value))
				{
					this.SendPropertyChanging();
					this._Code = value;
					this.SendPropertyChanged("Code");
				}
			}
		}
		
		/// <summary>
		/// Not part of the concurrency check, so a changed Name elsewhere does not stop an update
		/// made from this object.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", DbType="VarChar(200) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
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
					this.SendPropertyChanging();
					this._Name = value;
					this.SendPropertyChanged("Name");
				}
			}
		}
		
		/// <summary>
		/// Nullable because the column allows NULL; lifted comparison means null to a date, or a
		/// date to null, counts as a change.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PreviousFireTime", DbType="DateTime", UpdateCheck=UpdateCheck.Never)]
		public System.Nullable<System.DateTime> PreviousFireTime
		{
			get
			{
				return this._PreviousFireTime;
			}
			set
			{
				if ((this._PreviousFireTime != value))
				{
					this.SendPropertyChanging();
					this._PreviousFireTime = value;
					this.SendPropertyChanged("PreviousFireTime");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_JobType", DbType="VarChar(200) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string JobType
		{
			get
			{
				return this._JobType;
			}
			set
			{
				if ((this._JobType != value))
				{
					this.SendPropertyChanging();
					this._JobType = value;
					this.SendPropertyChanged("JobType");
				}
			}
		}
		
		/// <summary>
		/// VarChar(MAX) holds parameter text of any length; the setter does not check content or
		/// null even though the column is NOT NULL.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_JobParamater", DbType="VarChar(MAX) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string JobParamater
		{
			get
			{
				return this._JobParamater;
			}
			set
			{
				if ((this._JobParamater != value))
				{
					this.SendPropertyChanging();
					this._JobParamater = value;
					this.SendPropertyChanged("JobParamater");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TriggerType", DbType="VarChar(200) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string TriggerType
		{
			get
			{
				return this._TriggerType;
			}
			set
			{
				if ((this._TriggerType != value))
				{
					this.SendPropertyChanging();
					this._TriggerType = value;
					this.SendPropertyChanged("TriggerType");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TriggerParamater", DbType="VarChar(MAX) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string TriggerParamater
		{
			get
			{
				return this._TriggerParamater;
			}
			set
			{
				if ((this._TriggerParamater != value))
				{
					this.SendPropertyChanging();
					this._TriggerParamater = value;
					this.SendPropertyChanged("TriggerParamater");
				}
			}
		}
		
		/// <summary>
		/// A non-nullable bool, so it loads as false or true and never as null.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Valid", DbType="Bit NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public bool Valid
		{
			get
			{
				return this._Valid;
			}
			set
			{
				if ((this._Valid != value))
				{
					this.SendPropertyChanging();
					this._Valid = value;
					this.SendPropertyChanged("Valid");
				}
			}
		}
		
		/// <summary>
		/// A plain auto-property with no change events, so setting it is invisible to the context
		/// and it reads null after each load.
		/// </summary>
		public System.Nullable<System.DateTime> NextFireTime { get; set; } // 下次运行的时间，不存入数据库
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Runs only when a handler is attached; a tracking context attaches one to follow edits.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Allocates new args on each call because each notification names its own property.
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
