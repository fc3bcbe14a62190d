/*
 * Runs the server side of a WeChat mini-program and web front end as a single ASP.NET handler.
 * Each request names an operation in its "action" parameter, and ProcessRequest dispatches it
 * through codeHandle. The operations cover login, uploads, content checks, QR codes, phone-number
 * decryption and JS-SDK configuration. Most of them read a JSON body into Condition, call a WeChat
 * HTTP API or a business object, and reply through the shared WxAjaxHandler instance. File
 * operations write under FileRoot and hand back URLs built from FileUrl.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using DALMERO.ApplicationService.Base;
using DALMERO.ApplicationService.Base.WeChart;
using DALMERO.BLL.Common;
using DALMERO.BLL.Module;
using DALMERO.DAL.Module;
using DALMERO.Infrastructure.Utility.ExtensionMethod;
using DALMERO.Utility;


namespace DALMERO.ApplicationService
{
    public partial class WxManageHandler : IHttpHandler
    {
        /// <summary>
        /// All JSON replies go through this helper. It must get the current HttpContext before any
        /// operation writes a reply.
        /// </summary>
        WxAjaxHandler hanler = new WxAjaxHandler();
        /// <summary>
        /// Set once per request in ProcessRequest and read by codeHandle. Because IsReusable
        /// returns false, each request gets a new handler instance, so this field is not shared
        /// across requests.
        /// </summary>
        private string action = string.Empty;

        /// <summary>
        /// Entry point for every request. It sets the content type, captures the action, binds the
        /// context to hanler and then dispatches. The order matters because every operation replies
        /// through hanler.
        /// </summary>
        public void ProcessRequest(HttpContext context)
        {
            var request = context.Request;
            context.Response.ContentType = "text/html";
            //获得路由
            action = request.Params["action"];
            // Without this assignment, the ResponseJSON calls inside the operations would have no
            // response to write to.
            hanler.CurrentContext = context;

            codeHandle(context);
        }

        /// <summary>
        /// Maps the action string to one operation. An action that matches no case writes nothing,
        /// and the client gets an empty text/html response.
        /// </summary>
        private void codeHandle(HttpContext context)
        {
            // The match is exact and case-sensitive. For example, "getopenid" falls through every
            // case.
            switch (action)
            {
                case "GetOpenID":
                    GetOpenID(context);
                    break;
                case "WxLogin":
                    WxLogin(context);
                    break;
                case "UpLoadActFiles":
                    UpLoadActFiles(context);
                    break;
                case "UpLoadInActFiles":
                    UpLoadInActFiles(context);
                    break;
                case "GetConfig":
                    GetConfig(context);
                    break;
                case "GetSunQrCode":
                    GetSunQrCode(context);
                    break;
                case "GetActTempSunQrCode":
                    GetActTempSunQrCode(context);
                    break;
                case "CheckMsg":
                    CheckMsg(context);
                    break;
                case "UpLoadFrontPageFiles":
                    UpLoadFrontPageFiles(context);
                    break;
                case "Code2session":
                    Code2session(context);
                    break;
                case "GetPhoneDec":
                    GetPhoneDec(context);
                    break;
                case "LoginByOpenID":
                    LoginByOpenID(context);
                    break;
            }
        }

        /// <summary>
        /// Exchanges a mini-program login code for session data using the app id and secret written
        /// into the request URL. The parsed reply goes back to the caller unchanged.
        /// </summary>
        private void GetOpenID(HttpContext context)
        {
            string DataJson = context.Request.InputStream.ReadToString();
            // The body must be JSON. Only its "code" property is used here.
            var Condition = JsonConvert.DeserializeObject<Condition>(DataJson);
            string code = Condition.code;
            // 1、向微信服务器,用户的code,AppID,AppSecret
            HttpWebRequest mRequest = (HttpWebRequest)WebRequest.Create(WeixinConfig.ApiUrl + "sns/jscode2session?appid=YOUR_APP_ID&secret=YOUR_APP_SECRET&js_code=" + code + "&grant_type=authorization_code");
            mRequest.Method = "GET";
            mRequest.ContentType = "text/html;charset=UTF-8";
            // GetResponse throws a WebException for error status codes. Nothing here catches it,
            // so the failure leaves this method.
            HttpWebResponse response = (HttpWebResponse)mRequest.GetResponse();
            Stream myResponseStream = response.GetResponseStream();
            StreamReader myStreamReader = new StreamReader(myResponseStream, Encoding.UTF8);
            string retString = myStreamReader.ReadToEnd();
            myStreamReader.Close();
            myResponseStream.Close();

            // The reply is read into Condition rather than WXBack. Only fields that match
            // Condition's property names, such as openid and session_key, survive into Data.
            Condition Back = JsonConvert.DeserializeObject<Condition>(retString);
            hanler.ResponseJSON(new { Code = "0", msg = "ok", Data = Back });
        }
        /// <summary>
        /// Logs a user in with a username and password, linked to their WeChat openid, nickname,
        /// avatar and the MicCode value. The reply depends on the status that AccountLogin reports
        /// through CheckCode.
        /// </summary>
        private void WxLogin(HttpContext context)
        {
            string DataJson = context.Request.InputStream.ReadToString();
            var Condition = JsonConvert.DeserializeObject<Condition>(DataJson);

            string username = Condition.username;
            string password = Condition.password;
            string openid = Condition.openid;
            string WeName = Condition.WeName;
            string WeImgUrl = Condition.WeImgUrl;
            string MicCode = Condition.MicCode;

            object wxUser = new object();
            // Starts at 0. If AccountLogin never runs, the value stays 0 and the reply is the
            // wrong-password message.
            int CheckCode = 0;
            #region 默认用户
            WSUserInfo tmpUser = new WSUserInfo();
            tmpUser.SchoolID = "";
            tmpUser.PersonID = "";
            #endregion

            // AccountLogin is only called when both the username and the password are non-empty.
            if (!string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(password))
            {
                wxUser = new WxManageBLL(tmpUser).AccountLogin(MicCode, openid, username, password, ref CheckCode);
            }



            // A CheckCode of 0 means a wrong password and 2 means an unknown account; both reply
            // 401. Any other value falls through to a success reply carrying the object
            // AccountLogin returned.
            if (CheckCode == 0)
            {
                hanler.ResponseJSON(new { Code = "401", msg = "您的密码错误" });
                return;
            }
            else if (CheckCode == 2)
            {
                hanler.ResponseJSON(new { Code = "401", msg = "您的账号不存在" });
                return;
            }

            hanler.ResponseJSON(new { Code = "0", msg = "ok", Data = wxUser });
        }
        /// <summary>
        /// Stores an uploaded activity file under WeChatSP/Activity with a unique name. Images also
        /// get a compressed copy, and that copy's bytes are sent to the WeChat image security
        /// check. A "risky content" verdict turns the reply into a 400; otherwise the reply carries
        /// the file's public URL.
        /// </summary>
        private void UpLoadActFiles(HttpContext context)
        {
            HttpPostedFile ActFile = context.Request.Files["ActFiles"];
            string file = "", CheckRt = "";
            // ActImgUrl is the path on disk and ResPath is the relative part appended to FileUrl
            // in the reply.
            string ActImgUrl = FileRoot + "WeChatSP/Activity/";
            string ResPath = "WeChatSP/Activity/";

            if (!Directory.Exists(ActImgUrl))
            {
                Directory.CreateDirectory(ActImgUrl);
            }

            // These lists are searched as plain substrings, so an extension only needs to appear
            // somewhere inside them.
            string ImgExt = ".bmp.jpg.jpeg.png.tif.gif.pcx.tga.exif.fpx.svg.psd.cdr.pcd.dxf.ufo.eps.ai.raw.WMF.webp";
            string AudioExt = ".cda.wav.mp3.wma.ra.midi.ogg.ape.flac.aac";


            // The pattern gives 17 digits: year, month, day, hour, minute, second and
            // milliseconds. It separates names generated in the same folder.
            string timeStamp = DateTime.Now.ToString("yyyyMMddhhmmssfff");

            // An empty upload skips all saving. file then stays empty and the reply URL is FileUrl
            // alone.
            if (ActFile.ContentLength > 0)
            {
                // Files whose names UpLoadRules rejects against MediaExts get a 400 before
                // anything is written.
                if (!UpLoadRules.HasExtension(ActFile.FileName, UpLoadRules.MediaExts))
                {
                    hanler.ResponseJSON(new { Code = "400", msg = "不支持的文件类型" });
                    return;
                }
                int lenStart = ActFile.FileName.LastIndexOf(".");
                // Takes everything from the last dot to the end and lowercases it. For example,
                // "Trip.Photo.JPG" gives ".jpg".
                string FullFileType = ActFile.FileName.Substring(lenStart, (ActFile.FileName.Length - lenStart)).ToLower();
                string OldName = Path.GetFileNameWithoutExtension(ActFile.FileName);

                // The new name is a 32-character GUID without dashes, then the timestamp, then the
                // extension. The client's file name never becomes part of the stored name.
                string NewFileName = Guid.NewGuid().ToString().Replace("-", "") + timeStamp + FullFileType;
                string ActImgNew = ActImgUrl + NewFileName;
                // The compressed copy keeps the original base name plus the timestamp and "-1".
                // For example, "beach.png" becomes "beach" + stamp + "-1.png" in the same folder.
                string ActImgCompressed = ActImgUrl + OldName + timeStamp + "-1" + FullFileType;
                // The original must be on disk before CompressImage reads it from ActImgNew.
                ActFile.SaveAs(ActImgNew);
                // Chooses image handling by substring search. For example, ".jpg" is found inside
                // ImgExt, so the file is compressed and checked. ".mp3" is found only in AudioExt,
                // and anything else is treated as video.
                if (ImgExt.IndexOf(FullFileType) >= 0)
                {
                    #region 用户Code
                    WSUserInfo tmpUser = new WSUserInfo();
                    tmpUser.SchoolID = "";
                    tmpUser.PersonID = "";
                    #endregion
                    //图片进行压缩
                    new WxManageBLL(tmpUser).CompressImage(ActImgNew, ActImgCompressed, 90, 1024, true);

                    //图片鉴黄
                    byte[] Bytes = SaveImage(ActImgCompressed);
                    // The check runs only when a token comes back. Without one, CheckRt stays
                    // empty and the upload is accepted.
                    string access_token = GetAccessToken();
                    if (!string.IsNullOrEmpty(access_token))
                    {
                        // FilePost returns WeChat's errMsg, or an exception's message if the call
                        // fails.
                        CheckRt = FilePost(WeixinConfig.ApiUrl + "wxa/img_sec_check?access_token=" + access_token, Bytes);
                    }

                    // The URL handed back points to the original GUID-named file, not the
                    // compressed copy.
                    file = ResPath + NewFileName;
                }
                else if (AudioExt.IndexOf(FullFileType) >= 0)
                {
                    file = ResPath + NewFileName;
                }
                else
                {
                    //视频
                    file = ResPath + NewFileName;
                }
            }

            // The match ignores case. Any other text, including an error message from FilePost,
            // counts as passing.
            if (CheckRt.ToLower().IndexOf("risky content") >= 0)
            {
                hanler.ResponseJSON(new { Code = "400", msg = "内容含有违法违规内容" });
            }
            else
            {
                hanler.ResponseJSON(new { Code = "0", msg = "ok", file = FileUrl + file });
            }
        }

        /// <summary>
        /// Reads a whole file into memory. The length is cast to int, so the file has to fit in a
        /// single array.
        /// </summary>
        public byte[] SaveImage(string path)
        {
            FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
            byte[] buffer = (new BinaryReader(fs)).ReadBytes((int)fs.Length);
            fs.Close();
            return buffer;
        }

        /// <summary> 
        /// 提交图片字节流到微信端API 
        /// </summary> 
        /// <param name="sUrl"></param>
        /// <param name="bytes"></param> 
        /// <returns></returns> 
        public static string FilePost(string sUrl, byte[] bytes)
        {
            // Sends the raw bytes as an application/octet-stream POST and returns the errMsg field
            // from WeChat's JSON reply.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(sUrl));
            request.Method = "Post";
            // The timeout is 120000 ms, or two minutes, for both connecting and waiting for the
            // reply.
            request.Timeout = 120000;
            request.ContentType = "application/octet-stream";
            request.ContentLength = bytes.Length;

            // The body is written before the try block, so a failure while sending propagates to
            // the caller instead of becoming a returned message.
            using (Stream requestStream = request.GetRequestStream())
            {
                requestStream.Write(bytes, 0, bytes.Length);
                requestStream.Flush();
            }

            try
            {
                using (WebResponse pageData = request.GetResponse())
                {
                    Stream myResponseStream = pageData.GetResponseStream();
                    StreamReader myStreamReader = new StreamReader(myResponseStream, Encoding.UTF8);

                    WXBack Back = JsonConvert.DeserializeObject<WXBack>(myStreamReader.ReadToEnd());

                    myResponseStream.Close();
                    myStreamReader.Close();

                    // Json.NET matches property names without regard to case, so an "errmsg" key
                    // in the reply fills errMsg.
                    return Back.errMsg.ToString();
                }
            }
            catch (Exception ex)
            {
                // Returns the exception text in place of a verdict. Callers only search it for
                // "risky content".
                return ex.Message;
            }
        }
        /// <summary>
        /// Asks the WeChat security endpoint to check the media at mUrl. It sends a JSON body with
        /// the URL and a media_type of "2" under a token from GetAccessToken. Exceptions from the
        /// call are swallowed, and nothing is returned to the caller.
        /// </summary>
        public void CheckMedia(string mUrl, int cType)
        {
            string access_token = GetAccessToken();
            if (!string.IsNullOrEmpty(access_token))
            {
                // mUrl is inserted into the JSON text as it is, without escaping.
                string postdata = "{\"media_url\": \"" + mUrl + "\",\"media_type\":\"2\"}";
                string Api = WeixinConfig.ApiUrl + "wxa/img_sec_check?access_token=" + access_token;

                WebHeaderCollection PostHead = null;
                Stream requestStream = null, myResponseStream = null;
                HttpWebRequest request = null;

                Encoding Encoding = System.Text.Encoding.UTF8;
                byte[] postDatabyte = Encoding.GetBytes(postdata);

                try
                {
                    request = WebRequest.Create(Api) as HttpWebRequest;
                    CookieContainer cookieContainer = new CookieContainer();
                    request.CookieContainer = cookieContainer;
                    request.AllowAutoRedirect = true;
                    request.Method = "POST";
                    request.ContentType = "application/x-www-form-urlencoded";

                    if (PostHead != null)
                    {
                        request.Headers = PostHead;
                    }

                    request.ContentLength = postDatabyte.Length;
                    requestStream = request.GetRequestStream();
                    requestStream.Write(postDatabyte, 0, postDatabyte.Length);
                    myResponseStream = (request.GetResponse() as HttpWebResponse).GetResponseStream();
                    StreamReader myStreamReader = new StreamReader(myResponseStream, Encoding.UTF8);
                    string retString = myStreamReader.ReadToEnd();
                    requestStream.Close();
                    myStreamReader.Close();

                    WXBack Back = JsonConvert.DeserializeObject<WXBack>(retString);
                }
                catch (Exception e)
                {
                    if (myResponseStream != null)
                    {
                        string retString = new StreamReader(myResponseStream, Encoding).ReadToEnd();
                    }
                    string retObj = string.Empty;
                }
            }
        }

        /// <summary>
        /// Fetches an access token with the client_credential grant for the app id and secret in
        /// the URL. It returns the access_token field, which is null when the reply lacks one;
        /// callers check for null or empty before using it.
        /// </summary>
        public string GetAccessToken()
        {
            // 1、向微信服务器,用户的code,AppID,AppSecret
            HttpWebRequest mRequest = (HttpWebRequest)WebRequest.Create(WeixinConfig.ApiUrl + "cgi-bin/token?grant_type=client_credential&appid=YOUR_APP_ID&secret=YOUR_APP_SECRET");
            mRequest.Method = "GET";
            mRequest.ContentType = "text/html;charset=UTF-8";
            HttpWebResponse response = (HttpWebResponse)mRequest.GetResponse();
            Stream myResponseStream = response.GetResponseStream();
            StreamReader myStreamReader = new StreamReader(myResponseStream, Encoding.UTF8);
            string retString = myStreamReader.ReadToEnd();
            myStreamReader.Close();
            myResponseStream.Close();
            WXBack Back = JsonConvert.DeserializeObject<WXBack>(retString);
            return Back.access_token;
        }
        /// <summary>
        /// Saves an uploaded file under WeChatSP/InActivity with a GUID-and-timestamp name and
        /// replies with its URL. Unlike UpLoadActFiles, it does no compression or content check.
        /// </summary>
        private void UpLoadInActFiles(HttpContext context)
        {
            HttpPostedFile ActFile = context.Request.Files["ActFiles"];
            string file = "";
            string ActImgUrl = FileRoot + "WeChatSP/InActivity/";
            string ResPath = "WeChatSP/InActivity/";

            if (!Directory.Exists(ActImgUrl))
            {
                Directory.CreateDirectory(ActImgUrl);
            }
            string timeStamp = DateTime.Now.ToString("yyyyMMddhhmmssfff");

            // As in UpLoadActFiles, an empty upload leaves file empty and the reply URL is FileUrl
            // alone.
            if (ActFile.ContentLength > 0)
            {
                if (!UpLoadRules.HasExtension(ActFile.FileName, UpLoadRules.MediaExts))
                {
                    hanler.ResponseJSON(new { Code = "400", msg = "不支持的文件类型" });
                    return;
                }
                int lenStart = ActFile.FileName.LastIndexOf(".");
                // This extension is not lowercased, so "clip.MP4" is stored with ".MP4".
                string FullFileType = ActFile.FileName.Substring(lenStart, (ActFile.FileName.Length - lenStart));
                string OldName = ActFile.FileName.Substring(0, lenStart);

                string NewFileName = Guid.NewGuid().ToString().Replace("-", "") + timeStamp + FullFileType;
                string ActImgNew = ActImgUrl + NewFileName;
                file = ResPath + NewFileName;
                ActFile.SaveAs(ActImgNew);
            }

            hanler.ResponseJSON(new { Code = "0", msg = "ok", file = FileUrl + file });
        }
        /// <summary>
        /// Returns the URL of the sun-code image for ShareNo. A stored URL is reused. Otherwise the
        /// image is generated through WeChat with the app credentials chosen by MicCode, saved to
        /// disk, and its URL is stored for later calls.
        /// </summary>
        private void GetSunQrCode(HttpContext context)
        {
            string DataJson = context.Request.InputStream.ReadToString();
            var Condition = JsonConvert.DeserializeObject<Condition>(DataJson);

            string ShareNo = Condition.ShareNo;
            string ActUrl = Condition.ActUrl;
            string MicCode = Condition.MicCode;



            #region 获取用户Code
            WSUserInfo tmpUser = new WSUserInfo();
            tmpUser.SchoolID = "";
            tmpUser.PersonID = "";
            // An empty MicCode falls back to this fixed code before the configuration lookup.
            if (string.IsNullOrEmpty(MicCode))
            {
                MicCode = "C0146";
            }
            #endregion

            MicSchoolDAO micDAO = new MicSchoolDAO(tmpUser);

            //先查询数据库看看此分享码是否已经存储了地址
            var GetActSunQrCode = micDAO.GetActSunQrCode(ShareNo).Tables[0];
            string NowDBAct = "";
            // Only the first column of the first row of the first table is read as the stored URL.
            if (GetActSunQrCode.Rows.Count > 0)
            {
                NowDBAct = GetActSunQrCode.Rows[0][0].ToString();
            }

            // A non-empty stored URL is returned as it is, with no call to WeChat.
            if (!string.IsNullOrEmpty(NowDBAct))
            {
                hanler.ResponseJSON(new { Code = "0", msg = "ok", NewFile = NowDBAct });
            }
            else
            {
                // The code is uppercased first, so "c0146" and "C0146" choose the same
                // credentials.
                var wxCFG = GetWxCodeConfig(MicCode.ToUpper());
                // 向微信服务器,用户的code,AppID,AppSecret
                HttpWebRequest mRequest = (HttpWebRequest)WebRequest.Create(WeixinConfig.ApiUrl + "cgi-bin/token?grant_type=client_credential&appid=" + wxCFG.appid + "&secret=" + wxCFG.secret);
                mRequest.Method = "GET";
                mRequest.ContentType = "text/html;charset=UTF-8";
                HttpWebResponse response = (HttpWebResponse)mRequest.GetResponse();
                Stream myResponseStream = response.GetResponseStream();
                StreamReader myStreamReader = new StreamReader(myResponseStream, Encoding.UTF8);
                string retString = myStreamReader.ReadToEnd();
                myStreamReader.Close();
                myResponseStream.Close();
                WXBack Back = JsonConvert.DeserializeObject<WXBack>(retString);
                string access_token = Back.access_token;
                // Builds the sun-code request body. For example, ShareNo "A1" and ActUrl
                // "pages/act/index" give {"scene": "ShareNo=A1","page":"pages/act/index"}.
                string postdata = @"{""scene"": ""ShareNo=" + ShareNo + @""",""page"":""" + ActUrl + @"""}";

                // Api_Post writes the returned image to disk and gives back its relative path, or
                // an empty string on any failure.
                string retObj = Api_Post(WeixinConfig.ApiUrl + "wxa/getwxacodeunlimit?access_token=" + access_token, postdata, ShareNo);
                // The full URL is stored only after the image is saved, so a failed attempt leaves
                // no stored entry and the next call tries again.
                if (!string.IsNullOrEmpty(retObj))
                {
                    //将地址存到数据库中
                    micDAO.SetActSunQrCode(ShareNo, FileUrl + retObj);
                    hanler.ResponseJSON(new { Code = "0", msg = "ok", NewFile = FileUrl + retObj });
                }
                else
                {
                    hanler.ResponseJSON(new { Code = "400", msg = "生成失败" });
                }
            }
        }

        /// <summary>
        /// Generates a sun code for an activity code every time, with no lookup of a stored URL
        /// first. It saves the image and records the URL against ActCode. The default MicCode here
        /// differs from the one in GetSunQrCode.
        /// </summary>
        private void GetActTempSunQrCode(HttpContext context)
        {
            string DataJson = context.Request.InputStream.ReadToString();
            var Condition = JsonConvert.DeserializeObject<Condition>(DataJson);

            string ActCode = Condition.ActCode;
            string ActUrl = Condition.ActUrl;
            string MicCode = Condition.MicCode;

            #region 获取用户Code
            WSUserInfo tmpUser = new WSUserInfo();
            tmpUser.SchoolID = "";
            tmpUser.PersonID = "";
            if (string.IsNullOrEmpty(MicCode))
            {
                MicCode = "C0064";
            }
            #endregion
            // The code is uppercased before the lookup, and the credentials come from its appid
            // and secret.
            var wxCFG = GetWxCodeConfig(MicCode.ToUpper());
            // 向微信服务器,用户的code,AppID,AppSecret
            HttpWebRequest mRequest = (HttpWebRequest)WebRequest.Create(WeixinConfig.ApiUrl + "cgi-bin/token?grant_type=client_credential&appid=" + wxCFG.appid + "&secret=" + wxCFG.secret);
            mRequest.Method = "GET";
            mRequest.ContentType = "text/html;charset=UTF-8";
            HttpWebResponse response = (HttpWebResponse)mRequest.GetResponse();
            Stream myResponseStream = response.GetResponseStream();
            StreamReader myStreamReader = new StreamReader(myResponseStream, Encoding.UTF8);
            string retString = myStreamReader.ReadToEnd();
            myStreamReader.Close();
            myResponseStream.Close();
            WXBack Back = JsonConvert.DeserializeObject<WXBack>(retString);
            string access_token = Back.access_token;
            // The scene carries ActCode. For example, "X9" gives "ActCode=X9".
            string postdata = @"{""scene"": ""ActCode=" + ActCode + @""",""page"":""" + ActUrl + @"""}";

            // ActCode is passed as the file-name argument, so the image is saved as ActCode +
            // ".jpg".
            string retObj = Api_Post(WeixinConfig.ApiUrl + "wxa/getwxacodeunlimit?access_token=" + access_token, postdata, ActCode);
            if (!string.IsNullOrEmpty(retObj))
            {
                //将地址存到数据库中
                new MicSchoolDAO(tmpUser).SetActSunQrCodeByActCode(ActCode, FileUrl + retObj);
                // Replies with the same full URL that was just stored.
                hanler.ResponseJSON(new { Code = "0", msg = "ok", NewFile = FileUrl + retObj });
            }
            else
            {
                hanler.ResponseJSON(new { Code = "400", msg = "生成失败" });
            }
        }

        /// <summary>
        /// POSTs postData to postUrl and saves the whole response body as ShareNo + ".jpg" under
        /// WeChatSP/ActSunErCode. It returns the relative path on success and an empty string when
        /// anything throws, so callers only need to test for emptiness.
        /// </summary>
        public static string Api_Post(string postUrl, string postData, string ShareNo)
        {
            string retObj = "";
            WebHeaderCollection PostHead = null;
            Stream requestStream = null, myResponseStream = null;
            HttpWebRequest request = null;
            Encoding Encoding = System.Text.Encoding.UTF8;
            // The body is UTF-8 encoded and sent with a form content type, although the text
            // itself is JSON.
            byte[] postDatabyte = Encoding.GetBytes(postData);
            try
            {
                request = WebRequest.Create(postUrl) as HttpWebRequest;
                CookieContainer cookieContainer = new CookieContainer();
                request.CookieContainer = cookieContainer;
                request.AllowAutoRedirect = true;
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";

                if (PostHead != null)
                {
                    request.Headers = PostHead;
                }

                request.ContentLength = postDatabyte.Length;
                requestStream = request.GetRequestStream();
                requestStream.Write(postDatabyte, 0, postDatabyte.Length);
                // The request stream is closed before GetResponse, which finishes sending the
                // body.
                requestStream.Close();
                myResponseStream = (request.GetResponse() as HttpWebResponse).GetResponseStream();

                // b输出到文件 
                string ActImgUrl = FileRoot + "WeChatSP/ActSunErCode/";
                // The relative path is what gets returned and later joined to FileUrl.
                string ResPath = "WeChatSP/ActSunErCode/";

                // Creates the target folder on first use. CreateDirectory also creates any missing
                // parent folders.
                if (!Directory.Exists(ActImgUrl))
                {
                    Directory.CreateDirectory(ActImgUrl);
                }
                // A file with the same ShareNo overwrites the earlier image.
                string imgPath = ActImgUrl + ShareNo + ".jpg";
                // Refuses a ShareNo whose combined path falls outside the target folder. The
                // exception is caught below, so the caller just sees an empty result.
                if (!UpLoadRules.IsUnder(imgPath, ActImgUrl))
                {
                    throw new ArgumentException("分享码不正确", "ShareNo");
                }
                // The whole response body is written to the file without checking whether it is an
                // image.
                byte[] fileBytes = StreamToBytes(myResponseStream);
                File.WriteAllBytes(imgPath, fileBytes);

                // For example, ShareNo "A1" returns "WeChatSP/ActSunErCode/A1.jpg".
                retObj = ResPath + ShareNo + ".jpg";
            }
            catch (Exception e)
            {
                // Catches every failure, from the network, the path check or the file write, and
                // turns it into an empty result.
                if (myResponseStream != null)
                {
                    string retString = new StreamReader(myResponseStream, Encoding).ReadToEnd();
                }
                string retObj1 = string.Empty;
                retObj = "";
            }

            return retObj;
        }

        /// <summary>
        /// Sends the text in msg to WeChat's message security check. It replies 400 when the
        /// verdict contains "risky content" and 0 in every other case. An empty message, a missing
        /// token or a failed call all count as passing.
        /// </summary>
        private void CheckMsg(HttpContext context)
        {
            string DataJson = context.Request.InputStream.ReadToString();
            var Condition = JsonConvert.DeserializeObject<Condition>(DataJson);

            string msg = Condition.msg;
            string CheckRt = "";
            // An empty msg skips the remote call and is accepted.
            if (!string.IsNullOrEmpty(msg))
            {
                string access_token = GetAccessToken();
                if (!string.IsNullOrEmpty(access_token))
                {
                    // Serialized with Json.NET so that quotes and other special characters in the
                    // user's text are escaped.
                    string postdata = JsonConvert.SerializeObject(new { content = msg });
                    string Api = WeixinConfig.ApiUrl + "wxa/msg_sec_check?access_token=" + access_token;

                    WebHeaderCollection PostHead = null;
                    Stream requestStream = null, myResponseStream = null;
                    HttpWebRequest request = null;

                    Encoding Encoding = System.Text.Encoding.UTF8;
                    byte[] postDatabyte = Encoding.GetBytes(postdata);

                    try
                    {
                        request = WebRequest.Create(Api) as HttpWebRequest;
                        CookieContainer cookieContainer = new CookieContainer();
                        request.CookieContainer = cookieContainer;
                        request.AllowAutoRedirect = true;
                        request.Method = "POST";
                        request.ContentType = "application/x-www-form-urlencoded";

                        if (PostHead != null)
                        {
                            request.Headers = PostHead;
                        }

                        request.ContentLength = postDatabyte.Length;
                        requestStream = request.GetRequestStream();
                        requestStream.Write(postDatabyte, 0, postDatabyte.Length);
                        requestStream.Close();
                        myResponseStream = (request.GetResponse() as HttpWebResponse).GetResponseStream();
                        StreamReader myStreamReader = new StreamReader(myResponseStream, Encoding.UTF8);
                        string retString = myStreamReader.ReadToEnd();
                        requestStream.Close();
                        myStreamReader.Close();

                        WXBack Back = JsonConvert.DeserializeObject<WXBack>(retString);
                        // Only errMsg is kept for the verdict test below.
                        CheckRt = Back.errMsg;
                    }
                    catch (Exception e)
                    {
                        if (myResponseStream != null)
                        {
                            string retString = new StreamReader(myResponseStream, Encoding).ReadToEnd();
                        }
                        string retObj = string.Empty;
                        // Any failure clears the verdict, so the message is accepted.
                        CheckRt = "";
                    }
                }
            }
            else
            {
                CheckRt = "";
            }


            // The search ignores case. For example, "Risky Content" produces the 400 reply.
            if (CheckRt.ToLower().IndexOf("risky content") >= 0)
            {
                hanler.ResponseJSON(new { Code = "400", msg = "内容含有违法违规内容" });
            }
            else
            {
                hanler.ResponseJSON(new { Code = "0", msg = "ok" });
            }
        }

        /// <summary>
        /// Stores a front-page image or video under WeChatFrontPage/{MicCode}/. The stored name
        /// keeps the original base name, and the reply carries the new file's URL.
        /// </summary>
        private void UpLoadFrontPageFiles(HttpContext context)
        {
            HttpPostedFile FrontFile = context.Request.Files["File"];
            // Read from the request collection, which includes form fields and the query string,
            // because this endpoint receives a multipart upload rather than a JSON body.
            string MicCode = context.Request["MicCode"];
            int ContentLength = FrontFile.ContentLength;
            // The leading dash separates the original name from the 17-digit stamp.
            string timeStamp = "-" + DateTime.Now.ToString("yyyyMMddhhmmssfff");

            // The allowed list joins the image and video extension lists.
            if (!UpLoadRules.HasExtension(FrontFile.FileName, UpLoadRules.ImgExts + UpLoadRules.VideoExts))
            {
                hanler.ResponseJSON(new { Code = "400", msg = "不支持的文件类型" });
                return;
            }
            int lenStart = FrontFile.FileName.LastIndexOf(".");
            string FullFileType = FrontFile.FileName.Substring(lenStart, (FrontFile.FileName.Length - lenStart)).ToLower();
            string OldName = Path.GetFileNameWithoutExtension(FrontFile.FileName);
            // For example, "cover.PNG" becomes "cover-" + stamp + ".png".
            string LastFile = OldName + timeStamp + FullFileType;

            string BasePath = FileRoot + "WeChatFrontPage/" + MicCode + "/";
            // The public URL mirrors the disk layout under FileUrl.
            string ResTempPath = FileUrl + "WeChatFrontPage/" + MicCode + @"/";
            string ActImgNew = BasePath + LastFile;
            // Rejects a MicCode that would place the file outside WeChatFrontPage. The check runs
            // before the folder is created, so a rejected code never creates a directory.
            if (!UpLoadRules.IsUnder(ActImgNew, FileRoot + "WeChatFrontPage/"))
            {
                hanler.ResponseJSON(new { Code = "400", msg = "学校代码不正确" });
                return;
            }


            if (!Directory.Exists(BasePath))
            {
                Directory.CreateDirectory(BasePath);
            }

            // SaveAs overwrites an existing file with the same name.
            FrontFile.SaveAs(ActImgNew);
            hanler.ResponseJSON(new { Code = "0", msg = "ok", NewFile = ResTempPath + LastFile });
        }

        /// <summary>
        /// Copies a stream to an array one byte at a time until ReadByte returns -1. An empty
        /// stream gives an empty array.
        /// </summary>
        public static byte[] StreamToBytes(Stream stream)
        {
            List<byte> bytes = new List<byte>();
            int temp = stream.ReadByte();
            while (temp != -1)
            {
                bytes.Add((byte)temp);
                temp = stream.ReadByte();
            }
            return bytes.ToArray();
        }

        /// <summary>
        /// Returning false makes ASP.NET create a new handler for each request. That keeps the
        /// action and hanler fields specific to one request.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Describes one mini-program's credentials, keyed by MicCode, with its appid and secret.
        /// </summary>
        class WxTips
        {
            public string MicCode
            {
                get;set;
            }
            public string appid
            {
                get;set;
            }
            public string secret
            {
                get;set;
            }
        }
        /// <summary>
        /// One shared shape for every JSON request body. Each action reads only the properties it
        /// needs, and anything missing stays null.
        /// </summary>
        public class Condition
        {
            //登录信息
            public string code { get; set; }
            //解密内容
            public string session_key { get; set; }
            public string iv { get; set; }
            public string encryptedData { get; set; }

            public string openid { get; set; }
            public string WeName { get; set; }
            public string WeImgUrl { get; set; }
            public string username { get; set; }
            public string password { get; set; }
            public string callback { get; set; }
            public string url { get; set; }
            public string MicCode { get; set; }
            public string ShareNo { get; set; }
            public string ActID { get; set; }
            public string ActCode { get; set; }
            public string ActUrl { get; set; }
            public string msg { get; set; }
            public string SchoolID { get; set; }
            public string PersonID { get; set; }
            public string access_token { get; set; }
        }

        /// <summary>
        /// The JSON reply of the WeChat endpoints called here. Properties the reply does not carry
        /// stay null.
        /// </summary>
        public class WXBack
        {
            public string code { get; set; }
            public string session_key { get; set; }
            public string openid { get; set; }
            public string access_token { get; set; }
            public string unionid { get; set; }
            public string errCode { get; set; }
            public string errMsg { get; set; }
        }

        /// <summary>
        /// Exchanges a mini-program login code for session data, using the app chosen by MicCode.
        /// The parsed WXBack, including any unionid or error fields, is returned to the caller.
        /// </summary>
        private void Code2session(HttpContext context)
        {
            string DataJson = context.Request.InputStream.ReadToString();
            var Condition = JsonConvert.DeserializeObject<Condition>(DataJson);

            string js_code = Condition.code;
            // The code used when the body has no MicCode.
            string MicCode = "C0064";
            if (!string.IsNullOrEmpty(Condition.MicCode))
            {
                MicCode = Condition.MicCode;
            }
            // The code is uppercased so the configuration lookup ignores case.
            var wxCFG = GetWxCodeConfig(MicCode.ToUpper());

            // 1、向微信服务器,用户的code,AppID,AppSecret
            HttpWebRequest mRequest = (HttpWebRequest)WebRequest.Create(WeixinConfig.ApiUrl + "sns/jscode2session?appid=" + wxCFG.appid + "&secret=" + wxCFG.secret + "&js_code=" + js_code + "&grant_type=authorization_code");
            mRequest.Method = "GET";
            mRequest.ContentType = "text/html;charset=UTF-8";
            HttpWebResponse response = (HttpWebResponse)mRequest.GetResponse();
            Stream myResponseStream = response.GetResponseStream();
            StreamReader myStreamReader = new StreamReader(myResponseStream, Encoding.UTF8);
            string retString = myStreamReader.ReadToEnd();
            myStreamReader.Close();
            myResponseStream.Close();

            // The reply is passed back as it is, even when WeChat reports an error in errCode or
            // errMsg.
            WXBack Back = JsonConvert.DeserializeObject<WXBack>(retString);
            hanler.ResponseJSON(new { Code = "0", msg = "ok", Data = Back });
        }

        /// <summary>
        /// Decrypts the phone-number payload sent by the mini-program using the session_key, iv and
        /// encryptedData from the body. It replies with the decrypted text or with code 204.
        /// </summary>
        private void GetPhoneDec(HttpContext context)
        {
            string DataJson = context.Request.InputStream.ReadToString();
            var Condition = JsonConvert.DeserializeObject<Condition>(DataJson);

            string iv = Condition.iv;
            string session_key = Condition.session_key;
            string encryptedData = Condition.encryptedData;
            string PhoneNo = "";
            WXBizDataCrypt WX = new WXBizDataCrypt(session_key);
            // decryptData signals success by returning 0 and writes the result into PhoneNo by
            // reference.
            if (WX.decryptData(encryptedData, iv, ref PhoneNo) == 0)
            {
                hanler.ResponseJSON(new { Code = "0", msg = "ok", Data = PhoneNo });
            }
            else
            {
                hanler.ResponseJSON(new { Code = "204", msg = "获取失败" });
            }
        }

        /// <summary>
        /// Looks up or records a user by WeChat openid, nickname and avatar, and always replies 0
        /// with whatever the business layer returns.
        /// </summary>
        private void LoginByOpenID(HttpContext context)
        {
            string DataJson = context.Request.InputStream.ReadToString();
            var Condition = JsonConvert.DeserializeObject<Condition>(DataJson);
            string openid = Condition.openid;
            string WeName = Condition.WeName;
            string WeImgUrl = Condition.WeImgUrl;
            object wxUser = new object();

            #region 默认用户
            WSUserInfo tmpUser = new WSUserInfo();
            tmpUser.SchoolID = "";
            tmpUser.PersonID = "";
            #endregion

            // The business call runs under a blank default user with empty SchoolID and PersonID.
            wxUser = new WxManageBLL(tmpUser).LoginByOpenID(openid, WeName, WeImgUrl);

            hanler.ResponseJSON(new { Code = "0", msg = "ok", Data = wxUser });
        }

        /// <summary>
        /// Builds the configuration object the WeChat JS-SDK needs on a web page. It holds the app
        /// id, a nonce, a timestamp, a signature over the page URL and the list of APIs to enable.
        /// </summary>
        private void GetConfig(HttpContext context)
        {
            string DataJson = context.Request.InputStream.ReadToString();
            var Condition = JsonConvert.DeserializeObject<Condition>(DataJson);
            string callback = Condition.callback;
            string url = Condition.url;
            #region 获取配置参数
            // Register runs before AppID and the token helper are read, so they are populated for
            // the lines below.
            WeixinConfig.Register();
            string appId = WeixinConfig.AppID;
            string nonceStr = Util.CreateNonce_str();
            long timestamp = Util.CreateTimestamp();
            // The jsapi ticket is the first input to the signature.
            string ticket = WeixinConfig.TokenHelper.GetJSTickect(false);
            string rawstring = "";
            string signature = null;

            // The signature is valid only for this exact url together with the same nonce and
            // timestamp sent in the config. The client must pass the page URL it will configure.
            signature = DALMERO.ApplicationService.Base.WeChart.JSAPI.GetSignature(ticket, nonceStr, timestamp, url, out rawstring);
            string appSecret = WeixinConfig.AppSecret;
            // Lists the 20 JS-SDK APIs the page asks to enable.
            string[] jsApiList = new string[] { "checkJsApi",
                "onMenuShareTimeline",
                "onMenuShareAppMessage",
                "onMenuShareQQ",
                "onMenuShareWeibo",
                "translateVoice",
                "startRecord",
                "stopRecord",
                "onRecordEnd",
                "playVoice",
                "pauseVoice",
                "stopVoice",
                "uploadVoice",
                "downloadVoice",
                "chooseImage",
                "previewImage",
                "uploadImage",
                "downloadImage",
                "hideMenuItems",
                "showMenuItems" };
            // Each field is serialized under its own name into the reply's Data.
            ClsConfig config = new ClsConfig();
            config.debug = false;
            config.appId = appId;
            config.timestamp = timestamp;
            config.nonceStr = nonceStr;
            config.signature = signature;
            config.jsApiList = jsApiList;
            #endregion
            hanler.ResponseJSON(new { Code = "0", msg = "ok", Data = config });
        }
        /// <summary>
        /// The JSON shape the JS-SDK config call expects, with field names matching its parameters.
        /// </summary>
        class ClsConfig
        {
            public bool debug;
            public string appId;
            public long timestamp;
            public string nonceStr;
            public string signature;
            /// <summary>
            /// GetConfig assigns a new array here, so the 18-slot initial array never reaches the
            /// reply.
            /// </summary>
            public string[] jsApiList = new string[18];
        }
    }
}
