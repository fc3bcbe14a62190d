/*
 * Binds the generic table DAO to MS15_MicSchoolWebInfo; rows live in table MS15_MicSchoolWeb, and
 * no methods are added.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 微官网 DAO
    /// </summary>
    public class MS15_MicSchoolWebDAO : BaseTableDAO<MS15_MicSchoolWebInfo>
    {
        public MS15_MicSchoolWebDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
