/*
 * Carries the fields returned for a login check: school and person identifiers, the user and
 * person names, a photo URL and a token, serialized under these property names.
 */
namespace DALMERO.ApplicationService.Module.SystemAPI.Login.CheckLogin
{
    /// <summary>
    /// 检验登录 响应数据
    /// </summary>
    public class CheckLoginRD : Base.IAPIResponseData
    {
        public string SchoolID { get; set; }
        public string PersonID { get; set; }
        public string UserName { get; set; }
        public string PhotoUrl { get; set; }
        public string PersonName { get; set; }
        public string token { get; set; }
    }
}
