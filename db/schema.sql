-- 应用数据库的结构（SQL Server，T-SQL），及新站点所需的初始数据。
-- 各部分在下面各自的段中添加其表。

-- 首次提交的数据类的表
CREATE TABLE [dbo].[App_Info_ModifyLog] (
    [InfoID] UniqueIdentifier NOT NULL,
    [UserID] UniqueIdentifier NOT NULL,
    [ModifiedDate] DateTime NOT NULL,
    [ModifiedPersonName] VarChar(50) NOT NULL,
    PRIMARY KEY ([InfoID], [UserID], [ModifiedDate])
)
GO
CREATE TABLE [dbo].[App_Info_Purview] (
    [InfoID] UniqueIdentifier NOT NULL,
    [MemberID] UniqueIdentifier NOT NULL,
    PRIMARY KEY ([InfoID], [MemberID])
)
GO
CREATE TABLE [dbo].[Basic_Process] (
    [f1] UniqueIdentifier NOT NULL,
    [f2] VarChar(1000) NOT NULL,
    [f3] UniqueIdentifier NOT NULL,
    [f4] UniqueIdentifier NOT NULL,
    [f5] UniqueIdentifier NOT NULL,
    [f6] UniqueIdentifier NOT NULL,
    [f7] VarChar(1000) NOT NULL,
    [f8] VarChar(1000) NOT NULL,
    [f9] VarChar(1000) NOT NULL,
    [f10] VarChar(8000) NOT NULL,
    [f11] VarChar(1000) NOT NULL,
    [f12] VarChar(1000) NOT NULL,
    [f13] DateTime NULL,
    [f14] VarChar(1000) NOT NULL,
    [f15] VarChar(1000) NOT NULL,
    [f16] DateTime NULL,
    [f17] VarChar(1000) NOT NULL,
    [f18] DateTime NULL,
    [f19] Int NULL,
    [f20] Int NULL,
    [f21] Int NULL,
    [f22] VarChar(1000) NOT NULL,
    [f23] DateTime NULL,
    [f24] VarChar(1000) NOT NULL,
    [f25] VarChar(1000) NOT NULL,
    [f26] Bit NULL,
    [f27] VarBinary(MAX) NOT NULL
)
GO
CREATE TABLE [dbo].[flow_audt_item] (
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ownerId] Int NOT NULL,
    [parentId] Int NOT NULL,
    [flowId] UniqueIdentifier NOT NULL,
    [itemId] UniqueIdentifier NOT NULL,
    [itemName] VarChar(8000) NOT NULL,
    [type] Int NOT NULL,
    [title] VarChar(8000) NOT NULL,
    [number] VarChar(8000) NOT NULL,
    [password] VarChar(8000) NOT NULL,
    [createTime] DateTime NOT NULL,
    [receiveDept] VarChar(8000) NOT NULL,
    [receiveUser] VarChar(8000) NOT NULL,
    [applyDept] VarChar(8000) NULL,
    [contactUser] VarChar(8000) NULL,
    [certType] VarChar(8000) NULL,
    [certNumber] VarChar(8000) NULL,
    [address] VarChar(8000) NULL,
    [tel] VarChar(8000) NULL,
    [fax] VarChar(8000) NULL,
    [email] VarChar(8000) NULL,
    [status] VarChar(100) NOT NULL,
    [timeStatus] Int NOT NULL,
    [startTime] DateTime NOT NULL,
    [usedDayCount] Decimal(18,2) NOT NULL,
    [enterTime] DateTime NOT NULL,
    [endTime] DateTime NULL,
    [thingType] VarChar(8000) NULL,
    [thingCount] Int NOT NULL,
    [dayCount] Int NOT NULL,
    [aheadDayCount] Int NOT NULL,
    [price] Money NOT NULL,
    [planTotalPrice] NChar(10) NOT NULL,
    [totalPrice] Money NOT NULL,
    [reference] VarChar(8000) NOT NULL,
    [condition] VarChar(8000) NOT NULL,
    [provideData] VarChar(8000) NOT NULL,
    [auditingProcess] VarChar(8000) NOT NULL,
    [other] VarChar(8000) NOT NULL,
    [accessories] VarChar(8000) NULL,
    [results] VarChar(8000) NULL,
    [comment] VarChar(8000) NULL,
    [flowComment] VarChar(8000) NULL,
    [bill1] VarChar(8000) NULL,
    [bill2] VarChar(8000) NULL,
    [bill3] VarChar(8000) NULL,
    [bill4] VarChar(8000) NULL,
    [bill5] VarChar(8000) NULL,
    [windowPhone] VarChar(8000) NULL,
    [Flow_Completed] Int NULL,
    [Flow_CompleteDateTime] DateTime NULL,
    [yellowDateTime] DateTime NOT NULL,
    [yellowCompl] Int NOT NULL,
    [redDateTime] DateTime NOT NULL,
    [redCompl] Int NOT NULL
)
GO
CREATE TABLE [dbo].[flow_audt_process] (
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [itemInsId] Int NOT NULL,
    [stepId] UniqueIdentifier NOT NULL,
    [stepName] VarChar(8000) NOT NULL,
    [receiveUser] VarChar(50) NOT NULL,
    [receiveUserName] VarChar(100) NOT NULL,
    [receiveDept] VarChar(50) NOT NULL,
    [receiveDeptName] VarChar(100) NOT NULL,
    [dayCount] Decimal(18,2) NOT NULL,
    [aheadDayCount] Decimal(18,2) NOT NULL,
    [usedDayCount] Decimal(18,2) NOT NULL,
    [enterTime] DateTime NOT NULL,
    [needEndTime] DateTime NULL,
    [endTime] DateTime NULL,
    [timeStatus] Int NOT NULL,
    [result] VarChar(8000) NOT NULL,
    [comment] VarChar(8000) NOT NULL,
    [aheadDateTime] DateTime NOT NULL,
    [aheadCmpl] Int NOT NULL,
    [yellowDateTime] DateTime NOT NULL,
    [yellowCompl] Int NOT NULL,
    [redDateTime] DateTime NOT NULL,
    [redCompl] Int NOT NULL
)
GO
CREATE TABLE [dbo].[audt_item] (
    [id] UniqueIdentifier NOT NULL,
    [deptId] UniqueIdentifier NOT NULL,
    [number] VarChar(8000) NOT NULL,
    [name] VarChar(8000) NOT NULL,
    [type] VarChar(8000) NOT NULL,
    [createTime] DateTime NOT NULL,
    [status] Int NOT NULL,
    [dayCount] Int NOT NULL,
    [aheadDayCount] Int NOT NULL,
    [reference] VarChar(8000) NULL,
    [condition] VarChar(8000) NULL,
    [provideData] VarChar(8000) NULL,
    [auditingProcess] VarChar(8000) NULL,
    [leaderId] VarChar(8000) NULL,
    [leaderName] VarChar(8000) NULL,
    [other] VarChar(8000) NULL,
    [comment] VarChar(8000) NULL,
    [windowPhone] VarChar(8000) NULL,
    PRIMARY KEY ([id])
)
GO
CREATE TABLE [dbo].[flow_audt_watch] (
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [number] VarChar(100) NOT NULL,
    [itemInsId] Int NULL,
    [type] VarChar(100) NOT NULL,
    [feeInsId] Int NULL,
    [deptId] VarChar(100) NOT NULL,
    [userId] VarChar(100) NULL,
    [createTime] DateTime NOT NULL,
    [reference] VarChar(8000) NULL,
    [content] VarChar(8000) NULL,
    [comment] VarChar(8000) NULL
)
GO
CREATE TABLE [dbo].[App_Member_User] (
    [ID] UniqueIdentifier NOT NULL,
    [UserCode] VarChar(50) NOT NULL,
    [Sex] UniqueIdentifier NOT NULL,
    [Nation] UniqueIdentifier NOT NULL,
    [Native] VarChar(50) NOT NULL,
    [Marry] UniqueIdentifier NOT NULL,
    [Birthday] DateTime NOT NULL,
    [Educate] UniqueIdentifier NOT NULL,
    [Clan] UniqueIdentifier NOT NULL,
    [CardCode] VarChar(50) NOT NULL,
    [Speciality] VarChar(500) NOT NULL,
    [School] VarChar(500) NOT NULL,
    [ClassDay] DateTime NOT NULL,
    [Study] VarChar(200) NOT NULL,
    [Language] VarChar(500) NOT NULL,
    [FirstWorkDate] DateTime NOT NULL,
    [Boffin] UniqueIdentifier NOT NULL,
    [UserCard] VarChar(50) NOT NULL,
    [EnterDate] DateTime NOT NULL,
    [EnterMode] UniqueIdentifier NOT NULL,
    [UserType] UniqueIdentifier NOT NULL,
    [BasicPay] Money NOT NULL,
    [LevelPay] UniqueIdentifier NOT NULL,
    [Accounts] VarChar(100) NOT NULL,
    [StayStartDate] DateTime NOT NULL,
    [StayEndDate] DateTime NOT NULL,
    [EMail] VarChar(100) NOT NULL,
    [Tel] VarChar(50) NOT NULL,
    [MoveTel] VarChar(50) NOT NULL,
    [CardAddress] VarChar(500) NOT NULL,
    [CardZip] VarChar(50) NOT NULL,
    [InhabitAddress] VarChar(500) NOT NULL,
    [InhabitZip] VarChar(50) NOT NULL,
    [Intro] VarChar(MAX) NOT NULL,
    [Photo] Image NULL,
    PRIMARY KEY ([ID])
)
GO
CREATE TABLE [dbo].[APP_SMS_BadOutBox] (
    [ID] UniqueIdentifier NOT NULL,
    [Sender] UniqueIdentifier NOT NULL,
    [Receiver] UniqueIdentifier NOT NULL,
    [ReceiverTel] VarChar(100) NOT NULL,
    [Content] VarChar(MAX) NOT NULL,
    [Return] Int NOT NULL,
    [TaskDescribe] VarChar(500) NOT NULL,
    [CompleteDate] DateTime NOT NULL,
    PRIMARY KEY ([ID])
)
GO
CREATE TABLE [dbo].[APP_SMS_Task] (
    [ID] VarChar(15) NOT NULL,
    [Type] VarChar(50) NOT NULL,
    [Parameter] VarChar(MAX) NOT NULL,
    [DisabledDate] DateTime NOT NULL,
    [Describe] VarChar(500) NOT NULL,
    PRIMARY KEY ([ID])
)
GO
CREATE TABLE [dbo].[APP_SMS_InBox] (
    [ID] UniqueIdentifier NOT NULL,
    [Sender] UniqueIdentifier NOT NULL,
    [SenderTel] VarChar(100) NOT NULL,
    [Receiver] UniqueIdentifier NOT NULL,
    [Content] VarChar(MAX) NOT NULL,
    [ReceivDate] DateTime NOT NULL,
    [TaskDescribe] VarChar(500) NOT NULL,
    [TaskState] Bit NOT NULL,
    PRIMARY KEY ([ID])
)
GO
CREATE TABLE [dbo].[APP_SMS_OutBox] (
    [ID] UniqueIdentifier NOT NULL,
    [Sender] UniqueIdentifier NOT NULL,
    [Receiver] UniqueIdentifier NOT NULL,
    [ReceiverTel] VarChar(100) NOT NULL,
    [Content] VarChar(MAX) NOT NULL,
    [TaskID] VarChar(15) NOT NULL,
    [CreateDate] DateTime NOT NULL,
    [SendDate] DateTime NOT NULL,
    [Code] VarChar(200) NOT NULL,
    PRIMARY KEY ([ID])
)
GO
CREATE TABLE [dbo].[APP_SMS_SendedOutBox] (
    [ID] UniqueIdentifier NOT NULL,
    [Sender] UniqueIdentifier NOT NULL,
    [Receiver] UniqueIdentifier NOT NULL,
    [ReceiverTel] VarChar(100) NOT NULL,
    [Content] VarChar(MAX) NOT NULL,
    [TaskDescribe] VarChar(500) NOT NULL,
    [CompleteDate] DateTime NOT NULL,
    [SplitCount] Int NOT NULL,
    PRIMARY KEY ([ID])
)
GO
CREATE TABLE [dbo].[App_Plan_Cycle] (
    [id] UniqueIdentifier NOT NULL,
    [previous_cycle] UniqueIdentifier NOT NULL,
    [start_datetime] DateTime NOT NULL,
    [end_datetime] DateTime NOT NULL,
    PRIMARY KEY ([id])
)
GO
CREATE TABLE [dbo].[App_Plan_Cycle_Dispose_Member] (
    [id] UniqueIdentifier NOT NULL,
    [cycle_task_id] VarChar(1000) NOT NULL,
    [member] VarChar(1000) NOT NULL,
    [work_scale] Float NOT NULL,
    [complete_scale] Float NOT NULL,
    [accessories] VarChar(1000) NOT NULL,
    [content] VarChar(1000) NOT NULL,
    [memo] VarChar(1000) NOT NULL,
    [auditing] VarChar(1000) NOT NULL,
    [examine] VarChar(1000) NOT NULL,
    PRIMARY KEY ([id])
)
GO
CREATE TABLE [dbo].[App_Plan_Cycle_Task] (
    [id] UniqueIdentifier NOT NULL,
    [name] VarChar(1000) NOT NULL,
    [task_id] VarChar(1000) NOT NULL,
    [cycle_id] VarChar(1000) NOT NULL,
    [start_scale] Float NOT NULL,
    [end_scale] Float NOT NULL,
    [content] VarChar(1000) NOT NULL,
    [memo] VarChar(1000) NOT NULL,
    [auditing] VarChar(1000) NOT NULL,
    [examine] VarChar(1000) NOT NULL,
    [status] Int NOT NULL,
    [accessories] VarChar(1000) NOT NULL,
    PRIMARY KEY ([id])
)
GO
CREATE TABLE [dbo].[App_Plan_Dispose_Member] (
    [id] UniqueIdentifier NOT NULL,
    [task_id] UniqueIdentifier NOT NULL,
    [member] VarChar(1000) NOT NULL,
    [work_scale] Float NOT NULL,
    [content] VarChar(1000) NOT NULL,
    [memo] VarChar(1000) NOT NULL,
    PRIMARY KEY ([id])
)
GO
CREATE TABLE [dbo].[App_Head_ShowSettion] (
    [Location] Int NOT NULL,
    [Taxis] Int NOT NULL,
    [Source] VarChar(500) NOT NULL,
    [Amount] Int NOT NULL,
    [Parameter] VarChar(1000) NOT NULL,
    PRIMARY KEY ([Location], [Taxis])
)
GO
CREATE TABLE [dbo].[App_Plan_Relationship] (
    [task_id] UniqueIdentifier NOT NULL,
    [previous_task_id] UniqueIdentifier NOT NULL,
    [fire_scale] Float NOT NULL,
    [delay] Int NOT NULL,
    PRIMARY KEY ([task_id], [previous_task_id])
)
GO
CREATE TABLE [dbo].[App_Plan_Task] (
    [id] UniqueIdentifier NOT NULL,
    [parent_task_id] UniqueIdentifier NOT NULL,
    [name] VarChar(1000) NOT NULL,
    [content] VarChar(1000) NOT NULL,
    [force] Bit NOT NULL,
    [create_datetime] DateTime NOT NULL,
    [start_datetime] DateTime NOT NULL,
    [start_fact_datetime] DateTime NULL,
    [start_event] VarChar(8000) NOT NULL,
    [end_datetime] DateTime NOT NULL,
    [end_fact_datetime] DateTime NULL,
    [end_event] VarChar(8000) NOT NULL,
    [worktime] Float NOT NULL,
    [manage_members] VarChar(1000) NOT NULL,
    [view_members] VarChar(1000) NOT NULL,
    [accessories] VarChar(1000) NOT NULL,
    [memo] VarChar(1000) NOT NULL,
    [start_scale] Float NOT NULL,
    [end_scale] Float NOT NULL,
    [cycle_content] VarChar(1000) NOT NULL,
    PRIMARY KEY ([id])
)
GO
CREATE TABLE [dbo].[App_Plan_Temp_Dispose_Member] (
    [id] UniqueIdentifier NOT NULL,
    [task_id] UniqueIdentifier NOT NULL,
    [member] VarChar(1000) NOT NULL,
    [work_scale] Float NOT NULL,
    [complete_scale] Float NOT NULL,
    [accessories] VarChar(1000) NOT NULL,
    [content] VarChar(1000) NOT NULL,
    [memo] VarChar(1000) NOT NULL,
    [auditing] VarChar(1000) NOT NULL,
    [examine] VarChar(1000) NOT NULL,
    PRIMARY KEY ([id])
)
GO
CREATE TABLE [dbo].[App_Plan_Temp_Task] (
    [id] UniqueIdentifier NOT NULL,
    [name] VarChar(1000) NOT NULL,
    [content] VarChar(1000) NOT NULL,
    [create_datetime] DateTime NOT NULL,
    [start_datetime] DateTime NOT NULL,
    [end_datetime] DateTime NOT NULL,
    [worktime] Float NOT NULL,
    [accessories] VarChar(1000) NOT NULL,
    [memo] VarChar(1000) NOT NULL,
    [auditing] VarChar(1000) NOT NULL,
    [examine] VarChar(1000) NOT NULL,
    [flow_completed] Int NOT NULL,
    [flow_completedatetime] DateTime NULL,
    PRIMARY KEY ([id])
)
GO
CREATE TABLE [dbo].[App_Report_DataSet] (
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [p_id] Int NOT NULL,
    [name] VarChar(1000) NULL,
    [type] Int NULL,
    [conn] VarChar(100) NULL,
    [sql_str] VarChar(2000) NULL,
    [cus_prog] Text NULL,
    [return_variable] VarChar(100) NULL
)
GO
CREATE TABLE [dbo].[App_Report_Main] (
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [name] VarChar(1000) NOT NULL,
    [creator] VarChar(50) NOT NULL,
    [create_datetime] DateTime NOT NULL,
    [excel] Image NULL
)
GO
CREATE TABLE [dbo].[App_Report_Table] (
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [p_id] Int NOT NULL,
    [table_name] VarChar(100) NULL,
    [fields] VarChar(1000) NULL,
    [relation] VarChar(1000) NULL,
    [orderby] VarChar(1000) NULL,
    [f_orderby] VarChar(1000) NULL
)
GO
CREATE TABLE [dbo].[Basic_Shortcut] (
    [SID] UniqueIdentifier NOT NULL,
    [UserID] UniqueIdentifier NOT NULL,
    [AppID] UniqueIdentifier NOT NULL,
    [Name] VarChar(50) NOT NULL,
    [Icon] VarChar(2000) NOT NULL,
    [Order] Int NOT NULL,
    PRIMARY KEY ([SID])
)
GO
CREATE TABLE [dbo].[Basic_ShortcutTemplate] (
    [TID] UniqueIdentifier NOT NULL,
    [TName] VarChar(50) NOT NULL,
    [SAppID] UniqueIdentifier NOT NULL,
    [SName] VarChar(50) NOT NULL,
    [SICON] VarChar(2000) NOT NULL,
    [SOrder] Int NOT NULL,
    PRIMARY KEY ([TID])
)
GO
CREATE TABLE [dbo].[Basic_ApplicationTemplate] (
    [TID] UniqueIdentifier NOT NULL,
    [TName] VarChar(50) NOT NULL,
    [AppID] UniqueIdentifier NOT NULL,
    PRIMARY KEY ([TID])
)
GO
CREATE TABLE [dbo].[Basic_AppTemplateLibrary] (
    [AppID] UniqueIdentifier NOT NULL,
    [DeptID] VarChar(MAX) NOT NULL,
    [Title] VarChar(255) NOT NULL,
    [Parameter] VarChar(2000) NOT NULL,
    [OpenMode] VarChar(255) NOT NULL,
    [IP] VarChar(255) NOT NULL,
    [StyleID] UniqueIdentifier NOT NULL,
    [Icon] VarBinary(MAX) NULL,
    [Index] Int NOT NULL,
    PRIMARY KEY ([AppID])
)
GO
CREATE TABLE [dbo].[App_Info_Directory] (
    [ID] UniqueIdentifier NOT NULL,
    [ParentID] VarChar(MAX) NOT NULL,
    [Title] VarChar(500) NOT NULL,
    [Code] VarChar(100) NOT NULL,
    [ChildDirAppend] VarChar(MAX) NOT NULL,
    [DirManage] VarChar(MAX) NOT NULL,
    [DirRead] VarChar(MAX) NOT NULL,
    [DocRelease] VarChar(MAX) NOT NULL,
    [Taxis] Int NOT NULL,
    PRIMARY KEY ([ID])
)
GO
CREATE TABLE [dbo].[App_Info_ReadLog] (
    [InfoID] UniqueIdentifier NOT NULL,
    [UserID] UniqueIdentifier NOT NULL,
    [ReadDate] DateTime NOT NULL,
    [ReadPersonName] VarChar(50) NOT NULL,
    PRIMARY KEY ([InfoID], [UserID], [ReadDate])
)
GO
CREATE TABLE [dbo].[App_Info_Document] (
    [ID] UniqueIdentifier NOT NULL,
    [DirID] UniqueIdentifier NOT NULL,
    [Title] VarChar(500) NOT NULL,
    [Content] Text NOT NULL,
    [author] VarChar(100) NOT NULL,
    [promulgator] UniqueIdentifier NOT NULL,
    [Index] VarChar(500) NOT NULL,
    [PDate] DateTime NOT NULL,
    [DisabledDate] DateTime NOT NULL,
    [Source] VarChar(500) NOT NULL,
    [SaveLocus] VarChar(500) NOT NULL,
    [promulgatorName] VarChar(50) NOT NULL,
    [ContentText] Text NOT NULL,
    [TextType] VarChar(50) NOT NULL,
    PRIMARY KEY ([ID])
)
GO
CREATE TABLE [dbo].[Basic_JobSchedulers] (
    [Code] VarChar(200) NOT NULL,
    [Name] VarChar(200) NOT NULL,
    [PreviousFireTime] DateTime NULL,
    [JobType] VarChar(200) NOT NULL,
    [JobParamater] VarChar(MAX) NOT NULL,
    [TriggerType] VarChar(200) NOT NULL,
    [TriggerParamater] VarChar(MAX) NOT NULL,
    [Valid] Bit NOT NULL,
    PRIMARY KEY ([Code])
)
GO
CREATE TABLE [dbo].[InBox] (
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [mbno] NVarChar(50) NULL,
    [Msg] NVarChar(200) NULL,
    [Arrivedate] NVarChar(50) NULL,
    [ArriveTime] NVarChar(50) NULL,
    [CommPort] NVarChar(50) NULL
)
GO
CREATE TABLE [dbo].[badoutbox] (
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ExpressLevel] Int NULL,
    [SN] NVarChar(50) NULL,
    [username] NVarChar(50) NULL,
    [mbno] NVarChar(50) NULL,
    [Msg] NVarChar(200) NULL,
    [senddate] NVarChar(50) NULL,
    [SendTime] NVarChar(50) NULL,
    [smstype] NVarChar(10) NULL,
    [CommPort] NVarChar(50) NULL
)
GO
CREATE TABLE [dbo].[App_RecentContact] (
    [GroupID] UniqueIdentifier NOT NULL,
    [MemberID] UniqueIdentifier NOT NULL,
    [ContactID] UniqueIdentifier NOT NULL,
    [ContactName] VarChar(8000) NOT NULL,
    [CityCode] VarChar(8000) NOT NULL,
    [ContactDate] DateTime NOT NULL,
    PRIMARY KEY ([MemberID], [ContactID])
)
GO
CREATE TABLE [dbo].[App_RecentContact_Group] (
    [ID] UniqueIdentifier NOT NULL,
    [Name] VarChar(8000) NOT NULL,
    [MemberID] UniqueIdentifier NOT NULL,
    PRIMARY KEY ([ID])
)
GO

