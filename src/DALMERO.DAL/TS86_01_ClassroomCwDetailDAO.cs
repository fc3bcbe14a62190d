/*
 * Gives table access to TS86_01_ClassroomCwDetailInfo records through the inherited BaseTableDAO
 * operations, bound to the caller's BasicUserInfo.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 课件包中的课件 DAO
    /// </summary>
    public class TS86_01_ClassroomCwDetailDAO : BaseTableDAO<TS86_01_ClassroomCwDetailInfo>
    {
        public TS86_01_ClassroomCwDetailDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
