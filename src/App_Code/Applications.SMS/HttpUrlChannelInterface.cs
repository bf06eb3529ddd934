/*
 * Implements a ChannelInterface SMS channel by posting URL-encoded forms over HTTP and parsing XML
 * replies. Initialization must run first, since it loads the serial and password that Send and
 * Receive put into every request as cdkey and password. Every remote call goes through
 * UploadValues, which builds the form body with the private UrlEncode helpers, posts it and
 * returns the raw response bytes. The caller decodes those bytes as UTF-8, drops everything before
 * the first '<', parses the XML and, except in Receive, reads the error element as an integer
 * code. IsSendSuccess and GetReturnDescribeByReturn interpret those codes, while the register and
 * logout methods take credentials as arguments instead of using the stored ones.
 */
using System.Linq;
using System.Xml.Linq;

namespace Applications.SMS
{
    //使用千米网络的HTTP接口连接，因此继承自ChannelInterface接口，详细接口说明请参考用户手册
    public class HttpUrlChannelInterface : ChannelInterface
    {
        #region 属性
        /// <summary>
        /// Serial for the account, sent as the cdkey form field; only Initialization sets it.
        /// </summary>
        private string _sn;

        public string SN
        {
            get { return _sn; }
            private set { _sn = value; }
        }

        /// <summary>
        /// Account password, sent as the password form field.
        /// </summary>
        private string _pwd;

        public string PWD
        {
            get { return _pwd; }
            private set { _pwd = value; }
        }



        #endregion

        #region 初始化说明通道账号与密码

        /// <summary>
        /// Reads the value attribute of the SN and Key child elements; if SN is present but Key is
        /// missing, SN is already set when the chained access throws NullReferenceException.
        /// </summary>
        public override void Initialization(System.Xml.Linq.XElement section)
        {
            //千米提供的序列号
            this.SN = section.Element("SN").Attribute("value").Value;
            //千米提供的密码
            this.PWD = section.Element("Key").Attribute("value").Value;
        }
        #endregion

        #region 发送信息

        /// <summary>
        /// Posts one message and returns the numeric error code from the reply; mobile, content and
        /// taskId go out as phone, message and addserial. Exceptions from UploadValues propagate,
        /// and a reply without a numeric error element throws instead of returning a code.
        /// </summary>
        public override int Send(Message mo)
        {
            //千米接口把发送与接收功能合成了一个接口。
            System.Collections.Specialized.NameValueCollection nvc = new System.Collections.Specialized.NameValueCollection();
            nvc.Add("cdkey", SN);
            nvc.Add("password", PWD);
            nvc.Add("phone", mo.mobile);
            nvc.Add("message", mo.content);
            nvc.Add("addserial", mo.taskId);
            byte[] bResult = UploadValues("http://sdkhttp.eucp.b2m.cn/sdkproxy/sendsms.action", nvc);
            string str = System.Text.Encoding.UTF8.GetString(bResult);
            // Drops anything before the first '<' so XElement.Parse starts at the XML; if the
            // reply has no '<', IndexOf gives -1 and Substring throws ArgumentOutOfRangeException.
            str = str.Substring(str.IndexOf("<"));
            System.Xml.Linq.XElement root = System.Xml.Linq.XElement.Parse(str);
            // 0 means success per IsSendSuccess; GetReturnDescribeByReturn turns any code into
            // text.
            return int.Parse(root.Element("error").Value);
        }

        #endregion

        #region 接收移动平台数据

