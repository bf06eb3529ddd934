/*
 * Maps one row of dbo.Basic_WfDataSet for LINQ to SQL. Under a Guid key it stores a FlowId,
 * Connection text, a DataSet name, PrimaryKey and ForeignKey text, and an IsMaster flag. Each
 * setter compares with the stored value and, on a change, raises PropertyChanging, stores the
 * value and raises PropertyChanged with the property name, in that order. The string columns are
 * nullable VarChar(1000) and FlowId is NOT NULL. Non-key columns carry UpdateCheck.Never, so
 * concurrent edits to them are not detected on update.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data;
using System.ComponentModel;
using JALSALIA.WebSite;
using JALSALIA.Workflow;


namespace JALSALIA.Extensions.Workflow
{
    [global::System.Data.Linq.Mapping.TableAttribute(Name = "dbo.Basic_WfDataSet")]
    public class Basic_WfDataSet : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// Reused for every PropertyChanging event, so handlers always see an empty property name.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        private System.Guid _Id;

        private System.Guid _FlowId;

        private string _Connection;

        private string _DataSet;

        private string _PrimaryKey;

        private string _ForeignKey;

        private bool _IsMaster;


		public Basic_WfDataSet()
		{
		}

        #region 数据库映射属性

		/// <summary>
		/// Primary key mapping; it is the only column without an UpdateCheck setting.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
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
                    this.SendPropertyChanging();
                    this._Id = value;
                    this.SendPropertyChanged("Id");
                }
            }
        }

        /// <summary>
        /// NOT NULL Guid; a new object holds Guid.Empty, which is written as it stands unless
        /// FlowId is set.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FlowId", DbType="UniqueIdentifier NOT NULL", UpdateCheck=UpdateCheck.Never)]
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
                    this.SendPropertyChanging();
                    this._FlowId = value;
                    this.SendPropertyChanged("FlowId");
                }
            }
        }

        /// <summary>
        /// Free text up to 1000 characters; this class does not parse or check it.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Connection", DbType="VarChar(1000)", UpdateCheck=UpdateCheck.Never)]
        public string Connection
        {
            get
            {
                return this._Connection;
            }
            set
            {
                if ((this._Connection != value))
                {
                    this.SendPropertyChanging();
                    this._Connection = value;
                    this.SendPropertyChanged("Connection");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DataSet", DbType="VarChar(1000)", UpdateCheck=UpdateCheck.Never)]
        public string DataSet
        {
            get
            {
                return this._DataSet;
            }
            set
            {
                if ((this._DataSet != value))
                {
                    this.SendPropertyChanging();
                    this._DataSet = value;
                    this.SendPropertyChanged("DataSet");
                }
            }
        }

        /// <summary>
        /// PrimaryKey and ForeignKey are ordinary text columns of this table, not its keys; the
        /// table's own key is Id.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PrimaryKey", DbType="VarChar(1000)", UpdateCheck=UpdateCheck.Never)]
        public string PrimaryKey
        {
            get
            {
                return this._PrimaryKey;
            }
            set
            {
                if ((this._PrimaryKey != value))
                {
                    this.SendPropertyChanging();
                    this._PrimaryKey = value;
                    this.SendPropertyChanged("PrimaryKey");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ForeignKey", DbType="VarChar(1000)", UpdateCheck=UpdateCheck.Never)]
        public string ForeignKey
        {
            get
            {
                return this._ForeignKey;
            }
            set
            {
                if ((this._ForeignKey != value))
                {
                    this.SendPropertyChanging();
                    this._ForeignKey = value;
                    this.SendPropertyChanged("ForeignKey");
                }
            }
        }

        /// <summary>
        /// The Bit column maps to a non-nullable bool, so a new object holds false until IsMaster
        /// is set.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_IsMaster", DbType = "Bit", UpdateCheck = UpdateCheck.Never)]
        public bool IsMaster
        {
            get
            {
                return this._IsMaster;
            }
            set
            {
                if ((this._IsMaster != value))
                {
                    this.SendPropertyChanging();
                    this._IsMaster = value;
                    this.SendPropertyChanged("IsMaster");
                }
            }
        }

        #endregion

		public event global::System.ComponentModel.PropertyChangingEventHandler PropertyChanging;
		
		public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Fired before each assignment, so a tracking context can snapshot the entity before it
        /// changes.
        /// </summary>
        protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
        }

        /// <summary>
        /// Listeners receive the property name, for example IsMaster when that flag goes from false
        /// to true.
        /// </summary>
        protected virtual void SendPropertyChanged(string propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
