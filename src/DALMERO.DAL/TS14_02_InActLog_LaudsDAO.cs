/*
 * Table access to TS14_02_InActLog_LaudsInfo records, using only the operations inherited from
 * BaseTableDAO.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 参与记录的点赞 DAO
    /// </summary>
    public class TS14_02_InActLog_LaudsDAO : BaseTableDAO<TS14_02_InActLog_LaudsInfo>
    {
        public TS14_02_InActLog_LaudsDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
