/*
 * Gives LINQ to SQL access to five SMS tables (badoutbox, InBox, OutBox, SendedOutBox, TXL) in one
 * database. The parameterless constructor reads its connection string from application
 * configuration. The other constructors take a connection or connection string from the caller.
 * Each table property returns the context's live Table<T> for queries, inserts and deletes.
 */
using System.Data;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Configuration;


namespace Applications.SMS2
{
	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="JALSALIAApplication")]
	public class SMSDataContext : System.Data.Linq.DataContext
	{
		
		/// <summary>
		/// One attribute-based mapping is built once and shared by every instance that does not
		/// pass its own mapping source.
		/// </summary>
		private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();
		
		/// <summary>
		/// Needs a connection string entry under this exact name in configuration; without it the
		/// indexer yields null and reading ConnectionString throws before the base constructor
		/// runs.
		/// </summary>
		public SMSDataContext() : 
				base(global::System.Configuration.ConfigurationManager.ConnectionStrings["JALSALIAApplicationConnectionString"].ConnectionString, mappingSource)
		{
		}
		
		public SMSDataContext(string connection) : 
				base(connection, mappingSource)
		{
		}
		
		public SMSDataContext(System.Data.IDbConnection connection) : 
				base(connection, mappingSource)
		{
		}
		
		public SMSDataContext(string connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
		}
		
		public SMSDataContext(System.Data.IDbConnection connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
		}
		
		public System.Data.Linq.Table<badoutbox> badoutbox
		{
			get
			{
				return this.GetTable<badoutbox>();
			}
		}
		
		public System.Data.Linq.Table<InBox> InBox
		{
			get
			{
				return this.GetTable<InBox>();
			}
		}
		
		public System.Data.Linq.Table<OutBox> OutBox
		{
			get
			{
				return this.GetTable<OutBox>();
			}
		}
		
		public System.Data.Linq.Table<SendedOutBox> SendedOutBox
		{
			get
			{
				return this.GetTable<SendedOutBox>();
			}
		}
		
		public System.Data.Linq.Table<TXL> TXL
		{
			get
			{
				return this.GetTable<TXL>();
			}
		}
	}
}
