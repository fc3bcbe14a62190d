/*
 * Looks up login accounts by user name alone, without the school and person filters other DAOs
 * use. GetLoginInfo reads back-office staff accounts. GetSmallSystemLoginInfo reads mini-program
 * contact persons from another database, together with their client and organization. The password
 * is returned in the rows, so the caller does the comparison.
 */
using System.Data;
using DALMERO.DAL.Base;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL.Module
{
    /// <summary>
    /// 登录 DAO（登录时用户信息中还没有学校和人员）
    /// </summary>
    public class LoginDAO : BaseDAO
    {
        public LoginDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        /// <summary>
        /// 后台教职工账户（启用、未删除）
        /// </summary>
        public DataTable GetLoginInfo(string pUserName)
        {
            // Only enabled, non-deleted staff rows are returned. There are no rows when the name
            // is unknown.
            return ExecuteDataTable(@"select t.TID as PersonID,t.SchoolID,t.LoginName as UserName,t.Password,t.PhotoUrl,t.RealName as PersonName
                from MS07_CMSPersonInfo t
                where t.LoginName=@UserName and t.IsDelete=0 and t.AccountStatus='on'", new { UserName = pUserName });
        }

        /// <summary>
        /// 小程序账户：账户、所属机构、部门（属多个部门时取其一）与账户到期日（无到期日时视为已到期）
        /// </summary>
        public DataTable GetSmallSystemLoginInfo(string pUserName)
        {
            // A missing ActivateEndDate is replaced by a fixed early date, so it reads as expired.
            // The client must be enabled too. min() picks the alphabetically first non-deleted
            // organization, or an empty string when there is none.
            return ExecuteDataTable(@"select p.ContactPersonId,p.ClientId as ClientID,p.Username,p.Password,p.RealName,p.AccountType,p.Pic_Url,p.Sex
                    ,isnull(p.ActivateEndDate,'1900-01-01') as SyEndDate,c.ClientName,c.UserName as ClientAccount
                    ,isnull((select min(o.OrgName) from WSchool.dbo.SMS07_PersonOrg po
                        join WSchool.dbo.SMS05_Organization o on o.TID=po.OrgID and o.IsDelete=0
                        where po.PersonID=p.ContactPersonId and po.IsDelete=0),'') as OrgName
                from IAS.dbo.Fenvobex_ContactPerson p
                join IAS.dbo.Fenvobex_Client c on c.ClientId=p.ClientId and c.ClientStatus='on'
                where p.Username=@UserName and p.AccountStatus='on' and p.IsEnabled=1", new { UserName = pUserName });
        }
    }
}
