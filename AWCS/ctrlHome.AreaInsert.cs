/*
 * Builds a table of customer insert counts, by month and by customer group, for the home control's
 * DataGrid3. SelectMonthAreaCustInsert first seeds thirteen zeroed rows: a total row, then one row
 * per month. It then runs one grouped MySQL query over the chosen date range through the shared
 * recordset slot eRs13. Each result row adds its count to its month row and to the total row, both
 * in the all column and in the column for its group. The list is then bound to the grid with
 * right-aligned cells and a centered first column, and any exception along the way is only logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Data.SqlTypes;
using NAudio.Wave;
using LiveCharts;
using LiveCharts.Wpf;
using Microsoft.Win32;
using System.Windows.Threading;
using System.Windows.Media.Animation;

namespace AWCS
{
    /// <summary>
    /// CtrlHome.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ctrlHome : UserControl
    {
        /// <summary>
        /// SID is either the literal text 'all', single quotes included, which drops the group
        /// filter, or text placed verbatim inside IN (...). In the second case it must already be a
        /// valid SQL list such as 10001,10003. The date range comes from the pickers dpt1_1 and
        /// dpt1_2.
        /// </summary>
        private void SelectMonthAreaCustInsert(string SID)
        {
            try
            {
                string strSQL, strDT1, strDT2;

                //일자
                strDT1 = dpt1_1.SelectedDate.Value.ToString("yyyyMMdd");
                // SelectedDate.Value throws when either picker has no date, and the catch below
                // then logs it without touching the grid. Both ends use yyyyMMdd, so they compare
                // as text against the first eight characters of INSERTDATE.
                strDT2 = dpt1_2.SelectedDate.Value.ToString("yyyyMMdd");

                // The field is replaced before the query runs, so after a later failure it can
                // hold a half-filled table while the grid still shows the previous list.
                _arrCustMonthGroupInsert = new List<MOD_Define.arrCustMonthGroupInsert>();

                columnIndex = 0;
                // Index 0 is the total row and indices 1 to 12 are the months, so row i holds
                // month i. The bound is inclusive to give thirteen rows.
                for (int i = 0; i <= 12; i++)
                {
                    string strMonth;

                    if (i == 0) {
                        strMonth = "합계";
                    } else {
                        // D2 pads to two digits, giving 01월 to 12월, which has to match the
                        // two-character month the query returns plus the 월 suffix.
                        strMonth = i.ToString("D2") + "월";
                    }

                    // Every count starts as the string 0 because each later step parses the
                    // current text back to an integer before adding to it.
                    var row = new MOD_Define.arrCustMonthGroupInsert
                    {
                        mon = strMonth, all = "0",
                        G10000 = "0", G10001 = "0", G10002 = "0", G10003 = "0", G10004 = "0", G10005 = "0", G10006 = "0", G10007 = "0", G10008 = "0", G10009 = "0",
                        G10010 = "0", G10011 = "0", G10012 = "0", G10013 = "0", G10014 = "0", G10015 = "0", G10016 = "0", G10017 = "0", G10018 = "0", G10019 = "0",
                        G10020 = "0", G10021 = "0", G10022 = "0", G10023 = "0", G10024 = "0", G10025 = "0", G10026 = "0", G10027 = "0", G10028 = "0", G10029 = "0",
                        G10030 = "0", G10031 = "0", G10032 = "0", G10033 = "0", G10034 = "0", G10035 = "0", G10036 = "0", G10037 = "0", G10038 = "0", G10039 = "0",
                        G10040 = "0"
                    };

                    _arrCustMonthGroupInsert.Add(row);
                }

                //전체
                strSQL = " SELECT SUBSTRING(INSERTDATE,5,2) AS DT, IFNULL(COUNT(*),0) AS CNT, A.SECOND_GID, B.SECOND_NAME ";
                strSQL += " FROM TB_CUST_INSERT  A JOIN TB_CUST_GROUP B ON ( A.second_gid = B.SECOND_GID) ";
                // Characters 5 and 6 of INSERTDATE are the month, and the GROUP BY uses only
                // those. For a range that crosses a year end, counts for the same month in both
                // years are added into one month row.
                strSQL += " WHERE SUBSTRING(INSERTDATE, 1, 8) BETWEEN '" + strDT1 + "' AND '" + strDT2 + "'";
                if (SID != "'all'") {
                    strSQL += " AND A.SECOND_GID IN (" + SID + ")";
                }
                strSQL += " GROUP BY SUBSTRING(INSERTDATE,5,2), A.SECOND_GID, B.SECOND_NAME ";


                // Records are read only when myRs_Open returns 1. Otherwise the zero-filled table
                // is still bound below.
                if (Mod_dbmySQL.myRs_Open((int)Mod_dbmySQL.eRs.eRs13,strSQL) == 1)
                {
                    // The loop reads RecordCount records from slot eRs13 and advances with
                    // MoveNext at the end of each pass. Without that call, the same record would
                    // be read every time.
                    for (int i = 0; i < Mod_dbmySQL.myRs[(int)Mod_dbmySQL.eRs.eRs13].RecordCount; ++i)
                    {
                        string searchStr = Convert.ToString(Mod_dbmySQL.myRs[(int)Mod_dbmySQL.eRs.eRs13].Fields["DT"].Value) + "월";
                        // FindIndex returns -1 when DT matches no month row, and the indexer then
                        // throws. That ends the whole load in the catch.
                        int iIndex = _arrCustMonthGroupInsert.FindIndex(item => item.mon == searchStr);
                        MOD_Define.arrCustMonthGroupInsert monthItem = _arrCustMonthGroupInsert[iIndex];
                        // Counts are kept as N0 text with thousands separators, so commas are
                        // stripped before parsing. For example, a stored 1,234 plus a CNT of 5
                        // gives 1239, which is written back as 1,239.
                        monthItem.all = (Convert.ToInt32(_arrCustMonthGroupInsert[iIndex].all.Replace(",", "")) + Convert.ToInt32(Convert.ToString(Mod_dbmySQL.myRs[(int)Mod_dbmySQL.eRs.eRs13].Fields["CNT"].Value))).ToString("N0");

                        //합계
                        MOD_Define.arrCustMonthGroupInsert allItem = _arrCustMonthGroupInsert[0];
                        // The total row gets the same CNT, so row 0's all value ends up as the sum
                        // of every month row's all value.
                        allItem.all = (Convert.ToInt32(_arrCustMonthGroupInsert[0].all.Replace(",", "")) + Convert.ToInt32(Convert.ToString(Mod_dbmySQL.myRs[(int)Mod_dbmySQL.eRs.eRs13].Fields["CNT"].Value))).ToString("N0");

                        string sSecondGID = Convert.ToString(Mod_dbmySQL.myRs[(int)Mod_dbmySQL.eRs.eRs13].Fields["SECOND_GID"].Value);
                        // Each group id adds into its G column; ids without one count toward all only.
                        switch (sSecondGID)
                        {
                            case "10000":
                                {
                                    MOD_Define.arrCustMonthGroupInsert totalItem = _arrCustMonthGroupInsert[0];
                                    // Each case adds CNT twice, once to the total row and once to
                                    // the month row. This keeps the total row's group column equal
                                    // to the sum of that group's month values.
                                    totalItem.G10000 = (Convert.ToInt32(_arrCustMonthGroupInsert[0].G10000.Replace(",", "")) + Convert.ToInt32(Convert.ToString(Mod_dbmySQL.myRs[(int)Mod_dbmySQL.eRs.eRs13].Fields["CNT"].Value))).ToString("N0");

                                    MOD_Define.arrCustMonthGroupInsert monthRow = _arrCustMonthGroupInsert[iIndex];
                                    monthRow.G10000 = (Convert.ToInt32(_arrCustMonthGroupInsert[iIndex].G10000.Replace(",", "")) + Convert.ToInt32(Convert.ToString(Mod_dbmySQL.myRs[(int)Mod_dbmySQL.eRs.eRs13].Fields["CNT"].Value))).ToString("N0");
                                    break;
                                }
                            case "10001":
                                {
                                    MOD_Define.arrCustMonthGroupInsert totalItem = _arrCustMonthGroupInsert[0];
                                    totalItem.G10001 = (Convert.ToInt32(_arrCustMonthGroupInsert[0].G10001.Replace(",", "")) + Convert.ToInt32(Convert.ToString(Mod_dbmySQL.myRs[(int)Mod_dbmySQL.eRs.eRs13].Fields["CNT"].Value))).ToString("N0");

                                    MOD_Define.arrCustMonthGroupInsert monthRow = _arrCustMonthGroupInsert[iIndex];
                                    monthRow.G10001 = (Convert.ToInt32(_arrCustMonthGroupInsert[iIndex].G10001.Replace(",", "")) + Convert.ToInt32(Convert.ToString(Mod_dbmySQL.myRs[(int)Mod_dbmySQL.eRs.eRs13].Fields["CNT"].Value))).ToString("N0");
                                    break;
                                }
                            case "10002":
                                {
                                    MOD_Define.arrCustMonthGroupInsert totalItem = _arrCustMonthGroupInsert[0];
                                    totalItem.G10002 = (Convert.ToInt32(_arrCustMonthGroupInsert[0].G10002.Replace(",", "")) + Convert.ToInt32(Convert.ToString(Mod_dbmySQL.myRs[(int)Mod_dbmySQL.eRs.eRs13].Fields["CNT"].Value))).ToString("N0");

                                    MOD_Define.arrCustMonthGroupInsert monthRow = _arrCustMonthGroupInsert[iIndex];
                                    monthRow.G10002 = (Convert.ToInt32(_arrCustMonthGroupInsert[iIndex].G10002.Replace(",", "")) + Convert.ToInt32(Convert.ToString(Mod_dbmySQL.myRs[(int)Mod_dbmySQL.eRs.eRs13].Fields["CNT"].Value))).ToString("N0");
                                    break;
                                }
                            case "10003":
                                {
                                    MOD_Define.arrCustMonthGroupInsert totalItem = _arrCustMonthGroupInsert[0];
                                    totalItem.G10003 = (Convert.ToInt32(_arrCustMonthGroupInsert[0].G10003.Replace(",", "")) + Convert.ToInt32(Convert.ToString(Mod_dbmySQL.myRs[(int)Mod_dbmySQL.eRs.eRs13].Fields["CNT"].Value))).ToString("N0");

                                    MOD_Define.arrCustMonthGroupInsert monthRow = _arrCustMonthGroupInsert[iIndex];
                                    monthRow.G10003 = (Convert.ToInt32(_arrCustMonthGroupInsert[iIndex].G10003.Replace(",", "")) + Convert.ToInt32(Convert.ToString(Mod_dbmySQL.myRs[(int)Mod_dbmySQL.eRs.eRs13].Fields["CNT"].Value))).ToString("N0");
                                    break;
                                }
                            case "10004":
                                {
                                    MOD_Define.arrCustMonthGroupInsert totalItem = _arrCustMonthGroupInsert[0];
                                    totalItem.G10004 = (Convert.ToInt32(_arrCustMonthGroupInsert[0].G10004.Replace(",", "")) + Convert.ToInt32(Convert.ToString(Mod_dbmySQL.myRs[(int)Mod_dbmySQL.eRs.eRs13].Fields["CNT"].Value))).ToString("N0");

                                    MOD_Define.arrCustMonthGroupInsert monthRow = _arrCustMonthGroupInsert[iIndex];
                                    monthRow.G10004 = (Convert.ToInt32(_arrCustMonthGroupInsert[iIndex].G10004.Replace(",", "")) + Convert.ToInt32(Convert.ToString(Mod_dbmySQL.myRs[(int)Mod_dbmySQL.eRs.eRs13].Fields["CNT"].Value))).ToString("N0");
                                    break;
                                }
                            case "10005":
                                {
                                    MOD_Define.arrCustMonthGroupInsert totalItem = _arrCustMonthGroupInsert[0];
                                    totalItem.G10005 = (Convert.ToInt32(_arrCustMonthGroupInsert[0].G10005.Replace(",", "")) + Convert.ToInt32(Convert.ToString(Mod_dbmySQL.myRs[(int)Mod_dbmySQL.eRs.eRs13].Fields["CNT"].Value))).ToString("N0");

                                    MOD_Define.arrCustMonthGroupInsert monthRow = _arrCustMonthGroupInsert[iIndex];
                                    monthRow.G10005 = (Convert.ToInt32(_arrCustMonthGroupInsert[iIndex].G10005.Replace(",", "")) + Convert.ToInt32(Convert.ToString(Mod_dbmySQL.myRs[(int)Mod_dbmySQL.eRs.eRs13].Fields["CNT"].Value))).ToString("N0");
                                    break;
                                }
                            case "10006":
                                {
                                    MOD_Define.arrCustMonthGroupInsert totalItem = _arrCustMonthGroupInsert[0];
                                    totalItem.G10006 = (Convert.ToInt32(_arrCustMonthGroupInsert[0].G10006.Replace(",", "")) + Convert.ToInt32(Convert.ToString(Mod_dbmySQL.myRs[(int)Mod_dbmySQL.eRs.eRs13].Fields["CNT"].Value))).ToString("N0");

                                    MOD_Define.arrCustMonthGroupInsert monthRow = _arrCustMonthGroupInsert[iIndex];
                                    monthRow.G10006 = (Convert.ToInt32(_arrCustMonthGroupInsert[iIndex].G10006.Replace(",", "")) + Convert.ToInt32(Convert.ToString(Mod_dbmySQL.myRs[(int)Mod_dbmySQL.eRs.eRs13].Fields["CNT"].Value))).ToString("N0");
                                    break;
                                }
                            default:
                                {
                                    // Groups from 10007 on go into their own G column the same way.
                                    int iCnt = Convert.ToInt32(Convert.ToString(Mod_dbmySQL.myRs[(int)Mod_dbmySQL.eRs.eRs13].Fields["CNT"].Value));
                                    // Here the already parsed count is passed to AddGroupCnt on
                                    // the total row and then on the month row, in the same order
                                    // as the explicit cases above.
                                    _arrCustMonthGroupInsert[0].AddGroupCnt(sSecondGID, iCnt);
                                    _arrCustMonthGroupInsert[iIndex].AddGroupCnt(sSecondGID, iCnt);
                                    break;
                                }
                        }

                        // Writes the zero-based record index to the console on each pass.
                        Console.WriteLine(i.ToString());
                        Mod_dbmySQL.myRs[(int)Mod_dbmySQL.eRs.eRs13].MoveNext();
                    }


                    _arrCustMonthGroupInsert.Take(arraySecondNM.Length).ToList();
                }

                // Binding happens even when the query returned no rows, so the grid then shows
                // thirteen rows of zeros.
                DataGrid3.ItemsSource = _arrCustMonthGroupInsert;
                DataGrid3.CellStyle = (Style)FindResource("RightAlignedCellStyle");
                // Every header is set to right-aligned first. Column 0, the month label, is then
                // switched to the centered cell and header styles.
                foreach (DataGridColumn col in DataGrid3.Columns) {
                    col.HeaderStyle = (Style)FindResource("RightAlignedHeaderStyle");
                }
                DataGrid3.Columns[0].CellStyle = (Style)FindResource("CenterAlignedCellStyle");
                DataGrid3.Columns[0].HeaderStyle = (Style)FindResource("CenterAlignedHeaderStyle");
                // List<T> raises no change notifications, so Refresh makes the grid re-read the
                // rows with the new styles applied.
                DataGrid3.Items.Refresh();
            }
            catch (Exception ex) {
                // Errors from the pickers, the query, parsing, or a missing style resource are
                // only written to the SQL log with the method name. This method shows nothing to
                // the user.
                Mod_etc.SQL_log("ctrlHome SelectMonthAreaCustInsert Exception :" + ex.Message);
            }
        }
    }
}
