using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.Utility
{
    /// <summary>
    /// 一般处理程序（.ashx）中使用的用户信息
    /// </summary>
    public class WSUserInfo : BasicUserInfo
    {
    }
}
