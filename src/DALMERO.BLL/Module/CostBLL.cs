/*
 * Forwards expense type, template and log queries to CostDAO. The log list turns page numbers into
 * row bounds and its sort option into a flag.
 */
using System.Data;
using DALMERO.DAL.Module;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.BLL.Module
{
    /// <summary>
    /// 费用管理 BLL
    /// </summary>
    public class CostBLL
    {
        private readonly CostDAO dao;

        public CostBLL(BasicUserInfo pUserInfo)
        {
            this.dao = new CostDAO(pUserInfo);
        }

        /// <summary>
        /// 费用类型列表
        /// </summary>
        public DataTable GetTypeList()
        {
            return dao.GetTypeList();
        }

        /// <summary>
        /// 费用模板列表
        /// </summary>
        public DataSet GetModelList()
        {
            return dao.GetModelList();
        }

        /// <summary>
        /// 费用日志分页列表与总金额
        /// </summary>
        /// <param name="pSortType">不为空时按类型排序</param>
        public DataSet GetCostDetailList(string pLabelDate, int pPageIndex, int pPageNum, int pTypeID, string pSortType)
        {
            // Any non-empty pSortType turns type sorting on, whatever its text. Page 2 of size 10
            // passes 10 and 20, after the type ID and the flag.
            return dao.GetCostDetailList(pLabelDate, pTypeID, !string.IsNullOrEmpty(pSortType),
                (pPageIndex - 1) * pPageNum, pPageIndex * pPageNum);
        }

        /// <summary>
        /// 最大的费用类型ID
        /// </summary>
        public DataTable GetMaxCostTypeNo()
        {
            return dao.GetMaxCostTypeNo();
        }
    }
}
