/*
 * Gives table access to TS31_01_NoteOperationInfo records through the inherited BaseTableDAO
 * operations, bound to the caller's BasicUserInfo.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 帖子点赞与关注 DAO
    /// </summary>
    public class TS31_01_NoteOperationDAO : BaseTableDAO<TS31_01_NoteOperationInfo>
    {
        public TS31_01_NoteOperationDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
