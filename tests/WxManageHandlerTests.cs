using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using DALMERO.ApplicationService;
using DALMERO.ApplicationService.Base;
using DALMERO.ApplicationService.Const;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WeChatApi;
using Xunit;

namespace DALMERO.Tests
{
    /// <summary>
    /// 小程序接口 WxManageHandler.ashx（微信服务器为在本进程启动的替代品 stubs/WeChatApi）
    /// </summary>
    public class WxManageHandlerTests
    {
        /// <summary>
        /// Root folder where the handler writes uploads. A returned URL maps to a file here once
        /// its site prefix is stripped.
        /// </summary>
        private static readonly string Files = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WebSiteFiles");

        /// <summary>
        /// 1×1 的 PNG 图片
        /// </summary>
        private static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

        /// <summary>
        /// A "C" plus 8 hex digits. xUnit builds a new instance for each test, so each test gets
        /// its own login name and MicCode and does not collide with rows left by other tests.
        /// </summary>
        private readonly string code = "C" + Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>
        /// 先读出测试设置（Api），再启动微信服务器替代品（与 StudentOrderTests 共用一个）
        /// </summary>
        static WxManageHandlerTests()
        {
            // RunClassConstructor runs a type's static constructor at most once per AppDomain.
            // Sharing the server with StudentOrderTests therefore does not start a second one.
            RuntimeHelpers.RunClassConstructor(typeof(Api).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(StudentOrderTests).TypeHandle);
        }

