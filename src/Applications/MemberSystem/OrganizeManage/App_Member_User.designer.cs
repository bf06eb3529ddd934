#pragma warning disable 1591

namespace Applications.MemberSystem.OrganizeManage
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.App_Member_User")]
	public class App_Member_User : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private System.Guid _ID;
		
		private string _UserCode;
		
		private System.Guid _Sex;
		
		private System.Guid _Nation;
		
		private string _Native;
		
		private System.Guid _Marry;
		
		private System.DateTime _Birthday;
		
		private System.Guid _Educate;
		
		private System.Guid _Clan;
		
		private string _CardCode;
		
		private string _Speciality;
		
		private string _School;
		
		private System.DateTime _ClassDay;
		
		private string _Study;
		
		private string _Language;
		
		private System.DateTime _FirstWorkDate;
		
		private System.Guid _Boffin;
		
		private string _UserCard;
		
		private System.DateTime _EnterDate;
		
		private System.Guid _EnterMode;
		
		private System.Guid _UserType;
		
		private decimal _BasicPay;
		
		private System.Guid _LevelPay;
		
		private string _Accounts;
		
		private System.DateTime _StayStartDate;
		
		private System.DateTime _StayEndDate;
		
		private string _EMail;
		
		private string _Tel;
		
		private string _MoveTel;
		
		private string _CardAddress;
		
		private string _CardZip;
		
		private string _InhabitAddress;
		
		private string _InhabitZip;
		
		private string _Intro;
		
		private System.Data.Linq.Binary _Photo;
		
		public App_Member_User()
		{
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
		public System.Guid ID
		{
			get
			{
				return this._ID;
			}
			set
			{
				if ((this._ID != value))
				{
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserCode", DbType="VarChar(50) NOT NULL", CanBeNull=false)]
		public string UserCode
		{
			get
			{
				return this._UserCode;
			}
			set
			{
				if ((this._UserCode != value))
				{
					this.SendPropertyChanging();
					this._UserCode = value;
					this.SendPropertyChanged("UserCode");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Sex", DbType="UniqueIdentifier NOT NULL")]
		public System.Guid Sex
		{
			get
			{
				return this._Sex;
			}
			set
			{
				if ((this._Sex != value))
				{
					this.SendPropertyChanging();
					this._Sex = value;
					this.SendPropertyChanged("Sex");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Nation", DbType="UniqueIdentifier NOT NULL")]
		public System.Guid Nation
		{
			get
			{
				return this._Nation;
			}
			set
			{
				if ((this._Nation != value))
				{
					this.SendPropertyChanging();
					this._Nation = value;
					this.SendPropertyChanged("Nation");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Native", DbType="VarChar(50) NOT NULL", CanBeNull=false)]
		public string Native
		{
			get
			{
				return this._Native;
			}
			set
			{
				if ((this._Native != value))
				{
					this.SendPropertyChanging();
					this._Native = value;
					this.SendPropertyChanged("Native");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Marry", DbType="UniqueIdentifier NOT NULL")]
		public System.Guid Marry
		{
			get
			{
				return this._Marry;
			}
			set
			{
				if ((this._Marry != value))
				{
					this.SendPropertyChanging();
					this._Marry = value;
					this.SendPropertyChanged("Marry");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Birthday", DbType="DateTime NOT NULL")]
		public System.DateTime Birthday
		{
			get
			{
				return this._Birthday;
			}
			set
			{
				if ((this._Birthday != value))
				{
					this.SendPropertyChanging();
					this._Birthday = value;
					this.SendPropertyChanged("Birthday");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Educate", DbType="UniqueIdentifier NOT NULL")]
		public System.Guid Educate
		{
			get
			{
				return this._Educate;
			}
			set
			{
				if ((this._Educate != value))
				{
					this.SendPropertyChanging();
					this._Educate = value;
					this.SendPropertyChanged("Educate");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Clan", DbType="UniqueIdentifier NOT NULL")]
		public System.Guid Clan
		{
			get
			{
				return this._Clan;
			}
			set
			{
				if ((this._Clan != value))
				{
					this.SendPropertyChanging();
					this._Clan = value;
					this.SendPropertyChanged("Clan");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CardCode", DbType="VarChar(50) NOT NULL", CanBeNull=false)]
		public string CardCode
		{
			get
			{
				return this._CardCode;
			}
			set
			{
				if ((this._CardCode != value))
				{
					this.SendPropertyChanging();
					this._CardCode = value;
					this.SendPropertyChanged("CardCode");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Speciality", DbType="VarChar(500) NOT NULL", CanBeNull=false)]
		public string Speciality
		{
			get
			{
				return this._Speciality;
			}
			set
			{
				if ((this._Speciality != value))
				{
					this.SendPropertyChanging();
					this._Speciality = value;
					this.SendPropertyChanged("Speciality");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_School", DbType="VarChar(500) NOT NULL", CanBeNull=false)]
		public string School
		{
			get
			{
				return this._School;
			}
			set
			{
				if ((this._School != value))
				{
					this.SendPropertyChanging();
					this._School = value;
					this.SendPropertyChanged("School");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ClassDay", DbType="DateTime NOT NULL")]
		public System.DateTime ClassDay
		{
			get
			{
				return this._ClassDay;
			}
			set
			{
				if ((this._ClassDay != value))
				{
					this.SendPropertyChanging();
					this._ClassDay = value;
					this.SendPropertyChanged("ClassDay");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Study", DbType="VarChar(200) NOT NULL", CanBeNull=false)]
		public string Study
		{
			get
			{
				return this._Study;
			}
			set
			{
				if ((this._Study != value))
				{
					this.SendPropertyChanging();
					this._Study = value;
					this.SendPropertyChanged("Study");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Language", DbType="VarChar(500) NOT NULL", CanBeNull=false)]
		public string Language
		{
			get
			{
				return this._Language;
			}
			set
			{
				if ((this._Language != value))
				{
					this.SendPropertyChanging();
					this._Language = value;
					this.SendPropertyChanged("Language");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FirstWorkDate", DbType="DateTime NOT NULL")]
		public System.DateTime FirstWorkDate
		{
			get
			{
				return this._FirstWorkDate;
			}
			set
			{
				if ((this._FirstWorkDate != value))
				{
					this.SendPropertyChanging();
					this._FirstWorkDate = value;
					this.SendPropertyChanged("FirstWorkDate");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Boffin", DbType="UniqueIdentifier NOT NULL")]
		public System.Guid Boffin
		{
			get
			{
				return this._Boffin;
			}
			set
			{
				if ((this._Boffin != value))
				{
					this.SendPropertyChanging();
					this._Boffin = value;
					this.SendPropertyChanged("Boffin");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserCard", DbType="VarChar(50) NOT NULL", CanBeNull=false)]
		public string UserCard
		{
			get
			{
				return this._UserCard;
			}
			set
			{
				if ((this._UserCard != value))
				{
					this.SendPropertyChanging();
					this._UserCard = value;
					this.SendPropertyChanged("UserCard");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EnterDate", DbType="DateTime NOT NULL")]
		public System.DateTime EnterDate
		{
			get
			{
				return this._EnterDate;
			}
			set
			{
				if ((this._EnterDate != value))
				{
					this.SendPropertyChanging();
					this._EnterDate = value;
					this.SendPropertyChanged("EnterDate");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EnterMode", DbType="UniqueIdentifier NOT NULL")]
		public System.Guid EnterMode
		{
			get
			{
				return this._EnterMode;
			}
			set
			{
				if ((this._EnterMode != value))
				{
					this.SendPropertyChanging();
					this._EnterMode = value;
					this.SendPropertyChanged("EnterMode");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserType", DbType="UniqueIdentifier NOT NULL")]
		public System.Guid UserType
		{
			get
			{
				return this._UserType;
			}
			set
			{
				if ((this._UserType != value))
				{
					this.SendPropertyChanging();
					this._UserType = value;
					this.SendPropertyChanged("UserType");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BasicPay", DbType="Money NOT NULL")]
		public decimal BasicPay
		{
			get
			{
				return this._BasicPay;
			}
			set
			{
				if ((this._BasicPay != value))
				{
					this.SendPropertyChanging();
					this._BasicPay = value;
					this.SendPropertyChanged("BasicPay");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LevelPay", DbType="UniqueIdentifier NOT NULL")]
		public System.Guid LevelPay
		{
			get
			{
				return this._LevelPay;
			}
			set
			{
				if ((this._LevelPay != value))
				{
					this.SendPropertyChanging();
					this._LevelPay = value;
					this.SendPropertyChanged("LevelPay");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Accounts", DbType="VarChar(100) NOT NULL", CanBeNull=false)]
		public string Accounts
		{
			get
			{
				return this._Accounts;
			}
			set
			{
				if ((this._Accounts != value))
				{
					this.SendPropertyChanging();
					this._Accounts = value;
					this.SendPropertyChanged("Accounts");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StayStartDate", DbType="DateTime NOT NULL")]
		public System.DateTime StayStartDate
		{
			get
			{
				return this._StayStartDate;
			}
			set
			{
				if ((this._StayStartDate != value))
				{
					this.SendPropertyChanging();
					this._StayStartDate = value;
					this.SendPropertyChanged("StayStartDate");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StayEndDate", DbType="DateTime NOT NULL")]
		public System.DateTime StayEndDate
		{
			get
			{
				return this._StayEndDate;
			}
			set
			{
				if ((this._StayEndDate != value))
				{
					this.SendPropertyChanging();
					this._StayEndDate = value;
					this.SendPropertyChanged("StayEndDate");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EMail", DbType="VarChar(100) NOT NULL", CanBeNull=false)]
		public string EMail
		{
			get
			{
				return this._EMail;
			}
			set
			{
				if ((this._EMail != value))
				{
					this.SendPropertyChanging();
					this._EMail = value;
					this.SendPropertyChanged("EMail");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Tel", DbType="VarChar(50) NOT NULL", CanBeNull=false)]
		public string Tel
		{
			get
			{
				return this._Tel;
			}
			set
			{
				if ((this._Tel != value))
				{
					this.SendPropertyChanging();
					this._Tel = value;
					this.SendPropertyChanged("Tel");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MoveTel", DbType="VarChar(50) NOT NULL", CanBeNull=false)]
		public string MoveTel
		{
			get
			{
				return this._MoveTel;
			}
			set
			{
				if ((this._MoveTel != value))
				{
					this.SendPropertyChanging();
					this._MoveTel = value;
					this.SendPropertyChanged("MoveTel");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CardAddress", DbType="VarChar(500) NOT NULL", CanBeNull=false)]
		public string CardAddress
		{
			get
			{
				return this._CardAddress;
			}
			set
			{
				if ((this._CardAddress != value))
				{
					this.SendPropertyChanging();
					this._CardAddress = value;
					this.SendPropertyChanged("CardAddress");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CardZip", DbType="VarChar(50) NOT NULL", CanBeNull=false)]
		public string CardZip
		{
			get
			{
				return this._CardZip;
			}
			set
			{
				if ((this._CardZip != value))
				{
					this.SendPropertyChanging();
					this._CardZip = value;
					this.SendPropertyChanged("CardZip");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_InhabitAddress", DbType="VarChar(500) NOT NULL", CanBeNull=false)]
		public string InhabitAddress
		{
			get
			{
				return this._InhabitAddress;
			}
			set
			{
				if ((this._InhabitAddress != value))
				{
					this.SendPropertyChanging();
					this._InhabitAddress = value;
					this.SendPropertyChanged("InhabitAddress");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_InhabitZip", DbType="VarChar(50) NOT NULL", CanBeNull=false)]
		public string InhabitZip
		{
			get
			{
				return this._InhabitZip;
			}
			set
			{
				if ((this._InhabitZip != value))
				{
					this.SendPropertyChanging();
					this._InhabitZip = value;
					this.SendPropertyChanged("InhabitZip");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Intro", DbType="VarChar(MAX) NOT NULL", CanBeNull=false)]
		public string Intro
		{
			get
			{
				return this._Intro;
			}
			set
			{
				if ((this._Intro != value))
				{
					this.SendPropertyChanging();
					this._Intro = value;
					this.SendPropertyChanged("Intro");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Photo", DbType="Image", CanBeNull=true, UpdateCheck=UpdateCheck.Never)]
		public System.Data.Linq.Binary Photo
		{
			get
			{
				return this._Photo;
			}
			set
			{
				if ((this._Photo != value))
				{
					this.SendPropertyChanging();
					this._Photo = value;
					this.SendPropertyChanged("Photo");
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
#pragma warning restore 1591
