/*
 * Maps a TIPS_CODES status code to its message text: the password-error and no-user codes have
 * text, and any other code returns an empty string.
 */
using DALMERO.ApplicationService.Const;

namespace DALMERO.ApplicationService.Base
{
    /// <summary>
    /// 提示状态码对应的提示文字
    /// </summary>
    public static class GetErrorTxt
    {
        /// <summary>
        /// 取得提示文字
        /// </summary>
        /// <param name="pCode">TIPS_CODES 中的状态码</param>
        public static string ErrorTxt(int pCode)
        {
            if (pCode == TIPS_CODES.PWD)
            {
                return "密码错误";
            }
            if (pCode == TIPS_CODES.NoUser)
            {
                return "没有此对应用户";
            }
            return string.Empty;
        }
    }
}
