using System;
using System.Data;
using DALMERO.DAL.Base;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL.Module
{
    /// <summary>
    /// 在线订单与资源产品 DAO
    /// </summary>
    public class OrderOnLineDAO : BaseDAO
    {
        public OrderOnLineDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        #region 开通账号（Issue 6）
        /// <summary>
        /// 资源产品：Tables[0] 为产品（ProductID, ProductName, ProductPrice, ProductDuration 月数），不存在时无行
        /// </summary>
        public DataSet GetResProduct(string pProductID)
        {
            return ExecuteDataSet("select ProductID,ProductName,ProductPrice,ProductDuration from WX.dbo.Res_Product where ProductID=@ProductID",
                new { ProductID = pProductID });
        }

        /// <summary>
        /// 记录人员购买产品的已付订单及其明细行（一份）
        /// </summary>
        public void CreatePersonOrder(string pPersonID, string pProductID, decimal pPrice, IDbTransaction pTran)
        {
            ExecuteNonQuery(@"insert into MS61_OrderOnline(TID,SchoolID,CreateDateTime,CreatePersonID,LastUpdateDateTime,LastUpdatePersonID,IsDelete,OrderDate,IsPay,OrderAmount,PayDate,StudentID)
                    values(@OrderID,@SchoolID,getdate(),@Operator,getdate(),@Operator,0,getdate(),1,@Price,getdate(),@PersonID)
                insert into TS61_01_OrderDetail(TID,SchoolID,CreateDateTime,CreatePersonID,LastUpdateDateTime,LastUpdatePersonID,IsDelete,OrderID,ProductID,BuyNum,BuyPrice)
                    values(newid(),@SchoolID,getdate(),@Operator,getdate(),@Operator,0,@OrderID,@ProductID,1,@Price)",
                new { OrderID = Guid.NewGuid(), CurrentUserInfo.SchoolID, Operator = CurrentUserInfo.PersonID, Price = pPrice, PersonID = pPersonID, ProductID = pProductID }, pTran);
        }
        #endregion
    }
}
