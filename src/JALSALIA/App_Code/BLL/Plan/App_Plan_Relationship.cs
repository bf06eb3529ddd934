/*
 * Maps one row of dbo.App_Plan_Relationship to an object that a LINQ to SQL DataContext can load,
 * track and save. The row is keyed jointly by task_id and previous_task_id. Each setter does
 * nothing when the new value equals the current one. Otherwise it raises PropertyChanging, stores
 * the value, and then raises PropertyChanged with the property name, so listeners hear about a
 * change both before and after it.
 */
namespace Applications.Plan{
	using System;
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System.ComponentModel;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.App_Plan_Relationship")]
	public class App_Plan_Relationship : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared args object with an empty name is reused for every PropertyChanging call, so
		/// a change allocates nothing, but a listener cannot tell from it which property is about
		/// to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private System.Guid _task_id;
		
		private System.Guid _previous_task_id;
		
		private double _fire_scale;
		
		private int _delay;

		#pragma warning disable 0067
		    public event PropertyChangingEventHandler PropertyChanging;
		#pragma warning restore 0067
		
		#pragma warning disable 0067
		    public event PropertyChangedEventHandler PropertyChanged;
		#pragma warning restore 0067
		
		public App_Plan_Relationship()
		{
		}

		/// <summary>
		/// Both Guid columns carry IsPrimaryKey, so the key is the pair: one task_id may appear
		/// with several previous_task_id values, but any given pair only once.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_task_id", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
		public System.Guid task_id
		{
			get
			{
				return this._task_id;
			}
			set
			{
				// An equal value skips both events, so assigning the same value again never marks
				// the entity as changed.
				if ((this._task_id != value))
				{
					this.SendPropertyChanging();
					this._task_id = value;
					this.SendPropertyChanged("task_id");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_previous_task_id", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
		public System.Guid previous_task_id
		{
			get
			{
				return this._previous_task_id;
			}
			set
			{
				if ((this._previous_task_id != value))
				{
					this.SendPropertyChanging();
					this._previous_task_id = value;
					this.SendPropertyChanged("previous_task_id");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_fire_scale", DbType="Float NOT NULL")]
		public double fire_scale
		{
			get
			{
				return this._fire_scale;
			}
			set
			{
				if ((this._fire_scale != value))
				{
					this.SendPropertyChanging();
					this._fire_scale = value;
					this.SendPropertyChanged("fire_scale");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_delay", DbType="Int NOT NULL")]
		public int delay
		{
			get
			{
				return this._delay;
			}
			set
			{
				if ((this._delay != value))
				{
					this.SendPropertyChanging();
					this._delay = value;
					this.SendPropertyChanged("delay");
				}
			}
		}
		
		protected virtual void SendPropertyChanging()
		{
			// With no subscribers the event field is null, and invoking it would throw, so the
			// call is guarded.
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
}
