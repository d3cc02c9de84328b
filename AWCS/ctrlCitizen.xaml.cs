/*
 * Code-behind for a WPF citizen panel that fills its search filters from MySQL when the control
 * loads. The constructor sets both date pickers to Korean display with today's date and places a
 * ctrlCitizenInfo detail view in the first tab, giving it the main window and this control. On
 * Loaded, initSetting runs queries one after another through recordset slot 0, filling the group,
 * lodging, state and area combo boxes. For lodging and state it also builds lists whose positions
 * line up with the combo items. Every combo box starts with a "전체" (all) item, and that item is
 * selected once loading finishes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Linq.Expressions;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.Windows.Interop;
using System.Media;
using System.Net.Sockets;
using static AWCS.MOD_Define;

namespace AWCS
{
    /// <summary>
    /// ctrlCitizen.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ctrlCitizen : UserControl
    {
        private windowMain _windowMain;
        private List<arrCitizenGroupList> _arrCitizenGroupList { get; set; }
        private List<arrCampKindList> _arrCampKindList { get; set; }
        private List<arrStateList> _arrStateList { get; set; }
        /// <summary>
        /// Citizen state codes filled by initSetting. Index 0 is the "all" entry and later entries
        /// follow the ORDERBY query order, so each index matches the same index in cboState.
        /// </summary>
        private List<arrCitizenStateList> _arrCitizenStateList { get; set; }
        /// <summary>
        /// Detail view shown in Tab1. It receives this control, so it can reach public members such
        /// as SelectCitizenKey.
        /// </summary>
        private ctrlCitizenInfo _ctrlCitizenInfo;
        /// <summary>
        /// Key of the selected citizen. It starts as an empty string, meaning nothing is selected
        /// yet.
        /// </summary>
        public string SelectCitizenKey;
        string notInsetIMGFile;
        string notInsetIMGFile2;

        public ctrlCitizen(windowMain windowMain1)
        {
            InitializeComponent();
            _windowMain = windowMain1;

            //달력기본표시를 한글로 표시 
            dpt1_1.Language = System.Windows.Markup.XmlLanguage.GetLanguage("ko-KR");
            // Setting the language to ko-KR makes both date pickers show Korean month and day
            // names.
            dpt1_2.Language = System.Windows.Markup.XmlLanguage.GetLanguage("ko-KR");

            //기본값으로 오늘로 지정.
            dpt1_1.SelectedDate = DateTime.Today;
            // Both ends of the date range start on today.
            dpt1_2.SelectedDate = DateTime.Today;

            // Tabcontrol별 내용지정 하기 
            _ctrlCitizenInfo = new ctrlCitizenInfo(_windowMain, this);
            Tab1.Content = _ctrlCitizenInfo;

            SelectCitizenKey = "";
        }

        /// <summary>
        /// WPF can raise Loaded more than once, for example when the control is added to the tree
        /// again. initSetting clears the items and creates new lists each time, so a second run
        /// rebuilds the filters instead of adding duplicate entries.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any exception is only logged, so the control still appears, but the combo boxes
                // after the failing query stay unfilled.
                initSetting();
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlCitizen UserControl_Loaded Exception :" + ex.Message);
            }
        }

        #region Init
        #region initSetting()
        /// <summary>
        /// Queries run in a fixed order and each reuses recordset slot 0. Each result is read
        /// completely before the next myRs_Open call replaces it.
        /// </summary>
        private void initSetting()
        {
            try
            {
                // New lists mean repeated calls never add to the entries from an earlier load.
                _arrCitizenGroupList = new List<arrCitizenGroupList>();
                _arrCampKindList = new List<arrCampKindList>();
                _arrDeptKindList = new List<arrDeptKindList>();
                _arrStateList = new List<arrStateList>();
                _arrCitizenStateList = new List<arrCitizenStateList>();
                //사용자그룹 조회
                cboGroup1.Items.Clear();
                // The "all" item is added before the query runs, so Items[0] exists even when the
                // query fails or returns no rows.
                cboGroup1.Items.Add("전체");
                string strSql;
                strSql = " SELECT * FROM TB_CITIZEN_GROUP WHERE USE_YN = 'Y' AND Level = '2'";
                // A return value of 1 counts as success. Any other value skips the loop, leaving
                // only the "all" item.
                if (Mod_dbmySQL.myRs_Open(0, strSql) == 1)
                {
                    // RecordCount sets the number of rows read, and MoveNext advances the cursor
                    // once per row.
                    for (int i = 0; i < Mod_dbmySQL.myRs[0].RecordCount; i++)
                    {
                        arrCitizenGroupList tb = new arrCitizenGroupList()
                        {
                            citizenGid = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["CITIZEN_GID"].Value),
                            citizenName = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["CITIZEN_NAME"].Value),
                            level = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["Level"].Value),
                        };
                        _arrCitizenGroupList.Add(tb);
                        cboGroup1.Items.Add(tb.citizenName);
                        Mod_dbmySQL.myRs[0].MoveNext();
                    }
                    _arrCitizenGroupList.Insert(0, new arrCitizenGroupList()
                    {
                        citizenGid = "all",
                        citizenName = "전체",
                        level = "1",
                    });
                }
                cboGroup1.Text = (string)cboGroup1.Items[0];

                cboGroup2.Items.Clear();
                cboGroup2.Items.Add("전체");
                strSql = " SELECT * FROM TB_CITIZEN_GROUP WHERE USE_YN = 'Y' AND Level = '3'";
                if (Mod_dbmySQL.myRs_Open(0, strSql) == 1)
                {
                    for (int i = 0; i < Mod_dbmySQL.myRs[0].RecordCount; i++)
                    {
                        arrCitizenGroupList tb = new arrCitizenGroupList()
                        {
                            citizenGid = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["CITIZEN_GID"].Value),
                            citizenName = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["CITIZEN_NAME"].Value),
                            level = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["Level"].Value),
                        };
                        _arrCitizenGroupList.Add(tb);
                        cboGroup2.Items.Add(tb.citizenName);
                        Mod_dbmySQL.myRs[0].MoveNext();
                    }
                    _arrCitizenGroupList.Insert(0, new arrCitizenGroupList()
                    {
                        citizenGid = "all",
                        citizenName = "전체",
                        level = "1",
                    });
                }
                cboGroup2.Text = (string)cboGroup2.Items[0];

                // 숙소 그룹
                cboDeptKind.Items.Clear();
                cboDeptKind.Items.Add("전체");
                strSql = " SELECT * FROM TB_DEPT_INFO ";
                // The login codes are escaped for a MySQL string literal by doubling backslashes
                // first and then single quotes; for example, O'Neil\ becomes O''Neil\\. If a code
                // is null, ?. yields null and the concatenation puts an empty string between the
                // quotes.
                strSql += " WHERE PRIMARYGID = '" + gs_GroupLoginCD?.Replace("\\", "\\\\").Replace("'", "''") + "' AND SECONDGID ='" + gs_GroupLoginCD2?.Replace("\\", "\\\\").Replace("'", "''") + "' AND USE_YN = 'Y'";
                if (Mod_dbmySQL.myRs_Open(0, strSql) == 1)
                {
                    for (int i = 0; i < Mod_dbmySQL.myRs[0].RecordCount; i++)
                    {
                        string deptName = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["DEPTNAME"].Value);
                        arrDeptKindList tb = new arrDeptKindList()
                        {
                            primarygid = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["PRIMARYGID"].Value),
                            secondgid = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["SECONDGID"].Value),
                            deptgid = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["DEPTGID"].Value),
                            deptgnm = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["DEPTNAME"].Value),
                            stime = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["STIME"].Value),
                            etime = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["ETIME"].Value),
                            days = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["OBDAYS"].Value),
                            campkind = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["CAMPKIND"].Value),
                            cust_count = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["CUST_COUNT"].Value),
                            ment = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["MENT_NO"].Value),
                            timegap = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["TIME_CNT"].Value),
                            trycnt = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["TRYCNT"].Value)
                        };
                        _arrDeptKindList.Add(tb);
                        // Combo entries are added in the same order as list rows. With the "all"
                        // item first in both, choosing combo index 2 maps to _arrDeptKindList[2],
                        // which is the second database row.
                        cboDeptKind.Items.Add(deptName);
                        Mod_dbmySQL.myRs[0].MoveNext();
                    }
                }
                // This insert runs whether or not the query succeeded. The lodging list therefore
                // always has its "all" entry at index 0, in line with the combo box.
                _arrDeptKindList.Insert(0, new arrDeptKindList()
                {
                    primarygid = "all",
                    secondgid = "all",
                    deptgid = "all",
                    deptgnm = "전체",
                });
                // Setting Text to the first item selects "전체" (all) as the default filter.
                cboDeptKind.Text = (string)cboDeptKind.Items[0];

                // 수용상태
                cboState.Items.Clear();
                cboState.Items.Add("전체");
                strSql = " SELECT * FROM TB_CODEMAST WHERE GUBUN = 'CITIZEN' AND USE_YN = 'Y' ORDER BY ORDERBY";
                if (Mod_dbmySQL.myRs_Open(0, strSql) == 1)
                {
                    for (int i = 0; i < Mod_dbmySQL.myRs[0].RecordCount; i++)
                    {
                        string stateName = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["NAME"].Value);
                        arrCitizenStateList tb = new arrCitizenStateList() {
                            cd = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["CODE"].Value),
                            nm = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["NAME"].Value),
                        };
                        _arrCitizenStateList.Add(tb);
                        cboState.Items.Add(stateName);
                        Mod_dbmySQL.myRs[0].MoveNext();
                    }
                    // Unlike the lodging list, this "all" entry is only inserted when the query
                    // succeeds. If it fails, _arrCitizenStateList stays empty while cboState still
                    // holds "전체".
                    _arrCitizenStateList.Insert(0, new arrCitizenStateList()
                    {
                        cd = "all",
                        nm = "전체",
                    });
                }
                cboState.Text = (string)cboState.Items[0];

                //거주지역
                cboCitizenArea.Items.Clear();
                cboCitizenArea.Items.Add("전체");
                // DISTINCT gives one combo entry per area value, sorted by name. There is no
                // backing list, so an area filter can only be read from the combo box text.
                strSql = " SELECT DISTINCT(CITIZEN_AREA) FROM TB_CITIZEN_INFO ORDER BY CITIZEN_AREA";
                if (Mod_dbmySQL.myRs_Open(0, strSql) == 1)
                {
                    for (int i = 0; i < Mod_dbmySQL.myRs[0].RecordCount; i++)
                    {
                        string area = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["CITIZEN_AREA"].Value);
                        cboCitizenArea.Items.Add(area);
                        Mod_dbmySQL.myRs[0].MoveNext();
                    }
                }
                cboCitizenArea.Text = (string)cboCitizenArea.Items[0];
            }
            catch (Exception ex)
            {
                // Errors from any of the filter queries end up in this single log entry.
                Mod_etc.SQL_log($"ctrlHome SelectGroup Exception :" + ex.Message);
            }
        }
        #endregion
        #endregion
    }
}
