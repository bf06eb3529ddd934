/*
 * Handles the after-send step event by passing the parameter straight to AfterBackProcess.Execute
 * and returning its result.
 */
using System.Xml.Linq;

/// <summary>
/// 步骤事件 exec://AfterSend：发送后更新行政审批的办理进度，与退回后（exec://AfterBack）的更新相同
/// </summary>
public class AfterSendProcess
{
    public static bool Execute(XElement param)
    {
        return AfterBackProcess.Execute(param);
    }
}
