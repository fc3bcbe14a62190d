/*
 * Holds the request parameters shared by all SchoolProductAH behaviors. Each behavior reads only
 * the fields it needs and treats empty strings as "use the default".
 */
using DALMERO.ApplicationService.Base;

namespace DALMERO.ApplicationService.Module.SystemAPI.Page.SchoolProduct
{
    public class SchoolProductRP : BaseAPIRequestParameter
    {
        public string BeginDate { get; set; }
        public string EndDate { get; set; }
        public string StructID { get; set; }
        public string StructName { get; set; }
        public string ProductID { get; set; }
        public string Struct1Name { get; set; }
        public string Struct2Name { get; set; }
        public string Struct3Name { get; set; }
        public string ProductType { get; set; }
        public string Stage { get; set; }
        public string ClientType { get; set; }
        public string OrderBy { get; set; }
        public string LogID { get; set; }
        public string ClientID { get; set; }
        public string Common { get; set; }
        /// <summary>
        /// PageIndex is one-based and PageNum is the page size. Together they give the row range
        /// begin = (PageIndex - 1) * PageNum to end = PageIndex * PageNum.
        /// </summary>
        public int PageIndex { get; set; }
        public int PageNum { get; set; }
        public string IsImportant { get; set; }
        public string OrderStatus { get; set; }
        public string ImgID { get; set; }
        public string FileID { get; set; }
    }
}
