/*
 * Binds the generic table DAO to MS30_ActivityTemplateInfo; rows live in table
 * MS30_ActivityTemplate, and no methods are added.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 活动页 DAO
    /// </summary>
    public class MS30_ActivityTemplateDAO : BaseTableDAO<MS30_ActivityTemplateInfo>
    {
        public MS30_ActivityTemplateDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
