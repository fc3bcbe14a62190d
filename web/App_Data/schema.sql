-- DALMERO 数据库结构（SQLite 方言，由 SQL Server 替代品在数据库文件新建时执行）
-- WSchool、WX、IAS 三个库的表同在一个库中；文本列 COLLATE NOCASE（SQL Server 比较不区分大小写）
-- WSchool 表的前导列：TID, SchoolID, CreateDateTime, CreatePersonID, LastUpdateDateTime, LastUpdatePersonID, IsDelete

-- ===== 登录 =====
create table MS07_CMSPersonInfo (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    LoginName nvarchar(50) COLLATE NOCASE, Password nvarchar(50) COLLATE NOCASE, RealName nvarchar(50) COLLATE NOCASE,
    PhotoUrl nvarchar(200) COLLATE NOCASE, AccountStatus nvarchar(10) COLLATE NOCASE,
    Sex nvarchar(10) COLLATE NOCASE, Origin nvarchar(50) COLLATE NOCASE, MaritalStatus nvarchar(10) COLLATE NOCASE, Birthday nvarchar(20) COLLATE NOCASE,
    Address nvarchar(200) COLLATE NOCASE, Telephone nvarchar(50) COLLATE NOCASE, Mobile nvarchar(50) COLLATE NOCASE,
    ContactMan nvarchar(50) COLLATE NOCASE, ContactManTele nvarchar(50) COLLATE NOCASE, IDCardNo nvarchar(20) COLLATE NOCASE, Education nvarchar(20) COLLATE NOCASE,
    Position nvarchar(36) COLLATE NOCASE, OnboardTime datetime, Email nvarchar(100) COLLATE NOCASE, QQ nvarchar(20) COLLATE NOCASE, MSN nvarchar(100) COLLATE NOCASE,
    SalaryAccount nvarchar(50) COLLATE NOCASE, EntryDate datetime
);

create table SMS05_Organization (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    OrgName nvarchar(50) COLLATE NOCASE, sort int, ParentID nvarchar(36) COLLATE NOCASE, Level nvarchar(10) COLLATE NOCASE
);

create table SMS07_PersonOrg (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    OrgID nvarchar(36) COLLATE NOCASE, PersonID nvarchar(36) COLLATE NOCASE
);

-- IAS：机构与小程序账户
create table Fenvobex_Client (
    ClientId nvarchar(36) COLLATE NOCASE primary key, UserName nvarchar(50) COLLATE NOCASE, ClientName nvarchar(100) COLLATE NOCASE,
    ClientStatus nvarchar(10) COLLATE NOCASE,
    Password nvarchar(50) COLLATE NOCASE, InsertName nvarchar(50) COLLATE NOCASE, Telephone nvarchar(50) COLLATE NOCASE, CreateTime datetime, CreateMan nvarchar(36) COLLATE NOCASE,
    ValidTime_St datetime, ValidTime_Ed datetime, WxyTime_St datetime, WxyTime_Ed datetime, WcpTime_St datetime, WcpTime_Ed datetime,
    LibrarySystemTime_St datetime, LibrarySystemTime_Ed datetime, BussinessMan nvarchar(200) COLLATE NOCASE,
    Address_Province nvarchar(50) COLLATE NOCASE, Address_City nvarchar(50) COLLATE NOCASE, Address_District nvarchar(50) COLLATE NOCASE, Address_Detail nvarchar(200) COLLATE NOCASE,
    ClientType nvarchar(20) COLLATE NOCASE, SuperiorOrganization nvarchar(36) COLLATE NOCASE, Distributor nvarchar(36) COLLATE NOCASE,
    Remark nvarchar(500) COLLATE NOCASE, IsSync int
);

create table Fenvobex_ContactPerson (
    ContactPersonId nvarchar(36) COLLATE NOCASE primary key, ClientId nvarchar(36) COLLATE NOCASE, AccountType nvarchar(20) COLLATE NOCASE,
    Username nvarchar(50) COLLATE NOCASE, Password nvarchar(50) COLLATE NOCASE, RealName nvarchar(50) COLLATE NOCASE, Sex nvarchar(10) COLLATE NOCASE,
    AccountStatus nvarchar(10) COLLATE NOCASE, IsEnabled int, Pic_Url nvarchar(200) COLLATE NOCASE, ActivateEndDate datetime,
    CreateTime datetime, CreateMan nvarchar(36) COLLATE NOCASE, Authority nvarchar(200) COLLATE NOCASE, PositionID int, Telephone nvarchar(50) COLLATE NOCASE,
    IsActivation int, IsRenew int
);

