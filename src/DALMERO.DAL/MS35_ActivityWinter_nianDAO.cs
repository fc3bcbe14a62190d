/*
 * Binds the generic table DAO to MS35_ActivityWinter_nianInfo; rows live in table
 * MS35_ActivityWinter_nian, and no methods are added.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 闯关记录 DAO
    /// </summary>
    public class MS35_ActivityWinter_nianDAO : BaseTableDAO<MS35_ActivityWinter_nianInfo>
    {
        public MS35_ActivityWinter_nianDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
