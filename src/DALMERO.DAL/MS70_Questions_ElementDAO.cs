/*
 * Adds comma-list deletes for question elements to the generic DAO for MS70_Questions_Element,
 * including the word-audio rows handled by TS70_02_Element_ExtendForWordAudioDAO.
 */
using System.Data;
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 题库元素 DAO
    /// </summary>
    public class MS70_Questions_ElementDAO : BaseTableDAO<MS70_Questions_ElementInfo>
    {
        public MS70_Questions_ElementDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        /// <summary>
        /// 删除元素的单词音频（元素本身保留，随后重新保存）
        /// </summary>
        /// <param name="pTids">逗号分隔的元素ID</param>
        public void DeleteQsAndEleOptionsByQsTids(string pTids, IDbTransaction pTran)
        {
            // Soft-deletes the current school's audio rows whose ele_ID is one of the given IDs.
            new TS70_02_Element_ExtendForWordAudioDAO(CurrentUserInfo).DeleteIn("ele_ID", pTids, pTran);
        }

        /// <summary>
        /// 删除元素及其单词音频
        /// </summary>
        /// <param name="pTids">逗号分隔的元素ID</param>
        public void DeleteByEleTids(string pTids, IDbTransaction pTran)
        {
            // Both steps receive pTran; the element rows go first, then their audio rows.
            DeleteIn("TID", pTids, pTran);
            DeleteQsAndEleOptionsByQsTids(pTids, pTran);
        }
    }
}
