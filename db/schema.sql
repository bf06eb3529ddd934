-- Schema of the application database (SQL Server, T-SQL), with the seed rows a fresh site needs.
-- Each part adds its tables in its own block below.

-- JALSALIA.Members: the organisation (departments, stations, personnel, roles), its relations and member applications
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
CREATE TABLE dbo.App_Member_User (
    ID uniqueidentifier NOT NULL PRIMARY KEY,
    UserCode varchar(50) NOT NULL, Sex uniqueidentifier NOT NULL, Nation uniqueidentifier NOT NULL, Native varchar(50) NOT NULL,
    Marry uniqueidentifier NOT NULL, Birthday datetime NOT NULL, Educate uniqueidentifier NOT NULL, Clan uniqueidentifier NOT NULL,
    CardCode varchar(50) NOT NULL, Speciality varchar(500) NOT NULL, School varchar(500) NOT NULL, ClassDay datetime NOT NULL,
    Study varchar(200) NOT NULL, Language varchar(500) NOT NULL, FirstWorkDate datetime NOT NULL, Boffin uniqueidentifier NOT NULL,
    UserCard varchar(50) NOT NULL, EnterDate datetime NOT NULL, EnterMode uniqueidentifier NOT NULL, UserType uniqueidentifier NOT NULL,
    BasicPay money NOT NULL, LevelPay uniqueidentifier NOT NULL, Accounts varchar(100) NOT NULL, StayStartDate datetime NOT NULL,
    StayEndDate datetime NOT NULL, EMail varchar(100) NOT NULL, Tel varchar(50) NOT NULL, MoveTel varchar(50) NOT NULL,
    CardAddress varchar(500) NOT NULL, CardZip varchar(50) NOT NULL, InhabitAddress varchar(500) NOT NULL, InhabitZip varchar(50) NOT NULL,
    Intro varchar(max) NOT NULL, Photo image NULL
);
-- the root department of a fresh site
INSERT INTO dbo.App_Member (ID, Type, Name, Explain, Frozen) VALUES ('00000000-0000-0000-0000-000000000001', 0, N'组织机构', N'', 0);