        /// <summary>
        /// Polls for incoming messages and returns them as an array, empty when the reply holds
        /// none; addSerialRev fills taskId, msgcontent fills content and srctermid fills mobile.
        /// </summary>
        public override Message[] Receive()
        {
            //Http 调用的传入参数请参考 SDK 文档中对应函数中的参数含义。
            System.Collections.Specialized.NameValueCollection nvc = new System.Collections.Specialized.NameValueCollection();
            nvc.Add("cdkey", SN);
            nvc.Add("password", PWD);
            byte[] bResult = UploadValues("http://sdkhttp.eucp.b2m.cn/sdkproxy/getmo.action", nvc);
            string str = System.Text.Encoding.UTF8.GetString(bResult);
            str = str.Substring(str.IndexOf("<"));
            System.Xml.Linq.XElement root = System.Xml.Linq.XElement.Parse(str);

            System.Collections.Generic.List<Message> re = new System.Collections.Generic.List<Message>();
            // Messages are built only if at least one message element has a srctermid child; once
            // that holds, every message element is read, and one lacking any of the three children
            // makes Element return null and .Value throw.
            if (root.Elements("message").Elements("srctermid").Count() > 0)
            {
                foreach (var node in root.Elements("message"))
                {
                    Message msg = new Message();
                    msg.taskId = node.Element("addSerialRev").Value;
                    msg.content = node.Element("msgcontent").Value;
                    msg.mobile = node.Element("srctermid").Value;
                    re.Add(msg);
                }
            }
            return re.ToArray();
        }
        #endregion

        #region 发送结果判断

        public override bool IsSendSuccess(int re)
        {
            // Only 0 counts as success, so 109, whose text says part of the batch was sent,
            // returns false.
            return ((re) == 0 ? true : false);
        }

        #endregion

        #region 来自千米的错误代码解释

        /// <summary>
        /// Maps a code to Chinese text and always appends the code in parentheses, e.g. 17 gives
        /// "发送信息失败(17)" and the unlisted 5 gives "未知异常(5)". Codes 20 and 21, 101 and 115, and 113
        /// and 122 share text, so only the suffix tells them apart.
        /// </summary>
        public override string GetReturnDescribeByReturn(int Re)
        {
            string redesc = string.Empty;
            switch (Re)
            {
                case 0:
                    {
                        redesc = "成功";
                        break;
                    }
                case 1:
                    {
                        redesc = "失败";
                        break;
                    }
                case 2:
                    {
                        redesc = "重复登录，如在同一TCP/IP连接中连续两次以上请求登录";
                        break;
                    }
                case 3:
                    {
                        redesc = "超时";
                        break;
                    }
                case 4:
                    {
                        redesc = "参数格式错，指命令中参数值与参数类型不符或与协议规定的范围不符";
                        break;
                    }
                case 7:
                    {
                        redesc = "消息ID错";
                        break;
                    }
                case 8:
                    {
                        redesc = "信息长度错";
                        break;
                    }
                case 9:
                    {
                        redesc = "指令操作失败";
                        break;
                    }
                case 10:
                    {
                        redesc = "客户端注册失败";
                        break;
                    }
                case 11:
                    {
                        redesc = "企业信息注册失败";
                        break;
                    }
                case 12:
                    {
                        redesc = "查询余额失败";
                        break;
                    }
                case 13:
                    {
                        redesc = "充值失败";
                        break;
                    }
                case 14:
                    {
                        redesc = "手机转移失败";
                        break;
                    }
                case 15:
                    {
                        redesc = "手机扩展转移失败";
                        break;
                    }
                case 16:
                    {
                        redesc = "取消转移失败";
                        break;
                    }
                case 17:
                    {
                        redesc = "发送信息失败";
                        break;
                    }
                case 18:
                    {
                        redesc = "发送定时信息失败";
                        break;
                    }
                case 19:
                    {
                        redesc = "接收短信失败";
                        break;
                    }
                case 20:
                    {
                        redesc = "审核失败";
                        break;
                    }
                case 21:
                    {
                        redesc = "审核失败";
                        break;
                    }
                case 22:
                    {
                        redesc = "注销失败";
                        break;
                    }
                case 23:
                    {
                        redesc = "注册号码不存在";
                        break;
                    }
                case 24:
                    {
                        redesc = "注册号码未注册";
                        break;
                    }
                case 25:
                    {
                        redesc = "注册号码密码修改失败";
                        break;
                    }
                case 26:
                    {
                        redesc = "获取代理信息错误";
                        break;
                    }
                case 27:
                    {
                        redesc = "查询单条短信费用错误码";
                        break;
                    }
                case 100:
                    {
                        redesc = "序列号码为空或无效";
                        break;
                    }
                case 101:
                    {
                        redesc = "网络故障";
                        break;
                    }
                case 103:
                    {
                        redesc = "注册企业基本信息失败，当软件注册号码注册成功,但整体还是失败，要重新注册";
                        break;
                    }
                case 104:
                    {
                        redesc = "注册信息填写不完整";
                        break;
                    }
                case 107:
                    {
                        redesc = "手机号码为空或者超过1000个";
                        break;
                    }
                case 108:
                    {
                        redesc = "手机号码分割符号不正确";
                        break;
                    }
                case 109:
                    {
                        redesc = "部分手机号码不正确，已删除，其余手机号码发送成功";
                        break;
                    }
                case 110:
                    {
                        redesc = "短信内容为空或超长";
                        break;
                    }
                case 111:
                    {
                        redesc = "附加号码过长（15位）";
                        break;
                    }
                case 113:
                    {
                        redesc = "接口调用异常";
                        break;
                    }
                case 114:
                    {
                        redesc = "得到标识错误";
                        break;
                    }
                case 115:
                    {
                        redesc = "网络故障";
                        break;
                    }
                case 122:
                    {
                        redesc = "接口调用异常";
                        break;
                    }
                case 125:
                    {
                        redesc = "初始化通讯SOCKET失败";
                        break;
                    }
                case 126:
                    {
                        redesc = "获取响应值失败";
                        break;
                    }
                case 999:
                    {
                        redesc = "调用频率过快";
                        break;
                    }
                default:
                    {
                        redesc = "未知异常";
                        break;
                    }
            }
            return redesc + string.Format("({0})", Re);
        }

