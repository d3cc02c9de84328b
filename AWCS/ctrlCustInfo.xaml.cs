/*
 * Fills this control's combo boxes when it loads. Campaign kinds come from the code master table,
 * there are hour, minute and second lists, and there is a comment list filtered by the two login
 * group codes; the schedule and comment inputs then start disabled. Lists that track the combos
 * are kept index-aligned, with a leading entry that matches each combo's placeholder at index 0.
 * Selecting an image-grid row passes its path to IMGDown. Cancel either clears the form or reloads
 * the last checked customer. Choosing a department moves the campaign combo to that department's
 * campaign and resets each radio group to its first option.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Text.RegularExpressions;
using System.Net.Sockets;

namespace AWCS
{
    public partial class ctrlCustInfo : UserControl
    {
        windowMain _windowMain;
        ctrlCust _ctrlCust;
        /// <summary>
        /// Index-aligned with cboCampKind.Items: the "all" entry inserted at index 0 sits opposite
        /// the combo's placeholder, so a combo index can be used directly on this list.
        /// </summary>
        private List<MOD_Define.arrCampKindList> _arrCampKindList { get; set; }
        /// <summary>
        /// Read by cboDeptKind.SelectedIndex; each entry's campkind holds a cboCampKind item index
        /// as text.
        /// </summary>
        private List<MOD_Define.arrDeptKindList> _arrDeptKindList { get; set; }
        /// <summary>
        /// Index 0 is a placeholder, but only when the comment query succeeded; otherwise the list
        /// is empty while the combo still has its placeholder.
        /// </summary>
        private List<MOD_Define.arrMentList> _arrMentList { get; set; }
        private List<MOD_Define.arrImageList> _arrImageList { get; set; }
        private windowImagePopup _windowImagePopup;

        /// <summary>
        /// When null, Cancel clears the form; otherwise Cancel re-applies this record through
        /// selectCustInfo.
        /// </summary>
        private MOD_Define.CustInfo CheckcustInfo = null;
        private String defaultImagePath = "/AWCS;component/Resources/pic.png";
        MOD_Define.CustInfo _Selectcustinfo = new MOD_Define.CustInfo();

        private bool flagoverlapping;
        /// <summary>
        /// Set true in cboDeptKind_SelectionChanged just before it changes the campaign combo from
        /// code.
        /// </summary>
        private bool cbocampflag;
        private string notInsetIMGFile;

        public ctrlCustInfo(windowMain windowMain1, ctrlCust ctrlCust1)
        {
            InitializeComponent();
            _windowMain = windowMain1;
            _ctrlCust = ctrlCust1;
        }

        #region # Base Setting
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            initSetting();
        }

        /// <summary>
        /// Doubles backslashes and single quotes so the value can sit inside a single-quoted MySQL
        /// literal, e.g. O'Neil becomes O''Neil and a\b becomes a\\b. Null becomes an empty string.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }

        private void initSetting()
        {
            try
            {
                // Each combo is cleared before the placeholder is added, so calling this again
                // does not duplicate items.
                cboCampKind.Items.Clear();

                cboCampKind.Items.Add("선택");
                
                cboDeptKind.Items.Clear();
                cboDeptKind.Items.Add("선택");

                _arrCampKindList = new List<MOD_Define.arrCampKindList>();
                flagoverlapping = false;


                /************************************************
                * 캠페인구분
                * *********************************************/
                string strSQL = " SELECT * FROM TB_CODEMAST WHERE GUBUN = 'CAMPKIND' AND USE_YN = 'Y'";
                // Rows are read only when the open call returns 1; they are read from cursor slot
                // 0, which the comment query below reuses, so the campaign rows must be consumed
                // first.
                if (Mod_dbmySQL.myRs_Open(0, strSQL) == 1)
                {
                    for (int i = 0; i < Mod_dbmySQL.myRs[0].RecordCount; i++)
                    {
                        cboCampKind.Items.Add(Convert.ToString(Mod_dbmySQL.myRs[0].Fields["NAME"].Value));
                        _arrCampKindList.Add(new MOD_Define.arrCampKindList()
                        {
                            kind1cd = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["CODE"].Value),
                            kind1nm = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["NAME"].Value)
                        });
                        Mod_dbmySQL.myRs[0].MoveNext();
                    }
                }
                // Inserted whether or not the query succeeded, so index 0 exists even when no
                // campaigns were loaded.
                _arrCampKindList.Insert(0, new MOD_Define.arrCampKindList() { kind1cd = "all", kind1nm = "전체" });
                cboCampKind.Text = cboCampKind.Items[0] as string;
                cboDeptKind.Text = cboDeptKind.Items[0] as string;
                ///////////////////////////////////////////////////////////

                cboSTime.Items.Clear();
                cboETime.Items.Clear();

                cboGapTimeH.Items.Clear();
                cboGapTimeM.Items.Clear();
                cboGapTimeS.Items.Clear();
                /************************************************
                * 시간 
                * *********************************************/
                for (int i = 0; i < 60; i++)
                {
                    if (i <= 24)
                    {
                        cboSTime.Items.Add(i.ToString("D2"));
                        cboETime.Items.Add(i.ToString("D2"));
                        cboGapTimeH.Items.Add(i.ToString("D2"));
                    }

                    cboGapTimeM.Items.Add(i.ToString("D2"));
                    cboGapTimeS.Items.Add(i.ToString("D2"));
                }
                // The item at index n is n padded to two digits, so the defaults are 09 for start
                // and 18 for end.
                cboSTime.Text = cboSTime.Items[9] as string;
                cboETime.Text = cboETime.Items[18] as string;
                cboGapTimeH.Text = cboGapTimeH.Items[0] as string;
                cboGapTimeM.Text = cboGapTimeM.Items[0] as string;
                cboGapTimeS.Text = cboGapTimeS.Items[0] as string;
                ///////////////////////////////////////////////////////////
                
                /************************************************
                * 멘트리스트 
                * *********************************************/
                strSQL = " SELECT * FROM TB_MENTLIST ";
                // Both group codes are escaped before being concatenated into the query text.
                strSQL += " WHERE PRIMARY_GID = '" + EscapeSqlValue(MOD_Define.gs_GroupLoginCD) + "' AND SECOND_GID ='" + EscapeSqlValue(MOD_Define.gs_GroupLoginCD2) + "' AND USE_YN = 'Y'";


                cboMent.Items.Clear();
                cboMent.Items.Add("선택");

                _arrMentList = new List<MOD_Define.arrMentList>();
                if (Mod_dbmySQL.myRs_Open(0, strSQL) == 1)
                {
                    for (int i = 0; i < Mod_dbmySQL.myRs[0].RecordCount; i++)
                    {
                        // Each item is shown as number:comment, while the list keeps the two parts
                        // separately at the same index plus one.
                        cboMent.Items.Add(Convert.ToString(Mod_dbmySQL.myRs[0].Fields["MENT_NO"].Value) + ":" + Convert.ToString(Mod_dbmySQL.myRs[0].Fields["MENT_COMMENT"].Value));
                        _arrMentList.Add(new MOD_Define.arrMentList()
                        {
                            mentcd = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["MENT_NO"].Value),
                            mentnm = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["MENT_COMMENT"].Value)
                        });
                        Mod_dbmySQL.myRs[0].MoveNext();
                    }
                    _arrMentList.Insert(0, new MOD_Define.arrMentList() { mentcd = "all", mentnm = "선택" });
                    cboMent.Text = cboMent.Items[0] as string;
                }
                ///////////////////////////////////////////////////////////
                
                cboSTime.IsEnabled = false;
                cboETime.IsEnabled = false;
                cboGapTimeH.IsEnabled = false;
                cboGapTimeM.IsEnabled = false;
                cboGapTimeS.IsEnabled = false;
                cboMent.IsEnabled = false;
                txtOBdays.IsEnabled = false;
                txtTrycnts.IsEnabled = false;
                txtConcnts.IsEnabled = false;
            }
            catch (Exception ex)
            {
                // A failure part-way leaves the earlier combos filled and the later ones empty;
                // only a log line records it.
                Mod_etc.SQL_log("ctrlCustInfo initSetting Exception :" + ex.Message);
            }
        }
        #endregion

        private void txtOBdays_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Marks the input handled, which rejects it, whenever the typed text contains any
            // non-digit, e.g. "5" passes and "5a" or "-" is rejected.
            Regex regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }
        

        private void DataGrid1_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            try
            {
                // The as cast gives null when nothing is selected or the row is not an image
                // entry; no download happens then.
                MOD_Define.arrImageList focusedElement = DataGrid1.SelectedItem as MOD_Define.arrImageList;
                if (focusedElement != null)
                {
                    IMGDown(focusedElement.imgpath);
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlCustInfo DataGrid1_SelectedCellsChanged Exception :" + ex.Message);
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // With no checked customer there is nothing to restore, so fields reset to defaults.
            if(CheckcustInfo == null)
            {
                ClearData();
            }
            else
            {
                selectCustInfo(CheckcustInfo);
            }
        }

        private void cboDeptKind_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                int index = (sender as ComboBox).SelectedIndex;

                // Index 0 is the placeholder and -1 means no selection; neither changes the
                // campaign or the radio buttons.
                if (index <= 0)
                {
                    return;
                }
                // campkind must parse as an integer and be a valid cboCampKind index; otherwise
                // the exception is caught and logged, and the radio buttons are left unchanged.
                // Example: campkind "2" selects the third campaign item.
                int campIndex = int.Parse(_arrDeptKindList[index].campkind);
                // This is set before cboCampKind.Text changes, so it is already true while that
                // change is processed. It is set only when the campaign actually changes, since
                // otherwise no selection change comes to reset it and the next reload is skipped.
                if (cboCampKind.SelectedIndex != campIndex)
                {
                    cbocampflag = true;

                    cboCampKind.Text = cboCampKind.Items[campIndex] as string;
                }


                // The first option of every schedule, count and comment group is selected after
                // each real department choice.
                rdoSTime1.IsChecked = true;
                rdoETime1.IsChecked = true;
                rdoGapTime1.IsChecked = true;
                rdoOBDays1.IsChecked = true;
                rdoTrycnt1.IsChecked = true;
                rdoConcnt1.IsChecked = true;
                rdoMent1.IsChecked = true;
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlCustInfo cboDeptKind_SelectionChanged Exception :" + ex.Message);
            }
        }
    }
}
