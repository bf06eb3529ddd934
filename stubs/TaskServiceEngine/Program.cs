// 替代品：任务服务引擎（见 Engine.cs）：mono TaskServiceEngine.exe --port N
// 先输出自己的地址，然后输出提交给它的每个表单
using System;
using System.Threading;

namespace TaskServiceEngine
{
    class Program
    {
        static void Main(string[] args)
        {
            int port = int.Parse(args[Array.IndexOf(args, "--port") + 1]);
            new Engine(port).Start();
            Console.WriteLine("http://127.0.0.1:{0}/", port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
