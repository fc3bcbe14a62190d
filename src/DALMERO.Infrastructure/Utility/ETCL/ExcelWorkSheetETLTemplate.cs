/*
 * Reads one worksheet against the import rules in ETCL/ImportRole.xml and writes the check results
 * back into that sheet. Subclasses implement Process, which is expected to call Extract to get
 * each data row as a field-to-text map, with row-level errors collected in a shared CheckResult
 * list. Annotate then writes those results into a new column. Extract and Annotate both key on the
 * same 0-based NPOI row index, so one list links them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Aspose.Cells;
using DALMERO.Infrastructure.Utility.App;
using NPOI.SS.UserModel;

namespace DALMERO.Infrastructure.Utility.ETCL
{
    /// <summary>
    /// Excel 导入（抽取、转换、检查、装载）一个工作表的模板：ETCLConfig.xml 的 name 指向 DALMERO.BLL 中的子类
    /// </summary>
    public abstract class ExcelWorkSheetETLTemplate
    {
        /// <summary>
        /// 导入到的学校及操作人
        /// </summary>
        protected BasicUserInfo CurrentUserInfo { get; private set; }

        /// <summary>
        /// The user is stored once here; subclasses read it through CurrentUserInfo.
        /// </summary>
        protected ExcelWorkSheetETLTemplate(BasicUserInfo pUserInfo)
        {
            this.CurrentUserInfo = pUserInfo;
        }

        /// <summary>
        /// 检查并装载工作表，把检查结果写回工作表；没有错误且已装载时返回 true
        /// </summary>
        public abstract bool Process(Worksheet sheet, ref ImportingResult result);

        #region 抽取与检查
        /// <summary>
        /// 导入规则文件：网站根目录下的 ETCL/ImportRole.xml（每条规则 id、column、field、required、format、remark）
        /// </summary>
        public static string ImportRolePath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ETCL", "ImportRole.xml"); }
        }

        /// <summary>
        /// 按导入规则 pID 读出各数据行（行号 → field → 单元格文本），按表头文字找列；缺列、必填为空、格式不符的记入 pChecks；全空的行略过
        /// </summary>
        protected List<KeyValuePair<int, Dictionary<string, string>>> Extract(ISheet pSheet, string pID, List<CheckResult> pChecks)
        {
            DataSet roleSet = new DataSet();
            // The rule file is read again on every Extract call, so edits to it apply without a
            // restart.
            roleSet.ReadXml(ImportRolePath);
            // Doubling single quotes keeps the id from breaking the DataTable filter expression.
            DataRow[] rules = roleSet.Tables[0].Select("id='" + pID.Replace("'", "''") + "'");
            IRow head = pSheet.GetRow(0);
            // Each rule maps to the first header cell whose trimmed text equals its column title,
            // or -1 if there is none. For example, rules "姓名" and "手机" on a header reading 手机, 姓名
            // give [1, 0].
            int[] columns = rules.Select(rule => head == null ? -1
                : head.Cells.Where(c => Text(c) == rule["column"].ToString()).Select(c => c.ColumnIndex).DefaultIfEmpty(-1).First()).ToArray();
            for (int i = 0; i < rules.Length; i++)
            {
                if (columns[i] < 0)
                {
                    pChecks.Add(new CheckResult { RowIndex = 0, ColumnIndex = i, ServerityLevel = ServerityLevel.Error, Message = "缺少列“" + rules[i]["column"] + "”" });
                }
            }
            var rows = new List<KeyValuePair<int, Dictionary<string, string>>>();
            // Row 0 is the header, so data starts at 1; LastRowNum is inclusive.
            for (int r = 1; r <= pSheet.LastRowNum; r++)
            {
                IRow row = pSheet.GetRow(r);
                // A missing column reads as empty text. A required rule with a missing column
                // therefore also reports "不能为空" on every row that is not blank.
                string[] values = columns.Select(c => c < 0 || row == null ? "" : Text(row.GetCell(c))).ToArray();
                // Rows with no text in any ruled column are skipped and get no checks.
                if (values.All(v => v.Length == 0))
                {
                    continue;
                }
                var data = new Dictionary<string, string>();
                for (int i = 0; i < rules.Length; i++)
                {
                    // Empty values are only checked against "required"; the format is tested only
                    // on non-empty text.
                    string message = values[i].Length == 0 ? (rules[i]["required"].ToString() == "1" ? "不能为空" : null)
                        : IsValid(rules[i]["format"].ToString(), values[i]) ? null : "格式不正确（" + rules[i]["remark"] + "）";
                    if (message != null)
                    {
                        pChecks.Add(new CheckResult { RowIndex = r, ColumnIndex = columns[i], ServerityLevel = ServerityLevel.Error, Message = rules[i]["column"] + message });
                    }
                    // Invalid values are still kept in the map, so callers must look at pChecks
                    // before loading. If two rules share a field, the later one wins.
                    data[rules[i]["field"].ToString()] = values[i];
                }
                rows.Add(new KeyValuePair<int, Dictionary<string, string>>(r, data));
            }
            return rows;
        }

        /// <summary>
        /// 在表头最后一列之后加“导入结果”列，写入各行的检查结果
        /// </summary>
        protected static void Annotate(ISheet pSheet, IEnumerable<CheckResult> pChecks)
        {
            IRow head = pSheet.GetRow(0) ?? pSheet.CreateRow(0);
            // LastCellNum is one past the last cell and -1 for a row with no cells, so the result
            // column always lands just after the header.
            int column = Math.Max((int)head.LastCellNum, 0);
            head.CreateCell(column).SetCellValue("导入结果");
            // Checks are merged per row, and their ColumnIndex is not used here.
            foreach (var rowChecks in pChecks.GroupBy(c => c.RowIndex))
            {
                IRow line = pSheet.GetRow(rowChecks.Key) ?? pSheet.CreateRow(rowChecks.Key);
                string text = string.Join("；", rowChecks.Select(c => c.Message));
                // The header row can hold both its own messages and the title, so its text keeps
                // the "导入结果" label in front.
                line.CreateCell(column).SetCellValue(rowChecks.Key == 0 ? "导入结果：" + text : text);
            }
        }

        /// <summary>
        /// 单元格文本（日期为 yyyy-MM-dd，数字不带格式）
        /// </summary>
        private static string Text(ICell pCell)
        {
            if (pCell == null)
            {
                return "";
            }
            // Excel keeps dates as numbers, so the date format has to be tested before the plain
            // numeric branch.
            if (pCell.CellType == CellType.Numeric && DateUtil.IsCellDateFormatted(pCell))
            {
                return ((DateTime)pCell.DateCellValue).ToString("yyyy-MM-dd");
            }
            // Numbers use invariant formatting, so 3.0 reads as "3" and a phone number stays
            // "13800000000".
            return (pCell.CellType == CellType.Numeric ? pCell.NumericCellValue.ToString(CultureInfo.InvariantCulture) : pCell.ToString()).Trim();
        }

        /// <summary>
        /// 是否符合格式：int、decimal、date、mobile（11 位手机号）、sex（男、女），其他不限
        /// </summary>
        private static bool IsValid(string pFormat, string pValue)
        {
            int i;
            decimal d;
            DateTime t;
            switch (pFormat)
            {
                // Parsing uses the current culture, so "1,000" may fail here while passing the
                // decimal check.
                case "int": return int.TryParse(pValue, out i);
                case "decimal": return decimal.TryParse(pValue, NumberStyles.Number, CultureInfo.InvariantCulture, out d);
                case "date": return DateTime.TryParse(pValue, CultureInfo.InvariantCulture, DateTimeStyles.None, out t);
                // The pattern is "1" plus exactly ten digits, eleven in all.
                case "mobile": return Regex.IsMatch(pValue, @"^1\d{10}$");
                case "sex": return pValue == "男" || pValue == "女";
                default: return true;
            }
        }
        #endregion
    }

    /// <summary>
    /// 检查结果的级别
    /// </summary>
    public enum ServerityLevel
    {
        Info,
        Warning,
        Error
    }

    /// <summary>
    /// 一条检查结果：行、列（从 0 起）及说明
    /// </summary>
    public class CheckResult
    {
        public int RowIndex { get; set; }

        public int ColumnIndex { get; set; }

        public string Message { get; set; }

        public ServerityLevel ServerityLevel { get; set; }
    }

    /// <summary>
    /// 一个工作表的导入结果
    /// </summary>
    public struct ImportingResult
    {
        public bool IsSuccess { get; set; }

        public IEnumerable<CheckResult> CheckResults { get; set; }

        /// <summary>
        /// 是否有数据库中已存在的行
        /// </summary>
        public bool IsExistsData { get; set; }

        public int ImportedRowCount { get; set; }
    }
}
