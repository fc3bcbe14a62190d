/*
 * Response body whose Datas holds the object produced by the handler chosen for the request's
 * behavior, or null.
 */
using System;
using DALMERO.ApplicationService.Base;

namespace DALMERO.ApplicationService.Module.ModuleAPI.CMS.CmsClass
{
    public class CmsClassRD : IAPIResponseData
    {
        /// <summary>
        /// 响应结果
        /// </summary>
        public Object Datas { get; set; }
    }
}
