/*
 * Fronts EmployeeManageDAO for departments, menus, staff, salaries and department groups. Inputs
 * are normalised before they reach the DAO: NoFilter turns null, empty or -1 into an empty string
 * meaning no filter. OrderBy lets through only a listed column name with an optional asc or desc,
 * and otherwise uses a fixed default. Some methods reuse a DAO result and drop its first table or
 * some rows, so their table positions differ from the DAO's.
 */
using System;
using System.Data;
using System.Linq;
using DALMERO.DAL.Module;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.BLL.Module
{
    /// <summary>
    /// 部门、教职工、工资与部门群组 BLL
    /// </summary>
    public class EmployeeManageBLL
    {
        private readonly EmployeeManageDAO dao;

        /// <summary>
        /// 教职工列表可排序的列
        /// </summary>
        private static readonly string[] PersonColumns = { "PersonName", "Username", "PositionName", "OrganizationName", "AccountStatus", "EntryDate", "CreateDateTime" };

        /// <summary>
        /// 工资列表可排序的列
        /// </summary>
        private static readonly string[] SalaryColumns = PersonColumns.Concat(new[] { "Salary", "SaleAmount", "SaleCommission", "NamingAmount", "NamingCommission",
            "BonusMoney", "FeeMoney", "TotalSalary", "IsPay" }).ToArray();

        public EmployeeManageBLL(BasicUserInfo pUserInfo)
        {
            this.dao = new EmployeeManageDAO(pUserInfo);
        }

        #region 部门与菜单权限
        /// <summary>
        /// 组织架构：根节点与全部部门
        /// </summary>
        public DataSet GetOrgTree()
        {
            return dao.GetOrgTree();
        }

        /// <summary>
        /// 部门列表（OrgID, OrgName, Level, ParentID, sort）
        /// </summary>
        public DataSet GetOrganizationList()
        {
            DataSet ds = dao.GetOrgTree();
            // Dropping the first table, the root node, shifts the department list to Tables[0].
            ds.Tables.RemoveAt(0);
            return ds;
        }

        /// <summary>
        /// 两级部门树
        /// </summary>
        public DataSet GetOrgNodeList()
        {
            return dao.GetOrgNodeList();
        }

        /// <summary>
        /// 下级部门列表
        /// </summary>
        public DataSet GetChildOrgList()
        {
            DataSet ds = dao.GetOrgNodeList();
            // Same step on the two-level tree: the first table is dropped, so the child list
            // becomes Tables[0].
            ds.Tables.RemoveAt(0);
            return ds;
        }

        /// <summary>
        /// 两级菜单树
        /// </summary>
        public DataSet GetMenuNodeList()
        {
            // Passes the empty string that NoFilter gives for null, empty or -1, so
            // GetMenuByOrg(null) returns the same as this.
            return dao.GetMenuByOrg("");
        }

        /// <summary>
        /// 两级菜单树及逗号分隔的部门的授权状态
        /// </summary>
        public DataSet GetMenuByOrg(string pListOrgID)
        {
            return dao.GetMenuByOrg(NoFilter(pListOrgID));
        }

        /// <summary>
        /// 当前人员已获授权的某层级菜单
        /// </summary>
        public DataSet GetOrgMenu(int pMenuLevel)
        {
            return dao.GetOrgMenu(pMenuLevel);
        }
        #endregion

        #region 教职工
        /// <summary>
        /// 部门的教职工分页列表（按姓名或账号、账户状态筛选）
        /// </summary>
        public DataSet GetPersonInOrgList(string pOrgID, string pCommonCondition, int pPageIndex, int pPageNum, string pAccountStatus)
        {
            // The order here is always newest first. All three filters go through NoFilter, so -1
            // is sent as an empty string, the same as no value.
            return dao.GetPersonList(NoFilter(pOrgID), NoFilter(pCommonCondition), NoFilter(pAccountStatus), "t.CreateDateTime desc",
                (pPageIndex - 1) * pPageNum, pPageIndex * pPageNum);
        }

        /// <summary>
        /// 部门（空为全部）的教职工分页列表
        /// </summary>
        public DataSet GetEmployeeList(int pPageIndex, int pPageNum, string pOrganizationID, string pOrderBy)
        {
            // The name and status filters are fixed empty. A caller order such as "PersonName
            // desc" becomes "t.PersonName desc", and anything not allowed falls back to newest
            // first.
            return dao.GetPersonList(NoFilter(pOrganizationID), "", "", OrderBy(pOrderBy, "t.CreateDateTime desc", PersonColumns),
                (pPageIndex - 1) * pPageNum, pPageIndex * pPageNum);
        }
        #endregion

        #region 工资
        /// <summary>
        /// 期间的工资列表（全部教职工）
        /// </summary>
        public DataSet GetSalaryListByLabelDate(string pLabelDate, int pPageIndex, int pPageNum, string pOrganizationID, string pOrderBy, string pCommonCondition)
        {
            // A null label date is sent as an empty string. false selects all staff rather than
            // only those whose salary is saved for the period.
            return dao.GetSalaryList(pLabelDate ?? "", NoFilter(pOrganizationID), NoFilter(pCommonCondition), false, OrderBy(pOrderBy, "t.PersonName", SalaryColumns),
                (pPageIndex - 1) * pPageNum, pPageIndex * pPageNum);
        }

        /// <summary>
        /// 工资报表：已保存当期工资的人员，默认按合计工资从高到低
        /// </summary>
        public DataSet GetSalaryReportList(string pLabelDate, int pPageIndex, int pPageNum, string pOrganizationID, string pSortType)
        {
            // true limits the list to people whose salary for the period is saved. The two reports
            // differ only in their default order.
            return dao.GetSalaryList(pLabelDate ?? "", NoFilter(pOrganizationID), "", true, OrderBy(pSortType, "t.TotalSalary desc", SalaryColumns),
                (pPageIndex - 1) * pPageNum, pPageIndex * pPageNum);
        }

        /// <summary>
        /// 奖金提成报表：已保存当期工资的人员，默认按奖金补贴从高到低
        /// </summary>
        public DataSet GetBounsReportList(string pLabelDate, int pPageIndex, int pPageNum, string pOrganizationID, string pSortType)
        {
            return dao.GetSalaryList(pLabelDate ?? "", NoFilter(pOrganizationID), "", true, OrderBy(pSortType, "t.BonusMoney desc", SalaryColumns),
                (pPageIndex - 1) * pPageNum, pPageIndex * pPageNum);
        }
        #endregion

        #region 部门群组
        /// <summary>
        /// 可加入群组的教职工：部门（空为全部）的人员，群组管理人除外
        /// </summary>
        public DataSet GetPersonNotInGroup(string pOrganizationID, string pManagePersonID)
        {
            // Fetches every matching person in one page, rows 0 to int.MaxValue, ordered by name.
            DataSet ds = dao.GetPersonList(NoFilter(pOrganizationID), "", "", "t.PersonName", 0, int.MaxValue);
            // Matches the manager's ID ignoring case. ToList fixes the set of matches before any
            // row is deleted.
            foreach (DataRow row in ds.Tables[0].Rows.Cast<DataRow>().Where(r => string.Equals(r["PersonID"].ToString(), pManagePersonID, StringComparison.OrdinalIgnoreCase)).ToList())
            {
                row.Delete();
            }
            // AcceptChanges removes the rows marked deleted, so callers no longer see the manager
            // at all, not even as a deleted row.
            ds.AcceptChanges();
            return ds;
        }

        /// <summary>
        /// 群组列表
        /// </summary>
        public DataSet GetGroupListInfo()
        {
            return dao.GetGroupList();
        }

        /// <summary>
        /// 群组详情：Tables[0] 为群组的成员（含群组信息）
        /// </summary>
        public DataSet GetGroupDetailInfo(string pGroupID)
        {
            DataSet ds = dao.GetGroupDetail(pGroupID);
            // Removing the group table leaves the member table at Tables[0], whereas
            // GetGroupDetailForUpdate keeps both tables.
            ds.Tables.RemoveAt(0);
            return ds;
        }

        /// <summary>
        /// 修改群组：Tables[0] 群组，Tables[1] 成员
        /// </summary>
        public DataSet GetGroupDetailForUpdate(string pGroupID)
        {
            return dao.GetGroupDetail(pGroupID);
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// 空、null 与 "-1" 表示不筛选
        /// </summary>
        private static string NoFilter(string pValue)
        {
            // For example, "-1" and null both give "", while "0" or " " pass through unchanged.
            return string.IsNullOrEmpty(pValue) || pValue == "-1" ? "" : pValue;
        }

        /// <summary>
        /// 客户端排序："列名[ asc|desc]"，列名须在 pColumns 中，否则用默认排序
        /// </summary>
        private static string OrderBy(string pOrderBy, string pDefault, string[] pColumns)
        {
            // Splits on spaces and drops empty entries, so " TotalSalary DESC " gives two parts,
            // while null gives no parts and so the default.
            string[] parts = (pOrderBy ?? "").Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // Rejected cases: no part, more than two parts, a column not in the list (matched
            // ignoring case), or a second part other than asc or desc in any case. "Salary desc,
            // 1" fails on the part count.
            if (parts.Length == 0 || parts.Length > 2 || !pColumns.Contains(parts[0], StringComparer.OrdinalIgnoreCase)
                || (parts.Length == 2 && !new[] { "asc", "desc" }.Contains(parts[1].ToLowerInvariant())))
            {
                return pDefault;
            }
            // The caller's own spelling is kept, rejoined with one space and prefixed with the
            // alias t: "salary DESC" gives "t.salary DESC".
            return "t." + string.Join(" ", parts);
        }
        #endregion
    }
}
