/*
 * Gives table access to TS46_01_ConsultLabelInfo records through BaseTableDAO, adding a bulk
 * delete of one consultation's labels inside a caller's transaction.
 */
using System.Collections.Generic;
using System.Data;
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 咨询的客户标签 DAO
    /// </summary>
    public class TS46_01_ConsultLabelDAO : BaseTableDAO<TS46_01_ConsultLabelInfo>
    {
        public TS46_01_ConsultLabelDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        /// <summary>
        /// 删除咨询的全部标签
        /// </summary>
        public void DeleteByConsultID(string pConsultID, IDbTransaction pTran)
        {
            // SchoolID is taken from CurrentUserInfo, so rows of other schools that share the same
            // ConsultID stay untouched; the delete joins the caller's pTran.
            DeleteWhere("SchoolID=@SchoolID and ConsultID=@ConsultID",
                new Dictionary<string, object> { { "SchoolID", CurrentUserInfo.SchoolID }, { "ConsultID", pConsultID } }, pTran);
        }
    }
}
