/*
 * Keeps the SMS tables in step with the channel configured under the "SMSChannel" section. SendSMS
 * pushes due outbox rows through channelInterface and moves each row to the sent box or the failed
 * box. ReceivSMS pulls incoming messages and files them in the inbox. ClearDisabledTask deletes
 * expired tasks. Messages refer to a task row by ID; that row supplies the description copied into
 * box records, and it is deleted on a failed send or a handled reply. Each message is committed
 * with its own SubmitChanges, so if processing stops part-way, the earlier messages are already
 * moved.
 */
using System;
using System.Linq;
using JALSALIA.Extensions;
using static Share;
using System.Configuration;

namespace Applications.SMS
{
    public static class Manage
    {
        /// <summary>
        /// 清除无效的任务
        /// </summary>
        public static void ClearDisabledTask()
        {
            using (DataClassesDataContext conn = new DataClassesDataContext())
            {
                // Removes every task whose DisabledDate is earlier than the current time; a null
                // DisabledDate does not satisfy the comparison, so such tasks stay.
                conn.APP_SMS_Task.DeleteAllOnSubmit(conn.APP_SMS_Task.Where(t => t.DisabledDate < DateTime.Now));
                conn.SubmitChanges();
            }
        }

        /// <summary>
        /// 发送短信
        /// </summary>
        public static void SendSMS()
        {
            using (DataClassesDataContext conn = new DataClassesDataContext())
            {
                // Rows due now or earlier are read into an array first, so deleting them inside
                // the loop does not disturb the enumeration.
                APP_SMS_OutBox[] outBox = conn.APP_SMS_OutBox.Where(o => o.SendDate <= DateTime.Now).ToArray();
                int sendResult;
                APP_SMS_SendedOutBox sendedBox;
                APP_SMS_BadOutBox badOutBox;
                APP_SMS_Task task;
                Message sendMsg;
                foreach (APP_SMS_OutBox tmpOB in outBox)
                {
                    sendMsg = new Message();
                    sendMsg.content = tmpOB.Content;
                    sendMsg.mobile = tmpOB.ReceiverTel;
                    sendMsg.taskId = tmpOB.TaskID;
                    // The raw return code is kept so the failed branch can store it, while
                    // IsSendSuccess alone decides which branch applies.
                    sendResult = channelInterface.Send(sendMsg);
                    if (channelInterface.IsSendSuccess(sendResult))       // 发送成功
                    {
                        sendedBox = new APP_SMS_SendedOutBox();
                        sendedBox.CompleteDate = DateTime.Now;
                        sendedBox.Content = tmpOB.Content;
                        sendedBox.ID = ID.NewID();
                        sendedBox.Receiver = tmpOB.Receiver;
                        sendedBox.ReceiverTel = tmpOB.ReceiverTel;
                        sendedBox.Sender = tmpOB.Sender;
                        // Counts the parts the content splits into at 70 characters each: 70
                        // characters give 1, 71 give 2, and empty content gives 0.
                        sendedBox.SplitCount = (int)Math.Ceiling(tmpOB.Content.Length / (decimal)70);    // 拆分后的条数
                        sendedBox.TaskDescribe = conn.APP_SMS_Task.Where(t => t.ID.Equals(tmpOB.TaskID)).Select(t => t.Describe).FirstOrDefault();     // 任务说明
                        // FirstOrDefault yields null when no task has this ID or its Describe is
                        // null, and an empty string is stored instead.
                        if (sendedBox.TaskDescribe == null) sendedBox.TaskDescribe = string.Empty;
                        conn.APP_SMS_SendedOutBox.InsertOnSubmit(sendedBox);
                    }
                    else    // 发送失败，移动到发送失败箱
                    {
                        badOutBox = new APP_SMS_BadOutBox();
                        badOutBox.CompleteDate = DateTime.Now;
                        badOutBox.Content = tmpOB.Content;
                        badOutBox.ID = ID.NewID();
                        badOutBox.Receiver = tmpOB.Receiver;
                        badOutBox.ReceiverTel = tmpOB.ReceiverTel;
                        badOutBox.Sender = tmpOB.Sender;
                        badOutBox.Return = sendResult;      // 返回值
                        // On failure the whole task row is loaded, so its description can be
                        // recorded and the row itself deleted.
                        task = conn.APP_SMS_Task.Where(t => t.ID.Equals(tmpOB.TaskID)).FirstOrDefault();
                        if (task == null) badOutBox.TaskDescribe = string.Empty;
                        else
                        {
                            badOutBox.TaskDescribe = task.Describe;
                            conn.APP_SMS_Task.DeleteOnSubmit(task);
                        }
                        conn.APP_SMS_BadOutBox.InsertOnSubmit(badOutBox);
                    }
                    // The outbox row is removed in both branches, and submitting per message
                    // commits this message's move before the next one is sent.
                    conn.APP_SMS_OutBox.DeleteOnSubmit(tmpOB);
                    conn.SubmitChanges();
                }
            }
        }

        /// <summary>
        /// 接收短信
        /// </summary>
        public static void ReceivSMS()
        {
            // Receive may return null or an empty array, and in both cases no database connection
            // is opened.
            Message[] rSMS = channelInterface.Receive();
            if (rSMS != null && rSMS.Length > 0)
            {
                using (DataClassesDataContext conn = new DataClassesDataContext())
                {
                    APP_SMS_Task task;
                    Guid receiver, sender;
                    string describe;
                    bool state;
                    ITransactSMS ITS;
                    TaskResult tr;
                    APP_SMS_InBox inbox;
                    foreach (Message o in rSMS)
                    {
                        task = conn.APP_SMS_Task.Where(t => t.ID.Equals(o.taskId)).FirstOrDefault();
                        receiver = ID.Empty;
                        sender = ID.Empty;
                        describe = string.Empty;
                        // Defaults for a message with no task or no usable handler: empty IDs,
                        // empty description and a state of true.
                        state = true;
                        if (task != null)
                        {
                            ITS = null;
                            try      // 查看任务子类是否生成了接口子类实例
                            {
                                // The task's Type is turned into an instance; if creation throws
                                // or the result is not an ITransactSMS, ITS stays null and the
                                // task row is left in place.
                                ITS = task.Type.CreateTypeInstance() as ITransactSMS;
                            }
                            catch { }
                            if (ITS != null)
                            {
                                // The handler gets the task ID, its stored Parameter and the reply
                                // text, and decides sender, receiver and state; the task is then
                                // deleted, so it handles only one reply.
                                tr = ITS.Transact(task.ID, task.Parameter, o.content);
                                receiver = tr.Receiver;
                                sender = tr.Sender;
                                state = tr.State;
                                describe = task.Describe;
                                conn.APP_SMS_Task.DeleteOnSubmit(task);
                            }
                        }
                        inbox = new APP_SMS_InBox();
                        inbox.Content = o.content;
                        inbox.ID = ID.NewID();
                        inbox.ReceivDate = DateTime.Now;
                        inbox.Sender = sender;
                        inbox.SenderTel = o.mobile;
                        inbox.Receiver = receiver;
                        inbox.TaskDescribe = describe;
                        inbox.TaskState = state;
                        conn.APP_SMS_InBox.InsertOnSubmit(inbox);
                        conn.SubmitChanges();
                    }
                }
            }
        }

        /// <summary>
        /// 与短信猫服务器交互的通道
        /// </summary>
        public static ChannelInterface channelInterface = ConfigurationManager.GetSection("SMSChannel") as ChannelInterface;
    }
}
