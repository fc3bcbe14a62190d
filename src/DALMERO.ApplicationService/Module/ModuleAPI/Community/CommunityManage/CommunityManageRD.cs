/*
 * Response body for CommunityManageAH; Datas holds whichever result the chosen behavior produced.
 */
using DALMERO.ApplicationService.Base;
namespace DALMERO.ApplicationService.Module.ModuleAPI.Community.CommunityManage
{
    public class CommunityManageRD : IAPIResponseData
    {
        public object Datas { get; set; }
    }
}
