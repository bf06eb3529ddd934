/*
 * Compiles a C# expression over a double named value into an in-memory static method and evaluates
 * it. GetMethod must run first, and its MethodInfo is then passed to Compute once per input.
 */
using System;
using System.Reflection;
using System.CodeDom;
using System.CodeDom.Compiler;

namespace Applications.Examine
{
    /// <summary>
    /// 计算扣分
    /// </summary>
    public class ValueCompute
    {
        public ValueCompute()
        {
        }
        /// <summary>
        /// 计算扣分值
        /// </summary>
        public double Compute(MethodInfo method, double value)
        {
            // Invoke takes its arguments as an object array, so the input is boxed to fit the
            // single double parameter.
            object[] param = new object[] { Convert.ToDouble(value) };
            // The null target works because value_compute is static, and the boxed result is
            // unboxed back to double.
            return (double)method.Invoke(null, param);
        }
        /// <summary>
        /// 根据传入字符串获取成对象
        /// </summary>
        public MethodInfo GetMethod(string code)
        {
            // The code text becomes the operand of a return statement, so it must be one
            // expression convertible to double; for example "value * 0.5" gives 5 for an input of
            // 10.
            string text = "public class TempCode { public static double value_compute(double value) {return " + code + ";} }";
            CodeSnippetCompileUnit snippet = new CodeSnippetCompileUnit(text);
            CodeDomProvider csProvider = new Microsoft.CSharp.CSharpCodeProvider();
            CompilerParameters cp = new CompilerParameters();
            cp.GenerateExecutable = false;
            cp.GenerateInMemory = true;
            CompilerResults cr = csProvider.CompileAssemblyFromDom(cp, snippet);
            // Any compile error, such as an unknown name in the expression, yields null instead of
            // throwing, so callers must check the result before passing it to Compute.
            if (cr.Errors.HasErrors) { return null; }
            Assembly tempAssem = cr.CompiledAssembly;
            Type[] types = tempAssem.GetTypes();
            foreach (Type t in types)
            {
                MethodInfo[] methods = t.GetMethods();
                foreach (MethodInfo method in methods)
                {
                    // The name match ignores case, and the first public method named value_compute
                    // is returned.
                    if (method.Name.ToLower() == "value_compute")
                    { return method; }
                }
            }
            return null;
        }
    }
}