        #endregion 

        #region 单个自定义方法
        /// <summary>
        /// Posts company and contact details to the detail-registration endpoint; the SN and PWD
        /// parameters shadow the properties, so the stored credentials are not used here, and the
        /// reply is handled as in Send.
        /// </summary>
        public int registDetailInfo(string SN, string PWD, string EntName, string LinkMan, string Phone, string Mobile, string Email, string Fax, string sAddress, string Postcode)
        {
            System.Collections.Specialized.NameValueCollection nvc = new System.Collections.Specialized.NameValueCollection();
            nvc.Add("cdkey", SN);
            nvc.Add("password", PWD);
            nvc.Add("ename", EntName);
            nvc.Add("linkman", LinkMan);
            nvc.Add("phonenum", Phone);
            nvc.Add("mobile", Mobile);
            nvc.Add("email", Email);
            nvc.Add("fax", Fax);
            nvc.Add("address", sAddress);
            nvc.Add("postcode", Postcode);
            byte[] bResult = UploadValues("http://sdkhttp.eucp.b2m.cn/sdkproxy/registdetailinfo.action", nvc);
            string str = System.Text.Encoding.UTF8.GetString(bResult);
            str = str.Substring(str.IndexOf("<"));
            System.Xml.Linq.XElement root = System.Xml.Linq.XElement.Parse(str);
            return int.Parse(root.Element("error").Value);
        }
        #endregion
        /// <summary>
        /// Posts only the SN and PWD arguments to the registration endpoint and returns the reply's
        /// error code.
        /// </summary>
        public int registEx(string SN, string KEY, string PWD)
        {
            System.Collections.Specialized.NameValueCollection nvc = new System.Collections.Specialized.NameValueCollection();
            nvc.Add("cdkey", SN);
            nvc.Add("password", PWD);
            byte[] bResult = UploadValues("http://sdkhttp.eucp.b2m.cn/sdkproxy/regist.action", nvc);
            string str = System.Text.Encoding.UTF8.GetString(bResult);
            str = str.Substring(str.IndexOf("<"));
            System.Xml.Linq.XElement root = System.Xml.Linq.XElement.Parse(str);
            return int.Parse(root.Element("error").Value);
        }

