/*
 * Answers organization, menu, membership and account-billing requests, choosing a handler from the
 * current user's Behavior string and returning whatever that handler builds as Datas. Read
 * handlers fetch DataSets through EmployeeManageBLL or EmployeeManageDAO and either reshape them
 * into nested objects or return raw tables with a record count. Write handlers each open one
 * transaction from TransactionHelper, pass it to every DAO call, commit at the end, and on
 * OperationExpection roll back and rethrow as APIException. The four activation and renewal
 * handlers read a product price and duration and three school balances before the transaction
 * starts. They then loop over comma-separated person IDs, charging a balance through
 * CreateActivateCMSOrder and keeping the remaining amounts in locals, so later persons in the same
 * request see earlier deductions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMERO.ApplicationService.Base;
using Newtonsoft.Json;
using System.Data;
using DALMERO.Entity;
using System.IO;
using DALMERO.DAL;

using DALMERO.DAL.Base;
using DALMERO.BLL.Common;
using DALMERO.DAL.Module;

namespace DALMERO.ApplicationService.Module.ModuleAPI.Employee.OrgManage
{
    /// <summary>
    /// Every handler method takes the same request type and returns a plain object that
    /// ProcessRequest wraps, so each method alone decides the JSON shape its caller receives.
    /// </summary>
    public class OrgManageAH : BaseActionHandler<OrgManageRP, OrgManageRD>
    {
        /// <summary>
        /// The action comes from CurrentUserInfo.Behavior, not from the request parameters, and is
        /// matched by exact, case-sensitive string comparison; an unmatched value leaves datas null
        /// and returns a response with null Datas instead of raising an error.
        /// </summary>
        protected override OrgManageRD ProcessRequest(APIRequest<OrgManageRP> pRequest)
        {
            object datas = null;
            switch (CurrentUserInfo.Behavior)
            {
                case "GetOrgTree":
                    datas = GetOrgTree(pRequest);
                    break;
                case "GetOrgNodeList":
                    datas = GetOrgNodeList(pRequest);
                    break;
                case "GetPersonList":
                    datas = GetPersonList(pRequest);
                    break;
                case "GetMenuNodeList":
                    datas = GetMenuNodeList(pRequest);
                    break;
                case "GetMenuByOrg":
                    datas = GetMenuByOrg(pRequest);
                    break;
                case "GetOrgMenu":
                    datas = GetOrgMenu(pRequest);
                    break;
                case "GetActivateStudentList":
                    datas = GetActivateStudentList(pRequest);
                    break;
                case "GetActivateTeacherList":
                    datas = GetActivateTeacherList(pRequest);
                    break;
                case "GetDetailBillList":
                    datas = GetDetailBillList(pRequest);
                    break;
                case "SaveOrg":
                    datas = SaveOrg(pRequest);
                    break;
                case "DeleteOrg":
                    datas = DeleteOrg(pRequest);
                    break;
                case "SaveOrgMenu":
                    datas = SaveOrgMenu(pRequest);
                    break;
                case "SaveOrgPerson":
                    datas = SaveOrgPerson(pRequest);
                    break;
                case "ChangePersonStatus":
                    datas = ChangePersonStatus(pRequest);
                    break;
                case "ActivateTeacher":
                    datas = ActivateTeacher(pRequest);
                    break;
                case "ActivateStudent":
                    datas = ActivateStudent(pRequest);
                    break;
                case "CloseActivate":
                    datas = CloseActivate(pRequest);
                    break;
                case "RenewStudent":
                    datas = RenewStudent(pRequest);
                    break;
                case "RenewTeacher":
                    datas = RenewTeacher(pRequest);
                    break;
            }
            return new OrgManageRD() { Datas = datas };
        }

        #region  组织机构管理/系统菜单管理/组人员管理
        /// <summary>
        /// Expects two tables: the first row of table 0 becomes the root and every row of table 1
        /// becomes a flat list entry, with no nesting built here. If table 0 has no rows, the root
        /// keeps null fields and the list stays empty even when table 1 has rows.
        /// </summary>
        public object GetOrgTree(APIRequest<OrgManageRP> pRequest)
        {
            DataSet ds = new DALMERO.BLL.Module.EmployeeManageBLL(CurrentUserInfo).GetOrgTree();
            DataTable dt = ds.Tables[0];
            DataTable dtNodeList = ds.Tables[1];
            OrgInfo orgRoot = new OrgInfo();
            List<OrgInfo> orgLine = new List<OrgInfo>();
            if (dt.Rows.Count > 0)
            {
                // Only row 0 is read, so extra rows in table 0 are ignored.
                orgRoot.OrgID = dt.Rows[0]["OrgID"].ToString();
                orgRoot.OrgName = dt.Rows[0]["OrgName"].ToString();
                orgRoot.Level = dt.Rows[0]["Level"].ToString();
                orgRoot.Label = dt.Rows[0]["Label"].ToString();


                OrgInfo org = new OrgInfo();
                foreach (DataRow dr in dtNodeList.Rows)
                {
                    org = new OrgInfo();
                    org.OrgID = dr["OrgID"].ToString();
                    org.OrgName = dr["OrgName"].ToString();
                    org.Level = dr["Level"].ToString();
                    org.Label = dr["Label"].ToString();
                    orgLine.Add(org);
                }
            }
            // The property names orgObj and lineList become the JSON keys the client reads, so
            // renaming them changes the response contract.
            return new
            {
                orgObj = orgRoot,
                lineList = orgLine
            };
        }

        /// <summary>
        /// Unlike the activation and bill lists below, the page index and size are passed to the
        /// BLL unchanged, and the BLL converts them into a row range.
        /// </summary>
        public object GetPersonList(APIRequest<OrgManageRP> pRequest)
        {
            string orgID = pRequest.Parameters.OrgID;
            string commonCondition = pRequest.Parameters.CommonCondition;
            int pageIndex = pRequest.Parameters.PageIndex;
            int pageNum = pRequest.Parameters.PageNum;
            string accountStatus = pRequest.Parameters.AccountStatus;
            // Table 0 holds the page of rows and table 1 a single total count; the count is read
            // from row 0, column 0, so a DataSet without a second table or without a row there
            // throws instead of returning zero.
            DataSet ds = new DALMERO.BLL.Module.EmployeeManageBLL(CurrentUserInfo).GetPersonInOrgList(orgID, commonCondition, pageIndex, pageNum, accountStatus);
            return
                new
                {
                    AllRows = ds.Tables[0],
                    RecordCnt = ds.Tables[1].Rows[0][0].ToString()
                };
        }

        /// <summary>
        /// Builds a two-level tree: each row of table 0 becomes a parent, and its children are the
        /// rows of table 1 whose ParentID equals the parent's ID. Grandchildren are never attached,
        /// because only table 0 rows are searched for children.
        /// </summary>
        public object GetOrgNodeList(APIRequest<OrgManageRP> pRequest)
        {
            DataSet ds = new DALMERO.BLL.Module.EmployeeManageBLL(CurrentUserInfo).GetOrgNodeList();
            DataTable dtTreeMenu = ds.Tables[0];
            DataTable dtNodeList = ds.Tables[1];
            TreeMenuInfo menu = new TreeMenuInfo();
            List<TreeMenuInfo> menuList = new List<TreeMenuInfo>();

            MenuInfo node = new MenuInfo();
            List<MenuInfo> nodeList = new List<MenuInfo>();
            foreach (DataRow dr in dtTreeMenu.Rows)
            {
                menu = new TreeMenuInfo();
                nodeList = new List<MenuInfo>();
                // IDs are uppercased before being used in the filter and sent to the client, so
                // parent and child IDs come back in one consistent case.
                menu.id = dr["OrgID"].ToString().ToUpper();
                menu.label = dr["OrgName"].ToString();
                // The ID is placed inside single quotes in a DataTable.Select expression; with
                // parent ID ABC the filter reads ParentID='ABC', and matching uses the table's
                // case setting, which by default ignores case.
                DataRow[] drs = dtNodeList.Select(" ParentID='" + menu.id + "'");
                foreach (DataRow drNodes in drs)
                {
                    node = new MenuInfo();
                    node.id = drNodes["OrgID"].ToString().ToUpper();
                    node.label = drNodes["OrgName"].ToString();
                    nodeList.Add(node);
                }
                // A new child list is created on every pass, so a parent with no matching rows
                // gets an empty list rather than null or another parent's children.
                menu.children = nodeList;
                menuList.Add(menu);
            }
            return menuList;
        }

        /// <summary>
        /// Same two-level shape as GetOrgNodeList, but built from menu rows keyed by TID and
        /// labelled by MenuName; IsCheck is never set here, so it serializes as 0.
        /// </summary>
        public object GetMenuNodeList(APIRequest<OrgManageRP> pRequest)
        {
            DataSet ds = new DALMERO.BLL.Module.EmployeeManageBLL(CurrentUserInfo).GetMenuNodeList();
            DataTable dtTreeMenu = ds.Tables[0];
            DataTable dtNodeList = ds.Tables[1];
            TreeMenuInfo menu = new TreeMenuInfo();
            List<TreeMenuInfo> menuList = new List<TreeMenuInfo>();

            MenuInfo node = new MenuInfo();
            List<MenuInfo> nodeList = new List<MenuInfo>();
            foreach (DataRow dr in dtTreeMenu.Rows)
            {
                menu = new TreeMenuInfo();
                nodeList = new List<MenuInfo>();
                menu.id = dr["TID"].ToString().ToUpper();
                menu.label = dr["MenuName"].ToString();
                DataRow[] drs = dtNodeList.Select(" ParentID='" + menu.id + "'");
                foreach (DataRow drNodes in drs)
                {
                    node = new MenuInfo();
                    node.id = drNodes["TID"].ToString().ToUpper();
                    node.label = drNodes["MenuName"].ToString();
                    nodeList.Add(node);
                }
                menu.children = nodeList;
                menuList.Add(menu);
            }
            return menuList;
        }


        /// <summary>
        /// Like GetMenuNodeList, but the BLL marks each menu with IsCheck for the organizations
        /// given in ListOrgID, whose format is left to the BLL. IDs are not uppercased here, so the
        /// client receives TID text as stored.
        /// </summary>
        public object GetMenuByOrg(APIRequest<OrgManageRP> pRequest)
        {
            string listOrgID = pRequest.Parameters.ListOrgID;
            DataSet ds = new DALMERO.BLL.Module.EmployeeManageBLL(CurrentUserInfo).GetMenuByOrg(listOrgID);
            DataTable dtMenu = ds.Tables[0];
            DataTable dtChildMenu = ds.Tables[1];

            TreeMenuInfo menu = new TreeMenuInfo();
            List<TreeMenuInfo> arrMenu = new List<TreeMenuInfo>();

            MenuInfo node = new MenuInfo();
            List<MenuInfo> arrNode = new List<MenuInfo>();
            foreach (DataRow dr in dtMenu.Rows)
            {
                menu = new TreeMenuInfo();
                arrNode = new List<MenuInfo>();
                menu.id = dr["TID"].ToString();
                menu.label = dr["MenuName"].ToString();
                // Convert.ToInt32 throws InvalidCastException on a DBNull IsCheck, so the query
                // must return a value for every parent and child row.
                menu.IsCheck = Convert.ToInt32(dr["IsCheck"]);
                DataRow[] drs = dtChildMenu.Select(" ParentID='" + menu.id + "'");
                foreach (DataRow drNodes in drs)
                {
                    node = new MenuInfo();
                    node.id = drNodes["TID"].ToString();
                    node.label = drNodes["MenuName"].ToString();
                    node.IsCheck = Convert.ToInt32(drNodes["IsCheck"]);
                    arrNode.Add(node);
                }
                menu.children = arrNode;
                arrMenu.Add(menu);
            }
            return arrMenu;
        }

        /// <summary>
        /// Returns the first table as is; its rows serialize as an array of column-keyed objects,
        /// with columns set by the BLL query for the given menu level.
        /// </summary>
        public object GetOrgMenu(APIRequest<OrgManageRP> pRequest)
        {
            int menuLevel = pRequest.Parameters.MenuLevel;
            DataSet ds = new DALMERO.BLL.Module.EmployeeManageBLL(CurrentUserInfo).GetOrgMenu(menuLevel);
            return ds.Tables[0];
        }
        #endregion


        #region  开通账号/账单管理
        /// <summary>
        /// Lists student accounts for activation using a text filter and paging computed here and
        /// passed to the DAO as a row range.
        /// </summary>
        public object GetActivateStudentList(APIRequest<OrgManageRP> pRequest)
        {
            string commonCondition = pRequest.Parameters.CommonCondition;
            int pageIndex = pRequest.Parameters.PageIndex;
            int pageNum = pRequest.Parameters.PageNum;
            // Converts page number and size into a row range: pageIndex 3 with pageNum 20 gives
            // startIndex 40 and endIndex 60. pageIndex 0 gives a negative start.
            int startIndex = (pageIndex - 1) * pageNum;
            int endIndex = pageIndex * pageNum;

            string strWhere = "";
            // An empty string or -1 means no text filter; otherwise the clause matches either the
            // name column or Username as a substring.
            if (!string.IsNullOrEmpty(commonCondition) && commonCondition != "-1")
            {
                // Single quotes are doubled so the text stays inside the SQL literal. The fragment
                // starts with " and", so the DAO must append it after an existing condition on
                // alias t.
                strWhere += " and (t.StudentName like '%" + commonCondition.Replace("'", "''") + "%'";
                strWhere += " or t.Username like '%" + commonCondition.Replace("'", "''") + "%')";
            }

            DataSet ds = new EmployeeManageDAO(CurrentUserInfo).GetActivateStudentList(strWhere, startIndex, endIndex);
            return
                new
                {
                    AllRows = ds.Tables[0],
                    RecordCnt = ds.Tables[1].Rows[0][0].ToString() //记录数量
                };
        }
        /// <summary>
        /// Same filtering and paging as the student list, matching TeacherName instead of
        /// StudentName.
        /// </summary>
        public object GetActivateTeacherList(APIRequest<OrgManageRP> pRequest)
        {
            string commonCondition = pRequest.Parameters.CommonCondition;
            int pageIndex = pRequest.Parameters.PageIndex;
            int pageNum = pRequest.Parameters.PageNum;
            int startIndex = (pageIndex - 1) * pageNum;
            int endIndex = pageIndex * pageNum;

            string strWhere = "";
            if (!string.IsNullOrEmpty(commonCondition) && commonCondition != "-1")
            {
                strWhere += " and (t.TeacherName like '%" + commonCondition.Replace("'", "''") + "%'";
                strWhere += " or t.Username like '%" + commonCondition.Replace("'", "''") + "%')";
            }

            DataSet ds = new EmployeeManageDAO(CurrentUserInfo).GetActivateTeacherList(strWhere, startIndex, endIndex);
            return
                new
                {
                    AllRows = ds.Tables[0],
                    RecordCnt = ds.Tables[1].Rows[0][0].ToString() //记录数量
                };
        }
        /// <summary>
        /// Builds two filter fragments for the DAO: strWhere on alias t for name, username and
        /// PType, and strOtherWhere on alias a for the PayDate range. Table 2 holds totals returned
        /// as SumRows next to the page and count.
        /// </summary>
        public object GetDetailBillList(APIRequest<OrgManageRP> pRequest)
        {
            string commonCondition = pRequest.Parameters.CommonCondition;
            string beginDate = pRequest.Parameters.BeginDate;
            string endDate = pRequest.Parameters.EndDate;
            string pType = pRequest.Parameters.PType;
            int pageIndex = pRequest.Parameters.PageIndex;
            int pageNum = pRequest.Parameters.PageNum;
            int startIndex = (pageIndex - 1) * pageNum;
            // Row range as in the other lists: page 2 of size 10 gives rows 10 to 20.
            int endIndex = pageIndex * pageNum;

            string strWhere = "";
            if (!string.IsNullOrEmpty(commonCondition) && commonCondition != "-1")
            {
                strWhere += " and (t.PersonName like '%" + commonCondition.Replace("'", "''") + "%'";
                strWhere += " or t.Username like '%" + commonCondition.Replace("'", "''") + "%')";
            }

            // A PType of -1 or empty means all types; otherwise it must match exactly.
            if (!string.IsNullOrEmpty(pType) && pType != "-1")
            {
                strWhere += " and t.PType='" + pType.Replace("'", "''") + "'";
            }

            string strOtherWhere = "";
            // The begin date is inclusive and is compared as SQL text, so its format must be one
            // the database can convert.
            if (!string.IsNullOrEmpty(beginDate) && beginDate != "-1")
            {
                strOtherWhere += " and a.PayDate>='" + beginDate.Replace("'", "''") + "'";
            }
            if (!string.IsNullOrEmpty(endDate) && endDate != "-1")
            {
                // Making the end bound "less than the next day" includes every time of day on
                // endDate; a payment late on that day still satisfies PayDate <
                // DateAdd(day,1,endDate).
                strOtherWhere += " and a.PayDate<DateAdd(day,1,'" + endDate.Replace("'", "''") + "')";
            }

            DataSet ds = new EmployeeManageDAO(CurrentUserInfo).GetDetailBillList(strWhere, strOtherWhere, startIndex, endIndex);
            return
                new
                {
                    AllRows = ds.Tables[0],
                    RecordCnt = ds.Tables[1].Rows[0][0].ToString(), //记录数量
                    SumRows = ds.Tables[2]
                };
        }


        #endregion


        #region  组织机构管理/系统菜单管理/组人员管理

        /// <summary>
        /// Creates or updates one organization and returns its TID as a string. An empty TID, or
        /// one that GetByID does not find, produces a new row with a fresh Guid; otherwise the
        /// loaded entity is changed and saved.
        /// </summary>
        public object SaveOrg(APIRequest<OrgManageRP> pRequest)
        {
            SaveData saveModel = pRequest.Parameters.SaveData;
            string orgID = "";
            // The transaction is created before the using block, and the block disposes its
            // connection when the method leaves, on success or failure.
            IDbTransaction pTran = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (pTran.Connection)
            {
                try
                {
                    //插入组织结构
                    MS05_OrganizationDAO orgDAO = new MS05_OrganizationDAO(CurrentUserInfo);
                    MS05_OrganizationInfo org = new MS05_OrganizationInfo();
                    MS05_OrganizationInfo existing = new MS05_OrganizationInfo();
                    // Guid.Parse throws FormatException on malformed text; that exception is not
                    // an OperationExpection, so it bypasses the catch and only the finally block
                    // runs.
                    if (!string.IsNullOrEmpty(saveModel.TID))
                        existing = orgDAO.GetByID(Guid.Parse(saveModel.TID));
                    else
                        existing = null;
                    //判断是否存在此组织结构
                    if (existing != null)
                    {
                        org = existing;
                    }
                    else
                    {
                        org.TID = Guid.NewGuid();
                    }

                    // All four fields are copied from the request onto both new and loaded
                    // entities, so missing request values reach the DAO as null or default.
                    org.OrgName = saveModel.OrgName;
                    org.Level = saveModel.Level;
                    org.ParentID = saveModel.ParentID;
                    org.sort = saveModel.sort;

                    //判断是否存在此组织结构
                    if (existing != null)
                    {
                        orgDAO.UpdateNotNull(org, pTran);

                    }
                    else
                    {
                        orgDAO.Create(org, pTran);
                    }
                    // orgID is set only after the write succeeds, and the method returns it only
                    // if Commit did not throw.
                    orgID = org.TID.ToString();
                    // Commit is the last step in the try, so an exception from any DAO call above
                    // leaves every write on this transaction uncommitted.
                    pTran.Commit();
                }
                catch (OperationExpection ex)
                {
                    // Only OperationExpection is caught here. Rollback runs only while the
                    // connection is still open, then the error code and message are rethrown as
                    // APIException, so callers never see the raw exception.
                    if (pTran.Connection != null && pTran.Connection.State == ConnectionState.Open)
                    {
                        pTran.Rollback();
                        pTran.Dispose();
                    }
                    throw new DALMERO.ApplicationService.Base.APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    // Runs on every path, including after a successful Commit and after the catch
                    // has already disposed the transaction.
                    pTran.Dispose();
                }
            }
            return orgID;
        }
        /// <summary>
        /// Deletes an organization and then its menu links and person links inside one transaction,
        /// so either all three removals commit or none do.
        /// </summary>
        public object DeleteOrg(APIRequest<OrgManageRP> pRequest)
        {
            string orgID = pRequest.Parameters.OrgID;
            IDbTransaction pTran = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (pTran.Connection)
            {
                try
                {
                    MS05_OrganizationDAO orgDAO = new MS05_OrganizationDAO(CurrentUserInfo);
                    TS05_01_Menu_OrgDAO menuOrgDAO = new TS05_01_Menu_OrgDAO(CurrentUserInfo);
                    TS05_02_Person_OrgDAO personOrgDAO = new TS05_02_Person_OrgDAO(CurrentUserInfo);
                    MS05_OrganizationInfo org = new MS05_OrganizationInfo();
                    MS05_OrganizationInfo existing = new MS05_OrganizationInfo();
                    // An empty or unknown ID leaves existing null, nothing is deleted, an empty
                    // transaction commits and the caller still gets an empty response.
                    if (!string.IsNullOrEmpty(orgID))
                        existing = orgDAO.GetByID(Guid.Parse(orgID));
                    else
                        existing = null;
                    //判断是否存在此组织结构
                    if (existing != null)
                    {
                        org = existing;
                        // Only rows linked by this organization's TID are removed; organizations
                        // whose ParentID points at it are not touched here.
                        orgDAO.Delete(org, pTran);
                        menuOrgDAO.DeleteByOrgID(org.TID.ToString(), pTran);
                        personOrgDAO.DeleteByOrgID(org.TID.ToString(), pTran);
                    }
                    pTran.Commit();
                }
                catch (OperationExpection ex)
                {
                    if (pTran.Connection != null && pTran.Connection.State == ConnectionState.Open)
                    {
                        pTran.Rollback();
                        pTran.Dispose();
                    }
                    throw new DALMERO.ApplicationService.Base.APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    pTran.Dispose();
                }
            }
            return new EmptyResponseData();
        }

        //保存机构菜单权限
        public object SaveOrgMenu(APIRequest<OrgManageRP> pRequest)
        {
            SaveMenu saveModel = pRequest.Parameters.SaveMenu;
            IDbTransaction pTran = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (pTran.Connection)
            {
                try
                {
                    TS05_01_Menu_OrgInfo menuInfo = new TS05_01_Menu_OrgInfo();
                    TS05_01_Menu_OrgDAO menuOrgDAO = new TS05_01_Menu_OrgDAO(CurrentUserInfo);
                    //删除之前的机构菜单关系
                    menuOrgDAO.DeleteByOrgID(saveModel.OrgID, pTran);
                    if (!string.IsNullOrEmpty(saveModel.OrgID) && !string.IsNullOrEmpty(saveModel.MenuID))
                    {
                        // Each segment becomes its own row: MenuID "a,b,c" creates three links.
                        // Segments are not trimmed or de-duplicated, so a repeated ID creates a
                        // repeated row and "a,,b" inserts an empty MenuID.
                        foreach (string menuID in saveModel.MenuID.Split(','))
                        {
                            //插入新的机构菜单关系
                            menuInfo = new TS05_01_Menu_OrgInfo();
                            menuInfo.TID = Guid.NewGuid();
                            menuInfo.OrgID = saveModel.OrgID;
                            menuInfo.MenuID = menuID;
                            menuOrgDAO.Create(menuInfo, pTran);
                        }
                    }
                    pTran.Commit();
                }
                catch (OperationExpection ex)
                {
                    if (pTran.Connection != null && pTran.Connection.State == ConnectionState.Open)
                    {
                        pTran.Rollback();
                        pTran.Dispose();
                    }
                    throw new DALMERO.ApplicationService.Base.APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    pTran.Dispose();
                }
            }
            return new EmptyResponseData();
        }

        //保存机构人员关系
        public object SaveOrgPerson(APIRequest<OrgManageRP> pRequest)
        {
            SavePerson saveModel = pRequest.Parameters.SavePerson;
            IDbTransaction pTran = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (pTran.Connection)
            {
                try
                {
                    TS05_02_Person_OrgInfo personOrg = new TS05_02_Person_OrgInfo();
                    TS05_02_Person_OrgDAO personOrgDAO = new TS05_02_Person_OrgDAO(CurrentUserInfo);
                    //删除之前的机构人员关系
                    List<string> pidList = new List<string>();
                    // A null PersonID becomes an empty string, so Split yields one empty entry and
                    // the delete runs with a list holding only "".
                    foreach (string pid in (saveModel.PersonID ?? "").Split(','))
                    {
                        pidList.Add(pid);
                    }

                    personOrgDAO.DeleteByPersonID(pidList, pTran);
                    // With OrgID empty, the persons end up in no organization, because the delete
                    // above has already run.
                    if (!string.IsNullOrEmpty(saveModel.OrgID))
                    {
                        foreach (string orgid in saveModel.OrgID.Split(','))
                        {
                            if (!string.IsNullOrEmpty(saveModel.PersonID) && !string.IsNullOrEmpty(orgid))
                            {
                                // Builds the cross product: OrgID "o1,o2" with PersonID "p1,p2"
                                // inserts four links. Empty organization or person segments are
                                // skipped.
                                foreach (string pid in saveModel.PersonID.Split(','))
                                {
                                    if (!string.IsNullOrEmpty(pid))
                                    {
                                        //插入新的机构人员关系
                                        personOrg = new TS05_02_Person_OrgInfo();
                                        personOrg.TID = Guid.NewGuid();
                                        personOrg.OrgID = orgid;
                                        personOrg.PersonID = pid;
                                        personOrgDAO.Create(personOrg, pTran);
                                    }
                                }
                            }
                        }
                    }
                    pTran.Commit();
                }
                catch (OperationExpection ex)
                {
                    if (pTran.Connection != null && pTran.Connection.State == ConnectionState.Open)
                    {
                        pTran.Rollback();
                        pTran.Dispose();
                    }
                    throw new DALMERO.ApplicationService.Base.APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    pTran.Dispose();
                }
            }
            return new EmptyResponseData();
        }

        //禁用启用账号
        public object ChangePersonStatus(APIRequest<OrgManageRP> pRequest)
        {
            string listPersonID = pRequest.Parameters.ListPersonID;
            string accountStatus = pRequest.Parameters.AccountStatus;
            IDbTransaction pTran = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (pTran.Connection)
            {
                try
                {
                    EmployeeManageDAO memDAO = new EmployeeManageDAO(CurrentUserInfo);
                    List<string> pidList = new List<string>();
                    foreach (string pid in listPersonID.Split(','))
                    {
                        pidList.Add(pid);
                    }
                    memDAO.ChangePersonStatus(pidList, accountStatus, pTran);
                    // Only the exact value "invalid" also removes the persons' organization links,
                    // so disabled accounts belong to no organization; other status values leave
                    // links unchanged.
                    if (accountStatus == "invalid")
                        new TS05_02_Person_OrgDAO(CurrentUserInfo).DeleteByPersonID(pidList, pTran);
                    pTran.Commit();
                }
                catch (OperationExpection ex)
                {
                    if (pTran.Connection != null && pTran.Connection.State == ConnectionState.Open)
                    {
                        pTran.Rollback();
                        pTran.Dispose();
                    }
                    throw new DALMERO.ApplicationService.Base.APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    pTran.Dispose();
                }
            }
            return new EmptyResponseData();
        }

        //开通教师账号
        public object ActivateTeacher(APIRequest<OrgManageRP> pRequest)
        {
            string listPersonID = pRequest.Parameters.ListPersonID;
            IDbTransaction pTran = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            //先读取服务价格
            DataTable productDT = new OrderOnLineDAO(CurrentUserInfo).GetResProduct("P379").Tables[0];
            decimal price = 0M;
            int duration = 1;
            if (productDT.Rows.Count > 0)
            {
                price = Convert.ToDecimal(productDT.Rows[0]["ProductPrice"]);
                duration = Convert.ToInt32(productDT.Rows[0]["ProductDuration"].ToString());
            }

            EmployeeManageDAO memDAO1 = new EmployeeManageDAO(CurrentUserInfo);
            // Each of the three tables holds one value read from row 0, column 0: the total
            // balance, then the ziyou balance, then the zhuanyong balance. These are read outside
            // the transaction, and from here on only local copies change.
            DataSet dsMoney = memDAO1.GetSchoolSuplusMoney("P379");
            decimal AllMoney = Convert.ToDecimal(dsMoney.Tables[0].Rows[0][0]);
            decimal SchoolZiyouMoney = Convert.ToDecimal(dsMoney.Tables[1].Rows[0][0]);
            decimal SchoolZhuanyongMoney = Convert.ToDecimal(dsMoney.Tables[2].Rows[0][0]);

            // Loads the existing activation records for this member type once; each person is then
            // matched by PersonID and only the first match is used.
            DataTable dtSeverice = memDAO1.GetActivateByPerson("教师会员").Tables[0];

            using (pTran.Connection)
            {
                try
                {
                    string activateID = "";
                    // NowTime is today at midnight, made by formatting and reparsing the date. The
                    // expiry test below compares against it, while the end-date choice compares
                    // against DateTime.Now with the time of day.
                    DateTime NowTime = Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd"));
                    DateTime OldEndTime = Convert.ToDateTime("1900-01-01");
                    string endDate = "";

                    EmployeeManageDAO memDAO = memDAO1;
                    foreach (string pid in listPersonID.Split(','))
                    {
                        activateID = "";
                        endDate = "";
                        // The person ID is placed inside single quotes in the Select filter, and
                        // IDs are not trimmed, so "p1, p2" looks for " p2" with a leading space.
                        DataRow[] drs = dtSeverice.Select(" PersonID='" + pid + "'");
                        if (drs.Length > 0)
                        {
                            activateID = drs[0]["TID"].ToString();
                            OldEndTime = Convert.ToDateTime(drs[0]["NextPayDate"].ToString());
                            // A still-running period is extended from its old end date; a lapsed
                            // one starts again from today. With duration 12, an end date in the
                            // future moves 12 months past that date, while a past date gives today
                            // plus 12 months.
                            if (OldEndTime >= DateTime.Now)
                            {
                                endDate = OldEndTime.AddMonths(duration).ToString("yyyy-MM-dd");
                            }
                            else
                            {
                                endDate = DateTime.Now.AddMonths(duration).ToString("yyyy-MM-dd");
                            }
                        }
                        else
                        {
                            endDate = DateTime.Now.AddMonths(duration).ToString("yyyy-MM-dd");
                        }
                        //之前有记录
                        if (activateID != "")
                        {
                            // Only records that ended before today are charged and get a new
                            // order. A record still running today takes the else branch, which
                            // calls UpdateOrderForPersonInSchool and makes no charge.
                            if (OldEndTime < NowTime)
                            {
                                // The zhuanyong balance is used first, and ziyou only when
                                // zhuanyong cannot cover the price. If neither can, this person is
                                // skipped with no error and the loop moves on.
                                if (SchoolZhuanyongMoney >= price || SchoolZiyouMoney >= price)
                                {
                                    if (SchoolZhuanyongMoney >= price)
                                        SchoolZhuanyongMoney = CreateActivateCMSOrder("zhuanyong", ref AllMoney, SchoolZhuanyongMoney, price, "P379", pTran);
                                    else
                                        SchoolZiyouMoney = CreateActivateCMSOrder("ziyou", ref AllMoney, SchoolZiyouMoney, price, "P379", pTran);
                                    // For a person with no earlier record, activateID is an empty
                                    // string when it reaches CreateOrderForPersonInSchool.
                                    new DALMERO.BLL.Module.SchoolOrderBLL(CurrentUserInfo).CreateOrderForPersonInSchool(activateID, endDate, "P379", pid, "教师会员", price, duration, pTran);
                                    memDAO.ActivateTeacher(pid, endDate, pTran);
                                }
                            }
                            else
                            {
                                new DALMERO.BLL.Module.SchoolOrderBLL(CurrentUserInfo).UpdateOrderForPersonInSchool(activateID, pTran);
                            }
                        }
                        else
                        {
                            if (SchoolZhuanyongMoney >= price || SchoolZiyouMoney >= price)
                            {
                                if (SchoolZhuanyongMoney >= price)
                                    SchoolZhuanyongMoney = CreateActivateCMSOrder("zhuanyong", ref AllMoney, SchoolZhuanyongMoney, price, "P379", pTran);
                                else
                                    SchoolZiyouMoney = CreateActivateCMSOrder("ziyou", ref AllMoney, SchoolZiyouMoney, price, "P379", pTran);
                                new DALMERO.BLL.Module.SchoolOrderBLL(CurrentUserInfo).CreateOrderForPersonInSchool(activateID, endDate, "P379", pid, "教师会员", price, duration, pTran);
                                memDAO.ActivateTeacher(pid, endDate, pTran);
                            }
                        }
                    }
                    // All charges, orders and activations for every listed person commit together,
                    // so an OperationExpection for one person undoes the whole batch.
                    pTran.Commit();
                }
                catch (OperationExpection ex)
                {
                    if (pTran.Connection != null && pTran.Connection.State == ConnectionState.Open)
                    {
                        pTran.Rollback();
                        pTran.Dispose();
                    }
                    throw new DALMERO.ApplicationService.Base.APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    pTran.Dispose();
                }
            }
            return new EmptyResponseData();
        }

        //续费教师账号
        public object RenewTeacher(APIRequest<OrgManageRP> pRequest)
        {
            string listPersonID = pRequest.Parameters.ListPersonID;
            IDbTransaction pTran = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            //先读取服务价格
            DataTable productDT = new OrderOnLineDAO(CurrentUserInfo).GetResProduct("P379").Tables[0];
            decimal price = 0M;
            int duration = 1;
            if (productDT.Rows.Count > 0)
            {
                price = Convert.ToDecimal(productDT.Rows[0]["ProductPrice"]);
                duration = Convert.ToInt32(productDT.Rows[0]["ProductDuration"].ToString());
            }

            EmployeeManageDAO memDAO1 = new EmployeeManageDAO(CurrentUserInfo);
            DataSet dsMoney = memDAO1.GetSchoolSuplusMoney("P379");
            decimal AllMoney = Convert.ToDecimal(dsMoney.Tables[0].Rows[0][0]);
            decimal SchoolZiyouMoney = Convert.ToDecimal(dsMoney.Tables[1].Rows[0][0]);
            decimal SchoolZhuanyongMoney = Convert.ToDecimal(dsMoney.Tables[2].Rows[0][0]);

            DataTable dtSeverice = memDAO1.GetActivateByPerson("教师会员").Tables[0];

            using (pTran.Connection)
            {
                try
                {
                    string activateID = "";
                    DateTime OldEndTime = Convert.ToDateTime("1900-01-01");
                    string endDate = "";

                    EmployeeManageDAO memDAO = memDAO1;
                    foreach (string pid in listPersonID.Split(','))
                    {
                        // The charge is taken before the person's record is looked up, so a person
                        // is charged even when they have no earlier activation record.
                        if (SchoolZhuanyongMoney >= price || SchoolZiyouMoney >= price)
                        {
                            if (SchoolZhuanyongMoney >= price)
                                SchoolZhuanyongMoney = CreateActivateCMSOrder("zhuanyong", ref AllMoney, SchoolZhuanyongMoney, price, "P379", pTran);
                            else
                                SchoolZiyouMoney = CreateActivateCMSOrder("ziyou", ref AllMoney, SchoolZiyouMoney, price, "P379", pTran);
                            activateID = "";
                            endDate = "";
                            DataRow[] drs = dtSeverice.Select(" PersonID='" + pid + "'");
                            if (drs.Length > 0)
                            {
                                activateID = drs[0]["TID"].ToString();
                                OldEndTime = Convert.ToDateTime(drs[0]["NextPayDate"].ToString());
                                // End date as in activation: extend from a future NextPayDate,
                                // otherwise count from now.
                                if (OldEndTime >= DateTime.Now)
                                {
                                    endDate = OldEndTime.AddMonths(duration).ToString("yyyy-MM-dd");
                                }
                                else
                                {
                                    endDate = DateTime.Now.AddMonths(duration).ToString("yyyy-MM-dd");
                                }
                            }
                            else
                            {
                                endDate = DateTime.Now.AddMonths(duration).ToString("yyyy-MM-dd");
                            }

                            new DALMERO.BLL.Module.SchoolOrderBLL(CurrentUserInfo).CreateOrderForPersonInSchool(activateID, endDate, "P379", pid, "教师会员", price, duration, pTran);
                            memDAO.ActivateTeacher(pid, endDate, pTran);
                        }
                    }
                    pTran.Commit();
                }
                catch (OperationExpection ex)
                {
                    if (pTran.Connection != null && pTran.Connection.State == ConnectionState.Open)
                    {
                        pTran.Rollback();
                        pTran.Dispose();
                    }
                    throw new DALMERO.ApplicationService.Base.APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    pTran.Dispose();
                }
            }
            return new EmptyResponseData();
        }

        //开通学生账号
        public object ActivateStudent(APIRequest<OrgManageRP> pRequest)
        {
            string listPersonID = pRequest.Parameters.ListPersonID;
            IDbTransaction pTran = new TransactionHelper(CurrentUserInfo).CreateTransaction();

            //先读取服务价格
            DataTable productDT = new OrderOnLineDAO(CurrentUserInfo).GetResProduct("P380").Tables[0];
            decimal price = 0M;
            int duration = 1;
            if (productDT.Rows.Count > 0)
            {
                price = Convert.ToDecimal(productDT.Rows[0]["ProductPrice"]);
                duration = Convert.ToInt32(productDT.Rows[0]["ProductDuration"].ToString());
            }

            EmployeeManageDAO memDAO1 = new EmployeeManageDAO(CurrentUserInfo);
            DataSet dsMoney = memDAO1.GetSchoolSuplusMoney("P380");
            decimal AllMoney = Convert.ToDecimal(dsMoney.Tables[0].Rows[0][0]);
            decimal SchoolZiyouMoney = Convert.ToDecimal(dsMoney.Tables[1].Rows[0][0]);
            decimal SchoolZhuanyongMoney = Convert.ToDecimal(dsMoney.Tables[2].Rows[0][0]);

            DataTable dtSeverice = memDAO1.GetActivateByPerson("学生会员").Tables[0];

            using (pTran.Connection)
            {
                try
                {
                    string activateID = "";
                    DateTime NowTime = Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd"));
                    DateTime OldEndTime = Convert.ToDateTime("1900-01-01");
                    string endDate = "";

                    EmployeeManageDAO memDAO = memDAO1;
                    foreach (string pid in listPersonID.Split(','))
                    {
                        activateID = "";
                        endDate = "";
                        DataRow[] drs = dtSeverice.Select(" PersonID='" + pid + "'");
                        if (drs.Length > 0)
                        {
                            activateID = drs[0]["TID"].ToString();
                            OldEndTime = Convert.ToDateTime(drs[0]["NextPayDate"].ToString());
                            if (OldEndTime >= DateTime.Now)
                            {
                                endDate = OldEndTime.AddMonths(duration).ToString("yyyy-MM-dd");
                            }
                            else
                            {
                                endDate = DateTime.Now.AddMonths(duration).ToString("yyyy-MM-dd");
                            }
                        }
                        else
                        {
                            endDate = DateTime.Now.AddMonths(duration).ToString("yyyy-MM-dd");
                        }
                        //之前有记录
                        if (activateID != "")
                        {
                            // Lapsed records are charged and renewed; records still running today
                            // only get UpdateOrderForPersonInSchool.
                            if (OldEndTime < NowTime)
                            {
                                if (SchoolZhuanyongMoney >= price || SchoolZiyouMoney >= price)
                                {

                                    // Zhuanyong is tried before ziyou, as in the teacher flow; a
                                    // person neither balance covers is skipped silently.
                                    if (SchoolZhuanyongMoney >= price)
                                        SchoolZhuanyongMoney = CreateActivateCMSOrder("zhuanyong", ref AllMoney, SchoolZhuanyongMoney, price, "P380", pTran);
                                    else
                                        SchoolZiyouMoney = CreateActivateCMSOrder("ziyou", ref AllMoney, SchoolZiyouMoney, price, "P380", pTran);

                                    new DALMERO.BLL.Module.SchoolOrderBLL(CurrentUserInfo).CreateOrderForPersonInSchool(activateID, endDate, "P380", pid, "学生会员", price, duration, pTran);
                                    memDAO.ActivateStudent(pid, endDate, pTran);
                                }
                            }
                            else
                            {
                                new DALMERO.BLL.Module.SchoolOrderBLL(CurrentUserInfo).UpdateOrderForPersonInSchool(activateID, pTran);
                            }
                        }
                        else
                        {
                            if (SchoolZhuanyongMoney >= price || SchoolZiyouMoney >= price)
                            {
                                if (SchoolZhuanyongMoney >= price)
                                    SchoolZhuanyongMoney = CreateActivateCMSOrder("zhuanyong", ref AllMoney, SchoolZhuanyongMoney, price, "P380", pTran);
                                else
                                    SchoolZiyouMoney = CreateActivateCMSOrder("ziyou", ref AllMoney, SchoolZiyouMoney, price, "P380", pTran);

                                new DALMERO.BLL.Module.SchoolOrderBLL(CurrentUserInfo).CreateOrderForPersonInSchool(activateID, endDate, "P380", pid, "学生会员", price, duration, pTran);
                                memDAO.ActivateStudent(pid, endDate, pTran);
                            }
                        }
                    }
                    pTran.Commit();
                }
                catch (OperationExpection ex)
                {
                    if (pTran.Connection != null && pTran.Connection.State == ConnectionState.Open)
                    {
                        pTran.Rollback();
                        pTran.Dispose();
                    }
                    throw new DALMERO.ApplicationService.Base.APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    pTran.Dispose();
                }
            }
            return new EmptyResponseData();
        }
        /// <summary>
        /// Same steps as RenewTeacher, using the student product code and ActivateStudent.
        /// </summary>
        public object RenewStudent(APIRequest<OrgManageRP> pRequest)
        {
            string listPersonID = pRequest.Parameters.ListPersonID;
            IDbTransaction pTran = new TransactionHelper(CurrentUserInfo).CreateTransaction();

            //先读取服务价格
            DataTable productDT = new OrderOnLineDAO(CurrentUserInfo).GetResProduct("P380").Tables[0];
            decimal price = 0M;
            int duration = 1;
            if (productDT.Rows.Count > 0)
            {
                price = Convert.ToDecimal(productDT.Rows[0]["ProductPrice"]);
                duration = Convert.ToInt32(productDT.Rows[0]["ProductDuration"].ToString());
            }

            EmployeeManageDAO memDAO1 = new EmployeeManageDAO(CurrentUserInfo);
            DataSet dsMoney = memDAO1.GetSchoolSuplusMoney("P380");
            decimal AllMoney = Convert.ToDecimal(dsMoney.Tables[0].Rows[0][0]);
            decimal SchoolZiyouMoney = Convert.ToDecimal(dsMoney.Tables[1].Rows[0][0]);
            decimal SchoolZhuanyongMoney = Convert.ToDecimal(dsMoney.Tables[2].Rows[0][0]);

            DataTable dtSeverice = memDAO1.GetActivateByPerson("学生会员").Tables[0];

            using (pTran.Connection)
            {
                try
                {
                    string activateID = "";
                    DateTime OldEndTime = Convert.ToDateTime("1900-01-01");
                    string endDate = "";

                    EmployeeManageDAO memDAO = memDAO1;
                    foreach (string pid in listPersonID.Split(','))
                    {
                        // Balances are checked against the locals, which earlier iterations have
                        // already reduced, so the last persons in a long list may be skipped once
                        // funds run out.
                        if (SchoolZhuanyongMoney >= price || SchoolZiyouMoney >= price)
                        {
                            if (SchoolZhuanyongMoney >= price)
                                SchoolZhuanyongMoney = CreateActivateCMSOrder("zhuanyong", ref AllMoney, SchoolZhuanyongMoney, price, "P380", pTran);
                            else
                                SchoolZiyouMoney = CreateActivateCMSOrder("ziyou", ref AllMoney, SchoolZiyouMoney, price, "P380", pTran);
                            activateID = "";
                            endDate = "";
                            DataRow[] drs = dtSeverice.Select(" PersonID='" + pid + "'");
                            if (drs.Length > 0)
                            {
                                activateID = drs[0]["TID"].ToString();
                                OldEndTime = Convert.ToDateTime(drs[0]["NextPayDate"].ToString());
                                if (OldEndTime >= DateTime.Now)
                                {
                                    endDate = OldEndTime.AddMonths(duration).ToString("yyyy-MM-dd");
                                }
                                else
                                {
                                    endDate = DateTime.Now.AddMonths(duration).ToString("yyyy-MM-dd");
                                }
                            }
                            else
                            {
                                endDate = DateTime.Now.AddMonths(duration).ToString("yyyy-MM-dd");
                            }
                            new DALMERO.BLL.Module.SchoolOrderBLL(CurrentUserInfo).CreateOrderForPersonInSchool(activateID, endDate, "P380", pid, "学生会员", price, duration, pTran);
                            memDAO.ActivateStudent(pid, endDate, pTran);

                        }
                    }
                    pTran.Commit();
                }
                catch (OperationExpection ex)
                {
                    if (pTran.Connection != null && pTran.Connection.State == ConnectionState.Open)
                    {
                        pTran.Rollback();
                        pTran.Dispose();
                    }
                    throw new DALMERO.ApplicationService.Base.APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    pTran.Dispose();
                }
            }
            return new EmptyResponseData();
        }

        //生成开通账号的定单
        public decimal CreateActivateCMSOrder(string Type, ref decimal AllMoney, decimal money, decimal price, string ProductID, IDbTransaction pTran)
        {
            // Example: money 100 and price 30 return 70. No check is made here; callers test money
            // >= price first.
            decimal Change = money - price;
            //先专用
            if (Type == "zhuanyong")
            {
                // The DAO receives AllMoney before the deduction: with AllMoney 500 and price 30
                // it gets 500 and 30, and the caller's AllMoney then becomes 470.
                new EmployeeManageDAO(CurrentUserInfo).ActivateZhuanyong(AllMoney, price, ProductID, pTran);
            }
            else
            {
                new EmployeeManageDAO(CurrentUserInfo).ActivateZiyou(AllMoney, price, ProductID, pTran);
            }
            AllMoney = AllMoney - price;
            return Change;
        }

        /// <summary>
        /// Turns off renewal for one activation record by setting IsRenew to 0. A null or malformed
        /// ActivateID makes Guid.Parse throw FormatException, which the catch does not handle.
        /// </summary>
        public object CloseActivate(APIRequest<OrgManageRP> pRequest)
        {
            string ActivateID = pRequest.Parameters.ActivateID;
            IDbTransaction pTran = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (pTran.Connection)
            {
                try
                {
                    MS62_Person_ResourcesDAO memDAO = new MS62_Person_ResourcesDAO(CurrentUserInfo);
                    // A new object holding only TID and IsRenew is passed to UpdateNotNull, so the
                    // record is matched by TID.
                    MS62_Person_ResourcesInfo memInfo = new MS62_Person_ResourcesInfo();
                    memInfo.TID = Guid.Parse(ActivateID);
                    memInfo.IsRenew = 0;
                    memDAO.UpdateNotNull(memInfo, pTran);
                    pTran.Commit();
                }
                catch (OperationExpection ex)
                {
                    if (pTran.Connection != null && pTran.Connection.State == ConnectionState.Open)
                    {
                        pTran.Rollback();
                        pTran.Dispose();
                    }
                    throw new DALMERO.ApplicationService.Base.APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    pTran.Dispose();
                }
            }

            return new EmptyResponseData();
        }

        #endregion

        #region class

        /// <summary>
        /// Flat organization entry returned by GetOrgTree, both as the root and as each list item;
        /// every value is taken from its column as a string.
        /// </summary>
        class OrgInfo
        {
            public string OrgID { get; set; }
            public string OrgName { get; set; }

            public string Level { get; set; }

            public string Label { get; set; }
        }

        class TreeInfo
        {
            public string OrgID { get; set; }
            public string OrgName { get; set; }

            public List<OrgInfo> Node { get; set; }
        }

        /// <summary>
        /// Child node of the two-level trees. The lowercase property names are what Newtonsoft
        /// writes as JSON keys, so the client reads id and label exactly as spelled.
        /// </summary>
        class MenuInfo
        {
            public string id { get; set; }

            public string label { get; set; }
            /// <summary>
            /// Filled only by GetMenuByOrg; the other tree builders leave it at 0.
            /// </summary>
            public int IsCheck { get; set; }
        }

        /// <summary>
        /// Parent node of the two-level trees, carrying its direct children only; the tree builders
        /// always assign a list to children, empty when nothing matches.
        /// </summary>
        class TreeMenuInfo
        {
            public string id { get; set; }

            public string label { get; set; }

            public int IsCheck { get; set; }

            public List<MenuInfo> children { get; set; }
        }
        #endregion
    }
}
