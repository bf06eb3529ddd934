/*
 * Static data access for examine models and their parent/child links in app_examine_model_bom.
 * Read methods build SQL text and fill a new DataSet through an OleDbDataAdapter on
 * helper.GetConnection(). Write methods open that same connection if it is closed, run one
 * command, and leave it open. Integer ids and scale are concatenated into the SQL, while operater
 * goes in as a positional ? parameter.
 */
using System;
using System.ServiceModel.Channels;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using JALSALIA;
using JALSALIA.Extensions;
using JALSALIA.AppObj;

namespace Applications.Examine
{
    public class model_body
    {
        public model_body()
        {
            
        }


        /// <summary>
        /// Returns each model with its value-compute model name (null when unlinked), minus
        /// top-level parents, meaning ids that appear as a BOM parent but never as a child.
        /// Example: with BOM rows (1,2) and (2,3), the parent set is {1,2} and the child set is
        /// {2,3}, so only 1 is excluded. Models 2, 3 and models absent from the BOM are returned.
        /// </summary>
        public static DataSet get_all_model_bodys()
        {
            DataSet dsRoles = new DataSet();//定义一个数据集
            string strSql = "select app_examine_model.*, " 
                            + "app_examine_value_compute_model.name as value_compute_model_name "
                            + "from app_examine_model left join app_examine_value_compute_model "
                            + "on app_examine_model.value_compute_model_id = app_examine_value_compute_model.id "
                            + "where app_examine_model.id not in "
                            + "(select parent from app_examine_model_bom where parent not in "
                            + "(select child from app_examine_model_bom)) "
                            + "order by app_examine_model.id";      
            OleDbDataAdapter myda = new OleDbDataAdapter(strSql, helper.GetConnection());
            myda.Fill(dsRoles);                   
            return dsRoles;            
        }

        /// <summary>
        /// Adds a second filter that keeps only leaf ids, meaning ids that are a BOM child and
        /// never a parent. With rows (1,2) and (2,3) this returns model 3 alone. Models absent from
        /// the BOM are dropped here, unlike in get_all_model_bodys.
        /// </summary>
        public static DataSet get_all_model_bodys1()
        {
            DataSet dsRoles = new DataSet();//定义一个数据集
            string strSql = "select app_examine_model.*, "
                            + "app_examine_value_compute_model.name as value_compute_model_name "
                            + "from app_examine_model left join app_examine_value_compute_model "
                            + "on app_examine_model.value_compute_model_id = app_examine_value_compute_model.id "
                            + "where app_examine_model.id not in "
                            + "(select parent from app_examine_model_bom where parent not in "
                            + "(select child from app_examine_model_bom)) and app_examine_model.id in "
                            + "(select child from app_examine_model_bom where child not in(select parent from app_examine_model_bom)) "
                            + "order by app_examine_model.id";
            OleDbDataAdapter myda = new OleDbDataAdapter(strSql, helper.GetConnection());
            myda.Fill(dsRoles);
            return dsRoles;
        }

        /// <summary>
        /// Lists the BOM rows directly under model_id, ordered by sequence. The child's name comes
        /// from a left join, so it is null when the child model row is missing.
        /// </summary>
        public static DataSet get_all_child_model_bodys(int model_id)
        {
            DataSet dsRoles = new DataSet();//定义一个数据集
            string strSql = "select app_examine_model_bom.*, " 
                            + "app_examine_model.name "
                            + "from app_examine_model_bom left join app_examine_model "
                            + "on app_examine_model_bom.child = app_examine_model.id "
                            + "where app_examine_model_bom.parent = " + Convert.ToString(model_id)
                            + " order by app_examine_model_bom.sequence";
            OleDbDataAdapter myda = new OleDbDataAdapter(strSql, helper.GetConnection());
            myda.Fill(dsRoles);
            return dsRoles;
        }

        public static void insert_child_model_body(int parent, int child , double scale, string operater)
        {
            OleDbConnection myConn = helper.GetConnection();
            if (myConn.State == ConnectionState.Closed)
            {
                myConn.Open();
            }

            DataTable table = helper.RunQuery("select * from app_examine_model_bom where parent = " + Convert.ToString(parent));
            // The new row's sequence is the parent's current row count plus one, not the highest
            // existing sequence. Example: a parent with three rows gets sequence 4.
            int sequence = table.Rows.Count + 1;

            string strSql = "insert into app_examine_model_bom (parent, child, scale, operater, sequence) "
                            + "values(" + Convert.ToString(parent) + ", " + Convert.ToString(child) + ", " 
                            + scale.ToString(System.Globalization.CultureInfo.InvariantCulture) + ", ?, " + sequence + ")";

            OleDbCommand oc = new OleDbCommand(strSql, myConn);
            // OLE DB binds ? placeholders by position, so the parameter name is not matched. A
            // null operater is stored as an empty string.
            oc.Parameters.AddWithValue("@operater", operater ?? string.Empty);
            oc.ExecuteNonQuery();
        }

        public static void update_child_model_body(int original_parent, int original_child, string name, double scale, string operater)
        {
            OleDbConnection myConn = helper.GetConnection();
            if (myConn.State == ConnectionState.Closed)
            {
                myConn.Open();
            }

            // Every row matching the parent and child pair is updated. If no row matches, nothing
            // changes and no error is raised.
            string strSql = "update app_examine_model_bom set scale = " 
                            + scale.ToString(System.Globalization.CultureInfo.InvariantCulture) + ", " 
                            + "operater = ?"
                            + " where parent = " + Convert.ToString(original_parent) 
                            + " and child = " + Convert.ToString(original_child);

            OleDbCommand oc = new OleDbCommand(strSql, myConn);
            oc.Parameters.AddWithValue("@operater", operater ?? string.Empty);
            oc.ExecuteNonQuery();


        }

        public static void delete_child_model_body(int original_parent, int original_child)
        {

            OleDbConnection myConn = helper.GetConnection();
            if (myConn.State == ConnectionState.Closed)
            {
                myConn.Open();
            }

            // Deletes every row for the pair. The parent's remaining sequence numbers are left as
            // they are.
            string strSql = "delete from app_examine_model_bom "
                            + "where parent = " + Convert.ToString(original_parent)
                            + " and child = " + Convert.ToString(original_child);

            OleDbCommand oc = new OleDbCommand(strSql, myConn);
            oc.ExecuteNonQuery();

        }
    }
}
