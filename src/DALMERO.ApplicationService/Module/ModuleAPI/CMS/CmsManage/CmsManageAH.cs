/*
 * Serves the CMS school activity statistics request. ProcessRequest reads the behavior name from
 * CurrentUserInfo, and for GetSchoolStatistics it turns the paging, date range, search text and
 * sort order from CmsManageRP into arguments for CMSManageDAO.GetSchoolActivite. The three tables
 * that query returns are packed into an anonymous object and returned in CmsManageRD.Datas.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using DALMERO.ApplicationService.Base;
using DALMERO.DAL.Base;
using DALMERO.DAL.Module;
using DALMERO.Entity;
using DALMERO.Utility;

namespace DALMERO.ApplicationService.Module.ModuleAPI.CMS.CmsManage
{
    /// <summary>
    /// CMS管理服务
    /// </summary>
    public class CmsManageAH : BaseActionHandler<CmsManageRP, CmsManageRD>
    {
        /// <summary>
        /// 功能要点：如何处理请求
        /// 注意事项：复杂的逻辑内部通过调用BLL以及其他的类库来实现，此处只做简要的处理流向分析，避免此函数过于庞大
        /// </summary>
        /// <param name="pRequest">接口通讯对象</param>
        /// <returns></returns>
        protected override CmsManageRD ProcessRequest(APIRequest<CmsManageRP> pRequest)
        {
            Object data = null;

            // Only one behavior name is recognised. Any other name falls through with data still
            // null, so the response carries a null Datas rather than an error.
            switch (CurrentUserInfo.Behavior)
            {
                case "GetSchoolStatistics":
                    data = GetSchoolStatistics(pRequest);
                    break;
            }


            return new CmsManageRD()
            {
                Datas = data,
            };
        }
        #region 学校
        /// <summary>
        /// 获取学校活跃度统计
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetSchoolStatistics(APIRequest<CmsManageRP> pRequest)
        {
            string beginDate = pRequest.Parameters.BeginDate;
            string endDate = pRequest.Parameters.EndDate;
            string condition = pRequest.Parameters.Common;
            string order = pRequest.Parameters.OrderBy;
            int pageindex = pRequest.Parameters.PageIndex;
            int pagenum = pRequest.Parameters.PageNum;
            int resultfrom = 0;
            int resultTo = 10;
            // Row bounds come from a 1-based page: page 3 with size 10 gives resultfrom 20 and
            // resultTo 30. The initial values 0 and 10 are always overwritten here.
            resultfrom = (pageindex - 1) * pagenum;
            resultTo = pageindex * pagenum;
            string stringwhere = "";
            // A missing bound is replaced by a far-past or far-future date, so that side of the
            // range filters nothing out.
            if (string.IsNullOrEmpty(beginDate))
            {
                beginDate = "1900-01-01";
            }
            if (string.IsNullOrEmpty(endDate))
            {
                endDate = "2088-01-01";
            }

            if (!string.IsNullOrEmpty(condition))
            {
                // Doubling single quotes keeps the search text inside the quoted LIKE literals.
                // The fragment starts with and so it extends the conditions the DAO already has.
                string safeCondition = condition.Replace("'", "''");
                stringwhere += " and (UserName like '%" + safeCondition + "%' or ClientName like '%" + safeCondition + "%')  ";
            }
            // The sort text is pasted into SQL, so only word characters, whitespace, commas, dots
            // and square brackets are accepted. Anything else, or an empty value, falls back to
            // ClassAmount descending.
            if (string.IsNullOrEmpty(order) || !Regex.IsMatch(order, @"^[\w\s,\.\[\]]+$"))
            {
                order = " ClassAmount desc";
            }


            DataSet dts = new CMSManageDAO(CurrentUserInfo).GetSchoolActivite(beginDate, endDate, resultfrom, resultTo, stringwhere, order);
            DataTable dtlist = dts.Tables[0];   //数据集
            // The DAO result is read as three tables: the rows for the page, a single-cell total
            // count, and a third table returned as PageNumberList.
            string totalNum = dts.Tables[1].Rows[0][0].ToString();   //总数
            DataTable dtnumber = dts.Tables[2];
            return new { SchoolAH = dtlist, TotalNum = totalNum,PageNumberList= dtnumber, };
        }
        #endregion
    }

    /// <summary>
    /// 接口的返回实体
    /// </summary>
    public class CmsManageRD : IAPIResponseData
    {
        /// <summary>
        /// 获得/设置数据
        /// </summary>
        public object Datas { set; get; }
    }
}
