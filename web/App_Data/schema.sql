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

-- ==== Issue 10: Questions and exams: the question bank, exam papers, exam plans, reward points ====
-- 题库元素（单词、句子）
create table MS70_Questions_Element (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    EN_Title nvarchar(500) COLLATE NOCASE, CN_Title nvarchar(500) COLLATE NOCASE, Label nvarchar(500) COLLATE NOCASE, Qs_Img nvarchar(500) COLLATE NOCASE,
    Qs_Audio nvarchar(500) COLLATE NOCASE, Qs_Mode nvarchar(36) COLLATE NOCASE, Remark nvarchar(500) COLLATE NOCASE, LanguageKey nvarchar(10) COLLATE NOCASE,
    word_type nvarchar(200) COLLATE NOCASE, name_type nvarchar(200) COLLATE NOCASE, vowel_type nvarchar(200) COLLATE NOCASE, consonant_type nvarchar(200) COLLATE NOCASE,
    tense_type nvarchar(200) COLLATE NOCASE, voice_type nvarchar(200) COLLATE NOCASE, sentence_type nvarchar(200) COLLATE NOCASE, theme_type nvarchar(200) COLLATE NOCASE,
    scene_type nvarchar(200) COLLATE NOCASE, edition_type nvarchar(200) COLLATE NOCASE
);

-- 题库元素的单词音频
create table TS70_02_Element_ExtendForWordAudio (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    ele_ID nvarchar(36) COLLATE NOCASE, AudioUrl nvarchar(500) COLLATE NOCASE, sort int
);

-- 题目（题干与选项同表）
create table MS71_QuestionsBank (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    ParentID nvarchar(36) COLLATE NOCASE, ele_Mode nvarchar(10) COLLATE NOCASE, Qs_Mode nvarchar(36) COLLATE NOCASE, EN_Title nvarchar(1000) COLLATE NOCASE,
    CN_Title nvarchar(1000) COLLATE NOCASE, Qs_Img nvarchar(500) COLLATE NOCASE, Qs_Audio nvarchar(500) COLLATE NOCASE, answer nvarchar(500) COLLATE NOCASE,
    IsShowTitle int, IsShowImg int, IsShowAudio int, IsEnabled int,
    IsSync int, SyncDateTime datetime, QsCode nvarchar(20) COLLATE NOCASE, Remark nvarchar(500) COLLATE NOCASE,
    OptionCode nvarchar(10) COLLATE NOCASE, OptionSort int, knowCode nvarchar(100) COLLATE NOCASE, word_type nvarchar(200) COLLATE NOCASE,
    name_type nvarchar(200) COLLATE NOCASE, vowel_type nvarchar(200) COLLATE NOCASE, consonant_type nvarchar(200) COLLATE NOCASE, tense_type nvarchar(200) COLLATE NOCASE,
    voice_type nvarchar(200) COLLATE NOCASE, sentence_type nvarchar(200) COLLATE NOCASE, theme_type nvarchar(200) COLLATE NOCASE, scene_type nvarchar(200) COLLATE NOCASE,
    edition_type nvarchar(200) COLLATE NOCASE
);

-- 题目的引导图
create table TS71_01_Element_ExtendForLine (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    ele_ID nvarchar(36) COLLATE NOCASE, ImgType nvarchar(20) COLLATE NOCASE, ImgUrl nvarchar(500) COLLATE NOCASE, sort int
);

-- 题目的对话单词音频
create table TS71_02_Element_ExtendForWordAudio (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    ele_ID nvarchar(36) COLLATE NOCASE, AudioUrl nvarchar(500) COLLATE NOCASE, sort int
);

-- 系统键值字典
create table SCM01_SystemKeyInfo (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    CodeCategory nvarchar(10) COLLATE NOCASE, [Key] nvarchar(50) COLLATE NOCASE, Value nvarchar(200) COLLATE NOCASE, Language nvarchar(10) COLLATE NOCASE,
    IsEnabled int, sort int, Remark nvarchar(500) COLLATE NOCASE, ParentID nvarchar(36) COLLATE NOCASE
);

-- 题型（各校共用的参考数据，SchoolID 为空）
create table MS74_QuestionMode (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    ModeType nvarchar(50) COLLATE NOCASE, ModeName nvarchar(100) COLLATE NOCASE, LinkUrl nvarchar(500) COLLATE NOCASE, sort int
);

-- 试卷
create table MS72_ExamPaper (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    ExamCode nvarchar(20) COLLATE NOCASE, TestName nvarchar(200) COLLATE NOCASE, [Range] nvarchar(50) COLLATE NOCASE, [Type] nvarchar(50) COLLATE NOCASE,
    Mode nvarchar(50) COLLATE NOCASE, QsNum int, SumScore int, WordNum int,
    SentenceNum int, TalkNum int, EssayNum int, IsEnabled int,
    IsUse int, Content nvarchar(2000) COLLATE NOCASE, EditionType nvarchar(200) COLLATE NOCASE
);

