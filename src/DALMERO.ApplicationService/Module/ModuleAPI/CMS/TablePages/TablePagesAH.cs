/*
 * Answers the "GetPages" behavior of the CMS API. It turns the optional ParentID parameter into an
 * SQL condition on c.RM2 and returns the first table that CMSManageDAO.GetPages yields for that
 * condition. Any other behavior returns a response whose Datas is null.
 */
using System;
using DALMERO.ApplicationService.Base;
using DALMERO.BLL.Module;
using DALMERO.Entity;

namespace DALMERO.ApplicationService.Module.ModuleAPI.CMS.TablePages
{
    public class TablePagesAH: BaseActionHandler<TablePagesRP, TablePagesRD>
    {
        protected override TablePagesRD ProcessRequest(APIRequest<TablePagesRP> pRequest)
        {
            object Datas = null;
            
            switch (this.CurrentUserInfo.Behavior)
            {
                case "GetPages":
                    Datas = GetPages(pRequest);
                    break;
            }

            return new TablePagesRD { Datas = Datas };
        }

        public object GetPages(APIRequest<TablePagesRP> pRequest)
        {
            string ParentID = pRequest.Parameters.ParentID;            
            string QueryString = "";
            if (!string.IsNullOrEmpty(ParentID))
            {
                // Single quotes in ParentID are doubled so the value stays inside the quoted
                // literal; for example ab'c becomes c.RM2='ab''c'.
                QueryString = QueryString + " and c.RM2='" + ParentID.Replace("'", "''") + "'  ";
            }
            else
            {
                QueryString = QueryString + " and c.RM2 is null  ";
            }
            return new DALMERO.DAL.Module.CMSManageDAO(this.CurrentUserInfo).GetPages(QueryString).Tables[0];
        }
    }
}
