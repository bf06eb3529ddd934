/*
 * Hooks static handlers onto workflow runtime events of flow instances and tasks, then reacts to
 * those events in a web request. The handlers write log entries, keep to-do messages in step with
 * task state, and mark the master data row as completed. Depending on settings, they also delete a
 * finished instance with its files. They run any before or after handlers a step has configured,
 * and they write alert, reload and navigation scripts into the current HTTP response. The handlers
 * depend on HttpContext.Current and its session "memid". Call-back relies on order:
 * OnTaskCallBacking records successor task ids in FormParams, and OnTaskCallBacked later reads
 * them back to delete those tasks' messages.
 */
using Basic_Messages;
using JALSALIA.Common.HierarchyModel;
using JALSALIA.Workflow;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Web;
using System.Xml.Linq;
using System.Text;
using System.Xml.XPath;
using JALSALIA.Dictionary;
using Message = Basic_Messages.Messages.Message;

namespace JALSALIA.Extensions.Workflow
{
    public static class WfEventLibrary
    {
        public static void RegisterFlowInstanceStartedEvent(this FlowInstance thisFlowInstance)
        {
            // A delegate built from the same static method compares equal, so removing first makes
            // registration idempotent: calling this twice still leaves exactly one subscription,
            // and the handler runs once per event.
            thisFlowInstance.Started -= new EventHandler<RuntimeEventArgs>(OnFlowInstanceStarted);
            thisFlowInstance.Started += new EventHandler<RuntimeEventArgs>(OnFlowInstanceStarted);
        }

        public static void RegisterFlowInstanceCompletedEvent(this FlowInstance thisFlowInstance)
        {
            thisFlowInstance.Completed -= new EventHandler<RuntimeEventArgs>(OnFlowInstanceCompleted);
            thisFlowInstance.Completed += new EventHandler<RuntimeEventArgs>(OnFlowInstanceCompleted);
        }

        public static void RegisterTaskBackingEvent(this Task thisTask)
        {
            thisTask.Backing -= new EventHandler<RuntimeEventArgs>(OnTaskBacking);
            thisTask.Backing += new EventHandler<RuntimeEventArgs>(OnTaskBacking);
        }

        public static void RegisterTaskBackedEvent(this Task thisTask)
        {
            thisTask.Backed -= new EventHandler<RuntimeEventArgs>(OnTaskBacked);
            thisTask.Backed += new EventHandler<RuntimeEventArgs>(OnTaskBacked);
        }

        public static void RegisterTaskForceBackingEvent(this Task thisTask)
        {
            thisTask.ForceBacking -= new EventHandler<RuntimeEventArgs>(OnTaskForceBacking);
            thisTask.ForceBacking += new EventHandler<RuntimeEventArgs>(OnTaskForceBacking);
        }

        public static void RegisterTaskForceBackedEvent(this Task thisTask)
        {
            thisTask.ForceBacked -= new EventHandler<RuntimeEventArgs>(OnTaskForceBacked);
            thisTask.ForceBacked += new EventHandler<RuntimeEventArgs>(OnTaskForceBacked);
        }

		public static void RegisterTaskSavingEvent(this Task thisTask)
		{
            thisTask.Saving -= new EventHandler<RuntimeEventArgs>(OnTaskSaving);
            thisTask.Saving += new EventHandler<RuntimeEventArgs>(OnTaskSaving);
		}

        public static void RegisterTaskSavedEvent(this Task thisTask)
        {
            thisTask.Saved -= new EventHandler<RuntimeEventArgs>(OnTaskSaved);
            thisTask.Saved += new EventHandler<RuntimeEventArgs>(OnTaskSaved);
        }

        public static void RegisterTaskSubmittingEvent(this Task thisTask)
        {
            thisTask.Submitting -= new EventHandler<RuntimeEventArgs>(OnTaskSubmitting);
            thisTask.Submitting += new EventHandler<RuntimeEventArgs>(OnTaskSubmitting);
        }

        public static void RegisterTaskSubmitedEvent(this Task thisTask)
        {
            thisTask.Submited -= new EventHandler<RuntimeEventArgs>(OnTaskSubmited);
            thisTask.Submited += new EventHandler<RuntimeEventArgs>(OnTaskSubmited);
        }

        public static void RegisterTaskCallBackingEvent(this Task thisTask)
        {
            thisTask.CallBacking -= new EventHandler<RuntimeEventArgs>(OnTaskCallBacking);
            thisTask.CallBacking += new EventHandler<RuntimeEventArgs>(OnTaskCallBacking);
        }

