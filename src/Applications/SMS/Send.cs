/*
 * Queues text messages in an outbox table and deletes queued ones by their tag. The overloads fill
 * in defaults (current time, empty code, no task) and all funnel into the ten-argument Append.
 * That method opens one data context and, when a task type is given, first inserts a task row with
 * a random ID, retrying on duplicate keys. It then inserts the outbox row carrying that task ID.
 * Remove deletes outbox rows with a given code, together with the task rows they point to, in a
 * single submit.
 */
using System;
using System.Linq;
using System.Security.Cryptography;

namespace Applications.SMS
{
    /// <summary>
    /// 发送短信
    /// </summary>
    public static class Send
    {
        /// <summary>
        /// Behaves like the five-argument overload with the current time and an empty code, so it
        /// returns false when the receiver has no phone number.
        /// </summary>
        public static bool Append(Guid Sender, Guid Receiver, string Content)
        {
            return Append(Sender, Receiver, Content, DateTime.Now, string.Empty);
        }

        /// <summary>
        /// 待发送的手机短信加入发件箱
        /// </summary>
        /// <param name="Sender">发送人</param>
        /// <param name="Receiver">接收人</param> 
        /// <param name="Content">短信内容</param>
        /// <param name="sendDate">发送时间</param>
        /// <param name="code">记录标记</param>
        /// <returns>短信是否添加成功</returns>
        public static bool Append(Guid Sender, Guid Receiver, string Content, DateTime sendDate, string code)
        {
            //获取手机号码
            string receiverTel = Helper.GetTelByMemID(Receiver);
            // A null or empty number means nothing is queued and the caller gets false.
            if (string.IsNullOrEmpty(receiverTel))
            {
                return false;
            }
            Append(Sender, Receiver, receiverTel, Content, sendDate, code);
            // The void overload reports no result, so reaching this line always yields true.
            return true;
        }

        /// <summary>
        /// 待发送的手机短信加入发件箱
        /// </summary>
        /// <param name="Sender">发送人</param>
        /// <param name="Receiver">接收人</param>
        /// <param name="ReceiverTel">接收人手机号</param>
        /// <param name="Content">短信内容</param>
        public static void Append(Guid Sender, Guid Receiver, string ReceiverTel, string Content)
        {
            Append(Sender, Receiver, ReceiverTel, Content, DateTime.Now, string.Empty);
        }

        /// <summary>
        /// 待发送的手机短信加入发件箱
        /// </summary>
        /// <param name="Sender">发送人</param>
        /// <param name="Receiver">接收人</param>
        /// <param name="ReceiverTel">接收人手机号</param>
        /// <param name="Content">短信内容</param>
        /// <param name="sendDate">发送时间</param>
        /// <param name="code">记录标记</param>
        public static void Append(Guid Sender, Guid Receiver, string ReceiverTel, string Content, DateTime sendDate, string code)
        {
            // A null task type makes the final overload skip task creation, so the outbox row gets
            // an empty TaskID.
            Append(Sender, Receiver, ReceiverTel, Content, sendDate, code, null, string.Empty, DateTime.Now, string.Empty);
        }
        /// <summary>
        /// 待发送的手机短信加入发件箱
        /// </summary>
        /// <param name="Sender">发送人</param>
        /// <param name="Receiver">接收人</param>
        /// <param name="ReceiverTel">接收人手机号</param>
        /// <param name="Content">短信内容</param>
        /// <param name="taskType">待发送短信激协管理 类型</param>
        /// <param name="taskParameter">待发送短信激协管理 参数</param>
        /// <param name="taskDisabledDate">待发送短信激协管理 失效时间</param>
        /// <param name="taskDescribe">待发送短信激协管理 描述</param>
        /// <returns>短信激协管理编号</returns>
        public static string Append(Guid Sender, Guid Receiver, string ReceiverTel, string Content,
            Type taskType, string taskParameter, DateTime taskDisabledDate, string taskDescribe)
        {
            // Returns the generated task ID, or an empty string when taskType is null.
            return Append(Sender, Receiver, ReceiverTel, Content, DateTime.Now, string.Empty, taskType, taskParameter, taskDisabledDate, taskDescribe);
        }

