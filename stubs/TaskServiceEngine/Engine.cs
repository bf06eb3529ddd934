// 替代品：任务服务引擎，即 Web.config 的 TaskServiceEngineAddress:TaskServiceEnginePort（及 ArchiveExternalDocument）。
// 站点向它提交 multipart/form-data 表单：归档上传（FrameworkUtility.UploadForm，路径 /ArchiveExternalDocument）
// 和步骤事件（onsubmitbeforeevent、onsubmitafterevent、onbackafterevent 所写的路径）。
// 它接受任何路径上的每个表单，回答 200，记下并输出其路径、字段和文件（名称与大小）：
//   GET /received   已收到的表单
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace TaskServiceEngine
{
    public class Engine
    {
        readonly HttpListener listener = new HttpListener();
        readonly List<XElement> received = new List<XElement>();

        public Engine(int port)
        {
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public void Start()
        {
            listener.Start();
            listener.BeginGetContext(Serve, null);
        }

        public void Stop()
        {
            listener.Close();
        }

        void Serve(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = listener.EndGetContext(result);
            }
            catch (ObjectDisposedException)
            {
                return;     // 已停止
            }
            listener.BeginGetContext(Serve, null);
            string text = string.Empty;
            if (context.Request.HttpMethod == "GET" && context.Request.Url.AbsolutePath == "/received")
            {
                lock (received) text = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + new XElement("received", received);
            }
            else
            {
                XElement post = Read(context.Request);
                lock (received) received.Add(post);
                Console.WriteLine("{0}: {1}", post.Attribute("path").Value, string.Join("; ", post.Elements().Select(p => p.Name == "file"
                    ? p.Attribute("name").Value + " (" + p.Attribute("size").Value + " 字节)" : p.Attribute("name").Value + "=" + p.Value).ToArray()));
            }
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            context.Response.ContentType = "text/xml; charset=UTF-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        // 表单：以 boundary 分隔的各部分，每部分为头（Content-Disposition 给出 name，文件还有 filename）、空行与内容
        static XElement Read(HttpListenerRequest request)
        {
            XElement post = new XElement("post", new XAttribute("path", request.Url.AbsolutePath));
            MemoryStream body = new MemoryStream();
            request.InputStream.CopyTo(body);
            // 按字节原样读作字符串（Latin-1），字段与文件名再按 UTF-8 解码
            Encoding bytes = Encoding.GetEncoding(28591);
            string boundary = (request.ContentType ?? string.Empty).Split(new string[] { "boundary=" }, 2, StringSplitOptions.None).Skip(1).FirstOrDefault();
            if (boundary == null) return post;
            foreach (string part in bytes.GetString(body.ToArray()).Split(new string[] { "--" + boundary }, StringSplitOptions.None))
            {
                int end = part.IndexOf("\r\n\r\n");
                if (end < 0) continue;
                string head = Encoding.UTF8.GetString(bytes.GetBytes(part.Substring(0, end)));
                string content = part.Substring(end + 4, Math.Max(part.Length - end - 6, 0));
                string name = Attribute(head, "name"), file = Attribute(head, "filename");
                if (file == null)
                    post.Add(new XElement("field", new XAttribute("name", name), Encoding.UTF8.GetString(bytes.GetBytes(content))));
                else
                    post.Add(new XElement("file", new XAttribute("name", file), new XAttribute("size", content.Length)));
            }
            return post;
        }

        static string Attribute(string head, string name)
        {
            int start = head.IndexOf("; " + name + "=\"");
            if (start < 0) return null;
            start += name.Length + 4;
            return head.Substring(start, head.IndexOf('"', start) - start);
        }
    }
}
