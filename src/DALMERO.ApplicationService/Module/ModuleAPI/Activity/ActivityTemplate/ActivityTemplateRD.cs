/*
 * Response payload for activity template requests; Datas holds whatever the chosen operation
 * returned.
 */
using DALMERO.ApplicationService.Base;
using DALMERO.ApplicationService.ValueObject;

namespace DALMERO.ApplicationService.Module.ModuleAPI.Activity.ActivityTemplate
{
    public class ActivityTemplateRD : IAPIResponseData { public object Datas { get; set; } }

}
