/*
 * Maps one row of dbo.InBox to an object that the LINQ to SQL data context can track. Each setter
 * compares the new value with the stored one and returns without effect when they are equal. When
 * the value differs, the setter raises PropertyChanging, stores the value, then raises
 * PropertyChanged with the property name. Dates and times are kept as plain strings, so nothing
 * here parses or checks them.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq.Expressions;


namespace Applications.SMS2
{
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.InBox")]
	public class InBox : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// A single shared instance is enough because the changing event never names the property,
		/// which saves an allocation on every set.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;

		private string _mbno;
		
		private string _Msg;
		
		private string _Arrivedate;
		
		private string _ArriveTime;
		
		private string _CommPort;

		public InBox()
		{
		}
		
		/// <summary>
		/// The database generates the identity; AutoSync.OnInsert copies the new value back into ID
		/// after SubmitChanges inserts the row, so a new InBox keeps 0 until then.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int ID
		{
			get
			{
				return this._ID;
			}
			set
			{
				// Strings compare by value here, so setting "abc" over an equal "abc" raises no
				// events and is not seen as a change.
				if ((this._ID != value))
				{
					// Raised before the field is overwritten so a listening change tracker can
					// still record the original value.
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_mbno", DbType="NVarChar(50)")]
		public string mbno
		{
			get
			{
				return this._mbno;
			}
			set
			{
				if ((this._mbno != value))
				{
					this.SendPropertyChanging();
					this._mbno = value;
					this.SendPropertyChanged("mbno");
				}
			}
		}
		
		/// <summary>
		/// The DbType only describes the column; the setter does not limit length, so a value
		/// longer than 200 characters is accepted here and reaches the database only on submit.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Msg", DbType="NVarChar(200)")]
		public string Msg
		{
			get
			{
				return this._Msg;
			}
			set
			{
				if ((this._Msg != value))
				{
					this.SendPropertyChanging();
					this._Msg = value;
					this.SendPropertyChanged("Msg");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Arrivedate", DbType="NVarChar(50)")]
		public string Arrivedate
		{
			get
			{
				return this._Arrivedate;
			}
			set
			{
				if ((this._Arrivedate != value))
				{
					this.SendPropertyChanging();
					this._Arrivedate = value;
					this.SendPropertyChanged("Arrivedate");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ArriveTime", DbType="NVarChar(50)")]
		public string ArriveTime
		{
			get
			{
				return this._ArriveTime;
			}
			set
			{
				if ((this._ArriveTime != value))
				{
					this.SendPropertyChanging();
					this._ArriveTime = value;
					this.SendPropertyChanged("ArriveTime");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CommPort", DbType="NVarChar(50)")]
		public string CommPort
		{
			get
			{
				return this._CommPort;
			}
			set
			{
				if ((this._CommPort != value))
				{
					this.SendPropertyChanging();
					this._CommPort = value;
					this.SendPropertyChanged("CommPort");
				}
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Does nothing when no handler is attached, for example on an object that no context
		/// tracks.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Unlike the changing event, this one carries the property name and allocates new args on
		/// each call.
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
