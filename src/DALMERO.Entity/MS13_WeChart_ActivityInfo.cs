using System;

namespace DALMERO.Entity
{
    /// <summary>
    /// 小程序活动（含活动模板）
    /// </summary>
    public class MS13_WeChart_ActivityInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 活动名称
        /// </summary>
        public string ActName { get; set; }

        /// <summary>
        /// 活动标题
        /// </summary>
        public string ActTitle { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime? BeginDate { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime? EndDate { get; set; }

        /// <summary>
        /// 音频时长
        /// </summary>
        public string AudioTime { get; set; }

        /// <summary>
        /// 封面图
        /// </summary>
        public string ImgUrl { get; set; }

        /// <summary>
        /// 活动内容
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 音频
        /// </summary>
        public string AudioUrl { get; set; }

        /// <summary>
        /// 视频
        /// </summary>
        public string VideoUrl { get; set; }

        /// <summary>
        /// 来源模板ID
        /// </summary>
        public string OrgActivityID { get; set; }

        /// <summary>
        /// 活动页面地址
        /// </summary>
        public string ActivityUrl { get; set; }

        /// <summary>
        /// 学校代码
        /// </summary>
        public string MicCode { get; set; }

        /// <summary>
        /// 活动类型（common、card、show）
        /// </summary>
        public string ActType { get; set; }

        /// <summary>
        /// 背景图
        /// </summary>
        public string ActBackImgUrl { get; set; }

        /// <summary>
        /// 分享图
        /// </summary>
        public string ShareImgUrl { get; set; }

        /// <summary>
        /// 分享标题
        /// </summary>
        public string ShareTitle { get; set; }

        /// <summary>
        /// 活动介绍
        /// </summary>
        public string ActIntroduce { get; set; }

        /// <summary>
        /// 是否发布（1 已发布）
        /// </summary>
        public int? IsRelease { get; set; }

        /// <summary>
        /// 解锁所需助力人数
        /// </summary>
        public int? UnLockNum { get; set; }

        /// <summary>
        /// 是否模板（1 模板）
        /// </summary>
        public int? IsTemp { get; set; }

        /// <summary>
        /// 模板二维码
        /// </summary>
        public string TempQrCode { get; set; }

        /// <summary>
        /// 提示图
        /// </summary>
        public string ActTipsImgUrl { get; set; }

        /// <summary>
        /// 活动编码
        /// </summary>
        public string ActCode { get; set; }

        /// <summary>
        /// 发布人
        /// </summary>
        public string ReleasePersonID { get; set; }

        /// <summary>
        /// 模板对应的产品ID
        /// </summary>
        public string LinkProductID { get; set; }
        #endregion
    }
}
