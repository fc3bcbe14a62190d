/*
 * Gives table access to TS84_01_CwModelDetailInfo records through the inherited BaseTableDAO
 * operations, bound to the caller's BasicUserInfo.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 课件模型步骤 DAO
    /// </summary>
    public class TS84_01_CwModelDetailDAO : BaseTableDAO<TS84_01_CwModelDetailInfo>
    {
        public TS84_01_CwModelDetailDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
