/*
 * Turns a gateway request's JSON into a typed request and passes it to a subclass. ProcessAction
 * deserializes into APIRequest<TRP> and supplies an empty parameter object when none came. It
 * records the school, person and behavior in CurrentUserInfo, calls the abstract ProcessRequest,
 * and rejects a null result. Deserialization failures and null results both surface as
 * APIException with an error code, which Gateway turns into a ResultCode. CurrentUserInfo is
 * replaced on every call to the instance.
 */
using DALMERO.ApplicationService.Const;
using DALMERO.Infrastructure.Utility.App;
using Newtonsoft.Json;

namespace DALMERO.ApplicationService.Base
{
    /// <summary>
    /// 网关调用的行为处理器
    /// </summary>
    public interface IActionHandler
    {
        /// <summary>
        /// 处理请求 JSON，返回响应数据
        /// </summary>
        IAPIResponseData ProcessAction(string pRequestJson);
    }

    /// <summary>
    /// API处理类基类
    /// </summary>
    /// <typeparam name="TRP">请求参数类型</typeparam>
    /// <typeparam name="TRD">响应数据类型</typeparam>
    public abstract class BaseActionHandler<TRP, TRD> : IActionHandler
        where TRP : IAPIRequestParameter, new()
        where TRD : IAPIResponseData
    {
        #region 属性
        /// <summary>
        /// 当前用户信息（学校、人员、调用行为）
        /// </summary>
        protected BasicUserInfo CurrentUserInfo { get; private set; }
        #endregion

        #region 处理请求
        /// <summary>
        /// 反序列化请求，建立当前用户信息后处理
        /// </summary>
        public IAPIResponseData ProcessAction(string pRequestJson)
        {
            APIRequest<TRP> request;
            try
            {
                // A JSON body that is the literal null deserializes without throwing but yields
                // null, which is why the null check follows.
                request = JsonConvert.DeserializeObject<APIRequest<TRP>>(pRequestJson);
            }
            catch (JsonException ex)
            {
                throw new APIException(ERROR_CODES.INVALID_REQUEST_REQUEST_DESERIALIZATION_FAILED, "请求参数反序列化失败：" + ex.Message, ex);
            }
            if (request == null)
            {
                throw new APIException(ERROR_CODES.INVALID_REQUEST_REQUEST_DESERIALIZATION_FAILED, "请求参数反序列化失败");
            }
            if (request.Parameters == null)
            {
                // Subclasses can rely on Parameters being non-null; the new() constraint on TRP is
                // what makes this default possible.
                request.Parameters = new TRP();
            }
            // Set before ProcessRequest so the subclass can read the caller's identity.
            this.CurrentUserInfo = new BasicUserInfo { SchoolID = request.SchoolID, PersonID = request.PersonID, Behavior = request.Behavior };
            TRD response = ProcessRequest(request);
            if (response == null)
            {
                throw new APIException(ERROR_CODES.INVALID_RESPONSE_ACTION_NO_RESPONSE, "响应数据为空");
            }
            return response;
        }

        /// <summary>
        /// 处理请求数据
        /// </summary>
        /// <param name="pRequest">请求对象</param>
        /// <returns>响应对象</returns>
        protected abstract TRD ProcessRequest(APIRequest<TRP> pRequest);
        #endregion
    }
}
