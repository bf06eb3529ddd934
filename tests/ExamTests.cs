/*
 * Exercises the evaluation module against the site database. Each test seeds rows directly with
 * the small SQL helpers (Sql, Row, Root, Model), adds departments and a member session where
 * needed, then calls the evaluation helpers and checks scores, created instances, flows and stored
 * rows. xUnit builds a new instance for every test, so the constructor calls TestDatabase.Start
 * before each one. Dispose clears HttpContext.Current so that a session set by Session does not
 * carry into the next test. Every model made by Model hangs under the single root that Root finds
 * or creates, so that root is shared by all tests and runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using Applications.Examine;
using JALSALIA.Applications.Evaluation;
using JALSALIA.Extensions.Workflow;
using JALSALIA.Members;
using JALSALIA.Workflow;
using Xunit;

public class ExamTests : IDisposable
{
    public ExamTests()
    {
        TestDatabase.Start();
    }

    public void Dispose()
    {
        // Session sets an ambient context with a member id, and the flow helpers would otherwise
        // go on seeing it in later tests on the same thread.
        HttpContext.Current = null;
    }

    // 数值段的表达式（helper.ComputeConvertValue）：方法为 null 时值不变
    [Fact]
    public void E1_Segment_expressions_give_doubles_and_compile_without_usings()
    {
        ValueCompute compute = new ValueCompute();
        // Each expression is compiled with `value` as its input and the result is compared as a
        // double: 61 > 60 gives 1.
        Assert.Equal(1.0, compute.Compute(compute.GetMethod("value > 60 ? 1 : 0"), 61));
        // The cast truncates 37.5 to 37, and integer division 37 / 3 gives 12, which comes back as
        // 12.0.
        Assert.Equal(12.0, compute.Compute(compute.GetMethod("(int)value / 3"), 37.5));
        Assert.Equal(10.0, compute.Compute(compute.GetMethod("System.Math.Min(value, 10)"), 37.5));
        // Without a using for System the bare `Math` does not resolve, so GetMethod returns null
        // and callers must write fully qualified names.
        Assert.Null(compute.GetMethod("Math.Min(value, 10)"));
    }

    /// <summary>
    /// Queues one model item and its BOM link to `parent` at position `index`; nothing is written
    /// until the caller's SubmitChanges. The Code holds an apostrophe so the copy test can check
    /// that quoting survives, and Status starts at 1 so status changes made by a copy can be seen.
    /// </summary>
    private static Guid Item(EvaluationDataClassesDataContext db, string name, Guid parent, int index)
    {
        Guid id = Guid.NewGuid();
        db.E_ModelItem.InsertOnSubmit(new E_ModelItem() { ItemID = id, ItemName = name, Code = "it's", Create_MemID = Guid.Empty, Create_DateTime = DateTime.Now, value_compute_model_id = Guid.Empty, Status = 1 });
        db.E_ModelItem_BOM.InsertOnSubmit(new E_ModelItem_BOM() { ParentID = parent, ChildID = id, Index = index });
        return id;
    }

    // 模型 R，其子项为 A（含叶子 A1）与 B；A 上有任务模板
    [Fact]
    public void E8_A_model_tree_is_copied_and_found_from_a_leaf()
    {
        Guid r, a, a1, b;
        using (EvaluationDataClassesDataContext db = new EvaluationDataClassesDataContext())
        {
            // Guid.Empty as the parent makes r a top-level node.
            r = Item(db, "年度考核", Guid.Empty, 0);
            a = Item(db, "工作业绩", r, 1);
            a1 = Item(db, "完成率", a, 1);
            b = Item(db, "工作态度", r, 2);
            // The template sits on A, an inner node, so the copy test can check that templates of
            // copied nodes are duplicated too.
            db.E_TaskTemplate.InsertOnSubmit(new E_TaskTemplate() { ID = Guid.NewGuid(), Name = "月度采集", Type = 1, Model_ID = a, Status = 1, is_Expand = true });
            // One SubmitChanges writes all four items, their links and the template together.
            db.SubmitChanges();
        }
        // From the leaf a1 the lookup climbs a1 → a → r.
        Assert.Equal(r, EModelHelper.GetRootId(a1));

        // The result maps each original id to the id of its copy.
        var copies = EModelHelper.CopyExamineNode(r);
        using (EvaluationDataClassesDataContext db = new EvaluationDataClassesDataContext())
        {
            // The keys cover the whole subtree under r: four nodes, leaf included.
            Assert.Equal(new[] { r, a, a1, b }.OrderBy(g => g), copies.Keys.OrderBy(g => g));
            Assert.Equal(copies[r], EModelHelper.GetRootId(copies[a1]));
            // The copied link of b keeps its original position 2 under the copied root.
            Assert.Equal(2, db.E_ModelItem_BOM.Single(p => p.ChildID == copies[b] && p.ParentID == copies[r]).Index);
            Assert.Equal("it's", db.E_ModelItem.Single(p => p.ItemID == copies[a1]).Code);
            // After copying, every original item has Status -1, and every copy has Status 0 on the
            // next line.
            Assert.Equal(new[] { -1, -1, -1, -1 }, db.E_ModelItem.Where(p => copies.Keys.Contains(p.ItemID)).Select(p => p.Status).ToArray());
            Assert.Equal(new[] { 0, 0, 0, 0 }, db.E_ModelItem.Where(p => copies.Values.Contains(p.ItemID)).Select(p => p.Status).ToArray());
            // Ordered by status, the original template (now -1) still points at a, and a new
            // template with status 0 points at the copy of a.
            Assert.Equal(new[] { "-1 " + a, "0 " + copies[a] }, db.E_TaskTemplate.Where(p => p.Name == "月度采集").ToList().OrderBy(p => p.Status).Select(p => p.Status + " " + p.Model_ID).ToArray());
        }
        // An id with no item gives an empty map rather than an error.
        Assert.Empty(EModelHelper.CopyExamineNode(Guid.NewGuid()));
    }

    // 在站点数据库上执行一条语句，返回第一个值
    static object Sql(string sql, params object[] args)
    {
        // The text goes through string.Format, so `{0}`-style placeholders take the arguments, and
        // any literal brace in the SQL would have to be doubled.
        using (SqlConnection connection = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["JALSALIAApplicationConnectionString"].ConnectionString))
        {
            connection.Open();
            // ExecuteScalar gives the first column of the first row, or null when there are no
            // rows; Root relies on that null.
            return new SqlCommand(string.Format(sql, args), connection).ExecuteScalar();
        }
    }

    // 站点的考核页面
    class ExamPage : MyPage
    {
        /// <summary>
        /// Each method only exposes a protected data method of MyPage to the test.
        /// </summary>
        public DataTable Query(string sql) { return RunQuery(sql); }
        public void Update(string table, List<DataItem> values, List<DataItem> keys) { UpdateData(table, values, keys); }
        public object Insert(string table, List<DataItem> values, string keyName) { return InsertData(table, values, keyName); }
    }

    [Fact]
    public void E9_Pages_insert_a_row_back_with_its_identity_update_it_by_key_and_read_it()
    {
        // 不经 Page 的构造函数创建：它读取 Web 配置，而此处没有 Web 宿主提供
        ExamPage page = (ExamPage)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(ExamPage));
        // InsertData returns the value of the key column named "id" for the new row, here its
        // identity.
        int id = Convert.ToInt32(page.Insert("app_examine_handcraft_model", new List<DataItem> { new DataItem("name", "互评"), new DataItem("link_relation", 1) }, "id"));
        page.Update("app_examine_handcraft_model", new List<DataItem> { new DataItem("memo", "年度"), new DataItem("designer_datetime", new DateTime(2024, 5, 1)) }, new List<DataItem> { new DataItem("id", id) });
        DataRow row = page.Query("select * from app_examine_handcraft_model where id = " + id).Rows.Cast<DataRow>().Single();
        // link_relation was written as 1 and reads back as a bool, so it prints as True.
        Assert.Equal("互评:年度:2024-05-01:True", row["name"] + ":" + row["memo"] + ":" + ((DateTime)row["designer_datetime"]).ToString("yyyy-MM-dd") + ":" + row["link_relation"]);
    }

    // 考核表的一行，返回其 id（null 为 NULL，文本为 N'...'）
    static int Row(string table, string columns, params object[] values)
    {
        // Literals are built by hand: null becomes NULL, strings become N'...' so that Chinese
        // text is kept, bools become 1 or 0, and other values use the invariant culture, so a
        // scale of 40.5 keeps its dot. The appended `select scope_identity()` returns the new
        // identity from the same batch as a decimal, which Convert.ToInt32 turns into the id.
        return Convert.ToInt32(Sql("insert into " + table + " (" + columns + ") values (" + string.Join(", ", values.Select(v => v == null ? "null" : v is string ? "N'" + v + "'" : Convert.ToString(v is bool ? ((bool)v ? 1 : 0) : v, System.Globalization.CultureInfo.InvariantCulture))) + "); select scope_identity()"));
    }

    // 模型树的根，所有模型都挂在其下（由第一个创建的模型创建）
    static int Root()
    {
        // The root is a parent that never appears as a child. With no such row, a new model is
        // created, and it becomes the root only once the first Model call links a child under it.
        object root = Sql("select top 1 parent from app_examine_model_bom where parent not in (select child from app_examine_model_bom)");
        return root == null ? Row("app_examine_model", "name", "考核评价属性") : Convert.ToInt32(root);
    }

    // 模型树中 parent 下的模型（0：根下），排在 parent 的其他子项之后
    static int Model(int parent, string operater, double scale, string columns, params object[] values)
    {
        if (parent == 0) parent = Root();
        int id = Row("app_examine_model", columns, values);
        // The child's own id is used as its sequence; identities grow, so children created as 41
        // and 42 sort in that order.
        Row("app_examine_model_bom", "parent, child, scale, operater, sequence", parent, id, scale, operater, id);
        return id;
    }

    // parent 下的部门（null：根），含由给出的人员组成的岗位
    static Dept Department(Dept parent, string name, params string[] persons)
    {
        // Without a parent, the department goes under the organisation's root department.
        Dept dept = new Dept() { Name = name };
        (parent ?? JALSALIA.Members.Instance.GetRootDept()).InsertDept(dept);
        Station station = new Station() { Name = name + "科员" };
        dept.InsertStation(station);
        // Random eight-character user names keep logins unique across runs of the same database.
        foreach (string p in persons) station.InsertPersonnel(new Personnel() { Name = p, UserName = "e" + Guid.NewGuid().ToString("N").Substring(0, 8), Password = "1" });
        return dept;
    }

    // 成员会话的请求，CreateFlow 以其身份执行第一个任务
    static void Session(Guid memid)
    {
        // A bare request to the local host; the response writes into a string writer nobody reads.
        HttpContext context = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(new System.IO.StringWriter()));
        // An in-process session container is attached so that `Session["memid"]` can be set on
        // this context.
        SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("exam", new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
        context.Session["memid"] = memid.ToString();
        HttpContext.Current = context;
        // Called again after the context is set, as InfoTests.Request also does after building its
        // request.
        TestDatabase.Start();
    }

    // 年度考核 = 40% 出勤（自动）+ 60% 互评（手工：两项，第一项去掉最高分与最低分，第二项按一半计）
    [Fact]
    public void E2_The_score_of_an_instance_folds_its_model_tree_converts_it_and_is_kept()
    {
        // A value model with one segment from 100 to 1000 whose expression is the constant 100, so
        // any total in that range becomes 100.
        int vc = Row("app_examine_value_compute_model", "name", "封顶");
        Row("app_examine_value_compute_model_details", "value_compute_model_id, segment_start_value, segment_end_value, expressions", vc, 100, 1000, "100");
        int hm = Row("app_examine_handcraft_model", "name", "互评");
        // The second manual item has scale 50, so its scores count at half.
        int hd1 = Row("app_examine_handcraft_model_details", "handcraft_model_id, sequence", hm, 1), hd2 = Row("app_examine_handcraft_model_details", "handcraft_model_id, sequence, scale", hm, 2, 50);
        int m = Model(0, "+", 100, "name, value_compute_model_id", "年度考核", vc);
        // is_filter_limit on b turns on dropping the highest and lowest score of a manual item.
        int a = Model(m, "+", 40, "name", "出勤"), b = Model(m, "+", 60, "name, is_handcraft, handcraft_model_id, is_filter_limit", "互评", true, hm, true);
        int task = Row("app_examine_task", "name, model_id", "年度考核", m);
        int instance = Row("app_examine_task_instance", "task_id, flow_completed", task, 1);
        // 由 getdate() 记下的时间：保存得分时按开放式锁定找回该行
        Sql("update app_examine_task_instance set plan_datetime = getdate() where id = {0}", instance);
        // The instance model rows mirror the model tree: m under the root, and a and b under m.
        int im = Row("app_examine_task_instance_model", "instance_id, parent_model_id, model_id", instance, Root(), m);
        int ia = Row("app_examine_task_instance_model", "instance_id, parent_model_id, model_id", instance, m, a), ib = Row("app_examine_task_instance_model", "instance_id, parent_model_id, model_id", instance, m, b);
        Row("app_examine_task_instance_model_details", "instance_model_id, value", ia, 90);
        // Four scores on the first item; dropping 100 and 50 leaves 70 and 90, which give the 80
        // used below.
        foreach (int score in new[] { 70, 90, 100, 50 }) Row("app_examine_task_instance_model_details", "instance_model_id, value, handcraft_model_details_id", ib, score, hd1);
        Row("app_examine_task_instance_model_details", "instance_model_id, value, handcraft_model_details_id", ib, 80, hd2);

        // 36 + (80 + 40) 的 60% = 108，以 100 为上限
        Assert.Equal(100, helper.GetTaskInstanceValue(instance));
        // The capped score is written to the instance, and flow_completed stays 1.
        Assert.Equal("100:1", Sql("select value from app_examine_task_instance where id = {0}", instance) + ":" + Sql("select flow_completed from app_examine_task_instance where id = {0}", instance));
        // Each instance model keeps its own unscaled value: the root 100 after conversion, a 90, b
        // 80 + 40 = 120.
        Assert.Equal(new[] { 100.0, 90, 120 }, new[] { im, ia, ib }.Select(i => Convert.ToDouble(Sql("select value from app_examine_task_instance_model where id = {0}", i))));
    }

    [Fact]
    public void E2_A_value_converts_by_the_half_open_segment_it_falls_in_else_stays_as_it_is()
    {
        int vc = Row("app_examine_value_compute_model", "name", "等级");
        // Segments [0,60) → "0", [60,80) → "value + 0.5", and [80,100) with an unqualified Math,
        // which E1 shows does not compile.
        foreach (object[] segment in new[] { new object[] { 0, 60, "0" }, new object[] { 60, 80, "value + 0.5" }, new object[] { 80, 100, "Math.Max(value, 90)" } })
            Row("app_examine_value_compute_model_details", "value_compute_model_id, segment_start_value, segment_end_value, expressions", vc, segment[0], segment[1], segment[2]);
        int m = Model(0, "+", 100, "name, value_compute_model_id", "等级考核", vc);
        Assert.Equal(0, helper.ComputeConvertValue(m, 59.5));
        // 60 is the start of the second segment, so starts are inclusive: 60 + 0.5 = 60.5.
        Assert.Equal(60.5, helper.ComputeConvertValue(m, 60));
        // 不能编译的表达式、无数值段
        Assert.Equal(85, helper.ComputeConvertValue(m, 85));
        // 100 is the end of the last segment, and ends are exclusive, so no segment applies and
        // the value stays.
        Assert.Equal(100, helper.ComputeConvertValue(m, 100));
    }

    // 子项依次计算：+ 80 的 50%，* 2，- 30，/ 10 的 50%；未评分的手工叶子使其父项未完成
    [Fact]
    public void E2_Children_fold_in_sequence_with_their_operators_and_an_unscored_leaf_leaves_the_score_open()
    {
        int m = Model(0, "+", 100, "name", "综合");
        int task = Row("app_examine_task", "name, model_id", "综合", m);
        int instance = Row("app_examine_task_instance", "task_id", task);
        // Each entry is operator, scale and score; the existing comment traces them as 40, ×2 =
        // 80, −30 = 50, ÷(10 × 50% = 5) = 10.
        foreach (object[] child in new[] { new object[] { "+", 50, 80 }, new object[] { "*", 100, 2 }, new object[] { "-", 100, 30 }, new object[] { "/", 50, 10 } })
        {
            int c = Model(m, (string)child[0], Convert.ToDouble(child[1]), "name", "项" + child[0]);
            // Every child gets an instance model marked complete, holding one detail value.
            Row("app_examine_task_instance_model_details", "instance_model_id, value", Row("app_examine_task_instance_model", "instance_id, parent_model_id, model_id, flow_completed", instance, m, c, 1), child[2]);
        }
        Row("app_examine_task_instance_model", "instance_id, parent_model_id, model_id", instance, Root(), m);
        // The fold starts from the instance model of m under the root.
        Assert.Equal(10, helper.GetTaskInstanceModelValue(instance, Root(), m, false));

        // A manual child with no scores, added last, makes the parent incomplete.
        int open = Model(m, "+", 100, "name, is_handcraft", "评议", true);
        // Clearing m's stored value makes the next call compute it again.
        Sql("update app_examine_task_instance_model set value = null where model_id = {0}", m);
        Row("app_examine_task_instance_model", "instance_id, parent_model_id, model_id", instance, m, open);
        Assert.True(double.IsNaN(helper.GetTaskInstanceValue(instance)));
        // The instance is marked incomplete and its value is left NULL; a DBNull prints as an
        // empty string, hence "0:".
        Assert.Equal("0:", Sql("select flow_completed from app_examine_task_instance where id = {0}", instance) + ":" + Sql("select value from app_examine_task_instance where id = {0}", instance));
    }

    [Fact]
    public void E3_An_automatic_value_comes_from_the_model_query_for_the_instance_member()
    {
        Guid member = Guid.NewGuid();
        // The connection name carries an (OleDb) suffix, and the query gets the member of the
        // instance as @MEMBER_ID.
        int m = Model(0, "+", 100, "name, data_connection, data_sql", "出勤", "JALSALIAApplicationConnectionString(OleDb)", "SELECT COUNT(*) + 0.5 AS Value FROM app_examine_task_instance WHERE MEMBER = @MEMBER_ID");
        int task = Row("app_examine_task", "name, model_id", "出勤", m);
        int instance = Row("app_examine_task_instance", "task_id, member", task, member.ToString());
        // A second instance for the same member, so the count is 2 and the query gives 2.5.
        Row("app_examine_task_instance", "task_id, member", task, member.ToString());
        Assert.Equal(2.5, helper.ComputeAutoValue(Row("app_examine_task_instance_model", "instance_id, parent_model_id, model_id", instance, Root(), m)));
    }

    // 无行的查询、不存在的实例模型：无值
    [Fact]
    public void E3_A_query_that_gives_no_value_gives_NaN()
    {
        int task = Row("app_examine_task", "name, model_id", "出勤", 0);
        int instance = Row("app_examine_task_instance", "task_id", task);
        // The query returns no row.
        int m = Model(0, "+", 100, "name, data_connection, data_sql", "无值", "JALSALIAApplicationConnectionString(OleDb)", "select 1 as value where 1 = 0");
        Assert.True(double.IsNaN(helper.ComputeAutoValue(Row("app_examine_task_instance_model", "instance_id, parent_model_id, model_id", instance, Root(), m))));
        // -1 names no instance model.
        Assert.True(double.IsNaN(helper.ComputeAutoValue(-1)));
    }

    // 一次任务运行的实例，各为 "member:plan_member"
    static string[] Instances(Guid number)
    {
        // A NULL member prints as an empty string, so an instance with no member reads ":plan".
        return helper.RunQuery("select member, plan_member from app_examine_task_instance where instance_number = '" + number + "' order by id").Rows.Cast<DataRow>().Select(r => r["member"] + ":" + r["plan_member"]).ToArray();
    }

    [Fact]
    public void E4_A_department_task_expanded_by_person_gets_an_instance_and_a_model_tree_with_automatic_values_for_each()
    {
        Dept dept = Department(null, "审计科", "赵一", "赵二");
        int m = Model(0, "+", 100, "name", "季度考核");
        int a = Model(m, "+", 100, "name, data_connection, data_sql", "到岗", "JALSALIAApplicationConnectionString(OleDb)", "select 95 as value");
        // Type 0 with the department as its only member, and is_expand set, so the department is
        // expanded into its people.
        int task = Row("app_examine_task", "name, type, model_id, members, is_expand, is_execute", "季度考核", 0, m, dept.ID.ToString(), true, false);
        Guid number = Guid.NewGuid(), plan = Guid.NewGuid();
        // number identifies this run in the instances; plan is written to each one's plan_member.
        helper.CreateTaskInstance(task, number, plan, false);

        // One instance per person of the department, in the order of GetAllChildPersonnels.
        Assert.Equal(dept.GetAllChildPersonnels().Select(p => p.ID + ":" + plan), Instances(number));
        foreach (int instance in helper.RunQuery("select id from app_examine_task_instance where instance_number = '" + number + "'").Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["id"])))
        {
            // Each instance gets its own copy of the tree: m under the root still open (0), and
            // the automatic child a already complete (1).
            Assert.Equal(new[] { Root() + ">" + m + ":0", m + ">" + a + ":1" }, helper.RunQuery("select parent_model_id, model_id, flow_completed from app_examine_task_instance_model where instance_id = " + instance + " order by id").Rows.Cast<DataRow>().Select(r => r[0] + ">" + r[1] + ":" + r[2]));
            // The query gives 95, and with scale 100 the total is 95.
            Assert.Equal(95, helper.GetTaskInstanceValue(instance));
        }
    }

    // 多个成员：每人一个实例；按部门展开的部门：每个子部门一个；虚拟任务：一个无成员的实例
    [Fact]
    public void E4_Instances_follow_the_task_type_and_how_its_members_expand()
    {
        Dept dept = Department(null, "稽查局");
        Dept first = Department(dept, "一科"), second = Department(dept, "二科");
        int m = Model(0, "+", 100, "name", "督查");
        Guid plan = Guid.NewGuid();
        // Each entry is task type, members, is_expand and is_execute: two listed departments
        // without expansion, the parent department expanded and executed, and type 1 with no
        // members.
        foreach (object[] task in new[] { new object[] { 0, first.ID + ";" + second.ID, false, false }, new object[] { 0, dept.ID.ToString(), true, true }, new object[] { 1, null, false, false } })
        {
            Guid number = Guid.NewGuid();
            helper.CreateTaskInstance(Row("app_examine_task", "name, type, model_id, members, is_expand, is_execute", "督查", task[0], m, task[1], task[2], task[3]), number, plan, false);
            // Both type 0 tasks give one instance each for the first and second sections; the type
            // 1 task gives a single instance with no member.
            Assert.Equal((int)task[0] == 0 ? new[] { first.ID + ":" + plan, second.ID + ":" + plan } : new[] { ":" + plan }, Instances(number));
        }
    }

    [Fact]
    public void E5_A_manual_model_instance_gets_a_flow_of_its_scoring_steps_started_by_the_session_member()
    {
        Dept dept = Department(null, "考评组", "钱一", "钱二");
        Personnel[] people = dept.GetAllChildPersonnels();
        // link_relation is set, which the flow builder reads from this model.
        int hm = Row("app_examine_handcraft_model", "name, link_relation", "述职评议", true);
        // Member type 0 with a person id: the first scoring step is handled by that one person.
        int d1 = Row("app_examine_handcraft_model_details", "handcraft_model_id, sequence, member_type, member", hm, 1, 0, people[0].ID.ToString());
        int d2 = Row("app_examine_handcraft_model_details", "handcraft_model_id, sequence, member_type, member", hm, 2, 0, dept.GetStations()[0].ID.ToString());
        int m = Model(0, "+", 100, "name, is_handcraft, handcraft_model_id", "述职", true, hm);
        int instance = Row("app_examine_task_instance", "task_id, plan_member, member", Row("app_examine_task", "name, model_id", "年中述职", m), people[1].ID.ToString(), people[0].ID.ToString());
        Row("app_examine_task_instance_model", "instance_id, parent_model_id, model_id", instance, Root(), m);
        Guid admin = new Guid("00000000-0000-0000-0000-000000000003");
        Session(admin);
        Assert.True(helper.CreateFlow(instance));

        // The topic is built from the task name, the model name and the name of the plan member,
        // people[1].
        string topic = (string)Sql("select topic from app_examine_task_instance where id = {0}", instance);
        Assert.StartsWith("年中述职-述职-钱二-", topic);
        // One map row per manual item, linking it to its flow and to its scoring step.
        DataTable map = helper.RunQuery("select handcraft_model_details_id, flow_id, step_id from app_examine_task_instance_workflow_map where instance_id = " + instance + " order by id");
        Flow flow = FlowFactory.Instance().Load((string)map.Rows[0]["flow_id"]);
        Assert.Equal(topic, flow.Name);
        // 已启动，依次为 发起考核 > 考核1 > 考核2，每个评分步骤带其处理人及保存、发送评分的按钮
        HandcraftStep first = (HandcraftStep)flow.FirstStep, one = (HandcraftStep)first.Nexts.Single().Next, two = (HandcraftStep)one.Nexts.Single().Next;
        Assert.Equal("发起考核:考核1:考核2", first.Name + ":" + one.Name + ":" + two.Name);
        Assert.Equal(new[] { d1 + ":" + one.Id, d2 + ":" + two.Id }, map.Rows.Cast<DataRow>().Select(r => r[0] + ":" + r[2]));
        Assert.Equal(new[] { people[0].ID }, one.Handlers.Select(p => p.Id));
        Assert.Equal(people.Select(p => p.ID).OrderBy(p => p), two.Handlers.Select(p => p.Id).OrderBy(p => p));
        // Buttons are ordered by their Sequence; save has 2 and send has 3.
        Assert.Equal(new[] { "2:保存", "3:发送" }, two.GetWfButtonConfigs().OrderBy(p => p.Sequence).Select(p => p.Sequence + ":" + p.WfButton.Name));
        // The flow instance id is the instance's int id turned into a Guid by ToGuid.
        Assert.Equal(topic + ":" + admin, Sql("select i.Name + ':' + cast(t.ReceiveUser as varchar(36)) from Basic_WfFlowInstance i, Basic_WfTask t where t.FlowInstanceId = i.Id and i.Id = '{0}' and t.StepId = '{1}'", instance.ToGuid(), first.Id));
    }

    // 一次合并运行中两个部门的人员：每个部门一个流程，其评分人为该部门的人员
    [Fact]
    public void E5_A_merged_run_gets_one_flow_per_department_of_its_instances()
    {
        Dept a = Department(null, "一处", "孙一", "孙二"), b = Department(null, "二处", "李一");
        int hm = Row("app_examine_handcraft_model", "name", "处内互评");
        Row("app_examine_handcraft_model_details", "handcraft_model_id, sequence, member_type", hm, 1, 3);
        int m = Model(0, "+", 100, "name, is_handcraft, handcraft_model_id", "互评", true, hm);
        Guid one = a.GetAllChildPersonnels()[0].ID, two = b.GetAllChildPersonnels()[0].ID;
        int task = Row("app_examine_task", "name, type, model_id, members", "处内互评", 0, m, one + ";" + two);
        Session(new Guid("00000000-0000-0000-0000-000000000003"));
        // The last argument asks for a merged run: one task_map row and one flow per department,
        // not one per instance.
        helper.CreateTaskInstance(task, Guid.NewGuid(), Guid.NewGuid(), true);

        DataTable maps = helper.RunQuery("select m.id, m.instance_id_s, m.topic, i.member from app_examine_task_map m, app_examine_task_instance i where m.task_id = " + task + " and i.id = m.instance_id_s order by m.id");
        // Map rows follow the order of the task members, one and then two.
        Assert.Equal(new[] { one, two }, maps.Rows.Cast<DataRow>().Select(r => new Guid((string)r["member"])));
        // In a merged run no per-instance workflow map rows are written.
        Assert.Equal(0, Convert.ToInt32(Sql("select count(*) from app_examine_task_instance_workflow_map w, app_examine_task_instance i where w.instance_id = i.id and i.task_id = {0}", task)));
        foreach (DataRow map in maps.Rows)
        {
            // Here the flow instance id is the task_map row id turned into a Guid.
            FlowInstance instance = FlowInstanceFactory.Instance().Load(Convert.ToInt32(map["id"]).ToGuid());
            Assert.Equal(map["topic"], instance.Flow.Name);
            Dept unit = new Guid((string)map["member"]) == one ? a : b;
            Assert.Equal(unit.GetAllChildPersonnels().Select(p => p.ID).OrderBy(p => p), ((HandcraftStep)instance.Flow.FirstStep.Nexts.Single().Next).Handlers.Select(p => p.Id).OrderBy(p => p));
        }
    }

    // 数据集各行的值，每行以 ':' 连接
    static string[] Rows(DataSet data, params string[] columns)
    {
        // The invariant culture prints 59.5 with a dot, and DBNull prints as an empty string.
        return data.Tables[0].Rows.Cast<DataRow>().Select(r => string.Join(":", columns.Select(c => Convert.ToString(r[c], System.Globalization.CultureInfo.InvariantCulture)))).ToArray();
    }

    [Fact]
    public void E7_Models_hang_in_the_tree_in_order_with_their_value_segments()
    {
        value_compute_model_body.insert_value_compute_model_body("十分制");
        // The new body is taken to be the last row of the full listing.
        int vc = Convert.ToInt32(value_compute_model_body.get_all_value_compute_model_bodys().Tables[0].Rows.Cast<DataRow>().Last()["id"]);
        value_compute_model_body.update_value_compute_model_body(vc, "百分制");
        value_compute_model_details_body.insert_value_compute_model_detail_body(vc, 0, 60, "0");
        value_compute_model_details_body.insert_value_compute_model_detail_body(vc, 60, 100, "value");
        string[] ids = Rows(value_compute_model_details_body.get_value_compute_model_detail_body_by_value_compute_model_id(vc), "id");
        // The first segment is narrowed to [0, 59.5) and given a new expression; the second is
        // deleted.
        value_compute_model_details_body.update_value_compute_model_detail_body(int.Parse(ids[0]), 0, 59.5, "value / 2");
        value_compute_model_details_body.delete_value_compute_model_detail_body(int.Parse(ids[1]));
        Assert.Equal(new[] { "0:59.5:value / 2" }, Rows(value_compute_model_details_body.get_value_compute_model_detail_body_by_value_compute_model_id(vc), "segment_start_value", "segment_end_value", "expressions"));

        int parent = Model(0, "+", 100, "name, value_compute_model_id", "绩效", vc), quality = Row("app_examine_model", "name", "质量"), speed = Row("app_examine_model", "name", "效率");
        // Unlike the Model helper, insert_child_model_body numbers children itself, giving
        // sequences 1 and 2.
        model_body.insert_child_model_body(parent, quality, 60, "+");
        model_body.insert_child_model_body(parent, speed, 40.5, "-");
        // speed's link changes from 40.5 "-" to 40 "+", and its sequence is kept.
        model_body.update_child_model_body(parent, speed, null, 40, "+");
        Assert.Equal(new[] { "质量:60:+:1", "效率:40:+:2" }, Rows(model_body.get_all_child_model_bodys(parent), "name", "scale", "operater", "sequence"));
        // 页面列出根下的模型及其值计算模型，以及叶子
        Assert.Contains("绩效:百分制", Rows(model_body.get_all_model_bodys(), "name", "value_compute_model_name"));
        // The root itself is not listed as a model.
        Assert.DoesNotContain(Root().ToString(), Rows(model_body.get_all_model_bodys(), "id"));
        // The second listing gives leaves only: quality and speed, but not parent, which has
        // children.
        Assert.Equal(new[] { quality.ToString(), speed.ToString() }, Rows(model_body.get_all_model_bodys1(), "id").Where(p => p == quality.ToString() || p == speed.ToString() || p == parent.ToString()));
        model_body.delete_child_model_body(parent, quality);
        Assert.Equal(new[] { "效率" }, Rows(model_body.get_all_child_model_bodys(parent), "name"));

        // The body and its segments are deleted by separate calls.
        value_compute_model_body.delete_value_compute_model_body(vc);
        value_compute_model_details_body.delete_value_compute_model_detail_body_by_value_compute_model_id(vc);
        Assert.DoesNotContain(vc.ToString(), Rows(value_compute_model_body.get_all_value_compute_model_bodys(), "id"));
        Assert.Empty(Rows(value_compute_model_details_body.get_all_value_compute_model_detail_bodys(), "value_compute_model_id").Where(p => p == vc.ToString()));
    }

    [Fact]
    public void E7_Manual_models_go_with_their_items_and_task_runs_are_listed_latest_first()
    {
        int hm = Row("app_examine_handcraft_model", "name, memo", "评议", "年度");
        int item = Row("app_examine_handcraft_model_details", "handcraft_model_id, sequence, member_type", hm, 1, 0);
        // The update takes name, designer, time, a second name and link_relation; memo is not
        // among them and keeps its value.
        handcraft_model_body.update_handcraft_model_body(hm, "民主评议", "admin", new DateTime(2024, 1, 2), "admin", true);
        // Arguments are sequence 2, member type 3, an empty member, scale 50 and a memo.
        handcraft_model_details_body.update_handcraft_model_detail_body(item, 2, 3, "", 50, "同事");
        Assert.Equal(new[] { "民主评议:年度:admin:True" }, Rows(handcraft_model_body.get_handcraft_model_body_by_id(hm), "name", "memo", "designer", "link_relation"));
        Assert.Equal(new[] { "2:3:50:同事" }, Rows(handcraft_model_details_body.get_handcraft_model_detail_body_by_handcraft_model_id(hm), "sequence", "member_type", "scale", "memo"));
        handcraft_model_body.delete_handcraft_model_body(hm);
        Assert.Empty(Rows(handcraft_model_body.get_handcraft_model_body_by_id(hm), "id"));
        // Deleting the manual model also removes its item.
        Assert.Empty(Rows(handcraft_model_details_body.get_handcraft_model_detail_body_by_id(item), "id"));

        int task = Row("app_examine_task", "name, model_id", "月度", 0);
        Guid first = Guid.NewGuid(), second = Guid.NewGuid();
        // Two rows belong to run first and one to the later run second.
        foreach (Guid number in new[] { first, first, second }) Row("app_examine_task_instance", "task_id, instance_number", task, number.ToString());
        task_instance_body records = new task_instance_body();
        // Each run number is listed once, the later run first.
        Assert.Equal(new[] { second.ToString(), first.ToString() }, Rows(records.get_all_task_instance_number(task), "instance_number"));
        Assert.Equal(2, records.get_all_task_instance_bodys(task, first.ToString()).Tables[0].Rows.Count);
        // Without a run number, every instance of the task is counted.
        Assert.Equal(3, records.get_all_task_instance_bodys(task).Tables[0].Rows.Count);
    }
}
