/*
 * Maps one row of dbo.Basic_WfDataFieldConfig for LINQ to SQL. It pairs a StepId with a data set
 * name and a field name, two integer status values and a sequence. Setters share one pattern: on a
 * real change they raise PropertyChanging with a shared empty-name argument, assign the field,
 * then raise PropertyChanged naming the property. DataSet and Field are the only string columns,
 * and both are declared NOT NULL with CanBeNull=false; the other columns are value types. Non-key
 * columns are marked UpdateCheck.Never and are left out of update conflict checks.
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
    [global::System.Data.Linq.Mapping.TableAttribute(Name = "dbo.Basic_WfDataFieldConfig")]
    public class Basic_WfDataFieldConfig : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// A single static instance is reused for every pending change, so the name it carries is
        /// always empty.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        private System.Guid _Id;

        private System.Guid _StepId;

        private string _DataSet;

        private string _Field;

        private int _FieldStatus;

        private int _FieldValidateStatus;

        private int _Sequence;

		public Basic_WfDataFieldConfig()
		{
		}

        #region 数据库映射属性

		/// <summary>
		/// Primary key; unlike the other columns, its mapping sets no UpdateCheck value.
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
        /// Required Guid column; a new object holds Guid.Empty until StepId is assigned.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StepId", DbType="UniqueIdentifier NOT NULL", UpdateCheck=UpdateCheck.Never)]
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
                    this.SendPropertyChanging();
                    this._StepId = value;
                    this.SendPropertyChanged("StepId");
                }
            }
        }

        /// <summary>
        /// A new object leaves this null, so it must be set before insert to satisfy the NOT NULL
        /// column and the CanBeNull=false mapping.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DataSet", DbType="VarChar(1000) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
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
        /// Same rule as DataSet: a non-null value is needed before the row is written.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Field", DbType="VarChar(1000) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
        public string Field
        {
            get
            {
                return this._Field;
            }
            set
            {
                if ((this._Field != value))
                {
                    this.SendPropertyChanging();
                    this._Field = value;
                    this.SendPropertyChanged("Field");
                }
            }
        }

        /// <summary>
        /// Stored as a plain integer that this class attaches no meaning to; a new object holds 0.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_FieldStatus", DbType = "Int NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public int FieldStatus
        {
            get
            {
                return this._FieldStatus;
            }
            set
            {
                if ((this._FieldStatus != value))
                {
                    this.SendPropertyChanging();
                    this._FieldStatus = value;
                    this.SendPropertyChanged("FieldStatus");
                }
            }
        }

        /// <summary>
        /// Same shape as FieldStatus: an int column that starts at 0 and is compared by value, so
        /// assigning the same number again raises no events.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_FieldValidateStatus", DbType = "Int NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public int FieldValidateStatus
        {
            get
            {
                return this._FieldValidateStatus;
            }
            set
            {
                if ((this._FieldValidateStatus != value))
                {
                    this.SendPropertyChanging();
                    this._FieldValidateStatus = value;
                    this.SendPropertyChanged("FieldValidateStatus");
                }
            }
        }

        /// <summary>
        /// A plain int; nothing here keeps values unique or ordered across rows.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Sequence", DbType = "Int NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public int Sequence
        {
            get
            {
                return this._Sequence;
            }
            set
            {
                if ((this._Sequence != value))
                {
                    this.SendPropertyChanging();
                    this._Sequence = value;
                    this.SendPropertyChanged("Sequence");
                }
            }
        }

        #endregion

		public event global::System.ComponentModel.PropertyChangingEventHandler PropertyChanging;
		
		public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}

        /// <summary>
        /// Builds new event args on each call carrying the property name, unlike the shared
        /// changing args.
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
