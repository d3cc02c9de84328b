using AWCS_Interface;
using LiveCharts;
using LiveCharts.Wpf;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace AWCS
{
    /// <summary>
    /// ctrlDeptStts.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ctrlDeptStts : UserControl
    {
        // 상위창 객체
        private windowMain _windowMain;
        private ctrlStts _ctrlStts;

        private bool _isQueryRunning;

        public List<MOD_Define.arrCustMonthInsert> _arrCustMonthinsert { get; set; }

        public List<MOD_Define.arrMonthCallstts> _arrMonthCallstts { get; set; }

        public ctrlDeptStts(windowMain windowMain1, ctrlStts ctrlStts1)
        {
            InitializeComponent();

            // 상위 윈도우 객체
            _windowMain = windowMain1;
            _ctrlStts = ctrlStts1;
        }

        string[] arraySecondCD;
        string[] arraySecondNM;

        /// <summary>
        /// Reads the active customer groups into two parallel arrays, where index i of both holds
        /// one group's code and name. If the query does not return 1, the arrays stay as they were,
        /// null on first load.
        /// </summary>
        private void SelectGroup()
        {
            try
            {
                string query = " SELECT * FROM TB_CUST_GROUP WHERE USE_YN = 'Y'";
                if (Mod_dbmySQL.myRs_Open(1, query) == 1)
                {
                    // Sized from RecordCount, so an exception partway through leaves the remaining
                    // slots null.
                    arraySecondCD = new string[Mod_dbmySQL.myRs[1].RecordCount];
                    arraySecondNM = new string[Mod_dbmySQL.myRs[1].RecordCount];
                    for (int i = 0; i < Mod_dbmySQL.myRs[1].RecordCount; i++)
                    {
                        arraySecondCD[i] = Convert.ToString(Mod_dbmySQL.myRs[1].Fields["SECOND_GID"].Value);
                        arraySecondNM[i] = Convert.ToString(Mod_dbmySQL.myRs[1].Fields["SECOND_NAME"].Value);
                        // Without this, every slot would get the first row.
                        Mod_dbmySQL.myRs[1].MoveNext();
                    }
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlDeptStts SelectGroup Exception :" + ex.Message);
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs on each Loaded event, replacing both arrays every time.
            SelectGroup();
        }


    }
}
