namespace DALMERO.ApplicationService.Base
{
    /// <summary>
    /// API请求参数
    /// </summary>
    public interface IAPIRequestParameter
    {
    }

    /// <summary>
    /// API请求参数基类
    /// </summary>
    public abstract class BaseAPIRequestParameter : IAPIRequestParameter
    {
    }
}