-- JALSALIA 服务：事件日志、数据字典、程序库、工作日历
CREATE TABLE [dbo].[JALSALIA_EventLog] (
    [ID] uniqueidentifier NOT NULL PRIMARY KEY,
    [UserName] nvarchar(50) NOT NULL,
    [Title] nvarchar(100) NOT NULL,
    [Computer] nvarchar(50) NOT NULL,
    [Data] nvarchar(max) NOT NULL,
    [Opcode] nvarchar(50) NOT NULL,
    [Level] int NOT NULL,
    [TimeCreated] datetime NOT NULL
);
CREATE TABLE [dbo].[JALSALIA_Dictionary] (
    [ID] uniqueidentifier NOT NULL PRIMARY KEY,
    [ParentID] uniqueidentifier NULL,
    [Code] nvarchar(50) NOT NULL,
    [Title] nvarchar(100) NOT NULL,
    [Value] nvarchar(200) NOT NULL,
    [Sort] int NOT NULL DEFAULT 0
);
CREATE TABLE [dbo].[JALSALIA_Program] (
    [ID] uniqueidentifier NOT NULL PRIMARY KEY,
    [Code] nvarchar(100) NULL,
    [Title] nvarchar(100) NULL,
    [Explain] nvarchar(500) NULL,
    [URL] nvarchar(500) NULL,
    [Sort] nvarchar(50) NULL,
    [FlowSort] nvarchar(50) NULL,
    [ProgramSort] nvarchar(50) NULL,
    [Manager] nvarchar(max) NULL
);
CREATE TABLE [dbo].[JALSALIA_Calendar] (
    [ID] uniqueidentifier NOT NULL PRIMARY KEY,
    [HoliDay] nvarchar(20) NOT NULL,
    [WorkTime] nvarchar(200) NOT NULL,
    [Days] nvarchar(max) NULL
);
-- MemberID 00000000-0000-0000-0000-000000000000 对应默认日历
CREATE TABLE [dbo].[JALSALIA_CalendarMap] (
    [MemberID] uniqueidentifier NOT NULL PRIMARY KEY,
    [CalendarID] uniqueidentifier NOT NULL
);
INSERT INTO [dbo].[JALSALIA_Calendar] ([ID], [HoliDay], [WorkTime], [Days]) VALUES ('6c0e2c1a-5b1d-4f3e-9a57-1d2b3c4d5e6f', '5,6', '08:30-12:00,13:30-17:30', '<days />');
INSERT INTO [dbo].[JALSALIA_CalendarMap] ([MemberID], [CalendarID]) VALUES ('00000000-0000-0000-0000-000000000000', '6c0e2c1a-5b1d-4f3e-9a57-1d2b3c4d5e6f');
-- 数据字典的根项：顶层项都添加在其下，使顶层项的插入事件所给的
-- 父项在字典缓存（JALSALIA.Extensions.Dictionary）中
INSERT INTO [dbo].[JALSALIA_Dictionary] ([ID], [ParentID], [Code], [Title], [Value], [Sort]) VALUES ('00000000-0000-0000-0000-0000000000d1', NULL, 'Dictionary', N'数据字典', '', 0);

