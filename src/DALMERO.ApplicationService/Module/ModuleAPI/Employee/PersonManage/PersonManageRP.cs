/*
 * Request parameters for the person-management calls. The paging, organization and ordering fields
 * feed the employee list, and the nested SaveData carries the photo change that SavePersonInfo
 * writes.
 */
using DALMERO.ApplicationService.Base;

namespace DALMERO.ApplicationService.Module.ModuleAPI.Employee.PersonManage
{
    /// <summary>
    /// Values reach the BLL as sent, since nothing here checks the paging numbers. Omitted ints
    /// arrive as 0 and omitted strings as null.
    /// </summary>
    public class PersonManageRP : BaseAPIRequestParameter
    {
        /// <summary>
        /// 时间
        /// </summary>
        public string LabelDate
        {
            get;
            set;
        }
        /// <summary>
        /// 机构
        /// </summary>
        public string OrganizationID
        {
            get;
            set;
        }
        /// <summary>
        /// 排序
        /// </summary>
        public string OrderBy
        {
            get;
            set;
        }
        /// <summary>
        /// 页码
        /// </summary>
        public int PageIndex
        {
            get;
            set;
        }
        /// <summary>
        /// 每页记录数
        /// </summary>
        public int PageNum
        {
            get;
            set;
        }

        public string SortType
        {
            get;
            set;
        }

        /// <summary>
        /// SavePersonInfo reads its PersonID and ImgUrl.
        /// </summary>
        public SaveData SaveData
        {
            get;
            set;
        }
    }

    /// <summary>
    /// A separate type from the SaveData in the Salary namespace, despite the shared name and most
    /// of the same fields. This one has PersonID and ImgUrl but no TID.
    /// </summary>
    public class SaveData
    {

        /// <summary>
        /// Becomes the key of the person row, so it must be GUID text. Guid.Parse throws on
        /// anything else, and on success this same string is returned.
        /// </summary>
        public string PersonID
        {
            get;
            set;
        }
        /// <summary>
        /// Written into the person entity's PhotoUrl.
        /// </summary>
        public string ImgUrl
        {
            get;
            set;
        }
        /// <summary>
        /// 基本薪资
        /// </summary>
        public decimal? Salary
        {
            // Nullable, so an omitted amount arrives as null rather than 0.
            get;
            set;
        }
        /// <summary>
        /// 奖金补贴
        /// </summary>
        public decimal? BonusMoney
        {
            get;
            set;
        }
        /// <summary>
        /// 销售提成
        /// </summary>
        public decimal? SaleCommission
        {
            get;
            set;
        }
        /// <summary>
        /// 命名课提成
        /// </summary>
        public decimal? NamingCommission
        {
            get;
            set;
        }
        /// <summary>
        /// 缺勤
        /// </summary>
        public decimal? LeaveMoney
        {
            get;
            set;
        }
        /// <summary>
        /// 其他加款
        /// </summary>
        public decimal? OtherAddMoney
        {
            get;
            set;
        }
        /// <summary>
        /// 其他扣款
        /// </summary>
        public decimal? OtherMinusMoney
        {
            get;
            set;
        }
        /// <summary>
        /// 销售业绩
        /// </summary>
        public decimal? SaleAchievement
        {
            get;
            set;
        }
        /// <summary>
        /// 命名课总金额
        /// </summary>
        public decimal? NamingAchievement
        {
            get;
            set;
        }
        /// <summary>
        /// 实发工资
        /// </summary>
        public decimal? TotalSalary
        {
            get;
            set;
        }
        /// <summary>
        /// 查看周期
        /// </summary>
        public string LabelDate
        {
            get;
            set;
        }
        /// <summary>
        /// 是否已支付
        /// </summary>
        public int IsPay
        {
            // A plain int, so an omitted flag arrives as 0.
            get;
            set;
        }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get;
            set;
        }
    }
}
