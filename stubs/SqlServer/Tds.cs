// 替代品：SQL Server：TDS 数据类型（令牌、TYPE_INFO、值）的写与读。
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace SqlServer
{
    internal class Tds
    {
        private MemoryStream _buffer = new MemoryStream();

        public int Length { get { return (int)_buffer.Length; } }
        public byte[] ToArray() { return _buffer.ToArray(); }
        public void Byte(byte b) { _buffer.WriteByte(b); }
        public void Bytes(byte[] b) { _buffer.Write(b, 0, b.Length); }
        public void UShort(int v) { Bytes(BitConverter.GetBytes((ushort)v)); }
        public void Int(int v) { Bytes(BitConverter.GetBytes(v)); }
        public void Long(long v) { Bytes(BitConverter.GetBytes(v)); }
        public void BVarChar(string s) { Byte((byte)s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }

        /// <summary>
        /// 读请求：参数名、TYPE_INFO 与值
        /// </summary>
        internal class Reader
        {
            private byte[] _data;
            private int _pos;

            public Reader(byte[] data, int pos) { _data = data; _pos = pos; }

            public bool More { get { return _pos < _data.Length && _data[_pos] != 0x80 && _data[_pos] != 0xFF; } }
            public byte Byte() { return _data[_pos++]; }
            public int UShort() { _pos += 2; return BitConverter.ToUInt16(_data, _pos - 2); }
            public int Int() { _pos += 4; return BitConverter.ToInt32(_data, _pos - 4); }
            public byte[] Bytes(int n) { byte[] b = new byte[n]; Buffer.BlockCopy(_data, _pos, b, 0, n); _pos += n; return b; }
            public string Chars(int n) { return Encoding.Unicode.GetString(Bytes(n * 2)); }

            public int[] TypeInfo()
            {
                // 类型、长度形式（0 定长，1 byte，2 ushort，4 int，8 plp）、定长大小、小数位数、代码页
                int type = Byte(), kind = 1, size = 0, scale = 0, codePage = 1200;
                switch (type)
                {
                    case 0x1F: kind = 0; break;
                    case 0x30: case 0x32: kind = 0; size = 1; break;
                    case 0x34: kind = 0; size = 2; break;
                    case 0x38: case 0x3A: case 0x3B: case 0x7A: kind = 0; size = 4; break;
                    case 0x3C: case 0x3D: case 0x3E: case 0x7F: kind = 0; size = 8; break;
                    case 0x28: break;
                    case 0x29: case 0x2A: case 0x2B: scale = Byte(); break;
                    case 0x6A: case 0x6C: Byte(); Byte(); scale = Byte(); break;
                    case 0x22: case 0x23: case 0x63: case 0x62: kind = 4; Int(); break;
                    case 0xF1: kind = 8; if (Byte() != 0) { Chars(Byte()); Chars(Byte()); Chars(UShort()); } break;
                    case 0xA5: case 0xA7: case 0xAD: case 0xAF: case 0xE7: case 0xEF: kind = UShort() == 0xFFFF ? 8 : 2; break;
                    default: Byte(); break;
                }
                if (type == 0x23 || type == 0x63 || type == 0xA7 || type == 0xAF || type == 0xE7 || type == 0xEF)
                {
                    byte[] collation = Bytes(5);
                    int lcid = BitConverter.ToInt32(collation, 0) & 0xFFFFF;
                    if (type == 0x23 || type == 0xA7 || type == 0xAF)
                    {
                        try { codePage = CultureInfo.GetCultureInfo(lcid).TextInfo.ANSICodePage; }
                        catch (ArgumentException) { codePage = 1252; }
                    }
                }
                return new int[] { type, kind, size, scale, codePage };
            }

            public object Value(int[] ti)
            {
                int type = ti[0], length;
                byte[] b = null;
                switch (ti[1])
                {
                    case 0: length = ti[2]; break;
                    case 1: length = Byte(); if (length == 0) return DBNull.Value; break;
                    case 2: length = UShort(); if (length == 0xFFFF) return DBNull.Value; break;
                    case 4: length = Int(); if (length == -1) return DBNull.Value; break;
                    default:
                        _pos += 8;
                        if (BitConverter.ToInt64(_data, _pos - 8) == -1) return DBNull.Value;
                        MemoryStream plp = new MemoryStream();
                        int chunk;
                        while ((chunk = Int()) != 0) plp.Write(Bytes(chunk), 0, chunk);
                        b = plp.ToArray();
                        length = b.Length;
                        break;
                }
                if (b == null) b = Bytes(length);
                switch (type)
                {
                    case 0x1F: return DBNull.Value;
                    case 0x30: case 0x34: case 0x38: case 0x7F: case 0x26:
                        return length == 1 ? b[0] : length == 2 ? BitConverter.ToInt16(b, 0) : length == 4 ? BitConverter.ToInt32(b, 0) : (object)BitConverter.ToInt64(b, 0);
                    case 0x32: case 0x68: return b[0] != 0;
                    case 0x3B: case 0x3E: case 0x6D: return length == 4 ? BitConverter.ToSingle(b, 0) : BitConverter.ToDouble(b, 0);
                    case 0x3C: case 0x7A: case 0x6E:
                        return length == 4 ? BitConverter.ToInt32(b, 0) / 10000m : (((long)BitConverter.ToInt32(b, 0) << 32) | BitConverter.ToUInt32(b, 4)) / 10000m;
                    case 0x3A: case 0x3D: case 0x6F:
                        if (length == 4) return new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(b, 0)).AddMinutes(BitConverter.ToUInt16(b, 2));
                        return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(b, 0)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(b, 4) * 10 / 3.0));
                    case 0x24: return new Guid(b);
                    case 0x6A: case 0x6C:
                        byte[] n = new byte[12];
                        Buffer.BlockCopy(b, 1, n, 0, Math.Min(12, length - 1));
                        return new decimal(BitConverter.ToInt32(n, 0), BitConverter.ToInt32(n, 4), BitConverter.ToInt32(n, 8), b[0] == 0, (byte)ti[3]);
                    case 0x28: return Date(b, 0);
                    case 0x29: case 0x2A: case 0x2B:
                        int timeLength = ti[3] <= 2 ? 3 : ti[3] <= 4 ? 4 : 5;
                        byte[] t = new byte[8];
                        Buffer.BlockCopy(b, 0, t, 0, timeLength);
                        TimeSpan time = TimeSpan.FromTicks(BitConverter.ToInt64(t, 0) * (long)Math.Pow(10, 7 - ti[3]));
                        // A datetimeoffset (0x2B) yields a plain DateTime built from its stored
                        // UTC date and time, and the two offset bytes after the date are never
                        // read, whereas SQL Server clients get a DateTimeOffset that carries the
                        // offset.
                        return type == 0x29 ? (object)time : Date(b, timeLength).Add(time);
                    case 0x23: case 0xA7: case 0xAF: return Encoding.GetEncoding(ti[4]).GetString(b);
                    case 0x63: case 0xE7: case 0xEF: case 0xF1: return Encoding.Unicode.GetString(b);
                    // A sql_variant (0x62) value falls through to here, so it comes back as raw
                    // bytes that still begin with its base-type and property header, whereas SQL
                    // Server unpacks it into a value of the base type.
                    default: return b;
                }
            }

            private static DateTime Date(byte[] b, int at)
            {
                return new DateTime(1, 1, 1).AddDays(b[at] | (b[at + 1] << 8) | (b[at + 2] << 16));
            }
        }
    }
}