-- JALSALIA.Members：组织机构（部门、岗位、人员、角色）及其关系与成员应用
CREATE TABLE dbo.App_Member (
    ID uniqueidentifier NOT NULL PRIMARY KEY,
    Type int NOT NULL,
    Name nvarchar(200) NOT NULL,
    Explain nvarchar(max) NULL,
    Frozen bit NOT NULL DEFAULT 0,
    UserName nvarchar(100) NULL,
    Password nvarchar(100) NULL
);
CREATE TABLE dbo.App_Member_Relation (
    ParentID uniqueidentifier NOT NULL,
    MemberID uniqueidentifier NOT NULL,
    Taxis int NOT NULL,
    ParentTaxis int NOT NULL,
    PRIMARY KEY (ParentID, MemberID)
);
CREATE TABLE dbo.App_Member_Application (
    ID uniqueidentifier NOT NULL PRIMARY KEY,
    ParentID uniqueidentifier NULL,
    MemberID uniqueidentifier NULL,
    ProgramID uniqueidentifier NOT NULL,
    Taxis int NOT NULL DEFAULT 0
);
-- 新站点的根部门
INSERT INTO dbo.App_Member (ID, Type, Name, Explain, Frozen) VALUES ('00000000-0000-0000-0000-000000000001', 0, N'组织机构', N'', 0);
-- 站点的 appSetting PersonnelMemberApplication 所指的人员应用设置
INSERT INTO dbo.App_Member_Application (ID, ParentID, MemberID, ProgramID, Taxis) VALUES ('3f1c9d2e-6b4a-4e8f-9a71-2c5d8e0b4f16', NULL, NULL, '00000000-0000-0000-0000-000000000000', 0);

