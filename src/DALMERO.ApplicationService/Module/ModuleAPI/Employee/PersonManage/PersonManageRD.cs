/*
 * Holds the object chosen by the person-management behavior, or null when none matched.
 */
using DALMERO.ApplicationService.Base;

namespace DALMERO.ApplicationService.Module.ModuleAPI.Employee.PersonManage
{
    public class PersonManageRD : IAPIResponseData
    {
        public object Datas
        {
            get;
            set;
        }
    }
}
