/*
 * Saves a workflow form post and then runs the current task. The request's sys_params XML becomes
 * a FormParam. The master table row is written through ADODB in two passes: first the plain form
 * fields, then attachment, HTML-editor and Office fields once the instance's file folder is known.
 * Data-grid child rows are saved through OleDb, after which the flow instance and the task get
 * their event handlers and are executed with a RuntimeContext. The thread-static ctx must be set
 * by ProcessRequest before setOtherTables runs, because that method reads the request only through
 * it.
 */
namespace JALSALIA.Extensions.Workflow {
    using System;
    using System.Web;
    using System.Data;
    using System.Linq;
    using System.Xml.Linq;
    using System.Diagnostics;
    using ADODB;
    using System.Xml.XPath;
    using System.Text.RegularExpressions;
    using System.Configuration;
    using System.Collections.Generic;
    using System.Data.OleDb;
    using JALSALIA.Workflow;
    using JALSALIA.Common.HierarchyModel;
    using FormParam = FrameworkUtility.FormParam;
    using Message = Basic_Messages.Messages.Message;

    //流程保存公共页面 JALSALIA.Extensions.Workflow.FlowSave.ProcessRequest(this.Context);

    public static class FlowSave  {
        /// <summary>
        /// Per-thread copy of the request context. ProcessRequest sets it, and setOtherTables and
        /// the upload-file query read posted values through it.
        /// </summary>
        [ThreadStatic]
        static HttpContext ctx = null;