        public static void RegisterTaskCallBackedEvent(this Task thisTask)
        {
            thisTask.CallBacked -= new EventHandler<RuntimeEventArgs>(OnTaskCallBacked);
            thisTask.CallBacked += new EventHandler<RuntimeEventArgs>(OnTaskCallBacked);
        }

        public static void RegisterCustomEvent(this Task thisTask)
        {//绑定自定义事件
            // The binder is looked up by the task's step id, so every task of one step gets the
            // same custom bindings.
            EventBinder binder = EventBinderFactory.Instance().GetEventBinder(thisTask.Step.Id);

            // A null binder means nothing is bound for this step, and the task keeps only the
            // standard handlers.
            if (null != binder)
            {
                binder.Bind(thisTask);
            }
        }

        private static void OnFlowInstanceStarted(object sender, RuntimeEventArgs e)
        {
            // The message names the instance through e.Context.Name, while the other handlers use
            // CurrentFlowInstance.Name.
            LogUtility.AddNewLog("流程实例开始", "开始了名称为[" + e.Context.Name + "]的[" + e.Context.CurrentFlow.Name + "]流程实例", EventLogEntryType.Information);
        }

        private static void OnFlowInstanceCompleted(object sender, RuntimeEventArgs e)
        {
            LogUtility.AddNewLog("完成流程实例", "完成了名称为[" + e.Context.CurrentFlowInstance.Name + "]的[" + e.Context.CurrentFlow.Name + "]流程实例", EventLogEntryType.Information);

            //删除相关数据
            FrameworkUtility.DeleteWorkflowInstanceMessages(e.Context.CurrentFlowInstance);

            //更新流程实例表
            IEnumerable<WfDataSet> dataSets = WfLibrary.GetWfDataSets(e.Context.CurrentFlow);
            // Only the first data set flagged IsMaster is updated; with no master, the table
            // update is skipped but the deletion check below still runs.
            WfDataSet masterDataSet = dataSets.FirstOrDefault(p => p.IsMaster == true);
            if (null != masterDataSet)
            {
                // Connection is the name of a connectionStrings entry, so the master table can
                // live in any OLE DB source configured there.
                string connectionString = ConfigurationManager.ConnectionStrings[masterDataSet.Connection].ConnectionString;
                // The table and key column names come from the data set definition, and the key
                // value is bound to the positional OLE DB placeholder "?", which OLE DB matches by
                // order, not by name.
                string commandString = "select * from " + masterDataSet.DataSet + " where " + masterDataSet.PrimaryKey + " = ?";
                OleDbConnection conn = new OleDbConnection(connectionString);
                OleDbDataAdapter adap = new OleDbDataAdapter(commandString, conn);
                // The instance id is converted into the master table's key value; a null result is
                // bound as an empty string, which would match no row for most keys.
                adap.SelectCommand.Parameters.AddWithValue("?", FrameworkUtility.ConvertMasterDataSetPrimaryKeyValue(e.Context.CurrentFlow, e.Context.CurrentFlowInstance.Id.ToString()) ?? string.Empty);
                // The command builder derives the UPDATE that adap.Update runs from this select,
                // bracketing table and column names so names with spaces or reserved words still
                // work.
                OleDbCommandBuilder comm = new OleDbCommandBuilder(adap);
                comm.QuotePrefix = "[";
                comm.QuoteSuffix = "]";
                DataSet ds = new DataSet();
                adap.Fill(ds);
                // The single table filled by the select holds the instance's master row, or no
                // rows when the key matched nothing.
                DataTable dt = ds.Tables[0];
                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    foreach (DataColumn dc in dt.Columns)
                    {
                        // Names are compared in lower case and the column type must be Int32; for
                        // example a "Flow_Completed" int column is set to 1, but the same column
                        // stored as another type is left unchanged.
                        if (dc.ColumnName.ToLower() == "flow_completed" && dc.DataType.Name.ToLower() == "int32")
                        {
                            dr[dc] = 1;
                        }
                        // Completion time is local server time, written only when the column's
                        // type is DateTime.
                        if (dc.ColumnName.ToLower() == "flow_completedatetime" && dc.DataType.Name.ToLower() == "datetime")
                        {
                            dr[dc] = DateTime.Now;
                        }
                    }
                }
                // Update writes only modified rows, so with no matching row or no matching columns
                // nothing is sent to the database.
                adap.Update(dt);
                conn.Close();
            }

