/*
 * Table DAO for MS53_StudentCourseRightInfo rows; all data access comes from BaseTableDAO, bound
 * to the given user info.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 学生课程权限 DAO
    /// </summary>
    public class MS53_StudentCourseRightDAO : BaseTableDAO<MS53_StudentCourseRightInfo>
    {
        public MS53_StudentCourseRightDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
