/*
 * Request parameters: TID picks a template for reads, and ActivityInfo carries the fields
 * SaveActivity writes.
 */
using DALMERO.ApplicationService.Base;
using DALMERO.ApplicationService.ValueObject;
using System.ComponentModel.DataAnnotations;

namespace DALMERO.ApplicationService.Module.ModuleAPI.Activity.ActivityTemplate
{
    public class ActivityTemplateRP : BaseAPIRequestParameter
    {
        public string TID { get; set; }
        public ActivityInfo ActivityInfo { get; set; }
    }
}
