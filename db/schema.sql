-- Schema of the application database (SQL Server, T-SQL), with the seed rows a fresh site needs.
-- Each part adds its tables in its own block below.

-- JALSALIA services: event log, data dictionary, program library, work calendars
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
-- MemberID 00000000-0000-0000-0000-000000000000 maps the default calendar
CREATE TABLE [dbo].[JALSALIA_CalendarMap] (
    [MemberID] uniqueidentifier NOT NULL PRIMARY KEY,
    [CalendarID] uniqueidentifier NOT NULL
);
INSERT INTO [dbo].[JALSALIA_Calendar] ([ID], [HoliDay], [WorkTime], [Days]) VALUES ('6c0e2c1a-5b1d-4f3e-9a57-1d2b3c4d5e6f', '5,6', '08:30-12:00,13:30-17:30', '<days />');
INSERT INTO [dbo].[JALSALIA_CalendarMap] ([MemberID], [CalendarID]) VALUES ('00000000-0000-0000-0000-000000000000', '6c0e2c1a-5b1d-4f3e-9a57-1d2b3c4d5e6f');
