/*
 * Provides a WPF user control with two tabs that share one date range, held in the dpt1_1 (start)
 * and dpt1_2 (end) date pickers. Each tab gets its child view the first time it is selected:
 * ctrlCitizenSttsPerf on tab 0 and ctrlCitizenSttsCalc on tab 1. Each child receives the main
 * window and this control. A set of toggle buttons fills the date range for a single month, a
 * quarter, a half-year, the whole current year or today, and unchecks the other buttons so one
 * choice stays highlighted. The search and Excel export calls pass through to the child of the
 * selected tab, so that tab's selection handler must have run first.
 */
using System;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Data.SqlClient;
using System.Windows.Markup;

namespace AWCS
{
    /// <summary>
    /// ctrlCitizenStts.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ctrlCitizenStts : UserControl
    {
        /// <summary>
        /// Main window reference, kept only so it can be passed to each child view when it is
        /// created.
        /// </summary>
        windowMain _windowMain;
        /// <summary>
        /// Null until tab 1 is first selected; then it holds the view placed in Tab2 and reused on
        /// later visits.
        /// </summary>
        ctrlCitizenSttsCalc _ctrlCitizenSttsCalc;
        /// <summary>
        /// Null until tab 0 is first selected; then it holds the view placed in Tab1 and reused on
        /// later visits.
        /// </summary>
        ctrlCitizenSttsPerf _ctrlCitizenSttsPerf;

        /// <summary>
        /// Builds the control with both pickers set to today, so a search run before any range
        /// button is pressed covers a single day.
        /// </summary>
        public ctrlCitizenStts(windowMain windowMain1)
        {
            InitializeComponent();
            _windowMain = windowMain1;

            // The Korean language tag makes the pickers format and display dates in Korean.
            dpt1_1.Language = XmlLanguage.GetLanguage("ko-KR");
            dpt1_2.Language = XmlLanguage.GetLanguage("ko-KR");

            // Start and end both begin at today, which matches the today button that the Loaded
            // handler marks as checked.
            dpt1_1.SelectedDate = DateTime.Today;
            dpt1_2.SelectedDate = DateTime.Today;

        }

        /// <summary>
        /// Applies the Korean language to the pickers again once the control is loaded into the
        /// visual tree.
        /// </summary>
        private void UserControl_Loaded(Object sender, RoutedEventArgs e)
        {
            dpt1_1.Language = XmlLanguage.GetLanguage("ko-KR");
            dpt1_2.Language = XmlLanguage.GetLanguage("ko-KR");

            // Setting IsChecked from code does not raise Click, so btntoday_Click does not run
            // here; the button is only highlighted to match the dates the constructor already set.
            btntoday.IsChecked = true;
        }

        /// <summary>
        /// This relies on the view for the current tab having been created by
        /// TabMain_SelectionChanged. Any exception, including one thrown by the awaited Query, is
        /// shown to the user and written to the SQL log.
        /// </summary>
        private async void btnSearch_Click(object sender, RoutedEventArgs e)
        {
          
            // Because Query is awaited inside the try, an exception it throws is rethrown here and
            // caught below, even though the handler is async void.
            try
            {


                // Any index other than 0 or 1 makes the search do nothing.
                int selectedIndex = TabMain.SelectedIndex;


                if (selectedIndex == 0)
                {
                   // Throws a NullReferenceException, caught below, if tab 0's view has not been
                   // created yet.
                   await _ctrlCitizenSttsPerf.Query();

                }
                else if (selectedIndex == 1)
                {

                  await _ctrlCitizenSttsCalc.Query();


                }
               

            }
            catch (Exception ex)
            {

                // Of the handlers here, search is the only one that shows its error to the user;
                // the others only log.
                MessageBox.Show("조회 중 오류가 발생했습니다: " + ex.Message, MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                Mod_etc.SQL_log("ctrlStts btnSearch_Click Exception :" + ex.Message);
            }
        }

        /// <summary>
        /// Selects the first half of the current year: checks months 1–6 and sets the range from
        /// January 1 to June 30.
        /// </summary>
        private void btnbefore_Click(object sender, RoutedEventArgs e)
        {
            try
            {



                // The year is turned into text so it can be joined with a fixed month-day and
                // parsed, giving for example "<year>-01-01".
                string year = DateTime.Today.Year.ToString();
                // 버튼 클릭
                if (btnbefore.IsChecked == true)
                {

                    foreach (var btn in new ToggleButton[] { btn1, btn2, btn3, btn4, btn5, btn6 })
                    {
                        // Months 1–6 are highlighted to show which months the half-year covers.
                        btn.IsChecked = true;
                    }
                    // DatePicker에 날짜 설정
                    dpt1_1.SelectedDate = DateTime.Parse(year + "-01-01");
                    // June 30 is the last day of the first half in every year, so no leap-year
                    // check is needed.
                    dpt1_2.SelectedDate = DateTime.Parse(year + "-06-30");
                }
                else
                {
                    //이벤트 버튼 체크 해제
                    foreach (var btn in new ToggleButton[] { btn1, btn2, btn3, btn4, btn5, btn6 })
                    {
                        // Unchecking the half-year button clears only the month highlights; the
                        // picker dates stay as they were.
                        btn.IsChecked = false;
                    }

                }

                // 기타 버튼 체크해제
                foreach (var btn in new ToggleButton[] { btn7, btn8, btn9 , btn10, btn11, btn12 ,  btnafter , btnall, btnquarter1 , btnquarter2 , btnquarter3 ,btnquarter4 , btntoday})
                {
                    // Every other range button is cleared, including the second half, whole year,
                    // quarters and today, so only this selection looks active.
                    btn.IsChecked = false;
                }

            }
            catch (Exception ex)
            {

                // Failures are only written to the SQL log and are not shown to the user.
                Mod_etc.SQL_log("ctrlStts btnbefore_Click Exception :" + ex.Message);
            }
        }

        /// <summary>
        /// Mirrors btnbefore_Click for the second half: months 7–12 and July 1 to December 31 of
        /// the current year.
        /// </summary>
        private void btnafter_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string year = DateTime.Today.Year.ToString();
                // 버튼 클릭
                if (btnafter.IsChecked == true)
                {

                    // Months 7–12 are the months of the second half.
                    foreach (var btn in new ToggleButton[] { btn7, btn8, btn9, btn10, btn11, btn12 })
                    {
                        btn.IsChecked = true;
                    }
                    // DatePicker에 날짜 설정
                    dpt1_1.SelectedDate = DateTime.Parse(year + "-07-01");
                    // December 31 is always the last day of the year, so the end date is fixed
                    // text.
                    dpt1_2.SelectedDate = DateTime.Parse(year + "-12-31");
                }
                else
                {
                    //이벤트 버튼 체크 해제
                    foreach (var btn in new ToggleButton[] { btn7, btn8, btn9, btn10, btn11, btn12 })
                    {
                        // As with the first half, unchecking leaves the picker dates unchanged.
                        btn.IsChecked = false;
                    }
                }

                // 기타 버튼 체크해제
                foreach (var btn in new ToggleButton[] { btn1, btn2, btn3, btn4, btn5, btn6, btnbefore, btnall, btnquarter1, btnquarter2, btnquarter3, btnquarter4, btntoday })
                {
                    // Clears months 1–6 and every other range button except this one.
                    btn.IsChecked = false;
                }

            }
            catch (Exception ex)
            {

                Mod_etc.SQL_log("ctrlStts btnafter_Click Exception :" + ex.Message);
            }
        }

