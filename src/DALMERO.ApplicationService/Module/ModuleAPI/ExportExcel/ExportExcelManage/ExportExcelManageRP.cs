/*
 * Request parameters for the Excel export calls. They hold a date range, paging, ordering and sort
 * fields, and string identifiers for teacher, student, class, course and channel filters.
 */
using DALMERO.ApplicationService.Base;

namespace DALMERO.ApplicationService.Module.ModuleAPI.ExportExcel.ExportExcelManage
{
    /// <summary>
    /// Every filter is plain text with no parsing here, so dates and IDs keep whatever format the
    /// client sends. Omitted strings are null, and the two paging ints default to 0.
    /// </summary>
    public class ExportExcelManageRP : BaseAPIRequestParameter
    {
        /// <summary>
        /// 查看周期
        /// </summary>
        public string BeginDate
        {
            get;
            set;
        }
        
        /// <summary>
        /// Paired with BeginDate, with no check here that it falls after it.
        /// </summary>
        public string EndDate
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
        /// <summary>
        /// 排序方式
        /// </summary>
        public string OrderBy
        {
            get;
            set;
        }
        public string TeacherID
        {
            get;
            set;
        }
        public string StudentID
        {
            get;
            set;
        }
        public string ClassID
        {
            get;
            set;
        }

        public string ClassStatus
        {
            get;
            set;
        }

        public string CourseID
        {
            get;
            set;
        }

        public string ChannelID
        {
            get;
            set;
        }
        /// <summary>
        /// 通用查询条件
        /// </summary>
        public string CommonCondition
        {
            get;
            set;
        }

        public string SortType
        {
            get;
            set;
        }

        public string LabelDate
        {
            get;
            set;
        }
    }
}
