/*
 * Adds a lookup by TypeID, scoped to the current school, to the generic DAO for table
 * MS45_SchoolCostType.
 */
using System.Linq;
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 费用类型 DAO
    /// </summary>
    public class MS45_SchoolCostTypeDAO : BaseTableDAO<MS45_SchoolCostTypeInfo>
    {
        public MS45_SchoolCostTypeDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        /// <summary>
        /// 按类型ID取得当前学校的费用类型，不存在时返回 null
        /// </summary>
        public MS45_SchoolCostTypeInfo GetByTypeID(int pTypeID)
        {
            // The anonymous member takes the name SchoolID from CurrentUserInfo.SchoolID; with
            // several matches, the first row returned wins.
            return Query("SchoolID=@SchoolID and TypeID=@TypeID", new { CurrentUserInfo.SchoolID, TypeID = pTypeID }).FirstOrDefault();
        }
    }
}