-- 工作流引擎（JALSALIA.Workflow）：流程及其步骤、流程实例与任务；
-- 以及步骤与流程的按钮、字段配置与业务表（JALSALIA.Extensions.Workflow）
CREATE TABLE [dbo].[Basic_WfButton] (
    [Id] uniqueidentifier NOT NULL PRIMARY KEY,
    [Name] varchar(1000) NULL,
    [ImagePath] varchar(1000) NULL,
    [ClickEventScript] varchar(8000) NULL,
    [Sequence] int NOT NULL DEFAULT 0,
    [Comment] varchar(1000) NULL
);
CREATE TABLE [dbo].[Basic_WfButtonConfig] (
    [Id] uniqueidentifier NOT NULL PRIMARY KEY,
    [StepId] uniqueidentifier NOT NULL,
    [ButtonId] uniqueidentifier NOT NULL,
    [Sequence] int NOT NULL DEFAULT 0,
    [References] varchar(2000) NULL
);
CREATE TABLE [dbo].[Basic_WfDataFieldConfig] (
    [Id] uniqueidentifier NOT NULL PRIMARY KEY,
    [StepId] uniqueidentifier NOT NULL,
    [DataSet] varchar(1000) NOT NULL,
    [Field] varchar(1000) NOT NULL,
    [FieldStatus] int NOT NULL DEFAULT 0,
    [FieldValidateStatus] int NOT NULL DEFAULT 0,
    [Sequence] int NOT NULL DEFAULT 0
);
CREATE TABLE [dbo].[Basic_WfDataSet] (
    [Id] uniqueidentifier NOT NULL PRIMARY KEY,
    [FlowId] uniqueidentifier NOT NULL,
    [Connection] varchar(1000) NULL,
    [DataSet] varchar(1000) NULL,
    [PrimaryKey] varchar(1000) NULL,
    [ForeignKey] varchar(1000) NULL,
    [IsMaster] bit NOT NULL DEFAULT 0
);
CREATE TABLE [dbo].[Basic_WfFlow] (
    [Id] uniqueidentifier NOT NULL PRIMARY KEY,
    [Name] nvarchar(200) NULL,
    [Comment] nvarchar(max) NULL,
    [Status] int NOT NULL DEFAULT 0,
    [CompleteDeleted] int NOT NULL DEFAULT 0,
    [CanInstanceCount] int NOT NULL DEFAULT 0,
    [FirstStepId] uniqueidentifier NULL,
    [Managers] nvarchar(max) NULL,
    [Owners] nvarchar(max) NULL
);
CREATE TABLE [dbo].[Basic_WfStep] (
    [Id] uniqueidentifier NOT NULL PRIMARY KEY,
    [FlowId] uniqueidentifier NOT NULL,
    [StepType] nvarchar(100) NOT NULL,
    [Name] nvarchar(200) NULL,
    [Comment] nvarchar(max) NULL,
    [Sequence] int NOT NULL DEFAULT 0,
    [Nexts] nvarchar(max) NULL,
    [Settings] nvarchar(max) NULL
);
CREATE TABLE [dbo].[Basic_WfFlowInstance] (
    [Id] uniqueidentifier NOT NULL PRIMARY KEY,
    [FlowId] uniqueidentifier NOT NULL,
    [Name] nvarchar(500) NULL,
    [FirstTaskId] uniqueidentifier NULL,
    [IsCompleted] bit NOT NULL DEFAULT 0,
    [CreateDatetime] datetime NOT NULL,
    [CompleteDatetime] datetime NULL
);
CREATE TABLE [dbo].[Basic_WfTask] (
    [Id] uniqueidentifier NOT NULL PRIMARY KEY,
    [FlowInstanceId] uniqueidentifier NOT NULL,
    [StepId] uniqueidentifier NOT NULL,
    [GroupId] uniqueidentifier NOT NULL,
    [PreviousId] uniqueidentifier NULL,
    [Name] nvarchar(500) NULL,
    [Comment] nvarchar(max) NULL,
    [AppParameters] nvarchar(max) NULL,
    [ReceiveUser] uniqueidentifier NULL,
    [SendUser] uniqueidentifier NULL,
    [ReceiveDatetime] datetime NOT NULL,
    [CompleteDatetime] datetime NULL,
    [Status] int NOT NULL DEFAULT 0
);

