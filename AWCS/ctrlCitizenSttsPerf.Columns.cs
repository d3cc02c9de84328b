using System;
using System.Windows;
using System.Windows.Controls;
using System.Data.SqlClient;
using static AWCS.Mod_etc;
using LiveCharts;
using LiveCharts.Defaults;
using LiveCharts.Wpf;
using System.Drawing.Imaging;
using System.Windows.Threading;

namespace AWCS
{
    /// <summary>
    /// ctrlCitizenSttsPerf.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ctrlCitizenSttsPerf : UserControl
    {
        private void DataGrid2_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            try
            {
               

                // The counter goes up before the name is checked, so it counts every generated
                // property, including ones cancelled below.
                columnIndex++;



                if (e.PropertyName == "group1")
                {
                    e.Column.Header = "지역구";
                }
                else if (e.PropertyName == "group2")
                {
                    e.Column.Header = "발견지역";
                }
                else if (e.PropertyName == "all")
                {
                    e.Column.Header = "합계";
                }
                else
                {
                    bool chked = false;
                    // For example, "month3" matches at i = 2 and gets the header "3월". Names like
                    // "month13" or "month0" never match.
                    for (int i = 0; i < 12; i++)
                    {
                        if (e.PropertyName == String.Format("month{0}", i+1))
                        {
                            e.Column.Header = String.Format("{0}월",i+1);

                            chked = true;
                            break;
                        }
                    }
                    if(!chked)
                    {
                        // Cancelling keeps the column out of the grid.
                        e.Cancel = true;
                    }
                    
                    
                }

            }
            catch (Exception ex)
            {


                // The exception is logged and not rethrown, so a failure leaves that column with
                // its default header.
                Mod_etc.SQL_log("ctrlCitizenSttsPerf DataGrid2_AutoGeneratingColumn Exception :" + ex.Message);
            }
        }
    }
}
