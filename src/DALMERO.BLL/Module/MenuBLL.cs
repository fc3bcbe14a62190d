/*
 * Forwards system menu, department detail and department menu queries to MenuDAO, returning each
 * result as the DAO gives it.
 */
using System.Data;
using DALMERO.DAL.Module;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.BLL.Module
{
    /// <summary>
    /// 系统菜单 BLL
    /// </summary>
    public class MenuBLL
    {
        private readonly MenuDAO dao;

        public MenuBLL(BasicUserInfo pUserInfo)
        {
            this.dao = new MenuDAO(pUserInfo);
        }

        /// <summary>
        /// 全部系统菜单（按排序）
        /// </summary>
        public DataTable GetMenuForTree()
        {
            // Returned as a single DataTable, unlike the DataSet methods beside it.
            return dao.GetMenuForTree();
        }

        /// <summary>
        /// 菜单详情
        /// </summary>
        public DataSet GetMenuDetail(string pMenuID)
        {
            return dao.GetMenuDetail(pMenuID);
        }

        /// <summary>
        /// 可作上级的菜单
        /// </summary>
        public DataSet GetMenuParentNode()
        {
            return dao.GetMenuParentNode();
        }

        /// <summary>
        /// 部门详情
        /// </summary>
        public DataSet GetOrgDetail(string pOrgID)
        {
            return dao.GetOrgDetail(pOrgID);
        }

        /// <summary>
        /// 部门已授权的菜单
        /// </summary>
        public DataSet GetOrgMenu(string pOrgID)
        {
            return dao.GetOrgMenu(pOrgID);
        }

        /// <summary>
        /// 导航菜单：0 菜单组，1 下级菜单
        /// </summary>
        public object GetMenu(int pType, string pCode)
        {
            // pType 0 asks for menu groups and 1 for child menus. pCode is passed as given, and
            // the result is untyped.
            return dao.GetMenu(pType, pCode);
        }
    }
}
