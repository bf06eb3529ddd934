/*
 * Helps convert field values and write event-log entries in a web request. GetFieldType reads a
 * column's CLR type through an empty OLE DB query. ConvertFieldValue uses that type to turn user
 * text into a string that parses as the type, falling back to GetFieldEmptyStringValue. For
 * integer and Guid fields, ToGuid and ToInt carry numbers through a zero-padded GUID form and
 * back. ToChineseFormat writes a date in Chinese numerals, and LogUtility builds Log records from
 * HttpContext.Current and passes them to EventLog.InsertLog.
 */
using JALSALIA.Common;
using JALSALIA.EventLog;
using JALSALIA.Workflow;
using System;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Web;
using System.Xml.Linq;

namespace JALSALIA.Extensions.Workflow
{
    /// <summary>
    /// 工具类-扩展方法汇总
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// int ( Int32 )转 Guid
        /// </summary>
        /// <param name="value">需要转换的值</param>
        /// <returns> System.Guid 类型的值 </returns>
        /// <remarks> 若 value 为负，则返回 System.Guid 的 "empty" 值</remarks>
        public static Guid ToGuid(this int value)
        {
            // Negative values give Guid.Empty. Zero gives the same GUID, so -1 and 0 cannot be
            // told apart after conversion.
            if (value < 0)
                return Guid.Empty;
            // The custom numeric format fills the zero placeholders from the right with the
            // decimal digits and keeps the hyphens as literals. For example, 42 becomes
            // 00000000-0000-0000-0000-000000000042; int.MaxValue still fits in the last group, and
            // ToInt reverses the mapping.
            return new Guid(value.ToString("00000000-0000-0000-0000-000000000000"));
        }

        /// <summary>
        /// 获取结构说明
        /// </summary>
        /// <param name="connection">数据连接</param>
        /// <param name="DataSet">数据表或视图方案</param>
        /// <param name="Field">字段名</param>
        /// <returns></returns>
        public static Type GetFieldType(OleDbConnection connection, string DataSet, string Field)
        {
            // The condition 1 = 2 matches no rows, so only the column layout comes back. DataSet
            // is pasted into the statement as a table or view name.
            string selectStatement = "select * from " + DataSet + " where 1 = 2";
            OleDbDataAdapter adapter = new OleDbDataAdapter(selectStatement, connection);
            DataSet schemadataset = new DataSet();
            // FillSchema sets the column data types from the provider; the following Fill adds no
            // rows.
            adapter.FillSchema(schemadataset, SchemaType.Mapped);
            adapter.Fill(schemadataset);
            DataTable table = schemadataset.Tables[0];
            // Column names are compared case-insensitively, and the first match wins. A field the
            // table lacks gives typeof(object).
            foreach (DataColumn column in table.Columns)
                if (column.ColumnName.ToLower() == Field.ToLower())
                    return column.DataType;
            return typeof(object);
        }

        /// <summary>
        /// 获取空值字符
        /// </summary>
        /// <param name="FieldType"></param>
        /// <returns></returns>
        public static string GetFieldEmptyStringValue(Type FieldType)
        {
            // A type with no case below, such as Object, gives an empty string.
            string result = string.Empty;
            // Switches on the short type name, lowercased. A nullable column type is named
            // Nullable`1, so it matches no case and gets an empty string.
            switch (FieldType.Name.ToLower())
            {
                case "boolean":
                case "byte":
                case "decimal":
                case "double":
                case "int16":
                case "int32":
                case "int64":
                case "uint16":
                case "uint32":
                case "uint64":
                case "sbyte":
                case "single":
                    result = "0";
                    break;
                case "char":
                    result = "0";
                    break;
                case "datetime":
                    // DateTime.MinValue is written with ToString(), so the text follows the
                    // current culture's default date format.
                    DateTime dtNow = DateTime.MinValue;
                    result = dtNow.ToString();
                    break;
                case "guid":
                    Guid emptyGuid = Guid.Empty;
                    result = emptyGuid.ToString();
                    break;
                case "string":
                    result = string.Empty;
                    break;
                case "timespan":
                    TimeSpan ts = TimeSpan.MinValue;
                    result = ts.ToString();
                    break;
            }
            return result;
        }

