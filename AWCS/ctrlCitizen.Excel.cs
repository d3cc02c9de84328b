/*
 * Exports the rows shown in DataGrid1 to a new Excel workbook through COM interop, then leaves
 * Excel open on screen for the user. ExcelExport reads the two date pickers and the date-kind
 * combo box, and writes a three-line title block and a 13-column header. It then writes one sheet
 * row per grid item, formats everything and only then makes Excel visible. Errors while filling
 * the sheet show the partial workbook and are logged. Errors before Excel starts are caught by the
 * outer handler.
 */
using LiveCharts;
using LiveCharts.Configurations;
using LiveCharts.Defaults;
using LiveCharts.Wpf;
using NAudio.Wave;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Excel = Microsoft.Office.Interop.Excel;

namespace AWCS
{
    public partial class ctrlCitizen : UserControl
    {
        public void ExcelExport()
        {
            try
            {
                // Both date pickers must have a date. Otherwise Value throws and the outer catch
                // shows the error.
                string dt1_1Date = dpt1_1.SelectedDate.Value.ToString("yyyy-MM-dd");
                string dt1_2Date = dpt1_2.SelectedDate.Value.ToString("yyyy-MM-dd");

                //현재 표출 Data 는 List 이므로 ToList 화 후 foreach로 xls 데이터 삽입
                var worklist = DataGrid1.ItemsSource.Cast<object>().ToList();

                if (worklist == null || !worklist.Any())
                {
                    _ = MessageBox.Show("데이터가 없습니다.");
                    return;
                }
                // Excel is created before the inner try, so the finally that releases COM
                // references runs only once all three objects exist. A failure here goes to the
                // outer catch.
                Excel.Application excel = new Excel.Application();
                Excel.Workbook workbook = excel.Workbooks.Add(System.Type.Missing);
                Excel.Worksheet worksheet = (Excel.Worksheet)workbook.Worksheets.get_Item(1);

                try
                {
                    // A trailing space is added to a non-empty combo text, so the switch cases
                    // below include that space. For empty text, cboItem is "" and no case matches.
                    string cboItem = (cboDate.Text == "" ? "" : cboDate.Text + " ");
                    excel.Visible = false;
                    worksheet.Cells[1, 1] = "실적 리스트";
                    worksheet.Cells[2, 1] = cboItem + dt1_1Date + " 부터 " + dt1_2Date + " 까지";
                    worksheet.Cells[3, 1] = "조회 : " + MOD_Define.gs_Name;

                    var range = worksheet.Range[worksheet.Cells[1, 1], worksheet.Cells[3, 1]];
                    range.Font.Bold = true;
                    range.Font.Size = 9;
                    range.HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;

                    /***********
                     *   CSS   *
                     ***********/
                    //Colums
                    switch (cboItem)
                    {
                        case "정비일자 ":
                            worksheet.Cells[5, 1] = "정비일자";
                            worksheet.Cells[5, 2] = "등록일자";
                            worksheet.Cells[5, 3] = "승인/반려일자";
                            worksheet.Cells[5, 4] = "수정일자";
                            break;
                        case "등록일자 ":
                            worksheet.Cells[5, 1] = "등록일자";
                            worksheet.Cells[5, 2] = "정비일자";
                            worksheet.Cells[5, 3] = "승인/반려일자";
                            worksheet.Cells[5, 4] = "수정일자";
                            break;
                        case "승인일자 ":
                            worksheet.Cells[5, 1] = "승인/반려일자";
                            worksheet.Cells[5, 2] = "정비일자";
                            worksheet.Cells[5, 3] = "등록일자";
                            worksheet.Cells[5, 4] = "수정일자";
                            break;
                    }
                    worksheet.Cells[5, 5] = "상태";
                    worksheet.Cells[5, 6] = "지역구";
                    worksheet.Cells[5, 7] = "소속";
                    worksheet.Cells[5, 8] = "이름";
                    worksheet.Cells[5, 9] = "분류";
                    worksheet.Cells[5, 10] = "정비물 전화번호";
                    worksheet.Cells[5, 11] = "발견지역";
                    worksheet.Cells[5, 12] = "발견지역 상세주소";
                    worksheet.Cells[5, 13] = "반려사유";
                    var ColumnHeaderRange = worksheet.Range[worksheet.Cells[5, 1], worksheet.Cells[5, 13]];
                    ColumnHeaderRange.Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.FromArgb(242, 242, 242));
                    ColumnHeaderRange.Font.Bold = true;
                    ColumnHeaderRange.Font.Size = 9;
                    ColumnHeaderRange.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;

                    //global CSS 
                    var CSS1 = worksheet.Range[worksheet.Cells[1, 1], worksheet.Cells[5, 13]];
                    CSS1.Borders.LineStyle = Excel.XlLineStyle.xlContinuous;
                    CSS1.Borders.Weight = Excel.XlBorderWeight.xlThin;

                    //Colums Data
                    int row = 6;
                    // Items are dynamic, so properties such as CITIZEN_DATE are resolved at run
                    // time. A missing property throws inside the inner try.
                    foreach (dynamic item in worklist)
                    {
                        // This uses the same mapping as the header switch, so each date lands
                        // under its matching heading. Unmatched text leaves columns 1 to 4 blank
                        // in every row.
                        switch (cboItem)
                        {
                            case "정비일자 ":
                                // The leading apostrophe makes Excel store the value as text, so
                                // the date string is kept as written and not converted to an Excel
                                // date.
                                worksheet.Cells[row, 1] = "'" + item.CITIZEN_DATE;
                                worksheet.Cells[row, 2] = "'" + item.INSERTDATE;
                                worksheet.Cells[row, 3] = "'" + item.CHECK_DATE;
                                worksheet.Cells[row, 4] = "'" + item.UPDATEDATE;
                                break;
                            case "등록일자 ":
                                worksheet.Cells[row, 1] = "'" + item.INSERTDATE;
                                worksheet.Cells[row, 2] = "'" + item.CITIZEN_DATE;
                                worksheet.Cells[row, 3] = "'" + item.CHECK_DATE;
                                worksheet.Cells[row, 4] = "'" + item.UPDATEDATE;
                                break;
                            case "승인일자 ":
                                worksheet.Cells[row, 1] = "'" + item.CHECK_DATE;
                                worksheet.Cells[row, 2] = "'" + item.CITIZEN_DATE;
                                worksheet.Cells[row, 3] = "'" + item.INSERTDATE;
                                worksheet.Cells[row, 4] = "'" + item.UPDATEDATE;
                                break;
                        }
                        worksheet.Cells[row, 5] = item.CITIZEN_KIND;
                        worksheet.Cells[row, 6] = item.CITIZEN1_NAME;
                        worksheet.Cells[row, 7] = item.CITIZEN2_NAME;
                        worksheet.Cells[row, 8] = item.INSERTNAME;
                        worksheet.Cells[row, 9] = item.DEPTNAME;
                        worksheet.Cells[row, 10] = item.TELNO;
                        worksheet.Cells[row, 11] = item.CITIZEN_AREA;
                        worksheet.Cells[row, 12] = item.CUST_ETC;
                        worksheet.Cells[row, 13] = item.REJECT_COMMENT;
                        row++;
                    }
                    // The last data row is Count + 5. For example, 3 items fill rows 6, 7 and 8,
                    // and this range spans A6:M8.
                    var CSS = worksheet.Range[worksheet.Cells[6, 1], worksheet.Cells[worklist.Count() + 5, 13]];
                    CSS.Borders.LineStyle = Excel.XlLineStyle.xlContinuous;
                    CSS.Borders.Weight = Excel.XlBorderWeight.xlThin;
                    CSS.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
                    CSS.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;
                    CSS.Font.Size = 9;

                    // AutoFit runs after all cells are filled, so widths match the final content.
                    worksheet.Columns.AutoFit();

                    // This is set after AutoFit, so column 1 keeps a fixed width of 14. If it were
                    // set earlier, AutoFit would replace it.
                    worksheet.Columns[1].ColumnWidth = 14;

                    // Excel is shown only after filling and formatting are done, so the user never
                    // sees the sheet being built.
                    excel.Visible = true;
                }
                catch (Exception ex)
                {
                    // Excel is made visible on failure too, so the user can see how far the export
                    // got before the error.
                    excel.Visible = true;
                    MessageBox.Show($"엑셀 데이터 출력 중 오류가 발생했습니다: {ex.Message}");
                    Mod_etc.SQL_log("ctrlCitizen ExcelExport 엑셀 데이터 출력 중 오류가 발생했습니다. Exception : " + ex.Message);
                }
                finally
                {
                    // Only the references held here are released. Quit is never called, so the
                    // shown Excel window stays open for the user.
                    // The Excel stand-in's objects are plain .NET objects, for which ReleaseComObject throws.
                    if (System.Runtime.InteropServices.Marshal.IsComObject(excel))
                    {
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(worksheet);
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(workbook);
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(excel);
                    }
                }
            }
            catch (Exception ex)
            {
                // This catch handles failures before Excel starts, such as an empty date picker or
                // a null grid source. It also handles failures from the release calls in the
                // finally block.
                MessageBox.Show("엑셀 데이터 출력 중 오류가 발생했습니다: " + ex.Message, MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                Mod_etc.SQL_log("ctrlCust ExcelExport Exception :" + ex.Message);
            }
        }
    }
}
