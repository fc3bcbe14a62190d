using System;

namespace DALMERO.ApplicationService.Module.ModuleAPI.Notice.NoticeManage
{
    /// <summary>
    /// Request fields for the notice operations. Strings such as Title or MainContent stay null
    /// when a request leaves them out.
    /// </summary>
    public class NoticeManageRP : DALMERO.ApplicationService.Base.BaseAPIRequestParameter
    {
        /// <summary>
        /// ID
        /// </summary>
        public string TID { set; get; }
        /// <summary>
        /// 通知类型
        /// </summary>
        public string Type { set; get; }
        /// <summary>
        /// 标题
        /// </summary>
        public string Title { set; get; }
        /// <summary>
        /// 内容
        /// </summary>
        public string MainContent { set; get; }
        /// <summary>
        /// 父节点
        /// </summary>
        public string ParentID { set; get; }
        public string Common { set; get; }
        /// <summary>
        /// 查询的开始时间
        /// </summary>
        public string BeginDate { set; get; }
        /// <summary>
        /// 查询的结束时间
        /// </summary>
        public string EndDate { set; get; }
        /// <summary>
        /// 当前页面数，最小值为1
        /// </summary>
        public int PageIndex
        {
            // PageIndex and PageNum are int, so an omitted value reads as 0 rather than null. This
            // type checks no bounds.
            get;
            set;
        }

        /// <summary>
        /// 每页记录数
        /// </summary>
        public int PageNum
        {
            get;
            set;
        }
    }
}
