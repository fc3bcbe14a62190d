/*
 * Gives table access to TS38_01_SchoolServerLog_ImgInfo records through the inherited BaseTableDAO
 * operations, bound to the caller's BasicUserInfo user.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 服务日志图片 DAO
    /// </summary>
    public class TS38_01_SchoolServerLog_ImgDAO : BaseTableDAO<TS38_01_SchoolServerLog_ImgInfo>
    {
        public TS38_01_SchoolServerLog_ImgDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
