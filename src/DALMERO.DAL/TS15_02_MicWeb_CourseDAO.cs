/*
 * Gives table access to TS15_02_MicWeb_CourseInfo records through the inherited BaseTableDAO
 * operations, bound to the caller's BasicUserInfo.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 微官网课程 DAO
    /// </summary>
    public class TS15_02_MicWeb_CourseDAO : BaseTableDAO<TS15_02_MicWeb_CourseInfo>
    {
        public TS15_02_MicWeb_CourseDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
