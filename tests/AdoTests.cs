using System;
using System.Configuration;
using ADODB;
using Applications.ReportDesigner;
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

    [Fact]
    public void H1_Guid_keyed_row_is_saved_by_key_refused_when_changed_since_read_and_deleted()
    {
        Connection connection = Open("SQLOLEDB");
        string key = "{" + Guid.NewGuid() + "}";
        string byKey = "select * from App_Plan_Temp_Task where (id = '" + key + "')";
        Recordset rs = Select(connection, "select * from App_Plan_Temp_Task where 1= 2");
        rs.AddNew(new object[] { "id", "name", "content", "create_datetime", "start_datetime", "end_datetime", "worktime", "accessories", "memo", "auditing", "examine", "flow_completed" },
            new object[] { key, "巡检", "", "2026-12-10 08:00:00", "2026-12-10 09:00:00", "2026-12-11 17:30:00", "1.5", "", "", "", "", "0" });
        Assert.Equal(new Guid(key), rs.Fields["id"].Value);
        rs.Close();

        Recordset stale = Select(connection, byKey);
        rs = Select(connection, byKey);
        rs.Update(new object[] { "name", "flow_completedatetime" }, new object[] { "复检", "2026-12-12 10:00:00" });
        rs.Close();
        Assert.Throws<InvalidOperationException>(() => stale.Update(new object[] { "name" }, new object[] { "旧值" }));
        stale.Close();

        rs = Select(connection, byKey);
        Assert.Equal("复检", rs.Fields["name"].Value);
        Assert.Equal(new DateTime(2026, 12, 12, 10, 0, 0), rs.Fields["flow_completedatetime"].Value);
        Assert.Equal(1.5, rs.Fields["worktime"].Value);
        rs.Delete(AffectEnum.adAffectCurrent);
        rs.Close();
        Assert.Equal(0, Select(connection, byKey).RecordCount);
        connection.Close();
    }

    [Fact]
    public void G7_Field_description_falls_back_to_the_field_name_on_either_catalog_path()
    {
        Connection sqloledb = Open("SQLOLEDB");
        Assert.Equal("SQLSERVER", DBCatalog.GetDatabaseType(sqloledb));
        Assert.Equal("sql_str", DBCatalog.GetDatabaseFieldDescribing(sqloledb, "App_Report_DataSet", "sql_str"));
        sqloledb.Close();

        Connection native = Open("SQLNCLI10");
        Assert.Equal("", DBCatalog.GetDatabaseType(native));
        Assert.Equal("sql_str", DBCatalog.GetDatabaseFieldDescribing(native, "App_Report_DataSet", "sql_str"));
        Assert.Equal("nothing", DBCatalog.GetDatabaseFieldDescribing(native, "App_Report_DataSet", "nothing"));
        native.Close();
    }
}