-- 工作流作业（wf）：工作流处理程序的待办消息；进度更新所用的审批费用表与证书表
CREATE TABLE [dbo].[Basic_Message] (
    [ID] uniqueidentifier NOT NULL PRIMARY KEY,
    [Title] nvarchar(200) NULL,
    [Code] nvarchar(200) NULL,
    [Type] nvarchar(200) NULL,
    [UserID] uniqueidentifier NOT NULL,
    [UserName] nvarchar(100) NULL,
    [Caption] nvarchar(500) NULL,
    [Content] nvarchar(max) NULL,
    [URL] nvarchar(2000) NULL,
    [ValidTime] datetime NOT NULL,
    [DisabledTime] datetime NOT NULL
);
CREATE TABLE [dbo].[audt_item_relationship] (
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [parentId] uniqueidentifier NOT NULL,
    [childID] uniqueidentifier NOT NULL
);
CREATE TABLE [dbo].[audt_fee] (
    [id] uniqueidentifier NOT NULL PRIMARY KEY,
    [itemId] uniqueidentifier NOT NULL,
    [name] varchar(500) NULL,
    [type] varchar(100) NULL,
    [price] money NOT NULL DEFAULT 0,
    [account] varchar(500) NULL
);
CREATE TABLE [dbo].[audt_cert] (
    [id] uniqueidentifier NOT NULL PRIMARY KEY,
    [itemId] uniqueidentifier NOT NULL,
    [name] varchar(500) NULL
);
CREATE TABLE [dbo].[flow_audt_fee] (
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [itemInsId] int NOT NULL,
    [feeId] uniqueidentifier NOT NULL,
    [name] varchar(500) NULL,
    [type] varchar(100) NULL,
    [isUse] int NOT NULL,
    [paymentType] varchar(100) NULL,
    [planPrice] money NOT NULL,
    [price] money NOT NULL,
    [jPrice] money NOT NULL,
    [otherPrice] money NOT NULL,
    [completed] int NOT NULL,
    [comment] varchar(8000) NULL,
    [account] varchar(500) NULL
);
CREATE TABLE [dbo].[flow_audt_cert] (
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [itemInsId] int NOT NULL,
    [certId] uniqueidentifier NOT NULL,
    [certName] varchar(500) NULL,
    [comment] varchar(8000) NULL,
    [isUse] int NOT NULL
);
-- 审批的超时预警作业，由站点的调度器每 10 分钟运行一次
INSERT INTO [dbo].[Basic_JobSchedulers] ([Code], [Name], [PreviousFireTime], [JobType], [JobParamater], [TriggerType], [TriggerParamater], [Valid]) VALUES ('Evaluation', N'审批超时预警', NULL, 'JALSALIA.Applications.Evaluation.EvaluationJob, JALSALIA.Site', '', 'Basic_JobSchedulers.CronTrigger, JALSALIA.Site', '{"startTime":null,"endTime":null,"cronExpression":"0 0/10 * * * ?"}', 1);

