/*
 * Binds BaseTableDAO to TS72_04_ExamDetail_WordAudioInfo and adds no members; the constructor only
 * passes user info on.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 试卷题目的单词音频 DAO
    /// </summary>
    public class TS72_04_ExamDetail_WordAudioDAO : BaseTableDAO<TS72_04_ExamDetail_WordAudioInfo>
    {
        public TS72_04_ExamDetail_WordAudioDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
