/*
 * Carries one handler's result, of any shape, as the Datas payload.
 */
using DALMERO.ApplicationService.Base;

namespace DALMERO.ApplicationService.Module.ModuleAPI.Class.StudentServer
{
    public class StudentServerRD : IAPIResponseData
    {
        public object Datas { get; set; }
    }
}
