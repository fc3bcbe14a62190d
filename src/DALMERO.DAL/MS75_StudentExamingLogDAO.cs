/*
 * Binds the generic table DAO to MS75_StudentExamingLogInfo; rows live in table
 * MS75_StudentExamingLog, and no methods are added.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 学生做题记录（一次提交） DAO
    /// </summary>
    public class MS75_StudentExamingLogDAO : BaseTableDAO<MS75_StudentExamingLogInfo>
    {
        public MS75_StudentExamingLogDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
