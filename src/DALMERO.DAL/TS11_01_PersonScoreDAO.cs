/*
 * Table access to TS11_01_PersonScoreInfo records, using only the operations inherited from
 * BaseTableDAO.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 学生积分明细 DAO
    /// </summary>
    public class TS11_01_PersonScoreDAO : BaseTableDAO<TS11_01_PersonScoreInfo>
    {
        public TS11_01_PersonScoreDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
