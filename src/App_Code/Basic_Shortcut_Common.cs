/*
 * Removes every shortcut row whose AppID matches the given application and every shortcut template
 * row whose SAppID matches it, sending both deletes to the database through one data context.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Basic_Shortcut
{
    public static class Common
    {
        /// <summary>
        /// 删除关于一个应用程序的设置
        /// </summary>
        /// <param name="applicationID">应用程序标识</param>
        public static void DeleteApplication(Guid applicationID)
        {
            using (Basic_ShortcutDataClassesDataContext dataBase = new Basic_ShortcutDataClassesDataContext())
            {
                dataBase.Basic_Shortcut.DeleteAllOnSubmit(
                    from s in dataBase.Basic_Shortcut where s.AppID.Equals(applicationID) select s);
                dataBase.Basic_ShortcutTemplate.DeleteAllOnSubmit(
                    from s in dataBase.Basic_ShortcutTemplate where s.SAppID.Equals(applicationID) select s);
                // Nothing reaches the database until here, and both queued deletes are sent in
                // this single call.
                dataBase.SubmitChanges();
            }
        }
    }
}
