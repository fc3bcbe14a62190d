/*
 * Serves the homework API. ProcessRequest picks one handler by CurrentUserInfo.Behavior and wraps
 * that handler's result in HomeworkManageRD.Datas. The read handlers turn HomeworkInfoDAO DataSets
 * into anonymous objects for serialization. The write handlers each open one transaction, insert
 * or update exam log rows, and commit. SubmitAnswerInfo only writes when GetHomeworkByCode finds a
 * log for the submit code, so SubmitHomeworkInfo or SubmitTestingPaperLog, which create logs with
 * fresh submit codes, must run first. A score of -1 marks a log with no select part or no spoken
 * part; reports show it as 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMERO.ApplicationService.Base;
using System.Data;
using System.ServiceModel;
using DALMERO.Entity;
using DALMERO.DAL;
using Newtonsoft.Json;

namespace DALMERO.ApplicationService.Module.ModuleAPI.Question.HomeworkManage
{
    /// <summary>
    /// Handlers share CurrentUserInfo with every DAO they create, so a change made to it by one
    /// step is seen by the DAOs created after it.
    /// </summary>
    public class HomeworkManageAH : BaseActionHandler<HomeworkManageRP, HomeworkManageRD>
    {

        /// <summary>
        /// Each case writes only to data. The response always carries a HomeworkManageRD, even when
        /// data stays null.
        /// </summary>
        protected override HomeworkManageRD ProcessRequest(APIRequest<HomeworkManageRP> pRequest)
        {
            object data = null;
            // Behavior is matched exactly, including case. Any other value falls through to
            // default.
            switch (CurrentUserInfo.Behavior)
            {
                //作业列表
                case "GetHomeworkPage":
                    data = GetHomeworkPage(pRequest);
                    break;
                //题目预览
                case "GetHomeworkDetailPage":
                    data = GetHomeworkDetailPage(pRequest);
                    break;
                //学生做题列表
                case "GetHomeworkPageByModeID":
                    data = GetHomeworkPageByModeID(pRequest);
                    break;
                //作业报告
                case "GetHomeworkReport":
                    data = GetHomeworkReport(pRequest);
                    break;
                //提交时保存记录
                case "SubmitHomeworkInfo":
                    data = SubmitHomeworkInfo(pRequest);
                    break;
                //保存学生做题记录
                case "SubmitAnswerInfo":
                    data = SubmitAnswerInfo(pRequest);
                    break;
                case "AddIntegral":
                    data = AddIntegral(pRequest);
                    break;
                case "SubmitTestingPaperLog":
                    data = SubmitTestingPaperLog(pRequest);
                    break;
                // An unknown behavior returns Datas = null rather than an error.
                default:
                    break;
            }

            // Datas holds whatever the handler built: a DataTable, a list, a string, an int or an
            // anonymous object.
            return new HomeworkManageRD { Datas = data };
        }

        /// <summary>
        /// 作业列表
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetHomeworkPage(APIRequest<HomeworkManageRP> pRequest)
        {
            string CourseID = pRequest.Parameters.CourseID;
            // The raw first table is returned as is, so its column names reach the client
            // unchanged.
            DataSet dsData = new DALMERO.DAL.Module.HomeworkInfoDAO(CurrentUserInfo).GetHomeworkPage(CourseID);
            return dsData.Tables[0];
        }


        /// <summary>
        /// 题目预览
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetHomeworkDetailPage(APIRequest<HomeworkManageRP> pRequest)
        {
            string ModeID = pRequest.Parameters.ModeID;
            DataSet dsData = new DALMERO.DAL.Module.HomeworkInfoDAO(CurrentUserInfo).GetHomeworkDetailPage(ModeID);
            DataTable dtModeContent = dsData.Tables[0];
            DataTable dtNextMode = dsData.Tables[1];
            // The DAO's second table holds at most one useful row, the next mode. With no next
            // mode, rModeId stays "".
            string rModeId = "";
            if (dtNextMode.Rows.Count > 0)
            {
                rModeId = dtNextMode.Rows[0]["Mode_Id"].ToString();
            }
            object obj = new object();
            List<object> list = new List<object>();
            foreach (DataRow row in dtModeContent.Rows)
            {
                obj = new object();
                // Every item carries the same rModeId, so the client can read the next mode from
                // any element.
                obj = new
                {
                    ModeId = row["Mode_Id"].ToString(),
                    EngTitle = row["Eng_Sentence"].ToString(),
                    CNTitle = row["Chn_Sentence"].ToString(),
                    PicUrl = row["Pic_Url"].ToString(),
                    AudioUrl = row["Audio_Url"].ToString(),
                    VideoUrl = row["Video_Url"].ToString(),
                    AudioTime = row["AudioLength"].ToString(),
                    OrderId = row["Sort"].ToString(),
                    rModeId = rModeId,
                };
                list.Add(obj);
            }
            return list;
        }


        /// <summary>
        /// 学生做题列表
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetHomeworkPageByModeID(APIRequest<HomeworkManageRP> pRequest)
        {
            string ModeID = pRequest.Parameters.ModeID; //模板ID
            // The DataSet is read as the mode row(s) in table 0 and the next mode in table 1, the
            // same shape GetHomeworkDetailPage uses.
            DataSet dsData = new DALMERO.DAL.Module.HomeworkInfoDAO(CurrentUserInfo).GetHomeworkPageByModeID(ModeID);
            DataTable dtHomeworkMode = dsData.Tables[0];
            DataTable dtNextMode = dsData.Tables[1];
            string rModeId = "";
            if (dtNextMode.Rows.Count > 0)
            {
                rModeId = dtNextMode.Rows[0]["Mode_Id"].ToString();
            }
            object obj = new object();
            foreach (DataRow row in dtHomeworkMode.Rows)
            {
                obj = new object();
                obj = new
                {
                    ModeId = row["Mode_Id"].ToString(),
                    ModeCoverPic = row["Mode_Cover_Pic"].ToString(),
                    ModeName = row["Mode_Name"].ToString(),
                    ModeType = row["Mode_Type"].ToString(),
                    ModeBgColor = row["Mode_BgColor"].ToString(),
                    ModeSort = row["Mode_Sort"].ToString(),
                    StatisticType = row["Statistic_Type"].ToString(),
                    LinkUrl = row["LinkUrl"].ToString(),
                    rModeId = rModeId,
                };
            }
            return obj;
        }


        /// <summary>
        /// 作业报告
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetHomeworkReport(APIRequest<HomeworkManageRP> pRequest)
        {
            string SubmitID = pRequest.Parameters.SubmitID;//提交ID
            string SubmitCode = pRequest.Parameters.SubmitCode;
            // When no SubmitID is sent, it is looked up from SubmitCode. If that lookup finds no
            // row, SubmitID stays null or empty and is passed on unchanged.
            if (string.IsNullOrEmpty(SubmitID))
            {
                DataTable dt = new DALMERO.DAL.Module.HomeworkInfoDAO(CurrentUserInfo).GetSubmitIDBySubmitCode(SubmitCode).Tables[0];
                if (dt.Rows.Count > 0)
                {
                    SubmitID = dt.Rows[0]["TID"].ToString();
                }
            }
            string ShowType = pRequest.Parameters.ShowType;
            // ShowType defaults to "1", so a plain request lists only the wrong select answers.
            if (string.IsNullOrEmpty(ShowType))
            {
                ShowType = "1";//1查看错题 2查看对题 3查看所有
            }
            // Only the select details are filtered by ShowType. Spoken details are always listed
            // in full by GetReportByTID.
            return GetReportByTID(SubmitID, ShowType);
        }


        /// <summary>
        /// 提交时保存记录
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object SubmitHomeworkInfo(APIRequest<HomeworkManageRP> pRequest)
        {
            SaveLog Logs = pRequest.Parameters.SaveLog;
            string SubmitCode = "";//生成做题记录ID

            // The same transaction pattern recurs in every write handler. Disposing the connection
            // through using ends the connection after commit or rollback.
            IDbTransaction mTransaction = new DALMERO.DAL.Base.TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (mTransaction.Connection)
            {
                try
                {
                    MS75_StudentExamingLogDAO dao = new MS75_StudentExamingLogDAO(CurrentUserInfo);
                    MS75_StudentExamingLogInfo model = new MS75_StudentExamingLogInfo();
                    model.TID = Guid.NewGuid();
                    model.StudentID = Logs.StudentID;
                    model.HomeworkID = Logs.HomeworkID;
                    model.CourseUnitName = Logs.CourseUnitName;
                    // The format yields 17 digits down to milliseconds. Dropping the first two
                    // year digits leaves a 15-digit code. Two submissions in the same millisecond
                    // would get the same code.
                    string sCode = DateTime.Now.ToString("yyyyMMddHHmmssfff");
                    sCode = sCode.Substring(2, sCode.Length - 2);
                    model.SubmitCode = sCode;
                    SubmitCode = sCode;
                    model.SeriesID = Logs.SeriesID;
                    model.CourseID = Logs.courseId;
                    // TableRemark is a fixed literal here. SubmitTestingPaperLog leaves it unset.
                    model.TableRemark = "CMS_S_YOYO_Unit";
                    dao.Create(model, mTransaction);

                    // Commit is reached only if Create did not throw. Only OperationExpection is
                    // turned into an APIException with its error code; other exception types pass
                    // through unchanged.
                    mTransaction.Commit();
                }
                catch (DALMERO.BLL.Common.OperationExpection ex)
                {
                    // Rollback is only tried while the connection is still open.
                    if (mTransaction.Connection != null && mTransaction.Connection.State == ConnectionState.Open)
                    {
                        mTransaction.Rollback();
                        mTransaction.Dispose();
                    }
                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    mTransaction.Dispose();
                }
            }
            // The client gets the generated SubmitCode, not the row's TID. That code is what
            // SubmitAnswerInfo later receives as SaveData.SubmitCode.
            return SubmitCode;
        }



        /// <summary>
        /// 保存学生做题记录
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object SubmitAnswerInfo(APIRequest<HomeworkManageRP> pRequest)
        {
            SaveData Logs = pRequest.Parameters.SaveData;
            string rLogID = "";
            IDbTransaction mTransaction = new DALMERO.DAL.Base.TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (mTransaction.Connection)
            {
                try
                {
                    // With no SubmitCode, nothing is written, the empty transaction is still
                    // committed, and "" is returned.
                    if (!string.IsNullOrEmpty(Logs.SubmitCode))
                    {
                        // Finds the existing log row for this submit code and student. Table 0
                        // supplies HomeworkID, ClassID and the log TID.
                        DataSet dsLog = new DALMERO.DAL.Module.HomeworkInfoDAO(CurrentUserInfo).GetHomeworkByCode(Logs.SubmitCode, Logs.StudentID);
                        // Reads the integral settings. If that table is empty, FinishTest and
                        // FinishSpoken stay 0, and CalcIntegral then returns 0 for any score.
                        DataTable dtIntegral = new DALMERO.DAL.Module.HomeworkInfoDAO(CurrentUserInfo).GetReportSetIntegral().Tables[0];
                        int FinishTest = 0;
                        int FinishSpoken = 0;
                        if (dtIntegral.Rows.Count > 0)
                        {
                            FinishTest = Convert.ToInt32(dtIntegral.Rows[0]["FinishTest"]);
                            FinishSpoken = Convert.ToInt32(dtIntegral.Rows[0]["FinishSpoken"]);
                        }
                        DataTable dt = dsLog.Tables[0];//作业提交记录
                        // If no log matches the code, nothing is written and rLogID stays "".
                        if (dt.Rows.Count > 0)
                        {
                            int HomeworkID = Convert.ToInt32(dt.Rows[0]["HomeworkID"]);
                            string StudentID = dt.Rows[0]["HomeworkID"].ToString();
                            string ClassID = dt.Rows[0]["ClassID"].ToString();
                            string LogID = dt.Rows[0]["TID"].ToString();
                            rLogID = LogID;
                            #region
                            TS75_01_ExamDetailLogDAO daoExamDetailLog = new TS75_01_ExamDetailLogDAO(CurrentUserInfo);

                            // Removes the rows that DeleteByLogID matches for this log and exam
                            // before inserting new ones, so resubmitting the same exam replaces
                            // rather than duplicates its detail log.
                            daoExamDetailLog.DeleteByLogID(LogID, Logs.ExamID, mTransaction);

                            TS75_01_ExamDetailLogInfo modelExamDetailLog = new TS75_01_ExamDetailLogInfo();
                            // This new TID becomes the DetailID that links every select and talk
                            // row created below to this exam detail log.
                            modelExamDetailLog.TID = Guid.NewGuid();
                            string DetailID = modelExamDetailLog.TID.ToString();

                            modelExamDetailLog.LogID = LogID;
                            modelExamDetailLog.ExamID = Logs.ExamID;


                            int totalAnswerTime = 0;
                            // -1 means "no answers of this kind were sent". That sentinel drives
                            // the integral choice below, AddIntegral's remark and the report's log
                            // lookups.
                            int testScore = -1;
                            int talkScore = -1;
                            TS75_02_SelectDetailLogInfo modelSelectDetail = new TS75_02_SelectDetailLogInfo();
                            List<TS75_02_SelectDetailLogInfo> selectList = new List<TS75_02_SelectDetailLogInfo>();
                            // Doubles keep the division below fractional. IsRight is added as 0 or
                            // 1, so rightCount is the number of correct answers.
                            double selectCount = 0;
                            double rightCount = 0;
                            if (Logs.selects != null && Logs.selects.Count > 0)
                            {
                                foreach (var selectAnswer in Logs.selects)
                                {
                                    modelSelectDetail = new TS75_02_SelectDetailLogInfo();
                                    modelSelectDetail.TID = Guid.NewGuid();
                                    modelSelectDetail.DetailID = DetailID;
                                    modelSelectDetail.ExQuestionID = selectAnswer.ExDetailID;
                                    modelSelectDetail.StudentAnswer = selectAnswer.StudentAnswer;
                                    modelSelectDetail.IsRight = selectAnswer.IsRight;
                                    modelSelectDetail.AnswerTime = selectAnswer.AnswerTime;
                                    totalAnswerTime += selectAnswer.AnswerTime;
                                    rightCount += selectAnswer.IsRight;
                                    selectCount += 1;
                                    selectList.Add(modelSelectDetail);
                                }
                                // The percentage is rounded to two decimals, then scaled and
                                // truncated. For example, 3 right of 4 gives 0.75, then 75. This
                                // runs only when at least one select exists, so selectCount is
                                // never 0 here.
                                testScore = (int)(Math.Round(rightCount / selectCount, 2) * 100);//题目得分
                            }
                            List<TS75_03_TalkDetailLogInfo> talkList = new List<TS75_03_TalkDetailLogInfo>();
                            TS75_03_TalkDetailLogInfo modelTalkDetail = new TS75_03_TalkDetailLogInfo();


                            double talkCount = 0;
                            double totalTalkScore = 0;
                            if (Logs.talks != null && Logs.talks.Count > 0)
                            {
                                foreach (var talk in Logs.talks)
                                {
                                    modelTalkDetail = new TS75_03_TalkDetailLogInfo();
                                    modelTalkDetail.TID = Guid.NewGuid();
                                    modelTalkDetail.DetailID = DetailID;
                                    modelTalkDetail.ExQuestionID = talk.ExDetailID;
                                    modelTalkDetail.Integrity = talk.Integrity;
                                    modelTalkDetail.Fluency = talk.Fluency;
                                    modelTalkDetail.Speaks = talk.Speaks;
                                    modelTalkDetail.Phoneme = talk.Phoneme;
                                    modelTalkDetail.StudentAudioUrl = talk.StudentAudioUrl;
                                    modelTalkDetail.AnswerTime = talk.AnswerTime;
                                    modelTalkDetail.TalkScore = talk.TalkScore;
                                    modelTalkDetail.QsTitle = talk.QsTitle;
                                    modelTalkDetail.SysAudioUrl = talk.SysAudioUrl;
                                    totalAnswerTime += talk.AnswerTime;
                                    totalTalkScore += talk.TalkScore;
                                    talkCount += 1;
                                    talkList.Add(modelTalkDetail);
                                }
                                // The average spoken score uses Math.Round's default to-even
                                // rounding. For example, scores 80 and 85 average 82.5, which
                                // becomes 82. Answer times from both kinds were summed above, but
                                // ExamingTime below uses the client-sent Logs.AnswerTime instead.
                                talkScore = Convert.ToInt32(Math.Round(totalTalkScore / talkCount, 0));//题目得分

                            }
                            modelExamDetailLog.ExamingTime = Logs.AnswerTime;
                            modelExamDetailLog.TestScore = testScore;
                            modelExamDetailLog.TalkScore = talkScore;
                            int selAddIntegral = 0;
                            int speAddIntegral = 0;
                            modelExamDetailLog.Integral = 0;
                            // Integral is awarded only when the log's HomeworkID is positive. A
                            // log created by SubmitTestingPaperLog carries HomeworkID "-1" and
                            // would get 0.
                            if (HomeworkID > 0)
                            {
                                selAddIntegral = CalcIntegral(testScore, FinishTest);
                                speAddIntegral = CalcIntegral(talkScore, FinishSpoken);
                                // When both select and spoken answers were sent, the spoken
                                // integral set next replaces the select one.
                                if (testScore != -1)
                                {
                                    modelExamDetailLog.Integral = selAddIntegral;
                                }
                                if (talkScore != -1)
                                {
                                    modelExamDetailLog.Integral = speAddIntegral;
                                }
                            }
                            // The exam detail row is created first, then its select and talk rows,
                            // all in the same transaction, so they commit or roll back together.
                            daoExamDetailLog.Create(modelExamDetailLog, mTransaction);
                            TS75_02_SelectDetailLogDAO daoSelectDetail = new TS75_02_SelectDetailLogDAO(CurrentUserInfo);
                            foreach (var selectDetail in selectList)
                            {
                                daoSelectDetail.Create(selectDetail, mTransaction);
                            }
                            TS75_03_TalkDetailLogDAO daoTalkDetail = new TS75_03_TalkDetailLogDAO(CurrentUserInfo);
                            foreach (var talkDetail in talkList)
                            {
                                daoTalkDetail.Create(talkDetail, mTransaction);
                            }



                            #endregion
                        }
                    }
                    // Commits even when nothing was written, because an unmatched code only skips
                    // the inserts.
                    mTransaction.Commit();
                }
                catch (DALMERO.BLL.Common.OperationExpection ex)
                {
                    if (mTransaction.Connection != null && mTransaction.Connection.State == ConnectionState.Open)
                    {
                        mTransaction.Rollback();
                        mTransaction.Dispose();
                    }
                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    mTransaction.Dispose();
                }
            }
            // Returns the log TID the details were attached to, or "" when no log was found.
            return rLogID;
        }




        /// <summary>
        /// 给学生加积分
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object AddIntegral(APIRequest<HomeworkManageRP> pRequest)
        {
            string SubmitID = pRequest.Parameters.SubmitID;
            int Integral = 0;
            IDbTransaction mTransaction = new DALMERO.DAL.Base.TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (mTransaction.Connection)
            {
                try
                {
                    // An empty SubmitID skips all work and returns 0.
                    if (!string.IsNullOrEmpty(SubmitID))
                    {
                        MS75_StudentExamingLogDAO dao = new MS75_StudentExamingLogDAO(CurrentUserInfo);
                        MS75_StudentExamingLogInfo model = new MS75_StudentExamingLogInfo();
                        // Each row is one exam detail log belonging to the submission. The loop
                        // awards every row whose IsAddScore is still 0.
                        DataTable dt = new DALMERO.DAL.Module.HomeworkInfoDAO(CurrentUserInfo).GetHomeworkByID(SubmitID).Tables[0];
                        if (dt.Rows.Count > 0)
                        {
                            foreach (DataRow drInfo in dt.Rows)
                            {
                                // Overwrites the shared CurrentUserInfo.SchoolID with the row's
                                // school. The LaudDAO created below, and any later DAO, sees the
                                // changed value.
                                if (!string.IsNullOrEmpty(drInfo["SchoolID"].ToString()))
                                {
                                    CurrentUserInfo.SchoolID = drInfo["SchoolID"].ToString();
                                }
                                int HomeworkID = Convert.ToInt32(drInfo["HomeworkID"]);
                                string StudentID = drInfo["StudentID"].ToString();
                                string ClassID = drInfo["ClassID"].ToString();
                                string LogID = drInfo["TID"].ToString();
                                int TestScore = Convert.ToInt32(drInfo["TestScore"]);
                                int TalkScore = Convert.ToInt32(drInfo["TalkScore"]);
                                int Score = Convert.ToInt32(drInfo["Integral"]);
                                // The returned total counts every row's integral, including rows
                                // already awarded earlier. Repeated calls therefore report the
                                // same total while adding no new points.
                                Integral += Score;
                                string remark = "";
                                // When both scores are present, the spoken remark set next wins,
                                // matching the integral choice in SubmitAnswerInfo.
                                if (TestScore != -1)
                                {
                                    remark = "完成X-World题目作业";
                                }
                                if (TalkScore != -1)
                                {
                                    remark = "完成X-World口语作业";
                                }
                                // IsAddScore = 0 means not yet awarded. Setting it to 1 after
                                // SaveOldScore stops a later call from adding the same points
                                // again.
                                if (Convert.ToInt32(drInfo["IsAddScore"]) == 0)
                                {
                                    new DALMERO.DAL.Module.LaudDAO(CurrentUserInfo).SaveOldScore(StudentID, Score, ClassID, remark, mTransaction);
                                    //更新已加过积分的记录
                                    model = new MS75_StudentExamingLogInfo();
                                    model.TID = Guid.Parse(SubmitID);
                                    model.IsAddScore = 1;
                                    // UpdateNotNull is given only TID and IsAddScore, so only that
                                    // flag is meant to change on the log identified by SubmitID.
                                    dao.UpdateNotNull(model, mTransaction);
                                }
                            }
                        }
                        else
                        {
                            // When GetHomeworkByID finds no rows, the total is read from the first
                            // cell of GetScoreByID's first table. Convert.ToInt32 throws if that
                            // cell is not a number.
                            DataTable dtRes = new DALMERO.DAL.Module.HomeworkInfoDAO(CurrentUserInfo).GetScoreByID(SubmitID).Tables[0];
                            if (dtRes.Rows.Count > 0)
                            {
                                Integral = Convert.ToInt32(dtRes.Rows[0][0].ToString());
                            }
                        }

                    }
                    // Score records and IsAddScore updates from all rows commit together.
                    mTransaction.Commit();
                }
                catch (DALMERO.BLL.Common.OperationExpection ex)
                {
                    if (mTransaction.Connection != null && mTransaction.Connection.State == ConnectionState.Open)
                    {
                        mTransaction.Rollback();
                        mTransaction.Dispose();
                    }
                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    mTransaction.Dispose();
                }
            }
            // Integral is the summed points, or the looked-up score, or 0.
            return Integral;
        }


        /// <summary>
        /// 小测卷 插入记录 返回submitid同时返回口语题还刷选择
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object SubmitTestingPaperLog(APIRequest<HomeworkManageRP> pRequest)
        {
            string ExamCode = pRequest.Parameters.ExamCode;

            string outSubmitCode = "";
            string type = "";

            IDbTransaction mTransaction = new DALMERO.DAL.Base.TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (mTransaction.Connection)
            {
                try
                {
                    #region 判断小测卷类别
                    // Each row of this table describes one question type of the test paper
                    // identified by ExamCode.
                    DataTable dtQsType = new DALMERO.DAL.Module.HomeworkInfoDAO(CurrentUserInfo).GetHomeworkQsType(ExamCode).Tables[0];
                    string testName = "";

                    foreach (DataRow drInfo in dtQsType.Rows)
                    {
                        // LinkUrl "test17" or "test9" marks a spoken paper. Since each row
                        // overwrites type and testName, the last row decides both. With no rows,
                        // both stay "".
                        if (drInfo["LinkUrl"].ToString() == "test17" || drInfo["LinkUrl"].ToString() == "test9")
                        {
                            type = "speck";
                        }
                        else
                        {
                            type = "select";
                        }
                        testName = drInfo["TestName"].ToString();

                    }
                    #endregion
                    MS75_StudentExamingLogInfo model = new MS75_StudentExamingLogInfo();
                    MS75_StudentExamingLogDAO dao = new MS75_StudentExamingLogDAO(CurrentUserInfo);
                    model.TID = Guid.NewGuid();
                    // The log is created with this fixed StudentID string and HomeworkID "-1"
                    // rather than values from the request.
                    model.StudentID = "1FEE6342-C784-4420-9D24-6260A6880F47";
                    model.HomeworkID = "-1";
                    // The code is built the same way as in SubmitHomeworkInfo: a 15-digit
                    // timestamp to the millisecond.
                    string sCode = DateTime.Now.ToString("yyyyMMddHHmmssfff");
                    model.SubmitCode = sCode.Substring(2, (sCode.Length - 2));
                    model.CourseUnitName = testName;
                    outSubmitCode = model.SubmitCode;
                    dao.Create(model, mTransaction);
                    mTransaction.Commit();
                }
                catch (DALMERO.BLL.Common.OperationExpection ex)
                {
                    if (mTransaction.Connection != null && mTransaction.Connection.State == ConnectionState.Open)
                    {
                        mTransaction.Rollback();
                        mTransaction.Dispose();
                    }
                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    mTransaction.Dispose();
                }
            }

            // Despite the name submitID, this value is the submit code, not the log TID. type is
            // "speck", "select" or "".
            return new { submitID = outSubmitCode, type = type };
        }


        /// <summary>
        /// 作业报告
        /// </summary>
        /// <param name="TID">作业ID Report_IntegratePosition</param>
        /// <returns></returns>
        public object GetReportByTID(string TID, string ShowType)
        {
            object obj = new object();
            // The DAO returns eight tables in a fixed order, and each index below depends on that
            // order: homework summary, logs, select details, talk details, exam questions,
            // options, lines and words.
            DataSet ds = new DALMERO.DAL.Module.HomeworkInfoDAO(CurrentUserInfo).GetReportByTID(TID);
            DataTable dtHomework = ds.Tables[0];
            DataTable dtLog = ds.Tables[1];
            DataTable dtDetail = ds.Tables[2];
            DataTable dtLogTalk = ds.Tables[3];
            DataTable dtExamDetail = ds.Tables[4];
            DataTable dtOption = ds.Tables[5];
            DataTable dtLine = ds.Tables[6];
            DataTable dtWord = ds.Tables[7];
            int WordNum = 0;
            int SenNum = 0;
            int TalkNum = 0;
            // A question type containing several of the keywords is counted in each matching
            // total.
            foreach (DataRow row in dtExamDetail.Rows)
            {
                if (row["ModeType"].ToString().Contains("单词"))
                {
                    WordNum++;
                }
                if (row["ModeType"].ToString().Contains("句型"))
                {
                    SenNum++;
                }
                if (row["ModeType"].ToString().Contains("对话"))
                {
                    TalkNum++;
                }
            }



            List<string> selectDetailIDs = new List<string>();
            List<string> talkDetailIDs = new List<string>();
            // ShowType "1" keeps rows with IsRight "0", "2" keeps rows with IsRight "1", and any
            // other value keeps all rows.
            foreach (DataRow row in dtDetail.Rows)
            {
                if (ShowType == "1")
                {
                    if (row["IsRight"].ToString() == "0")
                    {
                        selectDetailIDs.Add(row["TID"].ToString());
                    }
                }
                else if (ShowType == "2")
                {
                    if (row["IsRight"].ToString() == "1")
                    {
                        selectDetailIDs.Add(row["TID"].ToString());
                    }
                }
                else
                {
                    selectDetailIDs.Add(row["TID"].ToString());
                }

            }
            // Spoken detail rows are not filtered by ShowType.
            foreach (DataRow row in dtLogTalk.Rows)
            {
                talkDetailIDs.Add(row["TID"].ToString());
            }


            object objDetail = new object();
            List<object> lstWorkTableCombination = new List<object>();
            string StudentAnswer = "";
            string timeTaken = "0";
            string NonWordQuestionID = "";
            string NonWordIsRight = "0";
            // The IDs came from dtDetail, so each lookup below finds its own row. ExQuestionID
            // then joins that row to the question in dtExamDetail.
            foreach (string KeyID in selectDetailIDs)
            {
                StudentAnswer = "";
                NonWordQuestionID = "";
                NonWordIsRight = "0";
                // DataTable.Select takes a filter expression. The ID is placed inside quotes as a
                // string literal, and an ID containing a quote would break the expression.
                DataRow[] dataRows = dtDetail.Select(" TID='" + KeyID + "'");
                if (dataRows.Length > 0)
                {
                    StudentAnswer = dataRows[0]["StudentAnswer"].ToString(); //学生已选答案
                    // The stored time is divided by 60 and rounded to one decimal. For example,
                    // 150 becomes "2.5".
                    timeTaken = Math.Round((Convert.ToDouble(dataRows[0]["AnswerTime"]) / 60), 1).ToString();//花费时间
                    NonWordQuestionID = dataRows[0]["ExQuestionID"].ToString();
                    NonWordIsRight = dataRows[0]["IsRight"].ToString();
                }

                // A detail whose question is missing from dtExamDetail is left out of the report.
                DataRow[] dataRowsNonWord = dtExamDetail.Select(" TID='" + NonWordQuestionID + "'");
                if (dataRowsNonWord.Length > 0)
                {
                    objDetail = new object();
                    objDetail = new
                    {
                        TID = NonWordQuestionID,             //题库表主键
                        StudentAnswer = StudentAnswer,          //学生所选答案
                        FirstAnswerTime = timeTaken,     //花费时间
                        ExQuestion_AnswerIsRight = NonWordIsRight,                //是否正确  1  0
                        QsCode = dataRowsNonWord[0]["OriginalQsCode"].ToString(),           //对应的code
                        CourseQsLevel_ModeId = dataRowsNonWord[0]["Qs_Mode"].ToString(),   //题目类型
                        EN_Title = dataRowsNonWord[0]["EN_Title"].ToString(),           //英文题型
                        CN_Title = dataRowsNonWord[0]["CN_Title"].ToString(),           // 中文题型
                        Qs_Img_Url = dataRowsNonWord[0]["Qs_Img"].ToString(),        // 题干图片
                        Qs_Audio_Url = dataRowsNonWord[0]["Qs_Audio"].ToString(),//题干音频
                        is_show_live_audio = dataRowsNonWord[0]["IsShowAudio"].ToString(),//是否显示题干音频
                        is_show_live_img = dataRowsNonWord[0]["IsShowImg"].ToString(),//是否显示题干图片
                        is_show_live_subject = dataRowsNonWord[0]["IsShowTitle"].ToString(),//是否显示题干标题

                        mode_name = dataRowsNonWord[0]["ModeName"].ToString(),
                        mode_type = dataRowsNonWord[0]["ModeType"].ToString(),
                        linkUrl = dataRowsNonWord[0]["LinkUrl"].ToString(),
                        Answer = dataRowsNonWord[0]["Answer"].ToString(),
                        levelOptionList = GetQuestionOption(NonWordQuestionID, dtOption),
                        lineList = GetQuestionLine(NonWordQuestionID, dtLine),
                        wordList = GetQuestionWord(NonWordQuestionID, dtWord)
                    };


                    // Each entry carries its question's options, lines and words, each filtered by
                    // the question ID.
                    lstWorkTableCombination.Add(objDetail);
                }
            }
            //word
            DataRow[] testLogRows = dtLog.Select(" TalkScore=-1");
            objDetail = new object();
            // The select section uses the first log whose TalkScore is -1, meaning a log with no
            // spoken part. With no such log, testPaper is serialized as an empty object.
            if (testLogRows.Length != 0)
            {
                objDetail = new
                {
                    TID = testLogRows[0]["TID"].ToString(),
                    LogID = testLogRows[0]["LogID"].ToString(),
                    ExamID = testLogRows[0]["ExamID"].ToString(),
                    ExamingSTime = Math.Round((Convert.ToDouble(testLogRows[0]["ExamingTime"]) / 60), 1).ToString(),
                    TestScore = testLogRows[0]["TestScore"].ToString() == "-1" ? "0" : testLogRows[0]["TestScore"].ToString(),
                    WorkTableCombinationList = lstWorkTableCombination
                };
            }



            object objTalk = new object();
            List<object> lstTalkDetail = new List<object>();
            string StudentAudioUrl = "";
            string TalkScore = "0";
            string QsTitle = "";
            string SysAudioUrl = "";
            string TalkTimeTaken = "0";
            string DetailID = "";
            // Builds one entry per spoken detail, joined to its question by ExQuestionID, in the
            // same way as the select entries.
            foreach (string KeyID in talkDetailIDs)
            {
                StudentAudioUrl = "";
                DetailID = "";

                DataRow[] dataRowsTalk = dtLogTalk.Select(" TID='" + KeyID + "'");

                if (dataRowsTalk.Length > 0)
                {
                    StudentAudioUrl = dataRowsTalk[0]["StudentAudioUrl"].ToString(); //学生音频
                    TalkScore = dataRowsTalk[0]["TalkScore"].ToString() == "-1" ? "0" : dataRowsTalk[0]["TalkScore"].ToString();
                    TalkTimeTaken = Math.Round((Convert.ToDouble(dataRowsTalk[0]["AnswerTime"]) / 60), 1).ToString();  //花费时间
                    DetailID = dataRowsTalk[0]["ExQuestionID"].ToString();
                    QsTitle = dataRowsTalk[0]["QsTitle"].ToString();
                    SysAudioUrl = dataRowsTalk[0]["SysAudioUrl"].ToString();
                }

                // If no talk row matched, DetailID is "" and no question matches, so the entry is
                // skipped.
                DataRow[] dataRowsDetailTalk = dtExamDetail.Select(" TID='" + DetailID + "'");
                if (dataRowsDetailTalk.Length > 0)
                {
                    objTalk = new object();
                    objTalk = new
                    {
                        TID = DetailID,
                        StudentAudioUrl = StudentAudioUrl,         //学生音频
                        TimeTaken = TalkTimeTaken,              //花费时间
                        TalkScore = TalkScore,                  //本题得分
                        QsTitle = QsTitle,                      //题目
                        SysAudioUrl = SysAudioUrl,              //题目音频
                        QsCode = dataRowsDetailTalk[0]["OriginalQsCode"].ToString(),           //对应的code
                        CourseQsLevel_ModeId = dataRowsDetailTalk[0]["Qs_Mode"].ToString(),   //题目类型
                        EN_Title = dataRowsDetailTalk[0]["EN_Title"].ToString(),           //英文题型
                        CN_Title = dataRowsDetailTalk[0]["CN_Title"].ToString(),           // 中文题型
                        Qs_Img_Url = dataRowsDetailTalk[0]["Qs_Img"].ToString(),        // 题干图片
                        Qs_Audio_Url = dataRowsDetailTalk[0]["Qs_Audio"].ToString(),//题干音频
                        is_show_live_audio = dataRowsDetailTalk[0]["IsShowAudio"].ToString(),//是否显示题干音频
                        is_show_live_img = dataRowsDetailTalk[0]["IsShowImg"].ToString(),//是否显示题干图片
                        is_show_live_subject = dataRowsDetailTalk[0]["IsShowTitle"].ToString(),//是否显示题干标题

                        mode_name = dataRowsDetailTalk[0]["ModeName"].ToString(),
                        mode_type = dataRowsDetailTalk[0]["ModeType"].ToString(),
                        linkUrl = dataRowsDetailTalk[0]["LinkUrl"].ToString(),
                        Answer = dataRowsDetailTalk[0]["Answer"].ToString(),
                        levelOptionList = GetQuestionOption(DetailID, dtOption),
                        lineList = GetQuestionLine(DetailID, dtLine),
                        wordList = GetQuestionWord(DetailID, dtWord)
                    };
                    lstTalkDetail.Add(objTalk);
                }
            }



            // Radar data is fetched separately and attached as a raw DataTable.
            DataTable dtLogTalkradar = new DALMERO.DAL.Module.HomeworkInfoDAO(CurrentUserInfo).GetReportTalkRadar(TID).Tables[0];
            // The spoken section uses the first log whose TestScore is -1, meaning a log with no
            // select part.
            DataRow[] talkLogRows = dtLog.Select(" TestScore=-1");
            objTalk = new object();
            if (talkLogRows.Length != 0)
            {
                objTalk = new
                {
                    TID = talkLogRows[0]["TID"].ToString(),
                    LogID = talkLogRows[0]["LogID"].ToString(),
                    ExamID = talkLogRows[0]["ExamID"].ToString(),
                    ExamingSTime = Math.Round((Convert.ToDouble(talkLogRows[0]["ExamingTime"]) / 60), 1).ToString(),
                    SpecScore = talkLogRows[0]["TalkScore"].ToString() == "-1" ? "0" : talkLogRows[0]["TalkScore"].ToString(),
                    radarData = dtLogTalkradar,
                    DetailsTalkList = lstTalkDetail
                };
            }


            // Overall radar data for the whole report comes from its own DAO call.
            DataTable dtTotalRadar = new DALMERO.DAL.Module.HomeworkInfoDAO(CurrentUserInfo).GetReportTotalRadar(TID).Tables[0];

            // Without a homework summary row, the method returns a bare object and every section
            // built above is discarded.
            if (dtHomework.Rows.Count > 0)
            {
                string rTid = dtHomework.Rows[0]["TID"].ToString();
                string SchId = dtHomework.Rows[0]["SchoolID"].ToString();
                string SchName = dtHomework.Rows[0]["SchoolName"].ToString();
                string StuID = dtHomework.Rows[0]["StudentID"].ToString();
                string StuName = dtHomework.Rows[0]["StudentName"].ToString();
                string PhotoUrl = dtHomework.Rows[0]["PhotoUrl"].ToString();
                string AllTime = Math.Round((Convert.ToDouble(dtHomework.Rows[0]["ExamingTime"]) / 60), 1).ToString();
                // -1 scores are shown as "0", so a missing part and a zero score look the same to
                // the client.
                string TotalTalkScore = dtHomework.Rows[0]["TalkScore"].ToString() == "-1" ? "0" : dtHomework.Rows[0]["TalkScore"].ToString();
                string SelectScore = dtHomework.Rows[0]["TestScore"].ToString() == "-1" ? "0" : dtHomework.Rows[0]["TestScore"].ToString();
                string EBookUrl = dtHomework.Rows[0]["EBookUrl"].ToString();
                // Combines the summary fields, the keyword counts, the radar tables and both
                // answer sections into one response object.
                obj = new
                {
                    SubmitID = rTid,    //提交对应的提交ID
                    SchoolID = SchId,       //学校ID
                    CourseUnitName = dtHomework.Rows[0]["CourseUnitName"].ToString(),       //unit
                    SchoolName = SchName,          //学校名字
                    StudentID = StuID,         //学生id
                    StudentName = StuName,       //学生姓名
                    StudentPic = PhotoUrl,  //头像
                    spendTime = AllTime,  //总花费时间
                    talkScore = TotalTalkScore,//口语得分
                    selectScore = SelectScore,   //选择得分
                    wordNum = WordNum,      //总单词数量
                    sentenceNum = SenNum,//总句型数量
                    dialogueNum = TalkNum,   //总对话数量
                    WorkUrl = EBookUrl,      //电子书URL
                    radarData = dtTotalRadar,   //雷达图数据
                    testPaper = objDetail, //综合能力检测报告- 答题详情   口语不用
                    specTestPaper = objTalk     //口语练习报告-答题详情

                };
            }
            // Returns the report object, or an empty object when the homework summary table has no
            // rows.
            return obj;
        }


        /// <summary>
        /// 题目选项集合
        /// </summary>
        /// <param name="QsID"></param>
        /// <param name="dtOption"></param>
        /// <returns></returns>
        public List<object> GetQuestionOption(string QsID, DataTable dtOption)
        {
            object obj = new object();
            List<object> list = new List<object>();
            // Rows are matched on DetailID equal to the question ID. A question with no options
            // yields an empty list, not null.
            DataRow[] drOption = dtOption.Select(" DetailID='" + QsID + "'");
            foreach (DataRow row in drOption)
            {
                obj = new object();
                obj = new
                {
                    TID = row["TID"].ToString(), //选项ID
                    QsID = row["DetailID"].ToString(), //题干ID
                    OptionText = row["OptionText"].ToString(), //选项文本
                    OptionImg = row["OptionImg"].ToString(), //选项图片
                    OptionAudio = row["OptionAudio"].ToString(), //选项音频
                    Code = row["Code"].ToString(), //选项code
                    OrderId = row["sort"].ToString(), //排序
                };
                list.Add(obj);
            }
            return list;

        }



        /// <summary>
        /// 配置图片集合
        /// </summary>
        /// <param name="QsID"></param>
        /// <param name="dtLine"></param>
        /// <returns></returns>
        public List<object> GetQuestionLine(string QsID, DataTable dtLine)
        {
            object obj = new object();
            List<object> list = new List<object>();
            // Works like GetQuestionOption on the line table, returning image rows for one
            // question.
            DataRow[] drLine = dtLine.Select(" DetailID='" + QsID + "'");
            foreach (DataRow row in drLine)
            {
                obj = new object();
                obj = new
                {
                    TID = row["TID"].ToString(), //图片ID
                    QsID = row["DetailID"].ToString(), //题干ID
                    ImgType = row["ImgType"].ToString(), //图片类别
                    ImgUrl = row["ImgUrl"].ToString(), //图片URL
                    OrderId = row["sort"].ToString(),
                };
                list.Add(obj);
            }
            return list;
        }


        /// <summary>
        /// 配置单词音频集合
        /// </summary>
        /// <param name="QsID"></param>
        /// <param name="dtWord"></param>
        /// <returns></returns>
        public List<object> GetQuestionWord(string QsID, DataTable dtWord)
        {
            object obj = new object();
            List<object> list = new List<object>();
            // Works like GetQuestionOption on the word table, returning audio rows for one
            // question.
            DataRow[] drWord = dtWord.Select(" DetailID='" + QsID + "'");
            foreach (DataRow row in drWord)
            {
                obj = new object();
                obj = new
                {

                    TID = row["TID"].ToString(), //音频ID
                    QsID = row["DetailID"].ToString(), //题干ID
                    AudioUrl = row["AudioUrl"].ToString(), //音频URL
                    OrderId = row["sort"].ToString(),
                };
                list.Add(obj);
            }
            return list;

        }









        #region 统计积分
        /// <summary>
        /// 统计积分
        /// </summary>
        /// <param name="score"></param>
        /// <param name="integralValue"></param>
        /// <returns></returns>
        public static int CalcIntegral(int score, int integralValue)
        {
            // Maps a 0–100 score to points relative to the configured value integralValue.
            int integral = 0;
            // A 0 setting or a score under 60, including the -1 "no answers" sentinel, earns
            // nothing. For example, score 45 with integralValue 5 gives 0.
            if (integralValue == 0 || score < 60)
            {
                integral = 0;
            }
            else if (score >= 60 && score <= 80)
            {
                // For scores 60–80, two points are deducted. For example, score 70 with
                // integralValue 5 gives 3. With an integralValue of 1, the result is negative.
                integral = integralValue - 2;
            }
            else if (score >= 81 && score <= 99)
            {
                // For scores 81–99, one point is deducted. For example, score 85 with
                // integralValue 5 gives 4.
                integral = integralValue - 1;
            }
            else
            {
                // Reached for 100 and for any score above 100, which earn the full value.
                integral = integralValue;
            }
            return integral;
        }
        #endregion


    }
}
