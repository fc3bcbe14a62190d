// Stand-in: replaces Aspose.Cells (it needs a paid licence), handing on to NPOI.
// Only the members that ETCLEntryHandler calls, plus Worksheet.Sheet (the NPOI sheet) for the ETL classes that read and annotate it.
using System.Collections.Generic;
using System.IO;
using NPOI.SS.UserModel;

namespace Aspose.Cells
{
    /// <summary>An Excel workbook (.xls or .xlsx) read into memory by NPOI.</summary>
    public class Workbook
    {
        private IWorkbook _book;

        /// <summary>The sheets, in workbook order.</summary>
        public WorksheetCollection Worksheets { get; private set; }

        /// <summary>Reads the file (the format is detected from its content).</summary>
        public void Open(string path)
        {
            using (var stream = File.OpenRead(path))
            {
                _book = WorkbookFactory.Create(stream);
            }
            Worksheets = new WorksheetCollection(_book);
        }

        /// <summary>Writes the workbook, with any changes, to the file (overwritten).</summary>
        public void Save(string path)
        {
            using (var stream = new FileStream(path, FileMode.Create))
            {
                _book.Write(stream);
            }
        }
    }

    /// <summary>The sheets of a workbook.</summary>
    public class WorksheetCollection
    {
        private readonly List<Worksheet> _sheets = new List<Worksheet>();

        internal WorksheetCollection(IWorkbook book)
        {
            for (int i = 0; i < book.NumberOfSheets; i++)
            {
                _sheets.Add(new Worksheet(book.GetSheetAt(i)));
            }
        }

        public int Count
        {
            get { return _sheets.Count; }
        }

        public Worksheet this[int index]
        {
            get { return _sheets[index]; }
        }
    }

    /// <summary>One sheet.</summary>
    public class Worksheet
    {
        internal Worksheet(ISheet sheet)
        {
            Sheet = sheet;
        }

        public string Name
        {
            get { return Sheet.SheetName; }
        }

        /// <summary>The NPOI sheet behind it (not an Aspose member: for the ETL classes).</summary>
        public ISheet Sheet { get; private set; }
    }
}
