// 替代品：SQL Server：结果列，按 SQL Server 的方式定类型，写成 COLMETADATA 与 ROW 中的值。
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServer
{
    internal class Column
    {
        private string _name;
        private byte _type;     // INTN、BITN、FLTN、DECIMALN、DATETIMN、GUID、NVARCHAR 或 BIGVARBINARY
        private int _size, _precision, _scale;
        private ushort _flags = 0x0001 | 0x0008;   // 可为空，可否更新未知

        /// <summary>
        /// 列的 SQL Server 类型：按声明的类型；计算列按其值
        /// （语句对 bigint 列求和时为 bigint）
        /// </summary>
        public static Column Of(string name, string declared, List<object[]> rows, int i, bool bigSum)
        {
            Column c = new Column();
            c._name = name;
            string t = (declared ?? "").ToLowerInvariant();
            if (t == "")
            {
                // 计算列：取容得下全部值的最窄类型
                string[] numbers = { "int", "bigint", "float" };
                foreach (object[] row in rows)
                {
                    string vt = Kind(row[i]);
                    int a = Array.IndexOf(numbers, t), b = Array.IndexOf(numbers, vt);
                    if (vt == null || vt == t) continue;
                    t = t == "" ? vt : a >= 0 && b >= 0 ? numbers[Math.Max(a, b)] : "nvarchar";
                }
                if (t == "int" && bigSum) t = "bigint";
            }
            Match m = Regex.Match(t, @"^(\w+)\s*(?:\(\s*(\d+)\s*(?:,\s*(\d+))?)?");
            switch (m.Groups[1].Value)
            {
                case "int": case "integer": c._type = 0x26; c._size = 4; break;
                case "bigint": c._type = 0x26; c._size = 8; break;
                case "smallint": c._type = 0x26; c._size = 2; break;
                case "tinyint": c._type = 0x26; c._size = 1; break;
                case "bit": c._type = 0x68; c._size = 1; break;
                // real and float both go out as 8-byte floats, while SQL Server sends real as 4
                // bytes.
                case "float": case "real": case "double": c._type = 0x6D; c._size = 8; break;
                case "decimal": case "numeric":
                    // Always 17 bytes whatever the precision, while SQL Server sizes decimal
                    // values by precision, e.g. 9 bytes for 10 to 19 digits.
                    c._type = 0x6A; c._size = 17;
                    c._precision = m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : 18;
                    c._scale = m.Groups[3].Success ? int.Parse(m.Groups[3].Value) : 0;
                    break;
                // money arrives as decimal(19,4), so clients see decimal rather than SQL Server's
                // money type.
                case "money": case "smallmoney": c._type = 0x6A; c._size = 17; c._precision = 19; c._scale = 4; break;
                // date, smalldatetime and datetime2 all go out as datetime rounded to 1/300
                // second, where SQL Server keeps each type and its precision.
                case "datetime": case "smalldatetime": case "date": case "datetime2": c._type = 0x6F; c._size = 8; break;
                case "uniqueidentifier": c._type = 0x24; c._size = 16; break;
                case "varbinary": case "binary": case "image": case "timestamp": case "blob": c._type = 0xA5; break;
                // Declared lengths are dropped: char, varchar, text and unknown types all go out
                // as nvarchar(max), unlike SQL Server, which reports the declared type and length.
                default: c._type = 0xE7; break;
            }
            return c;
        }

        /// <summary>
        /// 浏览模式下按表的定义标出列：键列与 NOT NULL 列不可为空，自增列为 IDENTITY
        /// </summary>
        public void Keys(System.Data.DataRow schema)
        {
            if (false.Equals(schema["AllowDBNull"]) || true.Equals(schema["IsKey"])) _flags &= 0xFFFE;
            if (true.Equals(schema["IsAutoIncrement"])) _flags |= 0x0010;
        }

        private static string Kind(object v)
        {
            if (v is DBNull) return null;
            if (v is long) return (long)v == (int)(long)v ? "int" : "bigint";
            if (v is double) return "float";
            if (v is byte[]) return "varbinary";
            return Regex.IsMatch(v.ToString(), @"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\.\d{3}$") ? "datetime" : "nvarchar";
        }

        public void WriteMeta(Tds o)
        {
            o.Int(0); o.UShort(_flags); o.Byte(_type);
            if (_type == 0xE7 || _type == 0xA5) o.UShort(0xFFFF);
            else o.Byte((byte)_size);
            if (_type == 0x6A) { o.Byte((byte)_precision); o.Byte((byte)_scale); }
            if (_type == 0xE7) o.Bytes(new byte[] { 0x04, 0x08, 0xD0, 0x00, 0x00 });
            o.BVarChar(_name);
        }

        public void WriteValue(Tds o, object v)
        {
            if (v == null || v is DBNull)
            {
                if (_type == 0xE7 || _type == 0xA5) o.Long(-1);
                else o.Byte(0);
                return;
            }
            switch (_type)
            {
                case 0x26:
                    long n = Convert.ToInt64(v, CultureInfo.InvariantCulture);
                    o.Byte((byte)_size);
                    byte[] b = BitConverter.GetBytes(n);
                    for (int i = 0; i < _size; i++) o.Byte(b[i]);
                    break;
                case 0x68: o.Byte(1); o.Byte((byte)(Convert.ToBoolean(v, CultureInfo.InvariantCulture) ? 1 : 0)); break;
                case 0x6D: o.Byte(8); o.Bytes(BitConverter.GetBytes(Convert.ToDouble(v, CultureInfo.InvariantCulture))); break;
                case 0x6A:
                    decimal d = Math.Round(Convert.ToDecimal(v, CultureInfo.InvariantCulture), _scale);
                    decimal scaled = Math.Abs(d);
                    for (int i = 0; i < _scale; i++) scaled *= 10;
                    int[] bits = decimal.GetBits(decimal.Truncate(scaled));
                    o.Byte(17); o.Byte((byte)(d < 0 ? 0 : 1));
                    o.Int(bits[0]); o.Int(bits[1]); o.Int(bits[2]); o.Int(0);
                    break;
                case 0x6F:
                    DateTime t = v is DateTime ? (DateTime)v : DateTime.Parse(v.ToString(), CultureInfo.InvariantCulture);
                    TimeSpan span = t.Date - new DateTime(1900, 1, 1);
                    o.Byte(8); o.Int(span.Days); o.Int((int)Math.Round(t.TimeOfDay.TotalMilliseconds * 0.3));
                    break;
                case 0x24: o.Byte(16); o.Bytes((v is Guid ? (Guid)v : new Guid(v.ToString())).ToByteArray()); break;
                default:
                    byte[] data = v as byte[] ?? (_type == 0xA5 ? Encoding.UTF8.GetBytes(Convert.ToString(v, CultureInfo.InvariantCulture))
                        : Encoding.Unicode.GetBytes(Text(v)));
                    o.Long(data.Length);
                    if (data.Length > 0) { o.Int(data.Length); o.Bytes(data); }
                    o.Int(0);
                    break;
            }
        }

        private static string Text(object v)
        {
            if (v is DateTime) return ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
            if (v is bool) return (bool)v ? "1" : "0";
            return Convert.ToString(v, CultureInfo.InvariantCulture);
        }
    }
}
