namespace Applications.Plan
{
    using System.Data.Linq;
    using System.Data.Linq.Mapping;
    using System.Data;
    using System.Linq.Expressions;
    using System.ComponentModel;
    using System;

    [global::System.Data.Linq.Mapping.DatabaseAttribute(Name="JALSALIAApplication")]
    public class App_PlanDataClassesDataContext : System.Data.Linq.DataContext
    {
        
        private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();
        
        public App_PlanDataClassesDataContext() : 
                base(global::System.Configuration.ConfigurationManager.ConnectionStrings["JALSALIAApplicationConnectionString"].ConnectionString, mappingSource)
        {
        }
        
        public App_PlanDataClassesDataContext(string connection) : 
                base(connection, mappingSource)
        {
        }
        
        public App_PlanDataClassesDataContext(System.Data.IDbConnection connection) : 
                base(connection, mappingSource)
        {
        }
        
        public App_PlanDataClassesDataContext(string connection, global::System.Data.Linq.Mapping.MappingSource mappingSource) : 
                base(connection, mappingSource)
        {
        }
        
        public App_PlanDataClassesDataContext(System.Data.IDbConnection connection, global::System.Data.Linq.Mapping.MappingSource mappingSource) : 
                base(connection, mappingSource)
        {
        }
        
        public System.Data.Linq.Table<App_Plan_Cycle> App_Plan_Cycle
        {
            get
            {
                return this.GetTable<App_Plan_Cycle>();
            }
        }
        
        public System.Data.Linq.Table<App_Plan_Cycle_Dispose_Member> App_Plan_Cycle_Dispose_Member
        {
            get
            {
                return this.GetTable<App_Plan_Cycle_Dispose_Member>();
            }
        }
        
        public System.Data.Linq.Table<App_Plan_Cycle_Task> App_Plan_Cycle_Task
        {
            get
            {
                return this.GetTable<App_Plan_Cycle_Task>();
            }
        }
        
        public System.Data.Linq.Table<App_Plan_Dispose_Member> App_Plan_Dispose_Member
        {
            get
            {
                return this.GetTable<App_Plan_Dispose_Member>();
            }
        }
        
        public System.Data.Linq.Table<App_Plan_Relationship> App_Plan_Relationship
        {
            get
            {
                return this.GetTable<App_Plan_Relationship>();
            }
        }
        
        public System.Data.Linq.Table<App_Plan_Temp_Dispose_Member> App_Plan_Temp_Dispose_Member
        {
            get
            {
                return this.GetTable<App_Plan_Temp_Dispose_Member>();
            }
        }
        
        public System.Data.Linq.Table<App_Plan_Temp_Task> App_Plan_Temp_Task
        {
            get
            {
                return this.GetTable<App_Plan_Temp_Task>();
            }
        }
        
        public System.Data.Linq.Table<App_Plan_Task> App_Plan_Task
        {
            get
            {
                return this.GetTable<App_Plan_Task>();
            }
        }
    }
    
