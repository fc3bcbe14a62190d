/*
 * Request parameters for ClassManageAH: filter, paging and ID fields for the list and detail
 * actions, plus the package payload that SavePackage reads.
 */
using System.Collections.Generic;
using DALMERO.ApplicationService.Base;

namespace DALMERO.ApplicationService.Module.ModuleAPI.Class.ClassManage
{
    public class ClassManageRP : BaseAPIRequestParameter
    {
        public string OrgID { get; set; }
        /// <summary>
        /// 套餐编号
        /// </summary>
        public string ProductID { get; set; }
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
        public string Condition { get; set; }
        /// <summary>
        /// 课程类型
        /// </summary>
        public string CourseType { get; set; }
        /// <summary>
        /// 班级类型
        /// </summary>
        public string ClassType { get; set; }
        /// <summary>
        /// 开课状态
        /// </summary>
        public string OpenStatus { get; set; }
        /// <summary>
        /// 学生编号
        /// </summary>
        public string StudentID { get; set; }
        /// <summary>
        /// 班级编号
        /// </summary>
        public string ClassID { get; set; }
        /// <summary>
        /// One-based page number, combined with PageNum into row bounds, e.g. 2 and 10 give 10 and
        /// 20.
        /// </summary>
        public int PageIndex { get; set; }  //分页数
        public int PageNum { get; set; }
        /// <summary>
        /// 保存参数对象
        /// </summary>
        public SaveData SaveData { get; set; }
    }
    /// <summary>
    /// Package payload for SavePackage: a blank ProductID creates a new package, otherwise that
    /// package's existing rows are replaced.
    /// </summary>
    public class SaveData
    {
        public string ProductID { get; set; }
        public string ProductName { get; set; }
        /// <summary>
        /// Date strings parsed with Convert.ToDateTime; blank leaves the stored date unset.
        /// </summary>
        public string BeginDate { get; set; }
        public string EndDate { get; set; }
        /// <summary>
        /// One entry per class in the package, each written as its own row; must be non-null when
        /// saving.
        /// </summary>
        public List<ClassInfo> Children { get; set; }
    }
    public class ClassInfo
    {
        public int? ClassID { get; set; }
        public decimal? ClassPrice { get; set; }
        public int? ClassNum { get; set; }
    }
}
