/*
 * Holds the response wrapper and request parameters for the school service log calls.
 * SchoolServerLogRD carries one untyped result in Datas. SchoolServerLogRP holds every field the
 * handler's behaviours read: filters, paging and sort text, IDs for deletes, and the StageData and
 * ServerLog save payloads. String filters treat "-1" or empty as no filter.
 */
using System.Collections.Generic;
using DALMERO.ApplicationService.Base;

namespace DALMERO.ApplicationService.Module.SystemAPI.Page.SchoolServerLog
{
    /// <summary>
    /// 学校服务日志 响应信息的数据
    /// </summary>
    public class SchoolServerLogRD : IAPIResponseData
    {
        public object Datas { get; set; }
    }

    /// <summary>
    /// 学校服务日志 请求参数
    /// <remarks>业务辅助模块</remarks>
    /// <remarks>api/SchoolServerLogController</remarks>
    /// </summary>
    public class SchoolServerLogRP : BaseAPIRequestParameter
    {

        public string ProductType { get; set; }

        public string ManagePersonID { get; set; }

        public string Stage { get; set; }
        public string ClientType { get; set; }

        /// <summary>
        /// Free sort text; the handler accepts it only when it passes CheckOrderBy and otherwise
        /// uses a per-query default.
        /// </summary>
        public string OrderBy { get; set; }
        
        public string LogID { get; set; }

        public string ClientID { get; set; }

        public string Common { get; set; }

        public string BeginDate { get; set; }

        public string EndDate { get; set; }
        /// <summary>
        /// PageIndex is 1-based: with PageNum rows per page, the handler requests rows
        /// (PageIndex-1)*PageNum to PageIndex*PageNum.
        /// </summary>
        public int PageIndex { get; set; }

        public int PageNum { get; set; }

        public string CollectionCompany { get; set; }

        public string Classification1 { get; set; }
        public string Classification2 { get; set; }
        public string Classification3 { get; set; }

        public string IsImportant { get; set; }

        public string OrderStatus { get; set; }

        public string ImgID { get; set; }

        public string FileID { get; set; }

        public List<StageData> StageData { get; set; }

        public ServerLog ServerLog { get; set; }
    }


}
