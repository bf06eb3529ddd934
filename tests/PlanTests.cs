using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Xml.Linq;
using Applications.Plan;
using JALSALIA.Applications.Evaluation;
using JALSALIA.Common;
using JALSALIA.Common.HierarchyModel;
using Xunit;

public class PlanTests
{
    public PlanTests()
    {
        TestDatabase.Start();
    }

    static int Count(string sql)
    {
        using (SqlConnection connection = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["JALSALIAApplicationConnectionString"].ConnectionString))
        {
            connection.Open();
            return Convert.ToInt32(new SqlCommand("select count(*) from " + sql, connection).ExecuteScalar());
        }
    }

    static Guid StoreModel(int kind, string settings)
    {
        Guid id = Guid.NewGuid();
        using (EvaluationDataClassesDataContext db = new EvaluationDataClassesDataContext())
        {
            db.E_Value_Compute_Model.InsertOnSubmit(new E_Value_Compute_Model() { ID = id, CodeContent = CalculatorHelper.BuildCodeContent(kind, XElement.Parse("<model>" + settings + "</model>")) });
            db.SubmitChanges();
        }
        return id;
    }

    static Task NewTask(string name, Task parent)
    {
        Task t = TaskFactory.Instance().Create();
        t.Name = name;
        t.ParentTask = parent;
        return t;
    }

    static void ForgetLoaded()
    {
        TaskFactory.Instance().Items.Clear();
        CycleTaskFactory.Instance().Items.Clear();
        DisposeMemberFactory.Instance().Items.Clear();
        CycleTaskDisposeMemberFactory.Instance().Items.Clear();
        CycleFactory.Instance().Items.Clear();
    }

    static CycleTask Cycle(Task task, double start, double end, StatusType status, params double[] workAndComplete)
    {
        CycleTask cycleTask = CycleTaskFactory.Instance().Create(task, CycleFactory.Instance().Create());
        cycleTask.StartScale = start;
        cycleTask.EndScale = end;
        cycleTask.Status = status;
        for (int i = 0; i < workAndComplete.Length; i += 2)
        {
            CycleTaskDisposeMember member = CycleTaskDisposeMemberFactory.Instance().Create();
            member.CycleTask = cycleTask;
            member.Member = new SimpleMemberInfo(Guid.NewGuid());
            member.WorkScale = workAndComplete[i];
            member.CompleteScale = workAndComplete[i + 1];
            cycleTask.CycleTaskDisposeMembers.Add(member);
        }
        task.CycleTasks.Add(cycleTask);
        return cycleTask;
    }

    [Fact]
    public void F1_a_stored_calculator_model_computes_its_value()
    {
        Guid model = StoreModel(6, "<fValue>2.5</fValue>");
        Assert.Equal(2.5, CalculatorHelper.Compute(model, new Dictionary<string, object>()));
    }

    [Fact]
    public void F2_a_task_tree_with_dependency_handler_and_cycle_task_is_saved_changed_loaded_and_deleted()
    {
        Task plan = NewTask("计划", null), step = NewTask("步骤", plan), next = NewTask("后续", null);
        step.Force = true;
        TaskRelationshipParameter parameter = new TaskRelationshipParameter(1, 2);
        next.Previoues.Add(step, parameter);
        DisposeMember handler = DisposeMemberFactory.Instance().Create();
        handler.Task = plan;
        handler.Member = new SimpleMemberInfo(Guid.NewGuid());
        handler.WorkScale = 100;
        plan.DisposeMembers.Add(handler);
        CycleTask cycleTask = Cycle(step, 0, 100, StatusType.Ready, 100, 0);
        plan.Update();
        next.Update();
        cycleTask.Cycle.Update();

        parameter.Delay = 5;
        next.Update();
        ForgetLoaded();

        Task loaded = TaskFactory.Instance().Load(next.Id);
        Relationship edge = loaded.Previoues.Single();
        Assert.Equal(5, ((TaskRelationshipParameter)edge.Parameter).Delay);
        Task loadedStep = (Task)edge.Previous;
        Assert.Equal("计划", loadedStep.ParentTask.Name);
        Assert.Same(loadedStep, loadedStep.ParentTask.ChildTasks.Single());
        Assert.Equal(handler.Member.Id, loadedStep.ParentTask.DisposeMembers.Single().Member.Id);
        Assert.Equal(100, loadedStep.CycleTasks.Single().CycleTaskDisposeMembers.Single().WorkScale);
        Assert.Equal(cycleTask.Cycle.Id, loadedStep.CycleTasks.Single().Cycle.Id);

        loadedStep.Name = "步骤一";
        loadedStep.Update();
        Assert.Equal(1, Count("App_Plan_Task where name = N'步骤一' and force = 1 and parent_task_id = '" + plan.Id + "'"));
        Assert.Equal(1, Count("App_Plan_Relationship where task_id = '" + next.Id + "'"));

        loadedStep.ParentTask.Remove();
        loadedStep.ParentTask.Update();
        Assert.Equal(0, Count("App_Plan_Task where id in ('" + plan.Id + "','" + step.Id + "')"));
        Assert.Equal(0, Count("App_Plan_Dispose_Member where task_id = '" + plan.Id + "'"));
        Assert.Equal(0, Count("App_Plan_Cycle_Task where task_id = '" + step.Id + "'"));
        Assert.Equal(0, Count("App_Plan_Relationship where task_id = '" + next.Id + "'"));
        Assert.Equal(1, Count("App_Plan_Task where id = '" + next.Id + "'"));
    }
}
