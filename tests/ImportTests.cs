/*
 * Drives the ETCL import handler in-process and checks what it does with student workbooks. Each
 * request is built as a raw body, run through ETCLEntryHandler on a fresh HttpContext, and its
 * JSON reply is parsed. The tests download the student template with DownloadTemplate and fill
 * rows into its 学生 sheet. They then post it as multipart form data to ProcessETCL and check the
 * reply codes, the annotated workbook written under ImportTemp, and the student count from the
 * student management API. The static constructor runs before any request and copies the ETCL XML
 * configuration the handler reads into the output directory.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using DALMERO.ApplicationService.ETCL;
using Newtonsoft.Json.Linq;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;

namespace DALMERO.Tests
{
    /// <summary>
    /// Excel 导入 ETCL/ETCLEntryHandler.ashx：下载学生模板，填写后上传导入；有错时答 201 并给出标注后的工作簿
    /// </summary>
    public class ImportTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test imports into its own fresh
        /// school ID and its student counts are not shared.
        /// </summary>
        private readonly string school = Guid.NewGuid().ToString();

        /// <summary>
        /// The handler's working folder: templates are read back from its Model subfolder and
        /// annotated imports from its Import subfolder. The trailing slash lets callers append
        /// those names by plain concatenation.
        /// </summary>
        private static readonly string Folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WebSiteFiles", "schoolsite", "ImportTemp") + "/";

        static ImportTests()
        {
            Api.Scalar("select 1");
            // 处理类以 Request.MapPath("~") 找 ETCL 目录：未寄宿时告诉 Mono 的 System.Web 应用程序的虚拟路径与物理路径
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
            // The *.xml files under web/ETCL, four levels above the output directory, are copied
            // into an ETCL folder beside the test binaries. Overwrite is on, so a rerun picks up
            // edited configuration.
            string target = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ETCL");
            Directory.CreateDirectory(target);
            foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "web", "ETCL"), "*.xml"))
            {
                File.Copy(file, Path.Combine(target, Path.GetFileName(file)), true);
            }
        }

        private static JObject Send(string action, byte[] body, string contentType)
        {
            // The action travels in the query string and the body and content type are passed as
            // given. Setting HttpContext.Current for the call and clearing it afterwards keeps one
            // request's context from leaking into the next.
            var worker = new WxManageHandlerTests.WorkerRequest("action=" + action, body, contentType);
            var context = new HttpContext(worker);
            HttpContext.Current = context;
            new ETCLEntryHandler().ProcessRequest(context);
            // Flushing pushes the buffered response into worker.Output before it is read. The
            // reply must be UTF-8 JSON, or JObject.Parse throws and fails the test.
            context.Response.Flush();
            HttpContext.Current = null;
            return JObject.Parse(Encoding.UTF8.GetString(worker.Output.ToArray()));
        }

        /// <summary>
        /// 上传工作簿（表单字段 SchoolID、PersonID，文件 fileExcel）
        /// </summary>
        private JObject Import(IWorkbook book, string schoolID = null, string fileName = "students.xlsx")
        {
            // A random boundary is used so it is unlikely to appear inside the workbook bytes.
            string boundary = "----b" + Guid.NewGuid().ToString("N");
            var body = new MemoryStream();
            Action<string> text = s => { byte[] b = Encoding.UTF8.GetBytes(s); body.Write(b, 0, b.Length); };
            // A null schoolID falls back to the test's school, but an empty string is sent as is;
            // that is how the 202 case is produced.
            foreach (var field in new[] { new[] { "SchoolID", schoolID ?? school }, new[] { "PersonID", "p1" } })
            {
                text("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + field[0] + "\"\r\n\r\n" + field[1] + "\r\n");
            }
            // The file part's filename carries the extension the handler checks, so a .csv name is
            // refused even though the bytes are a real xlsx workbook.
            text("--" + boundary + "\r\nContent-Disposition: form-data; name=\"fileExcel\"; filename=\"" + fileName + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
            var file = new MemoryStream();
            // The workbook is serialised to memory and copied raw into the body, followed by the
            // closing boundary with its trailing dashes.
            book.Write(file);
            byte[] data = file.ToArray();
            body.Write(data, 0, data.Length);
            text("\r\n--" + boundary + "--\r\n");
            return Send("ProcessETCL", body.ToArray(), "multipart/form-data; boundary=" + boundary);
        }

        /// <summary>
        /// 下载学生模板，按行填入（每行：姓名、性别、出生日期、家长姓名、家长电话）
        /// </summary>
        private static IWorkbook Template(params string[][] rows)
        {
            var answer = Send("DownloadTemplate", Encoding.UTF8.GetBytes("{\"name\":\"Student\"}"), "application/json");
            Assert.Equal("200", (string)answer["code"]);
            IWorkbook book;
            // Only the last segment of the returned path is used, as a file name under Model.
            using (var stream = File.OpenRead(Folder + "Model/" + ((string)answer["path"]).Split('/').Last()))
            {
                book = new XSSFWorkbook(stream);
            }
            ISheet sheet = book.GetSheet("学生");
            for (int r = 0; r < rows.Length; r++)
            {
                // Data starts at row index 1 because row 0 holds the headers. Every cell, dates
                // included, is written as a string.
                IRow row = sheet.CreateRow(r + 1);
                for (int c = 0; c < rows[r].Length; c++)
                {
                    row.CreateCell(c).SetCellValue(rows[r][c]);
                }
            }
            return book;
        }

        private static string Phone()
        {
            // Builds an 11-digit number as "13" plus the tick count modulo 1000000000 padded to 9
            // digits; ticks ending in 123456789 give 13123456789. Tests swap the last digit to get
            // several distinct numbers in one test.
            return "13" + (DateTime.Now.Ticks % 1000000000).ToString("D9");
        }

        private int Students()
        {
            var answer = Api.Call("ModuleAPI", "Class.StudentManage", school, "GetStuList", new { PageIndex = 1, PageNum = 10 });
            return int.Parse((string)answer["Data"]["Datas"]["totalCount"]);
        }

        [Fact]
        public void A_filled_template_imports_its_students_who_then_list_in_student_management()
        {
            // A blank template has the data sheet first and the rules sheet second, with the
            // parent phone header in column 4.
            IWorkbook blank = Template();
            Assert.Equal(new[] { "学生", "导入规则" }, new[] { blank.GetSheetAt(0).SheetName, blank.GetSheetAt(1).SheetName });
            Assert.Equal("家长电话", blank.GetSheetAt(0).GetRow(0).GetCell(4).StringCellValue);

            string phone = Phone();
            // All three rows are accepted, including a blank birth date and parent name and a
            // blank sex.
            var answer = Import(Template(new[] { "王一", "男", "2015-05-01", "王父", phone.Substring(0, 10) + "1" },
                new[] { "王二", "女", "", "", phone.Substring(0, 10) + "2" }, new[] { "王三", "", "", "", phone.Substring(0, 10) + "3" }));
            Assert.True("200" == (string)answer["code"], answer.ToString());
            Assert.Equal(3, (int)answer["results"][0]["count"]);
            Assert.Equal(3, Students());
            // The Chinese sex value is stored as "female".
            Assert.Equal("female", Convert.ToString(Api.Scalar("select Sex from Fenvobex_Student where StudentName='王二' and ClientId='" + school + "'")));
        }

        [Fact]
        public void A_bad_row_loads_nothing_and_answers_201_with_the_annotated_workbook_and_unknown_sheets_and_schools_are_refused()
        {
            string phone = Phone();
            // This first import puts the phone on record, so the third row below, which reuses it,
            // fails as an existing student account.
            Import(Template(new[] { "李一", "", "", "", phone }));
            // The batch has one valid row, one row with no name, and one row with a bad sex and a
            // reused phone. A single bad row makes the whole batch load nothing: the count is 0
            // and the school keeps its 1 student.
            var answer = Import(Template(new[] { "李二", "", "", "", phone.Substring(0, 10) + "8" }, new[] { "", "男", "", "", phone.Substring(0, 10) + "9" },
                new[] { "李三", "不详", "", "", phone }));
            Assert.Equal("201", (string)answer["code"]);
            Assert.Equal(0, (int)answer["results"][0]["count"]);
            Assert.True((bool)answer["results"][0]["IsExistsData"]);
            Assert.Equal(1, Students());
            ISheet marked;
            using (var stream = File.OpenRead(Folder + "Import/" + ((string)answer["dbPath"]).Split('/').Last()))
            {
                marked = new XSSFWorkbook(stream).GetSheet("学生");
            }
            // The annotated sheet gets a result column at index 5. A valid row gets no cell there,
            // and a row with several faults has them all in one cell.
            Assert.Equal("导入结果", marked.GetRow(0).GetCell(5).StringCellValue);
            Assert.Null(marked.GetRow(1).GetCell(5));
            Assert.Equal("学生姓名不能为空", marked.GetRow(2).GetCell(5).StringCellValue);
            Assert.Contains("性别格式不正确", marked.GetRow(3).GetCell(5).StringCellValue);
            Assert.Contains("家长电话已是学生账号", marked.GetRow(3).GetCell(5).StringCellValue);

            // An extra sheet that the configuration does not name makes that sheet's result fail
            // and turns the reply into 201.
            IWorkbook other = Template();
            other.CreateSheet("老师");
            answer = Import(other);
            Assert.Equal("201", (string)answer["code"]);
            Assert.Equal("系统EXCEL配置模板中不包含 老师", (string)answer["results"].Single(r => !(bool)r["success"])["msg"]);
            // An empty school ID answers 202. An empty template name on download answers 201.
            Assert.Equal("202", (string)Import(Template(), "")["code"]);
            Assert.Equal("201", (string)Send("DownloadTemplate", Encoding.UTF8.GetBytes("{\"name\":\"\"}"), "application/json")["code"]);
        }

        [Fact]
        public void Only_an_Excel_workbook_is_taken_and_the_second_import_entry_needs_a_school_and_a_person()
        {
            // A non-Excel file name is refused with 202 and loads no student.
            var answer = Import(Template(new[] { "赵一", "", "", "", Phone() }), null, "students.csv");
            Assert.Equal(new[] { "202", "请上传 Excel 文件（.xls、.xlsx）." }, new[] { (string)answer["code"], (string)answer["error"] });
            Assert.Equal(0, Students());

            // ProcessETCL1 with an empty body is refused for the missing school ID first.
            answer = Send("ProcessETCL1", new byte[0], "application/x-www-form-urlencoded");
            Assert.Equal(new[] { "202", "学校ID不能为空." }, new[] { (string)answer["code"], (string)answer["error"] });
        }
    }
}
