using DALMERO.ApplicationService.Base;

namespace DALMERO.ApplicationService.Module.ModuleAPI.Class.StudentServer
{
    /// <summary>
    /// Optional numeric filters are int? so an omitted value stays null instead of 0, while
    /// PageIndex and PageNum are plain int and default to 0 when absent. BeginDate and EndDate are
    /// strings and are not parsed in this class.
    /// </summary>
    public class StudentServerRP : BaseAPIRequestParameter
    {
        /// <summary>
        /// 管理人ID
        /// </summary>
        public string ManagePersonID { get; set; }
        /// <summary>
        /// 日志ID
        /// </summary>
        public string LogID { get; set; }
        /// <summary>
        /// 图片ID
        /// </summary>
        public string ImgID { get; set; }
        /// <summary>
        /// 附件ID
        /// </summary>
        public string FileID { get; set; }
        /// <summary>
        /// 跟进时间 结束时间
        /// </summary>
        public string EndDate{ get; set; }
        /// <summary>
        /// 跟进时间 开始时间
        /// </summary>
        public string BeginDate { get; set; }
        /// <summary>
        /// 普通课程/答疑课程
        /// </summary>
        public string Common { get; set; }
        /// <summary>
        /// 课程类型（一对一/1对3/1对6）
        /// </summary>
        public string CourseType { get; set; }
        /// <summary>
        /// 是否重要
        /// </summary>
        public int? IsImportant { get; set; }
        /// <summary>
        /// 进班次数筛选 开始
        /// </summary>
        public int? startClassNum { get; set; }
        /// <summary>
        /// 学生ID
        /// </summary>
        public string StudentID { get; set; }
        /// <summary>
        /// 班级ID
        /// </summary>
        public string ClassID { get; set; }
        /// <summary>
        /// 页码
        /// </summary>
        public int PageIndex { get; set; }
        /// <summary>
        /// 每页行数
        /// </summary>
        public int PageNum { get; set; }
        /// <summary>
        /// 出勤率筛选
        /// </summary>
        public int? AttendRate { get; set; }
        /// <summary>
        /// 班级人数筛选开始
        /// </summary>
        public int? beginInClassNum { get; set; }
        /// <summary>
        /// 班级人数筛选结束
        /// </summary>
        public int? endInClassNum { get; set; }
        /// <summary>
        /// 保存日志
        /// </summary>
        public SaveData SaveData { get; set; }
    }
    /// <summary>
    /// 保存日志
    /// </summary>
    public class SaveData
    {
        public string TID { get; set; }
        /// <summary>
        /// This is separate from the request's own StudentID, and nothing here keeps the two equal.
        /// </summary>
        public string StudentID { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        /// <summary>
        /// This is a string, unlike the int? IsImportant on the request, so values must be
        /// converted between the two.
        /// </summary>
        public string IsImportant { get; set; }
    }
}
