/*
 * Gives every test one database and builds the stub programs. The first call to TestDatabase.Start
 * launches the SQL Server stub in this process, switches off two scheduled jobs and points the
 * site's three connection strings at it. Later calls only bring back the test's own configuration
 * system and point the strings again. TestStubs finds the project root by start.sh, builds a stub
 * with dotnet build and can load its exe to fetch a type.
 */
using System;
using System.Configuration;
using System.IO;
using System.Reflection;

// 各测试共用一个数据库：逐个运行
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// 在本进程内启动一次 SQL Server 替代品（stubs/SqlServer），数据库由 db/schema.sql 新建，
/// 并将站点的连接字符串指向它
/// </summary>
public static class TestDatabase
{
    /// <summary>
    /// Guards the whole of Start, so callers arriving at once start only one server.
    /// </summary>
    private static readonly object _lock = new object();
    /// <summary>
    /// _server and _connection are set together at the end of the first successful Start. A
    /// non-null _server means the connection strings only need re-pointing.
    /// </summary>
    private static SqlServer.Server _server;
    private static string _connection;

    public static void Start()
    {
        lock (_lock)
        {
            // 测试发出请求时 System.Web 接管配置：交还测试自己的配置
            bool taken;
            // FileSavePath marks the test's own config file. If the key is missing, or reading it
            // throws, another configuration system is in place. In that case a new
            // ClientConfigurationSystem is written into ConfigurationManager's private
            // configSystem field through reflection.
            try { taken = ConfigurationManager.AppSettings["FileSavePath"] == null; }
            catch (Exception) { taken = true; }
            if (taken)
                typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null,
                    Activator.CreateInstance(typeof(ConfigurationManager).Assembly.GetType("System.Configuration.ClientConfigurationSystem"), true));
            if (_server != null)
            {
                // 测试交还的配置若读于数据库指向之前，也在此重新指向
                Point("JALSALIAApplicationConnectionString", _connection);
                Point("JALSALIAConnectionString", _connection);
                Point("JALSALIAApplicationConnectionString(OleDb)", "Provider=sqloledb;" + _connection);
                return;
            }
            // Walks up from the test assembly's folder until one holds db/schema.sql.
            string root = Path.GetDirectoryName(new Uri(typeof(TestDatabase).Assembly.CodeBase).LocalPath);
            while (!File.Exists(Path.Combine(root, "db", "schema.sql"))) root = Path.GetDirectoryName(root);
            SqlServer.Server server = new SqlServer.Server();
            server.Start(0, Path.Combine(root, "db", "schema.sql"), null);
            // Nothing else stops the server, so it is stopped when the process exits.
            AppDomain.CurrentDomain.ProcessExit += delegate { server.Stop(); };
            // The port is read back from server.Port after Start. Encrypt=false keeps the client
            // from asking for an encrypted connection.
            string connection = "Data Source=127.0.0.1," + server.Port + ";Initial Catalog=JALSALIA;User ID=sa;Password=sa;Encrypt=false";
            // 本进程不是站点：初始数据中的短信作业（取走网关的来信）与 WebClientJob（重发与站点共用的文件目录中的队列）
            // 只由站点的调度器运行，本进程的调度器不同时运行；短信的测试自己运行该作业
            using (System.Data.SqlClient.SqlConnection db = new System.Data.SqlClient.SqlConnection(connection))
            {
                db.Open();
                new System.Data.SqlClient.SqlCommand("update Basic_JobSchedulers set Valid = 0 where Code in ('SMS', 'WebClientJob')", db).ExecuteNonQuery();
            }
            Point("JALSALIAApplicationConnectionString", connection);
            Point("JALSALIAConnectionString", connection);
            Point("JALSALIAApplicationConnectionString(OleDb)", "Provider=sqloledb;" + connection);
            // Set only after every step above has succeeded. A failure leaves _server null, and
            // the next Start repeats the whole setup.
            _server = server;
            _connection = connection;
            // 读取配置的静态类（文件目录、OLE DB 连接）在 System.Web 接管配置之前初始化：测试的次序每次不同
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Share.IO).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Conn).TypeHandle);
        }
    }

    private static void Point(string name, string connection)
    {
        // Loaded configuration is read-only. Writable clears that flag on the collection before a
        // missing entry is added with the SqlClient provider. It then clears the flag on the entry
        // before its string is replaced.
        ConnectionStringSettingsCollection all = ConfigurationManager.ConnectionStrings;
        Writable(all);
        if (all[name] == null) all.Add(new ConnectionStringSettings(name, connection, "System.Data.SqlClient"));
        Writable(all[name]);
        all[name].ConnectionString = connection;
    }

    private static void Writable(ConfigurationElement element)
    {
        // Either private field name is tried. If neither exists, the element is left unchanged.
        FieldInfo field = typeof(ConfigurationElement).GetField("readOnly", BindingFlags.Instance | BindingFlags.NonPublic)
            ?? typeof(ConfigurationElement).GetField("_bReadOnly", BindingFlags.Instance | BindingFlags.NonPublic);
        if (field != null) field.SetValue(element, false);
    }
}

/// <summary>
/// 生成 stubs 下的替代品（stubs/名称/名称.csproj）；进程内运行的载入本进程，取其类型
/// </summary>
public static class TestStubs
{
    /// <summary>项目的根目录（start.sh 所在）</summary>
    public static string Top()
    {
        // Walks up from the current directory until start.sh is found.
        string top = Directory.GetCurrentDirectory();
        while (!File.Exists(Path.Combine(top, "start.sh"))) top = Path.GetDirectoryName(top);
        return top;
    }

    /// <summary>生成替代品，返回其程序的路径</summary>
    public static string Build(string name)
    {
        // Runs a quiet dotnet build from the project root and waits for it to finish. The returned
        // path assumes the Debug net48 output under stubs/name.
        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("dotnet", "build -nologo -v q stubs/" + name + "/" + name + ".csproj") { WorkingDirectory = Top(), UseShellExecute = false }).WaitForExit();
        return Path.Combine(Top(), "stubs/" + name + "/bin/Debug/net48/" + name + ".exe");
    }

    public static Type Load(string name, string type)
    {
        // The type is looked up as name.type, so a stub's namespace must match its folder name.
        // Assembly.GetType returns null if no such type exists.
        return Assembly.LoadFrom(Build(name)).GetType(name + "." + type);
    }
}