-- plan：评价计算器的模型（CalculatorHelper）及其生成的代码所读的表
CREATE TABLE dbo.E_Value_Compute_Model (
    ID uniqueidentifier NOT NULL PRIMARY KEY,
    CodeContent ntext NULL
);
CREATE TABLE dbo.E_ModelItem (
    ItemID uniqueidentifier NOT NULL PRIMARY KEY,
    ItemName nvarchar(200) NULL,
    Comment nvarchar(1000) NULL,
    Create_MemID uniqueidentifier NOT NULL,
    Create_DateTime datetime NULL,
    Code nvarchar(100) NULL,
    value_compute_model_id uniqueidentifier NOT NULL,
    Status int NOT NULL DEFAULT 0
);
CREATE TABLE dbo.ExamineRecord (
    ID uniqueidentifier NOT NULL PRIMARY KEY,
    Member nvarchar(100) NOT NULL,
    Model_ID uniqueidentifier NOT NULL,
    TakeDateTime datetime NOT NULL,
    ValidFlag int NOT NULL DEFAULT 1
);
CREATE TABLE dbo.E_Task (
    ID uniqueidentifier NOT NULL PRIMARY KEY,
    number nvarchar(100) NOT NULL,
    Model_ID uniqueidentifier NULL,
    R_Value float NULL
);
CREATE TABLE dbo.E_Task_Details (
    ID uniqueidentifier NOT NULL PRIMARY KEY,
    Task_ID uniqueidentifier NOT NULL,
    Parent_Model_ID uniqueidentifier NULL,
    Child_Model_ID uniqueidentifier NULL,
    [Value] float NULL
);

-- exam：考核表（helper.cs 与模型页面经 OLE DB 读写）及以 Guid 为键的评价模型（EModelHelper）
CREATE TABLE dbo.app_examine_value_compute_model (
    id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    name nvarchar(200) NULL
);
CREATE TABLE dbo.app_examine_value_compute_model_details (
    id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    value_compute_model_id int NOT NULL,
    segment_start_value float NOT NULL,
    segment_end_value float NOT NULL,
    expressions nvarchar(1000) NULL
);
CREATE TABLE dbo.app_examine_model (
    id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    name nvarchar(200) NULL,
    memo nvarchar(1000) NULL,
    manager varchar(50) NULL,
    create_datetime datetime NULL,
    value_compute_model_id int NULL,
    is_handcraft bit NOT NULL DEFAULT 0,
    data_source nvarchar(200) NULL,
    data_connection nvarchar(200) NULL,
    data_sql nvarchar(4000) NULL,
    handcraft_model_id int NULL,
    handcraft_dict nvarchar(200) NULL,
    is_filter_limit bit NOT NULL DEFAULT 0
);
CREATE TABLE dbo.app_examine_model_bom (
    id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    parent int NOT NULL,
    child int NOT NULL,
    scale float NOT NULL DEFAULT 100,
    operater varchar(10) NULL,
    sequence int NOT NULL DEFAULT 0
);
CREATE TABLE dbo.app_examine_handcraft_model (
    id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    name nvarchar(200) NULL,
    memo nvarchar(1000) NULL,
    designer varchar(50) NULL,
    designer_datetime datetime NULL,
    manager varchar(50) NULL,
    link_relation bit NOT NULL DEFAULT 0
);
CREATE TABLE dbo.app_examine_handcraft_model_details (
    id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    handcraft_model_id int NOT NULL,
    sequence int NOT NULL DEFAULT 0,
    member_type int NOT NULL DEFAULT 0,
    member varchar(50) NULL,
    scale float NULL,
    memo nvarchar(1000) NULL
);
CREATE TABLE dbo.app_examine_task (
    id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    name nvarchar(200) NULL,
    type int NOT NULL DEFAULT 0,
    model_id int NOT NULL,
    is_execute bit NOT NULL DEFAULT 0,
    members varchar(8000) NULL,
    is_expand bit NOT NULL DEFAULT 0,
    task_content nvarchar(4000) NULL
);
CREATE TABLE dbo.app_examine_task_instance (
    id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    task_id int NOT NULL,
    instance_number varchar(50) NULL,
    plan_member varchar(50) NULL,
    plan_datetime datetime NULL,
    member varchar(50) NULL,
    value float NULL,
    flow_completed int NOT NULL DEFAULT 0,
    flow_completedatetime datetime NULL,
    topic nvarchar(500) NULL
);
CREATE TABLE dbo.app_examine_task_instance_model (
    id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    instance_id int NOT NULL,
    parent_model_id int NOT NULL,
    model_id int NOT NULL,
    value float NULL,
    flow_completed int NOT NULL DEFAULT 0,
    flow_completedatetime datetime NULL
);
CREATE TABLE dbo.app_examine_task_instance_model_details (
    id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    instance_model_id int NOT NULL,
    value float NULL,
    handcraft_model_details_id int NULL,
    examine_member varchar(50) NULL
);
CREATE TABLE dbo.app_examine_task_map (
    id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    topic nvarchar(500) NULL,
    task_id int NOT NULL,
    instance_id_s varchar(8000) NULL,
    plan_member varchar(50) NULL,
    plan_datetime datetime NULL,
    flow_completed int NOT NULL DEFAULT 0,
    flow_completedatetime datetime NULL
);
CREATE TABLE dbo.app_examine_task_instance_workflow_map (
    id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    instance_id int NOT NULL,
    handcraft_model_details_id int NOT NULL,
    flow_id varchar(50) NULL,
    step_id varchar(50) NULL
);
CREATE TABLE dbo.E_ModelItem_BOM (
    ParentID uniqueidentifier NOT NULL,
    ChildID uniqueidentifier NOT NULL,
    [Index] int NOT NULL DEFAULT 0,
    PRIMARY KEY (ParentID, ChildID)
);
CREATE TABLE dbo.E_TaskTemplate (
    ID uniqueidentifier NOT NULL PRIMARY KEY,
    Name nvarchar(200) NULL,
    Type int NOT NULL DEFAULT 0,
    Model_ID uniqueidentifier NOT NULL,
    Status int NOT NULL DEFAULT 0,
    Objects nvarchar(1000) NULL,
    Comment nvarchar(1000) NULL,
    is_Expand bit NOT NULL DEFAULT 0
);
-- helper.CreateFlow 与 CreateMergeFlow 放在每个评分步骤上的按钮（序号 2 与 3）：保存评分、发送评分
INSERT INTO [dbo].[Basic_WfButton] ([Id], [Name], [Sequence], [Comment]) VALUES ('1206d303-c34a-4997-a888-1ca9345c311a', N'保存', 2, N'考核步骤：保存评分');
INSERT INTO [dbo].[Basic_WfButton] ([Id], [Name], [Sequence], [Comment]) VALUES ('888591a6-0335-4fc6-88bc-fdf319b3a3bd', N'发送', 3, N'考核步骤：发送评分');

-- 站点的定时作业：每分钟重发排队的 HTTP 提交
INSERT INTO [dbo].[Basic_JobSchedulers] ([Code], [Name], [PreviousFireTime], [JobType], [JobParamater], [TriggerType], [TriggerParamater], [Valid]) VALUES ('WebClientJob', N'重发 HTTP 提交', NULL, 'JALSALIA.Net.WebClientJob', '', 'Basic_JobSchedulers.CronTrigger, JALSALIA.Site', '{"cronExpression":"0 * * * * ?"}', 1);

