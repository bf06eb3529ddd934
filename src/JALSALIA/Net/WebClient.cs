using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace JALSALIA.Net
{
    /// <summary>
    /// 以 multipart/form-data 方式向 HTTP 地址提交表单值和文件。
    /// </summary>
    public class WebClient
    {
        public WebClient()
        {
            Headers = new NameValueCollection();
            Values = new NameValueCollection();
            Files = new List<FileInfo>();
            Timeout = 100000;
        }

        /// <summary>
        /// 为真时在后台线程提交，Submit 立即返回。
        /// </summary>
        public bool Async { get; set; }
        public NameValueCollection Headers { get; private set; }
        public NameValueCollection Values { get; private set; }
        public List<FileInfo> Files { get; private set; }
        /// <summary>
        /// 超时（毫秒）。
        /// </summary>
        public int Timeout { get; set; }

        public void Submit(string url)
        {
            Submit(new Uri(url));
        }

        public void Submit(Uri url)
        {
            if (Async)
                ThreadPool.QueueUserWorkItem(delegate { SendAsync(url); });
            else
                Send(url);
        }

        /// <summary>
        /// 后台提交，失败时记入事件日志。
        /// </summary>
        private void SendAsync(Uri url)
        {
            try
            {
                Send(url);
            }
            catch (Exception ex)
            {
                JALSALIA.Extensions.EventLog.InsertLog(new JALSALIA.EventLog.Log() { Title = "WebClient", Opcode = "提交", Level = EventLogEntryType.Error, Data = url + "\r\n" + ex.Message });
            }
        }

        private void Send(Uri url)
        {
            string boundary = "---------------------------" + DateTime.Now.Ticks.ToString("x");
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.Timeout = Timeout;
            request.ContentType = "multipart/form-data; boundary=" + boundary;
            request.Headers.Add(Headers);
            using (Stream stream = request.GetRequestStream())
            {
                foreach (string name in Values.AllKeys)
                {
                    Write(stream, "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + name + "\"\r\n\r\n" + Values[name] + "\r\n");
                }
                foreach (FileInfo file in Files)
                {
                    Write(stream, "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + file.Name + "\"; filename=\"" + file.Name + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
                    byte[] data = File.ReadAllBytes(file.FullName);
                    stream.Write(data, 0, data.Length);
                    Write(stream, "\r\n");
                }
                Write(stream, "--" + boundary + "--\r\n");
            }
            request.GetResponse().Close();
        }

        private static void Write(Stream stream, string text)
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            stream.Write(data, 0, data.Length);
        }
    }
}
