/*
 * LINQ to SQL data context for the database named JALSALIAApplication in its mapping attribute,
 * exposing the five App_RM_ entity tables as queryable Table properties. All constructors pass
 * through to DataContext and then run the OnCreated hook.
 */
namespace Applications.Resources
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;

	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="JALSALIAApplication")]
	public partial class App_ResMgrDataClassesDataContext : System.Data.Linq.DataContext
	{
		
		/// <summary>
		/// One attribute-based mapping source is shared by every instance built without an explicit
		/// one, so they all use the same mapping.
		/// </summary>
		private static MappingSource mappingSource = new AttributeMappingSource();
		
		/// <summary>
		/// Partial hook run at the end of each constructor; with no implementing part it does
		/// nothing.
		/// </summary>
		partial void OnCreated();
		
    	/// <summary>
    	/// Reads the JALSALIAApplicationConnectionString entry from configuration; if the entry is
    	/// missing the indexer returns null and construction throws NullReferenceException.
    	/// </summary>
    	public App_ResMgrDataClassesDataContext() : 
    			base(global::System.Configuration.ConfigurationManager.ConnectionStrings["JALSALIAApplicationConnectionString"].ConnectionString, mappingSource)
		{
			OnCreated();
		}
		
		public App_ResMgrDataClassesDataContext(string connection) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		public App_ResMgrDataClassesDataContext(System.Data.IDbConnection connection) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		/// <summary>
		/// Overloads taking a MappingSource use the given one instead of the shared field.
		/// </summary>
		public App_ResMgrDataClassesDataContext(string connection, MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		public App_ResMgrDataClassesDataContext(System.Data.IDbConnection connection, MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		/// <summary>
		/// Each table property returns the table for its entity type from GetTable instead of a
		/// stored field.
		/// </summary>
		public System.Data.Linq.Table<App_RM_BOM> App_RM_BOM
		{
			get
			{
				return this.GetTable<App_RM_BOM>();
			}
		}
		
		public System.Data.Linq.Table<App_RM_Depreciation> App_RM_Depreciation
		{
			get
			{
				return this.GetTable<App_RM_Depreciation>();
			}
		}
		
		public System.Data.Linq.Table<App_RM_Info> App_RM_Info
		{
			get
			{
				return this.GetTable<App_RM_Info>();
			}
		}
		
		public System.Data.Linq.Table<App_RM_ModifyChange> App_RM_ModifyChange
		{
			get
			{
				return this.GetTable<App_RM_ModifyChange>();
			}
		}
		
		public System.Data.Linq.Table<App_RM_UseLog> App_RM_UseLog
		{
			get
			{
				return this.GetTable<App_RM_UseLog>();
			}
		}
	}
}
