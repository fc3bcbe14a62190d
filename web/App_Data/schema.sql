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

-- ==== Issue 8: Sales: consultations and leads, the sales workbench, resource orders ====
-- 销售咨询（客资）；CreatePersonID 为 'sync' 的是扫码报名自动生成的咨询
create table MS46_SaleConsult (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    OrderNo nvarchar(30) COLLATE NOCASE, CustomSource nvarchar(20) COLLATE NOCASE, StudentID nvarchar(36) COLLATE NOCASE, StudentName nvarchar(50) COLLATE NOCASE,
    Sex int, ParentName nvarchar(50) COLLATE NOCASE, ParentTel nvarchar(50) COLLATE NOCASE, ParentMobile nvarchar(50) COLLATE NOCASE, WeChatNo nvarchar(50) COLLATE NOCASE,
    Birthday nvarchar(20) COLLATE NOCASE, ChannelID int, ConsultType int, IntroducePersonID nvarchar(36) COLLATE NOCASE, IntentionLevel int,
    Content nvarchar(1000) COLLATE NOCASE, FollowPersonID nvarchar(36) COLLATE NOCASE, ListCourseID nvarchar(500) COLLATE NOCASE, ListCourseName nvarchar(1000) COLLATE NOCASE,
    OldSchoolName nvarchar(100) COLLATE NOCASE, InvitationPerson nvarchar(50) COLLATE NOCASE, Stage nvarchar(20) COLLATE NOCASE, Institution nvarchar(100) COLLATE NOCASE,
    CallNum int, LastFollowContent nvarchar(1000) COLLATE NOCASE, LastFollowDate datetime, LastFollowType int, ShareDate datetime
);

-- 咨询的客户标签
create table TS46_01_ConsultLabel (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    ConsultID nvarchar(36) COLLATE NOCASE, LabelID nvarchar(36) COLLATE NOCASE
);

-- 跟进记录（创建时间、创建人即跟进时间、跟进人）
create table TS46_02_FollowRecord (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    ConsultID nvarchar(36) COLLATE NOCASE, Content nvarchar(1000) COLLATE NOCASE, NextConsultDate datetime
);

-- 跟进状态日志
create table TS46_03_FollowTypeLog (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    ConsultID nvarchar(36) COLLATE NOCASE, FollowType int
);

-- 试听约课（ClassID 为 School_Class_Profile.Class_ID）
create table TS46_04_AppointClass (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    AppointNo nvarchar(30) COLLATE NOCASE, ConsultID nvarchar(36) COLLATE NOCASE, ClassID int, AppointDate datetime, IsAttend int
);

-- 试听回访
create table TS46_05_AppointClass_CallBack (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    AppointID nvarchar(36) COLLATE NOCASE, Content nvarchar(1000) COLLATE NOCASE
);

-- 销售字典：DictType = ConsultType（咨询类型）、IntentionLevel（意向度）、FollowType（跟进状态）、Label（客户标签）；SchoolID 为空的行各校共用
create table Sale_Dictionary (
    SchoolID nvarchar(36) COLLATE NOCASE, DictType nvarchar(20) COLLATE NOCASE, DictID int, DictName nvarchar(50) COLLATE NOCASE, sort int
);

-- 网上订单及明细（会员开通订单也记在这里，StudentID 为开通的人员）
create table MS61_OrderOnline (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    OrderNo nvarchar(30) COLLATE NOCASE, OrderDate datetime, IsPay int, OrderAmount decimal(18,2), PayDate datetime, StudentID nvarchar(36) COLLATE NOCASE
);

create table TS61_01_OrderDetail (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    OrderID nvarchar(36) COLLATE NOCASE, ProductID nvarchar(36) COLLATE NOCASE, ProductName nvarchar(100) COLLATE NOCASE, BuyNum int, BuyPrice decimal(18,2), CostPrice decimal(18,2)
);

-- 资源产品（各校共用，如 P379 教师会员、P380 学生会员；ProductDuration 为月数）
create table MS60_ResourceProduct (
    ProductID nvarchar(36) COLLATE NOCASE primary key, ProductName nvarchar(100) COLLATE NOCASE, EnglishName nvarchar(100) COLLATE NOCASE,
    ProductPrice decimal(18,2), ProductDuration int, ProductPicUrl nvarchar(200) COLLATE NOCASE, ProductNumber int,
    ResourcesTypeName nvarchar(50) COLLATE NOCASE, IsDelete int default 0
);

-- 学生的课程系列权限
create table MS53_StudentCourseRight (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    StudentID nvarchar(36) COLLATE NOCASE, SeriesID nvarchar(36) COLLATE NOCASE, EndDate datetime
);

-- 人员的会员开通（PType：教师会员、学生会员；NextPayDate 为到期日）
create table MS62_Person_Resources (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    PersonID nvarchar(36) COLLATE NOCASE, PType nvarchar(20) COLLATE NOCASE, ProductID nvarchar(36) COLLATE NOCASE, NextPayDate datetime, IsRenew int
);

-- 系统公告（SchoolID 为空的行发给所有学校）
create table MS32_Notice (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    Title nvarchar(100) COLLATE NOCASE, Content nvarchar(4000) COLLATE NOCASE
);

-- 代码中写定的跟进状态（1 新增、2 已分配、3 已约课未试听、4 已试听、9 待回访）、咨询类型（6 转介绍）与意向度（默认 1）
insert into Sale_Dictionary(DictType, DictID, DictName, sort) values ('FollowType', 1, '新增', 1);
insert into Sale_Dictionary(DictType, DictID, DictName, sort) values ('FollowType', 2, '已分配', 2);
insert into Sale_Dictionary(DictType, DictID, DictName, sort) values ('FollowType', 3, '已约课', 3);
insert into Sale_Dictionary(DictType, DictID, DictName, sort) values ('FollowType', 4, '已试听', 4);
insert into Sale_Dictionary(DictType, DictID, DictName, sort) values ('FollowType', 9, '待回访', 5);
insert into Sale_Dictionary(DictType, DictID, DictName, sort) values ('ConsultType', 1, '来电', 1);
insert into Sale_Dictionary(DictType, DictID, DictName, sort) values ('ConsultType', 2, '来访', 2);
insert into Sale_Dictionary(DictType, DictID, DictName, sort) values ('ConsultType', 6, '转介绍', 6);
insert into Sale_Dictionary(DictType, DictID, DictName, sort) values ('IntentionLevel', 1, '一般', 1);
insert into Sale_Dictionary(DictType, DictID, DictName, sort) values ('IntentionLevel', 2, '较强', 2);
insert into Sale_Dictionary(DictType, DictID, DictName, sort) values ('IntentionLevel', 3, '强烈', 3);
