/*
 * Compiles a C# source string into an in-memory assembly that can reference common framework
 * assemblies and this assembly. It returns null on compile errors or when the overridable Validate
 * check rejects the result.
 */
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Reflection;

namespace JALSALIA.Common
{
    /// <summary>
    /// 运行时编译 C# 源代码，编译成功且通过 Validate 的程序集才返回
    /// </summary>
    public class SimpleCompiler
    {
        /// <summary>
        /// 判断编译得到的程序集是否可用
        /// </summary>
        public virtual bool Validate(Assembly thisAssembly)
        {
            return true;
        }

        /// <summary>
        /// 在内存中编译源代码，可引用本站点程序集；编译出错或验证不通过时返回 null
        /// </summary>
        public Assembly Compile(string sourceCode)
        {
            // Referencing this class's own assembly by its file location lets compiled code use
            // its types.
            CompilerParameters param = new CompilerParameters(new string[] { "System.dll", "System.Core.dll", "System.Data.dll", "System.Xml.dll", "System.Configuration.dll", typeof(SimpleCompiler).Assembly.Location });
            param.GenerateExecutable = false;
            param.GenerateInMemory = true;
            CompilerResults result = new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromDom(param, new CodeSnippetCompileUnit(sourceCode));
            // Because of short-circuit order, CompiledAssembly is read for Validate only when
            // there are no errors.
            if (result.Errors.HasErrors || !this.Validate(result.CompiledAssembly))
                return null;
            return result.CompiledAssembly;
        }
    }
}
