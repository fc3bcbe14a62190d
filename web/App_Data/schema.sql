-- DALMERO 数据库结构（SQLite 方言，由 SQL Server 替代品在数据库文件新建时执行）
-- WSchool、WX、IAS 三个库的表同在一个库中；文本列 COLLATE NOCASE（SQL Server 比较不区分大小写）
-- WSchool 表的前导列：TID, SchoolID, CreateDateTime, CreatePersonID, LastUpdateDateTime, LastUpdatePersonID, IsDelete

-- ===== 登录 =====
create table MS07_CMSPersonInfo (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    LoginName nvarchar(50) COLLATE NOCASE, Password nvarchar(50) COLLATE NOCASE, RealName nvarchar(50) COLLATE NOCASE,
    PhotoUrl nvarchar(200) COLLATE NOCASE, AccountStatus nvarchar(10) COLLATE NOCASE
);

create table SMS05_Organization (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    OrgName nvarchar(50) COLLATE NOCASE
);

create table SMS07_PersonOrg (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    OrgID nvarchar(36) COLLATE NOCASE, PersonID nvarchar(36) COLLATE NOCASE
);

-- IAS：机构与小程序账户
create table Fenvobex_Client (
    ClientId nvarchar(36) COLLATE NOCASE primary key, UserName nvarchar(50) COLLATE NOCASE, ClientName nvarchar(100) COLLATE NOCASE,
    ClientStatus nvarchar(10) COLLATE NOCASE
);

create table Fenvobex_ContactPerson (
    ContactPersonId nvarchar(36) COLLATE NOCASE primary key, ClientId nvarchar(36) COLLATE NOCASE, AccountType nvarchar(20) COLLATE NOCASE,
    Username nvarchar(50) COLLATE NOCASE, Password nvarchar(50) COLLATE NOCASE, RealName nvarchar(50) COLLATE NOCASE, Sex nvarchar(10) COLLATE NOCASE,
    AccountStatus nvarchar(10) COLLATE NOCASE, IsEnabled int, Pic_Url nvarchar(200) COLLATE NOCASE, ActivateEndDate datetime
);

-- ===== 费用管理 =====
create table MS43_SchoolCostModel (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    CostName nvarchar(100) COLLATE NOCASE, CostType int, CostMoney decimal(18,2), Remark nvarchar(500) COLLATE NOCASE
);

create table MS44_SchoolCostDetail (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    LabelDate nvarchar(20) COLLATE NOCASE, CostName nvarchar(100) COLLATE NOCASE, CostType int, IsOrlModel int, CostMoney decimal(18,2), Remark nvarchar(500) COLLATE NOCASE
);

create table MS45_SchoolCostType (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    TypeID int, TypeName nvarchar(50) COLLATE NOCASE
);

create table TS44_01_CostLinkPerson (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    CostID nvarchar(36) COLLATE NOCASE, PersonID nvarchar(36) COLLATE NOCASE
);
