/*
 * Sets the headers of the columns that DataGrid3 generates automatically, using the current
 * selection string and the parallel arrays arraySecondCD and arraySecondNM. Its counters
 * columnIndex and Gindex are fields that keep their values from one call to the next.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Excel = Microsoft.Office.Interop.Excel;
namespace AWCS
{
    /// <summary>
    /// ctrlCustStts.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ctrlCustStts : UserControl
    {
        private void DataGrid3_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            try
            {
                // columnIndex counts every column seen so far, so its value depends on the order
                // in which the columns are generated.
                columnIndex++;
                // Ids are stripped of quotes, split on commas and trimmed, but names are not
                // trimmed: "'a', 'b'" gives ids {"a","b"} and names {"a"," b"}.
                string[] sdid = Array.ConvertAll((SelectionSid).Replace("'", "").Split(','), x => x.Trim());
                string[] sdNM = (SelectionSNM).Replace("'", "").Split(',');
                if (sdid[0] == "all")
                {
                    // With 3 codes, columnIndex 6 gives 6-2=4 > 3, so the sixth and later columns
                    // are cancelled, though a header is still set below.
                    if (columnIndex - 2 > arraySecondCD.Length)
                    {
                        e.Cancel = true;
                    }
                    if (e.PropertyName == "mon")
                    {
                        e.Column.Header = "구분";
                    }
                    else if (e.PropertyName == "all")
                    {
                        e.Column.Header = "합계";
                    }

                    else
                    {
                        for (int i = 0; i < arraySecondCD.Length; i++)
                        {

                            if (e.PropertyName == "G" + arraySecondCD[i])
                            {
                                // The name is taken from the same index as the code, so the two
                                // arrays must stay aligned.
                                e.Column.Header = arraySecondNM[i];
                                break;
                            }
                        }
                    }
                }
                else
                {

                    if (e.PropertyName == "mon")
                    {
                        e.Column.Header = "구분";
                    }
                    else if (e.PropertyName == "all")
                    {
                        e.Column.Header = "합계";
                    }
                    else
                    {
                        Boolean found = false;
                        for (int i = 0; i < sdid.Length; i++)
                        {
                            // Once Gindex reaches the number of selected ids, no further "G"
                            // column matches, so each such column is cancelled.
                            if (sdid.Length > Gindex && e.PropertyName == "G" + sdid[i])
                            {
                                e.Column.Header = sdNM[i];
                                Gindex++;
                                found = true; break;
                            }
                        }
                        if (found == false)
                        {
                            e.Cancel = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so the column keeps its default
                // header.
                Mod_etc.SQL_log("ctrlCustStts DataGrid3_AutoGeneratingColumn Exception :" + ex.Message);
            }
        }

        private void DataGrid1_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
        }

       
        private void StartTyping_Click(object sender, RoutedEventArgs e)
        {
        }

    }
}
