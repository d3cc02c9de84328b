/*
 * A WPF user control that stores the main window and a parent citizen-status control given to its
 * constructor, and holds list, array, tree and index state for monthly performance and customer
 * data shared across the class.
 */
using static AWCS.MOD_Define;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Security.Policy;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace AWCS
{
    /// <summary>
    /// ctrlCitizenSttsPerf.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ctrlCitizenSttsPerf : UserControl
    {
        private windowMain _windowMain;
        private ctrlCitizenStts _ctrlCitizenStts;
        /// <summary>
        /// These list properties have no initializer, so each one is null until something assigns
        /// it.
        /// </summary>
        public List<arrMonthSttsPerf> _arrMonthSttsPerf { get; set; }
        public List<arrMonthSttsPerf> _arrMonthSttsPerf1 { get; set; }
        public List<CustInfo> _CustInfo { get; set; }
        public List<arrCustInsert> _arrCustinsert { get; set; }
        public List<arrCustMonthInsert> _arrCustMonthinsert { get; set; }
        public List<arrPerfMonthGroupInsert> _arrPerfMonthGroupInsert { get; set; }
        private string[] arrayCitizenCD;
        private string[] arrayCitizenNM;
        private string[] arrayParentCD;
        private string[] arrayParentNM;
        private bool _isQueryRunning = false;

        public ctrlCitizenSttsPerf(windowMain windowMain1, ctrlCitizenStts ctrlCitizenStts1)
        {
            // Builds the XAML-defined elements before the constructor stores its two references.
            InitializeComponent();
            _windowMain = windowMain1;
            _ctrlCitizenStts = ctrlCitizenStts1;
        }

        internal CitizenGroupInfoTreeView citizenGroupInfoTreeView;
        /// <summary>
        /// Unlike the list properties above, nodeArea is created empty, so it is non-null from
        /// construction.
        /// </summary>
        public List<CitizenGroupInfo> nodeArea = new List<CitizenGroupInfo>();
        int columnIndex = 0;
        int Gindex = 0;
        string SelectionSid = null;


    }

}
