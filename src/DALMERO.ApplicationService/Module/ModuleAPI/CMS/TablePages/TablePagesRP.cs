/*
 * Request parameters for the TablePages API, plus a nested SaveData shape describing a
 * micro-community record. Of these, TablePagesAH.GetPages reads only ParentID. An empty or missing
 * ParentID selects rows whose c.RM2 is null.
 */
using DALMERO.ApplicationService.Base;
namespace DALMERO.ApplicationService.Module.ModuleAPI.CMS.TablePages
{
    public class TablePagesRP: BaseAPIRequestParameter
    {
        /// <summary>
        /// 父节点ID
        /// </summary>
        public string ParentID { get; set; }

        
        /// <summary>
        /// 组织ID
        /// </summary>
        public string OrganizationID { get; set; }
        /// <summary>
        /// 管理员ID
        /// </summary>
        public string ManagePersonID { get; set; }

        /// <summary>
        /// groupid
        /// </summary>
        public string GroupID { get; set; }
        
        /// <summary>
        /// PageIndex and PageNum are plain ints, so they are 0 when the request leaves them out.
        /// </summary>
        public int PageIndex { get; set; }

        public int PageNum { get; set; }

        public SaveData SaveData { get; set; }
    }


    //保存微社区
    public class SaveData
    {
        public string TID { get; set; }
        /// <summary>
        /// 头像地址
        /// </summary>
        public string HeadImgUrl { get; set; }

        /// <summary>
        /// 微社区名称
        /// </summary>
        public string GroupName { get; set; }

        /// <summary>
        /// 微社区分类
        /// </summary>
        public string GroupType { get; set; }
        
 
        /// <summary>
        /// This ManagePersonID is separate from the ManagePersonID on TablePagesRP itself.
        /// </summary>
        public string ManagePersonID { get; set; }
        public string Remark { get; set; }
        public string ListPersonID { get; set; }
    }
}
