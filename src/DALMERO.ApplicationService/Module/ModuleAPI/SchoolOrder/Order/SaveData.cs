using System.Collections.Generic;
using DALMERO.ApplicationService.Base;
using DALMERO.BLL;
using DALMERO.DAL.Base;
using DALMERO.BLL.Common;
using DALMERO.Entity;
using DALMERO.DAL;
using DALMERO.Utility;
using DALMERO.Infrastructure.Utility;
using System.Data.SqlClient;
using DALMERO.BLL.Module;
using DALMERO.DAL.Module;

namespace DALMERO.ApplicationService.Module.ModuleAPI.SchoolOrder.Order
{
    /// <summary>
    /// This is a different type from the SaveData in the Sale.ResourceOrder namespace. The
    /// namespace decides which one is bound.
    /// </summary>
    public class SaveData
    {
        /// <summary>
        /// 单据ID
        /// </summary>
        public string OrderID { get; set; }
        /// <summary>
        /// 单据类型
        /// </summary>
        public string OrderType { get; set; }
        /// <summary>
        /// 单据应付总额
        /// </summary>
        public decimal TotalAmount { get; set; }
        /// <summary>
        /// 单据备注
        /// </summary>
        public string OrderLabel { get; set; }
        /// <summary>
        /// 收款流水账号
        /// </summary>
        public decimal Balance { get; set; }
        /// <summary>
        /// 付款方式 List(string:PayType[1-未支付 2-现金 3-微信 4-校园卡 5-银行卡 6-支付宝],string:PayMoney[支付金额],string:PayAccount[支付账号])；
        /// </summary>
        public List<PayInfo> payinfo { get; set; }
        /// <summary>
        /// 学生信息对象[string:StudentID(学生ID);string:StudentName(学生姓名);string:Sex(学生性别);string:Birthday(生日);
        /// string:ParentName(家长姓名);string:PhoneNo(联系电话)];
        /// </summary>
        public StudentInfo student { get; set; }

        public SaveData() { }
    }

    /// <summary>
    /// PayType is carried as a string code, not an enum, so values outside the listed codes are not
    /// rejected at this layer. PayMoney is not checked against TotalAmount here.
    /// </summary>
    public class PayInfo
    {
        /// <summary>
        /// PayType[1-未支付 2-现金 3-微信 4-校园卡 5-银行卡 6-支付宝]
        /// </summary>
        public string PayType { get; set; }
        /// <summary>
        /// 支付金额
        /// </summary>
        public decimal PayMoney { get; set; }
        /// <summary>
        /// PayAccount-支付账号
        /// </summary>
        public string PayAccount { get; set; }
        /// <summary>
        /// 付款发票ID
        /// </summary>
        public string InvoiceNo { get; set; }

        public PayInfo() { }
    }

    /// <summary>
    /// Every field is a string, including Birthday and Sex. No date parsing or value checking
    /// happens at this layer.
    /// </summary>
    public class StudentInfo
    {
        /// <summary>
        /// StudentID(学生ID);
        /// </summary>
        public string StudentID { get; set; }
        /// <summary>
        /// StudentName(学生姓名);
        /// </summary>
        public string StudentName { get; set; }
        /// <summary>
        /// Sex(学生性别)
        /// </summary>
        public string Sex { get; set; }
        /// <summary>
        /// string:Birthday(生日)
        /// </summary>
        public string Birthday { get; set; }
        /// <summary>
        /// string:ParentName(家长姓名)
        /// </summary>
        public string ParentName { get; set; }
        /// <summary>
        /// string:PhoneNo(联系电话)
        /// </summary>
        public string PhoneNo { get; set; }

        public StudentInfo() { }
    }

}
