/*
 * Binds BaseTableDAO to TS72_02_ExamDetail_OptionInfo and adds no members; the constructor only
 * passes user info on.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 试卷题目的选项 DAO
    /// </summary>
    public class TS72_02_ExamDetail_OptionDAO : BaseTableDAO<TS72_02_ExamDetail_OptionInfo>
    {
        public TS72_02_ExamDetail_OptionDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
