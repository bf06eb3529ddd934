/*
 * Maps the mail tables to classes through LINQ to SQL attributes, against the same connection
 * string entry as the workflow context. One table holds each member's outgoing server settings and
 * another a per-member size limit. The draft, sent and received mail tables share most columns,
 * and App_Mail_Index is referenced without a mapped class being defined here.
 */
namespace Applications.EMail
{
    using System;
    using System.Data.Linq;
    using System.Data.Linq.Mapping;

    /// <summary>
    /// 邮件的数据上下文：外部邮件服务器、邮箱大小、草稿箱、发件箱、收件箱及收件索引
    /// </summary>
    [Database(Name = "JALSALIAApplication")]
    public class App_MailDataClassesDataContext : DataContext
    {
        /// <summary>
        /// Static, so the attribute mapping is built once and shared by every context.
        /// </summary>
        private static MappingSource mappingSource = new AttributeMappingSource();

        /// <summary>
        /// If the named connection string is missing, the indexer gives null and reading
        /// ConnectionString throws.
        /// </summary>
        public App_MailDataClassesDataContext() :
                base(global::System.Configuration.ConfigurationManager.ConnectionStrings["JALSALIAApplicationConnectionString"].ConnectionString, mappingSource)
        {
        }

        public Table<App_Mail_Server> App_Mail_Server { get { return this.GetTable<App_Mail_Server>(); } }
        public Table<App_Mail_Size> App_Mail_Size { get { return this.GetTable<App_Mail_Size>(); } }
        public Table<App_Mail_Draft> App_Mail_Draft { get { return this.GetTable<App_Mail_Draft>(); } }
        public Table<App_Mail_Send> App_Mail_Send { get { return this.GetTable<App_Mail_Send>(); } }
        public Table<App_Mail_Receive> App_Mail_Receive { get { return this.GetTable<App_Mail_Receive>(); } }
        public Table<App_Mail_Index> App_Mail_Index { get { return this.GetTable<App_Mail_Index>(); } }
    }

    /// <summary>
    /// 成员的外部邮件服务器（SMTP）
    /// </summary>
    [Table(Name = "dbo.App_Mail_Server")]
    public class App_Mail_Server
    {
        /// <summary>
        /// ID is the key, so a member can have several server rows, and IsValid is held per row.
        /// </summary>
        [Column(IsPrimaryKey = true)] public Guid ID;
        [Column] public Guid MemberID;
        [Column] public string SMTPServer;
        [Column] public string MailAddress;
        [Column] public string UserName;
        [Column] public string Password;
        [Column] public bool IsValid;
    }

    /// <summary>
    /// 成员的邮箱大小
    /// </summary>
    [Table(Name = "dbo.App_Mail_Size")]
    public class App_Mail_Size
    {
        /// <summary>
        /// MemberID is the key, so a member has at most one size row.
        /// </summary>
        [Column(IsPrimaryKey = true)] public Guid MemberID;
        [Column] public long MaxSize;
    }

    /// <summary>
    /// 草稿箱
    /// </summary>
    [Table(Name = "dbo.App_Mail_Draft")]
    public class App_Mail_Draft
    {
        [Column(IsPrimaryKey = true)] public Guid ID;
        [Column] public string Title;
        [Column] public Guid SendMember;
        [Column] public string InceptMembers;
        [Column] public int Exigence;
        [Column] public string MailAddress;
        [Column] public DateTime Date;
        [Column] public string Body;
        [Column] public long Size;
    }

    /// <summary>
    /// 发件箱
    /// </summary>
    [Table(Name = "dbo.App_Mail_Send")]
    public class App_Mail_Send
    {
        [Column(IsPrimaryKey = true)] public Guid ID;
        [Column] public string Title;
        [Column] public Guid SendMember;
        [Column] public string InceptMembers;
        [Column] public int Exigence;
        [Column] public string MailAddress;
        [Column] public DateTime Date;
        [Column] public string Body;
        [Column] public long Size;
        /// <summary>
        /// A Guid tying the sent mail to a row elsewhere. What it points at is not mapped here.
        /// </summary>
        [Column] public Guid ReceiveID;
        [Column] public string IsChecked;
    }

    /// <summary>
    /// 收件箱（每封邮件一行，收件人见 App_Mail_Index）
    /// </summary>
    [Table(Name = "dbo.App_Mail_Receive")]
    public class App_Mail_Receive
    {
        [Column(IsPrimaryKey = true)] public Guid ID;
        /// <summary>
        /// Recipients are stored as one string. The collection of recipients is mapped through the
        /// index table.
        /// </summary>
        [Column] public string InceptMembers;
        [Column] public Guid SendMember;
        [Column] public string SendMemberOrganize;
        [Column] public string Title;
        [Column] public string IsNewMail;
        [Column] public int Exigence;
        [Column] public DateTime Date;
        [Column] public string Body;
        [Column] public string DeletedByMember;
        [Column] public string BeFull;
        /// <summary>
        /// An int here, while Size on drafts and sent mail is a long.
        /// </summary>
        [Column] public int Size;
    }
}
