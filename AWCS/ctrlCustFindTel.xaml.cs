/*
 * Looks up calls by phone number for up to four independent cases. Each case has a number, a date,
 * an hour and minute, and a result filter. Loading fills the group, time and result combo boxes.
 * Searching builds one UNION ALL query over monthly call tables, runs it and a grouped count query
 * on a worker thread, then binds the rows to DataGrid1 and the per-caller counts to DataGrid2.
 * Double-clicking a count row hands its number to the owning ctrlCust and triggers that control's
 * own search button.
 */
using Microsoft.Win32;
using static AWCS.MOD_Define;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace AWCS
{
    /// <summary>
    /// ctrlCustFindTel.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ctrlCustFindTel : UserControl
    {
        #region GLOBAL
        /// <summary>
        /// Kept so the double-click handler can write into ctrlCust's phone box and raise its
        /// search click.
        /// </summary>
        private windowMain _windowMain = null;
        private ctrlCust _ctrlCust = null;
        /// <summary>
        /// Filled inside the worker task in Query and bound to DataGrid1 only after the task
        /// completes.
        /// </summary>
        private List<arrCustFindTel> _arrCustFindTel { get; set; }
        private List<arrCustFindTelCnt> _arrCustFindTelCnt { get; set; }
        /// <summary>
        /// Kept index-aligned with cboSecond's items, because Query reads secondCD using
        /// cboSecond.SelectedIndex.
        /// </summary>
        private List<arrSecondList> _arrSecondList { get; set; }
        #endregion

        #region INITIALIZE
        public ctrlCustFindTel(windowMain windowMain1, ctrlCust ctrlCust1)
        {
            InitializeComponent();

            _windowMain = windowMain1;
            _ctrlCust = ctrlCust1;
        }
        /// <summary>
        /// Loaded can fire again when the control is re-shown, so initSetting clears every list and
        /// combo before refilling them to avoid duplicates.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            initSetting();
        }
        #endregion

        #region FUNCTION
        /// <summary>
        /// INIT SETTING
        /// </summary>
        private void initSetting()
        {
            try
            {
                string SQL = "";
                int searchIDX = 0;
                _arrSecondList = new List<arrSecondList>();

                cboSecond.Items.Clear();
                cboSecond.Items.Add("전체");

                SQL = " SELECT * FROM TB_CUST_GROUP WHERE USE_YN = 'Y'";

                // Uses recordset slot 3, the same slot Query reads from.
                if (Mod_dbmySQL.myRs_Open(3, SQL) == 1)
                {
                    for (int i = 0; i < Mod_dbmySQL.myRs[3].RecordCount; i++)
                    {
                        arrSecondList secondItem = new arrSecondList
                        {
                            secondCD = Convert.ToString(Mod_dbmySQL.myRs[3].Fields["SECOND_GID"].Value),
                            secondNM = Convert.ToString(Mod_dbmySQL.myRs[3].Fields["SECOND_NAME"].Value)
                        };

                        // With search flag "3", the group matching the login's group name is
                        // remembered so the combo can be locked to it below.
                        if (MOD_Define.gs_SearchFlag == "3" && secondItem.secondNM == MOD_Define.gs_GroupLoginNM2)
                        {
                            searchIDX = i;
                        }

                        cboSecond.Items.Add(secondItem.secondNM);

                        _arrSecondList.Add(secondItem);
                        Mod_dbmySQL.myRs[3].MoveNext();
                    }
                }

                // The all entry is inserted after the loop so that both the list and the combo
                // have it at index 0, keeping their indexes aligned.
                _arrSecondList.Insert(0, new arrSecondList
                {
                    secondCD = "all",
                    secondNM = "전체"
                });

                if (MOD_Define.gs_SearchFlag != "3")
                {
                    cboSecond.Text = cboSecond.Items[0] as string;
                }
                else
                {
                    // The +1 skips the all entry at combo index 0. If no name matched, searchIDX
                    // stays 0 and the first real group is chosen.
                    cboSecond.Text = cboSecond.Items[searchIDX + 1] as string;
                    cboSecond.IsEnabled = false;
                }

                //기본값으로 오늘로 지정.
                dpt1.SelectedDate = dpt2.SelectedDate = dpt3.SelectedDate = dpt4.SelectedDate = DateTime.Today;

                ComboBox[] cboBoxArr = { cboHH1, cboHH2, cboHH3, cboHH4, cboMM1, cboMM2, cboMM3, cboMM4, cboResult1, cboResult2, cboResult3, cboResult4 };
                foreach (ComboBox cbo in cboBoxArr)
                {
                    cbo.Items.Clear();
                }

                // One loop fills hours 0–23 and minutes 0–59. D2 pads values so that 5 becomes
                // "05", which Query later concatenates directly into a yyyyMMddHHmmss string.
                for (int i = 0; i < 60; i++)
                {
                    if (i < 24)
                    {
                        cboHH1.Items.Add(i.ToString("D2"));
                        cboHH2.Items.Add(i.ToString("D2"));
                        cboHH3.Items.Add(i.ToString("D2"));
                        cboHH4.Items.Add(i.ToString("D2"));
                    }
                    cboMM1.Items.Add(i.ToString("D2"));
                    cboMM2.Items.Add(i.ToString("D2"));
                    cboMM3.Items.Add(i.ToString("D2"));
                    cboMM4.Items.Add(i.ToString("D2"));
                }

                cboHH1.Text = cboHH1.Items[0] as string;
                cboHH2.Text = cboHH2.Items[0] as string;
                cboHH3.Text = cboHH3.Items[0] as string;
                cboHH4.Text = cboHH4.Items[0] as string;
                cboMM1.Text = cboMM1.Items[0] as string;
                cboMM2.Text = cboMM2.Items[0] as string;
                cboMM3.Text = cboMM3.Items[0] as string;
                cboMM4.Text = cboMM4.Items[0] as string;

                var items = new[] { "전체", "받음", "안받음" };
                items.ToList().ForEach(item => cboResult1.Items.Add(item));
                items.ToList().ForEach(item => cboResult2.Items.Add(item));
                items.ToList().ForEach(item => cboResult3.Items.Add(item));
                items.ToList().ForEach(item => cboResult4.Items.Add(item));

                foreach (ComboBox cbo in cboBoxArr)
                {
                    if (cbo.Items.Count > 0) { cbo.Text = cbo.Items[0] as string; }
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged, so the combos may be left partly filled.
                Mod_etc.SQL_log("ctrlCustFindTel initSetting Exception :" + ex.Message);
            }
        }
        /// <summary>
        /// Together with the two focus handlers, this shows the Tag text as a gray placeholder
        /// while the box is empty, and removes it when the user focuses the box.
        /// </summary>
        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            TextBox txtBox = (TextBox)sender;
            if (string.IsNullOrEmpty(txtBox.Text))
            {
                txtBox.Foreground = new SolidColorBrush(Colors.Gray);
                txtBox.Text = (string)txtBox.Tag;
            }
        }
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox txtBox = (TextBox)sender;
            if (txtBox.Text == (string)txtBox.Tag)
            {
                txtBox.Text = string.Empty;
                txtBox.Foreground = new SolidColorBrush(Colors.Black);
            }
        }
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txtBox = (TextBox)sender;
            if (string.IsNullOrEmpty(txtBox.Text))
            {
                txtBox.Foreground = new SolidColorBrush(Colors.Gray);
                txtBox.Text = (string)txtBox.Tag;
            }
        }
        #endregion

        #region QUERY
        private async void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            string defaultText = "전화번호 입력";
            // Removing the placeholder text makes a box that only shows the hint count as empty.
            // The search is skipped when all four boxes are empty.
            if (txtTel1.Text.Replace(defaultText, "") == "" && txtTel2.Text.Replace(defaultText, "") == "" && txtTel3.Text.Replace(defaultText, "") == "" && txtTel4.Text.Replace(defaultText, "") == "") { return; }

            await Query();
           
        }
        private async Task Query()
        {
            try
            {
                // Parallel arrays indexed by case 0–3. A case whose strTel stays empty is left out
                // of the query.
                string[] strTB = { "", "", "", "" };
                string[] strTel = { "", "", "", "" };
                string[] strEndTime = { "", "", "", "" };
                string[] strStartTime = { "", "", "", "" };
                string[] strResult = { "", "", "", "" };
                // These labels become the NM column of each SELECT, so every result row shows
                // which case produced it.
                string[] strNM = { "CASE 1", "CASE 2", "CASE 3", "CASE 4" };

                DatePicker[] dptArr = { dpt1, dpt2, dpt3, dpt4 };
                TextBox[] txtTelArr = { txtTel1, txtTel2, txtTel3, txtTel4 };
                ComboBox[] cboResults = { cboResult1, cboResult2, cboResult3, cboResult4 };
                ComboBox[] cboHHArr = { cboHH1, cboHH2, cboHH3, cboHH4 };
                ComboBox[] cboMMArr = { cboMM1, cboMM2, cboMM3, cboMM4 };

                // Clearing the grids first means they stay empty if the query throws or builds no
                // SQL.
                this.DataGrid1.ItemsSource = null;
                this.DataGrid2.ItemsSource = null;

                string SQL = "";
                string defaultText = "전화번호 입력";

                for (int i = 0; i < 4; i++)
                {
                    if (txtTelArr[i].Text.Replace(defaultText, "") != "")
                    {
                        // The table name comes from the month of the selected date, so each case
                        // can read a different monthly table.
                        strTB[i] = "TB_CALL_" + dptArr[i].SelectedDate.Value.ToString("yyyyMM");
                        // Dashes and line breaks are stripped, and backslashes and single quotes
                        // are doubled, so the number can sit inside the quoted SQL literal below.
                        strTel[i] = txtTelArr[i].Text.Replace("-", "").Replace("\r\n", "").Replace("\\", "\\\\").Replace("'", "''");
                        // The end time is fixed at second 59 of the chosen minute. With hour 14
                        // and minute 30, the end is …143059 and the start, one minute earlier, is
                        // …142959. The inclusive BETWEEN therefore covers 61 seconds.
                        strEndTime[i] = dptArr[i].SelectedDate.Value.ToString("yyyyMMdd") + cboHHArr[i].Text + cboMMArr[i].Text + "59";
                        DateTime endTime = DateTime.ParseExact(strEndTime[i], "yyyyMMddHHmmss", null);
                        strStartTime[i] = endTime.AddMinutes(-1).ToString("yyyyMMddHHmmss");
                        // Stores the index of the result filter: 0 means no filter, 1 means RESULT
                        // 13 only, and 2 means everything except 13.
                        strResult[i] = cboResults[i].SelectedIndex.ToString();
                    }
                }

                for (int i = 0; i < 4; i++)
                {
                    if (!string.IsNullOrEmpty(strTel[i]))
                    {
                        // UNION ALL keeps duplicate rows when cases overlap, so each overlapping
                        // call adds to the counts in SQL2.
                        if (SQL != "") { SQL += " UNION ALL "; }

                        SQL += " SELECT '" + strNM[i] + "' AS NM, CALLDATETIME, TELNO, DNIS, RESULT, CUST_KEY, DUR FROM  ";
                        SQL += strTB[i];
                        SQL += " WHERE 1 = 1 ";
                        // Rows with RESULT 0 are always excluded, whatever the result filter says.
                        SQL += " AND CALLDATETIME BETWEEN '" + strStartTime[i] + "' AND '" + strEndTime[i] + "' AND RESULT <> '0' ";
                        SQL += " AND DNIS = '" + strTel[i] + "' ";

                        // The same group filter applies to every case. Index 0 is the all entry,
                        // which adds no condition.
                        if (cboSecond.SelectedIndex != 0) { SQL += " AND SECOND_GID =  '" + _arrSecondList[cboSecond.SelectedIndex].secondCD + "'"; }
                        if (strResult[i] == "1") { SQL += " AND RESULT IN ('13') "; }
                        else if (strResult[i] == "2") { SQL += " AND RESULT NOT IN ('13') "; }
                    }
                }

                // A number made only of dashes or line breaks becomes empty after cleaning, so
                // even after the click check no case may remain.
                if (SQL == "") { return; }

                // Wraps the union as a derived table and counts calls per TELNO and CUST_KEY, with
                // the most frequent callers first.
                string SQL2 = " SELECT TELNO, COUNT(*) AS CNT, CUST_KEY FROM ( " + SQL + " ) TT GROUP BY TELNO, CUST_KEY ORDER BY CNT DESC ";

                // Database reads run off the UI thread. The lambda's only return is true, so any
                // exception surfaces at the await and reaches the catch below.
                if (await Task.Run(() =>
                {
                    _arrCustFindTel = new List<arrCustFindTel>();
                    _arrCustFindTelCnt = new List<arrCustFindTelCnt>();

                    if (Mod_dbmySQL.myRs_Open(3, SQL) == 1)
                    {
                        for (int i = 0; i < Mod_dbmySQL.myRs[3].RecordCount; i++)
                        {
                            string obtime = Convert.ToString(Mod_dbmySQL.myRs[3].Fields["CALLDATETIME"].Value);
                            // After the first two characters are dropped, yyMMddHHmmss has 12
                            // characters. The inserts go from right to left so earlier positions
                            // don't shift, giving yy-MM-dd HH:mm:ss.
                            obtime = obtime.Substring(2).Insert(10, ":").Insert(8, ":").Insert(6, " ").Insert(4, "-").Insert(2, "-");

                            string result;
                            // RESULT 13 is the value the filter treats as the first status option.
                            // Every other value shows as the second.
                            if (Convert.ToString(Mod_dbmySQL.myRs[3].Fields["RESULT"].Value) == "13")
                            {
                                result = "받음";
                            }
                            else
                            {
                                result = "안받음";
                            }

                            arrCustFindTel callItem = new arrCustFindTel
                            {
                                idx = i + 1,
                                kind = Convert.ToString(Mod_dbmySQL.myRs[3].Fields["NM"].Value),
                                obtime = obtime,
                                dnis = Mod_etc.TelNo_Ins(Convert.ToString(Mod_dbmySQL.myRs[3].Fields["DNIS"].Value)),
                                telno = Mod_etc.TelNo_Ins(Convert.ToString(Mod_dbmySQL.myRs[3].Fields["TELNO"].Value)),
                                result = result,
                                dur = Mod_etc.time_return(long.Parse(Convert.ToString(Mod_dbmySQL.myRs[3].Fields["DUR"].Value)))
                            };

                            _arrCustFindTel.Add(callItem);
                            Mod_dbmySQL.myRs[3].MoveNext();
                        }
                    }

                    // Slot 3 is reopened here, so the first result set must be fully read before
                    // this point.
                    if (Mod_dbmySQL.myRs_Open(3, SQL2) == 1)
                    {
                        for (int i = 0; i < Mod_dbmySQL.myRs[3].RecordCount; i++)
                        {
                            string cnt = Convert.ToString(Mod_dbmySQL.myRs[3].Fields["CNT"].Value);

                            arrCustFindTelCnt cntItem = new arrCustFindTelCnt
                            {
                                telno = Mod_etc.TelNo_Ins(Convert.ToString(Mod_dbmySQL.myRs[3].Fields["TELNO"].Value)),
                                obcnt = int.Parse(cnt).ToString("N0"),
                                custKey = Mod_etc.TelNo_Ins(Convert.ToString(Mod_dbmySQL.myRs[3].Fields["CUST_KEY"].Value))
                            };

                            _arrCustFindTelCnt.Add(cntItem);
                            Mod_dbmySQL.myRs[3].MoveNext();
                        }
                    }

                    return true;

                }))
                {
                    // Runs back on the UI thread after the await, so the grids can be bound
                    // directly.
                    this.DataGrid1.ItemsSource = this._arrCustFindTel;
                    this.DataGrid1.Items.Refresh();

                    this.DataGrid2.ItemsSource = this._arrCustFindTelCnt;
                    this.DataGrid2.Items.Refresh();
                }


            }
            catch (Exception ex)
            {
                // Shows the error to the user and logs it. The grids stay cleared.
                MessageBox.Show("조회 중 오류가 발생했습니다: " + ex.Message, MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                Mod_etc.SQL_log("ctrlCustFindTel Query Exception :" + ex.Message);
            }
        }
        #endregion

        private void DataGrid2_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                arrCustFindTelCnt selectedCnt = ((DataGrid)sender).SelectedItem as arrCustFindTelCnt;

                if (selectedCnt != null)
                {
                    // Dashes added by TelNo_Ins are removed. Raising Click runs ctrlCust's own
                    // search handler for this number.
                    _ctrlCust.txtTelno.Text = selectedCnt.telno.Replace("-", "");
                    _ctrlCust.btnSearch.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlCustFindTel DataGrid2_PreviewMouseDoubleClick Exception :" + ex.Message);
            }
        }
    }
}
