/*
 * WPF user control that stores references to the main window and a ctrlStts instance, exposes
 * lists of customer and call records, and calls SelectGroup as soon as its XAML is built and both
 * references are set.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Net.Http;
using static AWCS.MOD_Define;
using LiveCharts;
using LiveCharts.Wpf;
using LiveCharts.Defaults;
using System.Collections.Generic;

namespace AWCS
{
    public partial class ctrlCustStts : UserControl
    {
        #region Properties
        windowMain _windowMain;
        ctrlStts _ctrlStts;

        /// <summary>
        /// These auto-properties have no initializer, so each list stays null until a caller or
        /// method assigns it.
        /// </summary>
        public List<arrCustInsert> _arrCustinsert { get; set; }
        public List<arrCustMonthInsert> _arrCustMonthinsert { get; set; }
        public List<arrCustMonthGroupInsert> _arrCustMonthGroupInsert { get; set; }

        public List<arrGroupCallstts> _arrGroupCallstts { get; set; }
        public List<arrMonthCallstts> _arrMonthCallstts { get; set; }

        string[] arraySecondCD;
        string[] arraySecondNM;
        int columnIndex = 0;
        bool _isQueryRunning = false;
        string SelectionSid;
        string SelectionSNM;
        int Gindex = 0;
        #endregion

        #region Constructor

        public ctrlCustStts(windowMain windowMain1, ctrlStts ctrlStts1)
        {
            // InitializeComponent runs first so the XAML-defined elements exist before SelectGroup
            // is called.
            InitializeComponent();

            _windowMain = windowMain1;
            _ctrlStts = ctrlStts1;

            // Called last, after both references are stored, so SelectGroup can rely on
            // _windowMain and _ctrlStts.
            SelectGroup();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }
        #endregion
    }
}
