/*
 * Forwards score rule and score record lookups to a ScoreDAO built once from the caller's user
 * info. Both results are untyped objects from the DAO.
 */
using DALMERO.DAL.Module;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.BLL.Module
{
    /// <summary>
    /// 积分 BLL
    /// </summary>
    public class ScoreBLL
    {
        private readonly ScoreDAO dao;

        public ScoreBLL(BasicUserInfo pUserInfo)
        {
            this.dao = new ScoreDAO(pUserInfo);
        }

        /// <summary>
        /// 积分规则
        /// </summary>
        public object GetScoreSetInfo(string pType)
        {
            // pType is passed through as given to pick the rule set.
            return dao.GetScoreSetInfo(pType);
        }

        /// <summary>
        /// 学生的积分记录
        /// </summary>
        public object GetCashScoreList(string pStudentID)
        {
            return dao.GetCashScoreList(pStudentID);
        }
    }
}
