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
            string where = @" where t.SchoolID=@SchoolID and t.IsDelete=0
                and (@LabelDate='' or t.LabelDate like @LabelDate + '%') and (@TypeID=0 or t.CostType=@TypeID)";
            string sql = @"select TID,LabelDate,CostName,CostType,CostMoney,Remark,IsOrlModel from (
                    select row_number() over (order by " + (pByType ? "t.CostType," : "") + @"t.LabelDate desc,t.CreateDateTime desc) as __rn,t.*
                    from MS44_SchoolCostDetail t" + where + @") p
                where __rn>@Begin and __rn<=@End order by __rn
                select isnull(sum(t.CostMoney),0) from MS44_SchoolCostDetail t" + where;
            return ExecuteDataSet(sql, new { CurrentUserInfo.SchoolID, LabelDate = pLabelDate ?? "", TypeID = pTypeID, Begin = pBegin, End = pEnd });
        }

        /// <summary>
        /// 当前学校最大的费用类型ID（没有时为 0）
        /// </summary>
        public DataTable GetMaxCostTypeNo()
        {
            return ExecuteDataTable("select isnull(max(TypeID),0) from MS45_SchoolCostType where SchoolID=@SchoolID",
                new { CurrentUserInfo.SchoolID });
        }
    }
}
