using System;

namespace JALSALIA.Workflow
{
    /// <summary>
    /// 任务状态（位标志）。同义的名称取相同的值。
    /// </summary>
    [Flags]
    public enum TaskStatus
    {
        None = 0,
        /// <summary>已接收，待处理</summary>
        Receive = 1,
        Ready = Receive,
        Deliver = Receive,
        /// <summary>已保存，未提交</summary>
        Unsubbmit = 2,
        Save = Unsubbmit,
        /// <summary>已提交</summary>
        Accepted = 4,
        AlreadySubmit = Accepted,
        /// <summary>已退回</summary>
        Reject = 8,
        Return = Reject,
        /// <summary>已完成</summary>
        Completed = 16,
        FreeProcess = Completed,
        /// <summary>同组的他人已处理，本任务按处理比例关闭</summary>
        一人处理即可 = 32,
        SelfProcess = 一人处理即可,
        多数人处理即可 = 64,
        BackSubmitting = 128,
        Open = 256,
        Process = 512,
        Suspend = 1024,
        Wait = 2048
    }

    /// <summary>
    /// 流程实例完成后的删除方式。
    /// </summary>
    public enum CompleteDeletedType
    {
        NotDelete = 0,
        Delete = 1,
        Deleted = Delete,
        Immediate = Delete,
        /// <summary>按流程的设置</summary>
        SystemSetting = 2,
        ByFlow = SystemSetting,
        子流一个完成另一个也完成 = 3
    }

    public enum FlowInstanceDisposeType
    {
        None,
        Submit,
        Save,
        Back,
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

    public enum TransactorType { NormalUser, Anybody, User, Group, Attribute, OrgAttribute, StationAttribute, Dynamic, ParticipantDept, ModuleSet, CustomDynamic, ParticipantDuty, PreDept, PreDeptDuty, PreStep }
}
