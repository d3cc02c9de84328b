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
        public void ExcelExport()
        {
            try
            {
                // Both date pickers must hold a date. Otherwise Value throws, and the outer
                // handler shows and logs the error.
                string start = _ctrlStts.dpt1_1.SelectedDate.Value.ToString("yyyy-MM-dd");
                string end = _ctrlStts.dpt1_2.SelectedDate.Value.ToString("yyyy-MM-dd");
                // Rows are read as dynamic, so members such as mon, InsertCnt and kind0 are
                // resolved at runtime against the bound item type.
                var listKind = DataGrid1.ItemsSource.Cast<dynamic>().ToList();
                var listInsert = DataGrid2.ItemsSource.Cast<dynamic>().ToList();
                var listByStoreOffice = DataGrid3.ItemsSource.Cast<dynamic>().ToList();

                // Only the region table decides whether anything is exported.
                if (listKind == null || !listKind.Any())
                {
                    System.Windows.MessageBox.Show("데이터가 없습니다.");
                    return;
                }

                // Excel stays hidden while cells are filled and is shown only at the end or on
                // error, leaving the workbook to the user.
                Excel.Application xlApp = new Excel.Application();
                Excel.Workbook wb = xlApp.Workbooks.Add();
                Excel.Worksheet ws = (Excel.Worksheet)wb.Worksheets[1];
                try
                {
                    xlApp.Visible = false;

                    ws.Cells[1, 1] = "대상자 등록 통계 ";
                    ws.Cells[2, 1] = start + " 부터 " + end + " 까지";
                    ws.Cells[3, 1] = "조회 : " + MOD_Define.gs_Name;

                    ws.Range[ws.Cells[1, 1], ws.Cells[3, 1]].Font.Bold = true;
                    ws.Range[ws.Cells[1, 1], ws.Cells[3, 1]].Font.Size = 9;
                    ws.Range[ws.Cells[1, 1], ws.Cells[3, 1]].HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;
                    ws.Cells[5, 1] = "지역";
                    ws.Cells[5, 2] = "대상자 등록수";
                    // Columns 3 and 12 stay empty to separate the three tables.
                    ws.Cells[5, 3] = "";
                    Excel.Range cs = ws.Range[ws.Cells[5, 1], ws.Cells[5, 2]];
                    cs.Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.FromArgb(242, 242, 242));
                    cs.Font.Bold = true;
                    cs.Font.Size = 9;
                    cs.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;

                    Excel.Range drs = ws.Range[ws.Cells[5, 1], ws.Cells[5, 2]];
                    drs.Borders.LineStyle = Excel.XlLineStyle.xlContinuous;
                    drs.Borders.Weight = Excel.XlBorderWeight.xlThin;


                    // Data rows start under the header on row 5, so n rows end at row n + 5. For
                    // example, 4 rows fill rows 6 to 9.
                    int st = 6;
                    foreach (var kind in listKind)
                    {
                        ws.Cells[st, 1] = kind.mon;
                        ws.Cells[st, 2] = kind.InsertCnt;
                        st = st + 1;
                    }
                    Excel.Range ds = ws.Range[ws.Cells[6, 1], ws.Cells[listKind.Count + 5, 2]];
                    ds.Borders.LineStyle = Excel.XlLineStyle.xlContinuous;
                    ds.Borders.Weight = Excel.XlBorderWeight.xlThin;
                    ds.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
                    ds.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;
                    ds.Font.Size = 9;

                    ws.Cells[5, 4] = "구분";
                    ws.Cells[5, 5] = "전체";
                    ws.Cells[5, 6] = "현수막";
                    ws.Cells[5, 7] = "벽보";
                    ws.Cells[5, 8] = "전단";
                    ws.Cells[5, 9] = "명함";
                    ws.Cells[5, 10] = "선정성";
                    ws.Cells[5, 11] = "에어라이트";

                    Excel.Range sws = ws.Range[ws.Cells[5, 4], ws.Cells[5, 11]];
                    sws.Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.FromArgb(242, 242, 242));
                    sws.Font.Bold = true;
                    sws.Font.Size = 9;
                    sws.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;

                    Excel.Range wds = ws.Range[ws.Cells[5, 4], ws.Cells[5, 11]];
                    wds.Borders.LineStyle = Excel.XlLineStyle.xlContinuous;
                    wds.Borders.Weight = Excel.XlBorderWeight.xlThin;


                    st = 6;
                    foreach (var col in listInsert)
                    {
                        ws.Cells[st, 4] = col.mon;
                        // kind0 is the total, and kind1 to kind6 follow the six type headers in
                        // order.
                        ws.Cells[st, 5] = col.kind0;
                        ws.Cells[st, 6] = col.kind1;
                        ws.Cells[st, 7] = col.kind2;
                        ws.Cells[st, 8] = col.kind3;
                        ws.Cells[st, 9] = col.kind4;
                        ws.Cells[st, 10] = col.kind5;
                        ws.Cells[st, 11] = col.kind6;
                        st = st + 1;
                    }
                    Excel.Range wrds = ws.Range[ws.Cells[6, 4], ws.Cells[listInsert.Count + 5, 11]];
                    wrds.Borders.LineStyle = Excel.XlLineStyle.xlContinuous;
                    wrds.Borders.Weight = Excel.XlBorderWeight.xlThin;
                    wrds.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
                    wrds.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;
                    wrds.Font.Size = 9;

                    //월별에 따른 st별
                    string[] arraySecond = SelectionSNM.Replace("'", "").Split(',');
                    string[] arraySecondFore = SelectionSid.Replace("'", "").Split(',').Select(x => x.Trim()).ToArray();

                    // "all" replaces both lists with copies of the full name and code arrays,
                    // which must have the same length and order.
                    if (SelectionSid.Replace("'", "") == "all") {
                        arraySecond = new string[arraySecondNM.Length];
                        Array.Copy(arraySecondNM, arraySecond, arraySecondNM.Length);
                        arraySecondFore = new string[arraySecondCD.Length];
                        Array.Copy(arraySecondCD, arraySecondFore, arraySecondCD.Length);
                    }

                    int addFind = 0;
                    ws.Cells[5, 13] = "구분";
                    ws.Cells[5, 14] = "전체";
                    // Site columns start at column 15, after the label and total columns. With
                    // three sites, addFind is 3 and the header spans columns 13 to 17.
                    for (int i = 0; i < arraySecond.Length; i++)
                    {
                        ws.Cells[5, 15 + i] = arraySecond[i];
                        addFind = addFind + 1;
                    }
                    Excel.Range sts = ws.Range[ws.Cells[5, 13], ws.Cells[5, 14 + addFind]];
                    sts.Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.LightBlue);
                    sts.Font.Bold = true;
                    sts.Font.Size = 9;
                    sts.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;

                    Excel.Range rrs = ws.Range[ws.Cells[5, 13], ws.Cells[5, 14 + addFind]];
                    rrs.Borders.LineStyle = Excel.XlLineStyle.xlContinuous;
                    rrs.Borders.Weight = Excel.XlBorderWeight.xlThin;

                    st = 6;
                    foreach (var etc in listByStoreOffice)
                    {
                        ws.Cells[st, 13] = etc.mon;
                        ws.Cells[st, 14] = etc.all;
                        for (int i = 0; i < arraySecond.Length; i++)
                        {
                            // Each row must expose a property named "G" plus the site code, for
                            // example code 12 is read from G12. A null value writes an empty cell.
                            string searchName = "G" + arraySecondFore[i];
                            PropertyInfo prop = etc.GetType().GetProperty((string)searchName);
                            var value = prop.GetValue(etc);
                            ws.Cells[st, 15 + i] = value?.ToString();
                        }
                        st = st + 1;
                    }

                    Excel.Range rs = ws.Range[ws.Cells[6, 13], ws.Cells[listByStoreOffice.Count + 5, 14 + addFind]];
                    rs.Borders.LineStyle = Excel.XlLineStyle.xlContinuous;
                    rs.Borders.Weight = Excel.XlBorderWeight.xlThin;
                    rs.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
                    rs.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;
                    rs.Font.Size = 9;

                    xlApp.Visible = true;
                }
                catch (Exception ex)
                {
                    xlApp.Visible = true;
                    System.Windows.MessageBox.Show("엑셀 데이터 출력 중 오류가 발생했습니다: " + ex.Message);
                    Mod_etc.SQL_log("ucAgentCallList btnExcel_Click 엑셀 데이터 출력 중 오류가 발생했습니다. Exception : " + ex.Message);
                }
                finally
                {
                    // These calls drop the interop references without closing Excel, so the
                    // workbook stays open for the user.
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(ws);
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(wb);
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(xlApp);
                }

            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("엑셀 데이터 출력 중 오류가 발생했습니다: " + ex.Message, MOD_Define.gs_PROGRAM_LOG, System.Windows.MessageBoxButton.OK);
                Mod_etc.SQL_log("ctrlCustStts ExcelExport Exception :" + ex.Message);
            }
        }
    }
}
