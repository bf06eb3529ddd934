/*
 * Carries the inputs and current objects of one task execution, and turns part of them into a flat
 * params XML element. RuntimeEventArgs wraps a context for the Started and Completed events.
 * SelectionUnit and its subclasses describe chosen next steps, each reducing to
 * HandcraftSelectionUnit items through GetHandcraftUnits: a handcraft unit yields itself and an
 * automatic unit yields its standby units.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using JALSALIA.Common;

namespace JALSALIA.Workflow
{
    /// <summary>
    /// 任务执行时的运行上下文。
    /// </summary>
    public class RuntimeContext
    {
        public Flow CurrentFlow { get; set; }
        public Step CurrentStep { get; set; }
        public Task CurrentTask { get; set; }
        public FlowInstance CurrentFlowInstance { get; set; }
        public SimpleMemberInfo CurrentUser { get; set; }
        /// <summary>
        /// 流程实例的名称
        /// </summary>
        public string Name { get; set; }
        public CompleteDeletedType CompleteDeleted { get; set; }
        /// <summary>
        /// 选定的后续步骤及其处理人，为空时取步骤的后续步骤和处理人
        /// </summary>
        public IList<SelectionUnit> SelectionUnits { get; set; }
        /// <summary>
        /// 选定的退回步骤
        /// </summary>
        public HandcraftStep SelectionBacker { get; set; }
        public string Comment { get; set; }
        public bool HasSign { get; set; }
        public string Content { get; set; }
        public string App { get; set; }
        public string AppParameters { get; set; }
        public string ConditionParameters { get; set; }
        public XElement FormParams { get; set; }
        public FlowInstanceDisposeType DisposeType { get; set; }

        private static XElement Param(string Name, object Value)
        {
            // Null becomes empty element text; other values use ToString, so an enum is written by
            // name and a Guid in its hyphenated form.
            return new XElement("param", new XAttribute("name", Name), Value != null ? Value.ToString() : string.Empty);
        }

        /// <summary>
        /// 运行上下文的参数 XML，交给步骤的事件地址
        /// </summary>
        public XElement ToXElement()
        {
            // Ten params are written, and App, AppParameters, ConditionParameters, FormParams,
            // CompleteDeleted, SelectionUnits and SelectionBacker are left out. The (object) casts
            // let a Guid and null share one conditional. With HasSign true and no current task,
            // the output holds <param name="hassign">1</param> and an empty currenttask param.
            return new XElement("params",
                Param("currentflow", CurrentFlow != null ? (object)CurrentFlow.Id : null),
                Param("currentstep", CurrentStep != null ? (object)CurrentStep.Id : null),
                Param("currentflowinstance", CurrentFlowInstance != null ? (object)CurrentFlowInstance.Id : null),
                Param("currenttask", CurrentTask != null ? (object)CurrentTask.Id : null),
                Param("currentuser", CurrentUser != null ? (object)CurrentUser.Id : null),
                Param("name", Name),
                Param("disposetype", DisposeType),
                Param("comment", Comment),
                Param("content", Content),
                Param("hassign", HasSign ? "1" : "0"));
        }
    }

    public class RuntimeEventArgs : EventArgs
    {
        public RuntimeEventArgs(RuntimeContext Context)
        {
            this.Context = Context;
        }

        public RuntimeContext Context { get; private set; }
    }

    /// <summary>
    /// 选定的后续步骤。
    /// </summary>
    public abstract class SelectionUnit
    {
        public Step Step { get; set; }

        /// <summary>
        /// 为之创建任务的手工步骤和人员
        /// </summary>
        internal abstract IEnumerable<HandcraftSelectionUnit> GetHandcraftUnits();
    }

    public class HandcraftSelectionUnit : SelectionUnit
    {
        public int DisposeTimeSpan { get; set; }
        public IEnumerable<SimpleMemberInfo> Members { get; set; }

        internal override IEnumerable<HandcraftSelectionUnit> GetHandcraftUnits()
        {
            // Wraps itself in a one-element array.
            return new HandcraftSelectionUnit[] { this };
        }
    }

    /// <summary>
    /// 自动步骤：由它的备选手工步骤处理。
    /// </summary>
    public class AutoSelectionUnit : SelectionUnit
    {
        public IEnumerable<HandcraftSelectionUnit> StandbyUnits { get; set; }

        internal override IEnumerable<HandcraftSelectionUnit> GetHandcraftUnits()
        {
            // Returned as is, so when StandbyUnits is null the result is null rather than an empty
            // sequence.
            return StandbyUnits;
        }
    }

    /// <summary>
    /// 流程引用步骤：由它的备选手工步骤处理；引用流程中的备选步骤随之传递。
    /// </summary>
    public class FlowReferenceSelectionUnit : AutoSelectionUnit
    {
        /// <summary>
        /// GetHandcraftUnits is inherited, so only StandbyUnits are returned; ReferenceStandbyUnits
        /// is not part of that result.
        /// </summary>
        public IEnumerable<HandcraftSelectionUnit> ReferenceStandbyUnits { get; set; }
    }
}
