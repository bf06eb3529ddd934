/*
 * Reads app_examine_task_instance rows through OleDb adapters on helper.GetConnection() and
 * returns each result as a DataSet. The three queries return all rows for a task, the rows for one
 * instance number, or one row per instance number with its highest id. task_id is an int
 * concatenated into the SQL, while instance_number is passed as a positional ? parameter.
 */
namespace Applications.Examine
{
    using System.Data.OleDb;
    using System.Data;

    public class task_instance_body
    {
        /// <summary>
        /// 获取该任务的所有执行记录
        /// </summary>
        public DataSet get_all_task_instance_bodys(int task_id)
        {
            DataSet ds = new DataSet();

            string sql = "select * from app_examine_task_instance where task_id = " + task_id.ToString() + " order by id";
            // Fill opens a closed connection for the query and closes it again afterwards.
            OleDbDataAdapter adapter = new OleDbDataAdapter(sql,helper.GetConnection());
            adapter.Fill(ds);
            return ds;
        }

        /// <summary>
        /// 获取该任务的所有执行记录 (指定 number)
        /// </summary>
        public DataSet get_all_task_instance_bodys(int task_id, string instance_number)
        {
            DataSet ds = new DataSet();

            string sql = "select * from app_examine_task_instance where task_id = " + task_id.ToString() + " and instance_number = ? order by id";
            OleDbDataAdapter adapter = new OleDbDataAdapter(sql, helper.GetConnection());
            // OleDb binds parameters by position, so "@instance_number" is only a label for the ?;
            // a null instance_number is sent as an empty string.
            adapter.SelectCommand.Parameters.AddWithValue("@instance_number", instance_number ?? string.Empty);
            adapter.Fill(ds);
            return ds;
        }


        /// <summary>
        /// 获取该任务的所有实例编号
        /// </summary>
        public DataSet get_all_task_instance_number(int task_id)
        {
            DataSet ds = new DataSet();

            // Groups by instance number, newest first by the highest id. For example, ids 1 and 2
            // with number "A" and id 3 with "B" give the rows (B,3) then (A,2).
            string sql = "select instance_number, max(id) as id from app_examine_task_instance where task_id = " + task_id.ToString() + " group by instance_number order by id desc";
            OleDbDataAdapter adapter = new OleDbDataAdapter(sql, helper.GetConnection());
            adapter.Fill(ds);
            return ds;
        }

    }

}
