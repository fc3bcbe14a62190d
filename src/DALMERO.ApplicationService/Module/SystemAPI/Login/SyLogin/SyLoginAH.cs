/*
 * Logs in a mini-program account in three steps. It looks up the user name through
 * LoginDAO.GetSmallSystemLoginInfo, compares the submitted password with the Password column of
 * the first returned row, and checks that SyEndDate has not passed. On success it returns a
 * SyLoginRD whose Datas is an anonymous object copied column by column from that row. Every
 * failure path throws an APIException instead of returning.
 */
namespace DALMERO.ApplicationService.Module.SystemAPI.Login.SyLogin
{
    using System;
    using DALMERO.ApplicationService.Base;

    #region API处理类

    /// <summary>
    /// 小程序账户登录 处理类
    /// </summary>
    public class SyLoginAH : BaseActionHandler<SyLoginRP, SyLoginRD>
    {
        #region 处理请求数据

        /// <summary>
        /// 处理请求数据
        /// </summary>
        /// <param name="pRequest">请求对象</param>
        /// <returns>响应对象</returns>
        protected override SyLoginRD ProcessRequest(APIRequest<SyLoginRP> pRequest)
        {
            //用户名
            var userName = pRequest.Parameters.UserName;
            //密码
            var password = pRequest.Parameters.Password;
            //当前系统登录账户
            var user = new DAL.Module.LoginDAO(CurrentUserInfo);
            // Later steps read only Rows[0], so extra rows for the same name are ignored. An empty
            // table leads to the NoUser exception at the bottom.
            var userInfo = user.GetSmallSystemLoginInfo(userName);
            SyLoginRD loginRd = new SyLoginRD();
            if (userInfo.Rows.Count > 0)
            {
                //判断密码是否正确
                bool isSameUser = password != null && string.Equals(password, userInfo.Rows[0]["Password"] as string);
                // string.Equals here is ordinal and case-sensitive. A null submitted password
                // always fails, and a stored value that is null, DBNull or not a string becomes
                // null through "as string", so it never matches either.
                if (isSameUser)
                {
                    //判断校外账户是否到期
                    if (Convert.ToDateTime(userInfo.Rows[0]["SyEndDate"].ToString()) >= Convert.ToDateTime(System.DateTime.Now.ToString("yyyy-MM-dd")))
                    {
                        // Reached only when SyEndDate, parsed from its string form, is on or after
                        // today's date at midnight. An account whose end date is today therefore
                        // still logs in, whatever time part SyEndDate carries.
                        loginRd.Datas = new
                        {
                            //机构ID
                            SchoolID = userInfo.Rows[0]["ClientID"].ToString(),
                            //账号ID
                            UserID = userInfo.Rows[0]["ContactPersonId"].ToString(),
                            //账户名
                            UserName = userInfo.Rows[0]["Username"].ToString(),
                            //真实名称
                            RealName = userInfo.Rows[0]["RealName"].ToString(),
                            //账号类型
                            AccountType = userInfo.Rows[0]["AccountType"].ToString(),
                            //头像
                            HeadImg = userInfo.Rows[0]["Pic_Url"].ToString(),
                            //部门
                            BmOrgName = userInfo.Rows[0]["OrgName"].ToString(),
                            //账号到期时间
                            ActivateEndDate = userInfo.Rows[0]["SyEndDate"].ToString(),
                            //性别
                            Sex = userInfo.Rows[0]["Sex"].ToString(),
                            //机构名
                            SchoolName = userInfo.Rows[0]["ClientName"].ToString(),
                            //机构账户名
                            SchoolCode= userInfo.Rows[0]["ClientAccount"].ToString()
                        };
                    }
                    else
                    {
                        // Expiry uses the literal code 105 and message instead of a
                        // Const.TIPS_CODES value looked up through GetErrorTxt.
                        throw new APIException(105, "权限已到期");
                    }
                }
                else
                {
                    //密码错误
                    throw new APIException(Const.TIPS_CODES.PWD, GetErrorTxt.ErrorTxt(Const.TIPS_CODES.PWD));
                }
            }
            else
            {
                //账户名不存在
                throw new APIException(Const.TIPS_CODES.NoUser, GetErrorTxt.ErrorTxt(Const.TIPS_CODES.NoUser));
            }
            // Only the success path reaches here; Datas is always set when this line runs.
            return loginRd;
        }

        #endregion
    }

    #endregion
}
