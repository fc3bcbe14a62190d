/*
 * Checks a login by loading the account rows for the user name through LoginDAO and comparing the
 * supplied password with the stored one. On a match, the first row's fields are copied into the
 * result. No row raises the NoUser API error, and a wrong or null password raises the PWD error.
 */
namespace DALMERO.ApplicationService.Module.SystemAPI.Login.CheckLogin
{
    /// <summary>
    /// 检验登录
    /// </summary>
    public class CheckLoginAH : Base.BaseActionHandler<CheckLoginRP, CheckLoginRD>
    {
        /// <summary>
        /// 调用API
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        protected override CheckLoginRD ProcessRequest(Base.APIRequest<CheckLoginRP> pRequest)
        {
            string UserName = pRequest.Parameters.UserName; //帐号
            string Password = pRequest.Parameters.Password; //密码
            DAL.Module.LoginDAO dao = new DAL.Module.LoginDAO(CurrentUserInfo);
            // Only the first row is read later, even if the query returns several.
            System.Data.DataTable dt = dao.GetLoginInfo(UserName);   
            CheckLoginRD rd = new CheckLoginRD();
            if (dt.Rows.Count > 0)
            {
                // The null check stops a null password from matching a DBNull stored value, which
                // "as string" turns into null.
                if (Password != null && string.Equals(Password, dt.Rows[0]["Password"] as string))
                {
                    // A DBNull column becomes an empty string through ToString.
                    rd.SchoolID = dt.Rows[0]["SchoolID"].ToString();
                    rd.PersonID = dt.Rows[0]["PersonID"].ToString();
                    rd.UserName = dt.Rows[0]["UserName"].ToString();
                    rd.PhotoUrl = dt.Rows[0]["PhotoUrl"].ToString();
                    rd.PersonName = dt.Rows[0]["PersonName"].ToString();
                    // The token is always returned empty here.
                    rd.token = "";                 
                }
                else
                {
                    throw new Base.APIException(Const.TIPS_CODES.PWD, Base.GetErrorTxt.ErrorTxt(Const.TIPS_CODES.PWD));
                }
            }
            else
            {
                throw new Base.APIException(Const.TIPS_CODES.NoUser, Base.GetErrorTxt.ErrorTxt(Const.TIPS_CODES.NoUser));
                
            }          
            return rd;
        }
    }

}