        #region 调用
        private static JObject Wx(string action, object body)
        {
            // The anonymous object is serialized to UTF-8 JSON and sent as the request body.
            return Send(action, Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body)), "application/json");
        }

        /// <summary>
        /// 以 multipart 表单上传一个文件（另可带 MicCode 字段）
        /// </summary>
        private static JObject Upload(string action, string field, string fileName, byte[] data, string micCode = "")
        {
            // A random boundary, so it is practically impossible for it to appear inside the file
            // bytes it delimits.
            string boundary = "----b" + Guid.NewGuid().ToString("N");
            var body = new MemoryStream();
            // The MicCode part is always sent first, even when empty. It is followed by the header
            // of the file part, named by field and fileName.
            byte[] head = Encoding.UTF8.GetBytes("--" + boundary + "\r\nContent-Disposition: form-data; name=\"MicCode\"\r\n\r\n" + micCode + "\r\n--" + boundary
                + "\r\nContent-Disposition: form-data; name=\"" + field + "\"; filename=\"" + fileName + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
            // The leading CRLF ends the file data. The boundary followed by "--" closes the
            // multipart body.
            byte[] tail = Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");
            body.Write(head, 0, head.Length);
            // The file bytes are copied raw between head and tail, so binary content reaches the
            // handler unchanged.
            body.Write(data, 0, data.Length);
            body.Write(tail, 0, tail.Length);
            return Send(action, body.ToArray(), "multipart/form-data; boundary=" + boundary);
        }

        private static JObject Send(string action, byte[] body, string contentType)
        {
            // The action travels in the query string, and the body and content type come from the
            // arguments.
            var worker = new WorkerRequest("action=" + action, body, contentType);
            var context = new HttpContext(worker);
            new WxManageHandler().ProcessRequest(context);
            // The handler writes into context.Response. Flush pushes the buffered bytes into
            // worker.Output through SendResponseFromMemory; without it Output can be empty and the
            // parse below throws.
            context.Response.Flush();
            // The response is assumed to be UTF-8 JSON.
            return JObject.Parse(Encoding.UTF8.GetString(worker.Output.ToArray()));
        }

        private static void Answers(string code, JObject answer)
        {
            // Code is compared as a string. On failure the whole answer is shown.
            Assert.True(code == (string)answer["Code"], answer.ToString());
        }

        /// <summary>
        /// 替代品为该小程序登录码给出的 openid 与 session_key
        /// </summary>
        private static JToken Session(string jsCode, string micCode)
        {
            var answer = Wx("Code2session", new { code = jsCode, MicCode = micCode });
            Answers("0", answer);
            return answer["Data"];
        }
        #endregion

        [Fact]
        public void LoginBindsOpenIDThenLogsInByIt()
        {
            // Creates a school account whose user name is the test code and whose password is
            // "Mp9k". A new Guid is passed as the school id.
            Api.Call("SystemAPI", "Page.School", Guid.NewGuid().ToString(), "SaveInfo", new { SaveData = new { UserName = code, Password = "Mp9k", ClientName = "星桥学校" } });
            // A micro-site with the same code, so WxLogin and Code2session have a site to resolve
            // MicCode against.
            var mic = Api.Call("ModuleAPI", "WxProgram.MicSchool", "", "SaveMicWeb", new { SaveData = new { MicCode = code, SchoolName = "星桥学校" } });
            Assert.True(ERROR_CODES.SUCCESS == (int)mic["ResultCode"], mic.ToString());
            string openid = (string)Session("js-1", code)["openid"];
            Assert.StartsWith("o", openid);
            // A different login code for the same site yields a different openid.
            Assert.NotEqual(openid, (string)Session("js-2", code)["openid"]);
            // GetOpenID is called without a MicCode.
            Assert.False(string.IsNullOrEmpty((string)Wx("GetOpenID", new { code = "js-1" })["Data"]["openid"]));

            Assert.Equal("您的密码错误", (string)Wx("WxLogin", new { username = code, password = "000000", openid, MicCode = code })["msg"]);
            Assert.Equal("您的账号不存在", (string)Wx("WxLogin", new { username = code + "x", password = "111111", openid, MicCode = code })["msg"]);
            // An empty username and no MicCode give Code "401" but the same wrong-password
            // message.
            var nobody = Wx("WxLogin", new { username = "", password = "111111", openid });
            Answers("401", nobody);
            Assert.Equal("您的密码错误", (string)nobody["msg"]);
            // After only failed logins, the openid is still unbound, so LoginByOpenID returns null
            // Data.
            Assert.Null(Wx("LoginByOpenID", new { openid })["Data"].Value<string>());

            // A correct password binds the openid, echoed as Data.OpenID, and logs in as a
            // teacher.
            var login = Wx("WxLogin", new { username = code, password = "Mp9k", openid, MicCode = code });
            Answers("0", login);
            Assert.Equal(openid, (string)login["Data"]["OpenID"]);
            Assert.Equal("teacher", (string)login["Data"]["AccType"]);

            // A silent login by openid finds the same person and stores the WeName it is sent, as
            // the database read below shows.
            var silent = Wx("LoginByOpenID", new { openid, WeName = "小明", WeImgUrl = "" });
            Assert.Equal((string)login["Data"]["PersonID"], (string)silent["Data"]["PersonID"]);
            Assert.Equal("小明", (string)silent["Data"]["WeName"]);
            Assert.Equal("小明", (string)Api.Scalar(string.Format("select WeName from MS10_WeChart_Person where OpenID='{0}'", openid)));
        }

        [Fact]
        public void UploadsAreSavedAndRiskyContentRefused()
        {
            // The upper-case ".PNG" name comes back as a URL ending in lower-case ".png".
            var act = Upload("UpLoadActFiles", "ActFiles", "a.PNG", Png);
            Answers("0", act);
            string file = (string)act["file"];
            Assert.StartsWith("https://www.school-portal.example/WeChatSP/Activity/", file);
            // The saved bytes equal the uploaded ones. The URL path after the site prefix is the
            // relative path under Files.
            Assert.Equal(Png, File.ReadAllBytes(Path.Combine(Files, file.Substring("https://www.school-portal.example/".Length))));
            Assert.EndsWith(".png", file);
            Answers("400", Upload("UpLoadActFiles", "ActFiles", "b.png", Png.Concat(Encoding.ASCII.GetBytes(WeChatServer.RiskyMarker)).ToArray()));

            // 超过 1 MB 的图片先压缩再送检
            string big = Guid.NewGuid().ToString("N");
            // 54 + 640×600×3 = 1,152,054 bytes, just over 1,048,576, so the compression step is
            // taken.
            Answers("0", Upload("UpLoadActFiles", "ActFiles", big + ".bmp", Bitmap(640, 600)));
            // The saved name starts with the unique base name and ends in "-1.bmp". Single asserts
            // that exactly one file matches.
            var compressed = new FileInfo(Directory.GetFiles(Path.Combine(Files, "WeChatSP", "Activity"), big + "*-1.bmp").Single());
            Assert.InRange(compressed.Length, 1, 1024 * 1024);

            // An ".mp3" name carrying PNG bytes is accepted into the InActivity folder.
            Assert.StartsWith("https://www.school-portal.example/WeChatSP/InActivity/", (string)Upload("UpLoadInActFiles", "ActFiles", "c.mp3", Png)["file"]);
            // The front-page action takes the form field "File" and a MicCode, and answers with
            // NewFile rather than file.
            string front = (string)Upload("UpLoadFrontPageFiles", "File", "banner.JPG", Png, code)["NewFile"];
            // The saved name is the original base name, a hyphen and 17 digits, with the extension
            // lower-cased, inside a folder named by the code.
            Assert.Matches("^https://www.school-portal.example/WeChatFrontPage/" + code + "/banner-[0-9]{17}\\.jpg$", front);
            Assert.True(File.Exists(Path.Combine(Files, "WeChatFrontPage", code, front.Split('/').Last())));

            Answers("0", Wx("CheckMsg", new { msg = "周末上课吗" }));
            // Empty text passes the check.
            Answers("0", Wx("CheckMsg", new { msg = "" }));
            Answers("400", Wx("CheckMsg", new { msg = "内容 " + WeChatServer.RiskyMarker }));
        }

        [Fact]
        public void UploadsTakeOnlyTheirMediaTypesAndOnlyTheNameOfAFileSentWithItsFolder()
        {
            // A ".txt" name is refused by all three upload actions.
            Answers("400", Upload("UpLoadActFiles", "ActFiles", "notes.txt", Png));
            Answers("400", Upload("UpLoadInActFiles", "ActFiles", "notes.txt", Png));
            Answers("400", Upload("UpLoadFrontPageFiles", "File", "notes.txt", Png, code));

            string name = Guid.NewGuid().ToString("N");
            // The "photos/" folder part of the sent name is dropped. The search below finds the
            // file directly in the Activity folder.
            Answers("0", Upload("UpLoadActFiles", "ActFiles", "photos/" + name + ".png", Png));
            Assert.Single(Directory.GetFiles(Path.Combine(Files, "WeChatSP", "Activity"), name + "*-1.png"));
            // The front-page upload also keeps only the file name, placing it in the code's
            // folder.
            string front = (string)Upload("UpLoadFrontPageFiles", "File", "photos/" + name + ".png", Png, code)["NewFile"];
            Assert.Matches("^https://www.school-portal.example/WeChatFrontPage/" + code + "/" + name + "-[0-9]{17}\\.png$", front);
            Assert.True(File.Exists(Path.Combine(Files, "WeChatFrontPage", code, front.Split('/').Last())));
        }

        /// <summary>
        /// 24 位 BMP（随机像素）
        /// </summary>
        private static byte[] Bitmap(int width, int height)
        {
            // A 14-byte file header and a 40-byte info header, then 3 bytes per pixel. Rows need
            // no padding here because 640×3 = 1920 is a multiple of 4.
            int size = 54 + width * height * 3;
            var bmp = new byte[size];
            // A fixed seed gives the same pixels every run. The whole buffer is randomized, and
            // the header is overwritten next.
            new Random(1).NextBytes(bmp);
            // A MemoryStream over the existing array, so the BinaryWriter overwrites the first 54
            // bytes in place, little-endian.
            var header = new MemoryStream(bmp);
            var writer = new BinaryWriter(header);
            // Signature "BM", total file size, reserved zero, and offset 54 to the pixel data.
            writer.Write((byte)'B'); writer.Write((byte)'M'); writer.Write(size); writer.Write(0); writer.Write(54);
            // Info header size 40, width, height, one plane and 24 bits per pixel.
            writer.Write(40); writer.Write(width); writer.Write(height); writer.Write((short)1); writer.Write((short)24);
            // No compression, pixel data size, horizontal and vertical resolution in pixels per
            // metre, and zero palette counts.
            writer.Write(0); writer.Write(width * height * 3); writer.Write(2835); writer.Write(2835); writer.Write(0); writer.Write(0);
            return bmp;
        }

        [Fact]
        public void SunQrCodeIsMadeOncePerShareNo()
        {
            // A time stamp plus the test code keeps the share number unique to this run.
            string shareNo = DateTime.Now.ToString("yyMMddhhmmssfff") + code;
            Api.Sql(string.Format("insert into TS13_02_WeChart_Activity_ShareLog(TID,ShareNo,IsDelete) values('{0}','{1}',0)", Guid.NewGuid(), shareNo));
            var first = Wx("GetSunQrCode", new { ShareNo = shareNo, ActUrl = "pages/act/index" });
            string url = "https://www.school-portal.example/WeChatSP/ActSunErCode/" + shareNo + ".jpg";
            Assert.Equal(url, (string)first["NewFile"]);
            string path = Path.Combine(Files, "WeChatSP", "ActSunErCode", shareNo + ".jpg");
            // FF D8 is the JPEG start-of-image marker.
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, File.ReadAllBytes(path).Take(2));
            // The generated URL is also stored on the share-log row.
            Assert.Equal(url, (string)Api.Scalar(string.Format("select SunQrCode from TS13_02_WeChart_Activity_ShareLog where ShareNo='{0}'", shareNo)));

            File.Delete(path);
            // With the file deleted, a second call still returns the stored URL and does not write
            // the file again.
            Assert.Equal(url, (string)Wx("GetSunQrCode", new { ShareNo = shareNo, ActUrl = "pages/act/index" })["NewFile"]);
            Assert.False(File.Exists(path));

            string actCode = DateTime.Now.ToString("yyyyMMddhhmmssfff");
            Api.Sql(string.Format("insert into MS13_WeChart_Activity(TID,ActCode,IsDelete) values('{0}','{1}',0)", Guid.NewGuid(), actCode));
            // A temporary code for an activity is kept in its TempQrCode column.
            string temp = (string)Wx("GetActTempSunQrCode", new { ActCode = actCode, ActUrl = "pages/temp/index", MicCode = code })["NewFile"];
            Assert.Equal(temp, (string)Api.Scalar(string.Format("select TempQrCode from MS13_WeChart_Activity where ActCode='{0}'", actCode)));
        }

        [Fact]
        public void PhoneNumberIsDecryptedWithTheSessionKey()
        {
            string key = (string)Session("js-phone", code)["session_key"];
            string plain = "{\"phoneNumber\":\"13900000001\",\"purePhoneNumber\":\"13900000001\",\"countryCode\":\"86\"}";
            // A Guid is 16 bytes, the AES block size, so it serves as the IV.
            string iv = Convert.ToBase64String(Guid.NewGuid().ToByteArray());
            string data;
            // Aes.Create defaults to CBC with PKCS7 padding. The key size follows the decoded
            // session_key.
            using (Aes aes = Aes.Create())
            using (ICryptoTransform encryptor = aes.CreateEncryptor(Convert.FromBase64String(key), Convert.FromBase64String(iv)))
            {
                byte[] bytes = Encoding.UTF8.GetBytes(plain);
                data = Convert.ToBase64String(encryptor.TransformFinalBlock(bytes, 0, bytes.Length));
            }
            Assert.Equal(plain, (string)Wx("GetPhoneDec", new { encryptedData = data, iv, session_key = key })["Data"]);
            string other = (string)Session("js-other", code)["session_key"];
            // Another session's key cannot decrypt the data, and the handler answers "204".
            Answers("204", Wx("GetPhoneDec", new { encryptedData = data, iv, session_key = other }));
            // An empty IV also gives "204".
            Answers("204", Wx("GetPhoneDec", new { encryptedData = data, iv = "", session_key = key }));
        }

        [Fact]
        public void ConfigIsSignedWithTheJsTicket()
        {
            // The URL carries a "#top" fragment, which the expected signature leaves out.
            var config = Wx("GetConfig", new { url = "http://m.example/page?a=1#top" })["Data"];
            Assert.Equal("wx-school-portal", (string)config["appId"]);
            Assert.Equal(20, config["jsApiList"].Count());
            string ticket;
            using (var client = new WebClient())
            {
                string token = (string)JObject.Parse(client.DownloadString(WeixinConfig.ApiUrl + "cgi-bin/token?grant_type=client_credential&appid=wx-school-portal&secret=s"))["access_token"];
                ticket = (string)JObject.Parse(client.DownloadString(WeixinConfig.ApiUrl + "cgi-bin/ticket/getticket?type=jsapi&access_token=" + token))["ticket"];
            }
            // The JS-SDK signing string: fields in alphabetical order, the URL without its
            // fragment.
            string raw = "jsapi_ticket=" + ticket + "&noncestr=" + config["nonceStr"] + "&timestamp=" + config["timestamp"] + "&url=http://m.example/page?a=1";
            using (SHA1 sha1 = SHA1.Create())
            {
                // The signature is the SHA-1 of that string as lower-case hex.
                Assert.Equal(string.Concat(sha1.ComputeHash(Encoding.UTF8.GetBytes(raw)).Select(b => b.ToString("x2"))), (string)config["signature"]);
            }
        }

        /// <summary>
        /// 最简的寄宿请求：POST 的请求体与内容类型，应答写入 Output
        /// </summary>
        internal class WorkerRequest : HttpWorkerRequest
        {
            private readonly string query;
            private readonly byte[] body;
            private readonly string contentType;
            /// <summary>
            /// Collects only the response body. Status, headers and file sends are discarded by the
            /// empty overrides below.
            /// </summary>
            public readonly MemoryStream Output = new MemoryStream();

            public WorkerRequest(string query, byte[] body, string contentType)
            {
                this.query = query;
                this.body = body;
                this.contentType = contentType;
            }

            /// <summary>
            /// The handler path is fixed whatever the query.
            /// </summary>
            public override string GetUriPath() { return "/WxManageHandler.ashx"; }
            public override string GetFilePath() { return GetUriPath(); }
            public override string GetAppPath() { return "/"; }
            public override string GetAppPathTranslated() { return AppDomain.CurrentDomain.BaseDirectory; }
            public override string GetFilePathTranslated() { return MapPath(GetFilePath()); }
            /// <summary>
            /// Maps any virtual path to a path under the test output folder.
            /// </summary>
            public override string MapPath(string virtualPath) { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, virtualPath.TrimStart('/')); }
            public override string GetQueryString() { return query; }
            public override string GetRawUrl() { return GetUriPath() + "?" + query; }
            public override string GetHttpVerbName() { return "POST"; }
            public override string GetHttpVersion() { return "HTTP/1.0"; }
            public override string GetRemoteAddress() { return "127.0.0.1"; }
            public override int GetRemotePort() { return 0; }
            public override string GetLocalAddress() { return "127.0.0.1"; }
            public override int GetLocalPort() { return 80; }
            public override string GetKnownRequestHeader(int index)
            {
                // Only Content-Type and Content-Length are answered. Every other known header is
                // reported as absent.
                return index == HeaderContentType ? contentType : index == HeaderContentLength ? body.Length.ToString() : null;
            }
            public override byte[] GetPreloadedEntityBody() { return body; }
            /// <summary>
            /// The whole body is preloaded, so the runtime never asks to read more of it.
            /// </summary>
            public override bool IsEntireEntityBodyIsPreloaded() { return true; }
            public override void SendStatus(int statusCode, string statusDescription) { }
            public override void SendKnownResponseHeader(int index, string value) { }
            public override void SendUnknownResponseHeader(string name, string value) { }
            public override void SendResponseFromMemory(byte[] data, int length) { Output.Write(data, 0, length); }
            public override void SendResponseFromFile(string filename, long offset, long length) { }
            public override void SendResponseFromFile(IntPtr handle, long offset, long length) { }
            public override void FlushResponse(bool finalFlush) { }
            public override void EndOfRequest() { }
        }
    }
}
