/*
 * Course-model data access: every operation is inherited from BaseTableDAO over MS84_CwModelInfo,
 * built with the caller's user info.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 课件模型 DAO
    /// </summary>
    public class MS84_CwModelDAO : BaseTableDAO<MS84_CwModelInfo>
    {
        public MS84_CwModelDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
