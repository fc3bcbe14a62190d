/*
 * Forwards notice queries to NoticeDAO: unread counts and the newest unread items for the current
 * user, plus a paged list of system announcements.
 */
using System.Data;
using DALMERO.DAL.Module;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.BLL.Module
{
    /// <summary>
    /// 系统通知 BLL
    /// </summary>
    public class NoticeBLL
    {
        private readonly NoticeDAO dao;

        public NoticeBLL(BasicUserInfo pUserInfo)
        {
            this.dao = new NoticeDAO(pUserInfo);
        }

        #region 未查看的通知（NoticeManageAH）
        /// <summary>
        /// 当前用户各类型未查看的通知数
        /// </summary>
        public object GetUnSee()
        {
            return dao.GetUnSee();
        }

        /// <summary>
        /// 当前用户各类型最新的未查看通知
        /// </summary>
        public object GetNewestUnSee()
        {
            return dao.GetNewestUnSee();
        }
        #endregion

        #region 系统公告
        /// <summary>
        /// 系统公告分页列表
        /// </summary>
        public DataSet GetSystemNotice(int pBegin, int pEnd)
        {
            // pBegin and pEnd are row bounds handed to the DAO as given, with no page number
            // conversion here.
            return dao.GetSystemNotice(pBegin, pEnd);
        }
        #endregion
    }
}
