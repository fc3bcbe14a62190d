/*
 * Response body for TablePagesAH; Datas holds the DataTable GetPages returns.
 */
using DALMERO.ApplicationService.Base;
namespace DALMERO.ApplicationService.Module.ModuleAPI.CMS.TablePages
{
    public class TablePagesRD : IAPIResponseData
    {
        public object  Datas { get; set; }
    }
}
