/*
 * CMS class data access: all behaviour is inherited from BaseTableDAO over MS95_CmsClassInfo,
 * constructed with the caller's user info.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// CMS 班级 DAO
    /// </summary>
    public class MS95_CmsClassDAO : BaseTableDAO<MS95_CmsClassInfo>
    {
        public MS95_CmsClassDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
