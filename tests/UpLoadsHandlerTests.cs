/*
 * Runs UpLoadsHandler in-process. Upload builds a multipart body by hand and Json a JSON body;
 * both pass it to Send, which wraps it with the action query in a worker request, lets the handler
 * write its response and returns the text. Tests then read the saved files back through Local,
 * which maps a returned relative or absolute URL to a path under the configured file root, and
 * query the database for the rows the handler writes. Actions that reach WeChat use the server
 * that StudentOrderTests starts, and WeChatMedia first uploads media there so the handler has
 * something to fetch.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;
using System.Web;
using DALMERO.ApplicationService;
using DALMERO.ApplicationService.Base;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DALMERO.Tests
{
    /// <summary>
    /// 上传处理程序 UpLoadsHandler.ashx（微信服务器为在本进程启动的替代品 stubs/WeChatApi）
    /// </summary>
    public class UpLoadsHandlerTests
    {
        /// <summary>
        /// 1×1 的 PNG 图片
        /// </summary>
        private static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

        /// <summary>
        /// A new Guid per test instance, used as the school id in requests and in SQL checks.
        /// </summary>
        private readonly string school = Guid.NewGuid().ToString();

        /// <summary>
        /// Runs the static initialisers of Api and StudentOrderTests before any test here. The
        /// latter starts the WeChat server held in StudentOrderTests.WeChat, so uploads that call
        /// WeChat work even when this class runs alone.
        /// </summary>
        static UpLoadsHandlerTests()
        {
            RuntimeHelpers.RunClassConstructor(typeof(Api).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(StudentOrderTests).TypeHandle);
        }

        #region 调用
        /// <summary>
        /// 以 multipart 表单调用：fields 为表单字段，files 为（字段, 文件名, 内容）
        /// </summary>
        private static JObject Upload(string action, object fields, params Tuple<string, string, byte[]>[] files)
        {
            // A fresh boundary for each request. The body is encoded as UTF-8, so field values and
            // file names outside ASCII are kept.
            string boundary = "----b" + Guid.NewGuid().ToString("N");
            var body = new MemoryStream();
            Action<string> write = text => { byte[] b = Encoding.UTF8.GetBytes(text); body.Write(b, 0, b.Length); };
            // Each public property of the anonymous fields object becomes one form field, named
            // after the property and holding its ToString value.
            foreach (var p in fields.GetType().GetProperties())
            {
                write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + p.Name + "\"\r\n\r\n" + p.GetValue(fields) + "\r\n");
            }
            foreach (var f in files)
            {
                // The file part carries the field name and the file name as given, which may
                // include a folder such as "docs/plan.docx". The raw bytes follow, then CRLF
                // before the next boundary.
                write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Item1 + "\"; filename=\"" + f.Item2 + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
                body.Write(f.Item3, 0, f.Item3.Length);
                write("\r\n");
            }
            // The closing boundary ends with "--"; without it the body would not be a complete
            // multipart message.
            write("--" + boundary + "--\r\n");
            return JObject.Parse(Send(action, body.ToArray(), "multipart/form-data; boundary=" + boundary));
        }

        private static JObject Json(string action, object body)
        {
            return JObject.Parse(Send(action, Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body)), "application/json"));
        }

        private static string Send(string action, byte[] body, string contentType)
        {
            // The action goes in the query string; the WorkerRequest from WxManageHandlerTests
            // takes the body and content type and collects the response in Output.
            var worker = new WxManageHandlerTests.WorkerRequest("action=" + action, body, contentType);
            var context = new HttpContext(worker);
            new UpLoadsHandler().ProcessRequest(context);
            // Flush pushes the buffered response into the worker before Output is read; an action
            // that writes nothing yields an empty string.
            context.Response.Flush();
            return Encoding.UTF8.GetString(worker.Output.ToArray());
        }

        /// <summary>
        /// Because this helper is named File, it hides System.IO.File inside the class, which is
        /// why file reads below spell out System.IO.File.
        /// </summary>
        private static Tuple<string, string, byte[]> File(string field, string name, byte[] data)
        {
            return Tuple.Create(field, name, data);
        }

        /// <summary>
        /// 上传到微信服务器替代品的临时素材，返回 media_id
        /// </summary>
        private static string WeChatMedia(byte[] data, out string token)
        {
            // Gets an access token from the WeChat server at WeixinConfig.ApiUrl, then uploads
            // data as the media part of a voice upload. The token is handed back so callers can
            // build a media/get URL.
            using (var client = new WebClient())
            {
                token = (string)JObject.Parse(client.DownloadString(WeixinConfig.ApiUrl + "cgi-bin/token?grant_type=client_credential&appid=a&secret=s"))["access_token"];
                string boundary = "b" + Guid.NewGuid().ToString("N");
                client.Headers[HttpRequestHeader.ContentType] = "multipart/form-data; boundary=" + boundary;
                // The multipart framing is ASCII, and the data bytes go in unchanged between the
                // opening part header and the closing boundary.
                byte[] body = Encoding.ASCII.GetBytes("--" + boundary + "\r\nContent-Disposition: form-data; name=\"media\"; filename=\"m\"\r\n\r\n")
                    .Concat(data).Concat(Encoding.ASCII.GetBytes("\r\n--" + boundary + "--\r\n")).ToArray();
                return (string)JObject.Parse(Encoding.UTF8.GetString(client.UploadData(WeixinConfig.ApiUrl + "cgi-bin/media/upload?type=voice&access_token=" + token, body)))["media_id"];
            }
        }

        /// <summary>
        /// 应答中的相对路径（\ 或 // 分隔）对应的文件
        /// </summary>
        private static string Local(string folder, string url)
        {
            // Keeps only the last segment of the URL, splitting on both \ and /. For example,
            // "..//SchoolUpLoadImages//logo-x.png" gives "logo-x.png", however the handler joins
            // its path. The folder is appended to UpLoadsConfig.FileRoot as given.
            return Path.Combine(UpLoadsConfig.FileRoot + folder, url.Split('\\', '/').Last());
        }
        #endregion

        [Fact]
        public void An_activity_package_gets_a_QR_code_of_its_link_and_a_new_upload_replaces_its_files()
        {
            string link = "http://www.school-site.example/Activity/index.html?act=" + school;
            // An empty TID asks for a new activity. The package has a zip part and a cover image,
            // and the answer returns the new TID together with the file, image and QR code URLs.
            var first = Upload("UpLoadActivityInfo", new { ContentUrl = link, TID = "" }, File("ZipFile", "act.zip", new byte[] { 80, 75, 5, 6 }), File("Img", "cover.png", Png));
            string tid = (string)first["TID"];
            string folder = "WebSiteResourcesFiles/Activity/" + tid;
            // The zip is saved in a folder named after the TID, and its relative URL uses
            // backslashes.
            Assert.StartsWith("WebSiteResourcesFiles\\Activity\\" + tid + "\\Zip", (string)first["FileUrl"]);
            Assert.Equal(Png, System.IO.File.ReadAllBytes(Local(folder, (string)first["ImgUrl"])));
            using (var qr = new Bitmap(Local(folder, (string)first["QRUrl"])))
            {
                // The QR image is decoded with ZXing and must hold the ContentUrl that was sent.
                Assert.Equal(link, new ZXing.BarcodeReader().Decode(qr).Text);
            }

            // Uploading again with the same TID keeps the id. The folder then holds exactly 3
            // files and the first zip is gone, so the earlier files were replaced rather than kept
            // beside the new ones.
            var second = Upload("UpLoadActivityInfo", new { ContentUrl = link, TID = tid }, File("ZipFile", "act2.zip", new byte[] { 80, 75 }), File("Img", "cover.jpg", Png));
            Assert.Equal(tid, (string)second["TID"]);
            Assert.Equal(3, Directory.GetFiles(UpLoadsConfig.FileRoot + folder).Length);
            Assert.False(System.IO.File.Exists(Local(folder, (string)first["FileUrl"])));
        }

        [Fact]
        public void Each_upload_is_saved_under_the_file_root_and_service_log_files_are_recorded()
        {
            // Question bank folders carry this year-and-month suffix in the expected URLs and
            // folders below.
            string month = DateTime.Now.ToString("yyyyMM");
            // Each entry pairs an action and form field with the prefix its returned URL must
            // start with and the folder, relative to the file root, where the file must land. Some
            // prefixes are relative with backslashes, some start with .. and some are absolute.
            var uploads = new[]
            {
                new { Action = "UpLoadCommunityImg", Field = "Img", Name = "a.png", Url = "WebSiteResourcesFiles\\Community\\Img\\Img", Folder = "WebSiteResourcesFiles/Community/Img" },
                new { Action = "UpLoadNevesTestingImg", Field = "Img", Name = "n.jpg", Url = "WebSiteResourcesFiles\\NevesTesting\\Img\\Img", Folder = "WebSiteResourcesFiles/NevesTesting/Img" },
                new { Action = "UpLoadQsBankFile", Field = "File", Name = "tone.CDA", Url = "WebSiteResourcesFiles\\QuestionBank\\Audio" + month + "\\tone-", Folder = "WebSiteResourcesFiles/QuestionBank/Audio" + month },
                new { Action = "UpLoadQsBankFile", Field = "File", Name = "map.WMF", Url = "WebSiteResourcesFiles\\QuestionBank\\Img" + month + "\\map-", Folder = "WebSiteResourcesFiles/QuestionBank/Img" + month },
                new { Action = "UpLoadQsBankFile", Field = "File", Name = "notes.docx", Url = "WebSiteResourcesFiles\\QuestionBank\\File" + month + "\\notes-", Folder = "WebSiteResourcesFiles/QuestionBank/File" + month },
                new { Action = "UpLoadQsEdition", Field = "File", Name = "pep.png", Url = "http://www.school-site.example/WebSiteResourcesFiles//QuestionBank//Edition//pep-", Folder = "WebSiteResourcesFiles/QuestionBank/Edition" },
                new { Action = "UpLoadMicSchool", Field = "File", Name = "logo.PNG", Url = "..//SchoolUpLoadImages//logo-", Folder = "Admin/SchoolUpLoadImages" },
                new { Action = "UpLoadMicTeacher", Field = "File", Name = "t.png", Url = "..//TeacherUpLoadImages//t-", Folder = "Admin/TeacherUpLoadImages" },
                new { Action = "UpLoadMicCourse", Field = "File", Name = "c.png", Url = "..//MicCourseUploadImages//c-", Folder = "Admin/MicCourseUploadImages" },
                new { Action = "UpLoadMicStudent", Field = "File", Name = "s.png", Url = "..//StudentStyleUpLoadImages//s-", Folder = "Admin/StudentStyleUpLoadImages" },
                new { Action = "UpLoadEmployee", Field = "File", Name = "e.png", Url = "http://www.school-site.example/WebSiteResourcesFiles//EmployeeImgs//e-", Folder = "WebSiteResourcesFiles/EmployeeImgs" },
                new { Action = "UpLoadUnFormalStudentImg", Field = "Img", Name = "me.png", Url = "../StudentUpLoadImages//C9001//Img//Img", Folder = "Admin/StudentUpLoadImages/C9001/Img" },
                new { Action = "UpLoadCwFiles", Field = "File", Name = "Lesson.MP4", Url = "http://www.school-site.example/WebSiteResourcesFiles//C9001//LMS//video//video-", Folder = "WebSiteResourcesFiles/C9001/LMS/video" }
            };
            foreach (var u in uploads)
            {
                // Every upload sends SchoolCode C9001 and FileType video; the C9001 folders and
                // the video folder of UpLoadCwFiles come from these. The three UpLoadQsBankFile
                // entries show the folder is chosen by extension, in any letter case.
                var answer = Upload(u.Action, new { SchoolCode = "C9001", FileType = "video" }, File(u.Field, u.Name, Png));
                string url = (string)answer["FileUrl"];
                Assert.True(url.StartsWith(u.Url), u.Action + ": " + url);
                Assert.Equal(Png, System.IO.File.ReadAllBytes(Local(u.Folder, url)));
            }
            // Without SchoolCode the URL carries C0064, and without FileType the file goes to the
            // files folder, named "files-" plus 17 digits. FileName echoes the name as sent, space
            // included.
            var ppt = Upload("UpLoadCwFiles", new { }, File("File", "Unit 1.pptx", Png));
            Assert.Matches("^http://www.school-site.example/WebSiteResourcesFiles//C0064//LMS//files//files-[0-9]{17}\\.pptx$", (string)ppt["FileUrl"]);
            Assert.Equal("Unit 1.pptx", (string)ppt["FileName"]);
            // With FileType ppt, the file is stored in a ppt folder under a 36-character Guid
            // name.
            Assert.Matches("//ppt//[0-9a-f-]{36}\\.pptx$", (string)Upload("UpLoadCwFiles", new { FileType = "ppt" }, File("File", "Unit 1.pptx", Png))["FileUrl"]);

            string log = Guid.NewGuid().ToString();
            // Each entry is table:action:form field:URL column:extension, split on ':'.
            foreach (var table in new[] { "TS38_01_SchoolServerLog_Img:UpLoadServerLogImg:Img:ImgUrl:png", "TS38_02_SchoolServerLog_Files:UpLoadServerLogFile:File:FilesUrl:docx",
                "TS51_01_StudentServerLog_Img:UpLoadStudentServerLogImg:Img:ImgUrl:png", "TS51_02_StudentServerLog_Files:UpLoadStudentServerLogFile:File:FilesUrl:docx" }.Select(t => t.Split(':')))
            {
                // The file name contains an apostrophe. The log row must still be found by the
                // returned PKID, the log, school and creator ids and IsDelete 0, with its URL
                // column equal to the returned FileUrl.
                var answer = Upload(table[1], new { SchoolID = school, PersonID = "p-1", LogID = log }, File(table[2], "plan's." + table[4], Png));
                Assert.Equal((string)answer["FileUrl"], (string)Api.Scalar(string.Format("select {0} from {1} where TID='{2}' and LogID='{3}' and SchoolID='{4}' and CreatePersonID='p-1' and IsDelete=0", table[3], table[0], answer["PKID"], log, school)));
            }

            // An unknown action writes nothing.
            Assert.Equal("", Send("UpLoadNothing", new byte[0], "application/json"));
        }

        [Fact]
        public void An_upload_takes_only_the_file_types_of_its_action_and_only_the_name_of_a_file_sent_with_its_folder()
        {
            // Each entry is action:form field, and each action is sent a file type it must refuse.
            foreach (var u in new[] { "UpLoadCommunityImg:Img", "UpLoadServerLogImg:Img", "UpLoadUnFormalStudentImg:Img", "UpLoadMicSchool:File", "UpLoadEmployee:File", "UpLoadCwFiles:File" }.Select(a => a.Split(':')))
            {
                // UpLoadCwFiles is sent an .exe and the others a .txt. The refusal comes back as
                // Error "1" with a fixed message, not as a failed request.
                var refused = Upload(u[0], new { SchoolCode = "C9001" }, File(u[1], u[0] == "UpLoadCwFiles" ? "setup.exe" : "notes.txt", Png));
                Assert.Equal(new[] { "1", "不支持的文件类型" }, new[] { (string)refused["Error"], (string)refused["Message"] });
            }
            // One bad part is enough: a valid zip with a .txt cover still gets the whole activity
            // upload refused.
            Assert.Equal("1", (string)Upload("UpLoadActivityInfo", new { ContentUrl = "http://www.school-site.example/a", TID = "" }, File("ZipFile", "act.zip", Png), File("Img", "cover.txt", Png))["Error"]);

            // The name sent includes a folder. Only "plan" is kept, followed by 17 digits and the
            // extension, and the file must actually be in the server-log folder.
            string file = (string)Upload("UpLoadServerLogFile", new { SchoolID = school, PersonID = "p-1", LogID = "l-1" }, File("File", "docs/plan.docx", Png))["FileUrl"];
            Assert.Matches("^WebSiteResourcesFiles\\\\SchoolServerLog\\\\File\\\\plan[0-9]{17}\\.docx$", file);
            Assert.Equal(Png, System.IO.File.ReadAllBytes(Local("WebSiteResourcesFiles/SchoolServerLog/File", file)));
            // The same holds for a school image, whose saved name keeps the stem followed by a
            // hyphen.
            string logo = (string)Upload("UpLoadMicSchool", new { }, File("File", "photos/logo.png", Png))["FileUrl"];
            Assert.StartsWith("..//SchoolUpLoadImages//logo-", logo);
            Assert.Equal(Png, System.IO.File.ReadAllBytes(Local("Admin/SchoolUpLoadImages", logo)));
        }

        [Fact]
        public void Community_audio_is_fetched_from_WeChat_and_converted_to_MP3()
        {
            // AMR-NB：文件头与 25 个 12.2 kbit/s 的帧
            byte[] amr = Encoding.ASCII.GetBytes("#!AMR\n").Concat(Enumerable.Range(0, 25).SelectMany(i => new byte[] { 0x3C }.Concat(new byte[31]))).ToArray();
            string token;
            // The voice is first placed on the WeChat server. The handler fetches it by voiceId
            // and must save an MP3 under a Guid name.
            string url = (string)Upload("UpLoadCommunityAudio", new { voiceId = WeChatMedia(amr, out token) })["Url"];
            Assert.Matches("^WebSiteResourcesFiles\\\\Community\\\\Audio\\\\[0-9a-f-]{36}\\.mp3$", url);
            byte[] mp3 = System.IO.File.ReadAllBytes(Local("WebSiteResourcesFiles/Community/Audio", url));
            // Only the ID3 tag at the start is checked to show the saved file is an MP3.
            Assert.Equal("ID3", Encoding.ASCII.GetString(mp3, 0, 3));

            // An id the WeChat server does not know surfaces as a WebException thrown out of the
            // handler, not as an error answer.
            Assert.ThrowsAny<WebException>(() => Upload("UpLoadCommunityAudio", new { voiceId = "no-such-media" }));
        }

        [Fact]
        public void A_trial_sign_up_is_stored_once_per_phone_and_comes_back_for_its_class()
        {
            // Drops the first ten digits of the tick count, so each run gets its own phone number.
            string phone = "139" + DateTime.Now.Ticks.ToString().Substring(10);
            // Random class ids; classB + 1 is used at the end as a class with no sign-ups.
            int classA = new Random().Next(100000, 900000), classB = classA + 1;
            string token;
            string media = WeChatMedia(Png, out token);
            // 微信头像（地址含 qlogo）：此处由替代品的临时素材给出
            string avatar = WeixinConfig.ApiUrl + "cgi-bin/media/get?host=thirdwx.qlogo.cn&access_token=" + token + "&media_id=" + media;
            // The avatar is fetched through the WeChat server and saved as the student's photo;
            // Error "0" means the sign-up was accepted.
            Assert.Equal("0", (string)Json("SaveUnFormalStudentInfo", new { SchoolID = school, SchoolCode = "C9002", ClassID = classA, StudentName = "小明", PhoneNo = phone, Sex = "男", ImgUrl = avatar })["Error"]);

            var student = Json("GetUnFormalDetail", new { ClassID = classA })["Data"].Single();
            // Sex is sent as "男" and read back as "male".
            Assert.Equal(new[] { "小明", "male" }, new[] { (string)student["StudentName"], (string)student["Sex"] });
            string photo = (string)student["Photo_Url"];
            Assert.StartsWith("../StudentUpLoadImages//C9002//Img//", photo);
            // The photo is stored in the school code's image folder; only its first byte is
            // compared, to show an image was saved.
            Assert.Equal(0x89, System.IO.File.ReadAllBytes(Local("Admin/StudentUpLoadImages/C9002/Img", photo))[0]);
            // The guardian name is the student name with "家长" appended.
            Assert.Equal("小明家长", (string)Api.Scalar("select Gardian_Name from Fenvobex_Student where UserName='" + phone + "' and IsFormal=0 and ClientId='" + school + "'"));

            // The same phone signs up twice for a second class with a new name, a new sex and a
            // relative image URL, which is kept as given.
            Json("SaveUnFormalStudentInfo", new { SchoolID = school, SchoolCode = "C9002", ClassID = classB, StudentName = "小明明", PhoneNo = phone, Sex = "女", ImgUrl = "../me.png" });
            Json("SaveUnFormalStudentInfo", new { SchoolID = school, SchoolCode = "C9002", ClassID = classB, StudentName = "小明明", PhoneNo = phone, Sex = "女", ImgUrl = "../me.png" });
            foreach (int cls in new[] { classA, classB })
            {
                var again = Json("GetUnFormalDetail", new { ClassID = cls })["Data"].Single();
                // Both classes now show the same student with the newest details, so one phone
                // maps to one student whose data is overwritten.
                Assert.Equal(new[] { "小明明", "female", "../me.png", (string)student["StudentID"] }, new[] { "StudentName", "Sex", "Photo_Url", "StudentID" }.Select(c => (string)again[c]));
            }
            // There are two memberships, one per class, despite three sign-ups.
            Assert.Equal(2L, Convert.ToInt64(Api.Scalar("select count(*) from School_Class_Student where StudentID='" + student["StudentID"] + "' and SchoolID='" + school + "'")));
            // A single sales consultation is recorded for the phone across all schools, with the
            // content and source shown.
            Assert.Equal("公开演示班 新增", Api.Scalar("select Content + ' ' + CustomSource from MS46_SaleConsult where SchoolID='" + school + "' and ParentTel='" + phone + "'"));
            Assert.Equal(1L, Convert.ToInt64(Api.Scalar("select count(*) from MS46_SaleConsult where ParentTel='" + phone + "'")));
            Assert.Empty(Json("GetUnFormalDetail", new { ClassID = classB + 1 })["Data"]);
        }

        [Fact]
        public void Each_signed_up_student_gets_its_own_password_and_a_photo_off_the_WeChat_avatar_host_is_kept_as_its_link()
        {
            // Three students share one prefix and are told apart by the last digit of the phone.
            string phone = "137" + DateTime.Now.Ticks.ToString().Substring(10);
            Func<string, string> password = tel => (string)Api.Scalar("select Password from Fenvobex_Student where UserName='" + tel + "' and ClientId='" + school + "'");
            Json("SaveUnFormalStudentInfo", new { SchoolID = school, SchoolCode = "C9003", ClassID = 1, StudentName = "小华", PhoneNo = phone + "1", Sex = "男", ImgUrl = "../me.png" });
            Json("SaveUnFormalStudentInfo", new { SchoolID = school, SchoolCode = "C9003", ClassID = 1, StudentName = "小丽", PhoneNo = phone + "2", Sex = "女", ImgUrl = "../me.png" });
            // Passwords are 8 lowercase hex digits and differ between students.
            Assert.Matches("^[0-9a-f]{8}$", password(phone + "1"));
            Assert.NotEqual(password(phone + "1"), password(phone + "2"));

            // The URL contains qlogo only in its path; the handler must store it as the photo link
            // unchanged.
            string photo = "http://files.example/qlogo-frame.png";
            Assert.Equal("0", (string)Json("SaveUnFormalStudentInfo", new { SchoolID = school, SchoolCode = "C9003", ClassID = 1, StudentName = "小刚", PhoneNo = phone + "3", Sex = "男", ImgUrl = photo })["Error"]);
            Assert.Equal(photo, (string)Api.Scalar("select Photo_Url from Fenvobex_Student where UserName='" + phone + "3' and ClientId='" + school + "'"));
        }

        [Fact]
        public void The_converter_callback_completes_a_ppt_model_with_its_H5_link_or_marks_it_failed()
        {
            // Creates a ppt model through CMS.CwModel and returns its TID; a new model starts with
            // status "待转换".
            Func<string> model = () => (string)Api.Call("ModuleAPI", "CMS.CwModel", school, "SaveModelOne", new { SaveData = new { CwTitle = "Unit 1", CwType = "ppt", FileUrl = "http://files.example/u1.pptx", FstImgUrl = "c.png" } })["Data"]["Datas"];
            string done = model(), failed = model();
            Assert.Equal("待转换", (string)Api.Scalar("select CwStatus from MS84_CwModel where TID='" + done + "'"));

            // The converter's callbacks: OK carries the H5 link, and ERR carries an error message.
            Json("SavePPT2H5FileInfo", new { ModelID = done, ChangeStatus = "OK", H5Url = "http://h5.example/u1/index.html" });
            Json("SavePPT2H5FileInfo", new { ModelID = failed, ChangeStatus = "ERR", ErrMsg = "slide 3: font's missing" });

            // On OK the status becomes "已完成", the detail's FileUrl becomes the H5 link and RM1
            // keeps the original ppt URL. On ERR the status becomes "转换失败", the error text goes
            // into the model's RM1 with its apostrophe intact, and the detail keeps the ppt URL.
            Assert.Equal("已完成|http://h5.example/u1/index.html|http://files.example/u1.pptx", (string)Api.Scalar(
                "select m.CwStatus + '|' + d.FileUrl + '|' + d.RM1 from MS84_CwModel m join TS84_01_CwModelDetail d on d.ModelID=m.TID where m.TID='" + done + "'"));
            Assert.Equal("转换失败|slide 3: font's missing|http://files.example/u1.pptx", (string)Api.Scalar(
                "select m.CwStatus + '|' + m.RM1 + '|' + d.FileUrl from MS84_CwModel m join TS84_01_CwModelDetail d on d.ModelID=m.TID where m.TID='" + failed + "'"));
        }
    }
}
