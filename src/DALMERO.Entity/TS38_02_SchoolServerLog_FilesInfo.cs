namespace DALMERO.Entity
{
    /// <summary>
    /// 服务日志附件（LogID、FilesUrl
    /// </summary>
    public class TS38_02_SchoolServerLog_FilesInfo : BaseEntity
    {
    }
}
