/*
 * Posts form values and files to a URL as a single multipart/form-data request, either on the
 * calling thread or in the background. Headers, Values, Files and Timeout are collected on the
 * instance and read when Send builds the request. A failure on the calling thread is thrown to the
 * caller. A failed background send is saved to disk as an XML description plus copies of the
 * files, and a disabled WebClientJob job is switched back on.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Basic_JobSchedulers;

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
            // The timeout is 100000 ms, which is 100 seconds, and is passed straight to
            // HttpWebRequest.Timeout.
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
            // In async mode a pool thread reads the instance's collections later, so changes made
            // after Submit returns can still end up in the request.
            if (Async)
                ThreadPool.QueueUserWorkItem(delegate { SendAsync(url); });
            else
                Send(url);
        }

        /// <summary>
        /// 后台提交，失败时排入 WebClientJob 的队列，由它重发。
        /// </summary>
        private void SendAsync(Uri url)
        {
            try
            {
                Send(url);
            }
            catch (Exception ex)
            {
                try
                {
                    // Only a failed background send reaches the queue.
                    Queue(url, ex);
                }
                catch (Exception queueEx)
                {
                    // 后台线程上的异常不可外抛，否则进程终止
                    System.Diagnostics.Trace.WriteLine(queueEx);
                }
            }
        }

        /// <summary>
        /// 将提交写入队列：数据库目录 WebClient 下的 1_{guid}.xml 及存放其文件的目录 1_{guid}（第 i 个文件在其子目录 i 中），并使 WebClientJob 作业重新有效。
        /// </summary>
        private void Queue(Uri url, Exception ex)
        {
            string path = global::Share.IO.GetAbsolutePath(global::Share.IO.GetDatabaseRelativePath("WebClient"));
            string strName = "1_" + Guid.NewGuid().ToString();
            // The folder and XML names are appended to path by plain concatenation. Both use the
            // same 1_{guid} name, which ties the copied files to their XML.
            Directory.CreateDirectory(path + strName);
            for (int i = 0; i < Files.Count; i++)
            {
                // 每个文件放在以序号命名的子目录中，同名的文件各自保留原名
                string folder = Path.Combine(path + strName, i.ToString());
                Directory.CreateDirectory(folder);
                Files[i].CopyTo(Path.Combine(folder, Files[i].Name));
            }
            new XElement("WebClient",
                new XElement("Url", url.ToString()),
                new XElement("Headers", Headers.AllKeys.Select(p => new XElement("Header", new XElement("Name", p), new XElement("Value", Headers[p])))),
                new XElement("Timeout", Timeout),
                new XElement("Values", Values.AllKeys.Select(p => new XElement("Value", new XElement("Name", p), new XElement("Value", Values[p])))),
                new XElement("Exceptions", new XElement("Exception",
                    new XAttribute("Date", DateTime.Now),
                    new XElement("Source", new XCData(ex.Source)),
                    new XElement("StackTrace", new XCData(ex.StackTrace)),
                    new XElement("Message", new XCData(ex.Message))))).Save(path + strName + ".xml");
            // Only the first WebClientJob entry that is not valid is switched back on. If no such
            // entry exists, nothing is updated.
            JobDetail detail = Basic_JobSchedulers.JobSchedulers.GetJobs().Where(j => j.JobType == typeof(WebClientJob).FullName && !j.Valid).FirstOrDefault();
            if (detail != null)
            {
                detail.Valid = true;
                Basic_JobSchedulers.JobSchedulers.UpdateJob(detail);
            }
        }

        private void Send(Uri url)
        {
            // The boundary is a run of dashes followed by the current tick count in hex.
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
                    // Each value becomes one part. For Values {a=1} and boundary B, the part is
                    // "--B", then a Content-Disposition line naming a, then a blank line, then
                    // "1", with CRLF after each.
                    Write(stream, "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + name + "\"\r\n\r\n" + Values[name] + "\r\n");
                }
                foreach (FileInfo file in Files)
                {
                    // Each file's own name is used both as the field name and as filename, and the
                    // file is sent as application/octet-stream. The whole file is read into memory
                    // before it is written.
                    Write(stream, "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + file.Name + "\"; filename=\"" + file.Name + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
                    byte[] data = File.ReadAllBytes(file.FullName);
                    stream.Write(data, 0, data.Length);
                    Write(stream, "\r\n");
                }
                // The closing boundary ends with two extra dashes, which ends the body.
                Write(stream, "--" + boundary + "--\r\n");
            }
            // The request is sent when GetResponse is called. Error statuses throw WebException,
            // and the response is closed at once without being read.
            request.GetResponse().Close();
        }

        private static void Write(Stream stream, string text)
        {
            // All headers, names and values in the body are encoded as UTF-8.
            byte[] data = Encoding.UTF8.GetBytes(text);
            stream.Write(data, 0, data.Length);
        }
    }
}
