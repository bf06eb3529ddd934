/*
 * Maps three SMS tables for LINQ to SQL: messages waiting to be sent, messages already sent, and
 * the contact list. Each table has an integer key that the database generates.
 */
using System.Data.Linq.Mapping;

namespace Applications.SMS2
{
	// 短信猫的待发、已发短信与通讯录（号码 mbno、内容 Msg、发送日期与时间，同 InBox、badoutbox）

	[Table(Name="dbo.OutBox")]
	public class OutBox
	{
		/// <summary>
		/// Because IsDbGenerated is set, the database assigns ID on insert, and new rows leave it
		/// at 0.
		/// </summary>
		[Column(DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int ID { get; set; }

		[Column(DbType="NVarChar(50)")]
		public string mbno { get; set; }

		[Column(DbType="NVarChar(200)")]
		public string Msg { get; set; }
	}

	[Table(Name="dbo.SendedOutBox")]
	public class SendedOutBox
	{
		[Column(DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int ID { get; set; }

		/// <summary>
		/// The send date and send time are stored as two separate text columns, not as a date type.
		/// </summary>
		[Column(DbType="NVarChar(50)")]
		public string senddate { get; set; }

		[Column(DbType="NVarChar(50)")]
		public string SendTime { get; set; }

		[Column(DbType="NVarChar(50)")]
		public string mbno { get; set; }

		[Column(DbType="NVarChar(200)")]
		public string Msg { get; set; }
	}

	[Table(Name="dbo.TXL")]
	public class TXL
	{
		[Column(DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int ID { get; set; }

		[Column(DbType="NVarChar(50)")]
		public string username { get; set; }

		[Column(DbType="NVarChar(50)")]
		public string mbno { get; set; }
	}
}
