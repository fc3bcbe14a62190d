/*
 * Records a person's product order and the matching activation record inside a transaction
 * supplied by the caller, who owns the commit or rollback. Both methods write through DAO objects
 * built from the user info given at construction.
 */
using System;
using System.Data;
using DALMERO.DAL;
using DALMERO.DAL.Module;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.BLL.Module
{
    /// <summary>
    /// 学校为人员开通产品的订单 BLL
    /// </summary>
    public class SchoolOrderBLL
    {
        private readonly BasicUserInfo userInfo;

        public SchoolOrderBLL(BasicUserInfo pUserInfo)
        {
            this.userInfo = pUserInfo;
        }

        #region 开通账号
        /// <summary>
        /// 记录人员的产品订单，并新建开通记录（activateID 为空时）或把开通记录延至 endDate；返回订单号
        /// </summary>
        public string CreateOrderForPersonInSchool(string pActivateID, string pEndDate, string pProductID, string pPersonID, string pType, decimal pPrice, int pDuration, IDbTransaction pTran)
        {
            string orderNo = new OrderOnLineDAO(userInfo).CreatePersonOrder(pPersonID, pProductID, pPrice, pTran);
            MS62_Person_ResourcesDAO dao = new MS62_Person_ResourcesDAO(userInfo);
            // pEndDate must be a date string that Convert.ToDateTime accepts. It is parsed after
            // the order has already been created in the transaction, so a parse failure leaves
            // that work for the caller to roll back.
            MS62_Person_ResourcesInfo info = new MS62_Person_ResourcesInfo { NextPayDate = Convert.ToDateTime(pEndDate) };
            if (string.IsNullOrEmpty(pActivateID))
            {
                info.PersonID = pPersonID;
                info.PType = pType;
                info.ProductID = pProductID;
                info.IsRenew = 1;
                dao.Create(info, pTran);
            }
            else
            {
                info.TID = Guid.Parse(pActivateID);
                // Only TID and NextPayDate are set on this object, and the existing activation is
                // addressed by its TID. pActivateID must be a GUID string, or Guid.Parse throws.
                dao.UpdateNotNull(info, pTran);
            }
            return orderNo;
        }

        /// <summary>
        /// 开通仍有效时：恢复自动续费
        /// </summary>
        public void UpdateOrderForPersonInSchool(string pActivateID, IDbTransaction pTran)
        {
            new MS62_Person_ResourcesDAO(userInfo).UpdateNotNull(new MS62_Person_ResourcesInfo { TID = Guid.Parse(pActivateID), IsRenew = 1 }, pTran);
        }
        #endregion
    }
}
