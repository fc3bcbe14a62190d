/*
 * Gives table access to TS38_02_SchoolServerLog_FilesInfo records through the inherited
 * BaseTableDAO operations, bound to the caller's BasicUserInfo user.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 服务日志附件 DAO
    /// </summary>
    public class TS38_02_SchoolServerLog_FilesDAO : BaseTableDAO<TS38_02_SchoolServerLog_FilesInfo>
    {
        public TS38_02_SchoolServerLog_FilesDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
