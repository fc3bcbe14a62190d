/*
 * Receives file uploads and a few form or JSON posts, picks one handler method by the "action"
 * request parameter, and answers each with a JSON object whose Error is "0" on success and "1" on
 * a refused request. Most upload methods follow the same path: check the extension through
 * Accepts, build a stored name from the client's extension and a 17-digit time stamp, create the
 * target folder under UpLoadsConfig.FileRoot, save the file, and return a relative or
 * UpLoadsConfig.FileUrl-based address. The log upload methods also write one row per file through
 * SchoolDAO.SaveUrl. The sign-up and PPT-conversion actions read a JSON body into Condition and
 * update student, class and courseware tables instead of saving a posted file. Every answer goes
 * through the shared hanler, which ProcessRequest gives the current context before dispatching.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using DALMERO.ApplicationService.Base;
using DALMERO.ApplicationService.Base.WeChart;
using DALMERO.ApplicationService.Base.WeChart.WeixinConfig;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.ExtensionMethod;
using DALMERO.Utility;

namespace DALMERO.ApplicationService
{
    /// <summary>
    /// 上传处理程序
    /// </summary>
    public class UpLoadsHandler : IHttpHandler
    {
        /// <summary>
        /// All answers are written through this WxAjaxHandler. IsReusable returns false, so ASP.NET
        /// makes a new handler per request and this field and action are never shared between
        /// requests.
        /// </summary>
        WxAjaxHandler hanler = new WxAjaxHandler();

        /// <summary>
        /// Set in ProcessRequest and read only by codeHandle. It is null when the request has no
        /// "action" value.
        /// </summary>
        string action = string.Empty;
        /// <summary>
        /// Entry point for each request. It fixes the response content type, stores the action and
        /// hands the context to hanler, then dispatches. The order matters because every branch
        /// answers through hanler.ResponseJSON.
        /// </summary>
        public void ProcessRequest(HttpContext context)
        {
            var request = context.Request;
            context.Response.ContentType = "text/html";
            // Request.Params searches the query string, form fields, cookies and server variables.
            // A missing key gives null, which matches no case in codeHandle.
            action = request.Params["action"];
            // The context is assigned before codeHandle runs so that any ResponseJSON call inside
            // a branch, including the error reply from Accepts, writes to this request.
            hanler.CurrentContext = context;
            codeHandle(context);
        }

        /// <summary>
        /// Dispatches on an exact, case-sensitive match of action. There is no default branch, so
        /// an unknown or missing action writes no body at all.
        /// </summary>
        private void codeHandle(HttpContext context)
        {
            switch (action)
            {
                case "UpLoadActivityInfo":
                    //上传活动
                    UpLoadActivityInfo(context);
                    break;
                case "UpLoadCommunityAudio":
                    //上传社区语音
                    UpLoadCommunityAudio(context);
                    break;
                case "UpLoadCommunityImg":
                    //上传社区图片
                    UpLoadCommunityImg(context);
                    break;
                case "UpLoadNevesTestingImg":
                    //上传生源登记图片
                    UpLoadNevesTestingImg(context);
                    break;
                case "UpLoadServerLogImg":
                    //上传服务日志图片
                    UpLoadServerLogImg(context);
                    break;
                case "UpLoadServerLogFile":
                    //上传服务日志文件
                    UpLoadServerLogFile(context);
                    break;
                case "UpLoadStudentServerLogImg":
                    //上传孩子成长日志图片
                    UpLoadStudentServerLogImg(context);
                    break;
                case "UpLoadStudentServerLogFile":
                    //上传孩子成长日志文件
                    UpLoadStudentServerLogFile(context);
                    break;

                case "UpLoadUnFormalStudentImg":
                    //上传报名试听
                    UpLoadUnFormalStudentImg(context);
                    break;
                // This action, together with GetUnFormalDetail and SavePPT2H5FileInfo, reads a
                // JSON request body into Condition rather than form fields or posted files.
                case "SaveUnFormalStudentInfo":
                    //报名试听
                    SaveUnFormalStudentInfo(context);
                    break;
                case "GetUnFormalDetail":
                    //获取非正式学生的信息
                    GetUnFormalDetail(context);
                    break;
                case "UpLoadQsBankFile":
                    //上传题库文件
                    UpLoadQsBankFile(context);
                    break;
                case "UpLoadQsEdition":
                    //上传题库版本图片
                    UpLoadQsEdition(context);
                    break;

                case "UpLoadMicSchool":
                    //上传微培训学校logo
                    UpLoadMicSchool(context);
                    break;

                case "UpLoadMicTeacher":
                    //上传微培训老师logo
                    UpLoadMicTeacher(context);
                    break;

                case "UpLoadMicCourse":
                    //上传微培训课程logo
                    UpLoadMicCourse(context);
                    break;

                case "UpLoadMicStudent":
                    //上传微培训学员logo
                    UpLoadMicStudent(context);
                    break;

                case "UpLoadEmployee":
                    //上传员工头像
                    UpLoadEmployee(context);
                    break;

                case "UpLoadCwFiles":
                    //上传课件文件
                    UpLoadCwFiles(context);
                    break;

                case "SavePPT2H5FileInfo":
                    //保存PPT转换为H5的结果
                    SavePPT2H5FileInfo(context);
                    break;
            }
        }

        public class datas
        {
            public string typename { get; set; }
            public string remark { get; set; }
        }

        /// <summary>
        /// 上传文件的扩展名是此动作所收的（exts，见 UpLoadRules）时为 true；否则答复不支持的文件类型
        /// </summary>
        private bool Accepts(HttpPostedFile posted, string exts)
        {
            // Whether an extension is allowed is decided entirely by UpLoadRules.HasExtension,
            // using the exts list the caller passes, such as ".zip", ImgExts or FileExts.
            if (UpLoadRules.HasExtension(posted.FileName, exts))
            {
                return true;
            }
            // The refusal is written here, so callers only need to return when this method gives
            // false. A caller that writes its own answer after a false result would send two JSON
            // objects.
            hanler.ResponseJSON(new { Error = "1", Message = "不支持的文件类型" });
            return false;
        }

        /// <summary>
        /// 保存上传活动的内容
        /// 
        /// </summary>
        /// <param name="context"></param>
        private void UpLoadActivityInfo(HttpContext context)
        {
            #region 保存数据
            // ContentUrl is the text put into the QR code. TID, when given, picks the existing
            // activity folder to replace.
            string URL = context.Request["ContentUrl"];
            string ID = context.Request["TID"];
            HttpPostedFile postedZip = context.Request.Files["ZipFile"];
            HttpPostedFile postedImg = context.Request.Files["Img"];
            int zipLength = postedZip.ContentLength;
            int imgLength = postedImg.ContentLength;
            #endregion

            #region 存zip压缩包
            // The || stops at the first rejected file. If the zip is refused, the image is never
            // checked, and only one error answer is written.
            if (!Accepts(postedZip, ".zip") || !Accepts(postedImg, UpLoadRules.ImgExts))
            {
                return;
            }
            // The stamp is yyyyMMddhhmmssfff, i.e. 4+2+2+2+2+2+3 = 17 digits. The zip, image and
            // QR names all share it, so the files of one upload can be matched by stamp.
            string st = DateTime.Now.ToString("yyyyMMddhhmmssfff");
            int indexZip = postedZip.FileName.LastIndexOf(".");
            int indexImg = postedImg.FileName.LastIndexOf(".");
            // Keeps the extension with its dot and in its original case. For example, "pack.ZIP"
            // gives ".ZIP", so the stored name is "Zip" + 17 digits + ".ZIP".
            string SuffixZip = postedZip.FileName.Substring(indexZip, postedZip.FileName.Length - indexZip);
            string fileZipName = "Zip" + st + SuffixZip;
            string SuffixImg = postedImg.FileName.Substring(indexImg, postedImg.FileName.Length - indexImg);
            string fileImgName = "Img" + st + SuffixImg;
            //设置二维码名
            string QRCodeImgName = "QR" + st + ".jpg";
            //存本地的活动ID，有传进来的，没有就生成
            ID = string.IsNullOrEmpty(ID) ? Guid.NewGuid().ToString() : ID;

            // url is the physical folder with forward slashes. relativeUrl is the same folder with
            // backslashes, as returned to the client.
            var url = UpLoadsConfig.FileRoot + "WebSiteResourcesFiles/Activity/" + ID + "/";
            string relativeUrl = "WebSiteResourcesFiles\\Activity\\" + ID + "\\";
            string pathZip = url + fileZipName;
            string pathImg = url + fileImgName;
            // The TID comes from the request, so the folder is checked with UpLoadRules.IsUnder
            // before anything is created or deleted. A refused ID ends the request with 活动ID不正确
            // and leaves the disk untouched.
            if (!UpLoadRules.IsUnder(url, UpLoadsConfig.FileRoot + "WebSiteResourcesFiles/Activity/"))
            {
                hanler.ResponseJSON(new { Error = "1", Message = "活动ID不正确" });
                return;
            }
            if (!Directory.Exists(url))
            {
                Directory.CreateDirectory(url);//判断文件夹是否存在不存在就创建
            }
            else
            {
                // DeleteFolder empties the folder's entries but keeps the folder itself. A
                // repeated upload for the same TID therefore starts from an empty folder and
                // leaves no older zip, image or QR file behind.
                DeleteFolder(url);//文件夹存在，就删除文件夹再重新创建
            }
            //存zip
            postedZip.SaveAs(pathZip);
            //存图片
            postedImg.SaveAs(pathImg);
            #endregion

            //存二维码
            ThoughtWorks.QRCode.Codec.QRCodeEncoder enCoder = new ThoughtWorks.QRCode.Codec.QRCodeEncoder();
            // BYTE mode encodes the URL's characters as raw bytes, so any URL text can be encoded.
            enCoder.QRCodeEncodeMode = ThoughtWorks.QRCode.Codec.QRCodeEncoder.ENCODE_MODE.BYTE;
            // Scale 4 draws each QR module as a 4 by 4 pixel block.
            enCoder.QRCodeScale = 4;//大小
            enCoder.QRCodeVersion = 0;//版本
            // Level M is the standard QR error-correction level that can recover roughly 15% of
            // damaged codewords.
            enCoder.QRCodeErrorCorrect = ThoughtWorks.QRCode.Codec.QRCodeEncoder.ERROR_CORRECTION.M;//纠错

            // The QR image encodes ContentUrl as posted, not any of the saved file paths.
            Bitmap img = enCoder.Encode(URL);
            // OpenOrCreate writes into a folder that was just created or emptied above, so the QR
            // file is always newly made for this upload.
            FileStream fs = new FileStream(url + QRCodeImgName, FileMode.OpenOrCreate, FileAccess.Write);//存本地
            img.Save(fs, ImageFormat.Jpeg);
            // The stream is closed before the bitmap is disposed. Both must be released so the
            // JPEG file is not left locked for later reads or a later DeleteFolder.
            fs.Close();
            img.Dispose();


            #region 返回数据
            List<datas> lst = new List<datas>();
            lst.Add(new datas()
            {
                typename = "TID",
                remark = ID
            });
            lst.Add(new datas()
            {
                typename = "Zip",
                remark = relativeUrl + fileZipName
            });
            lst.Add(new datas()
            {
                typename = "Img",
                remark = relativeUrl + fileImgName
            });
            lst.Add(new datas()
            {
                typename = "QR",
                remark = relativeUrl + QRCodeImgName
            });
            // Returns the activity ID (new or given) and the three relative paths. All of them use
            // relativeUrl with backslashes, not the physical url.
            hanler.ResponseJSON(new { Error = "0", Message = "ok", TID = ID, FileUrl = relativeUrl + fileZipName, ImgUrl = relativeUrl + fileImgName, QRUrl = relativeUrl + QRCodeImgName });/*返回TID，活动ID，H5的URL，活动图片URL，二维码图片URL*/
            #endregion
        }

        /// <summary>
        /// 语音上传，处理并返回
        /// </summary>
        /// <param name="context"></param>
        private void UpLoadCommunityAudio(HttpContext context)
        {
            // voiceId is the media ID that MediaHelper.DownloadFile fetches using the access token
            // from TokenHelper.GetToken(false).
            string mediaId = context.Request["voiceId"];
            string accessToken = TokenHelper.GetToken(false);
            //存amr文件路径
            var url = UpLoadsConfig.FileRoot + "WebSiteResourcesFiles/Community/Audio/";
            if (!Directory.Exists(url))
            {
                Directory.CreateDirectory(url);
            }
            // A GUID name holds only hex digits and hyphens, so "amr" can occur in audioName only
            // as its extension. The Replace below therefore turns "<guid>.amr" into "<guid>.mp3".
            string audioName = Guid.NewGuid().ToString() + ".amr";
            // The returned path is the saved .amr file and is the input for the MP3 conversion.
            string path = MediaHelper.DownloadFile(accessToken, mediaId, url, audioName);

            //给前台用户返回可以访问的文件路径
            string relativeMp3 = "WebSiteResourcesFiles\\Community\\Audio\\" + audioName.Replace("amr", "mp3");
            // The MP3 is written beside the .amr under the same GUID name. The relative URL
            // returned to the client points at the MP3, not at the downloaded file.
            AudioHelper.ConvertToMP3(path, path.Replace("amr", "mp3"));//播放器只支持mp3格式的，所以要转一下

            hanler.ResponseJSON(new { Error = "0", Message = "ok", Url = relativeMp3 });
        }
        /// <summary>
        /// 图片上传
        /// </summary>
        /// <param name="context"></param>
        /// <param name="folder">WebSiteResourcesFiles 下存图片的文件夹</param>
        private void UpLoadCommunityImg(HttpContext context, string folder = "Community")
        {
            // The image must be posted under the form key "Img". The folder parameter only chooses
            // the sub-folder, so NevesTesting and Community share this code.
            HttpPostedFile posted = context.Request.Files["Img"];
            int imgLength = posted.ContentLength;
            if (!Accepts(posted, UpLoadRules.ImgExts))
            {
                return;
            }
            //获取时间戳
            string st = DateTime.Now.ToString("yyyyMMddhhmmssfff");
            int indexImg = posted.FileName.LastIndexOf(".");
            string SuffixImg = posted.FileName.Substring(indexImg, posted.FileName.Length - indexImg);
            //设置最终的图片名
            string fileImgName = "Img" + st + SuffixImg;
            //储存的物理路径
            var url = UpLoadsConfig.FileRoot + "WebSiteResourcesFiles/" + folder + "/Img/";
            //返回的相对路径
            string relative = "WebSiteResourcesFiles\\" + folder + "\\Img\\";
            string pathImg = url + fileImgName;
            if (!Directory.Exists(url))
            {
                Directory.CreateDirectory(url);//判断文件夹是否存在不存在就创建
            }
            //存图片
            posted.SaveAs(pathImg);

            hanler.ResponseJSON(new { Error = "0", Message = "ok", FileUrl = relative + fileImgName });

        }
        /// <summary>
        /// 图片上传
        /// </summary>
        /// <param name="context"></param>
        private void UpLoadNevesTestingImg(HttpContext context)
        {
            // Same steps as the community upload, with files stored under
            // WebSiteResourcesFiles/NevesTesting/Img/.
            UpLoadCommunityImg(context, "NevesTesting");
        }

        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="path"></param>
        public void DeleteFolder(string path)
        {
            // GetFileSystemEntries returns both files and sub-folders, so each entry is tested
            // with File.Exists to decide how it is removed. Only the contents of path are removed;
            // path itself remains.
            foreach (string file in Directory.GetFileSystemEntries(path))
            {
                if (File.Exists(file))
                {
                    FileInfo fileInfo = new FileInfo(file);
                    // For a flags enum, ToString lists all set flags, e.g. "ReadOnly, Archive", so
                    // IndexOf finds ReadOnly even when other attributes are set.
                    if (fileInfo.Attributes.ToString().IndexOf("ReadOnly") != -1)
                    {
                        // File.Delete throws UnauthorizedAccessException on a read-only file, so
                        // the attribute is reset to Normal first.
                        fileInfo.Attributes = FileAttributes.Normal;
                    }
                    File.Delete(file);
                }
                else
                {
                    DirectoryInfo fileInfo = new DirectoryInfo(file);
                    if (fileInfo.GetFiles().Length != 0)
                    {
                        // The sub-folder is emptied first by recursion, because the
                        // single-argument Directory.Delete removes only an empty directory.
                        DeleteFolder(fileInfo.FullName);
                    }
                    Directory.Delete(file);
                }
            }
        }


        /// <summary>
        /// 检查上传的语音是否正确
        /// </summary>
        /// <param name="audioUrl">上传语音的路径</param>
        /// <returns></returns>
        private int CheckAudioIsValid(string audioUrl)
        {
            return 0;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlValue(string value)
        {
            // Doubles each single quote so the value can sit inside a '...' SQL literal. For
            // example, O'Neil becomes O''Neil. A null stays null, and AppendFormat writes a null
            // argument as an empty string.
            return value == null ? null : value.Replace("'", "''");
        }


        /// <summary>
        /// 上传服务日志图片
        /// </summary>
        /// <param name="context"></param>
        private void UpLoadServerLogImg(HttpContext context)
        {
            // SchoolID and PersonID go both into the inserted row and into the WSUserInfo handed
            // to SchoolDAO. LogID links the image to its log entry.
            string SchoolID = context.Request["SchoolID"];
            string PersonID = context.Request["PersonID"];
            string LogID = context.Request["LogID"];
            HttpPostedFile posted = context.Request.Files["Img"];
            // The image must be posted under the form key "Img".
            int imgLength = posted.ContentLength;
            if (!Accepts(posted, UpLoadRules.ImgExts))
            {
                return;
            }
            string st = DateTime.Now.ToString("yyyyMMddhhmmssfff");
            int indexImg = posted.FileName.LastIndexOf(".");

            string SuffixImg = posted.FileName.Substring(indexImg, posted.FileName.Length - indexImg);

            string fileImgName = "Img" + st + SuffixImg;
            var url = UpLoadsConfig.FileRoot + "WebSiteResourcesFiles/SchoolServerLog/Img/";
            // path is the backslash form stored in the database and returned to the client; url is
            // the physical folder.
            var path = "WebSiteResourcesFiles\\SchoolServerLog\\Img\\";
            string pathImg = url + fileImgName;
            if (!Directory.Exists(url))
            {
                Directory.CreateDirectory(url);//判断文件夹是否存在不存在就创建
            }
            //存图片
            posted.SaveAs(pathImg);

            StringBuilder sb = new StringBuilder();
            // This GUID is the first inserted value and is returned as PKID, so the client can
            // refer to the new row.
            var GUID = Guid.NewGuid().ToString();
            // INSERT ... SELECT with no column list fills the table's columns in their declared
            // order: new GUID, school, creation time and person, update time and person, the 0
            // flag, log ID and file path. A change to the table's column order or count requires
            // changing this list.
            sb.AppendFormat(@"
                insert into TS38_01_SchoolServerLog_Img
                select '{4}','{0}',GetDate(),'{1}',getdate(),'{1}',0
                    ,'{2}','{3}'
            ", SqlValue(SchoolID), SqlValue(PersonID), SqlValue(LogID), SqlValue(path + fileImgName), GUID);

            WSUserInfo userInfo = new WSUserInfo();
            userInfo.SchoolID = SchoolID;
            userInfo.PersonID = PersonID;
            DALMERO.DAL.Module.SchoolDAO dao = new DALMERO.DAL.Module.SchoolDAO(userInfo);
            // SchoolDAO is built from the request's SchoolID and PersonID and runs the composed
            // statement through SaveUrl.
            dao.SaveUrl(sb.ToString());

            // FileUrl is the same backslash path that was written into the row.
            hanler.ResponseJSON(new { Error = "0", Message = "ok", FileUrl = path + fileImgName, PKID = GUID });

        }



        /// <summary>
        /// 上传微服务日志文件
        /// </summary>
        /// <param name="context"></param>
        private void UpLoadServerLogFile(HttpContext context)
        {
            string SchoolID = context.Request["SchoolID"];
            string PersonID = context.Request["PersonID"];
            string LogID = context.Request["LogID"];
            // File uploads use the form key "File" and are checked against FileExts rather than
            // ImgExts.
            HttpPostedFile posted = context.Request.Files["File"];
            int imgLength = posted.ContentLength;
            if (!Accepts(posted, UpLoadRules.FileExts))
            {
                return;
            }
            string st = DateTime.Now.ToString("yyyyMMddhhmmssfff");
            int indexImg = posted.FileName.LastIndexOf(".");

            string SuffixImg = posted.FileName.Substring(indexImg, posted.FileName.Length - indexImg);

            // Keeps the client's base name and inserts the stamp before the extension. For
            // example, "plan.docx" becomes "plan" + 17 digits + ".docx".
            // GetFileNameWithoutExtension drops any directory part the browser sent with the name.
            string fileName = Path.GetFileNameWithoutExtension(posted.FileName) + st + SuffixImg;
            var url = UpLoadsConfig.FileRoot + "WebSiteResourcesFiles/SchoolServerLog/File/";
            var path = "WebSiteResourcesFiles\\SchoolServerLog\\File\\";
            string pathImg = url + fileName;
            if (!Directory.Exists(url))
            {
                Directory.CreateDirectory(url);//判断文件夹是否存在不存在就创建
            }
            //存文件
            posted.SaveAs(pathImg);

            StringBuilder sb = new StringBuilder();
            var GUID = Guid.NewGuid().ToString();
            // Same column order as the image table: GUID, school, times, person, 0 flag, log ID,
            // path. This row goes into the server-log files table.
            sb.AppendFormat(@"
                insert into TS38_02_SchoolServerLog_Files
                select '{4}','{0}',GetDate(),'{1}',getdate(),'{1}',0
                    ,'{2}','{3}'
            ", SqlValue(SchoolID), SqlValue(PersonID), SqlValue(LogID), SqlValue(path + fileName), GUID);

            WSUserInfo userInfo = new WSUserInfo();
            userInfo.SchoolID = SchoolID;
            userInfo.PersonID = PersonID;
            DALMERO.DAL.Module.SchoolDAO dao = new DALMERO.DAL.Module.SchoolDAO(userInfo);
            dao.SaveUrl(sb.ToString());

            // The answer carries the stored path and the row GUID, as in the image variant.
            hanler.ResponseJSON(new { Error = "0", Message = "ok", FileUrl = path + fileName, PKID = GUID });

        }


        /// <summary>
        /// 孩子成长日志图片
        /// </summary>
        /// <param name="context"></param>
        private void UpLoadStudentServerLogImg(HttpContext context)
        {
            // Student growth-log image: same steps as UpLoadServerLogImg, but stored under
            // StudentServerLog and inserted into TS51_01_StudentServerLog_Img.
            string SchoolID = context.Request["SchoolID"];
            string PersonID = context.Request["PersonID"];
            string LogID = context.Request["LogID"];
            HttpPostedFile posted = context.Request.Files["Img"];
            int imgLength = posted.ContentLength;
            if (!Accepts(posted, UpLoadRules.ImgExts))
            {
                return;
            }
            string st = DateTime.Now.ToString("yyyyMMddhhmmssfff");
            int indexImg = posted.FileName.LastIndexOf(".");

            string SuffixImg = posted.FileName.Substring(indexImg, posted.FileName.Length - indexImg);

            string fileImgName = "Img" + st + SuffixImg;
            var url = UpLoadsConfig.FileRoot + "WebSiteResourcesFiles/StudentServerLog/Img/";
            var path = "WebSiteResourcesFiles\\StudentServerLog\\Img\\";
            string pathImg = url + fileImgName;
            if (!Directory.Exists(url))
            {
                Directory.CreateDirectory(url);//判断文件夹是否存在不存在就创建
            }
            //存图片
            posted.SaveAs(pathImg);

            StringBuilder sb = new StringBuilder();
            var GUID = Guid.NewGuid().ToString();
            // Positional insert in the order GUID, school, create time, person, update time,
            // person, 0, log ID, path. The GUID is returned to the client as PKID.
            sb.AppendFormat(@"
                insert into TS51_01_StudentServerLog_Img
                select '{4}','{0}',GetDate(),'{1}',getdate(),'{1}',0
                    ,'{2}','{3}'
            ", SqlValue(SchoolID), SqlValue(PersonID), SqlValue(LogID), SqlValue(path + fileImgName), GUID);

            WSUserInfo userInfo = new WSUserInfo();
            userInfo.SchoolID = SchoolID;
            userInfo.PersonID = PersonID;
            DALMERO.DAL.Module.SchoolDAO dao = new DALMERO.DAL.Module.SchoolDAO(userInfo);
            dao.SaveUrl(sb.ToString());

            hanler.ResponseJSON(new { Error = "0", Message = "ok", FileUrl = path + fileImgName, PKID = GUID });

        }


        /// <summary>
        /// 孩子成长日志文件
        /// </summary>
        /// <param name="context"></param>
        private void UpLoadStudentServerLogFile(HttpContext context)
        {
            // Student growth-log file: keeps the client's base name plus the stamp, stores it
            // under StudentServerLog/File, and inserts into TS51_02_StudentServerLog_Files.
            string SchoolID = context.Request["SchoolID"];
            string PersonID = context.Request["PersonID"];
            string LogID = context.Request["LogID"];
            HttpPostedFile posted = context.Request.Files["File"];
            int imgLength = posted.ContentLength;
            if (!Accepts(posted, UpLoadRules.FileExts))
            {
                return;
            }
            string st = DateTime.Now.ToString("yyyyMMddhhmmssfff");
            int indexImg = posted.FileName.LastIndexOf(".");

            string SuffixImg = posted.FileName.Substring(indexImg, posted.FileName.Length - indexImg);

            string fileName = Path.GetFileNameWithoutExtension(posted.FileName) + st + SuffixImg;
            var url = UpLoadsConfig.FileRoot + "WebSiteResourcesFiles/StudentServerLog/File/";
            var path = "WebSiteResourcesFiles\\StudentServerLog\\File\\";
            string pathImg = url + fileName;
            if (!Directory.Exists(url))
            {
                Directory.CreateDirectory(url);//判断文件夹是否存在不存在就创建
            }
            //存文件
            posted.SaveAs(pathImg);

            StringBuilder sb = new StringBuilder();
            var GUID = Guid.NewGuid().ToString();
            // Same positional column order as the other three log tables. LogID ties the file to
            // its growth-log entry.
            sb.AppendFormat(@"
                insert into TS51_02_StudentServerLog_Files
                select '{4}','{0}',GetDate(),'{1}',getdate(),'{1}',0
                    ,'{2}','{3}'
            ", SqlValue(SchoolID), SqlValue(PersonID), SqlValue(LogID), SqlValue(path + fileName), GUID);

            WSUserInfo userInfo = new WSUserInfo();
            userInfo.SchoolID = SchoolID;
            userInfo.PersonID = PersonID;
            DALMERO.DAL.Module.SchoolDAO dao = new DALMERO.DAL.Module.SchoolDAO(userInfo);
            dao.SaveUrl(sb.ToString());

            hanler.ResponseJSON(new { Error = "0", Message = "ok", FileUrl = path + fileName, PKID = GUID });

        }

        /// <summary>
        /// 上传报名试听图片
        /// </summary>
        /// <param name="context"></param>
        private void UpLoadUnFormalStudentImg(HttpContext context)
        {
            // SchoolCode becomes part of the storage folder, which is why the folder is checked
            // with IsUnder below before anything is written.
            string SchoolCode = context.Request["SchoolCode"];
            HttpPostedFile posted = context.Request.Files["Img"];
            int imgLength = posted.ContentLength;
            if (!Accepts(posted, UpLoadRules.ImgExts))
            {
                return;
            }
            string st = DateTime.Now.ToString("yyyyMMddhhmmssfff");
            int indexImg = posted.FileName.LastIndexOf(".");

            string SuffixImg = posted.FileName.Substring(indexImg, posted.FileName.Length - indexImg);

            string fileImgName = "Img" + st + SuffixImg;

            var url = UpLoadsConfig.FileRoot + "Admin/StudentUpLoadImages/" + SchoolCode + "/Img/";
            // The returned address is a "../StudentUpLoadImages//<code>//Img//" form with doubled
            // slashes, not the physical path.
            var path = "../StudentUpLoadImages//" + SchoolCode + "//Img//";

            string pathImg = url + fileImgName;
            // A SchoolCode that would place the folder outside Admin/StudentUpLoadImages/,
            // according to UpLoadRules.IsUnder, ends the request with 学校代码不正确 before any folder is
            // created.
            if (!UpLoadRules.IsUnder(url, UpLoadsConfig.FileRoot + "Admin/StudentUpLoadImages/"))
            {
                hanler.ResponseJSON(new { Error = "1", Message = "学校代码不正确" });
                return;
            }
            if (!Directory.Exists(url))
            {
                Directory.CreateDirectory(url);//判断文件夹是否存在不存在就创建
            }
            //存图片
            posted.SaveAs(pathImg);

            hanler.ResponseJSON(new { Error = "0", Message = "ok", FileUrl = path + fileImgName });

        }
        /// <summary>
        /// 保存报名数据
        /// </summary>
        /// <param name="context"></param>
        private void SaveUnFormalStudentInfo(HttpContext context)
        {
            // The whole request body is JSON deserialized into Condition. Properties absent from
            // the JSON stay null.
            Condition condition = JsonConvert.DeserializeObject<Condition>(context.Request.InputStream.ReadToString());

            string SchoolID = condition.SchoolID;
            string SchoolCode = condition.SchoolCode;
            string ClassID = condition.ClassID;
            string OpenID = condition.OpenID;
            string StudentName = condition.StudentName;
            string PhoneNo = condition.PhoneNo;
            string Age = condition.Age;
            // Only the exact value "男" maps to male. Any other value, including null or an empty
            // string, is stored as female.
            string Sex = (condition.Sex == "男" ? "male" : "female");
            string ImgUrl = condition.ImgUrl;
            Uri ImgUri;
            // The photo is copied locally only when the URL contains "qlogo" after its first
            // character, parses as an absolute URI, and its host is AvatarHost or a sub-domain of
            // it. Prefixing both sides with "." means that for AvatarHost "h", host "cdn.h" passes
            // (".cdn.h" ends with ".h") while "xh" fails (".xh" does not end with ".h").
            if (ImgUrl.IndexOf("qlogo") > 0 && Uri.TryCreate(ImgUrl, UriKind.Absolute, out ImgUri) && ("." + ImgUri.Host).EndsWith("." + UpLoadsConfig.AvatarHost))
            {//是微信的头像
                var url = UpLoadsConfig.FileRoot + "Admin/StudentUpLoadImages/" + SchoolCode + "/Img/";
                var path = "../StudentUpLoadImages//" + SchoolCode + "//Img//";
                // The same IsUnder check as the image upload, because SchoolCode again forms part
                // of the folder.
                if (!UpLoadRules.IsUnder(url, UpLoadsConfig.FileRoot + "Admin/StudentUpLoadImages/"))
                {
                    hanler.ResponseJSON(new { Error = "1", Message = "学校代码不正确" });
                    return;
                }

                // Name is the 17-digit stamp plus ".jpg". The bytes come from GetImgbyte, which
                // re-encodes the downloaded picture as PNG.
                var name = DateTime.Now.ToString("yyyyMMddhhmmssfff") + ".jpg";
                string pathImg = url + name;

                // The download happens before the folder is created, so a failed download leaves
                // no new folder behind.
                byte[] imgByte = GetImgbyte(ImgUrl);
                if (!Directory.Exists(url))
                {
                    Directory.CreateDirectory(url);//判断文件夹是否存在不存在就创建
                }

                // After saving, ImgUrl is swapped to the local relative address, so the database
                // stores the copy instead of the remote URL. Other URLs are stored unchanged.
                File.WriteAllBytes(pathImg, imgByte);//存文件
                //图片的web地址
                ImgUrl = path + name;
            }
            // Student data is read and written through a SchoolDAO built with the posted SchoolID
            // and an empty PersonID.
            WSUserInfo userInfo = new WSUserInfo();
            userInfo.SchoolID = SchoolID;
            userInfo.PersonID = "";
            DALMERO.DAL.Module.SchoolDAO dao = new DALMERO.DAL.Module.SchoolDAO(userInfo);
            // A fresh GUID is used as StudentID only when no matching student exists. Otherwise it
            // is replaced by the existing StudentID.
            string GUID = System.Guid.NewGuid().ToString();
            StringBuilder sb = new StringBuilder();
            // A phone number identifies a prospective student: an active ('A'), not-yet-formal
            // (IsFormal=0) student of this school whose Username equals PhoneNo.
            string Sql = @"select * from WX.dbo.Fenvobex_Student where StudentStatus='A' and ClientID='" + SqlValue(SchoolID) + "' and Username='" + SqlValue(PhoneNo) + "' and IsFormal=0";
            DataTable dt = dao.GetDataSet(Sql).Tables[0];
            if (dt.Rows.Count > 0)
            {//属于已经有数据的存在
                // Only the first matching row is used, even if several share the phone number.
                GUID = dt.Rows[0]["StudentID"].ToString();
                #region 存数据
                // Refreshes name, school, sex and photo of the existing student. The phone number
                // and password are left as they are.
                sb.AppendFormat(@"
                    update WX.dbo.Fenvobex_Student set StudentName='{1}',ClientId='{0}',Sex='{3}',Photo_Url='{4}'
                    where StudentID='{2}' 
                ", SqlValue(SchoolID), SqlValue(StudentName), SqlValue(GUID), Sex, SqlValue(ImgUrl));
                dao.SaveUrl(sb.ToString());

                // Checks whether the student is already linked to the requested class in this
                // school, so a repeated sign-up does not add a second link.
                Sql = @"select * from WX.dbo.School_Class_Student where StudentID='" + SqlValue(GUID) + "' and SchoolID='" + SqlValue(SchoolID) + "' and Class_ID='" + SqlValue(ClassID) + "'";
                dt = dao.GetDataSet(Sql).Tables[0];
                if (dt.Rows.Count <= 0)
                {
                    sb = new StringBuilder();
                    // New class link with a server-generated TID and the fixed values 0, '', 0, 1
                    // for Selected, ExpireStatus, IsDelete and StudyType, then 0, 0 and 1000 for
                    // ClassPrice, ClassAmount and ClassNum.
                    sb.AppendFormat(@"
                        insert into WX.dbo.School_Class_Student(
                            TID,Class_ID,StudentID,Selected,ExpireStatus,IsDelete,StudyType,LastUpdateDateTime
                            ,CreateDateTime,SchoolID,ClassPrice,ClassAmount,ClassNum
                        ) 
                        select newid() as TID,'{0}' as Class_ID,'{1}' as StudentID,0 as Selected,'' as ExpireStatus,0 IsDelete,1 as StudyType
                            ,getdate() as LastUpdateDateTime,getdate() as CreateDateTime,'{2}' as SchoolID,0,0,1000 
                    ", SqlValue(ClassID), SqlValue(GUID), SqlValue(SchoolID));
                    dao.SaveUrl(sb.ToString());
                }
                #endregion
            }
            else
            {
                // New informal student: the phone number fills both UserName and Gardian_Tel, and
                // the guardian name is the student name followed by 家长. The password is not
                // formatted into the text but supplied as @Password.
                sb.AppendFormat(@"
                    insert into WX.dbo.Fenvobex_Student (
                        StudentID,ClientId,UserName,Password,StudentName
                        ,Sex,Gardian_Name,Gardian_Tel,IsEnabled,IsFormal,StudentStatus,Photo_Url,CreateTime
                    ) 
                    select '{5}' as StudentID,'{0}','{1}' as UserName,@Password as Password,'{2}' StudentName
                        ,'{3}' as Sex,'{2}'+'家长' as Gardian_Name,'{1}' as Gardian_Tel,1 as IsEnabled,0 as IsFormal,'A' as StudentStatus
                        ,'{4}' as Photo_Url,getdate()  
                ", SqlValue(SchoolID), SqlValue(PhoneNo), SqlValue(StudentName), Sex, SqlValue(ImgUrl), GUID);
                // The password is the first 8 of the 32 hex digits of a new GUID in "N" format,
                // passed as a parameter object to SaveUrl.
                dao.SaveUrl(sb.ToString(), new { Password = Guid.NewGuid().ToString("N").Substring(0, 8) });

                Sql = @"
                    insert into WX.dbo.School_Class_Student(
                        TID,Class_ID,StudentID,Selected,ExpireStatus,IsDelete,StudyType,LastUpdateDateTime
                        ,CreateDateTime,SchoolID,ClassPrice,ClassAmount,ClassNum
                    ) 
                    select newid() as TID,'{0}' as Class_ID,'{1}' as StudentID,0 as Selected,'' as ExpireStatus,0 IsDelete,1 as StudyType
                        ,getdate() as LastUpdateDateTime,getdate() as CreateDateTime,'{2}' as SchoolID,0,0,1000 
                ";
                sb = new StringBuilder();
                // Links the new student to the class with the same fixed values as the
                // existing-student branch.
                sb.AppendFormat(Sql, SqlValue(ClassID), GUID, SqlValue(SchoolID));
                dao.SaveUrl(sb.ToString());

                // A sale-consult record is added only for a new student, and only if the school
                // has no undeleted consult with this parent phone.
                string ConsultSql = @"select * from WSchool.dbo.MS46_SaleConsult where IsDelete=0 and SchoolID='" + SqlValue(SchoolID) + "' and ParentTel='" + SqlValue(PhoneNo) + "'";
                if (dao.GetDataSet(ConsultSql).Tables[0].Rows.Count <= 0)
                {
                    // The 17-digit time stamp doubles as the consult's order number.
                    string OrderNo = DateTime.Now.ToString("yyyyMMddhhmmssfff");

                    #region 销售咨询
                    sb = new StringBuilder();
                    // The consult is marked as created by 'sync', with source 新增 and content
                    // 公开演示班, and records the student name and parent phone.
                    sb.AppendFormat(@"
                    insert into WSchool.dbo.MS46_SaleConsult(
                        TID,SchoolID,CreateDateTime,CreatePersonID,LastUpdateDateTime,LastUpdatePersonID,IsDelete
                        ,CustomSource,OrderNo,StudentName,ParentTel,Content 
                    ) 
                    select newid() as TID,'{0}' as SchoolID,getdate() as CreateDateTime,'sync' as CreatePersonID
                        ,getdate() as LastUpdateDateTime,'sync' as LastUpdatePersonID,0 as IsDelete
                        ,'新增' as CustomSource,'{1}' as OrderNo,'{2}' as StudentName,'{3}' as ParentTel,'公开演示班' as Content
                ", SqlValue(SchoolID), OrderNo, SqlValue(StudentName), SqlValue(PhoneNo));
                    #endregion
                    dao.SaveUrl(sb.ToString());
                }
            }
            // Success is reported without the StudentID, whether the student was new or updated.
            hanler.ResponseJSON(new { Error = "0", Message = "ok" });
        }


        /// <summary>
        /// 获取非正式学生的信息
        /// </summary>
        /// <param name="context"></param>
        private void GetUnFormalDetail(HttpContext context)
        {
            // Only ClassID is used from the JSON body. The SchoolDAO is built with empty school
            // and person IDs.
            Condition condition = JsonConvert.DeserializeObject<Condition>(context.Request.InputStream.ReadToString());

            string ClassID = condition.ClassID;

            WSUserInfo userInfo = new WSUserInfo();
            userInfo.SchoolID = "";
            userInfo.PersonID = "";
            DALMERO.DAL.Module.SchoolDAO dao = new DALMERO.DAL.Module.SchoolDAO(userInfo);

            // Selects active informal students who have at least one link row to the given class
            // in School_Class_Student.
            var Sql = @"select * from WX.dbo.Fenvobex_Student where StudentStatus='A' and IsFormal=0
                and StudentID in (select StudentID from WX.dbo.School_Class_Student where Class_ID='" + SqlValue(ClassID) + "')";
            DataTable dt = dao.GetDataSet(Sql).Tables[0];
            // The DataTable is passed as the Data member of the answer for hanler to serialize.
            hanler.ResponseJSON(new { Error = "0", Message = "ok", Data = dt });
        }


        /// <summary>
        /// 下载网络图片
        /// </summary>
        /// <param name="imageUrl">网络图片</param>
        /// <returns></returns>
        public static byte[] GetImgbyte(string imageUrl)
        {
            // Fetches a remote image and returns it re-encoded as PNG bytes. The caller writes
            // those bytes to disk.
            HttpWebRequest HttpWReq = (HttpWebRequest)WebRequest.Create(imageUrl);
            // Setting Proxy to null sends the request directly, without the system's default
            // proxy.
            HttpWReq.Proxy = null;
            HttpWReq.Accept = "*/*";
            HttpWReq.ContentType = "application/x-www-form-urlencoded; charset=UTF-8";
            HttpWReq.Referer = "";
            // Timeout is in milliseconds, so 30000 allows 30 seconds for the response.
            HttpWReq.Timeout = 30000;
            HttpWReq.UserAgent = "Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 6.1; Trident/5.0; SLCC2; .NET CLR 2.0.50727; .NET CLR 3.5.30729; .NET CLR 3.0.30729; Media Center PC 6.0)";
            HttpWReq.Method = "GET";
            HttpWReq.KeepAlive = false;
            // HTTP/1.0 with KeepAlive off asks the server to close the connection after the single
            // response.
            HttpWReq.ProtocolVersion = System.Net.HttpVersion.Version10;

            HttpWebResponse HttpWResp = (HttpWebResponse)HttpWReq.GetResponse();
            // GetResponse already throws WebException for 4xx and 5xx statuses, so this null
            // return covers only other non-200 statuses.
            if (HttpWResp.StatusCode != HttpStatusCode.OK)
            {
                return null;
            }

            MemoryStream body = new MemoryStream();
            HttpWResp.GetResponseStream().CopyTo(body);
            // CopyTo leaves the stream at its end. Resetting Position to 0 lets Bitmap read the
            // image from its first byte.
            body.Position = 0;
            // Decoding through Bitmap means a body that is not a supported image throws here
            // instead of being written to disk.
            System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(body);
            HttpWResp.Close();
            HttpWReq.Abort();

            using (MemoryStream ms = new MemoryStream())
            {
                // Whatever format was downloaded, the bytes returned are PNG.
                bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                ms.Flush();
                return ms.ToArray();
            }
        }


        /// <summary>
        /// 上传题库文件图片
        /// </summary>
        /// <param name="context"></param>
        private void UpLoadQsBankFile(HttpContext context)
        {
            // Question-bank files use the form key "File" and FileExts. The stamp is prefixed with
            // "-", so "q.MP3" is stored as "q-" + 17 digits + ".mp3".
            HttpPostedFile posted = context.Request.Files["File"];
            int imgLength = posted.ContentLength;
            if (!Accepts(posted, UpLoadRules.FileExts))
            {
                return;
            }
            var st = "-" + DateTime.Now.ToString("yyyyMMddhhmmssfff");
            int indexImg = posted.FileName.LastIndexOf(".");

            // The extension is lower-cased here, so the type lookup below and the stored name both
            // use the lower-case form.
            var SuffixImg = posted.FileName.Substring(indexImg, posted.FileName.Length - indexImg).ToLower();

            var fileImgName = Path.GetFileNameWithoutExtension(posted.FileName) + st + SuffixImg;

            // The extension chooses a sub-folder kind. For example, ".png" is found in ImgRule and
            // gives "Img", ".mp3" is not in ImgRule but is in AudioRule and gives "Audio", and
            // ".docx" is in neither and stays "File".
            var ImgRule = ".bmp.jpg.png.tif.gif.pcx.tga.exif.fpx.svg.psd.cdr.pcd.dxf.ufo.eps.ai.raw.wmf.webp";
            var AudioRule = ".cda.wav.mp3.wma.ra.midi.ogg.ape.flac.aac";
            var FileType = "File";
            if (ImgRule.IndexOf(SuffixImg) >= 0)
            {
                FileType = "Img";
            }
            else if (AudioRule.IndexOf(SuffixImg) >= 0)
            {
                FileType = "Audio";
            }
            // Files are grouped by kind and month. For example, an image stored in a year's fifth
            // month goes to "Img" + yyyy + "05" under QuestionBank.
            var PathTime = FileType + DateTime.Now.ToString("yyyyMM");
            var url = UpLoadsConfig.FileRoot + "WebSiteResourcesFiles/QuestionBank/" + PathTime + "/";
            var path = "WebSiteResourcesFiles\\QuestionBank\\" + PathTime + "\\";
            string pathImg = url + fileImgName;
            if (!Directory.Exists(url))
            {
                Directory.CreateDirectory(url);//判断文件夹是否存在不存在就创建
            }
            //存文件
            posted.SaveAs(pathImg);

            // The returned path is relative, with backslashes, and includes the kind-and-month
            // folder.
            hanler.ResponseJSON(new { Error = "0", Message = "ok", FileUrl = path + fileImgName });

        }

        /// <summary>
        /// 上传教材版本图片
        /// </summary>
        /// <param name="context"></param>
        private void UpLoadQsEdition(HttpContext context)
        {
            // Textbook edition images are checked against ImgExts but read from the form key
            // "File". The name is the client's base name plus "-" and the stamp.
            HttpPostedFile posted = context.Request.Files["File"];
            int imgLength = posted.ContentLength;
            if (!Accepts(posted, UpLoadRules.ImgExts))
            {
                return;
            }
            var st = "-" + DateTime.Now.ToString("yyyyMMddhhmmssfff");
            int indexImg = posted.FileName.LastIndexOf(".");

            var SuffixImg = posted.FileName.Substring(indexImg, posted.FileName.Length - indexImg).ToLower();

            var fileImgName = Path.GetFileNameWithoutExtension(posted.FileName) + st + SuffixImg;

            var url = UpLoadsConfig.FileRoot + "WebSiteResourcesFiles/QuestionBank/Edition/";
            // Unlike the question-bank files, the returned address starts with
            // UpLoadsConfig.FileUrl, so the client receives a full address rather than a relative
            // path.
            var path = UpLoadsConfig.FileUrl + "WebSiteResourcesFiles//QuestionBank//Edition//";

            string pathImg = url + fileImgName;
            if (!Directory.Exists(url))
            {
                Directory.CreateDirectory(url);//判断文件夹是否存在不存在就创建
            }
            //存图片
            posted.SaveAs(pathImg);

            hanler.ResponseJSON(new { Error = "0", Message = "ok", FileUrl = path + fileImgName });

        }

        /// <summary>
        /// 修改学院logo
        /// </summary>
        /// <param name="context"></param>
        private void UpLoadMicSchool(HttpContext context)
        {
            // The school logo folder is fixed, with no request data in it, so no IsUnder check is
            // made here. The client's base name is kept with "-" and the stamp appended.
            HttpPostedFile posted = context.Request.Files["File"];
            int imgLength = posted.ContentLength;
            if (!Accepts(posted, UpLoadRules.ImgExts))
            {
                return;
            }
            var st = "-" + DateTime.Now.ToString("yyyyMMddhhmmssfff");
            int indexImg = posted.FileName.LastIndexOf(".");

            var SuffixImg = posted.FileName.Substring(indexImg, posted.FileName.Length - indexImg).ToLower();

            var fileImgName = Path.GetFileNameWithoutExtension(posted.FileName) + st + SuffixImg;

            var url = UpLoadsConfig.FileRoot + "Admin/SchoolUpLoadImages/";
            // The returned address is relative to a page one level inside Admin
            // ("../SchoolUpLoadImages//"), not to the site root.
            var path = "..//SchoolUpLoadImages//";
            string pathImg = url + fileImgName;
            if (!Directory.Exists(url))
            {
                Directory.CreateDirectory(url);//判断文件夹是否存在不存在就创建
            }
            //存图片
            posted.SaveAs(pathImg);

            hanler.ResponseJSON(new { Error = "0", Message = "ok", FileUrl = path + fileImgName });

        }

        /// <summary>
        /// 上传微培训老师logo
        /// </summary>
        /// <param name="context"></param>
        private void UpLoadMicTeacher(HttpContext context)
        {
            // Same steps as the school logo, stored in Admin/TeacherUpLoadImages/ and returned as
            // "../TeacherUpLoadImages//" plus the stored name.
            HttpPostedFile posted = context.Request.Files["File"];
            int imgLength = posted.ContentLength;
            if (!Accepts(posted, UpLoadRules.ImgExts))
            {
                return;
            }
            var st = "-" + DateTime.Now.ToString("yyyyMMddhhmmssfff");
            int indexImg = posted.FileName.LastIndexOf(".");

            var SuffixImg = posted.FileName.Substring(indexImg, posted.FileName.Length - indexImg).ToLower();

            var fileImgName = Path.GetFileNameWithoutExtension(posted.FileName) + st + SuffixImg;

            var url = UpLoadsConfig.FileRoot + "Admin/TeacherUpLoadImages/";
            var path = "..//TeacherUpLoadImages//";
            string pathImg = url + fileImgName;
            if (!Directory.Exists(url))
            {
                Directory.CreateDirectory(url);//判断文件夹是否存在不存在就创建
            }
            //存图片
            posted.SaveAs(pathImg);

            hanler.ResponseJSON(new { Error = "0", Message = "ok", FileUrl = path + fileImgName });

        }

        /// <summary>
        /// 上传微培训课程logo
        /// </summary>
        /// <param name="context"></param>
        private void UpLoadMicCourse(HttpContext context)
        {
            // Course logos follow the same pattern, stored in Admin/MicCourseUploadImages/ with a
            // "../" relative answer.
            HttpPostedFile posted = context.Request.Files["File"];
            int imgLength = posted.ContentLength;
            if (!Accepts(posted, UpLoadRules.ImgExts))
            {
                return;
            }
            var st = "-" + DateTime.Now.ToString("yyyyMMddhhmmssfff");
            int indexImg = posted.FileName.LastIndexOf(".");

            var SuffixImg = posted.FileName.Substring(indexImg, posted.FileName.Length - indexImg).ToLower();

            var fileImgName = Path.GetFileNameWithoutExtension(posted.FileName) + st + SuffixImg;

            var url = UpLoadsConfig.FileRoot + "Admin/MicCourseUploadImages/";
            var path = "..//MicCourseUploadImages//";
            string pathImg = url + fileImgName;
            if (!Directory.Exists(url))
            {
                Directory.CreateDirectory(url);//判断文件夹是否存在不存在就创建
            }
            //存图片
            posted.SaveAs(pathImg);

            hanler.ResponseJSON(new { Error = "0", Message = "ok", FileUrl = path + fileImgName });

        }

        /// <summary>
        /// 上传微培训学员logo
        /// </summary>
        /// <param name="context"></param>
        private void UpLoadMicStudent(HttpContext context)
        {
            // Student logos follow the same pattern, stored in Admin/StudentStyleUpLoadImages/.
            HttpPostedFile posted = context.Request.Files["File"];
            int imgLength = posted.ContentLength;
            if (!Accepts(posted, UpLoadRules.ImgExts))
            {
                return;
            }
            var st = "-" + DateTime.Now.ToString("yyyyMMddhhmmssfff");
            int indexImg = posted.FileName.LastIndexOf(".");

            var SuffixImg = posted.FileName.Substring(indexImg, posted.FileName.Length - indexImg).ToLower();

            var fileImgName = Path.GetFileNameWithoutExtension(posted.FileName) + st + SuffixImg;

            var url = UpLoadsConfig.FileRoot + "Admin/StudentStyleUpLoadImages/";
            var path = "..//StudentStyleUpLoadImages//";
            string pathImg = url + fileImgName;
            if (!Directory.Exists(url))
            {
                Directory.CreateDirectory(url);//判断文件夹是否存在不存在就创建
            }
            //存图片
            posted.SaveAs(pathImg);

            hanler.ResponseJSON(new { Error = "0", Message = "ok", FileUrl = path + fileImgName });

        }


        /// <summary>
        /// 上传员工头像
        /// </summary>
        /// <param name="context"></param>
        private void UpLoadEmployee(HttpContext context)
        {
            // Employee photos are stored under WebSiteResourcesFiles/EmployeeImgs/. As with
            // edition images, the answer is prefixed with UpLoadsConfig.FileUrl.
            HttpPostedFile posted = context.Request.Files["File"];
            int imgLength = posted.ContentLength;
            if (!Accepts(posted, UpLoadRules.ImgExts))
            {
                return;
            }
            var st = "-" + DateTime.Now.ToString("yyyyMMddhhmmssfff");
            int indexImg = posted.FileName.LastIndexOf(".");

            var SuffixImg = posted.FileName.Substring(indexImg, posted.FileName.Length - indexImg).ToLower();

            var fileImgName = Path.GetFileNameWithoutExtension(posted.FileName) + st + SuffixImg;

            var url = UpLoadsConfig.FileRoot + "WebSiteResourcesFiles/EmployeeImgs/";
            var path = UpLoadsConfig.FileUrl + "WebSiteResourcesFiles//EmployeeImgs//";
            string pathImg = url + fileImgName;
            if (!Directory.Exists(url))
            {
                Directory.CreateDirectory(url);//判断文件夹是否存在不存在就创建
            }
            //存图片
            posted.SaveAs(pathImg);

            hanler.ResponseJSON(new { Error = "0", Message = "ok", FileUrl = path + fileImgName });

        }

        /// <summary>
        /// 上传课件文件
        /// </summary>
        /// <param name="context"></param>
        private void UpLoadCwFiles(HttpContext context)
        {
            HttpPostedFile posted = context.Request.Files["File"];
            string SchoolCode = context.Request["SchoolCode"];
            string FileType = context.Request["FileType"];
            // Without SchoolCode the files go to the C0064 folder, and without FileType to
            // "files". Both request values otherwise become folder names, which the IsUnder checks
            // below limit.
            string SchoolFolder = "C0064";
            string TypeFolder = "files";
            if (!string.IsNullOrEmpty(SchoolCode))
            {
                SchoolFolder = SchoolCode;
            }
            if (!string.IsNullOrEmpty(FileType))
            {
                TypeFolder = FileType;
            }
            int imgLength = posted.ContentLength;
            if (!Accepts(posted, UpLoadRules.FileExts))
            {
                return;
            }
            // Stored name is the type folder, "-" and the stamp. For example, FileType "pdf" with
            // "a.PDF" gives "pdf-" + 17 digits + ".pdf".
            var st = TypeFolder + "-" + DateTime.Now.ToString("yyyyMMddhhmmssfff");
            // For "ppt" in any letter case, the name is a GUID instead, so PPT files are named
            // independently of the upload time.
            if (TypeFolder.ToLower() == "ppt")
            {
                st = Guid.NewGuid().ToString();
            }
            // The client's original name is kept only to echo it back; it plays no part in the
            // stored name.
            var OldName = posted.FileName;
            int indexImg = posted.FileName.LastIndexOf(".");

            var SuffixImg = posted.FileName.Substring(indexImg, posted.FileName.Length - indexImg).ToLower();

            var fileImgName = st + SuffixImg;

            var url = UpLoadsConfig.FileRoot + "WebSiteResourcesFiles/" + SchoolFolder + "/LMS/" + TypeFolder + "/";
            var path = UpLoadsConfig.FileUrl + "WebSiteResourcesFiles//" + SchoolFolder + "//LMS//" + TypeFolder + "//";

            string pathImg = url + fileImgName;
            // Two checks: the folder built from SchoolFolder and TypeFolder must lie under
            // WebSiteResourcesFiles/, and the final file path must lie under that folder. Either
            // failure answers 学校代码或文件类型不正确 and nothing is written.
            if (!UpLoadRules.IsUnder(url, UpLoadsConfig.FileRoot + "WebSiteResourcesFiles/") || !UpLoadRules.IsUnder(pathImg, url))
            {
                hanler.ResponseJSON(new { Error = "1", Message = "学校代码或文件类型不正确" });
                return;
            }
            if (!Directory.Exists(url))
            {
                Directory.CreateDirectory(url);//判断文件夹是否存在不存在就创建
            }
            //存文件
            posted.SaveAs(pathImg);

            // Returns the FileUrl-based address together with the original file name, so the
            // client can show the name the user picked.
            hanler.ResponseJSON(new { Error = "0", Message = "ok", FileUrl = path + fileImgName, FileName = OldName });

        }


        /// <summary>
        /// PPT转换为H5响应处理结果
        /// </summary>
        /// <param name="context"></param>
        private void SavePPT2H5FileInfo(HttpContext context)
        {
            // Receives the outcome of a PPT-to-H5 conversion as JSON. ModelID identifies the
            // courseware row, and ChangeStatus selects the success or failure update.
            Condition condition = JsonConvert.DeserializeObject<Condition>(context.Request.InputStream.ReadToString());
            var RowID = condition.ModelID;//ModelID是课件记录的TID
            var ChangeStatus = condition.ChangeStatus;
            var H5Url = condition.H5Url;
            var ErrMSG = condition.ErrMsg;
            // The DAO is always built with this fixed SchoolID, whatever courseware the ModelID
            // refers to.
            var SchoolID = "a7c2e178-fb18-40c8-9e16-e118a6a796bf";
            WSUserInfo userInfo = new WSUserInfo();
            userInfo.SchoolID = SchoolID;
            userInfo.PersonID = "";
            DALMERO.DAL.Module.SchoolDAO dao = new DALMERO.DAL.Module.SchoolDAO(userInfo);
            StringBuilder sb = new StringBuilder();
            // Only the exact string "OK" counts as success. Any other value, including null, takes
            // the failure branch.
            if (ChangeStatus == "OK")
            {//如果转换成功
                // Two statements are sent as one batch: the courseware is marked 已完成, and each of
                // its detail rows keeps the previous FileUrl in RM1 before FileUrl is set to the
                // H5 address.
                sb.AppendFormat(@"
                    update WSchool.dbo.MS84_CwModel set CwStatus='已完成' where TID='{0}'

                    Update WSchool.dbo.TS84_01_CwModelDetail set RM1=FileUrl,FileUrl='{1}' where ModelID='{0}'
                ", SqlValue(RowID), SqlValue(H5Url));
            }
            else
            {//转换失败
                // On failure, the status becomes 转换失败 and the error message is kept in RM1. The
                // detail rows' FileUrl is left unchanged.
                sb.AppendFormat(@"
                    update WSchool.dbo.MS84_CwModel set CwStatus='转换失败',RM1='{1}' where TID='{0}' 
                ", SqlValue(RowID), SqlValue(ErrMSG));
            }
            // 存数据
            dao.SaveUrl(sb.ToString());

            // The caller receives "ok" once SaveUrl returns, for both success and failure reports.
            hanler.ResponseJSON(new { Error = "0", Message = "ok" });

        }






        /// <summary>
        /// Returning false makes ASP.NET create a new handler for each request. This is required
        /// here because action and hanler hold that request's state.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }



        /// <summary>
        /// Shared JSON body shape for three actions. The student fields serve
        /// SaveUnFormalStudentInfo and GetUnFormalDetail; properties missing from a body stay null.
        /// </summary>
        public class Condition
        {
            public string SchoolID { get; set; }
            public string SchoolCode { get; set; }
            public string ClassID { get; set; }
            public string OpenID { get; set; }
            public string StudentName { get; set; }
            public string PhoneNo { get; set; }
            public string Age { get; set; }
            public string Sex { get; set; }
            public string ImgUrl { get; set; }

            /// <summary>
            /// These four fields are filled only by the PPT-to-H5 conversion report read in
            /// SavePPT2H5FileInfo.
            /// </summary>
            public string ModelID { get; set; }
            public string ChangeStatus { get; set; }
            public string H5Url { get; set; }
            public string ErrMsg { get; set; }
        }
    }
}
