/*
 * Adds a lookup of the current school's reminder rows by a list of RelationIDs to the generic DAO
 * for MS52_PersonServer_Student.
 */
using System.Collections.Generic;
using System.Linq;
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 班主任服务待分配提醒 DAO
    /// </summary>
    public class MS52_PersonServer_StudentDAO : BaseTableDAO<MS52_PersonServer_StudentInfo>
    {
        public MS52_PersonServer_StudentDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        /// <summary>
        /// 当前学校关联到指定记录的提醒（没有时为空数组）
        /// </summary>
        /// <param name="pRelationIDs">关联记录ID</param>
        public MS52_PersonServer_StudentInfo[] QueryByListRID(List<string> pRelationIDs)
        {
            // Null or empty input returns an empty array without querying.
            if (pRelationIDs == null || pRelationIDs.Count == 0)
            {
                return new MS52_PersonServer_StudentInfo[0];
            }
            // Each ID becomes a parameter R0, R1 and so on; for ["x","y"] the filter is RelationID
            // in (@R0,@R1).
            var args = pRelationIDs.Select((id, i) => new { Key = "R" + i, Value = (object)id }).ToDictionary(a => a.Key, a => a.Value);
            string where = "SchoolID=@SchoolID and RelationID in (" + string.Join(",", args.Keys.Select(k => "@" + k)) + ")";
            // Added after the in-list is built, so SchoolID never appears among its parameters.
            args["SchoolID"] = CurrentUserInfo.SchoolID;
            return Query(where, args);
        }
    }
}