        /// <summary>
        /// Selects the whole current year, from January 1 to December 31, with all twelve month
        /// buttons checked.
        /// </summary>
        private void btnall_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string year = DateTime.Today.Year.ToString();
         

                // Checked means the user has just turned the button on, because a ToggleButton
                // flips IsChecked before raising Click.
                if (btnall.IsChecked == true)
                {
                    foreach (var btn in new ToggleButton[] { btn1, btn2, btn3, btn4, btn5, btn6 , btn7, btn8, btn9, btn10, btn11, btn12 })
                    {
                        btn.IsChecked = true;
                    }
                    // DatePicker에 날짜 설정
                    dpt1_1.SelectedDate = DateTime.Parse(year + "-01-01");
                    dpt1_2.SelectedDate = DateTime.Parse(year + "-12-31");
                  
                }
                else
                {
                    // 이벤트 1, 2, 3 버튼 체크 해제
                    foreach (var btn in new ToggleButton[] { btn1, btn2, btn3, btn4, btn5, btn6, btn7, btn8, btn9, btn10, btn11, btn12 })
                    {
                        // All twelve month highlights are removed.
                        btn.IsChecked = false;  // 체크 해제
                    }
                    // Unlike the half-year buttons, turning this button off clears both dates,
                    // which leaves the range empty.
                    dpt1_1.SelectedDate = null;
                    dpt1_2.SelectedDate = null;

                }


