/*
 * Checks classes, packages, student service logs, the PA dashboard and student lists through the
 * gateway, on a school registered anew for each test. The constructor registers the school, then
 * reads its principal and its common class with SQL. Call sends each request as the principal
 * unless another person is given, and returns Data.Datas after requiring ResultCode 0. AddClass
 * and Join seed extra classes and enrolments by SQL. RowCount and Cells open the Excel files whose
 * paths the export behaviors return.
 */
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
        /// <summary>
        /// Set once in the constructor; xUnit constructs the class for each test, so each test
        /// registers its own school.
        /// </summary>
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
            // The random UserName keeps each registration distinct; Datas of the answer is the new
            // SchoolID, and the registration seeds the organisation, class and students that the
            // queries below read.
            var answer = Api.Call("SystemAPI", "Page.School", Guid.NewGuid().ToString(), "SaveInfo",
                new { SaveData = new { UserName = "c" + Guid.NewGuid().ToString("N").Substring(0, 8), Password = "pw", ClientName = "星桥学校", ContactsName = "王校长", ContactsPhone = "137", ClientRights = "R1" } });
            school = (string)answer["Data"]["Datas"];
            // The principal is the person attached to the organisation named 校长; Scalar fills the
            // school ID into the {0} placeholder.
            principal = Scalar("select po.PersonID from SMS07_PersonOrg po join SMS05_Organization o on o.TID=po.OrgID where o.OrgName='校长' and po.SchoolID='{0}'");
            // Right after registration the school has one class, so the Class_ID read here is the
            // common class.
            commonClass = int.Parse(Scalar("select Class_ID from School_Class_Profile where School_ID='{0}'"));
        }

        private string Scalar(string sql)
        {
            // Substitutes the school ID for {0}; a null or DBNull result becomes an empty string.
            return Convert.ToString(Api.Scalar(string.Format(sql, school)));
        }

        private JToken Call(string action, string behavior, object parameters, string person = null)
        {
            // The action gets the Class. prefix; a null person means the principal.
            var answer = Api.Call("ModuleAPI", "Class." + action, new { SchoolID = school, PersonID = person ?? principal, Behavior = behavior, Parameters = parameters });
            Assert.True(0 == (int)answer["ResultCode"], answer.ToString());
            return answer["Data"]["Datas"];
        }

        /// <summary>
        /// 新增一个班级（课程为学校的第一门课程），返回班级ID
        /// </summary>
        private int AddClass(string name, string endDate, string pa = null, decimal price = 1200m, int lessons = 24)
        {
            // Inserts through a select over School_Course so the class takes the school's smallest
            // CourseID; ClassTypeID 4 and IsCommon 0 set it apart from the common class, and a
            // null pa writes SQL null.
            Api.Sql(string.Format(@"insert into School_Class_Profile(School_ID,Class_Name,Class_Number,Class_Price,Class_Capacity,Class_Status,BeginDate,EndDate,IsDelete,IsCommon,ClassPA,CourseID,ClassTypeID)
                select '{0}','{1}',{2},{3},20,'on','2026-09-01','{4}',0,0,{5},min(CourseID),4 from School_Course where SchoolId='{0}'",
                school, name, lessons, price, endDate, pa == null ? "null" : "'" + pa + "'"));
            // The new class is taken to be the largest Class_ID in the school.
            return int.Parse(Scalar("select max(Class_ID) from School_Class_Profile where School_ID='{0}'"));
        }

        /// <summary>
        /// 公用招生班的演示学生
        /// </summary>
        private string[] Students()
        {
            // Before any Join, these are the common class's students; a school with no enrolments
            // would give a single empty string.
            return Scalar("select group_concat(StudentID) from School_Class_Student where SchoolID='{0}'").Split(',');
        }

        private void Join(int classID, string student, int lessons)
        {
            // The amount is 50 per lesson: 10 lessons give 500, as GetStudentStudyInfo reports
            // below.
            Api.Sql(string.Format("insert into School_Class_Student(TID,Class_ID,StudentID,IsDelete,StudyType,CreateDateTime,SchoolID,ClassNum,ClassAmount) values('{0}',{1},'{2}',0,1,'2026-09-01','{3}',{4},{5})",
                Guid.NewGuid(), classID, student, school, lessons, lessons * 50));
        }

        private static int RowCount(string url)
        {
            // Export behaviors return a path relative to the base directory; the row count
            // includes the header row.
            using (var stream = File.OpenRead(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, url)))
            {
                return new XSSFWorkbook(stream).GetSheetAt(0).PhysicalNumberOfRows;
            }
        }

        /// <summary>
        /// 导出文件第一张表第 r 行的各单元格
        /// </summary>
        private static string[] Cells(string url, int r)
        {
            using (var stream = File.OpenRead(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, url)))
            {
                // Row 0 is the header; each cell is read as text.
                return new XSSFWorkbook(stream).GetSheetAt(0).GetRow(r).Cells.Select(c => c.StringCellValue).ToArray();
            }
        }

        [Fact]
        public void The_seeded_types_classes_and_students_come_back_and_a_package_keeps_its_prices_lessons_and_fees()
        {
            // The registration seeds six course types; index 3 of the class types is 学期班.
            Assert.Equal(6, Call("ClassManage", "GetCourseType", new { }).Count());
            Assert.Equal("学期班", (string)Call("ClassManage", "GetClassType", new { })[3]["TypeName"]);
            int second = AddClass("英语A班", "2027-01-31");
            // Only the class just added has type 4, so it is the single match and carries the
            // school's first course.
            var classes = Call("ClassManage", "GetClassListForChoose", new { PageIndex = 1, PageNum = 10, ClassType = "4" });
            Assert.Equal("1", (string)classes["totalCount"]);
            Assert.Equal("Baby STEAM", (string)classes["dtResult"][0]["CourseName"]);
            var mine = Call("ClassManage", "GetStudentClassList", new { PageIndex = 1, PageNum = 5, StudentID = Students()[0] });
            Assert.Equal(commonClass, (int)mine["dtResult"].Single()["ClassID"]);
            // The common class carries 1000 lessons.
            Assert.Equal(1000, (int)Call("ClassManage", "GetClassListForChoose", new { PageIndex = 1, PageNum = 5, Condition = "公用" })["dtResult"].Single()["ClassNum"]);
            Api.Sql(string.Format("insert into School_Class_Fees(Class_ID,SchoolID,FeesType,FeesName,FeesPrice,IsDelete) values({0},'{1}','教材','星桥英语学生教材',300,0)", second, school));

            // Two children: the common class with zero price and zero lessons, and the second
            // class at 999.5 for 20 lessons.
            Call("ClassManage", "SavePackage", new { SaveData = new { ProductName = "英语全年套餐", BeginDate = "2026-09-01", EndDate = "2027-08-31",
                Children = new[] { new { ClassID = commonClass, ClassPrice = 0m, ClassNum = 0 }, new { ClassID = second, ClassPrice = 999.5m, ClassNum = 20 } } } });
            var package = Call("ClassManage", "GetPackageList", new { PageIndex = 1, PageNum = 10, Condition = "英语" })["dtResult"].Single();
            Assert.Equal(2, (int)package["ClassCount"]);
            string productID = (string)package["ProductID"];

            // The detail joins each package entry with the class's own price and fees: 1200 from
            // AddClass's default price, and 300 from the fee inserted above.
            var detail = Call("ClassManage", "GetPackageByProductID", new { ProductID = productID });
            Assert.Equal("英语全年套餐", (string)detail["productEntity"]["ProductName"]);
            var english = detail["classData"].Single(c => (string)c["ClassID"] == second.ToString());
            Assert.Equal(999.5m, (decimal)english["PackClassPrice"]);
            Assert.Equal(20m, (decimal)english["PackClassNum"]);
            Assert.Equal(1200m, (decimal)english["ClassPrice"]);
            Assert.Equal(300m, (decimal)english["classFees"].Single()["FeeMoney"]);
            var common = detail["classData"].Single(c => (string)c["ClassID"] == commonClass.ToString());
            // A ClassNum of 0 in the package comes back as the class's own 1000 lessons.
            Assert.Equal(1000m, (decimal)common["PackClassNum"]);

            // Re-saving with the ProductID replaces the children: only the second class is left,
            // now at 500.
            Call("ClassManage", "SavePackage", new { SaveData = new { ProductID = productID, ProductName = "英语半年套餐", Children = new[] { new { ClassID = second, ClassPrice = 500m, ClassNum = 10 } } } });
            detail = Call("ClassManage", "GetPackageByProductID", new { ProductID = productID });
            Assert.Equal(500m, (decimal)detail["classData"].Single()["PackClassPrice"]);
            Assert.Empty(Call("ClassManage", "GetPackageList", new { PageIndex = 1, PageNum = 10, Condition = "公用" })["dtResult"]);

            Call("ClassManage", "DeletePackage", new { ProductID = productID });
            // After deletion no package is listed, and its detail returns an empty classData array
            // rather than failing.
            Assert.Equal("0", (string)Call("ClassManage", "GetPackageList", new { PageIndex = 1, PageNum = 10 })["totalCount"]);
            Assert.Empty((JArray)Call("ClassManage", "GetPackageByProductID", new { ProductID = productID })["classData"]);
        }

        [Fact]
        public void A_begin_date_without_an_end_date_lists_the_classes_and_packages_beginning_from_it()
        {
            int english = AddClass("英语A班", "2027-01-31");
            Join(english, Students()[0], 10);
            Call("ClassManage", "SavePackage", new { SaveData = new { ProductName = "英语套餐", Children = new[] { new { ClassID = english, ClassPrice = 500m, ClassNum = 10 } } } });
            // Only BeginDate is given; the same filter goes to all three lists, and each is
            // expected to return just the English class or its package.
            var where = new { BeginDate = "2026-09-01", PageIndex = 1, PageNum = 10 };
            Assert.Equal(english, (int)Call("ClassManage", "GetClassListForChoose", where)["dtResult"].Single()["ClassID"]);
            Assert.Equal(english, (int)Call("ClassManage", "GetStudentClassList", where)["dtResult"].Single()["ClassID"]);
            Assert.Equal("英语套餐", (string)Call("ClassManage", "GetPackageList", where)["dtResult"].Single()["ProductName"]);
        }

        [Fact]
        public void A_service_log_lists_and_opens_with_its_image_is_scoped_to_its_author_and_counts_as_served()
        {
            string student = Students()[0];
            // Datas of the save answer is the new log's TID; the principal writes it, marked
            // important.
            string log = (string)Call("StudentServer", "SaveServerLog", new { SaveData = new { StudentID = student, Title = "家访", Content = "进步明显", IsImportant = "1" } });
            string img = Guid.NewGuid().ToString();
            // The image and file rows are attached to the log by inserting straight into their
            // tables.
            Api.Sql(string.Format(@"insert into TS51_01_StudentServerLog_Img select '{0}','{1}',getdate(),'{2}',getdate(),'{2}',0,'{3}','WebSiteResourcesFiles\StudentServerLog\Img\a.png'", img, school, principal, log));
            Api.Sql(string.Format(@"insert into TS51_02_StudentServerLog_Files select '{0}','{1}',getdate(),'{2}',getdate(),'{2}',0,'{3}','WebSiteResourcesFiles\StudentServerLog\File\plan.docx'", Guid.NewGuid(), school, principal, log));

            // Filtered by author and importance, the one log comes back with its author's name,
            // the image TID, and a file name taken from the end of the file path.
            var list = Call("StudentServer", "GetServerLog", new { StudentID = student, ManagePersonID = principal, IsImportant = 1, PageIndex = 1, PageNum = 10 });
            Assert.Equal("1", (string)list["TotalCount"]);
            var entry = list["Data"].Single();
            Assert.Equal("王校长", (string)entry["PersonName"]);
            Assert.Equal(img, (string)entry["ImgUrl"].Single()["TID"]);
            Assert.Equal("plan.docx", (string)entry["FileUrl"].Single()["FilesName"]);
            Assert.Equal("王校长", (string)Call("StudentServer", "GetServerPersonList", new { StudentID = student }).Single()["PersonName"]);
            // teacher-1 did not write this log and sees none; no class is listed for them either.
            Assert.Equal("0", (string)Call("StudentServer", "GetServerLog", new { StudentID = student, PageIndex = 1, PageNum = 10 }, "teacher-1")["TotalCount"]);
            Assert.Empty(Call("StudentServer", "GetClassPaList", new { }, "teacher-1"));
            // After the log, the principal's head count row reads 1.
            Assert.Equal(principal, (string)Call("PaServerTable", "GetHeadCount", new { }).Single(r => (int)r["HeadCount"] == 1)["PersonID"]);

            // Re-saved without IsImportant, the flag reads 0 again in the detail.
            Call("StudentServer", "SaveServerLog", new { SaveData = new { TID = log, StudentID = student, Title = "家访（补记）", Content = "进步明显" } });
            // Removing the image leaves the file in place.
            Call("StudentServer", "DeleteLogImg", new { ImgID = img });
            var detail = Call("StudentServer", "GetServerLogDetail", new { LogID = log }).Single();
            Assert.Equal("家访（补记）", (string)detail["Title"]);
            Assert.Equal("0", (string)detail["IsImportant"]);
            Assert.Empty(detail["ImgUrl"]);
            Assert.Single(detail["FileUrl"]);

            Call("StudentServer", "DeleteServerLogInfo", new { LogID = log });
            Assert.Empty(Call("StudentServer", "GetServerLog", new { StudentID = student, PageIndex = 1, PageNum = 10 })["Data"]);
        }

        [Fact]
        public void A_teacher_opens_changes_and_deletes_only_their_own_service_logs_as_the_log_list_shows_them()
        {
            string student = Students()[0];
            string log = (string)Call("StudentServer", "SaveServerLog", new { SaveData = new { StudentID = student, Title = "家访", Content = "进步明显" } });
            string img = Guid.NewGuid().ToString(), file = Guid.NewGuid().ToString();
            Api.Sql(string.Format("insert into TS51_01_StudentServerLog_Img(TID,SchoolID,IsDelete,LogID,ImgUrl) values('{0}','{1}',0,'{2}','a.png')", img, school, log));
            Api.Sql(string.Format("insert into TS51_02_StudentServerLog_Files(TID,SchoolID,IsDelete,LogID,FilesUrl) values('{0}','{1}',0,'{2}','plan.docx')", file, school, log));

            // Another teacher gets an empty detail for the principal's log.
            Assert.Empty(Call("StudentServer", "GetServerLogDetail", new { LogID = log }, "teacher-1"));
            // Each change by teacher-1 still answers 200, so the asserts below check that the log,
            // image, file and author are all unchanged.
            Assert.Equal(200, Code("SaveServerLog", new { SaveData = new { TID = log, StudentID = student, Title = "改写", Content = "x" } }));
            Assert.Equal(200, Code("DeleteLogImg", new { ImgID = img }));
            Assert.Equal(200, Code("DeleteLogFile", new { FileID = file }));
            Assert.Equal(200, Code("DeleteServerLogInfo", new { LogID = log }));
            var detail = Call("StudentServer", "GetServerLogDetail", new { LogID = log }).Single();
            Assert.Equal("家访", (string)detail["Title"]);
            Assert.Single(detail["ImgUrl"]);
            Assert.Single(detail["FileUrl"]);
            Assert.Equal(principal, Scalar("select PersonID from MS51_StudentServerLog where TID='" + log + "'"));

            // teacher-1 can create, rewrite, read and delete a log of their own.
            string own = (string)Call("StudentServer", "SaveServerLog", new { SaveData = new { StudentID = student, Title = "电话回访", Content = "已约下次" } }, "teacher-1");
            Call("StudentServer", "SaveServerLog", new { SaveData = new { TID = own, StudentID = student, Title = "电话回访（补记）", Content = "已约下次" } }, "teacher-1");
            Assert.Equal("电话回访（补记）", (string)Call("StudentServer", "GetServerLogDetail", new { LogID = own }, "teacher-1").Single()["Title"]);
            Call("StudentServer", "DeleteServerLogInfo", new { LogID = own }, "teacher-1");
            Assert.Equal("0", (string)Call("StudentServer", "GetServerLog", new { StudentID = student, PageIndex = 1, PageNum = 10 }, "teacher-1")["TotalCount"]);
        }

        /// <summary>
        /// 以 teacher-1 调用学生服务日志，返回应答码
        /// </summary>
        private int Code(string behavior, object parameters)
        {
            // Read straight from Api.Call because these answers are not 0 and Call would fail on
            // them.
            return (int)Api.Call("ModuleAPI", "Class.StudentServer", new { SchoolID = school, PersonID = "teacher-1", Behavior = behavior, Parameters = parameters })["ResultCode"];
        }

        [Fact]
        public void The_PA_dashboard_counts_classes_students_and_department_enrolment_and_remind_flags_are_set_and_cleared()
        {
            // Makes the principal the PA of the common class too, so the dashboard counts two
            // classes.
            Api.Sql(string.Format("update School_Class_Profile set ClassPA='{0}' where Class_ID={1}", principal, commonClass));
            int ending = AddClass("思维B班", "2026-12-20", principal);
            string[] students = Students();
            // A 3-lesson enrolment at 50 each, giving the 150 enrolment amount asserted below.
            Join(ending, students[0], 3);

            var pa = Call("PaServerTable", "GetClassByPa", new { }).Single();
            Assert.Equal(2, (int)pa["ClassNum"]);
            // The head count is 12 students; students[0] joining a second class adds no one.
            Assert.Equal(12, (int)Call("PaServerTable", "GetHeadCount", new { }).Single()["HeadCount"]);
            var dept = Call("PaServerTable", "GetSchoolAchieve", new { BeginDate = "", EndDate = "" }).Single();
            Assert.Equal("校长", (string)dept["OrgName"]);
            // Enrolments are counted, not students: 12 in the common class plus the new one make
            // 13, while the amount equals the 150 of the new enrolment alone.
            Assert.Equal(13, (int)dept["EnrolNum"]);
            Assert.Equal(150m, (decimal)dept["EnrolAmount"]);
            // A begin date after all enrolments leaves no department row.
            Assert.Empty(Call("PaServerTable", "GetSchoolAchieve", new { BeginDate = "2099-01-01", EndDate = "" }));
            Assert.Equal("11", (string)Call("PaServerTable", "GetAddInfo", new { PageIndex = 1, PageNum = 5 })["totalCount"]);

            // The one record up for renewal is the 3-lesson enrolment, with 3 lessons left.
            var due = Call("PaServerTable", "GetContinueInfo", new { PageIndex = 1, PageNum = 10 })["dtResult"].Single();
            Assert.Equal(3, (int)due["SurplusNum"]);
            string record = (string)due["TID"];
            Call("PaServerTable", "AddRemind", new { SaveData = new { RemindType = "continue", TID = record } });
            // Adding the same reminder twice still reads as flag 1.
            Call("PaServerTable", "AddRemind", new { SaveData = new { RemindType = "continue", TID = record } });
            Assert.Equal(1, (int)Call("PaServerTable", "GetContinueInfo", new { PageIndex = 1, PageNum = 10 })["dtResult"].Single()["IsRemindContinue"]);
            Call("PaServerTable", "DeleteRemind", new { SaveData = new { RemindType = "unknown", TID = record } });
            // The flag is checked only after both deletes; the second passes the record TID
            // followed by a further comma-separated entry containing a quote, and the flag is
            // expected to be 0.
            Call("PaServerTable", "DeleteRemind", new { SaveData = new { RemindType = "continue", TID = record + ",x'y" } });
            Assert.Equal(0, (int)Call("PaServerTable", "GetContinueInfo", new { PageIndex = 1, PageNum = 10 })["dtResult"].Single()["IsRemindContinue"]);

            // A missed lesson (IsAttend 0) in the ending class, which GetNamingInfo then lists.
            Api.Sql(string.Format("insert into School_Class_Naming(TID,SchoolID,Class_ID,StudentID,NamingDate,IsAttend,IsDelete) values('{0}','{1}',{2},'{3}','2026-10-01',0,0)", Guid.NewGuid(), school, ending, students[0]));
            Assert.Equal("思维B班", (string)Call("PaServerTable", "GetNamingInfo", new { PageIndex = 1, PageNum = 10 })["dtResult"].Single()["ClassName"]);
        }

        [Fact]
        public void The_student_list_shows_the_account_balance_and_the_membership_pay_dates()
        {
            string student = Students()[0];
            // These Api.Call overloads act as person-1; 500 paid in and 100 cashed out leave the
            // 400 balance asserted below.
            Api.Call("ModuleAPI", "StudentOrder.OrderManage", school, "AddCaptialInfo", new { SaveData = new { OrderType = "充值", TotalAmount = 500m, Balance = 0m, payinfo = new object[0], student = new { StudentID = student } } });
            Api.Call("ModuleAPI", "StudentOrder.OrderManage", school, "CashCaptial", new { StudentID = student, TotalAmount = 100m });
            EmployeeTests.Recharge(school, 100m);
            Api.Call("ModuleAPI", "Employee.OrgManage", school, "ActivateStudent", new { ListPersonID = student });

            var row = Call("StudentManage", "GetStuList", new { PageIndex = 1, PageNum = 20 })["data"].Single(r => (string)r["StudentID"] == student);
            Assert.Equal(400m, (decimal)row["AcAmount"]);
            // Activation sets the next pay date twelve months from today and marks the student as
            // renewed.
            Assert.Equal(DateTime.Today.AddMonths(12), (DateTime)row["NextPayDate"]);
            Assert.Equal("是", (string)row["IsRenewName"]);
        }

        [Fact]
        public void A_students_age_counts_the_years_up_to_their_last_birthday()
        {
            string student = Students()[0];
            // Born eight years ago tomorrow, the student has not reached the eighth birthday, so
            // Age is 7; a birthday exactly eight years ago then gives 8.
            Api.Sql(string.Format("update Fenvobex_Student set Birthday='{0:yyyy-MM-dd}' where StudentID='{1}'", DateTime.Today.AddYears(-8).AddDays(1), student));
            Assert.Equal(7, (int)Call("StudentManage", "GetStudentInfo", new { StudentID = student, PageIndex = 1, PageNum = 10 })["data"].Single()["Age"]);
            Api.Sql(string.Format("update Fenvobex_Student set Birthday='{0:yyyy-MM-dd}' where StudentID='{1}'", DateTime.Today.AddYears(-8), student));
            Assert.Equal(8, (int)Call("StudentManage", "GetStudentInfo", new { StudentID = student, PageIndex = 1, PageNum = 10 })["data"].Single()["Age"]);
        }

        [Fact]
        public void The_renewal_pool_holds_classes_ending_soon_students_are_read_and_deleted_and_the_exports_hold_the_listed_rows()
        {
            string[] students = Students();
            // ending, led by teacher-1, ends inside the window queried below; running ends after
            // it.
            int ending = AddClass("思维B班", "2026-12-20", "teacher-1");
            int running = AddClass("英语A班", "2027-06-30");
            Join(ending, students[0], 10);
            Join(running, students[1], 10);
            // Two roll calls in ending for students[0]: one attended, one missed.
            Api.Sql(string.Format("insert into School_Class_Naming(TID,SchoolID,Class_ID,StudentID,NamingDate,IsAttend,IsDelete) values('{0}','{1}',{2},'{3}','2026-10-01',1,0),('{4}','{1}',{2},'{3}','2026-10-08',0,0)",
                Guid.NewGuid(), school, ending, students[0], Guid.NewGuid()));

            var pool = Call("StudentManage", "GetStudentForOverClass", new { BeginDate = "2026-12-01", EndDate = "2026-12-31", PageIndex = 1, PageNum = 10 });
            var row = pool["data"].Single();
            Assert.Equal("思维B班", (string)row["ClassName"]);
            // 10 lessons bought minus 2 roll calls leaves 8, and 1 attended out of 2 gives 50.
            Assert.Equal(8, (int)row["SurplusNum"]);
            Assert.Equal(50, (int)row["AttendRate"]);
            // With endClassNum 10 and no dates, the two joined enrolments, with 8 and 10 lessons
            // left, are expected.
            Assert.Equal("2", (string)Call("StudentManage", "GetStudentForOverClass", new { endClassNum = 10, PageIndex = 1, PageNum = 10 })["totalCount"]);
            // teacher-1 sees only the class they lead, and in the student list only its student.
            Assert.Equal("1", (string)Call("StudentManage", "GetStudentForOverClass", new { PageIndex = 1, PageNum = 10 }, "teacher-1")["totalCount"]);
            Assert.Equal(students[0], (string)Call("StudentManage", "GetStudentList", new { PageIndex = 1, PageNum = 10 }, "teacher-1")["data"].Single()["StudentID"]);

            var info = Call("StudentManage", "GetStudentInfo", new { StudentID = students[0], PageIndex = 1, PageNum = 10 })["data"].Single();
            // Guardian data comes from the students seeded by the registration.
            Assert.Equal("妈妈", (string)info["Gardian_Name"]);
            // students[0] is in the common class and in ending.
            Assert.Equal(2, Call("StudentManage", "GetStudentClass", new { StudentID = students[0] })["data"].Count());
            var study = Call("StudentManage", "GetStudentStudyInfo", new { StudentID = students[0] });
            Assert.Equal(500m, (decimal)study["Student"].Single()["ClassAmount"]);
            Assert.Equal(2, study["Class"].Count());
            var attend = Call("StudentManage", "GetStudentBaseAttendInfo", new { StudentID = students[0], ClassID = ending.ToString() });
            Assert.Equal(2, attend["Attend"].Count());

            var all = Call("StudentManage", "GetStuList", new { PageIndex = 1, PageNum = 5, OrderBy = "t.UserName" });
            // The school holds 15 students, and the head row agrees.
            Assert.Equal("15", (string)all["totalCount"]);
            Assert.Equal(15, (int)all["Head"].Single()["StudentNum"]);
            // The header plus the single pool row.
            Assert.Equal(2, RowCount((string)Call("StudentManage", "ExportStudentForOverClass", new { BeginDate = "2026-12-01", EndDate = "2026-12-31" })));
            Assert.Equal("1", (string)Call("StudentManage", "GetStudentForOverClass", new { Common = "思维", PageIndex = 1, PageNum = 10 })["totalCount"]);
            Assert.Equal(2, RowCount((string)Call("StudentManage", "ExportStudentForOverClass", new { Common = "思维" })));
            string byClass = (string)Call("StudentManage", "ExportStudentByClassID", new { ClassID = commonClass.ToString() });
            // The header plus the 12 students of the common class; neither the header nor the
            // first data row carries a password.
            Assert.Equal(13, RowCount(byClass));
            Assert.DoesNotContain("密码", Cells(byClass, 0));
            Assert.DoesNotContain(Scalar("select min(Password) from Fenvobex_Student where ClientId='{0}'"), Cells(byClass, 1));

            Call("StudentManage", "DeleteStuInfo", new { StudentID = students[0] });
            // Deleting one student leaves 14 and drops them from the renewal pool; ExportStuInfo's
            // 15 rows are the header plus those 14.
            Assert.Equal("14", (string)Call("StudentManage", "GetStuList", new { PageIndex = 1, PageNum = 5 })["totalCount"]);
            Assert.DoesNotContain(Call("StudentManage", "GetStudentForOverClass", new { BeginDate = "2026-12-01", PageIndex = 1, PageNum = 10 })["data"], r => (string)r["StudentID"] == students[0]);
            Assert.Equal(15, RowCount((string)Call("StudentManage", "ExportStuInfo", new { })));
        }
    }
}
