using DALMERO.ApplicationService.Base;

namespace DALMERO.ApplicationService.Module.ModuleAPI.Question.QuestionBank
{
    /// <summary>
    /// 响应参数
    /// </summary>
    public class QuestionBankRD : IAPIResponseData
    {
        /// <summary>
        /// 获取或设置 返回数据    
        /// </summary>
        public dynamic Datas { get; set; }     
    }
}
