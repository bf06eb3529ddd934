/*
 * Handles an incoming SMS by reading two IDs from a semicolon-separated Parameter and returns
 * success only when the first ID names a personnel member.
 */
using System;
using JALSALIA;
using JALSALIA.Members;
using Members = JALSALIA.Members;

namespace Applications.SMS
{
    /// <summary>
    /// 传授接收短信的方法，传入的参数为发送人和参数约定的任务名;
    /// 这是最简单的方式
    /// </summary>
    public class TaskSimple : ITransactSMS
    {
        #region ITransactSMS member
        //------------------------------------------------------------------------
        public TaskResult Transact(string enID, string Parameter, string Content)
        {

            TaskResult tr = new TaskResult();

            tr.Receiver = Share.ID.Empty;
            tr.State = false;
            tr.Sender = Share.ID.Empty;

            // Empty pieces are dropped, so "a;;b" gives two parts. Anything past the second part
            // is ignored, and fewer than two parts returns the failed result. A null Parameter
            // throws here.
            string[] s = Parameter.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            if (s.Length < 2)
                return tr;

            Guid mID = Share.ID.GetIdByString(s[0]);
            //接收人
            Guid receiveID = Share.ID.GetIdByString(s[1]);

            //取得发送人
            MemberCommon mc = Members.Instance.GetMember(mID);
            // An unknown member ends with the failed result and empty IDs.
            if (mc == null) return tr;

            // For any other member type the result stays failed with empty IDs.
            if (mc.Type == MemberType.Personnel)
            {
                // The member found from the first ID becomes Receiver, and the second ID is placed
                // in Sender.
                tr.Receiver = mc.ID;
                tr.Sender = receiveID;

                tr.State = true;
            }

            return tr;
        }
        #endregion
    }
}
