/*
 * Handles lauds API requests, choosing one of three actions by the current user's Behavior string:
 * reading laud numbers, recording a laud on a record, or awarding score when a homework is shared.
 * Laud and share both start by loading the record's student, school, class and score rule through
 * LaudBLL.GetClassAndScoreByRecord. Their writes then run in a transaction from TransactionHelper.
 * SaveHomeworkScore inserts a person-score row and then calls SaveOldScore, passing both the same
 * transaction that the caller commits afterwards. Each action's result is wrapped in
 * LaudsManageRD.Datas.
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
using DALMERO.DAL.Module;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.ApplicationService.Module.ModuleAPI.Lauds.LaudsManage
{
    public class LaudsManageAH : BaseActionHandler<LaudsManageRP, LaudsManageRD>
    {
        protected override LaudsManageRD ProcessRequest(APIRequest<LaudsManageRP> pRequest)
        {
            object result = null;

            // Any Behavior not listed leaves result null, so the response carries null Datas
            // instead of an error.
            switch (this.CurrentUserInfo.Behavior)
            {
                case "GetRecordLaudNum":
                    result = GetRecordLaudNum(pRequest);
                    break;
                case "HomeworkLauds":
                    result = HomeworkLauds(pRequest);
                    break;
                case "HomeworkShare":
                    result = DoShareHomeworkGetScore(pRequest);
                    break;
                default:
                    break;
            }

            return new LaudsManageRD() { Datas = result };
        }
        /// <summary>
        /// 获取点赞人数及当前用户点赞记录
        /// </summary>
        public object GetRecordLaudNum(APIRequest<LaudsManageRP> pRequest)
        {
            /*查询参数*/
            string recordId = pRequest.Parameters.RecordID;
            string RType = pRequest.Parameters.RType;
            string PersonID = pRequest.Parameters.PersonID;

            // The three request values are passed on exactly as received, with no check for null
            // or empty.
            return new LaudBLL(CurrentUserInfo).GetRecordLaudNum(recordId,RType,PersonID);
        }
        /// <summary>
        /// 作业点赞
        /// </summary>
        public object HomeworkLauds(APIRequest<LaudsManageRP> pRequest)
        {
            /*查询参数*/
            string recordId = pRequest.Parameters.RecordID;
            string RType = pRequest.Parameters.RType;
            string PersonID = pRequest.Parameters.PersonID;

            // Table 0 holds the record's class, student and score-rule columns used by
            // SaveHomeworkScore. The first cell of table 1 is the number that gates the reward
            // below.
            DataSet ds = new LaudBLL(CurrentUserInfo).GetClassAndScoreByRecord(recordId, RType);
            DataTable dtClass = ds.Tables[0];
            DataTable dtNum = ds.Tables[1];
 
            // The using block disposes the transaction's connection when it exits, whether the
            // code succeeds or throws.
            IDbTransaction currentTransaction = new TransactionHelper(this.CurrentUserInfo).CreateTransaction();
            using (currentTransaction.Connection)
            {
                try
                {
                    MS33_DoLaudInfo laud = new MS33_DoLaudInfo();
                    MS33_DoLaudDAO laudDAO = new MS33_DoLaudDAO(CurrentUserInfo);
                    laud.TID = Guid.NewGuid();
                    // Only an empty PersonID is replaced, with a fresh random GUID, so each such
                    // laud is stored under a distinct person. A null PersonID is not equal to ""
                    // and stays null.
                    laud.PersonID = PersonID == "" ? Guid.NewGuid().ToString() : PersonID;
                    laud.RCount = 1;
                    laud.RecordID = recordId;
                    laud.RType = RType;
                    laudDAO.Create(laud, currentTransaction);

                    // 点赞获得奖励
                    if(dtClass.Rows.Count>0 && Convert.ToInt32(dtNum.Rows[0][0])<=2 && dtClass.Rows[0]["ClassID"].ToString() != "-1"){
                        // This runs only when table 0 has a row, table 1's first cell is at most
                        // 2, and ClassID is not "-1". For example, a value of 2 awards score and a
                        // value of 3 does not. The laud's own TID becomes the score's source
                        // record.
                        SaveHomeworkScore(dtClass, laud.TID.ToString(), currentTransaction);
                    }

                    // Commit comes only after the laud row and any score rows are written in this
                    // transaction.
                    currentTransaction.Commit();
                }
                catch (OperationExpection ex)
                {

                    // Rollback is attempted only while the connection is still open. Exception
                    // types other than OperationExpection are not caught here; they propagate, and
                    // finally still disposes.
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
            // The caller gets an empty response, not an updated laud count.
            return new EmptyResponseData();
        }
        /// <summary>
        /// 作业分享
        /// </summary>
        public object DoShareHomeworkGetScore(APIRequest<LaudsManageRP> pRequest)
        { 
            /*查询参数*/
            string recordId = pRequest.Parameters.RecordID;
            string RType = pRequest.Parameters.RType;

            // Only the first table of this three-argument lookup is used.
            DataTable dtClass = new LaudBLL(CurrentUserInfo).GetClassAndScoreByRecord(recordId, RType, "作业被分享").Tables[0];

            // 分享获得奖励（每条作业一次）
            if (dtClass.Rows.Count > 0 && dtClass.Rows[0]["ClassID"].ToString() != "-1")
            {
                // A transaction is opened only when a reward applies. With no catch here, an
                // exception leaves without Commit, and the using block still disposes the
                // connection.
                IDbTransaction currentTransaction = new TransactionHelper(this.CurrentUserInfo).CreateTransaction();
                using (currentTransaction.Connection)
                {
                    // Unlike a laud, which uses its laud row's TID, a share uses the record ID as
                    // the score's source, so the source is the same for every share of that
                    // record.
                    SaveHomeworkScore(dtClass, recordId, currentTransaction);
                    currentTransaction.Commit();
                }
            }
            return new EmptyResponseData();
        }
        /// <summary>
        /// 给作业的学生记作业积分（积分明细与旧积分）
        /// </summary>
        /// <param name="dtClass">作业的学生、学校、班级与积分规则</param>
        /// <param name="moduleID">积分来源记录</param>
        private void SaveHomeworkScore(DataTable dtClass, string moduleID, IDbTransaction currentTransaction)
        {
            TS11_01_PersonScoreDAO personScoreDAO = new TS11_01_PersonScoreDAO(CurrentUserInfo);
            TS11_01_PersonScoreInfo personScore = new TS11_01_PersonScoreInfo();
            personScore.TID = Guid.NewGuid();

            // This overwrites SchoolID on the handler's CurrentUserInfo, and it stays changed for
            // the rest of the request.
            this.CurrentUserInfo.SchoolID = dtClass.Rows[0]["SchoolID"].ToString();// 实例化学校时有用到
            // Only the first row of dtClass is read; any further rows are ignored.
            personScore.ClassID = dtClass.Rows[0]["ClassID"].ToString();
            personScore.PersonID = dtClass.Rows[0]["StudentID"].ToString();   
            personScore.ScoreID = dtClass.Rows[0]["ScoreID"].ToString();        

            // 获取加分
            personScore.score = Convert.ToInt32(dtClass.Rows[0]["Score"]);

            // 获取模块类型
            personScore.ModuleType = "homework";
            // ModuleID is the caller-supplied source: a laud TID or a record ID.
            personScore.ModuleID = moduleID;

            // The Score column above goes through Convert.ToInt32, which throws if that column is
            // DBNull.
            personScoreDAO.Create(personScore, currentTransaction);

            // The same student, score and class are passed to SaveOldScore in the same
            // transaction, so both writes share the caller's commit.
            new LaudDAO(CurrentUserInfo).SaveOldScore(personScore.PersonID,personScore.score.Value, dtClass.Rows[0]["ClassID"].ToString(), currentTransaction);
        }
    }
}
