/*
 * Builds and runs a call-traffic statistics query for this control. It reads the selected groups
 * from the toggle buttons in grpGroup and the date range from _ctrlStts, then pre-builds two
 * lists: one of time buckets (month, day, weekday or hour, chosen by the rdoETime radios) and one
 * of groups. From these it assembles two UNION ALL SQL queries over whichever monthly
 * TB_CALL_TRAF_HR_ tables exist. Both queries run on a background task through recordset slots 7
 * and 8 of Mod_dbmySQL, and each returned row is added into its bucket and into the total row at
 * index 0. The finished lists are then bound to DataGrid2 and DataGrid1, and LoadData is called.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace AWCS
{
public partial class ctrlAreaStts : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector
{
    /// <summary>
    /// Replaces _arrMonthCallstts (time buckets) and _arrMonthCallstts1 (groups) with fresh lists
    /// on each run, but the grids are only rebound after the background work returns. Any
    /// exception, including one thrown inside the background task and rethrown by the await, ends
    /// in the catch block, which clears _isQueryRunning and reports the message.
    /// </summary>
    public async System.Threading.Tasks.Task Query()
    {
        string timeQuery;
        string selectGroup;
        string groupQuery;
        try {
            selectGroup = "";
            // Only ToggleButtons whose name starts with "btn" count as group selectors, and their
            // Tag holds the group code that goes into the SQL IN list.
            foreach ( System.Windows.DependencyObject child in GetVisualChildren(grpGroup) ) {
                System.Windows.Controls.Primitives.ToggleButton toggle = child as System.Windows.Controls.Primitives.ToggleButton;
                if ( (toggle != null) && toggle.Name.StartsWith("btn") ) {
                    if ( toggle.IsChecked == true ) {
                        // Each checked code is quoted and followed by a comma, so tags 3 and 5
                        // give "'3','5',"; the trailing comma is removed further down.
                        selectGroup = selectGroup + "'" + toggle.Tag.ToString() + "',";
                    };
                };
            };
            // The busy check comes after the toggle scan but before the flag is set, so a call
            // made while another is in flight returns here and leaves the flag untouched.
            if ( _isQueryRunning ) {
                System.Console.WriteLine("조회 중입니다.");
                return;
            };
            _isQueryRunning = true;
            // Selecting only code 0, or nothing at all, is treated as every group; the literal
            // 'all' later suppresses the IN filter and switches the group list to every known
            // code.
            if ( selectGroup == "'0'," || selectGroup == "" ) {
                selectGroup = "'all',";
            };
            if ( selectGroup != "" ) {
                // Drops the trailing comma, so "'3','5'," becomes "'3','5'" and "'all'," becomes
                // "'all'", the exact value compared against below.
                selectGroup = selectGroup.Substring(0, selectGroup.Length - 1);
            };
            // SelectedDate.Value throws when a picker has no date, which sends control straight to
            // the catch block. The yyyyMMdd strings are compared as text against SCALLDATE.
            var fromDate = _ctrlStts.dpt1_1.SelectedDate.Value.ToString("yyyyMMdd");
            var toDate = _ctrlStts.dpt1_2.SelectedDate.Value.ToString("yyyyMMdd");
            var endDate = _ctrlStts.dpt1_2.SelectedDate.Value;
            var startDate = _ctrlStts.dpt1_1.SelectedDate.Value;
            _arrMonthCallstts = new System.Collections.Generic.List<MOD_Define.arrMonthCallstts>();
            _arrMonthCallstts1 = new System.Collections.Generic.List<MOD_Define.arrMonthCallstts>();
            // Counts whole calendar months between the two dates, ignoring days: a start in
            // November and an end in February of the next year gives 1*12 + (2 - 11) = 3, so the
            // loop below visits four monthly tables.
            var monthCount = (endDate.Year - startDate.Year) * 12 + (endDate.Month - startDate.Month);
            // The group query always buckets by second-level group id, whatever time grouping is
            // chosen.
            string groupSelect = " SSECOND_GID AS DT,  ";
            string groupBy = " SSECOND_GID ";
            string timeSelect;
            string timeGroupBy;
            // Month mode: SQL SUBSTRING is 1-based, so positions 5-6 of a yyyyMMdd value are the
            // month digits. Rows "01월" to "12월" are built, and the total row "합계" is inserted at
            // index 0, giving 13 rows.
            if ( rdoETime1.IsChecked == true ) {
                timeSelect = " SUBSTRING(SCALLDATE, 5, 2) AS DT,";
                timeGroupBy = " SUBSTRING(SCALLDATE, 5, 2)";
                for ( var month = 1 ; month <= 12 ; month++ ) {
                    _arrMonthCallstts.Add(new MOD_Define.arrMonthCallstts{mon = month.ToString("D2") + "월", all = "0", cnt10 = "0", cnt11 = "0", cnt12 = "0", cnt13 = "0", cnt14 = "0", cnt15 = "0"});
                };
                _arrMonthCallstts.Insert(0, new MOD_Define.arrMonthCallstts{mon = "합계", all = "0", cnt10 = "0", cnt11 = "0", cnt12 = "0", cnt13 = "0", cnt14 = "0", cnt15 = "0"});
            }
            else {
                // Day and weekday modes both group by SUBSTRING(SCALLDATE, 3, 6), the yyMMdd part.
                // They differ only in how the returned value is mapped to a row label.
                if ( rdoETime2.IsChecked == true || rdoETime4.IsChecked == true ) {
                    var span = endDate - startDate;
                    var dayCount = span.Days;
                    timeSelect = " SUBSTRING(SCALLDATE, 3, 6) AS DT,";
                    timeGroupBy = " SUBSTRING(SCALLDATE, 3, 6)";
                    if ( rdoETime2.IsChecked == true ) {
                        // One row per day from the start date through the end date inclusive,
                        // labelled yy-MM-dd. If the end date is before the start, span.Days is
                        // negative and no day rows are added.
                        for ( var day = 0 ; day <= dayCount ; day++ ) {
                            _arrMonthCallstts.Add(new MOD_Define.arrMonthCallstts{mon = startDate.AddDays(day).ToString("yy-MM-dd"), all = "0", cnt10 = "0", cnt11 = "0", cnt12 = "0", cnt13 = "0", cnt14 = "0", cnt15 = "0"});
                        };
                        _arrMonthCallstts.Insert(0, new MOD_Define.arrMonthCallstts{mon = "합계", all = "0", cnt10 = "0", cnt11 = "0", cnt12 = "0", cnt13 = "0", cnt14 = "0", cnt15 = "0"});
                    }
                    else {
                        if ( rdoETime4.IsChecked == true ) {
                            // In weekday mode the total row is added first, so it still sits at
                            // index 0, followed by Monday to Sunday in Korean. These labels must
                            // match what the ko-KR "dddd" format produces during lookup.
                            _arrMonthCallstts.Add(new MOD_Define.arrMonthCallstts{mon = "합계", all = "0", cnt10 = "0", cnt11 = "0", cnt12 = "0", cnt13 = "0", cnt14 = "0", cnt15 = "0"});
                            _arrMonthCallstts.Add(new MOD_Define.arrMonthCallstts{mon = "월요일", all = "0", cnt10 = "0", cnt11 = "0", cnt12 = "0", cnt13 = "0", cnt14 = "0", cnt15 = "0"});
                            _arrMonthCallstts.Add(new MOD_Define.arrMonthCallstts{mon = "화요일", all = "0", cnt10 = "0", cnt11 = "0", cnt12 = "0", cnt13 = "0", cnt14 = "0", cnt15 = "0"});
                            _arrMonthCallstts.Add(new MOD_Define.arrMonthCallstts{mon = "수요일", all = "0", cnt10 = "0", cnt11 = "0", cnt12 = "0", cnt13 = "0", cnt14 = "0", cnt15 = "0"});
                            _arrMonthCallstts.Add(new MOD_Define.arrMonthCallstts{mon = "목요일", all = "0", cnt10 = "0", cnt11 = "0", cnt12 = "0", cnt13 = "0", cnt14 = "0", cnt15 = "0"});
                            _arrMonthCallstts.Add(new MOD_Define.arrMonthCallstts{mon = "금요일", all = "0", cnt10 = "0", cnt11 = "0", cnt12 = "0", cnt13 = "0", cnt14 = "0", cnt15 = "0"});
                            _arrMonthCallstts.Add(new MOD_Define.arrMonthCallstts{mon = "토요일", all = "0", cnt10 = "0", cnt11 = "0", cnt12 = "0", cnt13 = "0", cnt14 = "0", cnt15 = "0"});
                            _arrMonthCallstts.Add(new MOD_Define.arrMonthCallstts{mon = "일요일", all = "0", cnt10 = "0", cnt11 = "0", cnt12 = "0", cnt13 = "0", cnt14 = "0", cnt15 = "0"});
                        };
                    };
                }
                else {
                    if ( rdoETime3.IsChecked == true ) {
                        // Hour mode groups by SCALLTIME directly, and rows "00시" to "23시" follow
                        // the total at index 0. A returned value matches a row only when it is a
                        // two-digit hour string.
                        timeSelect = " SCALLTIME AS DT,";
                        timeGroupBy = " SCALLTIME ";
                        for ( var hour = 0 ; hour <= 23 ; hour++ ) {
                            _arrMonthCallstts.Add(new MOD_Define.arrMonthCallstts{mon = hour.ToString("D2") + "시", all = "0", cnt10 = "0", cnt11 = "0", cnt12 = "0", cnt13 = "0", cnt14 = "0", cnt15 = "0"});
                        };
                        _arrMonthCallstts.Insert(0, new MOD_Define.arrMonthCallstts{mon = "합계", all = "0", cnt10 = "0", cnt11 = "0", cnt12 = "0", cnt13 = "0", cnt14 = "0", cnt15 = "0"});
                    }
                    else {
                        // With no radio checked, both time fragments are empty and no bucket rows
                        // are created.
                        timeSelect = "";
                        timeGroupBy = "";
                    };
                };
            };
            var timeSql = "";
            var groupSql = "";
            // The outer SELECTs re-sum by DT because the same DT can come back from more than one
            // monthly subquery; group ids in particular repeat in every table.
            timeQuery = " SELECT DT, SUM(CNT10) AS CNT10, SUM(CNT11) AS CNT11, SUM(CNT12) AS CNT12, SUM(CNT13) AS CNT13, SUM(CNT14) AS CNT14, SUM(CNT15) AS CNT15 FROM ( ";
            groupQuery = " SELECT DT, SUM(CNT10) AS CNT10, SUM(CNT11) AS CNT11, SUM(CNT12) AS CNT12, SUM(CNT13) AS CNT13, SUM(CNT14) AS CNT14, SUM(CNT15) AS CNT15 FROM ( ";
            // Only tables that already exist contribute a subquery, so months with no table are
            // silently left out of both queries.
            for ( var i = 0 ; i <= monthCount ; i++ ) {
                var tableName = "TB_CALL_TRAF_HR_" + startDate.AddMonths(i).ToString("yyyyMM");
                // The existence check also runs through recordset slot 7, which the time query
                // reuses later. The check therefore has to finish before that query is opened.
                var checkSql = "show tables where tables_in_" + MOD_Define.gs_myDBName + "= '" + tableName + "'";
                if ( Mod_dbmySQL.myRs_Open(7, checkSql) == 1 ) {
                    // UNION ALL is placed before every subquery except the first, keeping
                    // duplicate rows so the outer SUM counts them.
                    if ( timeSql != "" ) {
                        timeSql = timeSql + " UNION ALL ";
                    };
                    if ( groupSql != "" ) {
                        groupSql = groupSql + " UNION ALL ";
                    };
                    timeSql = timeSql + " SELECT  " + timeSelect;
                    // Pivots the SRESULT codes 10 to 15 into six columns, each summing IMAKECNT
                    // for that code, so one grouped row carries all six counts.
                    timeSql = timeSql + " SUM(CASE WHEN SRESULT = '10' THEN IMAKECNT ELSE 0 END) AS CNT10, ";
                    timeSql = timeSql + " SUM(CASE WHEN SRESULT = '11' THEN IMAKECNT ELSE 0 END) AS CNT11, ";
                    timeSql = timeSql + " SUM(CASE WHEN SRESULT = '12' THEN IMAKECNT ELSE 0 END) AS CNT12, ";
                    timeSql = timeSql + " SUM(CASE WHEN SRESULT = '13' THEN IMAKECNT ELSE 0 END) AS CNT13, ";
                    timeSql = timeSql + " SUM(CASE WHEN SRESULT = '14' THEN IMAKECNT ELSE 0 END) AS CNT14, ";
                    timeSql = timeSql + " SUM(CASE WHEN SRESULT = '15' THEN IMAKECNT ELSE 0 END) AS CNT15  ";
                    // The inner join keeps only traffic rows whose SSECOND_GID has a matching
                    // SECOND_GID in TB_CUST_GROUP.
                    timeSql = timeSql + " FROM " + tableName + " A JOIN TB_CUST_GROUP B ON (A.SSECOND_GID = B.SECOND_GID) ";
                    // Both bounds are yyyyMMdd text and BETWEEN is inclusive, so a range whose
                    // start and end are the same day still matches that day.
                    timeSql = timeSql + " WHERE SCALLDATE BETWEEN '" + fromDate + "' AND '" + toDate + "'";
                    groupSql = groupSql + " SELECT  " + groupSelect;
                    groupSql = groupSql + " SUM(CASE WHEN SRESULT = '10' THEN IMAKECNT ELSE 0 END) AS CNT10, ";
                    groupSql = groupSql + " SUM(CASE WHEN SRESULT = '11' THEN IMAKECNT ELSE 0 END) AS CNT11, ";
                    groupSql = groupSql + " SUM(CASE WHEN SRESULT = '12' THEN IMAKECNT ELSE 0 END) AS CNT12, ";
                    groupSql = groupSql + " SUM(CASE WHEN SRESULT = '13' THEN IMAKECNT ELSE 0 END) AS CNT13, ";
                    groupSql = groupSql + " SUM(CASE WHEN SRESULT = '14' THEN IMAKECNT ELSE 0 END) AS CNT14, ";
                    groupSql = groupSql + " SUM(CASE WHEN SRESULT = '15' THEN IMAKECNT ELSE 0 END) AS CNT15  ";
                    groupSql = groupSql + " FROM " + tableName + " A JOIN TB_CUST_GROUP B ON (A.SSECOND_GID = B.SECOND_GID) ";
                    groupSql = groupSql + " WHERE SCALLDATE BETWEEN '" + fromDate + "' AND '" + toDate + "'";
                    // The IN filter is added only for an explicit selection, reusing the quoted
                    // list built above, for example IN ('3','5').
                    if ( selectGroup != "'all'" ) {
                        timeSql = timeSql + " AND A.SSECOND_GID IN (" + selectGroup + ")";
                        groupSql = groupSql + " AND A.SSECOND_GID IN (" + selectGroup + ")";
                    };
                    // Rows with SRESULT '0' are excluded, so they add to no column and no total.
                    timeSql = timeSql + " AND SRESULT <> '0'";
                    timeSql = timeSql + " GROUP BY " + timeGroupBy;
                    groupSql = groupSql + " AND SRESULT <> '0'";
                    groupSql = groupSql + " GROUP BY " + groupBy;
                };
            };
            timeQuery = timeQuery + timeSql;
            // Each query ends by closing the derived table TT, summing per DT and sorting by DT.
            timeQuery = timeQuery + " ) TT";
            timeQuery = timeQuery + " GROUP BY DT";
            timeQuery = timeQuery + " ORDER BY DT";
            groupQuery = groupQuery + groupSql;
            groupQuery = groupQuery + " ) TT";
            groupQuery = groupQuery + " GROUP BY DT";
            groupQuery = groupQuery + " ORDER BY DT";
            // The database work runs off the UI thread; the lambda always returns true, so the
            // grids are rebound whenever no exception escapes.
            if ( await System.Threading.Tasks.Task.Run( () =>  {
                // Walks the time result by record count, advancing with MoveNext after each
                // record.
                if ( Mod_dbmySQL.myRs_Open(7, timeQuery) == 1 ) {
                    string searchStr = "";
                    var rowIndex = -1;
                    for ( var row = 0 ; row <= (Mod_dbmySQL.myRs[7].RecordCount - 1) ; row++ ) {
                        // WPF radio buttons belong to the UI thread, so their state is read
                        // through Dispatcher.Invoke. The label it writes into searchStr is used
                        // after Invoke returns.
                        System.Windows.Application.Current.Dispatcher.Invoke( () =>  {
                            if ( rdoETime1.IsChecked == true ) {
                                searchStr = System.Convert.ToString(Mod_dbmySQL.myRs[7].Fields["DT"].Value) + "월";
                            }
                            else {
                                if ( rdoETime2.IsChecked == true ) {
                                    string dt = System.Convert.ToString(Mod_dbmySQL.myRs[7].Fields["DT"].Value);
                                    // Turns yyMMdd into the yy-MM-dd label of the day rows.
                                    // Inserting at index 4 first keeps index 2 valid for the
                                    // second insert.
                                    searchStr = dt.Insert(4, "-").Insert(2, "-");
                                }
                                else {
                                    if ( rdoETime3.IsChecked == true ) {
                                        searchStr = System.Convert.ToString(Mod_dbmySQL.myRs[7].Fields["DT"].Value) + "시";
                                    }
                                    else {
                                        if ( rdoETime4.IsChecked == true ) {
                                            string dt = System.Convert.ToString(Mod_dbmySQL.myRs[7].Fields["DT"].Value);
                                            // The two-digit year is prefixed with "20" to build a
                                            // real date. Its weekday name in ko-KR then selects a
                                            // weekday row, so every day of the same weekday adds
                                            // into one row.
                                            var callYear = int.Parse("20" + dt.Substring(0, 2));
                                            var callMonth = int.Parse(dt.Substring(2, 2));
                                            var callDay = int.Parse(dt.Substring(4, 2));
                                            var callDate = new System.DateTime(callYear, callMonth, callDay);
                                            searchStr = callDate.ToString("dddd", new System.Globalization.CultureInfo("ko-KR"));
                                        };
                                    };
                                };
                            };
                        });
                        // FindIndex returns -1 when no pre-built row has this label, for example a
                        // month or hour outside the prepared set.
                        rowIndex = _arrMonthCallstts.FindIndex(item => item.mon == searchStr);
                        var totalRow = _arrMonthCallstts[0];
                        // Counts are stored as N0-formatted strings, so the commas are stripped
                        // before parsing and re-added when formatting. For example, "1,200" plus
                        // 350 becomes "1,550".
                        totalRow.cnt10 = (int.Parse(_arrMonthCallstts[0].cnt10.Replace(",", "")) + int.Parse(System.Convert.ToString(Mod_dbmySQL.myRs[7].Fields["CNT10"].Value))).ToString("N0");
                        totalRow.cnt11 = (int.Parse(_arrMonthCallstts[0].cnt11.Replace(",", "")) + int.Parse(System.Convert.ToString(Mod_dbmySQL.myRs[7].Fields["CNT11"].Value))).ToString("N0");
                        totalRow.cnt12 = (int.Parse(_arrMonthCallstts[0].cnt12.Replace(",", "")) + int.Parse(System.Convert.ToString(Mod_dbmySQL.myRs[7].Fields["CNT12"].Value))).ToString("N0");
                        totalRow.cnt13 = (int.Parse(_arrMonthCallstts[0].cnt13.Replace(",", "")) + int.Parse(System.Convert.ToString(Mod_dbmySQL.myRs[7].Fields["CNT13"].Value))).ToString("N0");
                        totalRow.cnt14 = (int.Parse(_arrMonthCallstts[0].cnt14.Replace(",", "")) + int.Parse(System.Convert.ToString(Mod_dbmySQL.myRs[7].Fields["CNT14"].Value))).ToString("N0");
                        totalRow.cnt15 = (int.Parse(_arrMonthCallstts[0].cnt15.Replace(",", "")) + int.Parse(System.Convert.ToString(Mod_dbmySQL.myRs[7].Fields["CNT15"].Value))).ToString("N0");
                        // "all" on the total row is recomputed from its six updated columns rather
                        // than added incrementally.
                        var total = int.Parse(_arrMonthCallstts[0].cnt10.Replace(",", "")) + int.Parse(_arrMonthCallstts[0].cnt11.Replace(",", "")) + int.Parse(_arrMonthCallstts[0].cnt12.Replace(",", "")) + int.Parse(_arrMonthCallstts[0].cnt13.Replace(",", "")) + int.Parse(_arrMonthCallstts[0].cnt14.Replace(",", "")) + int.Parse(_arrMonthCallstts[0].cnt15.Replace(",", ""));
                        _arrMonthCallstts[0].all = total.ToString("N0");
                        // The total row has already taken this record, so index 0 is skipped to
                        // avoid adding it twice, and unmatched records (-1) go only into the
                        // total.
                        if ( rowIndex > 0 ) {
                            var targetRow = _arrMonthCallstts[rowIndex];
                            targetRow.cnt10 = (int.Parse(_arrMonthCallstts[rowIndex].cnt10.Replace(",", "")) + int.Parse(System.Convert.ToString(Mod_dbmySQL.myRs[7].Fields["CNT10"].Value))).ToString("N0");
                            targetRow.cnt11 = (int.Parse(_arrMonthCallstts[rowIndex].cnt11.Replace(",", "")) + int.Parse(System.Convert.ToString(Mod_dbmySQL.myRs[7].Fields["CNT11"].Value))).ToString("N0");
                            targetRow.cnt12 = (int.Parse(_arrMonthCallstts[rowIndex].cnt12.Replace(",", "")) + int.Parse(System.Convert.ToString(Mod_dbmySQL.myRs[7].Fields["CNT12"].Value))).ToString("N0");
                            targetRow.cnt13 = (int.Parse(_arrMonthCallstts[rowIndex].cnt13.Replace(",", "")) + int.Parse(System.Convert.ToString(Mod_dbmySQL.myRs[7].Fields["CNT13"].Value))).ToString("N0");
                            targetRow.cnt14 = (int.Parse(_arrMonthCallstts[rowIndex].cnt14.Replace(",", "")) + int.Parse(System.Convert.ToString(Mod_dbmySQL.myRs[7].Fields["CNT14"].Value))).ToString("N0");
                            targetRow.cnt15 = (int.Parse(_arrMonthCallstts[rowIndex].cnt15.Replace(",", "")) + int.Parse(System.Convert.ToString(Mod_dbmySQL.myRs[7].Fields["CNT15"].Value))).ToString("N0");
                            var rowTotal = int.Parse(_arrMonthCallstts[rowIndex].cnt10.Replace(",", "")) + int.Parse(_arrMonthCallstts[rowIndex].cnt11.Replace(",", "")) + int.Parse(_arrMonthCallstts[rowIndex].cnt12.Replace(",", "")) + int.Parse(_arrMonthCallstts[rowIndex].cnt13.Replace(",", "")) + int.Parse(_arrMonthCallstts[rowIndex].cnt14.Replace(",", "")) + int.Parse(_arrMonthCallstts[rowIndex].cnt15.Replace(",", ""));
                            _arrMonthCallstts[rowIndex].all = rowTotal.ToString("N0");
                        };
                        // Without MoveNext every iteration would read the same record.
                        Mod_dbmySQL.myRs[7].MoveNext();
                    };
                };
                // arraySecondCD and arraySecondNM are read as parallel arrays: the code becomes
                // the lookup key and the name becomes the displayed label.
                for ( var g = 0 ; g < arraySecondCD.Length ; g++ ) {
                    if ( selectGroup != "'all'" ) {
                        // Removes the quotes from the selection, so "'3','5'" becomes the codes 3
                        // and 5, which are compared with each group code. The inner loop breaks
                        // after the first match so a group is added only once.
                        var groups = selectGroup.Replace("'", "").Split(',');
                        for ( var j = 0 ; j < groups.Length ; j++ ) {
                            if ( arraySecondCD[g] == groups[j] ) {
                                _arrMonthCallstts1.Add(new MOD_Define.arrMonthCallstts{mon = arraySecondNM[g], all = "0", cnt10 = "0", cnt11 = "0", cnt12 = "0", cnt13 = "0", cnt14 = "0", cnt15 = "0", key = arraySecondCD[g]});
                                break;
                            };
                        };
                    }
                    else {
                        _arrMonthCallstts1.Add(new MOD_Define.arrMonthCallstts{mon = arraySecondNM[g], all = "0", cnt10 = "0", cnt11 = "0", cnt12 = "0", cnt13 = "0", cnt14 = "0", cnt15 = "0", key = arraySecondCD[g]});
                    };
                };
                // The group total row is inserted at index 0 after the group rows, with key "합계"
                // so that it is not matched by a group id.
                _arrMonthCallstts1.Insert(0, new MOD_Define.arrMonthCallstts{mon = "합계", all = "0", cnt10 = "0", cnt11 = "0", cnt12 = "0", cnt13 = "0", cnt14 = "0", cnt15 = "0", key = "합계"});
                // The group query uses recordset slot 8 and is positioned at its first record
                // before being walked.
                if ( Mod_dbmySQL.myRs_Open(8, groupQuery) == 1 ) {
                    Mod_dbmySQL.myRs[8].MoveFirst();
                    for ( var row = 0 ; row <= (Mod_dbmySQL.myRs[8].RecordCount - 1) ; row++ ) {
                        string searchStr = System.Convert.ToString(Mod_dbmySQL.myRs[8].Fields["DT"].Value);
                        // Group rows are matched on key, the group id returned as DT, not on the
                        // displayed name.
                        var rowIndex = _arrMonthCallstts1.FindIndex(item => item.key == searchStr);
                        var totalRow = _arrMonthCallstts1[0];
                        totalRow.cnt10 = (int.Parse(_arrMonthCallstts1[0].cnt10.Replace(",", "")) + int.Parse(System.Convert.ToString(Mod_dbmySQL.myRs[8].Fields["CNT10"].Value))).ToString("N0");
                        totalRow.cnt11 = (int.Parse(_arrMonthCallstts1[0].cnt11.Replace(",", "")) + int.Parse(System.Convert.ToString(Mod_dbmySQL.myRs[8].Fields["CNT11"].Value))).ToString("N0");
                        totalRow.cnt12 = (int.Parse(_arrMonthCallstts1[0].cnt12.Replace(",", "")) + int.Parse(System.Convert.ToString(Mod_dbmySQL.myRs[8].Fields["CNT12"].Value))).ToString("N0");
                        totalRow.cnt13 = (int.Parse(_arrMonthCallstts1[0].cnt13.Replace(",", "")) + int.Parse(System.Convert.ToString(Mod_dbmySQL.myRs[8].Fields["CNT13"].Value))).ToString("N0");
                        totalRow.cnt14 = (int.Parse(_arrMonthCallstts1[0].cnt14.Replace(",", "")) + int.Parse(System.Convert.ToString(Mod_dbmySQL.myRs[8].Fields["CNT14"].Value))).ToString("N0");
                        totalRow.cnt15 = (int.Parse(_arrMonthCallstts1[0].cnt15.Replace(",", "")) + int.Parse(System.Convert.ToString(Mod_dbmySQL.myRs[8].Fields["CNT15"].Value))).ToString("N0");
                        var total = int.Parse(_arrMonthCallstts1[0].cnt10.Replace(",", "")) + int.Parse(_arrMonthCallstts1[0].cnt11.Replace(",", "")) + int.Parse(_arrMonthCallstts1[0].cnt12.Replace(",", "")) + int.Parse(_arrMonthCallstts1[0].cnt13.Replace(",", "")) + int.Parse(_arrMonthCallstts1[0].cnt14.Replace(",", "")) + int.Parse(_arrMonthCallstts1[0].cnt15.Replace(",", ""));
                        _arrMonthCallstts1[0].all = total.ToString("N0");
                        // As with the time list, index 0 is skipped so the total row is not
                        // counted twice, and ids with no prepared row add only to the total.
                        if ( rowIndex > 0 ) {
                            var targetRow = _arrMonthCallstts1[rowIndex];
                            targetRow.cnt10 = (int.Parse(_arrMonthCallstts1[rowIndex].cnt10.Replace(",", "")) + int.Parse(System.Convert.ToString(Mod_dbmySQL.myRs[8].Fields["CNT10"].Value))).ToString("N0");
                            targetRow.cnt11 = (int.Parse(_arrMonthCallstts1[rowIndex].cnt11.Replace(",", "")) + int.Parse(System.Convert.ToString(Mod_dbmySQL.myRs[8].Fields["CNT11"].Value))).ToString("N0");
                            targetRow.cnt12 = (int.Parse(_arrMonthCallstts1[rowIndex].cnt12.Replace(",", "")) + int.Parse(System.Convert.ToString(Mod_dbmySQL.myRs[8].Fields["CNT12"].Value))).ToString("N0");
                            targetRow.cnt13 = (int.Parse(_arrMonthCallstts1[rowIndex].cnt13.Replace(",", "")) + int.Parse(System.Convert.ToString(Mod_dbmySQL.myRs[8].Fields["CNT13"].Value))).ToString("N0");
                            targetRow.cnt14 = (int.Parse(_arrMonthCallstts1[rowIndex].cnt14.Replace(",", "")) + int.Parse(System.Convert.ToString(Mod_dbmySQL.myRs[8].Fields["CNT14"].Value))).ToString("N0");
                            targetRow.cnt15 = (int.Parse(_arrMonthCallstts1[rowIndex].cnt15.Replace(",", "")) + int.Parse(System.Convert.ToString(Mod_dbmySQL.myRs[8].Fields["CNT15"].Value))).ToString("N0");
                            var rowTotal = int.Parse(_arrMonthCallstts1[rowIndex].cnt10.Replace(",", "")) + int.Parse(_arrMonthCallstts1[rowIndex].cnt11.Replace(",", "")) + int.Parse(_arrMonthCallstts1[rowIndex].cnt12.Replace(",", "")) + int.Parse(_arrMonthCallstts1[rowIndex].cnt13.Replace(",", "")) + int.Parse(_arrMonthCallstts1[rowIndex].cnt14.Replace(",", "")) + int.Parse(_arrMonthCallstts1[rowIndex].cnt15.Replace(",", ""));
                            _arrMonthCallstts1[rowIndex].all = rowTotal.ToString("N0");
                        };
                        Mod_dbmySQL.myRs[8].MoveNext();
                    };
                };
                // Anything thrown above propagates through the await into the catch block.
                return true;
            }
            ) ) {
                // After the await the code runs on the UI thread again, so binding to the grids is
                // done here. Refresh is called because the lists were filled in place before being
                // bound.
                DataGrid1.ItemsSource = _arrMonthCallstts1;
                DataGrid1.Items.Refresh();
                DataGrid2.ItemsSource = _arrMonthCallstts;
                DataGrid2.Items.Refresh();
                // LoadData runs only after both grids have been rebound to the new lists.
                LoadData();
            };
            // Clears the busy flag on the normal path; the catch block clears it on failure, so a
            // later call can run either way.
            _isQueryRunning = false;
        }
        catch ( System.Exception ex ) {
            // The error is shown to the user and also passed to the SQL log with this control's
            // name as a prefix.
            _isQueryRunning = false;
            MessageBox.Show("조회 중 오류가 발생했습니다: " + ex.Message, MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
            Mod_etc.SQL_log("ctrlAreaStts Query Exception :" + ex.Message);
        };
    }
}
}
