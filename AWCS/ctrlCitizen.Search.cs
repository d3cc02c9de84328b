/*
 * Tracks the citizen chosen in DataGrid1: each selection change stores the row's CUST_KEY and
 * passes the row to _ctrlCitizenInfo, while other code can read the current row through
 * SelectCitizenList.
 */
using static AWCS.MOD_Define;
using System;
using System.Windows;
using System.Windows.Controls;

namespace AWCS
{
    /// <summary>
    /// ctrlCitizen.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ctrlCitizen : UserControl
    {
        public MOD_Define.CitizenInfo SelectCitizenList()
        {
            if (DataGrid1.SelectedItem != null)
            {
                // Gives null when the selected item is not a CitizenInfo.
                return DataGrid1.SelectedItem as MOD_Define.CitizenInfo;
            }
            return null;
        }

        private void DataGrid1_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            try
            {
                MOD_Define.CitizenInfo ct_info = DataGrid1.SelectedItem as MOD_Define.CitizenInfo;
                // Rows of another type leave SelectCitizenKey and the detail panel unchanged.
                if (ct_info != null)
                {
                    SelectCitizenKey = ct_info.CUST_KEY;
                    _ctrlCitizenInfo.selectCitizenInfo(ct_info);

                }

            }

            catch (Exception ex)
            {
                // Exceptions are logged, not rethrown.
                Mod_etc.SQL_log("ctrlCitizen DataGrid1_SelectedCellsChanged Exception :" + ex.Message);
            }

        }

        public async void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            // Query receives no arguments from the button.
            await Query();
        }


    }
}
