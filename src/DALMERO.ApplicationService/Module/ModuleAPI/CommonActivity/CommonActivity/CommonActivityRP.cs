using DALMERO.ApplicationService.Base;
namespace DALMERO.ApplicationService.Module.ModuleAPI.CommonActivity.CommonActivity
{
    /// <summary>
    /// AType, Level and ClassNo are ints, so they default to 0 when not set; string IDs stay null.
    /// </summary>
    public class CommonActivityRP: BaseAPIRequestParameter
    {
        
        /// <summary>
        /// 个人ID
        /// </summary>
        public string PersonID { get; set; }

        /// <summary>
        /// 活动类型
        /// </summary>
        public int AType { get; set; }

        /// <summary>
        /// 等级
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// 年段
        /// </summary>
        public int ClassNo { get; set; }

        /// <summary>
        /// 图片ID
        /// </summary>
        public string ImgID { get; set; }
    }
}
