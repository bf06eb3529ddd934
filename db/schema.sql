-- Schema of the application database (SQL Server, T-SQL), with the seed rows a fresh site needs.
-- Each part adds its tables in its own block below.

-- workflow engine (JALSALIA.Workflow): flows, their steps, flow instances and tasks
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