-- 组织机构与平台：新站点的管理员（根部门下的岗位 系统管理；用户名 admin，密码 admin）
INSERT INTO dbo.App_Member (ID, Type, Name, Explain, Frozen) VALUES ('00000000-0000-0000-0000-000000000002', 1, N'系统管理', N'', 0);
INSERT INTO dbo.App_Member (ID, Type, Name, Explain, Frozen, UserName, Password) VALUES ('00000000-0000-0000-0000-000000000003', 2, N'系统管理员', N'', 0, 'admin', 'admin');
INSERT INTO dbo.App_Member_Relation (ParentID, MemberID, Taxis, ParentTaxis) VALUES ('00000000-0000-0000-0000-000000000001', '00000000-0000-0000-0000-000000000002', 2, 1);
INSERT INTO dbo.App_Member_Relation (ParentID, MemberID, Taxis, ParentTaxis) VALUES ('00000000-0000-0000-0000-000000000002', '00000000-0000-0000-0000-000000000003', 1, 1);

-- sms：短信作业（Applications.SMS.Job），由站点的调度器每 10 秒运行一次；Applications.SMS2 的短信猫
INSERT INTO [dbo].[Basic_JobSchedulers] ([Code], [Name], [PreviousFireTime], [JobType], [JobParamater], [TriggerType], [TriggerParamater], [Valid]) VALUES ('SMS', N'短信作业', NULL, 'Applications.SMS.Job, JALSALIA.Site', '', 'Basic_JobSchedulers.CronTrigger, JALSALIA.Site', '{"cronExpression":"0/10 * * * * ?"}', 1);
CREATE TABLE [dbo].[OutBox] (
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [mbno] NVarChar(50) NULL,
    [Msg] NVarChar(200) NULL
);
CREATE TABLE [dbo].[SendedOutBox] (
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [senddate] NVarChar(50) NULL,
    [SendTime] NVarChar(50) NULL,
    [mbno] NVarChar(50) NULL,
    [Msg] NVarChar(200) NULL
);
CREATE TABLE [dbo].[TXL] (
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [username] NVarChar(50) NULL,
    [mbno] NVarChar(50) NULL
);

-- info：公文中心、红头；信息中心与公文中心的根目录
CREATE TABLE [dbo].[App_Archives_Directory] (
    [ID] UniqueIdentifier NOT NULL,
    [ParentID] VarChar(MAX) NOT NULL,
    [Title] VarChar(500) NOT NULL,
    [Code] VarChar(100) NOT NULL,
    [ChildDirAppend] VarChar(MAX) NOT NULL,
    [DirManage] VarChar(MAX) NOT NULL,
    [DirRead] VarChar(MAX) NOT NULL,
    [DocRelease] VarChar(MAX) NOT NULL,
    [Taxis] Int NOT NULL,
    PRIMARY KEY ([ID])
)
GO
CREATE TABLE [dbo].[App_Archives_Document] (
    [ID] UniqueIdentifier NOT NULL,
    [DirID] UniqueIdentifier NOT NULL,
    [Title] VarChar(500) NOT NULL,
    [ThemeWord] VarChar(500) NOT NULL,
    [ArchivesWord] VarChar(500) NOT NULL,
    [ArchivesNumber] VarChar(500) NOT NULL,
    [ArchivesUnit] VarChar(500) NOT NULL,
    [PDate] DateTime NOT NULL,
    [Content] Text NOT NULL,
    [ContentText] Text NOT NULL,
    PRIMARY KEY ([ID])
)
GO
CREATE TABLE [dbo].[App_Archives_ReadLog] (
    [ArchivesID] UniqueIdentifier NOT NULL,
    [UserID] UniqueIdentifier NOT NULL,
    [ReadDate] DateTime NOT NULL,
    [ReadPersonName] VarChar(50) NOT NULL,
    PRIMARY KEY ([ArchivesID], [UserID], [ReadDate])
)
GO
CREATE TABLE [dbo].[App_Archives_ModifyLog] (
    [ArchivesID] UniqueIdentifier NOT NULL,
    [UserID] UniqueIdentifier NOT NULL,
    [ModifiedDate] DateTime NOT NULL,
    [ModifiedPersonName] VarChar(50) NOT NULL,
    PRIMARY KEY ([ArchivesID], [UserID], [ModifiedDate])
)
GO
CREATE TABLE [dbo].[App_Archives_Purview] (
    [ArchivesID] UniqueIdentifier NOT NULL,
    [MemberID] UniqueIdentifier NOT NULL,
    PRIMARY KEY ([ArchivesID], [MemberID])
)
GO
CREATE TABLE [dbo].[App_RedHead] (
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [name] VarChar(8000) NULL,
    [depts] VarChar(8000) NULL,
    [content] VarChar(8000) NULL,
    [datetime] DateTime NULL,
    [type] VarChar(8000) NULL,
    [comment] VarChar(8000) NULL
)
GO
-- 各中心的根目录，在设置其管理者之前对所有人开放（权限列表为空）
INSERT INTO [dbo].[App_Info_Directory] ([ID], [ParentID], [Title], [Code], [ChildDirAppend], [DirManage], [DirRead], [DocRelease], [Taxis]) VALUES ('00000000-0000-0000-0000-0000000000a1', '', '信息中心', 'InfoCenter', '', '', '', '', 1)
GO
INSERT INTO [dbo].[App_Archives_Directory] ([ID], [ParentID], [Title], [Code], [ChildDirAppend], [DirManage], [DirRead], [DocRelease], [Taxis]) VALUES ('00000000-0000-0000-0000-0000000000a2', '', '公文中心', 'ArchivesCenter', '', '', '', '', 1)
GO

