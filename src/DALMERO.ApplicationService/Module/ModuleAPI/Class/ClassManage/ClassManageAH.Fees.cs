/*
 * Holds one named fee and its amount; GetClassDetailInfoByClassID builds lists of these for each
 * class's textbook charges and its miscellaneous charges.
 */
using System.Web;
using DALMERO.ApplicationService.Base;
using DALMERO.BLL.Common;
using DALMERO.BLL.Module;
using DALMERO.DAL;
using DALMERO.DAL.Base;
using DALMERO.DAL.Module;
using DALMERO.Entity;

namespace DALMERO.ApplicationService.Module.ModuleAPI.Class.ClassManage
{
    public partial class ClassManageAH : BaseActionHandler<ClassManageRP, ClassManageRD>
    {
        public class Fees
        {
            public string FeeName { get; set; }
            public decimal FeeMoney { get; set; }
        }
    }
}