        /// <summary>
        /// Returns the executed task's id as a string, or an empty string when processing stops
        /// early. The response body gets either a script alert, or the instance id followed by
        /// "&lt;br/&gt;" and possibly an alert if execution fails.
        /// </summary>
        public static string  ProcessRequest(HttpContext context) { 
            // Expires 0, buffering and Clear make the body hold only what this method writes, so
            // the caller can read the instance id or the alert script without stray output.
            context.Response.Expires = 0;
            context.Response.Buffer = true;
            context.Response.Clear();
            context.Response.ContentType = "text/plain";

            // This must come before setOtherTables is reached, since that method reads grid data
            // from ctx, not from its parameters.
            ctx = context;
            // sys_params must be well-formed XML or Parse throws here. The same element later
            // becomes rc.FormParams and has the app and condition parameters appended to it.
            XElement SysParam = XElement.Parse(context.Request["sys_params"]);

            FormParam param = new FormParam(SysParam);
            Flow flow = param.Flow;
            HandcraftStep step = (HandcraftStep)param.Step;
            FlowInstance flowInstance = param.FlowInstance;
            // Left empty when the post has no instance yet; it is filled later from the master
            // row's primary key.
            string flowInstanceId = (flowInstance != null) ? ((Node)flowInstance).Id.ToString() : string.Empty;
            HandcraftTask task = (HandcraftTask)param.Task;
            // Status is a flag set, so each policy bit is tested with a mask. When either the
            // 一人处理即可 or the 多数人处理即可 bit is set, the alert is written,
            // parent.parent.showSending("") resets the sending indicator, and Response.End stops
            // the request before any data is written.
            if (task != null && ((((task.Status & TaskStatus.一人处理即可) == TaskStatus.一人处理即可) || ((task.Status & TaskStatus.多数人处理即可) == TaskStatus.多数人处理即可)))) {
                context.Response.Write("<script>alert(\"信息：\\n因为该步骤的处理策略是[一人处理即可]或[多数人处理即可]，而与你同时处理该步骤的其他人先于你处理完成，你的处理将不被系统保存，流程执行过程终止。\\n如果有疑问，请与系统管理员联系。\");parent.parent.showSending(\"\");</script>");
                context.Response.End();
                return string.Empty;
            }

            // The form's master data set; its Fields list drives both write passes and the
            // attachment queries below.
            FormParam.FormDataSet dataset = param.DataSets.FirstOrDefault(p => p.IsMaster);
            WfDataSet wfDataSet = WfLibrary.GetWfDataSets(flow).FirstOrDefault(p => p.IsMaster);
            // Connection, table name and primary key are all required, because the config lookup
            // and both SELECT statements are built from them.
            if (wfDataSet == null || string.IsNullOrEmpty(wfDataSet.Connection) || string.IsNullOrEmpty(wfDataSet.DataSet) || string.IsNullOrEmpty(wfDataSet.PrimaryKey)) {
                context.Response.Write("<script>alert(\"信息：\\n参数不够，流程执行过程终止。\\n如果有疑问，请与系统管理员联系。\");parent.parent.showSending(\"\");</script>");
                context.Response.End();
                return string.Empty;
            }
            // The master key value is posted in a request field named after the primary key
            // column.
            string strMasterPrimaryKey = context.Request[wfDataSet.PrimaryKey];

            param.HasSign = !string.IsNullOrEmpty(context.Request["sys_hassign"]) ? context.Request["sys_hassign"] : string.Empty;
            string ideas = !string.IsNullOrEmpty(context.Request["sys_stepidea"]) ? context.Request["sys_stepidea"] : "";
            string disposeContent = !string.IsNullOrEmpty(context.Request["sys_disposecontent"]) ? context.Request["sys_disposecontent"] : "";

            // Joins the opinion and the content with a bar. For example, ideas "ok" and content
            // "done" give "ok|done", while an empty ideas leaves just "done".
            param.DisposeContent = (string.IsNullOrEmpty(ideas) ? disposeContent : ideas + "|" + disposeContent);
            // Comma-separated names of fields bound to data grids. Those fields are skipped in
            // both master passes and saved row by row through setOtherTables instead.
            string sys_datagrid = !string.IsNullOrEmpty(context.Request["sys_datagrid"]) ? context.Request["sys_datagrid"] : string.Empty;

            string sys_appParameters = !string.IsNullOrEmpty(context.Request["sys_appparameters"]) ? context.Request["sys_appparameters"] : string.Empty;
            string sys_conditionParameters = !string.IsNullOrEmpty(context.Request["sys_conditionparameters"]) ? context.Request["sys_conditionparameters"] : string.Empty;

            // The named connection string is used for the ADODB connection here and again for the
            // OleDb connection used for grid rows.
            string connectionString = ConfigurationManager.ConnectionStrings[wfDataSet.Connection].ConnectionString;
            ADODB.Connection connection = new ADODB.Connection();
            connection.Open(connectionString,string.Empty,string.Empty,-1);
            ADODB.Recordset recordsetMaster = new Recordset();
            // The key is converted by ConvertMasterDataSetPrimaryKeyValue and then passed through
            // EscapeSqlValue so a quote cannot end the literal early. The keyset cursor with
            // optimistic locking lets the same recordset take AddNew or Update.
            string strMainSql = "select * from " + wfDataSet.DataSet + " where " + wfDataSet.PrimaryKey + " = '" + EscapeSqlValue(FrameworkUtility.ConvertMasterDataSetPrimaryKeyValue(flow, strMasterPrimaryKey)) + "'";
            recordsetMaster.Open(strMainSql, connection, CursorTypeEnum.adOpenKeyset, LockTypeEnum.adLockOptimistic, (int)CommandTypeEnum.adCmdUnknown);

            // These are parallel lists: the name at index i goes with the value at index i, and
            // both are passed as arrays to AddNew or Update.
            List<object> fieldsList = new List<object>();
            List<object> fieldsValueList = new List<object>();

            foreach (FormParam.FormDataSet.FormField field in dataset.Fields) {
                // A field is written only when it is not the key, the column exists in the
                // recordset, the request carries it (even as an empty string) and it is not a grid
                // field. Leaving out the key means an update never changes the row's identity.
                if (field.IsPrimaryKey == false && FrameworkUtility.AdoFieldExists(recordsetMaster, field.Name) && context.Request[field.Name] != null && IsDataGridStatusBindField(sys_datagrid,field.Name.ToLower()) == false) {
                    switch (field.DataType.ToLower()) {
                        // A non-empty guid is wrapped in braces, so "abc" becomes "{abc}". An
                        // empty guid is written as null rather than an empty string.
                        case "guid":
                            if (string.Empty.Equals(context.Request[field.Name]) == false) {
                                fieldsList.Add(field.Name);
                                fieldsValueList.Add("{" + context.Request[field.Name] + "}");
                            }
                            else {
                                fieldsList.Add(field.Name);
                                fieldsValueList.Add(null);
                            }
                            break;
                        // String fields keep the posted text as it is, including an empty string,
                        // so clearing a text box clears the column.
                        case "string":
                            fieldsList.Add(field.Name);
                            fieldsValueList.Add(context.Request[field.Name]);
                            break;
                        // For every other type, an empty input is stored as null so that no empty
                        // string is handed to a non-text column.
                        default:
                            if (string.Empty.Equals(context.Request[field.Name]) == false) {
                                fieldsList.Add(field.Name);
                                fieldsValueList.Add(context.Request[field.Name]);
                            }
                            else {
                                fieldsList.Add(field.Name);
                                fieldsValueList.Add(null);
                            }
                            break;
                    }
                }
            }
            // A RecordCount of 0 means no row has this key, so a new row is inserted. If no field
            // qualified, there is nothing to insert, and the request stops with an alert.
            if (recordsetMaster.RecordCount == 0) {
                if(fieldsList.Count()==0||fieldsValueList.Count()==0)
                {
                    context.Response.Write("<script>alert(\"信息：\\n没有要增加的流程业务数据，流程执行过程终止。\\n如果有疑问，请与系统管理员联系。\");parent.parent.showSending(\"\");</script>");
                    context.Response.End();
                    return string.Empty;
                }
                recordsetMaster.AddNew(fieldsList.ToArray(), fieldsValueList.ToArray());
            }
            else {
                // For an existing row, Update runs only when at least one field qualified;
                // otherwise the row is left as it is.
                if (fieldsList.Count() != 0 && fieldsValueList.Count() != 0) {
                    recordsetMaster.Update(fieldsList.ToArray(), fieldsValueList.ToArray());
                }
            }
            if (string.IsNullOrEmpty(flowInstanceId)) {
                // With no instance id posted, the id is taken from the row's primary key column
                // after the write and converted to Guid form. From then on the master row key and
                // the instance id are the same value.
                flowInstanceId = Utility.ConvertFieldValue(typeof(Guid), recordsetMaster.Fields[wfDataSet.PrimaryKey].Value.ToString());
            }
            // The recordset is closed here and reopened further down by flowInstanceId, after the
            // instance and its file folder exist.
            recordsetMaster.Close();
            if (flowInstance == null)
            {
                // A new instance takes the id derived above. When no task was posted either, a
                // task is created for the current step and becomes the instance's first task.
                flowInstance = flow.CreateInstance(flowInstanceId);
                if (task == null)
                {
                    task = flowInstance.CreateTask(step, HandcraftTaskFactory.Instance()) as HandcraftTask;
                    flowInstance.FirstTask = task;
                }
            }

            // The instance id is written before attachments are processed or the task runs, so it
            // is in the body even when execution later fails.
            context.Response.Write(flowInstanceId + "<br/>");
            // Attachments are kept under the instance's files folder, with one subfolder per
            // field, built as sys_files_path + "/" + field name.
            string instPath = FileSystemUtility.GetBasePath(flowInstance);
            string sys_files_path = FileSystemUtility.GetFilesPath(instPath);


            /**
             * 对接受人目录下的附件进行清洗，只留下指定标签的附件
             * **/
            List<cn<string, string>> sys_uploadfile = dataset.Fields.Where(p => p.ControlType.ToLower() == "flowuploadfile" && !string.IsNullOrEmpty(context.Request[p.Name])).Select(p => new cn<string, string>(p.Name, Share.IO.GetCleanAccessories(sys_files_path + "/" + p.Name, ctx.Request[p.Name]))).ToList<cn<string, string>>();

            /**
             * 对jB页的附件
             * **/
            List<cn<string, string>> sys_ProvideStuff = dataset.Fields.Where(p => p.ControlType.ToLower() == "flowprovidestuff" && !string.IsNullOrEmpty(context.Request[p.Name])).Select(p => new cn<string, string>(p.Name, context.Request[p.Name])).ToList<cn<string, string>>();
            for (int i = 0; i < sys_ProvideStuff.Count; i++)
            {
                cn<string, string> item = sys_ProvideStuff[i];
                XElement xe = XElement.Parse(item.Value);
                var items = xe.XPathSelectElements("./file");
                foreach (XElement item1 in items)
                {
                    // Every file element must have a path attribute, since its Value is read
                    // without a check.
                    item1.SetAttributeValue("path", Share.IO.GetCleanAccessories(sys_files_path + "/" + item.Name, item1.Attribute("path").Value));
                }
                sys_ProvideStuff[i] = new cn<string, string>(item.Name, new XElement("files", items).ToString());
            }

            /**
             * 对保存类文件的附件进行清洗
             * **/
            List<cn<string, string>> sys_htmleditor = dataset.Fields.Where(p => p.ControlType.ToLower() == "flowhtmleditor" && !string.IsNullOrEmpty(context.Request[p.Name])).Select(p => new cn<string, string>(p.Name, Share.IO.GetSaveHTML(sys_files_path + "/" + p.Name, p.ExtendedProperty, context.Request[p.Name]))).ToList<cn<string, string>>();

            /**
             * 处理关于word或excel的文件的附件转换
             * **/
            List<cn<string, string>> sys_office = dataset.Fields.Where(p => (p.ControlType.ToLower() == "flowword" || p.ControlType.ToLower() == "flowexcel") && !string.IsNullOrEmpty(context.Request[p.Name]))
                .Select(p => new cn<string, string>(p.Name, FrameworkUtility.DisposeOfficeFiles(sys_files_path + "/" + p.Name,context.Request[p.Name].Substring(0, context.Request[p.Name].LastIndexOf("/") + 1)).ToLower())).ToList<cn<string, string>>();
            // sys_accessories lists field names separated by semicolons. Their folders are
            // cleaned, but the results are not written to any column.
            if (!string.IsNullOrEmpty(context.Request["sys_accessories"]))
            {
                string sysAccessories = context.Request["sys_accessories"];
                foreach (string accessories in sysAccessories.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // Names containing ".." are skipped so the joined path cannot step above the
                    // instance's files folder.
                    if (accessories.Contains("..")) {
                        continue;
                    }
                    Share.IO.GetCleanAccessories(sys_files_path + "/" + accessories, context.Request[accessories]);
                }
            }

            // The two lists are emptied so the second pass writes only the processed attachment,
            // editor and Office values.
            fieldsList.Clear();
            fieldsValueList.Clear();

            // The row is reopened by flowInstanceId. For a new instance this equals the key read
            // from the row after the first write.
            strMainSql = "select * from " + wfDataSet.DataSet + " where " + wfDataSet.PrimaryKey + " = '" + EscapeSqlValue(FrameworkUtility.ConvertMasterDataSetPrimaryKeyValue(flow, flowInstanceId)) + "'";
            recordsetMaster.Open(strMainSql, connection, CursorTypeEnum.adOpenKeyset, LockTypeEnum.adLockOptimistic, (int)CommandTypeEnum.adCmdUnknown);

            foreach (FormParam.FormDataSet.FormField field in dataset.Fields)
            {
                // Unlike the first pass, this does not check the request directly. The four lists
                // already hold only fields whose posted value was non-empty.
                if (field.IsPrimaryKey == false && FrameworkUtility.AdoFieldExists(recordsetMaster, field.Name) && IsDataGridStatusBindField(sys_datagrid, field.Name.ToLower()) == false)
                {
                    // Each list is matched against the field name without regard to case.
                    cn<string, string> u = sys_uploadfile.FirstOrDefault(p => p.Name.ToLower() == field.Name.ToLower());
                    if (u != null)
                    {
                        fieldsList.Add(field.Name);
                        fieldsValueList.Add(u.Value);
                    }
                    cn<string, string> t = sys_ProvideStuff.FirstOrDefault(p => p.Name.ToLower() == field.Name.ToLower());
                    if (t != null)
                    {
                        fieldsList.Add(field.Name);
                        fieldsValueList.Add(t.Value);
                    }
                    cn<string, string> m = sys_htmleditor.FirstOrDefault(p => p.Name.ToLower() == field.Name.ToLower());
                    if (m != null)
                    {
                        fieldsList.Add(field.Name);
                        fieldsValueList.Add(m.Value);
                    }
                    cn<string, string> h = sys_office.FirstOrDefault(p => p.Name.ToLower() == field.Name.ToLower());
                    if (h != null)
                    {
                        fieldsList.Add(field.Name);
                        fieldsValueList.Add(h.Value);
                    }
                }
            }
            // Update runs only when at least one processed value matched a column of the master
            // row.
            if (fieldsList.Count() != 0 && fieldsValueList.Count() != 0)
            {
                recordsetMaster.Update(fieldsList.ToArray(), fieldsValueList.ToArray());
            }
            // Grid rows go through a separate OleDb connection built from the same connection
            // string. The master key, converted the same way as for the master query, is passed
            // down so that new child rows can be linked to it.
            if (!string.IsNullOrEmpty(sys_datagrid))
            {
                OleDbConnection oracleConnection =new OleDbConnection(connectionString);
                oracleConnection.Open();
                setOtherTables(FrameworkUtility.ConvertMasterDataSetPrimaryKeyValue(flow, flowInstanceId), sys_datagrid, oracleConnection);
                oracleConnection.Close();
            }
            /**
             * 得到文档图标显示名称
             * **/
            string taskCaption = "未命名文件";
            // param.Topic may be qualified like "Table.Column", and only the part after the first
            // dot names the column. The caption keeps its default when that column is DBNull or
            // empty.
            string taskTopic = GetFieldName(param.Topic);
            if (Convert.IsDBNull(recordsetMaster.Fields[taskTopic].Value) == false && string.IsNullOrEmpty(recordsetMaster.Fields[taskTopic].Value.ToString()) == false)
            {
                taskCaption = recordsetMaster.Fields[taskTopic].Value.ToString();
            }


            // Both are closed only after the topic column has been read from the reopened
            // recordset.
            recordsetMaster.Close();
            connection.Close();
            // Each handler is removed before it is added, so it stays attached exactly once even
            // if this instance or task object already had it from an earlier call. Removing a
            // delegate that was never attached does nothing.
            flowInstance.Started -= new EventHandler<RuntimeEventArgs>(OnFlowInstanceStarted);
            flowInstance.Started += new EventHandler<RuntimeEventArgs>(OnFlowInstanceStarted);
            flowInstance.Completed -= new EventHandler<RuntimeEventArgs>(OnFlowInstanceCompleted);
            flowInstance.Completed += new EventHandler<RuntimeEventArgs>(OnFlowInstanceCompleted);
            task.Backing -= new EventHandler<RuntimeEventArgs>(OnTaskBacking);
            task.Backing += new EventHandler<RuntimeEventArgs>(OnTaskBacking);
            task.Backed -= new EventHandler<RuntimeEventArgs>(OnTaskBacked);
            task.Backed += new EventHandler<RuntimeEventArgs>(OnTaskBacked);
            task.ForceBacking -= new EventHandler<RuntimeEventArgs>(OnTaskForceBacking);
            task.ForceBacking += new EventHandler<RuntimeEventArgs>(OnTaskForceBacking);
            task.ForceBacked -= new EventHandler<RuntimeEventArgs>(OnTaskForceBacked);
            task.ForceBacked += new EventHandler<RuntimeEventArgs>(OnTaskForceBacked);
            task.Saving -= new EventHandler<RuntimeEventArgs>(OnTaskSaving);
            task.Saving += new EventHandler<RuntimeEventArgs>(OnTaskSaving);
            task.Saved -= new EventHandler<RuntimeEventArgs>(OnTaskSaved);
            task.Saved += new EventHandler<RuntimeEventArgs>(OnTaskSaved);
            task.Submitting -= new EventHandler<RuntimeEventArgs>(OnTaskSubmitting);
            task.Submitting += new EventHandler<RuntimeEventArgs>(OnTaskSubmitting);
            task.Submited -= new EventHandler<RuntimeEventArgs>(OnTaskSubmited);
            task.Submited += new EventHandler<RuntimeEventArgs>(OnTaskSubmited);
            task.CallBacking -= new EventHandler<RuntimeEventArgs>(OnTaskCallBacking);
            task.CallBacking += new EventHandler<RuntimeEventArgs>(OnTaskCallBacking);
            task.CallBacked -= new EventHandler<RuntimeEventArgs>(OnTaskCallBacked);
            task.CallBacked += new EventHandler<RuntimeEventArgs>(OnTaskCallBacked);

            // The context carries the flow, step, task, instance, user and form data into Execute.
            // Name becomes the caption read from the topic column.
            RuntimeContext rc = new RuntimeContext();
            rc.CurrentFlow = flow;
            rc.CurrentStep = step;
            rc.CurrentTask = task;
            rc.CurrentFlowInstance = flowInstance;
            rc.CurrentUser = param.User;
            rc.Name = taskCaption;
            rc.CompleteDeleted = CompleteDeletedType.子流一个完成另一个也完成;
            rc.SelectionUnits = param.SelectionUnits;
            rc.Comment = param.Idea;
            // Only the value "1" turns signing on; any other value, including empty, gives false.
            rc.HasSign = param.HasSign == "1" ? true : false;
            rc.Content = param.DisposeContent;
            rc.SelectionBacker = param.SelectionBacker;
            rc.FormParams = SysParam;
            // The app and condition parameters are appended as CDATA param elements under the
            // first params element. When there is no params element, they are not added.
            XElement iParam = rc.FormParams.XPathSelectElement(".//params");
            if (iParam != null)
            {
                iParam.Add(new XElement("param", new XAttribute("name", "appparameters"), new XCData(sys_appParameters)));
                iParam.Add(new XElement("param", new XAttribute("name", "conditionparameters"), new XCData(sys_conditionParameters)));
            }
            // The match ignores case. A value other than submit, save or back leaves DisposeType
            // unset.
            switch (param.DisposeType.ToLower()) {
                case "submit":
                    rc.DisposeType = FlowInstanceDisposeType.Submit;
                    break;
                case "save":
                    rc.DisposeType = FlowInstanceDisposeType.Save;
                    break;
                case "back":
                    rc.DisposeType = FlowInstanceDisposeType.Back;
                    break;
            }
            // A failure inside Execute is logged and reported with an alert. Response.End is not
            // called, so the instance id written earlier stays in the body ahead of the alert.
            try {
                task.Execute(rc);
            }
            catch (Exception ex) {
                LogUtility.AddNewErrorLog(ex);
                context.Response.Write("<script>alert(\"信息：\\n流程执行出错，流程执行过程终止。\\n如果有疑问，请与系统管理员联系。\");parent.parent.showSending(\"\");</script>");
                return string.Empty;
            }

            // On success the task id is the return value. The body holds only the instance id.
            return task.Id.ToString();
        }

