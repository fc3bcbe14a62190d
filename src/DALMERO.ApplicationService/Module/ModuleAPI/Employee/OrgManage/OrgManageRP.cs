using DALMERO.ApplicationService.Base;

namespace DALMERO.ApplicationService.Module.ModuleAPI.Employee.OrgManage
{
    /// <summary>
    /// Request parameters for organization, menu and person operations. ListOrgID and ListPersonID
    /// hold several IDs joined by commas in one string, while OrgID holds a single ID. MenuLevel is
    /// an int here, but SaveData.Level is a string, so the two are not interchangeable without
    /// conversion. BeginDate and EndDate are unparsed strings. Unset int members such as PageIndex,
    /// PageNum and MenuLevel default to 0.
    /// </summary>
    public class OrgManageRP : BaseAPIRequestParameter
    {
        /// <summary>
        /// 开始日期
        /// </summary>
        public string BeginDate { get; set; }

        /// <summary>
        /// 结束日期
        /// </summary>
        public string EndDate { get; set; }

        /// <summary>
        /// 当前页
        /// </summary>
        public int PageIndex { get; set; }

        /// <summary>
        /// 页面大小
        /// </summary>
        public int PageNum { get; set; }

        /// <summary>
        /// 排序的字段
        /// </summary>
        public string OrderBy { get; set; }

        /// <summary>
        /// 组织ID，多个组织英文逗号分割
        /// </summary>
        public string ListOrgID { get; set; }

        /// <summary>
        /// 级数
        /// </summary>
        public int MenuLevel { get; set; }

        /// <summary>
        /// 账户状态
        /// </summary>
        public string AccountStatus { get; set; }

        /// <summary>
        /// 人员ID，多个人员英文逗号分割
        /// </summary>
        public string ListPersonID { get; set; }

        /// <summary>
        /// 通用查询条件
        /// </summary>
        public string CommonCondition { get; set; }

        /// <summary>
        /// 人员类型
        /// </summary>
        public string PType { get; set; }

        /// <summary>
        /// 组织ID
        /// </summary>
        public string OrgID{get;set;}

        /// <summary>
        /// 激活ID
        /// </summary>
        public string ActivateID { get; set; }


      


        /// <summary>
        /// 组织机构保存到数据库中
        /// </summary>
        public SaveData SaveData { get; set; }

        /// <summary>
        /// 菜单保存到数据库中
        /// </summary>
        public SaveMenu SaveMenu { get; set; }

        /// <summary>
        /// 人员关系保存到数据库中
        /// </summary>
        public SavePerson SavePerson { get; set; }
    }

    #region 添加或者修改
    /// <summary>
    /// 组织机构需要保存的数据
    /// </summary>
    public class SaveData
    {
        /// <summary>
        /// TID, like the other string members here, is null when omitted, while sort falls back to
        /// 0.
        /// </summary>
        public string TID { get; set; }
       
     
        /// <summary>
        /// 组织名称
        /// </summary>
        public string OrgName { get; set; }

        /// <summary>
        /// 级数
        /// </summary>
        public string Level { get; set; }

        /// <summary>
        /// 上级部门
        /// </summary>
        public string ParentID { get; set; }
        /// <summary>
        /// 排序的序号
        /// </summary>
        public int sort { get; set; }


    
    }
    /// <summary>
    /// 组织菜单保存到数据库中
    /// </summary>
    public class SaveMenu
    {

        /// <summary>
        /// 组织ID
        /// </summary>
        public string OrgID { get; set; }

        /// <summary>
        /// 菜单ID
        /// </summary>
        public string MenuID { get; set; }
    }
    /// <summary>
    /// 人员保存到数据库中
    /// </summary>
    public class SavePerson
    {

        /// <summary>
        /// 组织ID
        /// </summary>
        public string OrgID { get; set; }

        /// <summary>
        /// 人员ID，多个人员英文逗号分割
        /// </summary>
        public string PersonID { get; set; }
    }
    #endregion
}
