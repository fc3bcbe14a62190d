/*
 * Response wrapper whose Datas holds the exam paper action's result.
 */
namespace DALMERO.ApplicationService.Module.ModuleAPI.Question.ExamPaper
{
    public class ExamPaperRD : DALMERO.ApplicationService.Base.IAPIResponseData
    {
        public object Datas { set; get; }
    }
}
