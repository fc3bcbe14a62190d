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
    Remark nvarchar(500) COLLATE NOCASE, IsSync int, Stage nvarchar(50) COLLATE NOCASE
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
    StudentStatus nvarchar(10) COLLATE NOCASE, Photo_Url nvarchar(200) COLLATE NOCASE, CreateTime datetime, IsEnabled int,
    IsActivation int, ActivateEndDate datetime, Student_Addr1 nvarchar(200) COLLATE NOCASE,
    Gardian2_Name nvarchar(50) COLLATE NOCASE, Gardian2_Tel nvarchar(50) COLLATE NOCASE, RecommendStudentID nvarchar(36) COLLATE NOCASE,
    IsFormal int
);

create table School_Course (
    CourseID integer primary key autoincrement, TypeID int, SchoolId nvarchar(36) COLLATE NOCASE, CourseName nvarchar(100) COLLATE NOCASE, CreateDate datetime, sort int
);

create table School_Class_Profile (
    Class_ID integer primary key autoincrement, School_ID nvarchar(36) COLLATE NOCASE, Photo_Url nvarchar(200) COLLATE NOCASE, Class_Name nvarchar(100) COLLATE NOCASE,
    Class_Number int, Class_Price decimal(18,2), Class_Capacity int, Class_Status nvarchar(10) COLLATE NOCASE, BeginDate datetime, EndDate datetime,
    CreateType nvarchar(20) COLLATE NOCASE, CreateDate datetime, IsDelete int, IsCommon int, ClassPA nvarchar(50) COLLATE NOCASE,
    CourseID int, ClassTypeID int, TeacherID nvarchar(36) COLLATE NOCASE, ClassPeriod nvarchar(50) COLLATE NOCASE
);

create table School_Class_Student (
    TID nvarchar(36) COLLATE NOCASE primary key, Class_ID int, StudentID nvarchar(36) COLLATE NOCASE, IsDelete int, StudyType int,
    CreateDateTime datetime, OriginalOrderID int, SchoolID nvarchar(36) COLLATE NOCASE, ClassPrice decimal(18,2),
    ClassNum int, ClassAmount decimal(18,2), Selected int, ExpireStatus nvarchar(20) COLLATE NOCASE, LastUpdateDateTime datetime
);

-- ==== 总部客户服务日志与产品销售 ====
-- 校区服务日志及其图片、附件（图片、附件按列序插入，列须正好如下）
create table MS38_SchoolServerLog (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    Title nvarchar(200) COLLATE NOCASE, Content nvarchar(4000) COLLATE NOCASE, Link nvarchar(500) COLLATE NOCASE, Stage nvarchar(50) COLLATE NOCASE, IsImportant int
);

create table TS38_01_SchoolServerLog_Img (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    LogID nvarchar(36) COLLATE NOCASE, ImgUrl nvarchar(500) COLLATE NOCASE
);

create table TS38_02_SchoolServerLog_Files (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    LogID nvarchar(36) COLLATE NOCASE, FilesUrl nvarchar(500) COLLATE NOCASE
);

-- WX：总部向学校销售的订单（含账户收支与款项分类）、订单明细及产品分类（产品见 Res_Product）
create table School_Order (
    OrderID nvarchar(50) COLLATE NOCASE primary key, ClientID nvarchar(36) COLLATE NOCASE, OrderDate datetime, CreateDate datetime,
    OrderType nvarchar(20) COLLATE NOCASE, OrderStatus int default 0, CollectionCompany nvarchar(100) COLLATE NOCASE, OrderAmount decimal(18,2) default 0,
    AddAmount decimal(18,2) default 0, MinusAmount decimal(18,2) default 0, CurrentBalance decimal(18,2) default 0,
    jiameng decimal(18,2) default 0, xiangmu decimal(18,2) default 0, ziyou decimal(18,2) default 0, waigou decimal(18,2) default 0, qita decimal(18,2) default 0,
    youhui decimal(18,2) default 0, tuifei decimal(18,2) default 0, tuikuan decimal(18,2) default 0, zhuanxiang decimal(18,2) default 0,
    Notes nvarchar(500) COLLATE NOCASE
);

create table School_Order_Dtl (
    OrderID nvarchar(50) COLLATE NOCASE, ProductID nvarchar(20) COLLATE NOCASE, OutNum int default 0, OrderAmount decimal(18,2) default 0, Notes nvarchar(500) COLLATE NOCASE,
    AddAmount decimal(18,2) default 0, MinusAmount decimal(18,2) default 0
);

create table School_Product_Struct (
    StructID integer primary key autoincrement, StructName nvarchar(50) COLLATE NOCASE, ParentID int default 0, StructLevel int
);

