// 替代品：IIS 中位于站点 ASP.NET 应用程序域内的部分。它经 HttpRuntime 处理一个请求（方法、路径与查询、
// 请求头与 Cookie、提交的正文），交回状态、响应头与正文。
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using Microsoft.Win32.SafeHandles;

namespace WebHost
{
    public class Host : MarshalByRefObject
    {
        public Host()
        {
            // 同 IIS：应用程序的动态目录（AppDomain.DynamicDirectory）在站点启动前建好
            Directory.CreateDirectory(AppDomain.CurrentDomain.DynamicDirectory);
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        public Reply Process(string verb, string path, string query, string[][] headers, byte[] body, int port)
        {
            WorkerRequest request = new WorkerRequest(verb, path, query, headers, body, port);
            HttpRuntime.ProcessRequest(request);
            request.Ended.WaitOne();
            // Nothing reaches the client until the runtime ends the request, because every body
            // write collects in Output and is returned in one piece, whereas IIS sends flushed
            // output while the page is still running.
            request.Reply.Body = request.Output.ToArray();
            return request.Reply;
        }
    }

    [Serializable]
    public class Reply
    {
        public int Status = 200;
        public string StatusText = "OK";
        public List<string[]> Headers = new List<string[]>();
        public byte[] Body;
    }

    class WorkerRequest : SimpleWorkerRequest
    {
        readonly string verb, path;
        readonly string[][] headers;
        readonly byte[] body;
        readonly int port;
        public readonly Reply Reply = new Reply();
        public readonly MemoryStream Output = new MemoryStream();
        public readonly ManualResetEvent Ended = new ManualResetEvent(false);

        public WorkerRequest(string verb, string path, string query, string[][] headers, byte[] body, int port)
            : base(path.TrimStart('/'), query, TextWriter.Null)
        {
            this.verb = verb;
            this.path = path;
            this.headers = headers;
            this.body = body;
            this.port = port;
        }

        public override string GetHttpVerbName() { return verb; }
        // 整个路径都是页面的：SimpleWorkerRequest 会把第一级目录之后的部分当作 PathInfo
        public override string GetUriPath() { return path; }
        public override string GetFilePath() { return path; }
        public override string GetPathInfo() { return string.Empty; }
        public override string GetFilePathTranslated() { return Path.Combine(HttpRuntime.AppDomainAppPath, path.TrimStart('/')); }
        // 回答整体交给侦听器写出：以 HTTP/1.0 交给运行时，不缓冲的响应（Response.Buffer=false）也就不分块编码
        public override string GetHttpVersion() { return "HTTP/1.0"; }
        public override int GetLocalPort() { return port; }

        public override string GetKnownRequestHeader(int index)
        {
            return GetUnknownRequestHeader(GetKnownRequestHeaderName(index));
        }

        public override string GetUnknownRequestHeader(string name)
        {
            foreach (string[] header in headers)
                if (string.Equals(header[0], name, StringComparison.OrdinalIgnoreCase))
                    return header[1];
            return null;
        }

        public override string[][] GetUnknownRequestHeaders()
        {
            List<string[]> unknown = new List<string[]>();
            foreach (string[] header in headers)
                if (GetKnownRequestHeaderIndex(header[0]) < 0)
                    unknown.Add(header);
            return unknown.ToArray();
        }

        /// <summary>
        /// The whole request body is handed to the runtime up front, so it never has to read more
        /// of it, whereas IIS preloads only the first part of a large upload.
        /// </summary>
        public override byte[] GetPreloadedEntityBody() { return body; }
        public override bool IsEntireEntityBodyIsPreloaded() { return true; }

        public override void SendStatus(int statusCode, string statusDescription)
        {
            Reply.Status = statusCode;
            Reply.StatusText = statusDescription;
        }

        public override void SendKnownResponseHeader(int index, string value)
        {
            Reply.Headers.Add(new string[] { GetKnownResponseHeaderName(index), value });
        }

        public override void SendUnknownResponseHeader(string name, string value)
        {
            Reply.Headers.Add(new string[] { name, value });
        }

        public override void SendResponseFromMemory(byte[] data, int length)
        {
            Output.Write(data, 0, length);
        }

        public override void SendResponseFromFile(string filename, long offset, long length)
        {
            using (FileStream file = File.OpenRead(filename))
                SendResponseFromStream(file, offset, length);
        }

        public override void SendResponseFromFile(IntPtr handle, long offset, long length)
        {
            using (FileStream file = new FileStream(new SafeFileHandle(handle, false), FileAccess.Read))
                SendResponseFromStream(file, offset, length);
        }

        void SendResponseFromStream(FileStream file, long offset, long length)
        {
            file.Position = offset;
            byte[] buffer = new BinaryReader(file).ReadBytes((int)(length < 0 ? file.Length - offset : length));
            Output.Write(buffer, 0, buffer.Length);
        }

        // Mono 以最后一次刷新、关闭连接（页面之前的错误）或两者结束一个请求
        public override void FlushResponse(bool finalFlush)
        {
            if (finalFlush)
                Ended.Set();
        }

        public override void CloseConnection() { Ended.Set(); }
        public override void EndOfRequest() { Ended.Set(); }
    }
}
