/*
 * Serves the school micro-community API: paged lists and thread detail, creating or editing a
 * post, deleting it, and marking it as essence, top, liked or followed. ProcessRequest chooses the
 * method from CurrentUserInfo.Behavior and places its result in CommunityManageRD.Datas, which
 * stays null for any unknown behavior. Reads go through CommunityBLL. Every write opens its own
 * transaction from TransactionHelper, makes its DAO calls on it, commits, rolls back on
 * OperationExpection, and disposes the transaction. Essence, Top, Good and See differ only in the
 * Type string they hand to the shared Operate method.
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

namespace DALMERO.ApplicationService.Module.ModuleAPI.Community.CommunityManage
{
    public class CommunityManageAH : BaseActionHandler<CommunityManageRP, CommunityManageRD>
    {
        protected override CommunityManageRD ProcessRequest(APIRequest<CommunityManageRP> pRequest)
        {
            object Datas = null;
            switch (this.CurrentUserInfo.Behavior)
            {
                case "GetCommunityList":
                    Datas = GetCommunityList(pRequest);
                    break;
                case "GetCommunityDetail":
                    Datas = GetCommunityDetail(pRequest);
                    break;
                case "SaveCommunity":
                    Datas = SaveCommunity(pRequest);
                    break;
                case "Delete":
                    Datas = Delete(pRequest);
                    break;
                case "Essence":
                    Datas = Essence(pRequest);
                    break;
                case "Top":
                    Datas = Top(pRequest);
                    break;
                case "Good":
                    Datas = Good(pRequest);
                    break;
                case "See":
                    Datas = See(pRequest);
                    break;
                default: break;
            }

            // Every behavior's result goes into Datas, including the EmptyResponseData that the
            // write methods return.
            return new CommunityManageRD { Datas = Datas };
        }

        /// <summary>
        /// 分页-获取社区列表
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetCommunityList(APIRequest<CommunityManageRP> pRequest)
        {
            // Common is passed on unchanged as the query string for CommunityBLL.GetCommunityList,
            // together with the paging values.
            string QueryString = pRequest.Parameters.Common;
            int PageIndex = pRequest.Parameters.PageIndex;
            int PageNum = pRequest.Parameters.PageNum;

            CommunityBLL communityBLL = new CommunityBLL(this.CurrentUserInfo);
           
            return communityBLL.GetCommunityList(QueryString,PageIndex,PageNum);
        }

        /// <summary>
        /// 分页-获取社区列表 对话页面
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetCommunityDetail(APIRequest<CommunityManageRP> pRequest)
        {
            // TID selects the post whose detail is paged with PageIndex and PageNum.
            string TID = pRequest.Parameters.TID;
            int PageIndex = pRequest.Parameters.PageIndex;
            int PageNum = pRequest.Parameters.PageNum;

            CommunityBLL communityBLL = new CommunityBLL(this.CurrentUserInfo);

            return communityBLL.GetCommunityDetail(TID, PageIndex,PageNum);
        }

        /// <summary>
        /// 根据id 获取活动详细
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetActivityByID(APIRequest<CommunityManageRP> pRequest)
        {
            string TID = pRequest.Parameters.TID;
            ActivityBLL activityBLL = new ActivityBLL(this.CurrentUserInfo);
            // Looks up an activity through ActivityBLL and returns the result as is; the TID
            // string is passed on without parsing.
            return activityBLL.GetActivityByID(TID);
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object SaveCommunity(APIRequest<CommunityManageRP> pRequest)
        {
            string TID = pRequest.Parameters.TID;
            string Title = pRequest.Parameters.Title;
            string MainContent = pRequest.Parameters.MainContent;
            string ParentID = pRequest.Parameters.ParentID;
            // NoteID stays empty for a top-level post. A reply looks up the top post of its thread
            // through GetOrgNoteID, before the transaction below is opened.
            string NoteID = "";
            if (ParentID!=null && ParentID !="")
            {
                //找到 顶端 
                NoteID = new CommunityBLL(this.CurrentUserInfo).GetOrgNoteID(ParentID);
            }
            IDbTransaction pTran = new TransactionHelper(this.CurrentUserInfo).CreateTransaction();
            using (pTran.Connection)
            {
                try
                {
                    MS31_SchoolCommunityInfo post = new MS31_SchoolCommunityInfo();
                    MS31_SchoolCommunityDAO postDAO = new MS31_SchoolCommunityDAO(this.CurrentUserInfo);

                    // A non-empty TID means an edit, so the stored post is loaded. Guid.Parse
                    // throws FormatException for a TID that is not a GUID, and the
                    // OperationExpection handler below does not catch it.
                    if (!string.IsNullOrEmpty(TID))
                    {
                        post = postDAO.GetByID(Guid.Parse(TID));
                    }
                    else
                    {
                        // A new post gets a fresh TID and starts with IsEssence and IsTop at 0.
                        // IsNew is 0 when the post has no ParentID and 1 when it is a reply.
                        post.TID = Guid.NewGuid();
                        post.IsEssence = 0;
                        if (ParentID == null || ParentID == "")
                        {
                            post.IsNew = 0;
                        }
                        else
                        {
                            post.IsNew = 1;
                        }
                        
                        post.IsTop = 0;
                    }
                    // These four fields are set from the current user and the request on both
                    // create and edit, so an edit also records the editing person as PersonID.
                    post.PersonID = ((BasicUserInfo)CurrentUserInfo).PersonID;
                    post.Title = Title;
                    post.MainContent = MainContent;
                    post.ParentID = ParentID;

                    if (!string.IsNullOrEmpty(TID))
                    {
                        postDAO.UpdateNotNull(post, pTran);
                    }
                    else
                    {
                        postDAO.Create(post,pTran);

                        // Only a newly created reply touches its thread's top post, setting
                        // LastAnswerDateTime to now in the same transaction, so both writes commit
                        // or roll back together. Edits leave the top post unchanged.
                        if (!string.IsNullOrEmpty(NoteID))
                        {
                            MS31_SchoolCommunityInfo noteInfo = new MS31_SchoolCommunityInfo();
                            // The newly constructed object is replaced at once by the post loaded
                            // for NoteID, whose GUID came from GetOrgNoteID.
                            noteInfo = postDAO.GetByID(Guid.Parse(NoteID));
                            noteInfo.LastAnswerDateTime = DateTime.Now;
                            postDAO.UpdateNotNull(noteInfo, pTran);
                        }
                    }

                    
                    pTran.Commit();
                }
                catch (OperationExpection ex)
                {
                    // Rollback runs only while the connection is open. The OperationExpection is
                    // then rethrown as APIException with its code and message, and the finally
                    // block disposes the transaction in every case.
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

            return new EmptyResponseData();
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object Delete(APIRequest<CommunityManageRP> pRequest)
        {
            string TID = pRequest.Parameters.TID;

            IDbTransaction pTran = new TransactionHelper(this.CurrentUserInfo).CreateTransaction();
            using (pTran.Connection)
            {
                try
                {
                    MS31_SchoolCommunityInfo post = new MS31_SchoolCommunityInfo();
                    MS31_SchoolCommunityDAO postDAO = new MS31_SchoolCommunityDAO(this.CurrentUserInfo);

                    // The post is loaded by TID first, and that loaded object is what gets
                    // deleted. A malformed TID fails in Guid.Parse before any delete.
                    post = postDAO.GetByID(Guid.Parse(TID));
                    postDAO.Delete(post, pTran);


                    pTran.Commit();
                }
                catch (OperationExpection ex)
                {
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

            return new EmptyResponseData();
        }

        /// <summary>
        /// 精华操作
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object Essence(APIRequest<CommunityManageRP> pRequest)
        {
            string TID = pRequest.Parameters.TID;
            // Operate compares Type with exact, case-sensitive strings, so "Essence" here and the
            // lowercase "top", "good" and "see" must match its checks.
            string Type = "Essence";

            return Operate(TID, Type);
        }

        /// <summary>
        /// 置顶操作
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object Top(APIRequest<CommunityManageRP> pRequest)
        {
            string TID = pRequest.Parameters.TID;
            string Type = "top";

            return Operate(TID, Type);
        }

        //点赞
        public object Good(APIRequest<CommunityManageRP> pRequest)
        {
            string TID = pRequest.Parameters.TID;
            string Type = "good";

            return Operate(TID, Type);
        }

        //加关注
        public object See(APIRequest<CommunityManageRP> pRequest)
        {
            string TID = pRequest.Parameters.TID;
            string Type = "see";

            return Operate(TID, Type);
        }
        
        #region 操作
        /// <summary>
        /// 精华 置顶 等操作
        /// </summary>
        /// <param name="TID"></param>
        /// <param name="Type"></param>
        /// <returns></returns>
        public object Operate(string TID,string Type)
        {
            // One transaction covers whichever write the Type selects. A Type that matches none of
            // the four branches writes nothing, still commits, and returns EmptyResponseData.
            IDbTransaction pTran = new TransactionHelper(this.CurrentUserInfo).CreateTransaction();
            using (pTran.Connection)
            {
                try
                {
                    //需要修改微社区的相应标志
                    if (Type == "Essence" || Type == "top")
                    {
                        MS31_SchoolCommunityInfo post = new MS31_SchoolCommunityInfo();
                        MS31_SchoolCommunityDAO postDAO = new MS31_SchoolCommunityDAO(this.CurrentUserInfo);

                        post = postDAO.GetByID(Guid.Parse(TID));

                        // Essence and top only ever set their flag to 1; nothing here sets it back
                        // to 0, and repeating the call writes the same value again.
                        switch (Type)
                        {
                            case "Essence":
                                post.IsEssence = 1;
                                break;
                            case "top":
                                post.IsTop = 1;
                                break;
                        }
                        postDAO.UpdateNotNull(post, pTran);
                    }
                    else  if (Type == "good" || Type =="see")
                    {
                        //需要在关联表中做相应操作
                        TS31_01_NoteOperationDAO opDao = new TS31_01_NoteOperationDAO(this.CurrentUserInfo);
                        // Each like or follow inserts a new operation row with DoCount 1, the
                        // current person, and the post's TID as NoteID. It does not look for an
                        // earlier row, so repeated calls add further rows.
                        TS31_01_NoteOperationInfo opInfo = new TS31_01_NoteOperationInfo();
                        
                        opInfo.PersonID = ((BasicUserInfo)CurrentUserInfo).PersonID;//个人ID
                        opInfo.NoteID = TID;//TID
                        opInfo.Type = Type;
                        opInfo.DoCount = 1;//次数

                        opDao.Create(opInfo, pTran);

                    }
                    
                    pTran.Commit();
                }
                catch (OperationExpection ex)
                {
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

            return new EmptyResponseData();
        }
        #endregion
    }
}
