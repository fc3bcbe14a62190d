/*
 * Response wrapper whose Datas holds the notice action's result.
 */
namespace DALMERO.ApplicationService.Module.ModuleAPI.Notice.NoticeManage
{
    public class NoticeManageRD : DALMERO.ApplicationService.Base.IAPIResponseData
    {
        public object Datas { set; get; }
    }
}
