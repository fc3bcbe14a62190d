/*
 * Gives table access to TS35_ActivityWinter_nian_imgInfo records through the inherited
 * BaseTableDAO operations, bound to the caller's BasicUserInfo user.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 闯关图片 DAO
    /// </summary>
    public class TS35_ActivityWinter_nian_imgDAO : BaseTableDAO<TS35_ActivityWinter_nian_imgInfo>
    {
        public TS35_ActivityWinter_nian_imgDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
