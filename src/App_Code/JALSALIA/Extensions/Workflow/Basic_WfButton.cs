/*
 * Maps one row of the dbo.Basic_WfButton table for LINQ to SQL. Under a Guid primary key it holds
 * a name, an image path, click script text, a sort sequence and a comment. Every property setter
 * follows one pattern: if the new value differs, it raises PropertyChanging, stores the value and
 * then raises PropertyChanged with the property name, so a change-tracking context can notice
 * edits. Columns other than the key are marked UpdateCheck.Never, so they take no part in the
 * optimistic concurrency check when a row is updated.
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
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Basic_WfButton")]
	public class Basic_WfButton : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One shared instance is passed with every PropertyChanging event, so its property name is
		/// always empty and listeners learn only that some change is coming.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		private System.Guid _Id;
		
		private string _Name;
		
		private string _ImagePath;

        private string _OnClickEevent;

        private int _Sequence;

        private string _Comment;

		public Basic_WfButton()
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
				// A new object starts with Guid.Empty, so assigning Guid.Empty raises no events
				// and leaves the object unchanged.
				if ((this._Id != value))
				{
					this.SendPropertyChanging();
					this._Id = value;
					this.SendPropertyChanged("Id");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", DbType="VarChar(1000)", UpdateCheck=UpdateCheck.Never)]
        public string Name
		{
			get
			{
				return this._Name;
			}
			set
			{
				// String != compares contents, so assigning an equal string raises nothing, while
				// switching between null and an empty string counts as a change.
				if ((this._Name != value))
				{
					this.SendPropertyChanging();
					this._Name = value;
					this.SendPropertyChanged("Name");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ImagePath", DbType="VarChar(1000)", UpdateCheck=UpdateCheck.Never)]
        public string ImagePath
		{
			get
			{
				return this._ImagePath;
			}
			set
			{
				if ((this._ImagePath != value))
				{
					this.SendPropertyChanging();
					this._ImagePath = value;
					this.SendPropertyChanged("ImagePath");
				}
			}
		}

        /// <summary>
        /// With no Name on the attribute, the column is named after the property, ClickEventScript,
        /// while the value lives in the _OnClickEevent field named by Storage.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OnClickEevent", DbType="VarChar(8000)", UpdateCheck=UpdateCheck.Never)]
        public string ClickEventScript
        {
            get
            {
                return this._OnClickEevent;
            }
            set
            {
                if ((this._OnClickEevent != value))
                {
                    this.SendPropertyChanging();
                    this._OnClickEevent = value;
                    // The name passed is the property's, not the field's, because that is what
                    // bound listeners match on.
                    this.SendPropertyChanged("ClickEventScript");
                }
            }
        }

        /// <summary>
        /// Int NOT NULL matches the non-nullable int, which holds 0 until it is set.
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

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Comment", DbType = "VarChar(1000)", UpdateCheck = UpdateCheck.Never)]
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
                    this.SendPropertyChanging();
                    this._Comment = value;
                    this.SendPropertyChanged("Comment");
                }
            }
        }

        #endregion

        public event global::System.ComponentModel.PropertyChangingEventHandler PropertyChanging;
		
		public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called before the field is written, so a tracking context can record the old state
        /// first.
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
