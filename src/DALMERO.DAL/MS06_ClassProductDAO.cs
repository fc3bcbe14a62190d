/*
 * Binds the generic table DAO to MS06_ClassProductInfo, giving soft-deleting insert, update and
 * select on table MS06_ClassProduct.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 班级产品（套餐） DAO
    /// </summary>
    public class MS06_ClassProductDAO : BaseTableDAO<MS06_ClassProductInfo>
    {
        public MS06_ClassProductDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
