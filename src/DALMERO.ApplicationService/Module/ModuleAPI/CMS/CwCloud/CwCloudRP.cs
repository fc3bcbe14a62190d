/*
 * Defines the CwCloud request body: flat filter and id fields, plus two nested objects that carry
 * the fields for saving a step and saving a classroom.
 */
using DALMERO.ApplicationService.Base;

namespace DALMERO.ApplicationService.Module.ModuleAPI.CMS.CwCloud
{
    /// <summary>
    /// One parameter bag serves every behavior, and each handler reads the fields it needs from it.
    /// </summary>
    public class CwCloudRP : BaseAPIRequestParameter
    {
        public string ParentID { get; set; }
        public string StepID { get; set; }
        public string TreeID { get; set; }
        /// <summary>
        /// IsLock and Sort are non-nullable ints, so an omitted value arrives as 0 and the lock and
        /// sort handlers write 0.
        /// </summary>
        public int IsLock { get; set; }
        /// <summary>
        /// ShowLock is a string, so an absent value differs from "0". GetStepTreeList,
        /// GetCwPannelList and GetCwPannelDetail each interpret "1" and other values differently.
        /// </summary>
        public string ShowLock { get; set; }
        public int Sort { get; set; }
        public string CwID { get; set; }
        public string PicID { get; set; }
        public string PkID { get; set; }
        public int PageIndex{ get; set; }
        public int PageNum { get; set; }
        public string ModelID { get; set; }
        public string ListClassID { get; set; }
        public string EndDate { get; set; }
        public string BeginDate { get; set; }
        public string Condition { get; set; }
        public string CourseType { get; set; }
        public string ClassType { get; set; }
        public string OpenStatus { get; set; }
        public string StudentID { get; set; }
        public string ClassID { get; set; }
        public SaveData SaveData { get; set; }
        public SaveCwRoom SaveCwRoom { get; set; }
    }

    /// <summary>
    /// Holds the step-save fields. It is a distinct type from the CmsManage SaveData of the same
    /// name, told apart by namespace.
    /// </summary>
    public class SaveData
    {
        public string StepID { get; set; }
        public string ParentID { get; set; }
        public string ImgUrl { get; set; }
        public string FstName { get; set; }
        public string SecName { get; set; }
        public string Describe { get; set; }
        public string Remark { get; set; }
        public string sort { get; set; }
        public string IsLock { get; set; }
    }

    /// <summary>
    /// Shared by SaveCwRoom and SaveCwRoomAISec. CwModelID and CwModelEdNo are read by the first,
    /// and ImgUrl, the PK fields, TestCode and RM1 to RM4 by the second.
    /// </summary>
    public class SaveCwRoom
    {
        public string CwID { get; set; }
        public string TreeID { get; set; }
        public string Title { get; set; }
        public string CwType { get; set; }
        public string CwModelID { get; set; }
        public string CwModelEdNo { get; set; }
        public string Remark { get; set; }
        public string sort { get; set; }
        public string IsLock { get; set; }
        public string PannelType { get; set; }
        public string ImgUrl { get; set; }
        public string PKType { get; set; }
        public string PKMode { get; set; }
        public string TestCode { get; set; }
        public string RM1 { get; set; }
        public string RM2 { get; set; }
        public string RM3 { get; set; }
        public string RM4 { get; set; }
    }
}