        /// <summary>
        /// Posts the given SN and PWD to the logout endpoint and returns the reply's error code,
        /// handled as in Send.
        /// </summary>
        public int logout(string SN, string PWD)
        {
            System.Collections.Specialized.NameValueCollection nvc = new System.Collections.Specialized.NameValueCollection();
            nvc.Add("cdkey", SN);
            nvc.Add("password", PWD);
            byte[] bResult = UploadValues("http://sdkhttp.eucp.b2m.cn/sdkproxy/logout.action", nvc);
            string str = System.Text.Encoding.UTF8.GetString(bResult);
            str = str.Substring(str.IndexOf("<"));
            System.Xml.Linq.XElement root = System.Xml.Linq.XElement.Parse(str);
            return int.Parse(root.Element("error").Value);
        }

        #region 服务器访问千米地址封装
        /// <summary>
        /// Sends data as a form-encoded POST and returns the whole response body as bytes;
        /// exceptions from GetRequestStream and GetResponse reach the caller.
        /// </summary>
        public byte[] UploadValues(string address, System.Collections.Specialized.NameValueCollection data)
        {
            System.Net.WebRequest req = System.Net.WebRequest.Create(address);
            // Halves whatever default timeout the created request carries; for HttpWebRequest the
            // default 100000 ms becomes 50000 ms.
            req.Timeout = req.Timeout / 2;
            req.Method = @"POST";
            req.ContentType = @"application/x-www-form-urlencoded";
            string sep = string.Empty;
            //构造map参数的字符串格式;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // Builds key=value pairs joined by '&', each side percent-encoded, e.g. cdkey=abc and
            // phone="138 00" give "cdkey=abc&phone=138+00"; a null value encodes to null, which
            // Append adds as nothing, leaving "key=".
            foreach (string key in data.AllKeys)
            {
                sb.Append(sep);
                sb.Append(UrlEncode(key));
                sb.Append("=");
                sb.Append(UrlEncode(data[key]));
                sep = "&";
            }
            // ASCII is enough because the encoder emits only letters, digits, the safe
            // punctuation, '+' and %xx escapes.
            byte[] retval = System.Text.Encoding.ASCII.GetBytes(sb.ToString());
            // ContentLength has to be set before GetRequestStream opens the body and must equal
            // the bytes written.
            req.ContentLength = retval.Length;

            System.IO.Stream requestStream = req.GetRequestStream();
            requestStream.Write(retval, 0, retval.Length);
            requestStream.Close();
            System.Net.WebResponse res = req.GetResponse();
            System.IO.Stream res_stream = res.GetResponseStream();
            // A negative ContentLength means the reply gave no length, so the body is read in
            // 4096-byte chunks into a MemoryStream until Read returns 0.
            if (res.ContentLength < 0)
            {
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                byte[] buf = new byte[4096];
                int n;
                while ((n = res_stream.Read(buf, 0, buf.Length)) > 0)
                    ms.Write(buf, 0, n);
                res_stream.Close();
                res.Close();
                return ms.ToArray();
            }
            // With a known length the array is sized up front and filled by repeated Reads, since
            // one Read may return fewer bytes; if the stream ends early the loop stops and the
            // unread tail stays zero.
            byte[] res_bin = new byte[res.ContentLength];
            int res_len = (int)res.ContentLength;
            int tmp_len;
            int total_len = 0;
            while (res_len > 0)
            {
                tmp_len = res_stream.Read(res_bin, total_len, res_len);
                if (tmp_len == 0) break;
                total_len += tmp_len;
                res_len -= tmp_len;
            }
            res_stream.Close();
            res.Close();
            return res_bin;
        }
        /// <summary>
        /// 对Post字符串进行URI编码。
        /// </summary>
        /// <param name="str">要进行编码的字符串</param>
        /// <returns>编码之后的字符串</returns>
        ///字符串编码
        private static string UrlEncode(string str)
        {
            if (str == null)
                return null;
            // UTF-8 is used, so each non-ASCII character becomes one %xx group per byte, three
            // groups for a three-byte Chinese character.
            return UrlEncode(str, System.Text.Encoding.UTF8);
        }

