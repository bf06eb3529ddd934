/*
 * Tests for the calculator models and the plan task model, run against the test database. The
 * calculator tests store generated code with StoreModel and check what Compute returns for each
 * model kind, including the compiled-assembly cache and failure results. The task tests build
 * trees, dependency edges, handlers and cycle tasks through the factories, sometimes with rows
 * written directly through Sql. After saving, ForgetLoaded empties every factory cache, so the
 * following Load must read back from the database. Status and completion are checked in memory as
 * children and cycle tasks change.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Linq;
using System.Xml.Linq;
using System.Web;
using System.Web.SessionState;
using Applications.Plan;
using JALSALIA.Applications.Evaluation;
using JALSALIA.Common;
using JALSALIA.Common.HierarchyModel;
using JALSALIA.Members;
using Xunit;

public class PlanTests
{
    public PlanTests()
    {
        TestDatabase.Start();
    }

    static object Sql(string sql)
    {
        // Each call opens its own connection from the application connection string, so rows
        // written here are visible to the factories' own reads.
        using (SqlConnection connection = new SqlConnection(ConfigurationManager.ConnectionStrings["JALSALIAApplicationConnectionString"].ConnectionString))
        {
            connection.Open();
            return new SqlCommand(sql, connection).ExecuteScalar();
        }
    }

    static int Count(string sql)
    {
        // The argument is the rest of the query after "from". For example, "App_Plan_Task where id
        // = ..." counts the matching rows.
        return Convert.ToInt32(Sql("select count(*) from " + sql));
    }

    // 保存 CalculatorHelper 按设置为某种类生成的代码，如 "fValue", "2"
    static Guid StoreModel(int kind, params string[] settings)
    {
        // The settings alternate between element name and value. For example, ("fValue", "2.5")
        // becomes a single fValue child of the model element, which BuildCodeContent reads for the
        // given kind.
        XElement element = new XElement("model");
        for (int i = 0; i < settings.Length; i += 2)
            element.Add(new XElement(settings[i], settings[i + 1]));
        Guid id = Guid.NewGuid();
        using (EvaluationDataClassesDataContext db = new EvaluationDataClassesDataContext())
        {
            db.E_Value_Compute_Model.InsertOnSubmit(new E_Value_Compute_Model() { ID = id, CodeContent = CalculatorHelper.BuildCodeContent(kind, element) });
            db.SubmitChanges();
        }
        return id;
    }

    static Task NewTask(string name, Task parent)
    {
        Task t = TaskFactory.Instance().Create();
        t.Name = name;
        // Setting ParentTask also makes the task one of the parent's ChildTasks, which later
        // Update and Status checks rely on.
        t.ParentTask = parent;
        return t;
    }

    // 任务的一个处理人行，按任务处理人的方式加载
    static DisposeMember Handler(Task task, Guid member)
    {
        // The row is inserted directly, and then Single reads the task's handlers. This works only
        // while the task has no other handler, since Single throws on two or more.
        Sql("insert into App_Plan_Dispose_Member (id, task_id, member, work_scale, content, memo) values (newid(), '" + task.Id + "', '" + member + "', 0, '', '')");
        return task.DisposeMembers.Single();
    }

    static void ForgetLoaded()
    {
        // All five factories are cleared, so no object loaded earlier can satisfy a later Load
        // from memory.
        TaskFactory.Instance().Items.Clear();
        CycleTaskFactory.Instance().Items.Clear();
        DisposeMemberFactory.Instance().Items.Clear();
        CycleTaskDisposeMemberFactory.Instance().Items.Clear();
        CycleFactory.Instance().Items.Clear();
    }

    // 已保存周期的周期任务；其处理人行按周期任务处理人的方式加载
    static CycleTask Cycle(Task task, double start, double end, StatusType status, params int[] workAndComplete)
    {
        Guid cycle = Guid.NewGuid();
        // The cycle row is written directly and then loaded, so the cycle task refers to a saved
        // cycle without calling Cycle.Update.
        Sql("insert into App_Plan_Cycle (id, previous_cycle, start_datetime, end_datetime) values ('" + cycle + "', '" + Guid.Empty + "', '2026-01-05', '2026-01-11')");
        CycleTask cycleTask = CycleTaskFactory.Instance().Create(task, CycleFactory.Instance().Load(cycle));
        cycleTask.StartScale = start;
        cycleTask.EndScale = end;
        cycleTask.Status = status;
        for (int i = 0; i < workAndComplete.Length; i += 2)
            Sql("insert into App_Plan_Cycle_Dispose_Member (id, cycle_task_id, member, work_scale, complete_scale, accessories, content, memo, auditing, examine) values (newid(), '" + cycleTask.Id + "', '" + Guid.NewGuid() + "', " + workAndComplete[i] + ", " + workAndComplete[i + 1] + ", '', '', '', '', '')");
        // Adding the cycle task to the task's collection is what makes it count toward the task's
        // Status and CompleteScale.
        task.CycleTasks.Add(cycleTask);
        return cycleTask;
    }

    [Fact]
    public void F1_a_stored_calculator_model_computes_its_value()
    {
        Guid model = StoreModel(6, "fValue", "2.5");
        // A constant model ignores its environment, so an empty dictionary is enough.
        Assert.Equal(2.5, CalculatorHelper.Compute(model, new Dictionary<string, object>()));
    }

    [Fact]
    public void F1_each_kind_computes_from_the_evaluation_tables()
    {
        Guid item = Guid.NewGuid(), sameCode = Guid.NewGuid(), task = Guid.NewGuid(), month = Guid.NewGuid();
        string code = "c" + item.ToString("N").Substring(0, 8), member = Guid.NewGuid().ToString();
        // The two model items share one code. The first item's Comment is that code in upper case,
        // padded with spaces. Kind 8 is later resolved by that code.
        Sql("insert into E_ModelItem (ItemID, Code, Comment, Create_MemID, value_compute_model_id) values ('" + item + "', '" + code + "', ' " + code.ToUpper() + " ', newid(), newid()), ('" + sameCode + "', '" + code + "', '', newid(), newid())");
        // The records vary one field at a time from the baseline member, item and window: a time
        // on the last day, another item with the same code, a date after the window, ValidFlag 0,
        // and another member. Each kind's expected value depends on which of these rows it counts.
        Sql("insert into ExamineRecord (ID, Member, Model_ID, TakeDateTime, ValidFlag) values (newid(), '" + member + "', '" + item + "', '2026-01-01', 1), (newid(), '" + member + "', '" + item + "', '2026-01-31 18:00', 1), " +
            "(newid(), '" + member + "', '" + sameCode + "', '2026-01-10', 1), (newid(), '" + member + "', '" + item + "', '2026-02-01', 1), (newid(), '" + member + "', '" + item + "', '2026-01-10', 0), (newid(), 'x', '" + item + "', '2026-01-10', 1)");
        Sql("insert into E_Task_Details (ID, Task_ID, Parent_Model_ID, [Value]) values (newid(), '" + task + "', '" + item + "', -5), (newid(), '" + task + "', '" + item + "', 2), (newid(), '" + task + "', '" + item + "', null), (newid(), '" + task + "', '" + sameCode + "', 9)");
        Sql("insert into E_Task (ID, number, Model_ID, R_Value) values ('" + month + "', '1_0_20260115', '" + item + "', 80), (newid(), '1_0_20260201', '" + item + "', 10), (newid(), '1_1_20260115', '" + item + "', 5)");
        Sql("insert into E_Task_Details (ID, Task_ID, Child_Model_ID, [Value]) values (newid(), '" + month + "', '" + sameCode + "', 70)");
        // The environment holds exactly five entries. The kind-0 custom calculator returns
        // envParams.Count, so its expected value is 5.
        Dictionary<string, object> env = new Dictionary<string, object>() { { "examineObject", member }, { "examineModelID", item.ToString() }, { "startDate", "2026-01-01" }, { "endDate", "2026-01-31" }, { "taskID", task.ToString() } };

        // 种类 0 即所写的代码；计算器旁的接口被跳过
        Assert.Equal(5, CalculatorHelper.Compute(StoreModel(0, "codeContent", "using System.Collections.Generic; using JALSALIA.Applications.Evaluation; public interface IOther { } public class Count : Calculator { public override double Compute(Dictionary<string, object> envParams) { return envParams.Count; } }"), env));
        Assert.Equal(-6, CalculatorHelper.Compute(StoreModel(1, "fValue", "2"), env));
        Assert.Equal(6, CalculatorHelper.Compute(StoreModel(2, "fValue", "2"), env));
        Assert.Equal(0, CalculatorHelper.Compute(StoreModel(3), env));
        Assert.Equal(7, CalculatorHelper.Compute(StoreModel(4, "minValue", "0", "maxValue", "10"), env));
        Assert.Equal(-1, CalculatorHelper.Compute(StoreModel(5, "minValue", "-1", "maxValue", "10"), env));
        // The expected -3 equals -5 plus 2, the two non-null task detail values stored under the
        // item for this task.
        Assert.Equal(-3, CalculatorHelper.Compute(StoreModel(7), env));
        Assert.Equal(75, CalculatorHelper.Compute(StoreModel(8, "fValue", " " + code.ToUpper()), env));
        // An empty fValue gives the same 75 as the padded code.
        Assert.Equal(75, CalculatorHelper.Compute(StoreModel(8, "fValue", ""), env));
    }

    [Fact]
    public void F1_kinds_are_listed_in_order_and_a_model_that_fails_computes_0_until_its_cache_is_cleared()
    {
        // The keys come back in the order listed, not sorted, and kind 3 is missing. Its name is
        // therefore an empty string, and an unknown kind such as 9 builds empty code.
        Assert.Equal(new[] { 0, 1, 2, 4, 6, 5, 7, 8 }, CalculatorHelper.ComputeTypeList.Keys);
        Assert.Equal("常量值计算器", CalculatorHelper.GetComputeTypeNameById(6));
        Assert.Equal("", CalculatorHelper.GetComputeTypeNameById(3));
        Assert.Equal("", CalculatorHelper.BuildCodeContent(9, new XElement("model")));

        Guid model = StoreModel(0, "codeContent", "public class NoCalculator { public double Compute(System.Collections.Generic.Dictionary<string, object> envParams) { return 1; } }");
        // The compiled code has no Calculator subclass, so Compute returns 0 rather than throwing.
        Assert.Equal(0, CalculatorHelper.Compute(model, null));
        Assert.Equal(0, CalculatorHelper.Compute(StoreModel(6, "fValue", "x"), null)); // 不能编译
        // Compilation failures yield 0, but an exception thrown by a calculator while computing
        // reaches the caller.
        Assert.Throws<KeyNotFoundException>(() => CalculatorHelper.Compute(StoreModel(1, "fValue", "1"), new Dictionary<string, object>())); // 没有 examineObject：计算器的异常交给调用者，不算作 0 分

        Guid constant = StoreModel(6, "fValue", "1");
        Assert.Equal(1, CalculatorHelper.Compute(constant, null));
        // The stored code is replaced directly in the table. The compiled assembly for this ID is
        // still cached, so the old value 1 is still returned.
        Sql("update E_Value_Compute_Model set CodeContent = '" + CalculatorHelper.BuildCodeContent(6, new XElement("model", new XElement("fValue", "2"))) + "' where ID = '" + constant + "'");
        Assert.Equal(1, CalculatorHelper.Compute(constant, null));
        // Clearing this model's cached assembly forces a recompile from the table, and the next
        // call returns 2.
        CalculatorHelper.ClearComputeModelAssembly(constant);
        Assert.Equal(2, CalculatorHelper.Compute(constant, null));
        // An ID with no stored model throws InvalidOperationException, unlike the failures above
        // that yield 0.
        Assert.Throws<InvalidOperationException>(() => CalculatorHelper.Compute(Guid.NewGuid(), null));
    }

    [Fact]
    public void F2_a_task_tree_with_dependency_handler_and_cycle_task_is_saved_changed_loaded_and_deleted()
    {
        Task plan = NewTask("计划", null), step = NewTask("步骤", plan), next = NewTask("后续", null);
        step.Force = true;
        TaskRelationshipParameter parameter = new TaskRelationshipParameter(1, 2);
        // The edge is kept on the successor. The same parameter object stays attached, so changing
        // its Delay and updating next writes the new value to the edge row.
        next.Previoues.Add(step, parameter);
        DisposeMember handler = Handler(plan, Guid.NewGuid());
        CycleTask cycleTask = Cycle(step, 0, 100, StatusType.Ready, 100, 0);
        // Saving plan also saves its child step and the step's cycle task. next is saved on its
        // own together with its edge.
        plan.Update();
        next.Update();

        parameter.Delay = 5;
        next.Update();
        ForgetLoaded();

        Task loaded = TaskFactory.Instance().Load(next.Id);
        // The edge is the only way to reach step from the loaded successor. The parent, the
        // handler and the cycle task are then reached from step.
        Relationship edge = loaded.Previoues.Single();
        Assert.Equal(5, ((TaskRelationshipParameter)edge.Parameter).Delay);
        Task loadedStep = (Task)edge.Previous;
        Assert.Equal("计划", loadedStep.ParentTask.Name);
        // Assert.Same checks that the parent loaded through the edge lists the very same step
        // object among its children, not a second copy.
        Assert.Same(loadedStep, loadedStep.ParentTask.ChildTasks.Single());
        Assert.Equal(handler.Member.Id, loadedStep.ParentTask.DisposeMembers.Single().Member.Id);
        Assert.Equal(100, loadedStep.CycleTasks.Single().CycleTaskDisposeMembers.Single().WorkScale);
        Assert.Equal(cycleTask.Cycle.Id, loadedStep.CycleTasks.Single().Cycle.Id);

        loadedStep.Name = "步骤一";
        loadedStep.Update();
        // Updating the loaded step after a reload keeps its Force flag and parent ID, and adds no
        // second relationship row.
        Assert.Equal(1, Count("App_Plan_Task where name = N'步骤一' and force = 1 and parent_task_id = '" + plan.Id + "'"));
        Assert.Equal(1, Count("App_Plan_Relationship where task_id = '" + next.Id + "'"));
    }

    [Fact]
    public void F2_a_parent_loaded_on_its_own_has_its_children_for_share_done_removal_and_cascade()
    {
        Task plan = NewTask("计划", null), done = NewTask("完成", plan), running = NewTask("进行", plan);
        Handler(plan, Guid.NewGuid());
        Cycle(done, 0, 100, StatusType.Completed, 100, 100);
        Cycle(running, 0, 100, StatusType.Running, 100, 0);
        plan.Update();
        ForgetLoaded();

        Task loaded = TaskFactory.Instance().Load(plan.Id);
        // The parent's status and share are worked out from children loaded with it. With one
        // completed and one running child it is Running at 50.
        Assert.Equal(StatusType.Running, loaded.Status);
        Assert.Equal(50, loaded.CompleteScale);
        loaded.ChildTasks.Single(p => p.Id == running.Id).Remove();
        // Removing the running child takes effect in the database only on the parent's Update. The
        // status and share are then recomputed from the remaining completed child.
        loaded.Update();
        Assert.Equal(0, Count("App_Plan_Task where id = '" + running.Id + "'"));
        Assert.Equal(StatusType.Completed, loaded.Status);
        Assert.Equal(100, loaded.CompleteScale);

        loaded.Remove();
        // Removing the parent and updating it deletes the remaining child, the parent's handler
        // rows and the cycle task rows of both children.
        loaded.Update();
        Assert.Equal(0, Count("App_Plan_Task where id in ('" + plan.Id + "','" + done.Id + "')"));
        Assert.Equal(0, Count("App_Plan_Dispose_Member where task_id = '" + plan.Id + "'"));
        Assert.Equal(0, Count("App_Plan_Cycle_Task where task_id in ('" + done.Id + "','" + running.Id + "')"));
    }

    [Fact]
    public void F2_edges_added_between_saved_tasks_keep_their_changes_and_load_once_each()
    {
        Task a = NewTask("甲", null), b = NewTask("乙", null), c = NewTask("丙", null);
        a.Update();
        b.Update();
        c.Update();
        TaskRelationshipParameter toB = new TaskRelationshipParameter(0, 1);
        b.Previoues.Add(a, toB);
        c.Previoues.Add(b, new TaskRelationshipParameter(0, 0));
        c.Previoues.Add(a, new TaskRelationshipParameter(1, 0));
        b.Update();
        c.Update();
        toB.Delay = 5;
        // The edge a→b was already saved. The later Delay change on the same parameter object is
        // written when b is updated again.
        b.Update();
        Assert.Equal(5, Sql("select delay from App_Plan_Relationship where previous_task_id = '" + a.Id + "' and task_id = '" + b.Id + "'"));
        ForgetLoaded();

        Task loaded = TaskFactory.Instance().Load(a.Id);
        // The Next IDs are sorted on both sides because the order of the loaded edges is not
        // fixed. Each successor appears exactly once.
        Assert.Equal(new[] { b.Id, c.Id }.OrderBy(p => p), loaded.Nexts.Select(p => p.Next.Id).OrderBy(p => p));
        ((TaskRelationshipParameter)loaded.Nexts.Single(p => p.Next.Id == c.Id).Parameter).FireScale = 0.5;
        // The fire scale is edited through an edge reached from a after reload, and saved by
        // updating a.
        loaded.Update();
        Assert.Equal(0.5, Sql("select fire_scale from App_Plan_Relationship where previous_task_id = '" + a.Id + "' and task_id = '" + c.Id + "'"));
        loaded.Remove();
        loaded.Update();
        // After a is removed, only the b→c edge is left among rows whose successor is b or c.
        Assert.Equal(1, Count("App_Plan_Relationship where task_id in ('" + b.Id + "','" + c.Id + "')"));
    }

    [Fact]
    public void F3_a_task_runs_until_its_cycle_tasks_are_completed_and_its_share_done_is_100()
    {
        Task task = NewTask("任务", null);
        Assert.Equal(StatusType.Ready, task.Status);
        // The first cycle task covers share 0 to 50 and has handlers with 60 work at 100% and 40
        // work at 50%. The second covers 50 to 100 and is still running.
        CycleTask first = Cycle(task, 0, 50, StatusType.Completed, 60, 100, 40, 50);
        CycleTask second = Cycle(task, 50, 100, StatusType.Running, 100, 100);
        Assert.Equal(40, first.CompleteScale);
        // The running second cycle task contributes 0 even though its only handler reports 100.
        Assert.Equal(0, second.CompleteScale);
        Assert.Equal(StatusType.Running, task.Status);
        second.Status = StatusType.Completed;
        // Once the second cycle task is completed, the total is 40 plus 50, or 90. The task stays
        // Running because the first cycle task is below its full 50.
        Assert.Equal(90, task.CompleteScale);
        Assert.Equal(StatusType.Running, task.Status);
        first.CycleTaskDisposeMembers.Single(p => p.WorkScale == 40).CompleteScale = 100;
        // Raising the 40-work handler to 100 brings the first cycle task to its full share, and
        // the task becomes Completed.
        Assert.Equal(StatusType.Completed, task.Status);
    }

    [Fact]
    public void F3_a_parent_runs_while_a_child_runs_is_ready_until_all_are_completed_and_averages_their_share()
    {
        Task plan = NewTask("计划", null), done = NewTask("完成", plan), other = NewTask("其他", plan);
        Cycle(done, 0, 100, StatusType.Completed, 100, 100);
        CycleTask running = Cycle(other, 0, 100, StatusType.Running, 100, 100);
        Assert.Equal(StatusType.Running, plan.Status);
        // One child is completed and one is running, so the parent averages to 50 and is Running.
        Assert.Equal(50, plan.CompleteScale);
        other.CycleTasks.Remove(running);
        // Without a cycle task, the child becomes Ready, and the parent becomes Ready as well.
        Assert.Equal(StatusType.Ready, plan.Status);
        running.Status = StatusType.Completed;
        // The cycle task is completed before it is added back, so both children count as completed
        // at 100.
        other.CycleTasks.Add(running);
        Assert.Equal(StatusType.Completed, plan.Status);
        Assert.Equal(100, plan.CompleteScale);
    }

    [Fact]
    public void F4_tasks_are_listed_all_top_bottom_and_by_start_or_end_window()
    {
        Task top = NewTask("顶", null), child = NewTask("子", top);
        child.StartDatetime = new DateTime(2030, 3, 10);
        child.EndDatetime = new DateTime(2030, 3, 20);
        top.Update();
        ForgetLoaded();

        // Tasks from other tests share the database, so each listing is narrowed to the two tasks
        // created here.
        Assert.Equal(2, TaskFactory.Instance().GetAllTasks().Count(p => p.Id == top.Id || p.Id == child.Id));
        Assert.Equal(new[] { top.Id }, TaskFactory.Instance().GetAllTopTasks().Select(p => p.Id).Intersect(new[] { top.Id, child.Id }));
        Assert.Equal(new[] { child.Id }, TaskFactory.Instance().GetAllBottomTasks().Select(p => p.Id).Intersect(new[] { top.Id, child.Id }));
        // The start window is inclusive at both ends. A window ending on the child's start day
        // includes it, and one beginning the day after excludes it.
        Assert.Contains(TaskFactory.Instance().GetTasksByStartTimeSpace(new DateTime(2030, 3, 1), new DateTime(2030, 3, 10)), p => p.Id == child.Id);
        Assert.DoesNotContain(TaskFactory.Instance().GetTasksByStartTimeSpace(new DateTime(2030, 3, 11), new DateTime(2030, 3, 31)), p => p.Id == child.Id);
        // The end window behaves the same way. A window ending on the child's end day includes it,
        // and one ending a day earlier excludes it.
        Assert.Contains(TaskFactory.Instance().GetTasksByEndTimeSpace(new DateTime(2030, 3, 1), new DateTime(2030, 3, 20)), p => p.Id == child.Id);
        Assert.DoesNotContain(TaskFactory.Instance().GetTasksByEndTimeSpace(new DateTime(2030, 3, 1), new DateTime(2030, 3, 19)), p => p.Id == child.Id);
    }

    [Fact]
    public void F5_handlers_and_cycle_task_results_are_saved_changed_reloaded_and_removed()
    {
        Task task = NewTask("周报", null);
        DisposeMember handler = DisposeMemberFactory.Instance().Create();
        handler.Task = task;
        handler.Member = new SimpleMemberInfo(Guid.NewGuid());
        task.DisposeMembers.Add(handler);
        Cycle cycle = CycleFactory.Instance().Create();
        // The cycle is saved before any cycle task refers to it.
        cycle.Update();
        CycleTask week = CycleTaskFactory.Instance().Create(task, cycle);
        week.Name = "第一周";
        week.EndScale = 100;
        week.Status = StatusType.Running;
        task.CycleTasks.Add(week);
        CycleTaskDisposeMember result = CycleTaskDisposeMemberFactory.Instance().Create();
        // Each link is set on both sides: the result's CycleTask, and the cycle task's collection.
        // The same holds for the handler and its task above.
        result.CycleTask = week;
        result.Member = handler.Member;
        result.WorkScale = 100;
        week.CycleTaskDisposeMembers.Add(result);
        task.Update();
        handler.WorkScale = 60;
        week.Status = StatusType.Completed;
        result.CompleteScale = 80;
        // The second Update saves the changed work scale, status and completion of objects that
        // have already been saved.
        task.Update();
        ForgetLoaded();

        Task loaded = TaskFactory.Instance().Load(task.Id);
        Assert.Equal(60, loaded.DisposeMembers.Single().WorkScale);
        CycleTask loadedWeek = loaded.CycleTasks.Single();
        Assert.Equal("第一周", loadedWeek.Name);
        Assert.Equal(80, loadedWeek.CompleteScale);
        loadedWeek.CycleTaskDisposeMembers.Single().Remove();
        loadedWeek.Update();
        Assert.Equal(0, Count("App_Plan_Cycle_Dispose_Member where cycle_task_id = '" + week.Id + "'"));
        // The cache was emptied before the reload, so an empty Items list shows that Remove and
        // Update also drop the loaded handler row from the factory.
        Assert.Empty(CycleTaskDisposeMemberFactory.Instance().Items);
    }

    [Fact]
    public void F7_an_edge_removed_loses_its_row_and_a_removed_task_leaves_its_neighbours()
    {
        Task a = NewTask("甲", null), b = NewTask("乙", null), c = NewTask("丙", null);
        a.Update();
        b.Update();
        c.Update();
        b.Previoues.Add(a, new TaskRelationshipParameter(0, 0));
        c.Previoues.Add(b, new TaskRelationshipParameter(0, 0));
        c.Previoues.Add(a, new TaskRelationshipParameter(0, 0));
        b.Update();
        c.Update();
        // Removing the edge from a's Nexts and updating a deletes its row.
        Assert.True(a.Nexts.Remove(a.Nexts.Single(p => p.Next == c)));
        a.Update();
        Assert.Equal(0, Count("App_Plan_Relationship where previous_task_id = '" + a.Id + "' and task_id = '" + c.Id + "'"));

        // Removing b and updating it clears b's edges from the in-memory collections of both
        // neighbours, as well as from the table.
        b.Remove();
        b.Update();
        Assert.Empty(a.Nexts);
        Assert.Empty(c.Previoues);
        Assert.Equal(0, Count("App_Plan_Relationship where task_id in ('" + b.Id + "','" + c.Id + "')"));
    }

    [Fact]
    public void F6_plan_filters_list_the_tasks_a_user_may_see_and_manage()
    {
        Dept dept = new Dept() { Name = "计划部" };
        JALSALIA.Members.Instance.GetRootDept().InsertDept(dept);
        Station station = new Station() { Name = "计划员" };
        dept.InsertStation(station);
        Personnel user = new Personnel() { Name = "王五", UserName = "p" + Guid.NewGuid().ToString("N").Substring(0, 8), Password = "1" };
        station.InsertPersonnel(user);
        Task hidden = NewTask("不可见", null), seen = NewTask("可见", hidden);
        // The hidden task is visible only to a random member. Its child is visible to the user's
        // department and managed by the user's station.
        hidden.ViewMembers.Add(new SimpleMemberInfo(Guid.NewGuid()));
        seen.ViewMembers.Add(new SimpleMemberInfo(dept.ID));
        seen.ManageMembers.Add(new SimpleMemberInfo(station.ID));
        Handler(seen, user.ID);
        hidden.Update();
        // The site's connection strings are copied before the HTTP context exists, because after
        // that the configuration in use changes.
        ConnectionStringSettings[] site = ConfigurationManager.ConnectionStrings.Cast<ConnectionStringSettings>().ToArray();
        // These AppDomain values give ASP.NET a virtual path and a physical path, so an
        // HttpContext can be built outside a web host.
        AppDomain.CurrentDomain.SetData(".appVPath", "/");
        AppDomain.CurrentDomain.SetData(".appPath", System.IO.Path.GetTempPath());
        HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(System.IO.TextWriter.Null));
        SessionStateUtility.AddHttpSessionStateToContext(HttpContext.Current, new HttpSessionStateContainer("s", new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
        // The Context filters read the current user from the session key memid.
        HttpContext.Current.Session["memid"] = user.ID;
        try
        {
            // 有请求时配置为 Web 配置：给它站点的连接字符串
            ConnectionStringSettingsCollection web = ConfigurationManager.ConnectionStrings;
            // Clearing the private readOnly flag lets the loaded connection string collection
            // accept the missing site entries.
            typeof(ConfigurationElement).GetField("readOnly", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(web, false);
            foreach (ConnectionStringSettings item in site) if (web[item.Name] == null) web.Add(new ConnectionStringSettings(item.Name, item.ConnectionString, item.ProviderName));
            Task[] both = new[] { hidden, seen };
            // With all filters null, only the task visible to the user is returned.
            Assert.Equal(new[] { seen }, Context.GetTasks(both, null, null, null, null, null));
            Assert.Equal(new[] { seen }, Context.GetTasks(both, DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1), new[] { new SimpleMemberInfo(user.ID) }, StatusType.Ready, false));
            Assert.Empty(Context.GetTasks(both, null, null, null, StatusType.Running, null));
            // Filtering by a member who is not the task's handler returns nothing.
            Assert.Empty(Context.GetTasks(both, null, null, new[] { new SimpleMemberInfo(Guid.NewGuid()) }, null, null));
            // The hidden parent is not visible to the user, so its visible child is listed as a
            // top-level task.
            Assert.Equal(new[] { seen }, Context.GetTopLevelTasks(new[] { hidden }, null, null, null, null, null));
            // The user manages the child through membership of the managing station, not through a
            // direct grant.
            Assert.True(Context.IsManager(seen, user.ID));
            Assert.False(Context.IsManager(hidden, user.ID));
        }
        finally
        {
            // The context is reset in finally so that later tests do not run as this request.
            HttpContext.Current = null;
        }
    }
}
