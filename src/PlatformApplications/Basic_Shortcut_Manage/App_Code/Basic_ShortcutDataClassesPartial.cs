/*
 * Maps two database tables onto LINQ to SQL entity classes and exposes them through a typed
 * DataContext. Each constructor hands a mapping source to the base DataContext and then calls
 * OnCreated, so queries through the Basic_Shortcut and Basic_ShortcutTemplate properties are
 * translated using the Table and Column attributes on the entity classes below. Every entity
 * setter follows the same sequence: return if the value is unchanged, call the partial Changing
 * hook, raise PropertyChanging, store the value, raise PropertyChanged with the property name,
 * then call the partial Changed hook. The context uses these notifications to learn which loaded
 * rows were modified before SubmitChanges writes them back.
 */
using System;
using System.Web;
using System.Configuration;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data;
using System.Linq.Expressions;
using System.ComponentModel;

namespace Basic_Shortcut
{
    [Database(Name = "JALSALIAApplication")]
    public partial class Basic_ShortcutDataClassesDataContext : System.Data.Linq.DataContext
    {
        /// <summary>
        /// Shared by every context built through the first three constructors; it builds the
        /// table-to-class model from the Table and Column attributes in this file.
        /// </summary>
        private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();

        #region Extensibility Method Definitions
        /// <summary>
        /// Has an effect only if another part of this partial class gives it a body; every
        /// constructor calls it last, after base initialisation, so that body can rely on the
        /// connection and mapping already being set.
        /// </summary>
        partial void OnCreated();
        #endregion

        /// <summary>
        /// Reads the connection string from application configuration; if no entry with this name
        /// exists, the indexer returns null and reading ConnectionString throws
        /// NullReferenceException before the context exists.
        /// </summary>
        public Basic_ShortcutDataClassesDataContext() :
            base(ConfigurationManager.ConnectionStrings["JALSALIAApplicationConnectionString"].ConnectionString, mappingSource)
        {
            OnCreated();
        }

        /// <summary>
        /// Takes a connection string directly, bypassing configuration, but still uses the shared
        /// attribute mapping.
        /// </summary>
        public Basic_ShortcutDataClassesDataContext(string connection) :
            base(connection, mappingSource)
        {
            OnCreated();
        }

        /// <summary>
        /// Runs on a connection object the caller already holds, again with the shared attribute
        /// mapping.
        /// </summary>
        public Basic_ShortcutDataClassesDataContext(IDbConnection connection) :
            base(connection, mappingSource)
        {
            OnCreated();
        }

        /// <summary>
        /// The parameter hides the static field, so this overload and the next use the caller's
        /// mapping source instead of the attribute-based one.
        /// </summary>
        public Basic_ShortcutDataClassesDataContext(string connection, System.Data.Linq.Mapping.MappingSource mappingSource) :
            base(connection, mappingSource)
        {
            OnCreated();
        }

        public Basic_ShortcutDataClassesDataContext(IDbConnection connection, System.Data.Linq.Mapping.MappingSource mappingSource) :
            base(connection, mappingSource)
        {
            OnCreated();
        }

        /// <summary>
        /// Entry point for queries and inserts on the shortcut table; GetTable resolves the
        /// Table&lt;T&gt; for the entity type through this context's mapping.
        /// </summary>
        public System.Data.Linq.Table<Basic_Shortcut> Basic_Shortcut
        {
            get
            {
                return this.GetTable<Basic_Shortcut>();
            }
        }

        /// <summary>
        /// Same as Basic_Shortcut above, for the template table.
        /// </summary>
        public System.Data.Linq.Table<Basic_ShortcutTemplate> Basic_ShortcutTemplate
        {
            get
            {
                return this.GetTable<Basic_ShortcutTemplate>();
            }
        }
    }

    [Table(Name = "dbo.Basic_Shortcut")]
    public partial class Basic_Shortcut : INotifyPropertyChanging, INotifyPropertyChanged
    {

        /// <summary>
        /// One shared instance with an empty property name is passed on every PropertyChanging
        /// event, so raising it allocates nothing; listeners learn that the object is about to
        /// change, not which property.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        private System.Guid _SID;

        private System.Guid _UserID;

        private System.Guid _AppID;

        private string _Name;

        private string _Icon;

        private int _Order;

