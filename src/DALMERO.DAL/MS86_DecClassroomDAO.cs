/*
 * Courseware-package data access: every operation comes from BaseTableDAO for
 * MS86_DecClassroomInfo, constructed with the caller's user info.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 课件包（节点下的课堂） DAO
    /// </summary>
    public class MS86_DecClassroomDAO : BaseTableDAO<MS86_DecClassroomInfo>
    {
        public MS86_DecClassroomDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
