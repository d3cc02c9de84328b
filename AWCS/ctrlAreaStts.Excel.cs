/*
 * Exports the two statistics grids of this control into one new Excel worksheet through COM
 * interop. The period comes from two date pickers on _ctrlStts, and a three-line title block goes
 * in rows 1 to 3. Both grids share header row 5 and sit side by side: the first in columns 1 to 8,
 * the second in columns 11 to 18, with the columns between them left blank. Excel stays hidden
 * while the cells are filled and is shown at the end, also after a failure. The user gets an open,
 * unsaved workbook rather than a file on disk.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Excel = Microsoft.Office.Interop.Excel;

namespace AWCS
{
    /// <summary>
    /// ctrlAreaStts.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ctrlAreaStts : UserControl
    {
                
        //Excel 내보내기
        public void ExcelExport()
        {
            try
            {
                // SelectedDate.Value throws when no date is picked; that exception reaches the
                // outer handler, which shows and logs it.
                string _SDT = _ctrlStts.dpt1_1.SelectedDate.Value.ToString("yyyy-MM-dd");
                string _EDT = _ctrlStts.dpt1_2.SelectedDate.Value.ToString("yyyy-MM-dd");

                // Rows are read as dynamic, so the properties used below (mon, all, cnt10 to
                // cnt15) are bound at run time. A row type that lacks one of them throws inside
                // the inner try, after Excel has already started.
                var dtItems = DataGrid1.ItemsSource.Cast<dynamic>().ToList();
                var dtItems2 = DataGrid2.ItemsSource.Cast<dynamic>().ToList();

                // Only the first grid decides whether the export runs. An empty second grid still
                // produces a workbook, with its header and no data rows.
                if (dtItems == null || !dtItems.Any())
                {
                    MessageBox.Show("데이터가 없습니다.");
                    return;
                }

                // Excel is started only after the checks above pass, so the no-data case shows the
                // message and opens nothing.
                Excel.Application excelApp = new Excel.Application();
                Excel.Workbook workbook = excelApp.Workbooks.Add();
                Excel.Worksheet worksheet = (Excel.Worksheet)workbook.Worksheets[1];

                try
                {
                    excelApp.Visible = false;

                    // The title block is written into column 1 only: the title, the period built
                    // from the two picked dates, and the query label followed by
                    // MOD_Define.gs_Name.
                    worksheet.Cells[1, 1] = "지역별 통계 ";
                    worksheet.Cells[2, 1] = _SDT + " 부터 " + _EDT + " 까지";
                    worksheet.Cells[3, 1] = "조회 : " + MOD_Define.gs_Name;
                    worksheet.Range[worksheet.Cells[1, 1], worksheet.Cells[3, 1]].Font.Bold = true;
                    worksheet.Range[worksheet.Cells[1, 1], worksheet.Cells[3, 1]].Font.Size = 9;
                    worksheet.Range[worksheet.Cells[1, 1], worksheet.Cells[3, 1]].HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;

                    // 첫 번째 DataGrid 헤더
                    worksheet.Cells[5, 1] = "구분";
                    worksheet.Cells[5, 2] = "전체";
                    worksheet.Cells[5, 3] = "미연결";
                    worksheet.Cells[5, 4] = "통화중";
                    worksheet.Cells[5, 5] = "무응답";
                    worksheet.Cells[5, 6] = "연결(멘트)";
                    worksheet.Cells[5, 7] = "정지";
                    worksheet.Cells[5, 8] = "결번";
                    // Column 9 gets an empty string and is left out of the header styling below,
                    // so it acts as a spacer before the second table.
                    worksheet.Cells[5, 9] = "";

                    // FromArgb(242, 242, 242) is a light gray. ColorTranslator.ToOle converts it
                    // to the OLE color integer that Excel's Interior.Color takes.
                    worksheet.Range[worksheet.Cells[5, 1], worksheet.Cells[5, 8]].Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.FromArgb(242, 242, 242));
                    worksheet.Range[worksheet.Cells[5, 1], worksheet.Cells[5, 8]].Font.Bold = true;
                    worksheet.Range[worksheet.Cells[5, 1], worksheet.Cells[5, 8]].Font.Size = 9;
                    worksheet.Range[worksheet.Cells[5, 1], worksheet.Cells[5, 8]].HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
                    worksheet.Range[worksheet.Cells[5, 1], worksheet.Cells[5, 8]].Borders.LineStyle = Excel.XlLineStyle.xlContinuous;
                    worksheet.Range[worksheet.Cells[5, 1], worksheet.Cells[5, 8]].Borders.Weight = Excel.XlBorderWeight.xlThin;

                    // Data starts at row 6, directly under the header. Each item takes one row in
                    // list order.
                    int rowIndex = 6;
                    foreach (var item in dtItems)
                    {
                        worksheet.Cells[rowIndex, 1] = item.mon;
                        worksheet.Cells[rowIndex, 2] = item.all;
                        worksheet.Cells[rowIndex, 3] = item.cnt10;
                        worksheet.Cells[rowIndex, 4] = item.cnt11;
                        worksheet.Cells[rowIndex, 5] = item.cnt12;
                        worksheet.Cells[rowIndex, 6] = item.cnt13;
                        worksheet.Cells[rowIndex, 7] = item.cnt14;
                        worksheet.Cells[rowIndex, 8] = item.cnt15;
                        rowIndex++;
                    }
                    // The last row is Count + 5 because data begins at row 6. For example, three
                    // items fill rows 6 to 8, and 3 + 5 = 8.
                    var tableRangeA = worksheet.Range[worksheet.Cells[6, 1], worksheet.Cells[dtItems.Count + 5, 8]];
                    tableRangeA.Borders.LineStyle = Excel.XlLineStyle.xlContinuous;
                    tableRangeA.Borders.Weight = Excel.XlBorderWeight.xlThin;
                    tableRangeA.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
                    tableRangeA.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;
                    tableRangeA.Font.Size = 9;

                    // 두 번째 DataGrid 헤더
                    worksheet.Columns[1].ColumnWidth = 14;
                    worksheet.Columns[11].ColumnWidth = 14;
                    // Column 10 is also cleared as a spacer, so column 11 is the first column of
                    // the second table.
                    worksheet.Cells[5, 10] = "";
                    worksheet.Cells[5, 11] = "구분";
                    worksheet.Cells[5, 12] = "전체";
                    worksheet.Cells[5, 13] = "미연결";
                    worksheet.Cells[5, 14] = "통화중";
                    worksheet.Cells[5, 15] = "무응답";
                    worksheet.Cells[5, 16] = "연결(멘트)";
                    worksheet.Cells[5, 17] = "정지";
                    worksheet.Cells[5, 18] = "결번";

                    worksheet.Range[worksheet.Cells[5, 11], worksheet.Cells[5, 18]].Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.FromArgb(242, 242, 242));
                    worksheet.Range[worksheet.Cells[5, 11], worksheet.Cells[5, 18]].Font.Bold = true;
                    worksheet.Range[worksheet.Cells[5, 11], worksheet.Cells[5, 18]].Font.Size = 9;
                    worksheet.Range[worksheet.Cells[5, 11], worksheet.Cells[5, 18]].HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
                    worksheet.Range[worksheet.Cells[5, 11], worksheet.Cells[5, 18]].Borders.LineStyle = Excel.XlLineStyle.xlContinuous;
                    worksheet.Range[worksheet.Cells[5, 11], worksheet.Cells[5, 18]].Borders.Weight = Excel.XlBorderWeight.xlThin;

                    // The second table restarts at row 6, so both tables begin level under the
                    // same header row, however many rows the first one used.
                    rowIndex = 6;
                    foreach (var item in dtItems2)
                    {
                        worksheet.Cells[rowIndex, 11] = item.mon;
                        worksheet.Cells[rowIndex, 12] = item.all;
                        worksheet.Cells[rowIndex, 13] = item.cnt10;
                        worksheet.Cells[rowIndex, 14] = item.cnt11;
                        worksheet.Cells[rowIndex, 15] = item.cnt12;
                        worksheet.Cells[rowIndex, 16] = item.cnt13;
                        worksheet.Cells[rowIndex, 17] = item.cnt14;
                        worksheet.Cells[rowIndex, 18] = item.cnt15;
                        rowIndex++;
                    }
                    // The same Count + 5 rule applies here. With an empty second grid, the range
                    // runs from Cells[6, 11] back to Cells[5, 18], so the header row and row 6 of
                    // that table get these formats.
                    var tableRangeB = worksheet.Range[worksheet.Cells[6, 11], worksheet.Cells[dtItems2.Count + 5, 18]];
                    tableRangeB.Borders.LineStyle = Excel.XlLineStyle.xlContinuous;
                    tableRangeB.Borders.Weight = Excel.XlBorderWeight.xlThin;
                    tableRangeB.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
                    tableRangeB.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;
                    tableRangeB.Font.Size = 9;

                    //워크시트의 모든 컬럼 크기 자동 조절
                    worksheet.Columns.AutoFit();

                    // Excel becomes visible only after every write and the AutoFit succeed, so the
                    // user sees the finished sheet.
                    excelApp.Visible = true;
                }
                catch (Exception ex)
                {
                    // Excel is made visible on failure as well, so the partly filled workbook is
                    // left where the user can see and close it.
                    excelApp.Visible = true;
                    MessageBox.Show("엑셀 데이터 출력 중 오류가 발생했습니다: " + ex.Message);
                    // MessageBox.Show blocks, so the log entry is written only after the user
                    // dismisses the message. The entry is prefixed with the control and method
                    // name.
                    Mod_etc.SQL_log("ctrlAreaStts ExcelExport 엑셀 데이터 출력 중 오류가 발생했습니다. Exception : " + ex.Message);
                }
                finally
                {
                    // Only the .NET references are released here; the workbook stays open in Excel
                    // for the user.
                    // The Excel stand-in's objects are plain .NET objects, for which ReleaseComObject throws.
                    if (System.Runtime.InteropServices.Marshal.IsComObject(excelApp))
                    {
                        // References are released from the innermost object outward: worksheet
                        // first, then workbook, then the application.
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(worksheet);
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(workbook);
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(excelApp);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors before Excel starts, such as a missing date or grid source, end up here
                // and are shown to the user and logged.
                MessageBox.Show("엑셀 데이터 출력 중 오류가 발생했습니다: " + ex.Message, MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                // The outer log entry uses a shorter prefix than the inner one, so the log shows
                // which stage the failure came from.
                Mod_etc.SQL_log("ctrlAreaStts ExcelExport Exception :" + ex.Message);
            }
        }
    }

}
