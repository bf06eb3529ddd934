using System;
using System.Configuration;
using ADODB;
using Xunit;

/// <summary>
/// Run alone, on the connection the other tests left in the pool: the SQL Server stand-in cannot yet open a second
/// session while one is open (Mono.Data.Sqlite sets the journal mode back to Delete when it opens)
/// </summary>
[CollectionDefinition("ADO", DisableParallelization = true)]
public class AdoCollection
{
}

[Collection("ADO")]
public class AdoTests
{
    public AdoTests()
    {
        TestDatabase.Start();
    }

    private static Connection Open(string provider)
    {
        Connection connection = new Connection();
        connection.Open("Provider=" + provider + ";" + ConfigurationManager.ConnectionStrings["JALSALIAApplicationConnectionString"].ConnectionString, string.Empty, string.Empty, -1);
        return connection;
    }

    private static Recordset Select(Connection connection, string sql)
    {
        Recordset recordset = new Recordset();
        recordset.Open(sql, connection, CursorTypeEnum.adOpenKeyset, LockTypeEnum.adLockOptimistic, (int)CommandTypeEnum.adCmdUnknown);
        return recordset;
    }

    [Fact]
    public void C5_Master_row_is_added_then_updated_and_read_back_as_FlowSave_writes_it()
    {
        Connection connection = Open("SQLOLEDB");
        Recordset master = Select(connection, "select * from App_Report_DataSet where id = '0'");
        Assert.Equal(0, master.RecordCount);
        master.AddNew(new object[] { "p_id", "name", "type" }, new object[] { "7", "月报", null });
        string id = master.Fields["id"].Value.ToString();
        master.Close();

        master = Select(connection, "select * from App_Report_DataSet where id = '" + id + "'");
        Assert.Equal(1, master.RecordCount);
        master.Update(new object[] { "sql_str", "cus_prog" }, new object[] { "select * from App_Report_Main", "<prog/>" });
        Assert.Equal("月报", master.Fields["NAME"].Value);
        Assert.True(JALSALIA.Extensions.Workflow.FrameworkUtility.AdoFieldExists(master, "SQL_STR"));
        Assert.False(JALSALIA.Extensions.Workflow.FrameworkUtility.AdoFieldExists(master, "no_such_field"));
        master.Close();

        master = Select(connection, "select * from App_Report_DataSet where id = '" + id + "'");
        Assert.Equal(7, master.Fields["p_id"].Value);
        Assert.Equal(DBNull.Value, master.Fields["type"].Value);
        Assert.Equal("select * from App_Report_Main", master.Fields["sql_str"].Value);
        Assert.Equal("<prog/>", master.Fields["cus_prog"].Value);
        master.Close();
        connection.Close();
    }
}
