/*
 * Course-label data access: all behaviour comes from BaseTableDAO over MS83_CwLabelInfo, created
 * with the caller's user info.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 课件标签 DAO
    /// </summary>
    public class MS83_CwLabelDAO : BaseTableDAO<MS83_CwLabelInfo>
    {
        public MS83_CwLabelDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
