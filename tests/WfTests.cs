/*
 * Exercises the workflow extensions in process and through the running site: multipart upload,
 * step buttons and field settings, business tables, publishing and deleting flows, the standard
 * runtime handlers, form parameter XML, page code generation, paging, key conversion, the overdue
 * warning job, to-do lists and consigns, and FlowSave posts with grid rows, archiving, queued
 * uploads and send-back. In-process tests build flows with CreateFlow and fake a signed-in request
 * with Request, cleared again in Dispose; WfSiteTests posts to the site with a session cookie and
 * checks its database, while TestTaskServiceEngine records what the site uploads.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Xml.Linq;
using JALSALIA.Common;
using JALSALIA.Extensions.Workflow;
using JALSALIA.Members;
using JALSALIA.Workflow;
using Xunit;
using FormParam = JALSALIA.Extensions.Workflow.FrameworkUtility.FormParam;

public class WfTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new instance for each test, so TestDatabase.Start runs before every test.
    /// </summary>
    public WfTests()
    {
        TestDatabase.Start();
    }

    public void Dispose()
    {
        // Clears the fake request so it does not carry over to later tests on the same thread.
        HttpContext.Current = null;
    }

    // 两个手工步骤的流程，各一个成员
    static Flow CreateFlow(SimpleMemberInfo first, SimpleMemberInfo second)
    {
        // Builds the flow 收文 with the steps 登记 and 批办, each with DisposeScale 100 and one handler,
        // and saves it with Update.
        Flow flow = FlowFactory.Instance().Create();
        flow.Name = "收文";
        HandcraftStep previous = null;
        foreach (Tuple<string, SimpleMemberInfo> item in new[] { Tuple.Create("登记", first), Tuple.Create("批办", second) })
        {
            HandcraftStep step = (HandcraftStep)flow.CreateStep(HandcraftStepFactory.Instance());
            step.Name = item.Item1;
            step.DisposeScale = 100;
            step.Handlers.Add(item.Item2);
            // The first step becomes FirstStep and each later one is added to the previous step's
            // Nexts, giving a chain of two.
            if (previous == null) flow.FirstStep = step;
            else previous.Nexts.Add(step);
            previous = step;
        }
        flow.Update();
        return flow;
    }

    // 以该成员的会话发出的站点请求，保留其响应
    StringWriter Request(Guid memid)
    {
        StringWriter output = new StringWriter();
        // A request for FlowSave.aspx whose response writes into output, so a test can read what
        // the handlers wrote.
        HttpContext context = new HttpContext(new HttpRequest("FlowSave.aspx", "http://localhost/FlowSave.aspx", ""), new HttpResponse(output));
        // An in-process session with a 20-minute timeout, so code that reads Session["memid"] sees
        // the given member.
        SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("wf", new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
        context.Session["memid"] = memid.ToString();
        HttpContext.Current = context;
        // 发出请求时 System.Web 接管配置：交还测试自己的配置
        TestDatabase.Start();
        return output;
    }

    // 新岗位中的人员，如站点的成员页面那样通知成员缓存
    static Personnel Person(string name)
    {
        Dept root = JALSALIA.Members.Instance.GetRootDept();
        Station station = new Station() { Name = "科员" };
        root.InsertStation(station);
        Personnel person = new Personnel() { Name = name, UserName = "w" + Guid.NewGuid().ToString("N").Substring(0, 8), Password = "1" };
        station.InsertPersonnel(person);
        // Raised by hand with station and root, so the member cache holds the new person before
        // flows use it.
        JALSALIA.Extensions.Member.OnInsertEventHandler(new JALSALIA.Extensions.Member.InsertEventArgs(station, root));
        return person;
    }

    // 空闲端口上的 HTTP 服务器，保存每个请求的正文
    static HttpListener Listen(List<string> bodies, out string address)
    {
        HttpListener listener = null;
        // Starts at a random port and moves up one each time Start throws HttpListenerException,
        // until a listener is running.
        for (int port = new Random().Next(20000, 40000); listener == null; port++)
        {
            try
            {
                listener = new HttpListener();
                listener.Prefixes.Add("http://localhost:" + port + "/");
                listener.Start();
                address = "http://localhost:" + port + "/";
                HttpListener l = listener;
                AsyncCallback next = null;
                // Records one request, then waits for the next, so every request sent before Stop
                // is captured.
                next = ar =>
                {
                    HttpListenerContext ctx;
                    // EndGetContext throws once the listener has stopped; the callback then
                    // returns without waiting again.
                    try { ctx = l.EndGetContext(ar); } catch (Exception) { return; }
                    // Stores the TaskErrorProtection header, a '|' and the body read as UTF-8; the
                    // lock keeps callbacks on different threads from writing the list at once.
                    lock (bodies) bodies.Add(ctx.Request.Headers["TaskErrorProtection"] + "|" + new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd());
                    ctx.Response.Close();
                    l.BeginGetContext(next, null);
                };
                listener.BeginGetContext(next, null);
                return listener;
            }
            catch (HttpListenerException)
            {
                // The failed listener is dropped and the next port tried.
                listener = null;
            }
        }
        address = null;
        return null;
    }

    [Fact]
    public void C12_SimpleWebClient_posts_the_same_fields_to_each_address_with_one_closing_boundary()
    {
        List<string> bodies = new List<string>();
        string address;
        HttpListener listener = Listen(bodies, out address);
        try
        {
            SimpleWebClient client = new SimpleWebClient();
            // One text field and one file field; the same client then posts them to two addresses.
            client.CreateFieldData("params", "<params/>");
            client.CreateFieldData("file", "a.txt", "text/plain", Encoding.UTF8.GetBytes("正文"));
            client.UploadData(new Uri(address + "one"));
            client.UploadData(new Uri(address + "two"));
        }
        finally
        {
            listener.Stop();
        }
        // Equal bodies show that a second UploadData neither repeats the fields nor adds another
        // closing boundary.
        Assert.Equal(2, bodies.Count);
        Assert.Equal(bodies[0], bodies[1]);
        // The part before '|' is the TaskErrorProtection header, expected to be "true".
        Assert.StartsWith("true|", bodies[0]);
        Assert.Contains("name=\"params\"\r\n\r\n<params/>\r\n", bodies[0]);
        Assert.Contains("filename=\"a.txt\"\r\nContent-Type: text/plain\r\n\r\n正文\r\n", bodies[0]);
        // 只有一个结束边界，在末尾
        Assert.Equal(2, bodies[0].Split(new[] { "-----------------------------7d5b915500cee--" }, StringSplitOptions.None).Length);
        Assert.EndsWith("-----------------------------7d5b915500cee--\r\n", bodies[0]);
    }

    [Fact]
    public void C1_Buttons_of_a_step_are_installed_in_order_with_their_references_and_replaced()
    {
        Flow flow = CreateFlow(new SimpleMemberInfo(Guid.NewGuid()), new SimpleMemberInfo(Guid.NewGuid()));
        HandcraftStep step = (HandcraftStep)flow.Steps.Last();
        // Three saved buttons: 发送, 退回 and 保存.
        WfButton[] buttons = new[] { "发送", "退回", "保存" }.Select(n => { WfButton b = WfButtonFactory.Instance().Create(); b.Name = n; b.Update(); return b; }).ToArray();
        // List order sets Sequence: 退回 comes first with references to 发送 and 保存, then 发送 without
        // references.
        step.InstallWfButtonConfig(new[] {
            new XElement("x", new XAttribute("id", buttons[1].Id), new XElement("reference", new XAttribute("id", buttons[0].Id)), new XElement("reference", new XAttribute("id", buttons[2].Id))),
            new XElement("x", new XAttribute("id", buttons[0].Id)) });
        // Empties the factory's Items, so the reads below cannot get back the configs just
        // installed from that list.
        WfButtonConfigFactory.Instance().Items.Clear();
        Assert.Equal(new[] { "退回", "发送" }, step.GetWfButtonConfigs().OrderBy(p => p.Sequence).Select(p => p.WfButton.Name));
        Assert.Equal(new[] { "发送", "保存" }, step.GetWfButtonConfigs().First(p => p.Sequence == 0).References.Select(p => p.Name));
        // A second install replaces the step's whole set, leaving only 保存.
        step.InstallWfButtonConfig(new[] { new XElement("x", new XAttribute("id", buttons[2].Id)) });
        Assert.Equal("保存", step.GetWfButtonConfigs().Single().WfButton.Name);
        // Uninstall removes every button config of the step.
        step.UnInstallWfButtonConfig();
        Assert.Empty(step.GetWfButtonConfigs());
    }

    [Fact]
    public void C2_Field_status_and_validation_of_a_step_are_kept_per_field()
    {
        Flow flow = CreateFlow(new SimpleMemberInfo(Guid.NewGuid()), new SimpleMemberInfo(Guid.NewGuid()));
        HandcraftStep step = (HandcraftStep)flow.FirstStep;
        // The asserted pairs give status 0 → Write and 2 → Hidden, checkstatus 1 →
        // NotEmptyValidate and 0 → NotValidate.
        step.InstallWfDataFieldConfig(new[] {
            new XElement("f", new XAttribute("dataset", "doc"), new XAttribute("field", "title"), new XAttribute("status", "0"), new XAttribute("checkstatus", "1")),
            new XElement("f", new XAttribute("dataset", "doc"), new XAttribute("field", "memo"), new XAttribute("status", "2"), new XAttribute("checkstatus", "0")) });
        WfDataFieldConfigFactory.Instance().Items.Clear();
        Assert.Equal(new[] { "title:Write:NotEmptyValidate", "memo:Hidden:NotValidate" },
            step.GetWfDataFieldConfigs().OrderBy(p => p.Sequence).Select(p => p.Field + ":" + p.FieldStatus + ":" + p.FieldValidateStatus));
        // Settings belong to the step they were installed on; the second step has none.
        Assert.Empty(((HandcraftStep)flow.Steps.Last()).GetWfDataFieldConfigs());
    }

    [Fact]
    public void C3_Business_tables_of_a_flow_are_bound_with_the_master_marked_and_their_key_types_read()
    {
        Flow flow = CreateFlow(new SimpleMemberInfo(Guid.NewGuid()), new SimpleMemberInfo(Guid.NewGuid()));
        // Two tables over the OLE DB connection name: flow_audt_item as master and audt_fee as
        // detail, both keyed on id.
        flow.InstallWfDataSet(new[] {
            new XElement("d", new XAttribute("connection", "JALSALIAApplicationConnectionString(OleDb)"), new XAttribute("dataset", "flow_audt_item"), new XAttribute("ismaster", "1"), new XAttribute("primarykey", "id")),
            new XElement("d", new XAttribute("connection", "JALSALIAApplicationConnectionString(OleDb)"), new XAttribute("dataset", "audt_fee"), new XAttribute("ismaster", "0"), new XAttribute("primarykey", "id")) });
        WfDataSetFactory.Instance().Items.Clear();
        // Key types are read from the tables, Int32 for flow_audt_item.id and Guid for
        // audt_fee.id; sorting by DataSet fixes the order compared.
        Assert.Equal(new[] { "audt_fee:id:False:Guid", "flow_audt_item:id:True:Int32" },
            flow.GetWfDataSets().OrderBy(p => p.DataSet).Select(p => p.DataSet + ":" + p.PrimaryKey + ":" + p.IsMaster + ":" + p.PrimaryKeyDataType.Name));
        // 主表的 int 键以 Guid 传递
        Assert.Equal("5", flow.ConvertMasterDataSetPrimaryKeyValue(5.ToGuid().ToString()));
        // A new install replaces the earlier tables, and ismaster "yes" is expected to mark the
        // master as well as "1".
        flow.InstallWfDataSet(new[] { new XElement("d", new XAttribute("connection", "c"), new XAttribute("dataset", "t"), new XAttribute("ismaster", "yes"), new XAttribute("primarykey", "k")) });
        Assert.True(flow.GetWfDataSets().Single().IsMaster);
    }

    [Fact]
    public void C4_A_flow_published_as_a_program_is_deleted_at_run_time_with_all_it_carries()
    {
        Flow flow = CreateFlow(new SimpleMemberInfo(Guid.NewGuid()), new SimpleMemberInfo(Guid.NewGuid()));
        // A fake request is in place, as on the site, while the flow is published.
        Request(Guid.NewGuid());
        // Publishing creates a program whose Code is the flow id and whose URL opens the workflow
        // page for that flow.
        flow.InstallProgramsLibrary();
        JALSALIA.ProgramLibrary.Program program = JALSALIA.ProgramLibrary.Instance.GetPrograms().Single(p => p.Code == flow.Id.ToString());
        Assert.Equal("/PlatformApplications/WfPage/Default.aspx?flowid=" + flow.Id, program.URL);
        Assert.Equal("收文", program.Title);
        flow.Name = "发文";
        // Publishing again renames the same program; Single would throw if a second had been
        // added.
        flow.InstallProgramsLibrary();
        Assert.Equal("发文", JALSALIA.ProgramLibrary.Instance.GetPrograms().Single(p => p.Code == flow.Id.ToString()).Title);

        WfButton button = WfButtonFactory.Instance().Create();
        button.Update();
        ((HandcraftStep)flow.FirstStep).InstallWfButtonConfig(new[] { new XElement("x", new XAttribute("id", button.Id)) });
        ((HandcraftStep)flow.FirstStep).InstallWfDataFieldConfig(new[] { new XElement("f", new XAttribute("dataset", "t"), new XAttribute("field", "a"), new XAttribute("status", "1"), new XAttribute("checkstatus", "0")) });
        flow.InstallWfDataSet(new[] { new XElement("d", new XAttribute("connection", "c"), new XAttribute("dataset", "t"), new XAttribute("ismaster", "1"), new XAttribute("primarykey", "k")) });
        HandcraftStep first = (HandcraftStep)flow.FirstStep;
        // DeleteFlowRuntime is expected to remove the buttons, field settings, tables and program
        // along with the flow.
        flow.DeleteFlowRuntime();
        Assert.Empty(first.GetWfButtonConfigs());
        Assert.Empty(first.GetWfDataFieldConfigs());
        Assert.Empty(flow.GetWfDataSets());
        Assert.DoesNotContain(JALSALIA.ProgramLibrary.Instance.GetPrograms(), p => p.Code == flow.Id.ToString());
        // Emptying the factory's Items makes Load look for the flow in storage, where it has to be
        // gone.
        FlowFactory.Instance().Items.Clear();
        Assert.Null(FlowFactory.Instance().Load(flow.Id));
    }

    [Fact]
    public void C4_Deleting_a_flow_at_design_time_clears_its_runtime_ids_and_keeps_the_other_flows()
    {
        Flow flow = CreateFlow(new SimpleMemberInfo(Guid.NewGuid()), new SimpleMemberInfo(Guid.NewGuid()));
        // The designer file under the FlowDesigner folder gets flow a pointing at this flow and
        // its first step, and flow b at Guid.Empty.
        string file = Share.IO.GetAbsolutePath(Share.IO.GetDatabaseRelativePath("FlowDesigner")) + "FlowSerializer.xml";
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        new XElement("flowcontainer", new XElement("flows",
            new XElement("flow", new XAttribute("id", "a"), new XAttribute("runtimeid", flow.Id), new XElement("step", new XAttribute("runtimeid", flow.FirstStep.Id))),
            new XElement("flow", new XAttribute("id", "b"), new XAttribute("runtimeid", Guid.Empty)))).Save(file);
        // Deleting at design time is expected to blank the runtime ids that pointed at this flow
        // and keep flow b; the expected order lists b before a.
        flow.DeleteFlowDesigntime();
        XElement designer = XElement.Load(file);
        Assert.Equal(new[] { "b:" + Guid.Empty, "a:" }, designer.Descendants("flow").Select(p => p.Attribute("id").Value + ":" + p.Attribute("runtimeid").Value));
        Assert.Equal(string.Empty, designer.Descendants("step").Single().Attribute("runtimeid").Value);
    }

    // 站点启动时为每个执行的任务注册标准处理程序（Global.asax 的类）
    static readonly EventHandler<RuntimeEventArgs> siteStart = (EventHandler<RuntimeEventArgs>)Delegate.CreateDelegate(typeof(EventHandler<RuntimeEventArgs>),
        typeof(Global).GetMethod("RegisterWorkflowEvents", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic));

    /// <summary>
    /// Context for executing a task as the given user: disposal Submit, instance name 关于年检的通知 and
    /// empty form params.
    /// </summary>
    static RuntimeContext Context(Task task, Guid user)
    {
        return new RuntimeContext() { CurrentFlow = task.Flow, CurrentStep = task.Step, CurrentTask = task, CurrentFlowInstance = task.FlowInstance, CurrentUser = new SimpleMemberInfo(user), Name = "关于年检的通知", DisposeType = FlowInstanceDisposeType.Submit, FormParams = new XElement("params") };
    }

    [Fact]
    public void C7_Standard_handlers_queue_the_to_do_message_call_the_step_hook_and_clear_the_messages_at_completion()
    {
        // Real personnel, so the to-do message can name its receiver, 李二.
        Personnel clerk = Person("李一"), head = Person("李二");
        Flow flow = CreateFlow(new SimpleMemberInfo(clerk.ID), new SimpleMemberInfo(head.ID));
        List<string> hooks = new List<string>();
        string address;
        HttpListener listener = Listen(hooks, out address);
        // The first step's after-submit hook points at the local listener, whose posts are
        // collected in hooks.
        flow.FirstStep.OnSubmitAfterEvent = address + "after";
        flow.FirstStep.Update();
        // The site's handlers are added for this test only and removed in finally, so other tests
        // run without them.
        JALSALIA.Workflow.Task.Executing += siteStart;
        try
        {
            // The clerk's fake request; the handlers write their message into output.
            StringWriter output = Request(clerk.ID);
            Task task = flow.CreateInstance(Guid.NewGuid()).CreateTask(flow.FirstStep);
            task.Execute(Context(task, clerk.ID));
            Task next = (Task)task.Nexts.Single().Next;
            // Messages are looked up by the next task's id; exactly one to-do message is expected.
            Basic_Messages.Messages.Message todo = Basic_Messages.Messages.FindMessages(null, next.Id.ToString(), null, Guid.Empty, null, null, null).Single();
            Assert.Equal("待办任务", todo.Title);
            Assert.Equal("李二", todo.UserName);
            Assert.Contains("&taskid=" + next.Id + "&", todo.URL);
            Assert.Contains("工作已发送", output.ToString());
            // The hook post carries the submitted task's id in the currenttask param.
            Assert.Contains("<param name=\"currenttask\">" + task.Id + "</param>", hooks.Single());

            output = Request(head.ID);
            // Submitting the last step completes the instance and clears the to-do message; the
            // hook, set only on the first step, is not posted again.
            next.Execute(Context(next, head.ID));
            Assert.True(next.FlowInstance.IsCompleted);
            Assert.Empty(Basic_Messages.Messages.FindMessages(null, next.Id.ToString(), null, Guid.Empty, null, null, null));
            Assert.Single(hooks);
        }
        finally
        {
            JALSALIA.Workflow.Task.Executing -= siteStart;
            listener.Stop();
        }
    }

    [Fact]
    public void C6_Form_parameters_read_the_form_XML_and_write_back_only_the_params_it_carries()
    {
        Flow flow = CreateFlow(new SimpleMemberInfo(Guid.NewGuid()), new SimpleMemberInfo(Guid.NewGuid()));
        // Form XML for the first step with archive type 1, topic doc.title, submit, a master
        // dataset Doc with fields id and title, and one row.
        XElement xml = XElement.Parse("<params><param name='flow'><param name='id'>" + flow.Id + "</param></param>"
            + "<param name='step'><param name='id'>" + flow.FirstStep.Id + "</param><param name='archive'><param name='type'>1</param><param name='point'></param></param></param>"
            + "<param name='disposetype'>submit</param><param name='topic'>doc.title</param>"
            + "<param name='dataset'><param name='name'>Doc</param><param name='ismaster'>1</param><param name='primarykey'>id</param><param name='fields'>"
            + "<param name='field'><param name='name'>id</param><param name='datatype'>int</param><param name='status'>1</param><param name='validatestatus'>0</param><param name='controltype'>text</param><param name='defaultvalue'/><param name='extendedproperty'/></param>"
            + "<param name='field'><param name='name'>title</param><param name='datatype'>string</param><param name='status'/><param name='validatestatus'/><param name='controltype'>text</param><param name='defaultvalue'/><param name='extendedproperty'/></param>"
            + "</param><param name='rows'><param name='row'><param name='id'>7</param><param name='title'>年检</param></param></param></param></params>");
        // FormParam reads flow and step from their ids in the XML and writes changes back into the
        // same XElement.
        FormParam param = new FormParam(xml);
        Assert.Same(flow, param.Flow);
        Assert.Equal("登记", param.Step.Name);
        // No instance id is given, so FlowInstance is null.
        Assert.Null(param.FlowInstance);
        Assert.Equal(ArchiveType.Archive, param.ArchiveType);
        // Names are matched without regard to case: "doc", "ID" and "Title" find Doc, id and
        // title.
        FormParam.FormDataSet doc = param.DataSets.GetDataSet("doc");
        Assert.True(doc.IsMaster);
        Assert.True(doc.GetField("ID").IsPrimaryKey);
        // status 1 reads as ReadOnly.
        Assert.Equal(FieldStatusType.ReadOnly, doc.GetField("id").Status);
        // 未设状态或验证的字段为显示，其验证状态未知
        Assert.Equal(FieldStatusType.Visable, doc.GetField("title").Status);
        Assert.Equal(FieldValidateStatusType.Unknown, doc.GetField("title").ValidateStatus);
        FormParam.FormDataSet.FormCell cell = doc.GetRow().GetCell("Title");
        Assert.Equal("string", cell.DataType);
        Assert.False(cell.IsPrimaryKey);
        // The value is written as CDATA, so its markup survives in the XML.
        cell.Value = "复检<b>";
        param.ArchivePoint = "公文/2026";
        // HasSign is set to "1" yet reads back empty, since the XML has no hassign param to hold
        // it.
        param.HasSign = "1";
        Assert.Contains("<![CDATA[复检<b>]]>", xml.ToString());
        // The point param exists but is empty, so the written value is kept and a new FormParam
        // over the same XML reads it.
        Assert.Equal("公文/2026", new FormParam(xml).ArchivePoint);
        Assert.Equal(string.Empty, param.HasSign);
        // The form holds one row; row 1 is past it and gives null.
        Assert.Null(doc.GetRow(1));
        // The form head shows flow and step names joined by "-".
        Assert.Contains(">收文-登记</font>", flow.FirstStep.ShowFormHead("市政府"));
    }

    [Fact]
    public void C6_Form_data_of_an_instance_holds_its_master_row_and_an_empty_row_of_each_other_table()
    {
        Flow flow = CreateFlow(new SimpleMemberInfo(Guid.NewGuid()), new SimpleMemberInfo(Guid.NewGuid()));
        flow.InstallWfDataSet(new[] {
            new XElement("d", new XAttribute("connection", "JALSALIAApplicationConnectionString(OleDb)"), new XAttribute("dataset", "App_Report_DataSet"), new XAttribute("ismaster", "1"), new XAttribute("primarykey", "id")),
            new XElement("d", new XAttribute("connection", "JALSALIAApplicationConnectionString(OleDb)"), new XAttribute("dataset", "audt_fee"), new XAttribute("ismaster", "0"), new XAttribute("primarykey", "id")) });
        // A master row is inserted and its identity taken; the instance id is that int packed into
        // a Guid.
        int id = Convert.ToInt32(Sql("insert into App_Report_DataSet (p_id, name) values (9, '年报'); select scope_identity()"));
        FlowInstance instance = flow.CreateInstance(id.ToGuid());
        // GetData is expected to load the master row by that key and give audt_fee one new empty
        // row.
        System.Data.DataSet data = instance.GetData();
        // 从未保存，该实例移出工厂的列表：之后的测试不会遇到其编号
        FlowInstanceFactory.Instance().Items.Remove(instance);
        // The master row's first three columns: the id, p_id 9 and name 年报.
        Assert.Equal(id + ":9:年报", string.Join(":", data.Tables["App_Report_DataSet"].Rows.Cast<System.Data.DataRow>().Single().ItemArray.Take(3)));
        // 不可为 null 的列取其空值
        Assert.Equal(Guid.Empty + ":" + Guid.Empty + "::0", string.Join(":", data.Tables["audt_fee"].Rows.Cast<System.Data.DataRow>().Single().ItemArray.Take(3).Concat(new[] { data.Tables["audt_fee"].Rows[0]["price"] })));
        // 流程自己的数据：一个空的主表行
        Assert.Equal(DBNull.Value, flow.GetData().Tables["App_Report_DataSet"].Rows.Cast<System.Data.DataRow>().Single()["name"]);
    }

    [Fact]
    public void C10_Flow_page_code_follows_the_form_controls_and_the_page_is_installed_as_a_program()
    {
        // Two controls from JSON: a Word control on doc.body with no default, and an HTML editor
        // on doc.content whose default '无' is in single quotes.
        List<PlatformApplications.PageDesigner.JALSALIAFlowControl> controls = PlatformApplications.PageDesigner.PageFactory.FromJson<PlatformApplications.PageDesigner.JALSALIAFlowControl>(
            "[{\"CtrlName\":\"JALSALIAFlowWord\",\"Field\":\"doc.body\",\"TxtValue\":\"\"},{\"CtrlName\":\"JALSALIAFlowHtmlEditor\",\"Field\":\"doc.content\",\"TxtValue\":\"'无'\"}]").ToList();
        Assert.Contains("FormParam.Topic = \"doc.title\";", PlatformApplications.PageDesigner.PageFactory.GenPageHead("doc", "doc.title"));
        string defaults = PlatformApplications.PageDesigner.PageFactory.GenSetDefaultValue("doc", controls);
        // The empty Word default becomes the /PublicFunction/FlowHTC/Archives.doc path, and '无' is
        // written without its quotes.
        Assert.Contains("dataset.GetField(\"body\").DefaultValue = \"/PublicFunction/FlowHTC/Archives.doc\";", defaults);
        Assert.Contains("dataset.GetField(\"content\").DefaultValue = \"无\";", defaults);
        // The HTML editor's control type is generated as flowhtmleditor.
        Assert.Contains("doc_field_content.ControlType = \"flowhtmleditor\";", PlatformApplications.PageDesigner.PageFactory.GenSetFieldValue("doc", controls));
        // 编辑器的文件显示自 FlowSave 保存它们的文件夹，该文件夹以字段命名
        Assert.Contains("FormParam.FlowInstance.GetBasePath() + \"files/content\"", PlatformApplications.PageDesigner.PageFactory.GenSetValue("doc", controls));

        string code = "page" + Guid.NewGuid().ToString("N");
        // Installing the same code twice keeps one program and takes the later URL.
        PlatformApplications.PageDesigner.PageFactory.InstallAppliction(code, "/Flows/doc.aspx");
        PlatformApplications.PageDesigner.PageFactory.InstallAppliction(code, "/Flows/doc2.aspx");
        JALSALIA.ProgramLibrary.Program program = JALSALIA.ProgramLibrary.Instance.GetPrograms().Single(p => p.Code == code);
        Assert.Equal("/Flows/doc2.aspx", program.URL);
        Assert.Equal("flowpage", program.ProgramSort);
        PlatformApplications.PageDesigner.PageFactory.UninstallApplication(code);
        Assert.DoesNotContain(JALSALIA.ProgramLibrary.Instance.GetPrograms(), p => p.Code == code);
    }

    [Fact]
    public void C10_Grid_data_are_the_rows_of_the_grid_table_under_the_master_key_within_the_condition()
    {
        // A parent row whose identity the grid rows reference through p_id.
        int id = Convert.ToInt32(Sql("insert into App_Report_DataSet (p_id, name) values (1, '月报'); select scope_identity()"));
        // Two child rows, only the first with fields set, so the condition "fields is not null"
        // keeps only that one.
        Sql("insert into App_Report_Table (p_id, table_name, fields) values ({0}, 'App_Plan_Task', 'name'); insert into App_Report_Table (p_id, table_name) values ({0}, 'App_Plan_Cycle')", id);
        XElement row = XElement.Parse(PlatformApplications.PageDesigner.PageFactory.GetGridData("JALSALIAApplicationConnectionString(OleDb)", "App_Report_Table", "p_id", id.ToString(), "fields is not null")).Elements("Row").Single();
        // The row has an index attribute starting at 1 and one element per column; relation is
        // expected empty.
        Assert.Equal("1:App_Plan_Task:name:", row.Attribute("index").Value + ":" + row.Element("table_name").Value + ":" + row.Element("fields").Value + ":" + row.Element("relation").Value);
        // 类型与键不同的值：无数据
        Assert.Equal("", PlatformApplications.PageDesigner.PageFactory.GetGridData("JALSALIAApplicationConnectionString(OleDb)", "App_Report_Table", "p_id", "x", null));
    }

    [Fact]
    public void C11_The_pager_counts_the_rows_and_keeps_the_page_within_its_pages()
    {
        int id = Convert.ToInt32(Sql("insert into App_Report_DataSet (p_id, name) values (2, '周报'); select scope_identity()"));
        Sql("insert into App_Report_Table (p_id) values ({0}); insert into App_Report_Table (p_id) values ({0}); insert into App_Report_Table (p_id) values ({0})", id);
        // Page 5 is asked for; 3 rows at 2 a page make 2 pages, so page comes back through ref as
        // 2.
        int page = 5;
        // The arguments are the table, page size, page by ref, the condition, the link URL and a
        // query string appended to each link.
        string pager = PublicFunction.GetPagerString("App_Report_Table", 2, ref page, "p_id = " + id, "/list.aspx", "&t=1");
        Assert.Equal(2, page);
        Assert.Contains("共3条记录", pager);
        Assert.Contains("<font color='red'><b>2</b></font>/2", pager);
        // The previous-page link points at page 1, with the extra query string after PageNumber.
        Assert.Contains("<a href='/list.aspx?PageNumber=1&t=1'>上一页</a>", pager);
        Assert.Contains("<option value='2' selected>2</option>", pager);
        // 只有一页：无分页
        Assert.Equal(string.Empty, PublicFunction.GetPagerString("App_Report_Table", 3, ref page, "p_id = " + id, "/list.aspx", ""));
    }

    [Fact]
    public void C11_Viewer_helpers_name_departments_and_cut_long_text()
    {
        Dept a = new Dept() { Name = "档案科" }, b = new Dept() { Name = "法规科" };
        JALSALIA.Members.Instance.GetRootDept().InsertDept(a);
        JALSALIA.Members.Instance.GetRootDept().InsertDept(b);
        PublicFunction function = new PublicFunction();
        // Ids are given with ';' and a trailing ';', names come back joined by ','; they are
        // sorted before comparing.
        Assert.Equal(new[] { "档案科", "法规科" }, function.GetDeptName(a.ID + ";" + b.ID + ";").Split(',').OrderBy(p => p));
        // Surrounding spaces are trimmed first; length 3 keeps six of these ASCII letters and a
        // null tail gives "...".
        Assert.Equal("abcdef...", function.CutString("  abcdefghij ", 3, null));
        // Length 5 keeps all ten letters, twice the given length as in the case above, so nothing
        // is cut and no tail is added.
        Assert.Equal("abcdefghij", function.CutString("abcdefghij", 5, "…"));
        Assert.Equal(string.Empty, function.FormatDate(""));
        a.Delete();
        b.Delete();
    }

    [Fact]
    public void C12_Keys_convert_between_int_and_guid_and_dates_read_in_Chinese()
    {
        // The decimal digits of the int become the end of the Guid: 42 gives ...000000000042.
        Assert.Equal(new Guid("00000000-0000-0000-0000-000000000042"), 42.ToGuid());
        // A negative number gives Guid.Empty.
        Assert.Equal(Guid.Empty, (-1).ToGuid());
        Assert.Equal(42, 42.ToGuid().ToInt());
        // A Guid with a digit outside its last group converts to 0.
        Assert.Equal(0, new Guid("0000000a-0000-0000-0000-000000000000").ToInt());
        // For an int field both a packed Guid and plain digits come back as the number's text.
        Assert.Equal("42", Utility.ConvertFieldValue(typeof(int), 42.ToGuid().ToString()));
        Assert.Equal("17", Utility.ConvertFieldValue(typeof(int), "17"));
        // Year digits become Chinese numerals with ○ for zero, while month and day are written as
        // counted numbers such as 十二 and 三十一.
        Assert.Equal("二○一○年三月五日", new DateTime(2010, 3, 5).ToChineseFormat());
        Assert.Equal("二○二六年十二月三十一日", new DateTime(2026, 12, 31).ToChineseFormat());
    }

    // 调度器的注册表立即运行一次此触发器的作业
    public class Now : Basic_JobSchedulers.Trigger
    {
        public Now(string paramater) : base(paramater) { }
    }

    /// <summary>
    /// Opens its own connection per call, formats the arguments straight into the SQL and returns
    /// the first column of the first row.
    /// </summary>
    static object Sql(string sql, params object[] args)
    {
        using (SqlConnection connection = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["JALSALIAApplicationConnectionString"].ConnectionString))
        {
            connection.Open();
            return new SqlCommand(string.Format(sql, args), connection).ExecuteScalar();
        }
    }

    [Fact]
    public void C8_The_overdue_warning_job_run_by_the_scheduler_flags_late_approvals_and_queues_their_SMS()
    {
        Guid clerk = Guid.NewGuid(), leader = Guid.NewGuid(), item = Guid.NewGuid();
        // past is an hour ago and later a day ahead, both as text in SQL datetime form.
        string past = DateTime.Now.AddHours(-1).ToString("yyyy-MM-dd HH:mm:ss"), later = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss");
        foreach (Guid member in new[] { clerk, leader })
            Sql("INSERT INTO dbo.App_Member_User VALUES ('{0}', '', '{1}', '{1}', '', '{1}', '2000-01-01', '{1}', '{1}', '', '', '', '2000-01-01', '', '', '2000-01-01', '{1}', '', '2000-01-01', '{1}', '{1}', 0, '{1}', '', '2000-01-01', '2000-01-01', '', '', '{2}', '', '', '', '', '', NULL)", member, Guid.Empty, "1390000" + new Random().Next(1000, 9999));
        // The approval item names the leader and has dayCount 5 and aheadDayCount 3.
        Sql("insert into audt_item (id, deptId, number, name, [type], createTime, [status], dayCount, aheadDayCount, leaderId) values ('{0}', '{1}', '', '营业执照', '', getdate(), 1, 5, 3, '{2}')", item, Guid.NewGuid(), leader);
        // 黄牌时间已过的审批，及其临期时间已过的步骤
        Sql("insert into flow_audt_item (ownerId, parentId, flowId, itemId, itemName, [type], title, number, [password], createTime, receiveDept, receiveUser, [status], timeStatus, startTime, usedDayCount, enterTime, thingCount, dayCount, aheadDayCount, price, planTotalPrice, totalPrice, reference, condition, provideData, auditingProcess, other, yellowDateTime, yellowCompl, redDateTime, redCompl) "
            + "values (0, 0, '{0}', '{1}', '营业执照', 1, '张三的营业执照', '', '', getdate(), '{2}', '{3}', '', 1, getdate(), 0, getdate(), 0, 5, 3, 0, '0', 0, '', '', '', '', '', '{4}', 1, '{5}', 1)", Guid.NewGuid(), item, Guid.NewGuid(), clerk, past, later);
        // Reads back the new row's id, then sets ownerId to that same id.
        int id = Convert.ToInt32(Sql("select id from flow_audt_item where itemId = '{0}'", item));
        Sql("update flow_audt_item set ownerId = id where id = {0}", id);
        // The clerk's step row: its ahead time is past, its yellow and red times tomorrow, each
        // mark at 1.
        Sql("insert into flow_audt_process (itemInsId, stepId, stepName, receiveUser, receiveUserName, receiveDept, receiveDeptName, dayCount, aheadDayCount, usedDayCount, enterTime, timeStatus, result, comment, aheadDateTime, aheadCmpl, yellowDateTime, yellowCompl, redDateTime, redCompl) "
            + "values ({0}, '{1}', '受理', '{2}', '张三', '{1}', '窗口', 1, 1, 0, getdate(), 1, '', '', '{3}', 1, '{4}', 1, '{4}', 1)", id, Guid.NewGuid(), clerk, past, later);

        string code = "C8-" + id;
        // A job with the Now trigger is registered so the scheduler runs the warning job once.
        Basic_JobSchedulers.JobSchedulers.InsertJob(new Basic_JobSchedulers.JobDetail(code)
        {
            Name = "审批超时预警", JobType = typeof(JALSALIA.Applications.Evaluation.EvaluationJob).AssemblyQualifiedName, JobParamater = "",
            TriggerType = typeof(Now).AssemblyQualifiedName, TriggerParamater = "", Valid = true
        });
        // Polls up to 200 times at 50 ms, about 10 seconds, until PreviousFireTime is set, then
        // deletes the job.
        for (int i = 0; i < 200 && Sql("select PreviousFireTime from Basic_JobSchedulers where Code = '{0}'", code) is DBNull; i++) System.Threading.Thread.Sleep(50);
        Basic_JobSchedulers.JobSchedulers.DeleteJob(code);

        // Only marks whose time has passed are expected to move from 1 to 2: the step's ahead mark
        // and the item's yellow mark; the rest stay 1.
        Assert.Equal("2:1", Sql("select cast(aheadCmpl as varchar(10)) + ':' + cast(yellowCompl as varchar(10)) from flow_audt_process where itemInsId = {0}", id));
        Assert.Equal("2:1", Sql("select cast(yellowCompl as varchar(10)) + ':' + cast(redCompl as varchar(10)) from flow_audt_item where id = {0}", id));
        Assert.Equal(1, Convert.ToInt32(Sql("select count(*) from flow_audt_watch where itemInsId = {0} and [type] = '1' and userId = '{1}'", id, clerk)));
        Assert.Equal(1, Convert.ToInt32(Sql("select count(*) from flow_audt_watch where itemInsId = {0} and [type] = '4'", id)));
        // The clerk's SMS is the near-due notice and the leader's the yellow-card warning.
        Assert.Contains("快到期", (string)Sql("select Content from APP_SMS_OutBox where Receiver = '{0}'", clerk));
        Assert.Contains("黄牌警告", (string)Sql("select Content from APP_SMS_OutBox where Receiver = '{0}'", leader));
    }

    [Fact]
    public void C12_A_member_lists_its_to_do_task_with_its_status_text_and_the_consigns_in_force_it_receives()
    {
        SimpleMemberInfo clerk = new SimpleMemberInfo(Guid.NewGuid()), head = new SimpleMemberInfo(Guid.NewGuid());
        Flow flow = CreateFlow(clerk, head);
        Task task = flow.CreateInstance(Guid.NewGuid()).CreateTask(flow.FirstStep);
        // Executing the first task as the clerk completes it and gives the head a to-do task at
        // 批办.
        task.Execute(Context(task, clerk.Id));
        Task todo = head.GetTasks().Single();
        Assert.Equal("批办", todo.Step.Name);
        Assert.Equal("待处理", todo.GetTaskStatusComment());
        Assert.Equal("完成", task.GetTaskStatusComment());
        // The head's only task is pending, so filtering for Completed returns none.
        Assert.Empty(head.GetTasks(TaskStatus.Completed));

        // Two consigns from clerk to head, one running from yesterday to tomorrow and one long
        // past; only the first is in force.
        Sql("insert into Basic_WfConsign values ('{0}', '{1}', '{2}', dateadd(day, -1, getdate()), dateadd(day, 1, getdate())); "
            + "insert into Basic_WfConsign values ('{3}', '{1}', '{2}', '2000-01-01', '2000-01-02')", Guid.NewGuid(), clerk.Id, head.Id, Guid.NewGuid());
        // GetConsigns on the head lists the consign in force it receives, the clerk receives none,
        // and GetAllConsigns on the clerk counts both of its consigns.
        Assert.Equal(clerk.Id, head.GetConsigns().Single().Consigner);
        Assert.Empty(clerk.GetConsigns());
        Assert.Equal(2, clerk.GetAllConsigns().Count());
    }
}

/// <summary>
/// 本进程内的任务服务引擎替代品（stubs/TaskServiceEngine），端口 8011：即 web/Web.config 的
/// TaskServiceEnginePort 与 ArchiveExternalDocument
/// </summary>
public static class TestTaskServiceEngine
{
    /// <summary>
    /// The stub type, loaded once and kept across Stop and Start.
    /// </summary>
    private static Type _type;
    /// <summary>
    /// The running engine; null when stopped.
    /// </summary>
    private static object _engine;

    public static void Start()
    {
        if (_engine != null) return;
        if (_type == null) _type = TestStubs.Load("TaskServiceEngine", "Engine");
        // Built with its port and started through reflection.
        _engine = Activator.CreateInstance(_type, 8011);
        _type.GetMethod("Start").Invoke(_engine, null);
    }

    public static void Stop()
    {
        // Clearing the instance lets a later Start create and start a new engine.
        if (_engine != null) _type.GetMethod("Stop").Invoke(_engine, null);
        _engine = null;
    }

    /// <summary>引擎收到的、字段 name 为 value 的表单，至多等待 seconds 秒</summary>
    public static XElement Received(string name, string value, int seconds)
    {
        // Every 200 ms, reads the stub's received posts until one has a field with that name and
        // value or the time is up, then returns that post or null.
        for (DateTime end = DateTime.Now.AddSeconds(seconds); ; System.Threading.Thread.Sleep(200))
        {
            XElement post = XElement.Parse(new WebClient { Encoding = Encoding.UTF8 }.DownloadString("http://127.0.0.1:8011/received")).Elements()
                .FirstOrDefault(p => p.Elements("field").Any(f => f.Attribute("name").Value == name && f.Value == value));
            if (post != null || DateTime.Now > end) return post;
        }
    }
}

public class WfSiteTests : IClassFixture<OrgSite>
{
    readonly OrgSite _Site;

    public WfSiteTests(OrgSite site)
    {
        _Site = site;
    }

    /// <summary>
    /// Session cookie carried from one Post to the next; empty before login.
    /// </summary>
    string _Cookie = "";

    // 在同一会话（保留其 Cookie）中向站点页面 POST
    string Post(string page, string form)
    {
        using (WebClient client = new WebClient())
        {
            client.Encoding = Encoding.UTF8;
            client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
            client.Headers[HttpRequestHeader.Cookie] = _Cookie;
            string response = client.UploadString(_Site.Url + page, form);
            // Keeps the name=value part of a new Set-Cookie header, or the old cookie when the
            // response sets none.
            _Cookie = (client.ResponseHeaders[HttpResponseHeader.SetCookie] ?? _Cookie).Split(';')[0];
            return response;
        }
    }

    // 站点数据库上查询的各行，每行的值以 ':' 连接
    string[] Rows(string sql)
    {
        List<string> rows = new List<string>();
        // Each column's text form, so nulls read as empty strings and bits as True or False.
        using (SqlDataReader reader = new SqlCommand(sql, _Site.Db).ExecuteReader())
            while (reader.Read()) rows.Add(string.Join(":", Enumerable.Range(0, reader.FieldCount).Select(i => reader[i].ToString())));
        return rows.ToArray();
    }

    /// <summary>
    /// Member id used as handler of both steps and as the form's user; the admin login is expected
    /// to act as this member.
    /// </summary>
    const string Admin = "00000000-0000-0000-0000-000000000003";

    // 管理员的两步流程（第二步用给出的设置），以主题的表为主表，经
    // OLE DB 连接绑定；其表单在第一步提交的 sys_params，带给出的字段（名称:数据类型）
    string Flow(string name, string topic, string settings, out Guid[] steps, params string[] fields)
    {
        // Writes the flow, both steps and the master table row straight into the site's tables:
        // step 1 (填报) names step 2 (審核) in Nexts, and the extra settings go only on step 2.
        Guid flow = Guid.NewGuid();
        steps = new[] { Guid.NewGuid(), Guid.NewGuid() };
        string table = topic.Split('.')[0], handlers = "<settings disposescale=\"100\" handlers=\"" + Admin + "\"";
        new SqlCommand("insert into Basic_WfFlow (Id, Name, FirstStepId) values ('" + flow + "', '" + name + "', '" + steps[0] + "'); "
            + "insert into Basic_WfStep (Id, FlowId, StepType, Name, Nexts, Settings) values ('" + steps[0] + "', '" + flow + "', 'JALSALIA.Workflow.HandcraftStep', '填报', '" + steps[1] + "', '" + handlers + " />'); "
            + "insert into Basic_WfStep (Id, FlowId, StepType, Name, Sequence, Settings) values ('" + steps[1] + "', '" + flow + "', 'JALSALIA.Workflow.HandcraftStep', '审核', 1, '" + handlers + settings + " />'); "
            + "insert into Basic_WfDataSet (Id, FlowId, Connection, DataSet, PrimaryKey, IsMaster) values ('" + Guid.NewGuid() + "', '" + flow + "', 'JALSALIAApplicationConnectionString(OleDb)', '" + table + "', 'id', 1)", _Site.Db).ExecuteNonQuery();
        // Form params at the first step with no instance yet: flow, step, user, topic and submit;
        // each "name:type" becomes a text field of the master table.
        return "<params><param name='flow'><param name='id'>" + flow + "</param></param><param name='step'><param name='id'>" + steps[0] + "</param></param>"
            + "<param name='user'><param name='id'>" + Admin + "</param></param><param name='topic'>" + topic + "</param><param name='disposetype'>submit</param>"
            + "<param name='dataset'><param name='name'>" + table + "</param><param name='ismaster'>1</param><param name='primarykey'>id</param><param name='fields'>"
            + string.Concat(fields.Select(p => "<param name='field'><param name='name'>" + p.Split(':')[0] + "</param><param name='datatype'>" + p.Split(':')[1] + "</param><param name='controltype'>text</param></param>")) + "</param></param></params>";
    }

    // 表单在第二步的 sys_params，用于实例在该步的任务
    string AtSecondStep(string param, Guid[] steps, Guid instance)
    {
        string task = Rows("select Id from Basic_WfTask where StepId = '" + steps[1] + "'").Single();
        // Swaps the first step's id for the second's and adds instance and task params; the task
        // id is left open, so the closing tags after the old step id close it.
        return param.Replace(steps[0].ToString(), steps[1] + "</param></param><param name='instance'><param name='id'>" + instance + "</param></param><param name='task'><param name='id'>" + task);
    }

    [Fact]
    public void C5_A_form_saved_through_the_flow_save_page_writes_its_master_row_and_grid_rows_and_sends_the_task_on()
    {
        Guid[] steps;
        string param = Flow("报表审批", "App_Report_DataSet.name", "", out steps, "id:int", "p_id:int", "name:string");
        // A grid of two new rows (ID -1) in App_Report_Table, tied by p_id to the master key; only
        // the first lists fields.
        string grid = "<DataGrid><Database>JALSALIAApplicationConnectionString(OleDb)<sTable>App_Report_Table</sTable><sKey>App_Report_Table.id</sKey><sAssociated>App_Report_Table.p_id</sAssociated></Database>"
            + "<Row Delete='0'><ID>-1</ID><table_name>App_Plan_Task</table_name><fields>name,content</fields></Row><Row Delete='0'><ID>-1</ID><table_name>App_Plan_Cycle</table_name></Row></DataGrid>";
        // The login response is the member's name; its cookie is kept for the FlowSave posts.
        Assert.Equal("系统管理员", Post("Login.ashx", "UserName=admin&Password=admin"));
        // id is empty for a new master row; sys_datagrid names the form field, tables, that holds
        // the grid XML.
        string response = Post("FlowSave.aspx", "sys_params=" + HttpUtility.UrlEncode(param) + "&id=&p_id=7&name=" + HttpUtility.UrlEncode("季报") + "&sys_datagrid=tables&tables=" + HttpUtility.UrlEncode(grid));

        int id = Convert.ToInt32(Rows("select id from App_Report_DataSet where name = N'季报' and p_id = 7").Single());
        Guid instance = id.ToGuid();
        // The response starts with the new instance id, which is the master key packed into a
        // Guid.
        Assert.StartsWith(instance + "<br/>", response);
        Assert.Contains("工作已发送", response);
        string[] rows = Rows("select id, table_name, fields from App_Report_Table where p_id = " + id + " order by table_name");
        // Row ids differ from run to run, so only the text after the first ':' is compared.
        Assert.Equal(new[] { ":App_Plan_Cycle:", ":App_Plan_Task:name,content" }, rows.Select(p => p.Substring(p.IndexOf(':'))));
        Assert.Equal(new[] { "季报" }, Rows("select Name from Basic_WfFlowInstance where Id = '" + instance + "'"));
        // 第一个任务完成，下一个任务由第二步的处理人接收
        Assert.Equal(new[] { steps[1] + ":" + Admin + ":0", steps[0] + ":" + Admin + ":1" },
            Rows("select StepId, ReceiveUser, case when CompleteDatetime is null then 0 else 1 end from Basic_WfTask where FlowInstanceId = '" + instance + "' order by CompleteDatetime"));

        // 在第二步再次保存：主表行已改，一个表格行已改，另一个已删除
        grid = grid.Substring(0, grid.IndexOf("<Row")) + "<Row Delete='0'><ID>" + rows[1].Split(':')[0] + "</ID><fields>name</fields></Row><Row Delete='1'><ID>" + rows[0].Split(':')[0] + "</ID></Row></DataGrid>";
        // The grid keeps its Database part and then updates one row by id and deletes the other
        // with Delete='1'; the save at the second step turns submit into save, changes p_id to 8
        // and leaves name at 季报.
        Post("FlowSave.aspx", "sys_params=" + HttpUtility.UrlEncode(AtSecondStep(param, steps, instance).Replace("submit", "save")) + "&id=" + id + "&p_id=8&sys_datagrid=tables&tables=" + HttpUtility.UrlEncode(grid));
        Assert.Equal(new[] { "8:季报" }, Rows("select p_id, name from App_Report_DataSet where id = " + id));
        Assert.Equal(new[] { "App_Plan_Task:name" }, Rows("select table_name, fields from App_Report_Table where p_id = " + id));
        // 开始、提交与保存各记录一次
        Assert.Equal(new[] { "流程实例保存", "流程实例开始", "流程实例提交" }, Rows("select Opcode from JALSALIA_EventLog where Data like N'%季报]的[报表审批%' order by Opcode"));
    }

    // 归档的流程（archive/type=1，归入 point）：其主表新建一行（名称 title）及两个上传字段中同名的正文文件，由管理员提交
    void SubmitForArchiving(string flow, string title, string point, string body)
    {
        Guid[] steps;
        // Adds an archive param with type 1 and the point inside the step param, and a
        // documentbody param at the end of the form.
        string param = Flow(flow, "audt_fee.name", "", out steps, "id:guid")
            .Replace("</param></param><param name='user'>", "</param><param name='archive'><param name='type'>1</param><param name='point'>" + point + "</param></param></param><param name='user'>")
            .Replace("</params>", "<param name='documentbody'>" + body + "</param></params>");
        Guid id = Guid.NewGuid();
        new SqlCommand("insert into audt_fee (id, itemId, name) values ('" + id + "', '" + Guid.NewGuid() + "', '" + title + "')", _Site.Db).ExecuteNonQuery();
        // Attachment folder by date, flow name and row id, with one subfolder per upload field,
        // each holding 正文.txt.
        string files = "/tmp/JALSALIA/Files/Accessories/" + DateTime.Now.ToString("yyyyMMdd") + "/" + flow + "/" + id + "/files/";
        foreach (string field in new[] { "memo/", "accessories/" })
        {
            Directory.CreateDirectory(files + field);
            File.WriteAllText(files + field + "正文.txt", "公文");
        }
        Assert.Equal("系统管理员", Post("Login.ashx", "UserName=admin&Password=admin"));
        Post("FlowSave.aspx", "sys_params=" + HttpUtility.UrlEncode(param) + "&id=" + id);
    }

    [Fact]
    public void C7_A_form_submitted_for_archiving_is_uploaded_to_the_archive_server_with_its_files()
    {
        TestTaskServiceEngine.Start();
        // The body is sent HTML-escaped; the upload's content shows it unescaped with the local
        // host dropped from the image link.
        SubmitForArchiving("归档", "年检", "公文/2026", "&lt;img src='http://localhost/a.png'/&gt;");
        // 站点的档案服务器（ArchiveExternalDocument）：任务服务引擎
        XElement upload = TestTaskServiceEngine.Received("dircode", "公文/2026", 20);
        Assert.Equal("/ArchiveExternalDocument", (string)upload.Attribute("path"));
        Assert.Equal(new[] { "purview:00000000-0000-0000-0000-000000000001", "promulgator:" + Admin, "title:年检", "dircode:公文/2026", "content:<img src='/a.png'/>" },
            upload.Elements("field").Take(5).Select(p => p.Attribute("name").Value + ":" + p.Value));
        // The first file is 正文.txt, and its size 6 is the UTF-8 byte count of 公文, two characters
        // of three bytes each.
        Assert.Equal("正文.txt:6", upload.Element("file").Attribute("name").Value + ":" + upload.Element("file").Attribute("size").Value);
    }

    [Fact]
    public void D8_An_archive_upload_failed_while_the_engine_is_down_is_queued_and_replayed_by_the_site_s_job_once_it_listens()
    {
        // Queue folder of the site's WebClientJob: each failed upload is an XML file with its
        // files in a folder of the same name.
        string queue = "/tmp/JALSALIA/Files/Database/WebClient/";
        // 站点的调度器在整分运行该作业（在整分那一秒重新有效的，当即运行）：离整分前后 5 秒以上时才停下引擎，排队的上传在引擎重新监听后才重发
        while (DateTime.Now.Second < 5 || DateTime.Now.Second > 40) System.Threading.Thread.Sleep(1000);
        TestTaskServiceEngine.Stop();
        SubmitForArchiving("重发", "重发", "公文/重发", "重发");
        // 引擎未监听：上传连同其异常与文件排入 WebClientJob 的队列
        string queued = null;
        // Polls up to 200 times at 100 ms for a queued "1_*.xml" file that mentions this archive
        // point.
        for (int i = 0; i < 200 && queued == null; i++, System.Threading.Thread.Sleep(100))
            queued = Directory.Exists(queue) ? Directory.GetFiles(queue, "1_*.xml").FirstOrDefault(p => File.ReadAllText(p).Contains("公文/重发")) : null;
        Assert.NotNull(XElement.Load(queued).Element("Exceptions").Element("Exception"));
        // Both uploaded copies of 正文.txt are queued with it.
        Assert.Equal(2, Directory.GetFiles(queued.Replace(".xml", ""), "正文.txt", SearchOption.AllDirectories).Length);
        // 站点的调度器每分钟运行该作业（失败过一次的每两分钟）：重发后队列为空，作业失效
        TestTaskServiceEngine.Start();
        // The replayed upload is expected to carry both files, 6 bytes each.
        Assert.Equal(new[] { "正文.txt:6", "正文.txt:6" }, TestTaskServiceEngine.Received("dircode", "公文/重发", 150).Elements("file").Select(p => p.Attribute("name").Value + ":" + p.Attribute("size").Value));
        // Polls up to 50 times at 100 ms for the job's Valid flag to turn off.
        for (int i = 0; i < 50 && Rows("select Valid from Basic_JobSchedulers where Code = 'WebClientJob'")[0] == "True"; i++) System.Threading.Thread.Sleep(100);
        Assert.False(File.Exists(queued));
        Assert.Equal(new[] { "False" }, Rows("select Valid from Basic_JobSchedulers where Code = 'WebClientJob'"));
    }

    [Fact]
    public void C8_A_send_back_closes_the_step_s_progress_and_sets_the_approval_s_time_going_again()
    {
        Guid[] steps;
        string param = Flow("审批", "flow_audt_item.title", " onbackafterevent=\"exec://AfterBack\"", out steps, "id:int");
        // 时间已停止的审批，三天中还剩两天，其进度在第二步；之前还有一个审批
        // （流程实例取其主表行的键：此处不与其他流程的实例相同）
        int id = Convert.ToInt32(new SqlCommand(string.Concat(Enumerable.Repeat("insert into flow_audt_item (ownerId, parentId, flowId, itemId, itemName, [type], title, number, [password], createTime, receiveDept, receiveUser, [status], timeStatus, startTime, usedDayCount, enterTime, thingCount, dayCount, aheadDayCount, price, planTotalPrice, totalPrice, reference, condition, provideData, auditingProcess, other, Flow_Completed, yellowDateTime, yellowCompl, redDateTime, redCompl) "
            + "values (0, 0, '" + Guid.NewGuid() + "', '" + Guid.NewGuid() + "', '营业执照', 1, '张三的营业执照', '', '', getdate(), '', '" + Admin + "', '', 0, getdate(), 1, getdate(), 0, 5, 3, 0, '0', 0, '', '', '', '', '', 0, getdate(), 0, getdate(), 0); ", 2)) + "select scope_identity()", _Site.Db).ExecuteScalar());
        // The insert above runs twice and scope_identity gives the second row's id; that row gets
        // ownerId set to itself and a progress row at step 2 with every mark at 1.
        new SqlCommand("update flow_audt_item set ownerId = id where id = " + id + "; insert into flow_audt_process (itemInsId, stepId, stepName, receiveUser, receiveUserName, receiveDept, receiveDeptName, dayCount, aheadDayCount, usedDayCount, enterTime, timeStatus, result, comment, aheadDateTime, aheadCmpl, yellowDateTime, yellowCompl, redDateTime, redCompl) "
            + "values (" + id + ", '" + steps[1] + "', '', '" + Admin + "', '', '', '', 1, 1, 0, getdate(), 0, '', '', getdate(), 1, getdate(), 1, getdate(), 1)", _Site.Db).ExecuteNonQuery();
        Assert.Equal("系统管理员", Post("Login.ashx", "UserName=admin&Password=admin"));
        // Submitting at step 1 starts the instance and gives the admin a task at step 2.
        Post("FlowSave.aspx", "sys_params=" + HttpUtility.UrlEncode(param) + "&id=" + id);
        // Sending back from step 2 is expected to answer with 工作已退回.
        Assert.Contains("工作已退回", Post("FlowSave.aspx", "sys_params=" + HttpUtility.UrlEncode(AtSecondStep(param, steps, id.ToGuid()).Replace("submit", "back")) + "&id=" + id));
        // The step-2 progress row is closed, with timeStatus 1 and aheadCmpl 3.
        Assert.Equal(new[] { "审核:系统管理员:1:3" }, Rows("select stepName, receiveUserName, timeStatus, aheadCmpl from flow_audt_process where itemInsId = " + id + " and endTime is not null"));
        // The approval's timeStatus is 1 again and its endTime lies ahead of now.
        Assert.Equal(new[] { "1:1" }, Rows("select timeStatus, case when endTime > getdate() then 1 else 0 end from flow_audt_item where id = " + id));
    }
}
