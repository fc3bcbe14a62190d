/*
 * Writes Excel workbooks with NPOI. ExportToExcel lays out a header that may span several rows
 * with merged cells and fills data rows from a DataTable, keyed by the HeadID values of the last
 * header row. It saves the .xlsx under ExportFiles in the application root and returns a relative
 * path. AddImportRole builds an import template from two configuration DataSets. The constructor
 * keeps nothing from its argument.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using DALMERO.Infrastructure.Utility.App;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;

namespace DALMERO.BLL.Module
{
    /// <summary>
    /// Excel 导出 BLL：按表头行写出 .xlsx 文件，返回下载地址
    /// </summary>
    public class ExportBLL
    {
        #region 表头
        /// <summary>
        /// 表头单元格（colspan 为纵向跨行数，rowspan 为横向跨列数）
        /// </summary>
        public class HeadColumns
        {
            public int rn { get; set; }
            public string HeadText { get; set; }
            public int colspan { get; set; }
            public int rowspan { get; set; }
            public string HeadID { get; set; }
        }

        /// <summary>
        /// 一行表头
        /// </summary>
        public class Head
        {
            public List<HeadColumns> Rows { get; set; }
        }
        #endregion

        /// <summary>
        /// 导出文件所在的目录（应用程序根目录下）
        /// </summary>
        public const string ExportFolder = "ExportFiles";

        public ExportBLL(BasicUserInfo pUserInfo)
        {
        }

        /// <summary>
        /// 导出 Excel：表头各行从第 0 列起依次排列，数据列为最后一行表头的 HeadID（__rn 为行号）；
        /// 表名、文件名取自标题，去掉表名、文件名中不允许的字符
        /// </summary>
        /// <returns>文件的下载地址</returns>
        public object ExportToExcel(string pTitle, List<Head> pHeads, DataTable pData)
        {
            IWorkbook book = new XSSFWorkbook();
            ISheet sheet = book.CreateSheet(WorkbookUtil.CreateSafeSheetName(pTitle));
            for (int r = 0; r < pHeads.Count; r++)
            {
                IRow row = sheet.GetRow(r) ?? sheet.CreateRow(r);
                int col = 0;
                foreach (HeadColumns head in pHeads[r].Rows)
                {
                    row.CreateCell(col).SetCellValue(head.HeadText);
                    // The vertical span is clamped to the header rows so that a merge never
                    // reaches into data rows. For example, with 2 header rows, a cell at r=0 with
                    // colspan=3 gives min(0+3, 2)-1 = 1 and merges rows 0-1. A span of 0 counts as
                    // 1.
                    int lastRow = Math.Min(r + Math.Max(head.colspan, 1), pHeads.Count) - 1;
                    int lastCol = col + Math.Max(head.rowspan, 1) - 1;
                    if (lastRow > r || lastCol > col)
                    {
                        sheet.AddMergedRegion(new CellRangeAddress(r, lastRow, col, lastCol));
                    }
                    // Columns are counted per row from 0, regardless of merges from the rows
                    // above.
                    col = lastCol + 1;
                }
            }
            // Data columns follow the last header row only; with no header rows there are no
            // columns, and data rows get no cells.
            List<string> columns = pHeads.Count == 0 ? new List<string>() : pHeads.Last().Rows.Select(h => h.HeadID).ToList();
            for (int i = 0; i < pData.Rows.Count; i++)
            {
                IRow row = sheet.CreateRow(pHeads.Count + i);
                for (int c = 0; c < columns.Count; c++)
                {
                    // __rn yields a 1-based row number; a HeadID that is missing from the table
                    // gives an empty cell rather than an exception.
                    string value = columns[c] == "__rn" ? (i + 1).ToString()
                        : pData.Columns.Contains(columns[c]) ? pData.Rows[i][columns[c]].ToString() : "";
                    row.CreateCell(c).SetCellValue(value);
                }
            }
            // Characters that are invalid in file names split the title and are replaced by
            // underscores, so "a/b" becomes "a_b" followed by "_" and a millisecond timestamp that
            // separates repeated exports.
            string name = string.Join("_", pTitle.Split(Path.GetInvalidFileNameChars())) + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".xlsx";
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ExportFolder);
            Directory.CreateDirectory(folder);
            using (FileStream stream = new FileStream(Path.Combine(folder, name), FileMode.Create))
            {
                book.Write(stream);
            }
            // The path is relative to the application root and uses / so it can serve as a URL
            // path.
            return ExportFolder + "/" + name;
        }

        #region 导入模板
        /// <summary>
        /// 写出导入模板：名为配置 text 的数据表（表头为导入规则各列）及“导入规则”表；配置中没有 pName 时只有“导入规则”表
        /// </summary>
        /// <param name="pConfigSet">ETCLConfig.xml</param>
        /// <param name="pImportRoleSet">ImportRole.xml</param>
        /// <param name="pPath">.xlsx 文件路径（目录已存在）</param>
        public void AddImportRole(IWorkbook pWorkbook, DataSet pConfigSet, DataSet pImportRoleSet, string pName, string pPath)
        {
            // The quoted filter for DataTable.Select doubles single quotes, so a name that
            // contains a quote still forms a valid expression.
            string id = "id='" + pName.Replace("'", "''") + "'";
            DataRow[] config = pConfigSet.Tables[0].Select(id);
            // Rules are looked up only when the name exists in the config, so an unknown name
            // yields only a rules sheet with no rows.
            DataRow[] rules = config.Length == 0 ? new DataRow[0] : pImportRoleSet.Tables[0].Select(id);
            if (config.Length > 0)
            {
                IRow head = pWorkbook.CreateSheet(config[0]["text"].ToString()).CreateRow(0);
                for (int i = 0; i < rules.Length; i++)
                {
                    head.CreateCell(i).SetCellValue(rules[i]["column"].ToString());
                }
            }
            ISheet ruleSheet = pWorkbook.CreateSheet("导入规则");
            string[] titles = { "列名", "是否必填", "说明" };
            IRow title = ruleSheet.CreateRow(0);
            for (int c = 0; c < titles.Length; c++)
            {
                title.CreateCell(c).SetCellValue(titles[c]);
            }
            for (int i = 0; i < rules.Length; i++)
            {
                IRow row = ruleSheet.CreateRow(i + 1);
                row.CreateCell(0).SetCellValue(rules[i]["column"].ToString());
                // Only the text "1" counts as required; any other value shows 否.
                row.CreateCell(1).SetCellValue(rules[i]["required"].ToString() == "1" ? "是" : "否");
                row.CreateCell(2).SetCellValue(rules[i]["remark"].ToString());
            }
            using (FileStream stream = new FileStream(pPath, FileMode.Create))
            {
                pWorkbook.Write(stream);
            }
        }
        #endregion
    }
}
