/*
 * Binds the generic table DAO to MS28_StudentCapitalInfo, so it reads and writes table
 * MS28_StudentCapital, adding nothing.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 学生账户流水 DAO
    /// </summary>
    public class MS28_StudentCapitalDAO : BaseTableDAO<MS28_StudentCapitalInfo>
    {
        public MS28_StudentCapitalDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