-- 新建学校时按名称查找的全局角色（每个名称一行），及复制给新学校的职位模板
insert into SMS05_Organization(TID, IsDelete, OrgName, sort, ParentID, Level) values ('1ffeff3c-e9c8-40ad-9984-e3dcd665bd95', 0, '校长', 1, '0EE30540-6857-4458-A274-AB557E9A38EE', '2');
insert into SMS05_Organization(TID, IsDelete, OrgName, sort, ParentID, Level) values ('1b54e256-05ca-4657-92ff-8007b92635f8', 0, '销售主管', 2, '0EE30540-6857-4458-A274-AB557E9A38EE', '2');
insert into SMS05_Organization(TID, IsDelete, OrgName, sort, ParentID, Level) values ('2d5a491c-df06-4ff0-b534-7f06fc354307', 0, '教务主管', 3, '0EE30540-6857-4458-A274-AB557E9A38EE', '2');
insert into School_Position_Template(TemplateName) values ('校长');

-- ==== Homework and courseware: homework, CMS classes and statistics, the courseware cloud, courseware models, page tree ====
-- X-World（YOYO）课程内容：单元、模板（题型页）、模板内容（各校共用）
create table CMS_S_YOYO_Unit (
    Unit_Id integer primary key, Course_Id int, Unit_Name nvarchar(100) COLLATE NOCASE, EBookUrl nvarchar(200) COLLATE NOCASE, Sort int
);

create table CMS_S_YOYO_Mode (
    Mode_Id integer primary key, Unit_Id int, Mode_Cover_Pic nvarchar(200) COLLATE NOCASE, Mode_Name nvarchar(100) COLLATE NOCASE,
    Mode_Type nvarchar(50) COLLATE NOCASE, Mode_BgColor nvarchar(20) COLLATE NOCASE, Mode_Sort int, Statistic_Type nvarchar(20) COLLATE NOCASE, LinkUrl nvarchar(50) COLLATE NOCASE
);

create table CMS_S_YOYO_ModeContent (
    Content_Id integer primary key, Mode_Id int, Eng_Sentence nvarchar(500) COLLATE NOCASE, Chn_Sentence nvarchar(500) COLLATE NOCASE,
    Pic_Url nvarchar(200) COLLATE NOCASE, Audio_Url nvarchar(200) COLLATE NOCASE, Video_Url nvarchar(200) COLLATE NOCASE, AudioLength int, Sort int
);

-- 试卷、试卷中的题目（题库各校共用）、题型，及题目的选项、配图、单词音频
create table MS72_ExamPaper (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    ExamCode nvarchar(20) COLLATE NOCASE, TestName nvarchar(100) COLLATE NOCASE, [Type] nvarchar(20) COLLATE NOCASE, Mode nvarchar(20) COLLATE NOCASE,
    EditionType nvarchar(200) COLLATE NOCASE, IsUse int,
    [Range] nvarchar(50) COLLATE NOCASE, QsNum int, SumScore int, WordNum int, SentenceNum int, TalkNum int, EssayNum int, IsEnabled int, Content nvarchar(2000) COLLATE NOCASE
);

create table TS72_01_ExamDetail (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    ExamID nvarchar(36) COLLATE NOCASE, Qs_Mode nvarchar(36) COLLATE NOCASE, OriginalQsCode nvarchar(20) COLLATE NOCASE, EN_Title nvarchar(500) COLLATE NOCASE, CN_Title nvarchar(500) COLLATE NOCASE,
    Qs_Img nvarchar(200) COLLATE NOCASE, Qs_Audio nvarchar(200) COLLATE NOCASE, IsShowAudio int, IsShowImg int, IsShowTitle int, Answer nvarchar(200) COLLATE NOCASE, sort int,
    OriginalQuestionID nvarchar(36) COLLATE NOCASE, Score int
);

create table MS74_QuestionMode (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    ModeType nvarchar(50) COLLATE NOCASE, ModeName nvarchar(50) COLLATE NOCASE, LinkUrl nvarchar(50) COLLATE NOCASE, sort int
);

create table TS72_02_ExamDetail_Option (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    DetailID nvarchar(36) COLLATE NOCASE, Code nvarchar(10) COLLATE NOCASE, TextOption nvarchar(500) COLLATE NOCASE, ImgOption nvarchar(200) COLLATE NOCASE, AudioOption nvarchar(200) COLLATE NOCASE, sort int
);

create table TS72_03_ExamDetail_Line (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    DetailID nvarchar(36) COLLATE NOCASE, ImgType nvarchar(20) COLLATE NOCASE, ImgUrl nvarchar(200) COLLATE NOCASE, sort int
);

create table TS72_04_ExamDetail_WordAudio (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    DetailID nvarchar(36) COLLATE NOCASE, AudioUrl nvarchar(200) COLLATE NOCASE, sort int
);

-- 学生做题记录：一次提交、其中一张试卷、选择题作答、口语作答
create table MS75_StudentExamingLog (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    StudentID nvarchar(36) COLLATE NOCASE, HomeworkID nvarchar(36) COLLATE NOCASE, CourseUnitName nvarchar(100) COLLATE NOCASE, SubmitCode nvarchar(20) COLLATE NOCASE,
    SeriesID int, CourseID int, TableRemark nvarchar(50) COLLATE NOCASE, IsAddScore int default 0
);