        #region Extensibility Method Definitions
        /// <summary>
        /// Hooks called around each setter's assignment: Changing receives the incoming value while
        /// the field still holds the old one, and Changed runs after PropertyChanged has fired.
        /// </summary>
        partial void OnSIDChanging(System.Guid value);
        partial void OnSIDChanged();
        partial void OnUserIDChanging(System.Guid value);
        partial void OnUserIDChanged();
        partial void OnAppIDChanging(System.Guid value);
        partial void OnAppIDChanged();
        partial void OnNameChanging(string value);
        partial void OnNameChanged();
        partial void OnIconChanging(string value);
        partial void OnIconChanged();
        partial void OnOrderChanging(int value);
        partial void OnOrderChanged();
        #endregion

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Primary key of the shortcut table and the only column here without UpdateCheck.Never, so
        /// it alone identifies the row in the WHERE clause when the context updates or deletes it;
        /// other columns' values are not compared.
        /// </summary>
        [Column(Storage = "_SID", DbType = "UniqueIdentifier NOT NULL", IsPrimaryKey = true)]
        public System.Guid SID
        {
            get
            {
                return this._SID;
            }
            set
            {
                // Assigning the current value again returns here without hooks or events, so the
                // context does not see the row as modified.
                if ((this._SID != value))
                {
                    this.OnSIDChanging(value);
                    // Raised before the field changes so a listener such as the context's change
                    // tracker can still capture the original value.
                    this.SendPropertyChanging();
                    this._SID = value;
                    this.SendPropertyChanged("SID");
                    this.OnSIDChanged();
                }
            }
        }