                // 기타 버튼 체크해제
                foreach (var btn in new ToggleButton[] { btnbefore, btnafter, btnquarter1 , btnquarter2 , btnquarter3 , btnquarter4, btntoday })
                {
                    // The half-year, quarter and today buttons are cleared; the month buttons were
                    // already handled in the branch above.
                    btn.IsChecked = false;
                }

            }
            catch (Exception ex)
            {

                Mod_etc.SQL_log("ctrlStts btnall_Click Exception :" + ex.Message);
            }
        }

        /// <summary>
        /// Sets both dates to today, or clears them when the button is turned off.
        /// </summary>
        private void btntoday_Click(object sender, RoutedEventArgs e)
        {
            try
            {


                if (btntoday.IsChecked == true)
                {
                    // This loop touches only btntoday, so it just checks the button again.
                    foreach (var btn in new ToggleButton[] { btntoday })
                    {
                        btn.IsChecked = true;
                    }
                    // DatePicker에 날짜 설정
                    dpt1_1.SelectedDate = DateTime.Today;
                    // Start and end are the same day, so the range covers one day.
                    dpt1_2.SelectedDate = DateTime.Today;

                }
                else
                {
                    // 이벤트 1, 2, 3 버튼 체크 해제
                    foreach (var btn in new ToggleButton[] { btn1, btn2, btn3, btn4, btn5, btn6, btn7, btn8, btn9, btn10, btn11, btn12 })
                    {
                        // The month buttons are unchecked here, and the common loop below unchecks
                        // them again.
                        btn.IsChecked = false;  // 체크 해제
                    }
                    // Both dates are cleared when today is turned off.
                    dpt1_1.SelectedDate = null;
                    dpt1_2.SelectedDate = null;

                }


                // 기타 버튼 체크해제
                foreach (var btn in new ToggleButton[] { btn1, btn2, btn3, btn4, btn5, btn6, btn7, btn8, btn9, btn10, btn11, btn12, btnbefore, btnafter, btnquarter1, btnquarter2, btnquarter3, btnquarter4, btnall })
                {
                    // This list omits btntoday, so the button keeps the state the user just set.
                    btn.IsChecked = false;
                }

            }
            catch (Exception ex)
            {

                // The log text names btnall even though this is the today handler, so log entries
                // from the two handlers look the same.
                Mod_etc.SQL_log("ctrlStts btnall_Click Exception :" + ex.Message);
            }
        }
        /// <summary>
        /// Quarter 1: checks months 1–3 and sets January 1 to March 31 of the current year; turning
        /// it off clears the months and the dates.
        /// </summary>
        private void btnquarter1_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // As in the half-year handlers, each date is built from the year text and a fixed
                // month-day string.
                string year = DateTime.Today.Year.ToString();
                // 버튼 클릭
                if (btnquarter1.IsChecked == true)
                {

                    foreach (var btn in new ToggleButton[] { btn1, btn2, btn3 })
                    {
                        btn.IsChecked = true;
                    }
                    // DatePicker에 날짜 설정
                    dpt1_1.SelectedDate = DateTime.Parse(year + "-01-01");
                    // March 31 is the quarter's end in every year, so February's length does not
                    // affect it.
                    dpt1_2.SelectedDate = DateTime.Parse(year + "-03-31");
                }
                else
                {
                    //이벤트 버튼 체크 해제
                    foreach (var btn in new ToggleButton[] { btn1, btn2, btn3 })
                    {
                        btn.IsChecked = false;
                    }
                    dpt1_1.SelectedDate = null;
                    // Turning a quarter off empties the range, the same as the whole-year button.
                    dpt1_2.SelectedDate = null;
                }

                // 기타 버튼 체크해제
                foreach (var btn in new ToggleButton[] { btn4, btn5, btn6, btn7, btn8, btn9, btn10, btn11, btn12, btnbefore , btnafter , btnquarter2, btnquarter3, btnquarter4 , btnall ,btntoday})
                {
                    // Months 4–12 and every other range button are cleared; months 1–3 were set in
                    // the branch above.
                    btn.IsChecked = false;
                }

            }
            catch (Exception ex)
            {

                Mod_etc.SQL_log("ctrlStts btnquarter1_Click Exception :" + ex.Message);
            }

        }

        /// <summary>
        /// Quarter 2: months 4–6, from April 1 to June 30.
        /// </summary>
        private void btnquarter2_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string year = DateTime.Today.Year.ToString();
                // 버튼 클릭
                if (btnquarter2.IsChecked == true)
                {

                    foreach (var btn in new ToggleButton[] { btn4, btn5, btn6 })
                    {
                        btn.IsChecked = true;
                    }
                    // DatePicker에 날짜 설정
                    dpt1_1.SelectedDate = DateTime.Parse(year + "-04-01");
                    // June has 30 days, so the end date is a fixed string.
                    dpt1_2.SelectedDate = DateTime.Parse(year + "-06-30");
                }
                else
                {
                    //이벤트 버튼 체크 해제
                    foreach (var btn in new ToggleButton[] { btn4, btn5, btn6 })
                    {
                        btn.IsChecked = false;
                    }
                    dpt1_1.SelectedDate = null;
                    dpt1_2.SelectedDate = null;
                }

                // 기타 버튼 체크해제
                foreach (var btn in new ToggleButton[] { btn1 , btn2 , btn3 , btn7, btn8, btn9, btn10, btn11, btn12,  btnbefore, btnafter  , btnquarter1,  btnquarter3 ,btnquarter4 , btnall , btntoday })
                {
                    // Months 1–3 and 7–12 and the other range buttons are cleared.
                    btn.IsChecked = false;
                }

            }
            catch (Exception ex)
            {

                Mod_etc.SQL_log("ctrlStts btnquarter2_Click Exception :" + ex.Message);
            }

        }

        /// <summary>
        /// Quarter 3: months 7–9, from July 1 to September 30.
        /// </summary>
        private void btnquarter3_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string year = DateTime.Today.Year.ToString();
                // 버튼 클릭
                if (btnquarter3.IsChecked == true)
                {

                    foreach (var btn in new ToggleButton[] { btn7, btn8, btn9 })
                    {
                        btn.IsChecked = true;
                    }
                    // DatePicker에 날짜 설정
                    dpt1_1.SelectedDate = DateTime.Parse(year + "-07-01");
                    // September has 30 days, so the end date is a fixed string.
                    dpt1_2.SelectedDate = DateTime.Parse(year + "-09-30");
                }
                else
                {
                    //이벤트 버튼 체크 해제
                    foreach (var btn in new ToggleButton[] { btn7, btn8, btn9 })
                    {
                        btn.IsChecked = false;
                    }
                    dpt1_1.SelectedDate = null;
                    dpt1_2.SelectedDate = null;
                }

                // 기타 버튼 체크해제
                foreach (var btn in new ToggleButton[] { btn1, btn2, btn3, btn4,btn5 , btn6, btn10, btn11, btn12 , btnbefore, btnafter , btnquarter1, btnquarter2 , btnquarter4 , btnall , btntoday })
                {
                    // Months 1–6 and 10–12 and the other range buttons are cleared.
                    btn.IsChecked = false;
                }

            }
            catch (Exception ex)
            {

                Mod_etc.SQL_log("ctrlStts btnquarter3_Click Exception :" + ex.Message);
            }
        }
        /// <summary>
        /// Quarter 4: months 10–12, from October 1 to December 31.
        /// </summary>
        private void btnquarter4_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string year = DateTime.Today.Year.ToString();
                // 버튼 클릭
                if (btnquarter4.IsChecked == true)
                {

                    foreach (var btn in new ToggleButton[] { btn10, btn11, btn12 })
                    {
                        btn.IsChecked = true;
                    }
                    // DatePicker에 날짜 설정
                    dpt1_1.SelectedDate = DateTime.Parse(year + "-10-01");
                    // The end date matches the end of the year used by the whole-year and
                    // second-half buttons.
                    dpt1_2.SelectedDate = DateTime.Parse(year + "-12-31");
                }
                else
                {
                    //이벤트 버튼 체크 해제
                    foreach (var btn in new ToggleButton[] { btn10, btn11, btn12 })
                    {
                        btn.IsChecked = false;
                    }
                    dpt1_1.SelectedDate = null;
                    dpt1_2.SelectedDate = null;
                }

                // 기타 버튼 체크해제
                foreach (var btn in new ToggleButton[] { btn1, btn2, btn3 ,btn4, btn5, btn6,btn7, btn8, btn9 , btnbefore , btnafter  , btnquarter1, btnquarter2, btnquarter3 , btnall , btntoday })
                {
                    // Months 1–9 and the other range buttons are cleared.
                    btn.IsChecked = false;
                }

            }
            catch (Exception ex)
            {

                Mod_etc.SQL_log("ctrlStts btnquarter4_Click Exception :" + ex.Message);
            }


        }


        /// <summary>
        /// Shared Click handler for the month buttons, which makes the clicked button the only
        /// checked one and sets the range to that month of the current year.
        /// </summary>
        private void btn_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                // If the sender is not a ToggleButton, this is null and the IsChecked read below
                // throws; that exception is caught and logged.
                ToggleButton clickedButton = sender as ToggleButton;
             
                int year ,month , day;
                year = DateTime.Today.Year;
                // Checked means the user has just turned this button on.
                if (clickedButton.IsChecked == true)
                {
                    // One pass clears every other range button and fills the dates when it reaches
                    // the clicked button.
                    foreach (var btn in new ToggleButton[] { btn1, btn2, btn3, btn4, btn5, btn6, btn7, btn8, btn9, btn10, btn11, btn12, btnbefore, btnafter, btnall, btnquarter1, btnquarter2, btnquarter3, btnquarter4, btntoday })
                    {
                        // 클릭한 버튼이 아닌 다른 버튼을 체크 해제
                        if (btn != clickedButton)
                            btn.IsChecked = false;
                        else
                        {
                            // The month is read from a TextBlock used as the button content; any
                            // other content leaves the dates unchanged but still applies the
                            // checked state.
                            TextBlock textBlock = clickedButton.Content as TextBlock;

                            if (textBlock != null)
                            {
                    
                                // Removing the 월 suffix leaves the month number, e.g. "3월" gives
                                // 3; text that does not parse throws here, after the buttons
                                // earlier in the array have already been unchecked.
                                month = int.Parse(textBlock.Text.Replace("월" , ""));
                             
                                // Gives the true month length, e.g. month 2 gives 28, or 29 in a
                                // leap year, so the end date is the month's last day.
                                day = DateTime.DaysInMonth(year, month);
                                // The start is built as "year-month-01" text without zero-padding,
                                // e.g. month 3 gives "<year>-3-01", and then parsed.
                                dpt1_1.SelectedDate = DateTime.Parse(year.ToString() +  "-" + month.ToString()  + "-" + "01");
                                dpt1_2.SelectedDate = new DateTime(year, month, day);
                            }
                            
                            // Sets the clicked button's state again after the other buttons have
                            // been cleared.
                            btn.IsChecked = true;
                        }



                    }
                }
                else
                {
                    //이벤트 버튼 체크 해제
                    foreach (var btn in new ToggleButton[] { btn1, btn2, btn3, btn4, btn5, btn6, btn7, btn8, btn9, btn10, btn11, btn12, btnbefore, btnafter, btnall, btnquarter1, btnquarter2, btnquarter3, btnquarter4, btntoday })
                    {
                        // Turning a month off unchecks every range button but leaves the dates
                        // unchanged.
                        btn.IsChecked = false;
                    }

                }


            }
            catch (Exception ex)
            {

                // Errors here are logged under the quarter 4 handler's name.
                Mod_etc.SQL_log("ctrlStts btnquarter4_Click Exception :" + ex.Message);
            }


        }

        /// <summary>
        /// Creates each tab's view on its first selection and reuses it afterwards, which the
        /// search and export methods depend on.
        /// </summary>
        private void TabMain_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // A sender that is not a TabControl is ignored.
                TabControl tabControl = sender as TabControl;

                if (tabControl != null)
                {


                    int selectedIndex = tabControl.SelectedIndex;
                    // Writes the selected index to the console only; it has no effect on the UI.
                    Console.WriteLine($"선택된 탭 인덱스: {selectedIndex}");


                    // 선택된 인덱스에 따라 다른 작업 수행
                    switch (selectedIndex)
                    {
                        case 0:

                            // A new view is built only when none exists or the tab has no content,
                            // so switching tabs keeps the existing view and its state.
                            if (_ctrlCitizenSttsPerf == null || Tab1.Content == null)
                            {
                                // 사용자 정의 컨트롤 인스턴스 생성
                                _ctrlCitizenSttsPerf = new ctrlCitizenSttsPerf(_windowMain, this);

                                // 1번 탭의 컨텐츠로 사용자 정의 컨트롤 설정


                                Tab1.Content = _ctrlCitizenSttsPerf;
                            }
                            break;

                        case 1:
                            // Same rule as tab 0, for the second view in Tab2.
                            if (_ctrlCitizenSttsCalc == null || Tab2.Content == null)
                            {
                                // 사용자 정의 컨트롤 인스턴스 생성
                                _ctrlCitizenSttsCalc = new ctrlCitizenSttsCalc(_windowMain, this);

                                // 2번 탭의 컨텐츠로 사용자 정의 컨트롤 설정
                                Tab2.Content = _ctrlCitizenSttsCalc;
                            }
                            break;

                    }
                }
            }
            catch (Exception ex)
            {

                // Creation failures are logged only, and the field may stay null, so a later
                // search on this tab would fail.
                Mod_etc.SQL_log("ctrlCitizenStts TabMain_SelectionChanged :" + ex.Message);
            }
        }
        /// <summary>
        /// Asks the view on the selected tab to export to Excel, which requires that tab to have
        /// been selected at least once.
        /// </summary>
        public void ExcelLoad()
        {
            // There is no try block here, so any exception, including a null view, goes back to
            // the caller.
            if (TabMain.SelectedIndex == 0)
            {
                _ctrlCitizenSttsPerf.ExcelExport();
            }
            else if (TabMain.SelectedIndex == 1)
            {
                _ctrlCitizenSttsCalc.ExcelExport();
            }


          
        }


    }
}
