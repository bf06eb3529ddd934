<%@ WebHandler Language="C#" Class="Login" %>
using System;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using JALSALIA;
using JALSALIA.Members;

/// <summary>
/// 登录：POST 用户名与密码，使其上线（存入 Session["OnLineUser"]）；回答当前在线用户的姓名（未登录为空）
/// </summary>
public class Login : IHttpHandler, IRequiresSessionState
{
    public void ProcessRequest(HttpContext context)
    {
        if (context.Request.HttpMethod == "POST")
        {
            string userName = context.Request.Form["UserName"];
            Personnel personnel = JALSALIA.Members.Instance.GetRootDept().GetAllChildPersonnels().FirstOrDefault(p => p.UserName == userName);
            if (personnel == null || personnel.Frozen || personnel.Password != context.Request.Form["Password"])
            {
                context.Response.StatusCode = 403;
                return;
            }
            JALSALIA.OnLineUsers.Instance.UserIn(new OnLineUser(personnel));
        }
        OnLineUser user = context.Session["OnLineUser"] as OnLineUser;
        context.Response.Write(user == null ? "" : user.Personnel.Name);
    }

    public bool IsReusable { get { return false; } }
}
