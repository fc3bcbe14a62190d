/*
 * Runs queries and batch writes on the activity, help, person, content and order tables for the
 * current school. Read methods build multi-table DataSets, either by sending several selects in
 * one batch or by using ExecutePage plus an extra totals or footer table. Several read methods
 * take a raw strWhere fragment spliced after an existing where clause, so it must begin with " and
 * ". Write methods run inside the caller's transaction, and row removal goes through SoftDelete,
 * which flags rows rather than deleting them. GetActTempForBuy reads the latest balance and the
 * priced product; SyncBuyActOrder writes a new order whose balance becomes that latest balance,
 * and SaveActByTemp copies a template into a new unreleased activity.
 */
using System;
using System.Data;
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL.Module
{
    /// <summary>
    /// 小程序管理 DAO：粉丝、助力、报表、活动的批量维护、模板购买
    /// </summary>
    public class WxManageDAO : BaseDAO
    {
        public WxManageDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        #region 查询
        /// <summary>
        /// 当前学校的粉丝（别名 a）：Tables[0] 为第 (start, end] 条，Tables[1] 为总数
        /// </summary>
        public DataSet GetWeChatPersonList(string strWhere, int start, int end)
        {
            // A person row belongs to the school either by SchoolID or by a MicCode equal to the
            // school's UserName in IAS.dbo.Fenvobex_Client. strWhere is already appended to the
            // SQL here, so the separate where argument passed to ExecutePage is empty.
            return ExecutePage(@"select a.* from MS10_WeChart_Person a where a.IsDelete=0
                and (a.SchoolID=@SchoolID or a.MicCode in (select UserName from IAS.dbo.Fenvobex_Client where ClientId=@SchoolID))" + strWhere,
                "", "t.CreateDateTime desc", start, end, new { CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 某人在卡片活动上的助力：Tables[0] 助力的好友（按时间），Tables[1] 还差的助力数 MinuNum 与解锁所需人数 UnLockNum
        /// </summary>
        public DataSet GetActHelpList(string PersonID, string ActivityID)
        {
            // Two selects in one batch give the two tables. MinuNum is UnLockNum minus the value
            // of MicSchoolDAO.HelpCountSql: with UnLockNum 5 and an expression value of 3, MinuNum
            // is 2. A null UnLockNum counts as 0.
            return ExecuteDataSet(@"select h.WeName,h.WeImgUrl from TS18_01_Person_Help h inner join MS18_WeChat_InActivity_Help m on m.TID=h.HelpID
                    where m.PersonID=@PersonID and m.ActID=@ActivityID and m.IsDelete=0 and h.IsDelete=0 order by h.CreateDateTime
                select isnull(a.UnLockNum,0)-" + MicSchoolDAO.HelpCountSql + @" as MinuNum,isnull(a.UnLockNum,0) as UnLockNum
                    from MS13_WeChart_Activity a where a.IsDelete=0 and a.TID=@ActivityID", new { PersonID, ActivityID });
        }

        /// <summary>
        /// 活动模板（条件中的列不带别名）
        /// </summary>
        public DataSet GetActTempList(string strWhere)
        {
            // strWhere sits between MicSchoolDAO.ActTempSql and the order by, so it must continue
            // that query's where clause.
            return ExecuteDataSet(MicSchoolDAO.ActTempSql + strWhere + " order by a.CreateDateTime desc");
        }

        /// <summary>
        /// 当前学校各活动的参与与报名人数：Tables[0] 为第 (start, end] 条，Tables[1] 为合计，Tables[2] 为总数
        /// </summary>
        public DataSet GetInActReport(string strWhere, int start, int end)
        {
            // InNum counts non-deleted participation logs for the activity, and ConsultNum counts
            // non-deleted consult logs whose ContentID is the activity. Template activities
            // (IsTemp 1) are excluded.
            string sql = @"select a.TID as ActivityID,a.ActName,a.ActType,a.BeginDate,a.EndDate,a.IsRelease,a.CreateDateTime,
                (select count(*) from MS14_WeChat_InActivity_Log l where l.ActivityID=a.TID and l.IsDelete=0) as InNum,
                (select count(*) from MS16_WeChat_Consult_Log c where c.ContentID=a.TID and c.IsDelete=0) as ConsultNum
                from MS13_WeChart_Activity a where a.IsDelete=0 and isnull(a.IsTemp,0)=0 and a.SchoolID=@SchoolID";
            // The extra totals query reuses the same SQL and strWhere, so it sums the whole
            // filtered set rather than one page. The where 1=1 lets strWhere start with " and ",
            // and isnull gives 0 when nothing matches.
            return ExecutePage(sql, strWhere, "t.CreateDateTime desc", start, end, new { CurrentUserInfo.SchoolID },
                "select isnull(sum(InNum),0) as InNum,isnull(sum(ConsultNum),0) as ConsultNum from (" + sql + ") t where 1=1" + strWhere);
        }

        /// <summary>
        /// 活动的报名：Tables[0] 报名表（含报名人的微信昵称 WeName），Tables[1] 人数
        /// </summary>
        public DataSet GetInActReportDetail(string ActivityID, string strWhere)
        {
            // max(p.WeName) picks one name when several person rows share an OpenID, and gives
            // null when none match.
            string from = @" from (select c.*,(select max(p.WeName) from MS10_WeChart_Person p where p.OpenID=c.openid and p.IsDelete=0) as WeName
                from MS16_WeChat_Consult_Log c where c.IsDelete=0 and c.ContentID=@ActivityID) t where 1=1" + strWhere;
            // The list and the count share the same from clause and filter, so TotalNum always
            // equals the number of rows in Tables[0].
            return ExecuteDataSet("select *" + from + " order by CreateDateTime desc select count(*) as TotalNum" + from, new { ActivityID });
        }

        /// <summary>
        /// 学校的线上购课记录：Tables[0] 为第 (start, end] 条，Tables[1] 为总数，Tables[2] 为金额合计
        /// </summary>
        public DataSet GetOrderOnLineList(string strWhere, string MicCode, int start, int end)
        {
            // StudentName falls back to the order's OpenName when StudentID matches no student.
            string sql = @"select o.TID,o.OrderNo,o.OrderDate,o.IsPay,isnull(o.OrderAmount,0) as OrderAmount,o.PayDate,o.PhoneNo,o.Address,o.MicCode,
                isnull((select max(s.StudentName) from WX.dbo.Fenvobex_Student s where s.StudentID=o.StudentID),o.OpenName) as StudentName
                from MS61_OrderOnline o where o.IsDelete=0 and o.MicCode=@MicCode";
            var args = new { MicCode };
            DataSet ds = ExecutePage(sql, strWhere, "t.OrderDate desc", start, end, args);
            // The footer reuses the page query's SQL and filter, so it totals every matching order
            // across all pages. Copy returns a table that belongs to no DataSet, which
            // DataSet.Tables.Add requires.
            DataTable footer = ExecuteDataTable("select isnull(sum(OrderAmount),0) as OrderAmount from (" + sql + ") t where 1=1" + strWhere, args).Copy();
            // After the add, callers can reach the footer as Tables["Footer"] as well as
            // Tables[2].
            footer.TableName = "Footer";
            ds.Tables.Add(footer);
            return ds;
        }

        /// <summary>
        /// 活动的卡片
        /// </summary>
        public DataSet GetCardsByActID(string ActID)
        {
            // Card IDs come back in the cards' sort order.
            return ExecuteDataSet("select TID from TS13_04_WeChart_Activity_Cards where IsDelete=0 and ActID=@ActID order by sort",
                new { ActID = ActID ?? "" });
        }

        /// <summary>
        /// 某人在活动上的助力
        /// </summary>
        public DataSet GetCardHelpByPerson(string PersonID, string ActivityID)
        {
            return ExecuteDataSet("select TID from MS18_WeChat_InActivity_Help where IsDelete=0 and PersonID=@PersonID and ActID=@ActivityID",
                new { PersonID, ActivityID });
        }

        /// <summary>
        /// 助力：Tables[0] 助力记录及解锁所需人数 UnLockNum、已助力数 HelpNum，Tables[1] 该人已给的助力
        /// </summary>
        public DataSet GetHelpNumForUnlock(string HelpID, string PersonID)
        {
            // The inner join to the activity means a help record whose activity row is missing
            // returns an empty Tables[0]. Any row in Tables[1] means PersonID has already helped
            // this record.
            return ExecuteDataSet(@"select m.TID,m.ActID,isnull(a.UnLockNum,0) as UnLockNum,
                    (select count(*) from TS18_01_Person_Help h where h.HelpID=m.TID and h.IsDelete=0) as HelpNum
                    from MS18_WeChat_InActivity_Help m inner join MS13_WeChart_Activity a on a.TID=m.ActID where m.IsDelete=0 and m.TID=@HelpID
                select TID from TS18_01_Person_Help where IsDelete=0 and HelpID=@HelpID and PersonID=@PersonID", new { HelpID, PersonID });
        }

        /// <summary>
        /// 按手机号（或账号）查找小程序用户，有手机号的在前
        /// </summary>
        public DataSet GetPersonForPhoneNo(string PhoneNo)
        {
            // Both phone number and user name are matched against the one value. Rows whose
            // PhoneNo is null or empty get sort key 1 and so follow rows that have a phone number.
            return ExecuteDataSet(@"select TID,PhoneNo,OpenID,UserName,WeName,WeImgUrl,AccType,SchoolID from MS10_WeChart_Person
                where IsDelete=0 and (PhoneNo=@PhoneNo or UserName=@PhoneNo) order by case when isnull(PhoneNo,'')='' then 1 else 0 end",
                new { PhoneNo = PhoneNo ?? "" });
        }

        /// <summary>
        /// 购买模板：Tables[0] 模板，Tables[1] 当前学校的账户余额 CurrentBalance（最新一笔订单后），Tables[2] 已定价的模板产品
        /// </summary>
        public DataSet GetActTempForBuy(string TempID)
        {
            // Three statements in one batch. row_number over CreateDate descending keeps only the
            // school's newest order, so Tables[1] is empty for a school with no orders. Tables[2]
            // is empty when the linked product has no price.
            return ExecuteDataSet(MicSchoolDAO.ActTempSql + @" and a.TID=@TempID
                select CurrentBalance from (select row_number() over (order by CreateDate desc) as __rn,CurrentBalance
                    from WX.dbo.School_Order where ClientID=@SchoolID) p where __rn=1
                select p.ProductID,isnull(p.ProductDuration,12) as ProductDuration,p.ProductPrice from Colago_Product p
                    inner join MS13_WeChart_Activity a on a.LinkProductID=p.ProductID where a.TID=@TempID and p.ProductPrice is not null",
                new { TempID, CurrentUserInfo.SchoolID });
        }
        #endregion

        #region 增删改
        /// <summary>
        /// 删除活动的轮播图
        /// </summary>
        public void DeleteActImgs(string ActID, IDbTransaction tran)
        {
            // Only the activity's carousel images that are not already deleted are flagged.
            SoftDelete("TS13_WeChart_Activity_Imgs", "ActID", ActID, tran);
        }

        /// <summary>
        /// 删除活动的全部内容块
        /// </summary>
        public void DeleteActContent(string ActID, IDbTransaction tran)
        {
            // Every content block of the activity is flagged, whichever card it belongs to.
            SoftDelete("TS13_03_WeChart_Activity_Content", "ActID", ActID, tran);
        }

        /// <summary>
        /// 删除卡片的内容块
        /// </summary>
        public void DeleteActContentByCardID(string CardsID, IDbTransaction tran)
        {
            // Only content blocks whose CardsID matches are flagged.
            SoftDelete("TS13_03_WeChart_Activity_Content", "CardsID", CardsID, tran);
        }

        /// <summary>
        /// 删除卡片的内容块（同 DeleteActContentByCardID）
        /// </summary>
        public void DeleteActContentByCard(string CardsID, IDbTransaction tran)
        {
            // Has the same effect as DeleteActContentByCardID.
            DeleteActContentByCardID(CardsID, tran);
        }

        /// <summary>
        /// 删除参与记录及其图片、点赞
        /// </summary>
        public void DeleteInCLog(string LogID, IDbTransaction tran)
        {
            // The log and its images and lauds are flagged in the same transaction, so a rollback
            // restores all three together.
            SoftDelete("MS14_WeChat_InActivity_Log", "TID", LogID, tran);
            SoftDelete("TS14_01_InActLog_Imgs", "LogID", LogID, tran);
            SoftDelete("TS14_02_InActLog_Lauds", "LogID", LogID, tran);
        }

        /// <summary>
        /// 绑定前停用原有的小程序用户
        /// </summary>
        public void SyncMs10(string TID, IDbTransaction tran)
        {
            // The person row is matched by its TID only.
            SoftDelete("MS10_WeChart_Person", "TID", TID, tran);
        }

        /// <summary>
        /// 首次绑定的教师加入学校的微官网教师（不显示，待学校设置）
        /// </summary>
        public void SyncMs15(MS10_WeChart_PersonInfo entity, string OrgId1, string OrgId2, IDbTransaction tran)
        {
            // Accounts whose AccType is not teacher return without writing anything.
            if (entity.AccType != "teacher")
            {
                return;
            }
            // A row is inserted for each non-deleted MS15_MicSchoolWeb row with the entity's
            // MicCode, so nothing is written if none exists. The not exists check skips the insert
            // when the TeacherID is already listed for that MicCode, so repeated calls add no
            // duplicates. IsShow starts at 0.
            ExecuteNonQuery(@"insert into TS15_03_MicWeb_Teacher(TID,SchoolID,CreateDateTime,CreatePersonID,LastUpdateDateTime,LastUpdatePersonID,IsDelete,
                    MicID,MicCode,SchoolCode,TeacherID,RealName,Pic_Url,IsShow)
                select newid(),w.SchoolID,getdate(),@PersonID,getdate(),@PersonID,0,w.TID,w.MicCode,w.MicCode,@TeacherID,@RealName,@PicUrl,0
                from MS15_MicSchoolWeb w where w.IsDelete=0 and w.MicCode=@MicCode
                    and not exists (select 1 from TS15_03_MicWeb_Teacher x where x.IsDelete=0 and x.MicCode=w.MicCode and x.TeacherID=@TeacherID)",
                new { CurrentUserInfo.PersonID, TeacherID = entity.OrgPersonID, RealName = entity.OrgPersonName, PicUrl = entity.WeImgUrl, entity.MicCode }, tran);
        }

        /// <summary>
        /// 以模板名称建立 Colago 产品（未定价，总部定价后方可购买），返回产品ID
        /// </summary>
        public string SyncCreateColagoProductInfo(string ProductName, IDbTransaction tran)
        {
            // The ID is generated here rather than by the database so it can be returned to link
            // the new product. ProductDuration is fixed at 12 and no price is set.
            string productID = Guid.NewGuid().ToString();
            ExecuteNonQuery("insert into Colago_Product(ProductID,ProductName,ProductDuration) values(@ProductID,@ProductName,12)",
                new { ProductID = productID, ProductName }, tran);
            return productID;
        }

        /// <summary>
        /// 按模板为学校建立活动（未发布），复制轮播图、卡片及卡片内容
        /// </summary>
        public void SaveActByTemp(string ActID, string TempID, string MicCode, IDbTransaction tran)
        {
            // These six values fill the six audit columns, SchoolID through IsDelete, in the order
            // they are listed in each insert.
            const string audit = "@SchoolID,getdate(),@PersonID,getdate(),@PersonID,0";
            // One column list serves as both the insert targets and the select source, so each
            // column copies onto itself by position.
            const string columns = "ActName,ActTitle,BeginDate,EndDate,AudioTime,ImgUrl,Content,AudioUrl,VideoUrl,ActivityUrl,ActType,ActBackImgUrl,ShareImgUrl,ShareTitle,ActIntroduce,UnLockNum,ActTipsImgUrl";
            // ActCode is the current time down to milliseconds, a 17-digit string in
            // yyyyMMddHHmmssfff form.
            var args = new { ActID, TempID, MicCode, CurrentUserInfo.SchoolID, CurrentUserInfo.PersonID, ActCode = DateTime.Now.ToString("yyyyMMddHHmmssfff") };
            // The copied activity records the template's TID in OrgActivityID and starts with
            // IsRelease 0 and IsTemp 0. Its carousel images are copied in the same batch.
            ExecuteNonQuery(@"insert into MS13_WeChart_Activity(TID,SchoolID,CreateDateTime,CreatePersonID,LastUpdateDateTime,LastUpdatePersonID,IsDelete," + columns + @",OrgActivityID,MicCode,IsRelease,IsTemp,ActCode)
                    select @ActID," + audit + "," + columns + @",TID,@MicCode,0,0,@ActCode from MS13_WeChart_Activity where IsDelete=0 and TID=@TempID
                insert into TS13_WeChart_Activity_Imgs(TID,SchoolID,CreateDateTime,CreatePersonID,LastUpdateDateTime,LastUpdatePersonID,IsDelete,MicCode,ActID,ImgUrl)
                    select newid()," + audit + ",@MicCode,@ActID,ImgUrl from TS13_WeChart_Activity_Imgs where IsDelete=0 and ActID=@TempID", args, tran);
            // Reading through the same transaction lets the card list be seen alongside the rows
            // inserted above.
            foreach (DataRow card in ExecuteDataTable("select TID from TS13_04_WeChart_Activity_Cards where IsDelete=0 and ActID=@TempID", args, tran).Rows)
            {
                // Each card gets a new GUID in C#, so its content blocks can be inserted in the
                // same batch under @CardID. The template card is looked up by its TID, which comes
                // from the non-deleted list above.
                ExecuteNonQuery(@"insert into TS13_04_WeChart_Activity_Cards(TID,SchoolID,CreateDateTime,CreatePersonID,LastUpdateDateTime,LastUpdatePersonID,IsDelete,ActID,FrontImgUrl,Title,Content,sort,IsLock)
                        select @CardID," + audit + @",@ActID,FrontImgUrl,Title,Content,sort,IsLock from TS13_04_WeChart_Activity_Cards where TID=@OrgCardID
                    insert into TS13_03_WeChart_Activity_Content(TID,SchoolID,CreateDateTime,CreatePersonID,LastUpdateDateTime,LastUpdatePersonID,IsDelete,ActID,CardsID,Content,CType,sort)
                        select newid()," + audit + @",@ActID,@CardID,Content,CType,sort from TS13_03_WeChart_Activity_Content where IsDelete=0 and CardsID=@OrgCardID",
                    new { ActID, CurrentUserInfo.SchoolID, CurrentUserInfo.PersonID, CardID = Guid.NewGuid().ToString(), OrgCardID = card["TID"].ToString() }, tran);
            }
        }

        /// <summary>
        /// 从学校账户扣除模板价格：记一笔订单（含产品明细），CurrentBalance 为扣款后的余额
        /// </summary>
        public void SyncBuyActOrder(decimal CurrentBalance, decimal ProductPrice, string ProductID, IDbTransaction tran)
        {
            // Both inserts share one OrderID, and amount and deduction both equal the price. The
            // stored balance is CurrentBalance minus ProductPrice: 100 and 30 give 70, and that
            // becomes the latest balance GetActTempForBuy returns.
            ExecuteNonQuery(@"insert into WX.dbo.School_Order(OrderID,ClientID,OrderDate,CreateDate,OrderType,OrderAmount,MinusAmount,CurrentBalance)
                    values(@OrderID,@SchoolID,@Now,@Now,N'活动模板',@Price,@Price,@Balance)
                insert into WX.dbo.School_Order_Dtl(OrderID,ProductID,OutNum,OrderAmount,MinusAmount) values(@OrderID,@ProductID,1,@Price,@Price)",
                new { OrderID = Guid.NewGuid().ToString(), CurrentUserInfo.SchoolID, Now = DateTime.Now, Price = ProductPrice, Balance = CurrentBalance - ProductPrice, ProductID }, tran);
        }

        /// <summary>
        /// 逻辑删除表中某列等于某值的记录
        /// </summary>
        private void SoftDelete(string pTable, string pColumn, string pValue, IDbTransaction pTran)
        {
            // The table and column names are spliced into the SQL; this file passes only
            // constants. The IsDelete=0 test leaves already-deleted rows and their earlier update
            // stamps untouched, and a null value binds as an empty string.
            ExecuteNonQuery("update " + pTable + " set IsDelete=1,LastUpdateDateTime=getdate(),LastUpdatePersonID=@PersonID where IsDelete=0 and " + pColumn + "=@Value",
                new { CurrentUserInfo.PersonID, Value = pValue ?? "" }, pTran);
        }
        #endregion
    }
}
