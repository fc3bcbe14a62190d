/*
 * Gives table access to TS71_01_Element_ExtendForLineInfo records through the inherited
 * BaseTableDAO operations, bound to the caller's BasicUserInfo user.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 题目的引导图 DAO
    /// </summary>
    public class TS71_01_Element_ExtendForLineDAO : BaseTableDAO<TS71_01_Element_ExtendForLineInfo>
    {
        public TS71_01_Element_ExtendForLineDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
