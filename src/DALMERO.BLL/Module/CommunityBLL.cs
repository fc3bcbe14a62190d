/*
 * Turns page numbers into row bounds and sends them to CommunityDAO. The two-table DataSet it
 * returns is then reshaped into an object with List and TotalNum.
 */
using System.Data;
using DALMERO.DAL.Module;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.BLL.Module
{
    /// <summary>
    /// 校园微社区 BLL
    /// </summary>
    public class CommunityBLL
    {
        private readonly CommunityDAO dao;

        public CommunityBLL(BasicUserInfo pUserInfo)
        {
            this.dao = new CommunityDAO(pUserInfo);
        }

        /// <summary>
        /// 帖子分页列表：{ List, TotalNum }
        /// </summary>
        /// <param name="pQueryString">查询文字（标题、内容或作者）</param>
        public object GetCommunityList(string pQueryString, int pPageIndex, int pPageNum)
        {
            // Page 3 of size 10 passes 20 and 30, and page 1 passes 0 and pPageNum. A page index
            // of 0 gives a negative start.
            return ToPage(dao.GetCommunityList(pQueryString, (pPageIndex - 1) * pPageNum, pPageIndex * pPageNum));
        }

        /// <summary>
        /// 对话页分页：{ List, TotalNum }
        /// </summary>
        public object GetCommunityDetail(string pTID, int pPageIndex, int pPageNum)
        {
            return ToPage(dao.GetCommunityDetail(pTID, (pPageIndex - 1) * pPageNum, pPageIndex * pPageNum));
        }

        /// <summary>
        /// 回复所属帖子的ID
        /// </summary>
        public string GetOrgNoteID(string pParentID)
        {
            return dao.GetOrgNoteID(pParentID);
        }

        /// <summary>
        /// 分页结果：Tables[0] 为本页，Tables[1] 为总数
        /// </summary>
        private static object ToPage(DataSet pData)
        {
            // Needs a second table with at least one row, or the index throws. TotalNum keeps the
            // type of the database value.
            return new { List = pData.Tables[0], TotalNum = pData.Tables[1].Rows[0][0] };
        }
    }
}
