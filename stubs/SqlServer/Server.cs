// 替代品：SQL Server：在回环端口上监听，与 SqlClient 以 TDS 7.4 通信，数据存于 SQLite。
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Mono.Data.Sqlite;

namespace SqlServer
{
    public class Server
    {
        private TcpListener _listener;
        private string _dbFile;
        private bool _temporary;

        /// <summary>
        /// 服务器监听的端口
        /// </summary>
        public int Port { get; private set; }

        /// <summary>
        /// 存放数据的 SQLite 文件
        /// </summary>
        public string DatabaseFile { get { return _dbFile; } }

        /// <summary>
        /// 在回环端口（0：任一空闲端口）上启动服务器。未给数据库文件时按架构脚本新建一个；
        /// 给出的数据库文件尚不存在时也按架构脚本建立。
        /// </summary>
        public void Start(int port, string schemaPath, string dbFile)
        {
            Functions.Register();
            _temporary = dbFile == null;
            _dbFile = _temporary ? Path.Combine(Path.GetTempPath(), "sqlserver-" + Guid.NewGuid().ToString("N") + ".db") : Path.GetFullPath(dbFile);
            if (!File.Exists(_dbFile))
            {
                using (SqliteConnection conn = Open())
                {
                    using (SqliteCommand cmd = new SqliteCommand("PRAGMA journal_mode=WAL", conn))
                        cmd.ExecuteNonQuery();
                    foreach (string sql in TSql.Split(File.ReadAllText(schemaPath)))
                    {
                        string text = TSql.Rewrite(sql, null);
                        if (text == null) continue;
                        using (SqliteCommand cmd = new SqliteCommand(text, conn))
                            cmd.ExecuteNonQuery();
                    }
                }
            }
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            Thread thread = new Thread(Accept);
            thread.IsBackground = true;
            thread.Start();
        }

        public void Stop()
        {
            if (_listener == null) return;
            _listener.Stop();
            _listener = null;
            if (_temporary)
            {
                try { File.Delete(_dbFile); } catch (IOException) { }
            }
        }

        internal SqliteConnection Open()
        {
            SqliteConnection conn = new SqliteConnection("Data Source=" + _dbFile + ";Version=3;Default Timeout=30;Journal Mode=Wal");
            conn.Open();
            return conn;
        }

        private void Accept()
        {
            TcpListener listener = _listener;
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (SocketException) { return; }
                catch (ObjectDisposedException) { return; }
                Session session = new Session(this, client);
                Thread thread = new Thread(session.Run);
                thread.IsBackground = true;
                thread.Start();
            }
        }

        public static void Main(string[] args)
        {
            int port = 1433;
            string schema = null, db = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                else if (args[i] == "--schema") schema = args[i + 1];
                else if (args[i] == "--db") db = args[i + 1];
            }
            if (schema == null)
            {
                Console.Error.WriteLine("usage: SqlServer.exe --port N --schema PATH [--db FILE]");
                Environment.Exit(2);
            }
            Server server = new Server();
            server.Start(port, schema, db);
            Console.WriteLine("SQL Server stand-in listening on port " + server.Port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
