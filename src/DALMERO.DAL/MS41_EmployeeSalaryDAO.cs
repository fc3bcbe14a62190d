/*
 * Binds the generic table DAO to MS41_EmployeeSalaryInfo, so it reads and writes table
 * MS41_EmployeeSalary, adding nothing.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 员工工资 DAO
    /// </summary>
    public class MS41_EmployeeSalaryDAO : BaseTableDAO<MS41_EmployeeSalaryInfo>
    {
        public MS41_EmployeeSalaryDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
