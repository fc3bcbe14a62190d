/*
 * Table DAO for MS51_StudentServerLogInfo rows; all data access comes from BaseTableDAO, bound to
 * the given user info.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 学生服务日志 DAO
    /// </summary>
    public class MS51_StudentServerLogDAO : BaseTableDAO<MS51_StudentServerLogInfo>
    {
        public MS51_StudentServerLogDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
