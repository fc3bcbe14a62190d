/*
 * Table access to TS05_01_Menu_OrgInfo rows, with one extra method that removes all rows for an
 * organisation through the inherited DeleteWhere.
 */
using System.Collections.Generic;
using System.Data;
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 学校部门的菜单权限 DAO
    /// </summary>
    public class TS05_01_Menu_OrgDAO : BaseTableDAO<TS05_01_Menu_OrgInfo>
    {
        public TS05_01_Menu_OrgDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        /// <summary>
        /// 删除部门的全部菜单权限
        /// </summary>
        public void DeleteByOrgID(string pOrgID, IDbTransaction pTran)
        {
            // The ID goes in as a named parameter instead of being spliced into the condition
            // text, and the call runs in the caller's transaction.
            DeleteWhere("OrgID=@OrgID", new Dictionary<string, object> { { "OrgID", pOrgID } }, pTran);
        }
    }
}
