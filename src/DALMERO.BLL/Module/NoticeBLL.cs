using System.Data;
using DALMERO.DAL.Module;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.BLL.Module
{
    /// <summary>
    /// 公告 BLL
    /// </summary>
    public class NoticeBLL
    {
        private readonly NoticeDAO dao;

        public NoticeBLL(BasicUserInfo pUserInfo)
        {
            this.dao = new NoticeDAO(pUserInfo);
        }

        #region 系统公告
        /// <summary>
        /// 系统公告分页列表
        /// </summary>
        public DataSet GetSystemNotice(int pBegin, int pEnd)
        {
            return dao.GetSystemNotice(pBegin, pEnd);
        }
        #endregion
    }
}
