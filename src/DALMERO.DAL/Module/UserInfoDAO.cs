/*
 * Reports whether the current user belongs to the current school's organisation named 校长.
 */
using System;
using DALMERO.DAL.Base;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL.Module
{
    /// <summary>
    /// 当前用户信息 DAO
    /// </summary>
    public class UserInfoDAO : BaseDAO
    {
        public UserInfoDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        /// <summary>
        /// 当前用户是否为当前学校的校长（属于“校长”部门）：校长可查看全部记录
        /// </summary>
        public bool CheckIsPrincipal()
        {
            // count(*) always yields one row, so Rows[0][0] exists. Any count above 0, including
            // duplicate memberships, returns true.
            return Convert.ToInt32(ExecuteDataTable(@"select count(*) from SMS07_PersonOrg po
                join SMS05_Organization o on o.TID=po.OrgID and o.IsDelete=0 and o.OrgName='校长'
                where po.PersonID=@PersonID and po.SchoolID=@SchoolID and po.IsDelete=0", new { CurrentUserInfo.PersonID, CurrentUserInfo.SchoolID }).Rows[0][0]) > 0;
        }
    }
}
