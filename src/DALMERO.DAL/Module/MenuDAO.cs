/*
 * Manages system menus, department grants and each person's chosen menus, and supplies the
 * mini-program home page data. A person's rights come from the menus granted to their departments
 * (GrantedMenus). Chosen menus are active SMS08_PersonMenu rows joined to live system menus
 * (PersonMenus). The mini-program queries find the school through the contact-person subquery
 * PersonSchool. Level 1 menus act as groups, and other menus hang under them through ParentID.
 */
using System;
using System.Data;
using System.Linq;
using DALMERO.DAL.Base;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL.Module
{
    /// <summary>
    /// 系统菜单、个人菜单与小程序首页 DAO
    /// </summary>
    public class MenuDAO : BaseDAO
    {
        /// <summary>
        /// 人员 @PersonID 经所属部门获得授权的菜单ID
        /// </summary>
        private const string GrantedMenus = @"select om.MenuID from SMS06_Org_Menu om
            join SMS07_PersonOrg po on po.OrgID=om.OrgID and po.IsDelete=0
            where om.IsDelete=0 and po.PersonID=@PersonID";

        /// <summary>
        /// 人员 @PersonID 选用的菜单
        /// </summary>
        private const string PersonMenus = @"select m.TID as MenuID,m.MenuName,m.MenuUrl,m.ImgUrl,m.SpeClass,m.ParentID,m.sort,pm.TID,pm.SchoolID,pm.PersonID
            from SMS08_PersonMenu pm join SMS01_SystemMenu m on m.TID=pm.MenuID and m.IsDelete=0
            where pm.IsDelete=0 and pm.PersonID=@PersonID";

        /// <summary>
        /// 小程序账户 @PersonID 所属的学校
        /// </summary>
        private const string PersonSchool = "(select ClientId from IAS.dbo.Fenvobex_ContactPerson where ContactPersonId=@PersonID)";

        public MenuDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        #region 系统菜单
        /// <summary>
        /// 全部系统菜单
        /// </summary>
        public DataTable GetMenuForTree()
        {
            // Returns every live menu flat and ordered by sort; the caller builds the tree from
            // ParentID and Level.
            return ExecuteDataTable("select TID,MenuName,MenuUrl,ImgUrl,Level,ParentID,Remark,SpeClass,sort from SMS01_SystemMenu where IsDelete=0 order by sort");
        }

        /// <summary>
        /// 菜单详情
        /// </summary>
        public DataSet GetMenuDetail(string pMenuID)
        {
            // An unknown or deleted id gives an empty first table.
            return ExecuteDataSet("select TID,MenuName,MenuUrl,ImgUrl,Level,ParentID,Remark,SpeClass,sort from SMS01_SystemMenu where IsDelete=0 and TID=@MenuID",
                new { MenuID = pMenuID });
        }

        /// <summary>
        /// 可作上级的菜单（菜单组）
        /// </summary>
        public DataSet GetMenuParentNode()
        {
            // Only Level 1 menus can be parents, so this list is the set of allowed group parents.
            return ExecuteDataSet("select TID,MenuName from SMS01_SystemMenu where IsDelete=0 and Level=1 order by sort");
        }

        /// <summary>
        /// 部门详情
        /// </summary>
        public DataSet GetOrgDetail(string pOrgID)
        {
            // A deleted department returns no row.
            return ExecuteDataSet("select TID,OrgName,ParentID,Level,sort from SMS05_Organization where IsDelete=0 and TID=@OrgID", new { OrgID = pOrgID });
        }

        /// <summary>
        /// 部门已授权的菜单
        /// </summary>
        public DataSet GetOrgMenu(string pOrgID)
        {
            // Grants whose menu is deleted are dropped by the inner join.
            return ExecuteDataSet(@"select om.MenuID,m.MenuName from SMS06_Org_Menu om
                join SMS01_SystemMenu m on m.TID=om.MenuID and m.IsDelete=0
                where om.IsDelete=0 and om.OrgID=@OrgID order by m.sort", new { OrgID = pOrgID });
        }

        /// <summary>
        /// 当前人员可用的菜单：pType 0 为菜单组（本身或其下级已授权），1 为 pCode 菜单下已授权的菜单
        /// </summary>
        public DataTable GetMenu(int pType, string pCode)
        {
            // Any pType other than 0 takes the second branch. Type 0 keeps a group if it is
            // granted itself, or if any live child is granted, so granting only child C still
            // shows its group G. The other branch lists pCode's direct children that the person is
            // granted. GrantedMenus can produce duplicates, but the in-filters still return each
            // menu once.
            string sql = "select TID,MenuName,MenuUrl,ImgUrl,SpeClass,sort,ParentID,Level from SMS01_SystemMenu where IsDelete=0 and "
                + (pType == 0
                    ? "Level=1 and (TID in (" + GrantedMenus + ") or TID in (select c.ParentID from SMS01_SystemMenu c where c.IsDelete=0 and c.TID in (" + GrantedMenus + ")))"
                    : "ParentID=@Code and TID in (" + GrantedMenus + ")")
                + " order by sort";
            // The person is always the current user, and Code is bound even when the type 0 branch
            // does not use it.
            return ExecuteDataTable(sql, new { CurrentUserInfo.PersonID, Code = pCode });
        }
        #endregion

        #region 个人菜单
        /// <summary>
        /// 可选页面菜单：Tables[0] 菜单组，Tables[1] 菜单（IsCheck 已选用，IsRight 已授权）
        /// </summary>
        public DataSet GetMenuPageList()
        {
            // Tables[0] lists the groups. Tables[1] lists every non-group menu with two 0/1 flags,
            // so the page can show menus that are chosen but no longer granted, or granted but not
            // chosen.
            return ExecuteDataSet(@"select TID as MenuID,MenuName,SpeClass from SMS01_SystemMenu where IsDelete=0 and Level=1 order by sort
                select m.TID as MenuID,m.MenuName,m.ParentID
                    ,case when m.TID in (select MenuID from SMS08_PersonMenu where IsDelete=0 and PersonID=@PersonID) then 1 else 0 end as IsCheck
                    ,case when m.TID in (" + GrantedMenus + @") then 1 else 0 end as IsRight
                from SMS01_SystemMenu m where m.IsDelete=0 and m.Level<>1 order by m.sort", new { CurrentUserInfo.PersonID });
        }

        /// <summary>
        /// 我的菜单：Tables[0] 菜单组，Tables[1] 选用的菜单
        /// </summary>
        public DataSet GetMineMenuList()
        {
            // Tables[0] keeps only groups that have at least one chosen child. Tables[1] is the
            // chosen menus in sort order, ready to be grouped by ParentID.
            return ExecuteDataSet(@"select TID as MenuID,MenuName,SpeClass from SMS01_SystemMenu
                where IsDelete=0 and TID in (select ParentID from (" + PersonMenus + @") p) order by sort
                select MenuID,MenuName,MenuUrl,ImgUrl,SpeClass,ParentID from (" + PersonMenus + ") p order by sort",
                new { CurrentUserInfo.PersonID });
        }

        /// <summary>
        /// 小程序端我的菜单：第 (begin, end] 条与总数；pSubStr 为追加在条件后的 SQL（可用 @SchoolID）
        /// </summary>
        public DataSet GetMineMenuList(int pBegin, int pEnd, string pSubStr)
        {
            // pSubStr is placed verbatim after 'where 1=1', so it must start with 'and' or be
            // empty. It can refer to t's columns and to @SchoolID.
            string from = " from (" + PersonMenus + ") t where 1=1 " + pSubStr;
            // Rows are numbered by sort after the filter, and __rn>Begin and __rn<=End select a
            // half-open window: Begin 10 and End 20 give rows 11 to 20. The second select counts
            // the whole filtered set for paging.
            return ExecuteDataSet("select * from (select row_number() over (order by t.sort) as __rn,t.*" + from + @") p
                where __rn>@Begin and __rn<=@End order by __rn
                select count(*)" + from, new { CurrentUserInfo.PersonID, CurrentUserInfo.SchoolID, Begin = pBegin, End = pEnd });
        }

        /// <summary>
        /// 保存个人菜单：以 pMenuID（逗号分隔）替换人员原有的菜单
        /// </summary>
        public void SavePersonalMenu(string pPersonID, string pMenuID, IDbTransaction pTran)
        {
            // Soft-deletes every active choice of the person first, so the list replaces the old
            // one rather than adding to it. Passing the same transaction to both steps lets the
            // caller commit or roll back the removal and the inserts together.
            ExecuteNonQuery("update SMS08_PersonMenu set IsDelete=1,LastUpdateDateTime=getdate(),LastUpdatePersonID=@Operator where PersonID=@PersonID and IsDelete=0",
                new { Operator = CurrentUserInfo.PersonID, PersonID = pPersonID }, pTran);
            // A null list becomes empty, and empty items are skipped, so '1,,2,' inserts 1 and 2,
            // and null or '' clears the person's menus. A repeated id is inserted twice.
            foreach (string menuID in (pMenuID ?? "").Split(',').Where(id => id != ""))
            {
                // Each row gets a new Guid and the current user's school and person id as creator
                // and updater.
                ExecuteNonQuery(@"insert into SMS08_PersonMenu(TID,SchoolID,CreateDateTime,CreatePersonID,LastUpdateDateTime,LastUpdatePersonID,IsDelete,PersonID,MenuID)
                    values(@TID,@SchoolID,getdate(),@Operator,getdate(),@Operator,0,@PersonID,@MenuID)",
                    new { TID = Guid.NewGuid(), CurrentUserInfo.SchoolID, Operator = CurrentUserInfo.PersonID, PersonID = pPersonID, MenuID = menuID }, pTran);
            }
        }

        /// <summary>
        /// 初始化学校：本校还没有个人菜单的人员，按所属部门的授权选用菜单
        /// </summary>
        public void InitSchool()
        {
            // Only persons with no active personal menu row at all are filled, so running it again
            // does not duplicate rows. The check spans all schools, not only this one. Distinct
            // collapses a menu granted through two departments into one row. New rows are stamped
            // with the current school and person.
            ExecuteNonQuery(@"insert into SMS08_PersonMenu(TID,SchoolID,CreateDateTime,CreatePersonID,LastUpdateDateTime,LastUpdatePersonID,IsDelete,PersonID,MenuID)
                select newid(),@SchoolID,getdate(),@PersonID,getdate(),@PersonID,0,g.PersonID,g.MenuID from (
                    select distinct po.PersonID,om.MenuID from SMS07_PersonOrg po
                    join SMS06_Org_Menu om on om.OrgID=po.OrgID and om.IsDelete=0
                    where po.SchoolID=@SchoolID and po.IsDelete=0
                        and po.PersonID not in (select PersonID from SMS08_PersonMenu where IsDelete=0)) g",
                new { CurrentUserInfo.SchoolID, CurrentUserInfo.PersonID });
        }
        #endregion

        #region 小程序首页
        /// <summary>
        /// 首页资源：轮播图片、学校名称、课程、新闻、小应用
        /// </summary>
        public DataSet GetResAndNews(string pPersonID)
        {
            // Returns five result sets: carousel pages, school name, courses, news newest first,
            // and apps. Apps are not filtered by school. An unknown person makes the school
            // subquery null, and the school-filtered selects then return no rows.
            return ExecuteDataSet(@"select PageName,PageUrl,ImgUrl from SMS09_MainPage where IsDelete=0 and PageType='picture' and SchoolID=" + PersonSchool + @" order by sort
                select ClientName as SchoolName from IAS.dbo.Fenvobex_Client where ClientId=" + PersonSchool + @"
                select TypeID,CourseName from WX.dbo.School_Course where SchoolId=" + PersonSchool + @" order by sort
                select PageName,PageUrl,ImgUrl,CreateDateTime from SMS09_MainPage where IsDelete=0 and PageType='news' and SchoolID=" + PersonSchool + @" order by CreateDateTime desc
                select PageName,PageUrl,ImgUrl from SMS09_MainPage where IsDelete=0 and PageType='app' order by sort",
                new { PersonID = pPersonID });
        }

        /// <summary>
        /// 小程序账户信息：Tables[0] 账户，Tables[1] 所属部门，Tables[2] 校区
        /// </summary>
        public DataSet GetAccountResInfo(string pPersonID)
        {
            // BumenName is the parent department's name when the person's department is at Level
            // '3', and the department's own name otherwise. A person in several departments gets
            // one row per department.
            return ExecuteDataSet(@"select ContactPersonId as PersonID,Username,RealName,Sex,Telephone as PhoneNo,IsActivation,ActivateEndDate,Pic_Url as ImgUrl,IsRenew
                    from IAS.dbo.Fenvobex_ContactPerson where ContactPersonId=@PersonID
                select o.OrgName,isnull(p.OrgName,o.OrgName) as BumenName from SMS07_PersonOrg po
                    join SMS05_Organization o on o.TID=po.OrgID and o.IsDelete=0
                    left join SMS05_Organization p on p.TID=o.ParentID and o.Level='3' and p.IsDelete=0
                    where po.PersonID=@PersonID and po.IsDelete=0
                select OrganizationName from WX.dbo.School_Organization where SchoolID=" + PersonSchool,
                new { PersonID = pPersonID });
        }

        /// <summary>
        /// 首页小应用：Tables[0] 小应用，Tables[1] 地址；pWhere 为追加在条件后的 SQL
        /// </summary>
        public DataSet GetMainPageOther(string pWhere)
        {
            // Both selects share the same 'app' filter with pWhere appended verbatim, so it must
            // begin with 'and' or be empty. The two tables line up row for row by sort.
            return ExecuteDataSet("select PageName,ImgUrl,sort from SMS09_MainPage where IsDelete=0 and PageType='app'" + pWhere + @" order by sort
                select PageName,PageUrl from SMS09_MainPage where IsDelete=0 and PageType='app'" + pWhere + " order by sort");
        }
        #endregion
    }
}
