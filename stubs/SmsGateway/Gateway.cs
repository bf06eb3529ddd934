// A stand-in for the EUCP HTTP SMS gateway (/sdkproxy/*.action) that Applications.SMS.HttpUrlChannelInterface posts
// to. The site reaches it as its HTTP proxy (Web.config's system.net/defaultProxy), so the gateway's host named in
// the code comes here. It keeps each message sent, answers each call with <error>code</error> as the client parses
// it, and serves the incoming messages (MO) that a person or a test queues:
//   POST /mo   srctermid=PHONE&msgcontent=TEXT&addSerialRev=SERIAL   queues a reply to the message sent with SERIAL
//   GET  /sent                                                         the messages sent so far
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
        // each sent or queued message: srctermid (phone), msgcontent (text), addSerialRev (serial)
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
                // the request line names the whole address when the gateway is the caller's proxy
                string path = new Uri(new Uri("http://localhost"), ReadLine(stream).Split(' ')[1]).AbsolutePath;
                int length = 0;     // (a client that asks to be told to go on, Expect: 100-continue, sends its body when none comes)
                for (string header; (header = ReadLine(stream)) != string.Empty; )
                {
                    if (header.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) length = int.Parse(header.Substring(15).Trim());
                }
                byte[] body = new byte[length];
                for (int read = 0, n; read < length && (n = stream.Read(body, read, length - read)) > 0; read += n) ;
                // the form: key=value pairs, UTF-8 percent-encoded, a space as +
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
                case "/sdkproxy/regist.action":
                case "/sdkproxy/registdetailinfo.action":
                case "/sdkproxy/logout.action":
                    answer.SetElementValue("error", string.IsNullOrEmpty(form["cdkey"]) ? 100 : 0);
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
