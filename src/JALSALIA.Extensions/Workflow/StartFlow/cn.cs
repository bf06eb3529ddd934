/*
 * Holds a name and a value that are set only through the constructor and cannot be changed
 * afterwards.
 */
namespace JALSALIA.Extensions.Workflow
{
    /// <summary>
    /// 名称和值的组合（流程保存时字段名和处理后的字段值）
    /// </summary>
    public class cn<T1, T2>
    {
        public cn(T1 name, T2 value)
        {
            this.Name = name;
            this.Value = value;
        }

        public T1 Name { get; private set; }

        public T2 Value { get; private set; }
    }
}
