/*
 * Carries the parameters of the CmsClass actions, including the SaveData and SaveStudent payloads
 * that the two save actions read.
 */
using DALMERO.ApplicationService.Base;

namespace DALMERO.ApplicationService.Module.ModuleAPI.CMS.CmsClass
{
    public class CmsClassRP : BaseAPIRequestParameter
    {
        /// <summary>
        /// Read as the class ID by the detail, room, student list, delete class and delete student
        /// actions.
        /// </summary>
        public string CwClassID { get; set; }
        public string StepID { get; set; }
        /// <summary>
        /// Passed to GetCwRoomList as the tree node whose items are listed.
        /// </summary>
        public string TreeID { get; set; }
        public int IsLock { get; set; }
        public string ShowLock { get; set; }
        public int Sort { get; set; }
        /// <summary>
        /// 微课包ID
        /// </summary>
        public string CwID { get; set; }
        /// <summary>
        /// 图片根目录ID
        /// </summary>
        public string PicID { get; set; }
        /// <summary>
        /// 图片子目录ID
        /// </summary>
        public string PkID { get; set; }
        /// <summary>
        /// 当前页
        /// </summary>
        public int PageIndex { get; set; }
        /// <summary>
        /// 每页数量
        /// </summary>
        public int PageNum { get; set; }

        /// <summary>
        /// 我的-课件-删除时的 课件包ID
        /// </summary>
        public string ProductID { get; set; }

        public string ListClassID { get; set; }
        public string EndDate { get; set; }
        public string BeginDate { get; set; }
        /// <summary>
        /// 搜索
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
        /// 开班状态
        /// </summary>
        public string OpenStatus { get; set; }
        /// <summary>
        /// Read by DeleteStudent together with CwClassID to remove one student's link to one class.
        /// </summary>
        public string StudentID { get; set; }

        public string ClassID { get; set; }

        public SaveData SaveData { get; set; }

        public SaveStudent SaveStudent { get; set; }
    }
    public class SaveData
    {
        /// <summary>
        /// Null or empty means a new class is created; any other value must be a Guid string.
        /// </summary>
        public string CwClassID { get; set; }
        public string ClassName { get; set; }
        public string TeacherName { get; set; }
        public string CwRoomID { get; set; }
        public string ClassImgUrl { get; set; }
        public string HwTestID { get; set; }
        public string Remark { get; set; }
    }
    public class SaveStudent
    {
        public string ReleID { get; set; }
        /// <summary>
        /// Non-empty means only this student's name and image are updated, with no class link
        /// added.
        /// </summary>
        public string StudentID { get; set; }
        public string StudentName { get; set; }
        /// <summary>
        /// Used with CwClassID to look up an existing student and class link before saving.
        /// </summary>
        public string Username { get; set; }
        public string ImgUrl { get; set; }
        /// <summary>
        /// The class the student is linked to when no link exists yet.
        /// </summary>
        public string CwClassID { get; set; }
    }
}
