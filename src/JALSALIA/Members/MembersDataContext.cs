/*
 * Maps the organization tables for LINQ to SQL: members, parent and member links with two orders,
 * and member application trees linked by ParentID. Every context built here uses the application
 * connection string and one shared attribute mapping.
 */
using System;
using System.Configuration;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace JALSALIA.Members
{
    /// <summary>组织机构数据库（成员、成员关系、成员应用）</summary>
    [Database(Name = "JALSALIAApplication")]
    internal class MembersDataContext : DataContext
    {
        /// <summary>
        /// A single static mapping source is shared by every context instance, so all contexts use
        /// one mapping model.
        /// </summary>
        private static MappingSource mappingSource = new AttributeMappingSource();

        public MembersDataContext() :
            base(ConfigurationManager.ConnectionStrings["JALSALIAApplicationConnectionString"].ConnectionString, mappingSource)
        {
        }

        public Table<App_Member> App_Member { get { return this.GetTable<App_Member>(); } }
        public Table<App_Member_Relation> App_Member_Relation { get { return this.GetTable<App_Member_Relation>(); } }
        public Table<App_Member_Application> App_Member_Application { get { return this.GetTable<App_Member_Application>(); } }
    }

    /// <summary>成员：部门、岗位、人员或角色</summary>
    [Table(Name = "dbo.App_Member")]
    internal class App_Member
    {
        [Column(DbType = "UniqueIdentifier NOT NULL", IsPrimaryKey = true)]
        public Guid ID { get; set; }
        /// <summary>
        /// UpdateCheck.Never leaves this column out of optimistic concurrency checks, so updates
        /// overwrite whatever the row holds; the same holds for the other columns marked this way.
        /// </summary>
        [Column(DbType = "Int NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public int Type { get; set; }
        /// <summary>
        /// This column is NOT NULL, which is why MemberCommon.ToRow saves a null Name as empty.
        /// </summary>
        [Column(DbType = "NVarChar(200) NOT NULL", CanBeNull = false, UpdateCheck = UpdateCheck.Never)]
        public string Name { get; set; }
        [Column(DbType = "NVarChar(MAX)", UpdateCheck = UpdateCheck.Never)]
        public string Explain { get; set; }
        [Column(DbType = "Bit NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public bool Frozen { get; set; }
        [Column(DbType = "NVarChar(100)", UpdateCheck = UpdateCheck.Never)]
        public string UserName { get; set; }
        [Column(DbType = "NVarChar(100)", UpdateCheck = UpdateCheck.Never)]
        public string Password { get; set; }
    }

    /// <summary>成员关系：部门下的部门和岗位，岗位下的人员，角色下的成员</summary>
    [Table(Name = "dbo.App_Member_Relation")]
    internal class App_Member_Relation
    {
        /// <summary>
        /// ParentID and MemberID together form the key, so a parent and member can be linked only
        /// once; InsertChild checks for an existing link first.
        /// </summary>
        [Column(DbType = "UniqueIdentifier NOT NULL", IsPrimaryKey = true)]
        public Guid ParentID { get; set; }
        [Column(DbType = "UniqueIdentifier NOT NULL", IsPrimaryKey = true)]
        public Guid MemberID { get; set; }
        /// <summary>成员在上级中的顺序</summary>
        [Column(DbType = "Int NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public int Taxis { get; set; }
        /// <summary>上级在成员的各上级中的顺序（人员的岗位顺序）</summary>
        [Column(DbType = "Int NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public int ParentTaxis { get; set; }
    }

    /// <summary>成员应用：成员（或人员设置）可用的应用程序树</summary>
    [Table(Name = "dbo.App_Member_Application")]
    internal class App_Member_Application
    {
        [Column(DbType = "UniqueIdentifier NOT NULL", IsPrimaryKey = true)]
        public Guid ID { get; set; }
        /// <summary>
        /// A null ParentID marks the root of a member's application tree.
        /// </summary>
        [Column(DbType = "UniqueIdentifier", UpdateCheck = UpdateCheck.Never)]
        public Guid? ParentID { get; set; }
        [Column(DbType = "UniqueIdentifier", UpdateCheck = UpdateCheck.Never)]
        public Guid? MemberID { get; set; }
        [Column(DbType = "UniqueIdentifier NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public Guid ProgramID { get; set; }
        /// <summary>
        /// The sibling order used when child applications are loaded.
        /// </summary>
        [Column(DbType = "Int NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public int Taxis { get; set; }
    }
}
