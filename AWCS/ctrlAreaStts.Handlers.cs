/*
 * Adds two event handlers with empty bodies to the ctrlAreaStts user control.
 */
using System.Windows;
using System.Windows.Controls;

using System.Linq.Expressions;

using LiveCharts;
using LiveCharts.Wpf;
using Microsoft.CSharp.RuntimeBinder;

namespace AWCS
{
    /// <summary>
    /// ctrlAreaStts.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ctrlAreaStts : UserControl
    {
        /// <summary>
        /// The click is received and ignored.
        /// </summary>
        private void StartTyping_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Selection changes are received but read nothing and change no state.
        /// </summary>
        private void DataGrid2_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
        }
    }
}
