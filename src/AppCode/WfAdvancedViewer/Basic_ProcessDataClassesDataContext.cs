/*
 * Maps the dbo.Basic_Process table to the Basic_Process row class through LINQ to SQL attributes,
 * with Basic_ProcessDataClassesDataContext as the entry point for queries. Each property is bound
 * to an opaque column name (f1 to f27) through its Storage field. Callers create a context, query
 * its Basic_Process table, and the context fills new row objects from the results.
 */
namespace PlatformApplications.WfAdvancedViewer {
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System;

	/// <summary>
	/// This database name is used only when the connection itself names no database.
	/// </summary>
	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="JALSALIAApplication")]
	public class Basic_ProcessDataClassesDataContext : System.Data.Linq.DataContext
	{
		
		/// <summary>
		/// The mapping is static, so attribute metadata is read once and every context instance
		/// reuses it.
		/// </summary>
		private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();
		
		/// <summary>
		/// If the configuration has no entry with this name, ConnectionStrings returns null and
		/// reading ConnectionString throws NullReferenceException before any query runs.
		/// </summary>
		public Basic_ProcessDataClassesDataContext() : 
				base(global::System.Configuration.ConfigurationManager.ConnectionStrings["JALSALIAApplicationConnectionString"].ConnectionString, mappingSource)
		{
		}
		
		public Basic_ProcessDataClassesDataContext(string connection) : 
				base(connection, mappingSource)
		{
		}
		
		public Basic_ProcessDataClassesDataContext(System.Data.IDbConnection connection) : 
				base(connection, mappingSource)
		{
		}
		
		/// <summary>
		/// A caller-supplied mapping source replaces the shared attribute mapping, for example an
		/// external XML mapping.
		/// </summary>
		public Basic_ProcessDataClassesDataContext(string connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
		}
		
		public Basic_ProcessDataClassesDataContext(System.Data.IDbConnection connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
		}
		
		/// <summary>
		/// Each read calls GetTable, which returns the context's own Table&lt;Basic_Process&gt;.
		/// Queries built on it run against this context's connection when they are enumerated.
		/// </summary>
		public System.Data.Linq.Table<Basic_Process> Basic_Process
		{
			get
			{
				return this.GetTable<Basic_Process>();
			}
		}
	}
	
	/// <summary>
	/// Every property maps to a column named f1 to f27 rather than to its own name, so a query
	/// written on the property names turns into SQL over those columns. None of the columns is
	/// marked IsPrimaryKey, so LINQ to SQL can read these rows but refuses to insert, update or
	/// delete them through the context.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Basic_Process")]
	public class Basic_Process
	{
		
		/// <summary>
		/// These backing fields are named in each Storage setting. When LINQ to SQL builds an
		/// object from a result row it writes these fields directly, so the setters below do not
		/// run during materialization.
		/// </summary>
		private System.Guid _Id;
		
		private string _Type;
		
		private System.Guid _FlowId;
		
		private System.Guid _StepId;
		
		private System.Guid _InstanceId;
		
		private System.Guid _GroupId;
		
		private string _Name;
		
		private string _Comment;
		
		private string _App;
		
		private string _AppParameters;
		
		private string _SendUserId;
		
		private string _SendUserName;
		
		/// <summary>
		/// ReceiveDatetime and NeedCompleteDatetime are plain DateTime fields, so their columns
		/// must hold a value in every row read. A NULL there makes materialization throw, unlike
		/// the two nullable date fields.
		/// </summary>
		private System.DateTime _ReceiveDatetime;
		
		private string _ReceiveUserId;
		
		private string _ReceiveUserName;
		
		/// <summary>
		/// OpenDatetime and CompleteDatetime are the only nullable dates, so a NULL in f16 or f18
		/// reads back as a null value instead of failing.
		/// </summary>
		private System.Nullable<System.DateTime> _OpenDatetime;
		
		private string _OpenAddress;
		
		private System.Nullable<System.DateTime> _CompleteDatetime;
		
		private int _Status;
		
		private int _InitUserNumber;
		
		private int _RemainUserNumber;
		
		private string _ViewType;
		
		private System.DateTime _NeedCompleteDatetime;
		
		private string _ConditionParameters;
		
		private string _Idea;
		
		private bool _HasSign;
		
		/// <summary>
		/// Binary wraps the varbinary(max) content of f27. The whole value is loaded with the row,
		/// because no delay-loading is configured.
		/// </summary>
		private System.Data.Linq.Binary _DisposeContent;
		
		public Basic_Process()
		{
		}
		
		/// <summary>
		/// Id is the only column without UpdateCheck.Never, so it alone uses the default check
		/// during optimistic concurrency. Its setter, like every setter here, skips the assignment
		/// when the value is unchanged and raises no change notification.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", Name="f1", DbType="UniqueIdentifier NOT NULL")]
		public System.Guid Id
		{
			get
			{
				return this._Id;
			}
			set
			{
				if ((this._Id != value))
				{
					this._Id = value;
				}
			}
		}
		
		/// <summary>
		/// CanBeNull=false on the string columns tells LINQ to SQL not to expect NULL. The DbType
		/// sizes (VarChar(1000) here, VarChar(8000) for f10) also limit what a generated schema
		/// would allow.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Type", Name="f2", DbType="VarChar(1000)", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string Type
		{
			get
			{
				return this._Type;
			}
			set
			{
				if ((this._Type != value))
				{
					this._Type = value;
				}
			}
		}
		
		/// <summary>
		/// FlowId, StepId, InstanceId and GroupId map to f3 to f6 and are NOT NULL uniqueidentifier
		/// columns, so they always read back as real Guid values.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FlowId", Name="f3", DbType="UniqueIdentifier NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public System.Guid FlowId
		{
			get
			{
				return this._FlowId;
			}
			set
			{
				if ((this._FlowId != value))
				{
					this._FlowId = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StepId", Name="f4", DbType="UniqueIdentifier NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public System.Guid StepId
		{
			get
			{
				return this._StepId;
			}
			set
			{
				if ((this._StepId != value))
				{
					this._StepId = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_InstanceId", Name="f5", DbType="UniqueIdentifier NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public System.Guid InstanceId
		{
			get
			{
				return this._InstanceId;
			}
			set
			{
				if ((this._InstanceId != value))
				{
					this._InstanceId = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_GroupId", Name="f6", DbType="UniqueIdentifier NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public System.Guid GroupId
		{
			get
			{
				return this._GroupId;
			}
			set
			{
				if ((this._GroupId != value))
				{
					this._GroupId = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", Name="f7", DbType="VarChar(1000)", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string Name
		{
			get
			{
				return this._Name;
			}
			set
			{
				if ((this._Name != value))
				{
					this._Name = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Comment", Name="f8", DbType="VarChar(1000)", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string Comment
		{
			get
			{
				return this._Comment;
			}
			set
			{
				if ((this._Comment != value))
				{
					this._Comment = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_App", Name="f9", DbType="VarChar(1000)", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string App
		{
			get
			{
				return this._App;
			}
			set
			{
				if ((this._App != value))
				{
					this._App = value;
				}
			}
		}
		
		/// <summary>
		/// AppParameters maps to f10, the widest text column at VarChar(8000). The other text
		/// columns are limited to VarChar(1000).
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AppParameters", Name="f10", DbType="VarChar(8000)", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string AppParameters
		{
			get
			{
				return this._AppParameters;
			}
			set
			{
				if ((this._AppParameters != value))
				{
					this._AppParameters = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SendUserId", Name="f11", DbType="VarChar(1000)", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string SendUserId
		{
			get
			{
				return this._SendUserId;
			}
			set
			{
				if ((this._SendUserId != value))
				{
					this._SendUserId = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SendUserName", Name="f12", DbType="VarChar(1000)", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string SendUserName
		{
			get
			{
				return this._SendUserName;
			}
			set
			{
				if ((this._SendUserName != value))
				{
					this._SendUserName = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ReceiveDatetime", Name="f13", DbType="DateTime", UpdateCheck=UpdateCheck.Never)]
		public System.DateTime ReceiveDatetime
		{
			get
			{
				return this._ReceiveDatetime;
			}
			set
			{
				if ((this._ReceiveDatetime != value))
				{
					this._ReceiveDatetime = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ReceiveUserId", Name="f14", DbType="VarChar(1000)", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string ReceiveUserId
		{
			get
			{
				return this._ReceiveUserId;
			}
			set
			{
				if ((this._ReceiveUserId != value))
				{
					this._ReceiveUserId = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ReceiveUserName", Name="f15", DbType="VarChar(1000)", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string ReceiveUserName
		{
			get
			{
				return this._ReceiveUserName;
			}
			set
			{
				if ((this._ReceiveUserName != value))
				{
					this._ReceiveUserName = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OpenDatetime", Name="f16", DbType="DateTime", UpdateCheck=UpdateCheck.Never)]
		public System.Nullable<System.DateTime> OpenDatetime
		{
			get
			{
				return this._OpenDatetime;
			}
			set
			{
				if ((this._OpenDatetime != value))
				{
					this._OpenDatetime = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OpenAddress", Name="f17", DbType="VarChar(1000)", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string OpenAddress
		{
			get
			{
				return this._OpenAddress;
			}
			set
			{
				if ((this._OpenAddress != value))
				{
					this._OpenAddress = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CompleteDatetime", Name="f18", DbType="DateTime", UpdateCheck=UpdateCheck.Never)]
		public System.Nullable<System.DateTime> CompleteDatetime
		{
			get
			{
				return this._CompleteDatetime;
			}
			set
			{
				if ((this._CompleteDatetime != value))
				{
					this._CompleteDatetime = value;
				}
			}
		}
		
		/// <summary>
		/// Status, InitUserNumber and RemainUserNumber map to plain int columns f19 to f21, so a
		/// NULL in any of them fails materialization just as it does for the non-nullable dates.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Status", Name="f19", DbType="Int", UpdateCheck=UpdateCheck.Never)]
		public int Status
		{
			get
			{
				return this._Status;
			}
			set
			{
				if ((this._Status != value))
				{
					this._Status = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_InitUserNumber", Name="f20", DbType="Int", UpdateCheck=UpdateCheck.Never)]
		public int InitUserNumber
		{
			get
			{
				return this._InitUserNumber;
			}
			set
			{
				if ((this._InitUserNumber != value))
				{
					this._InitUserNumber = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RemainUserNumber", Name="f21", DbType="Int", UpdateCheck=UpdateCheck.Never)]
		public int RemainUserNumber
		{
			get
			{
				return this._RemainUserNumber;
			}
			set
			{
				if ((this._RemainUserNumber != value))
				{
					this._RemainUserNumber = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ViewType", Name="f22", DbType="VarChar(1000)", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string ViewType
		{
			get
			{
				return this._ViewType;
			}
			set
			{
				if ((this._ViewType != value))
				{
					this._ViewType = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NeedCompleteDatetime", Name="f23", DbType="DateTime", UpdateCheck=UpdateCheck.Never)]
		public System.DateTime NeedCompleteDatetime
		{
			get
			{
				return this._NeedCompleteDatetime;
			}
			set
			{
				if ((this._NeedCompleteDatetime != value))
				{
					this._NeedCompleteDatetime = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ConditionParameters", Name="f24", DbType="VarChar(1000)", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string ConditionParameters
		{
			get
			{
				return this._ConditionParameters;
			}
			set
			{
				if ((this._ConditionParameters != value))
				{
					this._ConditionParameters = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Idea", Name="f25", DbType="VarChar(1000)", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string Idea
		{
			get
			{
				return this._Idea;
			}
			set
			{
				if ((this._Idea != value))
				{
					this._Idea = value;
				}
			}
		}
		
		/// <summary>
		/// HasSign maps to a Bit column. A NULL in f26 cannot be read into this non-nullable bool.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_HasSign", Name="f26", DbType="Bit", UpdateCheck=UpdateCheck.Never)]
		public bool HasSign
		{
			get
			{
				return this._HasSign;
			}
			set
			{
				if ((this._HasSign != value))
				{
					this._HasSign = value;
				}
			}
		}
		
		/// <summary>
		/// DisposeContent is the only binary column. UpdateCheck.Never keeps it out of update
		/// checks, so its potentially large content is never compared during optimistic
		/// concurrency.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DisposeContent", Name="f27", DbType="VarBinary(MAX)", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public System.Data.Linq.Binary DisposeContent
		{
			get
			{
				return this._DisposeContent;
			}
			set
			{
				if ((this._DisposeContent != value))
				{
					this._DisposeContent = value;
				}
			}
		}
	}
}
