/*
 * Wraps whatever object the chosen CwCloud handler returns as the single Datas value.
 */
using DALMERO.ApplicationService.Base;

namespace DALMERO.ApplicationService.Module.ModuleAPI.CMS.CwCloud
{
    public class CwCloudRD : IAPIResponseData
    {
        public object Datas { get; set; }
    }
}