create table TS75_01_ExamDetailLog (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    LogID nvarchar(36) COLLATE NOCASE, ExamID nvarchar(36) COLLATE NOCASE, ExamingTime int, TestScore int, TalkScore int, Integral int
);

create table TS75_02_SelectDetailLog (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    DetailID nvarchar(36) COLLATE NOCASE, ExQuestionID nvarchar(36) COLLATE NOCASE, StudentAnswer nvarchar(200) COLLATE NOCASE, IsRight int, AnswerTime int
);

create table TS75_03_TalkDetailLog (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    DetailID nvarchar(36) COLLATE NOCASE, ExQuestionID nvarchar(36) COLLATE NOCASE, Integrity int, Fluency int, Speaks int, Phoneme int, TalkScore int, AnswerTime int,
    StudentAudioUrl nvarchar(200) COLLATE NOCASE, QsTitle nvarchar(500) COLLATE NOCASE, SysAudioUrl nvarchar(200) COLLATE NOCASE
);

-- ==== Activities and community: activity templates, the level game, the campus community, likes, notices ====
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

-- 课件云：类型与游戏场景字典（CodeType = cwtype 课件类型、pktype 游戏场景、mode 场景模式）
create table MS82_CwCode (
    TID nvarchar(36) COLLATE NOCASE primary key, CodeType nvarchar(20) COLLATE NOCASE, Code nvarchar(50) COLLATE NOCASE, CodeName nvarchar(50) COLLATE NOCASE,
    Url nvarchar(200) COLLATE NOCASE, ImgUrl nvarchar(200) COLLATE NOCASE, sort int
);

-- 课件标签、课件模型及其步骤
create table MS83_CwLabel (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    LabelNo nvarchar(20) COLLATE NOCASE, LabelName nvarchar(50) COLLATE NOCASE, SchoolCode nvarchar(50) COLLATE NOCASE
);

create table MS84_CwModel (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    CwNo nvarchar(20) COLLATE NOCASE, CwTitle nvarchar(100) COLLATE NOCASE, CwType nvarchar(20) COLLATE NOCASE, Describe nvarchar(500) COLLATE NOCASE,
    Label nvarchar(500) COLLATE NOCASE, IsRes int, CwStatus nvarchar(20) COLLATE NOCASE, EditionNo nvarchar(20) COLLATE NOCASE, RM1 nvarchar(500) COLLATE NOCASE
);

create table TS84_01_CwModelDetail (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    ModelID nvarchar(36) COLLATE NOCASE, Title nvarchar(100) COLLATE NOCASE, Describe nvarchar(500) COLLATE NOCASE, ImgUrl nvarchar(200) COLLATE NOCASE,
    FileUrl nvarchar(200) COLLATE NOCASE, FileName nvarchar(100) COLLATE NOCASE, PKType nvarchar(50) COLLATE NOCASE, PKMode nvarchar(50) COLLATE NOCASE, TestCode nvarchar(20) COLLATE NOCASE,
    sort int, RM1 nvarchar(200) COLLATE NOCASE, RM2 nvarchar(200) COLLATE NOCASE, RM3 nvarchar(200) COLLATE NOCASE, RM4 nvarchar(200) COLLATE NOCASE
);

-- 课件云：阶梯树（级别、单元）、节点下的课件包（普通 Common / AI）及包中的课件
create table MS85_CwStepTree (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    ParentID nvarchar(36) COLLATE NOCASE, FstName nvarchar(100) COLLATE NOCASE, SecName nvarchar(100) COLLATE NOCASE, Describe nvarchar(500) COLLATE NOCASE,
    ImgUrl nvarchar(200) COLLATE NOCASE, Remark nvarchar(500) COLLATE NOCASE, sort int, IsLock int, IsCreateRoom int
);

create table MS86_DecClassroom (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    TreeID nvarchar(36) COLLATE NOCASE, Title nvarchar(100) COLLATE NOCASE, PannelType nvarchar(20) COLLATE NOCASE, CwType nvarchar(20) COLLATE NOCASE,
    CwModelID nvarchar(36) COLLATE NOCASE, CwModelEdNo nvarchar(20) COLLATE NOCASE, Remark nvarchar(500) COLLATE NOCASE, sort int, IsLock int
);

create table TS86_01_ClassroomCwDetail (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    RoomID nvarchar(36) COLLATE NOCASE, ModelID nvarchar(36) COLLATE NOCASE, Title nvarchar(100) COLLATE NOCASE, Describe nvarchar(500) COLLATE NOCASE, ImgUrl nvarchar(200) COLLATE NOCASE,
    FileUrl nvarchar(200) COLLATE NOCASE, FileName nvarchar(100) COLLATE NOCASE, PKType nvarchar(50) COLLATE NOCASE, PKMode nvarchar(50) COLLATE NOCASE, TestCode nvarchar(20) COLLATE NOCASE,
    sort int, RM1 nvarchar(200) COLLATE NOCASE, RM2 nvarchar(200) COLLATE NOCASE, RM3 nvarchar(200) COLLATE NOCASE, RM4 nvarchar(200) COLLATE NOCASE
);

