// 替代品：SQL Server：一个客户端的 TDS 7.4 会话（预登录、登录、批处理、RPC、事务）。
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace SqlServer
{
    internal class Session
    {
        private static readonly byte[] Collation = { 0x04, 0x08, 0xD0, 0x00, 0x00 }; // Chinese_PRC_CI_AS
        private const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttn = 0x20;

        private Server _server;
        private TcpClient _client;
        private Stream _stream;
        private SqliteConnection _conn;
        private int _packetSize = 4096;
        private bool _inTran;
        private bool _browse;   // SET NO_BROWSETABLE ON: 结果集带上列所在的表与键（SqlClient 的 CommandBehavior.KeyInfo）
        private bool _fmtOnly;  // SET FMTONLY ON: 结果集只有列，没有行（CommandBehavior.SchemaOnly）
        private long _tranId;
        private Tds _out = new Tds();

        public Session(Server server, TcpClient client)
        {
            _server = server;
            _client = client;
        }

        public void Run()
        {
            try
            {
                _stream = _client.GetStream();
                _conn = _server.Open();
                byte type;
                byte[] data;
                while ((data = Receive(out type)) != null)
                {
                    _out = new Tds();
                    try
                    {
                        switch (type)
                        {
                            case 0x12: Prelogin(); break;
                            case 0x10: Login(data); break;
                            case 0x01: Batch(Encoding.Unicode.GetString(data, Headers(data), data.Length - Headers(data))); break;
                            case 0x03: Rpc(data); break;
                            case 0x0E: Transaction(data); break;
                            // Attention only gets an acknowledgement. Requests are handled one at
                            // a time to completion, so there is no running statement to cancel.
                            case 0x06: Done(0xFD, DoneAttn, 0, 0); break;
                            default: continue;
                        }
                    }
                    catch (Exception ex)
                    {
                        _out = new Tds();
                        Error(ex.Message);
                        Done(0xFD, DoneError, 0, 0);
                    }
                    Send(_out.ToArray());
                }
            }
            catch (Exception) { }  // 客户端已断开
            finally
            {
                if (_conn != null) _conn.Dispose();
                _client.Close();
            }
        }

        private byte[] Receive(out byte type)
        {
            MemoryStream message = new MemoryStream();
            byte[] header = new byte[8];
            type = 0;
            while (true)
            {
                if (!Fill(header, 8)) return null;
                type = header[0];
                if ((header[1] & 0x08) != 0 && _inTran)
                {
                    using (SqliteCommand cmd = new SqliteCommand("ROLLBACK", _conn)) cmd.ExecuteNonQuery();
                    _inTran = false;
                }
                int length = (header[2] << 8) | header[3];
                byte[] body = new byte[length - 8];
                if (!Fill(body, body.Length)) return null;
                message.Write(body, 0, body.Length);
                if ((header[1] & 0x01) != 0) return message.ToArray();
            }
        }

        private bool Fill(byte[] buffer, int count)
        {
            int read = 0;
            while (read < count)
            {
                int n = _stream.Read(buffer, read, count - read);
                if (n <= 0) return false;
                read += n;
            }
            return true;
        }

        private void Send(byte[] data)
        {
            int max = _packetSize - 8, offset = 0;
            byte id = 1;
            do
            {
                int n = Math.Min(max, data.Length - offset);
                bool last = offset + n >= data.Length;
                byte[] packet = new byte[n + 8];
                packet[0] = 0x04;
                packet[1] = (byte)(last ? 1 : 0);
                packet[2] = (byte)((n + 8) >> 8);
                packet[3] = (byte)(n + 8);
                packet[5] = 0x33;
                packet[6] = id++;
                Buffer.BlockCopy(data, offset, packet, 8, n);
                _stream.Write(packet, 0, packet.Length);
                offset += n;
            } while (offset < data.Length);
        }

        private static int Headers(byte[] data)
        {
            return data.Length >= 4 ? BitConverter.ToInt32(data, 0) : 0;
        }

        private void Prelogin()
        {
            // VERSION、ENCRYPTION（不支持）、INSTOPT、THREADID、MARS
            byte[][] options = { new byte[] { 11, 0, 0x08, 0x34, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[4], new byte[] { 0 } };
            int offset = options.Length * 5 + 1;
            for (int i = 0; i < options.Length; i++)
            {
                _out.Byte((byte)i);
                _out.Byte((byte)(offset >> 8)); _out.Byte((byte)offset);
                _out.Byte(0); _out.Byte((byte)options[i].Length);
                offset += options[i].Length;
            }
            _out.Byte(0xFF);
            foreach (byte[] option in options) _out.Bytes(option);
        }

        private void Login(byte[] data)
        {
            // User name and password are never read, so any login succeeds where SQL Server would
            // check them. The database name is echoed back without a check that it exists.
            int size = BitConverter.ToInt32(data, 8);
            int dbOffset = BitConverter.ToUInt16(data, 68), dbLength = BitConverter.ToUInt16(data, 70);
            string database = dbLength > 0 ? Encoding.Unicode.GetString(data, dbOffset, dbLength * 2) : "master";
            EnvChange(1, database, "master");
            _out.Byte(0xE3); _out.UShort(3 + Collation.Length); _out.Byte(7); _out.Byte((byte)Collation.Length); _out.Bytes(Collation); _out.Byte(0);
            if (size >= 512 && size <= 32767) _packetSize = size;
            EnvChange(4, _packetSize.ToString(), "4096");
            Tds ack = new Tds();
            ack.Byte(1); ack.Bytes(new byte[] { 0x74, 0, 0, 0x04 }); ack.BVarChar("Microsoft SQL Server"); ack.Bytes(new byte[] { 11, 0, 0x08, 0x34 });
            _out.Byte(0xAD); _out.UShort(ack.Length); _out.Bytes(ack.ToArray());
            Done(0xFD, 0, 0, 0);
        }

        private void EnvChange(byte type, string value, string old)
        {
            _out.Byte(0xE3); _out.UShort(3 + 2 * (value.Length + old.Length)); _out.Byte(type); _out.BVarChar(value); _out.BVarChar(old);
        }

        private void Done(byte token, ushort status, ushort command, long count)
        {
            _out.Byte(token); _out.UShort(status); _out.UShort(command); _out.Long(count);
        }

        private void Error(string message)
        {
            Tds e = new Tds();
            e.Int(message.Contains("UNIQUE constraint failed") ? 2627 : 50000); e.Byte(1); e.Byte(16);  // 主键、唯一约束重复时同 SQL Server 报 2627
            e.UShort(message.Length); e.Bytes(Encoding.Unicode.GetBytes(message));
            e.BVarChar("SqlServer"); e.BVarChar(""); e.Int(1);
            _out.Byte(0xAA); _out.UShort(e.Length); _out.Bytes(e.ToArray());
        }

        private void Transaction(byte[] data)
        {
            int p = Headers(data);
            int request = BitConverter.ToUInt16(data, p);
            // The isolation level in the begin request is not read, so every transaction starts as
            // SQLite's BEGIN IMMEDIATE, whereas SQL Server applies the requested level.
            string sql = request == 5 ? "BEGIN IMMEDIATE" : request == 7 ? "COMMIT" : request == 8 ? "ROLLBACK" : null;
            if (sql == null || (request != 5 && !_inTran) || (request == 5 && _inTran))
            {
                if (request == 8) { TranChange(10); Done(0xFD, 0, 0, 0); return; }
                Error("The transaction request is not valid here.");
                Done(0xFD, DoneError, 0, 0);
                return;
            }
            using (SqliteCommand cmd = new SqliteCommand(sql, _conn)) cmd.ExecuteNonQuery();
            _inTran = request == 5;
            if (_inTran) _tranId++;
            TranChange((byte)(request == 5 ? 8 : request == 7 ? 9 : 10));
            Done(0xFD, 0, 0, 0);
        }

        private void TranChange(byte type)
        {
            byte[] id = BitConverter.GetBytes(_tranId);
            _out.Byte(0xE3); _out.UShort(11); _out.Byte(type);
            if (type == 8) { _out.Byte(8); _out.Bytes(id); _out.Byte(0); }
            else { _out.Byte(0); _out.Byte(8); _out.Bytes(id); }
        }

        private void Batch(string text)
        {
            bool failed = !Execute(text, null, 0xFD);
            Done(0xFD, failed ? DoneError : (ushort)0, 0, 0);
        }

        private void Rpc(byte[] data)
        {
            Tds.Reader r = new Tds.Reader(data, Headers(data));
            int nameLength = r.UShort();
            string proc = nameLength == 0xFFFF ? "#" + r.UShort() : r.Chars(nameLength);
            r.UShort();
            List<KeyValuePair<string, object>> args = new List<KeyValuePair<string, object>>();
            while (r.More)
            {
                string name = r.Chars(r.Byte());
                r.Byte();
                args.Add(new KeyValuePair<string, object>(name, r.Value(r.TypeInfo())));
            }
            bool failed;
            if ((proc == "#10" || proc.EndsWith("sp_executesql", StringComparison.OrdinalIgnoreCase)) && args.Count > 0)
            {
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                // Values start at the third argument. The declaration string in the second is
                // skipped, so values keep the types the client sent rather than the types SQL
                // Server would take from it.
                for (int i = 2; i < args.Count; i++) parameters[args[i].Key] = args[i].Value;
                // 动态 SQL 中的 SET 在其返回时还原，如 SQL Server（SqlClient 带参数的 FillSchema 不再另发 SET ... OFF）
                bool fmtOnly = _fmtOnly, browse = _browse;
                failed = !Execute((string)args[0].Value, parameters, 0xFF);
                _fmtOnly = fmtOnly; _browse = browse;
            }
            else
            {
                Error("Could not find stored procedure '" + proc + "'.");
                failed = true;
            }
            // No output parameter values follow and the return status is always 0, so output
            // parameters stay unset, unlike on SQL Server.
            _out.Byte(0x79); _out.Int(0);
            Done(0xFE, failed ? DoneError : (ushort)0, 0, 0);
        }

        /// <summary>
        /// 执行批处理中的各语句，每句写出结果集或行数；有一句失败时为 false
        /// </summary>
        private bool Execute(string text, Dictionary<string, object> parameters, byte doneToken)
        {
            foreach (string statement in TSql.Split(text))
            {
                Match set = Regex.Match(statement, @"^SET\s+(NO_BROWSETABLE|FMTONLY)\s+(ON|OFF)$", RegexOptions.IgnoreCase);
                // Under FMTONLY the statement still runs in full, so inserts, updates and deletes
                // take effect, whereas SQL Server returns only metadata and changes nothing.
                if (set.Success && set.Groups[1].Value.ToUpperInvariant() == "FMTONLY") _fmtOnly = set.Groups[2].Value.ToUpperInvariant() == "ON";
                else if (set.Success) _browse = set.Groups[2].Value.ToUpperInvariant() == "ON";
                string sql = TSql.Rewrite(statement, parameters);
                if (sql == null) { Done(doneToken, DoneMore, 0, 0); continue; }
                try
                {
                    using (SqliteCommand cmd = new SqliteCommand(sql, _conn))
                    {
                        if (parameters != null)
                            foreach (KeyValuePair<string, object> p in parameters)
                                cmd.Parameters.Add(new SqliteParameter(p.Key, TSql.ToSqlite(p.Value)));
                        bool bigSum = SumsBigint(sql);
                        using (SqliteDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.FieldCount > 0)
                            {
                                int rows = Result(reader, bigSum);
                                Done(doneToken, DoneMore | DoneCount, 0xC1, rows);
                            }
                            else
                                Done(doneToken, DoneMore | DoneCount, 0, Math.Max(reader.RecordsAffected, 0));
                        }
                    }
                }
                catch (Exception ex)
                {
                    string[] lines = ex.Message.Split('\n');
                    Error(lines[lines.Length - 1].Trim());
                    Done(doneToken, DoneMore | DoneError, 0, 0);
                    // The remaining statements are skipped, whereas SQL Server goes on after
                    // statement-level errors such as a constraint violation.
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 语句对声明为 bigint 的列求和时为 true：SQL Server 对它求和及由此算出的值都是 bigint
        /// </summary>
        private bool SumsBigint(string sql)
        {
            foreach (Match m in Regex.Matches(sql, @"\bsum\s*\(\s*\[?(\w+)\]?\s*\)", RegexOptions.IgnoreCase))
                using (SqliteCommand cmd = new SqliteCommand("SELECT COUNT(*) FROM sqlite_master m, pragma_table_info(m.name) p WHERE m.type = 'table' AND p.name = @c COLLATE NOCASE AND p.type = 'bigint' COLLATE NOCASE", _conn))
                {
                    cmd.Parameters.Add(new SqliteParameter("@c", m.Groups[1].Value));
                    if (Convert.ToInt64(cmd.ExecuteScalar()) > 0) return true;
                }
            return false;
        }

        /// <summary>
        /// 浏览模式：TABNAME（结果集各列所在的表）与 COLINFO（每列的表号、是否键列、是否表达式、原列名）
        /// </summary>
        private void Browse(DataTable schema, int count)
        {
            List<string> tables = new List<string>();
            Tds names = new Tds(), info = new Tds();
            for (int i = 0; i < count; i++)
            {
                DataRow column = schema.Rows[i];
                string table = column["BaseTableName"] as string, name = column["BaseColumnName"] as string;
                if (string.IsNullOrEmpty(table)) table = null;
                else if (!tables.Contains(table))
                {
                    tables.Add(table);
                    names.Byte(1); names.UShort(table.Length); names.Bytes(Encoding.Unicode.GetBytes(table));
                }
                bool renamed = table != null && !string.IsNullOrEmpty(name) && name != (string)column["ColumnName"];
                info.Byte((byte)(i + 1)); info.Byte((byte)(tables.IndexOf(table) + 1));
                info.Byte((byte)((table == null ? 0x04 : 0) | (true.Equals(column["IsKey"]) ? 0x08 : 0) | (renamed ? 0x20 : 0)));
                if (renamed) info.BVarChar(name);
            }
            _out.Byte(0xA4); _out.UShort(names.Length); _out.Bytes(names.ToArray());
            _out.Byte(0xA5); _out.UShort(info.Length); _out.Bytes(info.ToArray());
        }

        /// <summary>
        /// 写出结果集的 COLMETADATA 与各行，类型按列声明的类型，否则按值
        /// </summary>
        private int Result(SqliteDataReader reader, bool bigSum)
        {
            int count = reader.FieldCount;
            List<object[]> rows = new List<object[]>();
            while (reader.Read())
            {
                object[] row = new object[count];
                for (int i = 0; i < count; i++) row[i] = reader.GetValue(i);
                rows.Add(row);
            }
            Column[] columns = new Column[count];
            DataTable schema = _browse ? reader.GetSchemaTable() : null;
            for (int i = 0; i < count; i++)
            {
                columns[i] = Column.Of(reader.GetName(i), reader.GetDataTypeName(i), rows, i, bigSum);
                if (schema != null) columns[i].Keys(schema.Rows[i]);
            }
            _out.Byte(0x81); _out.UShort(count);
            foreach (Column c in columns) c.WriteMeta(_out);
            if (schema != null) Browse(schema, count);
            if (_fmtOnly) rows.Clear();   // 计算列仍按读到的值定类型
            foreach (object[] row in rows)
            {
                _out.Byte(0xD1);
                for (int i = 0; i < count; i++) columns[i].WriteValue(_out, row[i]);
            }
            return rows.Count;
        }
    }
}
