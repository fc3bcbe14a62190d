/*
 * Builds two reports for the CMS back office: per-school activity counts over a date range, and
 * the page tree visible to the current school. The activity report composes one derived table of
 * schools with four correlated counts, and then reuses that text three times in one batch: for a
 * paged slice, a total row count and column sums. Both methods splice caller-supplied where
 * fragments (and, for the report, an order-by list) into the SQL text and bind the remaining
 * values as parameters.
 */
using System.Data;
using DALMERO.DAL.Base;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL.Module
{
    /// <summary>
    /// CMS 管理 DAO：学校活跃度统计、页面树
    /// </summary>
    public class CMSManageDAO : BaseDAO
    {
        public CMSManageDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        #region 学校活跃度
        /// <summary>
        /// 各学校在日期范围内新建的班级、班级学生、课件模型与学生做题记录数：
        /// Tables[0] 为第 (from, to] 条，Tables[1] 为总数，Tables[2] 为筛选结果的合计
        /// </summary>
        /// <param name="pWhere">条件片段（以 and 开头：UserName、ClientName 等）</param>
        /// <param name="pOrderBy">排序（已校验的列名）</param>
        public DataSet GetSchoolActivite(string pBeginDate, string pEndDate, int pResultFrom, int pResultTo, string pWhere, string pOrderBy)
        {
            // Shared tail of each count subquery: it correlates x to school s, makes EndDate
            // inclusive through "< EndDate + 1 day" (a record at any time on the end day counts),
            // and its final ")" closes the "(select count(*)" opened before it.
            string inRange = " where x.IsDelete=0 and x.SchoolID=s.TID and x.CreateDateTime>=@BeginDate and x.CreateDateTime<dateadd(day,1,@EndDate))";
            // Wrapped as derived table c so that pWhere and pOrderBy can refer to the computed
            // columns such as ClassAmount; "where 1=1" lets pWhere start with "and".
            string schools = @"(select s.TID as SchoolID,s.UserName,s.ClientName,
                    (select count(*) from MS95_CmsClass x" + inRange + @" as ClassAmount,
                    (select count(*) from MS96_CmsClass_Student x" + inRange + @" as StudentAmount,
                    (select count(*) from MS84_CwModel x" + inRange + @" as ModelAmount,
                    (select count(*) from MS75_StudentExamingLog x" + inRange + @" as HomeworkAmount
                from MS02_SchoolInfo s where s.IsDelete=0) c where 1=1" + pWhere;
            // Three result sets in one batch: numbering by pOrderBy with __rn > From and <= To, so
            // From 20 and To 40 return rows 21 to 40; then the count and the isnull-guarded sums,
            // which give 0 rather than null when no school matches.
            return ExecuteDataSet(@"select * from (select row_number() over (order by " + pOrderBy + ") as __rn,c.* from " + schools + @") p
                where __rn>@From and __rn<=@To order by __rn
                select count(*) from " + schools + @"
                select isnull(sum(ClassAmount),0) as ClassAmount,isnull(sum(StudentAmount),0) as StudentAmount,
                    isnull(sum(ModelAmount),0) as ModelAmount,isnull(sum(HomeworkAmount),0) as HomeworkAmount from " + schools,
                new { BeginDate = pBeginDate, EndDate = pEndDate, From = pResultFrom, To = pResultTo });
        }
        #endregion

        #region 页面树
        /// <summary>
        /// 当前学校及各校共用的页面（别名 c，RM2 为上级页面）
        /// </summary>
        /// <param name="pWhere">条件片段（以 and 开头）</param>
        public DataSet GetPages(string pWhere)
        {
            // Returns pages of the current school together with those whose SchoolID is null or
            // empty; pWhere is inserted before the order by, so it must be a plain condition
            // starting with "and".
            return ExecuteDataSet(@"select c.TID,c.PageName,c.PageUrl,c.ImgUrl,c.sort,c.RM2 from CMS_TablePages c
                where c.IsDelete=0 and (c.SchoolID=@SchoolID or isnull(c.SchoolID,'')='')" + pWhere + " order by c.sort", new { CurrentUserInfo.SchoolID });
        }
        #endregion
    }
}
