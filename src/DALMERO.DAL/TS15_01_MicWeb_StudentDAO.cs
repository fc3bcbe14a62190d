/*
 * Gives table access to TS15_01_MicWeb_StudentInfo records through the inherited BaseTableDAO
 * operations, bound to the caller's BasicUserInfo.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 微官网学员风采 DAO
    /// </summary>
    public class TS15_01_MicWeb_StudentDAO : BaseTableDAO<TS15_01_MicWeb_StudentInfo>
    {
        public TS15_01_MicWeb_StudentDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
