/*
 * Maintains rows of app_examine_value_compute_model, each of which has an id and a name. Methods
 * list all rows by id, insert a name, rename a row by id and delete a row by id. Writes select the
 * target rows into a DataTable and change them there. An OleDbCommandBuilder then turns the added,
 * modified or deleted rows into SQL when Update runs.
 */
using System;
using System.Data;
using System.Data.OleDb;

namespace Applications.Examine
{
	/// <summary>
	/// ValueComputeModelBodyApplication 的摘要说明。
	/// </summary>
	public class value_compute_model_body
	{
		public value_compute_model_body()
		{
		}

		/// <summary>
		/// 取得所有的产值计算模式明细
		/// </summary>
		public static System.Data.DataSet get_all_value_compute_model_bodys()
		{
			System.Data.DataSet data_set = new DataSet();
			string select_string = "select id, name from app_examine_value_compute_model order by id";
			System.Data.OleDb.OleDbDataAdapter data_adapter = new OleDbDataAdapter(select_string, helper.GetConnection());
			data_adapter.Fill(data_set);
			//返回
			return data_set;
		}

		/// <summary>
		/// 保存新的产值计算模式明细
		/// </summary>
		/// <param name="name">名称</param>
		public static void insert_value_compute_model_body(string name)
		{
			System.Data.DataSet data_set = new DataSet();
			// The condition 1 = 2 matches no rows but still returns the table's columns, so NewRow
			// gets the right schema without loading any data.
			string select_string = "select id, name from app_examine_value_compute_model where 1 = 2";
			System.Data.OleDb.OleDbDataAdapter data_adapter = new OleDbDataAdapter(select_string, helper.GetConnection());
			System.Data.OleDb.OleDbCommandBuilder command_builder = new OleDbCommandBuilder(data_adapter);
			command_builder.QuotePrefix = "[";
			command_builder.QuoteSuffix = "]";
			data_adapter.FillSchema(data_set, System.Data.SchemaType.Mapped);
			data_adapter.Fill(data_set);
			System.Data.DataTable data_table = data_set.Tables[0];
			System.Data.DataRow data_row = data_table.NewRow();
			// Only name is assigned here; id is not set by this code.
			data_row["name"] = name;
			data_table.Rows.Add(data_row);
			data_adapter.Update(data_set);
		}

		/// <summary>
		/// 修改指定ID的产值计算模式明细
		/// </summary>
		/// <param name="original_id">产值计算模式明细ID</param>
		/// <param name="name">名称</param>
		public static void update_value_compute_model_body(int original_id, string name)
		{
			// A name that is empty or only whitespace skips the rename entirely, and a null name
			// throws NullReferenceException from Trim. Insert applies no such check.
			if(name.Trim() != "") 
			{
				System.Data.DataSet data_set = new DataSet();
				string select_string = "select id, name from app_examine_value_compute_model where id = ?";
				System.Data.OleDb.OleDbCommand command = new OleDbCommand(select_string, helper.GetConnection());
				System.Data.OleDb.OleDbParameter parameter = new OleDbParameter();
				// OleDb matches ? placeholders by position, so "@id" is not used to bind the
				// value; only the order in which parameters are added matters.
				parameter.ParameterName = "@id";
				parameter.OleDbType = System.Data.OleDb.OleDbType.Integer;
				parameter.Value = original_id;
				command.Parameters.Add(parameter);
				System.Data.OleDb.OleDbDataAdapter data_adapter = new OleDbDataAdapter(command);
				System.Data.OleDb.OleDbCommandBuilder command_builder = new OleDbCommandBuilder(data_adapter);
				command_builder.QuotePrefix = "[";
				command_builder.QuoteSuffix = "]";
				// FillSchema loads the key so that the builder can generate the UPDATE sent by
				// Update.
				data_adapter.FillSchema(data_set, System.Data.SchemaType.Mapped);
				data_adapter.Fill(data_set);
				System.Data.DataTable data_table = data_set.Tables[0];
				if (data_table.Rows.Count > 0)
				{
					System.Data.DataRow data_row = data_table.Rows[0];
					data_row["name"] = name;
					// Only the name column changes on the matched row.
					data_adapter.Update(data_set);
				}
			}
		}

		/// <summary>
		/// 删除指定ID的产值计算模式明细
		/// </summary>
		/// <param name="original_id">产值计算模式明细ID</param>
		public static void delete_value_compute_model_body(int original_id)
		{
			System.Data.DataSet data_set = new DataSet();
			// Unlike the rename above, this select uses select * and puts the id into the text
			// directly, which is possible because it is an int.
			string select_string = "select * from app_examine_value_compute_model where id = " + original_id.ToString();
			System.Data.OleDb.OleDbCommand command = new OleDbCommand(select_string, helper.GetConnection());
			System.Data.OleDb.OleDbDataAdapter data_adapter = new OleDbDataAdapter(command);
			System.Data.OleDb.OleDbCommandBuilder command_builder = new OleDbCommandBuilder(data_adapter);
			command_builder.QuotePrefix = "[";
			command_builder.QuoteSuffix = "]";
			data_adapter.FillSchema(data_set, System.Data.SchemaType.Mapped);
			data_adapter.Fill(data_set);
			System.Data.DataTable data_table = data_set.Tables[0];
			// If no row has this id, nothing is deleted and no error is raised.
			if (data_table. Rows.Count > 0 )
			{
				System.Data.DataRow data_row = data_table.Rows[0];
				data_row.Delete();
				data_adapter.Update(data_set);
			}
		}
	}
}
