/*
 * Response wrapper whose single Datas property holds the export call's result object.
 */
using DALMERO.ApplicationService.Base;

namespace DALMERO.ApplicationService.Module.ModuleAPI.ExportExcel.ExportExcelManage
{
    public class ExportExcelManageRD : IAPIResponseData
    {
        public object Datas
        {
            get;
            set;
        }
    }
}