-- CMS 班级（绑定课件包）、班级学生、CMS 学生账号
create table MS95_CmsClass (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    ClassName nvarchar(100) COLLATE NOCASE, TeacherName nvarchar(50) COLLATE NOCASE, CwRoomID nvarchar(36) COLLATE NOCASE, ClassImgUrl nvarchar(200) COLLATE NOCASE,
    HwTestID nvarchar(36) COLLATE NOCASE, Remark nvarchar(500) COLLATE NOCASE
);

create table MS96_CmsClass_Student (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    StudentID nvarchar(36) COLLATE NOCASE, CwClassID nvarchar(36) COLLATE NOCASE, IsBinding int
);

create table MS97_CmsStudent (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    StudentName nvarchar(50) COLLATE NOCASE, Username nvarchar(50) COLLATE NOCASE, ImgUrl nvarchar(200) COLLATE NOCASE
);

-- CMS 页面树（RM2 为上级页面，顶级为空；SchoolID 为空的页面各校共用）
create table CMS_TablePages (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    PageName nvarchar(100) COLLATE NOCASE, PageUrl nvarchar(200) COLLATE NOCASE, ImgUrl nvarchar(200) COLLATE NOCASE, sort int, RM2 nvarchar(36) COLLATE NOCASE
);
-- ==== WeChat mini-program management and the micro-site ====
-- 小程序活动及活动模板（IsTemp = 1）：ActType = common、card（好友助力解锁）、show
create table MS13_WeChart_Activity (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    ActName nvarchar(100) COLLATE NOCASE, ActTitle nvarchar(200) COLLATE NOCASE, BeginDate datetime, EndDate datetime, AudioTime nvarchar(20) COLLATE NOCASE, ImgUrl nvarchar(200) COLLATE NOCASE, Content ntext,
    AudioUrl nvarchar(200) COLLATE NOCASE, VideoUrl nvarchar(200) COLLATE NOCASE, OrgActivityID nvarchar(36) COLLATE NOCASE, ActivityUrl nvarchar(200) COLLATE NOCASE, MicCode nvarchar(50) COLLATE NOCASE, ActType nvarchar(20) COLLATE NOCASE, ActBackImgUrl nvarchar(200) COLLATE NOCASE,
    ShareImgUrl nvarchar(200) COLLATE NOCASE, ShareTitle nvarchar(200) COLLATE NOCASE, ActIntroduce ntext, IsRelease int, UnLockNum int, IsTemp int, TempQrCode nvarchar(200) COLLATE NOCASE,
    ActTipsImgUrl nvarchar(200) COLLATE NOCASE, ActCode nvarchar(50) COLLATE NOCASE, ReleasePersonID nvarchar(36) COLLATE NOCASE, LinkProductID nvarchar(50) COLLATE NOCASE
);

-- 活动轮播图
create table TS13_WeChart_Activity_Imgs (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    MicCode nvarchar(50) COLLATE NOCASE, ActID nvarchar(36) COLLATE NOCASE, ImgUrl nvarchar(200) COLLATE NOCASE
);

-- 活动卡片（IsLock = true 的卡片助力满 UnLockNum 人后解锁）
create table TS13_04_WeChart_Activity_Cards (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    ActID nvarchar(36) COLLATE NOCASE, FrontImgUrl nvarchar(200) COLLATE NOCASE, Title nvarchar(200) COLLATE NOCASE, Content ntext, sort int, IsLock nvarchar(10) COLLATE NOCASE
);

-- 卡片内容块
create table TS13_03_WeChart_Activity_Content (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    ActID nvarchar(36) COLLATE NOCASE, CardsID nvarchar(36) COLLATE NOCASE, Content ntext, CType nvarchar(20) COLLATE NOCASE, sort int
);

-- 活动分享记录
create table TS13_02_WeChart_Activity_ShareLog (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    ActID nvarchar(36) COLLATE NOCASE, ShareNo nvarchar(20) COLLATE NOCASE, SharePersonID nvarchar(36) COLLATE NOCASE, ShareSchoolID nvarchar(36) COLLATE NOCASE, MicCode nvarchar(50) COLLATE NOCASE,
    SunQrCode nvarchar(200) COLLATE NOCASE
);

-- 活动参与记录
create table MS14_WeChat_InActivity_Log (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    ActivityID nvarchar(36) COLLATE NOCASE, PersonID nvarchar(36) COLLATE NOCASE, OpenID nvarchar(100) COLLATE NOCASE, WeName nvarchar(100) COLLATE NOCASE, WeImgUrl nvarchar(200) COLLATE NOCASE, MicCode nvarchar(50) COLLATE NOCASE,
    UpLoadName nvarchar(100) COLLATE NOCASE, InTitle nvarchar(200) COLLATE NOCASE, VideoUrl nvarchar(200) COLLATE NOCASE, AudioUrl nvarchar(200) COLLATE NOCASE, AudioTime nvarchar(20) COLLATE NOCASE
);

