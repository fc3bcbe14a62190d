/*
 * Gives table access to TS70_02_Element_ExtendForWordAudioInfo records through the inherited
 * BaseTableDAO operations, bound to the caller's BasicUserInfo user account.
 */
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 题库元素的单词音频 DAO
    /// </summary>
    public class TS70_02_Element_ExtendForWordAudioDAO : BaseTableDAO<TS70_02_Element_ExtendForWordAudioInfo>
    {
        public TS70_02_Element_ExtendForWordAudioDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
    }
}
