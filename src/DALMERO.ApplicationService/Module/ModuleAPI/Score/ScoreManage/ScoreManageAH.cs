/*
 * Exposes two score queries. ProcessRequest dispatches on the current user's Behavior and hands
 * the matching request value to ScoreBLL, constructed with the current user. ScoreBLL's result is
 * returned unchanged in ScoreManageRD.Datas.
 */
using System;
using DALMERO.ApplicationService.Base;
using DALMERO.BLL.Module;
using DALMERO.DAL.Module;

namespace DALMERO.ApplicationService.Module.ModuleAPI.Score.ScoreManage
{
    public class ScoreManageAH : BaseActionHandler<ScoreManageRP, ScoreManageRD>
    {
        protected override ScoreManageRD ProcessRequest(APIRequest<ScoreManageRP> pRequest)
        {
            object data = null;
            #region 功能	
            switch (CurrentUserInfo.Behavior)
            {
                // The Behavior name "GetSystem" is served by GetScoreSetInfo; any Behavior other
                // than these two returns Datas as null.
                case "GetSystem":
                    data = GetScoreSetInfo(pRequest);
                    break;
                case "GetCashScoreList":
                    data = GetCashScoreList(pRequest);
                    break;
            }
            #endregion
            return new ScoreManageRD()
            {
                Datas = data,
            };

        }

        /// <summary>
        /// 获取积分系统列表
        /// </summary>
        public object GetScoreSetInfo(APIRequest<ScoreManageRP> pRequest)
        {
            // Type is passed to ScoreBLL as given, null or empty included.
            string Type = pRequest.Parameters.Type;
            return new ScoreBLL(CurrentUserInfo).GetScoreSetInfo(Type);
        }

        /// <summary>
        /// 获取兑现积分列表
        /// </summary>
        public object GetCashScoreList(APIRequest<ScoreManageRP> pRequest)
        {
            // StudentID is passed through unchanged; any filtering by student is done inside
            // ScoreBLL.
            string StudentID = pRequest.Parameters.StudentID;
            return new ScoreBLL(CurrentUserInfo).GetCashScoreList(StudentID);
        }

    }

    public class ScoreManageRD : IAPIResponseData
    {
        public object Datas { get; set; }
    }

    /// <summary>
    /// Of these fields, this handler reads only Type and StudentID.
    /// </summary>
    public class ScoreManageRP : BaseAPIRequestParameter
    {
        public string TID { get; set; }

        public string Type { get; set; }
        public string StudentID { get; set; }
        public string MainContent { get; set; }
        public string ParentID { get; set; }
        public string Common { get; set; }
        public string BeginDate { get; set; }

        public string EndDate { get; set; }

        public int PageIndex { get; set; }

        public int PageNum { get; set; }
    }

}