        /// <summary>
        /// 待发送的手机短信加入发件箱
        /// </summary>
        /// <param name="Sender">发送人</param>
        /// <param name="Receiver">接收人</param>
        /// <param name="ReceiverTel">接收人手机号</param>
        /// <param name="Content">短信内容</param>
        /// <param name="sendDate">发送时间</param>
        /// <param name="code">记录标记</param>
        /// <param name="taskType">待发送短信激协管理 类型</param>
        /// <param name="taskParameter">待发送短信激协管理 参数</param>
        /// <param name="taskDisabledDate">待发送短信激协管理 失效时间</param>
        /// <param name="taskDescribe">待发送短信激协管理 描述</param>
        /// <returns>短信激协管理编号</returns>
        public static string Append(Guid Sender, Guid Receiver, string ReceiverTel, string Content, DateTime sendDate, string code,
            Type taskType, string taskParameter, DateTime taskDisabledDate, string taskDescribe)
        {
            // The task row is submitted on its own before the outbox row is built, so its final ID
            // is known and can be copied into the outbox row.
            using (DataClassesDataContext _DB = new DataClassesDataContext())
            {
                string taskId = string.Empty;
                // 保存待发送短信激协管理对象
                if (taskType != null)
                {
                    // Next's upper bound is exclusive, so candidate IDs run from TaskIDMinNumber
                    // to TaskIDMaxNumber minus one.
                    Random rd = new Random();
                    APP_SMS_Task t = new APP_SMS_Task();
                    // The row is registered once; on a retry, SubmitChanges sends the same pending
                    // insert again with the newly drawn ID.
                    _DB.APP_SMS_Task.InsertOnSubmit(t);
                    t.DisabledDate = taskDisabledDate;
                    t.Parameter = taskParameter;
                    t.Describe = taskDescribe;
                    t.Type = taskType.ToString();
                    while (true)
                    {
                        // Each pass draws a fresh ID; for example, bounds 1000 and 10000 give a
                        // four-digit string.
                        t.ID = rd.Next(Manage.channelInterface.TaskIDMinNumber, Manage.channelInterface.TaskIDMaxNumber).ToString();
                        try
                        {
                            _DB.SubmitChanges();
                        }
                        catch (System.Data.SqlClient.SqlException ex) //若主键存在则重新生成
                        {
                            // SQL Server errors 2627 and 2601 are unique constraint and unique
                            // index violations, which loop back for another ID. Any other SQL
                            // error propagates, and the loop ends only after a successful insert.
                            if (ex.Number == 2627 || ex.Number == 2601) continue;
                            throw;
                        }
                        break;
                    }
                    taskId = t.ID;
                }
                // 保存待发送短信对象
                APP_SMS_OutBox o = new APP_SMS_OutBox();
                o.Content = Content;
                o.CreateDate = DateTime.Now;
                o.TaskID = taskId;
                o.ID = Share.ID.NewID();
                o.Receiver = Receiver;
                o.ReceiverTel = ReceiverTel;
                o.Sender = Sender;
                // A null code is stored as an empty string, and Remove refuses empty codes, so
                // untagged rows are never removed through it.
                o.Code = string.IsNullOrEmpty(code) ? string.Empty : code;
                o.SendDate = sendDate;
                _DB.APP_SMS_OutBox.InsertOnSubmit(o);
                // This is a second submit, separate from the task insert, so the task row is
                // already saved when it runs.
                _DB.SubmitChanges();
                return taskId;
            }
        }

        /// <summary>
        /// 清理 未发送的 短信记录
        /// </summary>
        /// <param name="code">未发送的 短信记录 标记</param>
        public static void Remove(string code)
        {
            // A null or empty code returns without touching the database.
            if (string.IsNullOrEmpty(code)) return;
            using (DataClassesDataContext _DB = new DataClassesDataContext())
            {
                // The query is materialized so the same rows can supply the task IDs and then be
                // deleted.
                APP_SMS_OutBox[] arrST = _DB.APP_SMS_OutBox.Where(o => o.Code == code).ToArray();
                // 清除后台计划任务
                string[] tmpTaskList = arrST.Where(o => !string.IsNullOrEmpty(o.TaskID)).Select(o => o.TaskID).ToArray();
                // Contains over the local array is translated into a SQL IN list, and an empty
                // array deletes no task rows.
                _DB.APP_SMS_Task.DeleteAllOnSubmit(_DB.APP_SMS_Task.Where(t => tmpTaskList.Contains(t.ID)));
                // 待发送的短信
                _DB.APP_SMS_OutBox.DeleteAllOnSubmit(arrST);
                // A single submit sends both the task deletions and the outbox deletions.
                _DB.SubmitChanges();
            }
        }
    }
}
