/*
 * Response wrapper whose single Datas property carries any operation's result.
 */
namespace DALMERO.ApplicationService.Module.ModuleAPI.Question.ExamPlan
{
    public class ExamPlanRD : DALMERO.ApplicationService.Base.IAPIResponseData
    {
        public object Datas { get; set; }
    }
    
}
