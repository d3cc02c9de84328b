/*
 * Builds monthly and per-group registration counts by campaign kind for two grids. When the
 * control loads, SelectGroup reads the active groups into two parallel arrays. Query then seeds a
 * month table and a group table with zero rows and runs one grouped count query on a background
 * task. It adds each result row to the total row, the matching month row and the matching group
 * row, then binds both lists to the grids. Counts are kept as formatted strings throughout, and
 * Query relies on SelectGroup having filled the arrays first.
 */
using LiveCharts;
using LiveCharts.Wpf;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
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
        /// <summary>
        /// Parent control whose date pickers dpt1_1 and dpt1_2 set the query range.
        /// </summary>
        private ctrlStts _ctrlStts;

        /// <summary>
        /// Set when a query starts and cleared on both the success path and the exception path, so
        /// a failed query does not block later ones.
        /// </summary>
        private bool _isQueryRunning;

        /// <summary>
        /// Month table bound to DataGrid1: index 0 is the total row and indexes 1 to 12 hold 01월 to
        /// 12월.
        /// </summary>
        public List<MOD_Define.arrCustMonthInsert> _arrCustMonthinsert { get; set; }

        /// <summary>
        /// Group table bound to DataGrid2: index 0 is the total row, followed by one row per group
        /// in SelectGroup order, matched by key.
        /// </summary>
        public List<MOD_Define.arrMonthCallstts> _arrMonthCallstts { get; set; }

        public ctrlDeptStts(windowMain windowMain1, ctrlStts ctrlStts1)
        {
            InitializeComponent();

            // 상위 윈도우 객체
            _windowMain = windowMain1;
            _ctrlStts = ctrlStts1;
        }

        /// <summary>
        /// Parallel arrays: the same index gives a group's SECOND_GID and its SECOND_NAME. They are
        /// null until SelectGroup has filled them.
        /// </summary>
        string[] arraySecondCD;
        string[] arraySecondNM;

        private void SelectGroup()
        {
            try
            {
                string query = " SELECT * FROM TB_CUST_GROUP WHERE USE_YN = 'Y'";
                if (Mod_dbmySQL.myRs_Open(1, query) == 1)
                {
                    // Both arrays are sized to RecordCount, and the loop advances the cursor with
                    // MoveNext once per index. If the open does not return 1, the arrays keep
                    // whatever they held before.
                    arraySecondCD = new string[Mod_dbmySQL.myRs[1].RecordCount];
                    arraySecondNM = new string[Mod_dbmySQL.myRs[1].RecordCount];
                    for (int i = 0; i < Mod_dbmySQL.myRs[1].RecordCount; i++)
                    {
                        arraySecondCD[i] = Convert.ToString(Mod_dbmySQL.myRs[1].Fields["SECOND_GID"].Value);
                        arraySecondNM[i] = Convert.ToString(Mod_dbmySQL.myRs[1].Fields["SECOND_NAME"].Value);
                        Mod_dbmySQL.myRs[1].MoveNext();
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged here, so the arrays can be left unchanged or partly
                // filled.
                Mod_etc.SQL_log("ctrlDeptStts SelectGroup Exception :" + ex.Message);
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The group list is reread each time Loaded fires, so a group added later appears only
            // after the control loads again.
            SelectGroup();
        }

        /// <summary>
        /// 조회: registrations (TB_CUST_INSERT) of the date range by campaign kind, per month into
        /// DataGrid1 and per group into DataGrid2, each with its 합계 row at index 0. Kind codes '1'
        /// to '6' go to kind1..kind6 and to cnt10..cnt15, the columns ExcelExport writes under
        /// 현수막..에어라이트. A call made while a query is still running returns at once.
        /// </summary>
        public async Task Query()
        {
            try
            {
                if (_isQueryRunning)
                {
                    Console.WriteLine("조회 중입니다.");
                    return;
                }
                _isQueryRunning = true;

                // SelectedDate.Value throws when no date is picked; the catch below reports the
                // error and clears the flag. The yyyyMMdd form matches the first eight characters
                // of INSERTDATE that the query compares.
                string date1 = _ctrlStts.dpt1_1.SelectedDate.Value.ToString("yyyyMMdd");
                string date2 = _ctrlStts.dpt1_2.SelectedDate.Value.ToString("yyyyMMdd");

                //월별 (합계, 01월..12월)
                _arrCustMonthinsert = new List<MOD_Define.arrCustMonthInsert>();
                // For example, j = 3 gives "03월", the same text that searchStr builds from DT
                // "03".
                for (int j = 0; j < 13; j++)
                {
                    _arrCustMonthinsert.Add(new MOD_Define.arrCustMonthInsert { mon = (j == 0) ? "합계" : j.ToString("D2") + "월", kind0 = "0", kind1 = "0", kind2 = "0", kind3 = "0", kind4 = "0", kind5 = "0", kind6 = "0" });
                }

                //그룹별 (합계, then the groups of SelectGroup, matched on key = SECOND_GID)
                _arrMonthCallstts = new List<MOD_Define.arrMonthCallstts>();
                _arrMonthCallstts.Add(new MOD_Define.arrMonthCallstts { mon = "합계", all = "0", cnt10 = "0", cnt11 = "0", cnt12 = "0", cnt13 = "0", cnt14 = "0", cnt15 = "0", key = "합계" });
                for (int i = 0; i < arraySecondCD.Length; i++)
                {
                    _arrMonthCallstts.Add(new MOD_Define.arrMonthCallstts { mon = arraySecondNM[i], all = "0", cnt10 = "0", cnt11 = "0", cnt12 = "0", cnt13 = "0", cnt14 = "0", cnt15 = "0", key = arraySecondCD[i] });
                }

                // DT is characters 5 and 6 of INSERTDATE, so a range across a year end adds both
                // Januaries into 01월. The query returns one row per month, group and kind code.
                string strStat = " SELECT SUBSTRING(A.INSERTDATE,5,2) AS DT, A.SECOND_GID, C.`CODE` AS CD, IFNULL(COUNT(*),0) AS CNT ";
                strStat += " FROM TB_CUST_INSERT A JOIN TB_DEPT_INFO B ON (A.SECOND_GID = B.SECONDGID AND A.DEPT_GID = B.DEPTGID ) ";
                // Parameters bind in order: GUBUN gets "CAMPKIND", then date1 and date2 form an
                // inclusive BETWEEN on the text.
                strStat += " JOIN TB_CODEMAST C ON (B.CAMPKIND = C.`CODE` AND C.GUBUN = ?) ";
                strStat += " WHERE SUBSTRING(A.INSERTDATE, 1, 8) BETWEEN ? AND ?";
                strStat += " GROUP BY SUBSTRING(A.INSERTDATE,5,2), A.SECOND_GID, C.`CODE`";

                await Task.Run(() =>
                {
                    if (Mod_dbmySQL.myRs_Open(7, strStat, "CAMPKIND", date1, date2) == 1)
                    {
                        for (int i = 0; i < Mod_dbmySQL.myRs[7].RecordCount; i++)
                        {
                            string searchStr = Convert.ToString(Mod_dbmySQL.myRs[7].Fields["DT"].Value) + "월";
                            string secondgid = Convert.ToString(Mod_dbmySQL.myRs[7].Fields["SECOND_GID"].Value);
                            string cd = Convert.ToString(Mod_dbmySQL.myRs[7].Fields["CD"].Value);
                            int cnt = int.Parse(Convert.ToString(Mod_dbmySQL.myRs[7].Fields["CNT"].Value));

                            // Every result row is added to the total row first, even when no month
                            // or group row matches. For example, DT "03", group G1, code "2" and
                            // CNT 4 add 4 to kind0 and kind2 of the total row and of row 3, and to
                            // all and cnt11 of G1's row.
                            AddKind(_arrCustMonthinsert[0], cd, cnt);
                            int index = _arrCustMonthinsert.FindIndex(item => item.mon == searchStr);
                            // FindIndex returns -1 when nothing matches, and index 0 is the total
                            // row already counted above, so only positive indexes are added.
                            if (index > 0) AddKind(_arrCustMonthinsert[index], cd, cnt);

                            AddKind(_arrMonthCallstts[0], cd, cnt);
                            index = _arrMonthCallstts.FindIndex(item => item.key == secondgid);
                            if (index > 0) AddKind(_arrMonthCallstts[index], cd, cnt);

                            Mod_dbmySQL.myRs[7].MoveNext();
                        }
                    }
                    return true;
                });

                // After the await, the new lists are bound, and Refresh makes each grid re-read
                // its rows.
                DataGrid1.ItemsSource = _arrCustMonthinsert;
                DataGrid1.Items.Refresh();
                DataGrid2.ItemsSource = _arrMonthCallstts;
                DataGrid2.Items.Refresh();

                _isQueryRunning = false;
            }
            catch (Exception ex)
            {
                _isQueryRunning = false;
                MessageBox.Show("조회 중 오류가 발생했습니다: " + ex.Message, MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                Mod_etc.SQL_log("ctrlDeptStts Query Exception :" + ex.Message);
            }
        }

        // Counts are kept as "N0" text, so "1,234" plus 5 becomes "1,239".
        private static string AddCnt(string value, int cnt)
        {
            return (int.Parse(value.Replace(",", "")) + cnt).ToString("N0");
        }

        /// <summary>
        /// Adds cnt to kind0 on every call, and to the column chosen by cd. A code outside "1" to
        /// "6", such as "7" with cnt 2, raises only kind0 by 2.
        /// </summary>
        private static void AddKind(MOD_Define.arrCustMonthInsert row, string cd, int cnt)
        {
            row.kind0 = AddCnt(row.kind0, cnt);
            switch (cd)
            {
                case "1": row.kind1 = AddCnt(row.kind1, cnt); break;
                case "2": row.kind2 = AddCnt(row.kind2, cnt); break;
                case "3": row.kind3 = AddCnt(row.kind3, cnt); break;
                case "4": row.kind4 = AddCnt(row.kind4, cnt); break;
                case "5": row.kind5 = AddCnt(row.kind5, cnt); break;
                case "6": row.kind6 = AddCnt(row.kind6, cnt); break;
            }
        }

        /// <summary>
        /// Follows the same rule for group rows: all is the running total, and codes "1" to "6" go
        /// to cnt10 to cnt15.
        /// </summary>
        private static void AddKind(MOD_Define.arrMonthCallstts row, string cd, int cnt)
        {
            row.all = AddCnt(row.all, cnt);
            switch (cd)
            {
                case "1": row.cnt10 = AddCnt(row.cnt10, cnt); break;
                case "2": row.cnt11 = AddCnt(row.cnt11, cnt); break;
                case "3": row.cnt12 = AddCnt(row.cnt12, cnt); break;
                case "4": row.cnt13 = AddCnt(row.cnt13, cnt); break;
                case "5": row.cnt14 = AddCnt(row.cnt14, cnt); break;
                case "6": row.cnt15 = AddCnt(row.cnt15, cnt); break;
            }
        }


    }
}
