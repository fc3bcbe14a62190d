using DALMERO.ApplicationService.Base;



namespace DALMERO.ApplicationService.Module.ModuleAPI.Sale.ConsultTable
{
    /// <summary>
    /// 自定义查询接口类
    /// </summary>
    public class ConsultTableRP : BaseAPIRequestParameter
    {
        /// <summary>
        /// Sets nothing, so every string filter starts as null and PageIndex, PageNum, StartAge and
        /// EndAge start at 0 until assigned. The date bounds are plain strings, so this type checks
        /// neither their format nor their order. A BeginDate later than EndDate, or a PageNum of 0,
        /// reaches whatever reads these values unchanged.
        /// </summary>
        public ConsultTableRP() { }
        /// <summary>
        /// 机构ID
        /// </summary>
        public string OrgID { get; set; }
        /// <summary>
        /// 客资ID
        /// </summary>
        public string ConsultID { get; set; }
        /// <summary>
        /// 保险规划师ID
        /// </summary>
        public string FollowPersonID { get; set; }
        /// <summary>
        /// 课程顾问ID
        /// </summary>
        public string PersonID { get; set; }

        /// <summary>
        /// 入职时间_开始
        /// </summary>
        public string BeginDate { get; set; }
        /// <summary>
        /// 入职时间_结束
        /// </summary>
        public string EndDate { get; set; }
        /// <summary>
        /// 跟进时间_开始
        /// </summary>
        public string FollowBeginDate { get; set; }
        /// <summary>
        /// 跟进时间_结束
        /// </summary>
        public string FollowEndDate { get; set; }
        /// <summary>
        /// 分享时间_开始
        /// </summary>
        public string ShareBeginDate { get; set; }
        /// <summary>
        /// 分享时间_结束
        /// </summary>
        public string ShareEndDate { get; set; }
        /// <summary>
        /// 客户情况
        /// </summary>
        public string Condition { get; set; }
        /// <summary>
        /// 意向程度
        /// </summary>
        public string IntentionLevel { get; set; }
        /// <summary>
        /// 跟进方式
        /// </summary>
        public string FollowType { get; set; }
        /// <summary>
        /// 客资分类
        /// </summary>
        public string ConsultType { get; set; }
        /// <summary>
        /// 客户标签
        /// </summary>
        public string Label { get; set; }
        /// <summary>
        /// 分配状态
        /// </summary>
        public string AStatus { get; set; }
        /// <summary>
        /// 页码
        /// </summary>
        public int PageIndex { get; set; }
        /// <summary>
        /// 每页行数
        /// </summary>
        public int PageNum { get; set; }
        /// <summary>
        /// 开始年龄
        /// </summary>
        public double StartAge { get; set; }
        /// <summary>
        /// 结束年龄
        /// </summary>
        public double EndAge { get; set; }
        /// <summary>
        /// 电话号码
        /// </summary>
        public string PhoneNo { get; set; }
        /// <summary>
        /// 查询类型
        /// </summary>
        public string SearchType { get; set; }
    }
}
