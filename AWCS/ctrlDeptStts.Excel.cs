/*
 * Exports this control's two statistics grids into one new Excel worksheet through Office COM
 * interop, then leaves Excel open for the user. The date range comes from the two date pickers on
 * _ctrlStts, and the rows are read from DataGrid1 and DataGrid2 as dynamic objects. The first grid
 * fills columns 1 to 8 and the second fills columns 11 to 18. Both have a header on row 5 and data
 * from row 6, so the two tables sit side by side with blank columns between them. Errors are
 * reported by message box and Mod_etc.SQL_log, and COM references are released in a finally block.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Microsoft.Office.Interop.Excel;

namespace AWCS
{
    public partial class ctrlDeptStts : UserControl
    {
        /// <summary>
        /// Only an empty DataGrid1 stops the export. An empty DataGrid2 still yields a sheet with
        /// its second header and no data rows under it.
        /// </summary>
        public void ExcelExport()
        {
              try
             {
                // SelectedDate.Value throws if either date picker has no date. That lands in the
                // outer catch, which shows and logs it.
                string StartDt = _ctrlStts.dpt1_1.SelectedDate.Value.ToString("yyyy-MM-dd");
                // Both dates are formatted with the "yyyy-MM-dd" pattern, so the title line reads
                // year-month-day whatever format the pickers display.
                string EndDt = _ctrlStts.dpt1_2.SelectedDate.Value.ToString("yyyy-MM-dd");

                // Cast<dynamic> lets the loops below read properties such as mon, kind0 or cnt10
                // by name at run time. A row type that lacks one of them throws a binder exception
                // inside the inner try, which then shows the partly filled workbook.
                var lst1 = DataGrid1.ItemsSource.Cast<dynamic>().ToList();
                var lst2 = DataGrid2.ItemsSource.Cast<dynamic>().ToList();

                if (lst1 == null || !lst1.Any())
                {
                    MessageBox.Show("데이터가 없습니다.");
                    return;
                }

                // Starts a new Excel instance. The workbook and its first worksheet are created
                // before the inner try so that the finally block can release all three.
                var excelApp = new Microsoft.Office.Interop.Excel.Application();
                var workbook = excelApp.Workbooks.Add(System.Reflection.Missing.Value);
                Worksheet worksheet = (Worksheet)workbook.Worksheets[1];

                try
                {

                    // The sheet stays hidden while cells are written and formatted, and it is
                    // shown only at the end of the try or in the catch.
                    excelApp.Visible = false;

                    // 상단 제목들            
                    worksheet.Cells[1, 1] = "분류별 등록 통계 ";
                    // The title rows 1 to 3 use column 1 only. The range below bolds and
                    // left-aligns exactly those three cells, and the third line appends the value
                    // of MOD_Define.gs_Name.
                    worksheet.Cells[2, 1] = StartDt + " 부터 " + EndDt + " 까지";
                    worksheet.Cells[3, 1] = "조회 : " + MOD_Define.gs_Name;
                    dynamic titleRange = worksheet.Range[worksheet.Cells[1, 1], worksheet.Cells[3, 1]];
                    titleRange.Font.Bold = true;
                    titleRange.Font.Size = 9;
                    titleRange.HorizontalAlignment = XlHAlign.xlHAlignLeft;

                    //헤더                 
                    worksheet.Cells[5, 1] = "구분";
                    worksheet.Cells[5, 2] = "전체";
                    worksheet.Cells[5, 3] = "현수막";
                    worksheet.Cells[5, 4] = "벽보";
                    worksheet.Cells[5, 5] = "전단지";
                    worksheet.Cells[5, 6] = "명함";
                    worksheet.Cells[5, 7] = "선정성";
                    worksheet.Cells[5, 8] = "에어라이트";
                    worksheet.Cells[5, 9] = "";

                    // The header style covers columns 1 to 8. The blank cell written in column 9
                    // stays unformatted as a gap.
                    dynamic headerRange = worksheet.Range[worksheet.Cells[5, 1], worksheet.Cells[5, 8]];
                    headerRange.Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.FromArgb(242, 242, 242));
                    headerRange.Font.Bold = true;
                    headerRange.Font.Size = 9;
                    headerRange.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    headerRange.Borders.LineStyle = XlLineStyle.xlContinuous;
                    headerRange.Borders.Weight = XlBorderWeight.xlThin;

                    // Each grid row becomes one sheet row, starting at row 6. With 3 items in
                    // lst1, the data lands on rows 6, 7 and 8.
                    int row = 6;
                    foreach (var item in lst1)
                    {
                        worksheet.Cells[row, 1] = item.mon;
                        worksheet.Cells[row, 2] = item.kind0;
                        worksheet.Cells[row, 3] = item.kind1;
                        worksheet.Cells[row, 4] = item.kind2;
                        worksheet.Cells[row, 5] = item.kind3;
                        worksheet.Cells[row, 6] = item.kind4;
                        worksheet.Cells[row, 7] = item.kind5;
                        worksheet.Cells[row, 8] = item.kind6;
                        row++;
                    }

                    // 데이터 영역 스타일 지정
                    dynamic dataRange1 = worksheet.Range[worksheet.Cells[6, 1], worksheet.Cells[lst1.Count + 5, 8]];
                    // The bordered block runs from row 6 to row lst1.Count + 5. For 3 items that
                    // is Cells[6,1] to Cells[8,8], which matches the rows just written.
                    dataRange1.Borders.LineStyle = XlLineStyle.xlContinuous;
                    dataRange1.Borders.Weight = XlBorderWeight.xlThin;
                    dataRange1.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    dataRange1.VerticalAlignment = XlVAlign.xlVAlignCenter;
                    dataRange1.Font.Size = 9;

                    worksheet.Columns[1].ColumnWidth = 14;
                    worksheet.Columns[11].ColumnWidth = 14;

                    // Columns 9 and 10 are left blank to separate the first table from the second.
                    worksheet.Cells[5, 10] = "";

                    worksheet.Cells[5, 11] = "구분";
                    worksheet.Cells[5, 12] = "전체";
                    worksheet.Cells[5, 13] = "현수막";
                    worksheet.Cells[5, 14] = "벽보";
                    worksheet.Cells[5, 15] = "전단지";
                    worksheet.Cells[5, 16] = "명함";
                    worksheet.Cells[5, 17] = "선정성";
                    worksheet.Cells[5, 18] = "에어라이트";

                    dynamic headerRange2 = worksheet.Range[worksheet.Cells[5, 11], worksheet.Cells[5, 18]];
                    headerRange2.Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.FromArgb(242, 242, 242));
                    headerRange2.Font.Bold = true;
                    headerRange2.Font.Size = 9;
                    headerRange2.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    headerRange2.Borders.LineStyle = XlLineStyle.xlContinuous;
                    headerRange2.Borders.Weight = XlBorderWeight.xlThin;

                    // row is reset so the second table starts on the same row as the first. lst2
                    // may hold a different number of items, so its bordered range below is sized
                    // from lst2.Count rather than lst1.Count.
                    row = 6;
                    foreach (var item in lst2)
                    {
                        worksheet.Cells[row, 11] = item.mon;
                        worksheet.Cells[row, 12] = item.all;
                        worksheet.Cells[row, 13] = item.cnt10;
                        worksheet.Cells[row, 14] = item.cnt11;
                        worksheet.Cells[row, 15] = item.cnt12;
                        worksheet.Cells[row, 16] = item.cnt13;
                        worksheet.Cells[row, 17] = item.cnt14;
                        worksheet.Cells[row, 18] = item.cnt15;
                        row++;
                    }

                    // 데이터 영역 스타일 지정
                    dynamic dataRange2 = worksheet.Range[worksheet.Cells[6, 11], worksheet.Cells[lst2.Count + 5, 18]];
                    // For example, 4 items in lst2 give a styled block from Cells[6,11] to
                    // Cells[9,18].
                    dataRange2.Borders.LineStyle = XlLineStyle.xlContinuous;
                    dataRange2.Borders.Weight = XlBorderWeight.xlThin;
                    dataRange2.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    dataRange2.VerticalAlignment = XlVAlign.xlVAlignCenter;
                    dataRange2.Font.Size = 9;

                    // 열 너비 자동 조정
                    worksheet.Columns.AutoFit();

                    // 엑셀 화면 보여줌
                    excelApp.Visible = true;

                }
                catch (Exception ex)
                {
                    // Excel is made visible on failure too, so the user sees what was written and
                    // can close it. The workbook is not closed or saved here.
                    excelApp.Visible = true;
                    MessageBox.Show("엑셀 데이터 출력 중 오류가 발생했습니다: " + ex.Message);
                    Mod_etc.SQL_log("ctrlDeptStts ExcelExport 엑셀 데이터 출력 중 오류가 발생했습니다. Exception : " + ex.Message);
                }
                finally
                {
                    // This drops only this process's COM references. The visible Excel window
                    // stays open for the user.
                    // The Excel stand-in's objects are plain .NET objects, for which ReleaseComObject throws.
                    if (System.Runtime.InteropServices.Marshal.IsComObject(excelApp))
                    {
                        // The objects are released from the innermost outward: first the
                        // worksheet, then the workbook, then the application.
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(worksheet);
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(workbook);
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(excelApp);
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches failures outside the Excel block, such as a missing date or a null
                // ItemsSource. These are shown to the user and logged.
                MessageBox.Show("엑셀 데이터 출력 중 오류가 발생했습니다: " + ex.Message, MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                Mod_etc.SQL_log("ctrlDeptStts ExcelExport Exception :" + ex.Message);
            }
        }
    }
}
