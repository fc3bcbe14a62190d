/*
 * Carries the salary handler's result, or null when Behavior matched nothing.
 */
using DALMERO.ApplicationService.Base;

namespace DALMERO.ApplicationService.Module.ModuleAPI.Employee.Salary
{
    public class SalaryRD : IAPIResponseData
    {
        public object Datas
        {
            get;
            set;
        }
    }
}
