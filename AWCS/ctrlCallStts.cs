/*
 * User control that stores the windowMain and ctrlStts instances handed to its constructor,
 * exposes two arrMonthCallstts lists and a CustInfo list as settable properties, and calls
 * SelectGroup once during construction.
 */
using static AWCS.MOD_Define;
using System.Collections.Generic;
using System.Runtime.Remoting.Lifetime;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;

namespace AWCS
{
    /// <summary>
    /// ctrlCallStts.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ctrlCallStts : UserControl
    {
        private windowMain _windowMain;
        private ctrlStts _ctrlStts;
        public List<arrMonthCallstts> _arrMonthCallstts { get; set; }
        public List<arrMonthCallstts> _arrMonthCallstts1 { get; set; }
        public List<CustInfo> _CustInfo { get; set; }

        private string[] arraySecondCD;
        private string[] arraySecondNM;

        public ctrlCallStts(windowMain windowMain1, ctrlStts ctrlStts1)
        {
            InitializeComponent();
            _windowMain = windowMain1;
            _ctrlStts = ctrlStts1;

            // SelectGroup is called after InitializeComponent and after both references are
            // assigned, so the XAML elements and both fields already exist when it runs.
            SelectGroup();
        }
        private bool _isQueryRunning = false;
        
    }
}
