using System.Data;
using DALMERO.DAL.Base;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL.Module
{
    /// <summary>
    /// 题库与试卷 DAO
    /// </summary>
    public class QuestionBankDAO : BaseDAO
    {
        public QuestionBankDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        #region 课件选用试卷
        /// <summary>
        /// 可选用的试卷（别名 t）：Tables[0] 为第 (from, to] 条，Tables[1] 为总数
        /// </summary>
        /// <param name="pWhere">条件片段（以 and 开头）</param>
        public DataSet GetExamListForCwSelected(string pWhere, int pResultFrom, int pResultTo)
        {
            string papers = " from MS72_ExamPaper t where t.IsDelete=0" + pWhere;
            return ExecuteDataSet(@"select * from (select row_number() over (order by t.CreateDateTime desc,t.ExamCode) as __rn,
                    t.TID,t.ExamCode,t.TestName,t.[Type],t.Mode,t.EditionType" + papers + @") p
                where __rn>@From and __rn<=@To order by __rn
                select count(*)" + papers, new { From = pResultFrom, To = pResultTo });
        }
        #endregion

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
