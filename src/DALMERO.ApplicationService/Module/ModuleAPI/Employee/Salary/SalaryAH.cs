/*
 * Serves the salary API calls: ProcessRequest picks a method by the current user's Behavior and
 * returns whatever it yields inside a SalaryRD. The list, report and organization calls pass
 * request filters to EmployeeManageBLL and reshape the returned data set. SaveSalary creates or
 * updates one salary row through the salary DAO inside a transaction. ExportSalary reloads the
 * whole salary list for one LabelDate and hands it, with a fixed header layout, to ExportBLL.
 * Every call builds its BLL, DAO or transaction from CurrentUserInfo.
 */
using System;
using System.Collections.Generic;
using System.Data;
using DALMERO.ApplicationService.Base;
using DALMERO.BLL.Module;
using DALMERO.DAL.Base;
using DALMERO.Entity;

namespace DALMERO.ApplicationService.Module.ModuleAPI.Employee.Salary
{
    public class SalaryAH : BaseActionHandler<SalaryRP, SalaryRD>
    {
        protected override SalaryRD ProcessRequest(APIRequest<SalaryRP> pRequest)
        {
            // Left null when Behavior matches no case, which gives a response whose Datas is null.
            object result = null;
            switch (CurrentUserInfo.Behavior)
            {
                case "GetSalaryList"://工资列表查询
                    result = GetSalaryList(pRequest);
                    break;
                case "GetOrganizationList"://获取部门树
                    result = GetOrganizationList(pRequest);
                    break;
                case "GetSalaryReportList":
                    result = GetSalaryReportList(pRequest);
                    break;
                case "GetBounsReportList":
                    result = GetBounsReportList(pRequest);
                    break;
                case "SaveSalary":
                    result = SaveSalary(pRequest);
                    break;
                case "ExportSalary":
                    result = ExportSalary(pRequest);
                    break;
            }
            SalaryRD rd = new SalaryRD();
            rd.Datas = result;

            return rd;
        }
        public object GetSalaryList(APIRequest<SalaryRP> pRequest)
        {
            string LabelDate = pRequest.Parameters.LabelDate;
            int PageIndex = pRequest.Parameters.PageIndex;
            int PageNum = pRequest.Parameters.PageNum;
            string OrganizationID = pRequest.Parameters.OrganizationID;
            string OrderBy = pRequest.Parameters.OrderBy;
            string CommonCondition = pRequest.Parameters.CommonCondition;
            EmployeeManageBLL bll = new EmployeeManageBLL(this.CurrentUserInfo);
            var result = bll.GetSalaryListByLabelDate(LabelDate, PageIndex, PageNum, OrganizationID, OrderBy, CommonCondition);
            // Expects three tables back: the page of rows, the total count in the first cell of
            // the second table (sent as a string), and a third table passed through as Table1.
            return new
            {
                Table = result.Tables[0],
                TotalCount = result.Tables[1].Rows[0][0].ToString(),
                Table1 = result.Tables[2]
            };
        }

        public object GetOrganizationList(APIRequest<SalaryRP> pRequest)
        {
            EmployeeManageBLL bll = new EmployeeManageBLL(this.CurrentUserInfo);
            var ds = bll.GetOrganizationList();
            // Only the first table of the data set is returned, and any further tables are
            // dropped.
            return ds.Tables[0];
        }

        public object GetSalaryReportList(APIRequest<SalaryRP> pRequest)
        {
            string LabelDate = pRequest.Parameters.LabelDate;
            int PageIndex = pRequest.Parameters.PageIndex;
            int PageNum = pRequest.Parameters.PageNum;
            string OrganizationID = pRequest.Parameters.OrganizationID;
            string SortType = pRequest.Parameters.SortType;
            EmployeeManageBLL bll = new EmployeeManageBLL(this.CurrentUserInfo);
            // Unlike GetSalaryList, this passes SortType instead of OrderBy and sends no
            // CommonCondition. The reply has the same three-table shape.
            var result = bll.GetSalaryReportList(LabelDate, PageIndex, PageNum, OrganizationID, SortType);
            return new
            {
                Table = result.Tables[0],
                TotalCount = result.Tables[1].Rows[0][0].ToString(),
                Table1 = result.Tables[2]
            };
        }

