// 替代品：Applications.SMS.HttpUrlChannelInterface 所调用的 EUCP HTTP 短信网关（/sdkproxy/*.action）。
// 站点以它为 HTTP 代理（Web.config 的 system.net/defaultProxy），代码中写明的网关主机因而到达这里。
// 它记下发出的每条短信，按客户端的解析方式以 <error>代码</error> 回答，并提供由人或测试排入的上行短信（MO）：
//   POST /mo   srctermid=手机号&msgcontent=内容&addSerialRev=序号   排入对以该序号发出的短信的回复
//   GET  /sent                                                        已发出的短信
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace SmsGateway
{
    public class Gateway
    {
        readonly TcpListener listener;
        // 发出或排入的每条短信：srctermid（手机号）、msgcontent（内容）、addSerialRev（序号）
        readonly List<XElement> sent = new List<XElement>(), incoming = new List<XElement>();

        public Gateway(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        public void Start()
        {
            listener.Start();
            new Thread(delegate()
            {
                while (true)
                    ThreadPool.QueueUserWorkItem(Serve, listener.AcceptTcpClient());
            }) { IsBackground = true }.Start();
        }

        static string ReadLine(Stream stream)
        {
            StringBuilder line = new StringBuilder();
            for (int b; (b = stream.ReadByte()) != '\n' && b != -1; )
                if (b != '\r') line.Append((char)b);
            return line.ToString();
        }

        void Serve(object state)
        {
            using (TcpClient client = (TcpClient)state)
            using (NetworkStream stream = client.GetStream())
            {
                // 网关作为调用方的代理时，请求行给出完整地址
                string path = new Uri(new Uri("http://localhost"), ReadLine(stream).Split(' ')[1]).AbsolutePath;
                int length = 0;     // （带 Expect: 100-continue 的客户端等不到答复时自行发送正文）
                for (string header; (header = ReadLine(stream)) != string.Empty; )
                {
                    if (header.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) length = int.Parse(header.Substring(15).Trim());
                }
                byte[] body = new byte[length];
                for (int read = 0, n; read < length && (n = stream.Read(body, read, length - read)) > 0; read += n) ;
                // 表单：key=value 对，UTF-8 百分号编码，空格为 +
                NameValueCollection form = new NameValueCollection();
                foreach (string[] pair in Encoding.UTF8.GetString(body).Split('&').Select(p => p.Split(new char[] { '=' }, 2)).Where(p => p.Length == 2))
                    form[Uri.UnescapeDataString(pair[0].Replace('+', ' '))] = Uri.UnescapeDataString(pair[1].Replace('+', ' '));
                XElement answer = Answer(path, form);
                string text = answer == null ? string.Empty : "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + answer;
                Write(stream, string.Format("HTTP/1.1 {0}\r\nContent-Type: text/xml; charset=UTF-8\r\nContent-Length: {1}\r\nConnection: close\r\n\r\n{2}",
                    answer == null ? "404 Not Found" : "200 OK", Encoding.UTF8.GetByteCount(text), text));
            }
        }

        static void Write(Stream stream, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }

        XElement Answer(string path, NameValueCollection form)
        {
            XElement answer = new XElement("response", new XElement("error", 0));
            switch (path)
            {
                case "/sdkproxy/sendsms.action":
                    int error = string.IsNullOrEmpty(form["cdkey"]) ? 100 : string.IsNullOrEmpty(form["phone"]) ? 107 : string.IsNullOrEmpty(form["message"]) ? 110 : 0;
                    if (error == 0)
                        lock (sent) sent.Add(Sms(form["phone"], form["message"], form["addserial"]));
                    Console.WriteLine("sendsms {0} {1}: {2}", form["phone"], form["addserial"], error == 0 ? form["message"] : "error " + error);
                    answer.SetElementValue("error", error);
                    answer.Add(new XElement("message"));
                    break;
                case "/sdkproxy/getmo.action":
                    lock (incoming)
                    {
                        answer.Add(incoming.Count == 0 ? new[] { new XElement("message") } : incoming.ToArray());
                        incoming.Clear();
                    }
                    break;
                case "/mo":
                    Queue(form["srctermid"], form["msgcontent"], form["addSerialRev"]);
                    break;
                case "/sent":
                    lock (sent) answer = new XElement("sent", sent);
                    break;
                default:
                    return null;
            }
            return answer;
        }

        void Queue(string phone, string text, string serial)
        {
            lock (incoming) incoming.Add(Sms(phone, text, serial));
        }

        static XElement Sms(string phone, string text, string serial)
        {
            return new XElement("message", new XElement("srctermid", phone), new XElement("msgcontent", text), new XElement("addSerialRev", serial ?? string.Empty));
        }
    }
}
