/*
 * Keeps the in-memory list of signed-in users in step with member changes. The static constructor
 * hooks the member update and delete events. Edits to personnel are copied onto the matching
 * online users' personnel objects, while freezing or deleting a personnel member signs the
 * matching sessions out through a helper that ignores null. The handlers are attached only once
 * this static class is first touched, for example by reading or writing Initialize, so events
 * raised before then are not seen.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Xml.Linq;
using JALSALIA.Extensions;
using JALSALIA.Members;
using JALSALIA.Workflow;
using System.Web;

namespace JALSALIA.Extensions
{
    /// <summary>
    /// 该接口用于侦测用户密码修改、成员更新事件，并对OnLineUsers进行计算。
    /// </summary>
    public static class OnLineUsers
    {
        /// <summary>
        /// 用于识别当前会话是否已启动。
        /// </summary>
        public static bool Initialize = false;

        /// <summary>
        /// Runs once, before the first access to any static member of this class, so each handler
        /// is added a single time per application domain.
        /// </summary>
        static OnLineUsers()
        {
            Member.OnDelete += new Member.DeleteEventHandler(Member_OnDelete);
            Member.OnUpdate += new Member.UpdateEventHandler(Member_OnUpdate);
        }


        /// <summary>
        /// 成员更新事件处理
        /// </summary>
        static void Member_OnUpdate(object sender, Member.UpdateEventArgs e)
        {

            // Every other update action is ignored by this handler.
            if (e.UpdateAction == Member.UpdateAction.Edit || e.UpdateAction == Member.UpdateAction.Freezed) //编辑成员或者冻结用户。
            {
                Personnel[] tmpPersonnels = (from m in e.Member
                                             where m.Type == MemberType.Personnel
                                             select (Personnel)m).ToArray();
                // Only personnel entries matter here, so a batch without any of them ends at this
                // point.
                if (tmpPersonnels.Length == 0) return;
                // For a freeze, only the first personnel entry's Frozen flag is checked. If it is
                // false the whole batch is skipped, so a batch whose first member is being
                // unfrozen signs no one out.
                if (e.UpdateAction == Member.UpdateAction.Freezed && tmpPersonnels[0].Frozen == false) return;

                foreach (OnLineUser tmpLU in (from u in JALSALIA.OnLineUsers.Instance.GetOnLineUsers()
                                              where tmpPersonnels.Contains(u.Personnel)  
                                              select u))
                {
                    if (e.UpdateAction == Member.UpdateAction.Edit)  //编辑才更新，冻结则下线。
                    {
                        // Uses the same Equals test that selected tmpLU through Contains, so the
                        // edited entry for this online user is found.
                        Personnel tmpP = (from p in tmpPersonnels
                                          where p.Equals(tmpLU.Personnel)
                                          select p).FirstOrDefault();
                        // Only these five fields are copied onto the cached object; every other
                        // property of the online personnel keeps its old value.
                        tmpLU.Personnel.Explain = tmpP.Explain;
                        tmpLU.Personnel.Frozen = tmpP.Frozen;
                        tmpLU.Personnel.Name = tmpP.Name;
                        tmpLU.Personnel.Password = tmpP.Password;
                        tmpLU.Personnel.UserName = tmpP.UserName;
                    }
                    else
                    {
                        UserOut(tmpLU);
                    }
                }
            }
        }

        /// <summary>
        /// 成员删除事件处理
        /// </summary>
        static void Member_OnDelete(object sender, Member.DeleteEventArgs e)
        {
            if (e.Member.Name.LocalName == MemberType.Personnel.ToString())
            {
                // The deleted member arrives as XML. Its ID attribute is compared as text with
                // each online user's ID, and FirstOrDefault yields null when that person is not
                // signed in.
                UserOut((from u in JALSALIA.OnLineUsers.Instance.GetOnLineUsers() where (((MemberCommon)u.Personnel).ID.ToString()).Equals(e.Member.Attribute("ID").Value) select u).FirstOrDefault());
            }
        }

        private static void UserOut(OnLineUser user)
        {
            if (user != null) //若会话已被关闭则无需执行删除。
            {
                JALSALIA.OnLineUsers.Instance.UserOut(user);
            }
        }
    }
}
