/*
 * Describes a workflow data source: a connection-string key, a table or view name, primary and
 * foreign key column names, and a master flag, tied to one Flow. Setters store a value and call
 * SetDirty only when it differs. PrimaryKeyDataType and ForeignKeyDataType query the source over
 * OLE DB on first read to learn a column's .NET type, then cache it. The OnAddNew, OnModify and
 * OnRemove overrides mirror the node into Basic_WfDataSet, storing the Flow as its Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Data;
using System.Configuration;
using System.Data.OleDb;
using JALSALIA.Common.HierarchyModel;
using JALSALIA.Workflow;

namespace JALSALIA.Extensions.Workflow
{
    /// <summary>
    /// 工作流数据源类
    /// </summary>
    public class WfDataSet : Node
    {
        public WfDataSet()
            : base(System.Guid.NewGuid()) { }

        public WfDataSet(System.Guid Id)
            : base(Id) { }

        /// <summary>
        /// Stored in the table as FlowId. OnAddNew and OnModify read Flow.Id, so Flow must be
        /// non-null when the node is saved.
        /// </summary>
        private Flow _Flow;
        /// <summary>
        /// 隶属工作流
        /// </summary>
        public Flow Flow
        {
            get { return _Flow; }
            set
            {
                if (_Flow != value)
                {
                    _Flow = value;
                    this.SetDirty();
                }
            }
        }

        /// <summary>
        /// This is a key into the configuration's ConnectionStrings section, not the connection
        /// string itself. Both key-type getters resolve it there, and a missing key gives a null
        /// entry whose ConnectionString read throws.
        /// </summary>
        private string _Connection;
        /// <summary>
        /// 连接字符串名称
        /// </summary>
        public string Connection
        {
            get { return _Connection; }
            set
            {
                if (_Connection != value)
                {
                    _Connection = value;
                    this.SetDirty();
                }
            }
        }

        /// <summary>
        /// Both key-type getters paste this value as is after "select * from". It therefore has to
        /// be a table or view name that the OLE DB provider accepts in a FROM clause.
        /// </summary>
        private string _DataSet;
        /// <summary>
        /// 数据工作表/视图、工作视图名称
        /// </summary>
        public string DataSet
        {
            get { return _DataSet; }
            set
            {
                if (_DataSet != value)
                {
                    _DataSet = value;
                    this.SetDirty();
                }
            }
        }

        private string _PrimaryKey;
        /// <summary>
        /// 数据主键
        /// </summary>
        public string PrimaryKey
        {
            get { return _PrimaryKey; }
            set
            {
                if (_PrimaryKey != value)
                {
                    _PrimaryKey = value;
                    this.SetDirty();
                }
            }
        }

        /// <summary>
        /// Stays null until the first successful lookup. It is not cleared when Connection, DataSet
        /// or PrimaryKey change, so an earlier type stays cached after those change.
        /// </summary>
        private System.Type _PrimaryKeyDataType = null;
        public System.Type PrimaryKeyDataType
        {
            get
            {
                if (_PrimaryKeyDataType == null)
                {
                    string sConnstr = System.Configuration.ConfigurationManager.ConnectionStrings[Connection].ConnectionString;
                    // The condition 1 = 2 matches no row, so the query returns only the column
                    // layout. FillSchema builds the columns with their types, and Fill adds no
                    // data.
                    string sQuery = "select * from " + DataSet + " where 1 = 2";
                    OleDbConnection conn = new OleDbConnection(sConnstr);
                    OleDbDataAdapter Adapter = new OleDbDataAdapter(sQuery, conn);
                    System.Data.DataSet DS = new System.Data.DataSet();
                    Adapter.FillSchema(DS, SchemaType.Mapped);
                    Adapter.Fill(DS);
                    DataTable dataTable = DS.Tables[0];
                    // Names are matched case-insensitively by lowering both sides, e.g. PrimaryKey
                    // "id" matches column "ID". If no column matches, the field stays null and the
                    // whole query runs again on the next read.
                    foreach (DataColumn c in dataTable.Columns)
                        if (c.ColumnName.ToLower() == PrimaryKey.ToLower())
                        {
                            _PrimaryKeyDataType = c.DataType;
                            break;
                        }
                }
                return _PrimaryKeyDataType; 
            }
        }

        private string _ForeignKey;
        /// <summary>
        /// 数据主键所对应的外键
        /// </summary>
        public string ForeignKey
        {
            get { return _ForeignKey; }
            set
            {
                if (_ForeignKey != value)
                {
                    _ForeignKey = value;
                    this.SetDirty();
                }
            }
        }

        private System.Type _ForeignKeyDataType = null;
        /// <summary>
        /// Works the same way as PrimaryKeyDataType, but for the ForeignKey column, with its own
        /// cache field. The two lookups do not share a query.
        /// </summary>
        public System.Type ForeignKeyDataType
        {
            get
            {
                if (_ForeignKeyDataType == null)
                {
                    string sConnstr = System.Configuration.ConfigurationManager.ConnectionStrings[Connection].ConnectionString;
                    string sQuery = "select * from " + DataSet + " where 1 = 2";
                    OleDbConnection conn = new OleDbConnection(sConnstr);
                    OleDbDataAdapter Adapter = new OleDbDataAdapter(sQuery, conn);
                    System.Data.DataSet DS = new System.Data.DataSet();
                    Adapter.FillSchema(DS, SchemaType.Mapped);
                    Adapter.Fill(DS);
                    DataTable dataTable = DS.Tables[0];
                    foreach (DataColumn c in dataTable.Columns)
                        if (c.ColumnName.ToLower() == ForeignKey.ToLower())
                        {
                            _ForeignKeyDataType = c.DataType;
                            break;
                        }
                }
                return _ForeignKeyDataType;
            }
        }

        private bool _IsMaster = false;
        public bool IsMaster
        {
            get { return _IsMaster; }
            set
            {
                if (_IsMaster != value)
                {
                    _IsMaster = value;
                    this.SetDirty();
                }
            }
        }
 
        /// <summary>
        /// Writes every stored property into a new row under this node's Id. The key data types are
        /// not stored; they are always read from the source on demand.
        /// </summary>
        protected override void OnAddNew()
        {
            Basic_WokflowDataClassesDataContext dc = new Basic_WokflowDataClassesDataContext();
            Basic_WfDataSet entity = new Basic_WfDataSet();
            entity.Id = this.Id;
            entity.Connection = this.Connection;
            entity.DataSet = this.DataSet;
            entity.FlowId = this.Flow.Id;
            entity.ForeignKey = this.ForeignKey;
            entity.IsMaster = this.IsMaster;
            entity.PrimaryKey = this.PrimaryKey;
            dc.Basic_WfDataSet.InsertOnSubmit(entity);
            dc.SubmitChanges();
        }

        /// <summary>
        /// Uses a fresh context and finds the row by Id. When no row matches, nothing is written.
        /// </summary>
        protected override void OnModify()
        {
            Basic_WokflowDataClassesDataContext dc = new Basic_WokflowDataClassesDataContext();
            Basic_WfDataSet entity = dc.Basic_WfDataSet.FirstOrDefault(p => p.Id == this.Id);
            if (entity != null)
            {
                entity.Connection = this.Connection;
                entity.DataSet = this.DataSet;
                entity.FlowId = this.Flow.Id;
                entity.ForeignKey = this.ForeignKey;
                entity.IsMaster = this.IsMaster;
                entity.PrimaryKey = this.PrimaryKey;
                dc.SubmitChanges();
            }
        }

        /// <summary>
        /// Takes the node out of the WfDataSetFactory cache before deleting every row with this Id.
        /// Having no matching row results in an empty delete, not an error.
        /// </summary>
        protected override void OnRemove()
        {
            WfDataSetFactory.Instance().Items.Remove(this);
            Basic_WokflowDataClassesDataContext dc = new Basic_WokflowDataClassesDataContext();
            dc.Basic_WfDataSet.DeleteAllOnSubmit(dc.Basic_WfDataSet.Where(t => t.Id == this.Id));
            dc.SubmitChanges();
        }
    }
}
