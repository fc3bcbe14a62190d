/*
 * Binds the generic table DAO to MS07_CMSPersonInfoInfo; the derived table name is
 * MS07_CMSPersonInfo, and nothing is added.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 后台教职工账户 DAO
    /// </summary>
    public class MS07_CMSPersonInfoDAO : BaseTableDAO<MS07_CMSPersonInfoInfo>
    {
        public MS07_CMSPersonInfoDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