        public object GetBounsReportList(APIRequest<SalaryRP> pRequest)
        {
            string LabelDate = pRequest.Parameters.LabelDate;
            int PageIndex = pRequest.Parameters.PageIndex;
            int PageNum = pRequest.Parameters.PageNum;
            string OrganizationID = pRequest.Parameters.OrganizationID;
            string SortType = pRequest.Parameters.SortType;
            EmployeeManageBLL bll = new EmployeeManageBLL(this.CurrentUserInfo);
            // Takes the same inputs and gives the same reply shape as GetSalaryReportList, through
            // a different BLL query.
            var result = bll.GetBounsReportList(LabelDate, PageIndex, PageNum, OrganizationID, SortType);
            return new
            {
                Table = result.Tables[0],
                TotalCount = result.Tables[1].Rows[0][0].ToString(),
                Table1 = result.Tables[2]
            };
        }

        public object SaveSalary(APIRequest<SalaryRP> pRequest)
        {
            string id = "";
            SaveData data = pRequest.Parameters.SaveData;
            IDbTransaction trans = new TransactionHelper(this.CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    DALMERO.DAL.MS41_EmployeeSalaryDAO dal = new DALMERO.DAL.MS41_EmployeeSalaryDAO(this.CurrentUserInfo);
                    MS41_EmployeeSalaryInfo saveInfo = new MS41_EmployeeSalaryInfo();
                    MS41_EmployeeSalaryInfo info;
                    // A null or empty TID skips the lookup and means create. Any other value must
                    // parse as a GUID, or Guid.Parse throws before anything is written.
                    if (data.TID != "" && data.TID != null)
                        info = dal.GetByID(Guid.Parse(data.TID));
                    else
                        info = null;
                    // If the lookup yields null, a fresh GUID is assigned. The client's TID is
                    // then not reused, and a new row is created under a new key.
                    if (info != null)
                        saveInfo = info;
                    else
                        saveInfo.TID = Guid.NewGuid();
                    // Each field is copied as sent, null included. What a null does on the update
                    // path is left to UpdateNotNull.
                    saveInfo.PersonID = data.PersonID;
                    saveInfo.Salary = data.Salary;
                    saveInfo.BonusMoney = data.BonusMoney;
                    saveInfo.SaleCommission = data.SaleCommission;
                    saveInfo.NamingCommission = data.NamingCommission;
                    saveInfo.LeaveMoney = data.LeaveMoney;
                    saveInfo.OtherAddMoney = data.OtherAddMoney;
                    saveInfo.OtherMinusMoney = data.OtherMinusMoney;
                    saveInfo.SaleAchievement = data.SaleAchievement;
                    saveInfo.NamingAchievement = data.NamingAchievement;
                    saveInfo.LabelDate = data.LabelDate;
                    saveInfo.IsPay = data.IsPay;
                    saveInfo.Remark = data.Remark;
                    // Pay and audit stamps are both set to the server's local time and the calling
                    // user on every save, including updates, whatever IsPay holds.
                    saveInfo.PayDate = DateTime.Now;
                    saveInfo.PayPersonID = CurrentUserInfo.PersonID;
                    saveInfo.AuditDate = DateTime.Now;
                    saveInfo.AuditPersonID = CurrentUserInfo.PersonID;
                    // The comparison is lifted over decimal?, so null passes and is assigned, and
                    // only an exact 0 is skipped. For example, TotalSalary 0 on an existing row
                    // leaves the total loaded by GetByID in place, and on a new row leaves the
                    // entity's default.
                    if (data.TotalSalary != 0)
                    {
                        saveInfo.TotalSalary = data.TotalSalary;
                    }
                    // The branch follows whether a stored row was found, not whether a TID was
                    // sent.
                    if (info != null)
                    {
                        dal.UpdateNotNull(saveInfo, trans);
                    }
                    else
                        dal.Create(saveInfo, trans);
                    // The returned id is the existing TID on update or the newly generated one on
                    // create. It is taken before Commit, so a failed commit throws instead of
                    // returning it.
                    id = saveInfo.TID.ToString();
                    trans.Commit();
                }
                catch (DALMERO.BLL.Common.OperationExpection ex)
                {
                    if (trans.Connection != null && trans.Connection.State == ConnectionState.Open)
                    {
                        trans.Rollback();
                        trans.Dispose();
                    }
                    throw new DALMERO.ApplicationService.Base.APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    trans.Dispose();
                }
            }
            return id;
        }

