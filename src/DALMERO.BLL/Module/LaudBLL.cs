/*
 * Forwards like counts and the class and score rule lookup for a liked record to a LaudDAO built
 * from the caller's user info.
 */
using System.Data;
using DALMERO.DAL.Module;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.BLL.Module
{
    /// <summary>
    /// 点赞 BLL
    /// </summary>
    public class LaudBLL
    {
        private readonly LaudDAO dao;

        public LaudBLL(BasicUserInfo pUserInfo)
        {
            this.dao = new LaudDAO(pUserInfo);
        }

        /// <summary>
        /// 记录的点赞数及该人员是否点过赞
        /// </summary>
        public object GetRecordLaudNum(string pRecordID, string pRType, string pPersonID)
        {
            return dao.GetRecordLaudNum(pRecordID, pRType, pPersonID);
        }

        /// <summary>
        /// 被点赞（或分享）记录的班级与名为 pScoreName 的积分规则（Tables[0]）及此前的点赞数（Tables[1]）
        /// </summary>
        public DataSet GetClassAndScoreByRecord(string pRecordID, string pRType, string pScoreName = "作业被点赞")
        {
            // Callers that omit pScoreName get the 作业被点赞 rule, and other actions can pass another
            // rule name.
            return dao.GetClassAndScoreByRecord(pRecordID, pRType, pScoreName);
        }
    }
}
