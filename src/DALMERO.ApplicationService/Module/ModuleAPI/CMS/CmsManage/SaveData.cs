/*
 * Holds the fields of one group save as plain strings and has no logic. It is a different type
 * from the CwCloud SaveData with the same name.
 */
namespace DALMERO.ApplicationService.Module.ModuleAPI.CMS.CmsManage
{
    public class SaveData
    {
        public string TID { get; set; }
        public string HeadImgUrl { get; set; }
        public string GroupName { get; set; }
        public string GroupType { get; set; }
        public string ManagePersonID { get; set; }
        public string Remark { get; set; }  
        public string ListPersonID { get; set; }
    }
}