        /// <summary>
        /// Returns Value unchanged when it parses as the field's type, and otherwise that type's
        /// empty value. For Double, "3.5" stays "3.5" and "abc" becomes "0". Strings pass through
        /// as given, and types with no case return an empty string.
        /// </summary>
        public static string ConvertFieldValue(Type FieldType, string Value)
        {
            string result = string.Empty;
            switch (FieldType.Name.ToLower())
            {
                case "boolean":
                    bool boo_out;
                    result = (bool.TryParse(Value, out boo_out)) ? Value : GetFieldEmptyStringValue(FieldType);
                    break;
                case "byte":
                    byte byte_out;
                    result = (byte.TryParse(Value, out byte_out)) ? Value : GetFieldEmptyStringValue(FieldType);
                    break;
                case "decimal":
                    decimal decimal_out;
                    result = (decimal.TryParse(Value, out decimal_out)) ? Value : GetFieldEmptyStringValue(FieldType);
                    break;
                case "double":
                    double double_out;
                    result = (double.TryParse(Value, out double_out)) ? Value : GetFieldEmptyStringValue(FieldType);
                    break;
                case "int16":
                    short short_out;
                    Guid gv_0;
                    try
                    {
                        // Integer fields also accept a GUID string and convert it through ToInt.
                        // This lets 00000000-0000-0000-0000-000000000042 come back as 42, while
                        // any other GUID gives 0. Text that is neither a number nor a GUID makes
                        // the Guid constructor throw, and the catch returns "0".
                        if (short.TryParse(Value, out short_out))
                            result = Value;
                        else
                        {
                            gv_0 = new Guid(Value);
                            short_out = (short)gv_0.ToInt();
                            result = short_out.ToString();
                        }
                    }
                    catch
                    {
                        result = GetFieldEmptyStringValue(FieldType);
                    }
                    break;
                case "int32":
                    int int_out;
                    try
                    {
                        if (int.TryParse(Value, out int_out))
                            result = Value;
                        else
                        {
                            gv_0 = new Guid(Value);
                            int_out = gv_0.ToInt();
                            result = int_out.ToString();
                        }
                    }
                    catch
                    {
                        result = GetFieldEmptyStringValue(FieldType);
                    }
                    break;
                case "int64":
                    long long_out;
                    try
                    {
                        if (long.TryParse(Value, out long_out))
                            result = Value;
                        else
                        {
                            gv_0 = new Guid(Value);
                            long_out = (long)gv_0.ToInt();
                            result = long_out.ToString();
                        }
                    }
                    catch
                    {
                        result = GetFieldEmptyStringValue(FieldType);
                    }
                    break;
                case "uint16":
                    ushort ushor_out;
                    try
                    {
                        if (ushort.TryParse(Value, out ushor_out))
                            result = Value;
                        else
                        {
                            gv_0 = new Guid(Value);
                            ushor_out = (ushort)gv_0.ToInt();
                            result = ushor_out.ToString();
                        }
                    }
                    catch
                    {
                        result = GetFieldEmptyStringValue(FieldType);
                    }
                    break;
                case "uint32":
                    uint uint_out;
                    try
                    {
                        if (uint.TryParse(Value, out uint_out))
                            result = Value;
                        else
                        {
                            gv_0 = new Guid(Value);
                            uint_out = (uint)gv_0.ToInt();
                            result = uint_out.ToString();
                        }
                    }
                    catch
                    {
                        result = GetFieldEmptyStringValue(FieldType);
                    }
                    break;
                case "uint64":
                    ulong ulong_out;
                    try
                    {
                        if (ulong.TryParse(Value, out ulong_out))
                            result = Value;
                        else
                        {
                            gv_0 = new Guid(Value);
                            ulong_out = (ulong)gv_0.ToInt();
                            result = ulong_out.ToString();
                        }
                    }
                    catch
                    {
                        result = GetFieldEmptyStringValue(FieldType);
                    }
                    break;
                case "sbyte":
                    sbyte sbyte_out;
                    result = (sbyte.TryParse(Value, out sbyte_out)) ? Value : GetFieldEmptyStringValue(FieldType);
                    break;
                case "single":
                    float single_out;
                    result = (float.TryParse(Value, out single_out)) ? Value : GetFieldEmptyStringValue(FieldType);
                    break;
                case "char":
                    char char_out;
                    result = (char.TryParse(Value, out char_out)) ? Value : GetFieldEmptyStringValue(FieldType);
                    break;
                case "datetime":
                    DateTime dt_out;
                    result = (DateTime.TryParse(Value, out dt_out)) ? Value : GetFieldEmptyStringValue(FieldType);
                    break;
                case "guid":
                    Guid guid_Out;
                    try
                    {
                        // A value the Guid constructor accepts is returned exactly as given, not
                        // in normalised form.
                        guid_Out = new Guid(Value);
                        result = Value;
                    }
                    catch
                    {
                        // Text that is not a GUID but parses as an int goes through ToGuid, so
                        // "42" gives 00000000-0000-0000-0000-000000000042 and "-5" gives the empty
                        // GUID. Any other text also gives the empty GUID string.
                        result = (int.TryParse(Value, out int_out)) ? int_out.ToGuid().ToString() : GetFieldEmptyStringValue(FieldType);
                    }
                    break;
                case "string":
                    result = Value;
                    break;
                case "timespan":
                    TimeSpan ts_out;
                    result = (TimeSpan.TryParse(Value, out ts_out)) ? Value : GetFieldEmptyStringValue(FieldType);
                    break;
            }
            return result;
        }

