/*
 * Maps three report tables to LINQ to SQL entities and exposes them through a DataContext. Each
 * entity property keeps a private backing field named in its Column attribute. When a new value
 * differs, the setter calls the partial Changing hook, raises PropertyChanging, stores the value,
 * raises PropertyChanged with the property name, and calls the partial Changed hook. The
 * DataContext uses these notifications to track which loaded entities must be updated on
 * SubmitChanges, and every context instance shares one attribute-based mapping source.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data;
using System.Linq.Expressions;
using System.ComponentModel;
using System.Configuration;

namespace Applications.ReportDesigner
{
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.App_Report_DataSet")]
	public partial class App_Report_DataSet : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared args instance with an empty name is sent for every PropertyChanging event, so
		/// listeners learn that this object is about to change but not which property.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// Key assigned by the database; see the id property.
		/// </summary>
		private int _id;
		
		private int _p_id;
		
		private string _name;
		
		/// <summary>
		/// Nullable to match the Int column, which allows NULL.
		/// </summary>
		private System.Nullable<int> _type;
		
		private string _conn;
		
		private string _sql_str;
		
		private string _cus_prog;

		private string _return_variable;

        #region 可扩展性方法定义
        /// <summary>
        /// Partial hooks: if no other part of this partial class implements one, calls to it have
        /// no effect. OnCreated runs at the end of the constructor.
        /// </summary>
        partial void OnCreated();
        partial void OnidChanging(int value);
        partial void OnidChanged();
        partial void Onp_idChanging(int value);
        partial void Onp_idChanged();
        partial void OnnameChanging(string value);
        partial void OnnameChanged();
        partial void OntypeChanging(System.Nullable<int> value);
        partial void OntypeChanged();
        partial void OnconnChanging(string value);
        partial void OnconnChanged();
        partial void Onsql_strChanging(string value);
        partial void Onsql_strChanged();
        partial void Oncus_progChanging(string value);
        partial void Oncus_progChanged();
        partial void Onreturn_variableChanging(string value);
        partial void Onreturn_variableChanged();
        #endregion
		
		public App_Report_DataSet()
		{
			OnCreated();
		}
		
		/// <summary>
		/// IsDbGenerated with AutoSync.OnInsert means the database assigns the key and LINQ to SQL
		/// reads it back into this property after an insert, so a value set here before inserting
		/// is not sent.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_id", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int id
		{
			get
			{
				return this._id;
			}
			set
			{
				// Skipping equal values keeps a repeated assignment from raising events or marking
				// the entity as modified.
				if ((this._id != value))
				{
					this.OnidChanging(value);
					// Raised before the field changes so a tracking DataContext can record the
					// entity as changing while it still holds its old values.
					this.SendPropertyChanging();
					this._id = value;
					this.SendPropertyChanged("id");
					this.OnidChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_p_id", DbType="Int NOT NULL")]
		public int p_id
		{
			get
			{
				return this._p_id;
			}
			set
			{
				if ((this._p_id != value))
				{
					this.Onp_idChanging(value);
					this.SendPropertyChanging();
					this._p_id = value;
					this.SendPropertyChanged("p_id");
					this.Onp_idChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_name", DbType="VarChar(1000)")]
		public string name
		{
			get
			{
				return this._name;
			}
			set
			{
				if ((this._name != value))
				{
					this.OnnameChanging(value);
					this.SendPropertyChanging();
					this._name = value;
					this.SendPropertyChanged("name");
					this.OnnameChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_type", DbType="Int")]
		public System.Nullable<int> type
		{
			get
			{
				return this._type;
			}
			set
			{
				// Lifted nullable comparison: null against null counts as equal, but null against
				// 0 does not, so setting 0 over null raises both events.
				if ((this._type != value))
				{
					this.OntypeChanging(value);
					this.SendPropertyChanging();
					this._type = value;
					this.SendPropertyChanged("type");
					this.OntypeChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_conn", DbType="VarChar(100)")]
		public string conn
		{
			get
			{
				return this._conn;
			}
			set
			{
				if ((this._conn != value))
				{
					this.OnconnChanging(value);
					this.SendPropertyChanging();
					this._conn = value;
					this.SendPropertyChanged("conn");
					this.OnconnChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_sql_str", DbType="VarChar(2000)")]
		public string sql_str
		{
			get
			{
				return this._sql_str;
			}
			set
			{
				if ((this._sql_str != value))
				{
					this.Onsql_strChanging(value);
					this.SendPropertyChanging();
					this._sql_str = value;
					this.SendPropertyChanged("sql_str");
					this.Onsql_strChanged();
				}
			}
		}
		
		/// <summary>
		/// UpdateCheck.Never leaves this Text column out of the optimistic concurrency check on
		/// update, since SQL Server cannot compare Text values with = in a WHERE clause.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_cus_prog", DbType="Text", UpdateCheck=UpdateCheck.Never)]
		public string cus_prog
		{
			get
			{
				return this._cus_prog;
			}
			set
			{
				if ((this._cus_prog != value))
				{
					this.Oncus_progChanging(value);
					this.SendPropertyChanging();
					this._cus_prog = value;
					this.SendPropertyChanged("cus_prog");
					this.Oncus_progChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_return_variable", DbType="VarChar(100)")]
		public string return_variable
		{
			get
			{
				return this._return_variable;
			}
			set
			{
				if ((this._return_variable != value))
				{
					this.Onreturn_variableChanging(value);
					this.SendPropertyChanging();
					this._return_variable = value;
					this.SendPropertyChanged("return_variable");
					this.Onreturn_variableChanged();
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// With no subscribers nothing is raised; being virtual, a subclass can change how
		/// notifications are sent.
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
				// A new args object is built per call so it can carry the property name, unlike
				// the shared changing args.
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}

	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="JALSALIAApplication")]
	public partial class App_ReportDataClassesDataContext : System.Data.Linq.DataContext
	{
		/// <summary>
		/// Built once from the mapping attributes and shared by every context instance, so the
		/// attributes are not reread for each new context.
		/// </summary>
		private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();
		
		#region 可扩展性方法定义
		partial void OnCreated();
		#endregion
		
		/// <summary>
		/// Reads the named connection string from configuration; if the entry is missing, the
		/// indexer returns null and reading ConnectionString throws.
		/// </summary>
		public App_ReportDataClassesDataContext() :
			    base(global::System.Configuration.ConfigurationManager.ConnectionStrings["JALSALIAApplicationConnectionString"].ConnectionString, mappingSource)
		{
			OnCreated();
		}
		
		public App_ReportDataClassesDataContext(string connection) :
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		public App_ReportDataClassesDataContext(System.Data.IDbConnection connection) :
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		/// <summary>
		/// A caller-supplied mapping source replaces the shared attribute-based one for this
		/// instance.
		/// </summary>
		public App_ReportDataClassesDataContext(string connection, System.Data.Linq.Mapping.MappingSource mappingSource) :
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		public App_ReportDataClassesDataContext(System.Data.IDbConnection connection, System.Data.Linq.Mapping.MappingSource mappingSource) :
				base(connection, mappingSource)
		{
			OnCreated();
		}

		/// <summary>
		/// Each access calls GetTable for the entity type; queries written against the returned
		/// table run only when enumerated.
		/// </summary>
		public System.Data.Linq.Table<App_Report_DataSet> App_Report_DataSet
		{
			get
			{
				return this.GetTable<App_Report_DataSet>();
			}
		}
		
		public System.Data.Linq.Table<App_Report_Main> App_Report_Main
		{
			get
			{
				return this.GetTable<App_Report_Main>();
			}
		}
		
		public System.Data.Linq.Table<App_Report_Table> App_Report_Table
		{
			get
			{
				return this.GetTable<App_Report_Table>();
			}
		}
	}
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.App_Report_Main")]
	public partial class App_Report_Main : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// The same shared, empty-name changing args as in App_Report_DataSet.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _id;
		
		private string _name;
		
		private string _creator;
		
		/// <summary>
		/// Not nullable, matching the NOT NULL column, so a new entity holds DateTime.MinValue
		/// until set. That value lies below SQL Server's datetime range, so the field must be set
		/// before inserting.
		/// </summary>
		private System.DateTime _create_datetime;
		
		/// <summary>
		/// A null value is stored as NULL, which the Image column allows.
		/// </summary>
		private System.Data.Linq.Binary _excel;

        #region 可扩展性方法定义
        partial void OnCreated();
        partial void OnidChanging(int value);
        partial void OnidChanged();
        partial void OnnameChanging(string value);
        partial void OnnameChanged();
        partial void OncreatorChanging(string value);
        partial void OncreatorChanged();
        partial void Oncreate_datetimeChanging(System.DateTime value);
        partial void Oncreate_datetimeChanged();
        partial void OnexcelChanging(System.Data.Linq.Binary value);
        partial void OnexcelChanged();
        #endregion
		
		public App_Report_Main()
		{
			OnCreated();
		}
		
		/// <summary>
		/// Database-generated key, read back after insert just as in App_Report_DataSet.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_id", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int id
		{
			get
			{
				return this._id;
			}
			set
			{
				if ((this._id != value))
				{
					this.OnidChanging(value);
					this.SendPropertyChanging();
					this._id = value;
					this.SendPropertyChanged("id");
					this.OnidChanged();
				}
			}
		}
		
		/// <summary>
		/// CanBeNull=false matches the NOT NULL column; submitting null for name fails when the
		/// database receives it.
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
				if ((this._name != value))
				{
					this.OnnameChanging(value);
					this.SendPropertyChanging();
					this._name = value;
					this.SendPropertyChanged("name");
					this.OnnameChanged();
				}
			}
		}
		
		/// <summary>
		/// The creator column is also required, so it must be set before submitting.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_creator", DbType="VarChar(50) NOT NULL", CanBeNull=false)]
		public string creator
		{
			get
			{
				return this._creator;
			}
			set
			{
				if ((this._creator != value))
				{
					this.OncreatorChanging(value);
					this.SendPropertyChanging();
					this._creator = value;
					this.SendPropertyChanged("creator");
					this.OncreatorChanged();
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
					this.Oncreate_datetimeChanging(value);
					this.SendPropertyChanging();
					this._create_datetime = value;
					this.SendPropertyChanged("create_datetime");
					this.Oncreate_datetimeChanged();
				}
			}
		}
		
		/// <summary>
		/// This Image column is kept out of concurrency checks, since SQL Server cannot compare
		/// large binary values in a WHERE clause.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_excel", DbType="Image", CanBeNull=true, UpdateCheck=UpdateCheck.Never)]
		public System.Data.Linq.Binary excel
		{
			get
			{
				return this._excel;
			}
			set
			{
				// Binary's inequality operator compares byte contents, so assigning an equal copy
				// raises no events.
				if ((this._excel != value))
				{
					this.OnexcelChanging(value);
					this.SendPropertyChanging();
					this._excel = value;
					this.SendPropertyChanged("excel");
					this.OnexcelChanged();
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Sends the shared args, so listeners are not told which of this entity's properties is
		/// changing.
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
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.App_Report_Table")]
	public partial class App_Report_Table : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// The same shared, empty-name changing args used by the other two entities.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _id;
		
		private int _p_id;
		
		private string _table_name;
		
		private string _fields;
		
		private string _relation;
		
		private string _orderby;

		private string _f_orderby;

        #region 可扩展性方法定义
        partial void OnCreated();
        partial void OnidChanging(int value);
        partial void OnidChanged();
        partial void Onp_idChanging(int value);
        partial void Onp_idChanged();
        partial void Ontable_nameChanging(string value);
        partial void Ontable_nameChanged();
        partial void OnfieldsChanging(string value);
        partial void OnfieldsChanged();
        partial void OnrelationChanging(string value);
        partial void OnrelationChanged();
        partial void OnorderbyChanging(string value);
        partial void OnorderbyChanged();
        partial void Onf_orderbyChanging(string value);
        partial void Onf_orderbyChanged();
        #endregion
		
		public App_Report_Table()
		{
			OnCreated();
		}
		
		/// <summary>
		/// Identity key filled in by the database on insert and synced back into the entity.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_id", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int id
		{
			get
			{
				return this._id;
			}
			set
			{
				if ((this._id != value))
				{
					this.OnidChanging(value);
					this.SendPropertyChanging();
					this._id = value;
					this.SendPropertyChanged("id");
					this.OnidChanged();
				}
			}
		}
		
		/// <summary>
		/// A required integer column; a new entity starts at 0 until set.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_p_id", DbType="Int NOT NULL")]
		public int p_id
		{
			get
			{
				return this._p_id;
			}
			set
			{
				if ((this._p_id != value))
				{
					this.Onp_idChanging(value);
					this.SendPropertyChanging();
					this._p_id = value;
					this.SendPropertyChanged("p_id");
					this.Onp_idChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_table_name", DbType="VarChar(100)")]
		public string table_name
		{
			get
			{
				return this._table_name;
			}
			set
			{
				// String inequality compares text, so assigning an equal string from a different
				// instance changes nothing and raises no events.
				if ((this._table_name != value))
				{
					this.Ontable_nameChanging(value);
					this.SendPropertyChanging();
					this._table_name = value;
					this.SendPropertyChanged("table_name");
					this.Ontable_nameChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_fields", DbType="VarChar(1000)")]
		public string fields
		{
			get
			{
				return this._fields;
			}
			set
			{
				if ((this._fields != value))
				{
					this.OnfieldsChanging(value);
					this.SendPropertyChanging();
					this._fields = value;
					this.SendPropertyChanged("fields");
					this.OnfieldsChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_relation", DbType="VarChar(1000)")]
		public string relation
		{
			get
			{
				return this._relation;
			}
			set
			{
				if ((this._relation != value))
				{
					this.OnrelationChanging(value);
					this.SendPropertyChanging();
					this._relation = value;
					this.SendPropertyChanged("relation");
					this.OnrelationChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_orderby", DbType="VarChar(1000)")]
		public string orderby
		{
			get
			{
				return this._orderby;
			}
			set
			{
				// Nothing here checks the text; whatever string is assigned is stored as given, up
				// to the column's declared length when submitted.
				if ((this._orderby != value))
				{
					this.OnorderbyChanging(value);
					this.SendPropertyChanging();
					this._orderby = value;
					this.SendPropertyChanged("orderby");
					this.OnorderbyChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_f_orderby", DbType="VarChar(1000)")]
		public string f_orderby
		{
			get
			{
				return this._f_orderby;
			}
			set
			{
				if ((this._f_orderby != value))
				{
					this.Onf_orderbyChanging(value);
					this.SendPropertyChanging();
					this._f_orderby = value;
					this.SendPropertyChanged("f_orderby");
					this.Onf_orderbyChanged();
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raises the empty-name args before any field of this entity is overwritten.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Reports the changed property's name after its new value is stored.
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
