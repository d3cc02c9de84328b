using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace AWCS {
    
    
    /// <summary>
    /// ctrlCitizenSttsPerf
    /// </summary>
    public partial class ctrlCitizenSttsPerf : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        /// <summary>
        /// Refills DataGrid1 with counts per period for the selected group, after DataGrid2 is
        /// rebuilt by SelectMonthAreaPerfInsert. Both dates and a selected tree item are required.
        /// If one is missing, the call throws into the catch below, which clears _isQueryRunning
        /// and shows the error.
        /// </summary>
        public async System.Threading.Tasks.Task Query() {
            try
            {
                // InitSetting runs before the _isQueryRunning check, so a call rejected below has
                // still run it.
                InitSetting();
                Console.WriteLine("citizenGroupTreeView.SelectedItem : " + citizenGroupTreeView.SelectedItem);
                MOD_Define.CitizenGroupInfo selectedGroup = citizenGroupTreeView.SelectedItem as MOD_Define.CitizenGroupInfo;

                // The await further down hands the UI thread back, so a second click can arrive
                // mid-query. This flag turns that click away.
                if (_isQueryRunning)
                {
                    Console.WriteLine("조회 중입니다.");
                    return; // _isQueryRunning이 true이면 조회 중이므로 함수 종료
                }
                _isQueryRunning = true; // 조회 시작 시 _isQueryRunning을 true로 설정
                                        // 시간대 0으로 summary table에 Insert
                SelectMonthAreaPerfInsert();
                string ssql, ssql1, rSql, rSql1, sDtType1, sDtType2, comInfo, comJon;
                string toDate, fromDate;
                DateTime dtTo, dtFrom;
                dtTo = _ctrlCitizenStts.dpt1_2.SelectedDate.Value;
                dtFrom = _ctrlCitizenStts.dpt1_1.SelectedDate.Value;
                // The date columns are compared by their first 8 characters against yyyyMMdd. The
                // SUBSTRING calls below take month at positions 5-6, hour at 9-10 and yyMMdd at
                // 3-8. For "20240315143000" that gives "03", "14" and "240315".
                toDate = dtTo.ToString("yyyyMMdd");
                fromDate = dtFrom.ToString("yyyyMMdd");
                _arrMonthSttsPerf = new List<MOD_Define.arrMonthSttsPerf>();
                _arrMonthSttsPerf1 = new List<MOD_Define.arrMonthSttsPerf>();

                sDtType1 = "";
                // Any text other than the two named choices selects CITIZEN_DATE.
                if (_ctrlCitizenStts.cboDate.Text == "등록일자")
                {
                    sDtType1 = "INSERTDATE";
                }
                else if (_ctrlCitizenStts.cboDate.Text == "승인일자")
                {
                    sDtType1 = "CHECK_DATE";
                }
                else
                {
                    sDtType1 = "CITIZEN_DATE";
                }

                // The second query groups by phone number: DT is TELNO, so _arrMonthSttsPerf1 gets
                // one row per TELNO and CUST_KEY pair.
                sDtType2 = " TELNO AS DT, CUST_KEY, ";
                comJon = " TELNO, CUST_KEY ";

                // 날짜별 고객수
                if (rdoETime1.IsChecked == true)
                {
                    //월별
                    comInfo = " SUBSTRING(" + sDtType1 + ", 5, 2) AS DT,";
                    sDtType1 = " SUBSTRING(" + sDtType1 + ", 5, 2)";
                    for (int i = 1; i <= 12; i++)
                    {
                        // D2 gives "01월" to "12월", matching DT values "01" to "12" once "월" is
                        // appended.
                        string addCombo = i.ToString("D2") + "월";
                        _arrMonthSttsPerf.Add(new MOD_Define.arrMonthSttsPerf() { mon = addCombo, all = "0", cnt10 = "0", cnt11 = "0" });
                    }
                    _arrMonthSttsPerf.Insert(0, new MOD_Define.arrMonthSttsPerf() { mon = "합계", all = "0", cnt10 = "0", cnt11 = "0" });
                }
                //기간 증감 별 후 차이 조회 주간은 제외
                else if (rdoETime2.IsChecked == true || rdoETime4.IsChecked == true)
                {
                    // Days counts whole days, for example 2024-03-01 to 2024-03-03 gives 2, and
                    // the loop adds 3 rows. A To date before the From date gives a negative count,
                    // so no day rows are added.
                    TimeSpan period = _ctrlCitizenStts.dpt1_2.SelectedDate.Value - _ctrlCitizenStts.dpt1_1.SelectedDate.Value;
                    int days = period.Days;
                    comInfo = " SUBSTRING(" + sDtType1 + ", 3, 6) AS DT,";
                    sDtType1 = " SUBSTRING(" + sDtType1 + ", 3, 6)";

                    //일별 추가                    
                    if(rdoETime2.IsChecked == true)
                    {
                        for (int i = 0; i <= days; i++)
                        {
                            string addCombo = _ctrlCitizenStts.dpt1_1.SelectedDate.Value.AddDays(i).ToString("yy-MM-dd");
                            _arrMonthSttsPerf.Add(new MOD_Define.arrMonthSttsPerf() { mon = addCombo, all = "0", cnt10 = "0", cnt11 = "0" });
                        }
                        _arrMonthSttsPerf.Insert(0, new MOD_Define.arrMonthSttsPerf() { mon = "합계", all = "0", cnt10 = "0", cnt11 = "0" });
                    }
                    //요일별 추가
                    else if (rdoETime4.IsChecked == true)
                    {
                        // The total is added first so it sits at index 0 like the other modes. The
                        // labels must equal ko-KR "dddd" output exactly.
                        _arrMonthSttsPerf.Add(new MOD_Define.arrMonthSttsPerf() { mon = "합계", all = "0", cnt10 = "0", cnt11 = "0" });
                        _arrMonthSttsPerf.Add(new MOD_Define.arrMonthSttsPerf() { mon = "월요일", all = "0", cnt10 = "0", cnt11 = "0" });
                        _arrMonthSttsPerf.Add(new MOD_Define.arrMonthSttsPerf() { mon = "화요일", all = "0", cnt10 = "0", cnt11 = "0" });
                        _arrMonthSttsPerf.Add(new MOD_Define.arrMonthSttsPerf() { mon = "수요일", all = "0", cnt10 = "0", cnt11 = "0" });
                        _arrMonthSttsPerf.Add(new MOD_Define.arrMonthSttsPerf() { mon = "목요일", all = "0", cnt10 = "0", cnt11 = "0" });
                        _arrMonthSttsPerf.Add(new MOD_Define.arrMonthSttsPerf() { mon = "금요일", all = "0", cnt10 = "0", cnt11 = "0" });
                        _arrMonthSttsPerf.Add(new MOD_Define.arrMonthSttsPerf() { mon = "토요일", all = "0", cnt10 = "0", cnt11 = "0" });
                        _arrMonthSttsPerf.Add(new MOD_Define.arrMonthSttsPerf() { mon = "일요일", all = "0", cnt10 = "0", cnt11 = "0" });
                    }
                }
                //시간대별
                else if (rdoETime3.IsChecked == true)
                {
                    comInfo = " SUBSTRING(" + sDtType1 + ", 9, 2) AS DT,";
                    sDtType1 = " SUBSTRING(" + sDtType1 + ", 9, 2)";
                    for (int i = 0; i <= 23; i++)
                    {
                        string addCombo = i.ToString("D2") + "시";
                        _arrMonthSttsPerf.Add(new MOD_Define.arrMonthSttsPerf() { mon = addCombo, all = "0", cnt10 = "0", cnt11 = "0" });
                    }
                    _arrMonthSttsPerf.Insert(0, new MOD_Define.arrMonthSttsPerf() { mon = "합계", all = "0", cnt10 = "0", cnt11 = "0" });
                }
                else
                {
                    comInfo = "";
                    sDtType1 = "";
                }

                if (true)
                {
                    // 날짜별 고객수
                    ssql = "";
                    ssql1 = "";
                    rSql = " SELECT DT, SUM(CNT10) AS CNT10, SUM(CNT11) AS CNT11 FROM ( ";
                    rSql1 = " SELECT DT, CUST_KEY, SUM(CNT10) AS CNT10, SUM(CNT11) AS CNT11 FROM ( ";
                    ssql = ssql + " SELECT " + comInfo;
                    // Departments other than '1001' and '1002' count in neither column, so they
                    // are missing from all.
                    ssql += " SUM(CASE WHEN DEPT_GID = '1001' THEN 1 ELSE 0 END) AS CNT10, ";
                    ssql += " SUM(CASE WHEN DEPT_GID = '1002' THEN 1 ELSE 0 END) AS CNT11, C.CITIZEN_GID, C.PARENT_GID  ";
                    ssql += " FROM TB_CITIZEN_INFO A LEFT JOIN TB_DEPT_INFO B ON (A.DEPT_GID = B.DeptGID AND A.SECOND_GID = B.SECONDGID) ";
                    // The inner join drops records whose CITIZEN_AREA matches no group name. An
                    // area that matches several group rows is counted once per match.
                    ssql += " JOIN TB_CITIZEN_GROUP C ON ( A.CITIZEN_AREA = C.CITIZEN_NAME) ";
                    if (_ctrlCitizenStts.cboDate.Text == "등록일자")
                    {
                        // fromDate and toDate come from DateTime formatting, so only digits are
                        // spliced in.
                        ssql = ssql + " WHERE SUBSTRING(INSERTDATE,1,8) BETWEEN '" + fromDate + "' AND '" + toDate + "'";
                    }
                    else if (_ctrlCitizenStts.cboDate.Text == "승인일자")
                    {
                        ssql = ssql + " WHERE SUBSTRING(CHECK_DATE,1,8) BETWEEN '" + fromDate + "' AND '" + toDate + "'";
                    }
                    else
                    {
                        ssql = ssql + " WHERE SUBSTRING(CITIZEN_DATE,1,8) BETWEEN '" + fromDate + "' AND '" + toDate + "'";
                    }

                    //고객수
                    ssql1 = " SELECT  " + sDtType2;
                    ssql1 += " SUM(CASE WHEN DEPT_GID = '1001' THEN 1 ELSE 0 END) AS CNT10, ";
                    ssql1 += " SUM(CASE WHEN DEPT_GID = '1002' THEN 1 ELSE 0 END) AS CNT11, C.CITIZEN_GID, C.PARENT_GID ";
                    ssql1 += " FROM TB_CITIZEN_INFO A LEFT JOIN TB_DEPT_INFO B ON (A.DEPT_GID = B.DeptGID AND A.SECOND_GID = B.SECONDGID) ";
                    ssql1 += " JOIN TB_CITIZEN_GROUP C ON ( A.CITIZEN_AREA = C.CITIZEN_NAME) ";

                    if (_ctrlCitizenStts.cboDate.Text == "등록일자")
                    {
                        ssql1 = ssql1 + " WHERE SUBSTRING(INSERTDATE,1,8) BETWEEN '" + fromDate + "' AND '" + toDate + "'";
                    }
                    else if (_ctrlCitizenStts.cboDate.Text == "승인일자")
                    {
                        ssql1 = ssql1 + " WHERE SUBSTRING(CHECK_DATE,1,8) BETWEEN '" + fromDate + "' AND '" + toDate + "'";
                    }
                    else
                    {
                        ssql1 = ssql1 + " WHERE SUBSTRING(CITIZEN_DATE,1,8) BETWEEN '" + fromDate + "' AND '" + toDate + "'";
                    }

                    // Backslashes and quotes are doubled before the ID is placed in a quoted
                    // literal. A null selectedGroup throws here.
                    string citizenId = selectedGroup.citizenID.Replace("\\", "\\\\").Replace("'", "''");
                    // Level 3 filters one group and level 2 filters its children through
                    // PARENT_GID. Levels 0 and 1 add no filter, so every group is counted.
                    if(selectedGroup.level == 3)
                    {
                        ssql = ssql + " AND C.CITIZEN_GID = '" + citizenId + "' ";
                        ssql1 = ssql1 + " AND C.CITIZEN_GID = '" + citizenId + "' ";
                    }
                    else if(selectedGroup.level == 2)
                    {
                        ssql = ssql + " AND C.PARENT_GID = '" + citizenId + "' ";
                        ssql1 = ssql1 + " AND C.PARENT_GID = '" + citizenId + "' ";
                        
                    }

                    ssql = ssql + " GROUP BY " + sDtType1;
                    ssql1 = ssql1 + " GROUP BY " + comJon;

                    rSql = rSql + ssql;
                    rSql = rSql + " ) TT";
                    rSql = rSql + " GROUP BY DT ";
                    rSql = rSql + " ORDER BY DT ";

                    rSql1 = rSql1 + ssql1;
                    rSql1 = rSql1 + " ) TT";
                    rSql1 = rSql1 + " GROUP BY DT ";
                    rSql1 = rSql1 + " ORDER BY DT ";

                    // The database work runs on a pool thread. Controls are read only through the
                    // Dispatcher because WPF controls belong to the UI thread.
                    if (await Task.Run(() =>
                    {
                        // A negative return is a failed query: the grid is left as it is and the
                        // user is told below.
                        int nRs7 = Mod_dbmySQL.myRs_Open(7, rSql);
                        if (nRs7 == 1)
                        {
                            string searchStr = "";
                            int pos = -1;
                            for (int i = 0; i < Mod_dbmySQL.myRs[7].RecordCount; i++)
                            {
                                // Invoke waits for the UI thread, which is free because Query is
                                // awaiting this task.
                                Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    if (rdoETime1.IsChecked == true)
                                    {
                                        searchStr = Convert.ToString(Mod_dbmySQL.myRs[7].Fields["DT"].Value) + "월";
                                    }
                                    else if (rdoETime2.IsChecked == true)
                                    {
                                        searchStr = Convert.ToString(Mod_dbmySQL.myRs[7].Fields["DT"].Value);
                                        // For example, "240301" becomes "24-03-01" to match the
                                        // yy-MM-dd labels.
                                        searchStr = searchStr.Insert(4, "-").Insert(2, "-");
                                    }
                                    else if(rdoETime3.IsChecked == true)
                                    {
                                        searchStr = Convert.ToString(Mod_dbmySQL.myRs[7].Fields["DT"].Value) + "시";
                                    }
                                    else if (rdoETime4.IsChecked == true)
                                    {
                                        string dtText = Convert.ToString(Mod_dbmySQL.myRs[7].Fields["DT"].Value);
                                        // The "20" prefix maps yy to the years 2000 to 2099.
                                        var year = int.Parse("20" + dtText.Substring(0, 2));
                                        var mon = int.Parse(dtText.Substring(2, 2));
                                        var day = int.Parse(dtText.Substring(4, 2));

                                        DateTime date = new DateTime(year,mon,day);
                                        searchStr = date.ToString("dddd", new System.Globalization.CultureInfo("ko-KR"));                                        
                                    }
                                }));

                                // A DT with no matching label gives -1. Its counts go into the
                                // total only. Index 0 is the total row itself, which the pos > 0
                                // test skips.
                                pos = _arrMonthSttsPerf.FindIndex(item => item.mon == searchStr);
                                // Counts are kept as N0 strings, so commas are stripped before
                                // adding; for example "1,234" plus 5 gives "1,239". This needs the
                                // current culture's N0 group separator to be a comma.
                                _arrMonthSttsPerf[0].cnt10 = (Convert.ToInt32(_arrMonthSttsPerf[0].cnt10.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[7].Fields["CNT10"].Value))).ToString("N0");
                                _arrMonthSttsPerf[0].cnt11 = (Convert.ToInt32(_arrMonthSttsPerf[0].cnt11.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[7].Fields["CNT11"].Value))).ToString("N0");

                                int value = Convert.ToInt32(_arrMonthSttsPerf[0].cnt10.Replace(",", "")) + Convert.ToInt32(_arrMonthSttsPerf[0].cnt11.Replace(",", ""));
                                _arrMonthSttsPerf[0].all = value.ToString("N0");

                                if (pos > 0)
                                {
                                    _arrMonthSttsPerf[pos].cnt10 = (Convert.ToInt32(_arrMonthSttsPerf[pos].cnt10.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[7].Fields["CNT10"].Value))).ToString("N0");
                                    _arrMonthSttsPerf[pos].cnt11 = (Convert.ToInt32(_arrMonthSttsPerf[pos].cnt11.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[7].Fields["CNT11"].Value))).ToString("N0");
                                    int value1 = Convert.ToInt32(_arrMonthSttsPerf[pos].cnt10.Replace(",", "")) + Convert.ToInt32(_arrMonthSttsPerf[pos].cnt11.Replace(",", ""));
                                    _arrMonthSttsPerf[pos].all = value1.ToString("N0");
                                }
                                Mod_dbmySQL.myRs[7].MoveNext();
                            }
                        }

                        // The second query runs even when the first failed. Any non-negative
                        // return counts as success, and a return other than 1 leaves the rows at
                        // zero.
                        int nRs8 = Mod_dbmySQL.myRs_Open(8, rSql1);
                        if (nRs8 == 1)
                        {
                            for (int i = 0; i < Mod_dbmySQL.myRs[8].RecordCount; i++)
                            {
                                // A TELNO that appears with two CUST_KEYs gets two rows. FindIndex
                                // below finds the first, so both counts land there.
                                string addCombo = Convert.ToString(Mod_dbmySQL.myRs[8].Fields["DT"].Value);
                                _arrMonthSttsPerf1.Add(new MOD_Define.arrMonthSttsPerf() { mon = addCombo, all = "0", cnt10 = "0", cnt11 = "0", key = "" });
                                Mod_dbmySQL.myRs[8].MoveNext();
                            }
                            // The total is inserted only after the rows are built. MoveFirst
                            // rewinds the record set for the second pass.
                            _arrMonthSttsPerf1.Insert(0, new MOD_Define.arrMonthSttsPerf() { mon = "합계", all = "0", cnt10 = "0", cnt11 = "0", key = "합계" });
                            Mod_dbmySQL.myRs[8].MoveFirst();

                            for (int i = 0; i < Mod_dbmySQL.myRs[8].RecordCount; i++)
                            {
                                string searchStr = Convert.ToString(Mod_dbmySQL.myRs[8].Fields["DT"].Value);
                                int pos = _arrMonthSttsPerf1.FindIndex(item => item.mon == searchStr);
                                _arrMonthSttsPerf1[0].cnt10 = (Convert.ToInt32(_arrMonthSttsPerf1[0].cnt10.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[8].Fields["CNT10"].Value))).ToString("N0");
                                _arrMonthSttsPerf1[0].cnt11 = (Convert.ToInt32(_arrMonthSttsPerf1[0].cnt11.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[8].Fields["CNT11"].Value))).ToString("N0");

                                int value = Convert.ToInt32(_arrMonthSttsPerf1[0].cnt10.Replace(",", "")) + Convert.ToInt32(_arrMonthSttsPerf1[0].cnt11.Replace(",", ""));
                                _arrMonthSttsPerf1[0].all = value.ToString("N0");

                                if (pos > 0)
                                {
                                    // With several records for one row, key ends up holding the
                                    // last CUST_KEY read.
                                    _arrMonthSttsPerf1[pos].key = Convert.ToString(Mod_dbmySQL.myRs[8].Fields["CUST_KEY"].Value); 

                                    _arrMonthSttsPerf1[pos].cnt10 = (Convert.ToInt32(_arrMonthSttsPerf1[pos].cnt10.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[8].Fields["CNT10"].Value))).ToString("N0");
                                    _arrMonthSttsPerf1[pos].cnt11 = (Convert.ToInt32(_arrMonthSttsPerf1[pos].cnt11.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[8].Fields["CNT11"].Value))).ToString("N0");
                                    int value1 = Convert.ToInt32(_arrMonthSttsPerf1[pos].cnt10.Replace(",", "")) + Convert.ToInt32(_arrMonthSttsPerf1[pos].cnt11.Replace(",", ""));
                                    _arrMonthSttsPerf1[pos].all = value1.ToString("N0");
                                }
                                Mod_dbmySQL.myRs[8].MoveNext();
                            }
                        }
                        return nRs7 >= 0 && nRs8 >= 0;
                    }))
                    {
                        DataGrid1.ItemsSource = _arrMonthSttsPerf;
                        DataGrid1.CellStyle = (Style)FindResource("group2RightAlignedCellStyle");
                        foreach (DataGridColumn column in DataGrid1.Columns)
                        {
                            column.HeaderStyle = (Style)FindResource("RightAlignedHeaderStyle");
                            if (column.Header.ToString() == "합계")
                            {
                                column.CellStyle = (Style)FindResource("allRightAlignedCellStyle");
                            }
                        }
                        // Set after the loop so the first column stays centred even if its header
                        // is "합계".
                        DataGrid1.Columns[0].CellStyle = (Style)FindResource("group2CenterAlignedCellStyle");
                        DataGrid1.Columns[0].HeaderStyle = (Style)FindResource("CenterAlignedHeaderStyle");
                        DataGrid1.Items.Refresh();
                    }
                    else
                    {
                        MessageBox.Show("조회 중 오류가 발생했습니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    }

                   
                    
                    // The early return above leaves the flag alone, because the query that set it
                    // is still running.
                    _isQueryRunning = false;
                }
            }
            catch (Exception ex)
            {
                _isQueryRunning = false;
                MessageBox.Show("조회 중 오류가 발생했습니다: " + ex.Message, MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                Mod_etc.SQL_log("ctrlCallStts Query Exception :" + ex.Message);
            }
        }

        /// <summary>
        /// 지역구 / 발견지역별 월별 등록 건수 (DataGrid2). 행은 InitSetting 이 채운 nodeArea 의 3레벨 지역.
        /// </summary>
        private void SelectMonthAreaPerfInsert()
        {
            try
            {
                string sDtType = "CITIZEN_DATE";
                if (_ctrlCitizenStts.cboDate.Text == "등록일자")
                {
                    sDtType = "INSERTDATE";
                }
                else if (_ctrlCitizenStts.cboDate.Text == "승인일자")
                {
                    sDtType = "CHECK_DATE";
                }
                string fDate = _ctrlCitizenStts.dpt1_1.SelectedDate.Value.ToString("yyyyMMdd");
                string tDate = _ctrlCitizenStts.dpt1_2.SelectedDate.Value.ToString("yyyyMMdd");

                // Months are grouped without the year. A range from 2023-03 to 2024-03 adds both
                // Marches into month 3.
                string sSql = " SELECT CITIZEN_AREA, SUBSTRING(" + sDtType + ", 5, 2) AS MM, COUNT(*) AS CNT FROM TB_CITIZEN_INFO ";
                sSql += " WHERE SUBSTRING(" + sDtType + ", 1, 8) BETWEEN ? AND ? ";
                sSql += " GROUP BY CITIZEN_AREA, SUBSTRING(" + sDtType + ", 5, 2) ";

                // 발견지역별 1~12월 건수
                Dictionary<string, int[]> areaCnt = new Dictionary<string, int[]>();
                if (Mod_dbmySQL.myRs_Open(1, sSql, fDate, tDate) == 1)
                {
                    for (int i = 0; i < Mod_dbmySQL.myRs[1].RecordCount; i++)
                    {
                        string area = Convert.ToString(Mod_dbmySQL.myRs[1].Fields["CITIZEN_AREA"].Value);
                        int mon;
                        // A month that is not numeric or falls outside 1-12 is skipped.
                        if (int.TryParse(Convert.ToString(Mod_dbmySQL.myRs[1].Fields["MM"].Value), out mon) && mon >= 1 && mon <= 12)
                        {
                            if (!areaCnt.ContainsKey(area))
                            {
                                // With 13 slots, month m indexes slot m directly and slot 0 stays
                                // unused.
                                areaCnt[area] = new int[13];
                            }
                            areaCnt[area][mon] += Convert.ToInt32(Mod_dbmySQL.myRs[1].Fields["CNT"].Value);
                        }
                        Mod_dbmySQL.myRs[1].MoveNext();
                    }
                }

                _arrPerfMonthGroupInsert = new List<MOD_Define.arrPerfMonthGroupInsert>();
                int[] total = new int[13];
                // Only level 3 nodes become rows, in nodeArea order. Areas with no level 3 node
                // are left out of both the rows and the total. Two nodes with the same name both
                // get that area's counts, and the total counts it twice.
                foreach (MOD_Define.CitizenGroupInfo node in nodeArea)
                {
                    if (node.level != 3)
                    {
                        continue;
                    }
                    int[] cnt;
                    if (!areaCnt.TryGetValue(node.citizenName, out cnt))
                    {
                        cnt = new int[13];
                    }
                    for (int m = 1; m <= 12; m++)
                    {
                        total[m] += cnt[m];
                    }
                    _arrPerfMonthGroupInsert.Add(MonthAreaPerfRow(node.parentName, node.citizenName, cnt));
                }
                // The total row goes to index 0 with an empty 소속, which is where ExcelExport
                // expects it.
                _arrPerfMonthGroupInsert.Insert(0, MonthAreaPerfRow("합계", "", total));

                DataGrid2.ItemsSource = _arrPerfMonthGroupInsert;
                DataGrid2.Items.Refresh();
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlCitizenSttsPerf SelectMonthAreaPerfInsert Exception :" + ex.Message);
            }
        }

        /// <summary>
        /// cnt needs at least 13 entries. month1 to month12 must be settable string properties, or
        /// GetProperty returns null and the call throws. For example, cnt[1]=1200 and cnt[2]=34
        /// give month1 "1,200", month2 "34" and all "1,234".
        /// </summary>
        private static MOD_Define.arrPerfMonthGroupInsert MonthAreaPerfRow(string group1, string group2, int[] cnt)
        {
            MOD_Define.arrPerfMonthGroupInsert row = new MOD_Define.arrPerfMonthGroupInsert() { group1 = group1, group2 = group2 };
            int all = 0;
            for (int m = 1; m <= 12; m++)
            {
                all += cnt[m];
                typeof(MOD_Define.arrPerfMonthGroupInsert).GetProperty("month" + m).SetValue(row, cnt[m].ToString("N0"), null);
            }
            row.all = all.ToString("N0");
            return row;
        }
    }
}
