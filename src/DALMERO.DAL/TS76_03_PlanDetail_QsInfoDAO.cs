/*
 * Gives table access to TS76_03_PlanDetail_QsInfoInfo records through BaseTableDAO, adding a
 * school-scoped delete of picked questions, optionally narrowed to one plan mode.
 */
using System.Collections.Generic;
using System.Data;
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 计划模式选题 DAO
    /// </summary>
    public class TS76_03_PlanDetail_QsInfoDAO : BaseTableDAO<TS76_03_PlanDetail_QsInfoInfo>
    {
        public TS76_03_PlanDetail_QsInfoDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        /// <summary>
        /// 取消模式中的选题
        /// </summary>
        /// <param name="pQsDetailID">选题ID或题目ID</param>
        /// <param name="pModeDetailID">计划模式ID，为空时不限</param>
        public void DeleteByDetailID(string pQsDetailID, string pModeDetailID, IDbTransaction pTran)
        {
            // @ID matches either TID or QsID. A null pModeDetailID becomes "", which makes
            // @ModeID='' true, so with null or "" the question is removed from every mode of the
            // school; any other value limits the delete to that ModeID.
            DeleteWhere("SchoolID=@SchoolID and (TID=@ID or QsID=@ID) and (@ModeID='' or ModeID=@ModeID)", new Dictionary<string, object>
                { { "SchoolID", CurrentUserInfo.SchoolID }, { "ID", pQsDetailID }, { "ModeID", pModeDetailID ?? "" } }, pTran);
        }
    }
}
