/*
 * Step-tree node data access: all behaviour is inherited from BaseTableDAO for
 * MS85_CwStepTreeInfo, built with the caller's user info.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 课件云阶梯树节点 DAO
    /// </summary>
    public class MS85_CwStepTreeDAO : BaseTableDAO<MS85_CwStepTreeInfo>
    {
        public MS85_CwStepTreeDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
