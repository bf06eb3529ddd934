/*
 * Reads and writes rows of the app_examine_value_compute_model_details table through OleDb data
 * adapters. Each row holds a parent value_compute_model_id, a segment start and end value, and an
 * expressions string. Every write method follows the same pattern. It selects the affected rows,
 * lets an OleDbCommandBuilder derive INSERT, UPDATE and DELETE commands from that select, changes
 * the rows in memory, then sends the changes with adapter.Update. No state is kept between calls,
 * because each method builds its own DataSet and adapter.
 */
using System.Data;
using System.Data.OleDb;

namespace Applications.Examine
{
    /// <summary>
    /// value_compute_model_details_body 的摘要说明
    /// </summary>
    public class value_compute_model_details_body
    {
        public value_compute_model_details_body ()
        {
        }

        /// <summary>
        /// Returns every detail row, sorted by id, in the first table of a new DataSet.
        /// </summary>
        public static DataSet get_all_value_compute_model_detail_bodys ()
        {
            DataSet ds = new DataSet ();

            string cmd_text = @"select id, value_compute_model_id, segment_start_value, segment_end_value, expressions from app_examine_value_compute_model_details order by id";

            OleDbDataAdapter adapter = new OleDbDataAdapter (cmd_text, helper.GetConnection ());

            adapter.Fill (ds);

            return ds;
        }

        public static DataSet get_value_compute_model_detail_body_by_id (int id)
        {
            DataSet ds = new DataSet ();

            string cmd_text = @"select id, value_compute_model_id, segment_start_value, segment_end_value, expressions from app_examine_value_compute_model_details where id = " + id.ToString ();

            OleDbCommand cmd = new OleDbCommand (cmd_text, helper.GetConnection ());
            OleDbDataAdapter adapter = new OleDbDataAdapter (cmd);

            adapter.Fill (ds);

            return ds;
        }

        //根据 value_compute_model_id 检索
        public static DataSet get_value_compute_model_detail_body_by_value_compute_model_id (int value_compute_model_id)
        {
            DataSet ds = new DataSet ();

            // Returns every segment row of one model; with no order by here, the row order is left
            // to the database.
            string cmd_text = @"select id, value_compute_model_id, segment_start_value, segment_end_value, expressions from app_examine_value_compute_model_details where value_compute_model_id = " + value_compute_model_id.ToString ();

            OleDbCommand cmd = new OleDbCommand (cmd_text, helper.GetConnection ());
            OleDbDataAdapter adapter = new OleDbDataAdapter (cmd);

            adapter.Fill (ds);

            return ds;
        }

        //数值计算模型表体表，insert_value_compute_model_detail_body
        public static void insert_value_compute_model_detail_body (int value_compute_model_id, double segment_start_value, double segment_end_value, string expressions)
        {
            DataSet ds = new DataSet ();

            // The condition 1 = 2 matches no row, so Fill loads only the column layout into an
            // empty table. The single row added below is then the only change, and Update sends it
            // as an INSERT.
            string cmd_text = @"select id, value_compute_model_id, segment_start_value, segment_end_value, expressions from app_examine_value_compute_model_details where 1 = 2";

            OleDbDataAdapter adapter = new OleDbDataAdapter (cmd_text, helper.GetConnection ());

            //本行用来关联UpdateCommand，InsertCommand和DeleteCommand
            OleDbCommandBuilder cb = new OleDbCommandBuilder (adapter);
            // The brackets make the generated statements wrap table and column names in [ ].
            cb.QuotePrefix = "[";
            cb.QuoteSuffix = "]";

            //获得对应的 Schema
            adapter.FillSchema (ds, SchemaType.Mapped);

            //向数据库中读取数据
            adapter.Fill (ds);

            //得到表格
            DataTable dt = ds.Tables[0];

            //创建一个表格行
            DataRow dr = dt.NewRow ();

            //dr["id"] 不允许赋值
            dr["value_compute_model_id"] = value_compute_model_id;
            dr["segment_start_value"] = segment_start_value;
            dr["segment_end_value"] = segment_end_value;
            dr["expressions"] = expressions;

            // Adding the row marks it Added, which is what makes adapter.Update run the generated
            // INSERT.
            dt.Rows.Add (dr);

            //将更改的数据存入到数据库中
            adapter.Update (ds);
        }

