/*
 * Request parameters for the consult-management API: a flat set of filter, paging and sort fields,
 * plus two optional nested objects, SaveData and SaveAppoint, that carry a record's fields. This
 * class does no validation or parsing, so every date stays a string and every number stays as it
 * was set.
 */
using DALMERO.ApplicationService.Base;

namespace DALMERO.ApplicationService.Module.ModuleAPI.Sale.ConsultManage
{
    public class ConsultManageRP : BaseAPIRequestParameter
    {
        public string OrgID { get; set; }

        public string ConsultID { get; set; }

        public string FollowPersonID { get; set; }

        public string PersonID { get; set; }

        /// <summary>
        /// Like every date field in this file, this is a plain string; its format is not checked
        /// here.
        /// </summary>
        public string BeginDate { get; set; }

        public string EndDate { get; set; }

        public string FollowBeginDate { get; set; }

        public string FollowEndDate { get; set; }

        public string ShareBeginDate { get; set; }

        public string ShareEndDate { get; set; }

        public string Condition { get; set; }

        public string IntentionLevel { get; set; }

        public string FollowType { get; set; }

        public string ConsultType { get; set; }

        public string Label { get; set; }

        public string ChannelID { get; set; }

        public string AStatus { get; set; }

        public string Stage { get; set; }

        /// <summary>
        /// Plain int, so a value that is never set reads as 0 rather than as missing.
        /// </summary>
        public int bFollowNum { get; set; }

        public int eFollowNum { get; set; }

        /// <summary>
        /// Paging values are non-nullable too and default to 0 when unset.
        /// </summary>
        public int PageIndex { get; set; }

        public int PageNum { get; set; }

        public int IsAppoint { get; set; }

        public string OrderBy { get; set; }

        /// <summary>
        /// Ages are doubles that default to 0.0 when unset.
        /// </summary>
        public double StartAge { get; set; }

        public double EndAge { get; set; }

        public string PhoneNo { get; set; }

        public string SearchType { get; set; }

        /// <summary>
        /// Null unless set, as is SaveAppoint below.
        /// </summary>
        public SaveData SaveData { get; set; }

        public SaveAppoint SaveAppoint { get; set; }
    }

    public class SaveData
    {
        public string TID { get; set; }

        public string StudentID { get; set; }

        public string StudentName { get; set; }

        /// <summary>
        /// Nullable ints in this class keep an unset value distinct from 0, unlike the plain ints
        /// of ConsultManageRP.
        /// </summary>
        public int? Sex { get; set; }

        public string ParentName { get; set; }

        public string ParentTel { get; set; }

        public string ParentMobile { get; set; }

        public string Birthday { get; set; }

        /// <summary>
        /// Typed int? here, while the same-named ChannelID, ConsultType and IntentionLevel in
        /// ConsultManageRP are strings, so a value passes between them only by conversion.
        /// </summary>
        public int? ChannelID { get; set; }

        public int? ConsultType { get; set; }

        public int? IntentionLevel { get; set; }

        public string Content { get; set; }

        public string FollowPersonID { get; set; }

        public int? FollowType { get; set; }

        /// <summary>
        /// List fields are single strings, and this class does not split them into items.
        /// </summary>
        public string ListCourseID { get; set; }

        public string ListCourseName { get; set; }

        public string ListLabelID { get; set; }

        public string OldSchoolName { get; set; }

        public string InvitationPerson { get; set; }

        public string Stage { get; set; }

        public string Institution { get; set; }

        public string IntroducePersonID { get; set; }

        public string FollowRecord { get; set; }

        public string NextConsultDate { get; set; }

        public string WeChatNo { get; set; }
    }

    public class SaveAppoint
    {
        public string TID { get; set; }

        public string ConsultID { get; set; }

        /// <summary>
        /// ClassID and IsAttend are nullable, so an unset value stays distinct from 0.
        /// </summary>
        public int? ClassID { get; set; }

        public int? IsAttend { get; set; }

        public string AppointDate { get; set; }

        public string Content { get; set; }
    }
}
