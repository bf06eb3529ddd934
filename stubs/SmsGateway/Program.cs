// 替代品：EUCP HTTP 短信网关（见 Gateway.cs）：mono SmsGateway.exe --port N
// 先输出自己的地址，然后输出经由它发出的每条短信
using System;
using System.Threading;

namespace SmsGateway
{
    class Program
    {
        static void Main(string[] args)
        {
            int port = int.Parse(args[Array.IndexOf(args, "--port") + 1]);
            new Gateway(port).Start();
            Console.WriteLine("http://127.0.0.1:{0}/", port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
