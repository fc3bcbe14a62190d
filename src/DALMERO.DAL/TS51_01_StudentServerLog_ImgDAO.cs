/*
 * Gives table access to TS51_01_StudentServerLog_ImgInfo records through the inherited
 * BaseTableDAO operations, bound to the caller's BasicUserInfo user.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 学生服务日志图片 DAO
    /// </summary>
    public class TS51_01_StudentServerLog_ImgDAO : BaseTableDAO<TS51_01_StudentServerLog_ImgInfo>
    {
        public TS51_01_StudentServerLog_ImgDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
