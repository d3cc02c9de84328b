/*
 * Partial code-behind for the customer list control that handles its context-menu actions, the
 * select-all checkbox and the panel height animations. Each menu handler takes the rows flagged
 * IsSelected in _arrCustList and maps each one back to its list slot through orderby minus one. It
 * then builds MySQL statements with values passed through SqlEscape and runs them one at a time
 * with Mod_dbmySQL. After that it updates the in-memory rows or reloads them and refreshes
 * DataGrid1. Any exception is caught per handler and written with Mod_etc.SQL_log, so statements
 * already run for earlier rows stay applied.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;


namespace AWCS
{
    /// <summary>
    /// ctrlCust.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ctrlCust : UserControl
    {
        /// <summary>
        /// Makes a value fit for a single-quoted SQL literal by doubling backslashes before
        /// escaping quotes; in the other order the backslash added for a quote would itself be
        /// doubled. For example O'Neil becomes O\'Neil and a\b becomes a\\b. A null value gives
        /// null, which string interpolation writes as an empty literal.
        /// </summary>
        private static string SqlEscape(object value)
        {
            return value?.ToString().Replace("\\", "\\\\").Replace("'", "\\'");
        }

        private void ShowPopup_Click(object sender, RoutedEventArgs e)
        {
            // Grows caTab1 by 300 from its current rendered height, so every click adds another
            // 300 with no upper bound.
            var heightAnimation = new System.Windows.Media.Animation.DoubleAnimation
            {
                From = caTab1.ActualHeight,
                To = caTab1.ActualHeight + 300,
                Duration = TimeSpan.FromSeconds(0.5),
                EasingFunction = new System.Windows.Media.Animation.SineEase
                {
                    EasingMode = System.Windows.Media.Animation.EasingMode.EaseInOut
                }
            };


            caTab1.BeginAnimation(HeightProperty, heightAnimation);
        }
        private void btnUpDown_Click(object sender, RoutedEventArgs e)
        {
            // The arrow shown on the button is the only record of whether the panel is open, so
            // the label and the direction of the height change must stay in step.
            if (btnUpDown.Content.ToString() == "▼")
            {
                // Expands by 320 over 0.2 seconds; collapsing removes the same 320 over 0.5
                // seconds, so the height returns to where it started only if the two clicks
                // alternate.
                var heightAnimation = new System.Windows.Media.Animation.DoubleAnimation
                {
                    From = caTab1.ActualHeight,
                    To = caTab1.ActualHeight + 320,
                    Duration = TimeSpan.FromSeconds(0.2),
                    EasingFunction = new System.Windows.Media.Animation.SineEase
                    {
                        EasingMode = System.Windows.Media.Animation.EasingMode.EaseInOut
                    }
                };

                btnUpDown.Content = "▲";
                caTab1.BeginAnimation(HeightProperty, heightAnimation);
            }
            else
            {
                var heightAnimation = new System.Windows.Media.Animation.DoubleAnimation
                {
                    From = caTab1.ActualHeight,
                    To = caTab1.ActualHeight - 320,
                    Duration = TimeSpan.FromSeconds(0.5),
                    EasingFunction = new System.Windows.Media.Animation.SineEase
                    {
                        EasingMode = System.Windows.Media.Animation.EasingMode.EaseInOut
                    }
                };

                btnUpDown.Content = "▼";
                caTab1.BeginAnimation(HeightProperty, heightAnimation);
            }


        }

        private void caTab1_SizeChanged(object sender, SizeChangedEventArgs e)
        {

        }

        private void MenuItemReady_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Selection comes from the IsSelected flag on the bound items, not from the grid's
                // own selection; a null list yields null and falls through to the "none selected"
                // message.
                List<MOD_Define.CustInfo> selectedItems = _arrCustList?.Where(item => item.IsSelected).ToList();

                if (selectedItems != null && selectedItems.Any())
                {
                    if (MessageBox.Show(" 대상자의 발신을 시작 하시겠습니까?", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
                        return;

                    string str_resultMSG = "";


                    foreach (var item in selectedItems)
                    {
                        // orderby is taken as the row's 1-based position in _arrCustList, e.g.
                        // orderby 3 addresses index 2; if the list is reordered or filtered
                        // without renumbering, the wrong customer is updated.
                        int index = item.orderby - 1;

                        // Rows with result "15" are left untouched and only their numbers are
                        // collected, so they can be listed in the second message after the loop.
                        if (item.result == "15")
                        {
                            str_resultMSG = str_resultMSG + item.telno + "\r\n";
                        }
                        else
                        {

                            // Clears the stop flag and date, sets RESULT to 1 and zeroes MAKE_CNT
                            // before the queue is touched, so the customer record and the queue
                            // agree on the waiting state.
                            string szSQL = $" UPDATE TB_CUST_INFO SET STOPYN = 'N', STOPDATE = '', RESULT = '1', MAKE_CNT = '0' ";
                            szSQL = szSQL + $" WHERE CUST_KEY = '{SqlEscape(_arrCustList[index].custkey)}'";
                            Mod_dbmySQL.myRs_Execute(szSQL);


                            szSQL = $" SELECT * FROM TB_OB_QUEUE ";
                            szSQL = szSQL + $" WHERE CUST_KEY = '{SqlEscape(_arrCustList[index].custkey)}'";

                            // A return other than 1 is treated as "no queue row yet" and a full
                            // row is inserted; otherwise the existing queue row is only reset.
                            if (Mod_dbmySQL.myRs_Open(0, szSQL) != 1)
                            {
                                string str_campkind = "";

                                // Maps campaign kind "5" to queue kind "2" and every other code to
                                // "0".
                                if (_arrCustList[index].campkindcd == "5")
                                {
                                    str_campkind = "2";
                                }
                                else
                                {
                                    str_campkind = "0";
                                }

                                string str_trycnt = "";
                                // The display text for the retry limit is turned back into a
                                // number: "무제한" becomes 0, and a value such as "3회" becomes "3"
                                // once the suffix is stripped.
                                if (_arrCustList[index].trycnt == "무제한")
                                {
                                    str_trycnt = "0";
                                }
                                else
                                {
                                    str_trycnt = _arrCustList[index].trycnt.Replace("회", "");
                                }

                                szSQL = $" INSERT INTO TB_OB_QUEUE ( CAMPAIGN_CODE, PRIMARY_GID, SECOND_GID, ";
                                szSQL += " CUST_KEY, TELNO, TIME_CNT,";
                                szSQL += " TRY_CNT, MAKE_CNT, QTIME, ";
                                szSQL += " RESULT, MENT_NO, CAMP_KIND, INSERTDATE) VALUES ( ";
                                szSQL = szSQL + $"'all', '{SqlEscape(_arrCustList[index].primarycd)}','{SqlEscape(_arrCustList[index].secondcd)}', ";
                                // Dashes are removed from the phone number, e.g. 010-1234-5678 is
                                // stored as 01012345678, and the interval is converted by
                                // Mod_etc.sec_return before insertion.
                                szSQL = szSQL + $"'{SqlEscape(_arrCustList[index].custkey)}', '{SqlEscape(_arrCustList[index].telno.Replace("-", ""))}', '{Mod_etc.sec_return(_arrCustList[index].timegap)}',";
                                szSQL = szSQL + $"'{SqlEscape(str_trycnt)}', '0', '0', ";
                                szSQL = szSQL + $"'1', '{SqlEscape(_arrCustList[index].ment)}', '{str_campkind}', '0') ";
                            }
                            else
                            {
                                szSQL = "UPDATE TB_OB_QUEUE SET ";
                                szSQL += " RESULT = '1', QTIME = '0', MAKE_CNT = '0'  ";
                                szSQL = szSQL + $" WHERE CUST_KEY = '{SqlEscape(_arrCustList[index].custkey)}'";

                            }
                            Mod_dbmySQL.myRs_Execute(szSQL);

                            // The in-memory row is changed to match the database so the grid shows
                            // the new state after Refresh without reloading.
                            _arrCustList[index].result = "1";
                            _arrCustList[index].resultnm = "대기";
                            _arrCustList[index].stopdate = "";

                        }

                    }
                    DataGrid1.Items.Refresh();
                    MessageBox.Show("선택된 대상자의 발신상태를 대기로 변경 하였습니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);

                    if (!string.IsNullOrEmpty(str_resultMSG))
                    {
                        MessageBox.Show("아래의 대상자는 결번으로 판단이 되어서 다시 발신이 되지 않습니다.\r\n전화번호리스트:\r\n" + str_resultMSG, MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    }
                }
                else
                {
                    MessageBox.Show("선택된 대상자가 없습니다. ", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlCust MenuItemReady_Click Exception :" + ex.Message);
            }
        }

        private void MenuItemStop_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (MessageBox.Show("선택된 대상자의 발신을 중지 하시겠습니까?", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
                    return;

                // One timestamp is captured before the loop, so every stopped row and stop-list
                // entry shares the same value.
                string sDateTime = DateTime.Now.ToString("yyyyMMddHHmmss");


                List<MOD_Define.CustInfo> selectedItems = _arrCustList?.Where(item => item.IsSelected).ToList();
                string str_resultMSG = "";

                if (selectedItems != null && selectedItems.Any())
                {
                    foreach (var item in selectedItems)
                    {
                        int index = item.orderby - 1;

                        if (item.result == "15")
                        {
                            str_resultMSG = str_resultMSG + item.telno + "\r\n";
                        }
                        else
                        {

                            // Stopping marks the customer with RESULT 3 and the timestamp, then
                            // removes the queue row, then appends a stop-list record carrying the
                            // logged-in group codes and name.
                            string szSQL = $" UPDATE TB_CUST_INFO SET STOPYN = 'Y', STOPDATE = '{sDateTime}', RESULT = '3' ";
                            szSQL = szSQL + $" WHERE CUST_KEY = '{SqlEscape(_arrCustList[index].custkey)}'";
                            Mod_dbmySQL.myRs_Execute(szSQL);

                            szSQL = "DELETE FROM TB_OB_QUEUE ";
                            szSQL = szSQL + $" WHERE CUST_KEY = '{SqlEscape(_arrCustList[index].custkey)}'";
                            Mod_dbmySQL.myRs_Execute(szSQL);

                            szSQL = " INSERT INTO TB_STOP_LIST (`DATETIME`,`PRIMARY_GID`, `SECOND_GID`, `SECOND_NAME`, `CUST_KEY`, `TELNO`, `CAMPID`, `DEPT_GID`) VALUES ( ";
                            szSQL = szSQL + $"'{sDateTime}', '{SqlEscape(MOD_Define.gs_GroupLoginCD)}','{SqlEscape(MOD_Define.gs_GroupLoginCD2)}', ";

                            szSQL = szSQL + $"'{SqlEscape(MOD_Define.gs_GroupLoginNM2)}', '{SqlEscape(_arrCustList[index].custkey)}','{SqlEscape(_arrCustList[index].telno.Replace("-", ""))}', ";
                            szSQL = szSQL + $"'all', '{SqlEscape(_arrCustList[index].deptcd)}' )";

                            Mod_dbmySQL.myRs_Execute(szSQL);

                            _arrCustList[index].result = "3";
                            _arrCustList[index].resultnm = "발신중지";
                            // Takes yyMMdd from the timestamp and inserts the slash at position 4
                            // before the one at position 2, so the earlier insertion does not
                            // shift the later index; the result has the form yy/MM/dd.
                            _arrCustList[index].stopdate = sDateTime.Substring(2, 6).Insert(4, "/").Insert(2, "/");
                        }


                    }
                    DataGrid1.Items.Refresh();
                    MessageBox.Show("선택된 대상자의 발신상태를 중지로 변경 하였습니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);

                    if (!string.IsNullOrEmpty(str_resultMSG))
                    {
                        MessageBox.Show("아래의 대상자는 결번으로 판단이 되어서 다시 발신이 되지 않습니다.\r\n전화번호리스트:\r\n" + str_resultMSG, MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    }
                }
                else
                {
                    MessageBox.Show("선택된 대상자가 없습니다. ", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlCust MenuItemStop_Click Exception :" + ex.Message);
            }
        }

        private void MenuItemDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (MessageBox.Show("선택된 대상자를 삭제 하시겠습니까?", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
                    return;

                string sDateTime = DateTime.Now.ToString("yyyyMMddHHmmss");

                List<MOD_Define.CustInfo> selectedItems = _arrCustList?.Where(item => item.IsSelected).ToList();
                if (selectedItems != null && selectedItems.Any())
                {
                    foreach (var item in selectedItems)
                    {
                        int index = item.orderby - 1;
                        // Copies the full customer row plus the timestamp, user id and name into
                        // TB_DELETE_CUST before deleting it; this step must run first, because
                        // after the DELETE the SELECT finds nothing.
                        string szSQL = $" INSERT INTO TB_DELETE_CUST SELECT *, '{sDateTime}','{SqlEscape(MOD_Define.gs_ID)}','{SqlEscape(MOD_Define.gs_Name)}' " +
                                       $" FROM TB_CUST_INFO WHERE CUST_KEY = '{SqlEscape(_arrCustList[index].custkey)}'";
                        Mod_dbmySQL.myRs_Execute(szSQL);

                        // Unlike the ready and stop actions, deletion does not skip rows whose
                        // result is "15".
                        szSQL = $" DELETE FROM  TB_CUST_INFO " +
                                $" WHERE CUST_KEY = '{SqlEscape(_arrCustList[index].custkey)}'";
                        Mod_dbmySQL.myRs_Execute(szSQL);

                        szSQL = "DELETE FROM TB_OB_QUEUE " +
                                $" WHERE CUST_KEY = '{SqlEscape(_arrCustList[index].custkey)}'";
                        Mod_dbmySQL.myRs_Execute(szSQL);


                    }
                    // The deleted rows are still in _arrCustList at this point, so the
                    // btnSearch_Click call below is what reloads the list without them.
                    DataGrid1.Items.Refresh();

                    MessageBox.Show("선택대상자를 삭제 하였습니다..", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);

                    btnSearch_Click(this, null);
                }
                else
                {
                    MessageBox.Show("선택된 대상자가 없습니다. ", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlCust MenuItemDelete_Click Exception :" + ex.Message);
            }
        }

        /// <summary>
        /// Sets IsSelected on every loaded row; with a null or empty list it does nothing.
        /// </summary>
        private void chkAll_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_arrCustList != null && _arrCustList.Any())
                {
                    foreach (var item in _arrCustList)
                    {
                        item.IsSelected = true;
                    }
                    DataGrid1.Items.Refresh(); // DataGrid를 강제로 새로고침
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlCust chkAll_Checked Exception :" + ex.Message);
            }
        }

        /// <summary>
        /// Clears IsSelected on every loaded row, which the menu handlers then read as an empty
        /// selection.
        /// </summary>
        private void chkAll_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_arrCustList != null && _arrCustList.Any())
                {
                    foreach (var item in _arrCustList)
                    {
                        item.IsSelected = false; // Unchecked 처리
                    }
                    DataGrid1.Items.Refresh(); // DataGrid를 강제로 새로고침
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlCust chkAll_Unchecked Exception :" + ex.Message);
            }
        }
    }
}