        /// <summary>
        /// 将 System.Guid 转 Int32
        /// </summary>
        /// <param name="value">需要转换的值</param>
        /// <returns> System.Int32 类型的值 </returns>
        /// <remarks> 若 value 无法转换为 Int32，则返回 0 </remarks>
        public static int ToInt(this Guid value)
        {
            // Removing the hyphens leaves 32 hex characters. int.TryParse accepts them only when
            // all are decimal digits and the number fits in an int, so any GUID not made by ToGuid
            // gives 0.
            string strValue = value.ToString().Replace("-", "");
            int intValue;
            return int.TryParse(strValue, out intValue) ? intValue : 0;
        }

        /// <summary>
        /// 将 System.DateTime 转换为中文格式
        /// </summary>
        /// <param name="thisDateTime">当前时间</param>
        /// <returns></returns>
        public static string ToChineseFormat(this DateTime thisDateTime)
        {
            // Converts the year one digit at a time, so 0 becomes ○ and each other digit becomes
            // its single numeral, with no tens or hundreds words.
            string strTemp = string.Empty;
            string strCode = thisDateTime.Year.ToString();
            for (int i = 0; i < strCode.Length; i++)
            {
                string value = strCode.Substring(i, 1);
                switch (value)
                {
                    case "0":
                        strTemp = strTemp + "○";
                        break;
                    case "1":
                        strTemp = strTemp + "一";
                        break;
                    case "2":
                        strTemp = strTemp + "二";
                        break;
                    case "3":
                        strTemp = strTemp + "三";
                        break;
                    case "4":
                        strTemp = strTemp + "四";
                        break;
                    case "5":
                        strTemp = strTemp + "五";
                        break;
                    case "6":
                        strTemp = strTemp + "六";
                        break;
                    case "7":
                        strTemp = strTemp + "七";
                        break;
                    case "8":
                        strTemp = strTemp + "八";
                        break;
                    case "9":
                        strTemp = strTemp + "九";
                        break;
                    default:
                        strTemp = strTemp + value;
                        break;
                }
            }
            // The month and day cases that follow write whole numbers, for example 11 as 十一 and 23
            // as 二十三, unlike the digit-by-digit year. Every valid month and day has a case.
            strTemp = strTemp + "年";
            switch (thisDateTime.Month)
            {
                case 1:
                    strTemp = strTemp + "一月";
                    break;
                case 2:
                    strTemp = strTemp + "二月";
                    break;
                case 3:
                    strTemp = strTemp + "三月";
                    break;
                case 4:
                    strTemp = strTemp + "四月";
                    break;
                case 5:
                    strTemp = strTemp + "五月";
                    break;
                case 6:
                    strTemp = strTemp + "六月";
                    break;
                case 7:
                    strTemp = strTemp + "七月";
                    break;
                case 8:
                    strTemp = strTemp + "八月";
                    break;
                case 9:
                    strTemp = strTemp + "九月";
                    break;
                case 10:
                    strTemp = strTemp + "十月";
                    break;
                case 11:
                    strTemp = strTemp + "十一月";
                    break;
                case 12:
                    strTemp = strTemp + "十二月";
                    break;
            }
            switch (thisDateTime.Day)
            {
                case 1:
                    strTemp = strTemp + "一日";
                    break;
                case 2:
                    strTemp = strTemp + "二日";
                    break;
                case 3:
                    strTemp = strTemp + "三日";
                    break;
                case 4:
                    strTemp = strTemp + "四日";
                    break;
                case 5:
                    strTemp = strTemp + "五日";
                    break;
                case 6:
                    strTemp = strTemp + "六日";
                    break;
                case 7:
                    strTemp = strTemp + "七日";
                    break;
                case 8:
                    strTemp = strTemp + "八日";
                    break;
                case 9:
                    strTemp = strTemp + "九日";
                    break;
                case 10:
                    strTemp = strTemp + "十日";
                    break;
                case 11:
                    strTemp = strTemp + "十一日";
                    break;
                case 12:
                    strTemp = strTemp + "十二日";
                    break;
                case 13:
                    strTemp = strTemp + "十三日";
                    break;
                case 14:
                    strTemp = strTemp + "十四日";
                    break;
                case 15:
                    strTemp = strTemp + "十五日";
                    break;
                case 16:
                    strTemp = strTemp + "十六日";
                    break;
                case 17:
                    strTemp = strTemp + "十七日";
                    break;
                case 18:
                    strTemp = strTemp + "十八日";
                    break;
                case 19:
                    strTemp = strTemp + "十九日";
                    break;
                case 20:
                    strTemp = strTemp + "二十日";
                    break;
                case 21:
                    strTemp = strTemp + "二十一日";
                    break;
                case 22:
                    strTemp = strTemp + "二十二日";
                    break;
                case 23:
                    strTemp = strTemp + "二十三日";
                    break;
                case 24:
                    strTemp = strTemp + "二十四日";
                    break;
                case 25:
                    strTemp = strTemp + "二十五日";
                    break;
                case 26:
                    strTemp = strTemp + "二十六日";
                    break;
                case 27:
                    strTemp = strTemp + "二十七日";
                    break;
                case 28:
                    strTemp = strTemp + "二十八日";
                    break;
                case 29:
                    strTemp = strTemp + "二十九日";
                    break;
                case 30:
                    strTemp = strTemp + "三十日";
                    break;
                case 31:
                    strTemp = strTemp + "三十一日";
                    break;
            }
            return strTemp;
        }
    }

    /// <summary>
    /// 日志工具类
    /// </summary>
    public static class LogUtility
    {
        /// <summary>
        /// 添加新的日志项
        /// </summary>
        /// <param name="Opcode">操作代码</param>
        /// <param name="Info">消息</param>
        /// <param name="Type">日志级别</param>
        public static void AddNewLog(string Opcode, string Info, System.Diagnostics.EventLogEntryType Type)
        {
            // Uses a fixed default title and passes the other values through unchanged.
            AddNewLog(Opcode, Info, Type, "流程运行");
        }

        public static void AddNewLog(string Opcode, string Info, System.Diagnostics.EventLogEntryType Type, string Title)
        {
            // UserName is the Name of the member whose ID is in Session["memid"]; with no such
            // entry, it is the client's REMOTE_HOST, which also fills Computer.
            // HttpContext.Current and its Session must both exist; otherwise a
            // NullReferenceException is thrown before anything is logged.
            Log log = new JALSALIA.EventLog.Log()
            {
                UserName = System.Web.HttpContext.Current.Session["memid"] != null ? new SimpleMemberInfo(System.Web.HttpContext.Current.Session["memid"].ToString()).Name : System.Web.HttpContext.Current.Request.ServerVariables["REMOTE_HOST"],
                Title = Title,
                Computer = System.Web.HttpContext.Current.Request.ServerVariables["REMOTE_HOST"],
                Data = Info,
                Level = Type,
                Opcode = Opcode,
                TimeCreated = DateTime.Now
            };
            // TimeCreated is the server's local time at the moment the Log object is built.
            EventLog.InsertLog(log);
        }

        /// <summary>
        /// 添加新的错误日志项
        /// </summary>
        /// <param name="e">发生的异常</param>
        public static void AddNewErrorLog(Exception e)
        {
            // REMOTE_ADDR serves as both the account and the computer until a signed-in user
            // replaces them; this line needs HttpContext.Current and its Request.
            var IP = System.Web.HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"];
            var Account = IP;
            String ID = null;
            OnLineUser luser = null;
            // A failed session read is swallowed and leaves luser null, so the address-based
            // values are used.
            try
            {
                luser = HttpContext.Current.Session["OnLineUser"] as OnLineUser;
            }
            catch { }
            if (luser != null)
            {
                // These casts are explicit, so a Personnel of another type throws
                // InvalidCastException outside the try. A null Cache["IP"] makes ToString throw as
                // well.
                Account = ((Members.MemberCommon)luser.Personnel).Name;
                ID = ((Members.MemberCommon)luser.Personnel).ID.ToString();
                IP = luser.Cache["IP"].ToString();
            }
            var error = e;
            // Message and stack trace come from the inner exception when there is one, otherwise
            // from e itself. Only one level is unwrapped, so deeper inner exceptions do not
            // appear. The ID is added in parentheses only when a signed-in user supplied it.
            Log log = new Log()
            {
                Title = "运行环境",
                Data = "用户 " + Account + (string.IsNullOrEmpty(ID) == false ? ("(" + ID + ")") : "") + " 在访问“" + HttpContext.Current.Request.Url.ToString() + "”时发生错误！\r\n\r\n错误 Message：" + ((error.InnerException == null) ? error.Message : error.InnerException.Message) + "\r\n\r\n错误 StackTrace：" + (error.InnerException == null ? error.StackTrace : error.InnerException.StackTrace),
                Computer = IP,
                Level = System.Diagnostics.EventLogEntryType.Error,
                Opcode = "访问",
                UserName = Account

            };
            // Written at Error level under a fixed title and opcode, together with the request URL
            // taken from HttpContext.Current.
            EventLog.InsertLog(log);
        }
    }
}
