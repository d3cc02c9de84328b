// Stand-in for Microsoft.Office.Interop.Excel (Excel is a host program, not a library): the object
// model the exports and ctrlCustList's upload call, and no more, over ClosedXML. Workbooks.Open reads
// an .xlsx; when the program makes the application visible, each new workbook is saved as an .xlsx
// in the temp folder and opened with the shell, which is what the user sees. Like the interop
// types, cell and item results are dynamic.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlHAlign { xlHAlignCenter = -4108, xlHAlignLeft = -4131 }
    public enum XlVAlign { xlVAlignCenter = -4108 }
    public enum XlLineStyle { xlContinuous = 1 }
    public enum XlBorderWeight { xlThin = 2 }

    public class Application
    {
        private bool visible;

        public Workbooks Workbooks { get; } = new Workbooks();

        // No window: GetWindowThreadProcessId finds no process for 0, so no process is killed.
        public int Hwnd => 0;

        public bool Visible
        {
            get => visible;
            set
            {
                // Files are written and opened only when Visible turns from false to true, so a
                // workbook added afterwards is never shown; Excel simply shows or hides its
                // window.
                if (value && !visible)
                {
                    foreach (Workbook wb in Workbooks.List)
                    {
                        if (wb.FromFile) continue;
                        string path = Path.Combine(Path.GetTempPath(), "AWCS_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + ".xlsx");
                        wb.Xl.SaveAs(path);
                        Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
                    }
                }
                visible = value;
            }
        }

        // The callers close their workbooks first; the saved exports stay on disk for the shell.
        public void Quit() => Workbooks.List.Clear();
    }

    public class Workbooks
    {
        internal readonly List<Workbook> List = new List<Workbook>();

        /// <summary>
        /// Template is ignored and the workbook always starts with the single sheet Sheet1, whereas
        /// Excel bases the new workbook on the given template.
        /// </summary>
        public Workbook Add(object Template = null)
        {
            XLWorkbook xl = new XLWorkbook();
            xl.AddWorksheet("Sheet1");
            return Keep(new Workbook(xl, false));
        }

        public Workbook Open(string Filename) => Keep(new Workbook(new XLWorkbook(Filename), true));

        private Workbook Keep(Workbook wb)
        {
            List.Add(wb);
            return wb;
        }
    }

    public class Workbook
    {
        internal readonly XLWorkbook Xl;
        internal readonly bool FromFile;

        internal Workbook(XLWorkbook xl, bool fromFile)
        {
            Xl = xl;
            FromFile = fromFile;
            Worksheets = new Sheets(this);
        }

        public Sheets Worksheets { get; }
        public Sheets Sheets => Worksheets;

        /// <summary>
        /// Disposes the ClosedXML workbook but leaves it in Workbooks.List, and takes no
        /// SaveChanges argument; Excel removes a closed workbook from the Workbooks collection.
        /// </summary>
        public void Close() => Xl.Dispose();
    }

    public class Sheets
    {
        private readonly Workbook wb;
        internal Sheets(Workbook wb) { this.wb = wb; }

        // Index: 1-based position or sheet name.
        public dynamic get_Item(object Index) => Index is string name ? new Worksheet(wb.Xl.Worksheet(name)) : new Worksheet(wb.Xl.Worksheet(Convert.ToInt32(Index)));

        [IndexerName("_Default")]
        public dynamic this[object Index] => get_Item(Index);
    }

    public class Worksheet
    {
        internal readonly IXLWorksheet Ws;

        internal Worksheet(IXLWorksheet ws)
        {
            Ws = ws;
            Range = new RangeProperty(this);
        }

        public Range Cells => new Range(Ws, 1, 1, XLHelper.MaxRowNumber, XLHelper.MaxColumnNumber, Excel.Range.Kind.Cells);
        public Range Columns => new Range(Ws, 1, 1, XLHelper.MaxRowNumber, XLHelper.MaxColumnNumber, Excel.Range.Kind.Columns);

        public Range UsedRange
        {
            get
            {
                IXLRange used = Ws.RangeUsed();
                if (used == null) return new Range(Ws, 1, 1, 1, 1, Excel.Range.Kind.Cells);
                return new Range(Ws, used.FirstRow().RowNumber(), used.FirstColumn().ColumnNumber(), used.LastRow().RowNumber(), used.LastColumn().ColumnNumber(), Excel.Range.Kind.Cells);
            }
        }

        // worksheet.Range[cell1, cell2]: the block between two cells (Range objects or "A1" addresses).
        public RangeProperty Range { get; }

        public class RangeProperty
        {
            private readonly Worksheet sheet;
            internal RangeProperty(Worksheet sheet) { this.sheet = sheet; }

            public Range this[object Cell1, object Cell2 = null]
            {
                get
                {
                    Range a = Corner(Cell1);
                    Range b = Cell2 == null || Cell2 is Missing ? a : Corner(Cell2);
                    return new Range(sheet.Ws, Math.Min(a.R1, b.R1), Math.Min(a.C1, b.C1), Math.Max(a.R2, b.R2), Math.Max(a.C2, b.C2), Excel.Range.Kind.Cells);
                }
            }

            private Range Corner(object cell)
            {
                if (cell is Range r) return r;
                IXLRange x = sheet.Ws.Range(Convert.ToString(cell));
                return new Range(sheet.Ws, x.FirstRow().RowNumber(), x.FirstColumn().ColumnNumber(), x.LastRow().RowNumber(), x.LastColumn().ColumnNumber(), Excel.Range.Kind.Cells);
            }
        }
    }

    public class Range
    {
        internal enum Kind { Cells, Rows, Columns }

        internal readonly IXLWorksheet Ws;
        internal readonly int R1, C1, R2, C2;
        private readonly Kind kind;
        /// <summary>
        /// The colour and alignment getters give only what was set through this same Range object
        /// (0 if never set), unlike Excel, which reads the cells' formatting; every Cells or Range
        /// lookup makes a new object.
        /// </summary>
        private int color;
        private XlHAlign hAlign;
        private XlVAlign vAlign;

        internal Range(IXLWorksheet ws, int r1, int c1, int r2, int c2, Kind kind)
        {
            Ws = ws; R1 = r1; C1 = c1; R2 = r2; C2 = c2; this.kind = kind;
        }

        internal IXLRange Xl => Ws.Range(R1, C1, R2, C2);

        // Cells[row, column] (relative to this range), or Columns[n].
        public dynamic this[object RowIndex, object ColumnIndex = null]
        {
            get
            {
                int i = Convert.ToInt32(RowIndex);
                if (kind == Kind.Columns && (ColumnIndex == null || ColumnIndex is Missing))
                    return new Range(Ws, R1, C1 + i - 1, R2, C1 + i - 1, Kind.Columns);
                int c = C1 + Convert.ToInt32(ColumnIndex) - 1;
                return new Range(Ws, R1 + i - 1, c, R1 + i - 1, c, Kind.Cells);
            }
            set
            {
                IXLCell cell = Ws.Cell(R1 + Convert.ToInt32(RowIndex) - 1, C1 + Convert.ToInt32(ColumnIndex) - 1);
                // As in Excel: a leading apostrophe keeps the rest as text, a number in text becomes a number.
                if (value is string s && s.StartsWith("'"))
                    cell.Value = s.Substring(1);
                else if (value is string n && double.TryParse(n, NumberStyles.Float, CultureInfo.InvariantCulture, out double d))
                    cell.Value = d;
                else
                    cell.Value = XLCellValue.FromObject(value);
            }
        }

        /// <summary>
        /// Gives the first cell's formatted text even for a block; Excel gives null when the cells
        /// of a block show different texts.
        /// </summary>
        public string Text => Ws.Cell(R1, C1).GetFormattedString();

        public Range Rows => new Range(Ws, R1, C1, R2, C2, Kind.Rows);
        public Range Columns => new Range(Ws, R1, C1, R2, C2, Kind.Columns);

        public int Count => kind == Kind.Rows ? R2 - R1 + 1 : kind == Kind.Columns ? C2 - C1 + 1 : (R2 - R1 + 1) * (C2 - C1 + 1);

        // The block of filled cells around this cell, bounded by empty rows and columns.
        public Range CurrentRegion
        {
            get
            {
                int r1 = R1, c1 = C1, r2 = R1, c2 = C1;
                bool grown = true;
                while (grown)
                {
                    grown = false;
                    if (r1 > 1 && Filled(r1 - 1, c1 - 1, r1 - 1, c2 + 1)) { r1--; grown = true; }
                    if (Filled(r2 + 1, c1 - 1, r2 + 1, c2 + 1)) { r2++; grown = true; }
                    if (c1 > 1 && Filled(r1 - 1, c1 - 1, r2 + 1, c1 - 1)) { c1--; grown = true; }
                    if (Filled(r1 - 1, c2 + 1, r2 + 1, c2 + 1)) { c2++; grown = true; }
                }
                if (!Filled(r1, c1, r2, c2)) return this;
                return new Range(Ws, r1, c1, r2, c2, Kind.Cells);
            }
        }

        private bool Filled(int r1, int c1, int r2, int c2)
        {
            for (int r = Math.Max(r1, 1); r <= r2; r++)
                for (int c = Math.Max(c1, 1); c <= c2; c++)
                    if (!Ws.Cell(r, c).IsEmpty()) return true;
            return false;
        }

        public Font Font => new Font(this);
        public Interior Interior => new Interior(this);
        public Borders Borders => new Borders(this);

        public XlHAlign HorizontalAlignment
        {
            get => hAlign;
            set
            {
                hAlign = value;
                Xl.Style.Alignment.Horizontal = value == XlHAlign.xlHAlignCenter ? XLAlignmentHorizontalValues.Center : XLAlignmentHorizontalValues.Left;
            }
        }

        public XlVAlign VerticalAlignment
        {
            get => vAlign;
            set
            {
                vAlign = value;
                Xl.Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
            }
        }

        public double ColumnWidth
        {
            // Gives the width of the first column only; Excel gives null when the widths of the
            // columns differ.
            get => Ws.Column(C1).Width;
            set => Ws.Columns(C1, C2).Width = value;
        }

        public void AutoFit()
        {
            IXLColumn last = Ws.LastColumnUsed();
            if (last != null) Ws.Columns(C1, Math.Min(C2, last.ColumnNumber())).AdjustToContents();
        }

        internal int OleColor { get => color; set { color = value; Xl.Style.Fill.BackgroundColor = XLColor.FromArgb(value & 0xFF, (value >> 8) & 0xFF, (value >> 16) & 0xFF); } }
    }

    public class Font
    {
        private readonly Range range;
        internal Font(Range range) { this.range = range; }

        public bool Bold { get => range.Xl.Style.Font.Bold; set => range.Xl.Style.Font.Bold = value; }
        public double Size { get => range.Xl.Style.Font.FontSize; set => range.Xl.Style.Font.FontSize = value; }
    }

    public class Interior
    {
        private readonly Range range;
        internal Interior(Range range) { this.range = range; }

        // An OLE colour (0x00BBGGRR), as System.Drawing.ColorTranslator.ToOle gives.
        public int Color { get => range.OleColor; set => range.OleColor = value; }
    }

    public class Borders
    {
        private readonly Range range;
        private XlLineStyle lineStyle;
        private XlBorderWeight weight = XlBorderWeight.xlThin;
        internal Borders(Range range) { this.range = range; }

        public XlLineStyle LineStyle { get => lineStyle; set { lineStyle = value; Apply(); } }
        public XlBorderWeight Weight { get => weight; set { weight = value; Apply(); } }

        // Every edge of every cell, as Range.Borders does in Excel; the code uses thin continuous lines only.
        private void Apply()
        {
            range.Xl.Style.Border.OutsideBorder = XLBorderStyleValues.Thin;
            range.Xl.Style.Border.InsideBorder = XLBorderStyleValues.Thin;
        }
    }
}
