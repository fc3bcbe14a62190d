using System;
using System.Data;
using DALMERO.DAL;
using DALMERO.DAL.Module;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.BLL.Module
{
    /// <summary>
    /// 学校为人员开通资源（会员）的订单 BLL
    /// </summary>
    public class SchoolOrderBLL
    {
        private readonly BasicUserInfo user;

        public SchoolOrderBLL(BasicUserInfo pUserInfo)
        {
            this.user = pUserInfo;
        }

        #region 人员会员订单
        /// <summary>
        /// 为人员下一张产品订单（一行明细，未付款），并新建会员开通（pActivateID 为空时）或把它延长到 pEffectiveDate
        /// </summary>
        public void CreateOrderForPersonInSchool(string pActivateID, string pEffectiveDate, string pProductID, string pPersonID, string pPType,
            decimal pCostPrice, int pProductDuration, IDbTransaction pTran)
        {
            DataTable product = new OrderOnLineDAO(user).GetResProduct(pProductID).Tables[0];
            var order = new MS61_OrderOnlineInfo
            {
                TID = Guid.NewGuid(),
                OrderNo = DateTime.Now.ToString("yyMMddHHmmssfff") + "01",
                OrderDate = DateTime.Now,
                IsPay = 0,
                OrderAmount = pCostPrice,
                StudentID = pPersonID
            };
            new MS61_OrderOnlineDAO(user).Create(order, pTran);
            new TS61_01_OrderDetailDAO(user).Create(new TS61_01_OrderDetailInfo
            {
                OrderID = order.TID.ToString(),
                ProductID = pProductID,
                ProductName = product.Rows.Count > 0 ? product.Rows[0]["ProductName"].ToString() : pProductID,
                BuyNum = 1,
                BuyPrice = pCostPrice,
                CostPrice = pCostPrice
            }, pTran);
            var activate = new MS62_Person_ResourcesInfo { PersonID = pPersonID, PType = pPType, ProductID = pProductID, NextPayDate = DateTime.Parse(pEffectiveDate), IsRenew = 1 };
            var activateDAO = new MS62_Person_ResourcesDAO(user);
            if (string.IsNullOrEmpty(pActivateID))
            {
                activateDAO.Create(activate, pTran);
            }
            else
            {
                activate.TID = Guid.Parse(pActivateID);
                activateDAO.UpdateNotNull(activate, pTran);
            }
        }
        #endregion
    }
}
