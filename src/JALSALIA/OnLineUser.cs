/*
 * Holds one login's state: a new Guid, the personnel record, a per-user hashtable cache and, when
 * a current HTTP request exists, that request's session and client address. OnLineUsers.Instance
 * uses the captured Session to add and clear session entries.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.SessionState;
using JALSALIA.Members;

namespace JALSALIA
{
    /// <summary>在线用户：登录后存于Session["OnLineUser"]，并登记到在线用户列表</summary>
    public class OnLineUser
    {
        public OnLineUser(Personnel personnel)
        {
            this.ID = Guid.NewGuid();
            this.Personnel = personnel;
            this.Cache = new Hashtable();
            // Outside a request HttpContext.Current is null, so Session stays null and no IP is
            // cached; UserIn and UserOut then skip all session writes.
            if (HttpContext.Current != null) this.Session = HttpContext.Current.Session;
            if (HttpContext.Current != null) this.Cache["IP"] = HttpContext.Current.Request.UserHostAddress;
        }

        public Guid ID { get; private set; }
        public Personnel Personnel { get; private set; }
        /// <summary>用户的缓存（如登录IP）</summary>
        public Hashtable Cache { get; private set; }
        internal HttpSessionState Session { get; private set; }
    }
}
