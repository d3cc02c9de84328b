/*
 * Event handlers for a citizen list view: they animate the height of the caTab1 canvas open and
 * closed, set or clear the selection flag on every entry, and write approvals for the selected
 * entries to the database. The up/down button's text is the only record of whether the canvas is
 * expanded, so the expand and collapse branches must stay paired. Approval builds one UPDATE per
 * selected entry from escaped strings and stops at the first statement whose result is not 1. On
 * success it reloads the list through btnSearch_Click.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;

namespace AWCS
{
    public partial class ctrlCitizen : UserControl
    {
        /// <summary>
        /// Holds the entries whose IsSelected flags drive approval and select-all; each handler
        /// here checks it for null before use.
        /// </summary>
        private List<MOD_Define.CitizenInfo> _arrCitizenList { get; set; }

        /// <summary>
        /// Each click adds 300 to the current rendered height, so repeated clicks keep growing the
        /// canvas.
        /// </summary>
        private void ShowPopup_Click(object sender, RoutedEventArgs e)
        {
            DoubleAnimation heightAnimation = new DoubleAnimation
            {
                From = caTab1.ActualHeight,
                To = caTab1.ActualHeight + 300, // ✅ 팝업창 크기를 300 늘림
                Duration = TimeSpan.FromSeconds(0.5), // ✅ 자연스럽게 확장 (0.5초)
                EasingFunction = new SineEase { EasingMode = EasingMode.EaseInOut } // ✅ 부드러운 확장 효과 추가
            };

            // ✅ 팝업창(Canvas) 높이에 애니메이션 적용
            caTab1.BeginAnimation(FrameworkElement.HeightProperty, heightAnimation);
        }

        private void btnUpDown_Click(object sender, RoutedEventArgs e)
        {
            // The button's arrow text is the expand state: "▼" means collapsed, so this branch
            // expands.
            if (this.btnUpDown.Content.ToString() == "▼") // 버튼 상태에 따라 동작
            {
                // From uses ActualHeight, so a click during a running animation starts from the
                // animated value, e.g. 150 grows to 470.
                DoubleAnimation heightAnimation = new DoubleAnimation
                {
                    From = caTab1.ActualHeight,
                    To = caTab1.ActualHeight + 320, // ✅ 팝업창 크기를 320 늘림
                    Duration = TimeSpan.FromSeconds(0.2), // ✅ 자연스럽게 확장 (0.2초)
                    EasingFunction = new SineEase { EasingMode = EasingMode.EaseInOut } // ✅ 부드러운 확장 효과 추가
                };

                btnUpDown.Content = "▲"; // 버튼 텍스트 변경

                // ✅ 팝업창(Canvas) 높이에 확장 애니메이션 적용
                caTab1.BeginAnimation(FrameworkElement.HeightProperty, heightAnimation);

            }
            else
            {
                // Collapse subtracts the same 320 from the current height, e.g. 470 back to 150,
                // undoing one expand.
                DoubleAnimation heightAnimation = new DoubleAnimation
                {
                    From = caTab1.ActualHeight,
                    To = caTab1.ActualHeight - 320, // ✅ 팝업창 크기를 320 줄임
                    Duration = TimeSpan.FromSeconds(0.5), // ✅ 자연스럽게 축소 (0.5초)
                    EasingFunction = new SineEase { EasingMode = EasingMode.EaseInOut } // ✅ 부드러운 축소 효과 추가
                };

                btnUpDown.Content = "▼"; // 버튼 텍스트 변경
                // ✅ 팝업창(Canvas) 높이에 축소 애니메이션 적용
                caTab1.BeginAnimation(Canvas.HeightProperty, heightAnimation);
            }
        }
        private void caTab1_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }
        /// <summary>
        /// Doubles backslashes, then single quotes, so a value such as O'Brien\x becomes
        /// O''Brien\\x; null becomes an empty string.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? "" : value.Replace("\\", "\\\\").Replace("'", "''");
        }
        private async void MenuItemAccept_Click(object sender, RoutedEventArgs e)
        {

            try
            {
                if (MessageBox.Show("선택된 대상자를 승인 하시겠습니까?", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
                    return;

                // One 14-digit timestamp, e.g. 20240101093000 for 9:30:00, is shared by every row
                // approved in this batch.
                string lsSYSTEMDATE = DateTime.Now.ToString("yyyyMMddHHmmss");

                // The null-conditional yields null rather than throwing when the list was never
                // loaded; the next check covers that case.
                var selectedItems = this._arrCitizenList?.Where(item => item.IsSelected).ToList();

                if (selectedItems != null && selectedItems.Any()) // ⬅️ 컬렉션 크기가 0이면 false 반환
                {
                    foreach (var item in selectedItems)
                    {
                        string sQuery = " UPDATE TB_CITIZEN_INFO SET ";
                        sQuery += " CITIZEN_KIND = '2', ";
                        sQuery += " CHECK_ID = '" + SqlEscape(MOD_Define.gs_ID) + "', ";
                        sQuery += " CHECK_NAME = '" + SqlEscape(MOD_Define.gs_Name) + "', ";
                        sQuery += " CHECK_DATE = '" + lsSYSTEMDATE + "', ";
                        sQuery += " REJECT_COMMENT = '' ";
                        // Each update is limited to one customer key within the logged-in user's
                        // second group ID.
                        sQuery += " WHERE CUST_KEY = '" + SqlEscape(item.CUST_KEY) + "' AND SECOND_GID = '" + SqlEscape(MOD_Define.gs_GroupLoginCD2) + "'";

                        // Each entry is its own statement. If one fails, the earlier updates
                        // stay, the rest are skipped, and a message is shown.
                        if (Mod_dbmySQL.myRs_Execute(sQuery) != 1)
                        {
                            MessageBox.Show("승인이 완료 되지 않았습니다. 다시 한번 확인 부탁드립니다..", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                            return;
                        }
                    }
                    // Redraws the rows, then btnSearch_Click reloads them so the grid shows the
                    // new kind and check data.
                    DataGrid1.Items.Refresh();
                    MessageBox.Show("선택대상자를 승인 하였습니다..", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    btnSearch_Click(this, null);


                }
                else
                {
                    MessageBox.Show("선택된 대상자가 없습니다. ", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, with no message to the user; the log text names
                // btnAccept_Click, not this handler.
                Mod_etc.SQL_log("ctrlCitizen.xaml.cs btnAccept_Click Exception :" + ex.Message);
            }
        }
        private List<MOD_Define.arrDeptKindList> _arrDeptKindList { get; set; }
        /// <summary>
        /// Sets every entry's flag, selected or not, so approval afterwards covers the whole list.
        /// </summary>
        private void chkAll_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this._arrCitizenList != null && this._arrCitizenList.Any()) // ⬅️ 빈 리스트 방지
                {
                    foreach (var item in this._arrCitizenList)
                    {
                        item.IsSelected = true;
                    }

                    // The grid is redrawn so the row checkboxes show the changed flags.
                    DataGrid1.Items.Refresh();
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlCust chkAll_Checked Exception :" + ex.Message);
            }
        }

        /// <summary>
        /// Mirrors chkAll_Checked, clearing every flag so approval finds nothing selected.
        /// </summary>
        private void chkAll_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this._arrCitizenList != null && this._arrCitizenList.Any()) // ⬅️ 빈 리스트 방지
                {
                    foreach (var item in this._arrCitizenList)
                    {
                        item.IsSelected = false;
                    }

                    DataGrid1.Items.Refresh();
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlCust chkAll_Unchecked Exception :" + ex.Message);
            }
        }

    }
}
