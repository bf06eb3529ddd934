/*
 * Maps one row of dbo.App_Plan_Temp_Dispose_Member to a LINQ to SQL entity keyed by id. Besides
 * its key it stores task_id, a member string, two double scales and five text fields. Each setter
 * returns early when the value is unchanged; otherwise it raises PropertyChanging, assigns the
 * field, then raises PropertyChanged with the property name.
 */
namespace Applications.Plan{
	using System;
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System.ComponentModel;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.App_Plan_Temp_Dispose_Member")]
	public class App_Plan_Temp_Dispose_Member : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One empty-named args object serves every PropertyChanging call of every instance, so it
		/// carries no property name.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private System.Guid _id;
		
		private System.Guid _task_id;
		
		private string _member;
		
		private double _work_scale;
		
		private double _complete_scale;
		
		private string _accessories;
		
		private string _content;
		
		private string _memo;
		
		private string _auditing;
		
		private string _examine;

		#pragma warning disable 0067
		    public event PropertyChangingEventHandler PropertyChanging;
		#pragma warning restore 0067
		
		#pragma warning disable 0067
		    public event PropertyChangedEventHandler PropertyChanged;
		#pragma warning restore 0067
		
		public App_Plan_Temp_Dispose_Member()
		{
		}

		/// <summary>
		/// Only id is the key, so any number of rows may share the same task_id or member.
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
		/// task_id is a NOT NULL Guid with no association mapping here, so the DataContext will not
		/// load a related task object; joining to a task is left to queries.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_task_id", DbType="UniqueIdentifier NOT NULL")]
		public System.Guid task_id
		{
			get
			{
				return this._task_id;
			}
			set
			{
				if ((this._task_id != value))
				{
					this.SendPropertyChanging();
					this._task_id = value;
					this.SendPropertyChanged("task_id");
				}
			}
		}
		
		/// <summary>
		/// The setter takes null or text longer than 1000 characters without complaint; the column
		/// limits apply only when the row reaches the database.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_member", DbType="VarChar(1000) NOT NULL", CanBeNull=false)]
		public string member
		{
			get
			{
				return this._member;
			}
			set
			{
				// String != compares contents, so an equal copy of the current text raises no
				// events.
				if ((this._member != value))
				{
					this.SendPropertyChanging();
					this._member = value;
					this.SendPropertyChanged("member");
				}
			}
		}
		
		/// <summary>
		/// work_scale and complete_scale accept any double, with no range or relation between the
		/// two checked here.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_work_scale", DbType="Float NOT NULL")]
		public double work_scale
		{
			get
			{
				return this._work_scale;
			}
			set
			{
				// != on doubles: NaN always counts as a change, since NaN is never equal to
				// itself.
				if ((this._work_scale != value))
				{
					this.SendPropertyChanging();
					this._work_scale = value;
					this.SendPropertyChanged("work_scale");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_complete_scale", DbType="Float NOT NULL")]
		public double complete_scale
		{
			get
			{
				return this._complete_scale;
			}
			set
			{
				if ((this._complete_scale != value))
				{
					this.SendPropertyChanging();
					this._complete_scale = value;
					this.SendPropertyChanged("complete_scale");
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
		/// All setters call this before assigning, so listeners see the entity still holding its
		/// old value.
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
				// A fresh args object is created each time, because it carries the name of the
				// property that changed.
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
