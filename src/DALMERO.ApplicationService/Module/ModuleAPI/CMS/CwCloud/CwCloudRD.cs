using DALMERO.ApplicationService.Base;
using DALMERO.Entity.MessageView;

namespace DALMERO.ApplicationService.Module.ModuleAPI.CMS.CwCloud
{
    public class CwCloudRD : IAPIResponseData
    {
        public object Datas { get; set; }
    }
}