-- 参与记录的图片
create table TS14_01_InActLog_Imgs (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    MicCode nvarchar(50) COLLATE NOCASE, LogID nvarchar(36) COLLATE NOCASE, ImgUrl nvarchar(200) COLLATE NOCASE
);

-- 参与记录的点赞
create table TS14_02_InActLog_Lauds (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    LogID nvarchar(36) COLLATE NOCASE, OpenID nvarchar(100) COLLATE NOCASE, WeName nvarchar(100) COLLATE NOCASE, WeImgUrl nvarchar(200) COLLATE NOCASE, LNum int
);

-- 小程序用户（粉丝）及其绑定的账号
create table MS10_WeChart_Person (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    OpenID nvarchar(100) COLLATE NOCASE, WeName nvarchar(100) COLLATE NOCASE, WeImgUrl nvarchar(200) COLLATE NOCASE, UserName nvarchar(50) COLLATE NOCASE, Password nvarchar(50) COLLATE NOCASE, OrgPersonID nvarchar(36) COLLATE NOCASE,
    OrgPersonName nvarchar(50) COLLATE NOCASE, AccType nvarchar(20) COLLATE NOCASE, MicCode nvarchar(50) COLLATE NOCASE, PhoneNo nvarchar(50) COLLATE NOCASE, Remark nvarchar(500) COLLATE NOCASE
);

-- 活动报名（咨询）表
create table MS16_WeChat_Consult_Log (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    openid nvarchar(100) COLLATE NOCASE, ContentID nvarchar(36) COLLATE NOCASE, PersonName nvarchar(50) COLLATE NOCASE, PhoneNo nvarchar(50) COLLATE NOCASE, Sex nvarchar(10) COLLATE NOCASE, Birthday datetime,
    Remark nvarchar(500) COLLATE NOCASE, ChannelName nvarchar(50) COLLATE NOCASE, RecommendPersonName nvarchar(50) COLLATE NOCASE
);

-- 小程序首页（MicCode = Model 为模板页）
create table MS17_WeChatFrontPage (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    Remark nvarchar(500) COLLATE NOCASE, MicCode nvarchar(50) COLLATE NOCASE
);

-- 首页轮播图
create table TS17_02_FrontPageBanner (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    WePageID nvarchar(36) COLLATE NOCASE, BannerImgUrl nvarchar(200) COLLATE NOCASE, BannerTitle nvarchar(200) COLLATE NOCASE, BannerSubtitle nvarchar(200) COLLATE NOCASE, IsLink int, LinkUrl nvarchar(200) COLLATE NOCASE
);

-- 首页视频
create table TS17_01_WePageVideo (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    WePageID nvarchar(36) COLLATE NOCASE, Title nvarchar(200) COLLATE NOCASE, VideoUrl nvarchar(200) COLLATE NOCASE, VideoName nvarchar(200) COLLATE NOCASE, FrontImgUrl nvarchar(200) COLLATE NOCASE, VType nvarchar(20) COLLATE NOCASE
);

-- 卡片活动的助力（每人每活动一条，一个月有效）
create table MS18_WeChat_InActivity_Help (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    PersonID nvarchar(36) COLLATE NOCASE, ActID nvarchar(36) COLLATE NOCASE, EndDate datetime
);

-- 好友的助力
create table TS18_01_Person_Help (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    HelpID nvarchar(36) COLLATE NOCASE, OpenID nvarchar(100) COLLATE NOCASE, PhoneNo nvarchar(50) COLLATE NOCASE, WeName nvarchar(100) COLLATE NOCASE, WeImgUrl nvarchar(200) COLLATE NOCASE, PersonID nvarchar(36) COLLATE NOCASE
);

-- 学校购买的活动模板使用权
create table MS19_SchoolActivityRight (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    ActID nvarchar(36) COLLATE NOCASE, ProductID nvarchar(50) COLLATE NOCASE, EndDate datetime, Remark nvarchar(500) COLLATE NOCASE
);

-- 微官网（每个学校代码一个）；Province、City、District 为地区字典的 cityId
create table MS15_MicSchoolWeb (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    MicCode nvarchar(50) COLLATE NOCASE, SchoolCode nvarchar(50) COLLATE NOCASE, BannerTitle nvarchar(200) COLLATE NOCASE, BannerSubtitle nvarchar(200) COLLATE NOCASE, SchoolName nvarchar(100) COLLATE NOCASE, LogoUrl nvarchar(200) COLLATE NOCASE, QrCodeUrl nvarchar(200) COLLATE NOCASE,
    ContactPerson nvarchar(50) COLLATE NOCASE, ContactNumber nvarchar(50) COLLATE NOCASE, ShowContactPerson nvarchar(10) COLLATE NOCASE, Province nvarchar(20) COLLATE NOCASE, City nvarchar(20) COLLATE NOCASE, District nvarchar(20) COLLATE NOCASE, DetailAddress nvarchar(200) COLLATE NOCASE,
    Pic1 nvarchar(200) COLLATE NOCASE, Pic2 nvarchar(200) COLLATE NOCASE, Pic3 nvarchar(200) COLLATE NOCASE, Pic4 nvarchar(200) COLLATE NOCASE, SchoolIntroduce ntext, TeacherIntroduce ntext, CourseIntroduce ntext, StudentIntroduce ntext, Feature ntext
);

