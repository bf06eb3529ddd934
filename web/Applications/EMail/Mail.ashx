<%@ WebHandler Language="C#" Class="MailHandler" %>
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using Applications.EMail;

/// <summary>
/// 电子邮件：当前用户（Session["MemID"]，须先登录）按 action 发外部邮件、发内部邮件（并存入发件箱）、存草稿、查邮箱用量，
/// 发或删系统通知，或取首页消息中心的一块；附件为文件保存目录下的相对路径；正文为HTML，表单不作请求验证
/// </summary>
public class MailHandler : IHttpHandler, IRequiresSessionState
{
    public void ProcessRequest(HttpContext context)
    {
        if (context.Session["MemID"] == null)
        {
            context.Response.StatusCode = 403;
            return;
        }
        Guid me = (Guid)context.Session["MemID"];
        NameValueCollection f = context.Request.Unvalidated.Form;
        switch (f["action"])
        {
            case "SendInternetMail":
                context.Response.Write(Mail.SendInternetMail(me, f["to"], f["body"], f["title"], int.Parse(f["exigence"]), f["path"]));
                break;
            case "SendInnerMail":
                Guid[] success = new Guid[0], failed = new Guid[0];
                Mail.SendInnerMail(f["to"].Split(';').Select(id => new Guid(id)).ToArray(), me, "", f["title"], f["body"], f["path"], null, ref success, ref failed);
                context.Response.Write(string.Join(";", failed.Select(id => id.ToString()).ToArray()));
                break;
            case "Send":
                string showMsg = "";
                App_Mail_Receive receive = Mail.SaveMailReceive(new App_Mail_Receive() { InceptMembers = f["to"], SendMember = me, SendMemberOrganize = Mail.GetDeptString(me),
                    Title = f["title"], IsNewMail = "", Exigence = 3, Date = DateTime.Now, Body = f["body"] }, f["files"], null, null, ref showMsg, true);
                Mail.SaveMailSend(new App_Mail_Send() { Title = f["title"], SendMember = me, InceptMembers = f["to"], Exigence = 3, MailAddress = "",
                    Date = receive.Date, Body = f["body"], ReceiveID = receive.ID }, f["files"], null, null);
                context.Response.Write(receive.ID);
                break;
            case "SaveMailDraft":
                context.Response.Write(Mail.SaveMailDraft(new App_Mail_Draft() { ID = string.IsNullOrEmpty(f["ID"]) ? Guid.Empty : new Guid(f["ID"]), Title = f["title"],
                    SendMember = me, InceptMembers = f["to"], Exigence = 3, MailAddress = "", Date = DateTime.Now, Body = f["body"] }, f["files"], null, null).ID);
                break;
            case "MailBoxSize":
                context.Response.Write(Mail.GetMemberMailBoxUseSize(me) + ";" + Mail.GetMemberMailBoxMaxSize(me) + ";" + Mail.IsMailBoxFull(me));
                break;
            case "InsertMessage":
                Basic_Messages.Messages.Message message = new Basic_Messages.Messages.Message() { Title = f["title"], Code = f["code"], Caption = f["caption"], URL = f["url"], Type = "", UserID = new Guid(f["user"]) };
                Basic_Messages.Messages.InsertMessage(message);
                context.Response.Write(message.ID);
                break;
            case "DeleteMessage":
                Basic_Messages.Messages.DeleteMessage(new Guid(f["ID"]));
                break;
            case "MessageCenter":
                context.Response.Write(new PlatformManage.HeadPageMagage.MessagesItemObject().GetDataElement(f["title"], 10));
                break;
        }
    }

    public bool IsReusable { get { return false; } }
}
