/*
 * Drives the group-filtered search on the home control. SelectGroup fills grpGroup with a 전체
 * button tagged 0 and one toggle button per active group, and btnGoup_Click keeps 전체 and the
 * individual groups from being checked together. btnSearch_Click turns the checked buttons into a
 * quoted id list (SelectionSid) and a name list (SelectionSNM), resets the column counters, and
 * passes the id list to each loader and query. SelectCustInsert and DataGrid3's column handler
 * both read the parallel arraySecondCD/arraySecondNM arrays that SelectGroup fills. Selecting a
 * row in DataGrid1 or DataGrid4 reruns a single loader or query for that row's code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace AWCS
{
    public partial class ctrlHome : UserControl
    {
        /// <summary>
        /// Tag 0 marks the 전체 button. Clicking it unchecks every other btn-named toggle, and
        /// clicking a group button unchecks 전체, so a search never sees 전체 together with groups.
        /// This runs whether the click checked or unchecked the button.
        /// </summary>
        private void btnGoup_Click(object sender, RoutedEventArgs e)
        {
            if (sender is ToggleButton clickedButton)
            {
                if ((int)clickedButton.Tag == 0)
                {
                    if (clickedButton is ToggleButton && clickedButton.Name.StartsWith("btn"))
                        foreach (DependencyObject child in GetVisualChildren(grpGroup))
                        {
                            // The recursive walk also reaches visuals nested inside each button,
                            // so the name filter keeps only the group buttons, which are all named
                            // btn_ or btn_all.
                            if (child is ToggleButton tb && tb.Name.StartsWith("btn") && tb != clickedButton)
                                tb.IsChecked = false;
                        }
                }
                else
                {
                    // Only direct children are searched here, since SelectGroup adds the buttons
                    // straight to grpGroup.
                    ToggleButton btnall = grpGroup.Children.OfType<ToggleButton>().FirstOrDefault(tb => tb.Name == "btn_all");
                    if (btnall != null)
                        btnall.IsChecked = false;
                }
            }
        }
        /// <summary>
        /// Builds one group button. Tag carries the group id that btnSearch_Click puts into the
        /// query, and the label sits in a TextBlock inside a StackPanel, the shape btnSearch_Click
        /// unwraps to read the name back. Every button shares btnGoup_Click.
        /// </summary>
        private void CreateDynamicToggleButton(string txt, string nm, int buttonIndex)
        {
            try
            {
                // FindResource throws if styleimgToggle2 cannot be found; the catch logs the error
                // and no button is added.
                ToggleButton dynamicToggleButton = new ToggleButton
                {
                    Name = nm,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center,
                    Width = 90,
                    Height = 30,
                    Margin = new Thickness(5, 10, 10, 0),
                    HorizontalContentAlignment = HorizontalAlignment.Center,
                    VerticalContentAlignment = VerticalAlignment.Center,
                    Style = (Style)FindResource("styleimgToggle2"),
                    Tag = buttonIndex
                };
                dynamicToggleButton.Click += new RoutedEventHandler(btnGoup_Click);
                StackPanel btnContent = new StackPanel();
                btnContent.Orientation = Orientation.Horizontal;
                btnContent.HorizontalAlignment = HorizontalAlignment.Center;
                btnContent.VerticalAlignment = VerticalAlignment.Center;
                TextBlock textBlock = new TextBlock
                {
                    Name = "txt_" + buttonIndex,
                    Text = txt,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center,
                    FontSize = 14,
                    Margin = new Thickness(7, 0, 0, 0),
                };
                btnContent.Children.Add(textBlock);
                dynamicToggleButton.Content = btnContent;
                grpGroup.Children.Add(dynamicToggleButton);
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlHome CreateDynamicToggleButton Exception :" + ex.Message);
            }
        }
        private void DataGrid3_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            try
            {
                columnIndex++;
                // Quotes are stripped, so "'10000','10001'" becomes 10000 and 10001. The names are
                // split the same way, so SelectionNM[i] is the label for SelectionId[i].
                string[] SelectionId = SelectionSid.Replace("'", "").Split(',');
                string[] SelectionNM = SelectionSNM.Replace("'", "").Split(',');
                if (SelectionId[0] == "all")
                {
                    // In 전체 mode columnIndex counts every generated column, and only the first
                    // length + 2 are kept. With 3 groups, the sixth column gives 6 - 2 = 4 > 3 and
                    // is cancelled. Cancelling does not return, so the header mapping below still
                    // runs on that column.
                    if (columnIndex - 2 > arraySecondCD.Length)
                    {
                        e.Cancel = true;
                    }
                    if (e.PropertyName == "mon")
                    {
                        e.Column.Header = "구분";
                        return;
                    }
                    else if (e.PropertyName == "all")
                    {
                        e.Column.Header = "합계";
                        return;
                    }
                    // Group columns are named G plus the group code, and a match takes its header
                    // from the parallel name array at the same index.
                    for (int i = 0; i < arraySecondCD.Length; i++)
                    {
                        if (e.PropertyName == ("G" + arraySecondCD[i]))
                        {
                            e.Column.Header = arraySecondNM[i];
                            break;
                        }
                    }
                }
                else
                {
                    if (e.PropertyName == "mon")
                    {
                        e.Column.Header = "구분";
                        return;
                    }
                    else if (e.PropertyName == "all")
                    {
                        e.Column.Header = "합계";
                        return;
                    }
                    // In selection mode a column survives only if it is 구분, 합계 or G plus a
                    // selected id; any other column is cancelled.
                    bool pass = false;
                    for (int i = 0; i < SelectionId.Length; i++)
                    {
                        // Gindex counts matched columns. Once as many headers have been assigned
                        // as there are selected ids, further columns are cancelled even if they
                        // match.
                        if (SelectionId.Length > Gindex)
                            if (e.PropertyName == ("G" + SelectionId[i]))
                            {
                                e.Column.Header = SelectionNM[i];
                                Gindex++;
                                pass = true;
                                break;
                            }
                    }
                    if (pass == false)
                    { 
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlHome DataGrid3_AutoGeneratingColumn Exception :" + ex.Message);
            }
        }
        private void DataGrid1_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            try
            {

                // Only rows of the arrCustInsert type built by SelectCustInsert qualify; any other
                // selection does nothing.
                if (DataGrid1.SelectedItem is MOD_Define.arrCustInsert selectedCustInsert)
                {
                    // The group code is quoted like the selection lists, so the 합계 row gives 'all'.
                    SelectMonthCustInsert("'" + selectedCustInsert.secondCD + "'");
                }

            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlHome DataGrid1_SelectedCellsChanged Exception :" + ex.Message);
            }
        }
        /// <summary>
        /// Because this handler is async void, the try wraps the await, so an exception from Query1
        /// is logged here rather than escaping the handler.
        /// </summary>
        private async void DataGrid4_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            try
            {
                if (DataGrid4.SelectedItem is MOD_Define.arrGroupCallstts selectedGroup)
                {
                    string Monid = selectedGroup.monID;
                    // The month id is quoted the same way as the search list, so Query1 gets the
                    // SID format it receives from btnSearch_Click.
                    Monid = "'" + Monid + "'";
                    await Query1(Monid);
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlHome DataGrid4_SelectedCellsChanged Exception :" + ex.Message);
            }
        }
        // 그룹 데이터 가져오기
        private void SelectGroup()
        {
            try
            {
                // Clearing first makes a reload replace the buttons instead of appending to them.
                // If the query fails, the panel stays empty and there is no 전체 button to check.
                grpGroup.Children.Clear();

                string sql = " SELECT * FROM TB_CUST_GROUP WHERE USE_YN = 'Y'";

                if (Mod_dbmySQL.myRs_Open(1, sql) == 1)
                {
                    // arraySecondCD and arraySecondNM are parallel by index and sized to the row
                    // count; SelectCustInsert and DataGrid3's headers read them later.
                    arraySecondCD = new string[Mod_dbmySQL.myRs[1].RecordCount];
                    arraySecondNM = new string[Mod_dbmySQL.myRs[1].RecordCount];

                    // 전체 버튼
                    CreateDynamicToggleButton("전체", "btn_all", 0);

                    for (int i = 0; i < Mod_dbmySQL.myRs[1].RecordCount; i++)
                    {
                        // The int.Parse below needs a numeric SECOND_GID. A non-numeric one
                        // throws, the catch logs it, the remaining buttons are not created and 전체
                        // is not checked.
                        arraySecondCD[i] = Convert.ToString(Mod_dbmySQL.myRs[1].Fields["SECOND_GID"].Value);
                        arraySecondNM[i] = Convert.ToString(Mod_dbmySQL.myRs[1].Fields["SECOND_NAME"].Value);

                        // The group id becomes the button Tag; "all" uses 0.
                        CreateDynamicToggleButton(arraySecondNM[i], "btn_", int.Parse(arraySecondCD[i]));
                        Mod_dbmySQL.myRs[1].MoveNext();
                    }
                }

                // 전체 starts checked, so a search run before any click queries all groups.
                ToggleButton btnall = grpGroup.Children.OfType<ToggleButton>().FirstOrDefault(tb => tb.Name == "btn_all");
                if (btnall != null)
                    btnall.IsChecked = true;
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlHome SelectGroup Exception :" + ex.Message);
            }
        }

        // 조회 : 선택된 그룹으로 그룹별, 월별, 유형별 현황을 채운다.
        private async void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string selectGroup = "";
                SelectionSNM = "";

                // Checked buttons are read in visual order, so the id list and the name list line
                // up by position, which DataGrid3's header mapping depends on.
                foreach (var child in GetVisualChildren(grpGroup))
                {
                    if (child is ToggleButton toggleButton && toggleButton.Name.StartsWith("btn") && toggleButton.IsChecked == true)
                    {
                        // Tags 10000 and 10001 give "'10000','10001',"; the last comma is removed below.
                        selectGroup = selectGroup + "'" + toggleButton.Tag + "',";
                        TextBlock textBlock = (toggleButton.Content as StackPanel)?.Children.OfType<TextBlock>().FirstOrDefault();
                        if (textBlock != null)
                        {
                            SelectionSNM = SelectionSNM + "'" + textBlock.Text + "',";
                        }
                    }
                }

                if (selectGroup != "")
                {
                    // Drops the trailing comma left by the loop.
                    selectGroup = selectGroup.Substring(0, selectGroup.Length - 1);
                }
                if (SelectionSNM != "")
                {
                    SelectionSNM = SelectionSNM.Substring(0, SelectionSNM.Length - 1);
                }

                // "전체"만 선택했거나 아무것도 선택하지 않으면 전체 조회
                if (selectGroup == "'0'" || selectGroup == "")
                {
                    selectGroup = "'all'";
                }
                // SelectionSid keeps the final list for DataGrid3's column handler, and the 'all'
                // value makes SelectCustInsert run its unfiltered query.
                SelectionSid = selectGroup;

                // DataGrid3 regenerates its columns, so the header counters start over.
                Gindex = 0;
                columnIndex = 0;

                // The three loaders run synchronously in this order, then the two queries are
                // awaited one after the other; all of them get the same SID.
                SelectCustInsert(SelectionSid);
                SelectMonthCustInsert(SelectionSid);
                SelectMonthAreaCustInsert(SelectionSid);
                await Query(SelectionSid);
                await Query1(SelectionSid);
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlHome btnSearch_Click Exception :" + ex.Message);
            }
        }

        // 그룹별 대상자 등록 건수 (DataGrid1), row 0 is the total.
        private void SelectCustInsert(string SID)
        {
            try
            {
                // SelectedDate.Value throws when a picker has no date. The catch logs it and
                // DataGrid1 keeps its previous rows.
                string frDate = dpt1_1.SelectedDate.Value.ToString("yyyyMMdd");
                string toDate = dpt1_2.SelectedDate.Value.ToString("yyyyMMdd");
                string[] arrSID = SID.Replace("'", "").Split(',');
                List<object> args = new List<object> { frDate, toDate };

                string strSQL = " SELECT IFNULL(COUNT(*),0) AS CNT, SECOND_GID FROM TB_CUST_INSERT ";
                // The first eight characters of INSERTDATE are compared as text against the
                // yyyyMMdd strings, inclusive at both ends. Fixed-width yyyyMMdd text sorts in
                // date order, so this works as a date range.
                strSQL += " WHERE SUBSTRING(INSERTDATE,1,8) BETWEEN ? AND ? ";
                if (SID != "'all'")
                {
                    // One ? placeholder per id keeps the values out of the SQL text. args holds
                    // the two dates first, then the ids in matching order.
                    strSQL += " AND SECOND_GID IN (" + string.Join(",", arrSID.Select(x => "?")) + ")";
                    args.AddRange(arrSID);
                }
                strSQL += " GROUP BY SECOND_GID ";

                // Rows are built with zero counts for every known group in scope, so groups with
                // no registrations still appear as 0.
                _arrCustinsert = new List<MOD_Define.arrCustInsert>();
                for (int i = 0; i < arraySecondCD.Length; i++)
                {
                    if (SID == "'all'" || arrSID.Contains(arraySecondCD[i]))
                    {
                        _arrCustinsert.Add(new MOD_Define.arrCustInsert { secondCD = arraySecondCD[i], mon = arraySecondNM[i], InsertCnt = 0 });
                    }
                }
                //합계 Row 추가
                _arrCustinsert.Insert(0, new MOD_Define.arrCustInsert { secondCD = "all", mon = "합계", InsertCnt = 0 });

                if (Mod_dbmySQL.myRs_Open(1, strSQL, args.ToArray()) == 1)
                {
                    for (int i = 0; i < Mod_dbmySQL.myRs[1].RecordCount; i++)
                    {
                        string searchStr = Convert.ToString(Mod_dbmySQL.myRs[1].Fields["SECOND_GID"].Value);
                        int idx = _arrCustinsert.FindIndex(item => item.secondCD == searchStr);

                        // idx 0 is the 합계 row and -1 is a group missing from arraySecondCD, so
                        // both are skipped. Every other match adds its count to its own row and to
                        // the total: counts of 5 and 3 for two groups give 합계 8.
                        if (idx > 0)
                        {
                            int cnt = int.Parse(Convert.ToString(Mod_dbmySQL.myRs[1].Fields["CNT"].Value));
                            _arrCustinsert[0].InsertCnt += cnt;
                            _arrCustinsert[idx].InsertCnt += cnt;
                        }
                        Mod_dbmySQL.myRs[1].MoveNext();
                    }
                }

                DataGrid1.ItemsSource = _arrCustinsert;
                DataGrid1.Items.Refresh();
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlHome SelectCustInsert Exception :" + ex.Message);
            }
        }

        /// <summary>
        /// Walks depth-first and lazily, yielding each child before its own descendants, so the
        /// walk includes template parts inside buttons. An element whose template has not been
        /// applied yet reports no visual children.
        /// </summary>
        public static IEnumerable<DependencyObject> GetVisualChildren(DependencyObject parent)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                yield return child;
                foreach (var grandchild in GetVisualChildren(child))
                {
                    yield return grandchild;
                }
            }
        }
    }
}
