using DALMERO.ApplicationService.Base;

namespace DALMERO.ApplicationService.Module.ModuleAPI.Class.PaServerTable
{
    /// <summary>
    /// Range filters are nullable ints, so a missing bound can be told apart from 0. PageIndex and
    /// PageNum are not nullable and bind as 0 when omitted. SaveData here is a RemindData, not the
    /// SaveData class used by ClassManageRP, even though the property name is the same.
    /// </summary>
    public class PaServerTableRP : BaseAPIRequestParameter
    {
        /// <summary>
        /// 分配分类：添加提醒
        /// </summary>
        public string ClassPa { get; set; }
        /// <summary>
        /// 排序方式
        /// </summary>
        public string OrderBy { get; set; }
        /// <summary>
        /// 班级id
        /// </summary>
        public string ListClassID { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public string EndDate { get; set; }
        /// <summary>
        /// 起始时间
        /// </summary>
        public string BeginDate { get; set; }
        /// <summary>
        /// 条件
        /// </summary>
        public string Common { get; set; }
        /// <summary>
        /// 课程类型
        /// </summary>
        public string CourseType { get; set; }
        /// <summary>
        /// 结束正课总数
        /// </summary>
        public int? endClassNum { get; set; }
        /// <summary>
        /// 起始正课总数
        /// </summary>
        public int? startClassNum { get; set; }
        /// <summary>
        /// 学生编号
        /// </summary>
        public string StudentID { get; set; }
        /// <summary>
        /// 班级编号
        /// </summary>
        public string ClassID { get; set; }
        /// <summary>
        /// 分页索引
        /// </summary>
        public int PageIndex { get; set; }
        /// <summary>
        /// 分页大小
        /// </summary>
        public int PageNum { get; set; }
        /// <summary>
        /// 出勤率类型
        /// </summary>
        public int? AttendRate { get; set; }
        /// <summary>
        /// 正课范围开始
        /// </summary>
        public int? beginInClassNum { get; set; }
        /// <summary>
        /// 正课范围结束
        /// </summary>
        public int? endInClassNum { get; set; }
        /// <summary>
        /// 保存数据
        /// </summary>
        public RemindData SaveData { get; set; }
    }
    /// <summary>
    /// 待分配提醒对象
    /// </summary>
    public class RemindData
    {
        /// <summary>
        /// 待分配提醒类型
        /// </summary>
        public string RemindType { get; set; }
        /// <summary>
        /// 待分配提醒主键
        /// </summary>
        public string TID { get; set; }
    }
}
