/*
 * Edits one record of TB_DEPT_INFO. The caller builds the window with a windowMain and a
 * ctrlDeptInfo, then calls showDept. showDept has initSetting rebuild the combo lists from
 * TB_CODEMAST and TB_MENTLIST, then loads the passed record into the controls, or keeps the
 * defaults when the record is null. btnSave_Click reads the controls back into an arrDeptKindList
 * and gathers every missing field into one message. It then runs an INSERT when SelectdeptID is
 * empty, or an UPDATE keyed by SelectdeptID otherwise. Each lookup list is offset by one from its
 * combo, because combo item 0 is a placeholder.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using LiveCharts.Wpf;
using System.Windows.Threading;
using System.Data.SqlClient;
using Microsoft.Win32;
using System.Security.Cryptography;
using System.Net.Http;
/// <summary>
/// windowDeptDetail.xaml에 대한 상호 작용 논리
/// </summary>
///
namespace AWCS
{
    using static MOD_Define;

    public partial class windowDeptDetail : Window
    {
        private windowMain _windowMain;
        private ctrlDeptInfo _ctrlDeptInfo;
        /// <summary>
        /// Campaign kinds in query order. Entry i backs cboCampKind item i+1, because item 0 is the
        /// placeholder.
        /// </summary>
        private List<arrCampKindList> _arrCampKindList { get; set; }
        /// <summary>
        /// Messages in query order. Entry i backs cboMent item i+1, because item 0 is the
        /// placeholder.
        /// </summary>
        private List<arrMentList> _arrMentList { get; set; }
        /// <summary>
        /// Key of the record being edited, set only by showDept when it is given a record.
        /// btnSave_Click inserts when this is empty and updates this key otherwise.
        /// </summary>
        private string SelectdeptID;

        public windowDeptDetail(windowMain windowMain1, ctrlDeptInfo ctrlDeptInfo1)
        {
            InitializeComponent();
            _windowMain = windowMain1;
            _ctrlDeptInfo = ctrlDeptInfo1;
        }

        /// <summary>
        /// initSetting runs first so the combos hold their items before any index lookup. A null
        /// record leaves the defaults and SelectdeptID untouched. Any parse or index failure is
        /// only logged, and filling stops partway.
        /// </summary>
        public void showDept(arrDeptKindList deptinfo)
        {
            try
            {
                initSetting();

                if(deptinfo == null)
                {
                    return;
                }

                // Only the first two characters, the hour, are used. For example "090000" gives 9,
                // which selects Items[9] "09", since the hour combos hold "00" to "24".
                int stime = int.Parse(deptinfo.stime.Substring(0,2));
                int etime = int.Parse(deptinfo.etime.Substring(0,2));

                SelectdeptID = deptinfo.deptgid;
                // The campkind text is parsed and used directly as the combo item index, so "2"
                // selects item 2.
                cboCampKind.Text = (string)cboCampKind.Items[int.Parse(deptinfo.campkind)];
                txtDeptNM.Text = deptinfo.deptgnm;
                cboSTime.Text = (string)cboSTime.Items[stime];
                cboETime.Text = (string)cboETime.Items[etime];

                // The literal "연속" selects the first radio. Any other value is split on ':' and
                // each part picks the item with that number, so "00:01:30" selects 00, 01 and 30.
                if(deptinfo.timegap == "연속")
                {
                    rdoGapTime1.IsChecked = true;
                }
                else
                {
                    string[] _timeval = deptinfo.timegap.Split(':');
                    // This radio must be checked before the combos are set, because its Checked
                    // handler resets all three combos to "00".
                    rdoGapTime2.IsChecked = true;
                    cboGapTimeH.Text = (string)cboGapTimeH.Items[int.Parse(_timeval[0])];
                    cboGapTimeM.Text = (string)cboGapTimeM.Items[int.Parse(_timeval[1])];
                    cboGapTimeS.Text = (string)cboGapTimeS.Items[int.Parse(_timeval[2])];
                }

                // "무제한" selects the first radio. Otherwise the "일" suffix is stripped, so "30일"
                // becomes "30".
                if (deptinfo.days == "무제한")
                {
                    rdoOBDays1.IsChecked = true;
                }
                else
                {
                    // Checked before the text is set, because rdoOBDays2_Checked clears txtOBdays.
                    rdoOBDays2.IsChecked = true;
                    txtOBdays.Text = deptinfo.days.Replace("일","");
                }

                if(deptinfo.trycnt == "무제한")
                {
                    rdoTrycnt1.IsChecked = true;
                }
                else
                {
                    // Same order as above: the Checked handler clears txtTrycnts, and then the "회"
                    // suffix is stripped from the stored count.
                    rdoTrycnt2.IsChecked = true;
                    txtTrycnts.Text = deptinfo.trycnt.Replace("회", "");
                }

                if (deptinfo.cust_count == "무제한")
                {
                    rdoConcnt1.IsChecked = true;
                }
                else
                {
                    rdoConcnt2.IsChecked = true;
                    // cust_count uses the same "회" suffix as trycnt.
                    txtConcnts.Text = deptinfo.cust_count.Replace("회", "");
                }

                // FindIndex returns -1 when no mentcd matches, so index 0, the placeholder, is
                // shown. Otherwise the +1 skips the placeholder.
                var indexInfo = _arrMentList.FindIndex(item => item.mentcd == deptinfo.ment);
                cboMent.Text = (string)cboMent.Items[indexInfo + 1];

            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("windowDeptDetail showDept Exception :" + ex.Message);
            }
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            
        }

        /// <summary>
        /// Rebuilds every selection list on each call: clear the items, add the placeholder, then
        /// append the rows. Both queries reuse recordset slot 4, so the first row loop must finish
        /// before the second open.
        /// </summary>
        private void initSetting()
        {
            try
            {
                _arrCampKindList = new List<arrCampKindList>();
                cboCampKind.Items.Clear();
                cboCampKind.Items.Add("선택");

                string query = "SELECT * FROM TB_CODEMAST WHERE GUBUN = 'CAMPKIND' AND USE_YN = 'Y' ORDER BY ORDERBY ";
                // A return of 1 is taken as rows being available. Otherwise the combo holds only
                // the placeholder.
                if (Mod_dbmySQL.myRs_Open(4, query) == 1)
                {
                    for (int i = 0; i < Mod_dbmySQL.myRs[4].RecordCount; i++)
                    {
                        var p = new arrCampKindList()
                        {
                            kind1cd = Convert.ToString(Mod_dbmySQL.myRs[4].Fields["CODE"].Value),
                            kind1nm = Convert.ToString(Mod_dbmySQL.myRs[4].Fields["NAME"].Value)
                        };

                        this._arrCampKindList.Add(p);
                        this.cboCampKind.Items.Add(p.kind1nm);
                        // Advances the recordset. The loop runs RecordCount times, so each row is
                        // read once.
                        Mod_dbmySQL.myRs[4].MoveNext();
                    }
                }
                cboCampKind.Text = (string)cboCampKind.Items[0];

                _arrMentList = new List<arrMentList>();
                cboMent.Items.Clear();
                cboMent.Items.Add("선택");

                // Only messages belonging to the current second-level login group are offered.
                query = "SELECT * FROM TB_MENTLIST WHERE USE_YN = 'Y' AND SECOND_GID = '" + gs_GroupLoginCD2 + "'";
                if (Mod_dbmySQL.myRs_Open(4, query) == 1)
                {
                    for (int i = 0; i < Mod_dbmySQL.myRs[4].RecordCount; i++)
                    {
                        var p = new arrMentList()
                        {
                            mentcd = Convert.ToString(Mod_dbmySQL.myRs[4].Fields["MENT_NO"].Value),
                            mentnm = Convert.ToString(Mod_dbmySQL.myRs[4].Fields["MENT_COMMENT"].Value)
                        };

                        this._arrMentList.Add(p);
                        this.cboMent.Items.Add(p.mentcd + ":" + p.mentnm);
                        Mod_dbmySQL.myRs[4].MoveNext();
                    }
                }
                // Resets the selection to the placeholder, so a new entry starts unselected.
                cboMent.Text = (string)cboMent.Items[0];

                //시간 입력 셋팅
                var _arrControls = new[] { cboGapTimeH, cboGapTimeM,cboGapTimeS, cboSTime, cboETime };
                foreach (var c in _arrControls)
                {
                    c.Items.Clear();
                }

                // One loop fills all five combos. The hour combos get i from 0 to 24 (25 items),
                // and the minute and second combos get 0 to 59, each as two digits.
                for (int i = 0; i < 60; i++)
                {
                    if(i <= 24)
                    {
                        cboGapTimeH.Items.Add(i.ToString("D2"));
                        cboSTime.Items.Add(i.ToString("D2"));
                        cboETime.Items.Add(i.ToString("D2"));
                    }
                    cboGapTimeM.Items.Add(i.ToString("D2"));
                    cboGapTimeS.Items.Add(i.ToString("D2"));
                }

                //발신간격
                var _arrControls2 = new[] { cboGapTimeH, cboGapTimeM, cboGapTimeS };
                foreach (var c in _arrControls2)
                {
                    c.Text = (string)c.Items[0];
                }

                //발신시간
                cboSTime.Text = (string)cboSTime.Items[9];
                cboETime.Text = (string)cboETime.Items[18];
            }
            catch(Exception ex)
            {
                Mod_etc.SQL_log("windowDeptDetail initSetting Exception :" + ex.Message);
            }
        }
        private void Window_Closed(object sender, EventArgs e)
        {
            
        }

        private void lbTitle_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, so it is called only in that case.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Placeholder text: an empty box shows its Tag in gray. GotFocus removes it only while the
        /// text still equals the Tag, and LostFocus restores it when the box is left empty.
        /// </summary>
        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            TextBox tb = (TextBox)sender;
            if (string.IsNullOrEmpty(tb.Text))
            {
                tb.Foreground = new SolidColorBrush(Colors.Gray);
                tb.Text = (string)tb.Tag;
            }
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = (TextBox)sender;
            if (tb.Text == (string)tb.Tag)
            {
                tb.Text = string.Empty;
                tb.Foreground = new SolidColorBrush(Colors.Black);
            }
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = (TextBox)sender;
            if (string.IsNullOrEmpty(tb.Text))
            {
                tb.Foreground = new SolidColorBrush(Colors.Gray);
                tb.Text = (string)tb.Tag;
            }
        }

        /// <summary>
        /// Doubles backslashes and single quotes before the value is placed inside a quoted SQL
        /// literal, so "a'b" becomes "a''b". A null value stays null.
        /// </summary>
        private static string sqlText(string value)
        {
            return value?.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Every field is checked before anything is written. Each missing field adds one entry to
        /// _failinfo instead of stopping at the first.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string query;
                string _failinfo = "";
                arrDeptKindList _savingInfo = new arrDeptKindList();

                //분류 확인
                if(cboCampKind.SelectedIndex == 0)
                {
                    _failinfo += ",분류";
                }
                else
                {
                    // SelectedIndex - 1 maps the combo item back to its list entry, past the
                    // placeholder.
                    _savingInfo.campkind = _arrCampKindList[cboCampKind.SelectedIndex - 1].kind1cd;
                }

                //유형명
                if(txtDeptNM.Text.Replace("유형명", "") == "")
                {
                    _failinfo += ",유형명";
                }
                else
                {
                    _savingInfo.deptgnm = txtDeptNM.Text;
                }
                
                //발신시간대
                _savingInfo.stime = cboSTime.Text + "0000";
                _savingInfo.etime = cboETime.Text + "0000";

                //발신간격
                if (rdoGapTime1.IsChecked == true)
                {
                    // Continuous sending is stored as "1", and the H/M/S combos are ignored.
                    _savingInfo.timegap = "1";
                }
                else
                {
                    string _timegap = cboGapTimeH.Text + ":" + cboGapTimeM.Text + ":" + cboGapTimeS.Text;
                    _timegap = Mod_etc.sec_return(_timegap);
                    _savingInfo.timegap = _timegap;

                    //발신간격은 20초 이상만 가능하도록 입력제한
                    if (int.Parse(_timegap) < 20) {
                        _failinfo += ",발신간격";
                    }
                }

                //발신일수
                if (rdoOBDays1.IsChecked == true)
                {
                    // "0" is stored for the unlimited choice. Trycnt and cust_count follow the
                    // same rule.
                    _savingInfo.days = "0";
                }
                else
                {
                    _savingInfo.days = txtOBdays.Text;
                    // Only emptiness is checked here, and the text is stored as entered.
                    if (String.IsNullOrEmpty(_savingInfo.days))
                    {
                        _failinfo += ",발신일수";
                    }
                }

                //발신회수
                if (rdoTrycnt1.IsChecked == true)
                {
                    _savingInfo.trycnt = "0";
                }
                else
                {
                    _savingInfo.trycnt = txtTrycnts.Text;
                    if (String.IsNullOrEmpty(_savingInfo.trycnt))
                    {
                        _failinfo += ",발신횟수";
                    }
                }

                //연결회수
                if (rdoConcnt1.IsChecked == true)
                {
                    _savingInfo.cust_count = "0";
                }
                else
                {
                    _savingInfo.cust_count = txtConcnts.Text;
                    if (String.IsNullOrEmpty(_savingInfo.cust_count))
                    {
                        _failinfo += ",연결횟수";
                    }
                }

                //안내멘트
                if(cboMent.SelectedIndex == 0)
                {
                    _failinfo += ",안내멘트";
                }
                else
                {
                    _savingInfo.ment = _arrMentList[cboMent.SelectedIndex - 1].mentcd;
                }
                

                //입력 값 확인
                if (String.IsNullOrEmpty(_failinfo) == false)
                {
                    // Each entry starts with a comma, so dropping the first character leaves a
                    // clean list: ",분류,안내멘트" becomes "분류,안내멘트".
                    _failinfo = _failinfo.Substring(1);
                    MessageBox.Show("아직 입력 하지 않은 속성값이 있습니다. \r\n" + _failinfo);

                    return;
                }

                
                // No key means a new record.
                if (String.IsNullOrEmpty(SelectdeptID))
                {

                    // Duplicate check: an active row with the same name in the same two login
                    // groups blocks the insert. A return of 1 is taken as a match.
                    query = " SELECT  * FROM TB_DEPT_INFO WHERE 1=1 ";
                    query += " AND PRIMARYGID = '" + gs_GroupLoginCD + "' AND SECONDGID = '" + gs_GroupLoginCD2 + "' ";
                    query += " AND DEPTNAME = '" + sqlText(_savingInfo.deptgnm) + "' AND USE_YN ='Y'";

                    if (Mod_dbmySQL.myRs_Open(4, query) == 1)
                    {
                        MessageBox.Show("추가 하려는그룹명이 존재 합니다. 다시 확인후 추가해주세요.", gs_PROGRAM_LOG, MessageBoxButton.OK);
                        return;
                    }

                    query = " SELECT MAX(DEPTGID) + 1 AS DEPTGID  FROM TB_DEPT_INFO WHERE 1=1 ";
                    query += " AND PRIMARYGID = '" + gs_GroupLoginCD + "' AND SECONDGID = '" + gs_GroupLoginCD2 + "' ";

                    string _GID;
                    // The query already adds 1 to the highest ID; it is zero-padded to four digits, so
                    // 7 becomes "0007". With no type yet (MAX is NULL), or when the query does not
                    // return 1, the first ID is "0001".
                    if (Mod_dbmySQL.myRs_Open(4, query) == 1)
                        _GID = Int32.Parse(Mod_etc.chk_null(Convert.ToString(Mod_dbmySQL.myRs[4].Fields["DEPTGID"].Value), "1")).ToString("0000"); 
                    else
                        _GID = "0001";
                    // New rows start with USE_YN 'Y'. The free-text fields go through sqlText, and
                    // the combo-derived codes are inserted as they are.
                    query = " INSERT INTO TB_DEPT_INFO (PRIMARYGID, SECONDGID, DEPTGID, DEPTNAME, MENT_NO, TIME_CNT, USE_YN, CAMPKIND, STIME, ETIME, OBDAYS, TRYCNT, CUST_COUNT) VALUES ";
                    query += "( '"
                        + gs_GroupLoginCD + "', '"
                        + gs_GroupLoginCD2 + "', '"
                        + _GID + "', "
                        + " '" + sqlText(_savingInfo.deptgnm) + "', '" + _savingInfo.ment + "', '" + _savingInfo.timegap + "', "
                        + " 'Y', '" + _savingInfo.campkind + "', '" + _savingInfo.stime + "', '" + _savingInfo.etime + "',"
                        + " '" + sqlText(_savingInfo.days) + "', '" + sqlText(_savingInfo.trycnt) + "', '" + sqlText(_savingInfo.cust_count) + "') ";                        
                    
                }
                //정보 update
                else
                {
                    // Rewrites every editable column and sets USE_YN back to 'Y'. Rows marked 'D'
                    // are excluded by the WHERE clause, so they stay unchanged.
                    query = "  UPDATE TB_DEPT_INFO SET DEPTNAME = '" + sqlText(_savingInfo.deptgnm) + "', MENT_NO = '" + _savingInfo.ment + "', "
                            + " TIME_CNT = '" + _savingInfo.timegap + "', USE_YN = 'Y', CAMPKIND = '" + _savingInfo.campkind + "', "
                            + " STIME = '" + _savingInfo.stime + "', ETIME = '" + _savingInfo.etime + "', OBDAYS = '" + sqlText(_savingInfo.days) + "',"
                            + " TRYCNT = '" + sqlText(_savingInfo.trycnt) + "', CUST_COUNT = '" + sqlText(_savingInfo.cust_count) + "' ";
                    query += " WHERE PRIMARYGID = '" + gs_GroupLoginCD + "'" ;
                    query += " AND SECONDGID = '" + gs_GroupLoginCD2 + "' AND USE_YN <> 'D' AND DEPTGID = '" + SelectdeptID + "'";
                }

                // A return of 1 from myRs_Execute is treated as success.
                if (Mod_dbmySQL.myRs_Execute(query) == 1)
                {
                    MessageBox.Show("저장되었습니다.", gs_PROGRAM_LOG, MessageBoxButton.OK);
                    this.Close();
                    // Raising Click on the owner control's search button runs its search handler,
                    // so its list reloads after the save.
                    this._ctrlDeptInfo.btnSearch.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                }
                else
                {
                    MessageBox.Show("저장되지 않았습니다. 다시 확인 부탁드립니다..", gs_PROGRAM_LOG, MessageBoxButton.OK);
                }

            }
            catch (Exception ex)
            {
                // Any exception, including a parse failure in the interval check, is both shown to
                // the user and logged.
                MessageBox.Show("저장 중 오류가 발생했습니다: " + ex.Message, MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                Mod_etc.SQL_log("windowDeptDetail btnSave_Click Exception :" + ex.Message);
            }
        }

        /// <summary>
        /// Continuous sending: the interval combos are disabled. Their values remain, but save
        /// ignores them on this branch.
        /// </summary>
        private void rdoGapTime1_Checked(object sender, RoutedEventArgs e)
        {
            cboGapTimeH.IsEnabled = false;
            cboGapTimeM.IsEnabled = false;
            cboGapTimeS.IsEnabled = false;
        }

        /// <summary>
        /// Custom interval: the combos are enabled and reset to "00". This is why showDept applies
        /// the stored values after checking this radio.
        /// </summary>
        private void rdoGapTime2_Checked(object sender, RoutedEventArgs e)
        {
            cboGapTimeH.IsEnabled = true;
            cboGapTimeM.IsEnabled = true;
            cboGapTimeS.IsEnabled = true;

            cboGapTimeH.Text = (string)cboGapTimeH.Items[0];
            cboGapTimeM.Text = (string)cboGapTimeM.Items[0];
            cboGapTimeS.Text = (string)cboGapTimeS.Items[0];
        }

        /// <summary>
        /// Unlimited days: the box is disabled and its text is kept, but save stores "0" instead.
        /// </summary>
        private void rdoOBDays1_Checked(object sender, RoutedEventArgs e)
        {
            txtOBdays.IsEnabled = false;
        }

        /// <summary>
        /// Enables the box and clears it. showDept sets the text only after checking this radio for
        /// that reason.
        /// </summary>
        private void rdoOBDays2_Checked(object sender, RoutedEventArgs e)
        {
            txtOBdays.IsEnabled = true;
            txtOBdays.Text = "";
        }

        private void rdoTrycnt1_Checked(object sender, RoutedEventArgs e)
        {
            txtTrycnts.IsEnabled = false;
        }

        /// <summary>
        /// Same pattern as the days radios, for the try count.
        /// </summary>
        private void rdoTrycnt2_Checked(object sender, RoutedEventArgs e)
        {
            txtTrycnts.IsEnabled = true;
            txtTrycnts.Text = "";
        }

        private void rdoConcnt1_Checked(object sender, RoutedEventArgs e)
        {
            txtConcnts.IsEnabled = false;
        }

        /// <summary>
        /// Same pattern, for the connection count.
        /// </summary>
        private void rdoConcnt2_Checked(object sender, RoutedEventArgs e)
        {
            txtConcnts.IsEnabled = true;
            txtConcnts.Text = "";
        }

        /// <summary>
        /// Rejects any typed input that contains a non-digit character. Setting e.Handled to true
        /// keeps the input out of the box.
        /// </summary>
        private void txtOBdays_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex(@"[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }
    }
}
