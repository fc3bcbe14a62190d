/*
 * Checks the two login actions through Api.Call against rows inserted straight into their tables.
 * CheckLogin reads staff accounts from MS07_CMSPersonInfo, while SyLogin reads contact persons
 * tied to a Fenvobex_Client school. Each test builds unique login names with NewName so rows from
 * other tests or earlier runs do not match. The asserted ResultCode values are 0 for success, 100
 * for a password failure, 101 for no usable account and 105 for an expired one.
 */
using System;
using Xunit;

namespace DALMERO.Tests
{
    /// <summary>
    /// 后台登录 Login.CheckLogin 与小程序登录 Login.SyLogin
    /// </summary>
    public class LoginTests
    {
        private static string NewName()
        {
            // The name is "u" plus the first 10 hex characters of a GUID, 11 characters in all.
            return "u" + Guid.NewGuid().ToString("N").Substring(0, 10);
        }

        private static void AddStaff(string school, string person, string name, string password, string status)
        {
            // The status goes into AccountStatus; the tests use "on" and "off".
            Api.Sql(string.Format(@"insert into MS07_CMSPersonInfo(TID,SchoolID,IsDelete,LoginName,Password,RealName,PhotoUrl,AccountStatus)
                values('{0}','{1}',0,'{2}','{3}','张老师','../photo.png','{4}')", person, school, name, password, status));
        }

        [Fact]
        public void CheckLogin_returns_the_staff_identity_for_the_right_password()
        {
            string school = Guid.NewGuid().ToString(), person = Guid.NewGuid().ToString(), name = NewName();
            AddStaff(school, person, name, "Secret1", "on");

            // The name is sent upper-cased and still logs in, so CheckLogin matches user names
            // without regard to case. The token comes back as an empty string.
            var answer = Api.Call("SystemAPI", "Login.CheckLogin", new { Parameters = new { UserName = name.ToUpper(), Password = "Secret1" } });

            Assert.Equal(0, (int)answer["ResultCode"]);
            Assert.Equal(school, (string)answer["Data"]["SchoolID"]);
            Assert.Equal(person, (string)answer["Data"]["PersonID"]);
            Assert.Equal("张老师", (string)answer["Data"]["PersonName"]);
            Assert.Equal("", (string)answer["Data"]["token"]);
        }

        [Fact]
        public void CheckLogin_refuses_a_wrong_password_a_disabled_account_and_an_unknown_name()
        {
            string on = NewName(), off = NewName();
            AddStaff(Guid.NewGuid().ToString(), Guid.NewGuid().ToString(), on, "Secret1", "on");
            AddStaff(Guid.NewGuid().ToString(), Guid.NewGuid().ToString(), off, "Secret1", "off");

            // This password differs only in case and is refused with 100. A disabled account
            // answers 101, the same code as an unknown name.
            var wrong = Api.Call("SystemAPI", "Login.CheckLogin", new { Parameters = new { UserName = on, Password = "secret1" } });
            var disabled = Api.Call("SystemAPI", "Login.CheckLogin", new { Parameters = new { UserName = off, Password = "Secret1" } });
            var unknown = Api.Call("SystemAPI", "Login.CheckLogin", new { Parameters = new { UserName = NewName(), Password = "Secret1" } });

            Assert.Equal(100, (int)wrong["ResultCode"]);
            Assert.Equal("密码错误", (string)wrong["Message"]);
            Assert.Equal(101, (int)disabled["ResultCode"]);
            Assert.Equal(101, (int)unknown["ResultCode"]);
            Assert.Equal("没有此对应用户", (string)unknown["Message"]);
        }

        [Fact]
        public void CheckLogin_refuses_an_account_without_a_stored_password()
        {
            string name = NewName();
            // The row sets no Password value, and both an empty and an absent password are refused
            // with 100.
            Api.Sql(string.Format("insert into MS07_CMSPersonInfo(TID,SchoolID,IsDelete,LoginName,RealName,AccountStatus) values('{0}','{1}',0,'{2}','张老师','on')", Guid.NewGuid(), Guid.NewGuid(), name));

            Assert.Equal(100, (int)Api.Call("SystemAPI", "Login.CheckLogin", new { Parameters = new { UserName = name, Password = "" } })["ResultCode"]);
            Assert.Equal(100, (int)Api.Call("SystemAPI", "Login.CheckLogin", new { Parameters = new { UserName = name } })["ResultCode"]);
        }

        [Fact]
        public void SyLogin_checks_the_password_exactly_and_refuses_an_account_past_its_end_date()
        {
            string school = Guid.NewGuid().ToString(), name = NewName();
            // The client row sets no end date, and SyLogin answers even the right password for it
            // with 105.
            Api.Sql(string.Format("insert into Fenvobex_Client(ClientId,UserName,ClientName,ClientStatus) values('{0}','C9001','示范学校','on')", school));
            Api.Sql(string.Format(@"insert into Fenvobex_ContactPerson(ContactPersonId,ClientId,AccountType,Username,Password,RealName,Sex,AccountStatus,IsEnabled,Pic_Url)
                values('{0}','{1}','普通账号','{2}','abc123','示范教师','female','on',1,'')", Guid.NewGuid(), school, name));

            var expired = Api.Call("SystemAPI", "Login.SyLogin", new { Parameters = new { UserName = name, Password = "abc123" } });
            var wrong = Api.Call("SystemAPI", "Login.SyLogin", new { Parameters = new { UserName = name, Password = "abc124" } });
            // Passwords are compared case-sensitively. A wrong, a differently cased or a missing
            // password all give 100 rather than 105, so the password is checked before the expiry.
            var otherCase = Api.Call("SystemAPI", "Login.SyLogin", new { Parameters = new { UserName = name, Password = "ABC123" } });
            var missing = Api.Call("SystemAPI", "Login.SyLogin", new { Parameters = new { UserName = name } });
            var unknown = Api.Call("SystemAPI", "Login.SyLogin", new { Parameters = new { UserName = NewName(), Password = "abc123" } });

            Assert.Equal(105, (int)expired["ResultCode"]);
            Assert.Equal("权限已到期", (string)expired["Message"]);
            Assert.Equal(100, (int)wrong["ResultCode"]);
            Assert.Equal(100, (int)otherCase["ResultCode"]);
            Assert.Equal(100, (int)missing["ResultCode"]);
            Assert.Equal(101, (int)unknown["ResultCode"]);
        }
    }
}
