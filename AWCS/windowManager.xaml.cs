/*
 * Administers the manager accounts stored in TB_MANAGER_INFO. It lists them in DataGrid1 and adds,
 * edits and deletes them, and it resets an account's password or login-failure count. On load,
 * initSetting fills the department combo from TB_CUST_GROUP and Query fills the grid. Picking a
 * grid row stores its MAN_ID in SelectManID and copies the row into the edit controls through
 * ManDetail. The static lists _arrGroupList and _arrCitizenGroupList are filled in the same loops
 * as cboSecond and cboCitizenGroup, so a combo's SelectedIndex is also an index into its list.
 * When MOD_Define.gs_SearchFlag is "3", both the department list and the grid are limited to the
 * login's own SECOND_GID.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace AWCS
{
    /// <summary>
    /// windowManager.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class windowManager : Window
    {
        windowMain _windowMain;
        /// <summary>
        /// MAN_ID of the grid row last selected; an empty string means no row is chosen. The
        /// update, delete and both reset handlers stop with a message while it is empty, and
        /// DataClear sets it back to empty.
        /// </summary>
        private string SelectManID = "";

        public windowManager(windowMain mainWindow)
        {
            InitializeComponent();

            _windowMain = mainWindow;
        }

        /// <summary>
        /// Doubles backslashes and then single quotes so the value can sit inside a single-quoted
        /// SQL literal, e.g. O'Ne\x becomes O''Ne\\x. A null value is returned unchanged.
        /// </summary>
        private static string SqlText(string value)
        {
            if (value == null)
            {
                return value;
            }
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }

        // 그룹 조회(rdoAuthor3)일 때 선택된 민원 그룹 코드
        private string CitizenGid()
        {
            // Returns the CITIZEN_GID at the combo's selected position only when group authority
            // is checked, the citizen list has been loaded and an item is selected. Otherwise it
            // returns an empty string, which the add and update handlers pass as the CITIZENGID
            // argument.
            if (rdoAuthor3.IsChecked == true && _arrCitizenGroupList != null && cboCitizenGroup.SelectedIndex >= 0)
            {
                return _arrCitizenGroupList[cboCitizenGroup.SelectedIndex].citizenGid;
            }
            return "";
        }

        /// <summary>
        /// Loads active departments (USE_YN = 'Y'), ordered by SECOND_GID, into _arrGroupList and
        /// cboSecond, then preselects the login's own department. Every query in this window reuses
        /// recordset slot 6 of Mod_dbmySQL.
        /// </summary>
        private void initSetting()
        {
            try
            {
                cboSecond.Items.Clear();

                _arrGroupList = new List<MOD_Define.arrGroupList>();

                string sql = " SELECT * FROM TB_CUST_GROUP WHERE USE_YN = 'Y'";
                // With search flag "3", only the login's own department is listed.
                if (MOD_Define.gs_SearchFlag == "3")
                {
                    sql += " AND SECOND_GID = '" + SqlText(MOD_Define.gs_GroupLoginCD2) + "'";
                }
                sql += "ORDER BY SECOND_GID ";


                // Stays 0 when no row matches gs_GroupLoginCD2, so the first department is
                // preselected.
                int index = 0;
                if (Mod_dbmySQL.myRs_Open(6, sql) == 1)
                {
                    // Rows are read in order with MoveNext. Because i is also the position in
                    // cboSecond.Items, _arrGroupList stays aligned with the combo.
                    for(int i=0;i< Mod_dbmySQL.myRs[6].RecordCount; i++)
                    {
                        MOD_Define.arrGroupList m = new MOD_Define.arrGroupList
                        {
                            primarygid = Convert.ToString(Mod_dbmySQL.myRs[6].Fields["PRIMARY_GID"].Value),
                            primarynm = Convert.ToString(Mod_dbmySQL.myRs[6].Fields["PRIMARY_NAME"].Value),
                            secondgid = Convert.ToString(Mod_dbmySQL.myRs[6].Fields["SECOND_GID"].Value),
                            secondnm = Convert.ToString(Mod_dbmySQL.myRs[6].Fields["SECOND_NAME"].Value)
                        };
                        _arrGroupList.Add(m);
                        cboSecond.Items.Add(m.secondnm);
                        if(m.secondgid == MOD_Define.gs_GroupLoginCD2)
                        {
                            index = i;
                        }
                        Mod_dbmySQL.myRs[6].MoveNext();
                    }
                }


                // With no rows, Items[0] throws; the exception is only logged and cboSecond stays
                // empty.
                cboSecond.Text = (string)cboSecond.Items[index];
                if (MOD_Define.gs_SearchFlag == "3")
                {
                    // Restricted logins can't switch departments; with only their department
                    // listed, index is 0 anyway.
                    cboSecond.IsEnabled = false;
                }

            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("windowManager initSetting Exception :" + ex.Message);
            }
        }

        /// <summary>
        /// Static, so these lists are shared by every windowManager instance; each load replaces a
        /// list with a new one rather than editing it.
        /// </summary>
        static List<MOD_Define.arrGroupList> _arrGroupList { get; set; }
        static List<MOD_Define.arrCitizenGroupList> _arrCitizenGroupList { get; set; }
        static List<MOD_Define.arrManagerList> _arrManagerList { get; set; }

        /// <summary>
        /// Only with group authority (rdoAuthor3) are citizen groups loaded, matched by the parent
        /// group's name against the selected department name. Otherwise the group box just copies
        /// the department text. The list is refilled when the department selection changes and
        /// when rdoAuthor3 is checked.
        /// </summary>
        private void cboSecond_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            try
            {
                cboCitizenGroup.Items.Clear();

                if (rdoAuthor3.IsChecked == true)
                {
                    // A fresh list on each call, so positions from a previously chosen department
                    // never carry over into CitizenGid.
                    _arrCitizenGroupList = new List<MOD_Define.arrCitizenGroupList>();

                    string sql = " SELECT A.*, B.CITIZEN_NAME AS PARENT_NAME FROM TB_CITIZEN_GROUP A LEFT JOIN TB_CITIZEN_GROUP B ON (A.PARENT_GID = B.CITIZEN_GID)";
                    // Citizen groups are matched by their parent's CITIZEN_NAME equal to the
                    // department's display name, not by a code. If cboSecond has no selection,
                    // SelectedItem is null and the resulting exception is caught and logged.
                    sql += " WHERE A.USE_YN = 'Y' AND B.CITIZEN_NAME = '"+ SqlText(cboSecond.SelectedItem.ToString()) +"' ";
                    sql += " ORDER BY CITIZEN_GID";
                    if (Mod_dbmySQL.myRs_Open(6, sql) == 1)
                    {
                        for (int i = 0; i < Mod_dbmySQL.myRs[6].RecordCount; i++)
                        {
                            MOD_Define.arrCitizenGroupList m = new MOD_Define.arrCitizenGroupList
                            {
                                citizenGid = Convert.ToString(Mod_dbmySQL.myRs[6].Fields["CITIZEN_GID"].Value),
                                citizenName = Convert.ToString(Mod_dbmySQL.myRs[6].Fields["CITIZEN_NAME"].Value),
                                level = Convert.ToString(Mod_dbmySQL.myRs[6].Fields["Level"].Value),
                                parentGid = Convert.ToString(Mod_dbmySQL.myRs[6].Fields["PARENT_GID"].Value)
                            };
                            _arrCitizenGroupList.Add(m);
                            cboCitizenGroup.Items.Add(m.citizenName);
                            Mod_dbmySQL.myRs[6].MoveNext();
                        }
                    }

                    // Selects the first group. If the department has no citizen groups, Items[0]
                    // throws and is logged, leaving the combo empty.
                    cboCitizenGroup.Text = (string)cboCitizenGroup.Items[0];
                }
                else
                {
                    // Without group authority, the combo only mirrors the department name, and
                    // CitizenGid returns empty.
                    cboCitizenGroup.Text = cboSecond.Text;
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("windowManager cboSecond_SelectionChanged Exception :" + ex.Message);
            }
        }

        /// <summary>
        /// initSetting must fill _arrGroupList before any add, update or grid selection, because
        /// those index it by cboSecond.SelectedIndex or by SECOND_GID.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            initSetting();
            Query();
        }

        private void Window_Closed(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Lets the window be dragged by its title label while the left button is held.
        /// </summary>
        private void lbTitle_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }

        /// <summary>
        /// 창 닫기 버튼
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// These three handlers make a placeholder: Tag holds the hint text, which is shown in gray
        /// while the box is empty and removed on focus.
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
            // Clears only text equal to the hint, so real input is kept when the box regains
            // focus.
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

        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Query();
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("windowManager btnSearch_Click Exception :" + ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds _arrManagerList from TB_MANAGER_INFO joined to TB_CUST_GROUP and rebinds
        /// DataGrid1. ItemsSource is set to null first and the list is replaced rather than edited,
        /// so the grid takes the new rows. With no rows the grid shows an empty list.
        /// </summary>
        private void Query()
        {
            try
            {
                // A.USE_YN is aliased as YN because both joined tables have a USE_YN column, and
                // the account's own flag is the one shown.
                string sql = " SELECT *, A.USE_YN AS YN FROM TB_MANAGER_INFO A JOIN TB_CUST_GROUP B ON ( A.SECONDGID = B.SECOND_GID) ";
                // WHERE 1 = 1 lets the optional department filter always be appended with AND.
                sql += " WHERE 1 = 1";

                if (MOD_Define.gs_SearchFlag == "3")
                {
                    sql += " AND A.SECONDGID = '" + SqlText(MOD_Define.gs_GroupLoginCD2) + "'";
                }

                DataGrid1.ItemsSource = null;

                _arrManagerList = new List<MOD_Define.arrManagerList>();

                if (Mod_dbmySQL.myRs_Open(6, sql) == 1)
                {
                    for (int i = 0; i < Mod_dbmySQL.myRs[6].RecordCount; i++)
                    {
                        string loginDate = Convert.ToString(Mod_dbmySQL.myRs[6].Fields["LOGIN_DATE"].Value);
                        if (loginDate != "")
                        {
                            // Turns an 8-digit yyyyMMdd value into yy/MM/dd. For example, 12345678
                            // loses two digits to give 345678, gets a slash at offset 4 (3456/78)
                            // and then at 2 (34/56/78). Inserting the later slash first keeps the
                            // earlier offset valid.
                            loginDate = loginDate.Substring(2).Insert(4, "/").Insert(2, "/");
                        }

                        string pwdChgDate = Convert.ToString(Mod_dbmySQL.myRs[6].Fields["PWD_CHG_DATE"].Value);

                        if (pwdChgDate != "")
                        {
                            // The same conversion for the password change date; the password reset
                            // handler stores an empty value here, which stays blank.
                            pwdChgDate = pwdChgDate.Substring(2).Insert(4, "/").Insert(2, "/");
                        }

                        MOD_Define.arrManagerList m = new MOD_Define.arrManagerList
                        {
                            idx = i+1,
                            manid = Convert.ToString(Mod_dbmySQL.myRs[6].Fields["MAN_ID"].Value),
                            mannm = Convert.ToString(Mod_dbmySQL.myRs[6].Fields["MAN_NAME"].Value),
                            lastlogin = loginDate,
                            loginfail = Convert.ToString(Mod_dbmySQL.myRs[6].Fields["PWD_FAIL_CNT"].Value),
                            pwch = pwdChgDate,
                            useyn = Convert.ToString(Mod_dbmySQL.myRs[6].Fields["YN"].Value),
                            searchLevel = Convert.ToString(Mod_dbmySQL.myRs[6].Fields["W_AUTH"].Value),
                            citizengid = Convert.ToString(Mod_dbmySQL.myRs[6].Fields["CITIZENGID"].Value),
                            secondgid = Convert.ToString(Mod_dbmySQL.myRs[6].Fields["SECONDGID"].Value),
                            secondnm = Convert.ToString(Mod_dbmySQL.myRs[6].Fields["SECOND_NAME"].Value)
                        };

                        _arrManagerList.Add(m);
                        Mod_dbmySQL.myRs[6].MoveNext();


                    }
                }

                DataGrid1.ItemsSource = _arrManagerList;
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("windowManager Query Exception :" + ex.Message);
            }
        }

        /// <summary>
        /// Validates the inputs in order and stops at the first missing one. The new account gets
        /// the group codes of the department chosen in cboSecond and starts with a failure count
        /// of 0.
        /// </summary>
        private void btnManAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MOD_Define.arrManagerList m = new MOD_Define.arrManagerList();

                // Replace strips the placeholder hint, so a box that still shows only the hint
                // counts as empty.
                if (txtManID.Text.Replace("내용 입력", "") == "")
                {
                    MessageBox.Show("사용자 ID를 입력해주세요.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    return;
                }
                else
                {
                    m.manid = txtManID.Text;
                }

                if (txtManNM.Text.Replace("내용 입력", "") == "")
                {
                    MessageBox.Show("사용자 명을 입력해주세요.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    return;
                }
                else
                {
                    m.mannm = txtManNM.Text;
                }

                if (rdoAuthor1.IsChecked == false && rdoAuthor2.IsChecked == false && rdoAuthor3.IsChecked == false)
                {
                    MessageBox.Show("조회 권한을 선택해주세요.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    return;
                }

                // Maps the authority radio to a W_AUTH code: rdoAuthor1 gives 2, rdoAuthor2 gives
                // 3 and rdoAuthor3 gives 5. ManDetail maps these codes back.
                if (rdoAuthor1.IsChecked == true)
                {
                    m.searchLevel = "2";
                }
                else if (rdoAuthor2.IsChecked == true)
                {
                    m.searchLevel = "3";
                }
                else
                {
                    m.searchLevel = "5";
                }

                if (rdoUSEY.IsChecked == false && rdoUSEN.IsChecked == false)
                {
                    MessageBox.Show("사용 유무를 선택해주세요.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    return;
                }

                if (rdoUSEY.IsChecked == true)
                {
                    m.useyn = "Y";
                }
                else
                {
                    m.useyn = "N";
                }

                // Checks for a duplicate MAN_ID across all departments. A return of 1 is treated
                // as an existing account, and the message names its department via the joined
                // SECOND_NAME.
                string sql = " SELECT * FROM TB_MANAGER_INFO A LEFT JOIN TB_CUST_GROUP B ON ( A.SECONDGID = B.SECOND_GID) WHERE MAN_ID = '" + SqlText(txtManID.Text) + "'";
                if (Mod_dbmySQL.myRs_Open(6, sql) == 1)
                {
                    string strDept = Convert.ToString(Mod_dbmySQL.myRs[6].Fields["SECOND_NAME"].Value);
                    MessageBox.Show("대상자가 등록이 되어있습니다.\r\n 등록부서 : " + strDept, MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    return;
                }

                // cboSecond.SelectedIndex indexes _arrGroupList because initSetting filled both
                // together. With no selection it is -1; the indexer then throws, and the exception
                // is caught and logged.
                MOD_Define.arrGroupList g = _arrGroupList[cboSecond.SelectedIndex];
                sql = " INSERT INTO TB_MANAGER_INFO (PRIMARYGID, SECONDGID, MAN_ID, MAN_NAME, MAN_PW, PWD_FAIL_CNT, W_AUTH, USE_YN, CITIZENGID ) VALUES ( ";
                sql += " '" + SqlText(g.primarygid) + "', '" + SqlText(g.secondgid) + "', '" + SqlText(m.manid) + "', '" + SqlText(m.mannm) + "', ";
                // The single ? is filled from the extra argument given to myRs_Execute,
                // CitizenGid(), which is empty unless group authority and a citizen group are
                // chosen.
                sql += " '" + Mod_etc.PasswordHash(m.mannm) + "', '0', '" + m.searchLevel + "', '" + m.useyn + "', ?) ";

                if (Mod_dbmySQL.myRs_Execute(sql, CitizenGid()) == 1)
                {
                    // On success the grid is requeried before the form is cleared, and DataClear
                    // also empties SelectManID.
                    Query();
                    DataClear();
                    MessageBox.Show("대상자가 등록이 되었습니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                }
                else
                {
                    MessageBox.Show("대상자가 등록에 실패 했습니다. 확인 부탁드립니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("windowManager btnManAdd_Click Exception :" + ex.Message);
            }
        }

        /// <summary>
        /// 대상자 수정 버튼
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnManUpdate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MOD_Define.arrManagerList m = new MOD_Define.arrManagerList();

                // A grid selection is required. The WHERE clause uses SelectManID, not txtManID,
                // so editing the ID box does not change which account is updated or its MAN_ID.
                if (SelectManID == "")
                {
                    MessageBox.Show("대상자가 선택되지 않았습니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    return;
                }

                // The remaining validation and the authority mapping are the same as in
                // btnManAdd_Click.
                if (txtManID.Text.Replace("내용 입력", "") == "")
                {
                    MessageBox.Show("사용자 ID를 입력해주세요.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    return;
                }
                else
                {
                    m.manid = txtManID.Text;
                }

                if (txtManNM.Text.Replace("내용 입력", "") == "")
                {
                    MessageBox.Show("사용자 명을 입력해주세요.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    return;
                }
                else
                {
                    m.mannm = txtManNM.Text;
                }

                if (rdoAuthor1.IsChecked == false && rdoAuthor2.IsChecked == false && rdoAuthor3.IsChecked == false)
                {
                    MessageBox.Show("조회 권한을 선택해주세요.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    return;
                }

                if (rdoAuthor1.IsChecked == true)
                {
                    m.searchLevel = "2";
                }
                else if (rdoAuthor2.IsChecked == true)
                {
                    m.searchLevel = "3";
                }
                else
                {
                    m.searchLevel = "5";
                }

                if (rdoUSEY.IsChecked == false && rdoUSEN.IsChecked == false)
                {
                    MessageBox.Show("사용 유무를 선택해주세요.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    return;
                }

                if (rdoUSEY.IsChecked == true)
                {
                    m.useyn = "Y";
                }
                else
                {
                    m.useyn = "N";
                }

                // CITIZENGID is again the ? filled from CitizenGid(), so saving an account without
                // group authority writes an empty code.
                string sql = " UPDATE TB_MANAGER_INFO SET " +
                             " SECONDGID = '"+ SqlText(_arrGroupList[cboSecond.SelectedIndex].secondgid) +"', " +
                             " MAN_NAME = '"+ SqlText(m.mannm) +"', " +
                             " W_AUTH = '"+ m.searchLevel +"'," +
                             " USE_YN  = '"+ m.useyn +"'," +
                             " CITIZENGID = ?" +
                             " WHERE MAN_ID = '"+ SqlText(SelectManID) +"'";

                if (Mod_dbmySQL.myRs_Execute(sql, CitizenGid()) == 1)
                {
                    Query();
                    DataClear();
                    MessageBox.Show("대상자가 수정 되었습니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                }
                else
                {
                    MessageBox.Show("대상자가 수정에 실패 했습니다. 확인 부탁드립니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("windowManager btnManUpdate_Click Exception :" + ex.Message);
            }
        }

        /// <summary>
        /// 대상자 삭제 버튼
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnManDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Confirmation comes first; the selection is checked only after the user presses
                // OK.
                MessageBoxResult result = MessageBox.Show("해당 대상자를 삭제 하시겠습니까?", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OKCancel);
                if (result == MessageBoxResult.OK)
                {
                    if(SelectManID == "")
                    {
                        MessageBox.Show("대상자가 선택되지 않았습니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                        return;
                    }

                    // Deletes by the stored SelectManID; the grid is requeried on success.
                    string sql = " DELETE FROM TB_MANAGER_INFO WHERE MAN_ID = '" + SqlText(SelectManID) + "'";

                    if(Mod_dbmySQL.myRs_Execute(sql) == 1)
                    {
                        Query();
                        DataClear();
                        MessageBox.Show("대상자가 삭제 되었습니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    }
                    else
                    {
                        MessageBox.Show("대상자가 삭제에 실패 했습니다. 확인 부탁드립니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    }
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("windowManager btnManDelete_Click Exception :" + ex.Message);
            }
        }

        /// <summary>
        /// Sets PWD_FAIL_CNT to 0 and stamps LOGIN_DATE with today as yyyyMMdd, the format Query
        /// reformats for display. The grid is not requeried here, so the shown values change on the
        /// next Query.
        /// </summary>
        private void btnManLogin_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MessageBoxResult result = MessageBox.Show("해당 사용자의 로그인 실패 횟수를 초기화 하시겠습니까?", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OKCancel);
                if (result == MessageBoxResult.OK)
                {
                    if (SelectManID == "")
                    {
                        MessageBox.Show("대상자가 선택되지 않았습니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                        return;
                    }

                    string sql = " UPDATE TB_MANAGER_INFO SET " +
                                 " PWD_FAIL_CNT = '0', " +
                                 " LOGIN_DATE = '" + System.DateTime.Today.ToString("yyyyMMdd") + "'" +
                                 " WHERE  MAN_ID = '" + SqlText(SelectManID) + "'";

                    if (Mod_dbmySQL.myRs_Execute(sql) == 1)
                    {
                        DataClear();
                        MessageBox.Show("로그인 실패 횟수 초기화 되었습니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    }
                    else
                    {
                        MessageBox.Show("로그인 실패 횟수 초기화 되지 않았습니다. 확인 부탁드립니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    }
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("windowManager btnManLogin_Click Exception :" + ex.Message);
            }
        }

        /// <summary>
        /// Returns both text boxes to the placeholder state by writing the hint text and graying
        /// it, unchecks every radio and forgets the selection. TextBox_GotFocus clears a box only
        /// if this literal equals its Tag.
        /// </summary>
        private void DataClear()
        {
            try
            {
                txtManID.Text = "내용 입력";
                txtManNM.Text = "내용 입력";
                txtManNM.Foreground = new SolidColorBrush(Colors.Gray);
                txtManID.Foreground = new SolidColorBrush(Colors.Gray);
                rdoAuthor1.IsChecked = false;
                rdoAuthor2.IsChecked = false;
                rdoAuthor3.IsChecked = false;
                rdoUSEN.IsChecked = false;
                rdoUSEY.IsChecked = false;
                SelectManID = "";
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("windowManager DataClear Exception :" + ex.Message);
            }
        }

        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DataClear();
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("windowManager btnClear_Click Exception :" + ex.Message);
            }
        }

        /// <summary>
        /// 대상자 화면 구성
        /// </summary>
        /// <param name="Man"></param>
        private void ManDetail(MOD_Define.arrManagerList Man)
        {
            try
            {
                // Finds the department by SECOND_GID in _arrGroupList, whose positions match
                // cboSecond.Items. An unknown code leaves the department combo unchanged.
                int index = _arrGroupList.FindIndex(item => item.secondgid == Man.secondgid);
                if (index >= 0)
                {
                    cboSecond.Text = (string)cboSecond.Items[index];
                }

                txtManID.Text = Man.manid;
                txtManID.Foreground = Brushes.Black;
                txtManNM.Text = Man.mannm;
                txtManNM.Foreground = Brushes.Black;

                // W_AUTH 5 and 3 select the third and second radios; any other value, including
                // empty, falls back to rdoAuthor1.
                if (Man.searchLevel == "5")
                    rdoAuthor3.IsChecked = true;
                else if (Man.searchLevel == "3")
                    rdoAuthor2.IsChecked = true;
                else
                    rdoAuthor1.IsChecked = true;

                // _arrCitizenGroupList is loaded for the department under group authority.
                int indexCit = _arrCitizenGroupList == null || Man.searchLevel != "5" ? -1 : _arrCitizenGroupList.FindIndex(item => item.citizenGid == Man.citizengid);
                // cboCitizenGroup changes only for a level-5 account whose code is in the list as
                // last loaded; otherwise the combo keeps its current text.
                if (indexCit >= 0)
                {
                    cboCitizenGroup.Text = (string)cboCitizenGroup.Items[indexCit];
                }

                // Any value other than Y is shown as not in use.
                if (Man.useyn == "Y")
                    rdoUSEY.IsChecked = true;
                else
                    rdoUSEN.IsChecked = true;

            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("windowManager ManDetail Exception :" + ex.Message);
            }
        }

        /// <summary>
        /// A change that leaves no row, or an item that is not an arrManagerList, is ignored, and
        /// the previous SelectManID is kept.
        /// </summary>
        private void DataGrid1_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            try
            {
                MOD_Define.arrManagerList m = DataGrid1.SelectedItem as MOD_Define.arrManagerList;

                if (m != null)
                {
                    SelectManID = m.manid;
                    ManDetail(m);
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("windowManager DataGrid1_SelectedCellsChanged Exception :" + ex.Message);
            }
        }

        /// <summary>
        /// 비밀번호 초기화
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnManPW_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MessageBoxResult result = MessageBox.Show("해당 사용자의 비밀번호를 초기화 하시겠습니까?", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OKCancel);
                if (result == MessageBoxResult.OK)
                {
                    if (SelectManID == "")
                    {
                        MessageBox.Show("대상자가 선택되지 않았습니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                        return;
                    }
                    
                    // The new MAN_PW is Mod_etc.PasswordHash of the ID itself, which matches the
                    // message that the password equals the ID. PWD_CHG_DATE is emptied and
                    // LOGIN_DATE is set to today as yyyyMMdd.
                    string sql = " UPDATE TB_MANAGER_INFO SET " +
                                 " MAN_PW = '" + Mod_etc.PasswordHash(SelectManID) + "', " +
                                 " PWD_CHG_DATE ='', " +
                                 " LOGIN_DATE = '" + System.DateTime.Today.ToString("yyyyMMdd") + "'" +
                                 " WHERE  MAN_ID = '" + SqlText(SelectManID) + "'";

                    if (Mod_dbmySQL.myRs_Execute(sql) == 1)
                    {
                        DataClear();
                        MessageBox.Show("로그인 비밀번호 초기화 완료 되었습니다.\r\n비밀번호는 대상자의 아이디와 같습니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    }
                    else
                    {
                        MessageBox.Show("로그인 비밀번호 초기화가 되지 않았습니다. 다시 확인 부탁드립니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    }
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("windowManager btnManPW_Click Exception :" + ex.Message);
            }
        }

        /// <summary>
        /// Clears and enables the citizen combo, then reloads it for the current department. It
        /// does this by calling the selection handler directly with a null event argument, which
        /// that handler never reads.
        /// </summary>
        private void rdoAuthor3_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                cboCitizenGroup.Text = "";
                cboCitizenGroup.IsEnabled = true;
                // 선택된 부서의 민원 그룹 목록
                cboSecond_SelectionChanged(cboSecond, null);
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("windowManager rdoAuthor3_Checked Exception :" + ex.Message);
            }
        }

        /// <summary>
        /// Disabling the combo is enough when saving, because CitizenGid checks rdoAuthor3 and
        /// returns empty once it is unchecked.
        /// </summary>
        private void rdoAuthor3_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                cboCitizenGroup.Text = "";
                cboCitizenGroup.IsEnabled = false;
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("windowManager rdoAuthor3_Unchecked Exception :" + ex.Message);
            }
        }
    }

}
