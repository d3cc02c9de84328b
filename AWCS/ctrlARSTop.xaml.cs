/*
 * Lists the customers of the outbound-call table in a grid and lets the user move checked
 * customers back to the waiting state or stop their calls. Query builds the list from the
 * database, keeps it in _arrCustList and binds it to DataGrid1. The check-all handlers and both
 * menu handlers work on that list's IsSelected flags, and both menu handlers call Query again when
 * they finish. Selecting a row builds a message about how long the customer has been called.
 * ShowTypingEffect types that message out, and _cts lets a new selection or unloading cancel the
 * message being typed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using System.Windows;
using System.Windows.Controls;
using Label = System.Windows.Controls.Label;
using TextBox = System.Windows.Controls.TextBox;

namespace AWCS
{
    public partial class ctrlARSTop : System.Windows.Controls.UserControl
    {
        windowMain _windowMain;
        windowAlram _windowAlram;

        /// <summary>
        /// Holds the cancellation source of the message being typed. ShowTypingEffect replaces it
        /// on each call and UserControl_Unloaded cancels it.
        /// </summary>
        CancellationTokenSource _cts; 
        /// <summary>
        /// Query rebuilds this list, and the grid binds to it. The checkbox state lives in each
        /// item's IsSelected, so the menu handlers read the checks from here rather than from the
        /// grid's selection.
        /// </summary>
        private List<MOD_Define.CustInfo> _arrCustList { get; set; }


        /// <summary>
        /// Query runs here and again in UserControl_Loaded, so a control that is built and then
        /// loaded reads the table twice.
        /// </summary>
        public ctrlARSTop(windowMain windowMain1, windowAlram windowAlram1)
        {
            InitializeComponent();
            _windowMain = windowMain1;
            _windowAlram = windowAlram1;

            Query();
        }

        /// <summary>
        /// Makes a value fit inside a single-quoted MySQL literal by doubling backslashes and
        /// single quotes. For example, O'Neil becomes O''Neil and a\b becomes a\\b.
        /// Convert.ToString turns a null object into an empty string, so the result is an empty
        /// literal.
        /// </summary>
        private static string SqlText(object value)
        {
            return Convert.ToString(value)?.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Clears the screen, runs one query and turns each record into a CustInfo row. Any
        /// exception is only logged, which leaves the grid empty, because ItemsSource was cleared
        /// first.
        /// </summary>
        private void Query()
        {
            try
            {
                DataGrid1.ItemsSource = null;
                txtSttContent.Text = "";
                // If chkAll was checked, unchecking it raises chkAll_Unchecked against the old
                // list before that list is replaced below.
                chkAll.IsChecked = false;


                string strQuery;
                strQuery = " SELECT A.RESULT,  A.PRIMARY_GID, A.SECOND_GID, A.DEPT_GID, C.NAME AS CAMPKIND, ";
                strQuery += " D.DEPTNAME, A.CUST_NAME, A.CUST_ETC, A.CUST_KEY,  A.TELNO, ";
                strQuery += " A.STARTDATE, A.STARTTIME, A.ENDDATE, A.ENDTIME, A.TIME_CNT, A.OBDAYS, A.CUST_COUNT, ";
                strQuery += " A.MENT_NO, A.TRY_CNT, IFNULL(A.MAKE_CNT,0) AS MAKE_CNT, A.INSERTDATE, ";
                strQuery += " IFNULL(A.CUST_LEVEL,1) AS CUST_LEVEL, A.STOPDATE, A.MAKE_CNT, A.INSERTNAME, A.MEMO, ";
                strQuery += " A.UPDATEDATE,  A.STOPYN, A.STOPDATE,  F.NAME AS RESULTNM, A.INSERTDATE , ";
                strQuery += " A.STARTDATE, A.ENDDATE, A.STARTTIME, A.ENDTIME, G.SECOND_GID, G.SECOND_NAME, D.CAMPKIND AS CAMPKINDCD ";
                // The LEFT JOIN keeps customers that have no queue row. A customer with several
                // queue rows comes back once per row. The inner joins drop any customer that has
                // no matching department, code or group row.
                strQuery += " FROM TB_CUST_INFO A LEFT JOIN TB_OB_QUEUE B ON (A.CUST_KEY = B.CUST_KEY) ";
                strQuery += " JOIN TB_DEPT_INFO D ON (A.DEPT_GID = D.DEPTGID AND A.PRIMARY_GID = D.PRIMARYGID AND A.SECOND_GID = D.SECONDGID) ";
                strQuery += " JOIN TB_CODEMAST C ON (D.CAMPKIND = C.CODE AND GUBUN = 'CAMPKIND') ";
                strQuery += " JOIN TB_CODEMAST F ON (A.RESULT = F.CODE AND F.GUBUN = 'STATE') ";
                strQuery += " JOIN TB_CUST_GROUP G ON (A.PRIMARY_GID = G.PRIMARY_GID AND G.SECOND_GID = A.SECOND_GID)  ";

                // The always-true condition lets the optional filter below start with AND.
                strQuery += " WHERE 1=1";


                // Only when the search flag is "3" are rows limited to the logged-in second-level
                // group.
                if (MOD_Define.gs_SearchFlag == "3")
                {
                    strQuery = strQuery + " AND A.SECOND_GID = '" + SqlText(MOD_Define.gs_GroupLoginCD2) + "'";
                }

                strQuery += " ORDER BY INSERTDATE ";

                _arrCustList = new List<MOD_Define.CustInfo>();

                // Uses recordset slot 10. Only a return of 1 reads rows. RecordCount bounds the
                // loop, and MoveNext advances the cursor one record at a time.
                if (Mod_dbmySQL.myRs_Open(10, strQuery) == 1)
                {
                    for (int i = 0; i < Mod_dbmySQL.myRs[10].RecordCount; i++)
                    {

                        string insertdt = Convert.ToString(Mod_dbmySQL.myRs[10].Fields["INSERTDATE"].Value);
                        // Turns a yyyyMMddHHmmss value into yy/MM/dd. For example, 20240315093000
                        // gives 240315, then 2403/15, then 24/03/15. Inserting at the higher index
                        // first keeps the lower index valid. A value shorter than 8 characters
                        // throws, which ends the whole load.
                        insertdt = insertdt.Substring(2, 6).Insert(4, "/").Insert(2, "/");

                        string stopdt = Convert.ToString(Mod_dbmySQL.myRs[10].Fields["STOPDATE"].Value);
                        string stopdtfull = stopdt;

                        if (!string.IsNullOrEmpty(stopdt))
                        {
                            stopdt = stopdt.Substring(2, 6).Insert(4, "/").Insert(2, "/");
                            // Inserts from the right so the earlier positions stay put. For
                            // example, 20240315093000 becomes 2024년 03월 15일 09:30:00. This needs
                            // at least 12 characters. An empty stop date skips both formats, and
                            // the empty value later picks the message with no stop date.
                            stopdtfull = stopdtfull.Insert(12, ":").Insert(10, ":").Insert(8, "일 ").Insert(6, "월 ").Insert(4, "년 ");
                        }

                        // orderby is a 1-based row number in INSERTDATE order. The phone number
                        // passes through Mod_etc.TelNo_Ins, and both menu handlers strip "-" from
                        // it before writing it back to the database.
                        MOD_Define.CustInfo ci = new MOD_Define.CustInfo()
                        {
                            orderby = i + 1,
                            IsSelected = false,
                            custkey = Convert.ToString(Mod_dbmySQL.myRs[10].Fields["CUST_KEY"].Value),
                            result = Convert.ToString(Mod_dbmySQL.myRs[10].Fields["RESULT"].Value),
                            resultnm = Convert.ToString(Mod_dbmySQL.myRs[10].Fields["RESULTNM"].Value),
                            secondnm = Convert.ToString(Mod_dbmySQL.myRs[10].Fields["SECOND_NAME"].Value),
                            secondcd = Convert.ToString(Mod_dbmySQL.myRs[10].Fields["SECOND_GID"].Value),

                            campkindnm = Convert.ToString(Mod_dbmySQL.myRs[10].Fields["CAMPKIND"].Value),
                            campkindcd = Convert.ToString(Mod_dbmySQL.myRs[10].Fields["CAMPKINDCD"].Value),
                            primarycd = Convert.ToString(Mod_dbmySQL.myRs[10].Fields["PRIMARY_GID"].Value),
                            timegap = Convert.ToString(Mod_dbmySQL.myRs[10].Fields["TIME_CNT"].Value),
                            ment = Convert.ToString(Mod_dbmySQL.myRs[10].Fields["MENT_NO"].Value),
                            custnm = Convert.ToString(Mod_dbmySQL.myRs[10].Fields["CUST_NAME"].Value),
                            deptnm = Convert.ToString(Mod_dbmySQL.myRs[10].Fields["DEPTNAME"].Value),
                            deptcd = Convert.ToString(Mod_dbmySQL.myRs[10].Fields["DEPT_GID"].Value),
                            etc = Convert.ToString(Mod_dbmySQL.myRs[10].Fields["CUST_ETC"].Value),
                            telno = Mod_etc.TelNo_Ins(Convert.ToString(Mod_dbmySQL.myRs[10].Fields["TELNO"].Value)),

                            makecnt = Convert.ToString(Mod_dbmySQL.myRs[10].Fields["MAKE_CNT"].Value),
                            custcount = Convert.ToString(Mod_dbmySQL.myRs[10].Fields["CUST_COUNT"].Value),
                            custlevel = Convert.ToString(Mod_dbmySQL.myRs[10].Fields["CUST_LEVEL"].Value),

                            insertdt = insertdt,
                            insertdtfull = Convert.ToString(Mod_dbmySQL.myRs[10].Fields["INSERTDATE"].Value),
                            stopdate = stopdt,  
                            stopdatefull = stopdtfull,  
                            trycnt = Convert.ToString(Mod_dbmySQL.myRs[10].Fields["TRY_CNT"].Value)

                        };

                        _arrCustList.Add(ci);

                        Mod_dbmySQL.myRs[10].MoveNext();
                    }
                }

                // Refresh and the scroll-to-top run only after the new list is bound, so the grid
                // opens at its first row.
                DataGrid1.ItemsSource = _arrCustList;
                DataGrid1.Items.Refresh();
                Mod_etc.ScrollToTop(DataGrid1);
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlARSTop Query Exception :" + ex.Message);
            }
        }
        /// <summary>
        /// Clears any earlier message and reloads the list each time the control is shown.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            txtSttContent.Text = "";

            Query();
        }

        /// <summary>
        /// Builds a text about the selected row's first insert date, its stop date if it has one,
        /// and the elapsed months and days. It then types that text into txtSttContent. Because the
        /// method is async void, exceptions are caught and logged inside it.
        /// </summary>
        private async void DataGrid1_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            try
            {
                MOD_Define.CustInfo ci = DataGrid1.SelectedItem as MOD_Define.CustInfo;

                if (ci != null)
                {
                    string strContent = "";
                    string dt = ci.insertdtfull;
                    string dtFormat = "yyyyMMddHHmmss";
                    int monthsDifference = 0;
                    int daysDifference = 0;

                    // Same right-to-left insertion as the stop date in Query. It needs a
                    // 12-character or longer INSERTDATE, or it throws and the catch only logs.
                    dt = dt.Insert(12, ":").Insert(10, ":").Insert(8, "일 ").Insert(6, "월 ").Insert(4, "년 ");

                    // If parsing fails, both differences stay 0 and the message reports 0 days.
                    if (DateTime.TryParseExact(ci.insertdtfull, dtFormat, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out DateTime startDate))
                    {
                        DateTime endDate = DateTime.Today; 

                        // Counts calendar months from the month fields and counts the first day as
                        // day 1. For example, a start of 2024-01-20 with today 2024-03-05 gives 2
                        // months and 5-20+1 = -14 days. That borrows one month and adds February's
                        // 29 days, which gives 1 month 15 days.
                        monthsDifference = (endDate.Year - startDate.Year) * 12 + (endDate.Month - startDate.Month);
                        daysDifference = endDate.Day - startDate.Day;
                        daysDifference += 1;

                        if (daysDifference < 0)
                        {
                            monthsDifference--;
                            DateTime previousMonth = endDate.AddMonths(-1);
                            daysDifference += DateTime.DaysInMonth(previousMonth.Year, previousMonth.Month);
                        }
                    }

                    // Picks one of four texts, with or without a stop date and with or without a
                    // months part. A months value of 0 or less, which includes future dates, shows
                    // days only.
                    if (string.IsNullOrEmpty(ci.stopdatefull))
                    {
                        if (monthsDifference <= 0)
                        {
                            strContent = $"최초 등록일은 {dt} 이며, \r\n\r\n현재까지 {daysDifference} 일째 발신 하고 있습니다. ";
                        }
                        else
                        {
                            strContent = $"최초 등록일은 {dt} 이며, \r\n\r\n현재까지 {monthsDifference} 개월 {daysDifference} 일째 발신 하고 있습니다. ";
                        }

                    }
                    else
                    {
                        if (monthsDifference <= 0)
                        {
                            strContent = $"최초 등록일은 {dt} 이며, {ci.stopdatefull} 발신 중단, \r\n\r\n현재까지 {daysDifference} 일째 발신 하고 있습니다. ";
                        }
                        else
                        {
                            strContent = $"최초 등록일은 {dt} 이며, {ci.stopdatefull} 발신 중단, \r\n\r\n현재까지 {monthsDifference} 개월 {daysDifference} 일째 발신 하고 있습니다. ";
                        }
                    }

                    // A new selection made while this one is still typing cancels this run through
                    // ShowTypingEffect.
                    await ShowTypingEffect(txtSttContent, strContent, 50);
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlARSTop DataGrid1_SelectedCellsChanged Exception :" + ex.Message);
            }
        }

        /// <summary>
        /// Cancels any earlier run and then appends one character every delay milliseconds. The
        /// await resumes on the WPF UI thread, so each textBox update runs there. On cancellation,
        /// Task.Delay throws TaskCanceledException, which is swallowed and leaves the partial text
        /// until the next run clears it.
        /// </summary>
        private async Task ShowTypingEffect(TextBox textBox, string text, int delay)
        {
            _cts?.Cancel(); 
            _cts = new CancellationTokenSource();
            CancellationToken token = _cts.Token;

            textBox.Text = ""; 

            try
            {
                foreach (char c in text)
                {

                    textBox.Text += c;
                    await Task.Delay(delay, token); 
                }
            }
            catch (TaskCanceledException)
            {
            }
        }
        /// <summary>
        /// Puts the checked customers back into the waiting state. For each one it resets the
        /// customer row, then either inserts a queue row or resets the existing one, and finally
        /// reloads the list. A customer whose result is "15" is left unchanged and listed
        /// afterwards.
        /// </summary>
        private void MenuItemReady_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                List<MOD_Define.CustInfo> selectedItems = _arrCustList?.Where(item => item.IsSelected).ToList();

                string telnoList = "";

                // A null or empty selection skips the confirmation and shows the no-selection
                // message instead.
                if (selectedItems != null && selectedItems.Any())
                {
                    if (MessageBox.Show(" 대상자의 발신을 시작 하시겠습니까?", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
                    {
                        return;
                    }

                    foreach (MOD_Define.CustInfo ci in selectedItems)
                    {
                        // Rows with result "15" are only added to telnoList, one number per line,
                        // and are shown after the main message.
                        if(ci.result == "15")
                        {
                            telnoList = telnoList + ci.telno + "\r\n";
                            continue;
                        }

                        string strQuery;
                        // Clears the stop flag and stop date, sets the result back to '1' and
                        // zeroes the make count.
                        strQuery = " UPDATE TB_CUST_INFO SET STOPYN = 'N', STOPDATE = '', RESULT = '1', MAKE_CNT = '0' ";
                        strQuery = strQuery + " WHERE CUST_KEY = '" + SqlText(ci.custkey) + "'";
                        Mod_dbmySQL.myRs_Execute(strQuery);

                        strQuery = " SELECT * FROM TB_OB_QUEUE ";
                        strQuery = strQuery + " WHERE CUST_KEY = '" + SqlText(ci.custkey) + "'";

                        // Any return other than 1 is treated as no queue row and leads to an
                        // INSERT. A return of 1 updates the existing row instead.
                        if (Mod_dbmySQL.myRs_Open(0, strQuery) != 1 )
                        {
                            string campkind;
                            string trycnt;
                            // Campaign kind code "5" maps to queue CAMP_KIND '2'. Every other code
                            // maps to '0'.
                            if (ci.campkindcd == "5")
                            {
                                campkind = "2";
                            }
                            else
                            {
                                campkind = "0";
                            }
                            // Converts the displayed try count to the queue's number. The
                            // unlimited text becomes "0", and otherwise the "회" suffix is removed,
                            // so 3회 becomes 3.
                            if (ci.trycnt == "무제한")
                            {
                                trycnt = "0";
                            }
                            else
                            {
                                trycnt = ci.trycnt.Replace("회", "");
                            }

                            strQuery = " INSERT INTO TB_OB_QUEUE ( CAMPAIGN_CODE, PRIMARY_GID, SECOND_GID, ";
                            strQuery += " CUST_KEY, TELNO, TIME_CNT,";
                            strQuery += " TRY_CNT, MAKE_CNT, QTIME, ";
                            strQuery += " RESULT, MENT_NO, CAMP_KIND, INSERTDATE) VALUES ( ";
                            strQuery = strQuery + "'all', '" + SqlText(ci.primarycd) + "','" + SqlText(ci.secondcd) + "', ";
                            // The hyphens in the phone number are removed, so 02-123-4567 is
                            // stored as 021234567.
                            strQuery = strQuery + "'" + SqlText(ci.custkey) + "', '" + SqlText(ci.telno.Replace("-", "")) + "', '" + SqlText(ci.timegap) + "',";
                            strQuery = strQuery + "'" + SqlText(trycnt) + "', '0', '0', ";
                            // A new queue row starts with RESULT '1', MAKE_CNT, QTIME and
                            // INSERTDATE '0', and CAMPAIGN_CODE 'all'.
                            strQuery = strQuery + "'1', '" + SqlText(ci.ment) + "', '" + campkind + "', '0') ";
                        }
                        else
                        {
                            // An existing queue row keeps its other columns. Only the result,
                            // QTIME and the make count are reset.
                            strQuery = "UPDATE TB_OB_QUEUE SET ";
                            strQuery += " RESULT = '1', QTIME = '0', MAKE_CNT = '0'  ";
                            strQuery = strQuery + " WHERE CUST_KEY = '" + SqlText(ci.custkey) + "'";
                        }

                        Mod_dbmySQL.myRs_Execute(strQuery);
                    }
                    DataGrid1.Items.Refresh();
                    MessageBox.Show("선택된 대상자의 발신상태를 대기로 변경 하였습니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);

                    if(!string.IsNullOrEmpty(telnoList))
                    {
                        MessageBox.Show("아래의 대상자는 결번으로 판단이 되어서 다시 발신이 되지 않습니다.\r\n전화번호리스트:\r\n" +telnoList, MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    }

                    // The reload rebuilds the list, which clears every check and unchecks chkAll.
                    Query();
                }
                else
                {
                    MessageBox.Show("선택된 대상자가 없습니다. ", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                }


            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlARSTop MenuItemReady_Click Exception :" + ex.Message);
            }
        }
        /// <summary>
        /// Stops the checked customers. For each one it marks the customer row as stopped, deletes
        /// its queue rows and appends a stop-list record. Unlike the ready action, this asks for
        /// confirmation before it checks whether anything is selected.
        /// </summary>
        private void MenuItemStop_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (MessageBox.Show("선택된 대상자의 발신을 중지 하시겠습니까?", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
                {
                    return;
                }


                // A single timestamp is shared by every row of this action. Its yyyyMMddHHmmss
                // form is what Query expects when it formats STOPDATE.
                string strToday = DateTime.Now.ToString("yyyyMMddHHmmss");

                List<MOD_Define.CustInfo> selectedItems = _arrCustList?.Where(item => item.IsSelected).ToList();

                string telnoList = "";

                if (selectedItems != null && selectedItems.Any())
                {
                    foreach (MOD_Define.CustInfo ci in selectedItems)
                    {
                        if (ci.result == "15")
                        {
                            telnoList = telnoList + ci.telno + "\r\n";
                            continue;
                        }

                        string strQuery;
                        // Sets the stop flag, stamps the stop date and sets the result to '3'.
                        // Because the stop date is now set, the row's message gains its stop-date
                        // text.
                        strQuery = " UPDATE TB_CUST_INFO SET STOPYN = 'Y', STOPDATE = '" + strToday + "', RESULT = '3' ";
                        strQuery = strQuery + " WHERE CUST_KEY = '" + SqlText(ci.custkey) + "'";
                        Mod_dbmySQL.myRs_Execute(strQuery);

                        strQuery = "DELETE FROM TB_OB_QUEUE ";
                        strQuery = strQuery + " WHERE CUST_KEY = '" + SqlText(ci.custkey) + "'";
                        Mod_dbmySQL.myRs_Execute(strQuery);


                        // PRIMARY_GID, SECOND_GID and SECOND_NAME come from the logged-in group's
                        // globals, not from the customer row. DEPT_GID comes from the row.
                        strQuery = " INSERT INTO TB_STOP_LIST (`DATETIME`,`PRIMARY_GID`, `SECOND_GID`, `SECOND_NAME`, `CUST_KEY`, `TELNO`, `CAMPID`, `DEPT_GID`) VALUES ( ";
                        strQuery = strQuery + "'" + strToday + "', '" + SqlText(MOD_Define.gs_GroupLoginCD) + "','" + SqlText(MOD_Define.gs_GroupLoginCD2) + "', ";
                        strQuery = strQuery + "'" + SqlText(MOD_Define.gs_GroupLoginNM2) + "', '" + SqlText(ci.custkey) + "','" + SqlText(ci.telno.Replace("-", "")) + "', ";
                        strQuery = strQuery + "'all', '" + SqlText(ci.deptcd) + "' )";
                        Mod_dbmySQL.myRs_Execute(strQuery);
                    }
                    DataGrid1.Items.Refresh();
                    MessageBox.Show("선택된 대상자의 발신상태를 중지로 변경 하였습니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    if (!string.IsNullOrEmpty(telnoList))
                    {
                        MessageBox.Show("아래의 대상자는 결번으로 판단이 되어서 다시 발신이 되지 않습니다.\r\n전화번호리스트:\r\n" + telnoList, MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    }
                    Query();
                }
                else
                {
                    MessageBox.Show("선택된 대상자가 없습니다. ", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                }

            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlARSTop MenuItemStop_Click Exception :" + ex.Message);
            }
        }
        /// <summary>
        /// Marks every loaded row as checked. Items.Refresh makes the grid read the bound values
        /// again. An empty or null list does nothing.
        /// </summary>
        private void chkAll_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_arrCustList != null && _arrCustList.Any())
                {
                    // Loop through all items and update IsSelected property
                    foreach (var item in _arrCustList)
                    {
                        item.IsSelected = true;
                    }

                    // Refresh the DataGrid to see the effect
                    DataGrid1.Items.Refresh();
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlARSTop chkAll_Checked Exception :" + ex.Message);
            }
        }
        /// <summary>
        /// Clears every check. This also runs when Query resets chkAll while it is checked.
        /// </summary>
        private void chkAll_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_arrCustList != null && _arrCustList.Any())
                {
                    // Loop through all items and update IsSelected property
                    foreach (var item in _arrCustList)
                    {
                        item.IsSelected = false;
                    }

                    // Refresh the DataGrid to see the effect
                    DataGrid1.Items.Refresh();
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlARSTop chkAll_Unchecked Exception :" + ex.Message);
            }
        }
        /// <summary>
        /// The cancel makes a pending Task.Delay in ShowTypingEffect throw, and that method
        /// swallows the exception.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // 화면을 벗어나면 진행 중인 문구 표시를 멈춘다.
            _cts?.Cancel();
        }
    }
}
