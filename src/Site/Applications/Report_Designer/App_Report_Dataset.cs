/*
 * Helpers for the report designer. They read a column's description text from whichever database
 * an ADO connection points to. They also pull the type, connection string and SQL text out of a
 * report dataset record, with fallbacks when the record is missing. GetDatabaseType picks the
 * dialect from the connection string, and GetDatabaseFieldDescribing branches on it: Oracle column
 * comments, SQL Server properties chosen by the server's major version, or an ADOX catalog
 * otherwise.
 */
using System;
using System.Linq;
using System.Web;

namespace Applications.ReportDesigner
{
    public class DBCatalog
    {
        public DBCatalog()
        {
        }

        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public static string GetDatabaseFieldDescribing(ADODB.Connection objConn, string strTableName, string strFieldName)
        {
            string strDatabaseType = GetDatabaseType(objConn);
            // Starting with the field name means every path that finds nothing, or throws into the
            // catch, still returns a usable label.
            string strResult = strFieldName;
            ADODB.Recordset objRS = null;
            try
            {
                objRS = new ADODB.Recordset();
                switch (strDatabaseType)
                {
                    case "ORACLE":
                        // Applies upper() to both sides, so the case of the names passed in does
                        // not matter.
                        objRS.Open("select comments from sys.user_col_comments where upper(table_name)=upper('" + EscapeSql(strTableName) + "') and upper(column_name)=upper('" + EscapeSql(strFieldName) + "')", objConn, ADODB.CursorTypeEnum.adOpenStatic, ADODB.LockTypeEnum.adLockOptimistic, 0);
                        if (!objRS.EOF && objRS.Fields[0].Value != null && objRS.Fields[0].Value != System.DBNull.Value)
                            strResult = Convert.ToString(objRS.Fields[0].Value);
                        objRS.Close();
                        break;
                    case "SQLSERVER":
                        // The major version decides which catalog views to query. Example: a
                        // version string containing " - 9.00.x" leaves "9.00.x" after the dash;
                        // the text before the first "." is "9", so case 9 runs.
                        objRS.Open("select @@version as ver", objConn, ADODB.CursorTypeEnum.adOpenStatic, ADODB.LockTypeEnum.adLockOptimistic, 0);
                        if (!objRS.EOF)
                        {
                            string verInfo = Convert.ToString(objRS.Fields[0].Value).Trim();
                            int pos=0;
                            pos = verInfo.IndexOf(" - ");
                            if (pos>0)
                            {
                                pos = pos + 3;
                                verInfo = verInfo.Substring(pos);
                                pos = verInfo.IndexOf(".");
                                if (pos>=1)
                                {
                                    verInfo = verInfo.Substring(0,pos).Trim();
                                    objRS.Close();
                                    // int.Parse throws on non-numeric text, and the outer catch
                                    // turns that into the field-name fallback. Major versions
                                    // other than 8 and 9 run no query and keep the field name.
                                    switch (int.Parse(verInfo))
                                    {
                                        case 8:
                                            // Reads the value from sysproperties, joined to
                                            // sysobjects and syscolumns on table id and column
                                            // number (smallid to colid).
                                            objRS.Open("select p.value from sysobjects t, syscolumns c, sysproperties p Where p.id=t.id and p.smallid=c.colid and t.id=c.id and t.name='" + EscapeSql(strTableName) + "' and c.name='" + EscapeSql(strFieldName) + "'", objConn, ADODB.CursorTypeEnum.adOpenStatic, ADODB.LockTypeEnum.adLockOptimistic, 0);
                                            if (!objRS.EOF && objRS.Fields[0].Value != null && objRS.Fields[0].Value != System.DBNull.Value) strResult = Convert.ToString(objRS.Fields[0].Value);
                                            break;
                                        case 9:
                                            // Reads the value from sys.extended_properties, joined
                                            // on object_id and column_id. Names are compared with
                                            // = here, unlike the upper() used in the Oracle
                                            // branch.
                                            objRS.Open("select p.value from sys.tables t, sys.columns c, sys.extended_properties p Where p.major_id=t.object_id and p.minor_id=c.column_id and t.object_id=c.object_id and t.name='" + EscapeSql(strTableName) + "' and c.name='" + EscapeSql(strFieldName) + "'", objConn, ADODB.CursorTypeEnum.adOpenStatic, ADODB.LockTypeEnum.adLockOptimistic, 0);
                                            if (!objRS.EOF && objRS.Fields[0].Value != null && objRS.Fields[0].Value != System.DBNull.Value) strResult = Convert.ToString(objRS.Fields[0].Value);
                                            break;
                                    }
                                }
                            }
                        }
                        objRS.Close();
                        break;
                    default:
                        // Any connection that is neither SQL Server nor Oracle reads the column's
                        // DESCRIPTION property through an ADOX catalog. An unknown table or column
                        // throws and falls to the catch.
                        ADOX.Catalog cat = new ADOX.Catalog();
                        cat.ActiveConnection = objConn;
                        strResult = Convert.ToString(cat.Tables[strTableName].Columns[strFieldName].Properties["DESCRIPTION"].Value);
                        cat = null;
                        break;
                }
                objRS = null;
            }
            catch
            {
                objRS = null;
            }
            // A blank description counts as missing, so the field name is returned instead.
            if (String.IsNullOrEmpty(strResult.Trim())) strResult = strFieldName ;
            return strResult;
        }

