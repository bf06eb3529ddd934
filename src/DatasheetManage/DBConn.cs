/*
 * Declares a three-value enum selecting no connection, OLE DB or ADODB.
 */
using System.Data.OleDb;
using System.Windows.Forms;
using System.Data.Odbc;
using ADODB;               

namespace DatasheetManage
{
    public enum DBConnType
    {
        None,
        OleDB,
        AdoDB
    }
}
