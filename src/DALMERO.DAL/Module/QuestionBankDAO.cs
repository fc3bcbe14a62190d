using System.Data;
using DALMERO.DAL.Base;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL.Module
{
    /// <summary>
    /// 题库 DAO
    /// </summary>
    public class QuestionBankDAO : BaseDAO
    {
        public QuestionBankDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        #region 题型样式（MicSchoolAH）
        /// <summary>
        /// 题型样式：Tables[0] 为各题型类别 ModeType，Tables[1] 为全部样式（TID、ModeName、LinkUrl、ModeType）
        /// </summary>
        public DataSet GetQuestionModeList()
        {
            return ExecuteDataSet(@"select distinct ModeType from MS74_QuestionMode where IsDelete=0 order by ModeType
                select TID,ModeName,LinkUrl,ModeType from MS74_QuestionMode where IsDelete=0 order by ModeType,sort");
        }
        #endregion
    }
}
