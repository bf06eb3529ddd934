/*
 * LINQ to SQL mapping for the dbo.App_RedHead table: a DataContext that exposes the table, and an
 * entity class whose attributes map each property to a column. The entity raises PropertyChanging
 * before and PropertyChanged after each actual value change. LINQ to SQL change tracking relies on
 * these notifications to record edits until SubmitChanges writes them.
 */
using System.Data.Linq.Mapping;
using System.Data.Linq;
using System.Linq.Expressions;
using System.ComponentModel;
using System;
using Newtonsoft.Json;
using JALSALIA.Workflow;

namespace PlatformApplications.RedHeads
{
    //红头发文
    [global::System.Data.Linq.Mapping.DatabaseAttribute(Name="JALSALIAApplication")]
	public class App_RedHeadsDataClassesDataContext : System.Data.Linq.DataContext
	{

		/// <summary>
		/// Reads the JALSALIAApplicationConnectionString entry from configuration. If that entry is
		/// missing, the lookup returns null and reading ConnectionString throws.
		/// </summary>
		public App_RedHeadsDataClassesDataContext() :
				base(global::System.Configuration.ConfigurationManager.ConnectionStrings["JALSALIAApplicationConnectionString"].ConnectionString, mappingSource)
		{
		}
		
		public App_RedHeadsDataClassesDataContext(string connection) : 
				base(connection, mappingSource)
		{
		}
		
		public App_RedHeadsDataClassesDataContext(System.Data.IDbConnection connection) : 
				base(connection, mappingSource)
		{
		}
		
		public App_RedHeadsDataClassesDataContext(string connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
		}
		
		public App_RedHeadsDataClassesDataContext(System.Data.IDbConnection connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
		}
		
		/// <summary>
		/// Each access returns the context's Table for App_RedHead, through which queries,
		/// InsertOnSubmit and DeleteOnSubmit go.
		/// </summary>
		public System.Data.Linq.Table<App_RedHead> App_RedHead
		{
			get
			{
				return this.GetTable<App_RedHead>();
			}
		}

        /// <summary>
        /// One shared AttributeMappingSource builds the mapping from the attributes on these
        /// classes and is reused by every context instance that does not pass its own.
        /// </summary>
        private static MappingSource mappingSource = new AttributeMappingSource();
	}
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.App_RedHead")]
	public class App_RedHead : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One reusable args instance with an empty property name serves every PropertyChanging,
		/// since only the fact that this object is about to change is signalled, not which property
		/// changes.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _id;
		
		private string _name;
		
		private string _depts;
		
		private string _content;
		
		private System.Nullable<System.DateTime> _datetime;
		
		private string _type;
		
		private string _comment;

        #region 构造函数

        public App_RedHead()
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The database generates id as an identity column. AutoSync.OnInsert copies the new value
        /// back into this property after SubmitChanges inserts the row, and because IsDbGenerated
        /// is set, a value assigned before the insert is not sent.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_id", AutoSync = AutoSync.OnInsert, DbType = "Int NOT NULL IDENTITY", IsPrimaryKey = true, IsDbGenerated = true)]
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
					this.SendPropertyChanging();
					this._id = value;
					this.SendPropertyChanged("id");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_name", DbType="VarChar(8000)")]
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
					this.SendPropertyChanging();
					this._name = value;
					this.SendPropertyChanged("name");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_depts", DbType="VarChar(8000)")]
		public string depts
		{
			get
			{
				return this._depts;
			}
			set
			{
				if ((this._depts != value))
				{
					this.SendPropertyChanging();
					this._depts = value;
					this.SendPropertyChanged("depts");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_content", DbType="VarChar(8000)")]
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

		/// <summary>
		/// Nullable, so a NULL in the DateTime column maps to null here. The text columns around it
		/// all map to VarChar(8000).
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_datetime", DbType="DateTime")]
		public System.Nullable<System.DateTime> datetime
		{
			get
			{
				return this._datetime;
			}
			set
			{
				if ((this._datetime != value))
				{
					this.SendPropertyChanging();
					this._datetime = value;
					this.SendPropertyChanged("datetime");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_type", DbType="VarChar(8000)")]
		public string type
		{
			get
			{
				return this._type;
			}
			set
			{
				if ((this._type != value))
				{
					this.SendPropertyChanging();
					this._type = value;
					this.SendPropertyChanged("type");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_comment", DbType="VarChar(8000)")]
		public string comment
		{
			get
			{
				return this._comment;
			}
			set
			{
				if ((this._comment != value))
				{
					this.SendPropertyChanging();
					this._comment = value;
					this.SendPropertyChanged("comment");
				}
			}
		}
        #endregion

        #region INotifyPropertyChanging和INotifyPropertyChanged的实现

        #region Events

        public event PropertyChangingEventHandler PropertyChanging;
        
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

		#region 触发的事件

		/// <summary>
		/// Handlers run only when something has subscribed; otherwise the call does nothing.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Passes the property name so listeners know which value changed; a new args object is
		/// created on each call.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion

        #endregion
    }
}
