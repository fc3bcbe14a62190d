using System.Data;
using DALMERO.DAL.Base;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL.Module
{
    /// <summary>
    /// 微校 DAO（微信小程序/公众号的学校）
    /// </summary>
    public class MicSchoolDAO : BaseDAO
    {
        public MicSchoolDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        #region 学校代码（Sale.OnlineOrder）
        /// <summary>
        /// 按微校代码（即学校账号 UserName）取得学校ID：Tables[0].Rows[0][0]，代码未知时无行
        /// </summary>
        public DataSet GetSchoolIDByMicCode(string pMicCode)
        {
            return ExecuteDataSet("select ClientId from IAS.dbo.Fenvobex_Client where UserName=@MicCode", new { MicCode = pMicCode });
        }
        #endregion
    }
}
