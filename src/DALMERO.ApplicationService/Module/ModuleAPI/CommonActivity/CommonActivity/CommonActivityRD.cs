/*
 * Response for CommonActivityAH: Level carries GetWA_Level's result, and Datas carries the other
 * behaviors' results.
 */
using DALMERO.ApplicationService.Base;
namespace DALMERO.ApplicationService.Module.ModuleAPI.CommonActivity.CommonActivity
{
    public class CommonActivityRD : IAPIResponseData
    {
        public int Level { get; set; }
        public object  Datas { get; set; }
    }
}
