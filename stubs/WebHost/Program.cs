// 替代品：IIS（Debian 的 xsp4 在 Mono 6.8 上启动即退出）：回环端口上的 HttpListener，把每个请求交给
// ASP.NET 运行时（System.Web.Hosting.ApplicationHost），以站点目录为应用程序根。   mono WebHost.exe --port N [--root web]
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Web.Hosting;

namespace WebHost
{
    class Program
    {
        static string root;
        static int port;
        static Host host;

        static void Main(string[] args)
        {
            port = int.Parse(args[Array.IndexOf(args, "--port") + 1]);
            root = Path.GetFullPath(Array.IndexOf(args, "--root") < 0 ? "web" : args[Array.IndexOf(args, "--root") + 1]);

            // 不监视文件：bin 或 Web.config 改动后 Mono 卸载应用程序域时会崩溃；生成后重新启动宿主即可
            Environment.SetEnvironmentVariable("MONO_MANAGED_WATCHER", "disabled");
            // ApplicationHost 从应用程序的 bin 目录加载宿主自己的程序集
            string self = typeof(Program).Assembly.Location, copy = Path.Combine(root, "bin", Path.GetFileName(self));
            Directory.CreateDirectory(Path.Combine(root, "bin"));
            File.Delete(copy);  // 新建文件而不覆盖：别的宿主可能已加载旧文件
            File.Copy(self, copy);
            host = (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", root);

            HttpListener listener = new HttpListener();
            // Only the loopback address on the given port is bound, so, unlike an IIS site
            // binding, the host can't be reached from other machines.
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("http://127.0.0.1:{0}/", port);
            while (true)
                ThreadPool.QueueUserWorkItem(Serve, listener.GetContext());
        }

        static void Serve(object state)
        {
            HttpListenerContext context = (HttpListenerContext)state;
            HttpListenerRequest request = context.Request;
            HttpListenerResponse response = context.Response;
            try
            {
                string[][] headers = new string[request.Headers.Count][];
                for (int i = 0; i < headers.Length; i++)
                    headers[i] = new string[] { request.Headers.GetKey(i), request.Headers.Get(i) };
                MemoryStream body = new MemoryStream();
                request.InputStream.CopyTo(body);

                Reply reply = host.Process(request.HttpMethod, Uri.UnescapeDataString(request.Url.AbsolutePath),
                    request.Url.Query.TrimStart('?'), headers, body.ToArray(), port);

                response.StatusCode = reply.Status;
                response.StatusDescription = reply.StatusText;
                foreach (string[] header in reply.Headers)
                {
                    switch (header[0].ToLowerInvariant())
                    {
                        case "content-length":
                        case "transfer-encoding":
                        case "connection":
                        case "keep-alive":
                            break;  // 这些由侦听器写出
                        case "content-type":
                            response.ContentType = header[1];
                            break;
                        default:
                            response.Headers.Add(header[0], header[1]);
                            break;
                    }
                }
                response.ContentLength64 = reply.Body.Length;
                response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                // A failure gives a bare 500 with an empty body rather than an IIS error page.
                response.StatusCode = 500;
            }
            response.Close();
        }
    }
}
