/*
 * Table access to TS05_02_Person_OrgInfo links between people and organisations, with helpers that
 * remove links by organisation or by person. Each removal goes through the inherited DeleteWhere
 * inside the caller's transaction.
 */
using System.Collections.Generic;
using System.Data;
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 教职工所属部门 DAO
    /// </summary>
    public class TS05_02_Person_OrgDAO : BaseTableDAO<TS05_02_Person_OrgInfo>
    {
        public TS05_02_Person_OrgDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        /// <summary>
        /// 删除部门的全部人员关系
        /// </summary>
        public void DeleteByOrgID(string pOrgID, IDbTransaction pTran)
        {
            // Removes links by OrgID with a named parameter, so every person's link to this
            // organisation goes.
            DeleteWhere("OrgID=@OrgID", new Dictionary<string, object> { { "OrgID", pOrgID } }, pTran);
        }

        /// <summary>
        /// 删除这些人员的全部部门关系
        /// </summary>
        public void DeleteByPersonID(List<string> pPersonIDs, IDbTransaction pTran)
        {
            // Sends one DeleteWhere per ID, so an empty list does nothing and a repeated ID just
            // runs the delete again. A null list throws in the foreach.
            foreach (string personID in pPersonIDs)
            {
                DeleteWhere("PersonID=@PersonID", new Dictionary<string, object> { { "PersonID", personID } }, pTran);
            }
        }
    }
}
