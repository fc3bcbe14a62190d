/*
 * Table access to TS14_01_InActLog_ImgsInfo records, using only the operations inherited from
 * BaseTableDAO.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 参与记录的图片 DAO
    /// </summary>
    public class TS14_01_InActLog_ImgsDAO : BaseTableDAO<TS14_01_InActLog_ImgsInfo>
    {
        public TS14_01_InActLog_ImgsDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
