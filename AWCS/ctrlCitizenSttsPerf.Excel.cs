/*
 * Exports the control's two performance grids to a new Excel workbook through COM interop. The two
 * date pickers and the user name form a title block. DataGrid1 rows go to columns 1–4 and
 * DataGrid2 rows to columns 7–21, side by side from row 6. The pickers belong to _ctrlCitizenStts,
 * so that control and the ItemsSource of both grids must be set before ExcelExport runs. Excel
 * stays hidden while cells are written, then is shown with the workbook left open and unsaved.
 * Failures are shown in a message box and logged through Mod_etc.SQL_log.
 */
using LiveCharts;
using LiveCharts.Wpf;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Windows;
using System.Windows.Controls;

namespace AWCS
{
    public partial class ctrlCitizenSttsPerf : System.Windows.Controls.UserControl
    {
        #region 화면 제어
        public void ExcelExport()
        {
            // The outer try covers reading the inputs and starting Excel; failures while filling
            // the sheet are handled by the inner try and do not reach this level.
            try
            {
                // SelectedDate.Value throws when no date is picked, so the outer catch reports it
                // and no workbook is created.
                System.String sDate1 = _ctrlCitizenStts.dpt1_1.SelectedDate.Value.ToString("yyyy-MM-dd");
                System.String sDate2 = _ctrlCitizenStts.dpt1_2.SelectedDate.Value.ToString("yyyy-MM-dd");
                // A null ItemsSource makes Cast throw before Excel is started, and the outer catch
                // reports it.
                List<object> dataSource = DataGrid1.ItemsSource.Cast<object>().ToList();
                List<object> dataSource2 = DataGrid2.ItemsSource.Cast<object>().ToList();

                // Only the first grid is checked, so an empty DataGrid1 stops the export before
                // Excel starts. An empty DataGrid2 still produces a workbook, with the left table
                // and only the headers of the right one.
                if (dataSource == null || !dataSource.Any())
                {
                    System.Windows.MessageBox.Show("데이터가 없습니다.");
                    return;
                }

                // Excel 애플리케이션 생성
                Microsoft.Office.Interop.Excel.Application excelApp = new Microsoft.Office.Interop.Excel.Application();
                Microsoft.Office.Interop.Excel.Workbook workbook = excelApp.Workbooks.Add(System.Type.Missing);
                // Worksheets and Cells are 1-based in Excel interop, so index 1 is the new
                // workbook's first sheet and Cells[1, 1] is A1.
                Microsoft.Office.Interop.Excel.Worksheet worksheet = (Microsoft.Office.Interop.Excel.Worksheet)workbook.Worksheets[1];

                try
                {
                    // Excel 객체를 화면에 보이지 않도록 설정
                    excelApp.Visible = false;

                    // 타이틀
                    worksheet.Cells[1, 1] = "실적 등록 통계 ";
                    worksheet.Cells[2, 1] = sDate1 + " 부터 " + sDate2 + " 까지";
                    worksheet.Cells[3, 1] = "조회 : " + MOD_Define.gs_Name;
                    // The title block is styled as one range covering rows 1–3 of column 1 only,
                    // so the longer texts spill visually into the next cells.
                    worksheet.Range[worksheet.Cells[1, 1], worksheet.Cells[3, 1]].Font.Bold = true;
                    worksheet.Range[worksheet.Cells[1, 1], worksheet.Cells[3, 1]].Font.Size = 9;
                    worksheet.Range[worksheet.Cells[1, 1], worksheet.Cells[3, 1]].HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignLeft;

                    // 제목
                    worksheet.Cells[5, 1] = "구분";
                    worksheet.Cells[5, 2] = "합계";
                    worksheet.Cells[5, 3] = "가로형";
                    worksheet.Cells[5, 4] = "족자형";
                    // Column 5, and column 6 further down, are left blank as a gap between the two
                    // tables; the header styling of the left table stops at column 4.
                    worksheet.Cells[5, 5] = "";
                    worksheet.Range[worksheet.Cells[5, 1], worksheet.Cells[5, 4]].Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.FromArgb(242, 242, 242));
                    worksheet.Range[worksheet.Cells[5, 1], worksheet.Cells[5, 4]].Font.Bold = true;
                    worksheet.Range[worksheet.Cells[5, 1], worksheet.Cells[5, 4]].Font.Size = 9;
                    worksheet.Range[worksheet.Cells[5, 1], worksheet.Cells[5, 4]].HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
                    worksheet.Range[worksheet.Cells[5, 1], worksheet.Cells[5, 4]].Borders.LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
                    worksheet.Range[worksheet.Cells[5, 1], worksheet.Cells[5, 4]].Borders.Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlThin;

                    // Data starts at row 6, right under header row 5. With 3 items, rows 6, 7 and
                    // 8 are written, which matches the end row Count + 5 = 8 used for the borders
                    // below.
                    int row = 6;
                    foreach (dynamic item in dataSource)
                    {
                        // Items are dynamic, so mon, all, cnt10 and cnt11 are looked up at
                        // runtime. An item lacking one of them throws, and the inner catch reports
                        // it while the partly filled workbook is still shown.
                        worksheet.Cells[row, 1] = item.mon;
                        worksheet.Cells[row, 2] = item.all;
                        worksheet.Cells[row, 3] = item.cnt10;
                        worksheet.Cells[row, 4] = item.cnt11;
                        row++;
                    }

                    worksheet.Range[worksheet.Cells[6, 1], worksheet.Cells[dataSource.Count + 5, 4]].Borders.LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
                    worksheet.Range[worksheet.Cells[6, 1], worksheet.Cells[dataSource.Count + 5, 4]].Borders.Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlThin;
                    worksheet.Range[worksheet.Cells[6, 1], worksheet.Cells[dataSource.Count + 5, 4]].HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
                    worksheet.Range[worksheet.Cells[6, 1], worksheet.Cells[dataSource.Count + 5, 4]].VerticalAlignment = Microsoft.Office.Interop.Excel.XlVAlign.xlVAlignCenter;
                    worksheet.Range[worksheet.Cells[6, 1], worksheet.Cells[dataSource.Count + 5, 4]].Font.Size = 9;
                    worksheet.Columns[1].ColumnWidth = 14;

                    worksheet.Columns[11].ColumnWidth = 14;
                    worksheet.Cells[5, 6] = "";

                    //===============통계 시작
                    worksheet.Cells[5, 7] = "지역구";
                    worksheet.Cells[5, 8] = "소속";
                    worksheet.Cells[5, 9] = "합계";

                    // Month headers 1월 to 12월 sit in columns 10 to 21, i.e. column = month + 9.
                    // The loop below writes month1..month12 into the same columns.
                    worksheet.Cells[5, 10] = "1월";
                    worksheet.Cells[5, 11] = "2월";
                    worksheet.Cells[5, 12] = "3월";
                    worksheet.Cells[5, 13] = "4월";
                    worksheet.Cells[5, 14] = "5월";
                    worksheet.Cells[5, 15] = "6월";
                    worksheet.Cells[5, 16] = "7월";
                    worksheet.Cells[5, 17] = "8월";
                    worksheet.Cells[5, 18] = "9월";
                    worksheet.Cells[5, 19] = "10월";
                    worksheet.Cells[5, 20] = "11월";
                    worksheet.Cells[5, 21] = "12월";

                        // The right table's header spans 15 columns, 7 to 21: 지역구, 소속, 합계 and the
                        // twelve months.
                        var columnRange2 = worksheet.Range[worksheet.Cells[5, 7], worksheet.Cells[5, 21]];
                        columnRange2.Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.FromArgb(242, 242, 242));
                        columnRange2.Font.Bold = true;
                        columnRange2.Font.Size = 9;
                        columnRange2.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
                        columnRange2.Borders.LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
                        columnRange2.Borders.Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlThin;
                    
                    // Resetting row to 6 places the second table beside the first on the same
                    // rows, not below it. Its length depends only on dataSource2.Count.
                    row = 6;
                    foreach (dynamic item in dataSource2)
                    {
                        worksheet.Cells[row, 7] = item.group1;
                        worksheet.Cells[row, 8] = item.group2;
                        worksheet.Cells[row, 9] = item.all;

                        worksheet.Cells[row, 10] = item.month1;
                        worksheet.Cells[row, 11] = item.month2;
                        worksheet.Cells[row, 12] = item.month3;
                        worksheet.Cells[row, 13] = item.month4;
                        worksheet.Cells[row, 14] = item.month5;
                        worksheet.Cells[row, 15] = item.month6;
                        worksheet.Cells[row, 16] = item.month7;
                        worksheet.Cells[row, 17] = item.month8;
                        worksheet.Cells[row, 18] = item.month9;
                        worksheet.Cells[row, 19] = item.month10;
                        worksheet.Cells[row, 20] = item.month11;
                        worksheet.Cells[row, 21] = item.month12;

                        row++;
                    }
                    
                    // The end row Count + 5 is the last row the loop wrote; for example, 4 items
                    // fill rows 6–9.
                    var columnRange3 = worksheet.Range[worksheet.Cells[6, 7], worksheet.Cells[dataSource2.Count + 5, 21]];
                    columnRange3.Borders.LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
                    columnRange3.Borders.Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlThin;
                    columnRange3.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
                    columnRange3.VerticalAlignment = Microsoft.Office.Interop.Excel.XlVAlign.xlVAlignCenter;
                    columnRange3.Font.Size = 9;
                    //===============통계 끝
                    worksheet.Columns.AutoFit();
                    // Making Excel visible only now hands the finished workbook to the user.
                    // Nothing here saves or closes it, so Excel keeps running after the COM
                    // references are released.
                    excelApp.Visible = true;
                }
                catch (Exception ex)
                {
                    // Excel is shown on failure too, so the partly filled workbook does not remain
                    // a hidden process the user cannot reach or close.
                    excelApp.Visible = true;
                    MessageBox.Show("엑셀 데이터 출력 중 오류가 발생했습니다: " + ex.Message);
                    Mod_etc.SQL_log("ctrlCitizenSttsPerf ExcelExport 엑셀 데이터 출력 중 오류가 발생했습니다. Exception : " + ex.Message);
                }
                finally
                {
                    // The Excel stand-in's objects are plain .NET objects, for which ReleaseComObject throws.
                    if (System.Runtime.InteropServices.Marshal.IsComObject(excelApp))
                    {
                        // 1. 시트 해제
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(worksheet);

                        // 2. 워크북 해제
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(workbook);

                        // 3. Excel 앱 해제
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(excelApp);
                    }
                }
            }
            catch (Exception ex)
            {
                // This catch sees failures before the sheet is filled, such as a missing date or
                // grid source or Excel failing to start. It also sees anything thrown by the
                // release calls in the inner finally.
                MessageBox.Show("엑셀 데이터 출력 중 오류가 발생했습니다: " + ex.Message, MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                Mod_etc.SQL_log("ctrlCallStts ExcelExport Exception :" + ex.Message);
            }
        }
        #endregion

    }
}
