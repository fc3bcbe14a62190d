/*
 * Table access to TS13_04_WeChart_Activity_CardsInfo records, using only the operations inherited
 * from BaseTableDAO.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 活动卡片 DAO
    /// </summary>
    public class TS13_04_WeChart_Activity_CardsDAO : BaseTableDAO<TS13_04_WeChart_Activity_CardsInfo>
    {
        public TS13_04_WeChart_Activity_CardsDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
