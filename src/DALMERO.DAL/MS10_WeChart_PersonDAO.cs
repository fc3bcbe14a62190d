/*
 * Adds two login lookups to the generic DAO for table MS10_WeChart_Person; neither filters by the
 * current school, and both list the most recently changed rows first.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 小程序用户（粉丝） DAO
    /// </summary>
    public class MS10_WeChart_PersonDAO : BaseTableDAO<MS10_WeChart_PersonInfo>
    {
        public MS10_WeChart_PersonDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        #region 小程序登录（WxManageBLL）
        /// <summary>
        /// 按账号查找（MicCode 为空时不限学校代码），最近修改的在前；不限当前学校
        /// </summary>
        public MS10_WeChart_PersonInfo[] GetByUserName(string MicCode, string UserName)
        {
            // A null or empty MicCode matches every code; the or sits in parentheses so Query's
            // IsDelete=0 filter still applies to both branches.
            return Query("UserName=@UserName and (isnull(@MicCode,'')='' or MicCode=@MicCode) order by LastUpdateDateTime desc", new { MicCode, UserName });
        }

        /// <summary>
        /// 按微信 OpenID 查找，最近修改的在前；不限当前学校
        /// </summary>
        public MS10_WeChart_PersonInfo[] GetByOpenID(string OpenID)
        {
            return Query("OpenID=@OpenID order by LastUpdateDateTime desc", new { OpenID });
        }
        #endregion
    }
}
