/*
 * Runs cost-management queries for the current school: cost types, cost templates, dated cost
 * entries, and monthly reports. GetCostDetailList is the paged entry log; TableForFeeInMonthList
 * reuses it and reshapes its result. CostByTypeSql is internal so other code can reuse it. Its
 * month bounds come from ReportToExcelDAO.MonthOf.
 */
using System.Data;
using DALMERO.DAL.Base;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL.Module
{
    /// <summary>
    /// 费用管理 DAO（当前学校）
    /// </summary>
    public class CostDAO : BaseDAO
    {
        public CostDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        /// <summary>
        /// 费用类型列表
        /// </summary>
        public DataTable GetTypeList()
        {
            return ExecuteDataTable(@"select TID,TypeID,TypeName from MS45_SchoolCostType
                where SchoolID=@SchoolID and IsDelete=0 order by TypeID", new { CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 费用模板列表
        /// </summary>
        public DataSet GetModelList()
        {
            return ExecuteDataSet(@"select TID,CostName,CostType,CostMoney,Remark from MS43_SchoolCostModel
                where SchoolID=@SchoolID and IsDelete=0 order by CreateDateTime", new { CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 费用日志：Tables[0] 为第 (begin, end] 条，Tables[1] 为筛选结果的总金额
        /// </summary>
        /// <param name="pLabelDate">日期前缀，空为全部</param>
        /// <param name="pTypeID">费用类型，0 为全部</param>
        /// <param name="pByType">是否按类型排序</param>
        public DataSet GetCostDetailList(string pLabelDate, int pTypeID, bool pByType, int pBegin, int pEnd)
        {
            // LabelDate is matched as a text prefix, so a yyyy-MM value selects that month's
            // entries; an empty value selects all. TypeID 0 selects every type.
            string where = @" where t.SchoolID=@SchoolID and t.IsDelete=0
                and (@LabelDate='' or t.LabelDate like @LabelDate + '%') and (@TypeID=0 or t.CostType=@TypeID)";
            // pByType only switches a fixed column into the ordering, so no caller text enters the
            // SQL. Entries sort by type (when asked), then newest LabelDate, then newest creation.
            string sql = @"select TID,LabelDate,CostName,CostType,CostMoney,Remark,IsOrlModel from (
                    select row_number() over (order by " + (pByType ? "t.CostType," : "") + @"t.LabelDate desc,t.CreateDateTime desc) as __rn,t.*
                    from MS44_SchoolCostDetail t" + where + @") p
                where __rn>@Begin and __rn<=@End order by __rn
                select isnull(sum(t.CostMoney),0) from MS44_SchoolCostDetail t" + where;
            return ExecuteDataSet(sql, new { CurrentUserInfo.SchoolID, LabelDate = pLabelDate ?? "", TypeID = pTypeID, Begin = pBegin, End = pEnd });
        }

        #region 报表
        /// <summary>
        /// @BeginMonth（含）至 @EndLimit（不含）各费用类型的金额（空为不限）
        /// </summary>
        internal const string CostByTypeSql = @"select isnull(ty.TypeName,'') as TypeName,sum(d.CostMoney) as CostMoney from MS44_SchoolCostDetail d
                left join MS45_SchoolCostType ty on ty.SchoolID=d.SchoolID and ty.TypeID=d.CostType and ty.IsDelete=0
                where d.SchoolID=@SchoolID and d.IsDelete=0 and (@BeginMonth='' or d.LabelDate>=@BeginMonth) and (@EndLimit='' or d.LabelDate<@EndLimit)
                group by ty.TypeName";

        /// <summary>
        /// 某月费用饼图：Tables[0] 各类型金额，Tables[1] 当月合计
        /// </summary>
        /// <param name="month">yyyy-MM</param>
        public DataSet TableForFeeInMonthPie(string month)
        {
            // Both statements use CostByTypeSql, so the month total equals the sum of the pie
            // slices. MonthOf is called with offsets 0 and 1 for the start and limit. Entries with
            // no matching type row are grouped under an empty name.
            return ExecuteDataSet("select * from (" + CostByTypeSql + ") c order by CostMoney desc\n select isnull(sum(CostMoney),0) as CostMoney from (" + CostByTypeSql + ") c",
                new { CurrentUserInfo.SchoolID, BeginMonth = ReportToExcelDAO.MonthOf(month, 0), EndLimit = ReportToExcelDAO.MonthOf(month, 1) });
        }

        /// <summary>
        /// 某月费用明细：Tables[0] 为第 (begin, end] 条，Tables[1] 为条数，Tables[2] 为合计金额
        /// </summary>
        public DataSet TableForFeeInMonthList(string month, int begin, int end)
        {
            // A null month becomes an empty prefix and selects every entry.
            DataSet ds = GetCostDetailList(month ?? "", 0, false, begin, end);
            DataTable total = ds.Tables[1];
            // The total is removed and re-added after the count, so the final order is page,
            // count, total.
            ds.Tables.Remove(total);
            // The count uses the same LabelDate prefix as the page. Copy gives a table not owned
            // by another DataSet, so Tables.Add accepts it.
            DataTable count = ExecuteDataTable("select count(*) from MS44_SchoolCostDetail where SchoolID=@SchoolID and IsDelete=0 and LabelDate like @LabelDate + '%'",
                new { CurrentUserInfo.SchoolID, LabelDate = month ?? "" }).Copy();
            count.TableName = "Count";
            ds.Tables.Add(count);
            ds.Tables.Add(total);
            return ds;
        }
        #endregion

        /// <summary>
        /// 当前学校最大的费用类型ID（没有时为 0）
        /// </summary>
        public DataTable GetMaxCostTypeNo()
        {
            // Deleted types are included in the maximum.
            return ExecuteDataTable("select isnull(max(TypeID),0) from MS45_SchoolCostType where SchoolID=@SchoolID",
                new { CurrentUserInfo.SchoolID });
        }
    }
}
