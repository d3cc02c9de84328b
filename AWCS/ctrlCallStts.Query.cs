/*
 * Query sums IMAKECNT for SRESULT codes 10 to 15 over the chosen date range and fills two grids:
 * one by a time axis (month, day, weekday or hour) and one by STELNO. It turns the checked group
 * buttons into a SQL IN list and presets zero-count rows for the time axis with a sum row at index
 * 0. It then builds two UNION ALL queries over one table per month, leaving out months whose table
 * is not found. Database reads and accumulation run inside Task.Run and reach WPF controls only
 * through the dispatcher; the filled lists are bound to DataGrid1 and DataGrid2 after the await.
 * The _isQueryRunning flag makes a second call return at once while one is pending, and it is
 * cleared on success and on failure.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input.StylusPlugIns;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using System.Xml.Schema;
using System.Threading.Tasks;

namespace AWCS
{
    /// <summary>
    /// ctrlCallStts.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ctrlCallStts : UserControl
    {
        /// <summary>
        /// Any exception is shown in a message box and logged, and the grids keep their previous
        /// item sources. That includes a picker with no date, a null button Tag or a failing query.
        /// </summary>
        public async Task Query()
        {
            try
            {
                // Quoted Tag values of the checked group buttons, each followed by a comma; e.g.
                // buttons tagged A and B give "'A','B',", and the trailing comma is removed
                // further down.
                String selectGroup = "";

                // Walks the children returned by GetVisualChildren(grpGroup); only ToggleButtons
                // whose Name starts with "btn" count as group choices.
                foreach (var child in GetVisualChildren(grpGroup))
                {
                    if ((child as ToggleButton) != null)
                    {
                        if (((ToggleButton)child).Name.StartsWith("btn"))
                        {
                            // IsChecked is a nullable bool, so comparing with true treats the
                            // indeterminate (null) state as unchecked.
                            if (((ToggleButton)child).IsChecked == true)
                            {
                                // A checked button with a null Tag throws here, and the call ends
                                // in the catch block.
                                selectGroup += "'" + ((ToggleButton)child).Tag.ToString() + "',";
                            }
                        }
                    }
                }

                // The flag is set before the first await, so a second call from the UI thread
                // while the first is awaiting returns here with nothing changed.
                if (_isQueryRunning)
                {
                    Console.WriteLine("조회 중입니다.");
                    return;
                }

                _isQueryRunning = true;

                // No checked button, or only the button tagged 0, means no group filter; the
                // "'all'" marker later suppresses the IN clause. If tag 0 is checked together with
                // others, the list is used as built.
                if (selectGroup == "'0'," || selectGroup == "")
                {
                    selectGroup = "'all',";
                }

                if (selectGroup != "")
                {
                    // Drops the trailing comma, so "'all'," becomes "'all'" and "'A','B'," becomes
                    // "'A','B'"; the check above ensures the string is not empty here.
                    selectGroup = selectGroup.Substring(0, selectGroup.Length - 1);
                }

                // Fixed-width yyyyMMdd text sorts the same way as the dates it holds, so the text
                // BETWEEN filter in each subquery selects the right days.
                string fromDate = _ctrlStts.dpt1_1.SelectedDate.Value.ToString("yyyyMMdd");
                string toDate = _ctrlStts.dpt1_2.SelectedDate.Value.ToString("yyyyMMdd");

                // SelectedDate.Value throws when a picker has no date, which ends in the catch
                // below.
                DateTime endDate = _ctrlStts.dpt1_2.SelectedDate.Value;
                DateTime startDate = _ctrlStts.dpt1_1.SelectedDate.Value;

                // New lists are created on every run, so the grids go on showing the previous
                // lists until the new ones are bound after the await.
                _arrMonthCallstts = new List<MOD_Define.arrMonthCallstts>();
                _arrMonthCallstts1 = new List<MOD_Define.arrMonthCallstts>();

                // Whole calendar months between the pickers, ignoring days. E.g. a start in
                // November and an end in February of the next year give 1*12 + (2-11) = 3, so the
                // loop below visits four monthly tables. An end month before the start month gives
                // a negative value and no tables.
                int iMonthDiff = (endDate.Year - startDate.Year) * 12 + (endDate.Month - startDate.Month);
                // Reused for each month's table-existence check.
                var checkSql = "";

                // Time-axis column and grouping for the first query, chosen by the radio buttons
                // below. The second query always uses STELNO as DT together with SCUST_KEY.
                string rs_Col_Dt = "";
                string rs_Col_Grp = "";
                string rs_Col_Dt1 = " STELNO AS DT, SCUST_KEY, ";
                string rs_Col_Grp1 = " STELNO, SCUST_KEY ";

                if (rdoETime1.IsChecked == true)
                {
                    // SQL SUBSTRING is 1-based, so characters 5-6 of a yyyyMMdd SCALLDATE are the
                    // two-digit month.
                    rs_Col_Dt = " SUBSTRING(SCALLDATE, 5, 2) AS DT,";
                    rs_Col_Grp = " SUBSTRING(SCALLDATE, 5, 2)";

                    // Presets the labels "01월" to "12월" with zero counts so months without records
                    // still show. Each label must equal DT + "월" as built when results are read.
                    for (int i = 1; i <= 12; i++)
                    {
                        _arrMonthCallstts.Add(new MOD_Define.arrMonthCallstts
                        {
                            mon = i.ToString("D2") + "월",
                            all = "0",
                            cnt10 = "0",
                            cnt11 = "0",
                            cnt12 = "0",
                            cnt13 = "0",
                            cnt14 = "0",
                            cnt15 = "0"
                        });
                    }

                    // The sum row sits at index 0; the accumulation treats index 0 as the running
                    // total, and its rowIndex > 0 test keeps that row from also being counted as a
                    // data row.
                    _arrMonthCallstts.Insert(0, new MOD_Define.arrMonthCallstts
                    {
                        mon = "합계",
                        all = "0",
                        cnt10 = "0",
                        cnt11 = "0",
                        cnt12 = "0",
                        cnt13 = "0",
                        cnt14 = "0",
                        cnt15 = "0"
                    });
                }
                else if (rdoETime2.IsChecked == true || rdoETime4.IsChecked == true)
                {
                    // Whole days between the pickers; equal dates give 0, which still yields one
                    // day row.
                    TimeSpan dt = endDate - startDate;
                    int duration = dt.Days;
                 
                    // Daily and weekday views both group by characters 3-8 of SCALLDATE, the
                    // yyMMdd part, so each result record is one calendar day.
                    rs_Col_Dt = " SUBSTRING(SCALLDATE, 3, 6) AS DT,";
                    rs_Col_Grp = " SUBSTRING(SCALLDATE, 3, 6)";

                    if (rdoETime2.IsChecked == true)
                    {
                        // One row per day from start to end inclusive, labelled yy-MM-dd to match
                        // the dashed form rebuilt from DT when reading results.
                        for (int i = 0; i <= duration; i++)
                        {
                            _arrMonthCallstts.Add(new MOD_Define.arrMonthCallstts
                            {
                                mon = startDate.AddDays(i).ToString("yy-MM-dd"),
                                all = "0",
                                cnt10 = "0",
                                cnt11 = "0",
                                cnt12 = "0",
                                cnt13 = "0",
                                cnt14 = "0",
                                cnt15 = "0"
                            });
                        }

                        _arrMonthCallstts.Insert(0, new MOD_Define.arrMonthCallstts
                        {
                            mon = "합계",
                            all = "0",
                            cnt10 = "0",
                            cnt11 = "0",
                            cnt12 = "0",
                            cnt13 = "0",
                            cnt14 = "0",
                            cnt15 = "0"
                        });
                    }
                    else if (rdoETime4.IsChecked == true)
                    {
                        // Weekday view: the sum row is added first so it is still at index 0. The
                        // seven labels after it must equal the ko-KR full weekday names that the
                        // "dddd" format produces when results are read.
                        _arrMonthCallstts.Add(new MOD_Define.arrMonthCallstts
                        {
                            mon = "합계",
                            all = "0",
                            cnt10 = "0",
                            cnt11 = "0",
                            cnt12 = "0",
                            cnt13 = "0",
                            cnt14 = "0",
                            cnt15 = "0"
                        });

                        _arrMonthCallstts.Add(new MOD_Define.arrMonthCallstts
                        {
                            mon = "월요일",
                            all = "0",
                            cnt10 = "0",
                            cnt11 = "0",
                            cnt12 = "0",
                            cnt13 = "0",
                            cnt14 = "0",
                            cnt15 = "0"
                        });

                        _arrMonthCallstts.Add(new MOD_Define.arrMonthCallstts
                        {
                            mon = "화요일",
                            all = "0",
                            cnt10 = "0",
                            cnt11 = "0",
                            cnt12 = "0",
                            cnt13 = "0",
                            cnt14 = "0",
                            cnt15 = "0"
                        });

                        _arrMonthCallstts.Add(new MOD_Define.arrMonthCallstts
                        {
                            mon = "수요일",
                            all = "0",
                            cnt10 = "0",
                            cnt11 = "0",
                            cnt12 = "0",
                            cnt13 = "0",
                            cnt14 = "0",
                            cnt15 = "0"
                        });

                        _arrMonthCallstts.Add(new MOD_Define.arrMonthCallstts
                        {
                            mon = "목요일",
                            all = "0",
                            cnt10 = "0",
                            cnt11 = "0",
                            cnt12 = "0",
                            cnt13 = "0",
                            cnt14 = "0",
                            cnt15 = "0"
                        });

                        _arrMonthCallstts.Add(new MOD_Define.arrMonthCallstts
                        {
                            mon = "금요일",
                            all = "0",
                            cnt10 = "0",
                            cnt11 = "0",
                            cnt12 = "0",
                            cnt13 = "0",
                            cnt14 = "0",
                            cnt15 = "0"
                        });

                        _arrMonthCallstts.Add(new MOD_Define.arrMonthCallstts
                        {
                            mon = "토요일",
                            all = "0",
                            cnt10 = "0",
                            cnt11 = "0",
                            cnt12 = "0",
                            cnt13 = "0",
                            cnt14 = "0",
                            cnt15 = "0"
                        });

                        _arrMonthCallstts.Add(new MOD_Define.arrMonthCallstts
                        {
                            mon = "일요일",
                            all = "0",
                            cnt10 = "0",
                            cnt11 = "0",
                            cnt12 = "0",
                            cnt13 = "0",
                            cnt14 = "0",
                            cnt15 = "0"
                        });
                    }
                }
                else if (rdoETime3.IsChecked == true)
                {
                    // Hourly view groups on SCALLTIME directly. A value reaches a row only when DT
                    // + "시" equals one of the two-digit labels preset below.
                    rs_Col_Dt = " SCALLTIME AS DT,";
                    rs_Col_Grp = " SCALLTIME ";

                    for (int i = 0; i <= 23; i++)
                    {
                        // Labels "00시" to "23시"; the sum row is inserted ahead of them at index 0.
                        _arrMonthCallstts.Add(new MOD_Define.arrMonthCallstts
                        {
                            mon = i.ToString("D2") + "시",
                            all = "0",
                            cnt10 = "0",
                            cnt11 = "0",
                            cnt12 = "0",
                            cnt13 = "0",
                            cnt14 = "0",
                            cnt15 = "0"
                        });
                    }

                    _arrMonthCallstts.Insert(0, new MOD_Define.arrMonthCallstts
                    {
                        mon = "합계",
                        all = "0",
                        cnt10 = "0",
                        cnt11 = "0",
                        cnt12 = "0",
                        cnt13 = "0",
                        cnt14 = "0",
                        cnt15 = "0"
                    });
                }
                else
                {
                    // With no radio button checked, no time-axis column or grouping is set and no
                    // rows are preset.
                    rs_Col_Dt = "";
                    rs_Col_Grp = "";
                }

                string timeSql = "";
                string numberSql = "";

                // The outer wrapper re-sums the monthly subqueries by DT. A DT value produced by
                // several tables, such as the same month number in two different years, merges
                // into one row.
                string timeQuery = " SELECT DT, SUM(CNT10) AS CNT10, SUM(CNT11) AS CNT11, SUM(CNT12) AS CNT12, SUM(CNT13) AS CNT13, SUM(CNT14) AS CNT14, SUM(CNT15) AS CNT15 FROM ( ";
                // Same wrapper for the STELNO query, whose rows are grouped by DT, which is STELNO
                // here.
                string numberQuery = " SELECT DT, SCUST_KEY, SUM(CNT10) AS CNT10, SUM(CNT11) AS CNT11, SUM(CNT12) AS CNT12, SUM(CNT13) AS CNT13, SUM(CNT14) AS CNT14, SUM(CNT15) AS CNT15 FROM ( ";

                for (int i = 0; i <= iMonthDiff; i++)
                {
                    // One table per month, named with the yyyyMM of each month from the start
                    // month onward.
                    string tableName = "TB_CALL_TRAF_HR_" + startDate.AddMonths(i).ToString("yyyyMM"); // 월별 테이블 이름 생성
                    checkSql = "show tables where tables_in_" + MOD_Define.gs_myDBName + "= '" + tableName + "'"; //테이블 체크

                    // The month's SELECT is appended only when this check on result-set slot 7
                    // returns 1; months whose table is not found are left out. Slot 7 is reused
                    // later for the time query, so these checks must finish before it is opened.
                    if (Mod_dbmySQL.myRs_Open(7, checkSql) == 1)
                    {
                        // UNION ALL keeps identical partial sums from different months, which the
                        // outer SUM needs; a plain UNION would drop the duplicates.
                        if (timeSql != "")
                            timeSql += " UNION ALL ";

                        if (numberSql != "")
                            numberSql += " UNION ALL ";

                        // Each SRESULT code from 10 to 15 gets its own column that sums IMAKECNT
                        // only for that code, so one grouped row carries all six counts.
                        timeSql += " SELECT  " + rs_Col_Dt;
                        timeSql += " SUM(CASE WHEN SRESULT = '10' THEN IMAKECNT ELSE 0 END) AS CNT10, ";
                        timeSql += " SUM(CASE WHEN SRESULT = '11' THEN IMAKECNT ELSE 0 END) AS CNT11, ";
                        timeSql += " SUM(CASE WHEN SRESULT = '12' THEN IMAKECNT ELSE 0 END) AS CNT12, ";
                        timeSql += " SUM(CASE WHEN SRESULT = '13' THEN IMAKECNT ELSE 0 END) AS CNT13, ";
                        timeSql += " SUM(CASE WHEN SRESULT = '14' THEN IMAKECNT ELSE 0 END) AS CNT14, ";
                        timeSql += " SUM(CASE WHEN SRESULT = '15' THEN IMAKECNT ELSE 0 END) AS CNT15  ";
                        timeSql += " FROM " + tableName + " A JOIN TB_CUST_GROUP B ON (A.SSECOND_GID = B.SECOND_GID) ";
                        // The date filter is repeated on every monthly table because the first and
                        // last months may lie only partly inside the range.
                        timeSql += " WHERE SCALLDATE BETWEEN '" + fromDate + "' AND '" + toDate + "'";

                        numberSql += " SELECT  " + rs_Col_Dt1;
                        numberSql += " SUM(CASE WHEN SRESULT = '10' THEN IMAKECNT ELSE 0 END) AS CNT10, ";
                        numberSql += " SUM(CASE WHEN SRESULT = '11' THEN IMAKECNT ELSE 0 END) AS CNT11, ";
                        numberSql += " SUM(CASE WHEN SRESULT = '12' THEN IMAKECNT ELSE 0 END) AS CNT12, ";
                        numberSql += " SUM(CASE WHEN SRESULT = '13' THEN IMAKECNT ELSE 0 END) AS CNT13, ";
                        numberSql += " SUM(CASE WHEN SRESULT = '14' THEN IMAKECNT ELSE 0 END) AS CNT14, ";
                        numberSql += " SUM(CASE WHEN SRESULT = '15' THEN IMAKECNT ELSE 0 END) AS CNT15  ";
                        numberSql += " FROM " + tableName + " A JOIN TB_CUST_GROUP B ON (A.SSECOND_GID = B.SECOND_GID) ";
                        numberSql += " WHERE SCALLDATE BETWEEN '" + fromDate + "' AND '" + toDate + "'";

                        // With the "'all'" marker no IN clause is added, so every group is
                        // counted.
                        if (selectGroup != "'all'")
                        {
                            timeSql += " AND A.SSECOND_GID IN (" + selectGroup + ")";
                            numberSql += " AND A.SSECOND_GID IN (" + selectGroup + ")";
                        }

                        // Rows with SRESULT '0' are excluded from both queries before grouping.
                        timeSql += " AND SRESULT <> '0'";
                        timeSql += " GROUP BY " + rs_Col_Grp;

                        numberSql += " AND SRESULT <> '0'";
                        // Within each month, the STELNO query groups by both STELNO and SCUST_KEY.
                        numberSql += " GROUP BY " + rs_Col_Grp1;
                    }
                }

                timeQuery += timeSql;
                timeQuery += " ) TT";
                timeQuery += " GROUP BY DT";
                timeQuery += " ORDER BY DT";

                // ORDER BY DT sets the order in which STELNO rows are added to the second grid.
                // The time grid keeps its preset order whatever the result order is.
                numberQuery += numberSql;
                numberQuery += " ) TT";
                numberQuery += " GROUP BY DT";
                numberQuery += " ORDER BY DT";

                // Reset here, because the count below is set only when the per-number query
                // returns rows.
                lbcnt.Content = " (총 0개)";

                //Task가 반환하는 작업을 완료 할 때까지 실행을 비동기 적으로 일시 중지합니다.
                if (await Task.Run(() =>
                {
                    // Runs on a pool thread; slot 7 now holds the time-axis totals, one record per
                    // DT.
                    if (Mod_dbmySQL.myRs_Open(7, timeQuery) == 1)
                    {
                        // Captured by the dispatcher lambda. Dispatcher.Invoke is synchronous, so
                        // the value is set before FindIndex uses it.
                        var searchStr = "";
                        var rowIndex = -1;

                        // RecordCount sets the number of passes, and MoveNext at the end of each
                        // pass advances the recordset.
                        for (int pos = 0; pos < Mod_dbmySQL.myRs[7].RecordCount; pos++)
                        {
                            // The radio buttons belong to the UI thread, so they are read through
                            // the dispatcher and not directly from this pool thread.
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                if (rdoETime1.IsChecked == true)
                                {
                                    // Two-digit month plus "월"; e.g. DT "03" gives "03월".
                                    searchStr = Convert.ToString(Mod_dbmySQL.myRs[7].Fields["DT"].Value) + "월";
                                }
                                else if (rdoETime2.IsChecked == true)
                                {
                                    string yymmdd = Convert.ToString(Mod_dbmySQL.myRs[7].Fields["DT"].Value);

                                    // Inserting at 4 first leaves index 2 where it was; e.g.
                                    // "AABBCC" becomes "AABB-CC", then "AA-BB-CC", matching the
                                    // yy-MM-dd labels.
                                    searchStr = yymmdd.Insert(4, "-").Insert(2, "-");
                                }
                                else if (rdoETime3.IsChecked == true)
                                {
                                    searchStr = Convert.ToString(Mod_dbmySQL.myRs[7].Fields["DT"].Value) + "시";
                                }
                                else if (rdoETime4.IsChecked == true)
                                {
                                    string yymmdd = Convert.ToString(Mod_dbmySQL.myRs[7].Fields["DT"].Value);
                                    // The two-digit year is read as 20yy to build a DateTime whose
                                    // weekday is then formatted.
                                    int yearval = int.Parse("20" + yymmdd.Substring(0,2));
                                    int monthVal = int.Parse(yymmdd.Substring(2,2));
                                    int DayVal = int.Parse(yymmdd.Substring(4,2));

                                    DateTime MyDateTime = new DateTime(yearval, monthVal, DayVal);

                                    // Every day of the same weekday maps to the same label, so
                                    // several records accumulate into one row.
                                    searchStr = MyDateTime.ToString("dddd", new System.Globalization.CultureInfo("ko-KR"));
                                    
                                }
                            });

                            // Returns -1 when no preset row has this label, for example an hour
                            // value that does not match a two-digit label.
                            rowIndex = _arrMonthCallstts.FindIndex(item => item.mon == searchStr);

                            // Sum row update: the stored text is N0-formatted, so commas are
                            // removed before parsing; e.g. "1,200" plus a CNT10 of 35 gives 1235,
                            // stored as "1,235".
                            _arrMonthCallstts[0].cnt10 = (int.Parse(_arrMonthCallstts[0].cnt10.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[7].Fields["CNT10"].Value))).ToString("N0");
                            _arrMonthCallstts[0].cnt11 = (int.Parse(_arrMonthCallstts[0].cnt11.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[7].Fields["CNT11"].Value))).ToString("N0");
                            _arrMonthCallstts[0].cnt12 = (int.Parse(_arrMonthCallstts[0].cnt12.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[7].Fields["CNT12"].Value))).ToString("N0");
                            _arrMonthCallstts[0].cnt13 = (int.Parse(_arrMonthCallstts[0].cnt13.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[7].Fields["CNT13"].Value))).ToString("N0");
                            _arrMonthCallstts[0].cnt14 = (int.Parse(_arrMonthCallstts[0].cnt14.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[7].Fields["CNT14"].Value))).ToString("N0");
                            _arrMonthCallstts[0].cnt15 = (int.Parse(_arrMonthCallstts[0].cnt15.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[7].Fields["CNT15"].Value))).ToString("N0");

                            // The sum row's all column is recomputed from its six running columns
                            // on every record, not added to step by step.
                            int total = int.Parse(_arrMonthCallstts[0].cnt10.Replace(",", "")) +
                                      int.Parse(_arrMonthCallstts[0].cnt11.Replace(",", "")) +
                                      int.Parse(_arrMonthCallstts[0].cnt12.Replace(",", "")) +
                                      int.Parse(_arrMonthCallstts[0].cnt13.Replace(",", "")) +
                                      int.Parse(_arrMonthCallstts[0].cnt14.Replace(",", "")) +
                                      int.Parse(_arrMonthCallstts[0].cnt15.Replace(",", ""));

                            _arrMonthCallstts[0].all = total.ToString("N0");

                            // Skips -1, where the record still counts in the sum row only, and 0,
                            // the sum row itself.
                            if (rowIndex > 0)
                            {
                                // Adds to the stored value rather than replacing it, because in
                                // the weekday view several daily records land on the same row.
                                _arrMonthCallstts[rowIndex].cnt10 = (int.Parse(_arrMonthCallstts[rowIndex].cnt10.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[7].Fields["CNT10"].Value))).ToString("N0");
                                _arrMonthCallstts[rowIndex].cnt11 = (int.Parse(_arrMonthCallstts[rowIndex].cnt11.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[7].Fields["CNT11"].Value))).ToString("N0");
                                _arrMonthCallstts[rowIndex].cnt12 = (int.Parse(_arrMonthCallstts[rowIndex].cnt12.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[7].Fields["CNT12"].Value))).ToString("N0");
                                _arrMonthCallstts[rowIndex].cnt13 = (int.Parse(_arrMonthCallstts[rowIndex].cnt13.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[7].Fields["CNT13"].Value))).ToString("N0");
                                _arrMonthCallstts[rowIndex].cnt14 = (int.Parse(_arrMonthCallstts[rowIndex].cnt14.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[7].Fields["CNT14"].Value))).ToString("N0");
                                _arrMonthCallstts[rowIndex].cnt15 = (int.Parse(_arrMonthCallstts[rowIndex].cnt15.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[7].Fields["CNT15"].Value))).ToString("N0");

                                int rowTotal = int.Parse(_arrMonthCallstts[rowIndex].cnt10.Replace(",", "")) +
                                          int.Parse(_arrMonthCallstts[rowIndex].cnt11.Replace(",", "")) +
                                          int.Parse(_arrMonthCallstts[rowIndex].cnt12.Replace(",", "")) +
                                          int.Parse(_arrMonthCallstts[rowIndex].cnt13.Replace(",", "")) +
                                          int.Parse(_arrMonthCallstts[rowIndex].cnt14.Replace(",", "")) +
                                          int.Parse(_arrMonthCallstts[rowIndex].cnt15.Replace(",", ""));

                                // The row's all column is recomputed from its six updated columns.
                                _arrMonthCallstts[rowIndex].all = rowTotal.ToString("N0");
                            }

                            Mod_dbmySQL.myRs[7].MoveNext();
                        }
                    }

                    //상담사별
                    if (Mod_dbmySQL.myRs_Open(8, numberQuery) == 1)
                    {
                        // Second grid: one row per STELNO in the result, built in two passes over
                        // slot 8.
                        var searchStr = "";
                        var rowIndex = -1;

                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            // lbcnt is a UI element, so the record count goes through the
                            // dispatcher. It keeps the zero text set before the await when this
                            // query does not return 1.
                            lbcnt.Content = " (총 " + Mod_dbmySQL.myRs[8].RecordCount.ToString() + "개)";
                        });

                        // First pass: a zero row for each record, labelled with its DT, in result
                        // order.
                        for (int pos = 0; pos < Mod_dbmySQL.myRs[8].RecordCount; pos++)
                        {
                            searchStr = Convert.ToString(Mod_dbmySQL.myRs[8].Fields["DT"].Value);

                            _arrMonthCallstts1.Add(new MOD_Define.arrMonthCallstts
                            {
                                mon = searchStr,
                                all = "0",
                                cnt10 = "0",
                                cnt11 = "0",
                                cnt12 = "0",
                                cnt13 = "0",
                                cnt14 = "0",
                                cnt15 = "0",
                                key = ""
                            });

                            Mod_dbmySQL.myRs[8].MoveNext();
                        }

                        // The sum row, keyed "합계", is inserted after the first pass, so the STELNO
                        // rows start at index 1.
                        _arrMonthCallstts1.Insert(0, new MOD_Define.arrMonthCallstts
                        {
                            mon = "합계",
                            all = "0",
                            cnt10 = "0",
                            cnt11 = "0",
                            cnt12 = "0",
                            cnt13 = "0",
                            cnt14 = "0",
                            cnt15 = "0",
                            key = "합계"
                        });

                        // Rewinds the recordset so the second pass reads the same records again.
                        Mod_dbmySQL.myRs[8].MoveFirst();

                        for (int pos = 0; pos < Mod_dbmySQL.myRs[8].RecordCount; pos++)
                        {
                            searchStr = Convert.ToString(Mod_dbmySQL.myRs[8].Fields["DT"].Value);
                            // The outer query groups by DT, so each STELNO appears once and
                            // FindIndex finds its single row.
                            rowIndex = _arrMonthCallstts1.FindIndex(item => item.mon == searchStr);

                            //소계
                            _arrMonthCallstts1[0].cnt10 = (int.Parse(_arrMonthCallstts1[0].cnt10.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[8].Fields["CNT10"].Value))).ToString("N0");
                            _arrMonthCallstts1[0].cnt11 = (int.Parse(_arrMonthCallstts1[0].cnt11.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[8].Fields["CNT11"].Value))).ToString("N0");
                            _arrMonthCallstts1[0].cnt12 = (int.Parse(_arrMonthCallstts1[0].cnt12.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[8].Fields["CNT12"].Value))).ToString("N0");
                            _arrMonthCallstts1[0].cnt13 = (int.Parse(_arrMonthCallstts1[0].cnt13.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[8].Fields["CNT13"].Value))).ToString("N0");
                            _arrMonthCallstts1[0].cnt14 = (int.Parse(_arrMonthCallstts1[0].cnt14.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[8].Fields["CNT14"].Value))).ToString("N0");
                            _arrMonthCallstts1[0].cnt15 = (int.Parse(_arrMonthCallstts1[0].cnt15.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[8].Fields["CNT15"].Value))).ToString("N0");

                            int total = int.Parse(_arrMonthCallstts1[0].cnt10.Replace(",", "")) +
                                      int.Parse(_arrMonthCallstts1[0].cnt11.Replace(",", "")) +
                                      int.Parse(_arrMonthCallstts1[0].cnt12.Replace(",", "")) +
                                      int.Parse(_arrMonthCallstts1[0].cnt13.Replace(",", "")) +
                                      int.Parse(_arrMonthCallstts1[0].cnt14.Replace(",", "")) +
                                      int.Parse(_arrMonthCallstts1[0].cnt15.Replace(",", ""));

                            _arrMonthCallstts1[0].all = total.ToString("N0");

                            //개별data
                            if (rowIndex > 0)
                            {
                                // key is filled only on matched rows; the sum row keeps "합계".
                                _arrMonthCallstts1[rowIndex].key = Convert.ToString(Mod_dbmySQL.myRs[8].Fields["SCUST_KEY"].Value);

                                _arrMonthCallstts1[rowIndex].cnt10 = (int.Parse(_arrMonthCallstts1[rowIndex].cnt10.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[8].Fields["CNT10"].Value))).ToString("N0");
                                _arrMonthCallstts1[rowIndex].cnt11 = (int.Parse(_arrMonthCallstts1[rowIndex].cnt11.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[8].Fields["CNT11"].Value))).ToString("N0");
                                _arrMonthCallstts1[rowIndex].cnt12 = (int.Parse(_arrMonthCallstts1[rowIndex].cnt12.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[8].Fields["CNT12"].Value))).ToString("N0");
                                _arrMonthCallstts1[rowIndex].cnt13 = (int.Parse(_arrMonthCallstts1[rowIndex].cnt13.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[8].Fields["CNT13"].Value))).ToString("N0");
                                _arrMonthCallstts1[rowIndex].cnt14 = (int.Parse(_arrMonthCallstts1[rowIndex].cnt14.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[8].Fields["CNT14"].Value))).ToString("N0");
                                _arrMonthCallstts1[rowIndex].cnt15 = (int.Parse(_arrMonthCallstts1[rowIndex].cnt15.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[8].Fields["CNT15"].Value))).ToString("N0");

                                int rowTotal = int.Parse(_arrMonthCallstts1[rowIndex].cnt10.Replace(",", "")) +
                                          int.Parse(_arrMonthCallstts1[rowIndex].cnt11.Replace(",", "")) +
                                          int.Parse(_arrMonthCallstts1[rowIndex].cnt12.Replace(",", "")) +
                                          int.Parse(_arrMonthCallstts1[rowIndex].cnt13.Replace(",", "")) +
                                          int.Parse(_arrMonthCallstts1[rowIndex].cnt14.Replace(",", "")) +
                                          int.Parse(_arrMonthCallstts1[rowIndex].cnt15.Replace(",", ""));

                                // The row's all column is recomputed from its six updated columns,
                                // as for the sum row.
                                _arrMonthCallstts1[rowIndex].all = rowTotal.ToString("N0");
                            }

                            Mod_dbmySQL.myRs[8].MoveNext();
                        }
                    }

                    // Reached once both reads finish. An exception inside the lambda comes out at
                    // the await and goes to the catch block.
                    return true;
                }))
                {
                    // Query reads controls before the await, so it runs on the UI thread and
                    // resumes there. The new lists then replace the grids' item sources, and
                    // Refresh redraws them.
                    DataGrid1.ItemsSource = _arrMonthCallstts;
                    DataGrid1.Items.Refresh();

                    DataGrid2.ItemsSource = _arrMonthCallstts1;
                    DataGrid2.Items.Refresh();
                }

                // Cleared here and in the catch block so the next call can run.
                _isQueryRunning = false;
            }
            catch (Exception ex)
            {
                _isQueryRunning = false;
                // The error is shown to the user and also written to the SQL log with the
                // exception message.
                MessageBox.Show("조회 중 오류가 발생했습니다: " + ex.Message, MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                Mod_etc.SQL_log("ctrlCallStts Query Exception :" + ex.Message);
            }
        }
    }
}
