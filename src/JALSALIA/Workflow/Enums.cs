/*
 * Declares the workflow enumerations. TaskStatus is a flag set whose base values are distinct
 * powers of two, with synonym names sharing those values; the other enums are plain value lists,
 * several of which give one value more than one name.
 */
using System;

namespace JALSALIA.Workflow
{
    /// <summary>
    /// 任务状态（位标志）。各文件所用的同义名称取相同的值。
    /// </summary>
    [Flags]
    public enum TaskStatus
    {
        /// <summary>
        /// Because synonyms share a value, ToString or Enum.GetName returns just one of the names
        /// for it, and comparing against any of the synonyms behaves the same.
        /// </summary>
        None = 0,
        /// <summary>
        /// Flags combine with |: Receive | Open is 1 + 256 = 257, and HasFlag(TaskStatus.Receive)
        /// on it is true.
        /// </summary>
        Receive = 1, Ready = Receive, Deliver = Receive,            //已接收，待处理
        Unsubbmit = 2, Save = Unsubbmit,                             //已保存，未提交
        Accepted = 4, AlreadySubmit = Accepted,                      //已提交
        Reject = 8, Return = Reject,                                 //已退回
        Completed = 16, FreeProcess = Completed,                     //已完成
        一人处理即可 = 32, SelfProcess = 一人处理即可,                //同组的他人已处理，本任务按处理比例关闭
        多数人处理即可 = 64,
        BackSubmitting = 128,
        Open = 256,
        Process = 512,
        Suspend = 1024,
        Wait = 2048
    }

    /// <summary>
    /// 流程实例完成后的删除方式：不删除、删除、按流程的设置。
    /// </summary>
    public enum CompleteDeletedType
    {
        NotDelete = 0,
        /// <summary>
        /// Delete, Deleted and Immediate are all 1, so parsing any of these names gives the same
        /// value.
        /// </summary>
        Delete = 1, Deleted = Delete, Immediate = Delete,
        SystemSetting = 2, ByFlow = SystemSetting,
        子流一个完成另一个也完成 = 3
    }

    public enum FlowInstanceDisposeType
    {
        None,
        Submit,
        Save,
        Back,
        /// <summary>
        /// Reject takes Back's value 3, from the implicit numbering None 0, Submit 1, Save 2, Back
        /// 3.
        /// </summary>
        Reject = Back
    }

    public enum ArchiveType
    {
        Unknown = -1,
        None = 0,
        Archive = 1,
        Establish = 2
    }

    public enum FlowStatusType { Debug }

    public enum AwayType { None }

    public enum BackDisposeType { None, Fixed }

    public enum BackPolicyType { None }

    public enum DisposePolicyType { None }

    public enum HistoryType { None }

    public enum OvertimeWarningType { None }

    public enum RuntimeSelectionType { Simple }

    public enum SignType { None }

    /// <summary>
    /// The values run from 0 to 14 in declaration order, so inserting a name in the middle would
    /// renumber every later name and change what any stored integer means.
    /// </summary>
    public enum TransactorType { NormalUser, Anybody, User, Group, Attribute, OrgAttribute, StationAttribute, Dynamic, ParticipantDept, ModuleSet, CustomDynamic, ParticipantDuty, PreDept, PreDeptDuty, PreStep }
}
