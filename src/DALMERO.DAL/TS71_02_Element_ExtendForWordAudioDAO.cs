/*
 * Gives table access to TS71_02_Element_ExtendForWordAudioInfo records through the inherited
 * BaseTableDAO operations, bound to the caller's BasicUserInfo user account.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 题目的对话单词音频 DAO
    /// </summary>
    public class TS71_02_Element_ExtendForWordAudioDAO : BaseTableDAO<TS71_02_Element_ExtendForWordAudioInfo>
    {
        public TS71_02_Element_ExtendForWordAudioDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
