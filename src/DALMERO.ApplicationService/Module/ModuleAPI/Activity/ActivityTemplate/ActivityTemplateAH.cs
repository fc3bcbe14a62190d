/*
 * Serves activity template requests by dispatching on the caller's Behavior to one of four
 * operations. Three of them are reads handed to ActivityBLL. SaveActivity writes the submitted
 * ActivityInfo through MS30_ActivityTemplateDAO inside a transaction, updating the row found by
 * TID or creating one when none exists. Each result is wrapped in ActivityTemplateRD.Datas.
 */
using System;
using DALMERO.ApplicationService.Base;
using DALMERO.ApplicationService.Const;
using DALMERO.BLL.Common;
using DALMERO.BLL.Module;
using DALMERO.DAL;
using DALMERO.DAL.Base;
using DALMERO.Entity;

namespace DALMERO.ApplicationService.Module.ModuleAPI.Activity.ActivityTemplate
{
    public class ActivityTemplateAH : BaseActionHandler<ActivityTemplateRP, ActivityTemplateRD>
    {
        protected override ActivityTemplateRD ProcessRequest(APIRequest<ActivityTemplateRP> pRequest)
        {
            object Datas = null;
            switch (CurrentUserInfo.Behavior)
            {
                case "GetTemplate": Datas = GetTemplate(pRequest); break;
                case "GetMyActivity": Datas = GetMyActivity(pRequest); break;
                case "GetActivityByID": Datas = GetActivityByID(pRequest); break;
                case "SaveActivity": Datas = SaveActivity(pRequest); break;
            }
            return new ActivityTemplateRD
            {
                Datas = Datas
            };
        }

        public object GetTemplate(APIRequest<ActivityTemplateRP> pRequest)
        {
            var tID = pRequest.Parameters.TID;
            return new ActivityBLL(CurrentUserInfo).GetTempInfo();
        }

        public object GetMyActivity(APIRequest<ActivityTemplateRP> pRequest)
        {
            var tID = pRequest.Parameters.TID;
            return new ActivityBLL(CurrentUserInfo).GetMyActivity();
        }

        public object GetActivityByID(APIRequest<ActivityTemplateRP> pRequest)
        {
            var tID = pRequest.Parameters.TID;
            return new ActivityBLL(CurrentUserInfo).GetActivityByID(tID);
        }

        public object SaveActivity(APIRequest<ActivityTemplateRP> pRequest)
        {
            // ActivityInfo must be present and its TID a valid Guid; otherwise this method throws
            // before any write.
            var activityInfo = pRequest.Parameters.ActivityInfo;
            var transaction = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            // The using disposes the connection after the try block, whether it commits or throws.
            using (transaction.Connection)
            {
                try
                {
                    MS30_ActivityTemplateDAO templateDAO = new MS30_ActivityTemplateDAO(CurrentUserInfo);
                    MS30_ActivityTemplateInfo info = new MS30_ActivityTemplateInfo();
                    // Looks up an existing row by TID; a null result switches the save to an
                    // insert.
                    info = templateDAO.GetByID(Guid.Parse(activityInfo.TID));
                    int Status = 0;//0修改 1新增
                    if (info == null)
                    {
                        Status = 1;
                        info = new MS30_ActivityTemplateInfo();
                    }
                    info.Title = activityInfo.Title;
                    info.Category = activityInfo.Category;
                    info.PageLink = activityInfo.PageLink;
                    info.MainContent = activityInfo.MainContent;
                    info.CoverImgUrl = activityInfo.CoverImgUrl;
                    info.QRCodeUrl = activityInfo.QRCodeUrl;
                    info.ZipUrl = activityInfo.ZipUrl;
                    info.ZipContent = activityInfo.ZipContent;
                    info.TempType = activityInfo.TempType;
                    info.ActivityDate = activityInfo.ActivityDate;
                    info.ActiveAddress = activityInfo.ActiveAddress;
                    info.Remark = activityInfo.Remark;
                    // The key comes from the request in both cases, so a new row gets the TID the
                    // client supplied.
                    info.TID = Guid.Parse(activityInfo.TID);
                    // Existing rows go through UpdateNotNull and new rows through Create, both
                    // inside the same transaction.
                    if (Status == 0)
                    {
                        templateDAO.UpdateNotNull(info, transaction);
                    }
                    else
                    {
                        templateDAO.Create(info, transaction);
                    }
                    // Commit runs only after the write returned, so nothing is kept if Create or
                    // UpdateNotNull throws.
                    transaction.Commit();
                }
                catch (OperationExpection ex)
                {
                    // Rolls back only while the connection is still open, then rethrows the
                    // OperationExpection's code and message as an APIException for the API layer
                    // to report. Other exception types propagate unchanged after finally runs.
                    if (transaction.Connection != null && transaction.Connection.State == System.Data.ConnectionState.Open)
                    {
                        transaction.Rollback();
                        transaction.Dispose();
                    }
                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    // Runs on both success and failure, so the transaction is released before the
                    // method returns or throws.
                    transaction.Dispose();
                }
            }
            // Success returns an empty payload; failures surface only as exceptions.
            return new EmptyResponseData();
        }

    }
}
