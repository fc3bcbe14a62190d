/*
 * Begins a transaction on a connection from BaseDAO.OpenConnection; the returned transaction is
 * what DAO write methods take as pTran, so several calls can share it.
 */
using System.Data;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL.Base
{
    /// <summary>
    /// 事务帮助类：打开连接并开始事务，调用方以 using (tran.Connection) 释放连接
    /// </summary>
    public class TransactionHelper
    {
        #region 构造函数
        public TransactionHelper(BasicUserInfo pUserInfo)
        {
        }
        #endregion

        #region 方法
        /// <summary>
        /// 创建事务
        /// </summary>
        public IDbTransaction CreateTransaction()
        {
            return BaseDAO.OpenConnection().BeginTransaction();
        }
        #endregion
    }
}
