/*
 * Finds out whether a loaded assembly holds a calculator that this compiler can handle. A class
 * qualifies when Calculator is its direct base type and it has a method named Compute with a
 * parameter of type Dictionary<string, object>. Instance returns one static object created when
 * the type is first initialised, and the protected constructor leaves creation to subclasses.
 */
namespace JALSALIA.Applications.Evaluation
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Linq;
    using System.Web;
    using System.Web.Compilation;
    using System.Web.UI;
    using JALSALIA.Common;

    /// <summary>
    /// 效果指标表达式解析对象编译器类
    /// </summary>
    public class CalculatorCompiler : SimpleCompiler
    {
        protected CalculatorCompiler() { }

        public static CalculatorCompiler Instance()
        {
            return _this;
        }

        /// <summary>
        /// 判断程序集中的类型是否为此效果指标表达式解析对象编译器类可编译的对象
        /// </summary>
        /// <param name="thisAssembly">程序集</param>
        /// <returns>true/false</returns>
        public override bool Validate(Assembly thisAssembly)
        {
            // Types are matched on BaseType.ToString(), which is the full type name, so only
            // direct subclasses of Calculator qualify; a class two levels down is skipped.
            foreach (Type _item in thisAssembly.GetTypes().Where(p => p.BaseType != null && p.BaseType.ToString() == "JALSALIA.Applications.Evaluation.Calculator"))
            {
                foreach (MethodInfo _item2 in _item.GetMethods().Where(p => p.Name == "Compute"))
                {
                    // The parameter type is also matched by its full name string, at any position.
                    // Every method named Compute is checked, including the inherited base one,
                    // which already takes that dictionary.
                    IEnumerable<System.Reflection.ParameterInfo> _parameters = _item2.GetParameters().Where(p => p.ParameterType.ToString() == ("System.Collections.Generic.Dictionary`2[System.String,System.Object]"));
                    if (_parameters.Count() != 0)
                        return true;
                }
            }

            // Reached when no candidate type or method matched, including an assembly with no
            // types at all.
            return false;
        }

        private readonly static CalculatorCompiler _this = new CalculatorCompiler();
    }
}
