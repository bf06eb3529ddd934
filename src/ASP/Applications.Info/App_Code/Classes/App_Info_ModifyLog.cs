/*
 * LINQ to SQL entity mapped to dbo.App_Info_ModifyLog, with a composite primary key of InfoID,
 * UserID and ModifiedDate. Each column setter ignores an unchanged value. Otherwise it calls the
 * partial Changing hook, raises PropertyChanging, stores the field, raises PropertyChanged and
 * calls the Changed hook, so a DataContext can track the edit. The App_Info_Document reference
 * keeps both ends in step: it moves this row between documents' App_Info_ModifyLog collections and
 * copies the document's ID into InfoID.
 */
#pragma warning disable 1591
namespace Applications.InfoCenter
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.App_Info_ModifyLog")]
	public partial class App_Info_ModifyLog : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One shared instance with an empty property name is reused for every PropertyChanging
		/// raise, so no specific property is named and nothing is allocated per change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private System.Guid _InfoID;
		
		private System.Guid _UserID;
		
		private System.DateTime _ModifiedDate;
		
		private string _ModifiedPersonName;
		
		/// <summary>
		/// Holds the referenced document. It reports whether that document was loaded or assigned,
		/// which the InfoID setter checks.
		/// </summary>
		private EntityRef<App_Info_Document> _App_Info_Document;

		#region Extensibility Method Definitions
		/// <summary>
		/// Partial hooks; calls to any that no other part of the class implements do nothing.
		/// </summary>
		partial void OnCreated();
		partial void OnInfoIDChanging(System.Guid value);
		partial void OnInfoIDChanged();
		partial void OnUserIDChanging(System.Guid value);
		partial void OnUserIDChanged();
		partial void OnModifiedDateChanging(System.DateTime value);
		partial void OnModifiedDateChanged();
		partial void OnModifiedPersonNameChanging(string value);
		partial void OnModifiedPersonNameChanged();
		#endregion

		public App_Info_ModifyLog()
		{
			// Starts the reference at its default state, in which HasLoadedOrAssignedValue is
			// false.
			this._App_Info_Document = default(EntityRef<App_Info_Document>);
			OnCreated();
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_InfoID", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
		public System.Guid InfoID
		{
			get
			{
				return this._InfoID;
			}
			set
			{
				if ((this._InfoID != value))
				{
					// Once a document is loaded or assigned, InfoID can change only through
					// App_Info_Document; setting it directly throws.
					if (this._App_Info_Document.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnInfoIDChanging(value);
					this.SendPropertyChanging();
					this._InfoID = value;
					this.SendPropertyChanged("InfoID");
					this.OnInfoIDChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserID", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
		public System.Guid UserID
		{
			get
			{
				return this._UserID;
			}
			set
			{
				// UserID has no association, so unlike InfoID it carries no foreign-key guard.
				if ((this._UserID != value))
				{
					this.OnUserIDChanging(value);
					this.SendPropertyChanging();
					this._UserID = value;
					this.SendPropertyChanged("UserID");
					this.OnUserIDChanged();
				}
			}
		}
		
		/// <summary>
		/// ModifiedDate is part of the key, so rows for the same InfoID and UserID differ only by
		/// this timestamp.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ModifiedDate", DbType="DateTime NOT NULL", IsPrimaryKey=true)]
		public System.DateTime ModifiedDate
		{
			get
			{
				return this._ModifiedDate;
			}
			set
			{
				if ((this._ModifiedDate != value))
				{
					this.OnModifiedDateChanging(value);
					this.SendPropertyChanging();
					this._ModifiedDate = value;
					this.SendPropertyChanged("ModifiedDate");
					this.OnModifiedDateChanged();
				}
			}
		}
		
		/// <summary>
		/// UpdateCheck.Never leaves this column out of the optimistic concurrency comparison on
		/// update.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ModifiedPersonName", DbType="VarChar(50) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string ModifiedPersonName
		{
			get
			{
				return this._ModifiedPersonName;
			}
			set
			{
				if ((this._ModifiedPersonName != value))
				{
					this.OnModifiedPersonNameChanging(value);
					this.SendPropertyChanging();
					this._ModifiedPersonName = value;
					this.SendPropertyChanged("ModifiedPersonName");
					this.OnModifiedPersonNameChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="App_Info_Document_App_Info_ModifyLog", Storage="_App_Info_Document", ThisKey="InfoID", IsForeignKey=true)]
		public App_Info_Document App_Info_Document
		{
			get
			{
				return this._App_Info_Document.Entity;
			}
			set
			{
				App_Info_Document previousValue = this._App_Info_Document.Entity;
				// Also passes when the value equals the current one but nothing was loaded yet.
				// Assigning null to a fresh entity therefore still runs and sets InfoID to
				// Guid.Empty.
				if (((previousValue != value) 
							|| (this._App_Info_Document.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._App_Info_Document.Entity = null;
						previousValue.App_Info_ModifyLog.Remove(this);
					}
					this._App_Info_Document.Entity = value;
					if ((value != null))
					{
						value.App_Info_ModifyLog.Add(this);
						// Writes the field directly, skipping the InfoID setter's guard, hooks and
						// notifications. The key change is announced only as an App_Info_Document
						// change.
						this._InfoID = value.ID;
					}
					else
					{
						this._InfoID = default(System.Guid);
					}
					this.SendPropertyChanged("App_Info_Document");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raised before every stored change, always with the shared empty-name arguments.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(string propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
#pragma warning restore 1591
