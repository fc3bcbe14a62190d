/*
 * Serves a set of school and staff administration requests: ProcessRequest picks a handler by the
 * behavior name on the current user, runs it, and wraps whatever it returns in SchoolRD.Datas.
 * Read handlers pass SchoolDAO result tables straight back. The list handlers also turn a page
 * number and page size into a row range and build an extra SQL filter from optional fields. Write
 * handlers open one transaction from TransactionHelper, pass it to each DAO call, commit at the
 * end and turn OperationExpection into APIException. Creating a school goes from SaveInfo into
 * InitSchool, which seeds accounts, positions, catalog rows, demo students and a shared class
 * inside that same transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using DALMERO.ApplicationService.Base;
using DALMERO.BLL;
using DALMERO.BLL.Common;
using DALMERO.DAL;
using DALMERO.DAL.Module;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;
using DALMERO.Utility;
using DALMERO.DAL.Base;

namespace DALMERO.ApplicationService.Module.SystemAPI.Page.School
{
    /// <summary>
    /// Each public handler takes the whole request and returns an object. A new handler needs a
    /// case in ProcessRequest before it can be reached through this dispatch.
    /// </summary>
    public class SchoolAH : BaseActionHandler<SchoolRP, SchoolRD>
    {
        /// <summary>
        /// Chooses the handler by an exact, case-sensitive match on CurrentUserInfo.Behavior. A
        /// behavior that is not listed leaves result null, so the response carries Datas = null
        /// rather than an error.
        /// </summary>
        protected override SchoolRD ProcessRequest(APIRequest<SchoolRP> pRequest)
        {
            object result = null;
            switch (CurrentUserInfo.Behavior)
            {
                case "GetPoison": result = GetPoison(pRequest); break;
                case "GetBussinessMan": result = GetBussinessMan(pRequest); break;

                case "GetRigths": result = GetRigths(pRequest); break;
                case "GetSchoolList": result = GetSchoolList(pRequest); break;
                case "GetSchoolByID": result = GetSchoolByID(pRequest); break;

                case "GetPersonList": result = GetPersonList(pRequest); break;
                case "GetPersonByID": result = GetPersonByID(pRequest); break;

                case "GetSchoolCode": result = GetSchoolCode(pRequest); break;
                case "CheckUserName": result = CheckUserName(pRequest); break;

                case "SaveInfo": result = SaveInfo(pRequest); break;
                case "ChangeSchoolStatus": result = ChangeSchoolStatus(pRequest); break;
                case "ChangeIsWhite": result = ChangeIsWhite(pRequest); break;

                case "SavePersonInfo": result = SavePersonInfo(pRequest); break;
                case "ChangePersonStatus": result = ChangePersonStatus(pRequest); break;
                case "ChangePassword": result = ChangePassword(pRequest); break;
            }

            // Every handler's result is wrapped the same way, whether it is a DataTable, an
            // anonymous object or a plain string ID, so callers always read the payload from
            // Datas.
            return new SchoolRD
            {
                Datas = result
            };
        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal that the
        /// handlers build by concatenation; for example O'Neil becomes O''Neil. A null value comes
        /// back as null. Other characters are left as they are, including the % and _ that act as
        /// wildcards inside LIKE.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns only the first table of the DAO's result set; any further tables are dropped.
        /// The next two handlers follow the same pattern.
        /// </summary>
        public object GetPoison(APIRequest<SchoolRP> pRequest)
        {
            return new SchoolDAO(CurrentUserInfo).GetPoison().Tables[0];
        }

        public object GetBussinessMan(APIRequest<SchoolRP> pRequest)
        {
            return new SchoolDAO(CurrentUserInfo).GetBussinessMan().Tables[0];
        }

        public object GetRigths(APIRequest<SchoolRP> pRequest)
        {
            return new SchoolDAO(CurrentUserInfo).GetRigths().Tables[0];
        }
        /// <summary>
        /// Returns one page of schools plus a count cell. Pages start at 1: PageIndex 3 with
        /// PageNum 10 gives beginRows 20 and endRows 30, and these bounds go to the DAO together
        /// with the filter text.
        /// </summary>
        public object GetSchoolList(APIRequest<SchoolRP> pRequest)
        {
            int PageIndex = pRequest.Parameters.PageIndex;
            int PageNum = pRequest.Parameters.PageNum;
            int beginRows = 0;
            int endRows = 10;

            // The defaults of 0 and 10 above are always replaced here. No range check is made, so
            // PageIndex 0 gives a negative beginRows and PageNum 0 gives beginRows equal to
            // endRows.
            beginRows = (PageIndex - 1) * PageNum;
            endRows = PageIndex * PageNum;

            string SchoolStatus = pRequest.Parameters.SchoolStatus;
            string IsWhite = pRequest.Parameters.IsWhite;
            string Condition = pRequest.Parameters.Condition;
            string filter = "";
            // Each clause starts with ' and ', so the filter text only works when appended after
            // an existing WHERE condition. An empty value or -1 means no filter on that field.
            if (!string.IsNullOrEmpty(SchoolStatus) && SchoolStatus != "-1")
            {
                filter += " and t.SchoolStatus='" + EscapeSql(SchoolStatus) + "'";
            }
            if (!string.IsNullOrEmpty(IsWhite) && IsWhite != "-1")
            {
                filter += " and t.IsWhiteList='" + EscapeSql(IsWhite) + "'";
            }
            // The search text is matched anywhere in either the client name or the user name. With
            // Condition = ab the clause becomes (t.ClientName like '%ab%' or t.UserName like
            // '%ab%').
            if (!string.IsNullOrEmpty(Condition))
            {
                filter += " and (t.ClientName like '%" + EscapeSql(Condition) + "%' or t.UserName like '%" + EscapeSql(Condition) + "%')";
            }
            // The page rows are read from table 0 and the count cell from table 1 of this one
            // call.
            DataSet ds = new SchoolDAO(CurrentUserInfo).GetSchoolList(filter, beginRows, endRows);
            DataTable List = ds.Tables[0];
            // The count is the first cell of the second table, returned as a string. Reading
            // Rows[0] throws if that table comes back with no rows.
            DataTable Num = ds.Tables[1];
            return new
            {
                List = List,
                Num = Num.Rows[0][0].ToString()
            };
        }

        /// <summary>
        /// Returns the base info table and the authority table side by side, both taken from one
        /// DAO call. The ID string is passed to the DAO without any check.
        /// </summary>
        public object GetSchoolByID(APIRequest<SchoolRP> pRequest)
        {
            string SchoolID = pRequest.Parameters.SchoolID;
            DataSet ds = new SchoolDAO(CurrentUserInfo).GetSchoolByID(SchoolID);
            DataTable baseInfo = ds.Tables[0];
            DataTable authorityInfo = ds.Tables[1];

            return new
            {
                baseInfo = baseInfo,
                authorityInfo = authorityInfo
            };
        }

        /// <summary>
        /// Uses the same paging as GetSchoolList: PageIndex 2 with PageNum 20 asks for rows 20 to
        /// 40.
        /// </summary>
        public object GetPersonList(APIRequest<SchoolRP> pRequest)
        {
            int PageIndex = pRequest.Parameters.PageIndex;
            int PageNum = pRequest.Parameters.PageNum;
            int beginRows = 0;
            int endRows = 10;

            beginRows = (PageIndex - 1) * PageNum;
            endRows = PageIndex * PageNum;

            string Condition = pRequest.Parameters.Condition;
            string AccountStatus = pRequest.Parameters.AccountStatus;
            string filter = "";
            // AccountStatus acts as a two-way switch. The value on keeps only accounts whose
            // status is on, and any other value except -1 or empty keeps every account whose
            // status is not on. The input itself is never placed in the SQL text here.
            if (!string.IsNullOrEmpty(AccountStatus) && AccountStatus != "-1")
            {
                if(AccountStatus=="on")
                {
                    filter += " and t.AccountStatus ='on'";
                }
                else
                {
                    filter += " and t.AccountStatus <>'on'";
                }
            }
            // Matches on login name or real name, with the same quote doubling as the school
            // search.
            if (!string.IsNullOrEmpty(Condition))
            {
                filter += " and (t.LoginName like '%" + EscapeSql(Condition) + "%' or t.RealName like '%" + EscapeSql(Condition) + "%')";
            }
            // Uses the same two-table layout as the school list: rows in table 0 and the count
            // cell in table 1.
            DataSet ds = new SchoolDAO(CurrentUserInfo).GetPersonList(filter, beginRows, endRows);
            DataTable List = ds.Tables[0];
            DataTable Num = ds.Tables[1];
            return new
            {
                List = List,
                Num = Num.Rows[0][0].ToString()
            };
        }

        /// <summary>
        /// Returns only the first table of the DAO result for the given person ID.
        /// </summary>
        public object GetPersonByID(APIRequest<SchoolRP> pRequest)
        {
            string PersonID = pRequest.Parameters.PersonID;

            return new SchoolDAO(CurrentUserInfo).GetPersonByID(PersonID).Tables[0];
        }

        /// <summary>
        /// Returns the first column of the first row as a string, or an empty string when the table
        /// has no rows, so the caller always receives a string.
        /// </summary>
        public object GetSchoolCode(APIRequest<SchoolRP> pRequest)
        {
            DataTable dt = new SchoolDAO(CurrentUserInfo).GetSchoolCode().Tables[0];
            string result = "";
            if (dt.Rows.Count > 0)
            {
                result = dt.Rows[0][0].ToString();
            }

            return result;
        }
        /// <summary>
        /// Creates a school when SaveData.TID is empty and edits it otherwise. Both branches write
        /// the school record and mirror it into IAS.dbo.Fenvobex_Client inside one transaction. The
        /// return value is the school's ID as a string.
        /// </summary>
        public object SaveInfo(APIRequest<SchoolRP> pRequest)
        {
            SaveData parameters = pRequest.Parameters.SaveData;
            string schoolID = "";
            // One transaction covers every statement below, including all of InitSchool. As long
            // as each DAO call uses the pTran it is given, nothing is committed until the single
            // Commit at the end.
            IDbTransaction pTran = new TransactionHelper(this.CurrentUserInfo).CreateTransaction();
            // Disposing pTran.Connection at the end of this block closes the connection the
            // transaction was opened on.
            using (pTran.Connection)
            {
                try
                {

                    MS02_SchoolInfoDAO dao = new MS02_SchoolInfoDAO(CurrentUserInfo);
                    MS02_SchoolInfoInfo Info = new MS02_SchoolInfoInfo();

                    // A new ID is made only when none was sent. The edit branch below sets TID
                    // from the request instead.
                    if (string.IsNullOrEmpty(parameters.TID))
                    {
                        Info.TID = Guid.NewGuid();
                    }
                    // The saved school's parent is the school of the logged-in user, read by
                    // casting CurrentUserInfo to BasicUserInfo. The cast throws
                    // InvalidCastException if the user info is of another type.
                    Info.ParentID = ((BasicUserInfo)(CurrentUserInfo)).SchoolID;
                    Info.UserName = parameters.UserName;
                    Info.ClientName = parameters.ClientName;
                    Info.InsertName = parameters.InsertName;
                    Info.ClientType = parameters.ClientType;
                    Info.Distributor = parameters.Distributor;
                    Info.BussinessMan = parameters.BussinessMan;
                    Info.BussinessManName = parameters.BussinessManName;
                    Info.ContactsName = parameters.ContactsName;
                    Info.ContactsPhone = parameters.ContactsPhone;
                    Info.Address_Province = parameters.Address_Province;
                    Info.Address_City = parameters.Address_City;
                    Info.Address_District = parameters.Address_District;
                    Info.Address_Detail = parameters.Address_Detail;
                    Info.Postcode = parameters.Postcode;
                    Info.Remark = parameters.Remark;
                    Info.Password = parameters.Password;
                    // For a new school this is the freshly generated ID. The edit branch sets
                    // schoolID again after parsing the request's TID, so the returned value
                    // matches the record that was written.
                    schoolID = Info.TID.ToString();
                    // The status, white-list, sync and validity defaults are filled only on the
                    // create path; the edit path does not assign them.
                    if (string.IsNullOrEmpty(parameters.TID))
                    {
                        Info.IsWhiteList = 0;
                        Info.IsSync = "1";
                        Info.ClientStatus = "on";
                        Info.IsValidUser = "Y";
                        // The validity window uses fixed start and end dates and is not taken from
                        // the request.
                        Info.ValidTime_St = Convert.ToDateTime("1900-01-01");
                        Info.ValidTime_Ed = Convert.ToDateTime("2099-01-01");
                        // The school row is created first. InitSchool then seeds rows keyed by the
                        // same schoolID on the same transaction, receiving the plain password so
                        // it can pass it as a parameter to each account it creates.
                        dao.Create(Info, pTran);
                        //基础信息初始化
                        InitSchool(schoolID, parameters.UserName, parameters.ContactsName, parameters.ContactsPhone, parameters.ClientRights, Info.Password, pTran);

                        //新增同步教师库
                        string syncInfo = @"insert into IAS.dbo.Fenvobex_Client(ClientId,UserName,Password,ClientName,InsertName,Telephone,CreateTime,CreateMan,ValidTime_St,
                        ValidTime_Ed,WxyTime_St,WxyTime_Ed,WcpTime_Ed,WcpTime_St,LibrarySystemTime_St,LibrarySystemTime_Ed,BussinessMan,Address_Province,
                        Address_City,Address_District,Address_Detail,ClientType,SuperiorOrganization,Distributor,Remark,ClientStatus,IsSync) 
                        values(@ClientId,@UserName,@Password,@ClientName,@InsertName,'--',getdate   (),@CreateMan,'1900-01-01 00:00:00.000','1900-01-01 00:00:00.000',
                        '1900-01-01 00:00:00.000','1900-01-01 00:00:00.000','1900-01-01 00:00:00.000','1900-01-01 00:00:00.000','1900-01-01 00:00:00.000',
                        '1900-01-01 00:00:00.000',@BussinessMan,@Address_Province,@Address_City,@Address_District,@Address_Detail,@ClientType,@SuperiorOrganization,@Distributor,@Remark,'on',1)";

                        // The IAS copy reuses the school ID as ClientId and the parent school as
                        // SuperiorOrganization. Its date columns are filled with a fixed date
                        // written into the SQL text, not passed as parameters.
                        SqlParameter[] syncParameters = new SqlParameter[]
                        {
                            new SqlParameter("@ClientId",Info.TID),
                            new SqlParameter("@UserName",Info.UserName),
                            new SqlParameter("@Password",Info.Password),
                            new SqlParameter("@ClientName",Info.ClientName),
                            new SqlParameter("@InsertName",Info.InsertName),
                            new SqlParameter("@CreateMan",((BasicUserInfo)(CurrentUserInfo)).PersonID),
                            new SqlParameter("@BussinessMan",Info.BussinessMan),
                            new SqlParameter("@Address_Province",Info.Address_Province),
                            new SqlParameter("@Address_City",Info.Address_City),
                            new SqlParameter("@Address_District",Info.Address_District),
                            new SqlParameter("@Address_Detail",Info.Address_Detail),
                            new SqlParameter("@ClientType",Info.ClientType),
                            new SqlParameter("@SuperiorOrganization",Info.ParentID),
                            new SqlParameter("@Distributor",Info.Distributor),
                            new SqlParameter("@Remark",Info.Remark),
                        };

                        // SyncOldSchool is the DAO call used wherever a statement carries
                        // SqlParameters. SchoolDAO.InitSchool is used for SQL whose values are
                        // already embedded in the text.
                        new SchoolDAO(this.CurrentUserInfo).SyncOldSchool(syncInfo, syncParameters, pTran);

                        //初始化教师账户
                        string personSql = @"insert into MS07_CMSPersonInfo(
                            TID,SchoolID,CreateDateTime,CreatePersonID,LastUpdateDateTime,LastUpdatePersonID,IsDelete
                            ,LoginName,Password,RealName,Position,AccountStatus,EntryDate) 
                        values(newid(),@SchoolID,getdate(),@CreatePersonID,getdate(),@CreatePersonID,0
                            ,@LoginName,@Password,@RealName,@Position,'on',getdate()    )";
                        // Adds the school's first staff login to MS07_CMSPersonInfo. Its login
                        // name and password are the school's UserName and Password, and its real
                        // name and position ID are fixed values.
                        SqlParameter[] personParameters = new SqlParameter[]
                        {
                            new SqlParameter("@SchoolID",Info.TID),
                            new SqlParameter("@CreatePersonID",((BasicUserInfo)(CurrentUserInfo)).PersonID),
                            new SqlParameter("@LoginName",Info.UserName),
                            new SqlParameter("@Password",Info.Password),
                            new SqlParameter("@RealName","管理员"),
                            new SqlParameter("@Position","07651b34-f63a-4bf3-83d7-6ab3075ac84d")//超级教师位置
                        };
                        new SchoolDAO(this.CurrentUserInfo).SyncOldSchool(personSql, personParameters, pTran);
                    }
                    else
                    {
                        // Guid.Parse throws FormatException for an ID that is not a GUID. The
                        // catch below names only OperationExpection, so that exception is not
                        // turned into an APIException.
                        Info.TID = Guid.Parse(parameters.TID);
                        schoolID = Info.TID.ToString();
                        // The edit path updates the school record and then the IAS copy; no
                        // seeding runs on this path.
                        dao.UpdateNotNull(Info, pTran);


                        //修改同步教师库
                        string syncInfo = @"update IAS.dbo.Fenvobex_Client set ClientName=@ClientName,InsertName=@InsertName,BussinessMan=@BussinessMan,Address_Province=@Address_Province,Address_City=@Address_City,
                        Address_District=@Address_District,Address_Detail=@Address_Detail,ClientType=@ClientType,SuperiorOrganization=@SuperiorOrganization,Distributor=@Distributor,Remark=@Remark 
                        where ClientId=@ClientId";

                        // This update covers descriptive columns only. UserName, Password, status
                        // and the validity dates of the IAS row are not part of this statement.
                        SqlParameter[] syncParameters = new SqlParameter[]
                        {
                            new SqlParameter("@ClientId",Info.TID),
                            new SqlParameter("@ClientName",Info.ClientName),
                            new SqlParameter("@InsertName",Info.InsertName),
                            new SqlParameter("@BussinessMan",Info.BussinessMan),
                            new SqlParameter("@Address_Province",Info.Address_Province),
                            new SqlParameter("@Address_City",Info.Address_City),
                            new SqlParameter("@Address_District",Info.Address_District),
                            new SqlParameter("@Address_Detail",Info.Address_Detail),
                            new SqlParameter("@ClientType",Info.ClientType),
                            new SqlParameter("@SuperiorOrganization",Info.Distributor),
                            new SqlParameter("@Distributor",Info.Distributor),
                            new SqlParameter("@Remark",Info.Remark),
                        };

                        new SchoolDAO(this.CurrentUserInfo).SyncOldSchool(syncInfo, syncParameters, pTran);

                        StringBuilder sbRights = new StringBuilder();

                        sbRights = new StringBuilder();
                        SchoolDAO schoolDAO = new SchoolDAO(CurrentUserInfo);
                        // Rights are replaced rather than merged. Every existing right row for
                        // this client is deleted first, then one row is inserted per entry in
                        // ClientRights, so an empty ClientRights leaves the school with no rights
                        // rows.
                        sbRights.AppendFormat(@"  
                            delete from IAS.dbo.Fenvobex_Client_Rights where ClientID='{0}'
                        ", Info.TID);
                        // SchoolDAO.InitSchool takes raw SQL text plus the transaction. The
                        // ClientID here comes from the parsed Guid, so it is already in GUID form.
                        schoolDAO.InitSchool(sbRights.ToString(), pTran);
                        if (!string.IsNullOrEmpty(parameters.ClientRights))
                        {
                            // Split keeps empty entries, so 3,,5 inserts the RIDs 3, an empty
                            // string and 5. A repeated entry such as 3,3 inserts two rows.
                            string[] ClientRights = parameters.ClientRights.Split(',');
                            if (ClientRights.Length > 0)
                            {
                                foreach (string item in ClientRights)
                                {
                                    sbRights = new StringBuilder();
                                    sbRights.AppendFormat(@"
                                    insert into IAS.dbo.Fenvobex_Client_Rights(ClientID,RID) 
                                    values('{0}','{1}')
                                ", Info.TID, EscapeSql(item));
                                    schoolDAO.InitSchool(sbRights.ToString(), pTran);
                                }
                            }
                        }

                    }

                    // Commit is reached only if every call above returned without throwing.
                    pTran.Commit();
                }
                catch (OperationExpection ex)
                {
                    // Rollback is attempted only while the connection is still open. The
                    // transaction is then disposed, and the finally block disposes it on every
                    // path.
                    if (pTran.Connection != null && pTran.Connection.State == ConnectionState.Open)
                    {
                        pTran.Rollback();
                        pTran.Dispose();
                    }
                    // The error code and message of the OperationExpection are carried into the
                    // APIException. Exceptions of other types leave the method unchanged after
                    // finally runs.
                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    pTran.Dispose();
                }
            }
            // In both branches this is the TID of the saved school as a string.
            return schoolID;
        }

        /// <summary>
        /// Seeds a new school in a fixed order on the caller's transaction. Rights, positions, the
        /// organization root and the first manager are seeded only when ClientRights is non-empty;
        /// the remaining rows are seeded every time. SchoolCode receives the school's UserName from
        /// SaveInfo and becomes the prefix of every demo login built here.
        /// </summary>
        public void InitSchool(string SchoolID,string SchoolCode, string ContactsName, string ContactsPhone, string ClientRights, string Password, IDbTransaction pTran)
        {
            SchoolDAO schoolDAO = new SchoolDAO(CurrentUserInfo);
            StringBuilder sb = new StringBuilder();
            // These three values are placed in quoted SQL literals below, so their single quotes
            // are doubled first. Password is never embedded in the text; it is always passed as
            // @Password.
            SchoolCode = EscapeSql(SchoolCode);
            ContactsName = EscapeSql(ContactsName);
            ContactsPhone = EscapeSql(ContactsPhone);

            // personID is made before the rights branch because the principal link inserted after
            // that branch uses this ID whether or not the branch ran.
            string personID = Guid.NewGuid().ToString();
            //学校权限
            if (!string.IsNullOrEmpty(ClientRights))
            {
                // Inserts one Fenvobex_Client_Rights row per comma-separated entry, with quotes
                // doubled. Empty entries become empty RIDs.
                string[] rights = ClientRights.Split(',');
                if (rights.Length > 0)
                {
                    foreach (var item in rights)
                    {
                        sb = new StringBuilder();
                        sb.AppendFormat(@"
                            insert into IAS.dbo.Fenvobex_Client_Rights(ClientID,RID) 
                            values('{0}','{1}')
                        ", SchoolID, EscapeSql(item));
                        schoolDAO.InitSchool(sb.ToString(), pTran);
                    }

                    //复制教师职位
                    sb = new StringBuilder();
                    // Copies every template position to this school in one INSERT...SELECT, then
                    // reads @@IDENTITY. On SQL Server that is the last identity value produced on
                    // the connection, so with several template rows it is the ID of the last
                    // copied position, and that ID becomes positionID.
                    sb.AppendFormat(@"
                            insert into WX.dbo.School_Position(PositionName,SchoolID)
                            select TemplateName,'{0}' from WX.dbo.School_Position_Template 

                             select @@IDENTITY
                        ", SchoolID);
                    // ReInitSchool is the DAO call used when the batch returns a value.
                    // Convert.ToInt32 on the first cell throws if that cell is DBNull.
                    int positionID = Convert.ToInt32(schoolDAO.ReInitSchool(sb.ToString(), pTran).Rows[0][0]);

                    //初始化组织架构
                    sb = new StringBuilder();
                    // Creates the school's root organization row, at level 1 with ParentID 0.
                    sb.AppendFormat(@"
                            insert into WX.dbo.School_Organization(OrganizationName,OrganizationLevel,ParentID,SchoolID)
                            values('总校区',1,0,'{0}')
                        ", SchoolID);
                    schoolDAO.InitSchool(sb.ToString(), pTran);


                    //初始化第一个教师所有权限
                    sb = new StringBuilder();
                    // Grants positionID a single row whose RightID holds the whole comma-separated
                    // list as one string, not one row per right.
                    sb.AppendFormat(@"
                            insert into WX.dbo.School_Position_Right(PositionID, RightID)
                            values({0},'100,101,102,103,104,105,106,107,108,200,201,202,203,204,205,206,207,208,209,210,211,212,213,214,215,216,217,218,219,220,221,222,223,224,225,226,227,228,229,230,231,232,233,234,235,236,237,238,239,240,300,301,302,303,400,500')
                        ", positionID);
                    schoolDAO.InitSchool(sb.ToString(), pTran);

                    //初始化管理人员
                    sb = new StringBuilder();
                    // The first manager account logs in with SchoolCode as its user name and uses
                    // the request password through @Password. It also stores the contact's name
                    // and phone and the positionID from the copy above; its ID is personID.
                    sb.AppendFormat(@" 
                        insert into IAS.dbo.Fenvobex_ContactPerson(ContactPersonId,ClientId,AccountType,Username
	                        ,Password,RealName,Sex,CreateTime,CreateMan,AccountStatus,IsEnabled,Authority,Pic_Url,PositionID,Telephone)
                        select '{0}','{1}','普通账号','{2}',@Password,'{3}','male',GETDATE(),'{4}','on'
                            ,1,'DAP#IAS#班级设定#','../TeacherUpLoadImages/defaltPhoto.png','{5}','{6}'
                    ", personID, SchoolID, SchoolCode, ContactsName,
                              ((BasicUserInfo)(CurrentUserInfo)).PersonID, positionID, ContactsPhone);
                    schoolDAO.SyncOldSchool(sb.ToString(), new SqlParameter[] { new SqlParameter("@Password", Password) }, pTran);
                }
            }


            // Links personID to the organization row found by name in SMS05_Organization. The
            // scalar subquery yields NULL when no undeleted row has that name.
            sb = new StringBuilder();
            sb.AppendFormat(@"  
                    insert into WSchool.dbo.SMS07_PersonOrg
                    select NEWID(),'{0}',GETDATE(),'{1}',GETDATE(),'{1}',0
	                    ,(select TID from WSchool.dbo.SMS05_Organization as a
		                    where a.IsDelete=0 and a.OrgName='校长')
	                    ,'{2}'
                ", SchoolID,
                          ((BasicUserInfo)(CurrentUserInfo)).PersonID, personID);
            schoolDAO.InitSchool(sb.ToString(), pTran);

            //初始化校区阶段、班级类型、渠道、课程类型、教材杂费及费目类型
            sb = new StringBuilder();
            // One batch seeds stages, class types, channels, course types, sundry fees and cost
            // types, each tagged with SchoolID. The course type IDs 1 to 6 written here match the
            // IDs in the #type table of the course batch below, which is how the courses get their
            // TypeID.
            sb.AppendFormat(@"
                    -------新增校区阶段
                    insert into WSchool.dbo.MS37_SchoolStage
                    select NEWID(),'{0}',GETDATE(),'sync',GETDATE(),'sync',0,'签约日',null,null,1
                    union all
                    select NEWID(),'{0}',GETDATE(),'sync',GETDATE(),'sync',0,'筹备期',null,null,2
                    union all
                    select NEWID(),'{0}',GETDATE(),'sync',GETDATE(),'sync',0,'开业期',null,null,3
                    union all
                    select NEWID(),'{0}',GETDATE(),'sync',GETDATE(),'sync',0,'维运期',null,null,4
                    union all
                    select NEWID(),'{0}',GETDATE(),'sync',GETDATE(),'sync',0,'结束日',null,null,5
                    -------同步班级类型
                    insert into WX.dbo.School_Class_Profile_Type
                    select 1,'{0}','招生班',1
                    union all
                    select 2,'{0}','寒假班',2 
                    union all
                    select 3,'{0}','暑假班',3 
                    union all
                    select 4,'{0}','学期班',4 
                    union all
                    select 5,'{0}','学年班',5 
                    -------同步渠道
                    insert into WX.dbo.Student_Channel
                    select '{0}',1,'营销活动' 
                    union all
                    select '{0}',2,'试听班' 
                    -------同步课程类型
                    insert into WX.dbo.School_Course_Type
                    (SchoolID,TypeID,TypeName,sort)
                    select '{0}',1 as code,'启蒙' as name,1 as sort
                    union all
                    select '{0}',2 as code,'英语' as name,2 as sort
                    union all
                    select '{0}',3 as code,'思维' as name,3 as sort
                    union all
                    select '{0}',4 as code,'艺术' as name,4 as sort
                    union all
                    select '{0}',5 as code,'PBL' as name,5 as sort
                    union all
                    select '{0}',6 as code,'Event' as name,6 as sort
                    -------同步教材杂费
                    insert into WX.dbo.tb_SundryFees
                        select '{0}',0,null,'星桥英语学生教材','教材',0,300,'上架',GETDATE(),1
                        union all
                        select '{0}',0,null,'走进阅读创意学生宝盒','教材',0,300,'上架',GETDATE(),2
                        union all
                        select'{0}',0,null,'阿贝尔数学思维学生教材','教材',0,180,'上架',GETDATE(),3
                        union all
                        select '{0}',0,null,'双壹手脑速算学生教材','教材',0,170,'上架',GETDATE(),4
                        union all
                        select '{0}',0,null,'小天下语文思维学生教材','教材',0,170,'上架',GETDATE(),5
                        union all
                        select '{0}',0,null,'拼音侦探学生教材','教材',0,150,'上架',GETDATE(),6
                        union all
                        select '{0}',0,null,'艾比编程学生教材','教材',0,170,'上架',GETDATE(),7
                        union all
                        select '{0}',0,null,'星桥英语starter学生教材','教材',0,350,'上架',GETDATE(),8
                        union all
                        select '{0}',0,null,'寒暑假课程包','教材',0,300,'上架',GETDATE(),9
                        union all
                        select '{0}',0,null,'Art-Vkids学习权限','教材',0,120,'上架',GETDATE(),10
                        union all
                        select '{0}',0,null,'艾比岛学生书包','杂费',0,35,'上架',GETDATE(),11
                        union all
                        select '{0}',0,null,'艾比岛学生制服-夏季','杂费',0,30,'上架',GETDATE(),12
                        union all
                        select '{0}',0,null,'艾比岛学生制服-冬季','杂费',0,45,'上架',GETDATE(),13
                        union all
                        select '{0}',0,null,'艾比岛学生制服-春秋','杂费',0,35,'上架',GETDATE(),14
                        union all
                        select '{0}',0,null,'上课用围裙-学生用','杂费',0,30,'上架',GETDATE(),15
                        union all
                        select '{0}',0,null,'艾比岛国学制服-学生（古装）','杂费',0,40,'上架',GETDATE(),16

                    -------同步费目类型
                    insert into WSchool.dbo.MS45_SchoolCostType
                      select NEWID(), '{0}' as SchoolID,GETDATE(),'sync',GETDATE(),'sync',0
                        ,t.TypeID,t.TypeName 
                    from (
                        select '房屋使用费' as TypeName,1 as TypeID
                        union all
                        select '管理费用' as TypeName,2 as TypeID
                        union all
                        select '员工薪资' as TypeName,3 as TypeID
                        union all
                        select '教材成本' as TypeName,4 as TypeID
                        union all
                        select '市场营销' as TypeName,5 as TypeID
                    ) as t
                ", SchoolID);
            // The whole seed batch runs as one call on pTran, so a failing insert anywhere in it
            // makes the call throw.
            schoolDAO.InitSchool(sb.ToString(), pTran);


            //初始化发起销售、教务等随后跟进
            string salesPersonID = Guid.NewGuid().ToString();
            // Two more demo staff accounts share the request password. With SchoolCode abc they
            // log in as abcsy001 and abcty001.
            string teacherPersonID = Guid.NewGuid().ToString();
            sb = new StringBuilder();
            sb.AppendFormat(@"
                   insert into IAS.dbo.Fenvobex_ContactPerson(ContactPersonId,ClientId,AccountType,Username
	                    ,Password,RealName,Sex,CreateTime,CreateMan,AccountStatus,IsEnabled,Authority,Pic_Url)
                    select '{0}','{1}','普通账号','{4}sy001',@Password,'示范销售','male',GETDATE(),'{2}','on',1,'DAP#IAS#班级设定#','../TeacherUpLoadImages/defaltPhoto.png'
                    union all
                    select '{3}','{1}','普通账号','{4}ty001',@Password,'示范教师','female',GETDATE(),'{2}','on',1,'DAP#IAS#班级设定#','../TeacherUpLoadImages/defaltPhoto.png'
                ", salesPersonID, SchoolID,
                              ((BasicUserInfo)(CurrentUserInfo)).PersonID, teacherPersonID, SchoolCode);
            schoolDAO.SyncOldSchool(sb.ToString(), new SqlParameter[] { new SqlParameter("@Password", Password) }, pTran);

            sb = new StringBuilder();
            // Links the two demo accounts to organization rows looked up by name, in the same way
            // as the first manager.
            sb.AppendFormat(@"
                    insert into WSchool.dbo.SMS07_PersonOrg
                    select NEWID(),'{0}',GETDATE(),'{1}',GETDATE(),'{1}',0
	                    ,(select TID from WSchool.dbo.SMS05_Organization as a
		                    where a.IsDelete=0 and a.OrgName='销售主管')
	                    ,'{2}'
                    union all
                     select NEWID(),'{0}',GETDATE(),'{1}',GETDATE(),'{1}',0
	                    ,(select TID from WSchool.dbo.SMS05_Organization as a
		                    where a.IsDelete=0 and a.OrgName='教务主管')
	                    ,'{3}'
                ", SchoolID,
                          ((BasicUserInfo)(CurrentUserInfo)).PersonID, salesPersonID, teacherPersonID);
            schoolDAO.InitSchool(sb.ToString(), pTran);

            //初始化学生账号
            string student1ID = Guid.NewGuid().ToString();
            string student2ID = Guid.NewGuid().ToString();
            string student3ID = Guid.NewGuid().ToString();
            sb = new StringBuilder();
            // Three demo students log in as SchoolCode followed by s001, s002 and s003, all with
            // the request password.
            sb.AppendFormat(@"
                   insert into WX.dbo.Fenvobex_Student(StudentID,ClientId,UserName,Password,StudentName,Sex,Birthday
	                    ,Gardian_Name,Gardian_Tel,StudentStatus,Photo_Url,CreateTime,IsEnabled)
                    select '{1}','{0}','{4}s001',@Password,'小智','male','2013-05-08' 
	                    ,'妈妈','13721011111','A','../StudentUpLoadImages/defaltPhoto.png',GETDATE(),1
                    union all
                    select '{2}','{0}','{4}s002',@Password,'小丹','female','2014-05-08' 
	                    ,'妈妈','13721011112','A','../StudentUpLoadImages/defaltPhoto.png',GETDATE(),1
                    union all
                    select '{3}','{0}','{4}s003',@Password,'艾比','male','2012-05-08' 
	                    ,'妈妈','13721011113','A','../StudentUpLoadImages/defaltPhoto.png',GETDATE(),1
                ", SchoolID, student1ID, student2ID, student3ID, SchoolCode);
            schoolDAO.SyncOldSchool(sb.ToString(), new SqlParameter[] { new SqlParameter("@Password", Password) }, pTran);


            //初始化课程类型
            sb = new StringBuilder();
            // Builds temp tables for course types and courses, then cross joins the courses with a
            // one-row table holding SchoolID so each of the 12 courses gets this ClientId. A left
            // join on type name picks the TypeID, so a course whose TypeName had no match would
            // get NULL. The temp tables are dropped at the end because they last for the whole
            // session, and the connection stays open for the entire transaction.
            sb.AppendFormat(@"
                    select * 
					into #type
					from (
						select '{0}' as SchoolID,1 as TypeID,'启蒙' as TypeName,1 as sort
						union all
						select '{0}',2 as code,'英语' as name,2 as sort
						union all
						select '{0}',3 as code,'思维' as name,3 as sort
						union all
						select '{0}',4 as code,'艺术' as name,4 as sort
						union all
						select '{0}',5 as code,'PBL' as name,5 as sort
						union all
						select '{0}',6 as code,'Event' as name,6 as sort
					) as t

					select * 
                    into #course
                    from (
	                    select '启蒙' as TypeName,'Baby STEAM' as CourseName,1 as sort
	                    union all
	                    select '英语' as TypeName,'星桥互动英语' as CourseName ,2 as sort
	                    union all
	                    select '英语' as TypeName,'星桥互动英语PRO' as CourseName ,3 as sort
	                    union all
	                    select '英语' as TypeName,'星桥走进阅读' as CourseName ,4 as sort
	                    union all
	                    select '思维' as TypeName,'阿贝尔思维' as CourseName ,5 as sort
	                    union all
	                    select '思维' as TypeName,'艾比编程' as CourseName ,6 as sort
	                    union all
	                    select '思维' as TypeName,'手脑速算' as CourseName ,7 as sort
	                    union all
	                    select '思维' as TypeName,'拼音侦探' as CourseName ,8 as sort
	                    union all
	                    select '思维' as TypeName,'小天下语文' as CourseName ,9 as sort
	                    union all
	                    select '艺术' as TypeName,'Art-Vkids' as CourseName  ,10 as sort
	                    union all
	                    select 'PBL' as TypeName,'PBL Camp' as CourseName ,11 as sort
	                    union all
	                    select 'Event' as TypeName,'Monthly Event' as CourseName ,12 as sort
                    ) as t
                    
                    select t.*,c.TypeID into #ready 
					from (
	                    select s.*,t.* from #course as t
	                    cross join 
	                    (
		                    select '{0}' as ClientId,'' as ClientName 
		                    --from IAS.dbo.Fenvobex_Client as a  
		                    --where a.ClientStatus='on' and a.ClientId='{0}'
	                    ) as s
                    ) as t
                    left join #type as c on t.ClientId=c.SchoolID and c.TypeName=t.TypeName

                    insert into WX.dbo.School_Course(TypeID,SchoolId,CourseName,CreateDate,sort)
                    select TypeID,ClientId,CourseName,GETDATE(),sort from #ready
 
                    drop table #ready
                    drop table #course
					drop table #type
                ", SchoolID);
            schoolDAO.InitSchool(sb.ToString(), pTran);

            //初始化公用招生班
            sb = new StringBuilder();
            // Creates the shared enrolment class with price 0, capacity 1000 and a fixed date
            // range, and returns its identity through @@IDENTITY.
            sb.AppendFormat(@"
                   insert into WX.dbo.School_Class_Profile(School_ID,Photo_Url,Class_Name,Class_Number,Class_Price,Class_Capacity,Class_Status
	                    ,BeginDate,EndDate,CreateType,CreateDate,IsDelete,IsCommon,ClassPA )
                   select '{0}','../ClassIco/lemon.png','公用招生班',1000,0,1000,'on'
	                    ,'1900-01-01','2099-01-01','同步',GETDATE(),0,1,null
 
                    select @@IDENTITY
                ", SchoolID, ((BasicUserInfo)(CurrentUserInfo)).PersonID);
            // classID is read here because each enrolment row in the loop below refers to it.
            int classID = Convert.ToInt32(schoolDAO.ReInitSchool(sb.ToString(), pTran).Rows[0][0]);

            //初始化演示学生并加入公用招生班
            string studentID = "";
            string studentName = "";
            string gardianTel = "";
            string userName = "";
            // Adds 12 demo students and enrols each one in classID. n.ToString("00") pads the
            // number, so with SchoolCode abc the user names run from abcysc01 to abcysc12 and the
            // names from 1号 to 12号.
            for (int n = 1; n <= 12; n++)
            {
                studentID = Guid.NewGuid().ToString();
                userName = SchoolCode + "ysc" + n.ToString("00");
                // The guardian phone gets the same two-digit suffix as the user name, so each demo
                // student has a distinct number.
                gardianTel = "137210111" + n.ToString("00");
                studentName = n + "号";
                sb = new StringBuilder();
                sb.AppendFormat(@"
                        insert into WX.dbo.Fenvobex_Student(StudentID,ClientId,UserName,Password,StudentName,Sex,Birthday
	                        ,Gardian_Name,Gardian_Tel,StudentStatus,Photo_Url,CreateTime,IsEnabled)
                        select '{0}','{1}','{2}',@Password,'{3}','male','2013-05-08' 
	                        ,'妈妈','{4}','A','../StudentUpLoadImages/defaltPhoto.png',GETDATE(),1 
                    ", studentID, SchoolID, userName, studentName, gardianTel);
                schoolDAO.SyncOldSchool(sb.ToString(), new SqlParameter[] { new SqlParameter("@Password", Password) }, pTran);

                sb = new StringBuilder();
                // Enrols the student just inserted, by its studentID, in the class whose identity
                // was read above, with a class price of 0.
                sb.AppendFormat(@"
                        insert into WX.dbo.School_Class_Student
                            (TID,Class_ID,StudentID,IsDelete,StudyType,CreateDateTime
                                ,OriginalOrderID,SchoolID,ClassPrice)
                        select newid(),{1},'{2}',0,1,Getdate(),0,'{0}',0
                    ", SchoolID, classID, studentID);
                schoolDAO.InitSchool(sb.ToString(), pTran);
            }

            //初始化学生积分
            schoolDAO.InitSchoolScore(SchoolID, pTran);
        }

        /// <summary>
        /// Sets the status on both the school record and its IAS client row. When either input is
        /// empty nothing is written, the empty transaction is still committed, and the ID is
        /// returned as sent.
        /// </summary>
        public object ChangeSchoolStatus(APIRequest<SchoolRP> pRequest)
        {
            string SchoolID = pRequest.Parameters.SchoolID;
            //on使用、con解约
            string SchoolStatus = pRequest.Parameters.SchoolStatus;
            string result = SchoolID;
            IDbTransaction pTran = new TransactionHelper(this.CurrentUserInfo).CreateTransaction();
            using (pTran.Connection)
            {
                try
                {
                    MS02_SchoolInfoDAO dao = new MS02_SchoolInfoDAO(CurrentUserInfo);
                    MS02_SchoolInfoInfo Info = new MS02_SchoolInfoInfo();
                    // Both values must be present. Guid.Parse then throws FormatException for an
                    // ID that is not a GUID.
                    if (!string.IsNullOrEmpty(SchoolID) && !string.IsNullOrEmpty(SchoolStatus))
                    {
                        Info.TID = Guid.Parse(SchoolID);
                        Info.ClientStatus = SchoolStatus;
                        dao.UpdateNotNull(Info, pTran);

                        StringBuilder sbSql = new StringBuilder();
                        SchoolDAO schoolDAO = new SchoolDAO(CurrentUserInfo);
                        // The status is embedded with its quotes doubled. The ID comes from the
                        // parsed Guid, so it is already in GUID form.
                        sbSql.AppendFormat(@"  
                            Update IAS.dbo.Fenvobex_Client set ClientStatus='{1}' where ClientID='{0}'
                        ", Info.TID, EscapeSql(SchoolStatus));
                        schoolDAO.InitSchool(sbSql.ToString(), pTran);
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
                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    pTran.Dispose();
                }
            }
            return result;
        }

        /// <summary>
        /// Writes IsWhiteList with direct SQL instead of the entity DAO and returns the ID as sent.
        /// Empty inputs skip the update but still commit.
        /// </summary>
        public object ChangeIsWhite(APIRequest<SchoolRP> pRequest)
        {
            string SchoolID = pRequest.Parameters.SchoolID;
            string IsWhite = pRequest.Parameters.IsWhite;
            string result = SchoolID;
            IDbTransaction pTran = new TransactionHelper(this.CurrentUserInfo).CreateTransaction();
            using (pTran.Connection)
            {
                try
                {
                    StringBuilder sbSql = new StringBuilder();
                    SchoolDAO schoolDAO = new SchoolDAO(CurrentUserInfo);
                    if (!string.IsNullOrEmpty(SchoolID) && !string.IsNullOrEmpty(IsWhite))
                    {
                        // Both values are embedded as quoted literals after quote doubling, so
                        // IsWhite reaches the column as text.
                        sbSql.AppendFormat(@"  
                            Update WSchool.dbo.MS02_SchoolInfo set IsWhiteList='{1}' where TID='{0}'
                        ", EscapeSql(SchoolID), EscapeSql(IsWhite));
                        schoolDAO.InitSchool(sbSql.ToString(), pTran);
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
                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    pTran.Dispose();
                }
            }
            return result;
        }

        /// <summary>
        /// Creates a staff record when TID is empty and updates it otherwise, all in one
        /// transaction, and returns the record's ID as a string.
        /// </summary>
        public object SavePersonInfo(APIRequest<SchoolRP> pRequest)
        {
            SavePersonData parameters = pRequest.Parameters.SavePersonData;
            string personID = "";
            IDbTransaction pTran = new TransactionHelper(this.CurrentUserInfo).CreateTransaction();
            using (pTran.Connection)
            {
                try
                {
                    MS07_CMSPersonInfoDAO dao = new MS07_CMSPersonInfoDAO(CurrentUserInfo);
                    MS07_CMSPersonInfoInfo Info = new MS07_CMSPersonInfoInfo();

                    if (string.IsNullOrEmpty(parameters.TID))
                    {
                        Info.TID = Guid.NewGuid();
                    }
                    Info.LoginName = parameters.LoginName;
                    Info.Password = parameters.Password;
                    Info.RealName = parameters.RealName;
                    Info.Sex = parameters.Sex;
                    Info.Origin = parameters.Origin;
                    Info.MaritalStatus = parameters.MaritalStatus;
                    Info.Birthday = parameters.Birthday;
                    Info.Address = parameters.Address;
                    Info.Telephone = parameters.Telephone;
                    Info.Mobile = parameters.Mobile;
                    Info.ContactMan = parameters.ContactMan;
                    Info.ContactManTele = parameters.ContactManTele;
                    Info.IDCardNo = parameters.IDCardNo;
                    Info.Education = parameters.Education;
                    Info.Position = parameters.Position;
                    // The dates are set only when text is given. Convert.ToDateTime throws on text
                    // it cannot parse, and because this happens before any write, nothing is saved
                    // in that case.
                    if (!string.IsNullOrEmpty(parameters.OnboardTime))
                    {
                        Info.OnboardTime = Convert.ToDateTime(parameters.OnboardTime);
                    }
                    Info.Email = parameters.Email;
                    Info.QQ = parameters.QQ;
                    Info.MSN = parameters.MSN;
                    Info.SalaryAccount = parameters.SalaryAccount;
                    if (!string.IsNullOrEmpty(parameters.EntryDate))
                    {
                        Info.EntryDate = Convert.ToDateTime(parameters.EntryDate);
                    }
                    Info.PhotoUrl = parameters.PhotoUrl;
                    personID = Info.TID.ToString();
                    // New accounts start with AccountStatus on. The edit path does not assign a
                    // status; ChangePersonStatus is the handler that sets it.
                    if (string.IsNullOrEmpty(parameters.TID))
                    {
                        Info.AccountStatus = "on";
                        dao.Create(Info, pTran);
                    }
                    else
                    {
                        // personID is set again after parsing, so the returned ID is the one from
                        // the request.
                        Info.TID = Guid.Parse(parameters.TID);
                        personID = Info.TID.ToString();
                        dao.UpdateNotNull(Info, pTran);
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
                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    pTran.Dispose();
                }
            }
            return personID;
        }

        /// <summary>
        /// Sets the account status on the staff record, then writes the same value to the IAS
        /// client row whose ClientID equals this person's TID. Empty inputs skip both writes.
        /// </summary>
        public object ChangePersonStatus(APIRequest<SchoolRP> pRequest)
        {
            string PersonID = pRequest.Parameters.PersonID;
            string AccountStatus = pRequest.Parameters.AccountStatus;
            string result = PersonID;
            IDbTransaction pTran = new TransactionHelper(this.CurrentUserInfo).CreateTransaction();
            using (pTran.Connection)
            {
                try
                {
                    MS07_CMSPersonInfoDAO dao = new MS07_CMSPersonInfoDAO(CurrentUserInfo);
                    MS07_CMSPersonInfoInfo Info = new MS07_CMSPersonInfoInfo();
                    // Both values must be present. Guid.Parse then throws FormatException for an
                    // ID that is not a GUID.
                    if (!string.IsNullOrEmpty(PersonID) && !string.IsNullOrEmpty(AccountStatus))
                    {
                        Info.TID = Guid.Parse(PersonID);
                        Info.AccountStatus = AccountStatus;
                        dao.UpdateNotNull(Info, pTran);

                        StringBuilder sbSql = new StringBuilder();
                        SchoolDAO schoolDAO = new SchoolDAO(CurrentUserInfo);
                        sbSql.AppendFormat(@"  
                            Update IAS.dbo.Fenvobex_Client set ClientStatus='{1}' where ClientID='{0}'
                        ", Info.TID, EscapeSql(AccountStatus));
                        schoolDAO.InitSchool(sbSql.ToString(), pTran);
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
                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    pTran.Dispose();
                }
            }
            return result;
        }

        /// <summary>
        /// Stores the new password through the staff entity DAO only; no IAS row is touched. Empty
        /// inputs skip the update but still commit.
        /// </summary>
        public object ChangePassword(APIRequest<SchoolRP> pRequest)
        {
            string PersonID = pRequest.Parameters.PersonID;
            string Password = pRequest.Parameters.Password;
            string result = PersonID;
            IDbTransaction pTran = new TransactionHelper(this.CurrentUserInfo).CreateTransaction();
            using (pTran.Connection)
            {
                try
                {
                    MS07_CMSPersonInfoDAO dao = new MS07_CMSPersonInfoDAO(CurrentUserInfo);
                    MS07_CMSPersonInfoInfo Info = new MS07_CMSPersonInfoInfo();
                    // Both values must be present before the ID is parsed and the update is
                    // issued.
                    if (!string.IsNullOrEmpty(PersonID) && !string.IsNullOrEmpty(Password))
                    {
                        Info.TID = Guid.Parse(PersonID);
                        Info.Password = Password;
                        dao.UpdateNotNull(Info, pTran);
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
                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    pTran.Dispose();
                }
            }
            return result;
        }
        /// <summary>
        /// Answers with the strings true or false, not booleans.
        /// </summary>
        public object CheckUserName(APIRequest<SchoolRP> pRequest)
        {
            string LoginName = pRequest.Parameters.LoginName;
            DataTable dt = new SchoolDAO(CurrentUserInfo).CheckUserName(LoginName).Tables[0];
            // The answer is true when the DAO's first table has at least one row for the login
            // name.
            if (dt.Rows.Count > 0)
            {
                return "true";
            }
            else
            {
                return "false";
            }
        }
    }
}
