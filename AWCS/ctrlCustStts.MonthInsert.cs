/*
 * Builds two month-by-month tables of customer registration counts for the date range picked on
 * _ctrlStts's two date pickers, and binds them to DataGrid2 and DataGrid3. Each method first fills
 * a fresh list with 13 zeroed rows, the 합계 row and then 01월 to 12월. It then runs a grouped count
 * query through a Mod_dbmySQL record-set slot and adds each result row's count into both its month
 * row and the 합계 row. Counts are kept as strings with thousands separators, so every addition
 * strips commas, parses, adds and formats again. Any exception is logged with Mod_etc.SQL_log and
 * ends the fill early.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Microsoft.Win32;


namespace AWCS
{
    /// <summary>
    /// ctrlCustStts.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ctrlCustStts : UserControl
    {
        /// <summary>
        /// Fills DataGrid2 with one column per code from TB_CODEMAST (GUBUN CAMPKIND), reached
        /// through each registration's department, plus kind0 as the all-code total. secondgid is
        /// compared with the literal 'all', quotes included. Any other value is placed as-is inside
        /// the IN list, so it must already be a comma-separated list of SQL literals.
        /// </summary>
        private void SelectMonthCustInsert(string secondgid)
        {
            try
            {
                string strStat = "";

                // SelectedDate.Value throws when a picker has no date, which lands in the catch
                // below. The yyyyMMdd text matches the first eight characters of INSERTDATE, and
                // BETWEEN includes both end days.
                string date1 = _ctrlStts.dpt1_1.SelectedDate.Value.ToString("yyyyMMdd");
                string date2 = _ctrlStts.dpt1_2.SelectedDate.Value.ToString("yyyyMMdd");

                // A new list on every call keeps counts from an earlier search from carrying over.
                _arrCustMonthinsert = new List<MOD_Define.arrCustMonthInsert>();

                // The grid is detached before the rebuild, so it stays empty if anything below
                // fails.
                DataGrid2.ItemsSource = null;
                // Index 0 is the 합계 row and index j is month j, so the row for "03월" sits at index
                // 3.
                for (int j = 0; j < 13; j++)
                {
                    string strMonth;

                    if (j == 0) strMonth = "합계";
                    else strMonth = j.ToString("D2") + "월";

                    MOD_Define.arrCustMonthInsert row = new MOD_Define.arrCustMonthInsert
                    {
                        mon = strMonth,
                        kind0 = "0",
                        kind1 = "0",
                        kind2 = "0",
                        kind3 = "0",
                        kind4 = "0",
                        kind5 = "0",
                        kind6 = "0"
                    };
                    _arrCustMonthinsert.Add(row);
                }

                // Characters 5 and 6 of a yyyyMMdd-prefixed INSERTDATE are the month digits. A
                // range spanning years therefore merges the same month of different years into one
                // row.
                strStat = " SELECT SUBSTRING(INSERTDATE,5,2) AS DT, IFNULL(COUNT(*),0) AS CNT, C.`NAME` AS NM, C.`CODE` AS CD ";
                strStat += " FROM TB_CUST_INSERT  A JOIN TB_DEPT_INFO B ON (A.SECOND_GID = B.SECONDGID AND A.DEPT_GID = B.DEPTGID ) ";
                strStat += " JOIN TB_CODEMAST C ON (B.CAMPKIND = C.`CODE` AND C.GUBUN='CAMPKIND') ";

                strStat += " WHERE SUBSTRING(INSERTDATE, 1, 8) BETWEEN '" + date1 + "' AND '" + date2 + "'";

                if (secondgid != "'all'")
                {
                    strStat += " AND A.SECOND_GID IN (" + secondgid + ")";
                }

                // Grouping by month and code gives at most one record per month and code pair,
                // each carrying its count in CNT.
                strStat += " GROUP BY SUBSTRING(INSERTDATE,5,2), C.`NAME`, C.`CODE`";


                // Records are read only when myRs_Open returns 1. Otherwise the zeroed rows are
                // bound as they are.
                if (Mod_dbmySQL.myRs_Open((int)Mod_dbmySQL.eRs.eRs1, strStat) == 1)
                {
                    for (int i = 0; i < Mod_dbmySQL.myRs[(int)Mod_dbmySQL.eRs.eRs1].RecordCount; i++)
                    {
                        // DT "03" plus "월" gives "03월", the same label the D2 format built above.
                        string searchStr = Convert.ToString(Mod_dbmySQL.myRs[(int)Mod_dbmySQL.eRs.eRs1].Fields["DT"].Value) + "월";
                        int index = _arrCustMonthinsert.FindIndex(item => item.mon == searchStr);
                        // A record whose month label matches no row is skipped, but its cursor
                        // still advances below.
                        if (index >= 0)
                        {
                            // Example: kind0 "1,200" plus CNT 35 gives 1200 + 35 = 1235, stored as
                            // "1,235". The comma removal relies on N0 formatting with a comma
                            // separator under the current culture.
                            _arrCustMonthinsert[index].kind0 = (int.Parse(_arrCustMonthinsert[index].kind0.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[(int)Mod_dbmySQL.eRs.eRs1].Fields["CNT"].Value))).ToString("N0");
                            _arrCustMonthinsert[0].kind0 = (int.Parse(_arrCustMonthinsert[0].kind0.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[(int)Mod_dbmySQL.eRs.eRs1].Fields["CNT"].Value))).ToString("N0");

                            // Codes "1" to "6" each have their own column in both the month row
                            // and the 합계 row. Any other code counts only toward kind0.
                            switch (Convert.ToString(Mod_dbmySQL.myRs[(int)Mod_dbmySQL.eRs.eRs1].Fields["CD"].Value))
                            {
                                case "1":

                                    _arrCustMonthinsert[0].kind1 = (int.Parse(_arrCustMonthinsert[0].kind1.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[(int)Mod_dbmySQL.eRs.eRs1].Fields["CNT"].Value))).ToString("N0");
                                    _arrCustMonthinsert[index].kind1 = (int.Parse(_arrCustMonthinsert[index].kind1.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[(int)Mod_dbmySQL.eRs.eRs1].Fields["CNT"].Value))).ToString("N0");

                                    break;
                                case "2":

                                    _arrCustMonthinsert[0].kind2 = (int.Parse(_arrCustMonthinsert[0].kind2.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[(int)Mod_dbmySQL.eRs.eRs1].Fields["CNT"].Value))).ToString("N0");
                                    _arrCustMonthinsert[index].kind2 = (int.Parse(_arrCustMonthinsert[index].kind2.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[(int)Mod_dbmySQL.eRs.eRs1].Fields["CNT"].Value))).ToString("N0");

                                    break;

                                case "3":
                                    _arrCustMonthinsert[0].kind3 = (int.Parse(_arrCustMonthinsert[0].kind3.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[(int)Mod_dbmySQL.eRs.eRs1].Fields["CNT"].Value))).ToString("N0");
                                    _arrCustMonthinsert[index].kind3 = (int.Parse(_arrCustMonthinsert[index].kind3.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[(int)Mod_dbmySQL.eRs.eRs1].Fields["CNT"].Value))).ToString("N0");

                                    break;

                                case "4":
                                    _arrCustMonthinsert[0].kind4 = (int.Parse(_arrCustMonthinsert[0].kind4.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[(int)Mod_dbmySQL.eRs.eRs1].Fields["CNT"].Value))).ToString("N0");
                                    _arrCustMonthinsert[index].kind4 = (int.Parse(_arrCustMonthinsert[index].kind4.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[(int)Mod_dbmySQL.eRs.eRs1].Fields["CNT"].Value))).ToString("N0");

                                    break;

                                case "5":
                                    _arrCustMonthinsert[0].kind5 = (int.Parse(_arrCustMonthinsert[0].kind5.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[(int)Mod_dbmySQL.eRs.eRs1].Fields["CNT"].Value))).ToString("N0");
                                    _arrCustMonthinsert[index].kind5 = (int.Parse(_arrCustMonthinsert[index].kind5.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[(int)Mod_dbmySQL.eRs.eRs1].Fields["CNT"].Value))).ToString("N0");

                                    break;
                                case "6":
                                    _arrCustMonthinsert[0].kind6 = (int.Parse(_arrCustMonthinsert[0].kind6.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[(int)Mod_dbmySQL.eRs.eRs1].Fields["CNT"].Value))).ToString("N0");
                                    _arrCustMonthinsert[index].kind6 = (int.Parse(_arrCustMonthinsert[index].kind6.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[(int)Mod_dbmySQL.eRs.eRs1].Fields["CNT"].Value))).ToString("N0");

                                    break;
                            }


                        }

                        // MoveNext runs for every record, including skipped ones. Without it, the
                        // loop would read the first record RecordCount times.
                        Mod_dbmySQL.myRs[(int)Mod_dbmySQL.eRs.eRs1].MoveNext();
                    }
                }

                // Binding the filled list and refreshing shows all 13 rows at once.
                DataGrid2.ItemsSource = _arrCustMonthinsert;
                DataGrid2.Items.Refresh();

            }
            catch (Exception ex)
            {
                // The log message names the control and method so the failing query can be found.
                Mod_etc.SQL_log("ctrlCustStts SelectMonthCustInsert Exception :" + ex.Message);
            }
        }

        /// <summary>
        /// Fills DataGrid3 with 13 rows, 합계 and 01월..12월, counting the registrations of the date
        /// range per group into the column named G plus the group code. SID is 'all' (quotes
        /// included) or the quoted codes of the checked groups.
        /// </summary>
        private void SelectMonthAreaCustInsert(string SID)
        {
            try
            {
                string strSQL;
                // The values fill the ? placeholders by position: the two dates first, then the
                // group codes in the order they were split.
                List<object> args = new List<object>();

                //일자
                args.Add(_ctrlStts.dpt1_1.SelectedDate.Value.ToString("yyyyMMdd"));
                args.Add(_ctrlStts.dpt1_2.SelectedDate.Value.ToString("yyyyMMdd"));

                _arrCustMonthGroupInsert = new List<MOD_Define.arrCustMonthGroupInsert>();

                // The new list makes DataGrid3 generate its columns again, so the column count
                // kept by DataGrid3_AutoGeneratingColumn starts over.
                columnIndex = 0;
                // This uses the same 13-row layout as DataGrid2, with index 0 holding 합계 and index
                // i holding month i.
                for (int i = 0; i <= 12; i++)
                {
                    var row = new MOD_Define.arrCustMonthGroupInsert
                    {
                        mon = (i == 0) ? "합계" : i.ToString("D2") + "월", all = "0",
                        G10000 = "0", G10001 = "0", G10002 = "0", G10003 = "0", G10004 = "0", G10005 = "0", G10006 = "0", G10007 = "0", G10008 = "0", G10009 = "0",
                        G10010 = "0", G10011 = "0", G10012 = "0", G10013 = "0", G10014 = "0", G10015 = "0", G10016 = "0", G10017 = "0", G10018 = "0", G10019 = "0",
                        G10020 = "0", G10021 = "0", G10022 = "0", G10023 = "0", G10024 = "0", G10025 = "0", G10026 = "0", G10027 = "0", G10028 = "0", G10029 = "0",
                        G10030 = "0", G10031 = "0", G10032 = "0", G10033 = "0", G10034 = "0", G10035 = "0", G10036 = "0", G10037 = "0", G10038 = "0", G10039 = "0",
                        G10040 = "0"
                    };
                    _arrCustMonthGroupInsert.Add(row);
                }

                strSQL = " SELECT SUBSTRING(A.INSERTDATE,5,2) AS DT, IFNULL(COUNT(*),0) AS CNT, A.SECOND_GID, B.SECOND_NAME ";
                strSQL += " FROM TB_CUST_INSERT A JOIN TB_CUST_GROUP B ON ( A.SECOND_GID = B.SECOND_GID) ";
                // The dates go in as parameters rather than spliced text, matching the first two
                // entries of args.
                strSQL += " WHERE SUBSTRING(A.INSERTDATE, 1, 8) BETWEEN ? AND ?";
                if (SID != "'all'")
                {
                    // Example: "'A1', 'B2'" loses its quotes to become "A1, B2", then splits and
                    // trims to A1 and B2. That adds " AND A.SECOND_GID IN (?,?)" and appends both
                    // codes to args.
                    string[] arrSID = SID.Replace("'", "").Split(',').Select(x => x.Trim()).ToArray();
                    strSQL += " AND A.SECOND_GID IN (" + string.Join(",", arrSID.Select(x => "?")) + ")";
                    args.AddRange(arrSID);
                }
                // One record comes back per month and group, with the group name from
                // TB_CUST_GROUP alongside.
                strSQL += " GROUP BY SUBSTRING(A.INSERTDATE,5,2), A.SECOND_GID, B.SECOND_NAME ";

                // This query uses slot eRs13, so it does not disturb the eRs1 record set read by
                // SelectMonthCustInsert.
                if (Mod_dbmySQL.myRs_Open((int)Mod_dbmySQL.eRs.eRs13, strSQL, args.ToArray()) == 1)
                {
                    for (int i = 0; i < Mod_dbmySQL.myRs[(int)Mod_dbmySQL.eRs.eRs13].RecordCount; ++i)
                    {
                        // The month label is built the same way as in SelectMonthCustInsert, so
                        // "07" maps to row 7.
                        string searchStr = Convert.ToString(Mod_dbmySQL.myRs[(int)Mod_dbmySQL.eRs.eRs13].Fields["DT"].Value) + "월";
                        int iIndex = _arrCustMonthGroupInsert.FindIndex(item => item.mon == searchStr);
                        // CNT arrives as a record-set field value and is converted through its
                        // string form to an int.
                        int iCnt = Convert.ToInt32(Convert.ToString(Mod_dbmySQL.myRs[(int)Mod_dbmySQL.eRs.eRs13].Fields["CNT"].Value));
                        // The group's column, as DataGrid3_AutoGeneratingColumn and ExcelExport name
                        // it. A code without a G column counts toward all only.
                        string sSecondGID = Convert.ToString(Mod_dbmySQL.myRs[(int)Mod_dbmySQL.eRs.eRs13].Fields["SECOND_GID"].Value);

                        // Each count goes into the month row and into the 합계 row.
                        foreach (MOD_Define.arrCustMonthGroupInsert row in new[] { _arrCustMonthGroupInsert[iIndex], _arrCustMonthGroupInsert[0] })
                        {
                            // The all column sums every group's count, whether or not the group
                            // has its own G column.
                            row.all = (Convert.ToInt32(row.all.Replace(",", "")) + iCnt).ToString("N0");
                            row.AddGroupCnt(sSecondGID, iCnt);
                        }

                        // The cursor moves to the next grouped record after both rows have been
                        // updated.
                        Mod_dbmySQL.myRs[(int)Mod_dbmySQL.eRs.eRs13].MoveNext();
                    }
                }

                DataGrid3.ItemsSource = _arrCustMonthGroupInsert;
                // Every cell starts right-aligned for the numeric counts, then column 0 is
                // overridden below.
                DataGrid3.CellStyle = (Style)FindResource("RightAlignedCellStyle");
                foreach (DataGridColumn col in DataGrid3.Columns)
                {
                    // Each header gets the right-aligned style first, matching the numeric cells.
                    col.HeaderStyle = (Style)FindResource("RightAlignedHeaderStyle");
                }
                // Column 0 is the month label.
                DataGrid3.Columns[0].CellStyle = (Style)FindResource("CenterAlignedCellStyle");
                // The month label column gets centred cells and header in place of the right
                // alignment set above.
                DataGrid3.Columns[0].HeaderStyle = (Style)FindResource("CenterAlignedHeaderStyle");
                // Refresh redraws the grid with the counts and styles applied above.
                DataGrid3.Items.Refresh();
            }
            catch (Exception ex)
            {
                // Errors here are logged under this method's name, and the grid keeps whatever was
                // bound before the failure.
                Mod_etc.SQL_log("ctrlCustStts SelectMonthAreaCustInsert Exception :" + ex.Message);
            }
        }
    }
}
