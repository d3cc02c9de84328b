/*
 * Tracks customer selection in the grid and starts searches: selecting a row records its key and
 * passes the record to the detail view, and the search button runs the asynchronous query.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace AWCS
{
    /// <summary>
    /// ctrlCust.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ctrlCust : System.Windows.Controls.UserControl
    {
        public MOD_Define.CustInfo SelectCustList()
        {
            // Yields null when no row is selected or the row is not a CustInfo.
            return DataGrid1.SelectedItem as MOD_Define.CustInfo;
        }

        private void DataGrid1_SelectedCellsChanged(object sender, System.Windows.Controls.SelectedCellsChangedEventArgs e)
        {
            try
            {
                MOD_Define.CustInfo cust = DataGrid1.SelectedItem as MOD_Define.CustInfo;
                // Guards against a cleared or non-customer selection.
                if (cust != null)
                {
                    SelectCusyKey = cust.custkey;
                    _ctrlCustInfo.selectCustInfo(cust);
                }
            }catch(Exception ex)
            {
                // Logged rather than rethrown, so a failure here does not escape the event
                // handler.
                Mod_etc.SQL_log("ctrlCust DataGrid1_SelectedCellsChanged Exception :" + ex.Message);
            }

        }

        public async void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            await Query();
        }
    }
}