-- 微官网教师（IsShow = 1 时在官网显示）
create table TS15_03_MicWeb_Teacher (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    MicID nvarchar(36) COLLATE NOCASE, MicCode nvarchar(50) COLLATE NOCASE, SchoolCode nvarchar(50) COLLATE NOCASE, TeacherID nvarchar(36) COLLATE NOCASE, RealName nvarchar(50) COLLATE NOCASE, Major nvarchar(100) COLLATE NOCASE,
    TeachingCharacteristics ntext, Pic_Url nvarchar(200) COLLATE NOCASE, IsShow int
);

-- 微官网课程（CourseStatus = 0 时不在官网显示）
create table TS15_02_MicWeb_Course (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    MicID nvarchar(36) COLLATE NOCASE, MicCode nvarchar(50) COLLATE NOCASE, SchoolCode nvarchar(50) COLLATE NOCASE, CourseName nvarchar(100) COLLATE NOCASE, CourseTarget ntext, CourseRemark ntext,
    CoursePicture nvarchar(200) COLLATE NOCASE, CourseStatus nvarchar(10) COLLATE NOCASE, VideoUrl nvarchar(200) COLLATE NOCASE, VideoTitle nvarchar(200) COLLATE NOCASE, VideoName nvarchar(200) COLLATE NOCASE, VideoFrontImgUrl nvarchar(200) COLLATE NOCASE, IsLink int, LinkUrl nvarchar(200) COLLATE NOCASE
);

-- 微官网学员风采
create table TS15_01_MicWeb_Student (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    MicID nvarchar(36) COLLATE NOCASE, MicCode nvarchar(50) COLLATE NOCASE, SchoolCode nvarchar(50) COLLATE NOCASE, StyleTitle nvarchar(200) COLLATE NOCASE, StylePhoto nvarchar(200) COLLATE NOCASE
);

-- 地区字典：citySortId 1 省、2 市、3 区
create table Sys_City (cityId nvarchar(20) COLLATE NOCASE primary key, cityName nvarchar(50) COLLATE NOCASE, citySortId int);

-- 线上购课订单
create table MS61_OrderOnline (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    OrderNo nvarchar(50) COLLATE NOCASE, OrderDate datetime, IsPay int, OrderAmount decimal(18,2), PayDate datetime, StudentID nvarchar(36) COLLATE NOCASE, OpenID nvarchar(100) COLLATE NOCASE,
    PhoneNo nvarchar(50) COLLATE NOCASE, OpenName nvarchar(50) COLLATE NOCASE, MicCode nvarchar(50) COLLATE NOCASE, IsRebate int, Address nvarchar(200) COLLATE NOCASE
);

-- Colago 产品目录：活动模板作为产品出售（ProductPrice 由总部定价，未定价不可购买；ProductDuration 为月数）
create table Colago_Product (ProductID nvarchar(50) COLLATE NOCASE primary key, ProductName nvarchar(100) COLLATE NOCASE, ProductPrice decimal(18,2), ProductDuration int);

-- WX：学校账户订单，CurrentBalance 为该笔订单后的账户余额（最新一笔即当前余额；表见上文）

-- ==== Employees: departments and accounts, persons, salaries, department groups ====
-- 学校部门（一级部门的 ParentID 为学校ID，Level "2"；下级部门 Level "3"）
create table MS05_Organization (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    OrgName nvarchar(50) COLLATE NOCASE, Level nvarchar(10) COLLATE NOCASE, ParentID nvarchar(36) COLLATE NOCASE, sort int
);

-- 学校部门的菜单权限
create table TS05_01_Menu_Org (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    OrgID nvarchar(36) COLLATE NOCASE, MenuID nvarchar(36) COLLATE NOCASE
);

-- 教职工（MS07_CMSPersonInfo）所属部门
create table TS05_02_Person_Org (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    OrgID nvarchar(36) COLLATE NOCASE, PersonID nvarchar(36) COLLATE NOCASE
);

-- 人员开通的付费账号：PType 教师会员（IAS Fenvobex_ContactPerson）、学生会员（WX Fenvobex_Student）
create table MS62_Person_Resources (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    PersonID nvarchar(36) COLLATE NOCASE, PType nvarchar(20) COLLATE NOCASE, ProductID nvarchar(20) COLLATE NOCASE, NextPayDate datetime, IsRenew int
);

