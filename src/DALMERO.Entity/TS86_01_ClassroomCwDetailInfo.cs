namespace DALMERO.Entity
{
    /// <summary>
    /// 课件包中的课件
    /// </summary>
    public class TS86_01_ClassroomCwDetailInfo : BaseEntity
    {
        #region 属性
        /// <summary>
        /// 课件包ID（MS86_DecClassroom.TID）
        /// </summary>
        public string RoomID { get; set; }

        /// <summary>
        /// 来源模型
        /// </summary>
        public string ModelID { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Describe { get; set; }

        /// <summary>
        /// 图片
        /// </summary>
        public string ImgUrl { get; set; }

        /// <summary>
        /// 文件
        /// </summary>
        public string FileUrl { get; set; }

        /// <summary>
        /// 文件名
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// 游戏场景
        /// </summary>
        public string PKType { get; set; }

        /// <summary>
        /// 场景模式
        /// </summary>
        public string PKMode { get; set; }

        /// <summary>
        /// 试卷编号
        /// </summary>
        public string TestCode { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public int? sort { get; set; }

        /// <summary>
        /// 备用1
        /// </summary>
        public string RM1 { get; set; }

        /// <summary>
        /// 备用2（图片名）
        /// </summary>
        public string RM2 { get; set; }

        /// <summary>
        /// 备用3
        /// </summary>
        public string RM3 { get; set; }

        /// <summary>
        /// 备用4
        /// </summary>
        public string RM4 { get; set; }
        #endregion
    }
}
