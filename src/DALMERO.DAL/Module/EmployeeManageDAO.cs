/*
 * Reads staff, department, menu, salary, group, account-activation and billing data, and records
 * activation charges. Most list methods build a source query and pass it to GetPage. GetPage wraps
 * the query as alias t, numbers the rows in a caller-chosen order, and returns one page, the total
 * count and optional sums. It adds SchoolID, Begin and End to the caller's parameter dictionary.
 * PersonSource serves the staff list directly and is also placed by string.Format inside
 * SalarySource. Activation takes two separate calls, one to activate the account and one to charge
 * a fund through Charge, both on the caller's transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using DALMERO.DAL.Base;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL.Module
{
    /// <summary>
    /// 人员与部门 DAO
    /// </summary>
    public class EmployeeManageDAO : BaseDAO
    {
        public EmployeeManageDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        /// <summary>
        /// 系统部门树：Tables[0] 部门（OrgID, OrgName），Tables[1] 下级部门（OrgID, OrgName, ParentID）
        /// </summary>
        public DataSet GetOrgForSysTree()
        {
            // This query has no school filter. It returns level '2' and level '3' rows of
            // SMS05_Organization as two tables; a Tables[1] row belongs under the Tables[0] row
            // whose OrgID equals its ParentID.
            return ExecuteDataSet(@"select TID as OrgID,OrgName from SMS05_Organization where IsDelete=0 and Level='2' order by sort
                select TID as OrgID,OrgName,ParentID from SMS05_Organization where IsDelete=0 and Level='3' order by sort");
        }

        #region 学校部门、菜单权限与教职工
        /// <summary>
        /// 当前学校的教职工（@OrgID 部门及其下级部门，@Condition 姓名或账号，@Status 账户状态；空为不限）
        /// </summary>
        private const string PersonSource = @"select p.TID as PersonID,p.LoginName as Username,p.RealName as PersonName,p.Sex,p.Mobile,p.PhotoUrl,p.AccountStatus
                ,p.EntryDate,p.CreateDateTime,p.Position,ps.PositionName
                ,(select min(o.OrgName) from TS05_02_Person_Org po join MS05_Organization o on o.TID=po.OrgID and o.IsDelete=0
                    where po.PersonID=p.TID and po.IsDelete=0) as OrganizationName
            from MS07_CMSPersonInfo p left join MS08_Position ps on ps.TID=p.Position
            where p.SchoolID=@SchoolID and p.IsDelete=0
                and (@OrgID='' or p.TID in (select po.PersonID from TS05_02_Person_Org po
                    join MS05_Organization o on o.TID=po.OrgID and o.IsDelete=0 and (o.TID=@OrgID or o.ParentID=@OrgID) where po.IsDelete=0))
                and (@Condition='' or p.RealName like '%'+@Condition+'%' or p.LoginName like '%'+@Condition+'%')
                and (@Status='' or p.AccountStatus=@Status)";

        /// <summary>
        /// 组织架构：Tables[0] 根节点（学校），Tables[1] 全部部门（Label 为上级部门ID）
        /// </summary>
        public DataSet GetOrgTree()
        {
            // Tables[0] is a single made-up row for the school itself at level '1', with OrgName
            // '' when no school row exists. In Tables[1], Label repeats ParentID, so a tree
            // builder that reads Label finds each department's parent.
            return ExecuteDataSet(@"select @SchoolID as OrgID,isnull((select ClientName from MS02_SchoolInfo where TID=@SchoolID),'') as OrgName,'1' as Level,'' as Label
                select TID as OrgID,OrgName,Level,ParentID as Label,ParentID,sort from MS05_Organization
                where SchoolID=@SchoolID and IsDelete=0 order by Level,sort", new { CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 部门树：Tables[0] 一级部门（OrgID, OrgName），Tables[1] 下级部门（OrgID, OrgName, ParentID）
        /// </summary>
        public DataSet GetOrgNodeList()
        {
            // Has the same shape as GetOrgForSysTree but reads MS05_Organization and is limited to
            // the current school.
            return ExecuteDataSet(@"select TID as OrgID,OrgName from MS05_Organization where SchoolID=@SchoolID and IsDelete=0 and Level='2' order by sort
                select TID as OrgID,OrgName,ParentID from MS05_Organization where SchoolID=@SchoolID and IsDelete=0 and Level='3' order by sort",
                new { CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 菜单树：Tables[0] 菜单组，Tables[1] 菜单；IsCheck 为 1 表示逗号分隔的部门之一已获授权
        /// </summary>
        public DataSet GetMenuByOrg(string pListOrgID)
        {
            // IsCheck tests membership in a comma-separated list by wrapping both sides in commas.
            // With ListOrgID 'A,B', the text ',A,B,' matches '%,B,%', while an OrgID of 'AB' does
            // not match. The two copies of the query differ only in the {0} level.
            const string sql = @"select m.TID,m.MenuName,m.ParentID,case when exists(select 1 from TS05_01_Menu_Org mo where mo.MenuID=m.TID and mo.IsDelete=0
                    and ','+@ListOrgID+',' like '%,'+mo.OrgID+',%') then 1 else 0 end as IsCheck
                from SMS01_SystemMenu m where m.IsDelete=0 and m.Level={0} order by m.sort
                ";
            // {0} is filled with 1 and then with 2, and the newline at the end of sql separates
            // the two statements. The result is menu groups in Tables[0] and their menus in
            // Tables[1].
            return ExecuteDataSet(string.Format(sql, 1) + string.Format(sql, 2), new { ListOrgID = pListOrgID });
        }

        /// <summary>
        /// 当前人员所属部门已获授权的某层级菜单
        /// </summary>
        public DataSet GetOrgMenu(int pMenuLevel)
        {
            // A menu is returned when any department the current person belongs to has a live
            // grant for it. The IN subquery lists each menu once, even when several departments
            // grant it.
            return ExecuteDataSet(@"select m.TID,m.MenuName,m.MenuUrl,m.ImgUrl,m.SpeClass,m.ParentID,m.Level,m.sort from SMS01_SystemMenu m
                where m.IsDelete=0 and m.Level=@MenuLevel and m.TID in (select mo.MenuID from TS05_01_Menu_Org mo
                    join TS05_02_Person_Org po on po.OrgID=mo.OrgID and po.IsDelete=0
                    where mo.IsDelete=0 and po.PersonID=@PersonID)
                order by m.sort", new { MenuLevel = pMenuLevel, CurrentUserInfo.PersonID });
        }

        /// <summary>
        /// 教职工列表：Tables[0] 为第 (begin, end] 条，Tables[1] 为总数
        /// </summary>
        /// <param name="pOrderBy">排序（别名 t 上的列）</param>
        public DataSet GetPersonList(string pOrgID, string pCondition, string pStatus, string pOrderBy, int pBegin, int pEnd)
        {
            // No extra filter is passed, because the org, name and status filters sit inside
            // PersonSource as parameters, and '' switches each one off. An OrgID matches people in
            // that department or in a department whose ParentID is that ID, which reaches one
            // level down only. pOrderBy names columns of t.
            return GetPage(PersonSource, "", pOrderBy, pBegin, pEnd, PersonArgs(pOrgID, pCondition, pStatus));
        }

        /// <summary>
        /// 启用或禁用当前学校的教职工账户
        /// </summary>
        public void ChangePersonStatus(List<string> pPersonIDs, string pAccountStatus, IDbTransaction pTran)
        {
            // Runs one UPDATE per ID, all on the caller's transaction, so the caller can roll back
            // after a failure part-way through. An ID from another school matches no row and is
            // skipped silently. An empty list does nothing.
            foreach (string personID in pPersonIDs)
            {
                // The current user is passed as Operator because the PersonID parameter already
                // names the row being changed.
                ExecuteNonQuery(@"update MS07_CMSPersonInfo set AccountStatus=@AccountStatus,LastUpdateDateTime=getdate(),LastUpdatePersonID=@Operator
                    where TID=@PersonID and SchoolID=@SchoolID", new { AccountStatus = pAccountStatus, Operator = CurrentUserInfo.PersonID, PersonID = personID, CurrentUserInfo.SchoolID }, pTran);
            }
        }
        #endregion

        #region 工资
        /// <summary>
        /// 期间 @LabelDate 的工资：每位教职工一行（未保存时 TID 为空），合计工资未保存时按各项计算，费用为关联到本人的当期费用
        /// </summary>
        private const string SalarySource = @"select e.*,isnull(s.TID,'') as TID,@LabelDate as LabelDate,isnull(s.Salary,0) as Salary,isnull(s.BonusMoney,0) as BonusMoney
                ,isnull(s.SaleCommission,0) as SaleCommission,isnull(s.NamingCommission,0) as NamingCommission,isnull(s.LeaveMoney,0) as LeaveMoney
                ,isnull(s.OtherAddMoney,0) as OtherAddMoney,isnull(s.OtherMinusMoney,0) as OtherMinusMoney
                ,isnull(s.SaleAchievement,0) as SaleAchievement,isnull(s.NamingAchievement,0) as NamingAchievement
                ,isnull(s.SaleAchievement,0) as SaleAmount,isnull(s.NamingAchievement,0) as NamingAmount
                ,isnull(s.TotalSalary,isnull(s.Salary,0)+isnull(s.BonusMoney,0)+isnull(s.SaleCommission,0)+isnull(s.NamingCommission,0)+isnull(s.OtherAddMoney,0)
                    -isnull(s.LeaveMoney,0)-isnull(s.OtherMinusMoney,0)) as TotalSalary
                ,isnull(s.IsPay,0) as IsPay,isnull(s.Remark,'') as Remark
                ,(select isnull(sum(c.CostMoney),0) from TS44_01_CostLinkPerson l join MS44_SchoolCostDetail c on c.TID=l.CostID and c.IsDelete=0
                    where l.PersonID=e.PersonID and l.IsDelete=0 and c.SchoolID=@SchoolID and c.LabelDate like @LabelDate+'%') as FeeMoney
            from ({0}) e left join MS41_EmployeeSalary s on s.PersonID=e.PersonID and s.LabelDate=@LabelDate and s.SchoolID=@SchoolID and s.IsDelete=0";

        /// <summary>
        /// 工资列表：Tables[0] 为第 (begin, end] 条，Tables[1] 为总数，Tables[2] 为各项合计
        /// </summary>
        /// <param name="pSavedOnly">只列出已保存当期工资的人员</param>
        public DataSet GetSalaryList(string pLabelDate, string pOrgID, string pCondition, bool pSavedOnly, string pOrderBy, int pBegin, int pEnd)
        {
            // Status is passed as '', so salaries are listed for staff of every account status.
            var args = PersonArgs(pOrgID, pCondition, "");
            // LabelDate is an exact key for saved salaries. It is also a LIKE prefix for cost
            // dates, so every cost whose LabelDate starts with it is added to FeeMoney.
            args["LabelDate"] = pLabelDate;
            // string.Format inserts PersonSource as the derived table e, so each filtered staff
            // member gives one row whether or not a salary is saved. pSavedOnly keeps only rows
            // with a saved salary. If the saved TotalSalary is null, it is computed as
            // Salary+BonusMoney+SaleCommission+NamingCommission+OtherAddMoney−LeaveMoney−OtherMinusMoney;
            // for example, 5000+500+300+0+0−200−100 = 6000. Tables[2] sums over every matching
            // row, not only the page.
            return GetPage(string.Format(SalarySource, PersonSource) + (pSavedOnly ? " where s.TID is not null" : ""), "", pOrderBy, pBegin, pEnd, args,
                @"isnull(sum(t.Salary),0) as Salary,isnull(sum(t.SaleAmount),0) as SaleAmount,isnull(sum(t.SaleCommission),0) as SaleCommission
                ,isnull(sum(t.NamingAmount),0) as NamingAmount,isnull(sum(t.NamingCommission),0) as NamingCommission,isnull(sum(t.BonusMoney),0) as BonusMoney
                ,isnull(sum(t.FeeMoney),0) as FeeMoney,isnull(sum(t.TotalSalary),0) as TotalSalary");
        }
        #endregion

        #region 部门群组
        /// <summary>
        /// 当前学校的群组（含管理人姓名与成员数）
        /// </summary>
        private const string GroupSource = @"select g.TID,g.GroupName,g.GroupType,g.HeadImgUrl,g.ManagePersonID,m.RealName as ManagePersonName,g.Remark
                ,(select count(*) from TS42_01_GroupMember gm where gm.GroupID=g.TID and gm.IsDelete=0) as MemberCount
            from MS42_DepartmentGroup g left join MS07_CMSPersonInfo m on m.TID=g.ManagePersonID
            where g.SchoolID=@SchoolID and g.IsDelete=0";

        /// <summary>
        /// 群组列表
        /// </summary>
        public DataSet GetGroupList()
        {
            // Oldest groups come first. MemberCount counts live member rows, and ManagePersonName
            // is null when the manager ID matches no person.
            return ExecuteDataSet(GroupSource + " order by g.CreateDateTime", new { CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 群组及成员：Tables[0] 群组，Tables[1] 成员（PersonID, PersonName, Username 及群组信息）
        /// </summary>
        public DataSet GetGroupDetail(string pGroupID)
        {
            // Tables[0] reuses GroupSource narrowed to one group. Tables[1] joins the group under
            // the school filter, so members of another school's group are not returned. The left
            // join keeps members whose person row is missing, with a null name.
            return ExecuteDataSet(GroupSource + @" and g.TID=@GroupID
                select gm.PersonID,p.RealName as PersonName,p.LoginName as Username,g.TID as GroupID,g.GroupName,g.GroupType,g.ManagePersonID,g.Remark
                from TS42_01_GroupMember gm
                join MS42_DepartmentGroup g on g.TID=gm.GroupID and g.SchoolID=@SchoolID
                left join MS07_CMSPersonInfo p on p.TID=gm.PersonID
                where gm.GroupID=@GroupID and gm.IsDelete=0 order by gm.CreateDateTime", new { CurrentUserInfo.SchoolID, GroupID = pGroupID });
        }
        #endregion

        #region 开通账号与账单
        /// <summary>
        /// 当前学校的小程序教师账户（IAS）
        /// </summary>
        private const string TeacherAccounts = @"select ContactPersonId as PersonID,RealName as PersonName,Username,IsActivation,ActivateEndDate
            from IAS.dbo.Fenvobex_ContactPerson where ClientId=@SchoolID";

        /// <summary>
        /// 当前学校的学生账户（WX）
        /// </summary>
        private const string StudentAccounts = @"select StudentID as PersonID,StudentName as PersonName,UserName as Username,IsActivation,ActivateEndDate
            from WX.dbo.Fenvobex_Student where ClientId=@SchoolID";

        /// <summary>
        /// 学生账户及开通状态：Tables[0] 为第 (begin, end] 条，Tables[1] 为总数
        /// </summary>
        /// <param name="pWhere">别名 t 上的条件（以 and 开头，StudentName、Username）</param>
        public DataSet GetActivateStudentList(string pWhere, int pBegin, int pEnd)
        {
            // The name column is exposed as StudentName, so pWhere filters on t.StudentName. The
            // third argument is the PType value used to match resource records.
            return GetActivateList(StudentAccounts, "StudentName", "学生会员", pWhere, pBegin, pEnd);
        }

        /// <summary>
        /// 教师账户及开通状态：Tables[0] 为第 (begin, end] 条，Tables[1] 为总数
        /// </summary>
        /// <param name="pWhere">别名 t 上的条件（以 and 开头，TeacherName、Username）</param>
        public DataSet GetActivateTeacherList(string pWhere, int pBegin, int pEnd)
        {
            // The name column is exposed as TeacherName for pWhere, and the teacher PType value is
            // used to match resource records.
            return GetActivateList(TeacherAccounts, "TeacherName", "教师会员", pWhere, pBegin, pEnd);
        }

        /// <summary>
        /// 开通账号的账单：Tables[0] 为第 (begin, end] 条，Tables[1] 为总数，Tables[2] 为总金额
        /// </summary>
        /// <param name="pWhere">别名 t 上的条件（PersonName、Username、PType）</param>
        /// <param name="pOtherWhere">订单 a 上的条件（PayDate）</param>
        public DataSet GetDetailBillList(string pWhere, string pOtherWhere, int pBegin, int pEnd)
        {
            // The union all puts teacher and student accounts in one set of PersonIDs, so an
            // order's StudentID is matched against both. An order appears once for each live
            // detail line that has a matching resource record. pOtherWhere is appended inside this
            // query and can use alias a; pWhere is applied later by GetPage on t.
            string source = @"select a.TID as OrderID,a.PayDate,a.OrderAmount,d.ProductID,r.PType,r.NextPayDate,u.PersonName,u.Username
                from MS61_OrderOnline a
                join TS61_01_OrderDetail d on d.OrderID=a.TID and d.IsDelete=0
                join MS62_Person_Resources r on r.PersonID=a.StudentID and r.ProductID=d.ProductID and r.SchoolID=@SchoolID and r.IsDelete=0
                join (" + TeacherAccounts + " union all " + StudentAccounts + @") u on u.PersonID=a.StudentID
                where a.SchoolID=@SchoolID and a.IsDelete=0" + pOtherWhere;
            // Newest payments come first, and Tables[2] sums OrderAmount over every row that
            // passes both filters. A new dictionary is passed because GetPage writes SchoolID,
            // Begin and End into it.
            return GetPage(source, pWhere, "t.PayDate desc", pBegin, pEnd, new Dictionary<string, object>(), "isnull(sum(t.OrderAmount),0) as TotalAmount");
        }

        /// <summary>
        /// 学校余额：Tables[0] 总余额，Tables[1] 自由资金，Tables[2] 专用于该产品的资金（明细行 AddAmount - MinusAmount 之和）
        /// </summary>
        public DataSet GetSchoolSuplusMoney(string pProductID)
        {
            // Each use sums AddAmount minus MinusAmount over line rows whose order belongs to the
            // school. For example, lines of +1000, −300 and +200 give 900, and isnull turns "no
            // lines" into 0.
            const string sum = "select isnull(sum(d.AddAmount-d.MinusAmount),0) from {0} d join WX.dbo.School_Order o on o.OrderID=d.OrderID where o.ClientID=@SchoolID";
            // Three statements: the union of both line tables (total), the free-fund table alone,
            // and the special table limited to the product. The product filter is appended after
            // the third format, so only Tables[2] uses @ProductID. Tables[0] covers all special
            // funds, not only this product's.
            return ExecuteDataSet(string.Format(sum, "(select OrderID,AddAmount,MinusAmount from WX.dbo.School_Order_Dtl union all select OrderID,AddAmount,MinusAmount from WX.dbo.School_Order_Special)") + " "
                + string.Format(sum, "WX.dbo.School_Order_Dtl") + " "
                + string.Format(sum, "WX.dbo.School_Order_Special") + " and d.ProductID=@ProductID",
                new { CurrentUserInfo.SchoolID, ProductID = pProductID });
        }

        /// <summary>
        /// 当前学校某类人员的开通记录（TID, PersonID, NextPayDate）
        /// </summary>
        public DataSet GetActivateByPerson(string pType)
        {
            // Returns live records only. A person with several records of this type appears once
            // per record.
            return ExecuteDataSet(@"select TID,PersonID,NextPayDate from MS62_Person_Resources where SchoolID=@SchoolID and PType=@PType and IsDelete=0",
                new { CurrentUserInfo.SchoolID, PType = pType });
        }

        /// <summary>
        /// 开通教师账户至 endDate
        /// </summary>
        public void ActivateTeacher(string pPersonID, string pEndDate, IDbTransaction pTran)
        {
            // Convert.ToDateTime parses pEndDate with the current culture and throws on text it
            // cannot parse, before any SQL runs. The ClientId condition means an ID from another
            // school updates nothing.
            ExecuteNonQuery("update IAS.dbo.Fenvobex_ContactPerson set IsActivation=1,ActivateEndDate=@EndDate where ContactPersonId=@PersonID and ClientId=@SchoolID",
                new { EndDate = Convert.ToDateTime(pEndDate), PersonID = pPersonID, CurrentUserInfo.SchoolID }, pTran);
        }

        /// <summary>
        /// 开通学生账户至 endDate
        /// </summary>
        public void ActivateStudent(string pPersonID, string pEndDate, IDbTransaction pTran)
        {
            // Does the same as ActivateTeacher against the student table in the WX database, with
            // the same date parsing and school condition.
            ExecuteNonQuery("update WX.dbo.Fenvobex_Student set IsActivation=1,ActivateEndDate=@EndDate where StudentID=@PersonID and ClientId=@SchoolID",
                new { EndDate = Convert.ToDateTime(pEndDate), PersonID = pPersonID, CurrentUserInfo.SchoolID }, pTran);
        }

        /// <summary>
        /// 从专用资金扣款，记为学校订单（allMoney 为扣款前的总余额）
        /// </summary>
        public void ActivateZhuanyong(decimal pAllMoney, decimal pPrice, string pProductID, IDbTransaction pTran)
        {
            // The line row goes to School_Order_Special, which GetSchoolSuplusMoney reads back per
            // product in Tables[2].
            Charge("School_Order_Special", pAllMoney, pPrice, pProductID, pTran);
        }

        /// <summary>
        /// 从自由资金扣款，记为学校订单（allMoney 为扣款前的总余额）
        /// </summary>
        public void ActivateZiyou(decimal pAllMoney, decimal pPrice, string pProductID, IDbTransaction pTran)
        {
            // The line row goes to School_Order_Dtl, which counts toward Tables[0] and Tables[1]
            // of GetSchoolSuplusMoney.
            Charge("School_Order_Dtl", pAllMoney, pPrice, pProductID, pTran);
        }

        /// <summary>
        /// 写入开通账号的学校订单及其扣款明细行
        /// </summary>
        private void Charge(string pLineTable, decimal pAllMoney, decimal pPrice, string pProductID, IDbTransaction pTran)
        {
            // Both inserts share one new OrderID, so the line row refers to its order.
            // CurrentBalance stores pAllMoney minus pPrice: a balance of 1000 and a price of 300
            // record 700. The line's MinusAmount equals the price, so the next balance read drops
            // by that amount. pLineTable is one of the two table names passed by the callers and
            // is placed into the SQL text.
            ExecuteNonQuery(@"insert into WX.dbo.School_Order(OrderID,ClientID,OrderDate,CreateDate,OrderType,OrderAmount,MinusAmount,CurrentBalance)
                    values(@OrderID,@SchoolID,getdate(),getdate(),'开通账号',@Price,@Price,@Balance)
                insert into WX.dbo." + pLineTable + "(OrderID,ProductID,OrderAmount,MinusAmount) values(@OrderID,@ProductID,@Price,@Price)",
                new { OrderID = Guid.NewGuid(), CurrentUserInfo.SchoolID, Price = pPrice, Balance = pAllMoney - pPrice, ProductID = pProductID }, pTran);
        }

        /// <summary>
        /// 账户及其开通记录（@PType）：pNameColumn 为姓名列的名称
        /// </summary>
        private DataSet GetActivateList(string pAccounts, string pNameColumn, string pType, string pWhere, int pBegin, int pEnd)
        {
            // pNameColumn renames PersonName, so each caller keeps its own column name. The left
            // join keeps accounts with no resource record, giving ActivateID '' and IsRenew 0. An
            // account with several live records of this PType appears once per record.
            string source = "select a.PersonID,a.PersonName as " + pNameColumn + @",a.Username,isnull(a.IsActivation,0) as IsActivation,a.ActivateEndDate
                    ,isnull(r.TID,'') as ActivateID,r.NextPayDate,isnull(r.IsRenew,0) as IsRenew
                from (" + pAccounts + @") a
                left join MS62_Person_Resources r on r.PersonID=a.PersonID and r.PType=@PType and r.SchoolID=@SchoolID and r.IsDelete=0";
            // Results are ordered by username. PType is the only extra parameter; GetPage adds
            // SchoolID, which both the account subquery and the join use.
            return GetPage(source, pWhere, "t.Username", pBegin, pEnd, new Dictionary<string, object> { { "PType", pType } });
        }
        #endregion

        #region 分页
        /// <summary>
        /// 教职工条件的参数
        /// </summary>
        private static Dictionary<string, object> PersonArgs(string pOrgID, string pCondition, string pStatus)
        {
            // Builds a new dictionary on each call because GetPage adds keys to it, and
            // GetSalaryList also adds LabelDate.
            return new Dictionary<string, object> { { "OrgID", pOrgID }, { "Condition", pCondition }, { "Status", pStatus } };
        }

        /// <summary>
        /// 分页查询当前学校的数据：Tables[0] 为 (pSource) t 中第 (begin, end] 条，Tables[1] 为总数，有 pSum 时 Tables[2] 为合计
        /// </summary>
        /// <param name="pWhere">别名 t 上的条件（以 and 开头）</param>
        /// <param name="pOrderBy">排序（别名 t 上的列）</param>
        private DataSet GetPage(string pSource, string pWhere, string pOrderBy, int pBegin, int pEnd, Dictionary<string, object> pArgs, string pSum = null)
        {
            // pWhere follows "where 1=1", so an empty string applies no filter and any condition
            // must begin with "and". The page, count and sum statements all use this from clause,
            // so all three see the same rows.
            string from = " from (" + pSource + ") t where 1=1" + pWhere;
            // Indexer assignment overwrites any key of the same name set by the caller, so the
            // school and page bounds always come from here.
            pArgs["SchoolID"] = CurrentUserInfo.SchoolID;
            // The window is half-open: Begin 20 and End 40 return rows 21 to 40, and Begin equal
            // to End returns no rows.
            pArgs["Begin"] = pBegin;
            pArgs["End"] = pEnd;
            // row_number() numbers rows by pOrderBy, so rows that tie on pOrderBy have no fixed
            // order from one call to the next. When pSum is null only two statements run, and
            // Tables[2] does not exist.
            return ExecuteDataSet("select * from (select row_number() over (order by " + pOrderBy + ") as __rn,t.*" + from + @") p
                where __rn>@Begin and __rn<=@End order by __rn
                select count(*)" + from + (pSum == null ? "" : " select " + pSum + from), pArgs);
        }
        #endregion
    }
}
