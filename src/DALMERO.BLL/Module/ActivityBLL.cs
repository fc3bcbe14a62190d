/*
 * Forwards activity page and level game requests to one ActivityDAO created from the caller's user
 * info. Each method returns the DAO's result unchanged, so content, order and shape all come from
 * the DAO.
 */
using System.Data;
using DALMERO.DAL.Module;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.BLL.Module
{
    /// <summary>
    /// 活动 BLL：活动页与闯关游戏
    /// </summary>
    public class ActivityBLL
    {
        private readonly ActivityDAO dao;

        public ActivityBLL(BasicUserInfo pUserInfo)
        {
            // Built once here and reused, so every call on this instance runs with the same user
            // info.
            this.dao = new ActivityDAO(pUserInfo);
        }

        #region 活动页
        /// <summary>
        /// 模板列表
        /// </summary>
        public object GetTempInfo()
        {
            return dao.GetTempInfo();
        }

        /// <summary>
        /// 我的活动
        /// </summary>
        public object GetMyActivity()
        {
            return dao.GetMyActivity();
        }

        /// <summary>
        /// 活动详情
        /// </summary>
        public object GetActivityByID(string pTID)
        {
            return dao.GetActivityByID(pTID);
        }
        #endregion

        #region 闯关游戏
        /// <summary>
        /// 闯关记录，最远的一关在前
        /// </summary>
        public DataTable GetWA_Level(string pPersonID, int pAType)
        {
            return dao.GetWA_Level(pPersonID, pAType);
        }

        /// <summary>
        /// 获得的图片
        /// </summary>
        public object GetWA_Level_Img(string pPersonID)
        {
            // Typed as object, so callers get whatever the DAO hands back.
            return dao.GetWA_Level_Img(pPersonID);
        }

        /// <summary>
        /// 此前通过该关的记录
        /// </summary>
        public DataTable GetWA_LevelForCheck(string pPersonID, int pAType, int pLevel, int pClassNo)
        {
            // The class number is passed along with the person, type and level, and the table is
            // returned as the DAO builds it.
            return dao.GetWA_LevelForCheck(pPersonID, pAType, pLevel, pClassNo);
        }
        #endregion
    }
}