        /// <summary>
        /// Doubles each single quote, so O'Neil becomes O''Neil and stays inside a quoted SQL
        /// literal. A null input stays null.
        /// </summary>
        private static string EscapeSqlValue(string value) {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Keeps the text after the first dot only. For example, "T.Name" gives "Name", "a.b.c"
        /// gives "b.c" and "Name" stays "Name".
        /// </summary>
        private static string GetFieldName(string str) {
            if (str.IndexOf(".") == -1)
                return str;
            return str.Substring(str.IndexOf(".") + 1);
        }

        /// <summary>
        /// Tests whether field_name appears in the comma-separated grid list, ignoring case. For
        /// example, "Grid1,Grid2" with "grid2" gives true, and an empty list always gives false.
        /// </summary>
        private static bool IsDataGridStatusBindField(string sys_datagrid, string field_name) {
            if (!string.IsNullOrEmpty(sys_datagrid)) {
                foreach (string item in sys_datagrid.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries)) {
                    if (item.ToLower() == field_name.ToLower()) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// For each grid field name, the posted XML is read through ctx and saved by setOtherTable.
        /// Empty entries produced by consecutive commas are dropped by RemoveEmptyEntries.
        /// </summary>
        private static void setOtherTables(string InstanceId, string sys_datagrid,OleDbConnection connection) {
            if (!string.IsNullOrEmpty(sys_datagrid))
            {
                foreach (string item in sys_datagrid.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries))
                {
                    setOtherTable(InstanceId, ctx.Request[item], connection);
                }
            }
        }

        /// <summary>
        /// Reads a grid's XML: a Database element with sTable, sKey and sAssociated children, plus
        /// Row elements. If any of these children is missing, the method returns without saving
        /// anything.
        /// </summary>
        private static void setOtherTable(string InstanceId, string data, OleDbConnection connection) {
            if (string.IsNullOrEmpty(data)) {
                return;
            }
            string flowInstanceId = InstanceId;
            XElement dgElem = XElement.Parse(data);
            XElement dataBaseElem = dgElem.XPathSelectElement("//Database");
            if (dataBaseElem == null) {
                return;
            }
            string connectionStringName = dataBaseElem.Value;
            XElement tableElem = dataBaseElem.XPathSelectElement("./sTable");
            if (tableElem == null) {
                return;
            }
            string tableName = tableElem.Value;
            tableElem = dataBaseElem.XPathSelectElement("./sKey");
            if (tableElem == null) {
                return;
            }
            // The key and link column names lose any qualifier before the first dot and are
            // upper-cased. For example, "t.id" becomes "ID".
            string tablePrime = GetFieldName(tableElem.Value).ToUpper();
            tableElem = dataBaseElem.XPathSelectElement("./sAssociated");
            if (tableElem == null) {
                return;
            }
            string tableFileName = GetFieldName(tableElem.Value).ToUpper();
            // The table name must be word characters, optionally dotted like "S.ORDERS", and the
            // key must be a single word. Both are placed into SQL unquoted, so anything else ends
            // the save.
            if (!Regex.IsMatch(tableName, @"^\w+(\.\w+)*$") || !Regex.IsMatch(tablePrime, @"^\w+$")) {
                return;
            }
            // A row is handled only if it has a child element named exactly like the upper-cased
            // key, because XML element names are case-sensitive. A key value of "-1" marks a row
            // that is not yet stored; Delete "0" saves the row and "1" removes it.
            foreach (XElement node in dgElem.XPathSelectElements("//Row"))
            {
                XElement rElem = node.XPathSelectElement("./" + tablePrime);
                if (rElem != null)
                {
                    string pValue = rElem.Value;
                    string status = node.Attribute("Delete").Value;
                    if (!string.IsNullOrEmpty(status)) {
                        if (status == "0") {
                            if (pValue != "-1")
                            {
                                // The key value is converted using the column type that
                                // Utility.GetFieldType reads from the table, then escaped and
                                // placed in the WHERE clause.
                                string selectSql = "select * from " + tableName + " where " + tablePrime + " = '" + EscapeSqlValue(Utility.ConvertFieldValue(Utility.GetFieldType(connection, tableName, tablePrime), pValue)) + "'";
                                OleDbDataAdapter da = new OleDbDataAdapter(selectSql, connection);
                                OleDbCommandBuilder cb = new OleDbCommandBuilder(da);
                                cb.QuotePrefix = "["; // 要是一般的sql数据库可以不用这两句   
                                cb.QuoteSuffix = "]";
                                DataSet customers = new DataSet();
                                // FillSchema loads the table's key information, which
                                // OleDbCommandBuilder needs to generate the UPDATE and DELETE
                                // commands used by da.Update.
                                da.FillSchema(customers, SchemaType.Mapped);
                                da.Fill(customers);
                                DataTable table = customers.Tables[0];
                                // Only an exact single match is updated. When no row or several
                                // rows match, the table is left unchanged.
                                if (table.Rows.Count == 1)
                                {
                                    DataRow drNew = table.Rows[0];
                                    // Descendants includes nested elements too. The text of each
                                    // element whose name is a column, other than the key, is
                                    // copied into the row.
                                    foreach (XElement itemProp in node.Descendants())
                                    {
                                        XElement item = itemProp as XElement;
                                        if (item.Name.ToString().ToLower() != tablePrime.ToLower() && FrameworkUtility.FieldExists(table, item.Name.ToString()))
                                        {
                                            drNew[item.Name.ToString()] = item.Value;
                                        }
                                    }
                                    da.Update(table);
                                }
                            }
                            else
                            {
                                // A "-1" key marks a new row. The SELECT is still run so that the
                                // DataTable gets the schema it needs before NewRow.
                                string selectSql = "select * from " + tableName + " where " + tablePrime + " = '" + EscapeSqlValue(Utility.ConvertFieldValue(Utility.GetFieldType(connection, tableName, tablePrime), pValue)) + "'";
                                OleDbDataAdapter da = new OleDbDataAdapter(selectSql, connection);
                                OleDbCommandBuilder cb = new OleDbCommandBuilder(da);
                                cb.QuotePrefix = "["; // 要是一般的sql数据库可以不用这两句   
                                cb.QuoteSuffix = "]";
                                DataSet customers = new DataSet();
                                da.FillSchema(customers, SchemaType.Mapped);
                                da.Fill(customers);
                                DataTable table = customers.Tables[0];
                                DataRow drNew = table.NewRow();
                                // The link column gets the master key so the child row belongs to
                                // this instance. The key column is not set from the XML, since the
                                // key element is excluded in the loop.
                                drNew[tableFileName] = flowInstanceId;
                                table.Rows.Add(drNew);
                                foreach (XElement itemProp in node.Descendants())
                                {
                                    XElement item = itemProp as XElement;
                                    if (item.Name.ToString().ToLower() != tablePrime.ToLower() && FrameworkUtility.FieldExists(table, item.Name.ToString()))
                                    {
                                        drNew[item.Name.ToString()] = item.Value;
                                    }
                                }
                                da.Update(table);
                            }
                        }
                        else if (status == "1") {
                            // Only rows that are already stored can be deleted. A "-1" row marked
                            // for deletion was never saved, so nothing is sent.
                            if (pValue != "-1")
                            {
                                string selectSql = "select * from " + tableName + " where " + tablePrime + " = '" + EscapeSqlValue(Utility.ConvertFieldValue(Utility.GetFieldType(connection, tableName, tablePrime), pValue)) + "'";
                                OleDbDataAdapter da = new OleDbDataAdapter(selectSql, connection);
                                OleDbCommandBuilder cb = new OleDbCommandBuilder(da);
                                cb.QuotePrefix = "["; // 要是一般的sql数据库可以不用这两句   
                                cb.QuoteSuffix = "]";
                                DataSet customers = new DataSet();
                                da.FillSchema(customers, SchemaType.Mapped);
                                da.Fill(customers);
                                DataTable table = customers.Tables[0];
                                if (table.Rows.Count == 1)
                                {
                                    DataRow drNew = table.Rows[0];
                                    drNew.Delete();
                                }
                                // With the matched row marked deleted, Update sends the generated
                                // DELETE. When nothing matched, it sends nothing.
                                da.Update(table);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Logs an information entry with the context name (the task caption) and the flow name.
        /// </summary>
        private static void OnFlowInstanceStarted(object sender, RuntimeEventArgs e) {
            LogUtility.AddNewLog("流程实例开始", "开始了名称为[" + e.Context.Name + "]的" + "[" + e.Context.CurrentFlow.Name + "]流程实例", EventLogEntryType.Information);
        }

        private static void OnFlowInstanceCompleted(object sender, RuntimeEventArgs e) {
        }

        private static void OnTaskSaving(object sender, RuntimeEventArgs e) {
        }

        /// <summary>
        /// Logs the save and then adds a to-do message for the saving user, unless a message for
        /// this task already exists. Saving the same task several times therefore leaves a single
        /// message.
        /// </summary>
        private static void OnTaskSaved(object sender, RuntimeEventArgs e) {
            string title = "流程实例保存";
            LogUtility.AddNewLog(title, "保存了名称为[" + e.Context.CurrentFlowInstance.Name + "]的" + "[" + e.Context.CurrentFlow.Name + "]流程实例", EventLogEntryType.Information);
            // Queries messages with the task id as the only non-empty filter, which matches the
            // Code that the new message is given below.
            Message[] messages = Basic_Messages.Messages.FindMessages(null, e.Context.CurrentTask.Id.ToString(), null, Guid.Empty, null, null, null);
            if (messages.Length == 0)
            {
                Message message = new Message()
                {
                    Caption = e.Context.CurrentFlowInstance.Name,
                    Code = e.Context.CurrentTask.Id.ToString(),
                    Title = "待办任务",
                    URL = "/PlatformApplications/WfPage/Default.aspx?disposetype=submit" + "&memid=" + e.Context.CurrentUser.Id.ToString() + "&flowid=" + e.Context.CurrentFlow.Id.ToString() + "&stepid=" + e.Context.CurrentStep.Id.ToString() + "&instanceid=" + e.Context.CurrentFlowInstance.Id.ToString() + "&taskid=" + e.Context.CurrentTask.Id.ToString() + "&groupid=" + e.Context.CurrentTask.Group.Id.ToString(),
                    UserID = e.Context.CurrentUser.Id
                };
                // The message URL carries disposetype=submit together with the user, flow, step,
                // instance, task and group ids, so opening it loads this task's form for
                // submission.
                Basic_Messages.Messages.InsertMessage(message);
            }
        }

        private static void OnTaskBacking(object sender, RuntimeEventArgs e) {
        }

        private static void OnTaskBacked(object sender, RuntimeEventArgs e) {
        }

        private static void OnTaskForceBacking(object sender, RuntimeEventArgs e) {
        }

        private static void OnTaskForceBacked(object sender, RuntimeEventArgs e) {
        }

        private static void OnTaskSubmitting(object sender, RuntimeEventArgs e) {
        }

        private static void OnTaskSubmited(object sender, RuntimeEventArgs e) {
        }

        private static void OnTaskCallBacking(object sender, RuntimeEventArgs e) {
        }

        private static void OnTaskCallBacked(object sender, RuntimeEventArgs e) {
        }
    }
}
