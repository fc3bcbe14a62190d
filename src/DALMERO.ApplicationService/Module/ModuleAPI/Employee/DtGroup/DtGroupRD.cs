/*
 * Wraps whatever a group handler returned in the one Datas object of the response.
 */
using DALMERO.ApplicationService.Base;

namespace DALMERO.ApplicationService.Module.ModuleAPI.Employee.DtGroup
{
    public class DtGroupRD : IAPIResponseData
    {
		/// <summary>
		/// 返回的数据对象
		/// </summary>
		public object Datas { get; set; }
    }
}
