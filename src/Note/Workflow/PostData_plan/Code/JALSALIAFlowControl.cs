/*
 * Holds one control of the flow form designer as three strings: its type, its bound field and its
 * default value.
 */
namespace PlatformApplications.PageDesigner
{
    /// <summary>
    /// 流程表单设计器中的一个控件：控件类型、绑定字段（表名.字段名）和缺省值
    /// </summary>
    public class JALSALIAFlowControl
    {
        public string CtrlName { get; set; }

        public string Field { get; set; }

        public string TxtValue { get; set; }
    }
}
