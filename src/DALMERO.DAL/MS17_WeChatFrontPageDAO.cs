/*
 * Binds the generic table DAO to MS17_WeChatFrontPageInfo, so its table is MS17_WeChatFrontPage;
 * no methods are added here.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 小程序首页 DAO
    /// </summary>
    public class MS17_WeChatFrontPageDAO : BaseTableDAO<MS17_WeChatFrontPageInfo>
    {
        public MS17_WeChatFrontPageDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
