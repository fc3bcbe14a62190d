namespace DALMERO.Entity
{
    /// <summary>
    /// 服务日志图片（LogID、ImgUrl
    /// </summary>
    public class TS38_01_SchoolServerLog_ImgInfo : BaseEntity
    {
    }
}