-- 员工工资（LabelDate 为期间 yyyy-MM）
create table MS41_EmployeeSalary (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    PersonID nvarchar(36) COLLATE NOCASE, LabelDate nvarchar(20) COLLATE NOCASE,
    Salary decimal(18,2), BonusMoney decimal(18,2), SaleCommission decimal(18,2), NamingCommission decimal(18,2), LeaveMoney decimal(18,2),
    OtherAddMoney decimal(18,2), OtherMinusMoney decimal(18,2), SaleAchievement decimal(18,2), NamingAchievement decimal(18,2), TotalSalary decimal(18,2),
    IsPay int, Remark nvarchar(500) COLLATE NOCASE, PayDate datetime, PayPersonID nvarchar(36) COLLATE NOCASE, AuditDate datetime, AuditPersonID nvarchar(36) COLLATE NOCASE
);

-- 部门群组及成员
create table MS42_DepartmentGroup (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    GroupName nvarchar(50) COLLATE NOCASE, GroupType nvarchar(20) COLLATE NOCASE, HeadImgUrl nvarchar(200) COLLATE NOCASE,
    ManagePersonID nvarchar(36) COLLATE NOCASE, Remark nvarchar(500) COLLATE NOCASE
);

create table TS42_01_GroupMember (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    GroupID nvarchar(36) COLLATE NOCASE, PersonID nvarchar(36) COLLATE NOCASE
);

-- 人员的订单（开通账号的账单）及明细
-- WX：资源产品（P379 教师会员、P380 学生会员；ProductDuration 为月数）
create table Res_Product (
    ProductID nvarchar(20) COLLATE NOCASE primary key, ProductName nvarchar(100) COLLATE NOCASE, ProductPrice decimal(18,2), ProductDuration int,
    ProductType nvarchar(20) COLLATE NOCASE, Classification1 int, Classification2 int, Classification3 int, StockNum int default 0,
    EnglishName nvarchar(100) COLLATE NOCASE, ProductPicUrl nvarchar(200) COLLATE NOCASE, ProductNumber int, ResourcesTypeName nvarchar(50) COLLATE NOCASE
);

-- WX：学校向总部的订单（账户流水）；明细行：School_Order_Dtl 自由资金，School_Order_Special 专用于 ProductID 的资金
-- 余额 = 明细行 AddAmount - MinusAmount 之和
create table School_Order_Special (
    OrderID nvarchar(36) COLLATE NOCASE, ProductID nvarchar(20) COLLATE NOCASE, AddAmount decimal(18,2) default 0, MinusAmount decimal(18,2) default 0,
    OutNum int default 0, OrderAmount decimal(18,2) default 0
);

-- ==== Classes and students ====
-- 班级产品/套餐（IsPackage = 1 为套餐中的一个班级，ClassID 即 School_Class_Profile.Class_ID）
create table MS06_ClassProduct (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    ProductID nvarchar(36) COLLATE NOCASE, ProductName nvarchar(100) COLLATE NOCASE, BeginDate datetime, EndDate datetime,
    ClassID int, ClassNum int, ClassPrice decimal(18,2), IsPackage int
);

-- 学生服务日志及其图片、附件（图片、附件表按列序插入，列须正好如下）
create table MS51_StudentServerLog (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    Title nvarchar(200) COLLATE NOCASE, Content nvarchar(4000) COLLATE NOCASE, IsImportant int, StudentID nvarchar(36) COLLATE NOCASE, PersonID nvarchar(36) COLLATE NOCASE
);

create table TS51_01_StudentServerLog_Img (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    LogID nvarchar(36) COLLATE NOCASE, ImgUrl nvarchar(500) COLLATE NOCASE
);

create table TS51_02_StudentServerLog_Files (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    LogID nvarchar(36) COLLATE NOCASE, FilesUrl nvarchar(500) COLLATE NOCASE
);

-- 班主任对续费、增报、介绍、点名记录（RelationID）设置的待分配提醒
create table MS52_PersonServer_Student (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    PersonID nvarchar(36) COLLATE NOCASE, RelationID nvarchar(36) COLLATE NOCASE, IsRemindContinue int, IsRemindAdd int, IsRemindNaming int
);

-- WX：班级的教材、杂费
create table School_Class_Fees (
    Class_ID int, SchoolID nvarchar(36) COLLATE NOCASE, FeesType nvarchar(20) COLLATE NOCASE, FeesName nvarchar(100) COLLATE NOCASE,
    FeesPrice decimal(18,2), IsDelete int default 0
);

-- WX：点名（每次课每个学生一行，IsAttend 1 出勤 0 缺勤；点名即消耗一次课）
create table School_Class_Naming (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE, Class_ID int, StudentID nvarchar(36) COLLATE NOCASE,
    NamingDate datetime, IsAttend int, IsDelete int default 0
);

-- ==== Orders: online shop orders, the school's purchase account, student prepaid accounts ====
-- 在线订单、明细及跟进记录
create table TS61_01_OrderDetail (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    OrderID nvarchar(36) COLLATE NOCASE, ProductID nvarchar(36) COLLATE NOCASE, ProductName nvarchar(100) COLLATE NOCASE,
    BuyNum int, BuyPrice decimal(18,2), CostPrice decimal(18,2)
);

