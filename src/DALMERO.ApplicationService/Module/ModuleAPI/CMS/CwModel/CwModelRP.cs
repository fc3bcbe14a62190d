/*
 * Defines the request parameters for CwModelAH. One flat class carries the ids, paging, filter and
 * release fields that the read and update behaviors use. Four nested payload classes serve the
 * save behaviors: a step-one model with its first detail, a step-two model header, a single step
 * detail, and a label.
 */
using DALMERO.ApplicationService.Base;

namespace DALMERO.ApplicationService.Module.ModuleAPI.CMS.CwModel
{
    /// <summary>
    /// 接口的请求实体
    /// </summary>
    public class CwModelRP : BaseAPIRequestParameter
    {
        public string DetailID { set; get; }
        public string ModelID { set; get; }
        public string LabelID { set; get; }
        /// <summary>
        /// 0取消1发布
        /// </summary>
        public int IsRelease { set; get; }
        public string ShowLock { set; get; }
        /// <summary>
        /// The new sort value for the detail named by DetailID, used by SortSecDetail.
        /// </summary>
        public int Sort { set; get; }
        /// <summary>
        /// 都是否是自己
        /// </summary>
        public string IsMine { set; get; }
        public string LabelNo { set; get; }
        public string ReleaseType { set; get; }
        /// <summary>
        /// 当前页码
        /// </summary>
        public int PageIndex { set; get; }
        /// <summary>
        /// 每页大小
        /// </summary>
        public int PageNum { set; get; }
        /// <summary>
        /// Filters the model list with an exact match; an empty value or -1 means all types.
        /// </summary>
        public string CwType { set; get; }
        public string ListClassID { set; get; }
        public string EndDate { set; get; }
        public string BeginDate { set; get; }
        /// <summary>
        /// Free text matched with LIKE against model titles, or against exam names and codes, with
        /// single quotes doubled before use.
        /// </summary>
        public string Condition { set; get; }
        public string ExamType { set; get; }
        public string ExamMode { set; get; }
        public string EditionType { set; get; }

        /// <summary>
        /// Passed unchanged to CwCloudDAO.GetCwGameScene.
        /// </summary>
        public string SceneType { set; get; }
        public SaveData SaveData { set; get; }
        public SaveDataSec SaveDataSec { set; get; }
        public SaveSecDetail SaveSecDetail { set; get; }
        public SaveLabel SaveLabel { set; get; }
    }
    /// <summary>
    /// Payload for SaveModelOne: the model header fields plus the file and PK fields of the model's
    /// first detail row. An empty ModeID creates a new model.
    /// </summary>
    public class SaveData
    {
        public string ModeID { set; get; }
        public string CwTitle { set; get; }
        public string CwType { set; get; }
        public string Label { set; get; }
        public string Describe { set; get; }
        /// <summary>
        /// Stored as the first detail row's ImgUrl.
        /// </summary>
        public string FstImgUrl { set; get; }
        public string FileName { set; get; }
        public string FileUrl { set; get; }
        public string PKType { set; get; }
        public string PKMode { set; get; }
        public string TestCode { set; get; }
    }
    /// <summary>
    /// Payload for SaveModelTwo: the same model header fields as SaveData, with no detail fields.
    /// </summary>
    public class SaveDataSec
    {
        public string ModeID { set; get; }
        public string CwTitle { set; get; }
        public string CwType { set; get; }
        public string Label { set; get; }
        public string Describe { set; get; }

    }
    /// <summary>
    /// Payload for SaveModelSecDetail. An empty DetailID creates a new step under the model given
    /// in ModeID.
    /// </summary>
    public class SaveSecDetail
    {
        public string DetailID { set; get; }
        public string ModeID { set; get; }
        public string Title { set; get; }
        public string Describe { set; get; }
        public string ImgUrl { set; get; }
        public string ImgName { set; get; }
        public string FileUrl { set; get; }
        public string FileName { set; get; }
        public string PKType { set; get; }
        public string PKMode { set; get; }
        public string TestCode { set; get; }
        /// <summary>
        /// Written to the detail as given, for new steps too; SortSecDetail can change it later.
        /// </summary>
        public int sort { set; get; }

    }
    /// <summary>
    /// Payload for SaveLabel. An empty LabelID creates a label under SchoolCode after the
    /// duplicate-name check; otherwise the label with that id is renamed.
    /// </summary>
    public class SaveLabel
    {
        public string LabelID { set; get; }
        public string LabelNo { set; get; }
        /// <summary>
        /// Trimmed both before the duplicate check and before saving.
        /// </summary>
        public string LabelName { set; get; }
        public string SchoolCode { set; get; }


    }
}
