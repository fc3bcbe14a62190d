/*
 * Wraps a response payload in a single untyped Datas object, implementing IAPIResponseData.
 */
namespace DALMERO.ApplicationService.Module.ModuleAPI.WxProgram.WxManage
{
    public class WxManageRD : DALMERO.ApplicationService.Base.IAPIResponseData
    {
        public object Datas { get; set; }
    }
}
