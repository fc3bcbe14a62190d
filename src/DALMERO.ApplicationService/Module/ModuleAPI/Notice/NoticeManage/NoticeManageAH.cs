/*
 * Handles notice API requests, choosing an action by the current user's Behavior. Two actions read
 * the current user's unseen notices from NoticeBLL. See records that the user viewed a notice by
 * inserting one read row inside a transaction, then returns an empty response. An unknown Behavior
 * leaves Datas null.
 */
using System;
using System.Data;

using DALMERO.ApplicationService.Base;
using DALMERO.BLL;
using DALMERO.BLL.Common;
using DALMERO.DAL;
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.BLL.Module;

namespace DALMERO.ApplicationService.Module.ModuleAPI.Notice.NoticeManage
{
    public class NoticeManageAH : BaseActionHandler<NoticeManageRP, NoticeManageRD>
    {
        protected override NoticeManageRD ProcessRequest(APIRequest<NoticeManageRP> pRequest)
        {
            object result = null;

            switch (this.CurrentUserInfo.Behavior)
            {
                case "GetUnSee":
                    result = GetUnSee(pRequest);
                    break;
                case "GetNewestUnSee":
                    result = GetNewestUnSee(pRequest);
                    break;
                case "See":
                    result = See(pRequest);
                    break;
                default:
                    break;
            }

            return new NoticeManageRD() { Datas = result };
        }

        // 获取当前用户未查看的通知类型
        public object GetUnSee(APIRequest<NoticeManageRP> pRequest)
        {
            /*查询参数*/
            string tid = pRequest.Parameters.TID;

            // The BLL call takes no request values; it works from CurrentUserInfo alone.
            return new NoticeBLL(CurrentUserInfo).GetUnSee();
        }

        /// 获取当前用户最新的未查看的通知类型
        public object GetNewestUnSee(APIRequest<NoticeManageRP> pRequest)
        {
            /*查询参数*/
            string tid = pRequest.Parameters.TID;

            // Like GetUnSee, this depends only on the current user, not on the request.
            return new NoticeBLL(CurrentUserInfo).GetNewestUnSee();
        }
        public object See(APIRequest<NoticeManageRP> pRequest)
        {
            /*查询参数*/
            string tid = pRequest.Parameters.TID;
            string type = pRequest.Parameters.Type;

            IDbTransaction currentTransaction = new TransactionHelper(this.CurrentUserInfo).CreateTransaction();
            using (currentTransaction.Connection)
            {
                try
                {
                    TS32_01_NoticeReadDAO noticeReadDAO = new TS32_01_NoticeReadDAO(this.CurrentUserInfo);
                    TS32_01_NoticeReadInfo noticeRead = new TS32_01_NoticeReadInfo();
                    noticeRead.TID = Guid.NewGuid();
                    // The reader is always the logged-in user, never a person named in the
                    // request.
                    noticeRead.PersonID = this.CurrentUserInfo.PersonID;
                    // The request's TID is stored as the notice ID, and its Type is stored as
                    // received.
                    noticeRead.NoteID = tid;
                    noticeRead.Type = type;
                    // A fresh TID is generated on every call, each with DoCount 1.
                    noticeRead.DoCount = 1;
                    noticeReadDAO.Create(noticeRead, currentTransaction);

                    currentTransaction.Commit();
                }
                catch (OperationExpection ex)
                {

                    // Rollback runs only while the connection is open. The OperationExpection is
                    // then rethrown as APIException with the same code and message.
                    if (currentTransaction.Connection != null && currentTransaction.Connection.State == ConnectionState.Open)
                    {
                        currentTransaction.Rollback();
                        currentTransaction.Dispose();
                    }
                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    currentTransaction.Dispose();
                }
            }
            return new EmptyResponseData();
        }
    }
}
