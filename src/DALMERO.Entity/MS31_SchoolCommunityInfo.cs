using System;

namespace DALMERO.Entity
{
    /// <summary>
    /// 校园微社区帖子与回复
    /// </summary>
    public class MS31_SchoolCommunityInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 精华（1 是）
        /// </summary>
        public int? IsEssence { get; set; }

        /// <summary>
        /// 是否回复（0 帖子，1 回复）
        /// </summary>
        public int? IsNew { get; set; }

        /// <summary>
        /// 置顶（1 是）
        /// </summary>
        public int? IsTop { get; set; }

        /// <summary>
        /// 发帖人
        /// </summary>
        public string PersonID { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 内容
        /// </summary>
        public string MainContent { get; set; }

        /// <summary>
        /// 父帖ID（帖子为空）
        /// </summary>
        public string ParentID { get; set; }

        /// <summary>
        /// 最后回复时间
        /// </summary>
        public DateTime? LastAnswerDateTime { get; set; }
        #endregion
    }
}
