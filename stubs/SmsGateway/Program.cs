// A stand-in for the EUCP HTTP SMS gateway (see Gateway.cs): mono SmsGateway.exe --port N
// prints its address, then each message sent through it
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
