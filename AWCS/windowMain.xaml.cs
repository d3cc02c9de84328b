/*
 * Hosts the main shell window, which is borderless. Its constructor places five user controls into
 * the tabs of an outer tab control. Its menu toggle buttons, the F1–F9 shortcuts and the tab
 * selection handler keep three things in step: the outer tab, each control's inner TabMain page
 * and the one checked button. Menu handlers go from a button to a tab pair, while
 * tabControl_SelectionChanged goes from the tabs back to the buttons and shows either the main or
 * the citizen button panel. Closing passes through one confirmation path guarded by _bExit, and
 * after the window has closed a login/logout row is written to the database; other buttons open
 * tool windows that are reused while open, export through the current tab's control, print the
 * window or hand a web address to the shell.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.ComponentModel;

using System.Diagnostics;
using System.Windows.Controls.Primitives;

namespace AWCS
{
    /// <summary>
    /// windowMain.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class windowMain : Window
    {
        /// <summary>
        /// Held so the menu handlers can move its inner TabMain page and btnExcel_Click can call
        /// its export. Each of these control fields is assigned once in the constructor and shown
        /// in one outer tab.
        /// </summary>
        ctrlCust _ctrlCust;
        ctrlHome _ctrlHome;
        /// <summary>
        /// Reached through TabMain by btnARSStts_Click, btnAreaStts_Click, btnDeptStts_Click and
        /// btnCustStts_Click, and by btnExcel_Click through ExcelLoad.
        /// </summary>
        ctrlStts _ctrlStts;
        ctrlCitizen _ctrlCitizen;
        /// <summary>
        /// Outer tab 5 in the menu handlers and in btnExcel_Click; its TabMain pages 0 and 1 map to
        /// btnSttsPerf and btnSttsCalc.
        /// </summary>
        ctrlCitizenStts _ctrlCitizenStts;
        /// <summary>
        /// Tool windows are held so a second click reuses the open instance. A field keeps its old
        /// reference after that window is closed, and the next click replaces it because IsVisible
        /// is then false.
        /// </summary>
        windowMent _windowMent;
        windowManager _windowManager;
        windowAlram _windowAlram;
        // 종료 확인을 거쳤는지 (Window_Closing)
        bool _bExit = false;

        /// <summary>
        /// Builds the window and attaches one control instance to each tab. The logged-in values in
        /// MOD_Define must already be set, because they are read here and in InitSetting.
        /// </summary>
        public windowMain()
        {
            // Must run first, because named elements such as lbSite, btnHome1 and Tab1 are only
            // assigned once the XAML has been loaded; touching them earlier would throw a
            // NullReferenceException.
            InitializeComponent();

            lbSite.Content = MOD_Define.gs_GroupLoginNM;
            
            // Starts with the home button lit, matching index 0, which btnHome1_Click and
            // tabControl_SelectionChanged both tie to btnHome1.
            btnHome1.IsChecked = true;

            // 메뉴 및 사용자 컨트롤 로드
            _ctrlHome = new ctrlHome(this);
            // Each control receives this window so it can reach back into it. Tab1 to Tab5 each
            // get one control, created here and not rebuilt by any code in this class.
            Tab1.Content = _ctrlHome;

            _ctrlCust = new ctrlCust(this);
            Tab2.Content = _ctrlCust;

            _ctrlStts = new ctrlStts(this);
            Tab3.Content = _ctrlStts;

            _ctrlCitizen = new ctrlCitizen(this);
            Tab4.Content = _ctrlCitizen;

            _ctrlCitizenStts = new ctrlCitizenStts(this);
            Tab5.Content = _ctrlCitizenStts;
        }

        #region <<< 프로그램 창 조정 >>>
        private void MinButton_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Shared exit path for the close button and for Window_Closing. Choosing Cancel returns
        /// with _bExit still false, so the window stays open and nothing else changes.
        /// </summary>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("프로그램을 종료 하시겠습니까?", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OKCancel) == MessageBoxResult.Cancel) return;

            // The flag is set before Shutdown so that Window_Closing, if it is raised while the
            // application shuts down, lets the close through instead of cancelling it and asking
            // again.
            _bExit = true;
            Application.Current.Shutdown();
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws an InvalidOperationException unless the left mouse button is down,
            // so the state is checked before the title area starts a window drag.
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }

        // 프로그램 종료
        private void Window_Closed(object sender, EventArgs e)
        {
            // 로그인/로그아웃 로그 DB Insert
            try
            {
                // Runs after the window is gone and builds a single INSERT whose values follow the
                // table's column order: group code, a 14-digit yyyyMMddHHmmss timestamp whose last
                // six digits read 140509 at 2:05:09 PM, the literal '1', then ID, name and login
                // IP. Each string value passes through SqlEscape before it is wrapped in quotes.
                string strsql = "INSERT INTO TB_LOGINOUT_LIST VALUES (";
                strsql += "'" + SqlEscape(MOD_Define.gs_GroupLoginCD) + "', ";
                strsql += " '" + DateTime.Now.ToString("yyyyMMddHHmmss") + "', ";
                strsql += "'1', '" + SqlEscape(MOD_Define.gs_ID) + "',";
                strsql += "'" + SqlEscape(MOD_Define.gs_Name) + "', '" + SqlEscape(MOD_Define.gs_LoginIP) + "')";
                // Any error in building or running the statement is caught below and only logged,
                // so a database failure here does not surface to the user during exit.
                Mod_dbmySQL.myRs_Execute(strsql);
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("windowMain Window_Closed Exception :" + ex.Message);
            }
        }

        // SQL 문자열 값 이스케이프
        private static string SqlEscape(string value)
        {
            // Null is returned unchanged; when Window_Closed concatenates it, C# treats it as an
            // empty string, so the SQL gets an empty quoted value ''.
            if (value == null) return value;
            // Backslashes are doubled first, then every single quote becomes two, so a\b becomes
            // a\\b and it's becomes it''s. A backslash followed by a quote, \', becomes \\'' and
            // so still stays inside the literal.
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }
        #endregion

        // 프로그램 초기화
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Fills the header label once the window has loaded; InitSetting reads only MOD_Define
            // values and logs any exception instead of throwing.
            InitSetting();
        }

        /// <summary>
        /// Catches every close attempt that did not come through the confirmed exit path, such as
        /// Alt+F4 or the system menu.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Alt+F4 등으로 닫을 때도 종료 버튼과 같이 확인 후 종료
            if (!_bExit)
            {
                // The close is cancelled first and then sent to CloseButton_Click, which asks the
                // question and either returns, leaving the window open, or sets _bExit and shuts
                // down. The null event args are never read there.
                e.Cancel = true;
                CloseButton_Click(this, null);
            }
        }

        private void InitSetting()
        {
            try
            {
                // Example: a group name of Center and an ID of u01 produce Center(u01); a null
                // part shows as empty because concatenation treats null as an empty string.
                lbInfo.Content = MOD_Define.gs_GroupLoginNM2 + "(" + MOD_Define.gs_ID + ")";
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("windowMain InitSetting Exception :" + ex.Message);
            }
        }

        private void ToggleButton_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnkakao_Click(object sender, RoutedEventArgs e)
        {
            string strUrl = "https://pf.kakao.com/_example/chat";

            // UseShellExecute = true makes the shell pick the registered handler, normally the
            // default browser, for the address. With it false, Process.Start would try to run the
            // address as a program, and on .NET Core and later false is the default. Exceptions
            // from this call are not caught.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo { FileName = strUrl, UseShellExecute = true });
        }

        // 창 크기 변경시
        private DateTime _lastClickTime;
        /// <summary>
        /// Double-click detection on the title border: two left-button presses no more than 300 ms
        /// apart toggle between maximized and normal. _lastClickTime starts at DateTime.MinValue,
        /// so the first press never toggles. Presses at 0 ms and 250 ms toggle; presses at 0 ms and
        /// 400 ms do not.
        /// </summary>
        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DateTime now = DateTime.Now;
            if ((now - _lastClickTime).TotalMilliseconds <= 300)
            {
                if (this.WindowState == WindowState.Maximized)
                {
                    this.WindowState = WindowState.Normal;
                    // Normal state puts a 5-unit margin around mainBorder, and maximized removes
                    // it, so the border runs to the screen edges when maximized.
                    mainBorder.Margin = new Thickness(5);
                }
                else
                {
                    this.WindowState = WindowState.Maximized;
                    mainBorder.Margin = new Thickness(0);
                }
            }
            // Updated on every press, including one that just toggled, so a third press within 300
            // ms of the second toggles the window back again.
            _lastClickTime = now;
        }

        // 상담사 기본 멘트 관리
        private void btnARSMent_Click(object sender, RoutedEventArgs e)
        {
            // A new window is created when none exists yet or the last one was closed, because
            // IsVisible is then false; otherwise the open one is brought to the front. Show is
            // modeless, so the main window stays usable while it is open.
            if (_windowMent == null || !_windowMent.IsVisible)
            {
                _windowMent = new windowMent(this);
                _windowMent.Show();
            }
            else
            {
                _windowMent.Activate();
            }
        }

        // 레벨별 권한 설정
        private void btnMenInfo_Click(object sender, RoutedEventArgs e)
        {
            // Same reuse pattern as btnARSMent_Click, applied to windowManager.
            if (_windowManager == null || !_windowManager.IsVisible)
            {
                _windowManager = new windowManager(this);
                _windowManager.Show();
            }
            else
            {
                _windowManager.Activate();
            }
        }

        // 문의사항 등록
        private void btnalram_Click(object sender, RoutedEventArgs e)
        {
            // Same reuse pattern as btnARSMent_Click, applied to windowAlram.
            if (_windowAlram == null || !_windowAlram.IsVisible)
            {
                _windowAlram = new windowAlram(this);
                _windowAlram.Show();
            }
            else
            {
                _windowAlram.Activate();
            }
        }

        // 도움말
        private void btnhelp_Click(object sender, RoutedEventArgs e)
        {
            string strUrl = "http://manual.example/upload/AWCS_MANUAL_Ver2.0.pdf";

            // Hands the manual's address to the shell, which opens it in the registered PDF viewer
            // or browser; exceptions from this call are not caught.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo { FileName = strUrl, UseShellExecute = true });
        }

        #region <<< 메뉴 선택시 DOCKPANEL 적용 >>>
        /// <summary>
        /// Every menu handler follows one pattern: check its own button, select the outer tab, for
        /// most also select a page inside that tab's control, and clear the other buttons by hand
        /// so that a single button stays lit.
        /// </summary>
        private void btnHome1_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                btnHome1.IsChecked = true;
                // If tabControl_SelectionChanged is attached to tabControl, changing SelectedIndex
                // raises it at once and it sets the buttons from the tab state. The assignments
                // that follow then leave the same single button checked.
                this.tabControl.SelectedIndex = 0;
                btnCustAdd1.IsChecked = false;
                btnCustList1.IsChecked = false;
                btnDNIS1.IsChecked = false;
                btnDept1.IsChecked = false;
                btnARSStts.IsChecked = false;
                btnAreaStts.IsChecked = false;
                btnCustStts.IsChecked = false;
                btnDeptStts.IsChecked = false;
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("windowMain btnHome1_Click Exception :" + ex.Message);
            }
        }

        private void btnCustAdd1_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                btnCustAdd1.IsChecked = true;
                // The outer tab is set before the inner page. If the outer index changes, the
                // selection handler reads _ctrlCust.TabMain while it still shows its old page and
                // may light that page's button, so the explicit IsChecked lines below decide the
                // final state.
                this.tabControl.SelectedIndex = 1;
                // 다른 메뉴의 첫번째 화면으로 이동
                _ctrlCust.TabMain.SelectedIndex = 0;
                btnHome1.IsChecked = false;
                btnCustList1.IsChecked = false;
                btnDNIS1.IsChecked = false;
                btnDept1.IsChecked = false;
                btnARSStts.IsChecked = false;
                btnAreaStts.IsChecked = false;
                btnCustStts.IsChecked = false;
                btnDeptStts.IsChecked = false;
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("windowMain btnCustAdd1_Click Exception :" + ex.Message);
            }
        }

        private void btnCustList1_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                btnCustList1.IsChecked = true;
                this.tabControl.SelectedIndex = 1;
                // Page 1 of the control in outer tab 1. btnCustAdd1_Click, btnDNIS1_Click and
                // btnDept1_Click use pages 0, 2 and 3 of the same TabMain, in the same order as
                // the F2 to F5 keys.
                _ctrlCust.TabMain.SelectedIndex = 1;
                btnHome1.IsChecked = false;
                btnCustAdd1.IsChecked = false;
                btnDNIS1.IsChecked = false;
                btnDept1.IsChecked = false;
                btnARSStts.IsChecked = false;
                btnAreaStts.IsChecked = false;
                btnCustStts.IsChecked = false;
                btnDeptStts.IsChecked = false;
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("windowMain btnCustList1_Click Exception :" + ex.Message);
            }
        }

        private void btnDNIS1_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                btnDNIS1.IsChecked = true;
                this.tabControl.SelectedIndex = 1;
                _ctrlCust.TabMain.SelectedIndex = 2;
                btnHome1.IsChecked = false;
                btnCustAdd1.IsChecked = false;
                btnCustList1.IsChecked = false;
                btnDept1.IsChecked = false;
                btnARSStts.IsChecked = false;
                btnAreaStts.IsChecked = false;
                btnCustStts.IsChecked = false;
                btnDeptStts.IsChecked = false;
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("windowMain btnDNIS1_Click Exception :" + ex.Message);
            }
        }

        private void btnDept1_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                btnDNIS1.IsChecked = false;
                btnDept1.IsChecked = true;
                this.tabControl.SelectedIndex = 1;
                _ctrlCust.TabMain.SelectedIndex = 3;
                btnHome1.IsChecked = false;
                btnCustAdd1.IsChecked = false;
                btnCustList1.IsChecked = false;
                btnARSStts.IsChecked = false;
                btnAreaStts.IsChecked = false;
                btnCustStts.IsChecked = false;
                btnDeptStts.IsChecked = false;
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("windowMain btnDept1_Click Exception :" + ex.Message);
            }
        }

        /// <summary>
        /// Outer tab 2 page map: page 0 is btnARSStts, 1 is btnAreaStts, 2 is btnDeptStts and 3 is
        /// btnCustStts. Window_KeyDown follows this order with F6 to F9.
        /// </summary>
        private void btnARSStts_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                btnDept1.IsChecked = false;
                this.tabControl.SelectedIndex = 2;
                _ctrlStts.TabMain.SelectedIndex = 0;
                btnHome1.IsChecked = false;
                btnCustAdd1.IsChecked = false;
                btnCustList1.IsChecked = false;
                btnARSStts.IsChecked = true;
                btnAreaStts.IsChecked = false;
                btnCustStts.IsChecked = false;
                btnDeptStts.IsChecked = false;
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("windowMain btnARSStts_Click Exception :" + ex.Message);
            }
        }

        private void btnCustStts_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                btnDept1.IsChecked = false;
                this.tabControl.SelectedIndex = 2;
                _ctrlStts.TabMain.SelectedIndex = 3;
                btnHome1.IsChecked = false;
                btnCustAdd1.IsChecked = false;
                btnCustList1.IsChecked = false;
                btnARSStts.IsChecked = false;
                btnAreaStts.IsChecked = false;
                btnCustStts.IsChecked = true;
                btnDeptStts.IsChecked = false;
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("windowMain btnCustStts_Click Exception :" + ex.Message);
            }
        }

        private void btnAreaStts_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                btnDept1.IsChecked = false;
                this.tabControl.SelectedIndex = 2;
                _ctrlStts.TabMain.SelectedIndex = 1;
                btnHome1.IsChecked = false;
                btnCustAdd1.IsChecked = false;
                btnCustList1.IsChecked = false;
                btnARSStts.IsChecked = false;
                btnAreaStts.IsChecked = true;
                btnCustStts.IsChecked = false;
                btnDeptStts.IsChecked = false;
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("windowMain btnAreaStts_Click Exception :" + ex.Message);
            }
        }

        private void btnDeptStts_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                btnDept1.IsChecked = false;
                this.tabControl.SelectedIndex = 2;
                _ctrlStts.TabMain.SelectedIndex = 2;
                btnHome1.IsChecked = false;
                btnCustAdd1.IsChecked = false;
                btnCustList1.IsChecked = false;
                btnARSStts.IsChecked = false;
                btnAreaStts.IsChecked = false;
                btnCustStts.IsChecked = false;
                btnDeptStts.IsChecked = true;
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("windowMain btnDeptStts_Click Exception :" + ex.Message);
            }
        }
        #endregion

        #region <<< 엑셀 다운로드 [동기] 버튼 클릭 >>>
        /// <summary>
        /// Dispatches on the outer tab. Tab 0 shows a message, tabs 1 and 4 call ExcelExport, tabs
        /// 2 and 5 call ExcelLoad on the control shown there, and any other index does nothing.
        /// Nothing here catches exceptions from these calls.
        /// </summary>
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            if (this.tabControl.SelectedIndex == 0)
            {
                MessageBox.Show("HOME화면 에서는 엑셀을 사용 할 수 없습니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
            }

            // 프로그램등록
            else if (this.tabControl.SelectedIndex == 1)
            {
                _ctrlCust.ExcelExport();
            }

            // 기본통계
            else if (this.tabControl.SelectedIndex == 2)
            {
                _ctrlStts.ExcelLoad();
            }

            // 민원보고서
            else if (this.tabControl.SelectedIndex == 4)
            {
                _ctrlCitizen.ExcelExport();
            }

            // 민원통계
            else if (this.tabControl.SelectedIndex == 5)
            {
                _ctrlCitizenStts.ExcelLoad();
            }
        }
        #endregion

        #region <<< 출력 버튼 클릭 >>>
        /// <summary>
        /// After the user confirms the dialog, prints the whole window as it is drawn, including
        /// whichever tab is showing; a false or null dialog result prints nothing. "AWCS" is the
        /// job description passed to the print queue.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Windows.Controls.PrintDialog printDialog = new System.Windows.Controls.PrintDialog();
                bool? result = printDialog.ShowDialog();
                if (result == true)
                {
                    printDialog.PrintVisual(this, "AWCS");
                }
            }
            catch (Exception ex)
            {
                // Print failures are logged through Mod_etc.SQL_log and are not shown to the user.
                Mod_etc.SQL_log("windowMain btnPrint_Click Exception :" + ex.Message);
            }
        }
        #endregion


        #region <<< 민원담당자 페이지 선택시 이벤트 핸들러 >>>
        /// <summary>
        /// Citizen section: outer tab 4 uses page 0 of _ctrlCitizen, and outer tab 5 uses pages 0
        /// and 1 of _ctrlCitizenStts. The panel that holds these three buttons is made visible by
        /// tabControl_SelectionChanged when index 4 or 5 is selected.
        /// </summary>
        private void btnCitizenInfo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                btnDept1.IsChecked = false;
                this.tabControl.SelectedIndex = 4;
                _ctrlCitizen.TabMain.SelectedIndex = 0;
                btnHome1.IsChecked = false;
                btnCustAdd1.IsChecked = false;
                btnCustList1.IsChecked = false;
                btnARSStts.IsChecked = false;
                btnAreaStts.IsChecked = false;
                btnCustStts.IsChecked = false;
                btnDeptStts.IsChecked = false;
                btnCitizenInfo.IsChecked = true;
                btnSttsPerf.IsChecked = false;
                btnSttsCalc.IsChecked = false;
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("windowMain btnCitizenInfo_Click Exception :" + ex.Message);
            }
        }

        private void btnSttsPerf_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                btnDept1.IsChecked = false;
                this.tabControl.SelectedIndex = 5;
                _ctrlCitizenStts.TabMain.SelectedIndex = 0;
                btnHome1.IsChecked = false;
                btnCustAdd1.IsChecked = false;
                btnCustList1.IsChecked = false;
                btnARSStts.IsChecked = false;
                btnAreaStts.IsChecked = false;
                btnCustStts.IsChecked = false;
                btnDeptStts.IsChecked = false;
                btnCitizenInfo.IsChecked = false;
                btnSttsPerf.IsChecked = true;
                btnSttsCalc.IsChecked = false;
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("windowMain btnSttsPerf_Click Exception :" + ex.Message);
            }
        }

        private void btnSttsCalc_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                btnDept1.IsChecked = false;
                this.tabControl.SelectedIndex = 5;
                _ctrlCitizenStts.TabMain.SelectedIndex = 1;
                btnHome1.IsChecked = false;
                btnCustAdd1.IsChecked = false;
                btnCustList1.IsChecked = false;
                btnARSStts.IsChecked = false;
                btnAreaStts.IsChecked = false;
                btnCustStts.IsChecked = false;
                btnDeptStts.IsChecked = false;
                btnCitizenInfo.IsChecked = false;
                btnSttsPerf.IsChecked = false;
                btnSttsCalc.IsChecked = true;
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("windowMain btnSttsCalc_Click Exception :" + ex.Message);
            }
        }
        #endregion

        // F1~F9 단축키
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Maps F1–F9 onto the menu handlers, calling them directly with null event args, which
            // they do not read. e.Handled is not set, so the key still travels on to other
            // handlers, and any other key does nothing here.
            switch (e.Key)
            {
                case Key.F1:
                    btnHome1_Click(this, null);
                    break;
                case Key.F2:
                    btnCustAdd1_Click(this, null);
                    break;
                case Key.F3:
                    btnCustList1_Click(this, null);
                    break;
                case Key.F4:
                    btnDNIS1_Click(this, null);
                    break;
                case Key.F5:
                    btnDept1_Click(this, null);
                    break;
                case Key.F6:
                    btnARSStts_Click(this, null);
                    break;
                case Key.F7:
                    btnAreaStts_Click(this, null);
                    break;
                case Key.F8:
                    btnDeptStts_Click(this, null);
                    break;
                case Key.F9:
                    btnCustStts_Click(this, null);
                    break;
                default:
                    break;
            }
        }

        // 탭 바뀔때
        private void tabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Maps the tab state back to the buttons: the outer index picks the section, and
                // for indices 1, 2 and 5 the inner TabMain index picks the button. Indices 0–2
                // show mainMenuButtonPanel, indices 4 and 5 show citizenMenuButtonPanel, and index
                // 3 matches no branch.
                var tabControl = sender as TabControl;
                // The as-cast gives null when sender is not a TabControl, and in that case nothing
                // changes.
                if (tabControl != null)
                {
                    int selectedIndex = tabControl.SelectedIndex;
                    // Home clears every section button, including the citizen ones, and brings
                    // back the main panel.
                    if (selectedIndex == 0)
                    {
                        btnHome1.IsChecked = true;
                        btnCustAdd1.IsChecked = false;
                        btnCustList1.IsChecked = false;
                        btnDNIS1.IsChecked = false;
                        btnDept1.IsChecked = false;
                        btnARSStts.IsChecked = false;
                        btnAreaStts.IsChecked = false;
                        btnCustStts.IsChecked = false;
                        btnDeptStts.IsChecked = false;
                        btnCitizenInfo.IsChecked = false;
                        btnSttsPerf.IsChecked = false;
                        btnSttsCalc.IsChecked = false;

                        mainMenuButtonPanel.Visibility = Visibility.Visible;
                        citizenMenuButtonPanel.Visibility = Visibility.Collapsed;
                    }
                    else if (selectedIndex == 1)
                    {
                        // Example: outer index 1 with _ctrlCust.TabMain on page 2 checks only
                        // btnDNIS1. An inner index outside 0–3, such as -1 when no page is
                        // selected, matches no branch and leaves the buttons and panels as they
                        // were.
                        int selectedTabIndex = _ctrlCust.TabMain.SelectedIndex;
                        if (selectedTabIndex == 0)
                        {
                            btnHome1.IsChecked = false;
                            btnCustAdd1.IsChecked = true;
                            btnCustList1.IsChecked = false;
                            btnDNIS1.IsChecked = false;
                            btnDept1.IsChecked = false;
                            btnARSStts.IsChecked = false;
                            btnAreaStts.IsChecked = false;
                            btnCustStts.IsChecked = false;
                            btnDeptStts.IsChecked = false;
                            btnCitizenInfo.IsChecked = false;
                            btnSttsPerf.IsChecked = false;
                            btnSttsCalc.IsChecked = false;

                            mainMenuButtonPanel.Visibility = Visibility.Visible;
                            citizenMenuButtonPanel.Visibility = Visibility.Collapsed;
                        }
                        else if (selectedTabIndex == 1)
                        {
                            btnHome1.IsChecked = false;
                            btnCustAdd1.IsChecked = false;
                            btnCustList1.IsChecked = true;
                            btnDNIS1.IsChecked = false;
                            btnDept1.IsChecked = false;
                            btnARSStts.IsChecked = false;
                            btnAreaStts.IsChecked = false;
                            btnCustStts.IsChecked = false;
                            btnDeptStts.IsChecked = false;
                            btnCitizenInfo.IsChecked = false;
                            btnSttsPerf.IsChecked = false;
                            btnSttsCalc.IsChecked = false;

                            mainMenuButtonPanel.Visibility = Visibility.Visible;
                            citizenMenuButtonPanel.Visibility = Visibility.Collapsed;
                        }
                        else if (selectedTabIndex == 2)
                        {
                            btnHome1.IsChecked = false;
                            btnCustAdd1.IsChecked = false;
                            btnCustList1.IsChecked = false;
                            btnDNIS1.IsChecked = true;
                            btnDept1.IsChecked = false;
                            btnARSStts.IsChecked = false;
                            btnAreaStts.IsChecked = false;
                            btnCustStts.IsChecked = false;
                            btnDeptStts.IsChecked = false;
                            btnCitizenInfo.IsChecked = false;
                            btnSttsPerf.IsChecked = false;
                            btnSttsCalc.IsChecked = false;

                            mainMenuButtonPanel.Visibility = Visibility.Visible;
                            citizenMenuButtonPanel.Visibility = Visibility.Collapsed;
                        }
                        else if (selectedTabIndex == 3)
                        {
                            btnHome1.IsChecked = false;
                            btnCustAdd1.IsChecked = false;
                            btnCustList1.IsChecked = false;
                            btnDNIS1.IsChecked = false;
                            btnDept1.IsChecked = true;
                            btnARSStts.IsChecked = false;
                            btnAreaStts.IsChecked = false;
                            btnCustStts.IsChecked = false;
                            btnDeptStts.IsChecked = false;
                            btnCitizenInfo.IsChecked = false;
                            btnSttsPerf.IsChecked = false;
                            btnSttsCalc.IsChecked = false;

                            mainMenuButtonPanel.Visibility = Visibility.Visible;
                            citizenMenuButtonPanel.Visibility = Visibility.Collapsed;
                        }
                    }
                    else if (selectedIndex == 2)
                    {
                        // Same page map as the menu handlers: 0 ARS, 1 Area, 2 Dept, 3 Cust. For
                        // example, page 3 checks only btnCustStts and shows the main panel.
                        int selectedTabIndex = _ctrlStts.TabMain.SelectedIndex;
                        if (selectedTabIndex == 0)
                        {
                            btnHome1.IsChecked = false;
                            btnCustAdd1.IsChecked = false;
                            btnCustList1.IsChecked = false;
                            btnDNIS1.IsChecked = false;
                            btnDept1.IsChecked = false;
                            btnARSStts.IsChecked = true;
                            btnAreaStts.IsChecked = false;
                            btnCustStts.IsChecked = false;
                            btnDeptStts.IsChecked = false;
                            btnCitizenInfo.IsChecked = false;
                            btnSttsPerf.IsChecked = false;
                            btnSttsCalc.IsChecked = false;

                            mainMenuButtonPanel.Visibility = Visibility.Visible;
                            citizenMenuButtonPanel.Visibility = Visibility.Collapsed;
                        }
                        else if (selectedTabIndex == 1)
                        {
                            btnHome1.IsChecked = false;
                            btnCustAdd1.IsChecked = false;
                            btnCustList1.IsChecked = false;
                            btnDNIS1.IsChecked = false;
                            btnDept1.IsChecked = false;
                            btnARSStts.IsChecked = false;
                            btnAreaStts.IsChecked = true;
                            btnCustStts.IsChecked = false;
                            btnDeptStts.IsChecked = false;

                            mainMenuButtonPanel.Visibility = Visibility.Visible;
                            citizenMenuButtonPanel.Visibility = Visibility.Collapsed;
                        }
                        else if (selectedTabIndex == 2)
                        {
                            btnHome1.IsChecked = false;
                            btnCustAdd1.IsChecked = false;
                            btnCustList1.IsChecked = false;
                            btnDNIS1.IsChecked = false;
                            btnDept1.IsChecked = false;
                            btnARSStts.IsChecked = false;
                            btnAreaStts.IsChecked = false;
                            btnDeptStts.IsChecked = true;
                            btnCustStts.IsChecked = false;
                            btnCitizenInfo.IsChecked = false;
                            btnSttsPerf.IsChecked = false;
                            btnSttsCalc.IsChecked = false;

                            mainMenuButtonPanel.Visibility = Visibility.Visible;
                            citizenMenuButtonPanel.Visibility = Visibility.Collapsed;
                        }
                        else if (selectedTabIndex == 3)
                        {
                            btnHome1.IsChecked = false;
                            btnCustAdd1.IsChecked = false;
                            btnCustList1.IsChecked = false;
                            btnDNIS1.IsChecked = false;
                            btnDept1.IsChecked = false;
                            btnARSStts.IsChecked = false;
                            btnAreaStts.IsChecked = false;
                            btnDeptStts.IsChecked = false;
                            btnCustStts.IsChecked = true;
                            btnCitizenInfo.IsChecked = false;
                            btnSttsPerf.IsChecked = false;
                            btnSttsCalc.IsChecked = false;

                            mainMenuButtonPanel.Visibility = Visibility.Visible;
                            citizenMenuButtonPanel.Visibility = Visibility.Collapsed;
                        }
                    }
                    else if (selectedIndex == 4)
                    {
                        // Outer tab 4 has no page check; it always lights btnCitizenInfo and swaps
                        // the citizen panel in for the main one.
                        btnHome1.IsChecked = false;
                        btnCustAdd1.IsChecked = false;
                        btnCustList1.IsChecked = false;
                        btnDNIS1.IsChecked = false;
                        btnDept1.IsChecked = false;
                        btnARSStts.IsChecked = false;
                        btnAreaStts.IsChecked = false;
                        btnCustStts.IsChecked = false;
                        btnDeptStts.IsChecked = false;
                        btnCitizenInfo.IsChecked = true;
                        btnSttsPerf.IsChecked = false;
                        btnSttsCalc.IsChecked = false;

                        mainMenuButtonPanel.Visibility = Visibility.Collapsed;
                        citizenMenuButtonPanel.Visibility = Visibility.Visible;
                    }
                    else if (selectedIndex == 5)
                    {
                        // Page 0 lights btnSttsPerf and page 1 lights btnSttsCalc; any other page
                        // leaves the buttons and panels unchanged.
                        int selectedTabIndex = _ctrlCitizenStts.TabMain.SelectedIndex;
                        if (selectedTabIndex == 0)
                        {
                            btnHome1.IsChecked = false;
                            btnCustAdd1.IsChecked = false;
                            btnCustList1.IsChecked = false;
                            btnDNIS1.IsChecked = false;
                            btnDept1.IsChecked = false;
                            btnARSStts.IsChecked = false;
                            btnAreaStts.IsChecked = false;
                            btnCustStts.IsChecked = false;
                            btnDeptStts.IsChecked = false;
                            btnCitizenInfo.IsChecked = false;
                            btnSttsPerf.IsChecked = true;
                            btnSttsCalc.IsChecked = false;

                            mainMenuButtonPanel.Visibility = Visibility.Collapsed;
                            citizenMenuButtonPanel.Visibility = Visibility.Visible;
                        }
                        else if (selectedTabIndex == 1)
                        {
                            btnHome1.IsChecked = false;
                            btnCustAdd1.IsChecked = false;
                            btnCustList1.IsChecked = false;
                            btnDNIS1.IsChecked = false;
                            btnDept1.IsChecked = false;
                            btnARSStts.IsChecked = false;
                            btnAreaStts.IsChecked = false;
                            btnCustStts.IsChecked = false;
                            btnDeptStts.IsChecked = false;
                            btnCitizenInfo.IsChecked = false;
                            btnSttsPerf.IsChecked = false;
                            btnSttsCalc.IsChecked = true;

                            mainMenuButtonPanel.Visibility = Visibility.Collapsed;
                            citizenMenuButtonPanel.Visibility = Visibility.Visible;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, so a failed sync leaves the tab change
                // in place with whatever button state was already set.
                Mod_etc.SQL_log("windowMain tabControl_SelectionChanged Exception :" + ex.Message);
            }
        }
    }
}
