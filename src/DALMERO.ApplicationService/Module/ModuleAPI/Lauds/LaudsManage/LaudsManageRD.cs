/*
 * Response wrapper whose Datas holds the lauds action's result.
 */
namespace DALMERO.ApplicationService.Module.ModuleAPI.Lauds.LaudsManage
{
    public class LaudsManageRD : DALMERO.ApplicationService.Base.IAPIResponseData
    {
        public object Datas { set; get; }
    }
}
