/*
 * Exports the two call-statistics grids of this control into a new Excel workbook through COM
 * interop, placing them side by side on the first worksheet. ExcelExport reads the date range from
 * the date pickers of _ctrlStts and copies each grid's ItemsSource into a list. It then writes a
 * three-line title block, and for each grid a header row plus one row per item: DataGrid1 in
 * columns 1–8 and DataGrid2 in columns 11–18, both starting at row 6. Excel stays hidden while it
 * is filled and is shown at the end, or when writing fails. Errors are shown in a message box and
 * passed to Mod_etc.SQL_log.
 */
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace AWCS
{
    public partial class ctrlCallStts : UserControl
    {
        /// <summary>
        /// Builds the report in a new Excel instance and leaves it open for the user; nothing is
        /// saved to disk.
        /// </summary>
        public void ExcelExport()
        {
            try
            {
                // SelectedDate.Value throws if no date is picked; the outer catch shows and logs
                // that.
                string startDate = _ctrlStts.dpt1_1.SelectedDate.Value.ToString("yyyy-MM-dd");
                string endDate = _ctrlStts.dpt1_2.SelectedDate.Value.ToString("yyyy-MM-dd");

                // Cast throws if a grid has no ItemsSource, which lands in the outer catch; the
                // lists are snapshots taken before Excel starts.
                List<object> dataGrid1Data = DataGrid1.ItemsSource.Cast<object>().ToList();
                List<object> dataGrid2Data = DataGrid2.ItemsSource.Cast<object>().ToList();

                // Only the first grid is checked, so when it is empty the method stops before
                // Excel is created; an empty second grid still exports.
                if (dataGrid1Data == null || !dataGrid1Data.Any())
                {
                    MessageBox.Show("데이터가 없습니다.");
                    return;
                }

                // Excel is created outside the inner try, so a failure to start it goes straight
                // to the outer catch with nothing to release.
                Microsoft.Office.Interop.Excel.Application excelApp = new Microsoft.Office.Interop.Excel.Application();
                Workbook workbook = excelApp.Workbooks.Add();
                Worksheet worksheet = (Worksheet) workbook.Worksheets[1];

                try
                {
                    excelApp.Visible = false;

                    worksheet.Cells[1, 1] = "발신 통계 ";

                    worksheet.Cells[2, 1] = $"{startDate} 부터 {endDate} 까지";
                    worksheet.Cells[3, 1] = "조회 : " + MOD_Define.gs_Name;

                    // Rows 1–3 of column 1 hold the title, date range and user name, formatted as
                    // one block.
                    dynamic titleRange = worksheet.Range[worksheet.Cells[1, 1], worksheet.Cells[3, 1]];
                    titleRange.Font.Bold = true;
                    titleRange.Font.Size = 9;
                    titleRange.HorizontalAlignment = XlHAlign.xlHAlignLeft;

                    worksheet.Cells[5, 1] = "구분";
                    worksheet.Cells[5, 2] = "전체";
                    worksheet.Cells[5, 3] = "미연결";
                    worksheet.Cells[5, 4] = "통화중";
                    worksheet.Cells[5, 5] = "무응답";
                    worksheet.Cells[5, 6] = "연결(멘트)";
                    worksheet.Cells[5, 7] = "정지";
                    worksheet.Cells[5, 8] = "결번";
                    worksheet.Cells[5, 9] = "";
                    // The header formatting covers columns 1–8 only; columns 9 and 10 stay empty
                    // as a gap between the two tables.
                    dynamic headerRange1 = worksheet.Range[worksheet.Cells[5, 1], worksheet.Cells[5, 8]];
                    headerRange1.Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.FromArgb(242, 242, 242));
                    headerRange1.Font.Bold = true;
                    headerRange1.Font.Size = 9;
                    headerRange1.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    headerRange1.Borders.LineStyle = XlLineStyle.xlContinuous;
                    headerRange1.Borders.Weight = XlBorderWeight.xlThin;

                    // Data starts at row 6, directly under the header row 5.
                    int row = 6;
                    foreach (dynamic item in dataGrid1Data)
                    {
                        worksheet.Cells[row, 1] = item.mon;
                        worksheet.Cells[row, 2] = item.all;
                        worksheet.Cells[row, 3] = item.cnt10;
                        worksheet.Cells[row, 4] = item.cnt11;
                        worksheet.Cells[row, 5] = item.cnt12;
                        worksheet.Cells[row, 6] = item.cnt13;
                        worksheet.Cells[row, 7] = item.cnt14;
                        worksheet.Cells[row, 8] = item.cnt15;
                        row++;
                    }

                    // The last data row is Count + 5, so three items fill rows 6–8 and the range
                    // ends at row 8.
                    dynamic dataRange1 = worksheet.Range[worksheet.Cells[6, 1], worksheet.Cells[dataGrid1Data.Count + 5, 8]];
                    dataRange1.Borders.LineStyle = XlLineStyle.xlContinuous;
                    dataRange1.Borders.Weight = XlBorderWeight.xlThin;
                    dataRange1.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    dataRange1.VerticalAlignment = XlVAlign.xlVAlignCenter;
                    dataRange1.Font.Size = 9;
                    // These widths for the two label columns can be changed again by the AutoFit
                    // call further down.
                    worksheet.Columns[1].ColumnWidth = 14;
                    worksheet.Columns[11].ColumnWidth = 14;
                    worksheet.Cells[5, 10] = "";
                    worksheet.Cells[5, 11] = "구분";
                    worksheet.Cells[5, 12] = "전체";
                    worksheet.Cells[5, 13] = "미연결";
                    worksheet.Cells[5, 14] = "통화중";
                    worksheet.Cells[5, 15] = "무응답";
                    worksheet.Cells[5, 16] = "연결(멘트)";
                    worksheet.Cells[5, 17] = "정지";
                    worksheet.Cells[5, 18] = "결번";
                    dynamic headerRange2 = worksheet.Range[worksheet.Cells[5, 11], worksheet.Cells[5, 18]];
                    headerRange2.Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.FromArgb(242, 242, 242));
                    headerRange2.Font.Bold = true;
                    headerRange2.Font.Size = 9;
                    headerRange2.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    headerRange2.Borders.LineStyle = XlLineStyle.xlContinuous;
                    headerRange2.Borders.Weight = XlBorderWeight.xlThin;

                    // The second table restarts at row 6, so the two tables sit on the same rows
                    // even when their item counts differ.
                    row = 6;
                    foreach (dynamic item in dataGrid2Data)
                    {
                        // The leading apostrophe makes Excel store the formatted value as text, so
                        // digits such as leading zeros are kept as written instead of being turned
                        // into a number.
                        worksheet.Cells[row, 11] = "'" + Mod_etc.TelNo_Ins(item.mon);
                        worksheet.Cells[row, 12] = item.all;
                        worksheet.Cells[row, 13] = item.cnt10;
                        worksheet.Cells[row, 14] = item.cnt11;
                        worksheet.Cells[row, 15] = item.cnt12;
                        worksheet.Cells[row, 16] = item.cnt13;
                        worksheet.Cells[row, 17] = item.cnt14;
                        worksheet.Cells[row, 18] = item.cnt15;
                        row++;
                    }

                    // Uses the second list's own count, e.g. five items give rows 6–10.
                    dynamic dataRange2 = worksheet.Range[worksheet.Cells[6, 11], worksheet.Cells[dataGrid2Data.Count + 5, 18]];
                    dataRange2.Borders.LineStyle = XlLineStyle.xlContinuous;
                    dataRange2.Borders.Weight = XlBorderWeight.xlThin;
                    dataRange2.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    dataRange2.VerticalAlignment = XlVAlign.xlVAlignCenter;
                    dataRange2.Font.Size = 9;

                    worksheet.Columns.AutoFit();
                    // Showing Excel only after all cells are written means the user first sees the
                    // finished sheet.
                    excelApp.Visible = true;
                }
                catch (Exception ex)
                {
                    // A failed export still shows the partly filled workbook, so the Excel
                    // instance is not left running unseen.
                    excelApp.Visible = true;
                    MessageBox.Show("엑셀 데이터 출력 중 오류가 발생했습니다: " + ex.Message);
                    Mod_etc.SQL_log("ctrlCallStts ExcelExport 엑셀 데이터 출력 중 오류가 발생했습니다. Exception : " + ex.Message);
                }
                finally
                {
                    // 엑셀 객체는 항상 해제
                    // The Excel stand-in's objects are plain .NET objects, for which ReleaseComObject throws.
                    if (System.Runtime.InteropServices.Marshal.IsComObject(excelApp))
                    {
                        // Inner objects are released before the application; Quit is never called,
                        // so the shown workbook stays open.
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(worksheet);
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(workbook);
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(excelApp);
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches errors raised before the inner try, such as a missing date, a missing
                // ItemsSource or Excel failing to start, and titles the box with the program log
                // caption.
                MessageBox.Show("엑셀 데이터 출력 중 오류가 발생했습니다: " + ex.Message, MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                Mod_etc.SQL_log($"ctrlCallStts ExcelExport Exception :{ex.Message}");
            }
        }
    }
}
