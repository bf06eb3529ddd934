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
    }

    protected void Session_Start(object sender, EventArgs e)
    {
    }

    protected void Session_End(object sender, EventArgs e)
    {
    }
}
