/*
 * Checks the rows that the base template extracts from the Student sheet, then inserts either all
 * of them in one transaction or none. Extract fills the shared checks list with its own findings.
 * This method adds errors for guardian phones that repeat within the sheet and for phones already
 * stored as user names. Students are added only when no Error-level check exists and at least one
 * row was read; a failure rolls back and rethrows. The checks are then written onto the sheet and
 * summarized in the result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Aspose.Cells;
using DALMERO.DAL.Base;
using DALMERO.DAL.Module;
using DALMERO.Infrastructure.Utility.App;
using DALMERO.Infrastructure.Utility.ETCL;

namespace DALMERO.BLL.Module
{
    /// <summary>
    /// 学生导入（ETCLConfig.xml 的 Student 工作表）：家长电话即学生登录账号，不得在表中或库中重复；有任何错误时一行也不导入
    /// </summary>
    public class StudentImportETL : ExcelWorkSheetETLTemplate
    {
        public StudentImportETL(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        public override bool Process(Worksheet sheet, ref ImportingResult result)
        {
            var checks = new List<CheckResult>();
            var rows = Extract(sheet.Sheet, "Student", checks);
            // Blank phones are left out, so empty cells never count as duplicates. Every row of a
            // repeated group is flagged: three rows sharing one phone give three errors.
            foreach (var same in rows.Where(r => r.Value["Gardian_Tel"].Length > 0).GroupBy(r => r.Value["Gardian_Tel"]).Where(g => g.Count() > 1).SelectMany(g => g))
            {
                checks.Add(new CheckResult { RowIndex = same.Key, ServerityLevel = ServerityLevel.Error, Message = "家长电话在表中重复" });
            }
            // All phones, blank ones included, go to the lookup as one comma-joined string.
            DataTable exists = new StudentInfoDAO(CurrentUserInfo).GetExistUserName(string.Join(",", rows.Select(r => r.Value["Gardian_Tel"]))).Tables[0];
            // User names are matched case-insensitively against the sheet's phone values.
            var used = new HashSet<string>(exists.Rows.Cast<DataRow>().Select(r => r["UserName"].ToString()), StringComparer.OrdinalIgnoreCase);
            foreach (var row in rows.Where(r => used.Contains(r.Value["Gardian_Tel"])))
            {
                checks.Add(new CheckResult { RowIndex = row.Key, ServerityLevel = ServerityLevel.Error, Message = "家长电话已是学生账号" });
            }
            // Errors from Extract block the import as well as the two checks above; lower
            // severities do not.
            bool success = !checks.Any(c => c.ServerityLevel == ServerityLevel.Error);
            if (success && rows.Count > 0)
            {
                IDbTransaction tran = new TransactionHelper(CurrentUserInfo).CreateTransaction();
                // Disposing the connection here closes it after either the commit or the rollback.
                using (tran.Connection)
                {
                    try
                    {
                        foreach (var row in rows)
                        {
                            var data = row.Value;
                            // Any Sex value other than "女", blank included, is stored as male.
                            new StudentOrderDAO(CurrentUserInfo).AddStudent(data["StudentName"], data["Sex"] == "女" ? "female" : "male", data["Gardian_Name"],
                                data["Gardian_Tel"], data["Birthday"], tran);
                        }
                        tran.Commit();
                    }
                    catch
                    {
                        tran.Rollback();
                        // Rethrowing skips Annotate and the result assignment, so the caller sees
                        // the exception instead of a result.
                        throw;
                    }
                }
            }
            Annotate(sheet.Sheet, checks);
            // IsExistsData is true whenever any phone already exists as a user name.
            // ImportedRowCount is 0 whenever an error blocked the import.
            result = new ImportingResult { IsSuccess = success, CheckResults = checks, IsExistsData = used.Count > 0, ImportedRowCount = success ? rows.Count : 0 };
            return success;
        }
    }
}
