/*
 * Copies one question bank question into one or more exams inside the caller's transaction.
 * AddQsInExam reads the question row from table 0 of pQsDetail. For each exam and position, it
 * creates an exam detail with a fresh GUID, then copies the option, guide image and word audio
 * rows from tables 1 to 3 under that detail. Every insert uses pTran, so committing or rolling
 * back stays with the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using DALMERO.DAL;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.BLL.Module
{
    /// <summary>
    /// 题库题目加入试卷 BLL
    /// </summary>
    public class QuestionExamBLL
    {
        private readonly BasicUserInfo userInfo;

        public QuestionExamBLL(BasicUserInfo pUserInfo)
        {
            this.userInfo = pUserInfo;
        }

        /// <summary>
        /// 把题目（题干、选项、引导图、单词音频）复制到各试卷的指定位置
        /// </summary>
        /// <param name="pExamAndSort">"试卷ID|排序" 列表</param>
        /// <param name="pQsDetail">QuestionBankDAO.GetQsDetail 的结果</param>
        /// <param name="pQsID">题库题目ID</param>
        /// <returns>新的试卷题目ID（逗号分隔）；题目不存在或列表为空时为空串</returns>
        public string AddQsInExam(List<string> pExamAndSort, DataSet pQsDetail, string pQsID, IDbTransaction pTran)
        {
            var ids = new List<string>();
            // A DataSet with no question row returns before any insert. An empty pExamAndSort also
            // ends with an empty string.
            if (pQsDetail.Tables[0].Rows.Count == 0)
            {
                return "";
            }
            DataRow qs = pQsDetail.Tables[0].Rows[0];
            foreach (string item in pExamAndSort)
            {
                // For example, "E1|3" puts the question in exam E1 at sort 3. An item without '|'
                // throws IndexOutOfRangeException, and a non-numeric sort throws in ToInt.
                string[] examAndSort = item.Split('|');
                // as string turns DBNull or a non-string value into null rather than throwing.
                TS72_01_ExamDetailInfo detail = new TS72_01_ExamDetailInfo
                {
                    TID = Guid.NewGuid(), ExamID = examAndSort[0], sort = ToInt(examAndSort[1]), OriginalQuestionID = pQsID,
                    Qs_Mode = qs["Qs_Mode"] as string, OriginalQsCode = qs["QsCode"] as string, CN_Title = qs["CN_Title"] as string,
                    EN_Title = qs["EN_Title"] as string, Qs_Audio = qs["Qs_Audio"] as string, Qs_Img = qs["Qs_Img"] as string, Answer = qs["answer"] as string,
                    IsShowAudio = ToInt(qs["IsShowAudio"]), IsShowImg = ToInt(qs["IsShowImg"]), IsShowTitle = ToInt(qs["IsShowTitle"])
                };
                // The detail must be created first, because its TID is the DetailID that every
                // copied child row points to.
                new TS72_01_ExamDetailDAO(userInfo).Create(detail, pTran);
                string detailID = detail.TID.ToString();
                foreach (DataRow row in pQsDetail.Tables[1].Rows)
                {
                    new TS72_02_ExamDetail_OptionDAO(userInfo).Create(new TS72_02_ExamDetail_OptionInfo { DetailID = detailID, Code = row["OptionCode"] as string,
                        TextOption = row["TextOption"] as string, ImgOption = row["ImgOption"] as string, AudioOption = row["AudioOption"] as string, sort = ToInt(row["OptionSort"]) }, pTran);
                }
                foreach (DataRow row in pQsDetail.Tables[2].Rows)
                {
                    new TS72_03_ExamDetail_LineDAO(userInfo).Create(new TS72_03_ExamDetail_LineInfo { DetailID = detailID,
                        ImgType = row["ImgType"] as string, ImgUrl = row["ImgUrl"] as string, sort = ToInt(row["sort"]) }, pTran);
                }
                foreach (DataRow row in pQsDetail.Tables[3].Rows)
                {
                    new TS72_04_ExamDetail_WordAudioDAO(userInfo).Create(new TS72_04_ExamDetail_WordAudioInfo { DetailID = detailID,
                        AudioUrl = row["AudioUrl"] as string, sort = ToInt(row["sort"]) }, pTran);
                }
                // Two items such as "E1|3" and "E2|1" return two GUIDs joined by a comma.
                ids.Add(detailID);
            }
            return string.Join(",", ids);
        }

        /// <summary>
        /// 数据库值转为可空整数
        /// </summary>
        private static int? ToInt(object pValue)
        {
            // null, DBNull and an empty string give null, while "12" or a boxed 12 give 12.
            return pValue == null || pValue == DBNull.Value || pValue.ToString() == "" ? (int?)null : Convert.ToInt32(pValue);
        }
    }
}
