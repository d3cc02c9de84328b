/*
 * Builds a customer screen that hosts four sub-controls, one per tab, each constructed with the
 * main window and this control so it can refer back to both. The constructor makes both date
 * pickers display in Korean with today as the default. When the control loads it runs initSetting,
 * and any exception is logged through Mod_etc.SQL_log instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using static AWCS.MOD_Define;


namespace AWCS
{
    /// <summary>
    /// ctrlCust.xaml에 대한 상호 작용 논리
    /// 
    /// </summary>
    public partial class ctrlCust : UserControl
    {

        private windowMain _windowMain;
        private List<arrGroupList> _arrGroupList { get; set ; }
        private List<arrCampKindList> _arrCampKindList { get; set; }
        private List<arrDeptKindList> _arrDeptKindList { get; set; }
        private List<arrStateList> _arrStateList { get; set; }
        internal List<CustInfo> _arrCustList { get; set; }  
        private ctrlCustInfo _ctrlCustInfo;
        private ctrlCustList _ctrlCustList;
        private ctrlCustFindTel _ctrlCustFindTel;
        private ctrlDeptInfo _ctrlDeptInfo;
        public string SelectCusyKey;

        public System.Windows.Input.ICommand SelectAllCommand { get; }

        
        /// <summary>
        /// Sets IsSelected on every entry of _arrCustList to the given value; the list must already
        /// be assigned, because a null list throws in the foreach.
        /// </summary>
        private void SelectAll(bool isSelected)
        {
            foreach (var s in _arrCustList)
            {
                s.IsSelected = isSelected;
            }

        }


        public ctrlCust(windowMain windowMain1)
        {
            InitializeComponent();
            _windowMain = windowMain1;

            //달력기본표시를 한글로 표시 
            dpt1_1.Language = System.Windows.Markup.XmlLanguage.GetLanguage("ko-KR");
            dpt1_2.Language = System.Windows.Markup.XmlLanguage.GetLanguage("ko-KR");

            //기본값으로 오늘로 지정.
            dpt1_1.SelectedDate =DateTime.Today;
            dpt1_2.SelectedDate = DateTime.Today;

            // Tabcontrol별 내용지정 하기 
            _ctrlCustInfo = new ctrlCustInfo(_windowMain , this);
            Tab1.Content = _ctrlCustInfo;
            _ctrlCustList = new ctrlCustList(_windowMain, this);
            Tab2.Content = _ctrlCustList;
            _ctrlCustFindTel = new ctrlCustFindTel(_windowMain, this);
            Tab3.Content = _ctrlCustFindTel;
            _ctrlDeptInfo = new ctrlDeptInfo(_windowMain, this);
            Tab4.Content = _ctrlDeptInfo;

            // Starts as an empty string rather than null.
            SelectCusyKey = "";

        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

            try
            {
                initSetting();

            }
            catch (Exception ex)
            {
                // Only the exception message is logged, without the stack trace, and loading
                // continues.
                Mod_etc.SQL_log("ctrlCust UserControl_Loaded Exception :" + ex.Message);

            }

        }


    }
}
