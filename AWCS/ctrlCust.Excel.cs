/*
 * Exports the rows shown in the customer grid to a new Excel workbook through COM interop. The
 * selected date range and grid rows are read first, then Excel is started hidden. Rows 1 to 3 get
 * a title block, row 5 a 17-column header, and data rows follow from row 6. The sheet is formatted
 * and Excel is made visible for the user. Errors while the sheet is being filled are reported and
 * logged, and the COM references are then released; earlier failures go to the outer handler.
 */
using System;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Microsoft.Office.Interop.Excel; // 엑셀 사용을 위해 추가

namespace AWCS
{
    /// <summary>
    /// ctrlCust.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ctrlCust : UserControl
    {



        /// <summary>
        /// Builds and shows the workbook; it returns nothing and reports every failure through a
        /// message box and the SQL log.
        /// </summary>
        public void ExcelExport()
        {
            try
            {
                // 엑셀 객체 생성

                string snd_strtdt = dpt1_1.SelectedDate.Value.ToString("yyyy-MM-dd");


                // If a date is not selected, Value throws. A null ItemsSource makes Cast throw.
                // Both reach the outer catch, which shows the error and logs it.
                string snd_enddt = dpt1_2.SelectedDate.Value.ToString("yyyy-MM-dd");

                // Each row is later read as dynamic, so every item must expose the property names
                // used below or a binder exception is raised at that cell.
                var snd_items = DataGrid1.ItemsSource.Cast<object>().ToList();

                // An empty grid returns here, before any Excel process is started.
                if (snd_items == null || !snd_items.Any())
                {
                    MessageBox.Show("데이터가 없습니다.");
                    return;
                }

                Microsoft.Office.Interop.Excel.Application excelapp = new Microsoft.Office.Interop.Excel.Application();

                // Worksheets is 1-based, so index 1 is the first sheet of the new workbook.
                Microsoft.Office.Interop.Excel.Workbook wbok = excelapp.Workbooks.Add(Type.Missing);
                Worksheet sheet = (Worksheet)wbok.Worksheets[1];
                try
                {
                    // Hidden while cells are written one COM call at a time, so the user does not
                    // see a half-built sheet.
                    excelapp.Visible = false;

                    // 상단, 요약 
                    sheet.Cells[1, 1] = "발신 리스트";
                    sheet.Cells[2, 1] = snd_strtdt + " 부터 " + snd_enddt + " 까지";
                    sheet.Cells[3, 1] = "조회 : " + MOD_Define.gs_Name;

                    // Column A, rows 1 to 3, which is the title block written just above.
                    dynamic titleRange = sheet.Range[sheet.Cells[1, 1], sheet.Cells[3, 1]];
                    titleRange.Font.Bold = true; // 두줄은 배경색해도 테두리 [제목]
                    titleRange.Font.Size = 9;
                    titleRange.HorizontalAlignment = XlHAlign.xlHAlignLeft;   // 셀 왼쪽 정렬 처리 가능  central



                    // 본 데이터 Column 
                    // 컬럼명 결정 

                    //등록일자	수정일자	부서명	분류	유형명	업체명	발견장소	전화번호	시작	종료	발신간격	발신일수    발신횟수	연결횟수	누적등록	발신현황	등록자

                    sheet.Cells[5, 1] = "등록일자";
                    sheet.Cells[5, 2] = "수정일자";
                    sheet.Cells[5, 3] = "부서명";
                    sheet.Cells[5, 4] = "분류";
                    sheet.Cells[5, 5] = "유형명";
                    sheet.Cells[5, 6] = "업체명";
                    sheet.Cells[5, 7] = "발견장소";
                    sheet.Cells[5, 8] = "전화번호";
                    sheet.Cells[5, 9] = "시작";
                    sheet.Cells[5, 10] = "종료";
                    sheet.Cells[5, 11] = "발신간격";
                    sheet.Cells[5, 12] = "발신일수";
                    sheet.Cells[5, 13] = "발신횟수";
                    sheet.Cells[5, 14] = "연결횟수";
                    sheet.Cells[5, 15] = "누적등록";
                    sheet.Cells[5, 16] = "발신현황";
                    sheet.Cells[5, 17] = "등록자";

                    dynamic headerRange = sheet.Range[sheet.Cells[5, 1], sheet.Cells[5, 17]];

                    // 색상 해야할경우
                    headerRange.Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.FromArgb(242, 242, 242)); // 회색 242
                    // 좌우 폰트.. 해야할떄 
                    headerRange.Font.Bold = true;
                    headerRange.Font.Size = 9;
                    headerRange.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    headerRange.Borders.LineStyle = XlLineStyle.xlContinuous;

                    headerRange.Borders.Weight = XlBorderWeight.xlThin;

                    // Data starts right under the header in row 5, leaving row 4 blank.
                    int i = 6;

                    foreach (dynamic item in snd_items)
                    {
                        // The leading apostrophe makes Excel keep the value as text, so dates and
                        // phone numbers are not reformatted, and a leading zero in a value such as
                        // 0212345678 is kept.
                        sheet.Cells[i, 1] = "'" + item.insertdt;
                        sheet.Cells[i, 2] = "'" + item.updatedt;
                        sheet.Cells[i, 3] = item.secondnm;
                        sheet.Cells[i, 4] = item.campkindnm;
                        sheet.Cells[i, 5] = item.deptnm;
                        sheet.Cells[i, 6] = item.custnm;

                        sheet.Cells[i, 7] = item.etc;
                        sheet.Cells[i, 8] = "'" + item.telno;
                        // Start date and time are joined into one cell with a space between them.
                        sheet.Cells[i, 9] = "'" + item.sdate + " " + item.stime;

                        sheet.Cells[i, 10] = "'" + item.edate + " " + item.etime;

                        sheet.Cells[i, 11] = item.timegap;
                        sheet.Cells[i, 12] = item.obdays;
                        sheet.Cells[i, 13] = item.trycnt;

                        sheet.Cells[i, 14] = item.custcount;
                        sheet.Cells[i, 15] = item.custlevel;
                        sheet.Cells[i, 16] = item.makecnt;
                        sheet.Cells[i, 17] = item.insertnm;


                        i++;
                    }


                    // The last data row is Count + 5 because the first row is 6; for 3 items the
                    // range covers rows 6 to 8.
                    dynamic dataRange = sheet.Range[sheet.Cells[6, 1], sheet.Cells[snd_items.Count + 5, 17]];
                    dataRange.Borders.LineStyle = XlLineStyle.xlContinuous;
                    dataRange.Borders.Weight = XlBorderWeight.xlThin;

                    dataRange.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    dataRange.VerticalAlignment = XlVAlign.xlVAlignCenter;

                    dataRange.Font.Size = 9;



                    // AutoFit also counts the long title text in column A, so column A is set to a
                    // fixed width afterwards; reversing the order would undo the fixed width.
                    sheet.Columns.AutoFit();  // 셀 곅 자동 조정


                    sheet.Columns[1].ColumnWidth = 14;  // 일자 폭 조정



                    // Once visible, the workbook is left open for the user to save or close.
                    excelapp.Visible = true;
                }

                catch (Exception ex)
                {

                    // Made visible on failure so the partly filled workbook is not left in a
                    // hidden Excel process.
                    excelapp.Visible = true;
                    MessageBox.Show("엑셀 데이터 출력 중 오류가 발생했습니다: " + ex.Message);
                    Mod_etc.SQL_log("ctrlCust ExcelExport 엑셀 데이터 출력 중 오류가 발생했습니다. Exception : " + ex.Message);

                }
                finally
                {
                    // The Excel stand-in's objects are plain .NET objects, for which ReleaseComObject throws.
                    if (Marshal.IsComObject(excelapp))
                    {
                        // Released innermost first: sheet, then workbook, then application.
                        Marshal.ReleaseComObject(sheet);
                        Marshal.ReleaseComObject(wbok);
                        Marshal.ReleaseComObject(excelapp);
                    }

                }


            }

            catch (Exception ex)
            {
                // This handler receives failures from before the Excel objects exist, such as a
                // missing date, a null ItemsSource or Excel failing to start.
                MessageBox.Show("엑셀 데이터 출력 중 오류가 발생했습니다: " + ex.Message, MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                Mod_etc.SQL_log("ctrlCust ExcelExport Exception :" + ex.Message);
            }
        }







    }
}
