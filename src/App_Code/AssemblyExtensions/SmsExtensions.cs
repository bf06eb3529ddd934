/*
 * Connects the workflow engine with the SMS subsystem in both directions. SendSms writes the task,
 * step, group and user ids into the context's form-parameter XML and queues a text to the
 * receiving user, storing that XML and this class's type with it. Transact takes such a parameter
 * XML back with reply text, rebuilds the task from it, attaches the three handlers and executes
 * the task as a signed submission whose opinion is the reply. The handlers then log, remove or
 * send portal messages, post the context to task-service endpoints read from appSettings, and on
 * completion mark the master data row and may delete the instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Xml.Linq;
using System.Xml.XPath;

using Applications.SMS;

using Basic_Messages;

using JALSALIA;
using JALSALIA.EventLog;
using JALSALIA.Extensions.Workflow;
using JALSALIA.Workflow;

using static Share;

using SMS = Applications.SMS;

namespace JALSALIA.Extensions.Workflow
{
    /// <summary>
    /// Has no fields, so all per-call data travels in the task and the RuntimeContext.
    /// </summary>
    public class WfSms : ITransactSMS
    {
        #region ITransactSMS 成员

        /// <summary>
        /// Edits e.Context.FormParams in place, and each slot is overwritten only when that nested
        /// param element already exists, so absent slots are skipped rather than created.
        /// </summary>
        public void SendSms(RuntimeEventArgs e, HandcraftTask task)
        {
            string taskname = task.FlowInstance.Name;
            string tasktitle = task.Comment;
            XElement tmpConditionParameters = e.Context.FormParams;

            #region 生成参数XML
            // The leading .// matches the first param named id under a param named task at any
            // depth, not only at the root.
            XElement tmpE = tmpConditionParameters.XPathSelectElement(".//param[@name='task']/param[@name='id']");
            if (tmpE != null) tmpE.Value = task.Id.ToString();

            tmpE = tmpConditionParameters.XPathSelectElement(".//param[@name='step']/param[@name='id']");
            if (tmpE != null) tmpE.Value = task.Step.Id.ToString();

            tmpE = tmpConditionParameters.XPathSelectElement(".//param[@name='group']/param[@name='id']");
            if (tmpE != null) tmpE.Value = task.Group.Id.ToString();

            tmpE = tmpConditionParameters.XPathSelectElement(".//param[@name='user']/param[@name='id']");
            if (tmpE != null) tmpE.Value = task.ReceiveUser.Id.ToString();

            tmpE = tmpConditionParameters.XPathSelectElement(".//param[@name='user']/param[@name='name']");

            // Stores the receiving user's OriginalName next to the id filled in just above.
            if (tmpE != null) tmpE.Value = task.ReceiveUser.OriginalName;

            #endregion

            // The phone number is looked up by the receiving user's id, and the queued message
            // expires five days from now, with text made of the instance name, a hyphen and the
            // task comment.
            string sendTel = SMS.Helper.GetTelByMemID(task.ReceiveUser.Id);
            //向接收的消息表插入信息
            SMS.Send.Append(task.SendUser.Id, task.ReceiveUser.Id, sendTel, taskname + "-" + tasktitle, typeof(JALSALIA.Extensions.Workflow.WfSms), tmpConditionParameters.ToString(), DateTime.Now.AddDays(5), "流程 " + task.Flow.Name + "-" + task.Step.Name + "-" + taskname);
        }


        /// <summary>
        /// Parameter must be well-formed XML, since XElement.Parse throws otherwise and nothing
        /// here catches it; the result has State false when no task resolves, or when the task is
        /// already done, and otherwise reports whether Execute threw.
        /// </summary>
        public TaskResult Transact(string enID, string Parameter, string Content)
        {
            //解析
            XElement tmpXE = XElement.Parse(Parameter);
            // The task, user and dispose fields below are all read through this wrapper over the
            // parsed XML.
            FrameworkUtility.FormParam formPara = new FrameworkUtility.FormParam(tmpXE);
            HandcraftTask task = formPara.Task;
            if (task == null)
            {
                return new TaskResult()
                {
                    State = false
                };
            }

            var flow = task.Flow;
            var step = task.Step as HandcraftStep;
            var flowInstance = task.FlowInstance;

            string flowinstanceid = flowInstance == null ? string.Empty : flowInstance.Id.ToString();

            //若不可提交,直接返回true 提示已经提交
            if ((task.Status & TaskStatus.Completed) != 0 || (task.Status & TaskStatus.AlreadySubmit) != 0)
            {
                // Status is a flag set, so either the Completed or the AlreadySubmit bit stops a
                // repeat; a second reply to the same text ends here with State false.
                return new TaskResult()
                {
                    Receiver = task.SendUser.Id,
                    State = false,
                    Sender = task.ReceiveUser.Id
                };
            }


            // DisposeType is fixed to submit, so the switch below always picks
            // FlowInstanceDisposeType.Submit.
            formPara.DisposeType = "submit";
            formPara.HasSign = "1";     //默认签批
            formPara.DisposeContent = Content;//输入处理意见


            var appParam = string.Empty;        //应用程序加随参数 bys
            var conParam = string.Empty;        //应用程序条件参数 tj
            // Removing each handler before adding it keeps it attached at most once when Transact
            // runs again on the same instance or task object, so logs and messages are not
            // doubled.
            flowInstance.Completed -= OnFlowInstanceCompleted;
            flowInstance.Completed += OnFlowInstanceCompleted;
            task.Submitting -= OnTaskSubmitting;
            task.Submitting += OnTaskSubmitting;


            task.Submited -= OnTaskSubmited;       //要先移除事件
            task.Submited += OnTaskSubmited;

            #region 定义运行上下文
            // The context holds everything the three handlers read through e.Context once Execute
            // raises their events.
            var context = new RuntimeContext();
            context.CurrentFlow = flow;
            context.CurrentStep = step;
            context.CurrentTask = task;
            context.CurrentFlowInstance = flowInstance;
            context.CurrentUser = formPara.User;

            var title = flowInstance.Name;
            context.Name = title;
            // SystemSetting makes OnFlowInstanceCompleted defer to the flow's own CompleteDeleted
            // setting.
            context.CompleteDeleted = CompleteDeletedType.SystemSetting;
            // Only the string "1" turns signing on, and it is always "1" here.
            context.HasSign = formPara.HasSign == "1" ? true : false;
            context.Content = formPara.DisposeContent;
            // FormParams is the parsed XML object itself, so the params added below become part of
            // it.
            context.FormParams = tmpXE;

            XElement paramNode = context.FormParams.XPathSelectElement(".//params");

            // When the XML has no params element, the two extra entries are left out; when
            // present, both carry empty CDATA.
            if (paramNode != null)
            {
                paramNode.Add(new XElement("param", new XAttribute("name", "appparameters"), new XCData(appParam)));
                paramNode.Add(new XElement("param", new XAttribute("name", "conditionparameters"), new XCData(conParam)));
            }

            switch (formPara.DisposeType.ToLower())
            {
                case "submit": context.DisposeType = FlowInstanceDisposeType.Submit; break;
                case "save": context.DisposeType = FlowInstanceDisposeType.Save; break;
                case "back": context.DisposeType = FlowInstanceDisposeType.Reject; break;
            }
            #endregion

            // Any exception from Execute is logged and turns into State false instead of reaching
            // the caller.
            bool state = true;
            try
            {
                task.Execute(context);
            }
            catch (Exception er)
            {
                LogUtility.AddNewErrorLog(er);
                state = false;
            }

            // Receiver is the task's sender and Sender its receiver, the reverse direction of the
            // original notification.
            return new TaskResult()
            {
                Receiver = task.SendUser.Id,
                State = state,
                Sender = task.ReceiveUser.Id
            };
        }


        /// <summary>
        /// 增加新的日志,公共方法
        /// </summary>
        /// <param name="Opcode">操作表名</param>
        /// <param name="Info">操作记录</param>
        /// <param name="Type">日志类型</param>
        /// <param name="Title">日志标题</param>
        public static void AddNewLog(string Opcode, string Info, EventLogEntryType Type, string Title, string UserName)
        {
            //写日志 
            EventLog.InsertLog(new Log()
            {
                UserName = UserName,
                Title = Title,
                Computer = HttpContext.Current == null ? Environment.MachineName : HttpContext.Current.Request.ServerVariables["REMOTE_HOST"],
                Data = Info,
                Level = Type,
                Opcode = Opcode,
                TimeCreated = DateTime.Now
            });

        }

        //完成实例时，要删除相对应的记录
        private void OnFlowInstanceCompleted(object sender, RuntimeEventArgs e)
        {
            // Logs the completion under the current user's OriginalName before the cleanup steps
            // that follow.
            string opcode = "完成流程实例";
            AddNewLog(opcode, "完成了名称为[" + e.Context.CurrentFlowInstance.Name + "]的[" + e.Context.CurrentFlow.Name + "]流程实例", EventLogEntryType.Information, "流程运行", e.Context.CurrentUser.OriginalName);

            FrameworkUtility.DeleteWorkflowInstanceMessages(e.Context.CurrentFlowInstance);  //首先删除该实例所对应的消息

            var wfDataSets = WfLibrary.GetWfDataSets(e.Context.CurrentFlow);      //获取数据集
            // Only the first dataset marked IsMaster is updated; when there is none, the row
            // stamping is skipped.
            var masterDataSet = wfDataSets.FirstOrDefault(p => p.IsMaster);

            if (masterDataSet != null)
            {
                // masterDataSet.Connection is used as a connection-string name from the
                // configuration file.
                var conn = System.Configuration.ConfigurationManager.ConnectionStrings[masterDataSet.Connection].ConnectionString;
                // The ? is a positional OleDb placeholder, so the @key name given below does not
                // matter, only its order.
                string text = "select * from " + masterDataSet.DataSet + " where " + masterDataSet.PrimaryKey + " = ?";

                OleDbConnection tConnection = new OleDbConnection(conn);
                OleDbDataAdapter da = new OleDbDataAdapter(text, tConnection);
                // A null result from the key conversion is sent as an empty string.
                da.SelectCommand.Parameters.AddWithValue("@key", FrameworkUtility.ConvertMasterDataSetPrimaryKeyValue(e.Context.CurrentFlow, e.Context.CurrentFlowInstance.Id.ToString()) ?? string.Empty);
                // The builder derives the UPDATE from this SELECT and quotes names in brackets,
                // and it needs the SELECT to return a primary key or unique column.
                OleDbCommandBuilder cb = new OleDbCommandBuilder(da);
                cb.QuotePrefix = "[";
                cb.QuoteSuffix = "]";

                DataSet ds = new DataSet();
                da.Fill(ds);
                DataTable data20130630 = ds.Tables[0];
                // With no matching row nothing is changed, and the Update call below then writes
                // nothing.
                if (data20130630.Rows.Count > 0)
                {
                    DataRow user = data20130630.Rows[0];
                    foreach (DataColumn dataColumn in data20130630.Columns)
                    {
                        // The name test ignores case but the type must be exactly Int32, so a
                        // FLOW_COMPLETED Int32 column gets 1 while an Int16 column of that name is
                        // skipped.
                        if (dataColumn.ColumnName.ToLower() == "flow_completed" && dataColumn.DataType.Name.ToLower() == "Int32".ToLower())
                        {
                            user[dataColumn] = 1;
                        }
                        // Stamps the completion time only on a DateTime column, with the same
                        // case-insensitive name match.
                        if (dataColumn.ColumnName.ToLower() == "flow_completedatetime" && dataColumn.DataType.Name.ToLower() == "DateTime".ToLower())
                        {
                            user[dataColumn] = DateTime.Now;
                        }
                    }
                }
                // Writes back only the modified columns of the modified row.
                da.Update(data20130630);
                tConnection.Close();
            }

            #region 清除数据
            // From Transact the context is always SystemSetting, so the flow's own setting decides
            // whether the instance is deleted.
            if (e.Context.CompleteDeleted == CompleteDeletedType.Delete
                || (e.Context.CompleteDeleted == CompleteDeletedType.SystemSetting && e.Context.CurrentFlow.CompleteDeleted == CompleteDeletedType.Delete))
            {
                //删除目录上传的文件
                string baseDir = IO.GetAbsolutePath(FileSystemUtility.GetBasePath(e.Context.CurrentFlowInstance));
                if (Directory.Exists(baseDir))
                {
                    // Recursive delete removes the instance's uploaded files and subfolders.
                    Directory.Delete(baseDir, true);
                }

                // Remove marks the instance and Update persists the change.
                e.Context.CurrentFlowInstance.Remove(); //删除流程实例
                e.Context.CurrentFlowInstance.Update();//保存修改

                // The flow definition is dropped only when it has no instances left and
                // CanInstanceCount is zero or less.
                if (e.Context.CurrentFlow.Instances.Count <= 0 && e.Context.CurrentFlow.CanInstanceCount <= 0)
                {
                    //删除流程定义
                    WfLibrary.DeleteFlowDesigntime(e.Context.CurrentFlow);
                    // Design-time and runtime definitions are deleted as a pair.
                    WfLibrary.DeleteFlowRuntime(e.Context.CurrentFlow);
                }
            }
            #endregion

        }

        private void OnTaskSubmitting(object sender, RuntimeEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.Context.CurrentStep.OnSubmitBeforeEvent))
            {
                FrameworkUtility.UploadForm(new Uri("http://" + System.Configuration.ConfigurationManager.AppSettings["TaskServiceEngineAddress"] + ":" + System.Configuration.ConfigurationManager.AppSettings["TaskServiceEnginePort"] + "/" + e.Context.CurrentStep.OnSubmitBeforeEvent), e.Context);
            }
        }

        private void OnTaskSubmited(object sender, RuntimeEventArgs e)
        {
            // Clears the messages that this submission has made invalid before new ones are added.
            FrameworkUtility.DeleteInvalidWorkflowInstanceMessages(e.Context.CurrentFlowInstance);

            #region 给下一步的领导发送消息
            StringBuilder strb = new StringBuilder();
            // Only next tasks that are HandcraftTask with the Ready flag get a message; other
            // successors are skipped.
            foreach (var nextTask in e.Context.CurrentTask.Nexts.Select(p => p.Next).OfType<HandcraftTask>().Where(p => (p.Status & TaskStatus.Ready) != 0))
            {
                // Collects receiver names as a semicolon-terminated list for the log entry, such
                // as "A;B;".
                strb.Append(nextTask.ReceiveUser.OriginalName + ";");
                // The URL carries the receiver, flow, step, instance, task and group ids so the
                // link opens that task for submission.
                Messages.Message msg = new Messages.Message
                {
                    Caption = nextTask.Name,
                    Code = nextTask.Id.ToString(),
                    Title = "待办任务",
                    URL = "/PlatformApplications/WfPage/Default.aspx?disposetype=submit&memid=" + nextTask.ReceiveUser.Id.ToString() + "&flowid=" + nextTask.Flow.Id.ToString() + "&stepid=" + nextTask.Step.Id.ToString() + "&instanceid=" + nextTask.FlowInstance.Id.ToString() + "&taskid=" + nextTask.Id.ToString() + "&groupid=" + nextTask.Group.Id.ToString(),
                    UserID = nextTask.ReceiveUser.Id
                };
                Messages.InsertMessage(msg);
            }

            #endregion
            string opcode = "流程实例提交";
            // The log text lists the receivers gathered above, empty when no next task was ready.
            AddNewLog(opcode, "将名称为[" + e.Context.CurrentFlowInstance.Name + "]的[" + e.Context.CurrentFlow.Name + "]流程实例发送给[" + strb.ToString() + "]进行处理", EventLogEntryType.Information, "流程运行", e.Context.CurrentUser.OriginalName);

            if (!string.IsNullOrEmpty(e.Context.CurrentStep.OnSubmitAfterEvent))
            {
                // Posted after the messages and log, using the same address and port settings as
                // the before-submit call.
                FrameworkUtility.UploadForm(new Uri("http://" + System.Configuration.ConfigurationManager.AppSettings["TaskServiceEngineAddress"] + ":" + System.Configuration.ConfigurationManager.AppSettings["TaskServiceEnginePort"] + "/" + e.Context.CurrentStep.OnSubmitAfterEvent), e.Context);
            }

            var handStep = e.Context.CurrentStep as HandcraftStep;
            // Archiving runs only for a HandcraftStep marked Establish, and it posts to a fixed
            // ArchiveExternalDocument endpoint.
            if (handStep != null && handStep.Archive == ArchiveType.Establish)
            {
                //受理归档
                FrameworkUtility.UploadForm(new Uri("http://" + System.Configuration.ConfigurationManager.AppSettings["TaskServiceEngineAddress"] + ":" + System.Configuration.ConfigurationManager.AppSettings["TaskServiceEnginePort"] + "/ArchiveExternalDocument"), e.Context);
            }
        }

        #endregion
    }

}
