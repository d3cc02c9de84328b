/*
 * Lets a user pick a date range and run one of four statistics views, each hosted in its own tab.
 * Two date pickers hold the range: dpt1_1 is the start and dpt1_2 is the end. Toggle shortcuts for
 * twelve months, four quarters, two half-years, the whole year and today fill these pickers from
 * the current year and uncheck the shortcuts that do not belong to the choice. The first tab's
 * view is built in the constructor and the other three on first selection, after which Search and
 * ExcelLoad dispatch by TabMain.SelectedIndex to that tab's view. Handler errors are passed to
 * SQL_log and not rethrown.
 */
using LiveCharts;
using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using static AWCS.Mod_etc;

namespace AWCS
{
    /// <summary>
    /// ctrlStts.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ctrlStts : UserControl
    {
        /// <summary>
        /// The main window passed into each tab view when it is created.
        /// </summary>
        windowMain _windowMain;
        /// <summary>
        /// Cached tab views, one per tab index 0 to 3. Only this first one is built in the
        /// constructor; the other three stay null until their tab is first selected, and Search and
        /// ExcelLoad call whichever one matches the selected index.
        /// </summary>
        ctrlCallStts _ctrlCallStts;
        ctrlAreaStts _ctrlAreaStts;
        ctrlDeptStts _ctrlDeptStts;
        ctrlCustStts _ctrlCustStts;
        public ctrlStts(windowMain windowMain1)
        {
            InitializeComponent();
            _windowMain = windowMain1;

            // A Korean XmlLanguage makes the pickers show their calendar and date text in Korean
            // formatting; Loaded applies it again.
            dpt1_1.Language = System.Windows.Markup.XmlLanguage.GetLanguage("ko-KR");
            dpt1_2.Language = System.Windows.Markup.XmlLanguage.GetLanguage("ko-KR");
            // Both pickers start on today, which matches the Today toggle that Loaded checks.
            dpt1_1.SelectedDate = System.DateTime.Today;
            dpt1_2.SelectedDate = System.DateTime.Today;

           
            // Tab 0 is the one on show at start, so its view is built here; the others are built
            // lazily in TabMain_SelectionChanged.
            _ctrlCallStts = new ctrlCallStts(_windowMain, this);
            Tab1.Content = _ctrlCallStts;

        }
      
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            dpt1_1.Language = System.Windows.Markup.XmlLanguage.GetLanguage("ko-KR");
            dpt1_2.Language = System.Windows.Markup.XmlLanguage.GetLanguage("ko-KR");
            // Setting IsChecked in code does not raise Click, so btntoday_Click does not run here
            // and the dates come from the constructor. Loaded can be raised again if the control
            // re-enters the visual tree, and each time it rechecks Today without resetting the
            // dates.
            btntoday.IsChecked = true;
        }
        /// <summary>
        /// async void because it is an event handler. Exceptions from an awaited Query surface at
        /// the await and are caught below. An index outside 0 to 3 runs no query.
        /// </summary>
        private async void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The selected tab decides which view queries. This relies on
                // TabMain_SelectionChanged having created the view for that index.
                int nIdx = TabMain.SelectedIndex;
                if (nIdx == 0) await _ctrlCallStts.Query();
                else if (nIdx == 1) await _ctrlAreaStts.Query();
                else if (nIdx == 2) await _ctrlDeptStts.Query();
                else if (nIdx == 3) await _ctrlCustStts.Query();
                
            }
            catch (Exception ex)
            {
                SQL_log("ctrlStts btnSearch_Click Exception :" + ex.Message);
            }
        }
      
        /// <summary>
        /// First-half shortcut. A ToggleButton raises Click after flipping IsChecked, so the test
        /// below sees the new state. When checked, months 1 to 6 are lit and the range becomes
        /// January 1 to June 30. When unchecked, those months are cleared and the dates are left as
        /// they were.
        /// </summary>
        private void btnbefore_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string nyear;

                // The year is read from the clock on every click, so every shortcut range falls in
                // the current calendar year.
                nyear = DateTime.Today.Year.ToString();
                if (btnbefore.IsChecked == true)
                {
                    ToggleButton[] blist = { btn1, btn2, btn3, btn4, btn5, btn6 };
                    foreach (ToggleButton ChildBtn1 in blist)
                    {
                        ChildBtn1.IsChecked = true;
                    }

                    // Builds a yyyy-MM-dd style string and parses it with DateTime.Parse under the
                    // current culture.
                    dpt1_1.SelectedDate = DateTime.Parse(nyear + "-01-01");
                    dpt1_2.SelectedDate = DateTime.Parse(nyear + "-06-30");
                }
                else
                {
                    ToggleButton[] blist1 = { btn1, btn2, btn3, btn4, btn5, btn6 };
                    foreach (ToggleButton ChildBtn1 in blist1)
                    {
                        ChildBtn1.IsChecked = false;
                    }

                }
                // 버튼들을 배열에 저장
                ToggleButton[] buttons = { btn7, btn8, btn9, btn10, btn11, btn12, btnafter, btnall, btnquarter1, btnquarter2, btnquarter3, btnquarter4, btntoday };

                // 각 버튼에 대한 처리
                foreach (ToggleButton button in buttons)
                {
                    // Runs in both branches, so the second half, the whole year, every quarter and
                    // Today are always off after this click.
                    button.IsChecked = false;
                }
            }
            catch (Exception ex)
            {
                SQL_log("ctrlStts btnbefore_Click Exception :" + ex.Message);
            }
        }

        /// <summary>
        /// Second-half shortcut that mirrors btnbefore_Click. When checked, months 7 to 12 are lit
        /// and the range becomes July 1 to December 31. When unchecked, those months are cleared
        /// and the dates are kept.
        /// </summary>
        private void btnafter_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string nyear;

                // Current year, read fresh on each click.
                nyear = DateTime.Today.Year.ToString();
                if (btnafter.IsChecked == true)
                {
                    ToggleButton[] blist = { btn7, btn8, btn9, btn10, btn11, btn12 };
                    foreach (ToggleButton ChildBtn1 in blist)
                    {
                        ChildBtn1.IsChecked = true;
                    }

                    dpt1_1.SelectedDate = DateTime.Parse(nyear + "-07-01");
                    dpt1_2.SelectedDate = DateTime.Parse(nyear + "-12-31");
                }
                else
                {
                    ToggleButton[] blist1 = { btn7, btn8, btn9, btn10, btn11, btn12 };
                    foreach (ToggleButton ChildBtn1 in blist1)
                    {
                        ChildBtn1.IsChecked = false;
                    }

                }
              
                // 버튼들을 배열에 저장
                ToggleButton[] buttons = { btn1, btn2, btn3, btn4, btn5, btn6, btnbefore, btnall, btnquarter1, btnquarter2, btnquarter3, btnquarter4, btntoday };

                // 각 버튼에 대한 처리
                foreach (ToggleButton button in buttons)
                {
                    // Clears the first-half months and every other range shortcut, whichever
                    // branch ran.
                    button.IsChecked = false;
                }
            }
            catch (Exception ex)
            {
                SQL_log("ctrlStts btnafter_Click Exception :" + ex.Message);
            }
        }
        /// <summary>
        /// Whole-year shortcut. When checked, all twelve months are lit and the range becomes
        /// January 1 to December 31. Unlike the half-year handlers, unchecking it also empties both
        /// pickers.
        /// </summary>
        private void btnall_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string nyear;

                nyear = DateTime.Today.Year.ToString();
                if (btnall.IsChecked == true)
                {
                    ToggleButton[] blist = { btn1, btn2, btn3, btn4, btn5, btn6, btn7, btn8, btn9, btn10, btn11, btn12 };
                    foreach (ToggleButton ChildBtn1 in blist)
                    {
                        ChildBtn1.IsChecked = true;
                    }

                    dpt1_1.SelectedDate = DateTime.Parse(nyear + "-01-01");
                    dpt1_2.SelectedDate = DateTime.Parse(nyear + "-12-31");
                }
                else
                {
                    ToggleButton[] blist1 = { btn1, btn2, btn3, btn4, btn5, btn6, btn7, btn8, btn9, btn10, btn11, btn12 };
                    foreach (ToggleButton ChildBtn1 in blist1)
                    {
                        ChildBtn1.IsChecked = false;
                    }
                    // A null SelectedDate leaves the picker blank, so no range remains after the
                    // shortcut is turned off.
                    dpt1_1.SelectedDate = null;
                    dpt1_2.SelectedDate = null;

                }

                // 버튼들을 배열에 저장
                ToggleButton[] buttons = { btnbefore, btnafter, btnquarter1, btnquarter2, btnquarter3, btnquarter4, btntoday };

                // 각 버튼에 대한 처리
                foreach (ToggleButton button in buttons)
                {
                    // The months were already set by the branch above; this clears the half-years,
                    // quarters and Today.
                    button.IsChecked = false;
                }
            }
            catch (Exception ex)
            {
                SQL_log("ctrlStts btnall_Click Exception :" + ex.Message);
            }
        }

        /// <summary>
        /// Today shortcut. When checked, both pickers become today, so the range covers a single
        /// day. When unchecked, the months and both dates are cleared.
        /// </summary>
        private void btntoday_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (btntoday.IsChecked == true)
                {
                    // The one-element loop only sets btntoday, which the click has already
                    // checked.
                    ToggleButton[] blist = { btntoday };
                    foreach (ToggleButton ChildBtn1 in blist)
                    {
                        ChildBtn1.IsChecked = true;
                    }

                    dpt1_1.SelectedDate = System.DateTime.Today;
                    dpt1_2.SelectedDate = System.DateTime.Today;

                }
                else
                {
                    // The month toggles are also in the list cleared below, so whichever branch
                    // runs, they all end up off.
                    ToggleButton[] blist1 = { btn1, btn2, btn3, btn4, btn5, btn6, btn7, btn8, btn9, btn10, btn11, btn12 };
                    foreach (ToggleButton ChildBtn1 in blist1)
                    {
                        ChildBtn1.IsChecked = false;
                    }
                    dpt1_1.SelectedDate = null;
                    dpt1_2.SelectedDate = null;

                }

                // 버튼들을 배열에 저장
                ToggleButton[] buttons = { btn1, btn2, btn3, btn4, btn5, btn6, btn7, btn8, btn9, btn10, btn11, btn12, btnbefore, btnafter, btnquarter1, btnquarter2, btnquarter3, btnquarter4, btnall };

                // 각 버튼에 대한 처리
                foreach (ToggleButton button in buttons)
                {
                    // After this loop only Today can still be lit.
                    button.IsChecked = false;
                }
            }
            catch (Exception ex)
            {
                SQL_log("ctrlStts btnall_Click Exception :" + ex.Message);
            }
        }

        /// <summary>
        /// First-quarter shortcut. When checked, months 1 to 3 are lit and the range becomes
        /// January 1 to March 31. When unchecked, those months are cleared and both pickers are
        /// emptied.
        /// </summary>
        private void btnquarter1_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string nyear;

                nyear = DateTime.Today.Year.ToString();
                if (btnquarter1.IsChecked == true)
                {
                    ToggleButton[] blist = { btn1, btn2, btn3 };
                    foreach (ToggleButton ChildBtn1 in blist)
                    {
                        ChildBtn1.IsChecked = true;
                    }
                   
                    // March 31 is a fixed end day, because a quarter's last month has the same
                    // length every year.
                    dpt1_1.SelectedDate = DateTime.Parse(nyear + "-01-01");
                    dpt1_2.SelectedDate = DateTime.Parse(nyear + "-03-31");
                }
                else
                {
                    ToggleButton[] blist1 = { btn1, btn2, btn3 };
                    foreach (ToggleButton ChildBtn1 in blist1)
                    {
                        ChildBtn1.IsChecked= false;
                    }
                    dpt1_1.SelectedDate = null;
                    dpt1_2.SelectedDate = null;

                }

                // 버튼들을 배열에 저장
                ToggleButton[] buttons = { btn4, btn5, btn6, btn7, btn8, btn9, btn10, btn11, btn12, btnbefore, btnafter, btnquarter2, btnquarter3, btnquarter4, btnall, btntoday };

                // 각 버튼에 대한 처리
                foreach (ToggleButton button in buttons)
                {
                    // Clears every shortcut outside this quarter, including the first half that
                    // contains it.
                    button.IsChecked = false;
                }
            }
            catch (Exception ex)
            {
                SQL_log("ctrlStts btnquarter1_Click Exception :" + ex.Message);
            }
        }
        /// <summary>
        /// Second-quarter shortcut. When checked, months 4 to 6 are lit and the range becomes April
        /// 1 to June 30. When unchecked, they are cleared and the pickers are emptied.
        /// </summary>
        private void btnquarter2_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string nyear;

                nyear = DateTime.Today.Year.ToString();
                if (btnquarter2.IsChecked == true)
                {
                    ToggleButton[] blist = { btn4, btn5, btn6 };
                    foreach (ToggleButton ChildBtn1 in blist)
                    {
                        ChildBtn1.IsChecked = true;
                    }

                    dpt1_1.SelectedDate = DateTime.Parse(nyear + "-04-01");
                    dpt1_2.SelectedDate = DateTime.Parse(nyear + "-06-30");
                }
                else
                {
                    ToggleButton[] blist1 = { btn4, btn5, btn6 };
                    foreach (ToggleButton ChildBtn1 in blist1)
                    {
                        ChildBtn1.IsChecked = false;
                    }
                    dpt1_1.SelectedDate = null;
                    dpt1_2.SelectedDate = null;

                }
              
                // 버튼들을 배열에 저장
                ToggleButton[] buttons = { btn1, btn2, btn3, btn7, btn8, btn9, btn10, btn11, btn12, btnbefore, btnafter, btnquarter1, btnquarter3, btnquarter4, btnall, btntoday };

                // 각 버튼에 대한 처리
                foreach (ToggleButton button in buttons)
                {
                    // Clears the months outside April to June and every other range shortcut.
                    button.IsChecked = false;
                }
            }
            catch (Exception ex)
            {
                SQL_log("ctrlStts btnquarter2_Click Exception :" + ex.Message);
            }
        }

        /// <summary>
        /// Third-quarter shortcut. When checked, months 7 to 9 are lit and the range becomes July 1
        /// to September 30. When unchecked, they are cleared and the pickers are emptied.
        /// </summary>
        private void btnquarter3_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string nyear;

                nyear = DateTime.Today.Year.ToString();
                if (btnquarter3.IsChecked == true)
                {
                    ToggleButton[] blist = { btn7, btn8, btn9 };
                    foreach (ToggleButton ChildBtn1 in blist)
                    {
                        ChildBtn1.IsChecked = true;
                    }

                    dpt1_1.SelectedDate = DateTime.Parse(nyear + "-07-01");
                    dpt1_2.SelectedDate = DateTime.Parse(nyear + "-09-30");
                }
                else
                {
                    ToggleButton[] blist1 = { btn7, btn8, btn9 };
                    foreach (ToggleButton ChildBtn1 in blist1)
                    {
                        ChildBtn1.IsChecked = false;
                    }
                    dpt1_1.SelectedDate = null;
                    dpt1_2.SelectedDate = null;

                }

                // 버튼들을 배열에 저장
                ToggleButton[] buttons = { btn1, btn2, btn3, btn4, btn5, btn6, btn10, btn11, btn12, btnbefore, btnafter, btnquarter1, btnquarter2, btnquarter4, btnall, btntoday };

                // 각 버튼에 대한 처리
                foreach (ToggleButton button in buttons)
                {
                    // Clears the months outside July to September and every other range shortcut.
                    button.IsChecked = false;
                }
            }
            catch (Exception ex)
            {
                SQL_log("ctrlStts btnquarter3_Click Exception :" + ex.Message);
            }

        }

        /// <summary>
        /// Fourth-quarter shortcut. When checked, months 10 to 12 are lit and the range becomes
        /// October 1 to December 31. When unchecked, they are cleared and the pickers are emptied.
        /// </summary>
        private void btnquarter4_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string nyear;

                nyear = DateTime.Today.Year.ToString();
                if (btnquarter4.IsChecked == true)
                {
                    ToggleButton[] blist = { btn10, btn11, btn12 };
                    foreach (ToggleButton ChildBtn1 in blist)
                    {
                        ChildBtn1.IsChecked = true;
                    }

                    dpt1_1.SelectedDate = DateTime.Parse(nyear + "-10-01");
                    dpt1_2.SelectedDate = DateTime.Parse(nyear + "-12-31");
                }
                else
                {
                    ToggleButton[] blist1 = { btn10, btn11, btn12 };
                    foreach (ToggleButton ChildBtn1 in blist1)
                    {
                        ChildBtn1.IsChecked = false;
                    }
                    dpt1_1.SelectedDate = null;
                    dpt1_2.SelectedDate = null;

                }

                // 버튼들을 배열에 저장
                ToggleButton[] buttons = { btn1, btn2, btn3, btn4, btn5, btn6, btn7, btn8, btn9, btnbefore, btnafter, btnquarter1, btnquarter2, btnquarter3, btnall, btntoday };

                // 각 버튼에 대한 처리
                foreach (ToggleButton button in buttons)
                {
                    // Clears the months outside October to December and every other range
                    // shortcut.
                    button.IsChecked = false;
                }
            }
            catch (Exception ex)
            {
                SQL_log("ctrlStts btnquarter4_Click Exception :" + ex.Message);
            }

        }

        /// <summary>
        /// Shared handler for the twelve month toggles. Checking one clears every other shortcut
        /// and sets that month's range. Unchecking clears them all and leaves the dates unchanged.
        /// </summary>
        private void btn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The sender is cast with as, so the handler expects to be attached only to
                // ToggleButtons.
                ToggleButton btn = sender as ToggleButton;
                string nyear;

                nyear = DateTime.Today.Year.ToString();
                if (btn.IsChecked == true)
                {
                    // All twenty shortcuts; the clicked month is picked out by reference inside
                    // the loop.
                    ToggleButton[] blist = { btn1, btn2, btn3, btn4, btn5, btn6, btn7, btn8, btn9, btn10, btn11, btn12, btnbefore, btnafter, btnall, btnquarter1, btnquarter2, btnquarter3, btnquarter4, btntoday };
                  
                    foreach (ToggleButton ChildBtn1 in blist)
                    {

                        if (ChildBtn1 != btn) // 현재 클릭된 버튼을 제외하고 해제
                        {
                            ChildBtn1.IsChecked = false;
                        }
                        else
                        {

                            // The month number comes from the button's TextBlock text, not from
                            // the button's name. If the content is not a TextBlock, the dates stay
                            // as they are but the button is still checked.
                            if (ChildBtn1.Content is TextBlock buttonContent)
                            {
                                // Example: text "3월" has 월 removed to give "3", which parses to 3.
                                // Text that is not a whole number after that removal throws a
                                // FormatException, which the catch below logs.
                                int month = int.Parse(buttonContent.Text.Replace("월", ""));
                                // DaysInMonth gives the last day of the month: 30 for month 4, and
                                // for month 2 it gives 29 in a leap year and 28 otherwise.
                                int carendardate = DateTime.DaysInMonth(int.Parse(nyear), month);
                                // The start date is parsed from a string with day 01, while the
                                // end date is built directly with the DateTime constructor from
                                // the computed last day.
                                dpt1_1.SelectedDate = DateTime.Parse(nyear + "-" + month.ToString() + "-01");
                                dpt1_2.SelectedDate = new DateTime(int.Parse(nyear), month, carendardate);
                            }
                                // Keeps the clicked month checked while every other shortcut is
                                // cleared.
                                ChildBtn1.IsChecked = true;
                        }
                    }
                }
                else
                {
                    // When unchecked, every shortcut including the clicked month is cleared, so
                    // nothing is lit.
                    ToggleButton[] blist1 = { btn1, btn2, btn3, btn4, btn5, btn6, btn7, btn8, btn9, btn10, btn11, btn12, btnbefore, btnafter, btnall, btnquarter1, btnquarter2, btnquarter3, btnquarter4 ,btntoday};
                    foreach (ToggleButton ChildBtn1 in blist1)
                    {
                        ChildBtn1.IsChecked = false;
                    }

                }
             
            }
            catch (Exception ex)
            {
                SQL_log("ctrlStts btnquarter4_Click Exception :" + ex.Message);
            }

        }

        /// <summary>
        /// Builds each tab's view the first time its tab is selected and reuses it afterwards, so a
        /// view keeps its state when the user switches tabs.
        /// </summary>
        private void TabMain_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                TabControl tabControl = sender as TabControl;
                if (tabControl != null)
                {
                    int selectedIndex = tabControl.SelectedIndex;
                    // Writes the selected index to the console output.
                    Console.WriteLine($"선택된 탭 인덱스: {selectedIndex}");

                    // 원하는 동작 수행
                    switch (selectedIndex)
                    {
                        case 0:
                            // The view is rebuilt if its field is null or the tab's content has
                            // been cleared; otherwise the existing instance stays. Each view
                            // receives this control as well as the main window.
                            if (_ctrlCallStts == null || Tab1.Content == null)
                            {
                                _ctrlCallStts = new ctrlCallStts(_windowMain,this);
                                Tab1.Content = _ctrlCallStts;
                            }
                            break;
                        case 1:
                            // Tab 1 is built on its first selection, which fills _ctrlAreaStts
                            // before Search or ExcelLoad can use it for index 1.
                            if (_ctrlAreaStts == null || Tab2.Content == null)
                            {
                                _ctrlAreaStts = new ctrlAreaStts(_windowMain, this);
                                Tab2.Content = _ctrlAreaStts;
                            }
                            break;
                        case 2:
                            // Tab 2 is built on its first selection and fills _ctrlDeptStts.
                            if (_ctrlDeptStts == null || Tab3.Content == null)
                            {
                                _ctrlDeptStts = new ctrlDeptStts(_windowMain, this);
                                Tab3.Content = _ctrlDeptStts;
                            }
                            break;
                        case 3:
                            // Tab 3 is built on its first selection and fills _ctrlCustStts. A
                            // selected index outside 0 to 3 matches no case and creates nothing.
                            if (_ctrlCustStts == null || Tab4.Content == null)
                            {
                                _ctrlCustStts = new ctrlCustStts(_windowMain,this);
                                Tab4.Content = _ctrlCustStts;
                            }
                            break;

                    }
                }
            }
            catch (Exception ex)
            {
                SQL_log("ctrlStts TabMain_SelectionChanged :" + ex.Message);
            }
        }

        /// <summary>
        /// Public entry that exports the selected tab's data by calling that view's ExcelExport. It
        /// has no try/catch of its own, so any exception goes back to the caller, and an index
        /// outside 0 to 3 exports nothing.
        /// </summary>
        public void ExcelLoad()
        {
            if (TabMain.SelectedIndex == 0) _ctrlCallStts.ExcelExport();
            else if (TabMain.SelectedIndex == 1) _ctrlAreaStts.ExcelExport();
            else if (TabMain.SelectedIndex == 2) _ctrlDeptStts.ExcelExport();
            else if (TabMain.SelectedIndex == 3) _ctrlCustStts.ExcelExport();
        }
    }
}
