/*
 * These tests drive a workflow engine end to end. They build and persist a two-step handcrafted
 * flow, start instances, and execute tasks under contexts built for a given user and dispose type.
 * Register attaches handlers that append short strings to the shared events list, so each test can
 * assert the exact order of raised events. Some tests clear the factory Items caches so that
 * objects are reloaded from the database. The last test rewrites a step id in SQL so that
 * EventBinderFactory resolves the binder class named after that id.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Linq;
using JALSALIA.Common;
using JALSALIA.Extensions.Workflow;
using JALSALIA.Workflow;
using Xunit;

public class WorkflowTests
{
    /// <summary>
    /// Ordered event log. xUnit creates a new class instance for each test, so each test starts
    /// with an empty list.
    /// </summary>
    private readonly List<string> events = new List<string>();
    /// <summary>
    /// The ids are random. Receivers maps a receive user back to "clerk" or "head" by comparing Id.
    /// </summary>
    private readonly SimpleMemberInfo clerk = new SimpleMemberInfo(Guid.NewGuid());
    private readonly SimpleMemberInfo head = new SimpleMemberInfo(Guid.NewGuid());

    public WorkflowTests()
    {
        // Runs from the constructor, so it runs before every test method.
        TestDatabase.Start();
    }

    /// <summary>
    /// 两个手工步骤的流程：拟稿（clerk）→ 审核（head）
    /// </summary>
    private Flow CreateFlow(int scale, params SimpleMemberInfo[] heads)
    {
        // Steps are created in this order, so after a reload loaded.Steps reads 拟稿 then 审核.
        Flow flow = FlowFactory.Instance().Create();
        flow.Name = "发文";
        HandcraftStep first = (HandcraftStep)flow.CreateStep(HandcraftStepFactory.Instance());
        first.Name = "拟稿";
        first.Handlers.Add(clerk);
        HandcraftStep second = (HandcraftStep)flow.CreateStep(HandcraftStepFactory.Instance());
        second.Name = "审核";
        // The tests use 100 with one handler and 50 with two handlers. In the 50 case, one
        // handler's submit closes the other task of the group.
        second.DisposeScale = scale;
        foreach (SimpleMemberInfo member in heads)
            second.Handlers.Add(member);
        first.Nexts.Add(second);
        flow.FirstStep = first;
        // Persists the flow, so tests can later reload it by flow.Id.
        flow.Update();
        return flow;
    }

    private static RuntimeContext Context(Task task, SimpleMemberInfo user, FlowInstanceDisposeType type)
    {
        // Name becomes the instance name that the "started" event prints.
        return new RuntimeContext() { CurrentFlow = task.Flow, CurrentStep = task.Step, CurrentTask = task, CurrentFlowInstance = task.FlowInstance, CurrentUser = user, Name = "关于放假的通知", DisposeType = type };
    }

    // 按 WfEventLibrary 注册其处理程序的方式注册
    private void Register(Task task)
    {
        // Each handler is removed before it is added, so calling Register again for the same task
        // does not duplicate entries in events.
        task.FlowInstance.Started -= new EventHandler<RuntimeEventArgs>(OnFlowInstanceStarted);
        task.FlowInstance.Started += new EventHandler<RuntimeEventArgs>(OnFlowInstanceStarted);
        task.FlowInstance.Completed -= new EventHandler<RuntimeEventArgs>(OnFlowInstanceCompleted);
        task.FlowInstance.Completed += new EventHandler<RuntimeEventArgs>(OnFlowInstanceCompleted);
        task.Submited -= new EventHandler<RuntimeEventArgs>(OnTaskSubmited);
        task.Submited += new EventHandler<RuntimeEventArgs>(OnTaskSubmited);
        task.Backed -= new EventHandler<RuntimeEventArgs>(OnTaskBacked);
        task.Backed += new EventHandler<RuntimeEventArgs>(OnTaskBacked);
    }

    private void OnFlowInstanceStarted(object sender, RuntimeEventArgs e)
    {
        events.Add("started " + e.Context.CurrentFlowInstance.Name);
    }

    private void OnFlowInstanceCompleted(object sender, RuntimeEventArgs e)
    {
        events.Add("completed " + e.Context.CurrentFlowInstance.IsCompleted);
    }

    private void OnTaskSubmited(object sender, RuntimeEventArgs e)
    {
        events.Add("submited to " + Receivers(e));
    }

    private void OnTaskBacked(object sender, RuntimeEventArgs e)
    {
        events.Add("backed to " + Receivers(e));
    }

    // 下一步骤接收的任务，按 WfEventLibrary 读取的方式
    private string Receivers(RuntimeEventArgs e)
    {
        // Follows the task's Nexts to the next tasks and keeps only HandcraftTasks whose Status
        // has the Receive flag. It formats each as step/user, joined by ";". When there is no such
        // task, it returns an empty string, as in "submited to " when the last step submits.
        return string.Join(";", e.Context.CurrentTask.Nexts.Select(p => p.Next).OfType<HandcraftTask>().Where(p => (p.Status & TaskStatus.Receive) == TaskStatus.Receive)
            .Select(p => p.Step.Name + "/" + (p.ReceiveUser.Id == head.Id ? "head" : p.ReceiveUser.Id == clerk.Id ? "clerk" : "other")));
    }

    private Task Start(Flow flow, FlowInstanceDisposeType type)
    {
        // The instance is named with a new Guid string. The readable name only comes from the
        // context's Name.
        FlowInstance instance = flow.CreateInstance(Guid.NewGuid().ToString());
        Task task = instance.CreateTask((HandcraftStep)flow.FirstStep, HandcraftTaskFactory.Instance());
        instance.FirstTask = task;
        // Registered before Execute, so the instance's Started event is captured.
        Register(task);
        task.Execute(Context(task, clerk, type));
        return task;
    }

    [Fact]
    public void C7_Two_step_flow_is_submitted_to_completion_and_sent_back_with_its_events()
    {
        Flow flow = CreateFlow(100, head);
        WfButtonConfig send = WfButtonConfigFactory.Instance().Create();
        send.Step = (HandcraftStep)flow.Steps.Last();
        send.WfButton = WfButtonFactory.Instance().Create();
        send.WfButton.Name = "发送";
        send.WfButton.Update();
        send.Update();
        Task task = Start(flow, FlowInstanceDisposeType.Submit);
        // The next task is loaded by id and registered, so its own Submited event and the
        // instance's Completed event are logged.
        Task next = HandcraftTaskFactory.Instance().Load(task.Nexts.Single().Next.Id);
        Register(next);
        next.Execute(Context(next, head, FlowInstanceDisposeType.Submit));
        // Expected order: start, submit to head, final submit with no receiving task, then
        // completion.
        Assert.Equal(new[] { "started 关于放假的通知", "submited to 审核/head", "submited to ", "completed True" }, events);
        Assert.Equal(TaskStatus.Accepted | TaskStatus.Completed, next.Status);

        events.Clear();
        // A second instance of the same flow. This one is sent back instead of completed.
        task = Start(flow, FlowInstanceDisposeType.Submit);
        Guid nextId = task.Nexts.Single().Next.Id;
        // 从数据库读回后退回
        HandcraftTaskFactory.Instance().Items.Clear();
        FlowInstanceFactory.Instance().Items.Clear();
        FlowFactory.Instance().Items.Clear();
        HandcraftStepFactory.Instance().Items.Clear();
        StepBuilderFactory.Instance().Builder.Items.Clear();
        WfButtonConfigFactory.Instance().Items.Clear();
        // Checks the persisted state after the caches are cleared: step order, the button config,
        // and the instances. The first instance is completed and the second is not.
        Flow loaded = FlowFactory.Instance().Load(flow.Id);
        Assert.Equal(new[] { "拟稿", "审核" }, loaded.Steps.Select(p => p.Name));
        Assert.Equal("发送", WfButtonConfigFactory.Instance().GetWfButtonConfigs((HandcraftStep)loaded.Steps.Last()).Single().WfButton.Name);
        Assert.Equal(new[] { true, false }, loaded.Instances.Select(p => p.IsCompleted));
        next = HandcraftTaskFactory.Instance().Load(nextId);
        Register(next);
        next.Execute(Context(next, head, FlowInstanceDisposeType.Back));
        Assert.Equal(new[] { "started 关于放假的通知", "submited to 审核/head", "backed to 拟稿/clerk" }, events);
        Assert.Equal(TaskStatus.Reject | TaskStatus.Completed, next.Status);
        Assert.False(next.FlowInstance.IsCompleted);
        // Expects two clerk tasks on the first step: the original draft and the one created by
        // sending back.
        Assert.Equal(2, next.FlowInstance.Tasks.Count(p => p.ReceiveUser.Id == clerk.Id && p.Step == loaded.FirstStep));
    }

    [Fact]
    public void C7_Dispose_scale_closes_the_other_tasks_of_a_group_and_the_first_step_cannot_be_sent_back()
    {
        // Two handlers on the second step, with scale 50.
        Flow flow = CreateFlow(50, head, new SimpleMemberInfo(Guid.NewGuid()));
        // Save leaves the first task at Receive|Save with no next task. Executing the same task
        // again with Submit then moves it on.
        Task task = Start(flow, FlowInstanceDisposeType.Save);
        Assert.Equal(TaskStatus.Receive | TaskStatus.Save, task.Status);
        task.Execute(Context(task, clerk, FlowInstanceDisposeType.Submit));
        Task[] group = task.Nexts.Select(p => p.Next).OfType<Task>().ToArray();
        Assert.Equal(2, group.Length);
        // Both next tasks share one Group.
        Assert.Equal(group[0].Group.Id, group[1].Group.Id);
        Assert.Contains(group[0], HandcraftTaskFactory.Instance().GetTasks(head, TaskStatus.Receive));
        // group[0] is never registered, so its submit is not logged. Completion is still logged
        // through the instance's handler.
        group[0].Execute(Context(group[0], head, FlowInstanceDisposeType.Submit));
        // The sibling task is closed with the 一人处理即可 flag.
        Assert.Equal(TaskStatus.Completed | TaskStatus.一人处理即可, group[1].Status);
        Assert.True(task.FlowInstance.IsCompleted);

        Task other = Start(flow, FlowInstanceDisposeType.Save);
        // Sending back from the first step throws, and nothing is logged for it. The second
        // instance therefore adds only "started".
        Assert.Throws<InvalidOperationException>(() => other.Execute(Context(other, clerk, FlowInstanceDisposeType.Back)));
        Assert.Equal(new[] { "started 关于放假的通知", "submited to 审核/head;审核/other", "completed True", "started 关于放假的通知" }, events);
    }

    [Fact]
    public void C7_Steps_chosen_on_the_form_replace_the_handlers_of_the_next_step()
    {
        Flow flow = CreateFlow(100, head);
        SimpleMemberInfo deputy = new SimpleMemberInfo(Guid.NewGuid());
        // CreateTask is called without a factory and Register is not called, so this test checks
        // only the receive user.
        Task task = flow.CreateInstance(Guid.NewGuid()).CreateTask(flow.FirstStep);
        RuntimeContext context = Context(task, clerk, FlowInstanceDisposeType.Submit);
        // 自动步骤由其备用的手工步骤处理
        context.SelectionUnits = new List<SelectionUnit>() { new AutoSelectionUnit() { Step = flow.Steps.Last(), StandbyUnits = new[] { new HandcraftSelectionUnit() { Step = flow.Steps.Last(), Members = new[] { deputy } } } } };
        task.Execute(context);
        Assert.Equal(deputy.Id, ((Task)task.Nexts.Single().Next).ReceiveUser.Id);
    }

    [Fact]
    public void C9_Event_binder_of_a_step_is_found_and_bound_to_its_task()
    {
        Flow flow = CreateFlow(100, head);
        // 第一步使用下面的绑定类据以命名的 id
        Guid stepId = new Guid("2cbf5298-56d2-4460-8408-7b3220366965");
        using (SqlConnection connection = new SqlConnection(ConfigurationManager.ConnectionStrings["JALSALIAApplicationConnectionString"].ConnectionString))
        {
            connection.Open();
            // Changes the first step's Id and the flow's FirstStepId together, so the reloaded
            // flow points at the renamed step.
            new SqlCommand("update Basic_WfStep set Id = '" + stepId + "' where Id = '" + flow.FirstStep.Id + "'; update Basic_WfFlow set FirstStepId = '" + stepId + "' where Id = '" + flow.Id + "'", connection).ExecuteNonQuery();
        }
        // Clearing these caches makes Load read the rewritten ids from the database.
        FlowFactory.Instance().Items.Clear();
        StepBuilderFactory.Instance().Builder.Items.Clear();
        flow = FlowFactory.Instance().Load(flow.Id);
        Task task = flow.CreateInstance(Guid.NewGuid()).CreateTask(flow.FirstStep);

        EventBinder binder = EventBinderFactory.Instance().GetEventBinder(task.Step.Id);
        Assert.IsType<EventBinder_2cbf5298_56d2_4460_8408_7b3220366965>(binder);
        // A repeated lookup returns the same binder instance.
        Assert.Same(binder, EventBinderFactory.Instance().GetEventBinder(stepId));
        // A step without a matching class yields null.
        Assert.Null(EventBinderFactory.Instance().GetEventBinder(flow.Steps.Last().Id));
        binder.Bind(task);
        task.Execute(Context(task, clerk, FlowInstanceDisposeType.Submit));
        // Only the overridden handlers write to Log. "started;" and "submited" are concatenated in
        // event order.
        Assert.Equal("started;submited", EventBinder_2cbf5298_56d2_4460_8408_7b3220366965.Log);
    }
}

namespace JALSALIA.Extensions.Workflow
{
    /// <summary>
    /// 步骤 2cbf5298-56d2-4460-8408-7b3220366965 的自定义事件
    /// </summary>
    public class EventBinder_2cbf5298_56d2_4460_8408_7b3220366965 : EventBinder
    {
        /// <summary>
        /// Static, so the test reads it without a reference to the binder instance that the factory
        /// returned.
        /// </summary>
        public static string Log = string.Empty;

        protected override void OnFlowInstanceStarted(object sender, RuntimeEventArgs e) { Log += "started;"; }

        protected override void OnTaskSubmited(object sender, RuntimeEventArgs e) { Log += "submited"; }
    }
}
