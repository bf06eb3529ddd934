/*
 * Starts the platform's parts when the application starts. It sets the Initialize flag on the
 * scheduler and on several extension classes, runs the application and style Init methods, and
 * subscribes to Task.Executing. It then forces three static constructors so that their setup
 * happens at startup instead of at first use. From then on, every task that executes inside a web
 * request gets the standard workflow event handlers registered on it.
 */
using System;
using System.Web;

/// <summary>
/// 站点的应用程序类（Global.asax 继承此类）：站点启动时创建平台的各部分并使其运行
/// </summary>
public class Global : HttpApplication
{
    protected void Application_Start(object sender, EventArgs e)
    {
        Basic_JobSchedulers.JobSchedulers.Initialize = true;
        JALSALIA.Extensions.Member.Initialize = true;
        JALSALIA.Extensions.MemberApplication.Initialize = true;
        JALSALIA.Extensions.Dictionary.Initialize = true;
        JALSALIA.Extensions.EventLog.Initialize = true;
        JALSALIA.Extensions.ProgramLibrary.Initialize = true;
        JALSALIA.Extensions.OnLineUsers.Initialize = true;
        PlatformManage.Applications.Init();
        PlatformManage.Style.Init();
        // Task.Executing is accessed through the type, so this handler is attached once per
        // application domain, when Application_Start runs.
        JALSALIA.Workflow.Task.Executing += RegisterWorkflowEvents;
        // RunClassConstructor runs a static constructor only if it has not run yet, so calling it
        // here makes the initialization happen now.
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Applications.InfoCenter.Manage).TypeHandle);
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Applications.ArchivesCenter.Manage).TypeHandle);
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Basic_Messages.Messages).TypeHandle);
    }

    /// <summary>
    /// 为站点请求中执行的每个任务注册标准的运行时事件处理（处理结果写入请求的响应）；
    /// 流程实例的开始与任务的保存由执行任务的流程保存页面（FlowSave）自己的事件处理记录，此处不再注册
    /// </summary>
    private static void RegisterWorkflowEvents(object sender, JALSALIA.Workflow.RuntimeEventArgs e)
    {
        // Tasks that execute with no current request return here and get none of these handlers.
        if (HttpContext.Current == null) return;
        // The sender must be a Task. Any other sender makes this cast throw InvalidCastException.
        JALSALIA.Workflow.Task task = (JALSALIA.Workflow.Task)sender;
        // The completion handler is registered on the task's flow instance; all the other handlers
        // are registered on the task itself.
        JALSALIA.Extensions.Workflow.WfEventLibrary.RegisterFlowInstanceCompletedEvent(task.FlowInstance);
        JALSALIA.Extensions.Workflow.WfEventLibrary.RegisterTaskBackingEvent(task);
        JALSALIA.Extensions.Workflow.WfEventLibrary.RegisterTaskBackedEvent(task);
        JALSALIA.Extensions.Workflow.WfEventLibrary.RegisterTaskForceBackingEvent(task);
        JALSALIA.Extensions.Workflow.WfEventLibrary.RegisterTaskForceBackedEvent(task);
        JALSALIA.Extensions.Workflow.WfEventLibrary.RegisterTaskSavingEvent(task);
        JALSALIA.Extensions.Workflow.WfEventLibrary.RegisterTaskSubmittingEvent(task);
        JALSALIA.Extensions.Workflow.WfEventLibrary.RegisterTaskSubmitedEvent(task);
        JALSALIA.Extensions.Workflow.WfEventLibrary.RegisterTaskCallBackingEvent(task);
        JALSALIA.Extensions.Workflow.WfEventLibrary.RegisterTaskCallBackedEvent(task);
        JALSALIA.Extensions.Workflow.WfEventLibrary.RegisterCustomEvent(task);
    }
}
