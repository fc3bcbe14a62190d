using System.Data;
using System.Data.SqlClient;
using System.Linq;
using DALMERO.DAL.Base;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL.Module
{
    /// <summary>
    /// 学校管理 DAO（当前学校管理的学校及其教职工账户）
    /// </summary>
    public class SchoolDAO : BaseDAO
    {
        public SchoolDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        #region 字典
        /// <summary>
        /// 职位列表
        /// </summary>
        public DataSet GetPoison()
        {
            return ExecuteDataSet("select TID as PositionID,PositionName from MS08_Position where IsDelete=0 order by PositionName");
        }

        /// <summary>
        /// 可负责学校的销售：当前学校启用的教职工
        /// </summary>
        public DataSet GetBussinessMan()
        {
            return ExecuteDataSet(@"select TID as BussinessMan,RealName as BussinessManName from MS07_CMSPersonInfo
                where SchoolID=@SchoolID and IsDelete=0 and AccountStatus='on' order by RealName", new { CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 学校可开通的权限
        /// </summary>
        public DataSet GetRigths()
        {
            return ExecuteDataSet("select RID,RightName from IAS.dbo.Fenvobex_Rights order by RID");
        }
        #endregion

        #region 学校
        /// <summary>
        /// 学校列表：Tables[0] 为第 (begin, end] 条，Tables[1] 为总数
        /// </summary>
        /// <param name="pFilter">别名 t 上的条件（以 and 开头）</param>
        public DataSet GetSchoolList(string pFilter, int pBegin, int pEnd)
        {
            string from = @" from (select s.*,s.ClientStatus as SchoolStatus from MS02_SchoolInfo s
                    where s.ParentID=@SchoolID and s.IsDelete=0) t where 1=1" + pFilter;
            string sql = @"select TID,UserName,ClientName,InsertName,ClientType,BussinessManName,ContactsName,ContactsPhone
                    ,Address_Province,Address_City,Address_District,SchoolStatus,IsWhiteList,CreateDateTime from (
                    select row_number() over (order by t.CreateDateTime desc) as __rn,t.*" + from + @") p
                where __rn>@Begin and __rn<=@End order by __rn
                select count(*)" + from;
            return ExecuteDataSet(sql, new { CurrentUserInfo.SchoolID, Begin = pBegin, End = pEnd });
        }

        /// <summary>
        /// 学校详情：Tables[0] 为学校，Tables[1] 为其权限
        /// </summary>
        public DataSet GetSchoolByID(string pSchoolID)
        {
            return ExecuteDataSet(@"select TID,ParentID,UserName,Password,ClientName,InsertName,ClientType,Distributor,BussinessMan,BussinessManName
                    ,ContactsName,ContactsPhone,Address_Province,Address_City,Address_District,Address_Detail,Postcode,Remark
                    ,ClientStatus as SchoolStatus,IsWhiteList
                from MS02_SchoolInfo where TID=@TID and IsDelete=0
                select RID from IAS.dbo.Fenvobex_Client_Rights where ClientID=@TID", new { TID = pSchoolID });
        }

        /// <summary>
        /// 建议的新学校编号（C + 四位数字）
        /// </summary>
        public DataSet GetSchoolCode()
        {
            return ExecuteDataSet(@"select 'C' + right('0000' + cast(isnull(max(cast(replace(UserName,'C','') as int)),0) + 1 as varchar(10)),4)
                from MS02_SchoolInfo where UserName like 'C____'");
        }

        /// <summary>
        /// 登录名是否已被使用（教职工、学校及小程序账户）
        /// </summary>
        public DataSet CheckUserName(string pLoginName)
        {
            return ExecuteDataSet(@"select LoginName from MS07_CMSPersonInfo where LoginName=@LoginName and IsDelete=0
                union all
                select UserName from IAS.dbo.Fenvobex_Client where UserName=@LoginName
                union all
                select Username from IAS.dbo.Fenvobex_ContactPerson where Username=@LoginName", new { LoginName = pLoginName });
        }
        #endregion

        #region 教职工
        /// <summary>
        /// 当前学校的教职工账户：Tables[0] 为第 (begin, end] 条，Tables[1] 为总数
        /// </summary>
        /// <param name="pFilter">别名 t 上的条件（以 and 开头）</param>
        public DataSet GetPersonList(string pFilter, int pBegin, int pEnd)
        {
            string from = @" from (select s.*,o.PositionName from MS07_CMSPersonInfo s
                    left join MS08_Position o on o.TID=s.Position
                    where s.SchoolID=@SchoolID and s.IsDelete=0) t where 1=1" + pFilter;
            string sql = @"select TID,LoginName,RealName,Sex,Mobile,Position,PositionName,EntryDate,AccountStatus from (
                    select row_number() over (order by t.CreateDateTime desc) as __rn,t.*" + from + @") p
                where __rn>@Begin and __rn<=@End order by __rn
                select count(*)" + from;
            return ExecuteDataSet(sql, new { CurrentUserInfo.SchoolID, Begin = pBegin, End = pEnd });
        }

        /// <summary>
        /// 教职工详情
        /// </summary>
        public DataSet GetPersonByID(string pPersonID)
        {
            return ExecuteDataSet(@"select TID,LoginName,RealName,Sex,Origin,MaritalStatus,Birthday,Address,Telephone,Mobile,ContactMan,ContactManTele
                    ,IDCardNo,Education,Position,OnboardTime,Email,QQ,MSN,SalaryAccount,EntryDate,PhotoUrl,AccountStatus
                from MS07_CMSPersonInfo where TID=@TID and IsDelete=0", new { TID = pPersonID });
        }
        #endregion

        #region 初始化与同步（在事务中执行）
        /// <summary>
        /// 执行带参数的同步语句
        /// </summary>
        public void SyncOldSchool(string pSql, SqlParameter[] pArgs, IDbTransaction pTran)
        {
            ExecuteNonQuery(pSql, pArgs.ToDictionary(p => p.ParameterName.TrimStart('@'), p => p.Value), pTran);
        }

        /// <summary>
        /// 执行初始化语句（可为多条语句）
        /// </summary>
        public void InitSchool(string pSql, IDbTransaction pTran)
        {
            ExecuteNonQuery(pSql, null, pTran);
        }

        /// <summary>
        /// 执行初始化语句并返回其查询结果（如 select @@IDENTITY）
        /// </summary>
        public DataTable ReInitSchool(string pSql, IDbTransaction pTran)
        {
            return ExecuteDataTable(pSql, null, pTran);
        }

        /// <summary>
        /// 初始化学校的积分规则
        /// </summary>
        public void InitSchoolScore(string pSchoolID, IDbTransaction pTran)
        {
            ExecuteNonQuery(@"insert into MS11_ScoreSet(TID,SchoolID,CreateDateTime,CreatePersonID,LastUpdateDateTime,LastUpdatePersonID,IsDelete
                    ,ScoreType,ScoreName,Score,sort)
                select newid(),@SchoolID,getdate(),@PersonID,getdate(),@PersonID,0,t.ScoreType,t.ScoreName,t.Score,t.sort
                from (
                    select 'homework' as ScoreType,'完成测试作业' as ScoreName,10 as Score,1 as sort
                    union all
                    select 'homework','完成口语作业',10,2
                    union all
                    select 'homework','作业被点赞',1,3
                ) as t", new { SchoolID = pSchoolID, CurrentUserInfo.PersonID }, pTran);
        }
        #endregion
    }
}
