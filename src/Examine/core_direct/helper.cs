/*
 * Writes assessment task instances and their model trees, builds and starts handcraft workflows
 * for them, and rolls scores up those trees. CreateTaskInstance expands a task's member list into
 * instance rows and calls CreateTaskInstanceModel to copy the model bom under each one. It then
 * either starts a flow per instance through CreateFlowByTaskInstance and CreateFlow, or lets
 * CreateMergeFlow group members by department and start one flow per group through
 * CreateSingleFlow. GetTaskInstanceValue later computes scores through GetTaskInstanceModelValue,
 * ComputeDetailsValue and ComputeConvertValue, and caches them in value columns. RunQuery,
 * InsertData and UpdateData each open a fresh OleDb connection per call.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.OleDb;
using System.IO;  
using System.Configuration;   
using System.Xml.Schema;
using System.Xml.Serialization;  
using System.Collections.Generic;
using System.Xml.XPath;
using System.Reflection;
using System.Linq;
using JALSALIA.Common;
using Members = JALSALIA.Members;
using ProgramLibrary = JALSALIA.ProgramLibrary;
using Workflow = JALSALIA.Workflow;

namespace Applications.Examine
{
	using Extensions = JALSALIA.Extensions;
	/// <summary>
	/// 考核评价任务、任务实例及其流程的数据辅助类
	/// </summary>
	public class helper
	{
        /// <summary>
        /// 按部门合并创建考核评价流程
        /// </summary>
        /// <param name="task_id">任务ID</param>
        /// <param name="plan_member">考核责任人</param>
        /// <param name="examine_members">被考核的member集合，分割符为“；”</param>
        /// <returns>是否创建了流程</returns>
        public static bool CreateMergeFlow(int task_id, Guid plan_member, string examine_members)
        {
            // Returns false only here. Every later path returns true, including when the model is
            // not handcraft and no flow is created.
            if (string.IsNullOrEmpty(examine_members))
                return false;

            // Empty pieces from doubled or trailing separators are dropped. Every remaining piece
            // must parse as a Guid, or the constructor below throws.
            string[] members = examine_members.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
            // Maps a department ID to the members grouped under it, in first-seen order. Each key
            // later becomes one merged flow.
            Dictionary<Guid, List<Guid>> units = new Dictionary<Guid, List<Guid>>();
            Members.MemberCommon rootdept = Members.Instance.GetRootDept();
            Members.MemberCommon parent;
            Members.MemberCommon member;
            Guid member_id;

            //按上级部门对被考核的member分组
            foreach (string s in members)
            {
                member_id = new Guid(s);
                member = Members.Instance.GetMember(member_id);
                // Each member is filed under a department. A department goes under its first
                // parent department, a station under its first parent department, and a person
                // under the first parent department of their first station. For example, two
                // people whose first stations sit in the same department end up in one list under
                // that department's ID.
                if (member.Type == Members.MemberType.Dept)
                {
                    // The root department has no parent to look up, so it is grouped under itself.
                    if (member_id != rootdept.ID)
                        parent = member.GetParentDepts().FirstOrDefault();
                    else
                        parent = rootdept;
                }
                else if (member.Type == Members.MemberType.Station)
                {
                    parent = member.GetParentDepts().FirstOrDefault();
                }
                else if (member.Type == Members.MemberType.Personnel)
                {
                    var station = member.GetStations().FirstOrDefault();
                    // A person with no station falls back to the root department.
                    parent = station != null ? station.GetParentDepts().FirstOrDefault() : rootdept;
                }
                else
                {
                    // Members of any other type join no group, so the per-department branch makes
                    // no flow for them. The single-flow branch below re-reads the raw list and
                    // still includes them.
                    continue;
                }

                // The first member seen for a department creates its list. Later members append,
                // so the order within a group follows the input string.
                if (units.ContainsKey(parent.ID))
                {
                    units[parent.ID].Add(member_id);
                }
                else
                {
                    List<Guid> unit_members = new List<Guid>();
                    unit_members.Add(member_id);
                    units.Add(parent.ID, unit_members);
                }
            }

            // Loads the task joined with its model and aliases every column as table.column.
            // CreateSingleFlow reads these qualified names from the same table. Rows[0] requires
            // the task and its model to exist.
            string sql = "select app_examine_task.id as 'app_examine_task.id', app_examine_task.name as 'app_examine_task.name', app_examine_task.type as 'app_examine_task.type', app_examine_task.model_id as 'app_examine_task.model_id', app_examine_task.is_execute as 'app_examine_task.is_execute', app_examine_task.members as 'app_examine_task.members', app_examine_task.is_expand as 'app_examine_task.is_expand', app_examine_task.task_content as 'app_examine_task.task_content', app_examine_model.id as 'app_examine_model.id', app_examine_model.name as 'app_examine_model.name', app_examine_model.memo as 'app_examine_model.memo', app_examine_model.manager as 'app_examine_model.manager', app_examine_model.create_datetime as 'app_examine_model.create_datetime', app_examine_model.value_compute_model_id as 'app_examine_model.value_compute_model_id', app_examine_model.is_handcraft as 'app_examine_model.is_handcraft', app_examine_model.data_source as 'app_examine_model.data_source', app_examine_model.data_connection as 'app_examine_model.data_connection', app_examine_model.data_sql as 'app_examine_model.data_sql', app_examine_model.handcraft_model_id as 'app_examine_model.handcraft_model_id', app_examine_model.handcraft_dict as 'app_examine_model.handcraft_dict', app_examine_model.is_filter_limit as 'app_examine_model.is_filter_limit' from app_examine_task, app_examine_model where app_examine_model.id = app_examine_task.model_id and app_examine_task.id = " + task_id.ToString();
            DataTable task_table = RunQuery(sql);
            DataTable tbl;
            string instance_id_s;
            List<DataItem> pairs;
            object map_id;

            // When the model is not handcraft, nothing is inserted or started, but the method
            // still returns true.
            if (Convert.ToBoolean(task_table.Rows[0]["app_examine_model.is_handcraft"]))
            {
                // Only detail rows with a nonzero member_type are counted. If at least one exists,
                // one flow is built per department group; otherwise a single flow covers every
                // member.
                DataTable details = RunQuery("select * from app_examine_handcraft_model_details where handcraft_model_id = " + task_table.Rows[0]["app_examine_model.handcraft_model_id"].ToString() + " and member_type <> 0");
                if (details.Rows.Count > 0)
                {
                    //每个部门一个流程
                    foreach (KeyValuePair<Guid, List<Guid>> unit in units)
                    {
                        // Reset for each department, so the list holds only that group's
                        // instances.
                        instance_id_s = string.Empty;
                        foreach (Guid unit_member in unit.Value)
                        {
                            // Takes the member's newest instance of this task, meaning the highest
                            // id, and appends it to a comma list. Members with no instance are
                            // skipped. For example, latest ids 12 and 15 give "12,15".
                            tbl = RunQuery("select top 1 id from app_examine_task_instance where task_id = " + task_id.ToString() + " and member = '" + unit_member.ToString() + "' order by id desc");
                            if (tbl.Rows.Count > 0)
                            {
                                if (string.IsNullOrEmpty(instance_id_s))
                                    instance_id_s = tbl.Rows[0]["id"].ToString();
                                else
                                    instance_id_s = instance_id_s + "," + tbl.Rows[0]["id"].ToString();
                            }
                        }
                        // Row for app_examine_task_map. The topic starts empty; CreateSingleFlow
                        // later writes the generated flow name into it. flow_completed 0 marks the
                        // merged flow as open.
                        pairs = new List<DataItem>();
                        pairs.Add(new DataItem("topic", OleDbType.VarChar, ""));
                        pairs.Add(new DataItem("task_id", OleDbType.Integer, task_id));
                        pairs.Add(new DataItem("instance_id_s", OleDbType.VarChar, instance_id_s));
                        pairs.Add(new DataItem("plan_member", OleDbType.VarChar, plan_member.ToString()));
                        pairs.Add(new DataItem("plan_datetime", OleDbType.DBTimeStamp, DateTime.Now));
                        pairs.Add(new DataItem("flow_completed", OleDbType.Integer, 0));
                        // InsertData returns the new row's id column. It becomes both the key of
                        // the map row and the key of the flow instance.
                        map_id = InsertData("app_examine_task_map", pairs, "id");
                        // The department key of this group is passed on, so handler types other
                        // than Member0 resolve their users from that department.
                        CreateSingleFlow(Convert.ToInt32(map_id), task_table, plan_member, unit);
                    }
                }
                else
                {
                    //所有的member合并为一个流程
                    instance_id_s = string.Empty;
                    // member_ids keeps every parsed member, including those whose type was skipped
                    // during grouping and those without an instance row.
                    List<Guid> member_ids = new List<Guid>();
                    foreach (string s in members)
                    {
                        member_id = new Guid(s);
                        tbl = RunQuery("select top 1 id from app_examine_task_instance where task_id = " + task_id.ToString() + " and member = '" + member_id.ToString() + "' order by id desc");
                        if (tbl.Rows.Count > 0)
                        {
                            if (string.IsNullOrEmpty(instance_id_s))
                                instance_id_s = tbl.Rows[0]["id"].ToString();
                            else
                                instance_id_s = instance_id_s + "," + tbl.Rows[0]["id"].ToString();
                        }
                        // Added whether or not an instance was found, so the flow's group can list
                        // members whose IDs are missing from instance_id_s.
                        member_ids.Add(member_id);
                    }
                    pairs = new List<DataItem>();
                    pairs.Add(new DataItem("topic", OleDbType.VarChar, ""));
                    pairs.Add(new DataItem("task_id", OleDbType.Integer, task_id));
                    pairs.Add(new DataItem("instance_id_s", OleDbType.VarChar, instance_id_s));
                    pairs.Add(new DataItem("plan_member", OleDbType.VarChar, plan_member.ToString()));
                    pairs.Add(new DataItem("plan_datetime", OleDbType.DBTimeStamp, DateTime.Now));
                    pairs.Add(new DataItem("flow_completed", OleDbType.Integer, 0));
                    map_id = InsertData("app_examine_task_map", pairs, "id");
                    // Uses the root department as the group key, so handlers resolved from the
                    // group key resolve against the root department.
                    KeyValuePair<Guid, List<Guid>> all_unit = new KeyValuePair<Guid, List<Guid>>(rootdept.ID, member_ids);
                    CreateSingleFlow(Convert.ToInt32(map_id), task_table, plan_member, all_unit);
                }
            }
            return true;
        }

        /// <summary>
        /// 为一组合并的任务实例创建手工模型的流程
        /// </summary>
        /// <param name="map_id">合并任务的ID</param>
        /// <param name="tbl">任务及模型的信息</param>
        /// <param name="plan_member">考核责任人</param>
        /// <param name="workflowUnit">流程所属的部门及其被考核的member</param>
        /// <returns>创建是否成功的标示</returns>
        private static bool CreateSingleFlow(int map_id, DataTable tbl, Guid plan_member, KeyValuePair<Guid, List<Guid>> workflowUnit)
        {
            string sql;
            int i;

            // Looks up the intermediate-node program by its code and creates it on first use, so
            // every merged flow shares one program record. The planner becomes its manager only
            // when it is first inserted.
            ProgramLibrary.Program programid = JALSALIA.ProgramLibrary.Instance.GetPrograms().FirstOrDefault(p => p.Code == "app_examine_task_map_考核评价合并流程中间节点程序");
            if (programid == null)
            {
                programid = new ProgramLibrary.Program();
                programid.Code = "app_examine_task_map_考核评价合并流程中间节点程序";
                programid.Manager = plan_member.ToString();
                programid.Title = "app_examine_task_map_考核评价合并流程中间节点程序";
                programid.URL = "/workflow/app_examine_task_map/考核评价合并流程中间节点程序.aspx";
                programid.Sort = "流程表单";
                programid.FlowSort = string.Empty;
                programid.ProgramSort = "flowpage";
                programid.Explain = string.Empty;
                JALSALIA.ProgramLibrary.Instance.InsertProgram(programid);
            }
            // Read after InsertProgram, so a newly created program still supplies its ID. Every
            // step created below points at this program.
            string appid = programid.ID.ToString();

            // Joins the task name, the model name and the current time. The result is reused as
            // the flow name, the map row's topic and the runtime context name.
            string flowName = tbl.Rows[0]["app_examine_task.name"].ToString() + "-" + tbl.Rows[0]["app_examine_model.name"].ToString() + "-" + DateTime.Now.ToString();

            // Each flow allows one instance, is managed by the planner, is owned by the root
            // department and is saved in Debug status.
            Workflow.Flow flow = Workflow.FlowFactory.Instance().Create();
            flow.CanInstanceCount = 1;
            flow.Comment = string.Empty;
            flow.CompleteDeleted = Workflow.CompleteDeletedType.NotDelete;
            flow.Managers.Add(new SimpleMemberInfo(plan_member));
            flow.Name = flowName;
            flow.Owners.Add(new SimpleMemberInfo(Members.Instance.GetRootDept().ID));
            flow.Status = Workflow.FlowStatusType.Debug;
            // Binds the flow to app_examine_task_map as its master data set, keyed by id. It uses
            // the same configured connection name that GetConnection reads.
            Extensions.Workflow.WfDataSet dataset = Extensions.Workflow.WfDataSetFactory.Instance().Create();
            dataset.Flow = flow;
            dataset.Connection = "JALSALIAApplicationConnectionString(OleDb)";
            dataset.IsMaster = true;
            dataset.DataSet = "app_examine_task_map";
            dataset.PrimaryKey = "id";
            dataset.Update();

            //返回简单工作流分支及分支详细信息
            sql = "select app_examine_handcraft_model.id as 'app_examine_handcraft_model.id', app_examine_handcraft_model.name as 'app_examine_handcraft_model.name', app_examine_handcraft_model.memo as 'app_examine_handcraft_model.memo', app_examine_handcraft_model.designer as 'app_examine_handcraft_model.designer', app_examine_handcraft_model.designer_datetime as 'app_examine_handcraft_model.designer_datetime', app_examine_handcraft_model.manager as 'app_examine_handcraft_model.manager', app_examine_handcraft_model.link_relation as 'app_examine_handcraft_model.link_relation', app_examine_handcraft_model_details.id as 'app_examine_handcraft_model_details.id', app_examine_handcraft_model_details.sequence as 'app_examine_handcraft_model_details.sequence', app_examine_handcraft_model_details.member_type as 'app_examine_handcraft_model_details.member_type', app_examine_handcraft_model_details.member as 'app_examine_handcraft_model_details.member', app_examine_handcraft_model_details.scale as 'app_examine_handcraft_model_details.scale' from app_examine_handcraft_model left join app_examine_handcraft_model_details on app_examine_handcraft_model.id = app_examine_handcraft_model_details.handcraft_model_id where app_examine_handcraft_model.id = " + tbl.Rows[0]["app_examine_model.handcraft_model_id"].ToString() + " order by app_examine_handcraft_model_details.sequence, app_examine_handcraft_model_details.id";
            // Returns one row per handcraft detail, ordered by sequence then id. The model's own
            // columns repeat on every row, which is why link_relation can be read from Rows[0]
            // later. Each row becomes one assessment step.
            DataTable tbl2 = RunQuery(sql);

            //构建起始将流程装入到数据库中
            List<DataItem> values = new List<DataItem>();

            // The opening step, named 发起考核, has the same settings as the assessment steps except
            // BackDispose None. No handlers are assigned to it here.
            Workflow.HandcraftStep first_handcraft_step = (Workflow.HandcraftStep)flow.CreateStep(Workflow.HandcraftStepFactory.Instance());
            first_handcraft_step.App = appid;
            first_handcraft_step.AppParameters = string.Empty;
            first_handcraft_step.Archive = Workflow.ArchiveType.None;
            first_handcraft_step.ArchiveParameters = string.Empty;
            first_handcraft_step.Away = Workflow.AwayType.None;
            first_handcraft_step.BackDispose = Workflow.BackDisposeType.None;
            first_handcraft_step.Backer = null;
            first_handcraft_step.BackPolicy = Workflow.BackPolicyType.None;
            first_handcraft_step.Comment = string.Empty;
            first_handcraft_step.DisposePolicy = Workflow.DisposePolicyType.None;
            first_handcraft_step.DisposeScale = 100;
            first_handcraft_step.DisposeTimeSpan = 2;
            first_handcraft_step.ExpandDisposeTimeSpan = 2;
            first_handcraft_step.History = Workflow.HistoryType.None;
            first_handcraft_step.OvertimeWarning = Workflow.OvertimeWarningType.None;
            first_handcraft_step.RuntimeSelectionType = Workflow.RuntimeSelectionType.Simple;
            first_handcraft_step.SelectionParameters = string.Empty;
            first_handcraft_step.Sign = Workflow.SignType.None;
            first_handcraft_step.Transactor = Workflow.TransactorType.NormalUser;
            first_handcraft_step.Worktime = 16;
            first_handcraft_step.Name = "发起考核";

            flow.FirstStep = first_handcraft_step;

            Workflow.HandcraftStep cur_step = first_handcraft_step;

            // Columns of app_examine_task_map that each assessment step exposes as writable, with
            // sequence numbers 1 through 8 in this order.
            string[] fields = new string[] { "ID", "TOPIC", "TASK_ID", "INSTANCE_ID_S", "PLAN_MEMBER", "PLAN_DATETIME", "FLOW_COMPLETED", "FLOW_COMPLETEDATETIME" };

            // Step counter used in step names, so the third detail row produces 考核3.
            i = 1;
            List<Guid> handler;
            Member member_type;
            foreach (DataRow row in tbl2.Rows)
            {
                handler = new List<Guid>();
                // MemberFactory turns the row's member_type into a Member. A Member0 resolves
                // users from the member stored on the detail row; any other type resolves them
                // from the department that keys this group.
                member_type = MemberFactory.GetMember(Convert.ToInt32(row["app_examine_handcraft_model_details.member_type"]));
                if (member_type is Member0)
                {
                    handler = member_type.GetUsers(new Guid(row["app_examine_handcraft_model_details.member"].ToString()));
                }
                else
                {
                    handler = member_type.GetUsers(workflowUnit.Key);
                }

                Workflow.HandcraftStep step = (Workflow.HandcraftStep)flow.CreateStep(Workflow.HandcraftStepFactory.Instance());
                step.App = appid;
                step.AppParameters = string.Empty;
                step.Archive = Workflow.ArchiveType.None;
                step.ArchiveParameters = string.Empty;
                step.Away = Workflow.AwayType.None;
                step.BackDispose = Workflow.BackDisposeType.Fixed;
                step.Backer = null;
                step.BackPolicy = Workflow.BackPolicyType.None;
                step.Comment = string.Empty;
                step.DisposePolicy = Workflow.DisposePolicyType.None;
                step.DisposeScale = 100;
                step.DisposeTimeSpan = 2;
                step.ExpandDisposeTimeSpan = 2;
                foreach (SimpleMemberInfo h in handler.Select(p => new SimpleMemberInfo(p)))
                {
                    step.Handlers.Add(h);
                }
                step.History = Workflow.HistoryType.None;
                step.OvertimeWarning = Workflow.OvertimeWarningType.None;
                step.RuntimeSelectionType = Workflow.RuntimeSelectionType.Simple;
                step.SelectionParameters = string.Empty;
                step.Sign = Workflow.SignType.None;
                step.Transactor = Workflow.TransactorType.NormalUser;
                step.Worktime = 16;
                step.Name = "考核" + i.ToString();

                // Pairs the detail id with its step. The list keeps tbl2 order and drives both the
                // step linking and the workflow map rows below.
                values.Add(new DataItem(row["app_examine_handcraft_model_details.id"].ToString(), step));

                // Attaches two fixed button definitions, loaded by identifier, at sequences 2 and
                // 3. Every assessment step gets the same two buttons.
                Extensions.Workflow.WfButtonConfig button1 = Extensions.Workflow.WfButtonConfigFactory.Instance().Create();
                button1.Step = step;
                button1.WfButton = Extensions.Workflow.WfButtonFactory.Instance().Load("1206d303-c34a-4997-a888-1ca9345c311a");
                button1.Sequence = 2;
                button1.Update();

                Extensions.Workflow.WfButtonConfig button2 = Extensions.Workflow.WfButtonConfigFactory.Instance().Create();
                button2.Step = step;
                button2.WfButton = Extensions.Workflow.WfButtonFactory.Instance().Load("888591a6-0335-4fc6-88bc-fdf319b3a3bd");
                button2.Sequence = 3;
                button2.Update();

                //合并任务的字段配置
                for (int k = 0; k < fields.Length; k++)
                {
                    // Creates one writable, unvalidated field config per column in fields, with
                    // sequence k + 1, so ID is 1 and FLOW_COMPLETEDATETIME is 8.
                    Extensions.Workflow.WfDataFieldConfig field = Extensions.Workflow.WfDataFieldConfigFactory.Instance().Create();
                    field.DataSet = "APP_EXAMINE_TASK_MAP";
                    field.Field = fields[k];
                    field.Step = step;
                    field.Sequence = k + 1;
                    field.FieldStatus = Extensions.Workflow.FieldStatusType.Write;
                    field.FieldValidateStatus = Extensions.Workflow.FieldValidateStatusType.NotValidate;
                    field.Update();
                }
                i++;
            }
            // link_relation 0 hangs every assessment step directly off the opening step; any other
            // value chains the steps in order. With three details, 0 gives start to 考核1, start to
            // 考核2 and start to 考核3, while 1 gives start to 考核1 to 考核2 to 考核3.
            if (Convert.ToInt32(tbl2.Rows[0]["app_examine_handcraft_model.link_relation"]) == 0)
            {
                foreach (DataItem item in values)
                {
                    first_handcraft_step.Nexts.Add((Workflow.HandcraftStep)item.Value);
                }
            }
            else
            {
                cur_step = first_handcraft_step;
                foreach (DataItem item in values)
                {
                    cur_step.Nexts.Add((Workflow.HandcraftStep)item.Value);
                    cur_step = (Workflow.HandcraftStep)item.Value;
                }
            }

            // Writes one app_examine_task_instance_workflow_map row per step, linking detail, flow
            // and step. The same list is cleared and refilled before each insert.
            List<DataItem> pairs = new List<DataItem>();
            foreach (DataItem pair in values)
            {
                pairs.Clear();
                // This column receives the merged map id, not a task instance id.
                pairs.Add(new DataItem("instance_id", OleDbType.Integer, map_id));
                pairs.Add(new DataItem("handcraft_model_details_id", OleDbType.Integer, pair.Name));
                pairs.Add(new DataItem("flow_id", OleDbType.VarChar, flow.Id.ToString()));
                pairs.Add(new DataItem("step_id", OleDbType.VarChar, ((Workflow.HandcraftStep)pair.Value).Id.ToString()));
                InsertData("app_examine_task_instance_workflow_map", pairs, "id");
            }

            List<DataItem> keys = new List<DataItem>();
            keys.Add(new DataItem("id", map_id));

            pairs = new List<DataItem>();
            // Writes the generated flow name into the map row's topic.
            pairs.Add(new DataItem("topic", flowName));
            UpdateData("app_examine_task_map", pairs, keys);

            // Persists the flow with its steps and links before an instance is created from it.
            flow.Update();

            // The instance is keyed by a Guid derived from map_id. Its first task is built from
            // the opening step.
            Workflow.FlowInstance finstance = flow.CreateInstance(Extensions.Workflow.Utility.ToGuid(map_id));
            Workflow.HandcraftTask task = (Workflow.HandcraftTask)finstance.CreateTask(flow.FirstStep);
            finstance.FirstTask = task;

            Workflow.RuntimeContext rt = new Workflow.RuntimeContext();
            rt.CurrentFlow = flow;
            rt.CurrentStep = flow.FirstStep;
            rt.CurrentFlowInstance = finstance;
            rt.CurrentTask = task;
            // Requires an active HTTP request whose session holds memid. That member becomes the
            // current user of the first task.
            rt.CurrentUser = new SimpleMemberInfo(HttpContext.Current.Session["memid"].ToString());
            rt.DisposeType = Workflow.FlowInstanceDisposeType.None;
            rt.HasSign = false;
            rt.Content = string.Empty;
            rt.CompleteDeleted = Workflow.CompleteDeletedType.Immediate;
            rt.App = string.Empty;
            rt.AppParameters = string.Empty;
            rt.Comment = string.Empty;
            rt.ConditionParameters = string.Empty;
            rt.Content = string.Empty;
            rt.Name = flowName;

            // Runs the opening task under this context, after the flow, its map rows and its
            // instance have been set up.
            task.Execute(rt);

            return true;
        }

        /// <summary>
        /// Excute the query expression and return a System.Data.DataTable object.
        /// </summary>
        /// <param name="QueryString">The query expression</param>
        /// <returns>The DataTable object.</returns>
        public static DataTable RunQuery(String QueryString)
        {
            DataSet tmpDataSet;
            DataTable tmpTable;
            OleDbDataAdapter tmpODA;
            tmpDataSet = new DataSet();
            // Creates a new connection per call. Fill opens and closes it, and the query text is
            // sent exactly as given.
            tmpODA = new OleDbDataAdapter(QueryString, GetConnection());
            tmpODA.Fill(tmpDataSet);
            // Only the first result set is returned; any later result sets are ignored.
            tmpTable = tmpDataSet.Tables[0];
            return tmpTable;
        }

        /// <summary>
        /// Update data in database. the key and value must have same count.
        /// </summary>
        /// <param name="TableName">Table name.</param>
        /// <param name="values">The data to update.</param>
        /// <param name="keys">The keys to filter.</param>
        public static void UpdateData(String TableName, List<DataItem> values, List<DataItem> keys)
        {
            DataSet tmpDataSet;
            DataRow tmpRow;
            DataTable tmpTable;
            string sqlstr;
            string filterstr;
            OleDbDataAdapter tmpODA;
            OleDbCommandBuilder tmpCB;
            bool containsColumn;

            tmpDataSet = new DataSet();
            // Builds a select with one positional ? per key, joined by and. For keys [id=5] the
            // text becomes select * from T where (id = ?).
            sqlstr = "select * from " + TableName;
            filterstr = string.Empty;
            foreach (DataItem item in keys)
            {
                if (string.IsNullOrEmpty(filterstr))
                    filterstr = "(" + item.Name + " = ?)";
                else
                    filterstr = filterstr + " and (" + item.Name + " = ?)";
            }

            // With no keys, the select covers the whole table and only its first row is changed.
            if (!string.IsNullOrEmpty(filterstr))
                sqlstr += " where " + filterstr;

            tmpODA = new OleDbDataAdapter(sqlstr, GetConnection());
            foreach (DataItem item in keys)
            {
                // OleDb binds ? placeholders by position, so parameters are added in key order and
                // their names do not matter. Every key value is passed as a string.
                tmpODA.SelectCommand.Parameters.AddWithValue("@" + item.Name, item.Value.ToString());
            }
            // The command builder generates the UPDATE from this select and quotes identifiers in
            // brackets. The table needs a primary key for the builder to produce it.
            tmpCB = new OleDbCommandBuilder(tmpODA);
            tmpCB.QuotePrefix = "[";
            tmpCB.QuoteSuffix = "]";
            // FillSchema gives the table its column types and key before the rows are loaded.
            tmpODA.FillSchema(tmpDataSet, SchemaType.Mapped);
            tmpODA.Fill(tmpDataSet);
            tmpTable = tmpDataSet.Tables[0];

            // When no row matches, the method returns and nothing is written.
            if (tmpTable.Rows.Count == 0)
                return;

            tmpRow = tmpTable.Rows[0];
            foreach (DataItem item in values)
            {
                containsColumn = false;
                // Column names are compared case-insensitively. If any value names a column the
                // table lacks, the method returns before Update, so none of the values are saved,
                // even those already assigned.
                foreach (DataColumn c in tmpTable.Columns)
                {
                    if (c.ColumnName.ToLower() == item.Name.ToLower())
                    {
                        containsColumn = true;
                        break;
                    }
                }
                if (!containsColumn)
                    return;
                tmpRow[item.Name] = item.Value;
            }
            // Only the first matching row was changed, so at most one row is written.
            tmpODA.Update(tmpDataSet);
        }

        /// <summary>
        /// Insert the data into database. the key and value must have same count.
        /// </summary>
        /// <param name="TableName">The name of the table.</param>
        /// <param name="values">The data to be inserted.</param>
        /// <param name="keyName">The key to parse the inner id. If this parameter is null then there is nothing to return.</param>
        /// <returns>The inner key.</returns>
        public static object InsertData(String TableName, List<DataItem> values, string keyName)
        {
            DataSet tmpDataSet;
            DataRow tmpRow;
            DataTable tmpTable;
            string sqlstr;
            string fieldsstr;
            string valuesstr;
            OleDbDataAdapter tmpODA;
            OleDbCommand tmpCmd;
            OleDbParameter tmpParm;
            object returnValue;

            tmpDataSet = new DataSet();
            // This select is used only to load the table schema and rows into the data set. The
            // adapter gets its own insert command below.
            sqlstr = "select * from " + TableName;
            tmpODA = new OleDbDataAdapter(sqlstr, GetConnection());

            // The column list follows the order of values. For names a and b the statement becomes
            // insert into T(a, b) values(?, ?); .
            sqlstr = "insert into " + TableName + "(";
            fieldsstr = string.Empty;

            foreach (DataItem item in values)
            {
                if (string.IsNullOrEmpty(fieldsstr))
                    fieldsstr = item.Name;
                else
                    fieldsstr = fieldsstr + ", " + item.Name;
            }

            // An empty values list returns null before any command runs.
            if (string.IsNullOrEmpty(fieldsstr))
                return null;

            sqlstr = sqlstr + fieldsstr + ") values(";
            fieldsstr = string.Empty;
            foreach (DataItem item in values)
            {
                if (string.IsNullOrEmpty(fieldsstr))
                    fieldsstr = "?";
                else
                    fieldsstr += ", ?";
            }

            if (string.IsNullOrEmpty(fieldsstr))
                return null;

            sqlstr = sqlstr + fieldsstr + "); ";
            if (!string.IsNullOrEmpty(keyName))
            {
                // When a key name is given, a second statement reads back the row whose key equals
                // @@IDENTITY, the identity value just generated on this connection.
                sqlstr += "select * from " + TableName + " where " + keyName + " = @@IDENTITY;";
            }

            tmpCmd = new OleDbCommand();
            tmpCmd.Connection = GetConnection();
            tmpCmd.CommandText = sqlstr;
            // SourceColumn ties each parameter to its column, so the adapter copies the new
            // DataRow's values into the ? slots in the order of values.
            foreach (DataItem item in values)
            {
                tmpParm = new OleDbParameter();
                tmpParm.ParameterName = "@" + item.Name;
                tmpParm.SourceColumn = item.Name;
                tmpParm.Direction = ParameterDirection.Input;
                tmpParm.OleDbType = item.Type;
                // VarChar parameters get a fixed size of 8000; other types keep their default
                // size.
                if (item.Type == OleDbType.VarChar)
                    tmpParm.Size = 8000;
                tmpCmd.Parameters.Add(tmpParm);
            }
            tmpODA.InsertCommand = tmpCmd;
            // Loads the schema and the existing rows, so the new row has typed columns to receive
            // the values.
            tmpODA.FillSchema(tmpDataSet, SchemaType.Mapped);
            tmpODA.Fill(tmpDataSet);
            tmpTable = tmpDataSet.Tables[0];
            // Values are assigned by column name, so every DataItem name must match a column of
            // the table.
            tmpRow = tmpTable.NewRow();
            foreach (DataItem item in values)
            {
                tmpRow[item.Name] = item.Value;
            }
            tmpTable.Rows.Add(tmpRow);
            // Update runs the insert batch. The row returned by the trailing select is copied back
            // into tmpRow, which is how the generated key becomes readable below.
            tmpODA.Update(tmpDataSet);

            returnValue = null;
            // Returns the key column of the refreshed row, or null when no key name was given.
            if (!string.IsNullOrEmpty(keyName))
                returnValue = tmpRow[keyName];
            return returnValue;
        }

        /// <summary>
        /// 获得考核评价属性最大的父级的ModelId
        /// </summary>
        /// <returns>考核评价属性最大的父级的ModelId</returns>
        public static int GetRootModelId()
        {
            // The root is a bom parent that never appears as a child. distinct removes the repeats
            // that come from its many child rows.
            string sql = "select distinct parent from app_examine_model_bom where parent not in (select child from app_examine_model_bom)";
            DataTable table = RunQuery(sql);
            // Takes the first root returned and throws if the bom yields none.
            return Convert.ToInt32(table.Rows[0]["parent"]);
        }

        /// <summary>
        /// Get the database connection, configured in web.config.
        /// </summary>
        /// <returns>The database connection.</returns>
        public static OleDbConnection GetConnection()
        {
            // Reads the application connection string from configuration by name. The workflow
            // data sets built in CreateFlow and CreateSingleFlow are given the same name.
            return GetConnection(ConfigurationManager.ConnectionStrings["JALSALIAApplicationConnectionString(OleDb)"].ConnectionString);
        }
        
        /// <summary>
        /// Get Database connection with database_link
        /// </summary>
        /// <param name="database_link">the connection configuration, include username, password etc.</param>
        /// <returns>The database connection</returns>
        public static OleDbConnection GetConnection(string database_link)
        {
            // Returns a new, unopened connection. The adapters that receive it open and close it.
            return new OleDbConnection(database_link);
        }

        /// <summary>
        /// 如果没有创建，则实例化任务的流程，如果已经实例化，则什么事情都不做
        /// </summary>
        /// <param name="instance_id">任务实例的ID</param>
        private static void CreateFlowByTaskInstance(int instance_id)
        {
            // Selects the instance's leaf model rows, meaning rows whose model is not the parent
            // of another row of the same instance, together with each model's is_handcraft flag.
            DataTable tbl = RunQuery("select app_examine_task_instance_model.*, app_examine_model.is_handcraft from app_examine_model, app_examine_task_instance_model where app_examine_task_instance_model.model_id = app_examine_model.id and app_examine_task_instance_model.instance_id = " + instance_id.ToString() +
                " and model_id not in (select parent_model_id from app_examine_task_instance_model where instance_id = " + instance_id.ToString() + ")");
            foreach (DataRow row in tbl.Rows)
            {
                // The first handcraft leaf calls CreateFlow and the loop stops, so at most one
                // flow is created per call.
                if (Convert.ToBoolean(row["is_handcraft"]))
                {
                    CreateFlow(instance_id);
                    break;
                }
            }
        }

        /// <summary>
        /// 写任务实例
        /// </summary>
        /// <param name="task_id">任务id</param>
        /// <param name="instance_number">任务实例的实体唯一id，将会提交给该Member一个流程</param>
        /// <param name="member">真正考核的member</param>
        /// <param name="plan_member">计划考核的member</param>
        /// <param name="task_type">任务类型，是人员类型，还是虚拟类型</param>
        /// <returns>任务实例id</returns>
        private static int InsertTaskInstance(int task_id, Guid instance_number, Guid member, Guid plan_member, int task_type)
        {
            List<DataItem> pairs = new List<DataItem>();
            pairs.Add(new DataItem("task_id", OleDbType.Integer, task_id));
            pairs.Add(new DataItem("instance_number", OleDbType.VarChar, instance_number.ToString()));
            pairs.Add(new DataItem("plan_member", OleDbType.VarChar, plan_member.ToString()));
            pairs.Add(new DataItem("plan_datetime", OleDbType.DBTimeStamp, DateTime.Now));
            // The member column is filled only for task type 0. Other types leave it out of the
            // insert.
            if (task_type == 0)
            {
                pairs.Add(new DataItem("member", OleDbType.VarChar, member.ToString()));
            }
            pairs.Add(new DataItem("flow_completed", OleDbType.Integer, 0));
            // Returns the new identity id that InsertData read back.
            object o = InsertData("app_examine_task_instance", pairs, "id");
            return Convert.ToInt32(o);
        }

        /// <summary>
        /// 创建任务实例
        /// </summary>
        /// <param name="task_id">任务ID</param>
        /// <param name="instance_number">实体唯一ID，这里创建任务的时候已经生成了唯一的ID，在写任务实例的时候需要同这个ID进行关联</param>
        /// <param name="plan_member">考核责任人</param>
        /// <param name="isMergeFlow">是否合并发起流程，是的话在所有任务实例创建后发起合并的流程</param>
        public static void CreateTaskInstance(int task_id, Guid instance_number, Guid plan_member, bool isMergeFlow)
        {
            bool createFlow = false;
            string examine_members = string.Empty;
            DataTable task_table;
            int instance_id;
            // Computed once up front. It is the parent id under which each instance's top model
            // row is created.
            int root_model_id = GetRootModelId();
            //查出考核任务的类型，是个人类型还是虚拟类型，根据任务的具体定制，创建任务实例
            task_table = RunQuery("select app_examine_task.*, app_examine_model.is_handcraft from app_examine_task, app_examine_model where app_examine_task.model_id = app_examine_model.id and app_examine_task.id = " + task_id.ToString());
            // Returns without writing anything unless exactly one task row joins to its model.
            if (task_table.Rows.Count != 1)
                return;

            DataRow task_row = task_table.Rows[0];
            int task_type = Convert.ToInt32(task_row["type"]); //任务的类型：个人任务或虚拟类型
            bool is_handcraft = Convert.ToBoolean(task_row["is_handcraft"]); //任务的模型 是否是手工模型
            int model_id = Convert.ToInt32(task_row["model_id"]); //任务的模型ID，基础模型
            // A ; separated list of member Guids. A single entry may be a station, a department or
            // a person.
            string member_id_s = task_row["members"].ToString(); //任务的集合 指定该任务需要考核的member集合
            bool is_expand = Convert.ToBoolean(task_row["is_expand"]); //是否自动展开
            bool is_execute = Convert.ToBoolean(task_row["is_execute"]); //是否按部门展开

            // Only types 0 and 1 create instances; any other type writes nothing.
            if (task_type == 0) //个人类型的任务，所有的成员都是一个虚拟的任务
            {
                #region 个人类型
                // Position of the first separator. -1 means a single member ID, and 0 is also sent
                // down the single-member path.
                int split_index = member_id_s.IndexOf(";");//判断是否有“；”分割符
                string create_members_s_split;//存储分割后创建的任务实例的member，分割符为“；”
                Guid create_member;
                Members.MemberCommon member;
                string create_member_a;
                //只有一组指定的member
                if (split_index == -1 || split_index == 0)
                {
                    // The whole string must parse as one Guid.
                    create_member = new Guid(member_id_s);
                    member = Members.Instance.GetMember(create_member);
                    if (member.Type == Members.MemberType.Station) //是岗位类型
                    {
                        // is_expand spreads the station over several instances. is_execute chooses
                        // departments instead of people.
                        if (is_expand)//自动展开 
                        {
                            if (!is_execute)
                            {
                                //如果不需要自动创建人员，那么这么展开任务实例
                                create_members_s_split = string.Join(";", member.GetPersonnels().Select(p=> p.ID.ToString()).ToArray());
                                // examine_members collects every member that gets an instance, as
                                // the ; list that CreateMergeFlow later regroups.
                                examine_members = create_members_s_split;
                                foreach (string s in create_members_s_split.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries))
                                {
                                    create_member_a = s;
                                    // The instance row comes first, then its model tree.
                                    // CreateTaskInstanceModel needs the instance id, and
                                    // CreateFlowByTaskInstance reads the model rows just written.
                                    instance_id = InsertTaskInstance(task_id, instance_number, new Guid(create_member_a), plan_member, task_type);
                                    CreateTaskInstanceModel(instance_id, root_model_id, model_id);
                                    if (is_handcraft)
                                    {
                                        // When merging, per-instance flows are skipped, and
                                        // createFlow only records that a merged flow is due.
                                        if (!isMergeFlow)
                                        {
                                            CreateFlowByTaskInstance(instance_id);
                                        }
                                        createFlow = true;
                                    }
                                }
                            }
                            else
                            {
                                //按部门展开任务实例
                                List<Guid> depts = new List<Guid>(member.GetParentDepts().FirstOrDefault().GetChildDepts().Select(p => p.ID));
                                // Each department directly under the station's first parent
                                // department gets an instance keyed by that department.
                                foreach (Guid p in depts)
                                {
                                    if (string.IsNullOrEmpty(examine_members))
                                    {
                                        examine_members = p.ToString();
                                    }
                                    else
                                    {
                                        examine_members = examine_members + ";" + p.ToString();
                                    }
                                    instance_id = InsertTaskInstance(task_id, instance_number, p, plan_member, task_type);
                                    CreateTaskInstanceModel(instance_id, root_model_id, model_id);
                                    if (is_handcraft)
                                    {
                                        if (!isMergeFlow)
                                        {
                                            CreateFlowByTaskInstance(instance_id);
                                        }
                                        createFlow = true;
                                    }
                                }
                            }
                        }
                        else //不是自动展开
                        {
                            // Not expanded: one instance for the station itself. examine_members
                            // stays empty on this path.
                            instance_id = InsertTaskInstance(task_id, instance_number, new Guid(member_id_s), plan_member, task_type);
                            CreateTaskInstanceModel(instance_id, root_model_id, model_id);
                            if (is_handcraft)
                            {
                                CreateFlowByTaskInstance(instance_id);
                                createFlow = true;
                            }
                        }
                    }
                    else if (member.Type == Members.MemberType.Dept) //是Dept类型
                    {
                        if (is_expand) //自动展开
                        {
                            if (!is_execute)
                            {
                                //如果不需要自动创建人员，那么这么展开任务实例
                                create_members_s_split = string.Join(";", member.GetAllChildPersonnels().Select(p=> p.ID.ToString()).ToArray());
                                // Every person returned by GetAllChildPersonnels for this
                                // department gets an instance.
                                examine_members = create_members_s_split;
                                foreach (string s in create_members_s_split.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries))
                                {
                                    create_member_a = s;
                                    instance_id = InsertTaskInstance(task_id, instance_number, new Guid(create_member_a), plan_member, task_type);
                                    CreateTaskInstanceModel(instance_id, root_model_id, model_id);
                                    if (is_handcraft)
                                    {
                                        if (!isMergeFlow)
                                        {
                                            CreateFlowByTaskInstance(instance_id);
                                        }
                                        createFlow = true;
                                    }
                                }
                            }
                            else
                            {
                                //按下级部门展开任务实例
                                List<Guid> depts = new List<Guid>(member.GetChildDepts().Select(p=> p.ID));
                                // Each department directly under this one gets an instance.
                                foreach (Guid p in depts)
                                {
                                    if (string.IsNullOrEmpty(examine_members))
                                    {
                                        examine_members = p.ToString();
                                    }
                                    else
                                    {
                                        examine_members = examine_members + ";" + p.ToString();
                                    }
                                    instance_id = InsertTaskInstance(task_id, instance_number, p, plan_member, task_type);
                                    CreateTaskInstanceModel(instance_id, root_model_id, model_id);
                                    if (is_handcraft)
                                    {
                                        if (!isMergeFlow)
                                        {
                                            CreateFlowByTaskInstance(instance_id);
                                        }
                                        createFlow = true;
                                    }
                                }
                            }
                        }
                        else //不是自动展开，建立到部门的实例
                        {
                            // Not expanded: one instance for the department itself, with
                            // examine_members left empty.
                            instance_id = InsertTaskInstance(task_id, instance_number, new Guid(member_id_s), plan_member, task_type);
                            CreateTaskInstanceModel(instance_id, root_model_id, model_id);
                            if (is_handcraft)
                            {
                                CreateFlowByTaskInstance(instance_id);
                                createFlow = true;
                            }
                        }
                    }
                    else if (member.Type == Members.MemberType.Personnel)//是人员类型
                    {
                        // A single person always gets exactly one instance.
                        instance_id = InsertTaskInstance(task_id, instance_number, new Guid(member_id_s), plan_member, task_type);
                        CreateTaskInstanceModel(instance_id, root_model_id, model_id);
                        if (is_handcraft)
                        {
                            CreateFlowByTaskInstance(instance_id);
                            createFlow = true;
                        }
                    }
                }
                else //有多组指定的member
                {
                    // With several listed members, each one gets its own instance with no
                    // expansion, whatever its type.
                    examine_members = member_id_s;
                    foreach (string s in member_id_s.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        instance_id = InsertTaskInstance(task_id, instance_number, new Guid(s), plan_member, task_type);
                        CreateTaskInstanceModel(instance_id, root_model_id, model_id);
                        if (is_handcraft)
                        {
                            if (!isMergeFlow)
                            {
                                CreateFlowByTaskInstance(instance_id);
                            }
                            createFlow = true;
                        }
                    }
                }
                #endregion
            }
            else if (task_type == 1)
            {
                // Type 1 tasks get one instance with no member. Guid.Empty is passed, but
                // InsertTaskInstance leaves the member column out for any type other than 0.
                instance_id = InsertTaskInstance(task_id, instance_number, Guid.Empty, plan_member, task_type);
                CreateTaskInstanceModel(instance_id, root_model_id, model_id);
                if (is_handcraft)
                {
                    CreateFlowByTaskInstance(instance_id);
                    createFlow = true;
                }
            }

            // The merged flow starts only after every instance and model tree exists, because
            // CreateMergeFlow looks up each member's latest instance. On paths that leave
            // examine_members empty, CreateMergeFlow returns false at once.
            if (isMergeFlow && createFlow)
            {
                CreateMergeFlow(task_id, plan_member, examine_members);
            }
        }

        /// <summary>
        /// 将任务实例模型写入数据库
        /// </summary>
        /// <param name="instance_id">任务实例id</param>
        /// <param name="parent_model_id">父结点id</param>
        /// <param name="model_id">任务实例模型的id</param>
        /// <returns>插入数据库后返回插入id</returns>
        private static int InsertTaskInstanceModel(int instance_id, int parent_model_id, int model_id)
        {
            List<DataItem> pairs = new List<DataItem>();
            pairs.Add(new DataItem("instance_id", OleDbType.Integer, instance_id));
            pairs.Add(new DataItem("parent_model_id", OleDbType.Integer, parent_model_id));
            pairs.Add(new DataItem("model_id", OleDbType.Integer, model_id));
            pairs.Add(new DataItem("flow_completed", OleDbType.Integer, 0));
            object o = InsertData("app_examine_task_instance_model", pairs, "id");
            return Convert.ToInt32(o);
        }

        /// <summary>
        /// 创建任务实例模型
        /// </summary>
        /// <param name="instance_id">任务实例id</param>
        /// <param name="parent_model_id">父结点id</param>
        /// <param name="model_id">任务实例模型的id</param>
        public static void CreateTaskInstanceModel(int instance_id, int parent_model_id, int model_id)
        {
            DataTable tbl;
            string sql;
            // Looks for an existing row for this instance, parent and model, so a repeated call
            // reuses it instead of inserting a duplicate.
            sql = "select * from app_examine_task_instance_model where instance_id = " + instance_id.ToString()
                + " and parent_model_id = " + parent_model_id.ToString() + " and model_id = " + model_id.ToString();
            tbl = RunQuery(sql);
            int id;
            List<DataItem> pairs;
            List<DataItem> keys;
            if (tbl.Rows.Count == 0)
            {
                id = InsertTaskInstanceModel(instance_id, parent_model_id, model_id);
            }
            else
            {
                id = Convert.ToInt32(tbl.Rows[0]["id"]);
            }

            // Recurses into each bom child with this model as the parent. For model 10 with
            // children 11 and 12, the rows (instance, 10, 11) and (instance, 10, 12) follow. The
            // bom must contain no cycle, or the recursion does not end.
            sql = "select app_examine_model_bom.child from app_examine_model_bom where app_examine_model_bom.parent = " + model_id.ToString();
            tbl = RunQuery(sql);
            foreach (DataRow row in tbl.Rows)
            {
                CreateTaskInstanceModel(instance_id, model_id, Convert.ToInt32(row["child"]));
            }

            // A model with no bom children is a leaf.
            if (tbl.Rows.Count == 0)
            {
                //如果子结点为零，那么有可能就是叶节点，那么，做一个查询，测试该节点是否是叶节点
                sql = "select * from app_examine_model where id = " + model_id.ToString();
                tbl = RunQuery(sql);
                // Nothing more is done when the model row is missing.
                if (tbl.Rows.Count == 1)
                {
                    DataRow row = tbl.Rows[0];
                    bool is_handcraft = Convert.ToBoolean(row["is_handcraft"]);
                    // Handcraft leaves are left open for the workflow to fill. Automatic leaves
                    // are scored at once.
                    if (!is_handcraft)
                    {
                        //如果是叶节点，那么写入叶节点的详细评价信息
                        double value = CreateAutoTaskInstanceModelDetails(id);
                        // A NaN value means the automatic query failed, so the row stays open with
                        // flow_completed 0.
                        if (!double.IsNaN(value))
                        {
                            keys = new List<DataItem>();
                            keys.Add(new DataItem("id", id));
                            pairs = new List<DataItem>();
                            pairs.Add(new DataItem("flow_completed", 1));
                            pairs.Add(new DataItem("flow_completedatetime", DateTime.Now));
                            UpdateData("app_examine_task_instance_model", pairs, keys);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 写自动生成的任务实例模型的细节
        /// </summary>
        /// <param name="instance_model_id">任务实例模型的id，这里需要的是这个模型的叶节点</param>
        /// <returns>如果是叶节点则返回计算后的值；否则，返回Double.NaN</returns>
        public static double CreateAutoTaskInstanceModelDetails(int instance_model_id)
        {
            // The computed value becomes a detail row only when it is a number. NaN is returned
            // unchanged and nothing is inserted.
            double value = ComputeAutoValue(instance_model_id);
            if (!double.IsNaN(value))
            {
                List<DataItem> pairs = new List<DataItem>();
                pairs.Add(new DataItem("instance_model_id", OleDbType.Integer, instance_model_id));
                pairs.Add(new DataItem("value", OleDbType.Double, value));
                InsertData("app_examine_task_instance_model_details", pairs, "id");
            }
            return value;
        }

        /// <summary>
        /// 自动计算考核评价详细的值
        /// </summary>
        /// <param name="instance_model_id">任务实例模型的id，这里需要的是这个模型的叶节点</param>
        /// <returns>如果是叶节点则返回计算后的值；否则，返回Double.NaN</returns>
        public static double ComputeAutoValue(int instance_model_id)
        {
            // Gathers the leaf model's data connection name and SQL, plus the instance's member,
            // for this instance model row.
            string sql = "select app_examine_model.data_connection, app_examine_model.data_sql, app_examine_task_instance.member, app_examine_task_instance_model.instance_id, app_examine_task_instance_model.model_id" +
                " from app_examine_model, app_examine_task_instance, app_examine_task_instance_model where app_examine_model.id = app_examine_task_instance_model.model_id and app_examine_task_instance.id = app_examine_task_instance_model.instance_id and app_examine_task_instance_model.id = "
                + instance_model_id.ToString();
            DataTable tbl = RunQuery(sql);
            // An unknown instance model id yields NaN.
            if (tbl.Rows.Count == 0) return double.NaN;
            DataRow row = tbl.Rows[0];

            try
            {
                DataSet ds = new DataSet();
                // data_connection holds the name of a configured connection string, not a literal
                // connection string.
                string connection_str = ConfigurationManager.ConnectionStrings[row["data_connection"].ToString()].ConnectionString;
                OleDbConnection conn = new OleDbConnection(connection_str);
                // The whole SQL is lowercased first, so @MEMBER_ID also matches; any literals in
                // the SQL are lowercased too.
                sql = row["data_sql"].ToString().ToLower();
                if (sql.IndexOf("@member_id") > 0)
                {
                    // The member value is placed between single quotes in place of the token.
                    sql = sql.Replace("@member_id", "'" + row["member"].ToString() + "'");
                }
                OleDbDataAdapter da = new OleDbDataAdapter(sql, conn);
                // The query must return a first row with a column named value. That number is the
                // result.
                da.Fill(ds);
                DataTable dt = ds.Tables[0];
                DataRow dr = dt.Rows[0];
                return Convert.ToDouble(dr["value"]);
            }
            catch
            {
                // Any failure returns NaN instead of throwing: a missing connection string, no
                // rows, a null value or a failing query.
                return double.NaN;
            }
        }

        /// <summary>
        /// 测试分表详细的值
        /// </summary>
        /// <param name="instance_model_id">任务实例模型的id，这里需要的是这个模型的叶节点</param>
        /// <returns>如果是不是需要人工评价返回的就是Double.NaN，否则返回的是计算后的值</returns>
        public static double ComputeDetailsValue(int instance_model_id)
        {
            DataTable tbl;
            string sql;

            // Reads the flags of the model behind this instance model row. Rows[0] requires that
            // model to exist.
            sql = "select is_handcraft, is_filter_limit from app_examine_model where id = (select model_id from app_examine_task_instance_model where id = " + instance_model_id.ToString() + ")";
            tbl = RunQuery(sql);

            bool is_handcraft = Convert.ToBoolean(tbl.Rows[0]["is_handcraft"]);
            bool is_filter_limit = Convert.ToBoolean(tbl.Rows[0]["is_filter_limit"]);

            double value = double.NaN;

            // For handcraft models, the result is the sum over every scoring item that has
            // recorded scores of that item's average scaled score.
            if (is_handcraft)
            {
                //获得发生评价的评分项
                sql = "select handcraft_model_details_id from app_examine_task_instance_model_details where instance_model_id = " + instance_model_id.ToString() + " group by handcraft_model_details_id";
                // Returns one row per distinct handcraft_model_details_id that has scores for this
                // instance model.
                DataTable tbl_model_details = RunQuery(sql);
                // Starts at 0, so a handcraft model with no recorded scores returns 0 rather than
                // NaN.
                value = 0;
                foreach (DataRow row_model_details in tbl_model_details.Rows)
                {
                    //查询评分项的均值：评分项的均值应该在之前算好了
                    sql = "select avg(value) as value from (select (case when app_examine_handcraft_model_details.scale is null then app_examine_task_instance_model_details.value else app_examine_task_instance_model_details.value * (app_examine_handcraft_model_details.scale / 100) end) as value" +
                            " from app_examine_task_instance_model_details left join app_examine_handcraft_model_details on app_examine_task_instance_model_details.handcraft_model_details_id = app_examine_handcraft_model_details.id" +
                            " where app_examine_task_instance_model_details.instance_model_id = " + instance_model_id.ToString() +
                            " and app_examine_task_instance_model_details.handcraft_model_details_id = " + row_model_details["handcraft_model_details_id"].ToString() + ") a";
                    // With is_filter_limit, the highest and lowest scores are dropped only if some
                    // score lies strictly between them. Scores 60, 80 and 90 leave 80, so the
                    // average is 80. Scores 70 and 90 leave none, so the plain average of 80 is
                    // kept. Every copy of the maximum and minimum value is dropped.
                    if (is_filter_limit)
                    {
                        //对于每一个评分项，查询去掉最大值和最小值后是否还有打分，如果有，那么去掉最大的和最小的再求均值
                        string count_sql = "select count(*) as count from app_examine_task_instance_model_details where instance_model_id = " + instance_model_id.ToString() +
                                " and handcraft_model_details_id = " + row_model_details["handcraft_model_details_id"].ToString() +
                                " and value <> (select max(value) from app_examine_task_instance_model_details where instance_model_id = " + instance_model_id.ToString() +
                                " and handcraft_model_details_id = " + row_model_details["handcraft_model_details_id"].ToString() +
                                ") and value <> (select min(value) from app_examine_task_instance_model_details where instance_model_id = " + instance_model_id.ToString() +
                                " and handcraft_model_details_id = " + row_model_details["handcraft_model_details_id"].ToString() + ")";
                        tbl = RunQuery(count_sql);
                        if (Convert.ToInt32(tbl.Rows[0]["count"]) > 0)
                        {
                            sql = "select avg(value) as value from (select (case when app_examine_handcraft_model_details.scale is null then app_examine_task_instance_model_details.value else app_examine_task_instance_model_details.value * (app_examine_handcraft_model_details.scale / 100) end) as value" +
                                " from app_examine_task_instance_model_details left join app_examine_handcraft_model_details on app_examine_task_instance_model_details.handcraft_model_details_id = app_examine_handcraft_model_details.id" +
                                " where app_examine_task_instance_model_details.instance_model_id = " + instance_model_id.ToString() +
                                " and app_examine_task_instance_model_details.handcraft_model_details_id = " + row_model_details["handcraft_model_details_id"].ToString() +
                                " and app_examine_task_instance_model_details.value <> (select max(value) from app_examine_task_instance_model_details where instance_model_id = " + instance_model_id.ToString() +
                                " and handcraft_model_details_id = " + row_model_details["handcraft_model_details_id"].ToString() +
                                ") and app_examine_task_instance_model_details.value <> (select min(value) from app_examine_task_instance_model_details where instance_model_id = " + instance_model_id.ToString() +
                                " and handcraft_model_details_id = " + row_model_details["handcraft_model_details_id"].ToString() + ")) a";
                        }
                    }
                    // When the item has a scale, each score is multiplied by scale / 100, so 80
                    // with scale 50 counts as 40. The item averages are then added together.
                    tbl = RunQuery(sql);
                    if (tbl.Rows.Count > 0)
                        value += Convert.ToDouble(tbl.Rows[0]["value"]);
                }
            }
            else
            {
                // Automatic models take the first stored detail value, or NaN when none was
                // written.
                sql = "select value from app_examine_task_instance_model_details where instance_model_id = " + instance_model_id.ToString();
                tbl = RunQuery(sql);
                if (tbl.Rows.Count > 0)
                    value = Convert.ToDouble(tbl.Rows[0]["value"]);
            }
            return value;
        }

        /// <summary>
        /// 转换评价值
        /// </summary>
        /// <param name="model_id">评价属性id</param>
        /// <param name="original_value">原始值</param>
        /// <returns>返回转换过的值，转换值为评价值区间的左值</returns>
        public static double ComputeConvertValue(int model_id, double original_value)
        {
            // Picks the expression of the value compute model segment where start <= value < end.
            // The value is printed with R and the invariant culture, so its decimal point and full
            // precision survive in the SQL. For 85, with segments [80, 90) and [90, 100), the
            // first segment's expression is used.
            string sql = "select expressions from app_examine_value_compute_model_details where value_compute_model_id in (select value_compute_model_id from app_examine_model where id = "
                    + model_id.ToString() + ") and (segment_start_value <= " + original_value.ToString("R", System.Globalization.CultureInfo.InvariantCulture) + " and segment_end_value > " + original_value.ToString("R", System.Globalization.CultureInfo.InvariantCulture) + ")";
            DataTable tbl = RunQuery(sql);
            if (tbl.Rows.Count > 0)
            {
                // Only the first matching segment is used.
                string expressions = tbl.Rows[0]["expressions"].ToString();
                ValueCompute compute = new ValueCompute();
                // ValueCompute resolves the expression text to a method. If it finds none, the
                // value passes through unchanged.
                MethodInfo info = compute.GetMethod(expressions);
                if (info != null)
                {
                    return compute.Compute(info, original_value);
                }
            }
            // No matching segment, or no method, returns the value unchanged.
            return original_value;
        }

        /// <summary>
        /// 获得任务实例的值
        /// </summary>
        /// <param name="instance_id">任务实例的ID</param>
        /// <returns>任务实例的值，如果任务实例没有完成，那么返回的是double.NaN</returns>
        public static double GetTaskInstanceValue(int instance_id)
        {
            // NaN is returned for an unknown instance id or when the score cannot be computed yet.
            double value = double.NaN;
            string sql = "select app_examine_task_instance.value, app_examine_task_instance.flow_completed, app_examine_task.model_id from app_examine_task, app_examine_task_instance where app_examine_task.id = app_examine_task_instance.task_id and app_examine_task_instance.id = " + instance_id.ToString();
            DataTable tbl = RunQuery(sql);
            if (tbl.Rows.Count > 0)
            {
                // A stored value is returned as is; only a null value triggers computation.
                if (Convert.IsDBNull(tbl.Rows[0]["value"]))
                {
                    // Starts at the task's model under the root model id, the same pair
                    // CreateTaskInstance used for the top row. The instance's flow_completed flag
                    // is passed down to the leaves.
                    value = GetTaskInstanceModelValue(instance_id, GetRootModelId(), Convert.ToInt32(tbl.Rows[0]["model_id"]), Convert.ToBoolean(tbl.Rows[0]["flow_completed"]));
                    if (!double.IsNaN(value))
                    {
                        // A computed score is cached on the instance, and the instance is marked
                        // completed with the current time.
                        List<DataItem> keys = new List<DataItem>();
                        keys.Add(new DataItem("id", instance_id));
                        List<DataItem> pairs = new List<DataItem>();
                        pairs.Add(new DataItem("value", value));
                        pairs.Add(new DataItem("flow_completed", 1));
                        pairs.Add(new DataItem("flow_completedatetime", DateTime.Now));
                        UpdateData("app_examine_task_instance", pairs, keys);
                    }
                }
                else
                {
                    value = Convert.ToDouble(tbl.Rows[0]["value"]);
                }
            }
            return value;
        }

        /// <summary>
        /// 获得任务实例模型的值
        /// </summary>
        /// <param name="instance_id">任务实例的ID</param>
        /// <param name="parent_model_id">任务实例模型父结点的ID</param>
        /// <param name="model_id">任务实例模型的ID</param>
        /// <param name="flow_completed">任务实例模型是否已经被证明是已经结束的</param>
        /// <returns>任务实例模型的值</returns>
        public static double GetTaskInstanceModelValue(int instance_id, int parent_model_id, int model_id, bool flow_completed)
        {
            DataTable tbl;
            string sql;
            double value = double.NaN;
            //检测任务实例模型是否已经计算出了结果
            sql = "select * from app_examine_task_instance_model where parent_model_id = " + parent_model_id.ToString() + " and model_id = " + model_id.ToString() + " and instance_id = " + instance_id.ToString();
            // Rows[0] requires the model row for this instance, parent and model to exist, as
            // CreateTaskInstanceModel writes it.
            tbl = RunQuery(sql);

            // A non-null value has already been computed and is returned without recursion.
            if (Convert.IsDBNull(tbl.Rows[0]["value"]))
            {
                List<DataItem> keys = new List<DataItem>();
                List<DataItem> pairs = new List<DataItem>();

                // Children come in bom sequence order because the operators apply to the running
                // total in that order.
                DataTable tbl2 = RunQuery("select app_examine_model_bom.* from app_examine_model_bom where app_examine_model_bom.parent = " + model_id.ToString() +
                    " order by app_examine_model_bom.sequence");

                if (tbl2.Rows.Count != 0)
                {
                    // The running total starts at 0 for every non-leaf node.
                    value = 0;
                    //如果包含有子项，那么先根据子项进行值计算
                    foreach (DataRow row2 in tbl2.Rows)
                    {
                        double num;
                        // Each child's value is weighted by its bom scale percent, so a child
                        // score of 80 with scale 50 gives 40.
                        num = GetTaskInstanceModelValue(instance_id, model_id, Convert.ToInt32(row2["child"]), flow_completed) * (Convert.ToDouble(row2["scale"]) / 100);
                        // Children of 80 at scale 50 with + and 90 at scale 50 with + give 40 + 45
                        // = 85. An operator not listed here leaves the total unchanged.
                        switch (row2["operater"].ToString())
                        {
                            case "+":
                                value += num;
                                break;
                            case "-":
                                value -= num;
                                break;
                            case "*":
                                value *= num;
                                break;
                            case "/":
                                value /= num;
                                break;
                        }
                    }
                    // A NaN child makes the total NaN. Then nothing is stored, and the node stays
                    // uncomputed until every child has a value.
                    if (!double.IsNaN(value))
                    {
                        // The combined total passes through the segment conversion before it is
                        // cached, so later calls return the converted value.
                        value = ComputeConvertValue(model_id, value);
                        keys.Add(new DataItem("id", Convert.ToInt32(tbl.Rows[0]["id"])));
                        pairs.Add(new DataItem("value", OleDbType.Double, value));
                        pairs.Add(new DataItem("flow_completed", 1));
                        pairs.Add(new DataItem("flow_completedatetime", DateTime.Now));
                        UpdateData("app_examine_task_instance_model", pairs, keys);
                    }
                }
                else
                {
                    // A leaf is scored only when its own row is marked completed or the caller
                    // passes flow_completed as true.
                    if (Convert.ToInt32(tbl.Rows[0]["flow_completed"]) == 1 || flow_completed)
                    {
                        // Leaf scores come from the recorded details, then pass through the
                        // segment conversion before being cached.
                        value = ComputeDetailsValue(Convert.ToInt32(tbl.Rows[0]["id"]));

                        if (!double.IsNaN(value))
                        {
                            value = ComputeConvertValue(model_id, value);
                            keys.Add(new DataItem("id", Convert.ToInt32(tbl.Rows[0]["id"])));
                            pairs.Add(new DataItem("value", OleDbType.Double, value));
                            pairs.Add(new DataItem("flow_completed", 1));
                            pairs.Add(new DataItem("flow_completedatetime", DateTime.Now));
                            UpdateData("app_examine_task_instance_model", pairs, keys);
                        }
                    }
                }
            }
            else
            {
                // Returns the cached value without touching the children.
                value = Convert.ToDouble(tbl.Rows[0]["value"]);
            }
            return value;
        }

        /// <summary>
        /// 自动创建手工模型的流程
        /// </summary>
        /// <param name="instance_id">任务实例ID</param>
        /// <returns>创建是否成功的标示</returns>
        public static bool CreateFlow(int instance_id)
        {
            DataTable tbl;
            int i;
            // Loads the instance, task and model columns aliased as table.column. Rows[0] requires
            // the instance to exist.
            string sql = "select app_examine_task.id as 'app_examine_task.id', app_examine_task.name as 'app_examine_task.name', app_examine_task.type as 'app_examine_task.type', app_examine_task.model_id as 'app_examine_task.model_id', app_examine_task.is_execute as 'app_examine_task.is_execute', app_examine_task.members as 'app_examine_task.members', app_examine_task.is_expand as 'app_examine_task.is_expand', app_examine_task.task_content as 'app_examine_task.task_content', app_examine_task_instance.id as 'app_examine_task_instance.id', app_examine_task_instance.task_id as 'app_examine_task_instance.task_id', app_examine_task_instance.instance_number as 'app_examine_task_instance.instance_number', app_examine_task_instance.plan_member as 'app_examine_task_instance.plan_member', app_examine_task_instance.plan_datetime as 'app_examine_task_instance.plan_datetime', app_examine_task_instance.member as 'app_examine_task_instance.member', app_examine_task_instance.value as 'app_examine_task_instance.value', app_examine_model.id as 'app_examine_model.id', app_examine_model.name as 'app_examine_model.name', app_examine_model.memo as 'app_examine_model.memo', app_examine_model.manager as 'app_examine_model.manager', app_examine_model.create_datetime as 'app_examine_model.create_datetime', app_examine_model.value_compute_model_id as 'app_examine_model.value_compute_model_id', app_examine_model.is_handcraft as 'app_examine_model.is_handcraft', app_examine_model.data_source as 'app_examine_model.data_source', app_examine_model.data_connection as 'app_examine_model.data_connection', app_examine_model.data_sql as 'app_examine_model.data_sql', app_examine_model.handcraft_model_id as 'app_examine_model.handcraft_model_id', app_examine_model.handcraft_dict as 'app_examine_model.handcraft_dict', app_examine_model.is_filter_limit as 'app_examine_model.is_filter_limit' from app_examine_task, app_examine_task_instance, app_examine_model where app_examine_task.id = app_examine_task_instance.task_id and app_examine_model.id = app_examine_task.model_id and app_examine_task_instance.id = " + instance_id.ToString();
            tbl = RunQuery(sql);

            // The instance's planner becomes the program's manager if the program has to be
            // created, and always becomes the flow's manager.
            string manager = tbl.Rows[0]["app_examine_task_instance.plan_member"].ToString();

            // Uses a different program code from the merged flow. This program is also created
            // once and then reused.
            ProgramLibrary.Program programid = JALSALIA.ProgramLibrary.Instance.GetPrograms().FirstOrDefault(p => p.Code == "app_examine_task_instance_考核评价流程中间节点程序");
            if (programid == null)
            {
                programid = new ProgramLibrary.Program();
                programid.Code = "app_examine_task_instance_考核评价流程中间节点程序";
                programid.Manager = manager;
                programid.Title = "app_examine_task_instance_考核评价流程中间节点程序";
                programid.URL = "/workflow/app_examine_task_instance/考核评价流程中间节点程序.aspx";
                programid.Sort = "流程表单";
                programid.FlowSort = string.Empty;
                programid.ProgramSort = "flowpage";
                programid.Explain = string.Empty;
                JALSALIA.ProgramLibrary.Instance.InsertProgram(programid);
            }
            string appid = programid.ID.ToString();
            /******************************************创建流程*****************************************************/
            Members.MemberCommon member = Members.Instance.GetMember(new Guid(tbl.Rows[0]["app_examine_task_instance.plan_member"].ToString()));

            // The flow name joins the task name, the model name, the planner's name and the
            // instance's plan time.
            string flowName = tbl.Rows[0]["app_examine_task.name"].ToString() + "-" + tbl.Rows[0]["app_examine_model.name"].ToString() + "-" + member.Name + "-" + tbl.Rows[0]["app_examine_task_instance.plan_datetime"].ToString();

            Workflow.Flow flow = Workflow.FlowFactory.Instance().Create();
            flow.CanInstanceCount = 1;
            flow.Comment = string.Empty;
            flow.CompleteDeleted = Workflow.CompleteDeletedType.NotDelete;
            flow.Managers.Add(new SimpleMemberInfo(tbl.Rows[0]["app_examine_task_instance.plan_member"].ToString()));
            flow.Name = flowName;
            flow.Owners.Add(new SimpleMemberInfo(Members.Instance.GetRootDept().ID));
            flow.Status = Workflow.FlowStatusType.Debug;
            Extensions.Workflow.WfDataSet dataset = Extensions.Workflow.WfDataSetFactory.Instance().Create();
            dataset.Flow = flow;
            dataset.Connection = "JALSALIAApplicationConnectionString(OleDb)";
            dataset.IsMaster = true;
            // Binds the flow to app_examine_task_instance as its master data set, keyed by id.
            dataset.DataSet = "app_examine_task_instance";
            dataset.PrimaryKey = "id";
            dataset.Update();

            //返回简单工作流分支及分支详细信息
            sql = "select app_examine_handcraft_model.id as 'app_examine_handcraft_model.id', app_examine_handcraft_model.name as 'app_examine_handcraft_model.name', app_examine_handcraft_model.memo as 'app_examine_handcraft_model.memo', app_examine_handcraft_model.designer as 'app_examine_handcraft_model.designer', app_examine_handcraft_model.designer_datetime as 'app_examine_handcraft_model.designer_datetime', app_examine_handcraft_model.manager as 'app_examine_handcraft_model.manager', app_examine_handcraft_model.link_relation as 'app_examine_handcraft_model.link_relation', app_examine_handcraft_model_details.id as 'app_examine_handcraft_model_details.id', app_examine_handcraft_model_details.sequence as 'app_examine_handcraft_model_details.sequence', app_examine_handcraft_model_details.member_type as 'app_examine_handcraft_model_details.member_type', app_examine_handcraft_model_details.member as 'app_examine_handcraft_model_details.member', app_examine_handcraft_model_details.scale as 'app_examine_handcraft_model_details.scale' from app_examine_handcraft_model left join app_examine_handcraft_model_details on app_examine_handcraft_model.id = app_examine_handcraft_model_details.handcraft_model_id where app_examine_handcraft_model.id = (select top 1 app_examine_model.handcraft_model_id from app_examine_model, app_examine_task_instance_model where app_examine_model.id = app_examine_task_instance_model.model_id and app_examine_model.is_handcraft = 1 and app_examine_task_instance_model.instance_id = " + instance_id.ToString() + " and model_id not in (select parent_model_id from app_examine_task_instance_model where instance_id = " + instance_id.ToString() + ") order by app_examine_task_instance_model.id) order by app_examine_handcraft_model_details.sequence, app_examine_handcraft_model_details.id";
            // Picks the handcraft model of the instance's first handcraft leaf model row, by
            // lowest instance model id. It returns that model's detail rows ordered by sequence,
            // then id.
            DataTable tbl2 = RunQuery(sql);

            //构建起始将流程装入到数据库中
            List<DataItem> values = new List<DataItem>();

            Workflow.HandcraftStep first_handcraft_step = (Workflow.HandcraftStep)flow.CreateStep(Workflow.HandcraftStepFactory.Instance());
            first_handcraft_step.App = appid;
            first_handcraft_step.AppParameters = string.Empty;
            first_handcraft_step.Archive = Workflow.ArchiveType.None;
            first_handcraft_step.ArchiveParameters = string.Empty;
            first_handcraft_step.Away = Workflow.AwayType.None;
            first_handcraft_step.BackDispose = Workflow.BackDisposeType.None;
            first_handcraft_step.Backer = null;
            first_handcraft_step.BackPolicy = Workflow.BackPolicyType.None;
            first_handcraft_step.Comment = string.Empty;
            first_handcraft_step.DisposePolicy = Workflow.DisposePolicyType.None;
            first_handcraft_step.DisposeScale = 100;
            first_handcraft_step.DisposeTimeSpan = 2;
            first_handcraft_step.ExpandDisposeTimeSpan = 2;
            first_handcraft_step.History = Workflow.HistoryType.None;
            first_handcraft_step.OvertimeWarning = Workflow.OvertimeWarningType.None;
            first_handcraft_step.RuntimeSelectionType = Workflow.RuntimeSelectionType.Simple;
            first_handcraft_step.SelectionParameters = string.Empty;
            first_handcraft_step.Sign = Workflow.SignType.None;
            first_handcraft_step.Transactor = Workflow.TransactorType.NormalUser;
            first_handcraft_step.Worktime = 16;
            first_handcraft_step.Name = "发起考核";

            flow.FirstStep = first_handcraft_step;

            Workflow.HandcraftStep cur_step = first_handcraft_step;

            i = 1;
            List<Guid> handler;
            Member member_type;
            foreach (DataRow row in tbl2.Rows)
            {
                handler = new List<Guid>(); 
                member_type = MemberFactory.GetMember(Convert.ToInt32(row["app_examine_handcraft_model_details.member_type"]));
                // When the instance has a member, Member0 handlers use the detail's member and
                // other types use the instance member. Without one, every type uses the detail's
                // member.
                if (!Convert.IsDBNull(tbl.Rows[0]["app_examine_task_instance.member"]))
                {
                    if (member_type is Member0)
                    {
                        handler = member_type.GetUsers(new Guid(row["app_examine_handcraft_model_details.member"].ToString()));
                    }
                    else
                    {
                        handler = member_type.GetUsers(new Guid(tbl.Rows[0]["app_examine_task_instance.member"].ToString()));
                    }
                }
                else
                {
                    handler = member_type.GetUsers(new Guid(row["app_examine_handcraft_model_details.member"].ToString()));
                }

                Workflow.HandcraftStep step = (Workflow.HandcraftStep)flow.CreateStep(Workflow.HandcraftStepFactory.Instance());
                step.App = appid;
                step.AppParameters = string.Empty;
                step.Archive = Workflow.ArchiveType.None;
                step.ArchiveParameters = string.Empty;
                step.Away = Workflow.AwayType.None;
                step.BackDispose = Workflow.BackDisposeType.Fixed;
                step.Backer = null;
                step.BackPolicy = Workflow.BackPolicyType.None;
                step.Comment = string.Empty;
                step.DisposePolicy = Workflow.DisposePolicyType.None;
                step.DisposeScale = 100;
                step.DisposeTimeSpan = 2;
                step.ExpandDisposeTimeSpan = 2;
                foreach (SimpleMemberInfo h in handler.Select(p => new SimpleMemberInfo(p)))
                {
                    step.Handlers.Add(h);
                }
                step.History = Workflow.HistoryType.None;
                step.OvertimeWarning = Workflow.OvertimeWarningType.None;
                step.RuntimeSelectionType = Workflow.RuntimeSelectionType.Simple;
                step.SelectionParameters = string.Empty;
                step.Sign = Workflow.SignType.None;
                step.Transactor = Workflow.TransactorType.NormalUser;
                step.Worktime = 16;
                step.Name = "考核" + i.ToString();
                
                //实例化WorkflowStep，主要是配置workflowstep
                //实例化WorkflowDataFieldConfig，主要是配置workflowstepfieldstatus
                //stepfield用于每个考核最后的页面的字段填充
                values.Add(new DataItem(row["app_examine_handcraft_model_details.id"].ToString(), step));

                // The same two buttons as in the merged flow are attached at sequences 2 and 3.
                Extensions.Workflow.WfButtonConfig button1 = Extensions.Workflow.WfButtonConfigFactory.Instance().Create();
                button1.Step = step;
                //不采用字符的格式，使用给出常量的格式
                button1.WfButton = Extensions.Workflow.WfButtonFactory.Instance().Load("1206d303-c34a-4997-a888-1ca9345c311a");
                button1.Sequence = 2;
                button1.Update();

                Extensions.Workflow.WfButtonConfig button2 = Extensions.Workflow.WfButtonConfigFactory.Instance().Create();
                button2.Step = step;
                //不采用字符的格式，使用给出常量的格式
                button2.WfButton = Extensions.Workflow.WfButtonFactory.Instance().Load("888591a6-0335-4fc6-88bc-fdf319b3a3bd");
                button2.Sequence = 3;
                button2.Update();

                // Every assessment step gets twelve writable fields. The first seven come from
                // APP_ExAMINE_TASK_INSTANCE with sequences 1 to 7, and the last five come from
                // APP_EXAMINE_TASK_INSTANCE_MODEL_DETAILS with sequences 8 to 12.
                Extensions.Workflow.WfDataFieldConfig fieldid = Extensions.Workflow.WfDataFieldConfigFactory.Instance().Create();
                fieldid.DataSet = "APP_ExAMINE_TASK_INSTANCE";
                fieldid.Field = "ID";
                fieldid.Step = step;
                fieldid.Sequence = 1;
                fieldid.FieldStatus = Extensions.Workflow.FieldStatusType.Write;
                fieldid.FieldValidateStatus = Extensions.Workflow.FieldValidateStatusType.NotValidate;
                fieldid.Update();

                Extensions.Workflow.WfDataFieldConfig fieldtas = Extensions.Workflow.WfDataFieldConfigFactory.Instance().Create();
                fieldtas.DataSet = "APP_ExAMINE_TASK_INSTANCE";
                fieldtas.Field = "TASK_ID";
                fieldtas.Step = step;
                fieldtas.Sequence = 2;
                fieldtas.FieldStatus = Extensions.Workflow.FieldStatusType.Write;
                fieldtas.FieldValidateStatus = Extensions.Workflow.FieldValidateStatusType.NotValidate;
                fieldtas.Update();

                Extensions.Workflow.WfDataFieldConfig fieldins = Extensions.Workflow.WfDataFieldConfigFactory.Instance().Create();
                fieldins.DataSet = "APP_ExAMINE_TASK_INSTANCE";
                fieldins.Field = "INSTANCE_NUMBER";
                fieldins.Step = step;
                fieldins.Sequence = 3;
                fieldins.FieldStatus = Extensions.Workflow.FieldStatusType.Write;
                fieldins.FieldValidateStatus = Extensions.Workflow.FieldValidateStatusType.NotValidate;
                fieldins.Update();

                Extensions.Workflow.WfDataFieldConfig fieldpm = Extensions.Workflow.WfDataFieldConfigFactory.Instance().Create();
                fieldpm.DataSet = "APP_ExAMINE_TASK_INSTANCE";
                fieldpm.Field = "PLAN_MEMBER";
                fieldpm.Step = step;
                fieldpm.Sequence = 4;
                fieldpm.FieldStatus = Extensions.Workflow.FieldStatusType.Write;
                fieldpm.FieldValidateStatus = Extensions.Workflow.FieldValidateStatusType.NotValidate;
                fieldpm.Update();

                Extensions.Workflow.WfDataFieldConfig fieldpd = Extensions.Workflow.WfDataFieldConfigFactory.Instance().Create();
                fieldpd.DataSet = "APP_ExAMINE_TASK_INSTANCE";
                fieldpd.Field = "PLAN_DATETIME";
                fieldpd.Step = step;
                fieldpd.Sequence = 5;
                fieldpd.FieldStatus = Extensions.Workflow.FieldStatusType.Write;
                fieldpd.FieldValidateStatus = Extensions.Workflow.FieldValidateStatusType.NotValidate;
                fieldpd.Update();

                Extensions.Workflow.WfDataFieldConfig fieldmem = Extensions.Workflow.WfDataFieldConfigFactory.Instance().Create();
                fieldmem.DataSet = "APP_ExAMINE_TASK_INSTANCE";
                fieldmem.Field = "MEMBER";
                fieldmem.Step = step;
                fieldmem.Sequence = 6;
                fieldmem.FieldStatus = Extensions.Workflow.FieldStatusType.Write;
                fieldmem.FieldValidateStatus = Extensions.Workflow.FieldValidateStatusType.NotValidate;
                fieldmem.Update();

                Extensions.Workflow.WfDataFieldConfig fieldvalue = Extensions.Workflow.WfDataFieldConfigFactory.Instance().Create();
                fieldvalue.DataSet = "APP_ExAMINE_TASK_INSTANCE";
                fieldvalue.Field = "VALUE";
                fieldvalue.Step = step;
                fieldvalue.Sequence = 7;
                fieldvalue.FieldStatus = Extensions.Workflow.FieldStatusType.Write;
                fieldvalue.FieldValidateStatus = Extensions.Workflow.FieldValidateStatusType.NotValidate;
                fieldvalue.Update();

                Extensions.Workflow.WfDataFieldConfig fieldied = Extensions.Workflow.WfDataFieldConfigFactory.Instance().Create();
                fieldied.DataSet = "APP_EXAMINE_TASK_INSTANCE_MODEL_DETAILS";
                fieldied.Field = "ID";
                fieldied.Step = step;
                fieldied.Sequence = 8;
                fieldied.FieldStatus = Extensions.Workflow.FieldStatusType.Write;
                fieldied.FieldValidateStatus = Extensions.Workflow.FieldValidateStatusType.NotValidate;
                fieldied.Update();

                Extensions.Workflow.WfDataFieldConfig fieldimid = Extensions.Workflow.WfDataFieldConfigFactory.Instance().Create();
                fieldimid.DataSet = "APP_EXAMINE_TASK_INSTANCE_MODEL_DETAILS";
                fieldimid.Field = "INSTANCE_MODEL_ID";
                fieldimid.Step = step;
                fieldimid.Sequence = 9;
                fieldimid.FieldStatus = Extensions.Workflow.FieldStatusType.Write;
                fieldimid.FieldValidateStatus = Extensions.Workflow.FieldValidateStatusType.NotValidate;
                fieldimid.Update();

                Extensions.Workflow.WfDataFieldConfig fieldhmdid = Extensions.Workflow.WfDataFieldConfigFactory.Instance().Create();
                fieldhmdid.DataSet = "APP_EXAMINE_TASK_INSTANCE_MODEL_DETAILS";
                fieldhmdid.Field = "HANDCRAFT_MODEL_DETAILS_ID";
                fieldhmdid.Step = step;
                fieldhmdid.Sequence = 10;
                fieldhmdid.FieldStatus = Extensions.Workflow.FieldStatusType.Write;
                fieldhmdid.FieldValidateStatus = Extensions.Workflow.FieldValidateStatusType.NotValidate;
                fieldhmdid.Update();

                Extensions.Workflow.WfDataFieldConfig fieldexm = Extensions.Workflow.WfDataFieldConfigFactory.Instance().Create();
                fieldexm.DataSet = "APP_EXAMINE_TASK_INSTANCE_MODEL_DETAILS";
                fieldexm.Field = "EXAMINE_MEMBER";
                fieldexm.Step = step;
                fieldexm.Sequence = 11;
                fieldexm.FieldStatus = Extensions.Workflow.FieldStatusType.Write;
                fieldexm.FieldValidateStatus = Extensions.Workflow.FieldValidateStatusType.NotValidate;
                fieldexm.Update();

                Extensions.Workflow.WfDataFieldConfig fieldmv = Extensions.Workflow.WfDataFieldConfigFactory.Instance().Create();
                fieldmv.DataSet = "APP_EXAMINE_TASK_INSTANCE_MODEL_DETAILS";
                fieldmv.Field = "VALUE";
                fieldmv.Step = step;
                fieldmv.Sequence = 12;
                fieldmv.FieldStatus = Extensions.Workflow.FieldStatusType.Write;
                fieldmv.FieldValidateStatus = Extensions.Workflow.FieldValidateStatusType.NotValidate;
                fieldmv.Update();
                i++;
            }
            // Uses the same linking rule as the merged flow: 0 branches every step from the start
            // step, and any other value chains them in sequence order.
            if (Convert.ToInt32(tbl2.Rows[0]["app_examine_handcraft_model.link_relation"]) == 0)
            {
                foreach (DataItem item in values)
                {
                    first_handcraft_step.Nexts.Add((Workflow.HandcraftStep)item.Value);
                }
            }
            else
            {
                cur_step = first_handcraft_step;
                foreach (DataItem item in values)
                {
                    cur_step.Nexts.Add((Workflow.HandcraftStep)item.Value);
                    cur_step = (Workflow.HandcraftStep)item.Value;
                }
            }
            //构造用于连接手工模型的流程实例的模型和任务实例的数据
            //步骤、构造数据的键值对
            List<DataItem> pairs = new List<DataItem>();
            //步骤针对于先前的键值的values的循环
            foreach (DataItem pair in values)
            {
                pairs.Clear();
                // Here instance_id is the task instance itself, so each detail step maps back to
                // it.
                pairs.Add(new DataItem("instance_id", OleDbType.Integer, instance_id));
                pairs.Add(new DataItem("handcraft_model_details_id", OleDbType.Integer, pair.Name));
                pairs.Add(new DataItem("flow_id", OleDbType.VarChar, flow.Id.ToString()));
                pairs.Add(new DataItem("step_id", OleDbType.VarChar, ((Workflow.HandcraftStep)pair.Value).Id.ToString()));
                InsertData("app_examine_task_instance_workflow_map", pairs, "id");
            }

            /*键值对，“主”标识，任务实例的ID*/
            List<DataItem> keys = new List<DataItem>();
            // The instance row gets the flow name as its topic.
            keys.Add(new DataItem("id", instance_id));

            pairs = new List<DataItem>();
            pairs.Add(new DataItem("topic", flowName));
            UpdateData("app_examine_task_instance", pairs, keys);

            //正式将创建的流程，存入到数据库中
            flow.Update();

            /**********************供写任务流实例一条记录**************************/
            Workflow.FlowInstance finstance = flow.CreateInstance(Extensions.Workflow.Utility.ToGuid(instance_id));

            //实例化工作流的第一个用户任务 
            Workflow.HandcraftTask task = (Workflow.HandcraftTask)finstance.CreateTask(flow.FirstStep);
            // The flow instance is keyed by a Guid built from instance_id, and its first task sits
            // on the start step.
            finstance.FirstTask = task;

            //构造运行时环境
            Workflow.RuntimeContext rt = new Workflow.RuntimeContext();
            rt.CurrentFlow = flow;
            rt.CurrentStep = flow.FirstStep;
            rt.CurrentFlowInstance = finstance;
            rt.CurrentTask = task;
            // Requires an active HTTP request whose session holds memid. That member runs the
            // opening task.
            rt.CurrentUser = new SimpleMemberInfo(HttpContext.Current.Session["memid"].ToString());
            rt.DisposeType = Workflow.FlowInstanceDisposeType.None;
            rt.HasSign = false;
            rt.Content = string.Empty;
            rt.CompleteDeleted = Workflow.CompleteDeletedType.Immediate;
            rt.App = string.Empty;
            rt.AppParameters = string.Empty;
            rt.Comment = string.Empty;
            rt.ConditionParameters = string.Empty;
            rt.Content = string.Empty;
            rt.Name = flowName;

            //执行任务
            task.Execute(rt);

            // Returns true once the flow has been started; this method has no path that returns
            // false.
            return true;
        }
    }
}
