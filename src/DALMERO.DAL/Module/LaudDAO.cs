using System.Data;
using DALMERO.DAL.Base;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL.Module
{
    /// <summary>
    /// 点赞与积分 DAO
    /// </summary>
    public class LaudDAO : BaseDAO
    {
        public LaudDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        #region 旧积分（作业积分、点赞积分）
        /// <summary>
        /// 给学生记旧积分（无备注）
        /// </summary>
        public void SaveOldScore(string pStudentID, int pScore, string pClassID, IDbTransaction pTran)
        {
            SaveOldScore(pStudentID, pScore, pClassID, null, pTran);
        }

        /// <summary>
        /// 给学生记旧积分：当前学校、学生所在班级的一条积分记录（0 分不记）
        /// </summary>
        public void SaveOldScore(string pStudentID, int pScore, string pClassID, string pRemark, IDbTransaction pTran)
        {
            if (pScore == 0)
            {
                return;
            }
            ExecuteNonQuery(@"insert into Student_Score_Record(TID,SchoolID,StudentID,ClassID,Score,Remark,CreateTime)
                values(newid(),@SchoolID,@StudentID,@ClassID,@Score,@Remark,getdate())",
                new { CurrentUserInfo.SchoolID, StudentID = pStudentID, ClassID = pClassID, Score = pScore, Remark = pRemark }, pTran);
        }
        #endregion
    }
}
