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



        public void ExcelExport()
        {
            try
            {
                // 엑셀 객체 생성

                string snd_strtdt = dpt1_1.SelectedDate.Value.ToString("yyyy-MM-dd");


                // If a date is not selected, Value throws. A null ItemsSource makes Cast throw.
                // Both reach the outer catch, which shows the error and logs it.
                string snd_enddt = dpt1_2.SelectedDate.Value.ToString("yyyy-MM-dd");

                var itemlist = DataGrid1.ItemsSource;
                var snd_firstresult = itemlist.Cast<object>().ToList();

                // ToList never returns null, so only the empty case applies here. Returning before
                // Excel is created means an empty grid never starts Excel.
                if (snd_firstresult == null || !snd_firstresult.Any())
                {
                    MessageBox.Show("데이터가 없습니다.");
                    return;
                }

                Microsoft.Office.Interop.Excel.Application excelapp = new Microsoft.Office.Interop.Excel.Application();

                Microsoft.Office.Interop.Excel.Workbook wbok = excelapp.Workbooks.Add(Type.Missing);
                Worksheet dwb = (Worksheet)wbok.Worksheets[1];
                try
                {
                    // Excel stays hidden while cells are filled and is shown at the end. The catch
                    // also shows it so the partial sheet is visible.
                    excelapp.Visible = false;

                    // 상단, 요약 
                    dwb.Cells[1, 1] = "발신 리스트";
                    dwb.Cells[2, 1] = snd_strtdt + " 부터 " + snd_enddt + " 까지";
                    dwb.Cells[3, 1] = "조회 : " + MOD_Define.gs_Name;

                    dynamic aa = dwb.Range[dwb.Cells[1, 1], dwb.Cells[3, 1]];
                    aa.Font.Bold = true; // 두줄은 배경색해도 테두리 [제목]
                    aa.Font.Size = 9;
                    aa.HorizontalAlignment = XlHAlign.xlHAlignLeft;   // 셀 왼쪽 정렬 처리 가능  central



                    // 본 데이터 Column 
                    // 컬럼명 결정 

                    //등록일자	수정일자	부서명	분류	유형명	업체명	발견장소	전화번호	시작	종료	발신간격	발신일수    발신횟수	연결횟수	누적등록	발신현황	등록자

                    dwb.Cells[5, 1] = "등록일자";
                    dwb.Cells[5, 2] = "수정일자";
                    dwb.Cells[5, 3] = "부서명";
                    dwb.Cells[5, 4] = "분류";
                    dwb.Cells[5, 5] = "유형명";
                    dwb.Cells[5, 6] = "업체명";
                    dwb.Cells[5, 7] = "발견장소";
                    dwb.Cells[5, 8] = "전화번호";
                    dwb.Cells[5, 9] = "시작";
                    dwb.Cells[5, 10] = "종료";
                    dwb.Cells[5, 11] = "발신간격";
                    dwb.Cells[5, 12] = "발신일수";
                    dwb.Cells[5, 13] = "발신횟수";
                    dwb.Cells[5, 14] = "연결횟수";
                    dwb.Cells[5, 15] = "누적등록";
                    dwb.Cells[5, 16] = "발신현황";
                    dwb.Cells[5, 17] = "등록자";

                    // This header range covers columns 1 to 17 and must match the column count
                    // written per row below.
                    dynamic bb = dwb.Range[dwb.Cells[5, 1], dwb.Cells[5, 17]];

                    // 색상 해야할경우
                    bb.Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.FromArgb(242, 242, 242)); // 회색 242
                    // 좌우 폰트.. 해야할떄 
                    bb.Font.Bold = true;
                    bb.Font.Size = 9;
                    bb.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    bb.Borders.LineStyle = XlLineStyle.xlContinuous;

                    bb.Borders.Weight = XlBorderWeight.xlThin;

                    // Row 4 stays blank and row 5 holds the headers.
                    int i = 6;

                    // Items are read late-bound, so these property names must exist on the grid's
                    // item type. A missing one throws inside the inner catch.
                    foreach (dynamic solitem in snd_firstresult)
                    {
                        // The leading apostrophe makes Excel keep the value as typed text, so
                        // dates and phone numbers are not turned into numbers or dates and leading
                        // zeros stay.
                        dwb.Cells[i, 1] = "'" + solitem.insertdt;
                        dwb.Cells[i, 2] = "'" + solitem.updatedt;
                        dwb.Cells[i, 3] = solitem.secondnm;
                        dwb.Cells[i, 4] = solitem.campkindnm;
                        dwb.Cells[i, 5] = solitem.deptnm;
                        dwb.Cells[i, 6] = solitem.custnm;

                        dwb.Cells[i, 7] = solitem.etc;
                        dwb.Cells[i, 8] = "'" + solitem.telno;
                        dwb.Cells[i, 9] = "'" + solitem.sdate + " " + solitem.stime;

                        dwb.Cells[i, 10] = "'" + solitem.edate + " " + solitem.etime;

                        dwb.Cells[i, 11] = solitem.timegap;
                        dwb.Cells[i, 12] = solitem.obdays;
                        dwb.Cells[i, 13] = solitem.trycnt;

                        dwb.Cells[i, 14] = solitem.custcount;
                        dwb.Cells[i, 15] = solitem.custlevel;
                        dwb.Cells[i, 16] = solitem.makecnt;
                        dwb.Cells[i, 17] = solitem.insertnm;


                        i++;
                    }


                    // Data starts at row 6, so the last row is Count + 5. For example, 3 items
                    // fill rows 6 to 8. The check above guarantees at least one row.
                    dynamic s1 = dwb.Range[dwb.Cells[6, 1], dwb.Cells[snd_firstresult.Count + 5, 17]];
                    s1.Borders.LineStyle = XlLineStyle.xlContinuous;
                    s1.Borders.Weight = XlBorderWeight.xlThin;

                    s1.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    s1.VerticalAlignment = XlVAlign.xlVAlignCenter;

                    s1.Font.Size = 9;



                    dwb.Columns.AutoFit();  // 셀 곅 자동 조정


                    // This runs after AutoFit on purpose, because AutoFit would otherwise
                    // overwrite this width.
                    dwb.Columns[1].ColumnWidth = 14;  // 일자 폭 조정



                    excelapp.Visible = true;
                }

                catch (Exception ex)
                {

                    excelapp.Visible = true;
                    MessageBox.Show("엑셀 데이터 출력 중 오류가 발생했습니다: " + ex.Message);
                    Mod_etc.SQL_log("ucAgentCallList btnExcel_Click 엑셀 데이터 출력 중 오류가 발생했습니다. Exception : " + ex.Message);

                }
                finally
                {
                    Marshal.ReleaseComObject(dwb);
                    Marshal.ReleaseComObject(wbok);
                    Marshal.ReleaseComObject(excelapp);

                }


            }

            catch (Exception ex)
            {
                MessageBox.Show("엑셀 데이터 출력 중 오류가 발생했습니다: " + ex.Message, MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                Mod_etc.SQL_log("ctrlCust ExcelExport Exception :" + ex.Message);
            }
        }







    }
}
