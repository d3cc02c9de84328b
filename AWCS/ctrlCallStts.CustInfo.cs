/*
 * Loads one customer record by key into DataGrid3 as display-ready rows. The query joins
 * TB_CUST_INFO with its department, group and two code-name lookups, and runs on shared result-set
 * slot 8 of Mod_dbmySQL. Each record is read through that slot into a MOD_Define.CustInfo row,
 * with its fields reformatted into short display text. The rows are kept in the class field
 * _CustInfo and then bound to the grid.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace AWCS
{
    //1. 통계관리
    public partial class ctrlCallStts : UserControl  //분류별 통계
    {
        private void selectCustInfo(string custkey)
        {
            // The grid is cleared first, so an empty key, a failed query or an exception all leave
            // it empty rather than showing the previous customer.
            DataGrid3.ItemsSource = null;

            // A null or empty key stops here, before any query is built.
            if (string.IsNullOrEmpty(custkey))
                return;

            try
            {
                string strQuery = " SELECT A.RESULT, D.SECOND_NAME, A.PRIMARY_GID, A.SECOND_GID, A.DEPT_GID, C.CAMPKIND, E.NAME AS KINDNM, C.DEPTNAME, A.CUST_NAME, A.CUST_ETC, A.CUST_KEY, ";
                // IFNULL turns a missing MAKE_CNT into 0 and a missing CUST_LEVEL into 1, so those
                // columns never reach the row as empty text.
                strQuery += " A.TELNO, A.STARTDATE, A.STARTTIME, A.ENDDATE, A.ENDTIME, A.TIME_CNT, A.OBDAYS, A.CUST_COUNT, A.MENT_NO, A.TRY_CNT, IFNULL(A.MAKE_CNT,0) AS MAKE_CNT,";
                strQuery += " A.INSERTDATE, IFNULL(A.CUST_LEVEL,1) AS CUST_LEVEL, A.STOPDATE, A.MAKE_CNT, A.INSERTNAME, A.MEMO, A.UPDATEDATE, F.NAME AS RESULTNM ";
                // None of B's columns are selected, so the LEFT JOIN keeps customers with no queue
                // row. Each matching queue row still adds a result row.
                strQuery += " FROM TB_CUST_INFO A LEFT JOIN TB_OB_QUEUE B ON ( A.CUST_KEY = B.CUST_KEY) ";
                // These are inner joins, so a customer whose department, group, CAMPKIND code or
                // STATE code has no match returns no rows at all.
                strQuery += " JOIN TB_DEPT_INFO C ON (A.DEPT_GID = C.DEPTGID AND A.SECOND_GID = C.SECONDGID) ";
                strQuery += " JOIN TB_CUST_GROUP D ON (A.SECOND_GID = D.SECOND_GID) ";
                strQuery += " JOIN TB_CODEMAST E ON (C.CAMPKIND = E.CODE AND E.GUBUN ='CAMPKIND') ";
                strQuery += " JOIN TB_CODEMAST F ON (A.RESULT = F.CODE AND F.GUBUN = 'STATE') ";
                // Backslashes are doubled before quotes are doubled, so the key stays inside the
                // quoted literal.
                strQuery += " WHERE A.CUST_KEY = '" + custkey.Replace("\\", "\\\\").Replace("'", "''") + "' ";


                // Rows are read only when myRs_Open returns 1. Any other result leaves the grid
                // cleared.
                if (Mod_dbmySQL.myRs_Open(8, strQuery) == 1)
                {
                    // A new list replaces the class field _CustInfo on every successful query.
                    _CustInfo = new List<MOD_Define.CustInfo>();

                    // RecordCount sets how many times the loop runs. The MoveNext call at the
                    // bottom advances slot 8 through the records.
                    for (int i = 0; i < Mod_dbmySQL.myRs[8].RecordCount; i++)
                    {
                        string startTime = Convert.ToString(Mod_dbmySQL.myRs[8].Fields["STARTTIME"].Value);
                        string endTime = Convert.ToString(Mod_dbmySQL.myRs[8].Fields["ENDTIME"].Value);
                        string timeGap = Convert.ToString(Mod_dbmySQL.myRs[8].Fields["TIME_CNT"].Value);
                        string obDays = Convert.ToString(Mod_dbmySQL.myRs[8].Fields["OBDAYS"].Value);
                        string custCount = Convert.ToString(Mod_dbmySQL.myRs[8].Fields["CUST_COUNT"].Value);
                        string insertDate = Convert.ToString(Mod_dbmySQL.myRs[8].Fields["INSERTDATE"].Value);
                        string updateDate = Convert.ToString(Mod_dbmySQL.myRs[8].Fields["UPDATEDATE"].Value);
                        string memoText = Convert.ToString(Mod_dbmySQL.myRs[8].Fields["MEMO"].Value);
                        string tryCnt = Convert.ToString(Mod_dbmySQL.myRs[8].Fields["TRY_CNT"].Value);
                        // The values below are reformatted for display. TIME_CNT of 1 or less
                        // becomes 연속, and larger values go through Mod_etc.time_return. OBDAYS,
                        // CUST_COUNT and TRY_CNT of "0" become 무제한, while others get a 일 or 회
                        // suffix, for example "3" becomes "3일". A date string beginning 20210901
                        // becomes 21/09/01 via Substring(2,6) giving "210901", then slashes
                        // inserted at 4 and 2. An empty update or stop date stays empty. A
                        // STARTTIME of "130342" yields stime "13:03" and stimeR "13:03:42".
                        // int.Parse and Substring throw on non-numeric or too-short values, which
                        // sends control to the catch.
                        string stopDate = Convert.ToString(Mod_dbmySQL.myRs[8].Fields["STOPDATE"].Value);

                        //통화시간
                        if (int.Parse(timeGap) <= 1)
                            timeGap = "연속";
                        else
                            timeGap = Mod_etc.time_return(long.Parse(timeGap));

                        //일수
                        if (obDays == "0")
                            obDays = "무제한";
                        else
                            obDays += "일";

                        //회차
                        if (custCount == "0")
                            custCount = "무제한";
                        else
                            custCount += "회";

                        //시간 : 2021/09/01 13:03:42
                        insertDate = insertDate.Substring(2, 6).Insert(4, "/").Insert(2, "/");

                        //시간 : 2021/09/01 13:03:42
                        //널인 경우 널값
                        updateDate = string.IsNullOrEmpty(updateDate) ? "" : updateDate.Substring(2, 6).Insert(4, "/").Insert(2, "/");

                        //시도횟수
                        if (tryCnt == "0")
                            tryCnt = "무제한";
                        else
                            tryCnt += "회";

                        //시간 : 2021/09/01 13:03:42
                        //널인 경우 널값
                        stopDate = string.IsNullOrEmpty(stopDate) ? "" : stopDate.Substring(2, 6).Insert(4, "/").Insert(2, "/");

                        //고객리스트
                        var custRow = new MOD_Define.CustInfo
                        {
                            orderby = (i + 1),
                            result = Convert.ToString(Mod_dbmySQL.myRs[8].Fields["RESULT"].Value),
                            primarycd = Convert.ToString(Mod_dbmySQL.myRs[8].Fields["PRIMARY_GID"].Value),
                            secondnm = Convert.ToString(Mod_dbmySQL.myRs[8].Fields["SECOND_NAME"].Value),
                            secondcd = Convert.ToString(Mod_dbmySQL.myRs[8].Fields["SECOND_GID"].Value),
                            deptcd = Convert.ToString(Mod_dbmySQL.myRs[8].Fields["DEPT_GID"].Value),
                            deptnm = Convert.ToString(Mod_dbmySQL.myRs[8].Fields["DEPTNAME"].Value),
                            campkindnm = Convert.ToString(Mod_dbmySQL.myRs[8].Fields["KINDNM"].Value),
                            custnm = Convert.ToString(Mod_dbmySQL.myRs[8].Fields["CUST_NAME"].Value),
                            etc = Convert.ToString(Mod_dbmySQL.myRs[8].Fields["CUST_ETC"].Value),
                            telno = Mod_etc.TelNo_Ins(Convert.ToString(Mod_dbmySQL.myRs[8].Fields["TELNO"].Value)),
                            sdate = Convert.ToString(Mod_dbmySQL.myRs[8].Fields["STARTDATE"].Value),
                            stime = startTime.Substring(0, 4).Insert(2, ":"),
                            stimeR = startTime.Substring(0, 6).Insert(4, ":").Insert(2, ":"),
                            edate = Convert.ToString(Mod_dbmySQL.myRs[8].Fields["ENDDATE"].Value),
                            etime = endTime.Substring(0, 4).Insert(2, ":"),
                            etimeR = endTime.Substring(0, 6).Insert(4, ":").Insert(2, ":"),
                            timegap = timeGap,
                            obdays = obDays,
                            custcount = custCount,
                            insertdt = insertDate,
                            updatedt = updateDate,
                            ment = Convert.ToString(Mod_dbmySQL.myRs[8].Fields["MENT_NO"].Value),
                            custlevel = Convert.ToString(Mod_dbmySQL.myRs[8].Fields["CUST_LEVEL"].Value),
                            trycnt = tryCnt,
                            insertnm = Convert.ToString(Mod_dbmySQL.myRs[8].Fields["INSERTNAME"].Value),
                            memo = memoText,
                            campnm = "all",
                            makecnt = Convert.ToString(Mod_dbmySQL.myRs[8].Fields["MAKE_CNT"].Value),
                            IsSelected = false,
                            custkey = Convert.ToString(Mod_dbmySQL.myRs[8].Fields["CUST_KEY"].Value),
                            resultnm = Convert.ToString(Mod_dbmySQL.myRs[8].Fields["RESULTNM"].Value),
                            campkindcd = Convert.ToString(Mod_dbmySQL.myRs[8].Fields["CAMPKIND"].Value),
                            stopdate = stopDate
                        };

                        // Each row carries a 1-based orderby taken from the loop index, the fixed
                        // campnm "all", and IsSelected false.
                        _CustInfo.Add(custRow);

                        // Without this step every pass would read the first record again.
                        Mod_dbmySQL.myRs[8].MoveNext();
                    }

                    // The grid is bound only after every row has been built. An exception partway
                    // through leaves ItemsSource null, although _CustInfo holds the rows built so
                    // far.
                    DataGrid3.ItemsSource = _CustInfo;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the query or from parsing are only logged here. The method
                // returns normally with the grid empty.
                Mod_etc.SQL_log("ctrlCallStts DataGrid2_SelectedCellsChanged Exception :" + ex.Message);
            }
        }
    }
}
