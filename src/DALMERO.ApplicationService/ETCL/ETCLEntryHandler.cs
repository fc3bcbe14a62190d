/*
 * Handles HTTP requests for spreadsheet import, picking one of three operations from the "action"
 * parameter and replying with JSON through a shared WxAjaxHandler. DownloadTemplate reads a JSON
 * body, looks the module up in ETCLConfig.xml and returns the URL of a cached template workbook,
 * building the file through ExportBLL when it is not yet on disk. ProcessETCL saves an uploaded
 * Excel file, matches every sheet except the rules sheet to a config row by its text, creates the
 * named ExcelWorkSheetETLTemplate class from the DALMERO.BLL assembly, and gathers per-sheet
 * results. ProcessETCL1 runs the same sheet loop on a workbook read from a fixed path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using Aspose.Cells;
using Newtonsoft.Json;
using DALMERO.ApplicationService.Base;
using DALMERO.BLL.Module;
using DALMERO.Infrastructure.Utility.App;
using DALMERO.Infrastructure.Utility.ETCL;
using DALMERO.Infrastructure.Utility.ExtensionMethod;
using DALMERO.Utility;
using System.Data;

namespace DALMERO.ApplicationService.ETCL
{
    public class ETCLEntryHandler : IHttpHandler
    {
        /// <summary>
        /// Writes every JSON reply; ProcessRequest sets its CurrentContext before dispatch so
        /// replies go to the current response.
        /// </summary>
        private WxAjaxHandler hanler = new WxAjaxHandler();
        /// <summary>
        /// Set for each request from the "action" parameter and read by codeHandle to choose the
        /// operation.
        /// </summary>
        private string action = string.Empty;

        public void ProcessRequest(HttpContext context)
        {
            HttpRequest request = context.Request;
            context.Response.ContentType = "text/html";
            action = request.Params["action"];
            hanler.CurrentContext = context;
            codeHandle(context);
        }
        void codeHandle(HttpContext context)
        {
            switch (action)
            {
                case "DownloadTemplate":
                    DownloadTemplate(context);
                    break;
                case "ProcessETCL":
                    ProcessETCL(context);
                    break;
                case "ProcessETCL1":
                    ProcessETCL1(context);
                    break;
                // A missing or unknown action writes nothing, leaving the response body empty.
                default:
                    return;
            }
        }
        /// <summary>
        /// Shape of the JSON body read by DownloadTemplate; only name is used there.
        /// </summary>
        private class ExcelEntity
        {
            public string name { get; set; }
            public string SchoolID { get; set; }
            public string PersonID { get; set; }

        }
        void DownloadTemplate(HttpContext context)
        {
            // The whole request body is read as JSON; a body that is not valid JSON makes
            // DeserializeObject throw.
            var data = context.Request.InputStream.ReadToString();
            var name = JsonConvert.DeserializeObject<ExcelEntity>(data).name;
            if (!string.IsNullOrEmpty(name))
            {
                string configFilePath = HttpContext.Current.Request.MapPath("~") + "/ETCL/ETCLConfig.xml";
                string importRolePath = HttpContext.Current.Request.MapPath("~") + "/ETCL/ImportRole.xml";
                DataSet configSet = new DataSet();
                configSet.ReadXml(configFilePath);
                DataSet importRoleSet = new DataSet();
                importRoleSet.ReadXml(importRolePath);

                // Defaults used when no config row matches the name, giving the file name
                // Model_0.xlsx.
                var group = "0";
                var text = "Model";
                //获取指定模块的配置信息
                DataTable configTable = configSet.Tables[0];
                // Single quotes are doubled so the name forms a valid DataTable.Select string
                // literal, for example a'b becomes 'a''b'.
                var rows = configTable.Select(" id='" + name.Replace("'", "''") + "'");
                if (rows.Length != 0)
                {
                    if (configTable.Columns.Contains("level"))
                        group = rows[0]["level"].ToString();
                    if (configTable.Columns.Contains("text"))
                        text = rows[0]["text"].ToString() + "_Model";
                }

                // For example, text "Student" with level "2" gives Student_Model_2.xlsx.
                string filename = text + "_" + group + ".xlsx";
                string folderpath = ImportConfig.FileRoot + "ImportTemp/Model/";
                string folderurl = ImportConfig.FileUrl + "ImportTemp/Model/";
                string path = folderpath + filename;
                string dburl = folderurl + filename;
                if (!Directory.Exists(folderpath))
                {
                    Directory.CreateDirectory(folderpath);
                }
                // A template is built only when its file is missing; an existing file is returned
                // as it is, so a changed config is not picked up until that file is removed.
                if (!File.Exists(path))
                {
                    var userInfo = new WSUserInfo();
                    NPOI.SS.UserModel.IWorkbook workbook = new NPOI.XSSF.UserModel.XSSFWorkbook();
                    new ExportBLL(userInfo).AddImportRole(workbook, configSet, importRoleSet, name, path);
                }
                // The reply carries the public URL under FileUrl, not the disk path.
                hanler.ResponseJSON(new { code = "200", path = dburl });
                return;
            }
            // Reached when the body's name is null or empty.
            hanler.ResponseJSON(new { code = "201", error = "未找到相应的模板名称" });
        }
        void ProcessETCL(HttpContext context)
        {
            string configFilePath = HttpContext.Current.Request.MapPath("~") + "/ETCL/ETCLConfig.xml";
            string importRolePath = HttpContext.Current.Request.MapPath("~") + "/ETCL/ImportRole.xml";
            DataSet configSet = new DataSet();
            configSet.ReadXml(configFilePath);
            DataSet importRoleSet = new DataSet();
            importRoleSet.ReadXml(importRolePath);
            var userInfo = new WSUserInfo();
            // The IDs are taken from the request's form or query values; userInfo is later passed
            // to every sheet handler's constructor.
            string SchoolID = context.Request["SchoolID"];
            string PersonID = context.Request["PersonID"];
            userInfo.SchoolID = SchoolID;
            userInfo.PersonID = PersonID;
            // Both IDs are checked before any file work; a missing one gives code 202.
            if (string.IsNullOrEmpty(SchoolID))
            {
                hanler.ResponseJSON(new { code = "202", error = "学校ID不能为空." });
                return;
            }
            if (string.IsNullOrEmpty(PersonID))
            {
                hanler.ResponseJSON(new { code = "202", error = "登录人ID不能为空." });
                return;
            }

            //检查虚拟路径是否存在，若不存在则创建
            string tempPath = ImportConfig.FileRoot + "ImportTemp/Import/";
            // Each call purges uploads that are seven or more days old; a folder that was just
            // created has nothing to purge.
            if (!Directory.Exists(tempPath))
            {
                Directory.CreateDirectory(tempPath);
            }
            else
            {
                var files = Directory.GetFiles(tempPath).Select((filePath) =>
                {
                    return new FileInfo(filePath);
                });
                foreach (var file in files)
                {
                    // TimeSpan.Days counts whole days, so a file 6 days and 23 hours old is kept.
                    if ((DateTime.Now - file.CreationTime).Days >= 7)
                    {
                        file.Delete();
                    }
                }
            }

            HttpPostedFile upfile = context.Request.Files["fileExcel"];
            // A missing file, or one whose extension HasExtension rejects, gets code 202 before
            // anything is saved.
            if (upfile == null || !UpLoadRules.HasExtension(upfile.FileName, ".xls.xlsx"))
            {
                hanler.ResponseJSON(new { code = "202", error = "请上传 Excel 文件（.xls、.xlsx）." });
                return;
            }
            // The name is a 17-digit timestamp down to milliseconds plus the original extension,
            // so uploads in different milliseconds do not overwrite each other.
            string fileName = DateTime.Now.ToString("yyyyMMddHHmmssfff") + Path.GetExtension(upfile.FileName);
            string uploadPath = tempPath + fileName;
            // Returned as dbPath on failure, so the client can fetch the saved workbook.
            string url = ImportConfig.FileUrl + "ImportTemp/Import/" + fileName;
            if (upfile != null)
            {
                upfile.SaveAs(uploadPath);
            }
            // Starts true and is cleared by any sheet that has no config row, whose handler cannot
            // be loaded, or whose Process returns false.
            bool isSuccess = true;
            var results = new List<object>();
            var doc = new Workbook();
            doc.Open(uploadPath);
            for (int i = 0; i < doc.Worksheets.Count; i++)
            {
                // The rules sheet is skipped; every other sheet must be named after the text of a
                // config row.
                if (doc.Worksheets[i].Name != "导入规则")
                {
                    var rows = configSet.Tables[0].Select(string.Format(" text='{0}' ", doc.Worksheets[i].Name.Replace("'", "''")));
                    if (rows.Length == 0)
                    {
                        isSuccess = false;
                        results.Add(new { success = false, msg = $"系统EXCEL配置模板中不包含 {doc.Worksheets[i].Name}", sheetText = doc.Worksheets[i].Name });
                        continue;
                    }
                    //根据名称加载动态类
                    var handlerObj = Assembly.Load("DALMERO.BLL").CreateInstance(rows[0]["name"].ToString(), false
                       , System.Reflection.BindingFlags.Default, null, new object[] { userInfo }, null, null) as ExcelWorkSheetETLTemplate;

                    if (handlerObj != null)
                    {
                        ImportingResult importingResult = default(ImportingResult);
                        // Process fills importingResult by ref; &= keeps isSuccess false once any
                        // sheet has failed.
                        isSuccess &= handlerObj.Process(doc.Worksheets[i], ref importingResult);
                        // Check results are grouped into counts per ServerityLevel, for example
                        // three results at one level and one at another give two entries with
                        // counts 3 and 1.
                        results.Add(new
                        {
                            success = true,
                            isOk = importingResult.IsSuccess,
                            checkResult = importingResult.CheckResults == null ? null : importingResult.CheckResults.GroupBy(result => result.ServerityLevel).Select(temp => new { Key = temp.Key, Count = temp.Count() }),
                            IsExistsData = importingResult.IsExistsData,
                            count = importingResult.ImportedRowCount,
                            sheetText = doc.Worksheets[i].Name
                        });
                        // Saved after each processed sheet, so the handler's changes to the sheet
                        // end up in the uploaded file that dbPath points to.
                        doc.Save(uploadPath);
                    }
                    else
                    {
                        isSuccess = false;
                        results.Add(new { success = false, msg = $"系统EXCEL配置的处理类 {rows[0]["name"]} 无法加载", sheetText = doc.Worksheets[i].Name });
                    }

                }
            }
            // Code 200 is returned only when every sheet succeeded; otherwise 201 comes with
            // per-sheet results and the file URL.
            if (isSuccess)
            {
                hanler.ResponseJSON(new { code = "200", msg = "import success.", results = results });
            }
            else
            {
                hanler.ResponseJSON(new { code = "201", msg = "process failed.", results = results, dbPath = url });
            }
        }
        void ProcessETCL1(HttpContext context)
        {
            string configFilePath = HttpContext.Current.Request.MapPath("~") + "/ETCL/ETCLConfig.xml";
            string importRolePath = HttpContext.Current.Request.MapPath("~") + "/ETCL/ImportRole.xml";
            DataSet configSet = new DataSet();
            configSet.ReadXml(configFilePath);
            DataSet importRoleSet = new DataSet();
            importRoleSet.ReadXml(importRolePath);

            var userInfo = new WSUserInfo();
            string SchoolID = context.Request["SchoolID"];
            string PersonID = context.Request["PersonID"];
            userInfo.SchoolID = SchoolID;
            userInfo.PersonID = PersonID;
            if (string.IsNullOrEmpty(SchoolID))
            {
                hanler.ResponseJSON(new { code = "202", error = "学校ID不能为空." });
                return;
            }
            if (string.IsNullOrEmpty(PersonID))
            {
                hanler.ResponseJSON(new { code = "202", error = "登录人ID不能为空." });
                return;
            }

            // Reads a workbook from a fixed path on disk instead of an upload; the sheet loop
            // below works as in ProcessETCL.
            string path = "E://WebSiteFiles//schoolsite//ImportTemp//Import//222.xlsx";
            bool isSuccess = true;
            var results = new List<object>();
            var doc = new Workbook();
            doc.Open(path);
            for (int i = 0; i < doc.Worksheets.Count; i++)
            {
                if (doc.Worksheets[i].Name != "导入规则")
                {
                    var rows = configSet.Tables[0].Select(string.Format(" text='{0}' ", doc.Worksheets[i].Name.Replace("'", "''")));
                    if (rows.Length == 0)
                    {
                        isSuccess = false;
                        results.Add(new { success = false, msg = $"系统EXCEL配置模板中不包含 {doc.Worksheets[i].Name}", sheetText = doc.Worksheets[i].Name });
                        continue;
                    }
                    //根据名称加载动态类
                    var handlerObj = Assembly.Load("DALMERO.BLL").CreateInstance(rows[0]["name"].ToString(), false
                       , System.Reflection.BindingFlags.Default, null, new object[] { userInfo }, null, null) as ExcelWorkSheetETLTemplate;

                    if (handlerObj != null)
                    {
                        ImportingResult importingResult = default(ImportingResult);
                        isSuccess &= handlerObj.Process(doc.Worksheets[i], ref importingResult);
                        results.Add(new
                        {
                            success = true,
                            isOk = importingResult.IsSuccess,
                            checkResult = importingResult.CheckResults == null ? null : importingResult.CheckResults.GroupBy(result => result.ServerityLevel).Select(temp => new { Key = temp.Key, Count = temp.Count() }),
                            IsExistsData = importingResult.IsExistsData,
                            count = importingResult.ImportedRowCount,
                            sheetText = doc.Worksheets[i].Name
                        });
                        // Changes are written back to the same fixed path after each sheet.
                        doc.Save(path);
                    }
                    else
                    {
                        isSuccess = false;
                        results.Add(new { success = false, msg = $"系统EXCEL配置的处理类 {rows[0]["name"]} 无法加载", sheetText = doc.Worksheets[i].Name });
                    }

                }
            }
            if (isSuccess)
            {
                hanler.ResponseJSON(new { code = "200", msg = "import success.", results = results });
                return;
            }
            // dbPath is empty because no uploaded file URL exists in this path.
            hanler.ResponseJSON(new { code = "201", msg = "process failed.", results = results, dbPath = "" });
        }
        /// <summary>
        /// False, because the action and hanler fields hold state for a single request.
        /// </summary>
        public bool IsReusable
        {
            get { return false; }
        }
    }
}
