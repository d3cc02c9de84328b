/*
 * Exports the control's three statistics grids to a new Excel workbook through COM interop.
 * ExcelExport reads the date range from the pickers on _ctrlStts. It copies the rows of DataGrid1,
 * DataGrid2 and DataGrid3 into three tables that sit side by side on the first worksheet, all
 * starting at row 5, and formats each header and body block. The third table's columns come from
 * the selected site names and codes, and each row's site values are read by reflection. Excel
 * stays hidden while the sheet fills and is shown at the end or on failure.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Controls;

using Excel = Microsoft.Office.Interop.Excel;
using System.Reflection;
using System.Windows.Controls.Primitives;

namespace AWCS
{
    /// <summary>
    /// ctrlCustStts.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ctrlCustStts : UserControl
    {
        /// <summary>
        /// Each call starts its own Excel instance and leaves that workbook open. Errors are
        /// reported in a message box and logged, and are never rethrown to the caller.
        /// </summary>
        public void ExcelExport()
        {
            try
            {
                // Both date pickers must hold a date. Otherwise Value throws, and the outer
                // handler shows and logs the error.
                string start = _ctrlStts.dpt1_1.SelectedDate.Value.ToString("yyyy-MM-dd");
                string end = _ctrlStts.dpt1_2.SelectedDate.Value.ToString("yyyy-MM-dd");
                // Rows are read as dynamic, so member names such as mon, InsertCnt and kind0 are
                // bound at run time. A row type without one of them throws inside the inner try.
                var listArea = DataGrid1.ItemsSource.Cast<dynamic>().ToList();
                var listKind = DataGrid2.ItemsSource.Cast<dynamic>().ToList();
                var listMonthArea = DataGrid3.ItemsSource.Cast<dynamic>().ToList();

                // Only the first grid is checked for rows. Empty second or third grids still
                // export, with header rows only.
                if (listArea == null || !listArea.Any())
                {
                    System.Windows.MessageBox.Show("데이터가 없습니다.");
                    return;
                }

                // Excel is started only after the empty check, so an empty first grid never starts
                // it.
                Excel.Application xlApp = new Excel.Application();
                Excel.Workbook wb = xlApp.Workbooks.Add();
                Excel.Worksheet ws = (Excel.Worksheet)wb.Worksheets[1];
                try
                {
                    // Excel stays hidden during the many cell writes. It becomes visible at the
                    // end or in the inner catch.
                    xlApp.Visible = false;

                    ws.Cells[1, 1] = "대상자 등록 통계 ";
                    ws.Cells[2, 1] = start + " 부터 " + end + " 까지";
                    ws.Cells[3, 1] = "조회 : " + MOD_Define.gs_Name;

                    ws.Range[ws.Cells[1, 1], ws.Cells[3, 1]].Font.Bold = true;
                    ws.Range[ws.Cells[1, 1], ws.Cells[3, 1]].Font.Size = 9;
                    ws.Range[ws.Cells[1, 1], ws.Cells[3, 1]].HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;
                    ws.Cells[5, 1] = "지역";
                    ws.Cells[5, 2] = "대상자 등록수";
                    // Column C stays blank as a spacer, and column L likewise, so the three tables
                    // do not touch.
                    ws.Cells[5, 3] = "";
                    Excel.Range areaHead = ws.Range[ws.Cells[5, 1], ws.Cells[5, 2]];
                    areaHead.Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.FromArgb(242, 242, 242));
                    areaHead.Font.Bold = true;
                    areaHead.Font.Size = 9;
                    areaHead.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;

                    Excel.Range areaHeadBorder = ws.Range[ws.Cells[5, 1], ws.Cells[5, 2]];
                    areaHeadBorder.Borders.LineStyle = Excel.XlLineStyle.xlContinuous;
                    areaHeadBorder.Borders.Weight = Excel.XlBorderWeight.xlThin;


                    // Data rows start at row 6, under the headers in row 5. All three tables reuse
                    // the same row numbers.
                    int row = 6;
                    foreach (var area in listArea)
                    {
                        ws.Cells[row, 1] = area.mon;
                        ws.Cells[row, 2] = area.InsertCnt;
                        row = row + 1;
                    }
                    // The last row is Count + 5 because the first data row is 6. With 3 areas, the
                    // body spans rows 6 to 8.
                    Excel.Range areaBody = ws.Range[ws.Cells[6, 1], ws.Cells[listArea.Count + 5, 2]];
                    areaBody.Borders.LineStyle = Excel.XlLineStyle.xlContinuous;
                    areaBody.Borders.Weight = Excel.XlBorderWeight.xlThin;
                    areaBody.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
                    areaBody.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;
                    areaBody.Font.Size = 9;

                    ws.Cells[5, 4] = "구분";
                    ws.Cells[5, 5] = "전체";
                    ws.Cells[5, 6] = "현수막";
                    ws.Cells[5, 7] = "벽보";
                    ws.Cells[5, 8] = "전단";
                    ws.Cells[5, 9] = "명함";
                    ws.Cells[5, 10] = "선정성";
                    ws.Cells[5, 11] = "에어라이트";

                    Excel.Range kindHead = ws.Range[ws.Cells[5, 4], ws.Cells[5, 11]];
                    kindHead.Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.FromArgb(242, 242, 242));
                    kindHead.Font.Bold = true;
                    kindHead.Font.Size = 9;
                    kindHead.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;

                    Excel.Range kindHeadBorder = ws.Range[ws.Cells[5, 4], ws.Cells[5, 11]];
                    kindHeadBorder.Borders.LineStyle = Excel.XlLineStyle.xlContinuous;
                    kindHeadBorder.Borders.Weight = Excel.XlBorderWeight.xlThin;


                    row = 6;
                    foreach (var kind in listKind)
                    {
                        ws.Cells[row, 4] = kind.mon;
                        ws.Cells[row, 5] = kind.kind0;
                        ws.Cells[row, 6] = kind.kind1;
                        ws.Cells[row, 7] = kind.kind2;
                        ws.Cells[row, 8] = kind.kind3;
                        ws.Cells[row, 9] = kind.kind4;
                        ws.Cells[row, 10] = kind.kind5;
                        ws.Cells[row, 11] = kind.kind6;
                        row = row + 1;
                    }
                    Excel.Range kindBody = ws.Range[ws.Cells[6, 4], ws.Cells[listKind.Count + 5, 11]];
                    kindBody.Borders.LineStyle = Excel.XlLineStyle.xlContinuous;
                    kindBody.Borders.Weight = Excel.XlBorderWeight.xlThin;
                    kindBody.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
                    kindBody.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;
                    kindBody.Font.Size = 9;

                    //월별에 따른 st별
                    string[] arraySelNM = SelectionSNM.Replace("'", "").Split(',');
                    string[] arraySelCD = SelectionSid.Replace("'", "").Split(',').Select(x => x.Trim()).ToArray();

                    // The value "all" replaces both selections with copies of arraySecondNM and
                    // arraySecondCD. The lists are copied, so later changes to the copies leave
                    // the originals alone.
                    if (SelectionSid.Replace("'", "") == "all") {
                        arraySelNM = new string[arraySecondNM.Length];
                        Array.Copy(arraySecondNM, arraySelNM, arraySecondNM.Length);
                        arraySelCD = new string[arraySecondCD.Length];
                        Array.Copy(arraySecondCD, arraySelCD, arraySecondCD.Length);
                    }

                    int groupCols = 0;
                    ws.Cells[5, 13] = "구분";
                    ws.Cells[5, 14] = "전체";
                    // Site columns start at column 15, after the label and total columns. With
                    // three sites, groupCols is 3 and the header spans columns 13 to 17.
                    for (int i = 0; i < arraySelNM.Length; i++)
                    {
                        ws.Cells[5, 15 + i] = arraySelNM[i];
                        groupCols = groupCols + 1;
                    }
                    // groupCols equals arraySelNM.Length, so the header runs from column 13
                    // through the last site column.
                    Excel.Range monthHead = ws.Range[ws.Cells[5, 13], ws.Cells[5, 14 + groupCols]];
                    // This table's header is light blue. The other two headers are light grey,
                    // RGB(242, 242, 242).
                    monthHead.Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.LightBlue);
                    monthHead.Font.Bold = true;
                    monthHead.Font.Size = 9;
                    monthHead.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;

                    Excel.Range monthHeadBorder = ws.Range[ws.Cells[5, 13], ws.Cells[5, 14 + groupCols]];
                    monthHeadBorder.Borders.LineStyle = Excel.XlLineStyle.xlContinuous;
                    monthHeadBorder.Borders.Weight = Excel.XlBorderWeight.xlThin;

                    row = 6;
                    foreach (var month in listMonthArea)
                    {
                        ws.Cells[row, 13] = month.mon;
                        // Column 14 holds the row's all value, ahead of the per-site values.
                        ws.Cells[row, 14] = month.all;
                        // The loop runs over the names but indexes the codes with the same i. The
                        // two arrays must match in length and order, or an index error ends the
                        // export in the inner catch.
                        for (int i = 0; i < arraySelNM.Length; i++)
                        {
                            // The property name is "G" plus the site code. For code 12, the value
                            // comes from property G12 on the row object.
                            string searchName = "G" + arraySelCD[i];
                            // GetProperty returns null when no such property exists. GetValue then
                            // throws, and the inner catch shows the partly filled sheet.
                            PropertyInfo prop = month.GetType().GetProperty(searchName);
                            var value = prop.GetValue(month);
                            // The ?. operator means a null property value writes a null string
                            // instead of throwing.
                            ws.Cells[row, 15 + i] = value?.ToString();
                        }
                        row = row + 1;
                    }

                    // The body spans the same columns as the header, over rows 6 to
                    // listMonthArea.Count + 5.
                    Excel.Range monthBody = ws.Range[ws.Cells[6, 13], ws.Cells[listMonthArea.Count + 5, 14 + groupCols]];
                    monthBody.Borders.LineStyle = Excel.XlLineStyle.xlContinuous;
                    monthBody.Borders.Weight = Excel.XlBorderWeight.xlThin;
                    monthBody.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
                    monthBody.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;
                    monthBody.Font.Size = 9;

                    // Excel is made visible only after every block is written and formatted.
                    xlApp.Visible = true;
                }
                catch (Exception ex)
                {
                    // Excel is made visible even on failure, so the user sees whatever was written
                    // before the error.
                    xlApp.Visible = true;
                    System.Windows.MessageBox.Show("엑셀 데이터 출력 중 오류가 발생했습니다: " + ex.Message);
                    Mod_etc.SQL_log("ctrlCustStts ExcelExport 엑셀 데이터 출력 중 오류가 발생했습니다. Exception : " + ex.Message);
                }
                finally
                {
                    // These calls drop the interop references without closing Excel, so the
                    // workbook stays open for the user.
                    // The Excel stand-in's objects are plain .NET objects, for which ReleaseComObject throws.
                    if (System.Runtime.InteropServices.Marshal.IsComObject(xlApp))
                    {
                        // The references are released from worksheet to application. This runs
                        // after either the success path or the inner catch.
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(ws);
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(wb);
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(xlApp);
                    }
                }

            }
            catch (Exception ex)
            {
                // Errors raised before Excel starts are reported here, such as an empty date
                // picker or a grid with no ItemsSource. Errors thrown inside the finally block are
                // reported here too.
                System.Windows.MessageBox.Show("엑셀 데이터 출력 중 오류가 발생했습니다: " + ex.Message, MOD_Define.gs_PROGRAM_LOG, System.Windows.MessageBoxButton.OK);
                Mod_etc.SQL_log("ctrlCustStts ExcelExport Exception :" + ex.Message);
            }
        }
    }
}
