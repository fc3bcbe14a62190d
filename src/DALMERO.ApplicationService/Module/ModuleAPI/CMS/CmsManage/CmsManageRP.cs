/*
 * Carries the statistics request: date range strings, search text, a sort clause, and a 1-based
 * page index and page size, which CmsManageAH turns into DAO query arguments.
 */
using DALMERO.ApplicationService.Base;

namespace DALMERO.ApplicationService.Module.ModuleAPI.CMS.CmsManage
{
    /// <summary>
    /// 接口的请求实体
    /// </summary>
    public class CmsManageRP : BaseAPIRequestParameter
    {
        public string BeginDate { set; get; }
        public string EndDate { set; get; }
        public string Common { set; get; }
        public string OrderBy { set; get; }
        public int PageIndex { set; get; }
        public int PageNum { set; get; }
        public SaveData SaveData { set; get; }
    }
}
