/*
 * Bridges the workflow engine to archive uploads, event callbacks, message cleanup, form data
 * loading and a typed view over the form parameter XML. UploadForm gathers reader ids, a rewritten
 * document body, the instance's stored files and metadata from the master table, which it loads
 * through GetData and GetTableData, then posts them all through one WebClient. UploadEventHandler
 * serializes the runtime context and hands it to in-process handlers or HTTP endpoints in list
 * order. FormParam and its nested FormDataSet, FormField, FormRow and FormCell wrap elements of
 * one shared XElement. Their getters find the element by XPath and cache it, and their setters
 * write back as CDATA through SetCDataValue, so every edit lands in that same XML tree.
 */
using System.Linq;
using System.Xml.XPath;

namespace JALSALIA.Extensions.Workflow
{
    /// <summary>
    /// 工作流实用工具函数。
    /// </summary>
    public static class FrameworkUtility
    {
        /// <summary>
        /// 上传表单。
        /// </summary>
        /// <param name="Target">目标地址</param>
        /// <param name="Context">活动上下文</param>
        public static void UploadForm(System.Uri Target, JALSALIA.Workflow.RuntimeContext Context)
        {
            // One client collects the purview, the body, the files and the metadata gathered
            // below, and sends all of them in the single Submit call at the end of the method.
            JALSALIA.Net.WebClient _Client = new JALSALIA.Net.WebClient();
            _Client.Async = true;
            //设置WebClient对象中的查看权限
            System.Collections.Generic.IEnumerable<System.Xml.Linq.XElement> p_members = Context.FormParams.XPathSelectElements(".//param[@name='step']/param[@name='archive']/param[@name='readers']/param[@name='member']");
            // Reader ids come from each member's 'id' child, are deduplicated and are joined with
            // ';', so members A, B, A give "A;B". When there are no reader members, the root
            // department's ID alone becomes the purview.
            string p_purview = p_members.Count() > 0 ? string.Join(";", p_members.Select(p => p.XPathSelectElement("param[@name='id']").Value).Distinct().ToArray()) : Members.Instance.GetRootDept().ID.ToString();
            //设置待归档的文档内容
            string p_documentBody = Context.FormParams.XPathSelectElement(".//param[@name='documentbody']").Value;
            // Absolute URLs that point back at this server are collected here so they can be cut
            // down to server-relative paths. Every prefix is built from the current request's
            // server variables, so this method needs a live HttpContext.
            System.Collections.Generic.List<string> p_replaceStrings = new System.Collections.Generic.List<string>();
            p_replaceStrings.Add("http://127.0.0.1:" + System.Web.HttpContext.Current.Request.ServerVariables["SERVER_PORT"]);
            p_replaceStrings.Add("https://127.0.0.1:" + System.Web.HttpContext.Current.Request.ServerVariables["SERVER_PORT"]);
            p_replaceStrings.Add("http://127.0.0.1");
            p_replaceStrings.Add("https://127.0.0.1");
            p_replaceStrings.Add("http://localhost:" + System.Web.HttpContext.Current.Request.ServerVariables["SERVER_PORT"]);
            p_replaceStrings.Add("https://localhost:" + System.Web.HttpContext.Current.Request.ServerVariables["SERVER_PORT"]);
            p_replaceStrings.Add("http://localhost");
            p_replaceStrings.Add("https://localhost");
            p_replaceStrings.Add("http://" + System.Net.Dns.GetHostName() + ":" + System.Web.HttpContext.Current.Request.ServerVariables["SERVER_PORT"]);
            p_replaceStrings.Add("https://" + System.Net.Dns.GetHostName() + ":" + System.Web.HttpContext.Current.Request.ServerVariables["SERVER_PORT"]);
            p_replaceStrings.Add("http://" + System.Net.Dns.GetHostName());
            p_replaceStrings.Add("https://" + System.Net.Dns.GetHostName());
            p_replaceStrings.Add("http://" + System.Web.HttpContext.Current.Request.ServerVariables["SERVER_NAME"] + ":" + System.Web.HttpContext.Current.Request.ServerVariables["SERVER_PORT"]);
            p_replaceStrings.Add("https://" + System.Web.HttpContext.Current.Request.ServerVariables["SERVER_NAME"] + ":" + System.Web.HttpContext.Current.Request.ServerVariables["SERVER_PORT"]);
            p_replaceStrings.Add("http://" + System.Web.HttpContext.Current.Request.ServerVariables["SERVER_NAME"]);
            p_replaceStrings.Add("https://" + System.Web.HttpContext.Current.Request.ServerVariables["SERVER_NAME"]);
            // Each address the host name resolves to gets the same four forms: http and https,
            // each with and without the request port.
            foreach (System.Net.IPAddress p_item in System.Net.Dns.GetHostAddresses(System.Net.Dns.GetHostName()))
            {
                p_replaceStrings.Add("http://" + p_item.ToString() + ":" + System.Web.HttpContext.Current.Request.ServerVariables["SERVER_PORT"]);
                p_replaceStrings.Add("https://" + p_item.ToString() + ":" + System.Web.HttpContext.Current.Request.ServerVariables["SERVER_PORT"]);
                p_replaceStrings.Add("http://" + p_item.ToString());
                p_replaceStrings.Add("https://" + p_item.ToString());
            }
            // HTTP_HOST is the Host header the client sent, which includes the port when one was
            // given, so it also covers a name or port not matched above.
            p_replaceStrings.Add("http://" + System.Web.HttpContext.Current.Request.ServerVariables["HTTP_HOST"]);
            p_replaceStrings.Add("https://" + System.Web.HttpContext.Current.Request.ServerVariables["HTTP_HOST"]);
            // Each prefix is removed once as written and once in upper case. Any other mix of case
            // is left in the body.
            foreach (string p_item in p_replaceStrings)
            {
                p_documentBody = p_documentBody.Replace(p_item, "");
                p_documentBody = p_documentBody.Replace(p_item.ToUpper(), "");
            }
            // Files stored under this flow instance's base folder are the candidates for
            // attachment. When that folder does not exist, no files are attached and the body
            // keeps its file URLs.
            string p_filePath = Share.IO.GetAbsolutePath(FileSystemUtility.GetBasePath(Context.CurrentFlowInstance));
            if (System.IO.Directory.Exists(p_filePath))
            {
                System.IO.DirectoryInfo p_basePath = new System.IO.DirectoryInfo(p_filePath);
                // The search recurses into subfolders, so every file anywhere under the instance
                // folder is considered.
                foreach (System.IO.FileInfo item in p_basePath.GetFiles("*", System.IO.SearchOption.AllDirectories))
                {
                    // Only files whose full path starts with the FileSavePath setting, compared in
                    // lower case, are processed. Other files are neither rewritten in the body nor
                    // attached.
                    if (item.FullName.ToLower().IndexOf(System.Configuration.ConfigurationManager.AppSettings["FileSavePath"].ToLower()) == 0)
                    {
                        // The relative path is the part after FileSavePath, with backslashes
                        // turned into slashes. For example, setting 'D:\Files\' and file
                        // 'D:\Files\a\b.doc' give 'a/b.doc'; without the trailing backslash in the
                        // setting the result is '/a/b.doc'.
                        string p_relativePath = item.FullName.Substring(System.Configuration.ConfigurationManager.AppSettings["FileSavePath"].Length).Replace("\\", "/");
                        //替换下载路径
                        string p_oldFile = Share.IO.GetDownloadUrl(p_relativePath);
                        p_documentBody = p_documentBody.Replace(p_oldFile, item.FullName);
                        //替换显示路径
                        p_oldFile = Share.IO.GetDisplayUrl(p_relativePath);
                        p_documentBody = p_documentBody.Replace(p_oldFile, item.FullName);
                        System.IO.FileStream p_fstream = new System.IO.FileStream(item.FullName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
                        string p_ContentType = "application/octet-stream";
                        byte[] p_fileData = new byte[p_fstream.Length];
                        p_fstream.Read(p_fileData, 0, System.Convert.ToInt32(p_fstream.Length));
                        // Each matched file joins the client's Files collection, next to the form
                        // values added below.
                        _Client.Files.Add(item);
                        p_fstream.Close();
                    }
                }
            }
            // The archive point chosen on the form decides 'dircode'. An empty point falls back to
            // the flow's name.
            System.Xml.Linq.XElement p_param = Context.FormParams.XPathSelectElement(".//param[@name='step']/param[@name='archive']/param[@name='point']");
            JALSALIA.Workflow.HandcraftStep p_node = (JALSALIA.Workflow.HandcraftStep)Context.CurrentStep;
            _Client.Values.Add("purview", p_purview);//设置查看权限
            // The promulgator is the receiver of the instance's first task. That same user's first
            // parent department also supplies the unit in the first table case below.
            _Client.Values.Add("promulgator", Context.CurrentFlowInstance.FirstTask.ReceiveUser.Id.ToString());//设置创建用户
            _Client.Values.Add("title", Context.CurrentFlowInstance.Name);//设置文档标题
            if (string.IsNullOrEmpty(p_param.Value))
            {
                _Client.Values.Add("dircode", Context.CurrentFlow.Name);//设置归档路径
            }
            else
            {
                _Client.Values.Add("dircode", p_param.Value);//设置归档路径
            }
            _Client.Values.Add("content", p_documentBody);//设置文档内容
            //设置fw_archiveDocument字段值
            string p_themeWord = string.Empty;//主题词
            string p_archivesUnit = string.Empty;//文件单位
            string p_archivesWord = string.Empty;//文件字
            string p_archivesNumber = string.Empty;//文件号
            string p_archivesDate = string.Empty;//签发日期
            // GetData reads the master table using this instance's id as the key. GetTableData
            // adds a blank default row when nothing matches, so Rows[0] below exists even for an
            // instance with no stored row.
            System.Data.DataSet p_entry = GetData(Context.CurrentFlowInstance);
            // The first data set flagged IsMaster names the table whose row supplies the archive
            // metadata.
            WfDataSet p_wfEntry = WfLibrary.GetWfDataSets(Context.CurrentFlow).FirstOrDefault(p => p.IsMaster);
            string p_table = p_wfEntry.DataSet;
            System.Data.DataTable p_dataView = null;
            // Tables are matched by name ignoring case, because GetTableData names each table
            // after its data set name as configured.
            foreach (System.Data.DataTable item in p_entry.Tables)
            {
                if (item.TableName.ToLower() == p_table.ToLower())
                {
                    p_dataView = item;
                    break;
                }
            }
            System.Data.DataRow p_mergeRow = p_dataView.Rows[0];
            // Only the two table names below fill the metadata. For any other master table the
            // five values stay empty strings and are still sent.
            switch (p_table.ToLower())
            {
                case "flow_archives_scgsfw"://生产股绿色通道发文登记本
                    #region
                    // For this table the unit is taken from the member directory rather than from
                    // the row: it is the first parent department of the first task's receiver.
                    string p_unit = Members.Instance.GetMember(Context.CurrentFlowInstance.FirstTask.ReceiveUser.Id).GetParentDepts().FirstOrDefault().Name;
                    p_themeWord = p_mergeRow["ztc"].ToString();
                    p_archivesUnit = p_unit;
                    p_archivesWord = p_mergeRow["fwz"].ToString();
                    p_archivesNumber = p_mergeRow["fwh"].ToString();
                    // The date is the first non-empty value of qfsj and ngsj, or else today
                    // formatted as yyyy-MM-dd. A DBNull column converts to an empty string, so it
                    // falls through to the next choice.
                    if (!string.IsNullOrEmpty(p_mergeRow["qfsj"].ToString()))
                        p_archivesDate = p_mergeRow["qfsj"].ToString();
                    else if (!string.IsNullOrEmpty(p_mergeRow["ngsj"].ToString()))
                        p_archivesDate = p_mergeRow["ngsj"].ToString();
                    else
                        p_archivesDate = System.DateTime.Now.ToString("yyyy-MM-dd");
                    break;
                #endregion
                case "flow_archives_scgssw":
                    #region
                    // Unit, word and number come from lwdw, lwz and lwh. The date uses the same
                    // fallback order as the first case, trying lwrq, then swrq, then today.
                    p_themeWord = p_mergeRow["ztc"].ToString();
                    p_archivesUnit = p_mergeRow["lwdw"].ToString();
                    p_archivesWord = p_mergeRow["lwz"].ToString();
                    p_archivesNumber = p_mergeRow["lwh"].ToString();
                    if (!string.IsNullOrEmpty(p_mergeRow["lwrq"].ToString()))
                        p_archivesDate = p_mergeRow["lwrq"].ToString();
                    else if (!string.IsNullOrEmpty(p_mergeRow["swrq"].ToString()))
                        p_archivesDate = p_mergeRow["swrq"].ToString();
                    else
                        p_archivesDate = System.DateTime.Now.ToString("yyyy-MM-dd");
                    break;
                    #endregion
            }
            // All five metadata values are added whether they are empty or not, so every upload
            // carries the same five keys.
            _Client.Values.Add("themeWord", p_themeWord);
            _Client.Values.Add("archivesUnit", p_archivesUnit);
            _Client.Values.Add("archivesWord", p_archivesWord);
            _Client.Values.Add("archivesNumber", p_archivesNumber);
            _Client.Values.Add("archivesDate", p_archivesDate);
            // Submit sends the collected values and files to Target. Nothing is posted before this
            // call.
            _Client.Submit(Target);
        }
        /// <summary>
        /// 上传事件处理参数。
        /// </summary>
        /// <param name="uries">目标地址，多个地址用分号(;)连接。</param>
        /// <param name="ctx">上下文。</param>
        /// <exception cref="System.Net.WebException">远程服务器错误。</exception>
        public static void UploadEventHandler(string uries, JALSALIA.Workflow.RuntimeContext ctx)
        {
            // The runtime context is serialized once, and the same 'params' payload is used for
            // every target in the list.
            SimpleWebClient _Client = new SimpleWebClient();
            System.Xml.Linq.XElement _param = ctx.ToXElement();
            // When present, the form's attachparams element is appended to the context XML.
            // Because it already belongs to the form tree, LINQ to XML adds a copy and the form
            // XML itself is unchanged.
            System.Xml.Linq.XElement _attachparams = ctx.FormParams.XPathSelectElement(".//param[@name='attachparams']");
            if (_attachparams != null)
            {
                _param.Add(_attachparams);
            }
            // The field data is set before the loop, so each HTTP target receives identical
            // content.
            _Client.CreateFieldData("params", _param.ToString());
            foreach (string item in uries.Split(new string[] { ";" }, System.StringSplitOptions.RemoveEmptyEntries))
            {
                if (item.Equals("exec://AfterSend", System.StringComparison.CurrentCultureIgnoreCase))
                {
                    AfterSendProcess.Execute(_param);
                }
                else if(item.Equals("exec://AfterBack", System.StringComparison.CurrentCultureIgnoreCase))
                {
                    AfterBackProcess.Execute(_param);
                }
                else if (item.StartsWith("http://") || item.StartsWith("https://"))
                {
                    _Client.UploadData(new System.Uri(item));
                }
                else
                {
                    _Client.UploadData(new System.Uri("http://" + System.Configuration.ConfigurationManager.AppSettings["TaskServiceEngineAddress"] + ":" + System.Configuration.ConfigurationManager.AppSettings["TaskServiceEnginePort"] + "/" + item));
                }
            }
        }
        /// <summary>
        /// 删除指定的标识的短消息。
        /// </summary>
        /// <param name="id">短消息标识。</param>
        public static void DeleteMessage(string id)
        {
            // The id is passed as the second lookup argument, and every other filter is left null
            // or Guid.Empty. All matches are deleted in one call, and no delete is attempted when
            // nothing matches.
            Basic_Messages.Messages.Message[] p_messages = Basic_Messages.Messages.FindMessages(null, id, null, System.Guid.Empty, null, null, null);
            if (p_messages.Length > 0)
            {
                Basic_Messages.Messages.DeleteMessage(p_messages);
            }
        }
        /// <summary>
        /// 删除工作流对象中所有工作任务的短消息。
        /// </summary>
        /// <param name="FlowInstance">工作流流程实体。</param>
        public static void DeleteWorkflowInstanceMessages(JALSALIA.Workflow.FlowInstance FlowInstance)
        {
            // Messages are removed for every task of the instance whatever its status, with one
            // lookup per task id.
            foreach (var item in FlowInstance.Tasks)
            {
                DeleteMessage(item.Id.ToString());
            }
        }
        /// <summary>
        /// 删除工作流对象中所有无效工作任务的短消息。
        /// </summary>
        /// <param name="FlowInstance">工作流。</param>
        public static void DeleteInvalidWorkflowInstanceMessages(JALSALIA.Workflow.FlowInstance FlowInstance)
        {
            // The filter keeps tasks that have Accepted or Reject set, plus any task with
            // Completed set. A status with only Accepted gives true, Completed alone gives true,
            // and a status with none of the three flags keeps its messages.
            foreach (var item in FlowInstance.Tasks.Where(p => !((p.Status & JALSALIA.Workflow.TaskStatus.Accepted) == 0 && (p.Status & JALSALIA.Workflow.TaskStatus.Reject) == 0) || ((p.Status & JALSALIA.Workflow.TaskStatus.Completed) > 0)))
            {
                DeleteMessage(item.Id.ToString());
            }
        }
        /// <summary>
        /// 转换主数据集的主键值。
        /// </summary>
        /// <param name="DataSet">数据集。</param>
        /// <param name="Value">主键值。</param>
        /// <returns></returns>
        public static string ConvertPrimaryKeyValue(this WfDataSet DataSet, string Value)
        {
            // Conversion is delegated to Utility.ConvertFieldValue, using the data set's declared
            // primary key type; this method adds nothing else.
            return Utility.ConvertFieldValue(DataSet.PrimaryKeyDataType, Value);
        }
        /// <summary>
        /// 转换流程的主数据集的主键值。
        /// </summary>
        /// <param name="thisFlow">流程。</param>
        /// <param name="Value">主键值。</param>
        /// <returns></returns>
        public static string ConvertMasterDataSetPrimaryKeyValue(this JALSALIA.Workflow.Flow thisFlow, string Value)
        {
            // Only the first data set flagged IsMaster is used to pick the key type.
            WfDataSet p_WfDataSet = WfLibrary.GetWfDataSets(thisFlow).FirstOrDefault(p => p.IsMaster);
            return ConvertPrimaryKeyValue(p_WfDataSet, Value);
        }
        /// <summary>
        /// 获取表单数据实体。
        /// </summary>
        /// <param name="thisFlow">流程。</param>
        /// <returns></returns>
        public static System.Data.DataSet GetData(this JALSALIA.Workflow.Flow thisFlow)
        {
            System.Data.DataSet p_result = new System.Data.DataSet();
            // Every data set of the flow is queried with the converted empty Guid as its key.
            // Unless a row has that key, each table holds the single blank default row that
            // GetTableData builds.
            foreach (WfDataSet item in WfLibrary.GetWfDataSets(thisFlow))
            {
                // Each table is named after its data set. DataSet.Tables.Add throws if two data
                // sets of the flow resolve to the same table name.
                p_result.Tables.Add(GetTableData(item.Connection, item.DataSet, item.PrimaryKey, item.ConvertPrimaryKeyValue(System.Guid.Empty.ToString())));
            }
            return p_result;
        }
        /// <summary>
        /// 获取表单数据实体。
        /// </summary>
        /// <param name="thisFlowInstance">流程流程实体。</param>
        /// <returns></returns>
        public static System.Data.DataSet GetData(this JALSALIA.Workflow.FlowInstance thisFlowInstance)
        {
            System.Data.DataSet p_result = new System.Data.DataSet();
            // This has the same shape as the flow overload, except that the master data set is
            // read using the instance id as its key. Every other data set still gets the empty
            // Guid key, and so its blank default row unless a row matches.
            foreach (WfDataSet item in WfLibrary.GetWfDataSets(thisFlowInstance.Flow))
            {
                if (item.IsMaster)
                {
                    p_result.Tables.Add(GetTableData(item.Connection, item.DataSet, item.PrimaryKey, item.ConvertPrimaryKeyValue(thisFlowInstance.Id.ToString())));        
                }
                else
                {
                    p_result.Tables.Add(GetTableData(item.Connection, item.DataSet, item.PrimaryKey, item.ConvertPrimaryKeyValue(System.Guid.Empty.ToString())));        
                }
            }
            return p_result;
        }
        /// <summary>
        /// 获取数据表数据。
        /// </summary>
        /// <param name="Connection">连接名称。</param>
        /// <param name="DataSet">表名。</param>
        /// <param name="PrimaryKey">主键。</param>
        /// <param name="Value">主键值。</param>
        /// <returns></returns>
        private static System.Data.DataTable GetTableData(string Connection, string DataSet, string PrimaryKey, string Value)
        {
            // Connection names a connectionStrings entry. The table and key column names are
            // written into the SQL text, while the key value is bound to the single '?'
            // placeholder.
            string ConnString = System.Configuration.ConfigurationManager.ConnectionStrings[Connection].ConnectionString;
            string SqlString = "select * from " + DataSet + " where " + PrimaryKey + " = ?";
            System.Data.OleDb.OleDbConnection Connect = new System.Data.OleDb.OleDbConnection(ConnString);
            System.Data.OleDb.OleDbDataAdapter Adapter = new System.Data.OleDb.OleDbDataAdapter(SqlString, Connect);
            // OleDb matches parameters by position, so the '@Value' name has no effect. A null
            // value is sent as an empty string.
            Adapter.SelectCommand.Parameters.AddWithValue("@Value", Value ?? string.Empty);
            System.Data.DataSet DataResult = new System.Data.DataSet();
            // Loading the schema first gives the columns their AllowDBNull settings and other
            // constraints, which the blank-row step below relies on. FillSchema and Fill open and
            // close the connection themselves.
            Adapter.FillSchema(DataResult, System.Data.SchemaType.Mapped);
            Adapter.Fill(DataResult);
            System.Data.DataTable p_table = DataResult.Tables[0];
            // The table is renamed to the data set name, which UploadForm later matches against
            // the master data set's name.
            p_table.TableName = DataSet;
            // When no row matches, one new row is added so that callers can always read Rows[0].
            // The row is added only after its non-nullable columns are filled, because adding it
            // earlier would violate those constraints.
            if (p_table.Rows.Count == 0)
            {
                System.Data.DataRow row = p_table.NewRow();
                //为不允许空的列指定默认值
                foreach (System.Data.DataColumn column in p_table.Columns)
                {
                    // A column that NewRow already filled from a schema default keeps that value;
                    // only columns that are still DBNull and disallow nulls are filled. Nullable
                    // columns stay DBNull.
                    if (System.Convert.IsDBNull(row[column]) && column.AllowDBNull == false)
                    {
                        row[column] = Utility.GetFieldEmptyStringValue(column.DataType);
                    }
                }
                p_table.Rows.Add(row);
            }
            // A copy is returned because a DataTable can belong to only one DataSet, and both
            // GetData overloads add the result to their own DataSet.
            return p_table.Copy();
        }
        /// <summary>
        /// 判断字段是否存在。
        /// </summary>
        /// <param name="table">数据集。</param>
        /// <param name="fieldName">字段名。</param>
        /// <returns></returns>
        public static bool FieldExists(this System.Data.DataTable table, string fieldName)
        {
            // Names are compared in lower case, so 'ID' matches 'id'. A null table gives false
            // rather than an exception.
            if (table != null)
            {
                foreach (System.Data.DataColumn dc in table.Columns)
                {
                    if (dc.ColumnName.ToLower() == fieldName.ToLower())
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// 判断字段是否存在。
        /// </summary>
        /// <param name="table">数据集。</param>
        /// <param name="fieldName">字段名。</param>
        /// <returns></returns>
        public static bool AdoFieldExists(this ADODB.Recordset table, string fieldName)
        {
            // This is the same case-insensitive check as FieldExists, walking an ADO Recordset's
            // Fields by index.
            if (table != null)
            {
                for (int i = 0; i < table.Fields.Count; i++)
                {
                    if (table.Fields[i].Name.ToLower() == fieldName.ToLower())
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// 生成自动填写的机构表头部分。
        /// </summary>
        /// <param name="thisStep">步骤。</param>
        /// <param name="OrgName">机构名称。</param>
        /// <returns></returns>
        public static string ShowFormHead(this JALSALIA.Workflow.Step thisStep, string OrgName)
        {
            // The result is an HTML table: OrgName in large red type on the first line, then the
            // flow name and the step name joined by '-'. For example, flow 'Leave' and step
            // 'Approve' give 'Leave-Approve'.
            return "<table width=\"100%\" border=\"0\"><tr><td align=\"center\" width=\"100%\"><font color=\"red\" face=\"宋体\" size=\"6\">" + OrgName + "</font><br><font color=\"red\" size=\"5\" face=\"宋体\">" + thisStep.Flow.Name + "-" + thisStep.Name + "</font></td></tr></table>";
        }
        /// <summary>
        /// 输出异常信息的详细内容。
        /// </summary>
        /// <param name="e">异常实例。</param>
        /// <returns></returns>
        public static string ShowErrorInfo(this System.Exception e)
        {
            // The doubled backslashes put the two characters backslash and 'n' between the
            // sections, not real line breaks, so the returned text stays on one line.
            return "发生错误\\n错误信息：" + e.Message + "\\n错误源：" + e.Source + "\\n详细信息:\\n" + e.StackTrace;
        }
        /// <summary>
        /// 处理公文流转的文件。
        /// </summary>
        /// <param name="RelativeTargetPath">目标路径。</param>
        /// <param name="RelativeTempPath">临时文件路径。</param>
        /// <returns></returns>
        public static string DisposeOfficeFiles(string RelativeTargetPath, string RelativeTempPath)
        {
            // The method returns the relative paths of the copied files joined by ';', or an empty
            // string when nothing is copied.
            string p_file = string.Empty;//返回文件列表
            string p_tempPath = Share.IO.GetAbsolutePath(RelativeTempPath);
            // Both paths are made to end with a backslash. This lets the comparison below and the
            // 'path + name' joins work whether or not the input had one.
            p_tempPath = p_tempPath.EndsWith("\\") == true ? p_tempPath : p_tempPath + "\\";
            string p_path = Share.IO.GetAbsolutePath(RelativeTargetPath);
            p_path = p_path.EndsWith("\\") == true ? p_path : p_path + "\\";
            bool p_existsPath = System.IO.Directory.Exists(p_path);
            // Nothing happens when no temp path is given, or when the temp path equals the target
            // ignoring case. Skipping this case keeps the target from being emptied and then
            // copied onto itself.
            if (!string.IsNullOrEmpty(RelativeTempPath) && (p_tempPath.ToLower() != p_path.ToLower()))
            {
                System.IO.DirectoryInfo p_basePath = new System.IO.DirectoryInfo(p_tempPath);
                if (p_basePath.Exists)
                {
                    // Only the files directly inside the target folder are deleted before copying.
                    // Its subfolders and their files are left alone.
                    if (p_existsPath)//判断目标路径是否存在
                    {
                        System.IO.DirectoryInfo p_dir = new System.IO.DirectoryInfo(p_path);
                        foreach (System.IO.FileInfo item in p_dir.GetFiles())
                        {
                            //不判断文件是否存在，直接覆盖
                            item.Delete();
                        }
                    }
                    // Files are gathered from the temp folder and all its subfolders but written
                    // flat into the target folder. Two files with the same name therefore land on
                    // one target, the later copy wins, and that path enters the list twice.
                    foreach (System.IO.FileInfo item in p_basePath.GetFiles("*", System.IO.SearchOption.AllDirectories))
                    {
                        // The target folder is created only when there is at least one file to
                        // copy, so an empty temp folder leaves no new folder behind.
                        if (!p_existsPath)
                        {
                            p_existsPath = System.IO.Directory.CreateDirectory(p_path).Exists;
                        }
                        if (string.IsNullOrEmpty(p_file))
                        {
                            // CopyTo overwrites any existing file. The recorded path is the copy's
                            // full name passed through Share.IO.GetRelativePath.
                            p_file = Share.IO.GetRelativePath(item.CopyTo(p_path + item.Name, true).FullName);
                        }
                        else
                        {
                            p_file = p_file + ";" + Share.IO.GetRelativePath(item.CopyTo(p_path + item.Name, true).FullName);
                        }
                    }
                }
            }
            return p_file;
        }
        /// <summary>
        /// 设置CDATA字段值。
        /// </summary>
        /// <param name="element">节点。</param>
        /// <param name="value">值。</param>
        public static void SetCDataValue(this System.Xml.Linq.XElement element, string value)
        {
            // All child nodes, text and child elements alike, are removed first. The element then
            // holds only this CDATA section, so its Value returns exactly the new string.
            // Attributes such as 'name' are kept.
            element.RemoveNodes();
            element.Add(new System.Xml.Linq.XCData(value));
        }
        /// <summary>
        /// 按名称获取数据集。
        /// </summary>
        /// <param name="DataSets">数据集的集合。</param>
        /// <param name="Name">数据集名称。</param>
        /// <returns></returns>
        public static FormParam.FormDataSet GetDataSet(this System.Collections.Generic.IEnumerable<FormParam.FormDataSet> DataSets, string Name)
        {
            // Names are compared in lower case. The first match wins, and null is returned when
            // nothing matches.
            return DataSets.FirstOrDefault(p => p.Name.ToLower() == Name.ToLower());
        }
        /// <summary>
        /// 按名称获取字段。
        /// </summary>
        /// <param name="DataSet">数据集。</param>
        /// <param name="Name">字段名称。</param>
        /// <returns></returns>
        public static FormParam.FormDataSet.FormField GetField(this FormParam.FormDataSet DataSet, string Name)
        {
            // This is the same lower-cased name lookup over the data set's fields. Fields is a
            // deferred query, so each call rebuilds the field wrappers from the XML.
            return DataSet.Fields.FirstOrDefault(p => p.Name.ToLower() == Name.ToLower());
        }
        /// <summary>
        /// 获取数据集的第一行。
        /// </summary>
        /// <param name="DataSet">数据集。</param>
        /// <returns></returns>
        public static FormParam.FormDataSet.FormRow GetRow(this FormParam.FormDataSet DataSet)
        {
            // Returns the first row, or null when the data set has no rows.
            return GetRow(DataSet, 0);
        }
        /// <summary>
        /// 获取数据集中指定索引的行。
        /// </summary>
        /// <param name="DataSet">数据集。</param>
        /// <param name="index">行索引。</param>
        /// <returns></returns>
        public static FormParam.FormDataSet.FormRow GetRow(this FormParam.FormDataSet DataSet, int index)
        {
            // Skip and Take give null for an index at or past the end instead of throwing. A
            // negative index skips nothing, so it returns the first row.
            return DataSet.Rows.Skip(index).Take(1).FirstOrDefault();
        }
        /// <summary>
        /// 按名称获取单元格。
        /// </summary>
        /// <param name="Row">数据行。</param>
        /// <param name="Name">单元格名称。</param>
        /// <returns></returns>
        public static FormParam.FormDataSet.FormCell GetCell(this FormParam.FormDataSet.FormRow Row, string Name)
        {
            // Cells are matched by lower-cased name. The first match is returned, or null when
            // none matches.
            return Row.Cells.FirstOrDefault(p => p.Name.ToLower() == Name.ToLower());
        }
        /// <summary>
        /// 表单参数相关操作。
        /// </summary>
        public class FormParam
        {
            #region 表单参数属性集
            /// <summary>
            /// FormParam wraps one form parameter XElement. Each field below caches the element
            /// that one property reads: it is found by XPath on the first get or set and reused
            /// afterwards. When the element is missing, the field stays null, so the search repeats
            /// on every access and the setter does nothing.
            /// </summary>
            System.Xml.Linq.XElement _thisElement = null;
            System.Xml.Linq.XElement _User = null;
            System.Xml.Linq.XElement _Beginer = null;
            System.Xml.Linq.XElement _Flow = null;
            System.Xml.Linq.XElement _Step = null;
            System.Xml.Linq.XElement _FlowInstance = null;
            System.Xml.Linq.XElement _Task = null;
            System.Xml.Linq.XElement _Group = null;
            System.Xml.Linq.XElement _DisposeContent = null;
            System.Xml.Linq.XElement _DisposeType = null;
            System.Xml.Linq.XElement _Topic = null;
            System.Xml.Linq.XElement _Idea = null;
            System.Xml.Linq.XElement _ArchiveType = null;
            System.Xml.Linq.XElement _ArchivePoint = null;
            System.Xml.Linq.XElement _ArchiveLoaction = null;
            System.Xml.Linq.XElement _SelectionBacker = null;
            System.Xml.Linq.XElement _HasSign = null;
            System.Xml.Linq.XElement _DocumentBody = null;
            System.Xml.Linq.XElement _IfSms = null;
            System.Collections.Generic.List<JALSALIA.Workflow.SelectionUnit> _SelectionUnits = null;
            System.Collections.Generic.IEnumerable<FormDataSet> _DataSets = null;
            #endregion
            /// <summary>
            /// The element is kept by reference, so setters on this object change the caller's tree
            /// directly.
            /// </summary>
            public FormParam(System.Xml.Linq.XElement thisElement)
            {
                this._thisElement = thisElement;
            }
            /// <summary>
            /// 归档类型。
            /// </summary>
            public JALSALIA.Workflow.ArchiveType ArchiveType
            {
                // An empty or missing type reads as ArchiveType.Unknown. Otherwise the text is
                // parsed as an int and cast, so '2' gives the enum value 2, and non-numeric text
                // throws.
                get
                {
                    if (this._ArchiveType == null)
                    {
                        this._ArchiveType = this._thisElement.XPathSelectElement(".//param[@name='step']/param[@name='archive']/param[@name='type']");
                    }
                    return this._ArchiveType != null && !string.IsNullOrEmpty(this._ArchiveType.Value) ? (JALSALIA.Workflow.ArchiveType)int.Parse(this._ArchiveType.Value) : JALSALIA.Workflow.ArchiveType.Unknown;
                }
                // The enum is stored as its integer text, and it is written only when that text
                // differs from the current value. If the form has no archive type element, the
                // value is dropped. Every setter in this class follows the same write-on-change,
                // write-only-if-present rule.
                set
                {
                    if (this._ArchiveType == null)
                    {
                        this._ArchiveType = this._thisElement.XPathSelectElement(".//param[@name='step']/param[@name='archive']/param[@name='type']");
                    }
                    if (this._ArchiveType != null && this._ArchiveType.Value != ((int)value).ToString())
                    {
                        FrameworkUtility.SetCDataValue(this._ArchiveType, ((int)value).ToString());
                    }
                }
            }
            /// <summary>
            /// 归档点。
            /// </summary>
            public string ArchivePoint {
                // A missing or empty archive point reads as an empty string.
                get
                {
                    if (this._ArchivePoint == null)
                    {
                        this._ArchivePoint = this._thisElement.XPathSelectElement(".//param[@name='step']/param[@name='archive']/param[@name='point']");
                    }
                    return this._ArchivePoint != null && !string.IsNullOrEmpty(this._ArchivePoint.Value) ? this._ArchivePoint.Value : string.Empty;
                }
                set
                {
                    if (this._ArchivePoint == null)
                    {
                        this._ArchivePoint = this._thisElement.XPathSelectElement(".//param[@name='step']/param[@name='archive']/param[@name='point']");
                    }
                    if (this._ArchivePoint != null && this._ArchivePoint.Value != value)
                    {
                        FrameworkUtility.SetCDataValue(this._ArchivePoint, value);
                    }
                }
            }
            /// <summary>
            /// 归档位置。
            /// </summary>
            public string ArchiveLoaction {
                // This reads the 'loaction' param under step/archive, using the spelling in the
                // XPath. A missing or empty value gives an empty string.
                get
                {
                    if (this._ArchiveLoaction == null)
                    {
                        this._ArchiveLoaction = this._thisElement.XPathSelectElement(".//param[@name='step']/param[@name='archive']/param[@name='loaction']");
                    }
                    return this._ArchiveLoaction != null && !string.IsNullOrEmpty(this._ArchiveLoaction.Value) ? this._ArchiveLoaction.Value : string.Empty;
                }
                set
                {
                    if (this._ArchiveLoaction == null)
                    {
                        this._ArchiveLoaction = this._thisElement.XPathSelectElement(".//param[@name='step']/param[@name='archive']/param[@name='loaction']");
                    }
                    if (this._ArchiveLoaction != null && this._ArchiveLoaction.Value != value)
                    {
                        FrameworkUtility.SetCDataValue(this._ArchiveLoaction, value);
                    }
                }
            }
            /// <summary>
            /// 选择回退至的步骤。
            /// </summary>
            public JALSALIA.Workflow.HandcraftStep SelectionBacker
            {
                // The step is loaded through HandcraftStepFactory on every read; only the element
                // is cached, not the step. A missing or empty id gives null.
                get
                {
                    if (_SelectionBacker == null)
                    {
                        _SelectionBacker = _thisElement.XPathSelectElement(".//param[@name='step']/param[@name='selectionbacker']");
                    }
                    return _SelectionBacker != null && !string.IsNullOrEmpty(_SelectionBacker.Value) ? JALSALIA.Workflow.HandcraftStepFactory.Instance().Load(_SelectionBacker.Value) : null;
                }
                // The step's Id is written as its text, so a null step throws here.
                set
                {
                    if (this._SelectionBacker == null)
                    {
                        this._SelectionBacker = this._thisElement.XPathSelectElement(".//param[@name='step']/param[@name='selectionbacker']");
                    }
                    if (this._SelectionBacker != null && this._SelectionBacker.Value != value.Id.ToString())
                    {
                        FrameworkUtility.SetCDataValue(this._SelectionBacker, value.Id.ToString());
                    }
                }
            }
            /// <summary>
            /// 公文是否含有附属证件。
            /// </summary>
            public string HasSign
            {
                // The first 'hassign' param anywhere below the root is used, not one nested under
                // the step param. A missing or empty value reads as an empty string.
                get
                {
                    if (_HasSign == null)
                    {
                        _HasSign = _thisElement.XPathSelectElement(".//param[@name='hassign']");
                    }
                    return _HasSign != null && !string.IsNullOrEmpty(_HasSign.Value) ? _HasSign.Value : string.Empty;
                }
                set
                {
                    if (this._HasSign == null)
                    {
                        this._HasSign = this._thisElement.XPathSelectElement(".//param[@name='hassign']");
                    }
                    if (this._HasSign != null && this._HasSign.Value != value)
                    {
                        FrameworkUtility.SetCDataValue(this._HasSign, value);
                    }
                }
            }
            /// <summary>
            /// 文本内容。
            /// </summary>
            public string DocumentBody
            {
                // The body is the element's full text. UploadForm reads the same 'documentbody'
                // param directly from the context's form XML.
                get
                {
                    if (_DocumentBody == null)
                    {
                        _DocumentBody = _thisElement.XPathSelectElement(".//param[@name='documentbody']");
                    }
                    return _DocumentBody != null && !string.IsNullOrEmpty(_DocumentBody.Value) ? _DocumentBody.Value : string.Empty;
                }
                set
                {
                    if (this._DocumentBody == null)
                    {
                        this._DocumentBody = this._thisElement.XPathSelectElement(".//param[@name='documentbody']");
                    }
                    if (this._DocumentBody != null && this._DocumentBody.Value != value)
                    {
                        FrameworkUtility.SetCDataValue(this._DocumentBody, value);
                    }
                }
            }
            /// <summary>
            /// 当前用户。
            /// </summary>
            public JALSALIA.Common.SimpleMemberInfo User
            {
                // The user id text is wrapped in a new SimpleMemberInfo on each read. A missing or
                // empty id gives null.
                get
                {
                    if (_User == null)
                    {
                        _User = _thisElement.XPathSelectElement(".//param[@name='user']/param[@name='id']");
                    }
                    return _User != null && !string.IsNullOrEmpty(_User.Value) ? new JALSALIA.Common.SimpleMemberInfo(_User.Value) : null;
                }
                set
                {
                    if (this._User == null)
                    {
                        this._User = this._thisElement.XPathSelectElement(".//param[@name='user']/param[@name='id']");
                    }
                    if (this._User != null && this._User.Value != value.Id.ToString())
                    {
                        FrameworkUtility.SetCDataValue(this._User, value.Id.ToString());
                    }
                }
            }
            /// <summary>
            /// 启动者。
            /// </summary>
            public JALSALIA.Common.SimpleMemberInfo Beginer
            {
                // The starter's id is found under the instance param rather than the user param.
                // It follows the same null rule as User.
                get
                {
                    if (_Beginer == null)
                    {
                        _Beginer = _thisElement.XPathSelectElement(".//param[@name='instance']/param[@name='beginer']/param[@name='id']");
                    }
                    return _Beginer != null && !string.IsNullOrEmpty(_Beginer.Value) ? new JALSALIA.Common.SimpleMemberInfo(_Beginer.Value) : null;
                }
                set
                {
                    if (this._Beginer == null)
                    {
                        this._Beginer = this._thisElement.XPathSelectElement(".//param[@name='instance']/param[@name='beginer']/param[@name='id']");
                    }
                    if (this._Beginer != null && this._Beginer.Value != value.Id.ToString())
                    {
                        FrameworkUtility.SetCDataValue(this._Beginer, value.Id.ToString());
                    }
                }
            }
            /// <summary>
            /// 流程。
            /// </summary>
            public JALSALIA.Workflow.Flow Flow
            {
                // The flow is loaded by id through FlowFactory on every read. FlowInstance and
                // Group below depend on this property.
                get
                {
                    if (_Flow == null)
                    {
                        _Flow = _thisElement.XPathSelectElement(".//param[@name='flow']/param[@name='id']");
                    }
                    return _Flow != null && !string.IsNullOrEmpty(_Flow.Value) ? JALSALIA.Workflow.FlowFactory.Instance().Load(_Flow.Value) : null;
                }
                set
                {
                    if (this._Flow == null)
                    {
                        this._Flow = this._thisElement.XPathSelectElement(".//param[@name='flow']/param[@name='id']");
                    }
                    if (this._Flow != null && this._Flow.Value != value.Id.ToString())
                    {
                        FrameworkUtility.SetCDataValue(this._Flow, value.Id.ToString());
                    }
                }
            }
            /// <summary>
            /// 步骤。
            /// </summary>
            public JALSALIA.Workflow.HandcraftStep Step
            {
                // This reads the step id param, which sits beside the archive and selectionbacker
                // params under the same step param.
                get
                {
                    if (_Step == null)
                    {
                        _Step = _thisElement.XPathSelectElement(".//param[@name='step']/param[@name='id']");
                    }
                    return _Step != null && !string.IsNullOrEmpty(_Step.Value) ? JALSALIA.Workflow.HandcraftStepFactory.Instance().Load(_Step.Value) : null;
                }
                set
                {
                    if (this._Step == null)
                    {
                        this._Step = this._thisElement.XPathSelectElement(".//param[@name='step']/param[@name='id']");
                    }
                    if (this._Step != null && this._Step.Value != value.Id.ToString())
                    {
                        FrameworkUtility.SetCDataValue(this._Step, value.Id.ToString());
                    }
                }
            }
            /// <summary>
            /// 工作流流程实体。
            /// </summary>
            public JALSALIA.Workflow.FlowInstance FlowInstance
            {
                // The instance is loaded through the Flow property, so reading it loads the flow
                // first. The flow id param must be present whenever the instance id is.
                get
                {
                    if (_FlowInstance == null)
                    {
                        _FlowInstance = _thisElement.XPathSelectElement(".//param[@name='instance']/param[@name='id']");
                    }
                    return _FlowInstance != null && !string.IsNullOrEmpty(_FlowInstance.Value) ? Flow.LoadInstance(_FlowInstance.Value) : null;
                }
                set
                {
                    if (this._FlowInstance == null)
                    {
                        this._FlowInstance = this._thisElement.XPathSelectElement(".//param[@name='instance']/param[@name='id']");
                    }
                    if (this._FlowInstance != null && this._FlowInstance.Value != value.Id.ToString())
                    {
                        FrameworkUtility.SetCDataValue(this._FlowInstance, value.Id.ToString());
                    }
                }
            }
            /// <summary>
            /// 任务。
            /// </summary>
            public JALSALIA.Workflow.HandcraftTask Task
            {
                // The task is loaded by its id text through HandcraftTaskFactory on each read.
                get
                {
                    if (_Task == null)
                    {
                        _Task = _thisElement.XPathSelectElement(".//param[@name='task']/param[@name='id']");
                    }
                    return _Task != null && !string.IsNullOrEmpty(_Task.Value) ? JALSALIA.Workflow.HandcraftTaskFactory.Instance().Load(_Task.Value) : null;
                }
                set
                {
                    if (this._Task == null)
                    {
                        this._Task = this._thisElement.XPathSelectElement(".//param[@name='task']/param[@name='id']");
                    }
                    if (this._Task != null && this._Task.Value != value.Id.ToString())
                    {
                        FrameworkUtility.SetCDataValue(this._Task, value.Id.ToString());
                    }
                }
            }
            /// <summary>
            /// 任务组。
            /// </summary>
            public JALSALIA.Workflow.TaskGroup Group
            {
                // The group id is parsed as a Guid and loaded from FlowInstance, so one read
                // chains three loads: flow, then instance, then group. A value that is not a Guid
                // throws.
                get
                {
                    if (_Group == null)
                    {
                        _Group = _thisElement.XPathSelectElement(".//param[@name='group']/param[@name='id']");
                    }
                    return _Group != null && !string.IsNullOrEmpty(_Group.Value) ? FlowInstance.LoadTaskGroup(new System.Guid(_Group.Value)) : null;
                }
                set
                {
                    if (this._Group == null)
                    {
                        this._Group = this._thisElement.XPathSelectElement(".//param[@name='group']/param[@name='id']");
                    }
                    if (this._Group != null && this._Group.Value != value.Id.ToString())
                    {
                        FrameworkUtility.SetCDataValue(this._Group, value.Id.ToString());
                    }
                }
            }
            /// <summary>
            /// 阅办文件的处理意见。
            /// </summary>
            public string DisposeContent
            {
                // Unlike the properties above, an empty element is returned as it is; only a
                // missing element maps to an empty string.
                get
                {
                    if (_DisposeContent == null)
                    {
                        _DisposeContent = _thisElement.XPathSelectElement(".//param[@name='disposecontent']");
                    }
                    return _DisposeContent != null ? _DisposeContent.Value : string.Empty;
                }
                set
                {
                    if (this._DisposeContent == null)
                    {
                        this._DisposeContent = this._thisElement.XPathSelectElement(".//param[@name='disposecontent']");
                    }
                    if (this._DisposeContent != null && this._DisposeContent.Value != value)
                    {
                        FrameworkUtility.SetCDataValue(this._DisposeContent, value);
                    }
                }
            }
            /// <summary>
            /// 阅文类型。
            /// </summary>
            public string DisposeType
            {
                // Same read rule as DisposeContent: the text when the element is present, an empty
                // string when it is missing.
                get
                {
                    if (_DisposeType == null)
                    {
                        _DisposeType = _thisElement.XPathSelectElement(".//param[@name='disposetype']");
                    }
                    return _DisposeType != null ? _DisposeType.Value : string.Empty;
                }
                set
                {
                    if (this._DisposeType == null)
                    {
                        this._DisposeType = this._thisElement.XPathSelectElement(".//param[@name='disposetype']");
                    }
                    if (this._DisposeType != null && this._DisposeType.Value != value)
                    {
                        FrameworkUtility.SetCDataValue(this._DisposeType, value);
                    }
                }
            }
            /// <summary>
            /// 会议安排的主题。
            /// </summary>
            public string Topic
            {
                // The first 'topic' param in document order is bound, with the same empty-string
                // rule for a missing element.
                get
                {
                    if (_Topic == null)
                    {
                        _Topic = _thisElement.XPathSelectElement(".//param[@name='topic']");
                    }
                    return _Topic != null ? _Topic.Value : string.Empty;
                }
                set
                {
                    if (this._Topic == null)
                    {
                        this._Topic = this._thisElement.XPathSelectElement(".//param[@name='topic']");
                    }
                    if (this._Topic != null && this._Topic.Value != value)
                    {
                        FrameworkUtility.SetCDataValue(this._Topic, value);
                    }
                }
            }
            /// <summary>
            /// 处理意见。
            /// </summary>
            public string Idea
            {
                // The first 'idea' param anywhere below the root is bound, so an 'idea' param
                // nested elsewhere in the XML could be picked up first.
                get
                {
                    if (_Idea == null)
                    {
                        _Idea = _thisElement.XPathSelectElement(".//param[@name='idea']");
                    }
                    return _Idea != null ? _Idea.Value : string.Empty;
                }
                set
                {
                    if (this._Idea == null)
                    {
                        this._Idea = this._thisElement.XPathSelectElement(".//param[@name='idea']");
                    }
                    if (this._Idea != null && this._Idea.Value != value)
                    {
                        FrameworkUtility.SetCDataValue(this._Idea, value);
                    }
                }
            }
            /// <summary>
            /// 发送短信。
            /// </summary>
            public string IfSms
            {
                // Same pattern as the other text properties, bound to the first 'ifsms' param in
                // document order.
                get
                {
                    if (_IfSms == null)
                        _IfSms = _thisElement.XPathSelectElement(".//param[@name='ifsms']");
                    return _IfSms != null ? _IfSms.Value : string.Empty;
                }
                set
                {
                    if (this._IfSms == null)
                        this._IfSms = this._thisElement.XPathSelectElement(".//param[@name='ifsms']");
                    if (this._IfSms != null && this._IfSms.Value != value)
                        FrameworkUtility.SetCDataValue(this._IfSms, value);
                }
            }
            /// <summary>
            /// 步骤选择集合。
            /// </summary>
            public System.Collections.Generic.IList<JALSALIA.Workflow.SelectionUnit> SelectionUnits
            {
                // The list is built once and cached, so later edits to the XML do not change it.
                // Units are grouped by type: all handcraft steps first, then auto steps, then flow
                // references, each group in document order, however the types are mixed in the
                // XML.
                get
                {
                    // A nextstep is taken only when its 'selected' child text is exactly '1' and
                    // its 'type' child text names one of the three step classes. Any other type is
                    // ignored.
                    if (_SelectionUnits == null)
                    {
                        // Every unit's DisposeTimeSpan must be integer text, or int.Parse throws
                        // while the list is built. Members and StandbyUnits stay deferred queries
                        // over the XML. A flow reference unit gets two standby lists: its own
                        // standbysteps and those under its 'reference' param.
                        _SelectionUnits = new System.Collections.Generic.List<JALSALIA.Workflow.SelectionUnit>();
                        //手工步骤的选择集合
                        _SelectionUnits.AddRange(this._thisElement.XPathSelectElements(".//param[@name='nextstep' and param[@name='selected' and text()='1'] and param[@name='type' and text()='JALSALIA.Workflow.HandcraftStep']]").Select<System.Xml.Linq.XElement, JALSALIA.Workflow.HandcraftSelectionUnit>(
                            p_unit => new JALSALIA.Workflow.HandcraftSelectionUnit()
                            {
                                Step = JALSALIA.Workflow.StepBuilderFactory.Instance().Builder.Load(p_unit.XPathSelectElement("param[@name='id']").Value),
                                DisposeTimeSpan = int.Parse(p_unit.XPathSelectElement("param[@name='disposetimespan']").Value),
                                Members = p_unit.XPathSelectElements("param[@name='members']/param[@name='member']").Select(p_member => new JALSALIA.Common.SimpleMemberInfo(p_member.XPathSelectElement("param[@name='id']").Value))
                            }));
                        //自动步骤的选择集合
                        _SelectionUnits.AddRange(this._thisElement.XPathSelectElements(".//param[@name='nextstep' and param[@name='selected' and text()='1'] and param[@name='type' and text()='JALSALIA.Workflow.AutoStep']]").Select<System.Xml.Linq.XElement, JALSALIA.Workflow.AutoSelectionUnit>(
                            p_unit => new JALSALIA.Workflow.AutoSelectionUnit()
                            {
                                Step = JALSALIA.Workflow.StepBuilderFactory.Instance().Builder.Load(p_unit.XPathSelectElement("param[@name='id']").Value),
                                StandbyUnits = p_unit.XPathSelectElements("param[@name='standbysteps']/param[@name='standbystep']").Select(p_standbystep => new JALSALIA.Workflow.HandcraftSelectionUnit()
                                {
                                    Step = JALSALIA.Workflow.StepBuilderFactory.Instance().Builder.Load(p_standbystep.XPathSelectElement("param[@name='id']").Value),
                                    DisposeTimeSpan = int.Parse(p_standbystep.XPathSelectElement("param[@name='disposetimespan']").Value),
                                    Members = p_standbystep.XPathSelectElements("param[@name='members']/param[@name='member']").Select(p_member => new JALSALIA.Common.SimpleMemberInfo(p_member.XPathSelectElement("param[@name='id']").Value))
                                })
                            }));
                        //流程引用步骤的选择集合
                        _SelectionUnits.AddRange(this._thisElement.XPathSelectElements(".//param[@name='nextstep' and param[@name='selected' and text()='1'] and param[@name='type' and text()='JALSALIA.Workflow.FlowReference']]").Select<System.Xml.Linq.XElement, JALSALIA.Workflow.FlowReferenceSelectionUnit>(
                            p_unit => new JALSALIA.Workflow.FlowReferenceSelectionUnit()
                            {
                                Step = JALSALIA.Workflow.StepBuilderFactory.Instance().Builder.Load(p_unit.XPathSelectElement("param[@name='id']").Value),
                                StandbyUnits = p_unit.XPathSelectElements("param[@name='standbysteps']/param[@name='standbystep']").Select(p_standbystep => new JALSALIA.Workflow.HandcraftSelectionUnit()
                                {
                                    Step = JALSALIA.Workflow.StepBuilderFactory.Instance().Builder.Load(p_standbystep.XPathSelectElement("param[@name='id']").Value),
                                    DisposeTimeSpan = int.Parse(p_standbystep.XPathSelectElement("param[@name='disposetimespan']").Value),
                                    Members = p_standbystep.XPathSelectElements("param[@name='members']/param[@name='member']").Select(p_member => new JALSALIA.Common.SimpleMemberInfo(p_member.XPathSelectElement("param[@name='id']").Value))
                                }),
                                ReferenceStandbyUnits = p_unit.XPathSelectElements("param[@name='reference']/param[@name='standbysteps']/param[@name='standbystep']").Select(p_standbystep => new JALSALIA.Workflow.HandcraftSelectionUnit()
                                {
                                    Step = JALSALIA.Workflow.StepBuilderFactory.Instance().Builder.Load(p_standbystep.XPathSelectElement("param[@name='id']").Value),
                                    DisposeTimeSpan = int.Parse(p_standbystep.XPathSelectElement("param[@name='disposetimespan']").Value),
                                    Members = p_standbystep.XPathSelectElements("param[@name='members']/param[@name='member']").Select(p_member => new JALSALIA.Common.SimpleMemberInfo(p_member.XPathSelectElement("param[@name='id']").Value))
                                })
                            }));
                    }
                    return _SelectionUnits;
                }
            }
            /// <summary>
            /// 数据集的集合。
            /// </summary>
            public System.Collections.Generic.IEnumerable<FormDataSet> DataSets
            {
                // The query is stored, not its results. Because Select is deferred, every
                // enumeration of DataSets builds fresh wrapper objects over the same XElements.
                // Edits through any wrapper still land in the shared XML, but the objects
                // themselves differ between enumerations.
                get
                {
                    // Each data set reads its name, ismaster and primarykey children. Each field
                    // reaches its data set's primarykey param two parents up. A row's cells are
                    // all descendant elements of the row, each named by its 'name' attribute.
                    if (_DataSets == null)
                    {
                        // For a cell, the data set is three parents up, through the cell, row and
                        // rows elements. Its field is the first field that has a name param and a
                        // child param whose text, lower-cased for ASCII letters by translate,
                        // equals the lower-cased cell name. A cell named 'Amount' therefore binds
                        // the datatype, status and other params of a field whose name reads
                        // 'amount' or 'AMOUNT'.
                        _DataSets = this._thisElement.XPathSelectElements(".//param[@name='dataset']").Select<System.Xml.Linq.XElement, FormDataSet>(
                            p_dataset => new FormDataSet()
                            {
                                _Name = p_dataset.XPathSelectElement("param[@name='name']"),
                                _IsMaster = p_dataset.XPathSelectElement("param[@name='ismaster']"),
                                _PrimaryKey = p_dataset.XPathSelectElement("param[@name='primarykey']"),
                                _Fields = p_dataset.XPathSelectElements("param[@name='fields']/param[@name='field']").Select<System.Xml.Linq.XElement, FormDataSet.FormField>(
                                    p_field => new FormDataSet.FormField()
                                    {
                                        _Name = p_field.XPathSelectElement("param[@name='name']"),
                                        _IsPrimaryKey = p_field.Parent.Parent.XPathSelectElement("param[@name='primarykey']"),
                                        _DataType = p_field.XPathSelectElement("param[@name='datatype']"),
                                        _Status = p_field.XPathSelectElement("param[@name='status']"),
                                        _ValidateStatus = p_field.XPathSelectElement("param[@name='validatestatus']"),
                                        _ControlType = p_field.XPathSelectElement("param[@name='controltype']"),
                                        _DefaultValue = p_field.XPathSelectElement("param[@name='defaultvalue']"),
                                        _ExtendedProperty = p_field.XPathSelectElement("param[@name='extendedproperty']"),
                                    }),
                                _Rows = p_dataset.XPathSelectElements("param[@name='rows']/param[@name='row']").Select<System.Xml.Linq.XElement, FormDataSet.FormRow>(
                                    p_row => new FormDataSet.FormRow()
                                    {
                                        _Cells = p_row.Descendants().Select<System.Xml.Linq.XElement, FormDataSet.FormCell>(
                                            p_cell => new FormDataSet.FormCell()
                                            {
                                                _Name = p_cell.Attribute("name"),
                                                _IsPrimaryKey = p_cell.Parent.Parent.Parent.XPathSelectElement("param[@name='primarykey']"),
                                                _DataType = p_cell.Parent.Parent.Parent.XPathSelectElement("param[@name='fields']/param[@name='field' and param[@name='name'] and param[translate(., 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz')='" + p_cell.Attribute("name").Value.ToLower() + "']]").XPathSelectElement("param[@name='datatype']"),
                                                _Value = p_cell,
                                                _Status = p_cell.Parent.Parent.Parent.XPathSelectElement("param[@name='fields']/param[@name='field' and param[@name='name'] and param[translate(., 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz')='" + p_cell.Attribute("name").Value.ToLower() + "']]").XPathSelectElement("param[@name='status']"),
                                                _ValidateStatus = p_cell.Parent.Parent.Parent.XPathSelectElement("param[@name='fields']/param[@name='field' and param[@name='name'] and param[translate(., 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz')='" + p_cell.Attribute("name").Value.ToLower() + "']]").XPathSelectElement("param[@name='validatestatus']"),
                                                _ControlType = p_cell.Parent.Parent.Parent.XPathSelectElement("param[@name='fields']/param[@name='field' and param[@name='name'] and param[translate(., 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz')='" + p_cell.Attribute("name").Value.ToLower() + "']]").XPathSelectElement("param[@name='controltype']"),
                                                _DefaultValue = p_cell.Parent.Parent.Parent.XPathSelectElement("param[@name='fields']/param[@name='field' and param[@name='name'] and param[translate(., 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz')='" + p_cell.Attribute("name").Value.ToLower() + "']]").XPathSelectElement("param[@name='defaultvalue']"),
                                                _ExtendedProperty = p_cell.Parent.Parent.Parent.XPathSelectElement("param[@name='fields']/param[@name='field' and param[@name='name'] and param[translate(., 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz')='" + p_cell.Attribute("name").Value.ToLower() + "']]").XPathSelectElement("param[@name='extendedproperty']"),
                                            })
                                    })
                            });
                    }
                    // GetDataSet and the other extension methods re-run this cached query each
                    // time they enumerate it.
                    return _DataSets;
                }
            }
            /// <summary>
            /// 表示动态表单中的一项数据集。
            /// </summary>
            public class FormDataSet
            {
                /// <summary>
                /// A FormDataSet holds references to elements of the shared form XML rather than
                /// copied values, so its getters always return the current text. The DataSets query
                /// fills these internal fields.
                /// </summary>
                internal System.Xml.Linq.XElement _Name;
                /// <summary>
                /// 数据集名称。
                /// </summary>
                public string Name
                {
                    get
                    {
                        return _Name.Value;
                    }
                }

                internal System.Xml.Linq.XElement _IsMaster;
                /// <summary>
                /// 是否为主数据集。
                /// </summary>
                public bool IsMaster
                {
                    get
                    {
                        // Only the exact text '1' means master; '0', 'true' or an empty value all
                        // read as false.
                        return this._IsMaster.Value == "1";
                    }
                }
                internal System.Xml.Linq.XElement _PrimaryKey;
                /// <summary>
                /// 主键。
                /// </summary>
                public string PrimaryKey
                {
                    get
                    {
                        // This is the key column name text, which FormField and FormCell compare
                        // with their own names.
                        return _PrimaryKey.Value;
                    }
                }
                internal System.Collections.Generic.IEnumerable<FormField> _Fields;
                /// <summary>
                /// 字段的集合。
                /// </summary>
                public System.Collections.Generic.IEnumerable<FormField> Fields
                {
                    get
                    {
                        // Fields and Rows are the deferred queries built in DataSets, so
                        // enumerating them again creates new wrappers over the same elements.
                        return _Fields;
                    }
                }
                internal System.Collections.Generic.IEnumerable<FormRow> _Rows;
                /// <summary>
                /// 行的集合。
                /// </summary>
                public System.Collections.Generic.IEnumerable<FormRow> Rows
                {
                    get
                    {
                        return _Rows;
                    }
                }
                /// <summary>
                /// 表示数据集中的一个字段。
                /// </summary>
                public class FormField
                {
                    /// <summary>
                    /// A field wraps the params of one entry in its data set's 'fields' list.
                    /// </summary>
                    internal System.Xml.Linq.XElement _Name;
                    /// <summary>
                    /// 字段名称。
                    /// </summary>
                    public string Name
                    {
                        get
                        {
                            return _Name.Value;
                        }
                    }

                    internal System.Xml.Linq.XElement _IsPrimaryKey;
                    /// <summary>
                    /// 是否为主键。
                    /// </summary>
                    public bool IsPrimaryKey
                    {
                        get
                        {
                            // True when the data set's primarykey text equals this field's name
                            // ignoring case, for example key 'ID' and field 'id'.
                            return _IsPrimaryKey.Value.ToLower() == this._Name.Value.ToLower();
                        }
                    }
                    
                    internal System.Xml.Linq.XElement _DataType;
                    /// <summary>
                    /// 数据类型。
                    /// </summary>
                    public string DataType
                    {
                        get
                        {
                            return _DataType.Value;
                        }
                    }
                    internal System.Xml.Linq.XElement _Status;
                    /// <summary>
                    /// 字段状态。
                    /// </summary>
                    public FieldStatusType Status
                    {
                        get
                        {
                            int p_result = 0;
                            // Text that is not an integer, including empty text, reads as
                            // FieldStatusType.Visable. Any integer is cast, even one the enum does
                            // not name.
                            return int.TryParse(this._Status.Value, out p_result) ? (FieldStatusType)p_result : FieldStatusType.Visable;
                        }
                        set
                        {
                            // The status is stored as the enum's integer text and written only
                            // when it differs from the current text.
                            string p_value = ((int)value).ToString();
                            if (_Status.Value != p_value)
                            {
                                FrameworkUtility.SetCDataValue(_Status, p_value);
                            }
                        }
                    }

                    internal System.Xml.Linq.XElement _ValidateStatus;
                    /// <summary>
                    /// 验证状态。
                    /// </summary>
                    public FieldValidateStatusType ValidateStatus
                    {
                        get
                        {
                            int p_result = 0;
                            // Text that is not an integer reads as
                            // FieldValidateStatusType.Unknown; any integer is cast.
                            return int.TryParse(this._ValidateStatus.Value, out p_result) ? (FieldValidateStatusType)p_result : FieldValidateStatusType.Unknown;
                        }
                        set
                        {
                            string p_value = ((int)value).ToString();
                            if (this._ValidateStatus.Value != p_value)
                            {
                                FrameworkUtility.SetCDataValue(this._ValidateStatus, p_value);
                            }
                        }
                    }

                    internal System.Xml.Linq.XElement _ControlType;
                    /// <summary>
                    /// 控件类型。
                    /// </summary>
                    public string ControlType
                    {
                        get
                        {
                            return _ControlType.Value;
                        }
                        set
                        {
                            // ControlType, DefaultValue and ExtendedProperty write straight into
                            // the field's params when the text changes. Cells bound to this field
                            // then see the new text.
                            if (_ControlType.Value != value)
                            {
                                FrameworkUtility.SetCDataValue(_ControlType, value);
                            }
                        }
                    }

                    internal System.Xml.Linq.XElement _DefaultValue;
                    /// <summary>
                    /// 默认值。
                    /// </summary>
                    public string DefaultValue
                    {
                        get
                        {
                            return _DefaultValue.Value;
                        }
                        set
                        {
                            if (this._DefaultValue.Value != value)
                            {
                                FrameworkUtility.SetCDataValue(this._DefaultValue, value);
                            }
                        }
                    }
                    internal System.Xml.Linq.XElement _ExtendedProperty;
                    /// <summary>
                    /// 扩展属性。
                    /// </summary>
                    public string ExtendedProperty
                    {
                        get
                        {
                            return this._ExtendedProperty.Value;
                        }
                        set
                        {
                            if (this._ExtendedProperty.Value != value)
                            {
                                FrameworkUtility.SetCDataValue(this._ExtendedProperty, value);
                            }
                        }
                    }
                }
                /// <summary>
                /// 表示数据集中的一个数据行。
                /// </summary>
                public class FormRow
                {
                    /// <summary>
                    /// A row is just its cells. Every descendant element of the row counts as a
                    /// cell, including elements nested inside another cell.
                    /// </summary>
                    internal System.Collections.Generic.IEnumerable<FormCell> _Cells;
                    /// <summary>
                    /// 列的集合。
                    /// </summary>
                    public System.Collections.Generic.IEnumerable<FormCell> Cells
                    {
                        get
                        {
                            return this._Cells;
                        }
                    }
                }
                /// <summary>
                /// 表示数据集中的一个数据单元格。
                /// </summary>
                public class FormCell
                {
                    /// <summary>
                    /// Name comes from the cell element's 'name' attribute. The other descriptors
                    /// are elements borrowed from the matching field definition, so a cell always
                    /// reflects that field's current type and status.
                    /// </summary>
                    internal System.Xml.Linq.XAttribute _Name;
                    /// <summary>
                    /// 单元格名称，等于字段名称。
                    /// </summary>
                    public string Name
                    {
                        get
                        {
                            return this._Name.Value;
                        }
                    }

                    internal System.Xml.Linq.XElement _IsPrimaryKey;
                    /// <summary>
                    /// 指示当前的单元格是否为主键。
                    /// </summary>
                    public bool IsPrimaryKey
                    {
                        get
                        {
                            // Same case-insensitive comparison as FormField.IsPrimaryKey, against
                            // the data set's primarykey text.
                            return this._IsPrimaryKey.Value.ToLower() == this._Name.Value.ToLower();
                        }
                    }

                    internal System.Xml.Linq.XElement _DataType;
                    /// <summary>
                    /// 数据类型。
                    /// </summary>
                    public string DataType
                    {
                        get
                        {
                            return this._DataType.Value;
                        }
                    }

                    internal System.Xml.Linq.XElement _Value;
                    /// <summary>
                    /// 数值。
                    /// </summary>
                    public string Value
                    {
                        get
                        {
                            // The value is the cell element's own text. Setting it replaces the
                            // cell's content with CDATA while keeping the name attribute, so the
                            // cell still matches its field.
                            return this._Value.Value;
                        }
                        set
                        {
                            if (this._Value.Value != value)
                            {
                                FrameworkUtility.SetCDataValue(this._Value, value);
                            }
                        }
                    }
                    internal System.Xml.Linq.XElement _Status;
                    /// <summary>
                    /// 字段状态。
                    /// </summary>
                    public FieldStatusType Status
                    {
                        get
                        {
                            int p_result = 0;
                            // This is a read-only view of the matching field's status element,
                            // with the same Visable default; FormField.Status changes the value it
                            // reads.
                            return int.TryParse(this._Status.Value, out p_result) ? (FieldStatusType)p_result : FieldStatusType.Visable;
                        }
                    }

                    internal System.Xml.Linq.XElement _ValidateStatus;
                    /// <summary>
                    /// 验证状态。
                    /// </summary>
                    public FieldValidateStatusType ValidateStatus
                    {
                        get
                        {
                            int p_result;
                            // Same parsing and Unknown default as FormField.ValidateStatus,
                            // reading the matching field's element.
                            return int.TryParse(this._ValidateStatus.Value, out p_result) ? (FieldValidateStatusType)p_result : FieldValidateStatusType.Unknown;
                        }
                    }

                    internal System.Xml.Linq.XElement _ControlType;
                    /// <summary>
                    /// 控件类型。
                    /// </summary>
                    public string ControlType
                    {
                        get
                        {
                            // ControlType, DefaultValue and ExtendedProperty on a cell read the
                            // field definition's params, so they follow any change made through
                            // that FormField.
                            return this._ControlType.Value;
                        }
                    }

                    internal System.Xml.Linq.XElement _DefaultValue;
                    /// <summary>
                    /// 默认值。
                    /// </summary>
                    public string DefaultValue
                    {
                        get
                        {
                            return this._DefaultValue.Value;
                        }
                    }
                    internal System.Xml.Linq.XElement _ExtendedProperty;
                    /// <summary>
                    /// 扩展属性。
                    /// </summary>
                    public string ExtendedProperty
                    {
                        get
                        {
                            return this._ExtendedProperty.Value;
                        }
                    }
                }
            }
        }
    }
}
