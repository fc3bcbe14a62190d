/*
 * Forwards headquarters client school queries to SchoolDAO: the login person's post, client lists,
 * service logs, stages, league schools, account managers, client types and finance. Row bounds,
 * conditions and order text are passed through exactly as given, with no page number conversion.
 */
using System.Data;
using DALMERO.DAL.Module;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.BLL.Module
{
    /// <summary>
    /// 总部客户（加盟校）服务 BLL
    /// </summary>
    public class SchoolBLL
    {
        private readonly SchoolDAO dao;

        public SchoolBLL(BasicUserInfo pUserInfo)
        {
            this.dao = new SchoolDAO(pUserInfo);
        }

        /// <summary>
        /// 登录人员的职位（部门）
        /// </summary>
        public DataSet GetSysLoginPersonOrg()
        {
            return dao.GetSysLoginPersonOrg();
        }

        /// <summary>
        /// 客户分页列表与总数
        /// </summary>
        public DataSet GetSchoolList(int pStart, int pEnd, string pCondition, string pOrderBy)
        {
            // Calls a DAO method with a different name, GetClientSchoolList. pStart and pEnd are
            // row bounds, not a page number and size.
            return dao.GetClientSchoolList(pStart, pEnd, pCondition, pOrderBy);
        }

        /// <summary>
        /// 客户的服务日志
        /// </summary>
        public DataSet GetServerLog(string pClientID, string pCondition, int pStart, int pEnd)
        {
            // Note the parameter order here: pClientID and pCondition come before the bounds,
            // unlike in GetSchoolList.
            return dao.GetServerLog(pClientID, pCondition, pStart, pEnd);
        }

        /// <summary>
        /// 客户的阶段
        /// </summary>
        public DataSet GetSchoolStageInfo(string pClientID)
        {
            return dao.GetSchoolStageInfo(pClientID);
        }

        /// <summary>
        /// 服务日志详情
        /// </summary>
        public DataSet GetServerLogDetail(string pLogID)
        {
            return dao.GetServerLogDetail(pLogID);
        }

        /// <summary>
        /// 加盟校
        /// </summary>
        public DataSet GetLeagueSchoolList()
        {
            return dao.GetLeagueSchoolList();
        }

        /// <summary>
        /// 客户经理：可负责学校的教职工
        /// </summary>
        public DataSet GetManagePersonList()
        {
            // Backed by GetBussinessMan in the DAO.
            return dao.GetBussinessMan();
        }

        /// <summary>
        /// 客户类型
        /// </summary>
        public DataSet GetClientType()
        {
            return dao.GetClientType();
        }

        /// <summary>
        /// 客户收支分页列表
        /// </summary>
        public DataSet GetClientFinanceList(int pStart, int pEnd, string pCondition, string pOrderBy, string pBeginDate, string pEndDate)
        {
            // The date range comes last, after the order text, and reaches the DAO in the same
            // order.
            return dao.GetClientFinanceList(pStart, pEnd, pCondition, pOrderBy, pBeginDate, pEndDate);
        }

        /// <summary>
        /// 客户的订单与明细
        /// </summary>
        public DataSet GetClientFinanceDetail(string pClientID, string pCondition, int pStart, int pEnd, string pOrderBy)
        {
            // pOrderBy moves to the end here, after the bounds.
            return dao.GetClientFinanceDetail(pClientID, pCondition, pStart, pEnd, pOrderBy);
        }
    }
}
