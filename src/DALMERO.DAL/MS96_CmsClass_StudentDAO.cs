/*
 * CMS class-student data access: every operation is inherited from BaseTableDAO for
 * MS96_CmsClass_StudentInfo, created with the caller's user info.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// CMS 班级学生 DAO
    /// </summary>
    public class MS96_CmsClass_StudentDAO : BaseTableDAO<MS96_CmsClass_StudentInfo>
    {
        public MS96_CmsClass_StudentDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
