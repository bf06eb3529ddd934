/*
 * Gives internal LINQ to SQL access to the Basic_JobSchedulers table. The parameterless
 * constructor takes its connection string from application configuration, while the other
 * constructors accept a connection or connection string from the caller.
 */
using System.Data;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq.Expressions;
using System.Xml.Serialization;
using System.Configuration;


namespace Basic_JobSchedulers
{
	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="JALSALIAApplication")]
	internal class DataClassesDataContext : System.Data.Linq.DataContext
	{
		
		/// <summary>
		/// Built once from the mapping attributes and shared by every instance unless a caller
		/// passes its own mapping source.
		/// </summary>
		private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();
		
		/// <summary>
		/// Requires the named connection string in configuration; if it is absent, reading
		/// ConnectionString on the null entry throws.
		/// </summary>
		public DataClassesDataContext() : 
				base(global::System.Configuration.ConfigurationManager.ConnectionStrings["JALSALIAApplicationConnectionString"].ConnectionString, mappingSource)
		{
		}
		
		public DataClassesDataContext(string connection) : 
				base(connection, mappingSource)
		{
		}
		
		public DataClassesDataContext(System.Data.IDbConnection connection) : 
				base(connection, mappingSource)
		{
		}
		
		public DataClassesDataContext(string connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
		}
		
		public DataClassesDataContext(System.Data.IDbConnection connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
		}
		
		/// <summary>
		/// Returns the context's tracked table, so inserts and deletes made through it are written
		/// by SubmitChanges.
		/// </summary>
		internal System.Data.Linq.Table<Basic_JobSchedulers> Basic_JobSchedulers
		{
			get
			{
				return this.GetTable<Basic_JobSchedulers>();
			}
		}
	}
}
