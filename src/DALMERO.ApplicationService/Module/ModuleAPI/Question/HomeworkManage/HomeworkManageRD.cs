/*
 * Response wrapper whose Datas carries the selected handler's result or null.
 */
using DALMERO.ApplicationService.Base;

namespace DALMERO.ApplicationService.Module.ModuleAPI.Question.HomeworkManage
{
    public class HomeworkManageRD : IAPIResponseData
    {
        public object Datas { get; set; }
    }
}
