/*
 * Sets up the home user control when it is built. The constructor keeps the main window, gives
 * both date pickers Korean culture and today's date, and empties the data table, group panel and
 * grids. It then calls SelectGroup and runs the search handler once, so the control shows results
 * before any user input.
 */
using NAudio.Wave;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;
using static AWCS.windowMain;

namespace AWCS
{
    /// <summary>
    /// ctrlHome.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ctrlHome : UserControl
    {
        /// <summary>
        /// Set once in the constructor from its argument.
        /// </summary>
        private windowMain _windowMain;

        public List<MOD_Define.arrCustInsert> _arrCustinsert { get; set; }
        public List<MOD_Define.arrCustMonthInsert> _arrCustMonthinsert { get; set; }
        public List<MOD_Define.arrCustMonthGroupInsert> _arrCustMonthGroupInsert { get; set; }

        public List<MOD_Define.arrGroupCallstts> _arrGroupCallstts { get; set; }
        public List<MOD_Define.arrMonthCallstts> _arrMonthCallstts { get; set; }

        private System.Data.DataTable _dataTable = new System.Data.DataTable();

        private string[] arraySecondNM;
        private string[] arraySecondCD;
        private int columnIndex;
        private string SelectionSid;
        private string SelectionSNM;
        private int Gindex;

        public ctrlHome(windowMain windowMain1)
        {
            InitializeComponent();

            _windowMain = windowMain1;

            // Korean culture makes both pickers show dates in Korean format.
            dpt1_1.Language = XmlLanguage.GetLanguage("ko-KR");
            dpt1_2.Language = XmlLanguage.GetLanguage("ko-KR");

            // Both pickers start at today, so the first search uses today's date.
            dpt1_1.SelectedDate = DateTime.Today;
            dpt1_2.SelectedDate = DateTime.Today;



            _dataTable.Rows.Clear();

            grpGroup.Children.Clear();

            DataGrid1.ItemsSource = null;
            DataGrid2.ItemsSource = null;
            DataGrid3.ItemsSource = null;
            DataGrid4.ItemsSource = null;
            DataGrid6.ItemsSource = null;

            // Runs before the search, so whatever SelectGroup loads is in place when the search
            // handler runs.
            SelectGroup();


            // Calls the click handler directly with null event arguments, not from a real click.
            btnSearch_Click(this, null);

        }


        /// <summary>
        /// Empty; all setup happens in the constructor.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