-- 试卷中的题目（题库题目的副本）
create table TS72_01_ExamDetail (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    ExamID nvarchar(36) COLLATE NOCASE, OriginalQuestionID nvarchar(36) COLLATE NOCASE, Qs_Mode nvarchar(36) COLLATE NOCASE, OriginalQsCode nvarchar(20) COLLATE NOCASE,
    CN_Title nvarchar(1000) COLLATE NOCASE, EN_Title nvarchar(1000) COLLATE NOCASE, Qs_Audio nvarchar(500) COLLATE NOCASE, Qs_Img nvarchar(500) COLLATE NOCASE,
    IsShowAudio int, IsShowImg int, IsShowTitle int, Answer nvarchar(500) COLLATE NOCASE,
    Score int, sort int
);

-- 试卷题目的选项
create table TS72_02_ExamDetail_Option (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    DetailID nvarchar(36) COLLATE NOCASE, Code nvarchar(10) COLLATE NOCASE, TextOption nvarchar(1000) COLLATE NOCASE, ImgOption nvarchar(500) COLLATE NOCASE,
    AudioOption nvarchar(500) COLLATE NOCASE, sort int
);

-- 试卷题目的引导图
create table TS72_03_ExamDetail_Line (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    DetailID nvarchar(36) COLLATE NOCASE, ImgType nvarchar(20) COLLATE NOCASE, ImgUrl nvarchar(500) COLLATE NOCASE, sort int
);

-- 试卷题目的单词音频
create table TS72_04_ExamDetail_WordAudio (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    DetailID nvarchar(36) COLLATE NOCASE, AudioUrl nvarchar(500) COLLATE NOCASE, sort int
);

-- 教材版本树
create table MS73_ExamPaper_Edition (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    ECode nvarchar(10) COLLATE NOCASE, EName nvarchar(100) COLLATE NOCASE, lvl int, ParentCode nvarchar(10) COLLATE NOCASE,
    ImgUrl nvarchar(500) COLLATE NOCASE
);

-- 组卷计划
create table MS76_ExamPlan (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    PlanType nvarchar(50) COLLATE NOCASE, [Range] nvarchar(200) COLLATE NOCASE, IsEnabled int, IsComplete int
);

-- 组卷计划的模式
create table TS76_01_ExamPlan_Mode (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    PlanID nvarchar(36) COLLATE NOCASE, ModeID nvarchar(50) COLLATE NOCASE, TypeID nvarchar(10) COLLATE NOCASE, ModeName nvarchar(100) COLLATE NOCASE,
    ExamID nvarchar(36) COLLATE NOCASE, ExamCode nvarchar(20) COLLATE NOCASE
);

-- 计划模式的题型配额
create table TS76_02_ExamPlan_Detail (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    ModeID nvarchar(36) COLLATE NOCASE, QsTypeID nvarchar(36) COLLATE NOCASE, PlanNum int, AddNum int
);

-- 计划模式选取的题目
create table TS76_03_PlanDetail_QsInfo (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    ModeID nvarchar(36) COLLATE NOCASE, QsMode nvarchar(36) COLLATE NOCASE, QsID nvarchar(36) COLLATE NOCASE
);

-- 学生积分记录
create table TS11_01_PersonScore (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    ClassID nvarchar(36) COLLATE NOCASE, PersonID nvarchar(36) COLLATE NOCASE, ScoreID nvarchar(36) COLLATE NOCASE, score int,
    ModuleType nvarchar(20) COLLATE NOCASE, ModuleID nvarchar(36) COLLATE NOCASE
);

-- 知识点（Q015）：GetPlanDetail 按名称读取 KCode1..KCode4（核验、简单、日常、考试），各校共用
insert into SCM01_SystemKeyInfo(TID, IsDelete, CodeCategory, [Key], Value, Language, IsEnabled, sort) values ('6a0f3c1e-5b1d-4c59-9a51-0d7f1b2c3e01', 0, 'Q015', '1', '核验', 'CN', 1, 1);
insert into SCM01_SystemKeyInfo(TID, IsDelete, CodeCategory, [Key], Value, Language, IsEnabled, sort) values ('6a0f3c1e-5b1d-4c59-9a51-0d7f1b2c3e02', 0, 'Q015', '2', '简单', 'CN', 1, 2);
insert into SCM01_SystemKeyInfo(TID, IsDelete, CodeCategory, [Key], Value, Language, IsEnabled, sort) values ('6a0f3c1e-5b1d-4c59-9a51-0d7f1b2c3e03', 0, 'Q015', '3', '日常', 'CN', 1, 3);
insert into SCM01_SystemKeyInfo(TID, IsDelete, CodeCategory, [Key], Value, Language, IsEnabled, sort) values ('6a0f3c1e-5b1d-4c59-9a51-0d7f1b2c3e04', 0, 'Q015', '4', '考试', 'CN', 1, 4);