            //删除已完成的流程实例和运行时流程
            if (e.Context.CompleteDeleted == CompleteDeletedType.Deleted || (e.Context.CompleteDeleted == CompleteDeletedType.ByFlow && e.Context.CurrentFlow.CompleteDeleted == CompleteDeletedType.Deleted))
            {
                // Reached when the context asks for deletion outright, or when it defers (ByFlow)
                // and the flow itself is set to Deleted.
                string physicalPath = Share.IO.GetAbsolutePath(FileSystemUtility.GetBasePath(e.Context.CurrentFlowInstance));
                if (Directory.Exists(physicalPath))
                {
                    // The instance's whole file folder is removed recursively; a missing folder is
                    // skipped instead of throwing.
                    Directory.Delete(physicalPath, true);
                }
                // Remove detaches the instance and Update persists that change; both are needed
                // for the removal to take effect.
                e.Context.CurrentFlowInstance.Remove();
                e.Context.CurrentFlowInstance.Update();
                // The flow definition and its runtime are deleted only when no instances remain
                // and CanInstanceCount is zero or less.
                if (e.Context.CurrentFlow.Instances.Count <= 0 && e.Context.CurrentFlow.CanInstanceCount <= 0)
                {
                    WfLibrary.DeleteFlowDesigntime(e.Context.CurrentFlow);
                    WfLibrary.DeleteFlowRuntime(e.Context.CurrentFlow);
                }
            }
        }

		/// <summary>
		/// Intentionally empty; saving needs no preparation step.
		/// </summary>
		private static void OnTaskSaving(object sender, RuntimeEventArgs e)
		{
		}

        private static void OnTaskSaved(object sender, RuntimeEventArgs e)
        {
            LogUtility.AddNewLog("流程实例保存", "保存了名称为[" + e.Context.CurrentFlowInstance.Name + "]的[" + e.Context.CurrentFlow.Name + "]流程实例", EventLogEntryType.Information);

            //创建待办
            Message[] receiveMessages = Messages.FindMessages(null, e.Context.CurrentTask.Id.ToString(), null, Guid.Empty, null, null, null);
            // The only lookup filter given is the task id as message code, so a save that already
            // has a to-do for this task creates no duplicate.
            if (receiveMessages.Length == 0)
            {
                // The URL carries user, flow, step, instance, task and group ids so the to-do
                // reopens this exact task in submit mode.
                Message message = new Message() { Caption = e.Context.CurrentFlowInstance.Name, Code = e.Context.CurrentTask.Id.ToString(), Title = "待办任务", URL = "/PlatformApplications/WfPage/Default.aspx?disposetype=submit&memid=" + e.Context.CurrentUser.Id.ToString() + "&flowid=" + e.Context.CurrentFlow.Id.ToString() + "&stepid=" + e.Context.CurrentStep.Id.ToString() + "&instanceid=" + e.Context.CurrentFlowInstance.Id.ToString() + "&taskid=" + e.Context.CurrentTask.Id.ToString() + "&groupid=" + e.Context.CurrentTask.Group.Id.ToString(), UserID = e.Context.CurrentUser.Id };
                Messages.InsertMessage(message);
            }
            // The three scripts run in order: confirm the save, reload the top frame, then
            // navigate the grandparent window back to this task's page.
            HttpContext.Current.Response.Write("<script>alert(\"信息：\\n工作已保存。\");</script>");
            HttpContext.Current.Response.Write("<script>top.top.Reload();</script>");
            HttpContext.Current.Response.Write("<script>parent.parent.window.location.href=\"/PlatformApplications/WfPage/Default.aspx?disposetype=submit&memid=" + e.Context.CurrentUser.Id.ToString() + "&flowid=" + e.Context.CurrentFlow.Id.ToString() + "&stepid=" + e.Context.CurrentStep.Id.ToString() + "&instanceid=" + e.Context.CurrentFlowInstance.Id.ToString() + "&taskid=" + e.Context.CurrentTask.Id.ToString() + "&groupid=" + e.Context.CurrentTask.Group.Id.ToString() + "\";</script>");
        }

