namespace DALMERO.ApplicationService.Module.ModuleAPI.Lauds.LaudsManage
{
    /// <summary>
    /// Request fields for the lauds operations. Any string a request leaves out stays null.
    /// </summary>
    public class LaudsManageRP : DALMERO.ApplicationService.Base.BaseAPIRequestParameter
    {
        /// <summary>
        /// 模块ID
        /// </summary>
        public string RecordID { set; get; }
        /// <summary>
        /// 点赞模块
        /// </summary>
        public string RType { set; get; }
        /// <summary>
        /// 人员ID
        /// </summary>
        public string PersonID { set; get; }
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
