using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using NPOI.XSSF.UserModel;
using Xunit;

namespace DALMERO.Tests
{
    /// <summary>
    /// 班级与学生 Class.ClassManage / PaServerTable / StudentServer / StudentManage：在经 Page.School 新建的学校上
    /// </summary>
    public class ClassStudentTests
    {
        private readonly string school;

        /// <summary>
        /// 新学校的校长（可查看全部记录）
        /// </summary>
        private readonly string principal;

        /// <summary>
        /// 新学校的公用招生班
        /// </summary>
        private readonly int commonClass;

        public ClassStudentTests()
        {
            var answer = Api.Call("SystemAPI", "Page.School", Guid.NewGuid().ToString(), "SaveInfo",
                new { SaveData = new { UserName = "c" + Guid.NewGuid().ToString("N").Substring(0, 8), Password = "pw", ClientName = "星桥学校", ContactsName = "王校长", ContactsPhone = "137", ClientRights = "R1" } });
            school = (string)answer["Data"]["Datas"];
            principal = Scalar("select po.PersonID from SMS07_PersonOrg po join SMS05_Organization o on o.TID=po.OrgID where o.OrgName='校长' and po.SchoolID='{0}'");
            commonClass = int.Parse(Scalar("select Class_ID from School_Class_Profile where School_ID='{0}'"));
        }

        private string Scalar(string sql)
        {
            return Convert.ToString(Api.Scalar(string.Format(sql, school)));
        }

        private JToken Call(string action, string behavior, object parameters, string person = null)
        {
            var answer = Api.Call("ModuleAPI", "Class." + action, new { SchoolID = school, PersonID = person ?? principal, Behavior = behavior, Parameters = parameters });
            Assert.True(0 == (int)answer["ResultCode"], answer.ToString());
            return answer["Data"]["Datas"];
        }

        /// <summary>
        /// 新增一个班级（课程为学校的第一门课程），返回班级ID
        /// </summary>
        private int AddClass(string name, string endDate, string pa = null, decimal price = 1200m, int lessons = 24)
        {
            Api.Sql(string.Format(@"insert into School_Class_Profile(School_ID,Class_Name,Class_Number,Class_Price,Class_Capacity,Class_Status,BeginDate,EndDate,IsDelete,IsCommon,ClassPA,CourseID,ClassTypeID)
                select '{0}','{1}',{2},{3},20,'on','2026-09-01','{4}',0,0,{5},min(CourseID),4 from School_Course where SchoolId='{0}'",
                school, name, lessons, price, endDate, pa == null ? "null" : "'" + pa + "'"));
            return int.Parse(Scalar("select max(Class_ID) from School_Class_Profile where School_ID='{0}'"));
        }

        /// <summary>
        /// 公用招生班的演示学生
        /// </summary>
        private string[] Students()
        {
            return Scalar("select group_concat(StudentID) from School_Class_Student where SchoolID='{0}'").Split(',');
        }

        private void Join(int classID, string student, int lessons)
        {
            Api.Sql(string.Format("insert into School_Class_Student(TID,Class_ID,StudentID,IsDelete,StudyType,CreateDateTime,SchoolID,ClassNum,ClassAmount) values('{0}',{1},'{2}',0,1,'2026-09-01','{3}',{4},{5})",
                Guid.NewGuid(), classID, student, school, lessons, lessons * 50));
        }

        private static int RowCount(string url)
        {
            using (var stream = File.OpenRead(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, url)))
            {
                return new XSSFWorkbook(stream).GetSheetAt(0).PhysicalNumberOfRows;
            }
        }

        [Fact]
        public void The_seeded_types_classes_and_students_come_back_and_a_package_keeps_its_prices_lessons_and_fees()
        {
            Assert.Equal(6, Call("ClassManage", "GetCourseType", new { }).Count());
            Assert.Equal("学期班", (string)Call("ClassManage", "GetClassType", new { })[3]["TypeName"]);
            int second = AddClass("英语A班", "2027-01-31");
            var classes = Call("ClassManage", "GetClassListForChoose", new { PageIndex = 1, PageNum = 10, ClassType = "4" });
            Assert.Equal("1", (string)classes["totalCount"]);
            Assert.Equal("Baby STEAM", (string)classes["dtResult"][0]["CourseName"]);
            var mine = Call("ClassManage", "GetStudentClassList", new { PageIndex = 1, PageNum = 5, StudentID = Students()[0] });
            Assert.Equal(commonClass, (int)mine["dtResult"].Single()["ClassID"]);
            Assert.Equal(1000, (int)Call("ClassManage", "GetClassListForChoose", new { PageIndex = 1, PageNum = 5, Condition = "公用" })["dtResult"].Single()["ClassNum"]);
            Api.Sql(string.Format("insert into School_Class_Fees(Class_ID,SchoolID,FeesType,FeesName,FeesPrice,IsDelete) values({0},'{1}','教材','星桥英语学生教材',300,0)", second, school));

            Call("ClassManage", "SavePackage", new { SaveData = new { ProductName = "英语全年套餐", BeginDate = "2026-09-01", EndDate = "2027-08-31",
                Children = new[] { new { ClassID = commonClass, ClassPrice = 0m, ClassNum = 0 }, new { ClassID = second, ClassPrice = 999.5m, ClassNum = 20 } } } });
            var package = Call("ClassManage", "GetPackageList", new { PageIndex = 1, PageNum = 10, Condition = "英语" })["dtResult"].Single();
            Assert.Equal(2, (int)package["ClassCount"]);
            string productID = (string)package["ProductID"];

            var detail = Call("ClassManage", "GetPackageByProductID", new { ProductID = productID });
            Assert.Equal("英语全年套餐", (string)detail["productEntity"]["ProductName"]);
            var english = detail["classData"].Single(c => (string)c["ClassID"] == second.ToString());
            Assert.Equal(999.5m, (decimal)english["PackClassPrice"]);
            Assert.Equal(20m, (decimal)english["PackClassNum"]);
            Assert.Equal(1200m, (decimal)english["ClassPrice"]);
            Assert.Equal(300m, (decimal)english["classFees"].Single()["FeeMoney"]);
            var common = detail["classData"].Single(c => (string)c["ClassID"] == commonClass.ToString());
            Assert.Equal(1000m, (decimal)common["PackClassNum"]);

            Call("ClassManage", "SavePackage", new { SaveData = new { ProductID = productID, ProductName = "英语半年套餐", Children = new[] { new { ClassID = second, ClassPrice = 500m, ClassNum = 10 } } } });
            detail = Call("ClassManage", "GetPackageByProductID", new { ProductID = productID });
            Assert.Equal(500m, (decimal)detail["classData"].Single()["PackClassPrice"]);
            Assert.Empty(Call("ClassManage", "GetPackageList", new { PageIndex = 1, PageNum = 10, Condition = "公用" })["dtResult"]);

            Call("ClassManage", "DeletePackage", new { ProductID = productID });
            Assert.Equal("0", (string)Call("ClassManage", "GetPackageList", new { PageIndex = 1, PageNum = 10 })["totalCount"]);
            Assert.Empty((JArray)Call("ClassManage", "GetPackageByProductID", new { ProductID = productID })["classData"]);
        }
    }
}