        private static void OnTaskBacking(object sender, RuntimeEventArgs e)
        {
            // The configured before-back handler runs only when the step names one; an empty value
            // skips it.
            if (!string.IsNullOrEmpty(e.Context.CurrentStep.OnBackBeforeEvent))
            {
                FrameworkUtility.UploadEventHandler(e.Context.CurrentStep.OnBackBeforeEvent, e.Context);
            }
        }

        private static void OnTaskBacked(object sender, RuntimeEventArgs e)
        {
            //删除无效的退回消息
            FrameworkUtility.DeleteInvalidWorkflowInstanceMessages(e.Context.CurrentFlowInstance);

            //创建新的退回消息
            string appendScript = "<script>parent.parent.window.close();</script>";
            // Status is a flag set, so a successor qualifies when either the Receive or Unsubbmit
            // bit is set, e.g. Receive|BackSubmitting passes this filter.
            foreach (HandcraftTask task in e.Context.CurrentTask.Nexts.Select(p => p.Next).OfType<HandcraftTask>().Where(p => (p.Status & TaskStatus.Receive) == TaskStatus.Receive || (p.Status & TaskStatus.Unsubbmit) == TaskStatus.Unsubbmit))
            {
                LogUtility.AddNewLog("流程实例退回", "将名称为[" + e.Context.CurrentFlowInstance.Name + "]的[" + e.Context.CurrentFlow.Name + "]流程实例退回给[" + task.ReceiveUser.OriginalName + "]进行处理", EventLogEntryType.Information);
                Message message = new Message() { Caption = task.Name, Code = task.Id.ToString(), Title = "待办任务", URL = "/PlatformApplications/WfPage/Default.aspx?disposetype=submit&memid=" + task.ReceiveUser.Id.ToString() + "&flowid=" + task.Flow.Id.ToString() + "&stepid=" + task.Step.Id.ToString() + "&instanceid=" + task.FlowInstance.Id.ToString() + "&taskid=" + task.Id.ToString() + "&groupid=" + task.Group.Id.ToString(), UserID = task.ReceiveUser.Id };
                Messages.InsertMessage(message);
                // When the receiver is the user in session "memid" and the task is not
                // back-submitting, the browser opens that task instead of closing; if several
                // tasks match, the last one wins.
                if (task.ReceiveUser.Id.ToString() == Convert.ToString(HttpContext.Current.Session["memid"]) && (task.Status & TaskStatus.BackSubmitting) != TaskStatus.BackSubmitting)
                {
                    // AppParameters is JavaScript-escaped and appended as extra query text; this
                    // link passes userid rather than memid.
                    appendScript = "<script>top.location.href = \"/PlatformApplications/WfPage/Default.aspx?disposetype=submit&flowid=" + task.Flow.Id.ToString() + "&stepid=" + task.Step.Id.ToString() + "&instanceid=" + task.FlowInstance.Id.ToString() + "&taskid=" + task.Id.ToString() + "&groupid=" + task.Group.Id.ToString() + "&userid=" + task.ReceiveUser.Id.ToString() + "&" + HttpUtility.JavaScriptStringEncode(task.AppParameters) + "\";</script>";
                }
            }

            // The after-back handler runs only after the new messages exist, so it sees the
            // updated to-do state.
            if (!string.IsNullOrEmpty(e.Context.CurrentStep.OnBackAfterEvent))
            {
                FrameworkUtility.UploadEventHandler(e.Context.CurrentStep.OnBackAfterEvent, e.Context);
            }

            // The alert and reload are written before appendScript, so the redirect or close
            // happens last.
            HttpContext.Current.Response.Write("<script>alert(\"信息：\\n工作已退回。\");</script>");
            HttpContext.Current.Response.Write("<script>top.top.Reload();</script>");
            HttpContext.Current.Response.Write(appendScript);
        }