    [global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.App_Plan_Cycle")]
    public class App_Plan_Cycle : INotifyPropertyChanging, INotifyPropertyChanged
    {
        
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        
        private System.Guid _id;
        
        private System.Guid _previous_cycle;
        
        private System.DateTime _start_datetime;
        
        private System.DateTime _end_datetime;
        
        public App_Plan_Cycle()
        {
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_id", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
        public System.Guid id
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

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_previous_cycle", DbType="UniqueIdentifier NOT NULL")]
        public System.Guid previous_cycle
        {
            get
            {
                return this._previous_cycle;
            }
            set
            {
                if ((this._previous_cycle != value))
                {
                    this.SendPropertyChanging();
                    this._previous_cycle = value;
                    this.SendPropertyChanged("previous_cycle");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_start_datetime", DbType="DateTime NOT NULL")]
        public System.DateTime start_datetime
        {
            get
            {
                return this._start_datetime;
            }
            set
            {
                if ((this._start_datetime != value))
                {
                    this.SendPropertyChanging();
                    this._start_datetime = value;
                    this.SendPropertyChanged("start_datetime");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_end_datetime", DbType="DateTime NOT NULL")]
        public System.DateTime end_datetime
        {
            get
            {
                return this._end_datetime;
            }
            set
            {
                if ((this._end_datetime != value))
                {
                    this.SendPropertyChanging();
                    this._end_datetime = value;
                    this.SendPropertyChanged("end_datetime");
                }
            }
        }
        
        public event PropertyChangingEventHandler PropertyChanging;
        
        public event PropertyChangedEventHandler PropertyChanged;
        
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
    
    [global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.App_Plan_Cycle_Dispose_Member")]
    public class App_Plan_Cycle_Dispose_Member : INotifyPropertyChanging, INotifyPropertyChanged
    {
        
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        
        private System.Guid _id;
        
        private string _cycle_task_id;
        
        private string _member;
        
        private double _work_scale;
        
        private double _complete_scale;
        
        private string _accessories;
        
        private string _content;
        
        private string _memo;
        
        private string _auditing;
        
        private string _examine;
        
        public App_Plan_Cycle_Dispose_Member()
        {
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_id", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
        public System.Guid id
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
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_cycle_task_id", DbType="VarChar(1000) NOT NULL", CanBeNull=false)]
        public string cycle_task_id
        {
            get
            {
                return this._cycle_task_id;
            }
            set
            {
                if ((this._cycle_task_id != value))
                {
                    this.SendPropertyChanging();
                    this._cycle_task_id = value;
                    this.SendPropertyChanged("cycle_task_id");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_member", DbType="VarChar(1000) NOT NULL", CanBeNull=false)]
        public string member
        {
            get
            {
                return this._member;
            }
            set
            {
                if ((this._member != value))
                {
                    this.SendPropertyChanging();
                    this._member = value;
                    this.SendPropertyChanged("member");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_work_scale", DbType="Float NOT NULL")]
        public double work_scale
        {
            get
            {
                return this._work_scale;
            }
            set
            {
                if ((this._work_scale != value))
                {
                    this.SendPropertyChanging();
                    this._work_scale = value;
                    this.SendPropertyChanged("work_scale");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_complete_scale", DbType="Float NOT NULL")]
        public double complete_scale
        {
            get
            {
                return this._complete_scale;
            }
            set
            {
                if ((this._complete_scale != value))
                {
                    this.SendPropertyChanging();
                    this._complete_scale = value;
                    this.SendPropertyChanged("complete_scale");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_accessories", DbType="VarChar(1000) NOT NULL", CanBeNull=false)]
        public string accessories
        {
            get
            {
                return this._accessories;
            }
            set
            {
                if ((this._accessories != value))
                {
                    this.SendPropertyChanging();
                    this._accessories = value;
                    this.SendPropertyChanged("accessories");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_content", DbType="VarChar(1000) NOT NULL", CanBeNull=false)]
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
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_memo", DbType="VarChar(1000) NOT NULL", CanBeNull=false)]
        public string memo
        {
            get
            {
                return this._memo;
            }
            set
            {
                if ((this._memo != value))
                {
                    this.SendPropertyChanging();
                    this._memo = value;
                    this.SendPropertyChanged("memo");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_auditing", DbType="VarChar(1000) NOT NULL", CanBeNull=false)]
        public string auditing
        {
            get
            {
                return this._auditing;
            }
            set
            {
                if ((this._auditing != value))
                {
                    this.SendPropertyChanging();
                    this._auditing = value;
                    this.SendPropertyChanged("auditing");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_examine", DbType="VarChar(1000) NOT NULL", CanBeNull=false)]
        public string examine
        {
            get
            {
                return this._examine;
            }
            set
            {
                if ((this._examine != value))
                {
                    this.SendPropertyChanging();
                    this._examine = value;
                    this.SendPropertyChanged("examine");
                }
            }
        }
        
        public event PropertyChangingEventHandler PropertyChanging;
        
        public event PropertyChangedEventHandler PropertyChanged;
        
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
    
    [global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.App_Plan_Cycle_Task")]
    public class App_Plan_Cycle_Task : INotifyPropertyChanging, INotifyPropertyChanged
    {
        
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        
        private System.Guid _id;
        
        private string _name;
        
        private string _task_id;
        
        private string _cycle_id;
        
        private double _start_scale;
        
        private double _end_scale;
        
        private string _content;
        
        private string _memo;
        
        private string _auditing;
        
        private string _examine;
        
        private int _status;

        private string _accessories;

        public App_Plan_Cycle_Task()
        {
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_id", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
        public System.Guid id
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
                    this.SendPropertyChanging();
                    this._name = value;
                    this.SendPropertyChanged("name");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_task_id", DbType="VarChar(1000) NOT NULL", CanBeNull=false)]
        public string task_id
        {
            get
            {
                return this._task_id;
            }
            set
            {
                if ((this._task_id != value))
                {
                    this.SendPropertyChanging();
                    this._task_id = value;
                    this.SendPropertyChanged("task_id");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_cycle_id", DbType="VarChar(1000) NOT NULL", CanBeNull=false)]
        public string cycle_id
        {
            get
            {
                return this._cycle_id;
            }
            set
            {
                if ((this._cycle_id != value))
                {
                    this.SendPropertyChanging();
                    this._cycle_id = value;
                    this.SendPropertyChanged("cycle_id");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_start_scale", DbType="Float NOT NULL")]
        public double start_scale
        {
            get
            {
                return this._start_scale;
            }
            set
            {
                if ((this._start_scale != value))
                {
                    this.SendPropertyChanging();
                    this._start_scale = value;
                    this.SendPropertyChanged("start_scale");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_end_scale", DbType="Float NOT NULL")]
        public double end_scale
        {
            get
            {
                return this._end_scale;
            }
            set
            {
                if ((this._end_scale != value))
                {
                    this.SendPropertyChanging();
                    this._end_scale = value;
                    this.SendPropertyChanged("end_scale");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_content", DbType="VarChar(1000) NOT NULL", CanBeNull=false)]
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
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_memo", DbType="VarChar(1000) NOT NULL", CanBeNull=false)]
        public string memo
        {
            get
            {
                return this._memo;
            }
            set
            {
                if ((this._memo != value))
                {
                    this.SendPropertyChanging();
                    this._memo = value;
                    this.SendPropertyChanged("memo");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_auditing", DbType="VarChar(1000) NOT NULL", CanBeNull=false)]
        public string auditing
        {
            get
            {
                return this._auditing;
            }
            set
            {
                if ((this._auditing != value))
                {
                    this.SendPropertyChanging();
                    this._auditing = value;
                    this.SendPropertyChanged("auditing");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_examine", DbType="VarChar(1000) NOT NULL", CanBeNull=false)]
        public string examine
        {
            get
            {
                return this._examine;
            }
            set
            {
                if ((this._examine != value))
                {
                    this.SendPropertyChanging();
                    this._examine = value;
                    this.SendPropertyChanged("examine");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_status", DbType="Int NOT NULL")]
        public int status
        {
            get
            {
                return this._status;
            }
            set
            {
                if ((this._status != value))
                {
                    this.SendPropertyChanging();
                    this._status = value;
                    this.SendPropertyChanged("status");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_accessories", DbType="VarChar(1000) NOT NULL", CanBeNull=false)]
        public string accessories
        {
            get
            {
                return this._accessories;
            }
            set
            {
                if ((this._accessories != value))
                {
                    this.SendPropertyChanging();
                    this._accessories = value;
                    this.SendPropertyChanged("accessories");
                }
            }
        }

        public event PropertyChangingEventHandler PropertyChanging;
        
        public event PropertyChangedEventHandler PropertyChanged;
        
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
    
    [global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.App_Plan_Dispose_Member")]
    public class App_Plan_Dispose_Member : INotifyPropertyChanging, INotifyPropertyChanged
    {
        
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        
        private System.Guid _id;
        
        private System.Guid _task_id;
        
        private string _member;
        
        private double _work_scale;
        
        private string _content;
        
        private string _memo;
        
        public App_Plan_Dispose_Member()
        {
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_id", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
        public System.Guid id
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

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_task_id", DbType="UniqueIdentifier NOT NULL")]
        public System.Guid task_id
        {
            get
            {
                return this._task_id;
            }
            set
            {
                if ((this._task_id != value))
                {
                    this.SendPropertyChanging();
                    this._task_id = value;
                    this.SendPropertyChanged("task_id");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_member", DbType="VarChar(1000) NOT NULL", CanBeNull=false)]
        public string member
        {
            get
            {
                return this._member;
            }
            set
            {
                if ((this._member != value))
                {
                    this.SendPropertyChanging();
                    this._member = value;
                    this.SendPropertyChanged("member");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_work_scale", DbType="Float NOT NULL")]
        public double work_scale
        {
            get
            {
                return this._work_scale;
            }
            set
            {
                if ((this._work_scale != value))
                {
                    this.SendPropertyChanging();
                    this._work_scale = value;
                    this.SendPropertyChanged("work_scale");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_content", DbType="VarChar(1000) NOT NULL", CanBeNull=false)]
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
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_memo", DbType="VarChar(1000) NOT NULL", CanBeNull=false)]
        public string memo
        {
            get
            {
                return this._memo;
            }
            set
            {
                if ((this._memo != value))
                {
                    this.SendPropertyChanging();
                    this._memo = value;
                    this.SendPropertyChanged("memo");
                }
            }
        }
        
        public event PropertyChangingEventHandler PropertyChanging;
        
        public event PropertyChangedEventHandler PropertyChanged;
        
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
