// A stand-in for IIS (Debian's xsp4 dies at start on Mono 6.8): an HttpListener on a loopback port that hands
// each request to the ASP.NET runtime (System.Web.Hosting.ApplicationHost) with the site's folder as the
// application root.   mono WebHost.exe --port N [--root web]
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

            // no file watching: Mono crashes when it takes the application's domain down after a change in
            // bin or Web.config; the host is started again after a build instead
            Environment.SetEnvironmentVariable("MONO_MANAGED_WATCHER", "disabled");
            // ApplicationHost loads the host's own assembly from the application's bin folder
            string self = typeof(Program).Assembly.Location, copy = Path.Combine(root, "bin", Path.GetFileName(self));
            Directory.CreateDirectory(Path.Combine(root, "bin"));
            File.Delete(copy);  // a new file, not one written over: another host may have the old one loaded
            File.Copy(self, copy);
            host = (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", root);

            HttpListener listener = new HttpListener();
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
                            break;  // the listener writes these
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
                response.StatusCode = 500;
            }
            response.Close();
        }
    }
}
