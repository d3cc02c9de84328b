/*
 * Builds a month-by-month table of TB_CUST_INSERT row counts for the date range picked in dpt1_1
 * and dpt1_2, split by the CAMPKIND code reached through TB_DEPT_INFO, and shows it in DataGrid2.
 * A 13-row list is first filled with zero counters held as strings, with a total row at index 0.
 * Grouped query results are then read from recordset slot 15. Each count is added to its month row
 * and to the total row, both in kind0 and in the kind column chosen by the code. Exceptions are
 * logged, not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using LiveCharts;
using LiveCharts.Wpf;

namespace AWCS
{
    public partial class ctrlHome : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// secondgid is pasted into the SQL as the body of an IN list, and the exact text 'all',
        /// quotes included, turns the department filter off.
        /// </summary>
        private void SelectMonthCustInsert(string secondgid)
        {
            try
            {
                string strSQL;
                // SelectedDate.Value throws when a picker has no date; the catch below logs that,
                // and the grid then stays unbound.
                string frDate = dpt1_1.SelectedDate.Value.ToString("yyyyMMdd");
                string toDate = dpt1_2.SelectedDate.Value.ToString("yyyyMMdd");

                // A new list is built on each call, so rows from an earlier search never carry
                // over.
                _arrCustMonthinsert = new List<MOD_Define.arrCustMonthInsert>();

                // The grid is unbound before the rebuild and bound again only at the end.
                DataGrid2.ItemsSource = null;

                //초기화
                for (int i = 0; i < 13; i++)
                {
                    string strMonth;

                    // Index 0 is the total row, and index i is month i, so i = 3 gives "03월". The
                    // D2 padding lets these labels match the two-digit month the query returns.
                    if (i == 0)
                    {
                        strMonth = "합계";
                    }
                    else
                    {
                        strMonth = i.ToString("D2") + "월";
                    }

                    MOD_Define.arrCustMonthInsert itemAdd = new MOD_Define.arrCustMonthInsert()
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

                    _arrCustMonthinsert.Add(itemAdd);
                }

                //장비별
                strSQL = " SELECT SUBSTRING(INSERTDATE,5,2) AS DT, IFNULL(COUNT(*),0) AS CNT, C.`NAME` AS NM, C.`CODE` AS CD ";
                strSQL += " FROM TB_CUST_INSERT  A JOIN TB_DEPT_INFO B ON (A.SECOND_GID = B.SECONDGID AND A.DEPT_GID = B.DEPTGID ) ";
                strSQL += " JOIN TB_CODEMAST C ON (B.CAMPKIND = C.`CODE` AND C.GUBUN='CAMPKIND') ";
                // The first eight characters of INSERTDATE are compared as yyyyMMdd text, so
                // string order follows date order.
                strSQL += " WHERE SUBSTRING(INSERTDATE, 1, 8) BETWEEN '" + frDate + "' AND '" + toDate + "'";

                if (secondgid != "'all'")
                {
                    strSQL+= " AND A.SECOND_GID IN (" + secondgid + ")";
                }

                // Grouping is by month only, not year, so a range from 20230115 to 20240220 puts
                // both Januaries into the single "01월" row.
                strSQL+= " GROUP BY SUBSTRING(INSERTDATE,5,2), C.`NAME`, C.`CODE`";

                // If the open does not return 1, the loop is skipped and the all-zero table is
                // still bound.
                if (Mod_dbmySQL.myRs_Open(15, strSQL) == 1)
                {
                    for (int i = 0; i < Mod_dbmySQL.myRs[15].RecordCount; i++)
                    {
                        // Adding "월" to the two-digit DT value rebuilds the label given to the row
                        // during setup.
                        string searchStr = Convert.ToString(Mod_dbmySQL.myRs[15].Fields["DT"].Value) + "월";
                        int searchIndex = _arrCustMonthinsert.FindIndex(item => item.mon== searchStr);

                        // A DT value that matches no label is skipped, and its count shows in no
                        // row.
                        if (searchIndex >= 0)
                        {
                            // Counters are stored as N0-formatted text, so commas are stripped
                            // before parsing. For example, "1,200" plus a CNT of 35 is stored as
                            // "1,235".
                            _arrCustMonthinsert[searchIndex].kind0 = (int.Parse(_arrCustMonthinsert[searchIndex].kind0.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[15].Fields["CNT"].Value))).ToString("N0");
                            // The total row gathers every counted record, whatever its month.
                            _arrCustMonthinsert[0].kind0 = (int.Parse(_arrCustMonthinsert[0].kind0.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[15].Fields["CNT"].Value))).ToString("N0");

                            // A code other than "1" to "6" is counted only in kind0.
                            switch (Convert.ToString(Mod_dbmySQL.myRs[15].Fields["CD"].Value))
                            {
                                case "1":
                                    _arrCustMonthinsert[0].kind1 = (int.Parse(_arrCustMonthinsert[0].kind1.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[15].Fields["CNT"].Value))).ToString("N0");
                                    _arrCustMonthinsert[searchIndex].kind1 = (int.Parse(_arrCustMonthinsert[searchIndex].kind1.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[15].Fields["CNT"].Value))).ToString("N0");

                                    break;
                                case "2":
                                    _arrCustMonthinsert[0].kind2 = (int.Parse(_arrCustMonthinsert[0].kind2.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[15].Fields["CNT"].Value))).ToString("N0");
                                    _arrCustMonthinsert[searchIndex].kind2 = (int.Parse(_arrCustMonthinsert[searchIndex].kind2.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[15].Fields["CNT"].Value))).ToString("N0");

                                    break;
                                case "3":
                                    _arrCustMonthinsert[0].kind3 = (int.Parse(_arrCustMonthinsert[0].kind3.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[15].Fields["CNT"].Value))).ToString("N0");
                                    _arrCustMonthinsert[searchIndex].kind3 = (int.Parse(_arrCustMonthinsert[searchIndex].kind3.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[15].Fields["CNT"].Value))).ToString("N0");

                                    break;
                                case "4":
                                    _arrCustMonthinsert[0].kind4 = (int.Parse(_arrCustMonthinsert[0].kind4.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[15].Fields["CNT"].Value))).ToString("N0");
                                    _arrCustMonthinsert[searchIndex].kind4 = (int.Parse(_arrCustMonthinsert[searchIndex].kind4.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[15].Fields["CNT"].Value))).ToString("N0");

                                    break;
                                case "5":
                                    _arrCustMonthinsert[0].kind5 = (int.Parse(_arrCustMonthinsert[0].kind5.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[15].Fields["CNT"].Value))).ToString("N0");
                                    _arrCustMonthinsert[searchIndex].kind5 = (int.Parse(_arrCustMonthinsert[searchIndex].kind5.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[15].Fields["CNT"].Value))).ToString("N0");

                                    break;
                                case "6":
                                    _arrCustMonthinsert[0].kind6 = (int.Parse(_arrCustMonthinsert[0].kind6.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[15].Fields["CNT"].Value))).ToString("N0");
                                    _arrCustMonthinsert[searchIndex].kind6 = (int.Parse(_arrCustMonthinsert[searchIndex].kind6.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[15].Fields["CNT"].Value))).ToString("N0");

                                    break;
                            }
                        }
                        // Advancing the cursor is needed, or every pass would read the same record
                        // again.
                        Mod_dbmySQL.myRs[15].MoveNext();
                    }
                }

                DataGrid2.ItemsSource = _arrCustMonthinsert;
                // Refresh makes the grid re-read the items after the new list is bound.
                DataGrid2.Items.Refresh();
            }
            catch (Exception ex)
            {
                // Only the message is logged, and the grid keeps whatever state it had when the
                // exception was thrown.
                Mod_etc.SQL_log("ctrlHome SelectMonthCustInsert Exception :" + ex.Message);
            }
        }
    }
}