        private static string UrlEncode(string str, System.Text.Encoding e)
        {
            if (str == null)
                return null;
            // The encoded bytes are all ASCII, so decoding them with ASCII loses nothing.
            return System.Text.Encoding.ASCII.GetString(UrlEncodeToBytes(str, e));
        }
        private static byte[] UrlEncodeToBytes(string str, System.Text.Encoding e)
        {
            if (str == null)
                return null;
            byte[] bytes = e.GetBytes(str);
            return UrlEncodeBytesToBytesInternal(bytes, 0, bytes.Length, false);
        }
        /// <summary>
        /// Makes two passes: the first counts spaces in safe and bytes needing escapes in number to
        /// size the output, and the second writes it. A space becomes a single '+', so only escapes
        /// add two bytes each, e.g. "a b," gives safe 1 and number 1, a length of 4+2=6, and
        /// "a+b%2c".
        /// </summary>
        private static byte[] UrlEncodeBytesToBytesInternal(byte[] bytes, int offset, int count, bool alwaysCreateReturnValue)
        {
            int safe = 0;
            int number = 0;

            for (int i = 0; i < count; i++)
            {
                // Bytes 0x80 to 0xFF become chars U+0080 to U+00FF, which IsSafe rejects, so every
                // non-ASCII byte gets escaped.
                char hr = (char)bytes[offset + i];
                if (hr == ' ')
                {
                    safe++;
                }
                else
                {
                    if (!IsSafe(hr))
                        number++;
                }
            }
            // When nothing needs changing and alwaysCreateReturnValue is false, the input array
            // itself is returned.
            if (!alwaysCreateReturnValue && (safe == 0) && (number == 0))
                return bytes;
            byte[] buffer = new byte[count + (number * 2)];
            int index = 0;
            for (int i = 0; i < count; i++)
            {
                byte num3 = bytes[offset + i];
                char ch = (char)num3;
                if (IsSafe(ch))
                {
                    buffer[index++] = num3;
                }
                else
                {
                    if (ch == ' ')
                    {
                        buffer[index++] = 0x2b;
                    }
                    else
                    {
                        buffer[index++] = 0x25;
                        // Writes the high nibble and then the low nibble, e.g. 0xE4 becomes '%',
                        // 'e', '4'.
                        buffer[index++] = (byte)IntToHex((num3 >> 4) & 15);
                        buffer[index++] = (byte)IntToHex(num3 & 15);
                    }
                }
            }
            return buffer;
        }

        /// <summary>
        /// is URL safe
        /// </summary>
        private static bool IsSafe(char ch)
        {
            // ASCII letters, digits and ! ' ( ) * - . _ pass through unchanged; everything else,
            // including space, '+' and ',', is unsafe.
            if ((((ch >= 'a') && (ch <= 'z')) || ((ch >= 'A') && (ch <= 'Z'))) || ((ch >= '0') && (ch <= '9')))
            {
                return true;
            }
            switch (ch)
            {
                case '!':
                case '\'':
                case '(':
                case ')':
                case '*':
                case '-':
                case '.':
                case '_':
                    return true;

                case '+':
                case ',':
                    return false;
            }
            return false;
        }
        private static char IntToHex(int n)
        {
            // Maps 0–9 to '0'–'9' and 10–15 to 'a'–'f', so escapes use lowercase hex; the callers'
            // masking keeps n within 0–15.
            if (n <= 9)
                return (char)(n + 48);
            else
                return (char)((n - 10) + 97);
        }
        #endregion
    }
}
