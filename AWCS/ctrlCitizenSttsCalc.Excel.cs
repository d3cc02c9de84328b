/*
 * Exports the rows shown in DataGrid1 to a new Excel workbook through Office interop. The sheet
 * gets a title block in rows 1 to 3, a 30-column header in row 5 and one row per grid item from
 * row 6 down. The title block holds the report name, the date range from two pickers on
 * _ctrlCitizenStts and the name in MOD_Define.gs_Name. Each grid item is read by property name
 * through dynamic binding, so the bound row type must expose group1, group2, insertName, deptName,
 * all, allCalc and month1 to month12 with their matching Calc properties. An inner handler covers
 * failures while cells are written and the finally releases the COM references, while an outer
 * handler catches anything thrown earlier.
 */
using System;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using DataGrid = System.Windows.Controls.DataGrid;
using DataGridRow = System.Windows.Controls.DataGridRow;
using UserControl = System.Windows.Controls.UserControl;
using Color = System.Drawing.Color;
using ColorTranslator = System.Drawing.ColorTranslator;
using Type = System.Type;

namespace AWCS
{
    /// <summary>
    /// ctrlCitizenSttsCalc.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ctrlCitizenSttsCalc : UserControl
    {
        #region 엑셀 변환 DATAGRID > 엑셀 NEW

        /// <summary>
        /// Fills the sheet while Excel is hidden and shows it only at the end, so the user first
        /// sees the finished, formatted workbook.
        /// </summary>
        public void ExcelExport()
        {
            try
            {
                // SelectedDate.Value throws when a picker has no date. That exception reaches the
                // outer catch, which shows and logs it.
                var date1 = _ctrlCitizenStts.dpt1_1.SelectedDate.Value.ToString("yyyy-MM-dd");
                var date2 = _ctrlCitizenStts.dpt1_2.SelectedDate.Value.ToString("yyyy-MM-dd");

                // Cast over object lets any bound collection be enumerated. ToList fixes the item
                // count that later sizes the data range. A null ItemsSource makes Cast throw,
                // which the outer handler reports.
                var gridRows = DataGrid1.ItemsSource.Cast<object>().ToList();

                if (gridRows == null || !gridRows.Any())
                {
                    // An empty grid returns here, before any Excel instance is started.
                    MessageBox.Show("데이터가 없습니다.");
                    return;
                }

                // These three objects are created outside the inner try so that its finally can
                // release them. A failure in these calls goes to the outer handler instead.
                var excelApp = new Microsoft.Office.Interop.Excel.Application();
                var workBook = excelApp.Workbooks.Add();
                // Excel collections are 1-based, so index 1 is the first sheet of the new
                // workbook.
                var workSheet = (Microsoft.Office.Interop.Excel.Worksheet)workBook.Worksheets[1];

                try
                {
                    excelApp.Visible = false;

                    // 1행
                    workSheet.Cells[1, 1] = "실적 정산 통계 ";

                    // 2행
                    workSheet.Cells[2, 1] = date1 + " 부터 " + date2 + " 까지";

                    // 3행
                    workSheet.Cells[3, 1] = "조회 : " + MOD_Define.gs_Name;
                    // Cells[1,1] to Cells[3,1] is A1:A3, the three title lines.
                    dynamic range1 = workSheet.Range[workSheet.Cells[1, 1], workSheet.Cells[3, 1]];
                    range1.Font.Bold = true; // 폰트 설정 추가
                    range1.Font.Size = 9; // 폰트 설정 추가
                    range1.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignLeft;

                    // 4행 비우기

                    // 5행
                    workSheet.Cells[5, 1] = "지역구";
                    workSheet.Cells[5, 2] = "소속";
                    workSheet.Cells[5, 3] = "이름";
                    workSheet.Cells[5, 4] = "분류";   
                    workSheet.Cells[5, 5] = "수량합계";
                    workSheet.Cells[5, 6] = "정산합계";
                    workSheet.Cells[5, 7] = "1월";
                    workSheet.Cells[5, 8] = "1월_정산";
                    workSheet.Cells[5, 9] = "2월";
                    workSheet.Cells[5, 10] = "2월_정산";
                    workSheet.Cells[5, 11] = "3월";
                    workSheet.Cells[5, 12] = "3월_정산";
                    workSheet.Cells[5, 13] = "4월";
                    workSheet.Cells[5, 14] = "4월_정산";
                    workSheet.Cells[5, 15] = "5월";
                    workSheet.Cells[5, 16] = "5월_정산";
                    workSheet.Cells[5, 17] = "6월";
                    workSheet.Cells[5, 18] = "6월_정산";
                    workSheet.Cells[5, 19] = "7월";
                    workSheet.Cells[5, 20] = "7월_정산";
                    workSheet.Cells[5, 21] = "8월";
                    workSheet.Cells[5, 22] = "8월_정산";
                    workSheet.Cells[5, 23] = "9월";
                    workSheet.Cells[5, 24] = "9월_정산";
                    workSheet.Cells[5, 25] = "10월";
                    workSheet.Cells[5, 26] = "10월_정산";
                    workSheet.Cells[5, 27] = "11월";
                    workSheet.Cells[5, 28] = "11월_정산";
                    workSheet.Cells[5, 29] = "12월";
                    workSheet.Cells[5, 30] = "12월_정산";
                    workSheet.Cells[5, 31] = "";

                    // Styles header columns 1 to 30 (A to AD), matching the 30 values written per
                    // data row.
                    dynamic range5 = workSheet.Range[workSheet.Cells[5, 1], workSheet.Cells[5, 30]];
                    range5.Interior.Color = ColorTranslator.ToOle(Color.FromArgb(242, 242, 242));
                    range5.Font.Bold = true; // 폰트 설정 추가
                    range5.Font.Size = 9; // 폰트 설정 추가
                    range5.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
                    range5.Borders.LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
                    range5.Borders.Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlThin;

                    // 데이터 추가
                    var row = 6;
                    // Because item is dynamic, a row type that lacks one of these properties
                    // throws a binder exception at run time. The inner handler catches it and
                    // leaves the rows written so far visible.
                    foreach (dynamic item in gridRows)
                    {
                        workSheet.Cells[row, 1] = item.group1;
                        workSheet.Cells[row, 2] = item.group2;
                        workSheet.Cells[row, 3] = item.insertName;
                        workSheet.Cells[row, 4] = item.deptName;
                        workSheet.Cells[row, 5] = item.all;
                        workSheet.Cells[row, 6] = item.allCalc;
                        workSheet.Cells[row, 7] = item.month1;
                        workSheet.Cells[row, 8] = item.month1Calc;
                        workSheet.Cells[row, 9] = item.month2;
                        workSheet.Cells[row, 10] = item.month2Calc;
                        workSheet.Cells[row, 11] = item.month3;
                        workSheet.Cells[row, 12] = item.month3Calc;
                        workSheet.Cells[row, 13] = item.month4;
                        workSheet.Cells[row, 14] = item.month4Calc;
                        workSheet.Cells[row, 15] = item.month5;
                        workSheet.Cells[row, 16] = item.month5Calc;
                        workSheet.Cells[row, 17] = item.month6;
                        workSheet.Cells[row, 18] = item.month6Calc;
                        workSheet.Cells[row, 19] = item.month7;
                        workSheet.Cells[row, 20] = item.month7Calc;
                        workSheet.Cells[row, 21] = item.month8;
                        workSheet.Cells[row, 22] = item.month8Calc;
                        workSheet.Cells[row, 23] = item.month9;
                        workSheet.Cells[row, 24] = item.month9Calc;
                        workSheet.Cells[row, 25] = item.month10;
                        workSheet.Cells[row, 26] = item.month10Calc;
                        workSheet.Cells[row, 27] = item.month11;
                        workSheet.Cells[row, 28] = item.month11Calc;
                        workSheet.Cells[row, 29] = item.month12;
                        workSheet.Cells[row, 30] = item.month12Calc;

                        // row tracks the sheet row for the next item, so item n lands on row n +
                        // 5.
                        row++;
                    }
                    
                    // 데이터 셀들을 가운데 정렬하고 경계를 표시
                    dynamic range3 = workSheet.Range[workSheet.Cells[6, 1], workSheet.Cells[gridRows.Count + 5, 30]];
                    range3.Borders.LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
                    range3.Borders.Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlThin;
                    range3.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
                    range3.VerticalAlignment = Microsoft.Office.Interop.Excel.XlVAlign.xlVAlignCenter;
                    range3.Font.Size = 9;


                    // Columns[1, Type.Missing] addresses column A, and the next line addresses
                    // column K.
                    workSheet.Columns[1, Type.Missing].ColumnWidth = 14;
                    workSheet.Columns[11, Type.Missing].ColumnWidth = 14;

                   
                    // AutoFit runs over every column after all values are in place, so each width
                    // matches the written content.
                    workSheet.Columns.AutoFit();
                    excelApp.Visible = true;
                }
                catch (Exception ex)
                {
                    // Excel is made visible even on failure, so the partly filled workbook can be
                    // seen and closed by the user.
                    excelApp.Visible = true;
                    MessageBox.Show("엑셀 데이터 출력 중 오류가 발생했습니다: " + ex.Message);
                    Mod_etc.SQL_log("ctrlCitizenSttsCalc ExcelExport 엑셀 데이터 출력 중 오류가 발생했습니다. Exception : " + ex.Message);
                }
                finally
                {
                    // Only the references are released, in reverse order of creation. Excel is not
                    // quit, so the workbook stays open for the user.
                    // The Excel stand-in's objects are plain .NET objects, for which ReleaseComObject throws.
                    if (Marshal.IsComObject(excelApp))
                    {
                        // Each call drops this process's reference to the object behind its
                        // wrapper. The worksheet goes first because it was obtained last.
                        Marshal.ReleaseComObject(workSheet);
                        Marshal.ReleaseComObject(workBook);
                        Marshal.ReleaseComObject(excelApp);
                    }
                }
            }
            catch (Exception exception)
            {
                // Failures before Excel is created, such as an empty date picker, are shown and
                // logged here.
                MessageBox.Show("엑셀 데이터 출력 중 오류가 발생했습니다: " + exception.Message, MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                // Reached for failures before the inner try, and for anything the inner try
                // rethrows or throws outside its own catch.
                Mod_etc.SQL_log("ctrlCallStts ExcelExport Exception :" + exception.Message);
            }
        }

        #endregion
    }
}
