/*
 * Gives LINQ to SQL access to four workflow tables through a DataContext that reads its mapping
 * from attributes. The parameterless constructor takes the JALSALIAApplicationConnectionString
 * entry from configuration. The other overloads accept a connection string or an IDbConnection,
 * optionally with a caller's MappingSource.
 */
namespace JALSALIA.Extensions.Workflow
{
	using System.Data.Linq;
	using System.Configuration;
	using System.Data.Linq.Mapping;
	using System.Data;

	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="JALSALIAApplication")]
	public class Basic_WokflowDataClassesDataContext : DataContext
	{
		/// <summary>
		/// Shared by every instance, so the attribute mapping is built once and reused rather than
		/// rebuilt for each context.
		/// </summary>
		private static MappingSource mappingSource = new AttributeMappingSource();
		/// <summary>
		/// If the configuration has no entry with this name, the indexer returns null and reading
		/// ConnectionString throws NullReferenceException.
		/// </summary>
		public Basic_WokflowDataClassesDataContext() : 
				base(global::System.Configuration.ConfigurationManager.ConnectionStrings["JALSALIAApplicationConnectionString"].ConnectionString, mappingSource)
		{
		}
		
		public Basic_WokflowDataClassesDataContext(string connection) : 
				base(connection, mappingSource)
		{
		}
		
		public Basic_WokflowDataClassesDataContext(System.Data.IDbConnection connection) : 
				base(connection, mappingSource)
		{
		}
		
		/// <summary>
		/// The mappingSource parameter shadows the static field, so this overload uses the caller's
		/// mapping rather than the shared one.
		/// </summary>
		public Basic_WokflowDataClassesDataContext(string connection, MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
		}
		
		public Basic_WokflowDataClassesDataContext(System.Data.IDbConnection connection, MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
		}
		
		public System.Data.Linq.Table<Basic_WfButton> Basic_WfButton
		{
			get
			{
				// Each property calls GetTable for its entity type; queries built on the result
				// run through this context and its connection.
				return this.GetTable<Basic_WfButton>();
			}
		}
		
		public System.Data.Linq.Table<Basic_WfButtonConfig> Basic_WfButtonConfig
		{
			get
			{
				return this.GetTable<Basic_WfButtonConfig>();
			}
		}
		
		public System.Data.Linq.Table<Basic_WfDataFieldConfig> Basic_WfDataFieldConfig
		{
			get
			{
				return this.GetTable<Basic_WfDataFieldConfig>();
			}
		}
		
		public System.Data.Linq.Table<Basic_WfDataSet> Basic_WfDataSet
		{
			get
			{
				return this.GetTable<Basic_WfDataSet>();
			}
		}
	}
}
