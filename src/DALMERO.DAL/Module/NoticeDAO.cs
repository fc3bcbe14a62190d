using System.Data;
using DALMERO.DAL.Base;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL.Module
{
    /// <summary>
    /// 公告 DAO
    /// </summary>
    public class NoticeDAO : BaseDAO
    {
        public NoticeDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        #region 系统公告
        /// <summary>
        /// 系统公告（发给所有学校的与发给本校的），新的在前：Tables[0] 第 (begin, end] 条，Tables[1] 总数
        /// </summary>
        public DataSet GetSystemNotice(int pBegin, int pEnd)
        {
            string from = " from MS32_Notice n where n.IsDelete=0 and (n.SchoolID is null or n.SchoolID=@SchoolID)";
            return ExecuteDataSet(@"select TID,Title,Content,CreateDateTime from (
                    select row_number() over (order by n.CreateDateTime desc) as __rn,n.*" + from + @") p
                where __rn>@Begin and __rn<=@End order by __rn
                select count(*)" + from, new { CurrentUserInfo.SchoolID, Begin = pBegin, End = pEnd });
        }
        #endregion
    }
}
