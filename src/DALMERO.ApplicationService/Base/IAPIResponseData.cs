namespace DALMERO.ApplicationService.Base
{
    /// <summary>
    /// API响应数据
    /// </summary>
    public interface IAPIResponseData
    {
    }

    /// <summary>
    /// 空的响应数据
    /// </summary>
    public class EmptyResponseData : IAPIResponseData
    {
    }
}
