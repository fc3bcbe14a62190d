/*
 * Gives table access to TS42_01_GroupMemberInfo records through BaseTableDAO, adding a bulk delete
 * of one group's members inside a caller's transaction.
 */
using System.Collections.Generic;
using System.Data;
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 群组成员 DAO
    /// </summary>
    public class TS42_01_GroupMemberDAO : BaseTableDAO<TS42_01_GroupMemberInfo>
    {
        public TS42_01_GroupMemberDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        /// <summary>
        /// 删除群组的全部成员
        /// </summary>
        public void DeleteByGroupID(string pGroupID, IDbTransaction pTran)
        {
            // The condition names only GroupID, with no SchoolID term, so every member row
            // carrying this group ID is deleted.
            DeleteWhere("GroupID=@GroupID", new Dictionary<string, object> { { "GroupID", pGroupID } }, pTran);
        }
    }
}
