/*
 * Table access to TS13_03_WeChart_Activity_ContentInfo records, using only the operations
 * inherited from BaseTableDAO.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 卡片内容块 DAO
    /// </summary>
    public class TS13_03_WeChart_Activity_ContentDAO : BaseTableDAO<TS13_03_WeChart_Activity_ContentInfo>
    {
        public TS13_03_WeChart_Activity_ContentDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
