using DALMERO.ApplicationService.Base;

namespace DALMERO.ApplicationService.Module.ModuleAPI.Cost.CostManage
{
    /// <summary>
    /// Request parameters shared by all cost operations: queries, paging, sorting and the four save
    /// payloads. A call fills only the members it needs. Anything left unset keeps the C# default:
    /// null for strings and for the Save* objects, 0 for TypeID, PageIndex and PageNum. So a
    /// missing page size arrives as 0, not null. Dates such as LabelDate stay plain strings and are
    /// not parsed here, so their format is whatever callers send. In SaveDetailData and
    /// SaveModelData, CostType and CostMoney are nullable, which lets an omitted amount be told
    /// apart from an amount of 0. The save classes are declared at namespace level, so their names
    /// are visible across this whole namespace.
    /// </summary>
    public class CostManageRP : BaseAPIRequestParameter
    {
        /// <summary>
        /// 指定写入时间
        /// </summary>
        public string LabelDate { get; set; }

        /// <summary>
        /// 费用类型ID
        /// </summary>
        public int TypeID { get; set; }

        /// <summary>
        /// 模板ID
        /// </summary>
        public string ModelTID { get; set; }

        /// <summary>
        /// 日志ID
        /// </summary>
        public string CostTID { get; set; }

        /// <summary>
        /// 排序的字段
        /// </summary>
        public string OrderBy { get; set; }

        /// <summary>
        /// 当前页
        /// </summary>
        public int PageIndex { get; set; }

        /// <summary>
        /// 页面大小
        /// </summary>
        public int PageNum { get; set; }

        /// <summary>
        /// 可根据类型字段排序
        /// </summary>
        public string SortType { get; set; }

        /// <summary>
        /// 费用日志保存到数据库中
        /// </summary>
        public SaveDetailData SaveDetailData { get; set; }

        /// <summary>
        /// 费用模板保存到数据库中
        /// </summary>
        public SaveModelData SaveModelData { get; set; }

        /// <summary>
        /// 费用类型保存到数据库中
        /// </summary>
        public SaveType SaveType { get; set; }

        /// <summary>
        /// 人员关系保存到数据库中
        /// </summary>
        public SaveLink SaveLink { get; set; }
    }

    #region 添加或者修改
    /// <summary>
    /// 费用日志保存到数据库中
    /// </summary>
    public class SaveDetailData
    {
        /// <summary>
        /// 日志ID
        /// </summary>
        public string TID { get; set; }

        /// <summary>
        /// 日期
        /// </summary>
        public string LabelDate { get; set; }

        /// <summary>
        /// 费用名称
        /// </summary>
        public string CostName { get; set; }

        /// <summary>
        /// 支出或收入
        /// </summary>
        public int? CostType { get; set; }

        /// <summary>
        /// 金额
        /// </summary>
        public decimal? CostMoney { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
    }

    /// <summary>
    /// 费用模板保存到数据库中
    /// </summary>
    public class SaveModelData
    {
        /// <summary>
        /// 模板ID
        /// </summary>
        public string TID { get; set; }

        /// <summary>
        /// 费用名称
        /// </summary>
        public string CostName { get; set; }

        /// <summary>
        /// 支出或收入
        /// </summary>
        public int? CostType { get; set; }       

        /// <summary>
        /// 金额
        /// </summary>
        public decimal? CostMoney { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
    }

    /// <summary>
    /// 费用类型保存到数据库中
    /// </summary>
    public class SaveType
    {
        /// <summary>
        /// 类型ID
        /// </summary>
        public int TypeID { get; set; }

        /// <summary>
        /// 类型名称
        /// </summary>
        public string TypeName { get; set; }
    }

    /// <summary>
    /// 人员关系保存到数据库中
    /// </summary>
    public class SaveLink
    {
        /// <summary>
        /// 费用日志ID
        /// </summary>
        public string CostTID { get; set; }

        /// <summary>
        /// 人员ID字符串
        /// </summary>
        public string ListPersonID { get; set; }
    }
    #endregion
}
