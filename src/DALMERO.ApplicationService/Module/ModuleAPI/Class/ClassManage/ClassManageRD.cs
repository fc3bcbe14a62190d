/*
 * Response wrapper whose Datas property carries the chosen action's return value.
 */
using DALMERO.ApplicationService.Base;
using DALMERO.Entity;

namespace DALMERO.ApplicationService.Module.ModuleAPI.Class.ClassManage
{
    public class ClassManageRD : IAPIResponseData
    {
        public object Datas { get; set; }
    }
}