create table TS61_02_OrderFollow (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    OrderID nvarchar(36) COLLATE NOCASE, Content nvarchar(1000) COLLATE NOCASE
);

-- 学生的课程系列权限（ModuleID 为来源记录，如在线订单）
create table MS53_StudentCourseRight (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    StudentID nvarchar(36) COLLATE NOCASE, SeriesID nvarchar(36) COLLATE NOCASE, EndDate datetime, ModuleID nvarchar(36) COLLATE NOCASE, Remark nvarchar(200) COLLATE NOCASE
);

-- 学生账户流水（surplusAmount 为本笔之后的余额）
create table MS28_StudentCapital (
    TID nvarchar(36) COLLATE NOCASE primary key, SchoolID nvarchar(36) COLLATE NOCASE,
    CreateDateTime datetime, CreatePersonID nvarchar(36) COLLATE NOCASE, LastUpdateDateTime datetime, LastUpdatePersonID nvarchar(36) COLLATE NOCASE, IsDelete int default 0,
    OrderID nvarchar(36) COLLATE NOCASE, OrderNo nvarchar(50) COLLATE NOCASE, StudentID nvarchar(36) COLLATE NOCASE, DoType nvarchar(20) COLLATE NOCASE,
    DoAmount decimal(18,2), surplusAmount decimal(18,2)
);

-- WX：在线商城的课程系列产品（SeriesID 可为逗号分隔的多个系列）
create table School_Product (
    ProductID nvarchar(36) COLLATE NOCASE primary key, ProductName nvarchar(100) COLLATE NOCASE, ProductPrice decimal(18,2), CostPrice decimal(18,2),
    ProductDuration int, SeriesID nvarchar(200) COLLATE NOCASE, ProductPicUrl nvarchar(200) COLLATE NOCASE
);

-- WX：学生账户订单（充值、报名、提现等）及其应收、实收
create table Student_Order (
    OrderID nvarchar(36) COLLATE NOCASE primary key, ClientID nvarchar(36) COLLATE NOCASE, StudentID nvarchar(36) COLLATE NOCASE, OrderNo nvarchar(50) COLLATE NOCASE,
    OrderType nvarchar(20) COLLATE NOCASE, OrderLabel nvarchar(100) COLLATE NOCASE, TotalAmount decimal(18,2), CreateDate datetime, CreateMan nvarchar(36) COLLATE NOCASE
);

create table Student_Order_Receivable (
    ReceivableID nvarchar(36) COLLATE NOCASE primary key, OrderID nvarchar(36) COLLATE NOCASE, Amount decimal(18,2), CreateDate datetime
);

create table Student_Order_Receipts (
    ReceiptsID nvarchar(36) COLLATE NOCASE primary key, ReceivableID nvarchar(36) COLLATE NOCASE, PayMoney decimal(18,2), PayAccount nvarchar(100) COLLATE NOCASE,
    InvoiceNo nvarchar(50) COLLATE NOCASE, PayType nvarchar(10) COLLATE NOCASE, CreateDate datetime
);
-- ==== Questions and exams: the question bank, exam papers, exam plans, reward points ====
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
-- 试卷
-- 试卷中的题目（题库题目的副本）
-- 试卷题目的选项
-- 试卷题目的引导图
-- 试卷题目的单词音频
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
-- 知识点（Q015）：GetPlanDetail 按名称读取 KCode1..KCode4（核验、简单、日常、考试），各校共用
insert into SCM01_SystemKeyInfo(TID, IsDelete, CodeCategory, [Key], Value, Language, IsEnabled, sort) values ('6a0f3c1e-5b1d-4c59-9a51-0d7f1b2c3e01', 0, 'Q015', '1', '核验', 'CN', 1, 1);
insert into SCM01_SystemKeyInfo(TID, IsDelete, CodeCategory, [Key], Value, Language, IsEnabled, sort) values ('6a0f3c1e-5b1d-4c59-9a51-0d7f1b2c3e02', 0, 'Q015', '2', '简单', 'CN', 1, 2);
insert into SCM01_SystemKeyInfo(TID, IsDelete, CodeCategory, [Key], Value, Language, IsEnabled, sort) values ('6a0f3c1e-5b1d-4c59-9a51-0d7f1b2c3e03', 0, 'Q015', '3', '日常', 'CN', 1, 3);
insert into SCM01_SystemKeyInfo(TID, IsDelete, CodeCategory, [Key], Value, Language, IsEnabled, sort) values ('6a0f3c1e-5b1d-4c59-9a51-0d7f1b2c3e04', 0, 'Q015', '4', '考试', 'CN', 1, 4);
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
-- ==== Sales: consultations and leads, the sales workbench, resource orders ====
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
-- 学生的课程系列权限
-- 人员的会员开通（PType：教师会员、学生会员；NextPayDate 为到期日）
-- 系统公告（SchoolID 为空的行发给所有学校）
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
