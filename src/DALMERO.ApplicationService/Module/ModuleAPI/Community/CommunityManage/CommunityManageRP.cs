/*
 * Request parameters for the micro-community API; CommunityManageAH reads TID, Title, MainContent,
 * ParentID, Common and the paging values.
 */
using DALMERO.ApplicationService.Base;
namespace DALMERO.ApplicationService.Module.ModuleAPI.Community.CommunityManage
{
    /// <summary>
    /// 校园微社区业务管理
    /// </summary>
    public class CommunityManageRP: BaseAPIRequestParameter
    {
        /// <summary>
        /// 社区ID
        /// </summary>
        public string TID { get; set; }
        
        //标题
        public string Title { get; set; }
        //主要内容
        public string MainContent { get; set; }
        //父ID
        public string ParentID { get; set; }

        public string Common { get; set; }
        public string BeginDate { get; set; }
        public string EndDate { get; set; }

        /// <summary>
        /// PageIndex and PageNum are ints, so a request that omits them passes 0 to the paged BLL
        /// queries.
        /// </summary>
        public int PageIndex { get; set; }
        public int PageNum { get; set; }

    }
}