-- ===== 系统菜单 =====
create table SMS01_SystemMenu (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    MenuName nvarchar(50) COLLATE NOCASE, MenuUrl nvarchar(200) COLLATE NOCASE, ImgUrl nvarchar(200) COLLATE NOCASE, SpeClass nvarchar(50) COLLATE NOCASE,
    sort int, ParentID nvarchar(36) COLLATE NOCASE, Level int, Remark nvarchar(500) COLLATE NOCASE
);

-- 部门的菜单权限
create table SMS06_Org_Menu (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    OrgID nvarchar(36) COLLATE NOCASE, MenuID nvarchar(36) COLLATE NOCASE
);

-- 个人选用的菜单
create table SMS08_PersonMenu (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    PersonID nvarchar(36) COLLATE NOCASE, MenuID nvarchar(36) COLLATE NOCASE
);

-- 小程序首页内容：PageType = app（小应用，各校共用）、picture（轮播图片）、news（新闻）
create table SMS09_MainPage (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    PageType nvarchar(20) COLLATE NOCASE, PageName nvarchar(50) COLLATE NOCASE, PageUrl nvarchar(200) COLLATE NOCASE, ImgUrl nvarchar(200) COLLATE NOCASE, sort int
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

-- ===== 学校管理 =====
-- 学校（TID 即 IAS Fenvobex_Client.ClientId）
create table MS02_SchoolInfo (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    ParentID nvarchar(36) COLLATE NOCASE, UserName nvarchar(50) COLLATE NOCASE, Password nvarchar(50) COLLATE NOCASE,
    ClientName nvarchar(100) COLLATE NOCASE, InsertName nvarchar(50) COLLATE NOCASE, ClientType nvarchar(20) COLLATE NOCASE, Distributor nvarchar(36) COLLATE NOCASE,
    BussinessMan nvarchar(200) COLLATE NOCASE, BussinessManName nvarchar(200) COLLATE NOCASE, ContactsName nvarchar(50) COLLATE NOCASE, ContactsPhone nvarchar(50) COLLATE NOCASE,
    Address_Province nvarchar(50) COLLATE NOCASE, Address_City nvarchar(50) COLLATE NOCASE, Address_District nvarchar(50) COLLATE NOCASE, Address_Detail nvarchar(200) COLLATE NOCASE,
    Postcode nvarchar(20) COLLATE NOCASE, Remark nvarchar(500) COLLATE NOCASE, IsWhiteList int, IsSync nvarchar(10) COLLATE NOCASE,
    ClientStatus nvarchar(10) COLLATE NOCASE, IsValidUser nvarchar(10) COLLATE NOCASE, ValidTime_St datetime, ValidTime_Ed datetime
);

-- 教职工职位（MS07_CMSPersonInfo.Position）
create table MS08_Position (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    PositionName nvarchar(50) COLLATE NOCASE
);

-- 学校的积分规则
create table MS11_ScoreSet (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    ScoreType nvarchar(20) COLLATE NOCASE, ScoreName nvarchar(50) COLLATE NOCASE, Score int, sort int
);

-- 校区阶段（按列序插入，列须正好如下）
create table MS37_SchoolStage (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    StageName nvarchar(50) COLLATE NOCASE, BeginDate datetime, EndDate datetime, sort int
);

-- IAS：学校的权限及权限字典
create table Fenvobex_Client_Rights (ClientID nvarchar(36) COLLATE NOCASE, RID nvarchar(20) COLLATE NOCASE);

create table Fenvobex_Rights (RID nvarchar(20) COLLATE NOCASE primary key, RightName nvarchar(50) COLLATE NOCASE);

-- WX：职位、职位模板、职位权限、组织架构
create table School_Position (
    PositionID integer primary key autoincrement, PositionName nvarchar(50) COLLATE NOCASE, SchoolID nvarchar(36) COLLATE NOCASE
);

create table School_Position_Template (TemplateName nvarchar(50) COLLATE NOCASE);

create table School_Position_Right (PositionID int, RightID nvarchar(1000) COLLATE NOCASE);

create table School_Organization (
    OrganizationName nvarchar(50) COLLATE NOCASE, OrganizationLevel int, ParentID int, SchoolID nvarchar(36) COLLATE NOCASE
);

-- WX：班级类型、渠道、课程类型、教材杂费（按列序插入，列须正好如下）
create table School_Class_Profile_Type (TypeID int, SchoolID nvarchar(36) COLLATE NOCASE, TypeName nvarchar(50) COLLATE NOCASE, sort int);

create table Student_Channel (SchoolID nvarchar(36) COLLATE NOCASE, ChannelID int, ChannelName nvarchar(50) COLLATE NOCASE);

create table School_Course_Type (SchoolID nvarchar(36) COLLATE NOCASE, TypeID int, TypeName nvarchar(50) COLLATE NOCASE, sort int);

create table tb_SundryFees (
    SchoolID nvarchar(36) COLLATE NOCASE, IsDelete int, Pic_Url nvarchar(200) COLLATE NOCASE, SundryName nvarchar(100) COLLATE NOCASE,
    SundryType nvarchar(20) COLLATE NOCASE, SaleNum int, Price decimal(18,2), SundryStatus nvarchar(10) COLLATE NOCASE, CreateTime datetime, sort int
);

-- WX：学生、课程、班级及班级学生
create table Fenvobex_Student (
    StudentID nvarchar(36) COLLATE NOCASE primary key, ClientId nvarchar(36) COLLATE NOCASE, UserName nvarchar(50) COLLATE NOCASE, Password nvarchar(50) COLLATE NOCASE,
    StudentName nvarchar(50) COLLATE NOCASE, Sex nvarchar(10) COLLATE NOCASE, Birthday datetime, Gardian_Name nvarchar(50) COLLATE NOCASE, Gardian_Tel nvarchar(50) COLLATE NOCASE,
    StudentStatus nvarchar(10) COLLATE NOCASE, Photo_Url nvarchar(200) COLLATE NOCASE, CreateTime datetime, IsEnabled int
);

create table School_Course (
    TypeID int, SchoolId nvarchar(36) COLLATE NOCASE, CourseName nvarchar(100) COLLATE NOCASE, CreateDate datetime, sort int
);

create table School_Class_Profile (
    Class_ID integer primary key autoincrement, School_ID nvarchar(36) COLLATE NOCASE, Photo_Url nvarchar(200) COLLATE NOCASE, Class_Name nvarchar(100) COLLATE NOCASE,
    Class_Number int, Class_Price decimal(18,2), Class_Capacity int, Class_Status nvarchar(10) COLLATE NOCASE, BeginDate datetime, EndDate datetime,
    CreateType nvarchar(20) COLLATE NOCASE, CreateDate datetime, IsDelete int, IsCommon int, ClassPA nvarchar(50) COLLATE NOCASE
);

create table School_Class_Student (
    TID nvarchar(36) COLLATE NOCASE primary key, Class_ID int, StudentID nvarchar(36) COLLATE NOCASE, IsDelete int, StudyType int,
    CreateDateTime datetime, OriginalOrderID int, SchoolID nvarchar(36) COLLATE NOCASE, ClassPrice decimal(18,2)
);

-- 新建学校时按名称查找的全局角色（每个名称一行），及复制给新学校的职位模板
insert into SMS05_Organization(TID, IsDelete, OrgName, sort, ParentID, Level) values ('1ffeff3c-e9c8-40ad-9984-e3dcd665bd95', 0, '校长', 1, '0EE30540-6857-4458-A274-AB557E9A38EE', '2');
insert into SMS05_Organization(TID, IsDelete, OrgName, sort, ParentID, Level) values ('1b54e256-05ca-4657-92ff-8007b92635f8', 0, '销售主管', 2, '0EE30540-6857-4458-A274-AB557E9A38EE', '2');
insert into SMS05_Organization(TID, IsDelete, OrgName, sort, ParentID, Level) values ('2d5a491c-df06-4ff0-b534-7f06fc354307', 0, '教务主管', 3, '0EE30540-6857-4458-A274-AB557E9A38EE', '2');
insert into School_Position_Template(TemplateName) values ('校长');

-- ==== Issue 12: Activities and community: activity templates, the level game, the campus community, likes, notices ====
-- 活动页：TempType = template 的行为模板（SchoolID 为空时各校共用），其余为本人由模板生成的活动
create table MS30_ActivityTemplate (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    Title nvarchar(200) COLLATE NOCASE, Category nvarchar(50) COLLATE NOCASE, PageLink nvarchar(500) COLLATE NOCASE, MainContent nvarchar(4000) COLLATE NOCASE,
    CoverImgUrl nvarchar(500) COLLATE NOCASE, QRCodeUrl nvarchar(500) COLLATE NOCASE, ZipUrl nvarchar(500) COLLATE NOCASE, ZipContent nvarchar(4000) COLLATE NOCASE,
    TempType nvarchar(20) COLLATE NOCASE, ActivityDate nvarchar(50) COLLATE NOCASE, ActiveAddress nvarchar(200) COLLATE NOCASE, Remark nvarchar(500) COLLATE NOCASE
);

-- 闯关游戏：每次过关一行（每级 3 关），及获得的图片
create table MS35_ActivityWinter_nian (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    PersonID nvarchar(36) COLLATE NOCASE, AType int, Level int, ClassNo int
);

create table TS35_ActivityWinter_nian_img (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    PersonID nvarchar(36) COLLATE NOCASE, ImgID nvarchar(36) COLLATE NOCASE, ICount int
);

-- 校园微社区：ParentID 为空的是帖子，其余是回复（可回复回复）；点赞 good、关注 see
create table MS31_SchoolCommunity (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    PersonID nvarchar(36) COLLATE NOCASE, Title nvarchar(200) COLLATE NOCASE, MainContent nvarchar(4000) COLLATE NOCASE, ParentID nvarchar(36) COLLATE NOCASE,
    IsEssence int, IsTop int, IsNew int, LastAnswerDateTime datetime
);

create table TS31_01_NoteOperation (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    PersonID nvarchar(36) COLLATE NOCASE, NoteID nvarchar(36) COLLATE NOCASE, Type nvarchar(20) COLLATE NOCASE, DoCount int
);

-- 点赞：RType 为记录所属模块（homework = MS75_StudentExamingLog）
create table MS33_DoLaud (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    PersonID nvarchar(36) COLLATE NOCASE, RecordID nvarchar(36) COLLATE NOCASE, RType nvarchar(20) COLLATE NOCASE, RCount int
);

-- 学生的作业提交记录（被点赞的作业）
create table MS75_StudentExamingLog (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    StudentID nvarchar(36) COLLATE NOCASE
);

-- 学生积分明细（ScoreID = MS11_ScoreSet.TID，ModuleID 为来源记录）
create table TS11_01_PersonScore (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    PersonID nvarchar(36) COLLATE NOCASE, ClassID nvarchar(36) COLLATE NOCASE, ScoreID nvarchar(36) COLLATE NOCASE, score int,
    ModuleType nvarchar(20) COLLATE NOCASE, ModuleID nvarchar(36) COLLATE NOCASE
);

-- WX：学生的旧积分记录（LaudDAO.SaveOldScore）
create table Student_Score_Record (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE, StudentID nvarchar(36) COLLATE NOCASE, ClassID nvarchar(36) COLLATE NOCASE,
    Score int, Remark nvarchar(200) COLLATE NOCASE, CreateTime datetime
);

-- 系统公告（SchoolID 为空的行发给所有学校；Type 为通知类型）及其查看记录
create table MS32_Notice (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    Title nvarchar(100) COLLATE NOCASE, Content nvarchar(4000) COLLATE NOCASE, Type nvarchar(20) COLLATE NOCASE
);

create table TS32_01_NoticeRead (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    PersonID nvarchar(36) COLLATE NOCASE, NoteID nvarchar(36) COLLATE NOCASE, Type nvarchar(20) COLLATE NOCASE, DoCount int
);
