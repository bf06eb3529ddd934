/*
 * Maps one row of dbo.badoutbox, an outgoing-message record, to a change-notifying object for the
 * LINQ to SQL data context. Every setter does nothing when the new value equals the stored one.
 * Otherwise it raises PropertyChanging, stores the value and raises PropertyChanged with the
 * property name, which lets a tracking context detect edits. Except for the identity key and the
 * nullable ExpressLevel, every column is a string, dates and times included.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq.Expressions;


namespace Applications.SMS2
{
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.badoutbox")]
	public class badoutbox : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// Shared because the changing notification carries no property name, so one immutable
		/// instance serves every setter and every object.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private System.Nullable<int> _ExpressLevel;
		
		private string _SN;
		
		private string _username;
		
		private string _mbno;
		
		private string _Msg;
		
		private string _senddate;
		
		private string _SendTime;
		
		private string _smstype;
		
		private string _CommPort;
		
		public badoutbox()
		{
		}
		
		/// <summary>
		/// Generated by the database on insert and copied back into the object after SubmitChanges;
		/// before that a new object holds 0.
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
				if ((this._ID != value))
				{
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
				}
			}
		}
		
		/// <summary>
		/// Nullable because the Int column allows NULL; a row without a level loads as null rather
		/// than 0.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ExpressLevel", DbType="Int")]
		public System.Nullable<int> ExpressLevel
		{
			get
			{
				return this._ExpressLevel;
			}
			set
			{
				// Lifted comparison on Nullable<int>: null against 3 counts as a change and raises
				// events, while null against null counts as equal and raises none.
				if ((this._ExpressLevel != value))
				{
					// Must come before the assignment so a tracking context can still read the old
					// value when it snapshots the object.
					this.SendPropertyChanging();
					this._ExpressLevel = value;
					this.SendPropertyChanged("ExpressLevel");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SN", DbType="NVarChar(50)")]
		public string SN
		{
			get
			{
				return this._SN;
			}
			set
			{
				if ((this._SN != value))
				{
					this.SendPropertyChanging();
					this._SN = value;
					this.SendPropertyChanged("SN");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_username", DbType="NVarChar(50)")]
		public string username
		{
			get
			{
				return this._username;
			}
			set
			{
				if ((this._username != value))
				{
					this.SendPropertyChanging();
					this._username = value;
					this.SendPropertyChanged("username");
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
		/// The declared length is not enforced by the setter; an overlong message is only rejected
		/// by the database when changes are submitted.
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
		
		/// <summary>
		/// Stored as text, so ordering or filtering by this column compares strings, not dates.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_senddate", DbType="NVarChar(50)")]
		public string senddate
		{
			get
			{
				return this._senddate;
			}
			set
			{
				if ((this._senddate != value))
				{
					this.SendPropertyChanging();
					this._senddate = value;
					this.SendPropertyChanged("senddate");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SendTime", DbType="NVarChar(50)")]
		public string SendTime
		{
			get
			{
				return this._SendTime;
			}
			set
			{
				if ((this._SendTime != value))
				{
					this.SendPropertyChanging();
					this._SendTime = value;
					this.SendPropertyChanged("SendTime");
				}
			}
		}
		
		/// <summary>
		/// The narrowest column in this table; as with the others, length is not checked on
		/// assignment.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_smstype", DbType="NVarChar(10)")]
		public string smstype
		{
			get
			{
				return this._smstype;
			}
			set
			{
				if ((this._smstype != value))
				{
					this.SendPropertyChanging();
					this._smstype = value;
					this.SendPropertyChanged("smstype");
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
		/// Skips the call when no handler is attached, for example on an object that no context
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
		/// Creates fresh event args per call because, unlike the changing event, these carry the
		/// property name.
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
