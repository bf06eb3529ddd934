using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using JALSALIA.Extensions.Workflow;
using Xunit;

public class WfTests
{
    // an HTTP server on a free port that keeps the body of each request
    static HttpListener Listen(List<string> bodies, out string address)
    {
        HttpListener listener = null;
        for (int port = new Random().Next(20000, 40000); listener == null; port++)
        {
            try
            {
                listener = new HttpListener();
                listener.Prefixes.Add("http://localhost:" + port + "/");
                listener.Start();
                address = "http://localhost:" + port + "/";
                HttpListener l = listener;
                AsyncCallback next = null;
                next = ar =>
                {
                    HttpListenerContext ctx;
                    try { ctx = l.EndGetContext(ar); } catch (Exception) { return; }
                    lock (bodies) bodies.Add(ctx.Request.Headers["TaskErrorProtection"] + "|" + new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd());
                    ctx.Response.Close();
                    l.BeginGetContext(next, null);
                };
                listener.BeginGetContext(next, null);
                return listener;
            }
            catch (HttpListenerException)
            {
                listener = null;
            }
        }
        address = null;
        return null;
    }

    [Fact]
    public void C12_SimpleWebClient_posts_the_same_fields_to_each_address_with_one_closing_boundary()
    {
        List<string> bodies = new List<string>();
        string address;
        HttpListener listener = Listen(bodies, out address);
        try
        {
            SimpleWebClient client = new SimpleWebClient();
            client.CreateFieldData("params", "<params/>");
            client.CreateFieldData("file", "a.txt", "text/plain", Encoding.UTF8.GetBytes("正文"));
            client.UploadData(new Uri(address + "one"));
            client.UploadData(new Uri(address + "two"));
        }
        finally
        {
            listener.Stop();
        }
        Assert.Equal(2, bodies.Count);
        Assert.Equal(bodies[0], bodies[1]);
        Assert.StartsWith("true|", bodies[0]);
        Assert.Contains("name=\"params\"\r\n\r\n<params/>\r\n", bodies[0]);
        Assert.Contains("filename=\"a.txt\"\r\nContent-Type: text/plain\r\n\r\n正文\r\n", bodies[0]);
        // one closing boundary, at the end
        Assert.Equal(2, bodies[0].Split(new[] { "-----------------------------7d5b915500cee--" }, StringSplitOptions.None).Length);
        Assert.EndsWith("-----------------------------7d5b915500cee--\r\n", bodies[0]);
    }
}