-- info：资产，经 OLE DB（Conn）：资产参数与类型（按 parentid 成树），设备及其维修、配件
-- 更换、转移、处置与折旧记录；t10，设备列表所读的字典（f1 为项，f2
-- 以其父项的 f1 结尾，f3 为名称，f5 为值，f7 为次序）
CREATE TABLE dbo.app_assets_parameter (
    id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    parametername nvarchar(100) NULL,
    parametertype int NULL,
    parameterunit nvarchar(50) NULL,
    varcharlength int NULL,
    enumeratevalues nvarchar(1000) NULL,
    parentid int NOT NULL,
    selectflag int NULL
);
CREATE TABLE dbo.app_assets_type (
    id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    parentid int NOT NULL
);
CREATE TABLE dbo.app_assets_device (
    id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    DeviceName nvarchar(100) NULL,
    DeviceNumber nvarchar(50) NULL,
    Dept nvarchar(100) NULL,
    BuyDate datetime NULL,
    UseName nvarchar(50) NULL,
    DeviceType int NULL,
    MendName nvarchar(50) NULL,
    MendTel nvarchar(50) NULL,
    InvoiceNumber nvarchar(50) NULL,
    MendDate datetime NULL,
    BuyMode nvarchar(50) NULL,
    OutDate datetime NULL,
    MarkeUnit nvarchar(100) NULL,
    Place nvarchar(50) NULL,
    Model nvarchar(100) NULL,
    Accessories nvarchar(500) NULL
);
CREATE TABLE dbo.app_assets_mendlog (
    id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    deviceid int NOT NULL,
    applydate datetime NULL,
    description nvarchar(1000) NULL,
    menddate datetime NULL,
    mendfee money NULL,
    planfee money NULL,
    planflag int NULL,
    mendflag int NULL,
    mendcompleted int NULL,
    remark nvarchar(1000) NULL
);
CREATE TABLE dbo.app_assets_changelog (
    id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    deviceid int NOT NULL,
    changedate datetime NULL,
    changemode nvarchar(50) NULL,
    partname nvarchar(100) NULL,
    partcount int NULL,
    partunit nvarchar(50) NULL,
    ChangeFee money NULL,
    remark nvarchar(1000) NULL
);
CREATE TABLE dbo.app_assets_transferlog (
    id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    deviceid int NOT NULL,
    usedept nvarchar(100) NULL,
    usename nvarchar(50) NULL,
    transferdate datetime NULL,
    remark nvarchar(1000) NULL
);
CREATE TABLE dbo.app_assets_Disposal (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Device_ID int NOT NULL,
    Disposal_Residuals money NULL,
    Disposal_Datetime datetime NULL,
    Disposal_Reason nvarchar(1000) NULL,
    Disposal_Member nvarchar(50) NULL,
    Disposal_Way nvarchar(50) NULL,
    Remark nvarchar(1000) NULL
);
CREATE TABLE dbo.App_Assets_Deduct (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Device_ID int NOT NULL,
    Deduct_Money money NULL,
    Deduct_Datetime datetime NULL,
    Deduct_Reason nvarchar(1000) NULL,
    Deduct_Member nvarchar(50) NULL,
    Remark nvarchar(1000) NULL
);
CREATE TABLE dbo.t10 (
    f1 uniqueidentifier NOT NULL PRIMARY KEY,
    f2 varchar(max) NULL,
    f3 nvarchar(100) NULL,
    f5 nvarchar(100) NULL,
    f7 int NULL
);

-- 邮件（Applications.EMail）：成员的 SMTP 服务器与邮箱容量、草稿、已发邮件、收到的邮件及其收件人
CREATE TABLE [dbo].[App_Mail_Server] (
    [ID] uniqueidentifier NOT NULL PRIMARY KEY,
    [MemberID] uniqueidentifier NOT NULL,
    [SMTPServer] nvarchar(200) NOT NULL,
    [MailAddress] nvarchar(200) NOT NULL,
    [UserName] nvarchar(200) NULL,
    [Password] nvarchar(200) NULL,
    [IsValid] bit NOT NULL
);
CREATE TABLE [dbo].[App_Mail_Size] (
    [MemberID] uniqueidentifier NOT NULL PRIMARY KEY,
    [MaxSize] bigint NOT NULL
);
CREATE TABLE [dbo].[App_Mail_Draft] (
    [ID] uniqueidentifier NOT NULL PRIMARY KEY,
    [Title] nvarchar(500) NULL,
    [SendMember] uniqueidentifier NOT NULL,
    [InceptMembers] nvarchar(max) NULL,
    [Exigence] int NOT NULL,
    [MailAddress] nvarchar(max) NULL,
    [Date] datetime NOT NULL,
    [Body] nvarchar(max) NULL,
    [Size] bigint NOT NULL
);
CREATE TABLE [dbo].[App_Mail_Send] (
    [ID] uniqueidentifier NOT NULL PRIMARY KEY,
    [Title] nvarchar(500) NULL,
    [SendMember] uniqueidentifier NOT NULL,
    [InceptMembers] nvarchar(max) NULL,
    [Exigence] int NOT NULL,
    [MailAddress] nvarchar(max) NULL,
    [Date] datetime NOT NULL,
    [Body] nvarchar(max) NULL,
    [Size] bigint NOT NULL,
    [ReceiveID] uniqueidentifier NOT NULL,
    [IsChecked] nvarchar(50) NULL
);
CREATE TABLE [dbo].[App_Mail_Receive] (
    [ID] uniqueidentifier NOT NULL PRIMARY KEY,
    [InceptMembers] nvarchar(max) NULL,
    [SendMember] uniqueidentifier NOT NULL,
    [SendMemberOrganize] nvarchar(500) NULL,
    [Title] nvarchar(500) NULL,
    [IsNewMail] nvarchar(max) NULL,
    [Exigence] int NOT NULL,
    [Date] datetime NOT NULL,
    [Body] nvarchar(max) NULL,
    [DeletedByMember] nvarchar(max) NULL,
    [BeFull] nvarchar(max) NULL,
    [Size] int NOT NULL
);
CREATE TABLE [dbo].[App_Mail_Index] (
    [InceptMember] uniqueidentifier NOT NULL,
    [MailID] uniqueidentifier NOT NULL,
    [IsNew] bit NOT NULL,
    [IsFull] bit NOT NULL,
    PRIMARY KEY ([InceptMember], [MailID])
);

-- 工作流：委托
CREATE TABLE [dbo].[Basic_WfConsign] (
    [Id] uniqueidentifier NOT NULL PRIMARY KEY,
    [Consigner] uniqueidentifier NOT NULL,
    [Consignee] uniqueidentifier NOT NULL,
    [BeginDatetime] datetime NOT NULL,
    [EndDatetime] datetime NOT NULL
);

-- ds：示例数据表项目（web/DatasheetManage/Project/Sample.xml）的表，其生成的页面打开
-- JALSALIAApplicationConnectionString(OleDb)；其下拉框与多选框字段所查的省份与城市；其树形表的根部门
CREATE TABLE dbo.Province (
    ProvinceID int NOT NULL PRIMARY KEY,
    ProvinceName nvarchar(50) NOT NULL
);
CREATE TABLE dbo.City (
    CityID int NOT NULL PRIMARY KEY,
    ProvinceID int NOT NULL,
    CityName nvarchar(50) NOT NULL
);
CREATE TABLE dbo.Customer (
    CustomerID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Name nvarchar(100) NULL,
    Province nvarchar(50) NULL,
    City nvarchar(50) NULL,
    Cities nvarchar(500) NULL,
    JoinDate datetime NULL
);
CREATE TABLE dbo.Dept (
    DeptID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ParentID int NULL,
    DeptName nvarchar(100) NULL
);
CREATE TABLE dbo.Orders (
    OrderID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    OrderNo nvarchar(50) NULL,
    OrderDate datetime NULL
);
CREATE TABLE dbo.OrderItem (
    ItemID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    OrderID int NULL,
    Product nvarchar(100) NULL,
    Quantity int NULL
);
INSERT INTO dbo.Province (ProvinceID, ProvinceName) VALUES (1, N'浙江');
INSERT INTO dbo.Province (ProvinceID, ProvinceName) VALUES (2, N'江苏');
INSERT INTO dbo.City (CityID, ProvinceID, CityName) VALUES (1, 1, N'杭州');
INSERT INTO dbo.City (CityID, ProvinceID, CityName) VALUES (2, 1, N'宁波');
INSERT INTO dbo.City (CityID, ProvinceID, CityName) VALUES (3, 2, N'南京');
INSERT INTO dbo.City (CityID, ProvinceID, CityName) VALUES (4, 2, N'苏州');
INSERT INTO dbo.Dept (ParentID, DeptName) VALUES (0, N'总部');
