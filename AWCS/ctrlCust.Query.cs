/*
 * Searches customer records and shows them in DataGrid1. Query builds one SQL SELECT that joins
 * customer rows to their group, department and campaign-kind code tables, limited to an
 * update-date range from the two date pickers and to the filters set in the combo boxes and text
 * boxes. It runs the statement on a worker task through Mod_dbmySQL slot 0 and turns each row into
 * a MOD_Define.CustInfo with display-ready text. It collects the results in _arrCustList and binds
 * that list to the grid. Label updates from the worker go through the dispatcher, and any
 * exception, from parsing or from the database, ends the query and is logged.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace AWCS
{
    public partial class ctrlCust : UserControl
    {



        #region 고객관리
        public async Task Query()
        {

            try
            {

                // Blocks the calling thread for 300 ms before the query is built.
                Thread.Sleep(300);

                string sSql = "";
                // SelectedDate.Value throws when a picker has no date, which skips the whole
                // search and lands in the catch. Both bounds are eight-digit year-month-day
                // strings, so they compare as text against the first eight characters of
                // UPDATEDATE, and both ends are inclusive.
                string SdateR = dpt1_1.SelectedDate.Value.ToString("yyyyMMdd");
                string EdateR = dpt1_2.SelectedDate.Value.ToString("yyyyMMdd");

                // Clears the select-all box, because the grid is about to get a new list whose
                // rows all start unselected.
                chkAll.IsChecked = false;

                sSql = " SELECT A.RESULT, ";
                sSql += " D.SECOND_NAME, A.PRIMARY_GID, A.SECOND_GID, A.DEPT_GID, C.CAMPKIND, E.NAME AS KINDNM, C.DEPTNAME, A.CUST_NAME, A.CUST_ETC, A.CUST_KEY, ";
                sSql += " A.TELNO, A.STARTDATE, A.STARTTIME, A.ENDDATE, A.ENDTIME, A.TIME_CNT, A.OBDAYS, A.CUST_COUNT, A.MENT_NO, A.TRY_CNT, IFNULL(A.MAKE_CNT,0) AS MAKE_CNT,";
                sSql += " A.INSERTDATE, IFNULL(A.CUST_LEVEL,1) AS CUST_LEVEL, A.STOPDATE, A.MAKE_CNT, A.INSERTNAME, A.MEMO, A.UPDATEDATE ";
                sSql += " FROM TB_CUST_INFO A LEFT JOIN TB_OB_QUEUE B ON ( A.CUST_KEY = B.CUST_KEY) ";
                sSql += " JOIN TB_DEPT_INFO C ON (A.DEPT_GID = C.DEPTGID AND A.SECOND_GID = C.SECONDGID) ";
                sSql += " JOIN TB_CUST_GROUP D ON (A.SECOND_GID = D.SECOND_GID) ";
                sSql += " JOIN TB_CODEMAST E ON (C.CAMPKIND = E.CODE AND E.GUBUN ='CAMPKIND') ";
                sSql += " WHERE SUBSTRING(UPDATEDATE,1,8) BETWEEN '" + SdateR + "' AND '" + EdateR + "'";

                // Search flag "3" limits results to the login user's second group. If the group
                // combo also has a selection, both SECOND_GID conditions must hold, so a different
                // group returns nothing.
                if (MOD_Define.gs_SearchFlag == "3")
                {
                    sSql += " AND A.SECOND_GID = '" + MOD_Define.gs_GroupLoginCD2 + "'";
                }

                // Index 0 adds no condition. Any other index reads the lookup list at the same
                // position, so _arrGroupList, _arrCampKindList and _arrDeptKindList must stay in
                // the same order as their combo items.
                if (cboGroup.SelectedIndex != 0)
                {
                    sSql += " AND  A.SECOND_GID = '" + _arrGroupList[cboGroup.SelectedIndex].secondgid + "'";
                }

                if (cboCampKind1.SelectedIndex != 0)
                {
                    sSql += " AND C.CAMPKIND= '" + _arrCampKindList[cboCampKind1.SelectedIndex].kind1cd + "'";
                    
                }

                if (cboDeptKind2.SelectedIndex != 0)
                {
                    sSql += " AND A.DEPT_GID = '" + _arrDeptKindList[cboDeptKind2.SelectedIndex].deptgid + "'";
                }

                if (txtTelno.Text != "")
                {
                    // Hyphens and line breaks are stripped so a number typed as 010-1234 matches
                    // 0101234. Backslashes and single quotes are doubled so they stay inside the
                    // quoted LIKE text.
                    sSql += " AND A.TELNO LIKE '%" + txtTelno.Text.Replace("-", "").Replace("\r\n", "").Replace("\\", "\\\\").Replace("'", "''") + "%'";
                }

                if (txtCustNM.Text != "")
                {
                    sSql += " AND A.CUST_NAME LIKE '%" + txtCustNM.Text.Replace("\\", "\\\\").Replace("'", "''") + "%'";
                }

                // Each state index maps to a fixed set of RESULT codes; for example, index 2
                // matches codes 2 and 10 to 13. Index 0 or any index above 8 adds no state filter.
                if (cboState.SelectedIndex == 1)
                {
                    sSql += " AND A.RESULT  IN ('0', '1') "; 
                }
                else if (cboState.SelectedIndex == 2)
                {
                    sSql += " AND A.RESULT IN ('2','10', '11', '12', '13')";
                }
                else if (cboState.SelectedIndex == 3)
                {
                    sSql += " AND A.RESULT IN ('3', '4') ";
                }
                else if (cboState.SelectedIndex == 4)
                {
                    sSql += " AND A.RESULT IN ('6') ";
                }
                else if (cboState.SelectedIndex == 5)
                {
                    sSql += " AND A.RESULT IN ('14')  ";
                }
				else if (cboState.SelectedIndex == 6)
                {
                    sSql += " AND A.RESULT IN ('15') ";
                }
                else if (cboState.SelectedIndex == 7)
                {
                    sSql += " AND A.RESULT IN ('20') ";
                }
                else if (cboState.SelectedIndex == 8)
                {
                    sSql += " AND A.RESULT IN ('21') ";
                }

                if (cboMissYN.SelectedIndex != 0)
                {
                    // Compares against the combo's displayed text, not its index, so the item text
                    // must equal the stored MISSINGYN value.
                    sSql += " AND A.MISSINGYN = '" + cboMissYN.Text + "'";
                }

                sSql += " ORDER BY UPDATEDATE DESC ";


                // The database call and row conversion run off the UI thread. The returned bool
                // decides, back on the UI thread after the await, whether the grid gets the new
                // list or is cleared.
                if (await Task.Run(() =>
                {
                    // A return of 1 means recordset 0 was opened; any other value is treated as no
                    // result.
                    if (Mod_dbmySQL.myRs_Open(0, sSql) == 1)
                    {
                        // Creates a fresh list for each query, so rows from an earlier search
                        // never mix into this one.
                        _arrCustList = new List<MOD_Define.CustInfo>();

                        Application.Current.Dispatcher.Invoke(() =>
                        {
                        // Controls belong to the UI thread, so the count label is set through the
                        // dispatcher from inside the worker.
                        txtallcnt.Text = "총 조회 건수 : " + Mod_dbmySQL.myRs[0].RecordCount.ToString() + "건";
                        });


                        // Walks the recordset by count and advances with MoveNext at the end of
                        // each pass; without that call every pass would reread the first row.
                        for (int i = 0; i < Mod_dbmySQL.myRs[0].RecordCount; i++)
                        {

                            string start_time = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["STARTTIME"].Value);
                            string end_time = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["ENDTIME"].Value);
                            string timegap = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["TIME_CNT"].Value);
                            string obdays = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["OBDAYS"].Value);
                            string custcount = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["CUST_COUNT"].Value);
                            string insertdate = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["INSERTDATE"].Value);
                            string updatedate = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["UPDATEDATE"].Value);
                            string memo =Convert.ToString(Mod_dbmySQL.myRs[0].Fields["MEMO"].Value);
                            string trycnt = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["TRY_CNT"].Value);
                            string stopdate = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["STOPDATE"].Value);
                            string resultcd = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["RESULT"].Value);

                            // int.Parse throws on an empty or non-numeric TIME_CNT. A gap of 0 or
                            // 1 shows the fixed "continuous" label, and larger values are
                            // formatted by Mod_etc.time_return.
                            if (int.Parse(timegap) <= 1)
                            {
                                timegap = "연속";
                            }
                            else
                            {
                                timegap = Mod_etc.time_return(long.Parse(timegap));
                            }
                            // A stored 0 means unlimited for both OBDAYS and CUST_COUNT; other
                            // values get a day or count suffix.
                            if (obdays == "0")
                            {
                                obdays = "무제한";
                            }
                            else
                            {
                                obdays = obdays + "일";
                            }

                            if (custcount == "0")
                            {
                                custcount = "무제한";
                            }
                            else
                            {
                                custcount = custcount + "회";
                            }

                            // Takes six characters from offset 2 and inserts the later slash
                            // first, so the earlier index stays valid; for example "12345678"
                            // becomes "345678", then "3456/78", then "34/56/78". INSERTDATE is
                            // assumed to have at least eight characters, while empty update and
                            // stop dates stay empty.
                            insertdate =insertdate.Substring(2, 6).Insert(4, "/").Insert(2, "/");
                            updatedate = updatedate == "" ? "" : updatedate.Substring(2, 6).Insert(4, "/").Insert(2, "/");
                            // A TRY_CNT of 0 shows the unlimited label, as with days and counts
                            // above.
                            trycnt = trycnt == "0" ? "무제한" : trycnt + "회";
                            stopdate = stopdate == "" ? "" : stopdate.Substring(2, 6).Insert(4, "/").Insert(2, "/");


                            // Replaces the RESULT code with the first matching state name. If no
                            // entry matches, the raw code stays in resultnm.
                            for (int kk = 0; kk < _arrStateList.Count; kk++)
                            {
                                if (resultcd == _arrStateList[kk].cd)
                                {
                                    resultcd = _arrStateList[kk].nm;
                                    break;
                                }
                            }

                            // Row numbers start at 1. result keeps the raw code for logic, and
                            // resultnm keeps the display name. Times need at least six digits:
                            // "123456" gives stime "12:34" and stimeR "12:34:56", and anything
                            // shorter throws. Backslashes in the memo become forward slashes, and
                            // every row starts unselected.
                            MOD_Define.CustInfo custinfo = new MOD_Define.CustInfo
                            {

                                orderby = i + 1,
                                result = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["RESULT"].Value),
                                primarycd = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["PRIMARY_GID"].Value),
                                secondnm = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["SECOND_NAME"].Value),
                                secondcd = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["SECOND_GID"].Value),
                                deptcd = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["DEPT_GID"].Value),
                                deptnm = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["DEPTNAME"].Value),
                                campkindnm = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["KINDNM"].Value),
                                custnm = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["CUST_NAME"].Value),
                                etc = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["CUST_ETC"].Value),
                                telno = Mod_etc.TelNo_Ins(Convert.ToString(Mod_dbmySQL.myRs[0].Fields["TELNO"].Value)),
                                sdate = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["STARTDATE"].Value),
                                stime = start_time.Substring(0, 4).Insert(2, ":"),
                                stimeR = start_time.Substring(0, 6).Insert(4, ":").Insert(2, ":"),
                                edate = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["ENDDATE"].Value),
                                etime = end_time.Substring(0, 4).Insert(2, ":"),
                                etimeR = end_time.Substring(0, 6).Insert(4, ":").Insert(2, ":"),
                                timegap = timegap,
                                obdays = obdays,
                                custcount = custcount,
                                ment = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["MENT_NO"].Value),
                                insertdt = insertdate,
                                updatedt = updatedate,
                                custlevel = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["CUST_LEVEL"].Value),
                                trycnt = trycnt,
                                insertnm = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["INSERTNAME"].Value),
                                memo = memo.Replace("\\", "/"),
                                campnm = "all",
                                makecnt = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["MAKE_CNT"].Value),
                                IsSelected = false,
                                custkey = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["CUST_KEY"].Value),
                                resultnm = resultcd,
                                campkindcd = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["CAMPKIND"].Value),
                                stopdate = stopdate,

                            };
                            _arrCustList.Add(custinfo);
                       
                            Mod_dbmySQL.myRs[0].MoveNext();
                        }
                      // Returns true after all rows are converted, even when there are zero rows,
                      // so an empty list is still bound.
                      return true;
                    }
                    else
                    {
                        // On a failed open the count shows zero and the grid is cleared after the
                        // await.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            txtallcnt.Text = "총 조회 건수 : 0건";
                        });
                        return false;


                
                    }
                }
                    ))
                {
                  
                    // Runs on the UI thread after the await. Binds the new list, scrolls to the
                    // first row and refreshes so the rows redraw.
                    DataGrid1.ItemsSource = _arrCustList;
                    Mod_etc.ScrollToTop(DataGrid1);
                    DataGrid1.Items.Refresh();
                }
                else
                {
                    DataGrid1.ItemsSource = null;
                    DataGrid1.Items.Refresh();
                }

            }
            catch (Exception ex)
            {
                // Any failure, including a missing date, bad number text or a short time string,
                // is only logged. The grid keeps whatever it showed before.
                Mod_etc.SQL_log("ctrlCust Query Exception :" + ex.Message);
            }
        }
        #endregion






    }
}
