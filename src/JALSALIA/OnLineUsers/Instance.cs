/*
 * Keeps the process-wide list of online users and mirrors each login into that user's session.
 * UserIn adds the user and writes three session keys; UserOut removes the user and two of those
 * keys. Every read or change of the list happens under a lock on the list itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JALSALIA.OnLineUsers
{
    /// <summary>在线用户列表</summary>
    public static class Instance
    {
        static List<OnLineUser> _OnLineUsers = new List<OnLineUser>();

        /// <summary>当前在线用户（副本，可在遍历中下线）</summary>
        public static IEnumerable<OnLineUser> GetOnLineUsers()
        {
            lock (_OnLineUsers) return _OnLineUsers.ToArray();
        }

        /// <summary>用户上线：登记并存入其会话（Session["OnLineUser"]，其ID存于Session["MemID"]，站点主题（其CSS与Images）的路径存于Session["ThemePath"]）</summary>
        public static void UserIn(OnLineUser user)
        {
            // Only the list change is locked; the session writes after it run outside the lock.
            // List.Add does not check for duplicates, so two UserIn calls for one user leave two
            // entries, and a single UserOut removes only the first.
            lock (_OnLineUsers) _OnLineUsers.Add(user);
            if (user.Session != null) user.Session["OnLineUser"] = user;
            if (user.Session != null) user.Session["MemID"] = user.Personnel.ID;
            if (user.Session != null) user.Session["ThemePath"] = "/Themes/Default";
        }

        /// <summary>用户下线：从列表和其会话中除去</summary>
        public static void UserOut(OnLineUser user)
        {
            lock (_OnLineUsers) _OnLineUsers.Remove(user);
            // ThemePath is not removed here, so it stays in the session after the user goes
            // offline.
            if (user.Session != null) user.Session.Remove("OnLineUser");
            if (user.Session != null) user.Session.Remove("MemID");
        }
    }
}
