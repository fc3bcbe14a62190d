/*
 * Binds BaseTableDAO to TS72_03_ExamDetail_LineInfo and adds no members; the constructor only
 * passes user info on.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 试卷题目的引导图 DAO
    /// </summary>
    public class TS72_03_ExamDetail_LineDAO : BaseTableDAO<TS72_03_ExamDetail_LineInfo>
    {
        public TS72_03_ExamDetail_LineDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
