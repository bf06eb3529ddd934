/*
 * Base type that CalculatorCompiler.Validate searches for. Subclasses override Compute, and this
 * version ignores its dictionary and returns 0.0.
 */
namespace JALSALIA.Applications.Evaluation
{
    using System.Collections.Generic;

    /// <summary>
    /// 效果指标表达式解析
    /// </summary>
    public class Calculator
    {
        protected Calculator() { }

        /// <summary>
        /// 指标计算
        /// </summary>
        /// <returns>指标计算结果浮点数</returns>
        public virtual double Compute(Dictionary<string, object> envParams)
        {
            return 0.0;
        }
    }
}
