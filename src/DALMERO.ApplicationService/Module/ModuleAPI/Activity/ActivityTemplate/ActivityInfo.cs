/*
 * Plain carrier for an activity template's fields as the client sends them. SaveActivity copies
 * each field onto the stored template entity, and TID must parse as a Guid there.
 */
namespace DALMERO.ApplicationService.Module.ModuleAPI.Activity.ActivityTemplate
{
    public class ActivityInfo
    {
        public string TID { get; set; }
        public string Title{ get; set; }
        public string Category { get; set; }
        public string PageLink{ get; set; }
        public string MainContent { get; set; }
        public string CoverImgUrl { get; set; }
        public string QRCodeUrl { get; set; }
        public string ZipUrl { get; set; }
        public string ZipContent { get; set; }
        public string TempType { get; set; }
        public string ActivityDate { get; set; }
        public string ActiveAddress { get; set; }
        public string Remark { get; set; }
    }
}
