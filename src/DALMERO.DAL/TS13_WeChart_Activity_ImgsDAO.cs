/*
 * Table access to TS13_WeChart_Activity_ImgsInfo records, using only the operations inherited from
 * BaseTableDAO.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 活动轮播图 DAO
    /// </summary>
    public class TS13_WeChart_Activity_ImgsDAO : BaseTableDAO<TS13_WeChart_Activity_ImgsInfo>
    {
        public TS13_WeChart_Activity_ImgsDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
