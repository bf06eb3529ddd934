/*
 * LINQ to SQL entity mapped to dbo.App_Info_Purview, keyed by the pair InfoID and MemberID.
 * Setters ignore unchanged values and otherwise raise PropertyChanging before the store and
 * PropertyChanged after it. The class defines no partial hooks. The App_Info_Document reference
 * moves this row between documents' App_Info_Purview collections and keeps InfoID equal to the
 * referenced document's ID, or Guid.Empty when cleared.
 */
#pragma warning disable 1591
namespace Applications.InfoCenter
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System;
	using System.ComponentModel;
	
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.App_Info_Purview")]
	public class App_Info_Purview : INotifyPropertyChanging, INotifyPropertyChanged
	{
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private System.Guid _InfoID;
		
		private System.Guid _MemberID;
		
		private EntityRef<App_Info_Document> _App_Info_Document;

		public App_Info_Purview()
		{
			// Default reference state: not loaded or assigned, so InfoID can still be set
			// directly.
			this._App_Info_Document = default(EntityRef<App_Info_Document>);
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
					// Once the document reference is loaded or assigned, InfoID may change only by
					// assigning App_Info_Document; a direct change throws
					// ForeignKeyReferenceAlreadyHasValueException.
					if (this._App_Info_Document.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._InfoID = value;
					this.SendPropertyChanged("InfoID");
				}
			}
		}
		
		/// <summary>
		/// MemberID is not tied to an association here, so it can be set at any time.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MemberID", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
		public System.Guid MemberID
		{
			get
			{
				return this._MemberID;
			}
			set
			{
				if ((this._MemberID != value))
				{
					this.SendPropertyChanging();
					this._MemberID = value;
					this.SendPropertyChanged("MemberID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="App_Info_Document_App_Info_Purview", Storage="_App_Info_Document", ThisKey="InfoID", IsForeignKey=true)]
		public App_Info_Document App_Info_Document
		{
			get
			{
				return this._App_Info_Document.Entity;
			}
			set
			{
				App_Info_Document oldDocument = this._App_Info_Document.Entity;
				// Runs on a real change, or on the first assignment while nothing was loaded, even
				// when that value equals the current one.
				if (((oldDocument != value) 
							|| (this._App_Info_Document.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((oldDocument != null))
					{
						this._App_Info_Document.Entity = null;
						oldDocument.App_Info_Purview.Remove(this);
					}
					this._App_Info_Document.Entity = value;
					if ((value != null))
					{
						value.App_Info_Purview.Add(this);
						// The key follows the new document. Assigning null instead resets InfoID
						// to Guid.Empty.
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
		/// Shares one empty-name argument object for all changing notifications.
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