        public object ExportSalary(APIRequest<SalaryRP> pRequest)
        {
            string LabelDate = pRequest.Parameters.LabelDate;
            // Page 1 with a page size of 10,000,000 is used to fetch the whole list in one page.
            // The organization, order and condition filters are sent as empty strings, and only
            // the first table is kept.
            int PageIndex = 1;
            int PageNum = 10000000;
            EmployeeManageBLL bll = new EmployeeManageBLL(this.CurrentUserInfo);
            var result = bll.GetSalaryListByLabelDate(LabelDate, PageIndex, PageNum, "", "", "").Tables[0];
            // Thirteen captions, all in header row 1, each spanning two columns and one row. Each
            // HeadID pairs a caption with a column key, and the add order is the column order
            // handed to the exporter.
            List<DALMERO.BLL.Module.ExportBLL.HeadColumns> headColumns = new List<DALMERO.BLL.Module.ExportBLL.HeadColumns>();
            headColumns.Add(new DALMERO.BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "员工姓名", colspan = 2, rowspan = 1, HeadID = "PersonName" });
            headColumns.Add(new DALMERO.BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "账号", colspan = 2, rowspan = 1, HeadID = "Username" });
            headColumns.Add(new DALMERO.BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "部门", colspan = 2, rowspan = 1, HeadID = "OrganizationName" });
            headColumns.Add(new DALMERO.BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "职位", colspan = 2, rowspan = 1, HeadID = "PositionName" });
            headColumns.Add(new DALMERO.BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "基本工资", colspan = 2, rowspan = 1, HeadID = "Salary" });
            headColumns.Add(new DALMERO.BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "学费收入", colspan = 2, rowspan = 1, HeadID = "SaleAmount" });
            headColumns.Add(new DALMERO.BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "学费提成", colspan = 2, rowspan = 1, HeadID = "SaleCommission" });
            headColumns.Add(new DALMERO.BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "课耗收入", colspan = 2, rowspan = 1, HeadID = "NamingAmount" });
            headColumns.Add(new DALMERO.BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "课耗提成", colspan = 2, rowspan = 1, HeadID = "NamingCommission" });
            headColumns.Add(new DALMERO.BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "奖金补贴", colspan = 2, rowspan = 1, HeadID = "BonusMoney" });
            headColumns.Add(new DALMERO.BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "费用", colspan = 2, rowspan = 1, HeadID = "FeeMoney" });
            headColumns.Add(new DALMERO.BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "合计工资", colspan = 2, rowspan = 1, HeadID = "TotalSalary" });
            headColumns.Add(new DALMERO.BLL.Module.ExportBLL.HeadColumns { rn = 1, HeadText = "备注", colspan = 2, rowspan = 1, HeadID = "Remark" });
            List<DALMERO.BLL.Module.ExportBLL.Head> headerList = new List<DALMERO.BLL.Module.ExportBLL.Head>();
            // A single Head entry gives a one-row header in the export.
            headerList.Add(new DALMERO.BLL.Module.ExportBLL.Head { Rows = headColumns });
            // Whatever ExportToExcel returns becomes the response Datas unchanged.
            return new DALMERO.BLL.Module.ExportBLL(this.CurrentUserInfo).ExportToExcel("员工薪资", headerList, result);
        }

    }
}
