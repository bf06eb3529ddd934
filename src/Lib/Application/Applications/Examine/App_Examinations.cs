/*
 * Reads, updates and deletes rows of the app_examine_handcraft_model table over OLE DB, each
 * method opening an adapter on helper.GetConnection() and working on an in-memory DataSet. Reads
 * return the filled DataSet directly. Update and delete load the one row with the given id, change
 * it, and let an OleDbCommandBuilder generate the write statement that the adapter's Update sends.
 * Delete then removes the model's detail rows through handcraft_model_details_body.
 */
using System;
using System.Data;
using System.Data.Linq;
using System.Linq;
using System.Data.Common;
using System.Data.OleDb;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


namespace Applications.Examine
{
    /// <summary>
    /// Description of handcraft_model_body.
    /// </summary>
    public class handcraft_model_body
    {
        /// <summary>
        /// Holds no state; every member is static.
        /// </summary>
        public handcraft_model_body()
        {
        }

        /// <summary>
        /// Retrieves list of all handcraft_model_body(s) from db
        /// </summary>
        /// <returns>DataSet containing list of handcraft_model_body(s)</returns>
        public static DataSet get_all_handcraft_model_bodys()
        {
            DataSet ds_0 = new DataSet();
            // All models ordered by id; the DataSet holds a single table.
            string commandText = "select id, name, memo, designer, designer_datetime, manager, link_relation from app_examine_handcraft_model order by id";
            OleDbDataAdapter da = new OleDbDataAdapter(commandText, helper.GetConnection());
            da.Fill(ds_0);

            return ds_0;
        }

        /// <summary>
        /// Retrieves a handcraft_model_body by id from db
        /// </summary>
        /// <param name="handcraft_model_id">handcraft_model_body id</param>
        /// <returns>DataSet containing the handcraft_model_body</returns>
        public static DataSet get_handcraft_model_body_by_id(int handcraft_model_id)
        {
            DataSet ds_0 = new DataSet();
            // The int id is formatted into the SQL text; an unknown id leaves the table empty
            // rather than returning null.
            string commandText = "select id, name, memo, designer, designer_datetime, manager, link_relation from app_examine_handcraft_model where id = " + handcraft_model_id.ToString();
            OleDbCommand cmd = new OleDbCommand(commandText, helper.GetConnection());
            OleDbDataAdapter da = new OleDbDataAdapter(cmd);
            da.Fill(ds_0);

            return ds_0;
        }



        /// <summary>
        /// Updates a handcraft_model_body to database
        /// </summary>
        /// <param name="original_id">Original handcraft_model_body id</param>
        /// <param name="name">handcraft_model_body name</param>
        /// <param name="designer">handcraft_model_body designer</param>
        /// <param name="designer_datetime">handcraft_model_body designer_datetime</param>
        /// <param name="manager">handcraft_model_body manager</param>
        /// <param name="link_relation">handcraft_model_body link_relation</param>
        public static void update_handcraft_model_body(int original_id, string name, string designer, DateTime designer_datetime, string manager, bool link_relation)
        {
            DataSet ds_0 = new DataSet();
            // Selecting every column gives the command builder the full row to build its UPDATE
            // from.
            string commandText = "select * from app_examine_handcraft_model where id = " + original_id.ToString();
            OleDbCommand cmd = new OleDbCommand(commandText, helper.GetConnection());
            OleDbDataAdapter da = new OleDbDataAdapter(cmd);
            OleDbCommandBuilder cb = new OleDbCommandBuilder(da);
            // Identifiers in the generated commands are wrapped in square brackets.
            cb.QuotePrefix = "[";
            cb.QuoteSuffix = "]";
            // FillSchema applies the table's schema, including key columns, to the DataTable
            // before the data is loaded.
            da.FillSchema(ds_0, SchemaType.Mapped);
            da.Fill(ds_0);
            DataTable dataTable_0 = ds_0.Tables[0];

            // An unknown id changes nothing and raises no error.
            if (dataTable_0.Rows.Count > 0)
            {
                DataRow dataRow_0 = dataTable_0.Rows[0];
                dataRow_0["name"] = name;
                dataRow_0["designer"] = designer;
                dataRow_0["designer_datetime"] = designer_datetime;
                dataRow_0["manager"] = manager;
                // memo is not among the parameters, so it keeps its stored value.
                dataRow_0["link_relation"] = link_relation;

                // Sends the generated UPDATE for the modified row.
                da.Update(ds_0);
            }
        }

        /// <summary>
        /// Deletes a handcraft_model_body from database
        /// </summary>
        /// <param name="original_id">Original handcraft_model_body id</param>
        public static void delete_handcraft_model_body(int original_id)
        {
            DataSet ds_0 = new DataSet();
            string commandText = "select id, name, memo, designer, designer_datetime, manager, link_relation from app_examine_handcraft_model where id = " + original_id.ToString();
            OleDbCommand cmd = new OleDbCommand(commandText, helper.GetConnection());
            OleDbDataAdapter da = new OleDbDataAdapter(cmd);
            OleDbCommandBuilder cb = new OleDbCommandBuilder(da);
            cb.QuotePrefix = "[";
            cb.QuoteSuffix = "]";
            da.FillSchema(ds_0, SchemaType.Mapped);
            da.Fill(ds_0);
            DataTable dataTable_0 = ds_0.Tables[0];

            if (dataTable_0.Rows.Count > 0)
            {
                DataRow dataRow_0 = dataTable_0.Rows[0];
                // Delete only marks the row; the adapter's Update issues the DELETE.
                dataRow_0.Delete();

                da.Update(ds_0);
                // Detail rows are removed only after the model row is deleted, and only when the
                // model existed.
                handcraft_model_details_body.delete_handcraft_model_detail_body_by_handcraft_model_id(original_id);
            }
        }


    }
}
