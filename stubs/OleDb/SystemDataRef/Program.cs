// 替代品：OLE DB 的一部分。站点在请求时编译的页面同时引用 System.Data 与站点的程序集，而 System.Data.OleDb 的类型
// 两处都有（本替身编译进站点的程序集），页面因而无法编译（CS0433）。这里把本机（Mono）的 System.Data 另存一份，
// 其中 System.Data.OleDb 命名空间改名；web/Web.config 的 system.web/compilation 让 C# 编译器引用这份副本而非 System.Data。
// 副本的程序集标识不变，编译出的页面运行时仍绑定真正的 System.Data。      mono SystemDataRef.exe 输出文件
using System;
using System.IO;
using Mono.Cecil;

namespace SystemDataRef
{
    class Program
    {
        static void Main(string[] args)
        {
            AssemblyDefinition data = AssemblyDefinition.ReadAssembly(typeof(System.Data.DataSet).Assembly.Location);
            foreach (TypeDefinition type in data.MainModule.Types)
                if (type.Namespace == "System.Data.OleDb") type.Namespace = "System.Data.OleDb.Mono";
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(args[0])));
            data.Write(args[0]);
        }
    }
}