        /// <summary>
        /// Rewrites the segment bounds and expressions of the row with original_id. The
        /// value_compute_model_id column is left as loaded, so a row is never moved to another
        /// model here.
        /// </summary>
        public static void update_value_compute_model_detail_body (int original_id, double segment_start_value, double segment_end_value, string expressions)
        {
            DataSet ds = new DataSet ();

            string cmd_text = @"select id, value_compute_model_id, segment_start_value, segment_end_value, expressions from app_examine_value_compute_model_details where id = " + original_id.ToString ();

            OleDbCommand cmd = new OleDbCommand (cmd_text, helper.GetConnection ());
            OleDbDataAdapter adapter = new OleDbDataAdapter (cmd);

            //本行用来关联UpdateCommand，InsertCommand和DeleteCommand
            OleDbCommandBuilder cb = new OleDbCommandBuilder (adapter);
            cb.QuotePrefix = "[";
            cb.QuoteSuffix = "]";

            //获得对应的 Schema
            adapter.FillSchema (ds, SchemaType.Mapped);

            //向数据库中读取数据
            adapter.Fill (ds);

            //得到表格
            DataTable dt = ds.Tables[0];

            //可以创建一个或多个表格行
            DataRow dr;

            // When no row has original_id, the method returns without writing anything and without
            // reporting it. Otherwise only the first loaded row is changed.
            if (dt.Rows.Count > 0)
            {
                //更改一行
                dr = dt.Rows[0];
                // Setting these fields marks the row Modified. By default the generated UPDATE
                // matches the row on the values Fill loaded, so a row changed by someone else in
                // between makes Update throw a concurrency error instead of overwriting it.
                dr["segment_start_value"] = segment_start_value;
                dr["segment_end_value"] = segment_end_value;
                dr["expressions"] = expressions;

                //将更改的数据存入到数据库中
                adapter.Update (ds);
            }
        }

        public static void delete_value_compute_model_detail_body (int original_id)
        {
            DataSet ds = new DataSet ();

            string cmd_text = @"select id, value_compute_model_id, segment_start_value, segment_end_value, expressions from app_examine_value_compute_model_details where id = " + original_id.ToString ();

            OleDbCommand cmd = new OleDbCommand (cmd_text, helper.GetConnection ());
            OleDbDataAdapter adapter = new OleDbDataAdapter (cmd);

            //本行用来关联UpdateCommand，InsertCommand和DeleteCommand
            OleDbCommandBuilder cb = new OleDbCommandBuilder (adapter);
            cb.QuotePrefix = "[";
            cb.QuoteSuffix = "]";

            //获得对应的 Schema
            adapter.FillSchema (ds, SchemaType.Mapped);

            //向数据库中读取数据
            adapter.Fill (ds);

            //得到表格
            DataTable dt = ds.Tables[0];

            //可以创建一个或多个表格行
            DataRow dr;

            if (dt.Rows.Count > 0)
            {
                //删除一行
                dr = dt.Rows[0];
                // Delete only flags the loaded row; the database row goes away when Update runs
                // the generated DELETE.
                dr.Delete ();

                //将更改的数据存入到数据库中
                adapter.Update (ds);
            }
        }
        //当删除 value_compute_model 的一行时，delete_value_compute_model_detail_body_by_value_compute_model_id
        public static void delete_value_compute_model_detail_body_by_value_compute_model_id (int original_value_compute_model_id)
        {
            DataSet ds = new DataSet ();

            string cmd_text = @"select id, value_compute_model_id, segment_start_value, segment_end_value, expressions from app_examine_value_compute_model_details where value_compute_model_id = " + original_value_compute_model_id.ToString ();

            OleDbCommand cmd = new OleDbCommand (cmd_text, helper.GetConnection ());
            OleDbDataAdapter adapter = new OleDbDataAdapter (cmd);

            //本行用来关联UpdateCommand，InsertCommand和DeleteCommand
            OleDbCommandBuilder cb = new OleDbCommandBuilder (adapter);
            cb.QuotePrefix = "[";
            cb.QuoteSuffix = "]";

            //获得对应的 Schema
            adapter.FillSchema (ds, SchemaType.Mapped);

            //向数据库中读取数据
            adapter.Fill (ds);

            //得到表格
            DataTable dt = ds.Tables[0];

            if (dt.Rows.Count > 0)
            {
                //删除多行
                foreach (DataRow dr in dt.Rows)
                {
                    // Rows loaded by Fill are Unchanged, so Delete flags them but keeps them in
                    // dt.Rows. That is why deleting inside this foreach does not disturb the
                    // enumeration. Update then sends one DELETE for each flagged row.
                    dr.Delete ();
                }

                //将更改的数据存入到数据库中
                adapter.Update (ds);
            }
        }
    }
}
