/*
 * Request and response shapes for the school management calls. SchoolRD wraps one untyped result
 * in Datas. SchoolRP carries filters, paging values, a sort string and nested save payloads
 * (SaveData with its QsDetail rows, SavePersonData, Edition), all filled from the request body.
 * Every field is a plain auto-property with no validation, so status, date and flag values arrive
 * as strings, and any parsing or range check must happen in the code that reads them.
 */
using System.Collections.Generic;
using DALMERO.ApplicationService.Base;

namespace DALMERO.ApplicationService.Module.SystemAPI.Page.School
{
    /// <summary>
    /// 学校管理 响应信息的数据
    /// </summary>
    public class SchoolRD : IAPIResponseData
    {
        /// <summary>
        /// Typed as object so each behaviour can return its own shape, such as a DataTable, an
        /// anonymous object or a list, without a separate response class.
        /// </summary>
        public object Datas { get; set; }
    }

    /// <summary>
    /// 学校管理 请求参数
    /// <remarks>业务辅助模块</remarks>
    /// <remarks>api/SchoolController</remarks>
    /// </summary>
    public class SchoolRP : BaseAPIRequestParameter
    {
        /// <summary>
        /// Identifier and status filters are kept as strings, so an omitted value binds as null and
        /// must be told apart from a real value by the reader.
        /// </summary>
        public string SchoolID { get; set; }
        public string SchoolStatus { get; set; }

        public string PersonStatus { get; set; }

        public string PersonID { get; set; }

        public string AccountStatus { get; set; }

        public string Password { get; set; }
        public string LoginName { get; set; }
        public string IsWhite { get; set; }

        /// <summary>
        /// 查询条件
        /// </summary>
        public string Condition { get; set; }
        /// <summary>
        /// 第几页
        /// </summary>
        public int PageIndex { get; set; }
        /// <summary>
        /// 每页多少行
        /// </summary>
        public int PageNum { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public string OrderBy { get; set; }
        /// <summary>
        /// Nested save payloads stay null when the request body omits them, so a reader has to
        /// check them before touching their fields.
        /// </summary>
        public SaveData SaveData { get; set; }
        public SavePersonData SavePersonData { get; set; }

        public Edition Edition {get;set;}
    }

    public class SaveData
    {
        public string TID { get; set; }
        public string Password { get; set; }
        public string UserName { get; set; }
        public string ClientName { get; set; }
        public string InsertName { get; set; }
        public string ClientType { get; set; }
        public string Distributor { get; set; }

        public string BussinessMan { get; set; }
        public string BussinessManName { get; set; }
        public string ContactsName { get; set; }
        public string ContactsPhone { get; set; }
        public string Address_Province { get; set; }
        public string Address_City { get; set; }
        public string Address_District { get; set; }
        public string Address_Detail { get; set; }
        public string Postcode { get; set; }
        public string Remark { get; set; }
        public string ClientRights { get; set; }
        /// <summary>
        /// Per-item rows attached to the saved record; each QsDetail pairs a DetailID with an int
        /// Score and an int sort value.
        /// </summary>
        public List<QsDetail> detail { get; set; }


    }

    public class SavePersonData
    {

        public string TID { get; set; }
        /// <summary>
        /// Person fields are all strings, dates included, so Birthday, OnboardTime and EntryDate
        /// reach the reader unparsed and unchecked.
        /// </summary>
        public string LoginName { get; set; }
        public string Password { get; set; }
        public string RealName { get; set; }
        public string Sex { get; set; }
        public string Origin { get; set; }
        public string MaritalStatus { get; set; }
        public string Birthday { get; set; }
        public string Address { get; set; }
        public string Telephone { get; set; }
        public string Mobile { get; set; }
        public string ContactMan { get; set; }
        public string ContactManTele { get; set; }
        public string IDCardNo { get; set; }
        public string Education { get; set; }
        public string Position { get; set; }
        public string OnboardTime { get; set; }
        public string Email { get; set; }
        public string QQ { get; set; }
        public string MSN { get; set; }
        public string SalaryAccount { get; set; }
        public string EntryDate { get; set; }
        public string PhotoUrl { get; set; }
    }

    public class QsDetail
    {
        public string DetailID { get; set; }
        /// <summary>
        /// Score and sort are ints, so a missing or non-numeric value in the request cannot bind as
        /// text here.
        /// </summary>
        public int Score { get; set; }
        public int sort { get; set; }
    }

    /// <summary>
    /// Groups a code, a name, a parent code, an image URL and an integer Level; nothing in this
    /// class enforces any link between ECode and ParentCode.
    /// </summary>
    public class Edition
    {
        public string ECode { get; set; }

        public string EName { get; set; }

        public string ParentCode { get; set; }

        public string ImgUrl { get; set; }

        public int Level { get; set; }
    }
 
}
