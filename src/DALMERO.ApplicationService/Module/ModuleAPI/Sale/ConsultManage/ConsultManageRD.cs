/*
 * Response payload for this API, holding its result as an untyped object.
 */
using System;
using DALMERO.ApplicationService.Base;

namespace DALMERO.ApplicationService.Module.ModuleAPI.Sale.ConsultManage
{
    public class ConsultManageRD:IAPIResponseData
    {
        public Object Datas { get; set; }
    }
}
