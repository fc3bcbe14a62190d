/*
 * Request and response shapes for the micro-site handler. MicSchoolRP carries lookup keys, paging
 * and a search term, plus one save payload per kind of record, and each write action reads only
 * its own payload. The fields are strings except the paging numbers and IsLink, so IDs arrive as
 * text and the handler parses them to GUIDs.
 */
using DALMERO.ApplicationService.Base;

namespace DALMERO.ApplicationService.Module.ModuleAPI.WxProgram.MicSchool
{
    public class MicSchoolRD : IAPIResponseData
    {
        public object Datas { get; set; }
    }

    public class MicSchoolRP : BaseAPIRequestParameter
    {
        public string MicID { get; set; }

        public string MicCode { get; set; }

        public int PageIndex { get; set; }

        public int PageNum { get; set; }

        public string Condition { get; set; }

        public string TeacherID { get; set; }

        /// <summary>
        /// Record key for the course and showcase detail lookups.
        /// </summary>
        public string TID { get; set; }

        /// <summary>
        /// SaveData is read by SaveMicWeb and DeleteMicWeb, SaveTeacher by the teacher actions,
        /// SaveStudent by the showcase save and delete, and SaveCourse by the course actions.
        /// </summary>
        public SaveWebData SaveData { get; set; }
        public SaveWebTeacher SaveTeacher { get; set; }
        public SaveWebStudent SaveStudent { get; set; }
        public SaveWebCourse SaveCourse { get; set; }
    }

    public class SaveWebData
    {
        /// <summary>
        /// Empty means a new site; otherwise it must be a GUID string.
        /// </summary>
        public string MicID { get; set; }

        /// <summary>
        /// Also stored as the school code, and used as the login user name of a new site.
        /// </summary>
        public string MicCode { get; set; }

        public string BannerTitle { get; set; }

        public string BannerSubtitle { get; set; }

        public string SchoolName { get; set; }

        public string LogoUrl { get; set; }

        public string QrCodeUrl { get; set; }

        public string ContactPerson { get; set; }

        public string ContactNumber { get; set; }

        public string ShowContactPerson { get; set; }

        /// <summary>
        /// Province, City and District are place names, converted to dictionary IDs on save.
        /// </summary>
        public string Province { get; set; }

        public string City { get; set; }

        public string District { get; set; }

        public string DetailAddress { get; set; }

        public string Pic1 { get; set; }

        public string Pic2 { get; set; }

        public string Pic3 { get; set; }

        public string Pic4 { get; set; }

        public string SchoolIntroduce { get; set; }

        public string TeacherIntroduce { get; set; }

        public string CourseIntroduce { get; set; }

        public string StudentIntroduce { get; set; }

        public string Feature { get; set; }

    }

    public class SaveWebTeacher
    {
        public string TID { get; set; }

        public string MicID { get; set; }

        public string MicCode { get; set; }

        /// <summary>
        /// When empty on save, a new GUID is generated.
        /// </summary>
        public string TeacherID { get; set; }

        public string Major { get; set; }

        public string TeachingCharacteristics { get; set; }

        public string Pic_Url { get; set; }

        public string RealName { get; set; }

        /// <summary>
        /// Numeric text; empty means hidden (0).
        /// </summary>
        public string IsShow { get; set; }
    }

    public class SaveWebStudent
    {
        public string TID { get; set; }

        public string MicID { get; set; }

        public string MicCode { get; set; }

        public string StyleTitle { get; set; }

        public string StylePhoto { get; set; }
    }

    public class SaveWebCourse
    {
        public string TID { get; set; }

        public string MicID { get; set; }

        public string MicCode { get; set; }

        public string CourseName { get; set; }

        public string CourseTarget { get; set; }

        public string CourseRemark { get; set; }

        public string CoursePicture { get; set; }

        public string CourseStatus { get; set; }

        public string VideoUrl { get; set; }

        public string VideoTitle { get; set; }

        /// <summary>
        /// SaveMicCourse derives the stored name from VideoUrl instead of reading this.
        /// </summary>
        public string VideoName { get; set; }

        public string VideoFrontImgUrl { get; set; }

        /// <summary>
        /// Copied straight onto the course entity.
        /// </summary>
        public int IsLink { get; set; }

        public string LinkUrl { get; set; }
    }

}