        public static string GetDatabaseType(ADODB.Connection objConn)
        {
            string strConnString = objConn.ConnectionString.ToLower();
            string strResult = "";
            // Tested in order on the lowercased string. A string containing "sqloledb" is
            // SQLSERVER even if it also contains "oracle". A string with neither gives "", which
            // sends GetDatabaseFieldDescribing to its ADOX branch.
            if (strConnString.IndexOf("sqloledb") >= 0)
                strResult = "SQLSERVER";
            else if (strConnString.IndexOf("oracle") >= 0)
                strResult = "ORACLE";
            return strResult;
        }

        /// <summary>
        /// Applies the same test to a raw connection string, for callers that hold no
        /// ADODB.Connection object.
        /// </summary>
        public static string GetDatabaseType(string strConnString)
        {
            strConnString = strConnString.ToLower();
            string strResult = "";
            if (strConnString.IndexOf("sqloledb") >= 0)
                strResult = "SQLSERVER";
            else if (strConnString.IndexOf("oracle") >= 0)
                strResult = "ORACLE";
            return strResult;
        }

        public static int lngGetDataSetType(App_Report_DataSet ReportDatasetItem)
        {
            // A null item gives -1. Otherwise type is read through .Value, which throws if the
            // record's type is null.
            if (ReportDatasetItem == null) return -1;
            else
                return ReportDatasetItem.type.Value;
        }

        public static string strGetDataSetConn(App_Report_DataSet ReportDatasetItem)
        {
            // A null item and an empty conn both give "", never null.
            if (ReportDatasetItem == null) return "";
            else
                return String.IsNullOrEmpty(ReportDatasetItem.conn) ? "" : ReportDatasetItem.conn;
        }

        public static string strGetDataSetSql(App_Report_DataSet ReportDatasetItem)
        {
            if (ReportDatasetItem == null) return "";
            else {
                // Types 0 and 1 return sql_str, or "" when it is empty. Every other type,
                // including a null type, ends with "".
                switch (ReportDatasetItem.type)
                {
                    case 0:
                        return String.IsNullOrEmpty(ReportDatasetItem.sql_str) ? "" : ReportDatasetItem.sql_str;
                    case 1:
                        return String.IsNullOrEmpty(ReportDatasetItem.sql_str) ? "" : ReportDatasetItem.sql_str;
                    case 2:
                        if (!String.IsNullOrEmpty(ReportDatasetItem.cus_prog)
                            && !String.IsNullOrEmpty(ReportDatasetItem.return_variable))
                        {
                            return "";
                        }
                        else
                            return "";
                    case 3:
                        if (!String.IsNullOrEmpty(ReportDatasetItem.cus_prog)
                            && !String.IsNullOrEmpty(ReportDatasetItem.return_variable))
                        {
                            return "";
                        }
                        else
                            return "";
                }
            }
            return "";
        }
    }
}
