/*
 * Builds a month-by-month summary of call results for the home screen from monthly traffic tables.
 * Query1 reads the two date pickers, checks which monthly tables exist, joins their per-month sums
 * of six result codes into one grouped query and runs it on a background task. It fills a 13-row
 * list, a total row followed by months 01 to 12, and binds that list to DataGrid6. Calls are
 * serialized because the list field and recordset slot 11 are shared, and any exception is logged
 * instead of thrown.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;

using System.Net.Http;
using System.Net.Http.Headers;


namespace AWCS
{
    /// <summary>
    /// ctrlHome.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ctrlHome : System.Windows.Controls.UserControl
    {
        // Query1 runs one call at a time: a second call waits here until the first is done, so two
        // calls never share _arrMonthCallstts or recordset slot 11.
        private readonly SemaphoreSlim _query1Gate = new SemaphoreSlim(1, 1);

        /// <summary>
        /// secondgid is pasted as text into an IN (...) list; only the exact string 'all', single
        /// quotes included, skips that filter.
        /// </summary>
        private async Task Query1(string secondgid)
        {
            string rSql;

            // The wait sits before the try so the finally block only releases a slot this call
            // actually took.
            await _query1Gate.WaitAsync();
            try
            {
                string unionSql;
                string showSql;
                string trafTable;

                string chkdt1, chkdt2;
                DateTime dt2, dt1;

                // If a picker has no date, Value throws, and the catch below logs it; the same
                // yyyyMMdd text is then compared as a string with SCALLDATE in BETWEEN.
                chkdt1 = dpt1_1.SelectedDate.Value.ToString("yyyyMMdd");
                chkdt2 = dpt1_2.SelectedDate.Value.ToString("yyyyMMdd");

                // A fresh list replaces the previous one on every call, so results never
                // accumulate across queries.
                _arrMonthCallstts = new List<MOD_Define.arrMonthCallstts>();

                dt2 = dpt1_2.SelectedDate.Value;
                dt1 = dpt1_1.SelectedDate.Value;
                // Only years and months count, days are ignored: a range from November to February
                // of the next year gives 12 + 2 - 11 = 3, so the loop runs four times. An end
                // before the start gives a negative value and no tables are added.
                int iCntMonth = ((dt2.Year - dt1.Year) * 12) + dt2.Month - dt1.Month;

                unionSql = "";
                // The outer query regroups by DT because a range longer than twelve months yields
                // the same month number from two tables, and those rows merge into one.
                rSql = " SELECT DT, SUM(CNT10) AS CNT10, SUM(CNT11) AS CNT11, SUM(CNT12) AS CNT12, SUM(CNT13) AS CNT13, SUM(CNT14) AS CNT14, SUM(CNT15) AS CNT15 FROM ( ";
                for (int i = 0; i <= iCntMonth; i++)
                {
                    trafTable = "TB_CALL_TRAF_HR_" + dt1.AddMonths(i).ToString("yyyyMM") ;

                    // Each month table is probed first in recordset slot 19, and only when
                    // myRs_Open returns 1 is it added, so months without a table are skipped.
                    showSql = "show tables where tables_in_" + MOD_Define.gs_myDBName + "= '" + trafTable + "'";
                    if (Mod_dbmySQL.myRs_Open(19, showSql) == 1)
                    {
                        // UNION ALL is placed between pieces, never before the first one.
                        if (unionSql != "")
                        {
                            unionSql = unionSql + " UNION ALL ";
                        }

                        // With SCALLDATE in the same yyyyMMdd form as chkdt1, characters 5 and 6
                        // are the month, so a value ending in 0215 gives DT 02.
                        unionSql = unionSql + " SELECT  SUBSTRING(SCALLDATE, 5,2) AS DT, ";
                        // Each CASE column adds IMAKECNT only for rows with one result code,
                        // giving six counts per month from a single scan.
                        unionSql = unionSql + " SUM(CASE WHEN SRESULT = '10' THEN IMAKECNT ELSE 0 END) AS CNT10, ";
                        unionSql = unionSql + " SUM(CASE WHEN SRESULT = '11' THEN IMAKECNT ELSE 0 END) AS CNT11, ";
                        unionSql = unionSql + " SUM(CASE WHEN SRESULT = '12' THEN IMAKECNT ELSE 0 END) AS CNT12, ";
                        unionSql = unionSql + " SUM(CASE WHEN SRESULT = '13' THEN IMAKECNT ELSE 0 END) AS CNT13, ";
                        unionSql = unionSql + " SUM(CASE WHEN SRESULT = '14' THEN IMAKECNT ELSE 0 END) AS CNT14, ";
                        unionSql = unionSql + " SUM(CASE WHEN SRESULT = '15' THEN IMAKECNT ELSE 0 END) AS CNT15  ";
                        unionSql = unionSql + " FROM " + trafTable + " A JOIN TB_CUST_GROUP B ON (A.SSECOND_GID = B.SECOND_GID) ";
                        unionSql = unionSql + " WHERE SCALLDATE BETWEEN '" + chkdt1 + "' AND '" + chkdt2 + "'";

                        if (secondgid != "'all'")
                        {
                            unionSql = unionSql + " AND A.SSECOND_GID IN (" + secondgid + ")";
                        }

                        unionSql = unionSql + " AND SRESULT <> '0'";
                        
                        unionSql = unionSql + " GROUP BY SUBSTRING(SCALLDATE, 5,2) ";
                    }

                }

                rSql = rSql + unionSql;
                rSql = rSql + " ) TT" ;
                rSql = rSql + " GROUP BY DT";
                rSql = rSql + " ORDER BY DT";

                // Data Table 데이터셋 저장하기

                for (int i = 0; i <= 12; i++)
                {
                    // Index 0 is the total row and index i holds month i, labelled with two digits
                    // such as 03 so it matches the DT text returned by the query.
                    string strMonth;
                    if (i == 0)
                    {
                        strMonth = "합계";
                    }
                    else
                    {
                        strMonth = i.ToString("D2") + "월";
                    }

                    // Every counter starts as "0" so the parse-and-add steps below work on the
                    // first record.
                    MOD_Define.arrMonthCallstts row = new MOD_Define.arrMonthCallstts()
                    {
                        mon = strMonth,
                        all = "0",
                        cnt10 = "0",
                        cnt11 = "0",
                        cnt12 = "0",
                        cnt13 = "0",
                        cnt14 = "0",
                        cnt15 = "0"
                    };
                    _arrMonthCallstts.Add(row);

                }

                // The database work runs off the calling thread; the lambda always returns true,
                // so the grid is updated once it finishes, after the await resumes on the calling
                // context.
                if (await Task.Run(() =>
                {
                    if (Mod_dbmySQL.myRs_Open(11, rSql) == 1)
                    {
                        for (int i = 0; i < Mod_dbmySQL.myRs[11].RecordCount; i++)
                        {
                            // DT plus the month suffix rebuilds the row label, so FindIndex
                            // locates that month's row or returns -1.
                            string searchStr = Convert.ToString(Mod_dbmySQL.myRs[11].Fields["DT"].Value) + "월";
                            int iidx = _arrMonthCallstts.FindIndex(item => item.mon == searchStr);

                            // Counts are kept as N0 strings with thousands separators, so each add
                            // strips commas, parses, adds and reformats: "1,234" plus 56 gives
                            // 1290, stored as "1,290".
                            _arrMonthCallstts[0].cnt10 = (int.Parse(_arrMonthCallstts[0].cnt10.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[11].Fields["CNT10"].Value))).ToString("N0");
                            _arrMonthCallstts[0].cnt11 = (int.Parse(_arrMonthCallstts[0].cnt11.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[11].Fields["CNT11"].Value))).ToString("N0");
                            _arrMonthCallstts[0].cnt12 = (int.Parse(_arrMonthCallstts[0].cnt12.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[11].Fields["CNT12"].Value))).ToString("N0");
                            _arrMonthCallstts[0].cnt13 = (int.Parse(_arrMonthCallstts[0].cnt13.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[11].Fields["CNT13"].Value))).ToString("N0");
                            _arrMonthCallstts[0].cnt14 = (int.Parse(_arrMonthCallstts[0].cnt14.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[11].Fields["CNT14"].Value))).ToString("N0");
                            _arrMonthCallstts[0].cnt15 = (int.Parse(_arrMonthCallstts[0].cnt15.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[11].Fields["CNT15"].Value))).ToString("N0");

                            // The total row's all column is recomputed from its six columns after
                            // every record.
                            int sum = (int.Parse(_arrMonthCallstts[0].cnt10.Replace(",", "")) + int.Parse(_arrMonthCallstts[0].cnt11.Replace(",", "")) + int.Parse(_arrMonthCallstts[0].cnt12.Replace(",", "")) + int.Parse(_arrMonthCallstts[0].cnt13.Replace(",", "")) + int.Parse(_arrMonthCallstts[0].cnt14.Replace(",", "")) + int.Parse(_arrMonthCallstts[0].cnt15.Replace(",", "")));
                            _arrMonthCallstts[0].all = sum.ToString("N0");

                            // Greater than zero excludes both the total row at index 0 and a -1
                            // miss, so unmatched months still feed the total but get no row of
                            // their own.
                            if (iidx > 0)
                            {
                                _arrMonthCallstts[iidx].cnt10 = (int.Parse(_arrMonthCallstts[iidx].cnt10.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[11].Fields["CNT10"].Value))).ToString("N0");
                                _arrMonthCallstts[iidx].cnt11 = (int.Parse(_arrMonthCallstts[iidx].cnt11.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[11].Fields["CNT11"].Value))).ToString("N0");
                                _arrMonthCallstts[iidx].cnt12 = (int.Parse(_arrMonthCallstts[iidx].cnt12.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[11].Fields["CNT12"].Value))).ToString("N0");
                                _arrMonthCallstts[iidx].cnt13 = (int.Parse(_arrMonthCallstts[iidx].cnt13.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[11].Fields["CNT13"].Value))).ToString("N0");
                                _arrMonthCallstts[iidx].cnt14 = (int.Parse(_arrMonthCallstts[iidx].cnt14.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[11].Fields["CNT14"].Value))).ToString("N0");
                                _arrMonthCallstts[iidx].cnt15 = (int.Parse(_arrMonthCallstts[iidx].cnt15.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[11].Fields["CNT15"].Value))).ToString("N0");

                                int sum2 = (int.Parse(_arrMonthCallstts[iidx].cnt10.Replace(",", "")) + int.Parse(_arrMonthCallstts[iidx].cnt11.Replace(",", "")) + int.Parse(_arrMonthCallstts[iidx].cnt12.Replace(",", "")) + int.Parse(_arrMonthCallstts[iidx].cnt13.Replace(",", "")) + int.Parse(_arrMonthCallstts[iidx].cnt14.Replace(",", "")) + int.Parse(_arrMonthCallstts[iidx].cnt15.Replace(",", "")));
                                _arrMonthCallstts[iidx].all = sum2.ToString("N0");
                            }
                            
                            // The loop count comes from RecordCount, and MoveNext steps the shared
                            // recordset to the next month.
                            Mod_dbmySQL.myRs[11].MoveNext();
                        }
                    }

                    return true;

                }))
                {
                    // Items.Refresh makes the grid reread the rows, because a List raises no
                    // change notifications when cells are edited.
                    DataGrid6.ItemsSource = _arrMonthCallstts;
                    DataGrid6.Items.Refresh();
                }
            }
            catch (Exception ex)
            {
                // On failure the grid keeps whatever source it had before this call.
                Mod_etc.SQL_log("ctrlHome Query1 Exception :" + ex.Message);
            }
            finally
            {
                // Releasing in finally lets the next waiting call run even after an exception.
                _query1Gate.Release();
            }
        }
    }


}
