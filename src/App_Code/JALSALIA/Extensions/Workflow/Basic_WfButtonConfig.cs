/*
 * Maps one row of dbo.Basic_WfButtonConfig for LINQ to SQL: a Guid key, two required Guid columns
 * StepId and ButtonId, a sequence number and a text column. Each setter raises PropertyChanging,
 * writes the field and raises PropertyChanged with the property name, but only when the value
 * actually differs. All non-key columns skip the concurrency check through UpdateCheck.Never.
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
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Basic_WfButtonConfig")]
	public class Basic_WfButtonConfig : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// Shared across all changes, so PropertyChanging always reports an empty property name.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		private System.Guid _Id;

        private System.Guid _StepId;

        private System.Guid _ButtonId;

        private int _Sequence;

        private string _Comment;

		public Basic_WfButtonConfig()
		{
		}

        #region 数据库映射属性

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
		/// Both Guid columns are NOT NULL and the properties are non-nullable, so an unset value is
		/// stored as Guid.Empty rather than null.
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

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ButtonId", DbType="UniqueIdentifier NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public System.Guid ButtonId
		{
			get
			{
				return this._ButtonId;
			}
			set
			{
				if ((this._ButtonId != value))
				{
					this.SendPropertyChanging();
					this._ButtonId = value;
					this.SendPropertyChanged("ButtonId");
				}
			}
		}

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

        /// <summary>
        /// The text is held in _Comment, but the property is References, and so are the mapped
        /// column name and the change notification; the DbType allows up to 2000 characters.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Comment", DbType = "VarChar(2000)", UpdateCheck = UpdateCheck.Never)]
        public string References
        {
            get
            {
                return this._Comment;
            }
            set
            {
                if ((this._Comment != value))
                {
                    this.SendPropertyChanging();
                    this._Comment = value;
                    this.SendPropertyChanged("References");
                }
            }
        }

        #endregion

        public event global::System.ComponentModel.PropertyChangingEventHandler PropertyChanging;
		
		public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised ahead of the write, so a change tracker can capture the original values.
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
