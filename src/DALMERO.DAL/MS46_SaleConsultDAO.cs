/*
 * Adds a lookup of the current school's consult rows by a list of TIDs to the generic DAO for
 * MS46_SaleConsult.
 */
using System.Collections.Generic;
using System.Linq;
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 销售咨询 DAO
    /// </summary>
    public class MS46_SaleConsultDAO : BaseTableDAO<MS46_SaleConsultInfo>
    {
        public MS46_SaleConsultDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        /// <summary>
        /// 按ID列表取得当前学校的咨询
        /// </summary>
        public MS46_SaleConsultInfo[] QueryByListTID(List<string> pListTID)
        {
            var args = new Dictionary<string, object> { { "SchoolID", CurrentUserInfo.SchoolID } };
            for (int i = 0; i < pListTID.Count; i++)
            {
                // Keys follow SchoolID as T0, T1 and so on; for ["a","b"] the where clause ends
                // TID in (@T0,@T1).
                args["T" + i] = pListTID[i];
            }
            // An empty list returns an empty array without querying, since an empty in-list is not
            // valid SQL.
            return pListTID.Count == 0 ? new MS46_SaleConsultInfo[0]
                : Query("SchoolID=@SchoolID and TID in (" + string.Join(",", args.Keys.Skip(1).Select(k => "@" + k)) + ")", args);
        }
    }
}
