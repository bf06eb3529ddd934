using System.Web;
using JALSALIA.Workflow;

namespace JALSALIA.Extensions.Workflow
{
    /// <summary>
    /// 事件绑定的抽象类. 该类用于承载各种事件绑定信息.
    /// </summary>
    public abstract class EventBinder
    {
        /// <summary>
        /// 为指定版本流程的任务实例绑定自定义事件
        /// </summary>
        /// <param name="thisTask">待绑定的任务实例</param>
        public virtual void Bind(Task thisTask)
        {
            //流程实例的启动事件
            thisTask.FlowInstance.Started -= OnFlowInstanceStarted;
            // Each handler is removed before it is added. Calling Bind again with the same binder
            // leaves one subscription per event instead of invoking the handler twice. Removing a
            // handler that is not subscribed does nothing.
            thisTask.FlowInstance.Started += OnFlowInstanceStarted;
            //流程实例的结束事件
            thisTask.FlowInstance.Completed -= OnFlowInstanceCompleted;
            // Started and Completed belong to the flow instance, not the task. Binding several
            // tasks of one instance with the same binder still gives one handler. A different
            // binder object adds its own handler, because removal only matches this instance's
            // delegates.
            thisTask.FlowInstance.Completed += OnFlowInstanceCompleted;
            //回退前事件
            thisTask.Backing -= OnTaskBacking;
            // All handlers are subscribed even though the base versions are empty. A subclass
            // overrides only the events it needs, and the rest run as no-ops.
            thisTask.Backing += OnTaskBacking;
            //回退后事件
            thisTask.Backed -= OnTaskBacked;
            thisTask.Backed += OnTaskBacked;
            //保存前事件
            thisTask.Saving -= OnTaskSaving;
            thisTask.Saving += OnTaskSaving;
            //保存后事件
            thisTask.Saved -= OnTaskSaved;
            thisTask.Saved += OnTaskSaved;
            //提交前事件
            thisTask.Submitting -= OnTaskSubmitting;
            thisTask.Submitting += OnTaskSubmitting;
            //提交后事件
            thisTask.Submited -= OnTaskSubmited;
            thisTask.Submited += OnTaskSubmited;
            //回收前事件
            thisTask.CallBacking -= OnTaskCallBacking;
            thisTask.CallBacking += OnTaskCallBacking;
            //回收后事件
            thisTask.CallBacked -= OnTaskCallBacked;
            thisTask.CallBacked += OnTaskCallBacked;
        }
        /// <summary>
        /// 流程实例被启动后出发的事件
        /// </summary>
        /// <param name="sender">事件的触发源</param>
        /// <param name="e">事件的运行上下文</param>
        protected virtual void OnFlowInstanceStarted(object sender, RuntimeEventArgs e)
        {
        }
        /// <summary>
        /// 流程实例执行完成时触发的事件
        /// </summary>
        /// <param name="sender">事件的触发源</param>
        /// <param name="e">事件的运行上下文</param>
        protected virtual void OnFlowInstanceCompleted(object sender, RuntimeEventArgs e)
        {
        }
        /// <summary>
        /// 保存任务前触发的事件
        /// </summary>
        /// <param name="sender">事件的触发源</param>
        /// <param name="e">事件的运行上下文</param>
        protected virtual void OnTaskSaving(object sender, RuntimeEventArgs e)
        {
        }
        /// <summary>
        /// 保存任务后触发的事件
        /// </summary>
        /// <param name="sender">事件的触发源</param>
        /// <param name="e">事件的运行上下文</param>
        protected virtual void OnTaskSaved(object sender, RuntimeEventArgs e)
        {
        }
        /// <summary>
        /// 任务执行回退操作前的事件
        /// </summary>
        /// <param name="sender">事件的触发源</param>
        /// <param name="e">事件的运行上下文</param>
        protected virtual void OnTaskBacking(object sender, RuntimeEventArgs e)
        {
        }
        /// <summary>
        /// 任务执行回退操作后的事件
        /// </summary>
        /// <param name="sender">事件的触发源</param>
        /// <param name="e">事件的运行上下文</param>
        protected virtual void OnTaskBacked(object sender, RuntimeEventArgs e)
        {
        }
        /// <summary>
        /// 任务执行强制回退操作前的事件
        /// </summary>
        /// <param name="sender">事件的触发源</param>
        /// <param name="e">事件的运行上下文</param>
        protected virtual void OnTaskForceBacking(object sender, RuntimeEventArgs e)
        {
        }
        /// <summary>
        /// 任务执行强制回退操作后的事件
        /// </summary>
        /// <param name="sender">事件的触发源</param>
        /// <param name="e">事件的运行上下文</param>
        protected virtual void OnTaskForceBacked(object sender, RuntimeEventArgs e)
        {
        }
        /// <summary>
        /// 任务提交前触发的事件
        /// </summary>
        /// <param name="sender">事件的触发源</param>
        /// <param name="e">事件的运行上下文</param>
        protected virtual void OnTaskSubmitting(object sender, RuntimeEventArgs e)
        {
        }
        /// <summary>
        /// 任务提交后触发的事件
        /// </summary>
        /// <param name="sender">事件的触发源</param>
        /// <param name="e">事件的运行上下文</param>
        protected virtual void OnTaskSubmited(object sender, RuntimeEventArgs e)
        {
        }
        /// <summary>
        /// 任务回收前触发的事件
        /// </summary>
        /// <param name="sender">事件的触发源</param>
        /// <param name="e">事件的运行上下文</param>
        protected virtual void OnTaskCallBacking(object sender, RuntimeEventArgs e)
        {
        }
        /// <summary>
        /// 任务回收后触发的事件
        /// </summary>
        /// <param name="sender">事件的触发源</param>
        /// <param name="e">事件的运行上下文</param>
        protected virtual void OnTaskCallBacked(object sender, RuntimeEventArgs e)
        {
        }
    }
}
