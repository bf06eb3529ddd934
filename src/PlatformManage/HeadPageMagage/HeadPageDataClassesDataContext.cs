/*
 * LINQ to SQL mapping for the App_Head_ShowSettion table in the JALSALIAApplication database. The
 * data context exposes that table, and each entity row reports property changes so the context can
 * track edits and write them back on submit.
 */
namespace PlatformManage.HeadPageMagage {
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;
	
	
	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="JALSALIAApplication")]
	public partial class HeadPageDataClassesDataContext : System.Data.Linq.DataContext {
		
		/// <summary>
		/// One AttributeMappingSource is shared by every context instance; it reads the Table and
		/// Column attributes on the entity classes below.
		/// </summary>
		private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();
		
		/// <summary>
		/// Takes the connection string "JALSALIAApplicationConnectionString" from configuration; a
		/// missing entry makes ConnectionStrings return null and construction fail.
		/// </summary>
		public HeadPageDataClassesDataContext() : 
				base(global::System.Configuration.ConfigurationManager.ConnectionStrings["JALSALIAApplicationConnectionString"].ConnectionString, mappingSource) {
		}
		
		/// <summary>
		/// The remaining constructors let callers supply their own connection or mapping source
		/// instead of the configured defaults.
		/// </summary>
		public HeadPageDataClassesDataContext(string connection) : 
				base(connection, mappingSource) {
		}
		
		public HeadPageDataClassesDataContext(System.Data.IDbConnection connection) : 
				base(connection, mappingSource) {
		}
		
		public HeadPageDataClassesDataContext(string connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource) {
		}
		
		public HeadPageDataClassesDataContext(System.Data.IDbConnection connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource) {
		}
		
		public System.Data.Linq.Table<App_Head_ShowSettion> App_Head_ShowSettion {
			get {
				// GetTable returns the context's tracked table, so queries and inserts through
				// this property take part in the context's change tracking.
				return this.GetTable<App_Head_ShowSettion>();
			}
		}
	}
    [global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.App_Head_ShowSettion")]
	public partial class App_Head_ShowSettion : INotifyPropertyChanging, INotifyPropertyChanged {
		
		/// <summary>
		/// One shared instance with an empty property name is raised for every PropertyChanging
		/// notification, so no allocation is needed per change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _Location;
		
		private int _Taxis;
		
		private string _Source;
		
		private int _Amount;
		
		private string _Parameter;
		
		public App_Head_ShowSettion() {
		}
		
		/// <summary>
		/// Location and Taxis together form the composite primary key, so each (Location, Taxis)
		/// pair identifies one row.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Location", DbType="Int NOT NULL", IsPrimaryKey=true)]
		public int Location {
			get {
				return this._Location;
			}
			set {
				// Each setter raises changing, stores the value and raises changed only when the
				// value really differs; assigning the same value leaves the row unmodified for the
				// context.
				if ((this._Location != value)) {
					this.SendPropertyChanging();
					this._Location = value;
					this.SendPropertyChanged("Location");
                }
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Taxis", DbType="Int NOT NULL", IsPrimaryKey=true)]
		public int Taxis {
			get {
				return this._Taxis;
			}
			set {
				if ((this._Taxis != value)) {
					this.SendPropertyChanging();
					this._Taxis = value;
					this.SendPropertyChanged("Taxis");
				}
			}
		}
		
		/// <summary>
		/// NOT NULL and CanBeNull=false: a null Source fails when changes are submitted.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Source", DbType="VarChar(500) NOT NULL", CanBeNull=false)]
		public string Source {
			get {
				return this._Source;
			}
			set {
				if ((this._Source != value)) {
					this.SendPropertyChanging();
					this._Source = value;
					this.SendPropertyChanged("Source");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Amount", DbType="Int NOT NULL")]
		public int Amount {
			get {
				return this._Amount;
			}
			set {
				if ((this._Amount != value)) {
					this.SendPropertyChanging();
					this._Amount = value;
					this.SendPropertyChanged("Amount");
				}
			}
		}
		
		/// <summary>
		/// Parameter is likewise non-nullable, up to 1000 VarChar characters.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Parameter", DbType="VarChar(1000) NOT NULL", CanBeNull=false)]
		public string Parameter {
			get {
				return this._Parameter;
			}
			set {
				if ((this._Parameter != value)) {
					this.SendPropertyChanging();
					this._Parameter = value;
					this.SendPropertyChanged("Parameter");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// PropertyChanging lets the DataContext note a row's original values before the first
		/// change.
		/// </summary>
		protected virtual void SendPropertyChanging() {
			if ((this.PropertyChanging != null)) {
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName) {
			if ((this.PropertyChanged != null)) {
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
#pragma warning restore 1591
