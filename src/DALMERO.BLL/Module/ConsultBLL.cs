/*
 * Fronts ConsultManageDAO for consultation management and the sales workbench: dictionaries,
 * consultation lists, appointments, statistics and reminder lists. Methods taking a page number
 * and size turn them into row bounds, (index − 1) × size and index × size, while methods taking
 * pBegin and pEnd pass them unchanged. Several methods share one DAO call and differ only in the
 * key or flag they pass, such as the dictionary name, the reminder kind or the statistics
 * grouping.
 */
using System.Data;
using DALMERO.DAL.Module;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.BLL.Module
{
    /// <summary>
    /// 销售咨询 BLL（咨询管理与销售工作台）
    /// </summary>
    public class ConsultBLL
    {
        private readonly ConsultManageDAO dao;

        public ConsultBLL(BasicUserInfo pUserInfo)
        {
            // One DAO per instance, so all calls share the caller's user info.
            this.dao = new ConsultManageDAO(pUserInfo);
        }

        #region 字典
        /// <summary>
        /// 当前人员是否市场主管：一行 PersonID、IsManage（1 市场，0 销售）
        /// </summary>
        public object GetLoginInfo()
        {
            // Only the first table is returned, so callers receive a DataTable wrapped as object
            // rather than the DataSet.
            return dao.GetLoginInfo().Tables[0];
        }

        /// <summary>
        /// 创建人
        /// </summary>
        public DataSet GetCreatePersonList()
        {
            return dao.GetCreatePersonList();
        }

        /// <summary>
        /// 渠道来源
        /// </summary>
        public DataSet GetChannelList()
        {
            return dao.GetChannelList();
        }

        /// <summary>
        /// 咨询类型
        /// </summary>
        public DataSet GetConsultTypeList()
        {
            // Dictionary lists come from one DAO method keyed by a category name. The follow
            // status list uses the key FollowType.
            return dao.GetDictionary("ConsultType");
        }

        /// <summary>
        /// 意向度
        /// </summary>
        public DataSet GetIntentionLevelList()
        {
            return dao.GetDictionary("IntentionLevel");
        }

        /// <summary>
        /// 跟进状态
        /// </summary>
        public DataSet GetFollowStatusList()
        {
            return dao.GetDictionary("FollowType");
        }

        /// <summary>
        /// 客户标签
        /// </summary>
        public DataSet GetLabelList()
        {
            return dao.GetDictionary("Label");
        }

        /// <summary>
        /// 咨询课程
        /// </summary>
        public DataSet GetCourseList()
        {
            return dao.GetCourseList();
        }

        /// <summary>
        /// 跟进人
        /// </summary>
        public DataSet GetFollowManList(string pOrgID, string pCondition)
        {
            // pOrgID and pCondition pass through as given, with no default filtering applied here.
            return dao.GetFollowManList(pOrgID, pCondition);
        }

        /// <summary>
        /// 学生分页列表
        /// </summary>
        public DataSet GetStudentList(string pCondition, int pPageIndex, int pPageNum)
        {
            // Page 2 of size 20 asks for the rows after 20, up to 40.
            return dao.GetStudentList(pCondition, (pPageIndex - 1) * pPageNum, pPageIndex * pPageNum);
        }
        #endregion

        #region 咨询
        /// <summary>
        /// 市场咨询列表
        /// </summary>
        public DataSet GetConsultListForMarket(string pConditions, string pBeginDate, string pEndDate, int pBegin, int pEnd, string pOrderBy)
        {
            // Unlike the page number methods, pBegin and pEnd here are already row bounds.
            return dao.GetConsultListForMarket(pConditions, pBeginDate, pEndDate, pBegin, pEnd, pOrderBy);
        }

        /// <summary>
        /// 销售咨询列表（跟进状态已在 pConditions 中）
        /// </summary>
        public DataSet GetConsultListForSale(string pConditions, string pBeginDate, string pEndDate, int pBegin, int pEnd, string pSearchType, string pOrderBy, string pFollowType)
        {
            // The row bounds, search type and order text go to the DAO as given.
            return dao.GetConsultListForSale(pConditions, pBeginDate, pEndDate, pBegin, pEnd, pSearchType, pOrderBy);
        }

        /// <summary>
        /// 咨询详情与标签
        /// </summary>
        public DataSet GetConsultDetail(string pConsultID)
        {
            return dao.GetConsultDetail(pConsultID);
        }

        /// <summary>
        /// 跟进记录
        /// </summary>
        public DataSet GetFollowRecordList(string pConsultID)
        {
            return dao.GetFollowRecordList(pConsultID);
        }

        /// <summary>
        /// 顶部时间筛选的汇总
        /// </summary>
        public DataSet GetConsultHead(string pBeginDate, string pEndDate)
        {
            // Same DAO call as GetSchoolAchieve, so the header summary and the school achievement
            // show the same figures for a period.
            return dao.GetPeriodSummary(pBeginDate, pEndDate);
        }

        /// <summary>
        /// 已成单（销售）
        /// </summary>
        public DataSet GetOrderForSale(string pBeginDate, string pEndDate, int pPageIndex, int pPageNum)
        {
            // Page 1 of size 15 passes 0 and 15.
            return dao.GetOrderForSale(pBeginDate, pEndDate, (pPageIndex - 1) * pPageNum, pPageIndex * pPageNum);
        }

        /// <summary>
        /// 电话号码检查
        /// </summary>
        public DataSet GetPhoneNoForCheck(string pPhoneNo)
        {
            return dao.GetPhoneNoForCheck(pPhoneNo);
        }
        #endregion

        #region 约课与统计
        /// <summary>
        /// 约课列表：pRole 为 市场 或 销售
        /// </summary>
        public DataSet GetAppiontList(string pBeginDate, string pEndDate, int pPageIndex, int pPageNum, string pCondition, string pRole)
        {
            // Only the exact string 销售 selects the sales view; 市场, null or any other text gets the
            // market view.
            return dao.GetAppiontList(pBeginDate, pEndDate, (pPageIndex - 1) * pPageNum, pPageIndex * pPageNum, pCondition, pRole == "销售");
        }

        /// <summary>
        /// 市场统计（按创建人）
        /// </summary>
        public DataSet GetStatisticsForMarket(string pBeginDate, string pEndDate, int pPageIndex, int pPageNum)
        {
            // false groups by creator, while GetStatisticsForSale passes true to group by
            // follow-up person.
            return dao.GetStatistics(pBeginDate, pEndDate, (pPageIndex - 1) * pPageNum, pPageIndex * pPageNum, false);
        }

        /// <summary>
        /// 销售统计（按跟进人）
        /// </summary>
        public DataSet GetStatisticsForSale(string pBeginDate, string pEndDate, int pPageIndex, int pPageNum)
        {
            return dao.GetStatistics(pBeginDate, pEndDate, (pPageIndex - 1) * pPageNum, pPageIndex * pPageNum, true);
        }
        #endregion

        #region 工作台
        /// <summary>
        /// 待跟进（别名 a）
        /// </summary>
        public DataSet GetRemindFollowing(string pWhere, int pBegin, int pEnd)
        {
            // Each reminder list is one GetRemind call with a kind key. pWhere is sent as text and
            // must use the alias noted for that kind: a here, t for the others.
            return dao.GetRemind("Following", pWhere, pBegin, pEnd);
        }

        /// <summary>
        /// 今日应跟进（别名 t）
        /// </summary>
        public DataSet GetRemindDaily(string pWhere, int pBegin, int pEnd)
        {
            return dao.GetRemind("Daily", pWhere, pBegin, pEnd);
        }

        /// <summary>
        /// 未付款订单（别名 t）
        /// </summary>
        public DataSet GetRemindOrderAmount(string pWhere, int pBegin, int pEnd)
        {
            return dao.GetRemind("OrderAmount", pWhere, pBegin, pEnd);
        }

        /// <summary>
        /// 已试听待回访（别名 t）
        /// </summary>
        public DataSet GetRemindBackFollow(string pWhere, int pBegin, int pEnd)
        {
            return dao.GetRemind("BackFollow", pWhere, pBegin, pEnd);
        }

        /// <summary>
        /// 待试听（别名 t）
        /// </summary>
        public DataSet GetAuditionClassList(string pWhere, int pBegin, int pEnd)
        {
            // Despite its name, this is the Audition reminder kind, with the same range and
            // condition rules as the other reminders.
            return dao.GetRemind("Audition", pWhere, pBegin, pEnd);
        }

        /// <summary>
        /// 各提醒条数
        /// </summary>
        public DataSet GetRemindNum()
        {
            // The reminder counts come from a separate DAO call, not from the list queries.
            return dao.GetRemindNum();
        }

        /// <summary>
        /// 学校业绩
        /// </summary>
        public DataSet GetSchoolAchieve(string pBeginDate, string pEndDate)
        {
            // Identical to GetConsultHead: both read GetPeriodSummary for the given dates.
            return dao.GetPeriodSummary(pBeginDate, pEndDate);
        }
        #endregion
    }
}
