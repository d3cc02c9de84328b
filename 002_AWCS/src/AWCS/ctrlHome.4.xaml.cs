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
        private void btnGoup_Click(object sender, RoutedEventArgs e)
        {
            if (sender is ToggleButton clickedButton)
            {
                string Cname = clickedButton.Name;
                bool? isChecked = clickedButton.IsChecked;
                // Tag holds the buttonIndex given at creation, so the button made with index 0
                // acts as the "all" choice. The unboxing cast throws unless Tag is a boxed int.
                if ((int)clickedButton.Tag == 0)
                {
                    // Picking the "all" button unchecks every other "btn" toggle anywhere under
                    // grpGroup, so "all" and single picks never stay checked together.
                    if (clickedButton is ToggleButton && clickedButton.Name.StartsWith("btn"))
                        foreach (DependencyObject child in GetVisualChildren(grpGroup))
                        {
                            if (child is ToggleButton tb && tb.Name.StartsWith("btn") && tb != clickedButton)
                                tb.IsChecked = false;
                        }
                }
                else
                {
                    // Any single pick clears only the direct child named "btn_all". Other single
                    // picks stay as they are, so several can be combined.
                    ToggleButton btnall = grpGroup.Children.OfType<ToggleButton>().FirstOrDefault(tb => tb.Name == "btn_all");
                    if (btnall != null)
                        btnall.IsChecked = false;
                }
            }
        }
        private void CreateDynamicToggleButton(string txt, string nm, int buttonIndex)
        {
            try
            {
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
                TextBlock txtbox = new TextBlock
                {
                    Name = "txt_" + buttonIndex,
                    Text = txt,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center,
                    FontSize = 14,
                    Margin = new Thickness(7, 0, 0, 0),
                };
                btnContent.Children.Add(txtbox);
                dynamicToggleButton.Content = btnContent;
                grpGroup.Children.Add(dynamicToggleButton);
            }
            catch (Exception ex)
            {
                // If FindResource cannot find the style, it throws, and the button is never added.
                Mod_etc.SQL_log("ctrlHome CreateDynamicToggleButton Exception :" + ex.Message);
            }
        }
        private void DataGrid3_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            try
            {
                // This counts every generated column, including cancelled ones.
                columnIndex++;
                // The selection lists arrive as quoted, comma-separated values. Stripping the
                // quotes lets each id match a "G"+id property, and ids and names pair up by
                // position.
                string[] SelectionId = SelectionSid.Replace("'", "").Split(',');
                string[] SelectionNM = SelectionSNM.Replace("'", "").Split(',');
                if (SelectionId[0] == "all")
                {
                    // In "all" mode, "mon" and "all" take two slots. With 3 group codes, the sixth
                    // generated column and later ones are cancelled. A header may still be set on
                    // them, but Cancel stays true.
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
                    bool pass = false;
                    for (int i = 0; i < SelectionId.Length; i++)
                    {
                        // Gindex counts the group headers already matched. Once it reaches the
                        // number of selected ids, any further group columns get no header and are
                        // cancelled below.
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

                if (DataGrid1.SelectedItem is MOD_Define.arrCustInsert selectedCustInsert)
                {
                    SelectMonthCustInsert(selectedCustInsert.secondCD);
                }

            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlHome DataGrid1_SelectedCellsChanged Exception :" + ex.Message);
            }
        }
        /// <summary>
        /// Query1 is awaited inside the try, so its failures are logged instead of escaping this
        /// async void handler.
        /// </summary>
        private async void DataGrid4_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            try
            {
                if (DataGrid4.SelectedItem is MOD_Define.arrGroupCallstts selectedItem2)
                {
                    string Monid = selectedItem2.monID;
                    // The month id is wrapped in single quotes, the same quoted form the selection
                    // lists use.
                    Monid = "'" + Monid + "'";
                    await Query1(Monid);
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlHome DataGrid4_SelectedCellsChanged Exception :" + ex.Message);
            }
        }
        public static IEnumerable<DependencyObject> GetVisualChildren(DependencyObject parent)
        {
            // This walks depth-first and lazily, yielding each child before its descendants.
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
