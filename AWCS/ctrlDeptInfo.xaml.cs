/*
 * Lists the active type records (TB_DEPT_INFO rows joined to their CAMPKIND code name) for the
 * logged-in primary group, optionally narrowed by the second-group combo box, and opens
 * windowDeptDetail to add, view or edit them. On load, initSetting fills cboSecond and
 * _arrSecondList from TB_CUST_GROUP, then Query builds the grid rows; Query must run after
 * initSetting because it reads the combo's SelectedIndex and indexes _arrSecondList with it. Both
 * queries share recordset slot 4 of Mod_dbmySQL and walk it with MoveNext. Deleting marks a row
 * USE_YN = 'D' and re-runs Query, and every handler logs exceptions through Mod_etc.SQL_log
 * instead of rethrowing.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AWCS
{
    /// <summary>
    /// ctrlDeptInfo.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ctrlDeptInfo : UserControl
    {
        /// <summary>
        /// 변수정의
        /// </summary>
        private windowMain _windowMain;
        private ctrlCust _ctrlCust;
        /// <summary>
        /// Holds the last detail window opened; btnUpdate_Click and the double-click handler reuse
        /// it while it is visible, and the other handlers overwrite it with a new window.
        /// </summary>
        private windowDeptDetail _windowDeptDetail;

        /// <summary>
        /// 리스트 정의
        /// </summary>
        private List<MOD_Define.arrDeptKindList> _arrDeptKindList { get; set; }
        /// <summary>
        /// Kept index-aligned with cboSecond.Items: both start with the all entry, so combo index n
        /// maps to _arrSecondList[n].
        /// </summary>
        private List<MOD_Define.arrSecondList> _arrSecondList { get; set; }

        public ctrlDeptInfo(windowMain windowMain1, ctrlCust ctrlCust1)
        {
            InitializeComponent();
            _windowMain = windowMain1;
            _ctrlCust = ctrlCust1;
        }

        /// <summary>
        /// 컨트럴 초기 설정
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // 콤보박스 설정 셋
                initSetting();

                // 데이터 검색 셋
                Query();
            }
            catch (Exception ex) { Mod_etc.SQL_log("ctrlDeptInfo UserControl_Loaded Exception :" + ex.Message); }
        }
        /// <summary>
        /// 기본 셋팅 Sub
        /// </summary>

        private void initSetting()
        {
            try
            {
                // Position of the login's second group within the query results; it stays 0 when
                // nothing matches, so the first group is then chosen.
                int idx = 0;
                // 2차구분 리스트 검색
                _arrSecondList = new List<MOD_Define.arrSecondList>();
                cboSecond.Items.Clear();
                cboSecond.Items.Add("전체");

                // SQL 질의문을 작성...
                string sqlstr = " SELECT * FROM TB_CUST_GROUP WHERE USE_YN = 'Y'";

                if (Mod_dbmySQL.myRs_Open(4, sqlstr) == 1)
                {
                    for (int i = 0; i < Mod_dbmySQL.myRs[4].RecordCount; i++)
                    {
                        MOD_Define.arrSecondList arrSecondList = new MOD_Define.arrSecondList
                        {
                            secondCD = Convert.ToString(Mod_dbmySQL.myRs[4].Fields["SECOND_GID"].Value),
                            secondNM = Convert.ToString(Mod_dbmySQL.myRs[4].Fields["SECOND_NAME"].Value)
                        };

                        // Search flag "3" fixes the view to the login's own second group, matched
                        // by name rather than by code.
                        if (MOD_Define.gs_SearchFlag == "3" && arrSecondList.secondNM == MOD_Define.gs_GroupLoginNM2)
                        {
                            idx = i;
                        }

                        cboSecond.Items.Add(arrSecondList.secondNM);
                        _arrSecondList.Add(arrSecondList);
                        Mod_dbmySQL.myRs[4].MoveNext();
                    }
                }
                // Inserted after the loop so row positions match the combo, whose all entry was
                // added before the loop; Query treats secondCD "all" as no filter by never reading
                // it at index 0.
                _arrSecondList.Insert(0, new MOD_Define.arrSecondList { secondCD = "all", secondNM = "전체" });

                if (MOD_Define.gs_SearchFlag != "3")
                {
                    // In a non-editable ComboBox, setting Text to an item's string selects that
                    // item, which is what Query later reads through SelectedIndex.
                    cboSecond.Text = (string)cboSecond.Items[0];
                }
                else
                {
                    // idx is a result position, so +1 skips the all entry at combo index 0; the
                    // combo is then disabled so the user cannot leave that group.
                    cboSecond.Text = (string)cboSecond.Items[idx + 1];
                    cboSecond.IsEnabled = false;
                }
            }
            catch (Exception ex) { Mod_etc.SQL_log("ctrlDeptInfo initSetting Exception :" + ex.Message); }

        }


        /// <summary>
        /// 검색 버튼
        /// </summary>
        public void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            // 데이터 검색 셋
            Query();
        }

        /// <summary>
        /// SQL 문자열 값 이스케이프
        /// </summary>
        private static string sqlEscape(string value)
        {
            // Doubles backslashes and then single quotes so the value can sit inside a quoted
            // MySQL literal, for example O'Neil\ becomes O''Neil\\; a null input returns null.
            return value?.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// 데이터 검색 Sub
        /// </summary>
        private void Query()
        {
            try
            {
                // Clears the grid first, so if the query fails or throws the grid stays empty
                // rather than showing stale rows.
                DataGrid1.ItemsSource = null;

                // 유형 리스트 검색
                _arrDeptKindList = new List<MOD_Define.arrDeptKindList>();

                string sqlstr = " SELECT A.*, B.NAME AS NM FROM TB_DEPT_INFO A JOIN TB_CODEMAST B ON (A.CAMPKIND = B.CODE AND GUBUN = 'CAMPKIND') ";

                sqlstr += " WHERE PRIMARYGID = '" + sqlEscape(MOD_Define.gs_GroupLoginCD) + "' ";
                // Index 0 is the all entry, which adds no SECONDGID condition; any other index
                // takes the group code from the aligned _arrSecondList.
                if (cboSecond.SelectedIndex != 0) sqlstr += " AND SECONDGID ='" + sqlEscape(_arrSecondList[cboSecond.SelectedIndex].secondCD) + "' ";

                // Only USE_YN = 'Y' rows are listed, which is why soft-deleted rows vanish after
                // btnDelete_Click re-queries.
                sqlstr += "AND A.USE_YN = 'Y'";


                // Rows are read only when myRs_Open returns 1; any other result leaves the grid
                // empty.
                if (Mod_dbmySQL.myRs_Open(4, sqlstr) == 1)
                {
                    for (int i = 0; i < Mod_dbmySQL.myRs[4].RecordCount; i++)
                    {
                        string stime = Convert.ToString(Mod_dbmySQL.myRs[4].Fields["STIME"].Value);
                        // Keeps the first four characters and puts a colon after the hour, for
                        // example 093000 becomes 09:30; the value needs at least four characters.
                        stime = stime.Substring(0, 4).Insert(2, ":");

                        string etime = Convert.ToString(Mod_dbmySQL.myRs[4].Fields["ETIME"].Value);
                        etime = etime.Substring(0, 4).Insert(2, ":");

                        string timegap = Convert.ToString(Mod_dbmySQL.myRs[4].Fields["TIME_CNT"].Value);

                        // A TIME_CNT of 0 or 1 is shown as the continuous label; larger values are
                        // formatted by Mod_etc.time_return.
                        if (int.Parse(timegap) <= 1)
                        {
                            timegap = "연속";
                        }
                        else
                        {
                            timegap = Mod_etc.time_return(long.Parse(timegap));
                        }

                        string days = Convert.ToString(Mod_dbmySQL.myRs[4].Fields["OBDAYS"].Value);
                        // Zero in OBDAYS, TRYCNT and CUST_COUNT is shown as the unlimited label,
                        // and other values get a unit suffix, for example 7 becomes 7일 and 3
                        // becomes 3회.
                        if (days == "0")
                        {
                            days = "무제한";
                        }
                        else
                        {
                            days = days + "일";
                        }

                        string trycnt = Convert.ToString(Mod_dbmySQL.myRs[4].Fields["TRYCNT"].Value);

                        if (trycnt == "0")
                        {
                            trycnt = "무제한";
                        }
                        else
                        {
                            trycnt = trycnt + "회";
                        }

                        string cust_count = Convert.ToString(Mod_dbmySQL.myRs[4].Fields["CUST_COUNT"].Value);
                        if (cust_count == "0")
                        {
                            cust_count = "무제한";
                        }
                        else
                        {
                            cust_count = cust_count + "회";
                        }

                        // idx is a one-based row number (first record gets 1), separate from any
                        // database key.
                        var arrDeptKindList = new MOD_Define.arrDeptKindList
                        {
                            idx = i + 1,

                            primarygid = Convert.ToString(Mod_dbmySQL.myRs[4].Fields["PRIMARYGID"].Value),
                            secondgid = Convert.ToString(Mod_dbmySQL.myRs[4].Fields["SECONDGID"].Value),
                            deptgid = Convert.ToString(Mod_dbmySQL.myRs[4].Fields["DEPTGID"].Value),
                            deptgnm = Convert.ToString(Mod_dbmySQL.myRs[4].Fields["DEPTNAME"].Value),
                            stime = stime,
                            etime = etime,
                            timegap = timegap,
                            days = days,
                            campkind = Convert.ToString(Mod_dbmySQL.myRs[4].Fields["CAMPKIND"].Value),
                            campkindnm = Convert.ToString(Mod_dbmySQL.myRs[4].Fields["NM"].Value),
                            cust_count = cust_count,
                            ment = Convert.ToString(Mod_dbmySQL.myRs[4].Fields["MENT_NO"].Value),
                            trycnt = trycnt


                        };

                        _arrDeptKindList.Add(arrDeptKindList);
                        Mod_dbmySQL.myRs[4].MoveNext();
                    }

                    // The list is bound only after every record is added, and the grid is then
                    // scrolled back to its first row.
                    DataGrid1.ItemsSource = _arrDeptKindList;
                    Mod_etc.ScrollToTop(DataGrid1);
                }
            }
            catch (Exception ex) { Mod_etc.SQL_log("ctrlDeptInfo initSetting Exception :" + ex.Message); }

        }

        private void btnMent_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The button sits inside a grid row, so its DataContext is that row's record; this
                // always opens a fresh detail window for it.
                if (sender is Button btn)
                {
                    if (btn.DataContext is MOD_Define.arrDeptKindList arrDeptKindList)
                    {
                        _windowDeptDetail = new windowDeptDetail(_windowMain, this);
                        _windowDeptDetail.showDept(arrDeptKindList);
                        _windowDeptDetail.Show();
                    }
                }
            }
            catch (Exception ex) { Mod_etc.SQL_log("ctrlDeptInfo btnMent_Click Exception :" + ex.Message); }
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                // Confirms before deleting; Cancel leaves the data untouched.
                if (MessageBox.Show("대상자를 유형을 삭제 하시겠습니까? \r\n대상자가 있는경우 문제가 생길수도 있습니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    // Needs a selected grid row; with none, the confirmation is shown but nothing
                    // is deleted.
                    if (DataGrid1.SelectedItem is MOD_Define.arrDeptKindList arrDeptKindList)
                    {
                        // SQL 질의문을 작성...
                        string sqlstr = " UPDATE TB_DEPT_INFO SET USE_YN = 'D' WHERE SECONDGID = '" + sqlEscape(arrDeptKindList.secondgid) + "' AND DEPTGID = '" + sqlEscape(arrDeptKindList.deptgid) + "'  ";

                        // Only a return of 1 counts as success and triggers the refresh; otherwise
                        // the failure message is shown and the grid is left as it was.
                        if (Mod_dbmySQL.myRs_Execute(sqlstr) == 1)
                        {
                            MessageBox.Show("유형이 삭제 되었습니다.\r\n대상자가 있는경우 문제가 생길수도 있습니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);

                            // 유형 리스트 다시 조회
                            Query();
                        }
                        else
                        {
                            MessageBox.Show("삭제가 되지 않았습니다..\r\n\r\n다시 한번 확인 부탁드립니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);

                        }
                    }
                }
            }
            catch (Exception ex) { Mod_etc.SQL_log("ctrlDeptInfo btnDelete_Click Exception :" + ex.Message); }

        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            {
                // Passing null to showDept opens the detail window for a new record rather than an
                // existing one.
                _windowDeptDetail = new windowDeptDetail(_windowMain, this);
                _windowDeptDetail.showDept(null);
                _windowDeptDetail.Show();
            }
        }
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGrid1.SelectedItem is MOD_Define.arrDeptKindList arrDeptKindList)
                {
                    // Reuses a visible detail window by loading the selected row into it and
                    // bringing it forward, instead of opening a second one.
                    if (_windowDeptDetail == null || !_windowDeptDetail.IsVisible)
                    {
                        _windowDeptDetail = new windowDeptDetail(_windowMain, this);
                        _windowDeptDetail.showDept(arrDeptKindList);
                        _windowDeptDetail.Show();
                    }
                    else
                    {
                        _windowDeptDetail.showDept(arrDeptKindList);
                        _windowDeptDetail.Activate();
                    }
                }
            }
            catch (Exception ex) { Mod_etc.SQL_log("ctrlDeptInfo btnUpdate_Click Exception :" + ex.Message); }
        }

        /// <summary>
        /// Runs the same search as btnSearch_Click.
        /// </summary>
        private void btnSearch1_Click(object sender, RoutedEventArgs e)
        {
            // 데이터 검색 셋
            Query();
        }

        private void DataGrid1_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (((DataGrid)sender).SelectedItem is MOD_Define.arrDeptKindList arrDeptKindList)
                {
                    // Opens a modal detail window owned by the host window, so ShowDialog blocks
                    // here until it is closed.
                    if (_windowDeptDetail == null || !_windowDeptDetail.IsVisible)
                    {
                        _windowDeptDetail = new windowDeptDetail(_windowMain, this);
                        this._windowDeptDetail.Owner = Window.GetWindow(this);
                        _windowDeptDetail.showDept(arrDeptKindList);
                        _windowDeptDetail.ShowDialog();
                    }
                    else
                    {
                        // Reached only when a modeless detail window from another handler is still
                        // visible; it is brought forward without loading the double-clicked row.
                        _windowDeptDetail.Activate();
                    }
                }
            }
            catch (Exception ex) { Mod_etc.SQL_log("ctrlDeptInfo DataGrid1_PreviewMouseDoubleClick Exception :" + ex.Message); }
        }
    }
}