        /// <summary>
        /// UpdateCheck.Never keeps this column out of concurrency checks; every non-key column of
        /// both entities uses the same setting.
        /// </summary>
        [Column(Storage = "_UserID", DbType = "UniqueIdentifier NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public System.Guid UserID
        {
            get
            {
                return this._UserID;
            }
            set
            {
                if ((this._UserID != value))
                {
                    this.OnUserIDChanging(value);
                    this.SendPropertyChanging();
                    this._UserID = value;
                    this.SendPropertyChanged("UserID");
                    this.OnUserIDChanged();
                }
            }
        }

        [Column(Storage = "_AppID", DbType = "UniqueIdentifier NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public System.Guid AppID
        {
            get
            {
                return this._AppID;
            }
            set
            {
                if ((this._AppID != value))
                {
                    this.OnAppIDChanging(value);
                    this.SendPropertyChanging();
                    this._AppID = value;
                    this.SendPropertyChanged("AppID");
                    this.OnAppIDChanged();
                }
            }
        }

        /// <summary>
        /// CanBeNull = false matches the NOT NULL column, so a value must be set before an insert
        /// is submitted; VarChar(50) bounds its stored length.
        /// </summary>
        [Column(Storage = "_Name", DbType = "VarChar(50) NOT NULL", CanBeNull = false, UpdateCheck = UpdateCheck.Never)]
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
                    this.OnNameChanging(value);
                    this.SendPropertyChanging();
                    this._Name = value;
                    this.SendPropertyChanged("Name");
                    this.OnNameChanged();
                }
            }
        }

        /// <summary>
        /// Widest text column here at VarChar(2000), with the same non-null rule as Name.
        /// </summary>
        [Column(Storage = "_Icon", DbType = "VarChar(2000) NOT NULL", CanBeNull = false, UpdateCheck = UpdateCheck.Never)]
        public string Icon
        {
            get
            {
                return this._Icon;
            }
            set
            {
                if ((this._Icon != value))
                {
                    this.OnIconChanging(value);
                    this.SendPropertyChanging();
                    this._Icon = value;
                    this.SendPropertyChanged("Icon");
                    this.OnIconChanged();
                }
            }
        }

        /// <summary>
        /// Order is a reserved word in SQL, so the column name is bracketed for the generated
        /// statements while the property keeps the plain name.
        /// </summary>
        [Column(Name = "[Order]", Storage = "_Order", DbType = "Int NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public int Order
        {
            get
            {
                return this._Order;
            }
            set
            {
                if ((this._Order != value))
                {
                    this.OnOrderChanging(value);
                    this.SendPropertyChanging();
                    this._Order = value;
                    this.SendPropertyChanged("Order");
                    this.OnOrderChanged();
                }
            }
        }

        /// <summary>
        /// Virtual so a subclass can change how notifications are raised; the null check skips the
        /// call when nobody has subscribed.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// Unlike the changing event, this builds new args carrying the property name each time, so
        /// listeners know which member changed.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [Table(Name = "dbo.Basic_ShortcutTemplate")]
    public partial class Basic_ShortcutTemplate : INotifyPropertyChanging, INotifyPropertyChanged
    {

        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        /// <summary>
        /// Key of the template table. The template columns mirror the shortcut entity: SAppID,
        /// SName, SICON and SOrder have the same types and sizes as AppID, Name, Icon and Order,
        /// TName is added, and there is no user column.
        /// </summary>
        private System.Guid _TID;

        private string _TName;

        private System.Guid _SAppID;

        private string _SName;

        private string _SICON;

        private int _SOrder;

        #region Extensibility Method Definitions
        partial void OnTIDChanging(System.Guid value);
        partial void OnTIDChanged();
        partial void OnTNameChanging(string value);
        partial void OnTNameChanged();
        partial void OnSAppIDChanging(System.Guid value);
        partial void OnSAppIDChanged();
        partial void OnSNameChanging(string value);
        partial void OnSNameChanged();
        partial void OnSICONChanging(string value);
        partial void OnSICONChanged();
        partial void OnSOrderChanging(int value);
        partial void OnSOrderChanged();
        #endregion

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        [Column(Storage = "_TID", DbType = "UniqueIdentifier NOT NULL", IsPrimaryKey = true)]
        public System.Guid TID
        {
            get
            {
                return this._TID;
            }
            set
            {
                if ((this._TID != value))
                {
                    this.OnTIDChanging(value);
                    this.SendPropertyChanging();
                    this._TID = value;
                    this.SendPropertyChanged("TID");
                    this.OnTIDChanged();
                }
            }
        }

        [Column(Storage = "_TName", DbType = "VarChar(50) NOT NULL", CanBeNull = false, UpdateCheck = UpdateCheck.Never)]
        public string TName
        {
            get
            {
                return this._TName;
            }
            set
            {
                if ((this._TName != value))
                {
                    this.OnTNameChanging(value);
                    this.SendPropertyChanging();
                    this._TName = value;
                    this.SendPropertyChanged("TName");
                    this.OnTNameChanged();
                }
            }
        }

        [Column(Storage = "_SAppID", DbType = "UniqueIdentifier NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public System.Guid SAppID
        {
            get
            {
                return this._SAppID;
            }
            set
            {
                if ((this._SAppID != value))
                {
                    this.OnSAppIDChanging(value);
                    this.SendPropertyChanging();
                    this._SAppID = value;
                    this.SendPropertyChanged("SAppID");
                    this.OnSAppIDChanged();
                }
            }
        }

        [Column(Storage = "_SName", DbType = "VarChar(50) NOT NULL", CanBeNull = false, UpdateCheck = UpdateCheck.Never)]
        public string SName
        {
            get
            {
                return this._SName;
            }
            set
            {
                if ((this._SName != value))
                {
                    this.OnSNameChanging(value);
                    this.SendPropertyChanging();
                    this._SName = value;
                    this.SendPropertyChanged("SName");
                    this.OnSNameChanged();
                }
            }
        }

        [Column(Storage = "_SICON", DbType = "VarChar(2000) NOT NULL", CanBeNull = false, UpdateCheck = UpdateCheck.Never)]
        public string SICON
        {
            get
            {
                return this._SICON;
            }
            set
            {
                if ((this._SICON != value))
                {
                    this.OnSICONChanging(value);
                    this.SendPropertyChanging();
                    this._SICON = value;
                    this.SendPropertyChanged("SICON");
                    this.OnSICONChanged();
                }
            }
        }

        /// <summary>
        /// Unlike Order, SOrder needs no bracketed column name.
        /// </summary>
        [Column(Storage = "_SOrder", DbType = "Int NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public int SOrder
        {
            get
            {
                return this._SOrder;
            }
            set
            {
                if ((this._SOrder != value))
                {
                    this.OnSOrderChanging(value);
                    this.SendPropertyChanging();
                    this._SOrder = value;
                    this.SendPropertyChanged("SOrder");
                    this.OnSOrderChanged();
                }
            }
        }

        /// <summary>
        /// Same notification helpers as in Basic_Shortcut; each entity class holds its own events
        /// and its own static args.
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
}
