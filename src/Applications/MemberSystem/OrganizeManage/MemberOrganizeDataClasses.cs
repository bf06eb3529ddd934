/*
 * Gives LINQ to SQL access to the App_Member_User table, using the
 * JALSALIAApplicationConnectionString configuration entry. Because the class is partial, more
 * tables can be added in other declarations.
 */
namespace Applications.MemberSystem.OrganizeManage
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;

	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="JALSALIAApplication")]
	public partial class MemberOrganizeDataClassesDataContext : System.Data.Linq.DataContext
	{
		
		private static MappingSource mappingSource = new AttributeMappingSource();
		
		public MemberOrganizeDataClassesDataContext() : 
				base(global::System.Configuration.ConfigurationManager.ConnectionStrings["JALSALIAApplicationConnectionString"].ConnectionString, mappingSource)
		{
		}
		
		public System.Data.Linq.Table<App_Member_User> App_Member_User
		{
			get
			{
				return this.GetTable<App_Member_User>();
			}
		}
	}
}
