/*
 * Serves an activity, check-in and front-page API for WeChat users. ProcessRequest picks a handler
 * by the caller's Behavior string, each handler reads its inputs from the shared WxManageRP
 * parameters, and the returned object becomes WxManageRD.Datas. Read handlers call MicSchoolDAO or
 * WxManageDAO, which return DataSets whose tables are read by fixed index and often regrouped into
 * nested anonymous objects. Write handlers open one transaction through TransactionHelper, hand it
 * to each DAO write, commit at the end, and rethrow OperationExpection as APIException. Search
 * text placed into WHERE fragments or DataTable filters first passes through EscapeSqlText.
 */
using System;
using System.Collections.Generic;
using System.Data;
using DALMERO.ApplicationService.Base;
using DALMERO.DAL;
using DALMERO.DAL.Base;
using DALMERO.DAL.Module;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.ApplicationService.Module.ModuleAPI.WxProgram.WxManage
{
    /// <summary>
    /// 微信公众账号接口
    /// </summary>
    public class WxManageAH : BaseActionHandler<WxManageRP, WxManageRD>
    {
        #region 实现基类抽象方法
        /// <summary>
        /// 实现基类的抽象方法
        /// </summary>
        /// <param name="pRequest">请求内容,包括请求的Context与Parameter</param>
        /// <returns>响应的实体</returns>
        protected override WxManageRD ProcessRequest(APIRequest<WxManageRP> pRequest)
        {
            // Datas stays null when Behavior matches no case, so an unknown behavior still yields
            // a WxManageRD with null Datas rather than an error.
            object Datas = null;
            // The behavior comes from CurrentUserInfo, not from pRequest.Parameters, and C# string
            // switch matching is exact and case-sensitive, so "getactivitylist" would fall through
            // to the null result.
            switch (CurrentUserInfo.Behavior)
            {
                case "GetActivityTemp":
                    Datas = GetActivityTemp(pRequest);
                    break;
                case "GetActTempDetail":
                    Datas = GetActTempDetail(pRequest);
                    break;
                case "GetActivityList":
                    Datas = GetActivityList(pRequest);
                    break;
                case "GetActivityDetail":
                    Datas = GetActivityDetail(pRequest);
                    break;
                case "GetReleaseActivity":
                    Datas = GetReleaseActivity(pRequest);
                    break;
                case "GetReleaseActDetail":
                    Datas = GetReleaseActDetail(pRequest);
                    break;
                case "GetInActList":
                    Datas = GetInActList(pRequest);
                    break;
                case "GetInActDetail":
                    Datas = GetInActDetail(pRequest);
                    break;
                case "GetMyInActLog":
                    Datas = GetMyInActLog(pRequest);
                    break;
                case "GetMyWxInfo":
                    Datas = GetMyWxInfo(pRequest);
                    break;
                case "GetMyConsult":
                    Datas = GetMyConsult(pRequest);
                    break;
                case "GetSchoolQrInfo":
                    Datas = GetSchoolQrInfo(pRequest);
                    break;
                case "GetActBackImg":
                    Datas = GetActBackImg(pRequest);
                    break;
                case "GetShareInfo":
                    Datas = GetShareInfo(pRequest);
                    break;
                case "GetFrontPageDetail":
                    Datas = GetFrontPageDetail(pRequest);
                    break;
                case "GetFrontPage":
                    Datas = GetFrontPage(pRequest);
                    break;
                case "GetFrontPageBanner":
                    Datas = GetFrontPageBanner(pRequest);
                    break;
                case "GetFrontPageVideo":
                    Datas = GetFrontPageVideo(pRequest);
                    break;
                case "GetFrontPageCourse":
                    Datas = GetFrontPageCourse(pRequest);
                    break;
                case "GetWeChatPersonList":
                    Datas = GetWeChatPersonList(pRequest);
                    break;
                case "GetActHelpList":
                    Datas = GetActHelpList(pRequest);
                    break;
                case "GetActTempList":
                    Datas = GetActTempList(pRequest);
                    break;
                case "GetInActReport":
                    Datas = GetInActReport(pRequest);
                    break;
                case "GetInActReportDetail":
                    Datas = GetInActReportDetail(pRequest);
                    break;
                case "GetOrderOnLineList":
                    Datas = GetOrderOnLineList(pRequest);
                    break;
                case "SaveActInfo":
                    Datas = SaveActInfo(pRequest);
                    break;
                case "ReleaseAct":
                    Datas = ReleaseAct(pRequest);
                    break;
                case "DeleteActContent":
                    Datas = DeleteActContent(pRequest);
                    break;
                case "SaveInCLog":
                    Datas = SaveInCLog(pRequest);
                    break;
                case "SaveWxConsultInfo":
                    Datas = SaveWxConsultInfo(pRequest);
                    break;
                case "SaveActByTemp":
                    Datas = SaveActByTemp(pRequest);
                    break;
                case "DeleteActInfo":
                    Datas = DeleteActInfo(pRequest);
                    break;
                case "DeleteInCLog":
                    Datas = DeleteInCLog(pRequest);
                    break;
                case "BindAccount":
                    Datas = BindAccount(pRequest);
                    break;
                case "SaveLoads":
                    Datas = SaveLoads(pRequest);
                    break;
                case "SaveShareLog":
                    Datas = SaveShareLog(pRequest);
                    break;
                case "SaveFrontPage":
                    Datas = SaveFrontPage(pRequest);
                    break;
                case "SaveFrontBanner":
                    Datas = SaveFrontBanner(pRequest);
                    break;
                case "DeleteFrontBanner":
                    Datas = DeleteFrontBanner(pRequest);
                    break;
                case "SaveFrontVideo":
                    Datas = SaveFrontVideo(pRequest);
                    break;
                case "DeleteFrontVideo":
                    Datas = DeleteFrontVideo(pRequest);
                    break;
                case "SaveWxAccount":
                    Datas = SaveWxAccount(pRequest);
                    break;
                case "SaveCardActInfo":
                    Datas = SaveCardActInfo(pRequest);
                    break;
                case "SaveShowActInfo":
                    Datas = SaveShowActInfo(pRequest);
                    break;
                case "DeleteActCardInfo":
                    Datas = DeleteActCardInfo(pRequest);
                    break;
                case "ReleaseCardHelp":
                    Datas = ReleaseCardHelp(pRequest);
                    break;
                case "HelpCard":
                    Datas = HelpCard(pRequest);
                    break;
                case "BuyActTemp":
                    Datas = BuyActTemp(pRequest);
                    break;
            }

            // Each handler returns object, so the response shape differs per behavior: a
            // DataTable, an anonymous object, a list or an id string, depending on the handler
            // chosen above.
            return new WxManageRD() { Datas = Datas };
        }

        /// <summary>
        /// 获取活动模板列表
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetActivityTemp(APIRequest<WxManageRP> pRequest)
        {
            // MicCode is passed to the DAO as sent, even when empty; unlike GetActivityList there
            // is no fallback code here.
            string MicCode = pRequest.Parameters.MicCode;
            // Only the first table of the returned DataSet is sent back; any further tables the
            // DAO returns are dropped.
            return new MicSchoolDAO(CurrentUserInfo).GetActivityTemp(MicCode).Tables[0];
        }

        /// <summary>
        /// 获取活动模板详情
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetActTempDetail(APIRequest<WxManageRP> pRequest)
        {
            // TempID is not checked here, so an empty or unknown id is left to the DAO query to
            // handle.
            string TempID = pRequest.Parameters.TempID;
            return new MicSchoolDAO(CurrentUserInfo).GetActTempDetail(TempID).Tables[0];
        }

        /// <summary>
        /// 获取活动列表
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetActivityList(APIRequest<WxManageRP> pRequest)
        {
            int pageIndex = pRequest.Parameters.PageIndex;
            int pageNum = pRequest.Parameters.PageNum;
            int start = 0;
            int end = 10;
            // Paging turns a 1-based page number into a start and end pair: pageIndex 3 with
            // pageNum 10 gives start 20 and end 30. The initial 0 and 10 are always overwritten,
            // so they are not defaults for missing input; pageIndex 0 with pageNum 10 gives -10
            // and 0.
            start = (pageIndex - 1) * pageNum;
            end = pageIndex * pageNum;
            string Condition = pRequest.Parameters.Condition;
            string strWhere = "";
            // The fragment begins with " and", so it is written to follow a condition the DAO
            // already has; with no Condition strWhere stays empty and no name filter is applied.
            if (!string.IsNullOrEmpty(Condition))
            {
                // One search term is matched against both ActName and ActTitle. Quotes are doubled
                // by EscapeSqlText, while % and _ in the term still act as LIKE wildcards.
                strWhere += $" and (t.ActName like '%{EscapeSqlText(Condition)}%' or t.ActTitle like '%{EscapeSqlText(Condition)}%')";
            }

            string MicCode = pRequest.Parameters.MicCode;
            if (string.IsNullOrEmpty(MicCode))
            {
                // An empty MicCode is replaced by this fixed code, so a caller that omits MicCode
                // gets that code's activities instead of an empty list.
                MicCode = "C0064";
            }
            DataSet ds = new MicSchoolDAO(CurrentUserInfo).GetActivityList(MicCode, strWhere, start, end);
            // Table 0 holds the page rows and table 1 a single cell with the total row count,
            // which is sent back as a string for the client's pager; an empty table 1 would throw
            // on Rows[0].
            return new
            {
                dt = ds.Tables[0],
                rcount = ds.Tables[1].Rows[0][0].ToString()
            };
        }

        /// <summary>
        /// 获取活动详情
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetActivityDetail(APIRequest<WxManageRP> pRequest)
        {
            string ActivityID = pRequest.Parameters.ActivityID;
            string ActCode = pRequest.Parameters.ActCode;
            // The DAO returns at least four tables: tables 0 and 1 are passed through unchanged,
            // while tables 2 and 3 are regrouped below into cards with their contents.
            DataSet ds = new MicSchoolDAO(CurrentUserInfo).GetActivityDetail(ActivityID, ActCode);
            DataTable dtCard = ds.Tables[2];
            DataTable dtCardContent = ds.Tables[3];

            List<object> list = new List<object>();
            object card = new object();
            List<object> cardContents = new List<object>();

            // One nested object is built per card row. Content rows are attached by matching their
            // CardsID to the card's TID, so content whose CardsID matches no card never reaches
            // listCard.
            foreach (DataRow dr in dtCard.Rows)
            {
                // A new list is created for each card; reusing the outer list would give every
                // card the contents of all cards before it.
                cardContents = new List<object>();
                // DataTable.Select compares CardsID with the card TID as a string literal, so both
                // columns must hold the same text form of the id.
                DataRow[] drs = dtCardContent.Select($" CardsID='{dr["TID"].ToString()}'");
                if (drs.Length > 0)
                {
                    foreach (DataRow drc in drs)
                    {
                        cardContents.Add(new
                        {
                            tid = drc["TID"].ToString(),
                            cardid = drc["CardsID"].ToString(),
                            content = drc["Content"].ToString(),
                            ctype = drc["CType"].ToString(),
                            sort = Convert.ToInt32(drc["sort"].ToString())
                        });
                    }
                }

                // The plain object created here is replaced on the next line; only the anonymous
                // card object is added to the list.
                card = new object();
                card = new
                {
                    tid = dr["TID"].ToString(),
                    actid = dr["ActID"].ToString(),
                    frontimgurl = dr["FrontImgUrl"].ToString(),
                    title = dr["Title"].ToString(),
                    content = dr["Content"].ToString(),
                    sort = Convert.ToInt32(dr["sort"].ToString()),
                    islock = dr["IsLock"].ToString(),
                    listContent = cardContents
                };
                list.Add(card);
            }


            // dt and dt1 are the raw first two tables, and listCard is the regrouped card tree, so
            // a client reads activity data and cards from different keys.
            return new
            {
                dt = ds.Tables[0],
                dt1 = ds.Tables[1],
                listCard = list
            };
        }

        /// <summary>
        /// 提取活动列表
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetReleaseActivity(APIRequest<WxManageRP> pRequest)
        {
            string MicCode = pRequest.Parameters.MicCode;
            if (string.IsNullOrEmpty(MicCode))
            {
                // Same fallback as GetActivityList: an empty MicCode is replaced by the fixed code
                // before the query runs.
                MicCode = "C0064";
            }
            return new MicSchoolDAO(CurrentUserInfo).GetReleaseActivity(MicCode).Tables[0];
        }


        /// <summary>
        /// 获取发布活动详情
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetReleaseActDetail(APIRequest<WxManageRP> pRequest)
        {
            string ActCode = pRequest.Parameters.ActCode;
            string ActID = pRequest.Parameters.ActivityID;
            int pageIndex = pRequest.Parameters.PageIndex;
            int pageNum = pRequest.Parameters.PageNum;
            int start = 0;
            int end = 10;
            // Same paging rule as GetActivityList, so pageIndex 2 with pageNum 5 gives start 5 and
            // end 10.
            start = (pageIndex - 1) * pageNum;
            end = pageIndex * pageNum;
            // This call returns five tables: activity data, tip images, cards, card contents and a
            // row carrying MinuNum, read below as tables 0 to 4.
            DataSet ds = new MicSchoolDAO(CurrentUserInfo).GetReleaseActDetail(ActID,ActCode,start,end);
            List<string> tips = new List<string>();
            // Table 1 is reduced to its ImgUrl values, giving lstips as a flat list of URLs in
            // table order.
            foreach (DataRow dr in ds.Tables[1].Rows)
            {
                tips.Add(dr["ImgUrl"].ToString());
            }

            DataTable dtCard = ds.Tables[2];
            DataTable dtCardContent = ds.Tables[3];
            DataTable dtShareCount = ds.Tables[4];
            int MinuNum = 0;
            // When table 4 has no row, MinuNum stays 0, which unlocks every card and reports
            // istime as "false".
            if (dtShareCount.Rows.Count > 0)
            {
                MinuNum = Convert.ToInt32(dtShareCount.Rows[0]["MinuNum"].ToString());
                // Negative values are clamped to 0, so -5 and 0 are treated the same below.
                MinuNum = MinuNum <= 0 ? 0 : MinuNum;
            }
            List<object> list = new List<object>();
            object card = new object();
            List<object> cardContents = new List<object>();
            // islock is reassigned from each card row before it is used, so the value from the
            // previous card never carries over.
            string islock = "false";
            foreach (DataRow dr in dtCard.Rows)
            {
                cardContents = new List<object>();
                // Same grouping rule as GetActivityDetail: each card gets a fresh content list
                // matched on CardsID.
                DataRow[] drs = dtCardContent.Select($" CardsID='{dr["TID"].ToString()}'");
                if (drs.Length > 0)
                {
                    foreach (DataRow drc in drs)
                    {
                        cardContents.Add(new
                        {
                            tid = drc["TID"].ToString(),
                            cardid = drc["CardsID"].ToString(),
                            content = drc["Content"].ToString(),
                            ctype = drc["CType"].ToString(),
                            sort = Convert.ToInt32(drc["sort"].ToString())
                        });
                    }
                }

                card = new object();
                islock = dr["IsLock"].ToString();
                // A card stored as "true" stays locked only while MinuNum is positive: MinuNum 0
                // turns it into "false", MinuNum 3 keeps "true". The test is exact, so any other
                // stored text, such as "True", is passed on unchanged; SaveCardActInfo lowercases
                // IsLock when saving.
                if (islock == "true")
                {
                    islock = MinuNum == 0 ? "false" : "true";
                }

                card = new
                {
                    tid = dr["TID"].ToString(),
                    actid = dr["ActID"].ToString(),
                    frontimgurl = dr["FrontImgUrl"].ToString(),
                    title = dr["Title"].ToString(),
                    content = dr["Content"].ToString(),
                    sort = Convert.ToInt32(dr["sort"].ToString()),
                    islock = islock,
                    listContent = cardContents
                };
                list.Add(card);
            }

            // istime uses the same MinuNum test as the lock rule, so istime "false" always comes
            // with every card unlocked.
            return new
            {
                dt = ds.Tables[0],
                istime = MinuNum == 0 ? "false" : "true",
                lstips = tips,
                listCard = list
            };
        }

        /// <summary>
        /// 获取活动日志
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetInActList(APIRequest<WxManageRP> pRequest)
        {
            string ActivityID = pRequest.Parameters.ActivityID;
            string OpenID = pRequest.Parameters.OpenID;
            string OrderBy = pRequest.Parameters.OrderBy;
            int pageIndex = pRequest.Parameters.PageIndex;
            int pageNum = pRequest.Parameters.PageNum;
            int start = 0;
            int end = 10;
            start = (pageIndex - 1) * pageNum;
            // Same paging rule: pageIndex 1 with pageNum 20 gives start 0 and end 20.
            end = pageIndex * pageNum;
            if (string.IsNullOrEmpty(OrderBy))
            {
                // An empty OrderBy defaults to newest first by CreateDateTime; a non-empty value
                // is handed to the DAO exactly as sent.
                OrderBy = " CreateDateTime desc";
            }
            string Condition = pRequest.Parameters.Condition;
            string strWhere = "";
            if (!string.IsNullOrEmpty(Condition))
            {
                // The search term is matched against the participant's WeName or SchoolName;
                // strWhere is assigned here rather than appended because it starts empty.
                strWhere = $" and (t.WeName like '%{EscapeSqlText(Condition)}%' or t.SchoolName like '%{EscapeSqlText(Condition)}%')";
            }
            // Three tables come back: log rows, image rows keyed by LogID, and a single cell with
            // the total log count.
            DataSet ds = new MicSchoolDAO(CurrentUserInfo).GetInActList(ActivityID, OpenID, OrderBy, strWhere, start, end);
            DataTable dt = ds.Tables[0];
            DataTable imgTable = ds.Tables[1];
            object entry = new object();
            List<object> list = new List<object>();
            List<object> lsImgs = new List<object>();
            // Each log gets its own image URL list, built by matching the log's TID to LogID in
            // the image table.
            foreach (DataRow dr in dt.Rows)
            {
                DataRow[] drs = imgTable.Select($" LogID='{dr["TID"].ToString()}'");
                // A new list per log keeps one log's images out of the next log's entry.
                lsImgs = new List<object>();
                foreach (DataRow drimgs in drs)
                {
                    lsImgs.Add(drimgs["ImgUrl"].ToString());
                }
                entry = new object();
                entry = new
                {
                    tid = dr["TID"].ToString(),
                    indate = dr["InDate"].ToString(),
                    openid = dr["OpenID"].ToString(),
                    wename = dr["WeName"].ToString(),
                    weimgurl = dr["WeImgUrl"].ToString(),
                    schoolname = dr["SchoolName"].ToString(),
                    lnum = dr["LNum"].ToString(),
                    islaud = dr["IsLaud"].ToString(),
                    laudDate = dr["LaudDate"].ToString(),
                    isMy = dr["IsMy"].ToString(),
                    intitle = dr["InTitle"].ToString(),
                    audioUrl = dr["AudioUrl"].ToString(),
                    videoUrl = dr["VideoUrl"].ToString(),
                    audioTime = dr["AudioTime"].ToString(),
                    listImgs = lsImgs
                };
                list.Add(entry);
            }
            // Here dt is the regrouped list of logs, not a DataTable as in GetActivityList, while
            // rcount still comes from the first cell of table 2.
            return new
            {
                dt = list,
                rcount = ds.Tables[2].Rows[0][0].ToString()
            };

        }

        /// <summary>
        /// 获取活动日志详情
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetInActDetail(APIRequest<WxManageRP> pRequest)
        {
            string LogID = pRequest.Parameters.LogID;
            string OpenID = pRequest.Parameters.OpenID;
            // Three tables are read by index: the log, its image rows and its laud rows, each
            // keyed by LogID.
            DataSet ds = new MicSchoolDAO(CurrentUserInfo).GetInActDetail(LogID, OpenID);
            DataTable dt = ds.Tables[0];
            DataTable imgTable = ds.Tables[1];
            DataTable laudTable = ds.Tables[2];

            object entry = new object();
            List<object> lsLaudName = new List<object>();
            List<object> lsImgs = new List<object>();
            // Only the first row of table 0 is used. With no rows the method returns a bare object
            // with no properties, which the client gets in place of an error.
            if (dt.Rows.Count > 0)
            {
                // Images and lauds are matched to the log's TID, turning both tables into lists of
                // strings: image URLs and the nicknames of users who lauded.
                DataRow[] drs = imgTable.Select($" LogID='{dt.Rows[0]["TID"].ToString()}'");
                lsImgs = new List<object>();
                foreach (DataRow drimg in drs)
                {
                    lsImgs.Add(drimg["ImgUrl"].ToString());
                }
                DataRow[] drsLaud = laudTable.Select($" LogID='{dt.Rows[0]["TID"].ToString()}'");
                lsLaudName = new List<object>();
                foreach (DataRow drl in drsLaud)
                {
                    lsLaudName.Add(drl["WeName"].ToString());
                }

                entry = new object();
                // The entry carries both the laud count and the nickname list, so the client can
                // show a total and names without another request.
                entry = new
                {
                    tid = dt.Rows[0]["TID"].ToString(),
                    wename = dt.Rows[0]["WeName"].ToString(),
                    weimgurl = dt.Rows[0]["WeImgUrl"].ToString(),
                    schoolname = dt.Rows[0]["SchoolName"].ToString(),
                    indate = dt.Rows[0]["InDate"].ToString(),
                    intitle = dt.Rows[0]["InTitle"].ToString(),
                    lnum = dt.Rows[0]["LNum"].ToString(),
                    islaud = dt.Rows[0]["IsLaud"].ToString(),
                    laudDate = dt.Rows[0]["LaudDate"].ToString(),
                    audioUrl = dt.Rows[0]["AudioUrl"].ToString(),
                    videoUrl = dt.Rows[0]["VideoUrl"].ToString(),
                    audioTime = dt.Rows[0]["AudioTime"].ToString(),
                    lstImgs = lsImgs,
                    lstLaudName = lsLaudName
                };
            }

            return entry;
        }

        /// <summary>
        /// 获取我的参加
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetMyInActLog(APIRequest<WxManageRP> pRequest)
        {
            string OpenID = pRequest.Parameters.OpenID;
            // Only OpenID is passed; there is no paging, so every log for that user comes back in
            // one list.
            DataSet ds = new MicSchoolDAO(CurrentUserInfo).GetMyInActLog(OpenID);
            DataTable dt = ds.Tables[0];
            DataTable imgTable = ds.Tables[1];
            DataTable laudTable = ds.Tables[2];
            object entry = new object();
            List<object> list = new List<object>();
            List<object> lsImgs = new List<object>();
            List<object> lsLaudName = new List<object>();
            foreach (DataRow dr in dt.Rows)
            {
                // Here the key column of table 0 is LogID, while GetInActList uses TID; the output
                // still names it tid so both shapes look the same to the client.
                DataRow[] drs = imgTable.Select($" LogID='{dr["LogID"].ToString()}'");
                lsImgs = new List<object>();
                foreach (DataRow drimg in drs)
                {
                    lsImgs.Add(drimg["ImgUrl"].ToString());
                }
                DataRow[] drsLaud = laudTable.Select($" LogID='{dr["LogID"].ToString()}'");
                lsLaudName = new List<object>();
                foreach (DataRow drl in drsLaud)
                {
                    lsLaudName.Add(drl["WeName"].ToString());
                }

                entry = new object();
                entry = new
                {
                    tid = dr["LogID"].ToString(),
                    personid = dr["PersonID"].ToString(),
                    actName = dr["ActName"].ToString(),
                    indate = dr["CreateDateTime"].ToString(),
                    wename = dr["WeName"].ToString(),
                    weimgurl = dr["WeImgUrl"].ToString(),
                    intitle = dr["InTitle"].ToString(),
                    audioUrl = dr["AudioUrl"].ToString(),
                    videoUrl = dr["VideoUrl"].ToString(),
                    audioTime = dr["AudioTime"].ToString(),
                    lnum = dr["LNum"].ToString(),
                    islaud = dr["IsLaud"].ToString(),
                    laudDate = dr["LaudDate"].ToString(),
                    lstImgs = lsImgs,
                    lstLaudName = lsLaudName
                };
                list.Add(entry);
            }

            // A plain list is returned with no count, unlike the paged list methods.
            return list;
        }

        /// <summary>
        /// 获取自己的信息
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetMyWxInfo(APIRequest<WxManageRP> pRequest)
        {
            // No request parameters are read; the DAO receives only CurrentUserInfo.
            return new MicSchoolDAO(CurrentUserInfo).GetMyWxInfo().Tables[0];
        }

        /// <summary>
        /// 获取我的报名列表
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetMyConsult(APIRequest<WxManageRP> pRequest)
        {
            int pageIndex = pRequest.Parameters.PageIndex;
            int pageNum = pRequest.Parameters.PageNum;
            int start = 0;
            int end = 10;
            start = (pageIndex - 1) * pageNum;
            // Same paging rule as the other list methods; there is no search filter for this list.
            end = pageIndex * pageNum;
            DataSet ds = new MicSchoolDAO(CurrentUserInfo).GetMyConsult(start, end);
            // Table 0 holds the page rows and table 1 the total count cell.
            return new
            {
                dt = ds.Tables[0],
                rcount = ds.Tables[1].Rows[0][0].ToString()
            };
        }


        /// <summary>
        /// 获取校区的扫码信息
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetSchoolQrInfo(APIRequest<WxManageRP> pRequest)
        {
            string MicCode = pRequest.Parameters.MicCode;
            // MicCode is passed as sent, with no fallback, and only table 0 is returned.
            return new MicSchoolDAO(CurrentUserInfo).GetSchoolQrInfo(MicCode).Tables[0];
        }

        /// <summary>
        /// 活动背景图
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetActBackImg(APIRequest<WxManageRP> pRequest)
        {
            string ActivityID = pRequest.Parameters.ActivityID;
            // ActivityID is passed unchecked; only the first table of the result is returned.
            return new MicSchoolDAO(CurrentUserInfo).GetActBackImg(ActivityID).Tables[0];
        }

        /// <summary>
        /// 获取分享信息
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetShareInfo(APIRequest<WxManageRP> pRequest)
        {
            string ShareNo = pRequest.Parameters.ShareNo;
            // ShareNo is the value SaveShareLog creates and returns, so a shared link can be
            // traced back to its share log row.
            return new MicSchoolDAO(CurrentUserInfo).GetShareInfo(ShareNo).Tables[0];
        }

        /// <summary>
        /// 获取首页页面详情
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetFrontPageDetail(APIRequest<WxManageRP> pRequest)
        {
            string MicCode = pRequest.Parameters.MicCode;
            MicSchoolDAO dao = new MicSchoolDAO(CurrentUserInfo);
            // The page row is looked up first to decide which DAO call supplies the three detail
            // tables below.
            DataTable dtFront = dao.GetFront(MicCode).Tables[0];

            DataSet ds = new DataSet();
            // When the school has no front page row, the DataSet comes from CreateFrontPageByModel
            // instead; both calls are read with the same layout of page row, banner rows and video
            // rows. Neither call is given a transaction here.
            if (dtFront.Rows.Count == 0)
            {
                ds = dao.CreateFrontPageByModel(MicCode);
            }
            else
            {
                ds = dao.GetFrontPageDetail(MicCode);
            }

            DataTable dt = ds.Tables[0];
            DataTable bannerTable = ds.Tables[1];
            DataTable videoTable = ds.Tables[2];

            object result = new object();
            // Without a page row, result stays a bare object and the banner and video tables are
            // ignored.
            if (dt.Rows.Count > 0)
            {
                object item = new object();
                List<object> lsBanner = new List<object>();
                // Each banner row becomes an anonymous object; islink and linkurl are copied as
                // text, so interpreting IsLink is left to the client.
                foreach (DataRow bannerRow in bannerTable.Rows)
                {
                    item = new object();
                    item = new
                    {
                        tid = bannerRow["TID"].ToString(),
                        bannertitle = bannerRow["BannerTitle"].ToString(),
                        bannersubtitle = bannerRow["BannerSubtitle"].ToString(),
                        bannerimgurl = bannerRow["BannerImgUrl"].ToString(),
                        islink = bannerRow["IsLink"].ToString(),
                        linkurl = bannerRow["LinkUrl"].ToString()
                    };
                    lsBanner.Add(item);
                }
                List<object> lsVideo = new List<object>();
                // item is reused as a holder while each video row is turned into its own object;
                // every object is added before item is reassigned.
                foreach (DataRow videoRow in videoTable.Rows)
                {
                    item = new object();
                    item = new
                    {
                        tid = videoRow["TID"].ToString(),
                        title = videoRow["Title"].ToString(),
                        videoname = videoRow["VideoName"].ToString(),
                        frontimgurl = videoRow["FrontImgUrl"].ToString(),
                        videourl = videoRow["VideoUrl"].ToString()
                    };
                    lsVideo.Add(item);
                }

                // Only TID, Remark and ClientName come from the page row; banners and videos are
                // attached as lists in table order.
                result = new
                {
                    TID = dt.Rows[0]["TID"].ToString(),
                    Remark = dt.Rows[0]["Remark"].ToString(),
                    ClientName = dt.Rows[0]["ClientName"].ToString(),
                    listBanner = lsBanner,
                    listVideo = lsVideo
                };
            }
            return result;
        }

        /// <summary>
        /// Returns the school's own front page table when it has rows, otherwise the table stored
        /// under the key "Model", so a school without settings sees that shared default.
        /// </summary>
        public object GetFrontPage(APIRequest<WxManageRP> pRequest)
        {
            string MicCode = pRequest.Parameters.MicCode;
            DataTable dt = new MicSchoolDAO(CurrentUserInfo).GetFront(MicCode).Tables[0];
            if (dt.Rows.Count > 0)
            {
                return dt;
            }
            // The fallback uses a second DAO instance and the same GetFront query, with "Model" in
            // place of MicCode.
            return new MicSchoolDAO(CurrentUserInfo).GetFront("Model").Tables[0];
        }

        public object GetFrontPageBanner(APIRequest<WxManageRP> pRequest)
        {
            string MicCode = pRequest.Parameters.MicCode;
            // Banners are read by MicCode, and only the first table is returned.
            return new MicSchoolDAO(CurrentUserInfo).GetFrontPageBanner(MicCode).Tables[0];
        }

        public object GetFrontPageVideo(APIRequest<WxManageRP> pRequest)
        {
            string MicCode = pRequest.Parameters.MicCode;
            string VType = pRequest.Parameters.VType;
            // The DAO receives only MicCode, and only the first table of its result is returned.
            return new MicSchoolDAO(CurrentUserInfo).GetFrontPageVideo(MicCode).Tables[0];
        }

        public object GetFrontPageCourse(APIRequest<WxManageRP> pRequest)
        {
            string MicCode = pRequest.Parameters.MicCode;
            // Courses are read by MicCode; only table 0 is returned.
            return new MicSchoolDAO(CurrentUserInfo).GetFrontPageCourse(MicCode).Tables[0];
        }

        /// <summary>
        /// 获取粉丝列表
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetWeChatPersonList(APIRequest<WxManageRP> pRequest)
        {
            string MicCode = pRequest.Parameters.MicCode;
            int pageIndex = pRequest.Parameters.PageIndex;
            int pageNum = pRequest.Parameters.PageNum;
            int start = 0;
            int end = 10;
            start = (pageIndex - 1) * pageNum;
            // Same paging rule as the other list methods.
            end = pageIndex * pageNum;
            string Condition = pRequest.Parameters.Condition;
            string strWhere = "";
            // An empty MicCode adds no school filter here, so all schools' followers match, unlike
            // GetActivityList, which substitutes a fixed code.
            if (!string.IsNullOrEmpty(MicCode))
            {
                strWhere = $" and a.MicCode = '{EscapeSqlText(MicCode)}'";
            }
            if (!string.IsNullOrEmpty(Condition))
            {
                // The search term is appended with +=, so it combines with the MicCode filter; it
                // matches nickname or phone number.
                strWhere += $" and (a.WeName like '%{EscapeSqlText(Condition)}%' or a.PhoneNo like '%{EscapeSqlText(Condition)}%')";
            }
            DataSet ds = new WxManageDAO(CurrentUserInfo).GetWeChatPersonList(strWhere,start,end);
            // Table 0 holds the page rows and table 1 the total count cell.
            return new
            {
                dt = ds.Tables[0],
                rcount = ds.Tables[1].Rows[0][0].ToString()
            };
        }

        /// <summary>
        /// 获取抽卡助力列表
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetActHelpList(APIRequest<WxManageRP> pRequest)
        {
            string PersonID = pRequest.Parameters.PersonID;
            string ActivityID = pRequest.Parameters.ActivityID;
            // Table 0 lists the people who helped this person on this activity, and table 1
            // carries the activity's MinuNum and UnLockNum.
            DataSet ds = new WxManageDAO(CurrentUserInfo).GetActHelpList(PersonID, ActivityID);
            DataTable dtHelpInfo = ds.Tables[0];
            DataTable dtActInfo = ds.Tables[1];
            int MinuNum = 0;
            int UnLockNum = 0;
            // Without an activity row both counters stay 0, so the helper list comes back empty
            // and MinuNum 0.
            if (dtActInfo.Rows.Count > 0)
            {
                MinuNum = Convert.ToInt32(dtActInfo.Rows[0]["MinuNum"].ToString());
                // Negative MinuNum is clamped to 0, as in GetReleaseActDetail.
                MinuNum = MinuNum <= 0 ? 0 : MinuNum;
                UnLockNum = Convert.ToInt32(dtActInfo.Rows[0]["UnLockNum"].ToString());
            }
            List<object> list = new List<object>();
            object helper = new object();
            // Builds exactly UnLockNum slots, filling them from helper rows in table order and
            // padding with blank entries. UnLockNum 3 with 2 helpers gives two named slots and one
            // with empty strings; 5 helpers with UnLockNum 3 shows only the first three. A
            // negative UnLockNum yields no slots.
            for (int i = 0; i < UnLockNum; i++)
            {
                helper = new object();
                if (dtHelpInfo.Rows.Count >= i + 1)
                {
                    helper = new
                    {
                        wename = dtHelpInfo.Rows[i]["WeName"].ToString(),
                        weimgurl = dtHelpInfo.Rows[i]["WeImgUrl"].ToString()
                    };
                }
                else
                {
                    helper = new { wename = "", weimgurl = "" };
                }
                list.Add(helper);
            }

            // MinuNum is sent alongside the list so the client can tell whether the unlock
            // countdown is still running.
            return new { list = list, MinuNum = MinuNum };
        }

        /// <summary>
        /// 获取活动模板
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetActTempList(APIRequest<WxManageRP> pRequest)
        {
            string ActType = pRequest.Parameters.ActType;
            string Condition = pRequest.Parameters.Condition;
            string strWhere = "";
            // "-1" counts as no filter for ActType, the same as an empty value, so a client can
            // send -1 for "all types".
            if (!string.IsNullOrEmpty(ActType)&&ActType!="-1")
            {
                strWhere += $" and ActType='{EscapeSqlText(ActType)}'";
            }

            // The search term matches ShareTitle or ActName, and "-1" again means no filter.
            if (!string.IsNullOrEmpty(Condition) && Condition != "-1")
            {
                strWhere += $" and (ShareTitle like '%{EscapeSqlText(Condition)}%' or ActName like '%{EscapeSqlText(Condition)}%')";
            }
            // There is no paging here; the whole matching template table is returned inside the
            // list key.
            DataTable dt = new WxManageDAO(CurrentUserInfo).GetActTempList(strWhere).Tables[0];

            return new
            {
                list = dt
            };
        }

        /// <summary>
        /// 报名人数统计
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetInActReport(APIRequest<WxManageRP> pRequest)
        {
            string Condition = pRequest.Parameters.Condition;
            int pageIndex = pRequest.Parameters.PageIndex;
            int pageNum = pRequest.Parameters.PageNum;
            int start = 0;
            int end = 10;
            start = (pageIndex - 1) * pageNum;
            // Same paging rule; the search below matches activity name only, with "-1" treated as
            // no filter.
            end = pageIndex * pageNum;
            string strWhere = "";

            if (!string.IsNullOrEmpty(Condition) && Condition != "-1")
            {
                strWhere = $" and (ActName like '%{EscapeSqlText(Condition)}%')";
            }

            DataSet ds = new WxManageDAO(CurrentUserInfo).GetInActReport(strWhere, start, end);
            // This DAO's table order differs from the other list methods: table 1 holds the totals
            // and table 2 the count cell.
            return new
            {
                dt = ds.Tables[0],
                rcount = ds.Tables[2].Rows[0][0].ToString(),
                dtTotle = ds.Tables[1]
            };

        }

        /// <summary>
        /// 报名人数统计-详情
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetInActReportDetail(APIRequest<WxManageRP> pRequest)
        {
            string ActivityID = pRequest.Parameters.ActivityID;
            string Condition = pRequest.Parameters.Condition;
            int pageIndex = pRequest.Parameters.PageIndex;
            int pageNum = pRequest.Parameters.PageNum;
            string strWhere = "";

            if (!string.IsNullOrEmpty(Condition) && Condition != "-1")
            {
                // The search term matches phone number or nickname of the people who signed up,
                // with "-1" as no filter.
                strWhere = $" and (PhoneNo like '%{EscapeSqlText(Condition)}%' or WeName like '%{EscapeSqlText(Condition)}%')";
            }

            // The DAO call takes no start or end, so the full detail set for the activity comes
            // back, together with a totals table.
            DataSet ds = new WxManageDAO(CurrentUserInfo).GetInActReportDetail(ActivityID, strWhere);
            return new
            {
                dt = ds.Tables[0],
                dtTotle = ds.Tables[1]
            };

        }

        /// <summary>
        /// 购课记录
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetOrderOnLineList(APIRequest<WxManageRP> pRequest)
        {
            string MicCode = pRequest.Parameters.MicCode;
            string Condition = pRequest.Parameters.Condition;
            int pageIndex = pRequest.Parameters.PageIndex;
            int pageNum = pRequest.Parameters.PageNum;
            int start = 0;
            int end = 10;
            start = (pageIndex - 1) * pageNum;
            end = pageIndex * pageNum;
            string strWhere = "";

            if (!string.IsNullOrEmpty(Condition) && Condition != "-1")
            {
                // The search term matches phone number or student name; MicCode is passed to the
                // DAO separately instead of being placed into strWhere.
                strWhere = $" and (PhoneNo like '%{EscapeSqlText(Condition)}%' or StudentName like '%{EscapeSqlText(Condition)}%')";
            }

            DataSet ds = new WxManageDAO(CurrentUserInfo).GetOrderOnLineList(strWhere,MicCode,start,end);
            // dtMain holds the page rows, iCount the total count as a string, and dtFooter a third
            // table for the list footer.
            return new
            {
                dtMain = ds.Tables[0],
                iCount = ds.Tables[1].Rows[0][0].ToString(),
                dtFooter = ds.Tables[2]
            };

        }
        #endregion

        #region 以下是增删改操作
        /// <summary>
        /// 保存活动
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object SaveActInfo(APIRequest<WxManageRP> pRequest)
        {
            // SaveData carries the whole activity form: core fields, banner image URLs and content
            // rows.
            SaveData sData = pRequest.Parameters.SaveData;
            string result = "";
            string CardID = "";
            // The card lookup runs before the transaction opens and outside it. For an existing
            // activity the first card row returned becomes the owner of every content row written
            // below; for a new activity the lookup still runs with the empty id.
            var dt = new WxManageDAO(CurrentUserInfo).GetCardsByActID(sData.ActivityID).Tables[0];
            if (dt.Rows.Count > 0)
            {
                CardID = dt.Rows[0]["TID"].ToString();
            }
            // One transaction covers every write in this method; the using block disposes the
            // connection when the method leaves, and each DAO write below receives tran so they
            // commit or roll back together.
            IDbTransaction tran = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (tran.Connection)
            {
                try
                {
                    MS13_WeChart_ActivityDAO dao = new MS13_WeChart_ActivityDAO(CurrentUserInfo);
                    MS13_WeChart_ActivityInfo entity = new MS13_WeChart_ActivityInfo();
                    // A non-empty ActivityID selects the update path for that row. A malformed id
                    // makes Guid.Parse throw FormatException, which is not an OperationExpection
                    // and so is not turned into APIException here.
                    if (!string.IsNullOrEmpty(sData.ActivityID))
                    {
                        entity.TID = Guid.Parse(sData.ActivityID);
                    }
                    else
                    {
                        entity.TID = Guid.NewGuid();
                    }
                    // The id is fixed before any write so that image, card and content rows can
                    // reference it, and it is the value returned to the caller.
                    result = entity.TID.ToString();
                    entity.ActName = sData.ActName;
                    entity.ActTitle = sData.ActTitle;
                    // Empty dates are stored as null; other text is parsed by Convert.ToDateTime
                    // with the current culture, and unparseable text throws.
                    entity.BeginDate = string.IsNullOrEmpty(sData.BeginDate)
                        ? (DateTime?) null
                        : Convert.ToDateTime(sData.BeginDate);
                    entity.EndDate = string.IsNullOrEmpty(sData.EndDate)
                        ? (DateTime?) null
                        : Convert.ToDateTime(sData.EndDate);
                    // An empty AudioTime is stored as "0" rather than null.
                    if (!string.IsNullOrEmpty(sData.AudioTime))
                    {
                        entity.AudioTime = sData.AudioTime;
                    }
                    else
                    {
                        entity.AudioTime = "0";
                    }

                    entity.ImgUrl = sData.BannerImgUrl;
                    entity.Content = sData.Content;
                    entity.AudioUrl = sData.AudioUrl;
                    entity.VideoUrl = sData.VideoUrl;
                    entity.OrgActivityID = sData.TempActivityID;
                    entity.ActivityUrl = sData.ActivityUrl;
                    entity.MicCode = sData.MicCode;
                    // ActType "common" marks activities saved here; SaveCardActInfo writes "card"
                    // and SaveShowActInfo writes "show".
                    entity.ActType = "common";
                    entity.ActBackImgUrl = sData.ActBackImgUrl;
                    entity.ShareImgUrl = sData.ShareImgUrl;
                    entity.ShareTitle = sData.ShareTitle;
                    entity.ActIntroduce = sData.ActIntroduce;
                    // IsRelease is set to 0 on both create and update paths; ReleaseAct is the
                    // handler that sets it to another value.
                    entity.IsRelease = 0;
                    entity.UnLockNum = 0;
                    entity.IsTemp = sData.IsTemp;
                    entity.TempQrCode = sData.TempQrCode;
                    entity.ActTipsImgUrl = sData.ActTipsImgUrl;
                    //新增轮播图

                    if (sData.ImgUrl != null && sData.ImgUrl.Count > 0)
                    {
                        new WxManageDAO(CurrentUserInfo).DeleteActImgs(result, tran);
                        TS13_WeChart_Activity_ImgsDAO daoImg = new TS13_WeChart_Activity_ImgsDAO(CurrentUserInfo);
                        TS13_WeChart_Activity_ImgsInfo entityImg = new TS13_WeChart_Activity_ImgsInfo();
                        foreach (var imgUrl in sData.ImgUrl)
                        {
                            entityImg = new TS13_WeChart_Activity_ImgsInfo();
                            entityImg.TID = Guid.NewGuid();
                            entityImg.MicCode = entity.MicCode;
                            entityImg.ActID = result;
                            entityImg.ImgUrl = imgUrl;
                            daoImg.Create(entityImg, tran);
                        }
                    }

                    //插入抽卡配置
                    if (string.IsNullOrEmpty(sData.ActivityID))
                    {
                        TS13_04_WeChart_Activity_CardsDAO daoCards = new TS13_04_WeChart_Activity_CardsDAO(CurrentUserInfo);
                        TS13_04_WeChart_Activity_CardsInfo entityCards = new TS13_04_WeChart_Activity_CardsInfo();
                        entityCards.TID = Guid.NewGuid();
                        entityCards.sort = 1;
                        entityCards.ActID = result;
                        entityCards.IsLock = "false";
                        daoCards.Create(entityCards, tran);
                        CardID = entityCards.TID.ToString();
                    }

                    // Content follows the same rule as images: all content of the activity is
                    // cleared and rebuilt only when a non-empty list is sent.
                    if (sData.ListContent != null && sData.ListContent.Count > 0)
                    {
                        new WxManageDAO(CurrentUserInfo).DeleteActContent(result, tran);
                        TS13_03_WeChart_Activity_ContentDAO daoC = new TS13_03_WeChart_Activity_ContentDAO(CurrentUserInfo);
                        TS13_03_WeChart_Activity_ContentInfo entityC = new TS13_03_WeChart_Activity_ContentInfo();
                        foreach (var content in sData.ListContent)
                        {
                            entityC = new TS13_03_WeChart_Activity_ContentInfo();
                            entityC.TID = Guid.NewGuid();
                            entityC.ActID = result;
                            entityC.Content = content.Content;
                            entityC.CType = content.CType;
                            entityC.sort = content.sort;
                            // CardID is still empty only for an existing activity that has no card
                            // rows; its content rows are then saved without a CardsID.
                            if (CardID != "")
                            {
                                entityC.CardsID = CardID;
                            }
                            daoC.Create(entityC, tran);
                        }
                    }
                    // The activity row itself is written last, after its images, card and
                    // contents, all inside the same transaction.
                    if (string.IsNullOrEmpty(sData.ActivityID))
                    {
                        // ActCode is assigned only on create and is built from the current time,
                        // so an update never changes an existing code.
                        entity.ActCode = DateTime.Now.ToString("yyyyMMddhhmmssfff");
                        dao.Create(entity, tran);
                    }
                    else
                    {
                        // UpdateNotNull is given the whole entity, including the fields this
                        // method set to fixed values such as ActType and IsRelease.
                        dao.UpdateNotNull(entity, tran);
                    }

                    // Commit runs only after every write above has succeeded.
                    tran.Commit();
                }
                catch (BLL.Common.OperationExpection ex)
                {
                    // Only OperationExpection is caught. The transaction is rolled back while the
                    // connection is still open, and the error is rethrown as APIException with the
                    // same code and message. Other exception types skip this block and leave
                    // through the finally block.
                    if (tran.Connection != null && tran.Connection.State == ConnectionState.Open)
                    {
                        tran.Rollback();
                        tran.Dispose();
                    }
                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    // The finally block disposes the transaction on every path, after a commit as
                    // well as after the catch block has already disposed it.
                    tran.Dispose();
                }
            }

            return result;
        }

        /// <summary>
        /// 发布活动
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object ReleaseAct(APIRequest<WxManageRP> pRequest)
        {
            string ActivityID = pRequest.Parameters.ActivityID;
            // IsRelease is stored as sent, with no range check in this method.
            int IsRelease = pRequest.Parameters.IsRelease;

            string result = ActivityID;

            IDbTransaction tran = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (tran.Connection)
            {
                try
                {
                    MS13_WeChart_ActivityDAO dao = new MS13_WeChart_ActivityDAO(CurrentUserInfo);
                    MS13_WeChart_ActivityInfo entity = new MS13_WeChart_ActivityInfo();
                    // An empty ActivityID writes nothing, but the empty transaction is still
                    // committed and the empty id is returned.
                    if (!string.IsNullOrEmpty(ActivityID))
                    {
                        entity.TID = Guid.Parse(ActivityID);
                        entity.IsRelease = IsRelease;
                        // The releasing person is taken from CurrentUserInfo, the caller, not from
                        // the request parameters.
                        entity.ReleasePersonID = CurrentUserInfo.PersonID;
                        // Only TID, IsRelease and ReleasePersonID are set on this entity before
                        // UpdateNotNull is called.
                        dao.UpdateNotNull(entity, tran);
                    }

                    tran.Commit();
                }
                catch (BLL.Common.OperationExpection ex)
                {
                    if (tran.Connection != null && tran.Connection.State == ConnectionState.Open)
                    {
                        tran.Rollback();
                        tran.Dispose();
                    }
                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    tran.Dispose();
                }
            }

            return result;
        }

        /// <summary>
        /// 保存活动
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object SaveCardActInfo(APIRequest<WxManageRP> pRequest)
        {
            // SaveCardData is a separate payload from SaveData and carries a list of cards, each
            // with its own content list.
            SaveCardData sData = pRequest.Parameters.SaveCardData;
            string result = "";
            IDbTransaction tran = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (tran.Connection)
            {
                try
                {
                    MS13_WeChart_ActivityDAO dao = new MS13_WeChart_ActivityDAO(CurrentUserInfo);
                    MS13_WeChart_ActivityInfo entity = new MS13_WeChart_ActivityInfo();
                    if (!string.IsNullOrEmpty(sData.ActivityID))
                    {
                        entity.TID = Guid.Parse(sData.ActivityID);
                    }
                    else
                    {
                        entity.TID = Guid.NewGuid();
                    }
                    // As in SaveActInfo, the id is fixed before any write and is returned to the
                    // caller.
                    result = entity.TID.ToString();
                    entity.ActName = sData.ActName;
                    entity.ActTitle = sData.ActTitle;
                    entity.BeginDate = string.IsNullOrEmpty(sData.BeginDate)
                        ? (DateTime?)null
                        : Convert.ToDateTime(sData.BeginDate);
                    entity.EndDate = string.IsNullOrEmpty(sData.EndDate)
                        ? (DateTime?)null
                        : Convert.ToDateTime(sData.EndDate);
                    if (!string.IsNullOrEmpty(sData.AudioTime))
                    {
                        entity.AudioTime = sData.AudioTime;
                    }
                    else
                    {
                        entity.AudioTime = "0";
                    }

                    entity.ImgUrl = sData.BannerImgUrl;
                    entity.AudioUrl = sData.AudioUrl;
                    entity.VideoUrl = sData.VideoUrl;
                    entity.OrgActivityID = sData.TempActivityID;
                    entity.ActivityUrl = sData.ActivityUrl;
                    entity.MicCode = sData.MicCode;
                    // ActType "card"; unlike SaveActInfo, no activity-level Content is copied, and
                    // UnLockNum comes from the payload, which GetActHelpList later uses as its
                    // slot count.
                    entity.ActType = "card";
                    entity.ActBackImgUrl = sData.ActBackImgUrl;
                    entity.ShareImgUrl = sData.ShareImgUrl;
                    entity.ShareTitle = sData.ShareTitle;
                    entity.ActIntroduce = sData.ActIntroduce;
                    entity.IsRelease = 0;
                    entity.UnLockNum = sData.UnLockNum;
                    entity.IsTemp = sData.IsTemp;
                    entity.TempQrCode = sData.TempQrCode;
                    entity.ActTipsImgUrl = sData.ActTipsImgUrl;

                    // Only a new template activity, with IsTemp 1 and no ActivityID, gets a
                    // product created through SyncCreateColagoProductInfo in the same transaction;
                    // the returned id is stored in LinkProductID. Editing such an activity later
                    // creates no second product.
                    if (sData.IsTemp == 1 && string.IsNullOrEmpty(sData.ActivityID))
                    {
                        string ProductName = entity.ActName;
                        string ProductID = new WxManageDAO(CurrentUserInfo).SyncCreateColagoProductInfo(ProductName, tran);
                        entity.LinkProductID = ProductID;
                    }
                    // Unlike SaveActInfo, the activity row is written before its cards here.
                    if (string.IsNullOrEmpty(sData.ActivityID))
                    {
                        entity.ActCode = DateTime.Now.ToString("yyyyMMddhhmmssfff");
                        dao.Create(entity, tran);
                    }
                    else
                    {
                        dao.UpdateNotNull(entity, tran);
                    }


                    // Cards are processed only when the list is non-empty. Cards missing from the
                    // list are not deleted here; DeleteActCardInfo removes a card on its own.
                    if (sData.ListCard != null && sData.ListCard.Count > 0)
                    {
                        TS13_04_WeChart_Activity_CardsDAO daoC = new TS13_04_WeChart_Activity_CardsDAO(CurrentUserInfo);
                        TS13_04_WeChart_Activity_CardsInfo entityC = new TS13_04_WeChart_Activity_CardsInfo();

                        TS13_03_WeChart_Activity_ContentDAO daoCC = new TS13_03_WeChart_Activity_ContentDAO(CurrentUserInfo);
                        TS13_03_WeChart_Activity_ContentInfo entityCC = new TS13_03_WeChart_Activity_ContentInfo();

                        foreach (var card in sData.ListCard)
                        {
                            entityC = new TS13_04_WeChart_Activity_CardsInfo();
                            // A card with CardsID is updated under that id; a card without one is
                            // inserted under a new id.
                            if (!string.IsNullOrEmpty(card.CardsID))
                            {
                                entityC.TID = Guid.Parse(card.CardsID);
                            }
                            else
                            {
                                entityC.TID = Guid.NewGuid();
                            }
                            entityC.ActID = result;
                            entityC.FrontImgUrl = card.FrontImgUrl;
                            entityC.Title = card.Title;
                            entityC.sort = card.sort;
                            entityC.Content = card.Content;
                            // IsLock is lowercased, so "True" is stored as "true" and matches the
                            // exact comparison in GetReleaseActDetail; a null IsLock would throw
                            // NullReferenceException here.
                            entityC.IsLock = card.IsLock.ToLower();

                            if (!string.IsNullOrEmpty(card.CardsID))
                            {
                                daoC.UpdateNotNull(entityC, tran);
                            }
                            else
                            {
                                daoC.Create(entityC, tran);
                            }

                            // After each card is saved, all its content rows are cleared by card
                            // id and then rebuilt, so a card sent with an empty or null
                            // ListContent ends up with no content.
                            new WxManageDAO(CurrentUserInfo).DeleteActContentByCardID(entityC.TID.ToString(), tran);

                            if (card.ListContent != null && card.ListContent.Count > 0)
                            {
                                entityCC = new TS13_03_WeChart_Activity_ContentInfo();
                                foreach (var content in card.ListContent)
                                {
                                    entityCC = new TS13_03_WeChart_Activity_ContentInfo();
                                    entityCC.TID = Guid.NewGuid();
                                    entityCC.ActID = result;
                                    entityCC.Content = content.Content;
                                    entityCC.CType = content.CType;
                                    entityCC.sort = content.sort;
                                    // Each content row is tied to its card by the card's TID,
                                    // whether that id was sent or newly generated above.
                                    entityCC.CardsID = entityC.TID.ToString();
                                    daoCC.Create(entityCC, tran);
                                }
                            }
                        }
                    }
                    tran.Commit();
                }
                catch (BLL.Common.OperationExpection ex)
                {
                    if (tran.Connection != null && tran.Connection.State == ConnectionState.Open)
                    {
                        tran.Rollback();
                        tran.Dispose();
                    }
                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    tran.Dispose();
                }
            }

            return result;
        }

        /// <summary>
        /// 保存活动
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object SaveShowActInfo(APIRequest<WxManageRP> pRequest)
        {
            // Follows the same steps as SaveActInfo: card lookup before the transaction, image and
            // content replacement when lists are sent, a default card for new activities, and the
            // activity row written last.
            SaveData sData = pRequest.Parameters.SaveData;
            string result = "";
            string CardID = "";
            var dt = new WxManageDAO(CurrentUserInfo).GetCardsByActID(sData.ActivityID).Tables[0];
            if (dt.Rows.Count > 0)
            {
                CardID = dt.Rows[0]["TID"].ToString();
            }
            IDbTransaction tran = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (tran.Connection)
            {
                try
                {
                    MS13_WeChart_ActivityDAO dao = new MS13_WeChart_ActivityDAO(CurrentUserInfo);
                    MS13_WeChart_ActivityInfo entity = new MS13_WeChart_ActivityInfo();
                    if (!string.IsNullOrEmpty(sData.ActivityID))
                    {
                        entity.TID = Guid.Parse(sData.ActivityID);
                    }
                    else
                    {
                        entity.TID = Guid.NewGuid();
                    }
                    result = entity.TID.ToString();
                    entity.ActName = sData.ActName;
                    entity.ActTitle = sData.ActTitle;
                    entity.BeginDate = string.IsNullOrEmpty(sData.BeginDate)
                        ? (DateTime?)null
                        : Convert.ToDateTime(sData.BeginDate);
                    entity.EndDate = string.IsNullOrEmpty(sData.EndDate)
                        ? (DateTime?)null
                        : Convert.ToDateTime(sData.EndDate);
                    if (!string.IsNullOrEmpty(sData.AudioTime))
                    {
                        entity.AudioTime = sData.AudioTime;
                    }
                    else
                    {
                        entity.AudioTime = "0";
                    }

                    entity.ImgUrl = sData.BannerImgUrl;
                    entity.Content = sData.Content;
                    entity.AudioUrl = sData.AudioUrl;
                    entity.VideoUrl = sData.VideoUrl;
                    entity.OrgActivityID = sData.TempActivityID;
                    entity.ActivityUrl = sData.ActivityUrl;
                    entity.MicCode = sData.MicCode;
                    // The only stored difference from SaveActInfo is this ActType value, "show".
                    entity.ActType = "show";
                    entity.ActBackImgUrl = sData.ActBackImgUrl;
                    entity.ShareImgUrl = sData.ShareImgUrl;
                    entity.ShareTitle = sData.ShareTitle;
                    entity.ActIntroduce = sData.ActIntroduce;
                    entity.IsRelease = 0;
                    entity.UnLockNum = 0;
                    entity.IsTemp = sData.IsTemp;
                    entity.TempQrCode = sData.TempQrCode;
                    entity.ActTipsImgUrl = sData.ActTipsImgUrl;
                    //新增轮播图

                    if (sData.ImgUrl != null && sData.ImgUrl.Count > 0)
                    {
                        new WxManageDAO(CurrentUserInfo).DeleteActImgs(result, tran);
                        TS13_WeChart_Activity_ImgsDAO daoImg = new TS13_WeChart_Activity_ImgsDAO(CurrentUserInfo);
                        TS13_WeChart_Activity_ImgsInfo entityImg = new TS13_WeChart_Activity_ImgsInfo();
                        foreach (var imgUrl in sData.ImgUrl)
                        {
                            entityImg = new TS13_WeChart_Activity_ImgsInfo();
                            entityImg.TID = Guid.NewGuid();
                            entityImg.MicCode = entity.MicCode;
                            entityImg.ActID = result;
                            entityImg.ImgUrl = imgUrl;
                            daoImg.Create(entityImg, tran);
                        }
                    }

                    //插入抽卡配置
                    if (string.IsNullOrEmpty(sData.ActivityID))
                    {
                        TS13_04_WeChart_Activity_CardsDAO daoCards = new TS13_04_WeChart_Activity_CardsDAO(CurrentUserInfo);
                        TS13_04_WeChart_Activity_CardsInfo entityCards = new TS13_04_WeChart_Activity_CardsInfo();
                        entityCards.TID = Guid.NewGuid();
                        entityCards.sort = 1;
                        entityCards.ActID = result;
                        entityCards.IsLock = "false";
                        daoCards.Create(entityCards, tran);
                        CardID = entityCards.TID.ToString();
                    }

                    if (sData.ListContent != null && sData.ListContent.Count > 0)
                    {
                        new WxManageDAO(CurrentUserInfo).DeleteActContent(result, tran);
                        TS13_03_WeChart_Activity_ContentDAO daoC = new TS13_03_WeChart_Activity_ContentDAO(CurrentUserInfo);
                        TS13_03_WeChart_Activity_ContentInfo entityC = new TS13_03_WeChart_Activity_ContentInfo();
                        foreach (var content in sData.ListContent)
                        {
                            entityC = new TS13_03_WeChart_Activity_ContentInfo();
                            entityC.TID = Guid.NewGuid();
                            entityC.ActID = result;
                            entityC.Content = content.Content;
                            entityC.CType = content.CType;
                            entityC.sort = content.sort;
                            if (CardID != "")
                            {
                                entityC.CardsID = CardID;
                            }
                            daoC.Create(entityC, tran);
                        }
                    }
                    if (string.IsNullOrEmpty(sData.ActivityID))
                    {
                        entity.ActCode = DateTime.Now.ToString("yyyyMMddhhmmssfff");
                        dao.Create(entity, tran);
                    }
                    else
                    {
                        dao.UpdateNotNull(entity, tran);
                    }

                    tran.Commit();
                }
                catch (BLL.Common.OperationExpection ex)
                {
                    if (tran.Connection != null && tran.Connection.State == ConnectionState.Open)
                    {
                        tran.Rollback();
                        tran.Dispose();
                    }
                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    tran.Dispose();
                }
            }

            return result;
        }

        /// <summary>
        /// 模板生成活动
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object SaveActByTemp(APIRequest<WxManageRP> pRequest)
        {
            string TempID = pRequest.Parameters.TempID;
            string MicCode = pRequest.Parameters.MicCode;

            string result = "";
            IDbTransaction tran = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (tran.Connection)
            {
                try
                {
                    // Both TempID and MicCode are required; if either is empty nothing is written,
                    // the empty transaction is committed and an empty string is returned.
                    if (!string.IsNullOrEmpty(TempID) && !string.IsNullOrEmpty(MicCode))
                    {
                        // The new activity id is generated here and passed to the DAO, so the
                        // caller gets the id of the activity built from the template.
                        result = Guid.NewGuid().ToString();
                        new WxManageDAO(CurrentUserInfo).SaveActByTemp(result, TempID, MicCode, tran);
                    }

                    tran.Commit();
                }
                catch (BLL.Common.OperationExpection ex)
                {
                    if (tran.Connection != null && tran.Connection.State == ConnectionState.Open)
                    {
                        tran.Rollback();
                        tran.Dispose();
                    }
                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    tran.Dispose();
                }
            }

            return result;
        }

        /// <summary>
        /// 删除活动
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object DeleteActInfo(APIRequest<WxManageRP> pRequest)
        {
            string ActivityID = pRequest.Parameters.ActivityID;

            string result = "";

            IDbTransaction tran = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (tran.Connection)
            {
                try
                {
                    MS13_WeChart_ActivityDAO dao = new MS13_WeChart_ActivityDAO(CurrentUserInfo);
                    MS13_WeChart_ActivityInfo entity = new MS13_WeChart_ActivityInfo();
                    // With an id, the activity row and then all its image rows are deleted in one
                    // transaction; an empty id writes nothing.
                    if (!string.IsNullOrEmpty(ActivityID))
                    {
                        entity.TID = Guid.Parse(ActivityID);
                        dao.Delete(entity, tran);
                        new WxManageDAO(CurrentUserInfo).DeleteActImgs(entity.TID.ToString(), tran);
                    }

                    tran.Commit();
                }
                catch (BLL.Common.OperationExpection ex)
                {
                    if (tran.Connection != null && tran.Connection.State == ConnectionState.Open)
                    {
                        tran.Rollback();
                        tran.Dispose();
                    }
                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    tran.Dispose();
                }
            }

            // result is never reassigned, so the caller always receives an empty string whether or
            // not anything was deleted.
            return result;
        }

        /// <summary>
        /// 删除活动卡片
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object DeleteActCardInfo(APIRequest<WxManageRP> pRequest)
        {
            string CardID = pRequest.Parameters.CardID;

            string result = "";

            IDbTransaction tran = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (tran.Connection)
            {
                try
                {
                    TS13_04_WeChart_Activity_CardsDAO dao = new TS13_04_WeChart_Activity_CardsDAO(CurrentUserInfo);
                    TS13_04_WeChart_Activity_CardsInfo entity = new TS13_04_WeChart_Activity_CardsInfo();
                    if (!string.IsNullOrEmpty(CardID))
                    {
                        entity.TID = Guid.Parse(CardID);
                        // The card row is deleted first and then its content rows through
                        // DeleteActContentByCard, both in the same transaction.
                        dao.Delete(entity, tran);

                        new WxManageDAO(CurrentUserInfo).DeleteActContentByCard(entity.TID.ToString(), tran);
                    }

                    tran.Commit();
                }
                catch (BLL.Common.OperationExpection ex)
                {
                    if (tran.Connection != null && tran.Connection.State == ConnectionState.Open)
                    {
                        tran.Rollback();
                        tran.Dispose();
                    }
                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    tran.Dispose();
                }
            }

            // As with DeleteActInfo, an empty string is returned on every path.
            return result;
        }

        /// <summary>
        /// 保存松卡助力
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object ReleaseCardHelp(APIRequest<WxManageRP> pRequest)
        {
            string PersonID = pRequest.Parameters.PersonID;
            string ActivityID = pRequest.Parameters.ActivityID;

            string result = "";
            // The lookup for an existing help record of this person and activity runs before the
            // transaction; when one exists, the first row's TID is reused.
            var dt = new WxManageDAO(CurrentUserInfo).GetCardHelpByPerson(PersonID, ActivityID).Tables[0];
            if (dt.Rows.Count > 0)
            {
                result = dt.Rows[0]["TID"].ToString();
            }
            IDbTransaction tran = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (tran.Connection)
            {
                try
                {
                    MS18_WeChat_InActivity_HelpDAO dao = new MS18_WeChat_InActivity_HelpDAO(CurrentUserInfo);
                    MS18_WeChat_InActivity_HelpInfo entity = new MS18_WeChat_InActivity_HelpInfo();
                    // Both PersonID and ActivityID are required; otherwise nothing is written and
                    // only the empty transaction is committed.
                    if (!string.IsNullOrEmpty(PersonID) && !string.IsNullOrEmpty(ActivityID))
                    {
                        // An empty result means no record exists, so a new one is created;
                        // otherwise the same row is updated, keeping one help record per person
                        // and activity as long as the lookup finds it.
                        if (result == "")
                        {
                            entity.TID = Guid.NewGuid();
                        }
                        else
                        {
                            entity.TID = Guid.Parse(result);
                        }

                        entity.PersonID = PersonID;
                        entity.ActID = ActivityID;
                        // EndDate is reset to one month from now on every call, so calling again
                        // on an existing record extends it.
                        entity.EndDate = DateTime.Now.AddMonths(1);
                        if (result == "")
                        {
                            dao.Create(entity, tran);
                        }
                        else
                        {
                            dao.UpdateNotNull(entity, tran);
                        }
                    }
                    // result is taken from the entity after the branch, so the caller gets the new
                    // or reused help record id.
                    result = entity.TID.ToString();
                    tran.Commit();
                }
                catch (BLL.Common.OperationExpection ex)
                {
                    if (tran.Connection != null && tran.Connection.State == ConnectionState.Open)
                    {
                        tran.Rollback();
                        tran.Dispose();
                    }
                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    tran.Dispose();
                }
            }

            return result;
        }

        /// <summary>
        /// 助力
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object HelpCard(APIRequest<WxManageRP> pRequest)
        {
            InHelpData sData = pRequest.Parameters.InHelpData;

            string result = "";

            // Two tables come back for this help id and person: table 0 with activity counters and
            // table 1 with help rows already recorded for this pair.
            DataSet ds = new WxManageDAO(CurrentUserInfo).GetHelpNumForUnlock(sData.HelpID, sData.PersonID);
            var dt = ds.Tables[0];
            var helpedTable = ds.Tables[1];
            if (dt.Rows.Count > 0)
            {
                var UnLockNum = Convert.ToInt32(dt.Rows[0]["UnLockNum"]);
                var HelpNum = Convert.ToInt32(dt.Rows[0]["HelpNum"]);
                string ActID = dt.Rows[0]["ActID"].ToString();
            }

            // Any existing help row rejects the request with code 202, "you have already helped",
            // before a transaction opens.
            if (helpedTable.Rows.Count > 0)
            {
                throw new APIException(202, "您已经助力过了");
            }
            IDbTransaction tran = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (tran.Connection)
            {
                try
                {
                    TS18_01_Person_HelpDAO dao = new TS18_01_Person_HelpDAO(CurrentUserInfo);
                    TS18_01_Person_HelpInfo entity = new TS18_01_Person_HelpInfo();
                    // Each accepted help is a new row with a new id, carrying the helper's WeChat
                    // identity and phone number as sent.
                    entity.TID = Guid.NewGuid();
                    entity.HelpID = sData.HelpID;
                    entity.OpenID = sData.OpenID;
                    entity.PhoneNo = sData.PhoneNo;
                    entity.WeName = sData.WeName;
                    entity.WeImgUrl = sData.WeImgUrl;
                    entity.PersonID = sData.PersonID;
                    result = entity.TID.ToString();
                    dao.Create(entity, tran);
                    
                    tran.Commit();
                }
                catch (BLL.Common.OperationExpection ex)
                {
                    if (tran.Connection != null && tran.Connection.State == ConnectionState.Open)
                    {
                        tran.Rollback();
                        tran.Dispose();
                    }
                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    tran.Dispose();
                }
            }

            return result;
        }


        /// <summary>
        /// 保存签到信息
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object SaveInCLog(APIRequest<WxManageRP> pRequest)
        {
            InCData sData = pRequest.Parameters.InCData;

            string result = "";
            string strMessage = "进行中";
            // Activity status is read through GetReleaseActDetail with an empty ActCode and start
            // 1, end 10 passed directly; only the first row of table 0 is used here.
            DataSet ds = new MicSchoolDAO(CurrentUserInfo).GetReleaseActDetail(sData.ActivityID,"", 1, 10);

            // The caller's school is the default, replaced below when the activity is found.
            string SchoolID = CurrentUserInfo.SchoolID;
            if (ds.Tables[0].Rows.Count > 0)
            {
                SchoolID = ds.Tables[0].Rows[0]["SchoolID"].ToString();
                // CurrentUserInfo.SchoolID is overwritten with the activity's school before
                // TransactionHelper and the DAOs are constructed from CurrentUserInfo, so any of
                // them that read SchoolID see the activity's school. The change stays on
                // CurrentUserInfo for the rest of the request.
                CurrentUserInfo.SchoolID = SchoolID;
                // When the activity is not found, strMessage keeps its initial in-progress text,
                // so the check-in still goes ahead.
                strMessage = ds.Tables[0].Rows[0]["ActStatus"].ToString();
            }

            // Only the in-progress status text allows the log to be written; every other status
            // falls through to the error at the end of the method.
            if (strMessage == "进行中")
            {
                IDbTransaction tran = new TransactionHelper(CurrentUserInfo).CreateTransaction();
                using (tran.Connection)
                {
                    try
                    {
                        MS14_WeChat_InActivity_LogDAO dao = new MS14_WeChat_InActivity_LogDAO(CurrentUserInfo);
                        MS14_WeChat_InActivity_LogInfo entity = new MS14_WeChat_InActivity_LogInfo();

                        // An empty ActivityID writes nothing and returns an empty string, even
                        // though the status check above passed.
                        if (!string.IsNullOrEmpty(sData.ActivityID))
                        {
                            entity.TID = Guid.NewGuid();
                            entity.ActivityID = sData.ActivityID;
                            entity.PersonID = sData.PersonID;
                            entity.OpenID = sData.OpenID;
                            entity.WeName = sData.WeName;
                            entity.WeImgUrl = sData.WeImgUrl;
                            entity.MicCode = sData.MicCode;
                            entity.UpLoadName = sData.UpLoadName;
                            entity.InTitle = sData.InTitle;
                            entity.VideoUrl = sData.VideoUrl;
                            entity.AudioUrl = sData.AudioUrl;
                            entity.AudioTime = sData.AudioTime;
                            result = entity.TID.ToString();
                            dao.Create(entity, tran);

                            TS14_01_InActLog_ImgsDAO daoImgs = new TS14_01_InActLog_ImgsDAO(CurrentUserInfo);
                            TS14_01_InActLog_ImgsInfo entityImgs = new TS14_01_InActLog_ImgsInfo();
                            // A null image list is treated as empty, so a log can be saved with
                            // text, audio or video alone.
                            foreach (string imgUrl in sData.UpLoadImgUrl ?? new List<string>())
                            {
                                entityImgs = new TS14_01_InActLog_ImgsInfo();
                                entityImgs.TID = Guid.NewGuid();
                                entityImgs.MicCode = entity.MicCode;
                                entityImgs.LogID = result;
                                entityImgs.ImgUrl = imgUrl;
                                daoImgs.Create(entityImgs, tran);
                            }

                            // When PersonID is sent, the person's nickname, avatar and OpenID are
                            // refreshed from this check-in in the same transaction.
                            if (!string.IsNullOrEmpty(sData.PersonID))
                            {
                                MS10_WeChart_PersonDAO daoPerson = new MS10_WeChart_PersonDAO(CurrentUserInfo);
                                MS10_WeChart_PersonInfo entityPerson = new MS10_WeChart_PersonInfo();
                                entityPerson.TID = Guid.Parse(sData.PersonID);
                                entityPerson.WeImgUrl = sData.WeImgUrl;
                                entityPerson.WeName = sData.WeName;
                                entityPerson.OpenID = sData.OpenID;
                                daoPerson.UpdateNotNull(entityPerson, tran);
                            }
                        }

                        tran.Commit();
                    }
                    catch (BLL.Common.OperationExpection ex)
                    {
                        if (tran.Connection != null && tran.Connection.State == ConnectionState.Open)
                        {
                            tran.Rollback();
                            tran.Dispose();
                        }
                        throw new APIException(ex.ErrorCode, ex.Message);
                    }
                    finally
                    {
                        tran.Dispose();
                    }
                }

                return result;
            }
            // The not-started status text maps to "the activity has not started yet"; any other
            // status maps to "the activity has already ended", and both are thrown with code 205.
            strMessage = strMessage == "未开始" ? "活动尚未开始" : "活动已经结束";
            throw new APIException(205, strMessage);
        }

        /// <summary>
        /// 删除报活动日志
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object DeleteInCLog(APIRequest<WxManageRP> pRequest)
        {
            string LogID = pRequest.Parameters.LogID;

            string result = "";

            IDbTransaction tran = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (tran.Connection)
            {
                try
                {
                    // An empty LogID writes nothing; the method returns an empty string in every
                    // case.
                    if (!string.IsNullOrEmpty(LogID))
                    {
                        new WxManageDAO(CurrentUserInfo).DeleteInCLog(LogID, tran);
                    }

                    tran.Commit();
                }
                catch (BLL.Common.OperationExpection ex)
                {
                    if (tran.Connection != null && tran.Connection.State == ConnectionState.Open)
                    {
                        tran.Rollback();
                        tran.Dispose();
                    }
                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    tran.Dispose();
                }
            }

            return result;
        }

        /// <summary>
        /// Stores one consultation sign-up row per call under a new id; the activity id is stored
        /// in ContentID.
        /// </summary>
        public object SaveWxConsultInfo(APIRequest<WxManageRP> pRequest)
        {
            WxConsultData sData = pRequest.Parameters.WxConsultData;
            string result = "";
            IDbTransaction tran = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (tran.Connection)
            {
                try
                {
                    MS16_WeChat_Consult_LogDAO dao = new MS16_WeChat_Consult_LogDAO(CurrentUserInfo);
                    MS16_WeChat_Consult_LogInfo entity = new MS16_WeChat_Consult_LogInfo();
                    entity.TID = Guid.NewGuid();
                    result = entity.TID.ToString();
                    entity.openid = sData.OpenID;
                    entity.ContentID = sData.ActivityID;
                    entity.PersonName = sData.PersonName;
                    entity.PhoneNo = sData.PhoneNo;
                    entity.Sex = sData.Sex;
                    DateTime tempDate;
                    // Birthday is set only when the text parses; invalid text leaves it unset
                    // instead of failing. Convert.ToDateTime then parses the same string with the
                    // same culture, giving the same value TryParse found.
                    if (DateTime.TryParse(sData.Birthday, out tempDate))
                    {
                        entity.Birthday = Convert.ToDateTime(sData.Birthday);
                    }
                    entity.Remark = sData.Remark;
                    entity.ChannelName = sData.ChannelName;
                    entity.RecommendPersonName = sData.RecommendPersonName;
                    
                    dao.Create(entity, tran);

                    tran.Commit();
                }
                catch (BLL.Common.OperationExpection ex)
                {
                    if (tran.Connection != null && tran.Connection.State == ConnectionState.Open)
                    {
                        tran.Rollback();
                        tran.Dispose();
                    }
                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    tran.Dispose();
                }
            }

            return result;
        }


        /// <summary>
        /// 活动日志绑定手机号码
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object BindAccount(APIRequest<WxManageRP> pRequest)
        {
            BindData sData = pRequest.Parameters.BindData;

            string result = "";

            #region 写业务逮辑

            IDbTransaction tran = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (tran.Connection)
            {
                try
                {
                    // OpenID and Username are both required; otherwise the request fails with code
                    // 300, "user name or WeChat ID cannot be empty".
                    if (!string.IsNullOrEmpty(sData.OpenID) && !string.IsNullOrEmpty(sData.Username))
                    {
                        // Three tables come back: person rows already linked to this OpenID,
                        // person rows for this user name, and the account rows to check the
                        // password against.
                        DataSet ds = new MicSchoolDAO(CurrentUserInfo).GetUserInfoForBind(sData.OpenID, sData.Username);
                        DataTable openIDTable = ds.Tables[0];
                        DataTable userNameTable = ds.Tables[1];
                        DataTable accountTable = ds.Tables[2];

                        string openIDOrgPersonID = "";
                        string userNameOrgPersonID = "";
                        // The OrgPersonID of the first row of each table is kept; it stays empty
                        // when that table has no rows, which decides the SyncMs15 call below.
                        if (openIDTable.Rows.Count > 0)
                        {
                            openIDOrgPersonID = openIDTable.Rows[0]["OrgPersonID"].ToString();
                        }
                        if (userNameTable.Rows.Count > 0)
                        {
                            userNameOrgPersonID = userNameTable.Rows[0]["OrgPersonID"].ToString();
                        }



                        // Without an account row the request fails with code 300, "account does
                        // not exist".
                        if (accountTable.Rows.Count > 0)
                        {
                            // The password is matched inside the DataTable with Select.
                            // EscapeSqlText doubles single quotes, which is also how Select
                            // expressions escape a quote inside a string literal. No match gives
                            // code 300, "wrong password".
                            DataRow[] drs = accountTable.Select($" Password='{EscapeSqlText(sData.Password)}'");
                            if (drs.Length > 0)
                            {
                                MS10_WeChart_PersonInfo entity = new MS10_WeChart_PersonInfo();
                                MS10_WeChart_PersonDAO dao = new MS10_WeChart_PersonDAO(CurrentUserInfo);
                                //先同步数据
                                foreach (DataRow openIDRow in openIDTable.Rows)
                                {
                                    new WxManageDAO(CurrentUserInfo).SyncMs10(openIDRow["TID"].ToString(), tran);
                                }
                                foreach (DataRow userNameRow in userNameTable.Rows)
                                {
                                    new WxManageDAO(CurrentUserInfo).SyncMs10(userNameRow["TID"].ToString(), tran);
                                }

                                // A new person row is created on every successful bind, even when
                                // rows for the OpenID or user name already exist.
                                entity = new MS10_WeChart_PersonInfo();
                                entity.TID = Guid.NewGuid();
                                result = entity.TID.ToString();
                                entity.SchoolID = drs[0]["SchoolID"].ToString();
                                // The account's school is also written to
                                // CurrentUserInfo.SchoolID, so later work in this request uses it.
                                CurrentUserInfo.SchoolID = drs[0]["SchoolID"].ToString();

                                entity.OpenID = sData.OpenID;
                                entity.UserName = drs[0]["Username"].ToString();
                                entity.Password = drs[0]["Password"].ToString();
                                entity.WeName = drs[0]["PersonName"].ToString();
                                // A PhotoUrl stored with Remark "wx", or shorter than 2
                                // characters, is kept as is. Otherwise its first two characters
                                // are dropped and the rest is appended to a fixed base address:
                                // "xx/img/a.jpg" becomes the base followed by "/img/a.jpg".
                                if (drs[0]["Remark"].ToString() == "wx" || drs[0]["PhotoUrl"].ToString().Length < 2)
                                {
                                    entity.WeImgUrl = drs[0]["PhotoUrl"].ToString();
                                }
                                else
                                {
                                    string strUrl = drs[0]["PhotoUrl"].ToString();

                                    entity.WeImgUrl = "https://www.school-files.example/MicSchoolFiles" +
                                                      strUrl.Substring(2, strUrl.Length - 2);
                                }
                                entity.OrgPersonID = drs[0]["PersonID"].ToString();
                                entity.OrgPersonName = drs[0]["PersonName"].ToString();
                                entity.AccType = drs[0]["AccType"].ToString();
                                entity.MicCode = drs[0]["MicCode"].ToString();

                                dao.Create(entity, tran);

                                // SyncMs15 runs when either OrgPersonID found above is empty; when
                                // both the OpenID and the user name already had one, it is
                                // skipped.
                                if (string.IsNullOrEmpty(openIDOrgPersonID)||string.IsNullOrEmpty(userNameOrgPersonID))
                                {
                                    new WxManageDAO(CurrentUserInfo).SyncMs15(entity, openIDOrgPersonID, userNameOrgPersonID, tran);
                                }
                                // Commit sits only on the success path; each APIException thrown
                                // in this try leaves the method before Commit.
                                tran.Commit();
                            }
                            else
                            {
                                throw new APIException(300, "密码错误");
                            }
                        }
                        else
                        {
                            throw new APIException(300, "账号不存在");
                        }
                    }
                    else
                    {
                        throw new APIException(300, "用户名或微信ID不能为空");
                    }
                }
                catch (BLL.Common.OperationExpection ex)
                {
                    if (tran.Connection != null && tran.Connection.State == ConnectionState.Open)
                    {
                        tran.Rollback();
                        tran.Dispose();
                    }
                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    tran.Dispose();
                }
            }

            #endregion

            return result;
        }


        /// <summary>
        /// 点赞
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object SaveLoads(APIRequest<WxManageRP> pRequest)
        {
            LaudData sData = pRequest.Parameters.LaudData;

            string result = "";

            IDbTransaction tran = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (tran.Connection)
            {
                try
                {
                    // OpenID is required; otherwise the request fails with code 300, "user name or
                    // WeChat ID cannot be empty".
                    if (!string.IsNullOrEmpty(sData.OpenID))
                    {
                        TS14_02_InActLog_LaudsDAO dao = new TS14_02_InActLog_LaudsDAO(CurrentUserInfo);
                        TS14_02_InActLog_LaudsInfo entity = new TS14_02_InActLog_LaudsInfo();
                        entity.TID = Guid.NewGuid();
                        entity.LogID = sData.LogID;
                        entity.OpenID = sData.OpenID;
                        entity.WeName = sData.WeName;
                        entity.WeImgUrl = sData.WeImgUrl;
                        // Each call inserts a new laud row with LNum 1; this method does not check
                        // for an earlier laud, so calling twice inserts two rows.
                        entity.LNum = 1;
                        dao.Create(entity, tran);
                        tran.Commit();
                    }
                    else
                    {
                        throw new APIException(300, "用户名或微信ID不能为空");
                    }
                }
                catch (BLL.Common.OperationExpection ex)
                {
                    if (tran.Connection != null && tran.Connection.State == ConnectionState.Open)
                    {
                        tran.Rollback();
                        tran.Dispose();
                    }
                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    tran.Dispose();
                }
            }

            // The laud id is not returned; the caller receives an empty string.
            return result;
        }

        /// <summary>
        /// 保存分享日志
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object SaveShareLog(APIRequest<WxManageRP> pRequest)
        {
            ShareData sData = pRequest.Parameters.ShareData;

            string result = "";

            IDbTransaction tran = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (tran.Connection)
            {
                try
                {
                    // ActID is required; otherwise the request fails with code 300, "activity
                    // cannot be empty".
                    if (!string.IsNullOrEmpty(sData.ActID))
                    {
                        TS13_02_WeChart_Activity_ShareLogDAO dao = new TS13_02_WeChart_Activity_ShareLogDAO(CurrentUserInfo);
                        TS13_02_WeChart_Activity_ShareLogInfo entity = new TS13_02_WeChart_Activity_ShareLogInfo();
                        entity.TID = Guid.NewGuid();
                        entity.ActID = sData.ActID;
                        // The share number uses a 24-hour, 17-digit timestamp; dropping its first
                        // two characters, the century digits of the year, leaves a 15-digit
                        // number, which is stored and returned as the value GetShareInfo reads.
                        var ShareNo = DateTime.Now.ToString("yyyyMMddHHmmssfff");
                        entity.ShareNo = ShareNo.Substring(2, ShareNo.Length - 2);
                        // The sharer and the sharer's school come from CurrentUserInfo, not from
                        // the payload.
                        entity.SharePersonID = CurrentUserInfo.PersonID;
                        entity.ShareSchoolID = CurrentUserInfo.SchoolID;
                        entity.MicCode = sData.MicCode;

                        result = entity.ShareNo;

                        dao.Create(entity, tran);
                        tran.Commit();
                    }
                    else
                    {
                        throw new APIException(300, "活动不能为空");
                    }
                }
                catch (BLL.Common.OperationExpection ex)
                {
                    if (tran.Connection != null && tran.Connection.State == ConnectionState.Open)
                    {
                        tran.Rollback();
                        tran.Dispose();
                    }
                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    tran.Dispose();
                }
            }

            return result;
        }

        /// <summary>
        /// 保存首页设置
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object SaveFrontPage(APIRequest<WxManageRP> pRequest)
        {
            FrontData sData = pRequest.Parameters.FrontData;

            string result = "";

            IDbTransaction tran = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (tran.Connection)
            {
                try
                {
                    MS17_WeChatFrontPageDAO dao = new MS17_WeChatFrontPageDAO(CurrentUserInfo);
                    MS17_WeChatFrontPageInfo entity = new MS17_WeChatFrontPageInfo();
                    // Only Remark is copied from the payload; on create no other field of the page
                    // is set by this method.
                    entity.Remark = sData.Remark;
                    // An empty TID creates a new page under a new id; otherwise the given id is
                    // parsed and updated with UpdateNotNull.
                    if (string.IsNullOrEmpty(sData.TID))
                    {
                        entity.TID = Guid.NewGuid();
                        dao.Create(entity, tran);
                    }
                    else
                    {
                        entity.TID = Guid.Parse(sData.TID);
                        dao.UpdateNotNull(entity, tran);
                    }
                    tran.Commit();
                    // result is set after Commit, so it stays empty if Commit throws.
                    result = entity.TID.ToString();
                }
                catch (BLL.Common.OperationExpection ex)
                {
                    if (tran.Connection != null && tran.Connection.State == ConnectionState.Open)
                    {
                        tran.Rollback();
                        tran.Dispose();
                    }
                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    tran.Dispose();
                }
            }

            return result;
        }

        /// <summary>
        /// 保存首页轮播
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object SaveFrontBanner(APIRequest<WxManageRP> pRequest)
        {
            FrontData sData = pRequest.Parameters.FrontData;

            string result = "";

            IDbTransaction tran = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (tran.Connection)
            {
                try
                {
                    TS17_02_FrontPageBannerDAO dao = new TS17_02_FrontPageBannerDAO(CurrentUserInfo);
                    TS17_02_FrontPageBannerInfo entity = new TS17_02_FrontPageBannerInfo();
                    entity.BannerImgUrl = sData.BannerImgUrl;
                    entity.BannerTitle = sData.BannerTitle;
                    entity.BannerSubtitle = sData.BannerSubtitle;
                    entity.IsLink = sData.IsLink;
                    entity.LinkUrl = sData.LinkUrl;
                    // WePageID ties the banner to its front page row.
                    entity.WePageID = sData.WePageID;

                    // Same create-or-update rule as SaveFrontPage, keyed on whether the payload
                    // carries a TID.
                    if (string.IsNullOrEmpty(sData.TID))
                    {
                        entity.TID = Guid.NewGuid();
                        dao.Create(entity, tran);
                    }
                    else
                    {
                        entity.TID = Guid.Parse(sData.TID);
                        dao.UpdateNotNull(entity, tran);
                    }
                    tran.Commit();

                    result = entity.TID.ToString();
                }
                catch (BLL.Common.OperationExpection ex)
                {
                    if (tran.Connection != null && tran.Connection.State == ConnectionState.Open)
                    {
                        tran.Rollback();
                        tran.Dispose();
                    }
                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    tran.Dispose();
                }
            }

            return result;
        }

        /// <summary>
        /// 删除轮播图
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object DeleteFrontBanner(APIRequest<WxManageRP> pRequest)
        {
            string TID = pRequest.Parameters.TID;

            IDbTransaction tran = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (tran.Connection)
            {
                try
                {
                    TS17_02_FrontPageBannerDAO dao = new TS17_02_FrontPageBannerDAO(CurrentUserInfo);
                    TS17_02_FrontPageBannerInfo entity = new TS17_02_FrontPageBannerInfo();
                    if (!string.IsNullOrEmpty(TID))
                    {
                        // An empty TID deletes nothing; a malformed one makes Guid.Parse throw.
                        entity.TID = Guid.Parse(TID);

                        dao.Delete(entity, tran);
                    }
                    tran.Commit();
                }
                catch (BLL.Common.OperationExpection ex)
                {
                    if (tran.Connection != null && tran.Connection.State == ConnectionState.Open)
                    {
                        tran.Rollback();
                        tran.Dispose();
                    }
                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    tran.Dispose();
                }
            }

            // The TID is returned as sent, including when it is empty and nothing was deleted.
            return TID;
        }

        /// <summary>
        /// 保存首页短视频
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object SaveFrontVideo(APIRequest<WxManageRP> pRequest)
        {
            FrontData sData = pRequest.Parameters.FrontData;

            string result = "";

            IDbTransaction tran = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (tran.Connection)
            {
                try
                {
                    TS17_01_WePageVideoDAO dao = new TS17_01_WePageVideoDAO(CurrentUserInfo);
                    TS17_01_WePageVideoInfo entity = new TS17_01_WePageVideoInfo();
                    entity.Title = sData.Title;
                    entity.VideoUrl = sData.VideoUrl;
                    entity.FrontImgUrl = sData.FrontImgUrl;
                    entity.VType = sData.VType;
                    entity.WePageID = sData.WePageID;
                    // VideoName is derived from the URL's last path segment by cutting at its last
                    // dash and putting the extension back: ".../intro-123.mp4" gives fileName
                    // "intro-123.mp4", fileType "mp4", dashIndex 5 and VideoName "intro.mp4". A
                    // file name without a dash is used whole.
                    if (!string.IsNullOrEmpty(entity.VideoUrl))
                    {
                        var urlParts = entity.VideoUrl.Split('/');
                        string fileName=urlParts[urlParts.Length-1];
                        var nameParts = fileName.Split('.');
                        var fileType = nameParts[nameParts.Length-1];
                        var dashIndex = fileName.LastIndexOf('-');
                        entity.VideoName = dashIndex < 0 ? fileName : fileName.Substring(0, dashIndex) + "." + fileType;
                    }

                    // Same create-or-update rule as the other front-page saves; an empty VideoUrl
                    // leaves VideoName unset.
                    if (string.IsNullOrEmpty(sData.TID))
                    {
                        entity.TID = Guid.NewGuid();
                        dao.Create(entity, tran);
                    }
                    else
                    {
                        entity.TID = Guid.Parse(sData.TID);
                        dao.UpdateNotNull(entity, tran);
                    }
                    tran.Commit();

                    result = entity.TID.ToString();
                }
                catch (BLL.Common.OperationExpection ex)
                {
                    if (tran.Connection != null && tran.Connection.State == ConnectionState.Open)
                    {
                        tran.Rollback();
                        tran.Dispose();
                    }
                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    tran.Dispose();
                }
            }

            return result;
        }

        /// <summary>
        /// 删除视频
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object DeleteFrontVideo(APIRequest<WxManageRP> pRequest)
        {
            string TID = pRequest.Parameters.TID;

            IDbTransaction tran = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (tran.Connection)
            {
                try
                {
                    TS17_01_WePageVideoDAO dao = new TS17_01_WePageVideoDAO(CurrentUserInfo);
                    TS17_01_WePageVideoInfo entity = new TS17_01_WePageVideoInfo();
                    if (!string.IsNullOrEmpty(TID))
                    {
                        // Deletes one video row by id; an empty TID deletes nothing and is still
                        // returned.
                        entity.TID = Guid.Parse(TID);

                        dao.Delete(entity, tran);
                    }
                    tran.Commit();
                }
                catch (BLL.Common.OperationExpection ex)
                {
                    if (tran.Connection != null && tran.Connection.State == ConnectionState.Open)
                    {
                        tran.Rollback();
                        tran.Dispose();
                    }
                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    tran.Dispose();
                }
            }

            return TID;
        }

        /// <summary>
        /// 删除活动内容
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object DeleteActContent(APIRequest<WxManageRP> pRequest)
        {
            string TID = pRequest.Parameters.TID;

            IDbTransaction tran = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (tran.Connection)
            {
                try
                {
                    TS13_03_WeChart_Activity_ContentDAO dao = new TS13_03_WeChart_Activity_ContentDAO(CurrentUserInfo);
                    TS13_03_WeChart_Activity_ContentInfo entity = new TS13_03_WeChart_Activity_ContentInfo();
                    // Deletes a single content row by its own id, unlike
                    // WxManageDAO.DeleteActContent in the save methods, which clears all content
                    // of an activity.
                    if (!string.IsNullOrEmpty(TID))
                    {
                        entity.TID = Guid.Parse(TID);

                        dao.Delete(entity, tran);
                    }
                    tran.Commit();
                }
                catch (BLL.Common.OperationExpection ex)
                {
                    if (tran.Connection != null && tran.Connection.State == ConnectionState.Open)
                    {
                        tran.Rollback();
                        tran.Dispose();
                    }
                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    tran.Dispose();
                }
            }

            return TID;
        }


        /// <summary>
        /// 保存个人账号
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object SaveWxAccount(APIRequest<WxManageRP> pRequest)
        {
            AccountData sData = pRequest.Parameters.AccountData;

            string PhoneNo = sData.PhoneNo;
            // The lookup by phone number runs before the transaction opens.
            DataTable dt = new WxManageDAO(CurrentUserInfo).GetPersonForPhoneNo(PhoneNo).Tables[0];
            string PersonID = "";
            object account = null;
            IDbTransaction tran = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (tran.Connection)
            {
                try
                {
                    // A person row with a non-empty phone number is returned as the account
                    // unchanged, with MicCode taken from the request, and nothing is written.
                    if (dt.Rows.Count > 0 && dt.Rows[0]["PhoneNo"].ToString() != "")
                    {
                        account = new
                        {
                            OpenID = dt.Rows[0]["OpenID"].ToString(),
                            UserName = dt.Rows[0]["UserName"].ToString(),
                            PersonID = dt.Rows[0]["TID"].ToString(),
                            WeName = dt.Rows[0]["WeName"].ToString(),
                            WeImgUrl = dt.Rows[0]["WeImgUrl"].ToString(),
                            MicCode = sData.MicCode,
                            AccType = dt.Rows[0]["AccType"].ToString(),
                            SchoolID = dt.Rows[0]["SchoolID"].ToString(),
                            PhoneNo = dt.Rows[0]["PhoneNo"].ToString()
                        };
                    }
                    else
                    {
                        // Otherwise the found row's TID, a row whose phone is empty, or else the
                        // PersonID from the payload, decides whether an existing person is
                        // updated.
                        if (dt.Rows.Count > 0)
                        {
                            PersonID = dt.Rows[0]["TID"].ToString();
                        }
                        else
                        {
                            PersonID = sData.PersonID;
                        }
                        MS10_WeChart_PersonDAO dao = new MS10_WeChart_PersonDAO(CurrentUserInfo);
                        MS10_WeChart_PersonInfo entity = new MS10_WeChart_PersonInfo();
                        // An empty PhoneNo writes nothing, and account stays null in the response.
                        if (!string.IsNullOrEmpty(PhoneNo))
                        {
                            if (PersonID == "")
                            {
                                entity.TID = Guid.NewGuid();
                            }
                            else
                            {
                                entity.TID = Guid.Parse(PersonID);
                            }

                            entity.PhoneNo = sData.PhoneNo;
                            entity.OpenID = sData.OpenID;
                            entity.WeName = sData.WeName;
                            entity.WeImgUrl = sData.WeImgUrl;
                            entity.MicCode = sData.MicCode;
                            // New and updated accounts both get AccType "student", Remark "wechat"
                            // and the phone number as UserName.
                            entity.AccType = "student";
                            entity.Remark = "wechat";
                            entity.UserName = sData.PhoneNo;
                            // A new person gets an 8-character password made of the first 8 hex
                            // digits of a new GUID in "N" form, which has 32 hex digits; an
                            // existing person is given null.
                            entity.Password = PersonID == "" ? Guid.NewGuid().ToString("N").Substring(0, 8) : null;

                            if (PersonID == "")
                            {
                                dao.Create(entity, tran);
                            }
                            else
                            {
                                dao.UpdateNotNull(entity, tran);
                            }

                            PersonID = entity.TID.ToString();
                            // The response is built from the entity just written; SchoolID is not
                            // set on that entity in this method.
                            account = new
                            {
                                OpenID = entity.OpenID,
                                UserName = entity.UserName,
                                PersonID = entity.TID.ToString(),
                                WeName = entity.WeName,
                                WeImgUrl = entity.WeImgUrl,
                                MicCode = entity.MicCode,
                                AccType = entity.AccType,
                                SchoolID = entity.SchoolID,
                                PhoneNo = entity.PhoneNo
                            };
                        }
                    }

                    // Commit also runs on the branches that wrote nothing.
                    tran.Commit();
                }
                catch (BLL.Common.OperationExpection ex)
                {
                    if (tran.Connection != null && tran.Connection.State == ConnectionState.Open)
                    {
                        tran.Rollback();
                        tran.Dispose();
                    }
                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    tran.Dispose();
                }
            }

            return account;
        }

        /// <summary>
        /// 报名活动模板
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object BuyActTemp(APIRequest<WxManageRP> pRequest)
        {
            string TempID = pRequest.Parameters.TempID;

            string result = "";

            string ProductID = "";
            // 12 is overwritten whenever the method gets past the product check, since a missing
            // product row throws code 204.
            int ProductDuration = 12;

            // Three tables come back for the template: template data, the school's balance, and
            // the product with its ID, duration in months and price.
            DataSet ds = new WxManageDAO(CurrentUserInfo).GetActTempForBuy(TempID);
            DataTable dtTemp = ds.Tables[0];
            DataTable dtBalance = ds.Tables[1];
            DataTable dtProduct = ds.Tables[2];
            decimal CurrentBalance = 0;
            decimal ProductPrice = 0;
            if (dtBalance.Rows.Count > 0)
            {
                // Without a balance row the balance stays 0, so any product with a positive price
                // fails the check below.
                CurrentBalance = Convert.ToDecimal(dtBalance.Rows[0]["CurrentBalance"].ToString());
            }

            if (dtProduct.Rows.Count > 0)
            {
                ProductID = dtProduct.Rows[0]["ProductID"].ToString();
                ProductDuration = Convert.ToInt32(dtProduct.Rows[0]["ProductDuration"].ToString());
                ProductPrice=Convert.ToDecimal(dtProduct.Rows[0]["ProductPrice"].ToString());
                // The purchase goes ahead when the balance covers the price: balance 100 with
                // price 80 proceeds, balance 50 with price 80 fails with code 304, "insufficient
                // campus balance, contact headquarters to top up".
                if (CurrentBalance >= ProductPrice)
                {

                    IDbTransaction tran = new TransactionHelper(CurrentUserInfo).CreateTransaction();
                    using (tran.Connection)
                    {
                        try
                        {
                            MS19_SchoolActivityRightDAO dao = new MS19_SchoolActivityRightDAO(CurrentUserInfo);
                            MS19_SchoolActivityRightInfo entity = new MS19_SchoolActivityRightInfo();
                            // The right record is created only when both TempID and ProductID are
                            // non-empty; SyncBuyActOrder below runs inside the same transaction in
                            // either case.
                            if (!string.IsNullOrEmpty(TempID) && !string.IsNullOrEmpty(ProductID))
                            {
                                entity.TID = Guid.NewGuid();
                                entity.ActID = TempID;
                                entity.ProductID = ProductID;
                                // The right expires ProductDuration months from now, for example
                                // 12 months after purchase when the product row gives 12.
                                entity.EndDate = DateTime.Now.AddMonths(ProductDuration);
                                entity.Remark = "WX.dbo.School_Order";

                                dao.Create(entity, tran);

                                result = entity.TID.ToString();
                            }
                            // The balance and price passed here are the values read before the
                            // transaction opened.
                            new WxManageDAO(CurrentUserInfo).SyncBuyActOrder(CurrentBalance, ProductPrice, ProductID, tran);
                            tran.Commit();
                        }
                        catch (BLL.Common.OperationExpection ex)
                        {
                            if (tran.Connection != null && tran.Connection.State == ConnectionState.Open)
                            {
                                tran.Rollback();
                                tran.Dispose();
                            }
                            throw new APIException(ex.ErrorCode, ex.Message);
                        }
                        finally
                        {
                            tran.Dispose();
                        }
                    }
                }
                else
                {
                    throw new APIException(304, "校区账户余额不足,请联系总部充值");
                }
            }
            else
            {
                // A missing product row fails with code 204, "no matching product information",
                // before any transaction opens.
                throw new APIException(204, "没有相应的产品信息");
            }
            return result;
        }
        #endregion

        /// <summary>
        /// 转义拼接到查询条件中的文本
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSqlText(string value)
        {
            // Doubles every single quote, so O'Neil becomes O''Neil inside a quoted literal, and
            // null is returned as null. Only quotes change: % and _ in a search term still act as
            // LIKE wildcards.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
