namespace Applications.Resources
{
	using System.Data.Linq.Mapping;

	// 资源管理的实体：只有数据上下文中的表名被引用，列无调用者
	[Table(Name="dbo.App_RM_BOM")]
	public partial class App_RM_BOM { }

	[Table(Name="dbo.App_RM_Depreciation")]
	public partial class App_RM_Depreciation { }

	[Table(Name="dbo.App_RM_Info")]
	public partial class App_RM_Info { }

	[Table(Name="dbo.App_RM_ModifyChange")]
	public partial class App_RM_ModifyChange { }

	[Table(Name="dbo.App_RM_UseLog")]
	public partial class App_RM_UseLog { }
}
