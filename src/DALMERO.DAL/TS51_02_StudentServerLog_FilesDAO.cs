/*
 * Gives table access to TS51_02_StudentServerLog_FilesInfo records through the inherited
 * BaseTableDAO operations, bound to the caller's BasicUserInfo user.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 学生服务日志附件 DAO
    /// </summary>
    public class TS51_02_StudentServerLog_FilesDAO : BaseTableDAO<TS51_02_StudentServerLog_FilesInfo>
    {
        public TS51_02_StudentServerLog_FilesDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
