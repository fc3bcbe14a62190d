using DALMERO.ApplicationService.Base;

namespace DALMERO.ApplicationService.Module.ModuleAPI.Employee.DtGroup
{
    /// <summary>
    /// Request parameters for group queries and saves. PageIndex and PageNum are int, so an omitted
    /// value arrives as 0 rather than null. SaveData here is a different type from the SaveData in
    /// the OrgManage namespace; code that imports both namespaces must qualify the name.
    /// ListPersonID carries all members as one comma-separated string, not a list.
    /// </summary>
    public class DtGroupRP : BaseAPIRequestParameter
    {
        /// <summary>
        /// 日期
        /// </summary>
        public string LabelDate { get; set; }

        /// <summary>
        /// 部门ID
        /// </summary>
        public string OrganizationID { get; set; }

        /// <summary>
        /// 管理者ID
        /// </summary>
        public string ManagePersonID { get; set; }

        /// <summary>
        /// 群组ID
        /// </summary>
        public string GroupID { get; set; }

        /// <summary>
        /// 当前页
        /// </summary>
        public int PageIndex { get; set; }

        /// <summary>
        /// 页面大小
        /// </summary>
        public int PageNum { get; set; }
        /// <summary>
        /// 群组数据，保存到数据库中
        /// </summary>
        public SaveData SaveData { get; set; }
    }
    #region 添加或者修改
    /// <summary>
    /// 群组保存到数据库中
    /// </summary>
    public class SaveData
    {
        /// <summary>
        /// 群组ID
        /// </summary>
        public string TID { get; set; }

        /// <summary>
        /// 头像地址
        /// </summary>
        public string HeadImgUrl { get; set; }

        /// <summary>
        /// 群组名称
        /// </summary>
        public string GroupName { get; set; }

        /// <summary>
        /// 群组类型编码
        /// </summary>
        public string GroupType { get; set; }

        /// <summary>
        /// 管理者ID
        /// </summary>
        public string ManagePersonID { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 成员ID，多个成员英文逗号分割
        /// </summary>
        public string ListPersonID { get; set; }
    }

    #endregion
}
