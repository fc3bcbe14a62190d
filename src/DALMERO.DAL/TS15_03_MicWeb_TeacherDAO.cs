/*
 * Gives table access to TS15_03_MicWeb_TeacherInfo records through the inherited BaseTableDAO
 * operations, bound to the caller's BasicUserInfo.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 微官网教师 DAO
    /// </summary>
    public class TS15_03_MicWeb_TeacherDAO : BaseTableDAO<TS15_03_MicWeb_TeacherInfo>
    {
        public TS15_03_MicWeb_TeacherDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
