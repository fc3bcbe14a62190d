/*
 * Holds the single Datas result object of an organization-management response and carries nothing
 * else.
 */
using DALMERO.ApplicationService.Base;
using DALMERO.BLL.Module;

namespace DALMERO.ApplicationService.Module.ModuleAPI.Employee.OrgManage
{
    public class OrgManageRD : IAPIResponseData
    {
		/// <summary>
		/// 返回的数据对象
		/// </summary>
		public object Datas { get; set; }
    }
}
