/*
 * Maps one row of dbo.App_Archives_Purview, keyed by the pair ArchivesID and MemberID, to a LINQ
 * to SQL entity that raises change notifications before and after each real change. ArchivesID
 * also serves as the foreign key to App_Archives_Document. The App_Archives_Document property
 * keeps both sides of that link consistent: it moves this row from the old document's
 * App_Archives_Purview collection into the new one and copies the document's ID into the key.
 */
#pragma warning disable 1591
namespace Applications.ArchivesCenter
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System;
	using System.ComponentModel;
	
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.App_Archives_Purview")]
	public class App_Archives_Purview : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// Every PropertyChanging event sends this one shared instance, which has an empty property
		/// name, so no arguments object is allocated per change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private System.Guid _ArchivesID;
		
		private System.Guid _MemberID;
		
		private EntityRef<App_Archives_Document> _App_Archives_Document;

		public App_Archives_Purview()
		{
			this._App_Archives_Document = default(EntityRef<App_Archives_Document>);
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ArchivesID", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
		public System.Guid ArchivesID
		{
			get
			{
				return this._ArchivesID;
			}
			set
			{
				if ((this._ArchivesID != value))
				{
					// Once the document reference is loaded or assigned, the key can no longer be
					// set directly. Change it by assigning App_Archives_Document instead.
					if (this._App_Archives_Document.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._ArchivesID = value;
					this.SendPropertyChanged("ArchivesID");
				}
			}
		}
		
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="App_Archives_Document_App_Archives_Purview", Storage="_App_Archives_Document", ThisKey="ArchivesID", IsForeignKey=true)]
		public App_Archives_Document App_Archives_Document
		{
			get
			{
				return this._App_Archives_Document.Entity;
			}
			set
			{
				App_Archives_Document oldDocument = this._App_Archives_Document.Entity;
				// The body also runs when the reference was never loaded, even if value equals the
				// current entity. For example, assigning null at that point still records null and
				// resets ArchivesID to Guid.Empty.
				if (((oldDocument != value) 
							|| (this._App_Archives_Document.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((oldDocument != null))
					{
						this._App_Archives_Document.Entity = null;
						oldDocument.App_Archives_Purview.Remove(this);
					}
					this._App_Archives_Document.Entity = value;
					if ((value != null))
					{
						value.App_Archives_Purview.Add(this);
						// The key is written to the field rather than through the ArchivesID
						// setter, which would throw now that the reference holds a value.
						this._ArchivesID = value.ID;
					}
					else
					{
						this._ArchivesID = default(System.Guid);
					}
					this.SendPropertyChanged("App_Archives_Document");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;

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
