namespace DALMERO.ApplicationService.Module.SystemAPI.Page.MenuManage
{
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using DALMERO.ApplicationService.Base;

    /// <summary>
    /// 系统菜单管理 请求参数
    /// </summary>
    public class MenuManageRP : BaseAPIRequestParameter
    {
        #region 属性        
        /// <summary>
        /// 菜单ID
        /// </summary>
        public string MenuID { get; set; }
        
        /// <summary>
        /// 类型（B:后台(默认)/S:小程序）
        /// </summary>
        public string RType { get; set; }
        
        /// <summary>
        /// 账户ID
        /// </summary>
        public string PersonID { get; set; }
        
        /// <summary>
        /// 部门ID
        /// </summary>
        public string OrgID { get; set; }
        
        /// <summary>
        /// 父级ID
        /// </summary>
        public string ParentID { get; set; }        
        
        /// <summary>
        /// 通用查询条件
        /// </summary>
        public string Common { get; set; }
        
        /// <summary>
        /// 开始日期
        /// </summary>
        public string BeginDate { get; set; }
        
        /// <summary>
        /// 截止日期
        /// </summary>
        public string EndDate { get; set; }
        
        /// <summary>
        /// 当前页码
        /// </summary>
        public int PageIndex { get; set; }

        /// <summary>
        /// 每页显示执行
        /// </summary>
        public int PageNum { get; set; }

        /// <summary>
        /// 学校编号
        /// </summary>
        public string SchoolCode { get; set; }

        /// <summary>
        /// 页面类型
        /// </summary>
        public string PageType { get; set; }
        /// <summary>
        /// 应用列表
        /// </summary>
        public List<SaveData> SaveData { get; set; }


        /// <summary>
        /// 部门列表
        /// </summary>
        public List<SaveOrg> SaveOrg { get; set; }


        /// <summary>
        /// 关系列表
        /// </summary>
        public SaveRela SaveRela { get; set; }
        #endregion
    }

    /// <summary>
    /// One menu item in MenuManageRP.SaveData. Its sort property is lowercase, while SaveOrg uses
    /// Sort. Renaming either one changes the member name that name-based binding matches, so
    /// requests would stop filling it. Int members left out of a request stay 0, so a missing sort
    /// or Level looks the same as an explicit 0.
    /// </summary>
    public class SaveData
    {
        /// <summary>
        /// ID
        /// </summary>
        public string TID { get; set; }

        /// <summary>
        /// 菜单名
        /// </summary>
        public string MenuName { get; set; }

        /// <summary>
        /// 菜单url
        /// </summary>
        public string MenuUrl { get; set; }

        /// <summary>
        /// 菜单图标
        /// </summary>
        public string ImgUrl { get; set; }

        /// <summary>
        /// 样式class
        /// </summary>
        public string SpeClass { get; set; }

        /// <summary>
        /// 排序号
        /// </summary>
        public int sort { get; set; }

        /// <summary>
        /// 父级ID
        /// </summary>
        public string ParentID { get; set; }

        /// <summary>
        /// 菜单层级
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// 备注 
        /// </summary>
        public string Remark { get; set; }
    }

    /// <summary>
    /// One department in MenuManageRP.SaveOrg. An omitted Sort reads as 0.
    /// </summary>
    public class SaveOrg
    {
        /// <summary>
        /// ID
        /// </summary>
        public string TID { get; set; }

        /// <summary>
        /// 部门名
        /// </summary>
        public string OrgName { get; set; }

        /// <summary>
        /// 排序号
        /// </summary>
        public int Sort { get; set; }

        /// <summary>
        /// 父级ID
        /// </summary>
        public string ParentID { get; set; }
    }

    /// <summary>
    /// Holds one department (OrgID) and the menu IDs linked to it. MenuManageRP carries a single
    /// instance of this, not a list. ListMenuID has no initializer, so it is null, not empty, when
    /// the request omits it.
    /// </summary>
    public class SaveRela
    {
        /// <summary>
        /// ID
        /// </summary>
        public string OrgID { get; set; }

        /// <summary>
        /// 菜单ID列表
        /// </summary>
        public List<string> ListMenuID { get; set; }
    }
}