        private static void OnTaskForceBacking(object sender, RuntimeEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.Context.CurrentStep.OnBackBeforeEvent))
            {
                // Force back shares the step's ordinary before-back handler.
                FrameworkUtility.UploadEventHandler(e.Context.CurrentStep.OnBackBeforeEvent, e.Context);
            }
        }

        private static void OnTaskForceBacked(object sender, RuntimeEventArgs e)
        {
            //删除无效的退回消息
            FrameworkUtility.DeleteInvalidWorkflowInstanceMessages(e.Context.CurrentFlowInstance);

            //创建新的强制退回消息
            foreach (HandcraftTask task in e.Context.CurrentTask.Nexts.Select(p => p.Next).OfType<HandcraftTask>().Where(p => (p.Status & TaskStatus.Receive) == TaskStatus.Receive || (p.Status & TaskStatus.Unsubbmit) == TaskStatus.Unsubbmit))
            {
                LogUtility.AddNewLog("流程实例强制退回", "将名称为[" + e.Context.CurrentFlowInstance.Name + "]的[" + e.Context.CurrentFlow.Name + "]流程实例强制退回给[" + task.ReceiveUser.OriginalName + "]进行处理", EventLogEntryType.Information);
                Message message = new Message() { Caption = task.Name, Code = task.Id.ToString(), Title = "待办任务", URL = "/PlatformApplications/WfPage/Default.aspx?disposetype=submit&memid=" + task.ReceiveUser.Id.ToString() + "&flowid=" + task.Flow.Id.ToString() + "&stepid=" + task.Step.Id.ToString() + "&instanceid=" + task.FlowInstance.Id.ToString() + "&taskid=" + task.Id.ToString() + "&groupid=" + task.Group.Id.ToString(), UserID = task.ReceiveUser.Id };
                Messages.InsertMessage(message);
            }

            if (!string.IsNullOrEmpty(e.Context.CurrentStep.OnBackAfterEvent))
            {
                FrameworkUtility.UploadEventHandler(e.Context.CurrentStep.OnBackAfterEvent, e.Context);
            }
        }

        private static void OnTaskSubmitting(object sender, RuntimeEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.Context.CurrentStep.OnSubmitBeforeEvent))
            {
                // Runs the step's before-submit handler only when one is configured.
                FrameworkUtility.UploadEventHandler(e.Context.CurrentStep.OnSubmitBeforeEvent, e.Context);
            }
        }

        private static void OnTaskSubmited(object sender, RuntimeEventArgs e)
        {
            //删除无效的提交消息
            FrameworkUtility.DeleteInvalidWorkflowInstanceMessages(e.Context.CurrentFlowInstance);

            //创建新的发送消息
            string appendScript = "<script>parent.parent.window.close();</script>";
            StringBuilder nextTaskUser = new StringBuilder();
            // Only successors with the Receive bit qualify here; unlike a back, Unsubbmit tasks
            // get no to-do on submit.
            foreach (HandcraftTask task in e.Context.CurrentTask.Nexts.Select(p => p.Next).OfType<HandcraftTask>().Where(p => (p.Status & TaskStatus.Receive) == TaskStatus.Receive))
            {
                // Receiver names are joined with a trailing separator, e.g. two receivers give
                // "A;B;".
                nextTaskUser.Append(task.ReceiveUser.OriginalName + ";");
                Message message = new Message() { Caption = task.Name, Code = task.Id.ToString(), Title = "待办任务", URL = "/PlatformApplications/WfPage/Default.aspx?disposetype=submit&memid=" + task.ReceiveUser.Id.ToString() + "&flowid=" + task.Flow.Id.ToString() + "&stepid=" + task.Step.Id.ToString() + "&instanceid=" + task.FlowInstance.Id.ToString() + "&taskid=" + task.Id.ToString() + "&groupid=" + task.Group.Id.ToString(), UserID = task.ReceiveUser.Id };
                Messages.InsertMessage(message);
                if(task.ReceiveUser.Id.ToString() == Convert.ToString(HttpContext.Current.Session["memid"]) && (task.Status & TaskStatus.BackSubmitting) != TaskStatus.BackSubmitting)
                {
                    appendScript = "<script>top.location.href = \"/PlatformApplications/WfPage/Default.aspx?disposetype=submit&flowid=" + task.Flow.Id.ToString() + "&stepid=" + task.Step.Id.ToString() + "&instanceid=" + task.FlowInstance.Id.ToString() + "&taskid=" + task.Id.ToString() + "&groupid=" + task.Group.Id.ToString() + "&userid=" + task.ReceiveUser.Id.ToString() + "&" + HttpUtility.JavaScriptStringEncode(task.AppParameters) + "\";</script>";
                }
            }
            // An empty list means no hand-processed successor received work, which is logged as
            // the instance being finished rather than sent on.
            if (nextTaskUser.Length != 0)
            {
                LogUtility.AddNewLog("流程实例提交", "将名称为[" + e.Context.CurrentFlowInstance.Name + "]的[" + e.Context.CurrentFlow.Name + "]流程实例发送给[" + nextTaskUser.ToString() + "]进行处理", EventLogEntryType.Information);
            }
            else
            {
                LogUtility.AddNewLog("流程实例提交", "将名称为[" + e.Context.CurrentFlowInstance.Name + "]的[" + e.Context.CurrentFlow.Name + "]流程实例处理完成", EventLogEntryType.Information);
            }

            //归档
            HandcraftStep handcraftStep = e.Context.CurrentStep as HandcraftStep;
            // The form can request archiving through a nested step/archive/type param whose value
            // is "1", even when the step itself is not set to archive.
            XElement archiveElement = e.Context.FormParams.XPathSelectElement(".//param[@name='step']/param[@name='archive']/param[@name='type']");
            if ((null != handcraftStep && handcraftStep.Archive == ArchiveType.Archive) || (null != archiveElement && archiveElement.Value.Equals("1")))
            {
                // The archive target comes from the ArchiveExternalDocument app setting; if that
                // key is absent, new Uri throws on the null value.
                FrameworkUtility.UploadForm(new Uri(ConfigurationManager.AppSettings["ArchiveExternalDocument"]), e.Context);
            }

            if (!string.IsNullOrEmpty(e.Context.CurrentStep.OnSubmitAfterEvent))
            {
                // Runs after archiving, so an after-submit handler sees the form already archived.
                FrameworkUtility.UploadEventHandler(e.Context.CurrentStep.OnSubmitAfterEvent, e.Context);
            }

            HttpContext.Current.Response.Write("<script>alert(\"信息：\\n工作已发送。\");</script>");
            HttpContext.Current.Response.Write("<script>top.top.Reload();</script>");
            HttpContext.Current.Response.Write(appendScript);
        }

        private static void OnTaskCallBacking(object sender, RuntimeEventArgs e)
        {
            // Builds a "nexttasks" param with one "taskid" child per hand-processed successor,
            // capturing them before the call-back changes the task chain.
            XElement nextTasksElement = new XElement("param", new XAttribute("name", "nexttasks"));
            foreach (HandcraftTask task in e.Context.CurrentTask.Nexts.Select(p => p.Next).OfType<HandcraftTask>())
            {
                nextTasksElement.Add(new XElement("param", new XAttribute("name", "taskid"), task.Id.ToString()));
            }
            // A missing FormParams is replaced by an empty "params" root so the successor list
            // always has a home.
            if (null == e.Context.FormParams)
            {
                e.Context.FormParams = new XElement("params");
            }
            // OnTaskCallBacked reads these ids back through the same param names, so those names
            // must stay in step in both places.
            e.Context.FormParams.Add(nextTasksElement);
        }

        private static void OnTaskCallBacked(object sender, RuntimeEventArgs e)
        {
            // The log names the task and its flow rather than the instance.
            LogUtility.AddNewLog("收回流程实例", "收回了名称为[" + e.Context.CurrentTask.Name + "]的[" + e.Context.CurrentTask.Flow.Name + "]流程实例", EventLogEntryType.Information);

            //创建待办
            Message[] receiveMessages = Messages.FindMessages(null, e.Context.CurrentTask.Id.ToString(), null, Guid.Empty, null, null, null);
            // As on save, a to-do is added for the recalled task only when none with its id
            // already exists.
            if (receiveMessages.Length == 0)
            {
                Message message = new Message() { Caption = e.Context.CurrentFlowInstance.Name, Code = e.Context.CurrentTask.Id.ToString(), Title = "待办任务", URL = "/PlatformApplications/WfPage/Default.aspx?disposetype=submit&memid=" + e.Context.CurrentUser.Id.ToString() + "&flowid=" + e.Context.CurrentFlow.Id.ToString() + "&stepid=" + e.Context.CurrentStep.Id.ToString() + "&instanceid=" + e.Context.CurrentFlowInstance.Id.ToString() + "&taskid=" + e.Context.CurrentTask.Id.ToString() + "&groupid=" + e.Context.CurrentTask.Group.Id.ToString(), UserID = e.Context.CurrentUser.Id };
                Messages.InsertMessage(message);
            }

            //删除后续任务消息
            if (null != e.Context.FormParams)
            {
                // Deletes the message of every successor recorded during call-backing; with no
                // FormParams or no recorded list, nothing is deleted.
                foreach (XElement taskElement in e.Context.FormParams.XPathSelectElements(".//param[@name='nexttasks']/param[@name='taskid']"))
                {
                    FrameworkUtility.DeleteMessage(taskElement.Value);
                }
            }
        }
    }
}
