/*
 * Handles the activity-level API for the signed-in person: reading the current level, reading that
 * person's level images, and saving a completed level. ProcessRequest picks the method from
 * CurrentUserInfo.Behavior and wraps its result in CommonActivityRD. GetWA_Level fills Level, and
 * the other methods fill Datas. Every method takes PersonID from the current user rather than from
 * the request. SaveWA_Level runs its check query first, then writes inside one transaction that it
 * commits or rolls back itself.
 */
using System;
using DALMERO.ApplicationService.Base;
using DALMERO.BLL.Module;
using DALMERO.Entity;
using DALMERO.DAL;
using DALMERO.DAL.Base;
using System.Data;
using DALMERO.BLL.Common;
using DALMERO.Infrastructure.Utility;
using DALMERO.Infrastructure.Utility.App;


namespace DALMERO.ApplicationService.Module.ModuleAPI.CommonActivity.CommonActivity
{
    public class CommonActivityAH : BaseActionHandler<CommonActivityRP, CommonActivityRD>
    {
        protected override CommonActivityRD ProcessRequest(APIRequest<CommonActivityRP> pRequest)
        {
            object Datas = null;
            switch (this.CurrentUserInfo.Behavior)
            {
                //获取等级
                case "GetWA_Level":
                    // Returns directly so the integer lands in Level and Datas stays null; for the
                    // other behaviors Level stays 0.
                    return new CommonActivityRD {Level= GetWA_Level(pRequest) };
                case "GetWA_Level_Img":
                    Datas = GetWA_Level_Img(pRequest);
                    break;
                case "SaveWA_Level":
                    Datas = SaveWA_Level(pRequest);
                    break;
                default: break;
            }

            return new CommonActivityRD { Datas = Datas };
        }

      /// <summary>
      /// //获取等级
      /// </summary>
      /// <param name="pRequest"></param>
      /// <returns></returns>
        public int GetWA_Level(APIRequest<CommonActivityRP> pRequest)
        {
            string PersonID = ((BasicUserInfo)CurrentUserInfo).PersonID;

            int AType = pRequest.Parameters.AType;

            DataTable dt = new ActivityBLL(this.CurrentUserInfo).GetWA_Level(PersonID, AType);

            // With no matching row the person starts at level 1.
            int Level = 1;
            if (dt.Rows.Count > 0)
            {
                Level = Convert.ToInt32(dt.Rows[0]["Level"]);
                // A row whose ClassNo is 3 reports one level higher: a stored Level of 4 with
                // ClassNo 3 returns 5, while Level 4 with ClassNo 2 returns 4.
                if (Convert.ToInt32(dt.Rows[0]["ClassNo"]) == 3)
                {
                    Level = Level + 1;
                }
            }
            return Level;

        }

        public object GetWA_Level_Img(APIRequest<CommonActivityRP> pRequest)
        {
            string PersonID = ((BasicUserInfo)CurrentUserInfo).PersonID;

            int AType = pRequest.Parameters.AType;
            return new ActivityBLL(this.CurrentUserInfo).GetWA_Level_Img(PersonID);
        }

        /// <summary>
        /// 保存等级
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object SaveWA_Level(APIRequest<CommonActivityRP> pRequest)
        {
            string PersonID = ((BasicUserInfo)CurrentUserInfo).PersonID;

            ActivityBLL activityBLL = new ActivityBLL(this.CurrentUserInfo);

            int AType = pRequest.Parameters.AType;
            int Level = pRequest.Parameters.Level;
            int ClassNo = pRequest.Parameters.ClassNo;
            string ImgID = pRequest.Parameters.ImgID;

            // This query runs before the transaction opens, and only its row count is used below,
            // to decide whether an image record is added.
            DataTable dt= activityBLL.GetWA_LevelForCheck(PersonID, AType, Level, ClassNo);

            IDbTransaction pTran = new TransactionHelper(this.CurrentUserInfo).CreateTransaction();
            using (pTran.Connection)
            {
                try
                {
                    //保存闯关记录
                    MS35_ActivityWinter_nianDAO dao = new MS35_ActivityWinter_nianDAO(this.CurrentUserInfo);
                    MS35_ActivityWinter_nianInfo info = new MS35_ActivityWinter_nianInfo();

                    info.AType = AType;
                    info.ClassNo = ClassNo;
                    info.Level = Level;
                    info.PersonID = PersonID;
                    info.TID = Guid.NewGuid();

                    // A level record with a fresh TID is inserted on every call, so saving the
                    // same level twice stores two rows.
                    dao.Create(info,pTran);
                    //保存表情
                    if (dt.Rows.Count ==0)
                    {
                        // An image record with ICount 1 is added only when the check query found
                        // no row for this person, AType, Level and ClassNo.
                        TS35_ActivityWinter_nian_imgDAO imgDAO = new TS35_ActivityWinter_nian_imgDAO(this.CurrentUserInfo);
                        TS35_ActivityWinter_nian_imgInfo levelImg = new TS35_ActivityWinter_nian_imgInfo();
                        levelImg.TID = Guid.NewGuid();
                        levelImg.ImgID = ImgID;
                        levelImg.ICount = 1;
                        levelImg.PersonID = PersonID;

                        imgDAO.Create(levelImg, pTran);
                    }

                    pTran.Commit();
                }
                catch (OperationExpection ex)
                {
                    // Only OperationExpection is caught, and it is rethrown as APIException with
                    // the same code and message. Rollback is attempted only while the connection
                    // is still open. Other exception types reach the caller unchanged.
                    if (pTran.Connection != null && pTran.Connection.State == ConnectionState.Open)
                    {
                        pTran.Rollback();
                        pTran.Dispose();
                    }
                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    pTran.Dispose();
                }

            }

            // ProcessRequest places this empty object in Datas.
            return new EmptyResponseData();
        }

    }
}
