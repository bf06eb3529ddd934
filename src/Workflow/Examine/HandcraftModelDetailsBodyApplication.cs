/*
 * Reads and changes rows of app_examine_handcraft_model_details through OleDb. Each static method
 * builds its own adapter on helper.GetConnection(). Reads fill and return an untyped DataSet.
 * Changes first load the target rows, then edit or delete them in a DataTable, and an
 * OleDbCommandBuilder generates the UPDATE or DELETE that Update sends. When no row matches,
 * nothing is sent.
 */
using System.Data;
using System.Data.OleDb;

namespace Applications.Examine
{
	/// <summary>
	/// HandcraftModelDetailsBodyApplication 的摘要说明。
	/// </summary>
	public class handcraft_model_details_body
	{
		public handcraft_model_details_body()
		{
		}

		/// <summary>
		/// 取得所有的工艺单样式明细
		/// </summary>
		public static System.Data.DataSet get_all_handcraft_model_detail_bodys()
		{
			System.Data.DataSet data_set = new DataSet();
			// Rows that share a sequence are ordered by id, so the listing order is stable.
			string select_string = "select id, handcraft_model_id, sequence, member_type, member, scale, memo from app_examine_handcraft_model_details order by sequence, id";
			System.Data.OleDb.OleDbDataAdapter data_adapter = new OleDbDataAdapter(select_string, helper.GetConnection());
			// Fill opens the connection if it is closed and closes it again when done.
			data_adapter.Fill(data_set);
			//返回
			return data_set;
		}

		/// <summary>
		/// 取得指定ID的工艺单样式明细
		/// </summary>
		/// <param name="id">工艺单样式明细ID</param>
		public static System.Data.DataSet get_handcraft_model_detail_body_by_id(int id)
		{
			System.Data.DataSet data_set = new DataSet();
			// Because id is an int, only digits reach the SQL. An unknown id gives an empty table,
			// not an error.
			string select_string = "select id, handcraft_model_id, sequence, member_type, member, scale, memo from app_examine_handcraft_model_details where id = " + id.ToString();
			System.Data.OleDb.OleDbCommand command = new OleDbCommand(select_string, helper.GetConnection());
			System.Data.OleDb.OleDbDataAdapter data_adapter = new OleDbDataAdapter(command);
			data_adapter.Fill(data_set);
			//返回
			return data_set;
		}

		/// <summary>
		/// 取得指定工艺单样式的明细
		/// </summary>
		/// <param name="handcraft_model_id">工艺单样式ID</param>
		public static System.Data.DataSet get_handcraft_model_detail_body_by_handcraft_model_id(int handcraft_model_id)
		{
			System.Data.DataSet data_set = new DataSet();
			string select_string = "select id, handcraft_model_id, sequence, member_type, member, scale, memo from app_examine_handcraft_model_details where handcraft_model_id = " + handcraft_model_id.ToString();
			System.Data.OleDb.OleDbCommand command = new OleDbCommand(select_string, helper.GetConnection());
			System.Data.OleDb.OleDbDataAdapter data_adapter = new OleDbDataAdapter(command);
			data_adapter.Fill(data_set);
			//返回
			return data_set;
		}

		/// <summary>
		/// 修改指定ID的工艺单样式明细
		/// </summary>
		public static void update_handcraft_model_detail_body(int original_id, int sequence, int member_type, string member, double scale, string memo)
		{
			System.Data.DataSet data_set = new DataSet();
			// OleDbCommandBuilder can only generate UPDATE and DELETE when this select returns a
			// primary key or unique column.
			string select_string = "select * from app_examine_handcraft_model_details where id = " + original_id.ToString();
			System.Data.OleDb.OleDbCommand command = new OleDbCommand(select_string, helper.GetConnection());
			System.Data.OleDb.OleDbDataAdapter data_adapter = new OleDbDataAdapter(command);
			System.Data.OleDb.OleDbCommandBuilder command_builder = new OleDbCommandBuilder(data_adapter);
			// Generated SQL wraps table and column names in [ ] brackets.
			command_builder.QuotePrefix = "[";
			command_builder.QuoteSuffix = "]";
			// FillSchema must run before Fill so that the table carries the key and column
			// constraints the builder relies on.
			data_adapter.FillSchema(data_set, System.Data.SchemaType.Mapped);
			data_adapter.Fill(data_set);
			System.Data.DataTable data_table = data_set.Tables[0];
			// An unknown original_id returns silently without writing anything.
			if (data_table. Rows.Count > 0 )
			{
				System.Data.DataRow data_row = data_table.Rows[0];
				data_row["sequence"] = sequence;
				data_row["member_type"] = member_type;
				data_row["member"] = member;
				data_row["scale"] = scale;
				data_row["memo"] = memo;
				// Only the row changed above is written back, with its five edited columns.
				data_adapter.Update(data_set);
			}
		}

		/// <summary>
		/// 删除一个指定的工艺单样式明细
		/// </summary>
		public static void delete_handcraft_model_detail_body(int original_id)
		{
			System.Data.DataSet data_set = new DataSet();
			string select_string = "select id, handcraft_model_id, sequence, member_type, member, scale, memo from app_examine_handcraft_model_details where id = " + original_id.ToString();
			System.Data.OleDb.OleDbCommand command = new OleDbCommand(select_string, helper.GetConnection());
			System.Data.OleDb.OleDbDataAdapter data_adapter = new OleDbDataAdapter(command);
			System.Data.OleDb.OleDbCommandBuilder command_builder = new OleDbCommandBuilder(data_adapter);
			command_builder.QuotePrefix = "[";
			command_builder.QuoteSuffix = "]";
			data_adapter.FillSchema(data_set, System.Data.SchemaType.Mapped);
			data_adapter.Fill(data_set);
			System.Data.DataTable data_table = data_set.Tables[0];
			if (data_table.Rows.Count > 0)
			{
				System.Data.DataRow data_row = data_table.Rows[0];
				// Delete only marks the row as Deleted; the DELETE statement goes out on Update.
				data_row.Delete();
				data_adapter.Update(data_set);
			}
		}
		
		/// <summary>
		/// 删除所有指定工艺单样式的明细
		/// </summary>
		/// <param name="original_handcraft_model_id">工艺单样式ID</param>
		public static void delete_handcraft_model_detail_body_by_handcraft_model_id(int original_handcraft_model_id)
		{
			System.Data.DataSet data_set = new DataSet();
			string select_string = "select id, handcraft_model_id, sequence, member_type, member, scale, memo from app_examine_handcraft_model_details where handcraft_model_id = " + original_handcraft_model_id.ToString();
			System.Data.OleDb.OleDbCommand command = new OleDbCommand(select_string, helper.GetConnection());
			System.Data.OleDb.OleDbDataAdapter data_adapter = new OleDbDataAdapter(command);
			System.Data.OleDb.OleDbCommandBuilder command_builder = new OleDbCommandBuilder(data_adapter);
			command_builder.QuotePrefix = "[";
			command_builder.QuoteSuffix = "]";
			data_adapter.FillSchema(data_set, System.Data.SchemaType.Mapped);
			data_adapter.Fill(data_set);
			System.Data.DataTable data_table = data_set.Tables[0];
			if (data_table.Rows.Count > 0)
			{
				// Rows loaded by Fill are only marked deleted, not removed, so the Rows collection
				// does not change while it is being looped over.
				foreach (System.Data.DataRow data_row in data_table.Rows)
				{
					data_row.Delete();
				}
				// This single Update sends one DELETE for each marked row.
				data_adapter.Update(data_set);
			}
		}
	}
}
