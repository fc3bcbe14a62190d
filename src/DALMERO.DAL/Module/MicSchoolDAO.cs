/*
 * Reads a school's public mini-program and micro-site data, mostly by its MicCode rather than the
 * logged-in school, and writes a few rows: a front page copied from the page whose MicCode is
 * 'Model', and generated mini-program code URLs. Each method builds SQL text, often from shared
 * fragments that expect fixed aliases (a for activity, l for participation log, w for site), and
 * passes it with an anonymous parameter object to the BaseDAO helpers. A batch of several select
 * statements yields one table per statement, in order, which is how the multi-table results are
 * built. Current-user values are read only in GetActivity (and so its two callers), GetMyWxInfo,
 * GetMyConsult and CreateFrontPageByModel.
 */
using System;
using System.Data;
using DALMERO.DAL.Base;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL.Module
{
    /// <summary>
    /// 微官网与小程序活动 DAO（公开页面按学校代码 MicCode 读取，不限当前学校）
    /// </summary>
    public class MicSchoolDAO : BaseDAO
    {
        public MicSchoolDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        #region 小程序活动（WxManageAH）
        /// <summary>
        /// 活动状态：未开始、进行中、已结束
        /// </summary>
        private const string ActStatusSql = @"case when a.BeginDate>getdate() then N'未开始' when a.EndDate<getdate() then N'已结束' else N'进行中' end as ActStatus";

        /// <summary>
        /// 活动模板及其产品价格（别名 a 为活动）
        /// </summary>
        internal const string ActTempSql = @"select a.*,p.ProductPrice,p.ProductDuration from MS13_WeChart_Activity a
            left join Colago_Product p on p.ProductID=a.LinkProductID where a.IsDelete=0 and a.IsTemp=1";

        /// <summary>
        /// 某人在活动 a 上收到的助力数
        /// </summary>
        internal const string HelpCountSql = @"(select count(*) from TS18_01_Person_Help h inner join MS18_WeChat_InActivity_Help m on m.TID=h.HelpID
            where m.ActID=a.TID and m.PersonID=@PersonID and m.IsDelete=0 and h.IsDelete=0)";

        /// <summary>
        /// 参与记录（别名 l）及点赞数、@OpenID 是否点赞、是否本人、所在学校名称
        /// </summary>
        private const string InActLogSql = @"select l.TID,l.ActivityID,l.PersonID,l.CreateDateTime,l.CreateDateTime as InDate,l.OpenID,l.WeName,l.WeImgUrl,
                c.ClientName as SchoolName,l.InTitle,l.AudioUrl,l.VideoUrl,l.AudioTime,
                (select count(distinct z.OpenID) from TS14_02_InActLog_Lauds z where z.LogID=l.TID and z.IsDelete=0) as LNum,
                case when exists (select 1 from TS14_02_InActLog_Lauds z where z.LogID=l.TID and z.OpenID=@OpenID and z.IsDelete=0) then 1 else 0 end as IsLaud,
                (select max(z.CreateDateTime) from TS14_02_InActLog_Lauds z where z.LogID=l.TID and z.OpenID=@OpenID and z.IsDelete=0) as LaudDate,
                case when l.OpenID=@OpenID then 1 else 0 end as IsMy
            from MS14_WeChat_InActivity_Log l left join IAS.dbo.Fenvobex_Client c on c.ClientId=l.SchoolID where l.IsDelete=0";

        /// <summary>
        /// 学校可用的活动模板，RightEndDate 为该校已购使用权的截止时间（未购为空）
        /// </summary>
        public DataSet GetActivityTemp(string MicCode)
        {
            // RightEndDate is the latest EndDate among the school's undeleted rights for each
            // template, so a renewed right shows its newest end, and it is null when the school
            // holds none. The school is found by matching the client UserName to MicCode.
            // ActTempSql keeps only undeleted rows with IsTemp=1, left-joined to their product
            // price and duration.
            return ExecuteDataSet(@"select t.*,(select max(r.EndDate) from MS19_SchoolActivityRight r where r.ActID=t.TID and r.IsDelete=0
                and r.SchoolID in (select ClientId from IAS.dbo.Fenvobex_Client where UserName=@MicCode)) as RightEndDate
                from (" + ActTempSql + ") t order by t.CreateDateTime desc", new { MicCode });
        }

        /// <summary>
        /// 活动模板详情
        /// </summary>
        public DataSet GetActTempDetail(string TempID)
        {
            // The filter is appended to ActTempSql, so a TempID naming a deleted or non-template
            // activity returns an empty table.
            return ExecuteDataSet(ActTempSql + " and a.TID=@TempID", new { TempID });
        }

        /// <summary>
        /// 学校的活动（不含模板）：Tables[0] 为派生表 t 的第 (start, end] 条，Tables[1] 为总数
        /// </summary>
        public DataSet GetActivityList(string MicCode, string strWhere, int start, int end)
        {
            // ActStatusSql compares BeginDate and EndDate with the database clock: a start later
            // than now gives not started, an end earlier than now gives ended, and anything else
            // gives in progress, including a null date, because a comparison with null is never
            // true. InNum counts undeleted participation logs. isnull(IsTemp,0)=0 treats a null
            // flag as a normal activity. strWhere and the order 't.CreateDateTime desc' refer to
            // the derived table t around this query.
            return ExecutePage(@"select a.*," + ActStatusSql + @",
                (select count(*) from MS14_WeChat_InActivity_Log l where l.ActivityID=a.TID and l.IsDelete=0) as InNum
                from MS13_WeChart_Activity a where a.IsDelete=0 and isnull(a.IsTemp,0)=0 and a.MicCode=@MicCode",
                strWhere, "t.CreateDateTime desc", start, end, new { MicCode });
        }

        /// <summary>
        /// 活动（按 ID 或编码）：Tables[0] 活动，[1] 轮播图，[2] 卡片，[3] 卡片内容
        /// </summary>
        public DataSet GetActivityDetail(string ActivityID, string ActCode)
        {
            // An empty pMore ends the batch after the four tables.
            return GetActivity(ActivityID, ActCode, "");
        }

        /// <summary>
        /// 活动及其图片、卡片、内容；pMore 为追加的查询（别名 a 为活动）
        /// </summary>
        private DataSet GetActivity(string pActivityID, string pActCode, string pMore)
        {
            // One lookup fragment serves the activity row and, wrapped in ids, the child tables,
            // so images, cards and card contents always follow the same activity. Matching on TID
            // or ActCode lets either identifier be given.
            string act = " from MS13_WeChart_Activity a where a.IsDelete=0 and (a.TID=@ActivityID or a.ActCode=@ActCode)";
            string ids = " in (select a.TID" + act + ")";
            // Statements are separated only by line breaks, and each select becomes the next
            // table. pMore comes after the content select, so its result lands at Tables[4].
            // PersonID is bound even when pMore is empty, because the help-count fragment from
            // GetReleaseActDetail refers to @PersonID. Null IDs and codes are bound as empty
            // strings.
            return ExecuteDataSet("select a.*," + ActStatusSql + act + @"
                select TID,ActID,ImgUrl from TS13_WeChart_Activity_Imgs where IsDelete=0 and ActID" + ids + @" order by CreateDateTime
                select TID,ActID,FrontImgUrl,Title,Content,isnull(sort,0) as sort,IsLock from TS13_04_WeChart_Activity_Cards
                    where IsDelete=0 and ActID" + ids + @" order by sort,CreateDateTime
                select TID,CardsID,Content,CType,isnull(sort,0) as sort from TS13_03_WeChart_Activity_Content
                    where IsDelete=0 and ActID" + ids + " order by sort,CreateDateTime " + pMore,
                new { ActivityID = pActivityID ?? "", ActCode = pActCode ?? "", CurrentUserInfo.PersonID });
        }

        /// <summary>
        /// 学校已发布的活动
        /// </summary>
        public DataSet GetReleaseActivity(string MicCode)
        {
            // Only activities with IsRelease=1 that are not templates are returned, newest first,
            // with the same status column as GetActivityList.
            return ExecuteDataSet("select a.*," + ActStatusSql + @" from MS13_WeChart_Activity a
                where a.IsDelete=0 and a.IsRelease=1 and isnull(a.IsTemp,0)=0 and a.MicCode=@MicCode order by a.CreateDateTime desc", new { MicCode });
        }

        /// <summary>
        /// 活动的公开页：同 GetActivityDetail（Tables[0] 含 SchoolID、ActStatus），Tables[4] 为当前用户解锁卡片还差的助力数 MinuNum
        /// </summary>
        public DataSet GetReleaseActDetail(string ActID, string ActCode, int start, int end)
        {
            // MinuNum is UnLockNum (0 when null) minus the help count HelpCountSql gives the
            // current person on this activity. For example, UnLockNum 5 with 3 undeleted helps
            // gives 2, and the value turns negative once the helps exceed the threshold. The extra
            // statement repeats the activity lookup, so it yields one row per matching activity.
            return GetActivity(ActID, ActCode, @"
                select isnull(a.UnLockNum,0)-" + HelpCountSql + @" as MinuNum
                from MS13_WeChart_Activity a where a.IsDelete=0 and (a.TID=@ActivityID or a.ActCode=@ActCode)");
        }

        /// <summary>
        /// 活动的参与记录：Tables[0] 为第 (start, end] 条，[1] 为图片，[2] 为总数
        /// </summary>
        public DataSet GetInActList(string ActivityID, string OpenID, string OrderBy, string strWhere, int start, int end)
        {
            // For each log, InActLogSql gives LNum, the count of distinct OpenIDs that lauded it.
            // IsLaud shows whether the given OpenID lauded it, LaudDate is that OpenID's latest
            // laud (null otherwise), and IsMy shows whether the log is that OpenID's own. A null
            // OpenID is bound as an empty string. The image query is not paged: it lists images
            // for every undeleted log of the activity, and the caller matches them by LogID.
            return ExecutePage(InActLogSql + " and l.ActivityID=@ActivityID", strWhere, OrderBy, start, end, new { ActivityID, OpenID = OpenID ?? "" },
                @"select i.LogID,i.ImgUrl from TS14_01_InActLog_Imgs i inner join MS14_WeChat_InActivity_Log l on l.TID=i.LogID
                    where i.IsDelete=0 and l.IsDelete=0 and l.ActivityID=@ActivityID order by i.CreateDateTime");
        }

        /// <summary>
        /// 参与记录详情：Tables[0] 记录，[1] 图片，[2] 点赞人
        /// </summary>
        public DataSet GetInActDetail(string LogID, string OpenID)
        {
            // Runs the same batch as GetMyInActLog with a filter on one log; an unknown LogID
            // yields three empty tables.
            return GetInActLogs("l.TID=@LogID", new { LogID, OpenID = OpenID ?? "" });
        }

        /// <summary>
        /// 某微信用户的参与记录：Tables[0] 记录（LogID、ActName），[1] 图片，[2] 点赞人
        /// </summary>
        public DataSet GetMyInActLog(string OpenID)
        {
            return GetInActLogs("l.OpenID=@OpenID", new { OpenID = OpenID ?? "" });
        }

        /// <summary>
        /// 符合条件（别名 l）的参与记录及其图片、点赞人
        /// </summary>
        private DataSet GetInActLogs(string pWhere, object pArgs)
        {
            // pWhere must use alias l. It is inserted both into this subquery and into
            // InActLogSql, so the image and laud tables cover exactly the logs of the first table.
            string logs = " in (select l.TID from MS14_WeChat_InActivity_Log l where l.IsDelete=0 and " + pWhere + ")";
            // The outer select adds LogID as a copy of TID, plus the activity name, newest log
            // first. The laud table has one row per laud record, unlike LNum, which counts
            // distinct OpenIDs.
            return ExecuteDataSet("select l.TID as LogID,l.*,a.ActName from (" + InActLogSql + " and " + pWhere + @") l
                    left join MS13_WeChart_Activity a on a.TID=l.ActivityID order by l.CreateDateTime desc
                select LogID,ImgUrl from TS14_01_InActLog_Imgs where IsDelete=0 and LogID" + logs + @" order by CreateDateTime
                select LogID,WeName,OpenID,CreateDateTime from TS14_02_InActLog_Lauds where IsDelete=0 and LogID" + logs + " order by CreateDateTime", pArgs);
        }

        /// <summary>
        /// 当前小程序用户的资料
        /// </summary>
        public DataSet GetMyWxInfo()
        {
            // Returns no row when the current PersonID has no undeleted profile.
            return ExecuteDataSet("select * from MS10_WeChart_Person where TID=@PersonID and IsDelete=0", new { CurrentUserInfo.PersonID });
        }

        /// <summary>
        /// 当前小程序用户的报名：Tables[0] 为第 (start, end] 条，Tables[1] 为总数
        /// </summary>
        public DataSet GetMyConsult(int start, int end)
        {
            // Consult logs are matched through the OpenID of the current person's profile. The
            // activity join is a left join, so a log whose ContentID matches no activity keeps
            // null ActName and ActTitle. No extra filter is passed.
            return ExecutePage(@"select c.*,a.ActName,a.ActTitle from MS16_WeChat_Consult_Log c left join MS13_WeChart_Activity a on a.TID=c.ContentID
                where c.IsDelete=0 and c.openid in (select OpenID from MS10_WeChart_Person where TID=@PersonID and IsDelete=0)",
                "", "t.CreateDateTime desc", start, end, new { CurrentUserInfo.PersonID });
        }

        /// <summary>
        /// 学校的扫码（联系）信息
        /// </summary>
        public DataSet GetSchoolQrInfo(string MicCode)
        {
            return ExecuteDataSet(@"select MicCode,SchoolName,LogoUrl,QrCodeUrl,ContactPerson,ContactNumber,ShowContactPerson
                from MS15_MicSchoolWeb where IsDelete=0 and MicCode=@MicCode", new { MicCode });
        }

        /// <summary>
        /// 活动的背景图等图片
        /// </summary>
        public DataSet GetActBackImg(string ActivityID)
        {
            return ExecuteDataSet(@"select TID,ActBackImgUrl,ImgUrl,ShareImgUrl,ShareTitle,ActTipsImgUrl
                from MS13_WeChart_Activity where IsDelete=0 and TID=@ActivityID", new { ActivityID });
        }

        /// <summary>
        /// 分享记录及其活动
        /// </summary>
        public DataSet GetShareInfo(string ShareNo)
        {
            // The left join keeps a share record whose activity no longer matches, with null
            // activity columns.
            return ExecuteDataSet(@"select s.*,a.ActName,a.ActCode,a.ActType from TS13_02_WeChart_Activity_ShareLog s
                left join MS13_WeChart_Activity a on a.TID=s.ActID where s.IsDelete=0 and s.ShareNo=@ShareNo", new { ShareNo });
        }
        #endregion

        #region 小程序首页（WxManageAH）
        /// <summary>
        /// 学校的首页（MicCode 为 Model 时为模板页）
        /// </summary>
        public DataSet GetFront(string MicCode)
        {
            // With MicCode 'Model' this returns the template page that CreateFrontPageByModel
            // copies.
            return ExecuteDataSet("select * from MS17_WeChatFrontPage where IsDelete=0 and MicCode=@MicCode", new { MicCode });
        }

        /// <summary>
        /// 按模板页（Model）为学校建立首页（复制说明、轮播图与视频），返回同 GetFrontPageDetail
        /// </summary>
        public DataSet CreateFrontPageByModel(string MicCode)
        {
            // audit fills, in column order, SchoolID, CreateDateTime, CreatePersonID,
            // LastUpdateDateTime, LastUpdatePersonID and IsDelete=0 for every inserted row.
            string audit = "@SchoolID,getdate(),@PersonID,getdate(),@PersonID,0";
            // {0} becomes the banner or video table. Source rows come from every undeleted page
            // whose MicCode is 'Model'.
            string model = " from {0} where IsDelete=0 and WePageID in (select TID from MS17_WeChatFrontPage where IsDelete=0 and MicCode='Model')";
            // The new page gets a fresh Guid TID and the largest Remark among the Model pages.
            // Banners and videos are copied with newid() keys and their WePageID set to the new
            // page. With no Model page, the page row is still inserted, with a null Remark and no
            // banners or videos.
            ExecuteNonQuery(@"insert into MS17_WeChatFrontPage(TID,SchoolID,CreateDateTime,CreatePersonID,LastUpdateDateTime,LastUpdatePersonID,IsDelete,Remark,MicCode)
                    select @TID," + audit + @",(select max(Remark) from MS17_WeChatFrontPage where IsDelete=0 and MicCode='Model'),@MicCode
                insert into TS17_02_FrontPageBanner(TID,SchoolID,CreateDateTime,CreatePersonID,LastUpdateDateTime,LastUpdatePersonID,IsDelete,WePageID,BannerImgUrl,BannerTitle,BannerSubtitle,IsLink,LinkUrl)
                    select newid()," + audit + ",@TID,BannerImgUrl,BannerTitle,BannerSubtitle,IsLink,LinkUrl" + string.Format(model, "TS17_02_FrontPageBanner") + @"
                insert into TS17_01_WePageVideo(TID,SchoolID,CreateDateTime,CreatePersonID,LastUpdateDateTime,LastUpdatePersonID,IsDelete,WePageID,Title,VideoUrl,VideoName,FrontImgUrl,VType)
                    select newid()," + audit + ",@TID,Title,VideoUrl,VideoName,FrontImgUrl,VType" + string.Format(model, "TS17_01_WePageVideo"),
                new { TID = Guid.NewGuid().ToString(), CurrentUserInfo.SchoolID, CurrentUserInfo.PersonID, MicCode });
            // The result is read back by MicCode, so it shows every undeleted page for the school,
            // including the one just created.
            return GetFrontPageDetail(MicCode);
        }

        /// <summary>
        /// 首页详情：Tables[0] 首页（含学校名称 ClientName），[1] 轮播图，[2] 视频
        /// </summary>
        public DataSet GetFrontPageDetail(string MicCode)
        {
            // ClientName comes from the client whose UserName equals MicCode, and is null when
            // there is none.
            return ExecuteDataSet(@"select f.TID,f.Remark,f.MicCode,c.ClientName from MS17_WeChatFrontPage f
                    left join IAS.dbo.Fenvobex_Client c on c.UserName=f.MicCode where f.IsDelete=0 and f.MicCode=@MicCode
                " + FrontPartSql("TS17_02_FrontPageBanner") + @"
                " + FrontPartSql("TS17_01_WePageVideo"), new { MicCode });
        }

        /// <summary>
        /// 学校首页上的某类内容（轮播图或视频）
        /// </summary>
        private static string FrontPartSql(string pTable)
        {
            // Banners and videos attach through WePageID to the school's front page; the caller
            // must bind @MicCode.
            return "select * from " + pTable + @" where IsDelete=0
                and WePageID in (select TID from MS17_WeChatFrontPage where IsDelete=0 and MicCode=@MicCode) order by CreateDateTime";
        }

        /// <summary>
        /// 首页轮播图
        /// </summary>
        public DataSet GetFrontPageBanner(string MicCode)
        {
            return ExecuteDataSet(FrontPartSql("TS17_02_FrontPageBanner"), new { MicCode });
        }

        /// <summary>
        /// 首页视频
        /// </summary>
        public DataSet GetFrontPageVideo(string MicCode)
        {
            return ExecuteDataSet(FrontPartSql("TS17_01_WePageVideo"), new { MicCode });
        }

        /// <summary>
        /// 首页课程：微官网上显示的课程
        /// </summary>
        public DataSet GetFrontPageCourse(string MicCode)
        {
            // ShownCourseSql hides courses whose CourseStatus is '0'; a null status counts as
            // shown.
            return ExecuteDataSet(ShownCourseSql, new { MicCode });
        }
        #endregion

        #region 账号绑定（WxManageAH）
        /// <summary>
        /// 绑定账号：Tables[0] 已绑定该 OpenID 的小程序用户，[1] 账号为 Username 的小程序用户，
        /// [2] 账号为 Username 的教职工与学生（Username、Password、SchoolID、PersonID、PersonName、PhotoUrl、Remark、AccType、MicCode）
        /// </summary>
        public DataSet GetUserInfoForBind(string OpenID, string Username)
        {
            // The last statement is a union all of staff (AccType 'teacher') and students (AccType
            // 'student'), so a user name found in both gives two rows, with column names taken
            // from the staff half. MicCode is the client UserName of the person's school and is
            // null when that school has no client row.
            return ExecuteDataSet(@"select TID,OrgPersonID from MS10_WeChart_Person where IsDelete=0 and OpenID=@OpenID
                select TID,OrgPersonID from MS10_WeChart_Person where IsDelete=0 and UserName=@Username
                select p.LoginName as Username,p.Password,p.SchoolID,p.TID as PersonID,p.RealName as PersonName,isnull(p.PhotoUrl,'') as PhotoUrl,
                        '' as Remark,'teacher' as AccType,c.UserName as MicCode
                    from MS07_CMSPersonInfo p left join IAS.dbo.Fenvobex_Client c on c.ClientId=p.SchoolID where p.IsDelete=0 and p.LoginName=@Username
                union all
                select s.UserName,s.Password,s.ClientId,s.StudentID,s.StudentName,isnull(s.Photo_Url,''),'','student',c.UserName
                    from WX.dbo.Fenvobex_Student s left join IAS.dbo.Fenvobex_Client c on c.ClientId=s.ClientId where s.UserName=@Username",
                new { OpenID, Username });
        }
        #endregion

        #region 微官网（MicSchoolAH）
        /// <summary>
        /// 微官网（别名 w），地区为名称
        /// </summary>
        private const string MicWebSql = @"select w.TID,w.MicCode,w.SchoolID,w.BannerTitle,w.BannerSubtitle,w.SchoolName,w.LogoUrl,w.QrCodeUrl,
                w.ContactPerson,w.ContactNumber,w.ShowContactPerson,pr.cityName as Province,ci.cityName as City,di.cityName as District,
                w.DetailAddress,w.Pic1,w.Pic2,w.Pic3,w.Pic4,w.SchoolIntroduce,w.TeacherIntroduce,w.CourseIntroduce,w.StudentIntroduce,w.Feature
            from MS15_MicSchoolWeb w left join Sys_City pr on pr.cityId=w.Province left join Sys_City ci on ci.cityId=w.City
                left join Sys_City di on di.cityId=w.District where w.IsDelete=0 and w.MicCode=@MicCode";

        /// <summary>
        /// 官网上显示的课程（CourseStatus 为 0 的不显示）
        /// </summary>
        private const string ShownCourseSql = @"select * from TS15_02_MicWeb_Course where IsDelete=0 and MicCode=@MicCode
            and isnull(CourseStatus,'')<>'0' order by CreateDateTime";

        /// <summary>
        /// 微官网教师：已设置的教师（TS15_03），及学校尚未设置的教职工（TID 为空）；{0}、{1} 分别为两部分的条件
        /// </summary>
        private const string MicTeacherSql = @"select x.TID,x.TeacherID,x.RealName,x.Major,x.TeachingCharacteristics,x.Pic_Url,x.IsShow,x.MicID,x.MicCode,x.CreateDateTime
                from TS15_03_MicWeb_Teacher x where x.IsDelete=0 and {0}
            union all
            select '',p.TID,p.RealName,'','',p.PhotoUrl,0,w.TID,w.MicCode,p.CreateDateTime
                from MS07_CMSPersonInfo p inner join MS15_MicSchoolWeb w on w.SchoolID=p.SchoolID and w.IsDelete=0
                where p.IsDelete=0 and {1} and not exists (select 1 from TS15_03_MicWeb_Teacher x where x.IsDelete=0 and x.TeacherID=p.TID and x.MicCode=w.MicCode)";

        /// <summary>
        /// 官网页面：Tables[0] 微官网，[1] 显示的教师，[2] 显示的课程，[3] 学员风采
        /// </summary>
        public DataSet GetMicSchoolInfo(string MicCode)
        {
            // Only teachers with IsShow=1 are listed, unlike GetMicTeacherList, which also
            // includes staff not yet set up. MicWebSql returns Province, City and District as
            // Sys_City names; an unmatched id gives null.
            return ExecuteDataSet(MicWebSql + @"
                select TID,TeacherID,RealName,Major,TeachingCharacteristics,Pic_Url from TS15_03_MicWeb_Teacher
                    where IsDelete=0 and MicCode=@MicCode and IsShow=1 order by CreateDateTime
                " + ShownCourseSql + @"
                select TID,StyleTitle,StylePhoto from TS15_01_MicWeb_Student where IsDelete=0 and MicCode=@MicCode order by CreateDateTime",
                new { MicCode });
        }

        /// <summary>
        /// 全部微官网：Tables[0] 为派生表 t（UserName 为官网登录账号）的第 (start, end] 条，Tables[1] 为总数
        /// </summary>
        public DataSet GetMicWebList(string WhereSql, int startIndex, int endIndex)
        {
            // UserName is the largest user name among teacher accounts with this MicCode, so one
            // is picked when several exist and null is returned when none exist.
            return ExecutePage(@"select w.TID,w.MicCode,w.SchoolName,w.ContactPerson,w.ContactNumber,w.CreateDateTime,
                (select max(p.UserName) from MS10_WeChart_Person p where p.IsDelete=0 and p.AccType='teacher' and p.MicCode=w.MicCode) as UserName
                from MS15_MicSchoolWeb w where w.IsDelete=0", WhereSql, "t.CreateDateTime desc", startIndex, endIndex);
        }

        /// <summary>
        /// 微官网设置：Tables[0] 已建的微官网，[1] 按学校资料预填（TID 为空），[2] 空表
        /// </summary>
        public DataSet GetMicWebDetail(string MicCode)
        {
            // The second table pre-fills the form from client data, with province fields returned
            // as stored rather than as names. The third repeats MicWebSql with 1=0, giving the
            // site's columns with no rows.
            return ExecuteDataSet(MicWebSql + @"
                select '' as TID,UserName as MicCode,ClientName as SchoolName,Telephone as ContactNumber,Address_Province as Province,
                    Address_City as City,Address_District as District,Address_Detail as DetailAddress from IAS.dbo.Fenvobex_Client where UserName=@MicCode
                " + MicWebSql + " and 1=0", new { MicCode });
        }

        /// <summary>
        /// 微官网教师：Tables[0] 为派生表 t 的第 (start, end] 条，Tables[1] 为总数
        /// </summary>
        public DataSet GetMicTeacherList(string MicCode, string WhereSql, int startIndex, int endIndex)
        {
            // Both halves of MicTeacherSql filter on this MicCode. The first gives the site's
            // set-up teachers. The second gives the school's staff who have no set-up row for this
            // MicCode; they come back with an empty TID, IsShow 0 and empty major and
            // characteristics. Rows are sorted by creation time, oldest first.
            return ExecutePage(string.Format(MicTeacherSql, "x.MicCode=@MicCode", "w.MicCode=@MicCode"),
                WhereSql, "t.CreateDateTime", startIndex, endIndex, new { MicCode });
        }

        /// <summary>
        /// 微官网教师详情（尚未设置的教职工亦返回）
        /// </summary>
        public DataSet GetMicTeacherDetail(string TeacherID)
        {
            // A TeacherID found in TS15_03 returns that row. Staff without a row for a site of
            // their school get a placeholder row instead, so one person can yield both kinds when
            // their school has more than one site.
            return ExecuteDataSet(string.Format(MicTeacherSql, "x.TeacherID=@TeacherID", "p.TID=@TeacherID"), new { TeacherID });
        }

        /// <summary>
        /// 微官网课程（全部状态）：Tables[0] 为派生表 t 的第 (start, end] 条，Tables[1] 为总数
        /// </summary>
        public DataSet GetMicCourseList(string MicCode, string WhereSql, int startIndex, int endIndex)
        {
            // Unlike ShownCourseSql, there is no CourseStatus filter here.
            return ExecutePage("select * from TS15_02_MicWeb_Course where IsDelete=0 and MicCode=@MicCode",
                WhereSql, "t.CreateDateTime desc", startIndex, endIndex, new { MicCode });
        }

        /// <summary>
        /// 微官网课程详情
        /// </summary>
        public DataSet GetMicCourseDetail(string TID)
        {
            return ExecuteDataSet("select * from TS15_02_MicWeb_Course where IsDelete=0 and TID=@TID", new { TID });
        }

        /// <summary>
        /// 学员风采：Tables[0] 为派生表 t 的第 (start, end] 条，Tables[1] 为总数
        /// </summary>
        public DataSet GetMicStudentList(string MicCode, string WhereSql, int startIndex, int endIndex)
        {
            return ExecutePage("select * from TS15_01_MicWeb_Student where IsDelete=0 and MicCode=@MicCode",
                WhereSql, "t.CreateDateTime desc", startIndex, endIndex, new { MicCode });
        }

        /// <summary>
        /// 学员风采详情
        /// </summary>
        public DataSet GetMicStudentDetail(string TID)
        {
            return ExecuteDataSet("select * from TS15_01_MicWeb_Student where IsDelete=0 and TID=@TID", new { TID });
        }

        /// <summary>
        /// 学校代码的占用：已建的微官网及同名的小程序账号
        /// </summary>
        public DataSet CheckMicCode(string MicCode)
        {
            // Any row means the MicCode is taken. Because of union all, a site and an account can
            // both appear.
            return ExecuteDataSet(@"select TID from MS15_MicSchoolWeb where IsDelete=0 and MicCode=@MicCode
                union all select TID from MS10_WeChart_Person where IsDelete=0 and UserName=@MicCode", new { MicCode });
        }

        /// <summary>
        /// 地区字典（citySortId：1 省、2 市、3 区）
        /// </summary>
        public DataSet GetCityInfo()
        {
            // There is no IsDelete filter, so every city row is returned.
            return ExecuteDataSet("select cityId,cityName,citySortId from Sys_City");
        }

        /// <summary>
        /// 学校代码对应的学校ID：学校资料中的学校，其次为已建微官网的学校
        /// </summary>
        public DataSet GetSchoolIDByMicCode(string MicCode)
        {
            // The union all may give zero, one or two IDs, and they differ when the site's
            // SchoolID does not match the client's ClientId.
            return ExecuteDataSet(@"select ClientId from IAS.dbo.Fenvobex_Client where UserName=@MicCode
                union all select SchoolID from MS15_MicSchoolWeb where IsDelete=0 and MicCode=@MicCode", new { MicCode });
        }
        #endregion

        #region 小程序码（WxManageHandler）
        /// <summary>
        /// 分享码的小程序码地址：Tables[0].Rows[0][0]（无记录或为空表示尚未生成）
        /// </summary>
        public DataSet GetActSunQrCode(string ShareNo)
        {
            // SunQrCode is selected alone, so the caller can read it by position.
            return ExecuteDataSet("select SunQrCode from TS13_02_WeChart_Activity_ShareLog where IsDelete=0 and ShareNo=@ShareNo", new { ShareNo });
        }

        /// <summary>
        /// 保存分享码的小程序码地址
        /// </summary>
        public void SetActSunQrCode(string ShareNo, string url)
        {
            // Updates every undeleted share record with this ShareNo; if none matches, nothing
            // changes.
            ExecuteNonQuery("update TS13_02_WeChart_Activity_ShareLog set SunQrCode=@url where IsDelete=0 and ShareNo=@ShareNo", new { ShareNo, url });
        }

        /// <summary>
        /// 保存活动（模板）的小程序码地址
        /// </summary>
        public void SetActSunQrCodeByActCode(string ActCode, string url)
        {
            // Writes the URL into TempQrCode of every undeleted activity with this ActCode.
            ExecuteNonQuery("update MS13_WeChart_Activity set TempQrCode=@url where IsDelete=0 and ActCode=@ActCode", new { ActCode, url });
        }
        #endregion
    }
}
