/*
 * Shows one citizen record picked in the parent list control and lets the user change its
 * department, note and phone, approve or reject it, delete it, and attach or view pictures.
 * Loading fills the camp-kind combo from TB_CODEMAST and, through the camp handler, the department
 * combo from TB_DEPT_INFO. Each backing list keeps a placeholder at index 0, so combo indexes line
 * up with list indexes. The parent calls selectCitizenInfo, which stores the record in
 * CheckcitizenInfo, selects its department and loads the image and review-history grids. The
 * action buttons read the parent's current selection and fall back to that stored record. Reads go
 * through Mod_dbmySQL result slot 0, so a later read of Fields assumes no other query has reused
 * that slot in between.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Microsoft.Win32;

namespace AWCS
{
    public partial class ctrlCitizenInfo : UserControl
    {
        /// <summary>
        /// Main window reference, handed to each new windowImagePopup.
        /// </summary>
        windowMain _windowMain;
        /// <summary>
        /// Parent list control: it supplies the selected key (SelectCitizenKey) and the selected
        /// record (SelectCitizenList), and this panel also uses its DataGrid1, its btnSearch button
        /// and its Query method.
        /// </summary>
        ctrlCitizen _ctrlCitizen;
        /// <summary>
        /// Single image popup, reused while visible and recreated once it has been closed or was
        /// never opened.
        /// </summary>
        windowImagePopup _windowImagePopup;

        /// <summary>
        /// Camp kinds from TB_CODEMAST; entry 0 is an inserted "all" placeholder, so entry i
        /// matches item i of cboCampKind, whose item 0 is the select placeholder.
        /// </summary>
        private List<MOD_Define.arrCampKindList> _arrCampKindList { get; set; }
        /// <summary>
        /// Departments of the current camp kind, rebuilt on each camp change; entry 0 is a
        /// placeholder, so cboDeptKind.SelectedIndex can index it directly, as btnUP_Click does.
        /// </summary>
        private List<MOD_Define.arrDeptKindList> _arrDeptKindList { get; set; }
        private List<MOD_Define.arrMentList> _arrMentList { get; set; }
        private List<MOD_Define.arrImageList> _arrImageList { get; set; }
        /// <summary>
        /// Image rows of the loaded citizen, newest first; DataGrid1 binds to this list and
        /// selectIMGData shows entry 0.
        /// </summary>
        private List<MOD_Define.arrCitizenImageList> _arrCitizenImageList { get; set; }
        /// <summary>
        /// Review-history rows for DataGrid2, newest first.
        /// </summary>
        private List<MOD_Define.arrCitizenCheckList> _arrCitizenCheckList { get; set; }
        /// <summary>
        /// Record last loaded by selectCitizenInfo; null means the form is empty. Cancel reloads
        /// from it, and the update, accept and reject handlers use it when the parent has no
        /// selection.
        /// </summary>
        MOD_Define.CitizenInfo CheckcitizenInfo = null;
        string newImagePath = "/AWCS;component/Resources/pic.png";
        /// <summary>
        /// Pack URIs of the placeholder pictures shown when no image is loaded or a download fails;
        /// newImagePath1 goes to imgBeforePic and newImagePath2 to imgAfterPic.
        /// </summary>
        string newImagePath1 = "/AWCS;component/Resources/PicBefore.png";
        string newImagePath2 = "/AWCS;component/Resources/PicAfter.png";
        MOD_Define.CitizenInfo _Selectcitizeninfo = new MOD_Define.CitizenInfo();

        bool flagoverlapping = false;
        /// <summary>
        /// Set just before the department handler changes the camp combo, so the next camp
        /// SelectionChanged returns at once instead of clearing and reloading the department list
        /// the change came from.
        /// </summary>
        bool cbocampflag = false;
        /// <summary>
        /// File name (the text after the last backslash) of the most recently picked image, kept
        /// even when no citizen is selected and nothing is uploaded.
        /// </summary>
        string notInsetIMGFile;

        /// <summary>
        /// Keeps references to both hosts; no data is loaded until the Loaded event.
        /// </summary>
        public ctrlCitizenInfo(windowMain windowMain1, ctrlCitizen ctrlCitizen1)
        {
            InitializeComponent();
            _windowMain = windowMain1;
            _ctrlCitizen = ctrlCitizen1;
        }

        /// <summary>
        /// Doubles backslashes and single quotes so a value can sit inside a single-quoted MySQL
        /// literal: O'Neil becomes O''Neil and a\b becomes a\\b. Null passes through, and
        /// concatenating null into a string yields an empty literal ''.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Each load rebuilds both combos from scratch, so a repeated Loaded event does not
        /// duplicate items.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            initSetting();
        }

        private void initSetting()
        {
            try
            {
                // Clearing and then re-adding the placeholder keeps item 0 as the select entry
                // that all index mapping relies on.
                cboCampKind.Items.Clear();
                cboCampKind.Items.Add("선택");

                cboDeptKind.Items.Clear();
                cboDeptKind.Items.Add("선택");


                _arrCampKindList = new List<MOD_Define.arrCampKindList>();
                flagoverlapping = false;

                String sqlstring = " SELECT * FROM TB_CODEMAST WHERE GUBUN = 'CAMPKIND' AND USE_YN = 'Y'";

                // A return of 1 is treated as rows found; the loop walks RecordCount rows with
                // MoveNext and adds each NAME to the combo in the same order as the list.
                if (Mod_dbmySQL.myRs_Open(0, sqlstring) == 1)
                {
                    for (int i = 0; i < Mod_dbmySQL.myRs[0].RecordCount; i++)
                    {
                        _arrCampKindList.Add(new MOD_Define.arrCampKindList
                        {
                            kind1cd = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["CODE"].Value),
                            kind1nm = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["NAME"].Value)
                        });

                        cboCampKind.Items.Add(Convert.ToString(Mod_dbmySQL.myRs[0].Fields["NAME"].Value));

                        Mod_dbmySQL.myRs[0].MoveNext();
                    }
                }
                // Inserted after the loop, even when the query found nothing, so list index 0
                // always pairs with combo item 0 and real rows start at index 1.
                _arrCampKindList.Insert(0, new MOD_Define.arrCampKindList
                {
                    kind1cd = "all",
                    kind1nm = "전체"
                });

                // Selecting the placeholder raises cboCampKind_SelectionChanged with index 0,
                // which passes an empty camp code and so loads the departments of every camp kind.
                cboCampKind.Text = (string)cboCampKind.Items[0];
                cboDeptKind.Text = (string)cboDeptKind.Items[0];

                sqlstring = " SELECT * FROM TB_MENTLIST ";
                // Messages are filtered by both group codes of the logged-in user.
                sqlstring = sqlstring + " WHERE PRIMARY_GID = " + "'" + MOD_Define.gs_GroupLoginCD + "'"
                                      + " AND SECOND_GID =" + "'" + MOD_Define.gs_GroupLoginCD2 + "'" + " AND USE_YN = 'Y'";

                _arrMentList = new List<MOD_Define.arrMentList>();

                if (Mod_dbmySQL.myRs_Open(0, sqlstring) == 1)
                {
                    for (int i = 0; i < Mod_dbmySQL.myRs[0].RecordCount; i++)
                    {
                        _arrMentList.Add(new MOD_Define.arrMentList
                        {
                            mentcd = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["MENT_NO"].Value),
                            mentnm = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["MENT_COMMENT"].Value)
                        });
                        Mod_dbmySQL.myRs[0].MoveNext();
                    }
                    // Unlike the camp list, this list gets its placeholder only when the query
                    // returned rows.
                    _arrMentList.Insert(0, new MOD_Define.arrMentList
                    {
                        mentcd = "all",
                        mentnm = "선택",
                    });
                }
            }
            catch (Exception ex)
            {
                // A database or combo error is logged, and the panel keeps whatever was loaded
                // before the failure.
                Mod_etc.SQL_log("ctrlCustInfo initSetting Exception :" + ex.Message);
            }

        }


        #region Cammp Kind
        private void txtOBdays_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Rejects any typed chunk that contains a non-digit: "12" is accepted, while "1a" is
            // marked handled and dropped.
            Regex regex = new Regex("[^0-9]+"); //정규식으로 숫자 외의 문자는 txt 박스에 입력되지 않게 필터링
            e.Handled = regex.IsMatch(e.Text);
        }
        #endregion




        #region 구문관련
        private void DataGrid1_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            try
            {
                // Rows are arrCitizenImageList items; selecting one downloads its two stored paths
                // into the two picture boxes.
                MOD_Define.arrCitizenImageList item = DataGrid1.SelectedItem as MOD_Define.arrCitizenImageList;
                if (item != null)
                {
                    BothIMGDown(item.imgpath1, item.imgpath2);
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlCustInfo DataGrid1_SelectedCellsChanged Exception :" + ex.Message);
            }
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Without a loaded record, Cancel only clears the form. Otherwise it reloads the
            // stored record, which resets the department combo and the note, phone and date text
            // boxes.
            if (CheckcitizenInfo == null)
            {
                ClearData();
                return;
            }
            else
            {
                selectCitizenInfo(CheckcitizenInfo);
            }
        }
        private void cboDeptKind_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Index 0 is the placeholder and -1 means the combo was just cleared; both leave
                // the camp combo alone.
                int idx = ((ComboBox)sender).SelectedIndex;
                if (idx <= 0)
                {
                    return;
                }

                // The chosen department's CAMPKIND value is parsed as a number and used directly
                // as an item index of cboCampKind; a non-numeric value throws and is logged.
                int campKindIndex = int.Parse(_arrDeptKindList[idx].campkind);

                // Raised before the camp text changes so the camp handler skips its reload, which
                // would otherwise clear this department combo and lose the selection.
                cbocampflag = true;
                cboCampKind.Text = (string)cboCampKind.Items[campKindIndex];
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlCustInfo cboDeptKind_SelectionChanged Exception :" + ex.Message);
            }
        }
        private void cboCampKind_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Consumes the one-shot flag set by the department handler and returns.
                if (cbocampflag)
                {
                    cbocampflag = false;
                    return;
                }
                ComboBox campKindCombo = sender as ComboBox;
                // The department combo is emptied and reset to the placeholder before reloading,
                // so a department from the previous camp kind cannot stay selected.
                cboDeptKind.Items.Clear();
                cboDeptKind.Items.Add("선택");
                cboDeptKind.Text = (string)cboDeptKind.Items[0];

                int idx = campKindCombo.SelectedIndex;
                object selectValue = campKindCombo.SelectedItem;
                string searchStr = "";
                int campKindIndex = 0;
                string campKindCd = "";
                // Only a real camp selection (index above 0) yields a code; the name is looked up
                // in _arrCampKindList, and on duplicate names the first match wins.
                if (selectValue != null && idx > 0)
                {
                    searchStr = selectValue.ToString();
                    campKindIndex = _arrCampKindList.FindIndex(item => item.kind1nm == searchStr);
                    campKindCd = _arrCampKindList[campKindIndex].kind1cd;
                }

                _arrDeptKindList = new List<MOD_Define.arrDeptKindList>();

                String sqlstring = " SELECT * FROM TB_DEPT_INFO ";
                sqlstring = sqlstring + " WHERE PRIMARYGID = " + "'" + MOD_Define.gs_GroupLoginCD + "'"
                                      + " AND SECONDGID =" + "'" + MOD_Define.gs_GroupLoginCD2 + "'"
                                      + " AND (? = '' OR CAMPKIND = ?)" // 선택이면 전체 유형
                                      + " AND USE_YN = 'Y'";


                // The camp code is passed twice, once for each ? marker; with an empty code the
                // first test is true, so departments of every camp kind are returned.
                if (Mod_dbmySQL.myRs_Open(0, sqlstring, campKindCd, campKindCd) == 1)
                {
                    for (int i = 0; i < Mod_dbmySQL.myRs[0].RecordCount; i++)
                    {
                        string deptName = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["DEPTNAME"].Value);

                        _arrDeptKindList.Add(new MOD_Define.arrDeptKindList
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
                        });



                        // Combo items are added in the same order as list entries, so once the
                        // placeholder is inserted below, combo index i equals list index i.
                        cboDeptKind.Items.Add(deptName);

                        Mod_dbmySQL.myRs[0].MoveNext();
                    }
                }
                // Always inserted at 0, even with no rows, to match the select item in the combo.
                _arrDeptKindList.Insert(0, new MOD_Define.arrDeptKindList
                {
                    primarygid = "all",
                    secondgid = "all",
                    deptgid = "all",
                    deptgnm = "전체",

                });
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlCustInfo cboCampKind_SelectionChanged Exception :" + ex.Message);
            }
        }
        #endregion


        #region 이미지 관련


        private void MenuItemImgadd1_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                String url = "";
                NameValueCollection coll = new NameValueCollection();
                string file = "";
                Console.WriteLine(Mod_etc.FindParent<Image>((DependencyObject)sender));
                OpenFileDialog openFileDlg = new OpenFileDialog();
                openFileDlg.Title = "이미지 선택";
                openFileDlg.Filter = "Image Files|*.jpg;*.jpeg;*.png;*.bmp;*.gif|All Files|*.*";

                if (openFileDlg.ShowDialog() == true)
                {
                    // The placeholders are shown first and are then replaced by the picked file.
                    imgBeforePic.Source = new BitmapImage(new Uri(newImagePath1, UriKind.RelativeOrAbsolute));
                    imgAfterPic.Source = new BitmapImage(new Uri(newImagePath2, UriKind.RelativeOrAbsolute));
                    string selectedFilePath = openFileDlg.FileName;

                    // The file is read fully into memory. OnLoad makes the bitmap decode during
                    // EndInit, so the picture does not depend on the stream afterwards, and the
                    // same stream is then handed to the upload.
                    using (MemoryStream stream = new MemoryStream(File.ReadAllBytes(selectedFilePath)))
                    {
                        BitmapImage image = new BitmapImage();
                        image.BeginInit();
                        image.StreamSource = stream;
                        image.CacheOption = BitmapCacheOption.OnLoad;
                        image.EndInit();

                        // 이미지 소스를 설정합니다.
                        imgBeforePic.Source = image;
                        imgAfterPic.Source = image;
                        // Splitting on backslashes keeps only the file name: C:\dir\a.png gives
                        // a.png.
                        string[] fileNames = selectedFilePath.Split(new char[] { '\\' });
                        notInsetIMGFile = fileNames[(fileNames.Length - 1)];
                        var citizenKey = _ctrlCitizen.SelectCitizenKey;
                        // With no citizen selected, the picture is only previewed; nothing is
                        // uploaded or recorded.
                        if (citizenKey == "")
                        {
                            return;
                        }
                        // The server file name is the key, the second group code and the file name
                        // joined by underscores: key K1, group G2 and a.png give K1_G2_a.png.
                        string uploadFileName = citizenKey + "_" + MOD_Define.gs_GroupLoginCD2 + "_" + fileNames[(fileNames.Length - 1)];

                        url = Mod_etc.HttpUploadFile(stream, uploadFileName, file, coll, "", MOD_Define.gs_GroupLoginCD2);
                        // Backslashes in the returned path become forward slashes so the path can
                        // later be appended to the download base URL.
                        url = url.Replace(@"\", "/");
                        // This is the 14-digit yyyyMMddHHmmss timestamp that btnImgDelete_Click
                        // matches rows against.
                        string insertDt = DateTime.Now.ToString("yyyyMMddHHmmss");
                        String sqlstring = "INSERT INTO TB_IMAGE_TABLE(CUST_KEY, IMG_PATH, INSERTDATE, INSERTID, INSERTNM) VALUES (";
                        sqlstring = sqlstring + " '" + SqlEscape(citizenKey) + "', '" + SqlEscape(url) + "', '" + insertDt + "' , '" + MOD_Define.gs_ID + "', '" + MOD_Define.gs_Name + "') ";
                        // On success the image list is reloaded from the database, which also
                        // replaces the preview with the newest stored pictures.
                        if (Mod_dbmySQL.myRs_Execute(sqlstring) == 1)
                        {
                            Mod_etc.SQL_log("마우스 클릭 -이미지 저장");
                            selectIMGData(citizenKey);
                            MessageBox.Show("이미지가 저장되었습니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                        }
                        else
                        {
                            MessageBox.Show("이미지가 저장되지 않았습니다. 확인 부탁드립니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                            Mod_etc.SQL_log("마우스 클릭 - 이미지 저장XXXX");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("MenuItemImgadd1_Click  Exception :" + ex.Message);
            }
        }


        private void imgBeforePic_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                Mod_etc.SQL_log("imgBeforePic 이미지 클릭 ");
                // The popup receives whatever the clicked box shows, including a placeholder
                // bitmap.
                BitmapImage imgbitmap = ((Image)sender).Source as BitmapImage;

                // A closed WPF window cannot be shown again, so a new popup is created when none
                // is visible; an open one is reused and brought to the front.
                if ((_windowImagePopup == null) || !_windowImagePopup.IsVisible)
                {
                    _windowImagePopup = new windowImagePopup(_windowMain);
                    _windowImagePopup.openImage(imgbitmap);
                    _windowImagePopup.Show();
                }
                else
                {
                    _windowImagePopup.openImage(imgbitmap);
                    _windowImagePopup.Activate();
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlCitizenInfo.xaml.cs imgBeforePic_MouseLeftButtonDown Exception :" + ex.Message);
            }
        }


        private void imgAfterPic_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                Mod_etc.SQL_log("imgAfterPic 이미지 클릭 ");
                // Same popup handling as the before picture, using this box's bitmap.
                BitmapImage imgbitmap = ((Image)sender).Source as BitmapImage;

                if ((_windowImagePopup == null) || !_windowImagePopup.IsVisible)
                {
                    _windowImagePopup = new windowImagePopup(_windowMain);
                    _windowImagePopup.openImage(imgbitmap);
                    _windowImagePopup.Show();
                }
                else
                {
                    _windowImagePopup.openImage(imgbitmap);
                    _windowImagePopup.Activate();
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlCitizenInfo.xaml.cs imgAfterPic_MouseLeftButtonDown Exception :" + ex.Message);
            }
        }
        #endregion

        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clearing also resets the parent's grid selection and selected key.
                ClearData();
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlCitizenInfo.xaml.cs btnClear_Click Exception :" + ex.Message);
            }
        }

        #region 대상자 데이터 핸들러

        /// <summary>
        /// Resets the form, the parent's grid selection and key, both image grids and the popup, so
        /// no handler sees the previous citizen afterwards.
        /// </summary>
        internal void ClearData()
        {
            try
            {
                // Selecting the camp placeholder triggers the camp handler, which reloads the
                // departments of every camp kind unless cbocampflag is pending.
                cboCampKind.Text = (string)cboCampKind.Items[0];
                _ctrlCitizen.DataGrid1.SelectedIndex = -1;
                txtEtc.Text = "";
                txtTelno.Text = "";
                txtMaintain.Text = "";
                cboReject.SelectedIndex = -1;
                txtReject.Text = "";

                flagoverlapping = false;

                // Null makes Cancel clear instead of reload, and removes the fallback record the
                // action buttons use.
                CheckcitizenInfo = null;
                //이미지 초기화
                imgBeforePic.Source = new BitmapImage(new Uri(newImagePath1, UriKind.RelativeOrAbsolute));
                imgAfterPic.Source = new BitmapImage(new Uri(newImagePath2, UriKind.RelativeOrAbsolute));
                DataGrid1.ItemsSource = null;
                DataGrid2.ItemsSource = null;

                //이미지 비우기
                if ((_windowImagePopup == null) || !_windowImagePopup.IsVisible)
                {
                    Mod_etc.SQL_log("초기화 이미지 팝업 열려 있지 않음1.");
                }
                else
                {
                    // A visible popup is emptied rather than closed.
                    _windowImagePopup.openImage(null);
                }

                // With the key cleared, a new image upload only previews, and delete reports that
                // no citizen is selected.
                _ctrlCitizen.SelectCitizenKey = "";
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlCitizenInfo.xaml.cs ClearData Exception :" + ex.Message);
            }
        }
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string SelectCitizenKey;
                MOD_Define.CitizenInfo selectedInfo;
                // The key and the record are both read from the parent; an empty or null key stops
                // before anything is changed.
                SelectCitizenKey = _ctrlCitizen.SelectCitizenKey;
                selectedInfo = _ctrlCitizen.SelectCitizenList();
                if (SelectCitizenKey == "" || SelectCitizenKey == null)
                {
                    MessageBox.Show("대상자를 선택 하지 않았습니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    return;
                }
                // Only citizens of the logged-in second group may be deleted.
                if (selectedInfo.SECOND_GID != MOD_Define.gs_GroupLoginCD2)
                {
                    MessageBox.Show("등록된 부서의 대상자가 아니어서 삭제를 하지 못합니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    return;
                }
                if (MessageBox.Show("대상자를 삭제 하시겠습니까?", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    // Before deleting, the row is copied to TB_DELETE_CITIZEN with three extra
                    // columns: the deletion timestamp, user ID and user name. Without a column
                    // list, the archive table must have the same columns in the same order,
                    // followed by those three.
                    String sqlBackup = " INSERT INTO TB_DELETE_CITIZEN "
                                     + " SELECT *, '" + DateTime.Now.ToString("yyyyMMddHHmmss") + "','" + MOD_Define.gs_ID + "','" + MOD_Define.gs_Name + "' "
                                     + " FROM TB_CITIZEN_INFO WHERE CUST_KEY = '" + SqlEscape(SelectCitizenKey) + "'";

                    // The delete below runs whatever this insert returns.
                    Mod_dbmySQL.myRs_Execute(sqlBackup);

                    //DELETE TB_CITIZEN KEY
                    String sqlstring = "DELETE FROM TB_CITIZEN_INFO WHERE CUST_KEY = '" + SqlEscape(SelectCitizenKey) + "'";

                    if (Mod_dbmySQL.myRs_Execute(sqlstring) == 1)
                    {
                        MessageBox.Show("대상자가 삭제 되었습니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                        // After a successful delete, the form is cleared and a simulated click on
                        // the parent's search button reruns its list query.
                        ClearData();
                        // 목록 재조회
                        _ctrlCitizen.btnSearch.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));

                    }
                    else
                    {
                        MessageBox.Show("대상자가 삭제 되지 않았습니다. 다시 한번 확인 부탁드립니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    }
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlCitizenInfo.xaml.cs btnDelete_Click Exception :" + ex.Message);
            }
        }

        /// <summary>
        /// Loads a record into the form; it is called with the parent's selected record and by
        /// Cancel with the stored one. It sets the shared key, picks the department, fills the text
        /// boxes and loads both grids.
        /// </summary>
        public void selectCitizenInfo(MOD_Define.CitizenInfo citizenInfo)
        {
            try
            {

                // Stored before anything else, so Cancel and the action buttons can fall back to
                // it.
                CheckcitizenInfo = citizenInfo;
                _ctrlCitizen.SelectCitizenKey = citizenInfo.CUST_KEY;

                if (citizenInfo != null)
                {
                    flagoverlapping = true;

                    //Combo Kind
                    string searchStr = citizenInfo.DEPT_GID;
                    int campKindIndex = _arrCampKindList.FindIndex(item => item.kind1cd == searchStr);

                    //Combo Local
                    searchStr = citizenInfo.DEPT_GID;
                    // The department is looked up in the list loaded by the last camp change.
                    // FindIndex gives -1 when it is missing, and index 0 is only the placeholder,
                    // so both cases select the placeholder.
                    int deptKindIndex = _arrDeptKindList.FindIndex(item => item.deptgid == searchStr);
                    if (deptKindIndex > 0)
                    {
                        // Changing this index raises cboDeptKind_SelectionChanged, which moves the
                        // camp combo to the department's kind without reloading the department
                        // list.
                        cboDeptKind.SelectedIndex = deptKindIndex;
                    }
                    else
                    {
                        cboDeptKind.SelectedIndex = 0;
                    }

                    txtEtc.Text = citizenInfo.CUST_ETC;
                    txtTelno.Text = citizenInfo.TELNO;
                    txtMaintain.Text = citizenInfo.CITIZEN_DATE;
                    
                    // Images load first, then the review history; each method clears its grid
                    // before querying.
                    selectIMGData(citizenInfo.CUST_KEY);
                    citizenCheck(citizenInfo.CUST_KEY);
                }

            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlCitizenInfo.xaml.cs selectCustInfo Exception :" + ex.Message);
            }
        }
        /// <summary>
        /// Fills DataGrid2 with the review history of one key, newest first, skipping rows whose
        /// CITIZEN_KIND is '1'.
        /// </summary>
        private void citizenCheck(String custkey)
        {
            try
            {
                DataGrid2.ItemsSource = null;
                String sqlstring = " SELECT * FROM TB_CITIZEN_INFO"
                                 + " WHERE CUST_KEY = '" + SqlEscape(custkey) + "'"
                                 + " AND CITIZEN_KIND != '1' "
                                 + " ORDER BY INSERTDATE DESC ";


                if (Mod_dbmySQL.myRs_Open(0, sqlstring) == 1)
                {
                    _arrCitizenCheckList = new List<MOD_Define.arrCitizenCheckList>();
                    for (int j = 0; j < Mod_dbmySQL.myRs[0].RecordCount; j++)
                    {
                        String citizenKind = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["CITIZEN_KIND"].Value);
                        
                        // '3' maps to the reject label, '2' to the approve label, and anything
                        // else to blank.
                        if (citizenKind == "3")
                        { citizenKind = "반려"; } else if (citizenKind == "2") { citizenKind = "승인"; } else { citizenKind = ""; }
                        string checkDate = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["CHECK_DATE"].Value);
                        // An empty check date stays empty; otherwise yyyyMMddHHmmss becomes
                        // yyyy-MM-dd HH:mm:ss. Inserting from the right keeps earlier offsets
                        // valid: yyyyMMddHHmm:ss, then yyyyMMddHH:mm:ss, yyyyMMdd HH:mm:ss,
                        // yyyyMM-dd HH:mm:ss and finally yyyy-MM-dd HH:mm:ss. A value shorter than
                        // 12 characters throws and is logged.
                        checkDate = checkDate == "" ? "" : checkDate.Insert(12, ":").Insert(10, ":").Insert(8, " ").Insert(6, "-").Insert(4, "-");
                        var checkItem = new MOD_Define.arrCitizenCheckList()
                        {
                            citizenKind = citizenKind,
                            checkDate = checkDate,
                            custkey = custkey
                        };
                        _arrCitizenCheckList.Add(checkItem);

                        Mod_dbmySQL.myRs[0].MoveNext();
                    }

                    // The grid is rebound only when the query returns 1; otherwise it stays empty
                    // from the reset above.
                    DataGrid2.ItemsSource = _arrCitizenCheckList;
                    DataGrid2.Items.Refresh();
                }

            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlCitizenInfo.xaml.cs selectIMGData Exception :" + ex.Message);
            }
        }

        /// <summary>
        /// Resets both pictures to placeholders, loads every image row of a key into DataGrid1
        /// newest first, then shows the first row's two pictures.
        /// </summary>
        private void selectIMGData(String custkey)
        {
            try
            {
                DataGrid1.ItemsSource = null;
                imgBeforePic.Source = new BitmapImage(new Uri(newImagePath1, UriKind.RelativeOrAbsolute));
                imgAfterPic.Source = new BitmapImage(new Uri(newImagePath2, UriKind.RelativeOrAbsolute));
                String sqlstring = " SELECT * FROM TB_CITIZEN_INFO"
                                 + " WHERE CUST_KEY = '" + SqlEscape(custkey) + "' ORDER BY INSERTDATE DESC ";


                if (Mod_dbmySQL.myRs_Open(0, sqlstring) == 1)
                {
                    _arrCitizenImageList = new List<MOD_Define.arrCitizenImageList>();
                    for (int j = 0; j < Mod_dbmySQL.myRs[0].RecordCount; j++)
                    {        // INSERTDATE 값을 날짜 형식 문자열로 변환
                        String insertDate = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["INSERTDATE"].Value);
                        // Same right-to-left insertion as the check date but without the empty
                        // check; btnImgDelete_Click strips the separators again to match the
                        // stored value.
                        insertDate = insertDate.Insert(12, ":").Insert(10, ":").Insert(8, " ").Insert(6, "-").Insert(4, "-");
                        var imageItem = new MOD_Define.arrCitizenImageList()
                        {
                            insertdt = insertDate,
                            imgpath1 = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["IMG_PATH"].Value),
                            imgpath2 = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["IMG_PATH2"].Value),
                            custkey = custkey
                        };
                        _arrCitizenImageList.Add(imageItem);

                        Mod_dbmySQL.myRs[0].MoveNext();
                    }

                    DataGrid1.ItemsSource = _arrCitizenImageList;
                    DataGrid1.Items.Refresh();
                    // Row 0 is the newest. With zero rows, index 0 throws and the catch logs it,
                    // leaving the placeholders set above.
                    BothIMGDown(_arrCitizenImageList[0].imgpath1, _arrCitizenImageList[0].imgpath2);
                }

            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlCitizenInfo.xaml.cs selectIMGData Exception :" + ex.Message);
            }
        }

        /// <summary>
        /// Downloads one image path and shows it in both boxes; an empty path or any failure shows
        /// the placeholders instead.
        /// </summary>
        private void IMGDown(String url)
        {
            try
            {

                if (url == "")
                {
                    imgBeforePic.Source = new BitmapImage(new Uri(newImagePath1, UriKind.RelativeOrAbsolute));
                    imgAfterPic.Source = new BitmapImage(new Uri(newImagePath2, UriKind.RelativeOrAbsolute));
                    return;
                }
                string imgurl = "";

                // Paths that do not start with /IMAGE/ get that prefix, so a/b.png becomes
                // gs_IMGDownURL + /IMAGE/a/b.png. A non-empty path shorter than 7 characters makes
                // Substring throw, which lands in the catch.
                if (url.Substring(0, 7) != "/IMAGE/")
                {
                    imgurl = MOD_Define.gs_IMGDownURL + "/IMAGE/" + url;
                }
                else
                {
                    imgurl = MOD_Define.gs_IMGDownURL + url;
                }

                using (WebClient client = new WebClient())
                {

                    // DownloadData blocks the UI thread until the whole file arrives, and OnLoad
                    // decodes the image before the stream is disposed.
                    using (MemoryStream stream = new MemoryStream(client.DownloadData(imgurl)))
                    {


                        BitmapImage image = new BitmapImage();
                        image.BeginInit();
                        image.StreamSource = stream;
                        image.CacheOption = BitmapCacheOption.OnLoad;
                        image.EndInit();

                        // 이미지 소스를 설정합니다.
                        imgBeforePic.Source = image;
                        imgAfterPic.Source = image;
                    }
                }
            }
            catch (Exception ex)
            {
                imgBeforePic.Source = new BitmapImage(new Uri(newImagePath1, UriKind.RelativeOrAbsolute));
                imgAfterPic.Source = new BitmapImage(new Uri(newImagePath2, UriKind.RelativeOrAbsolute));
                Mod_etc.SQL_log("ctrlCitizenInfo.xaml.cs IMGDown Exception :" + ex.Message);
            }
        }
        /// <summary>
        /// Downloads up to two paths with one WebClient: the first goes into imgBeforePic and the
        /// second into imgAfterPic.
        /// </summary>
        private void BothIMGDown(String url1, String url2)
        {
            try
            {
                // Two empty paths show both placeholders. A single empty path leaves its box as it
                // was, which after selectIMGData is that box's placeholder.
                if (url1 == "" && url2 == "")
                {
                    imgBeforePic.Source = new BitmapImage(new Uri(newImagePath1, UriKind.RelativeOrAbsolute));
                    imgAfterPic.Source = new BitmapImage(new Uri(newImagePath2, UriKind.RelativeOrAbsolute));
                    return;
                }

                string imgurl1;
                string imgurl2;
                using (WebClient client = new WebClient())
                {
                    // Uses the same /IMAGE/ prefix rule as IMGDown.
                    if (url1 != "")
                    {
                        // 이미지 URL
                        if (url1.Substring(0, 7) != "/IMAGE/")
                        {
                            imgurl1 = MOD_Define.gs_IMGDownURL + "/IMAGE/" + url1;
                        }
                        else
                        {
                            imgurl1 = MOD_Define.gs_IMGDownURL + url1;
                        }
                        using (MemoryStream stream = new MemoryStream(client.DownloadData(imgurl1)))
                        {
                            BitmapImage image = new BitmapImage();
                            image.BeginInit();
                            image.StreamSource = stream;
                            image.CacheOption = BitmapCacheOption.OnLoad;
                            image.EndInit();
                            // 이미지 소스를 설정합니다.
                            imgBeforePic.Source = image;
                        }
                    }

                    if (url2 != "")
                    {
                        if (url2.Substring(0, 7) != "/IMAGE/")
                        {
                            imgurl2 = MOD_Define.gs_IMGDownURL + "/IMAGE/" + url2;
                        }
                        else
                        {
                            imgurl2 = MOD_Define.gs_IMGDownURL + url2;
                        }

                        using (MemoryStream stream = new MemoryStream(client.DownloadData(imgurl2)))
                        {
                            BitmapImage image = new BitmapImage();
                            image.BeginInit();
                            image.StreamSource = stream;
                            image.CacheOption = BitmapCacheOption.OnLoad;
                            image.EndInit();
                            // 이미지 소스를 설정합니다.
                            imgAfterPic.Source = image;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure on either download resets both boxes, including one the first download
                // already filled.
                imgBeforePic.Source = new BitmapImage(new Uri(newImagePath1, UriKind.RelativeOrAbsolute));
                imgAfterPic.Source = new BitmapImage(new Uri(newImagePath2, UriKind.RelativeOrAbsolute));
                Mod_etc.SQL_log("ctrlCitizenInfo.xaml.cs IMGDown Exception :" + ex.Message);
            }
        }

        /// <summary>
        /// Deletes the selected image row by key, first path and insert time, then reloads the
        /// list.
        /// </summary>
        private void btnImgDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                MOD_Define.arrCitizenImageList item = DataGrid1.SelectedItem as MOD_Define.arrCitizenImageList;
                if (item != null)
                {
                    string custkey = item.custkey;
                    string img_path = item.imgpath1;
                    // Turns the displayed yyyy-MM-dd HH:mm:ss back into the 14-digit stored form
                    // by dropping spaces, dashes and colons.
                    string ins_dt = item.insertdt.Replace(" ", "").Replace("-", "").Replace(":", "");

                    String sqlstring = " DELETE FROM TB_IMAGE_TABLE "
                                       + " WHERE CUST_KEY = '" + SqlEscape(custkey) + "'"
                                       + " AND IMG_PATH = '" + SqlEscape(img_path) + "'"
                                       + " AND INSERTDATE = '" + SqlEscape(ins_dt) + "'";

                    if (Mod_dbmySQL.myRs_Execute(sqlstring) == 1)
                    {
                        MessageBox.Show("해당 이미지가 삭제 되었습니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                        selectIMGData(custkey);
                    }
                    else
                    {
                        MessageBox.Show("이미지가 삭제되지 않았습니다. 다시 한번 확인 부탁드립니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    }
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlCitizenInfo.xaml.cs btnImgDelete_Click Exception :" + ex.Message);
            }
        }

        /// <summary>
        /// Saves edits to the note and phone, and also to the department and reject comment when
        /// they changed, then refreshes the parent's list.
        /// </summary>
        private async void btnUP_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MOD_Define.CitizenInfo beforeInfo;
                MOD_Define.CitizenInfo tempInfo;
                bool dept_yn = false;
                bool reject_yn = false;

                // Prefers the parent's current selection and falls back to the record loaded into
                // the form; with neither, the user is told and nothing changes.
                beforeInfo = _ctrlCitizen.SelectCitizenList();
                if (beforeInfo == null)
                {
                    Mod_etc.SQL_log("ctrlCustInfo btnUP_Click 선택된 대상자 [X]--> 중복에서 확인.");
                    beforeInfo = CheckcitizenInfo;
                    if (beforeInfo == null)
                    {
                        Mod_etc.SQL_log("ctrlCustInfo btnUP_Click 선택된 대상자 [X]" + _ctrlCitizen.SelectCitizenKey);
                        MessageBox.Show("선택된 대상자가 없습니다. 확인 부탁드립니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);

                        return;
                    }
                }
                // Only rows of the logged-in second group may be edited.
                if (beforeInfo.SECOND_GID != MOD_Define.gs_GroupLoginCD2)
                {
                    MessageBox.Show("등록된 부서의 대상자가 아니어서 수정을 하지 못합니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    return;
                }
                // tempInfo is the same object as beforeInfo, so the assignments below change the
                // record held by the parent or by CheckcitizenInfo, even when a later check
                // returns early.
                tempInfo = beforeInfo;


                string uploadDt = DateTime.Now.ToString("yyyyMMddHHmmss");
                flagoverlapping = false;

                // Existence check on the stored phone with dashes removed (12-34 becomes 1234), on
                // both group codes, and on the key passed for the ? marker; a return of 0 aborts.
                string sqlstring = "SELECT * FROM TB_CITIZEN_INFO WHERE TELNO = '" + SqlEscape(tempInfo.TELNO.Replace("-", "")) + "'";
                sqlstring = sqlstring + " AND PRIMARY_GID = " + "'" + MOD_Define.gs_GroupLoginCD + "' "
                                      + " AND SECOND_GID = " + "'" + MOD_Define.gs_GroupLoginCD2 + "' "
                                      + " AND CUST_KEY = ? ";
                if (Mod_dbmySQL.myRs_Open(0, sqlstring, tempInfo.CUST_KEY) == 0)
                {
                    MessageBox.Show("해당 전화번호의 대상자가 존재 하지 않습니다. 다시 한번 확인 부탁드립니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    return;
                }
                // The placeholder department cannot be saved.
                if (cboDeptKind.SelectedIndex == 0)
                {
                    MessageBox.Show("유형명 선택 해주세요.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    return;
                }
                // Reads DEPT_GID from slot 0, which still holds the row found by the existence
                // check; DEPT_GID is updated only when the chosen department differs from it.
                if (Convert.ToString(Mod_dbmySQL.myRs[0].Fields["DEPT_GID"].Value) != _arrDeptKindList[cboDeptKind.SelectedIndex].deptgid)
                {
                    dept_yn = true;
                }
                tempInfo.DEPT_GID = _arrDeptKindList[cboDeptKind.SelectedIndex].deptgid;

                tempInfo.CUST_ETC = txtEtc.Text;

                // Dashes and line breaks are stripped, and an empty result aborts before the
                // update.
                if (txtTelno.Text.Replace("-", "").Replace("\r\n", "") == "")
                {
                    MessageBox.Show("전화번호를 입력해주세요.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    return;

                }
                tempInfo.TELNO = txtTelno.Text.Replace("-", "").Replace("\r\n", "");

                // The reject comment is written only when the in-memory value differs from the
                // database row, for example after btnReject_Click set it on the same object.
                if (Convert.ToString(Mod_dbmySQL.myRs[0].Fields["REJECT_COMMENT"].Value) != tempInfo.REJECT_COMMENT)
                {
                    reject_yn = true;
                }


                // Each optional assignment ends with a comma and UPDATEDATE always comes last, so
                // the SET list is well formed in every case; with neither optional change it is
                // CUST_ETC, TELNO, UPDATEDATE.
                sqlstring = " UPDATE TB_CITIZEN_INFO SET ";
                sqlstring = sqlstring + " CUST_ETC = " + "'" + SqlEscape(tempInfo.CUST_ETC) + "', "
                                      + " TELNO = " + "'" + SqlEscape(tempInfo.TELNO) + "', ";
                if (dept_yn)
                {
                    sqlstring = sqlstring + " DEPT_GID = " + "'" + SqlEscape(tempInfo.DEPT_GID) + "',  ";
                }
                if (reject_yn)
                {
                    sqlstring = sqlstring
                                      + "REJECT_COMMENT = " + "'" + SqlEscape(tempInfo.REJECT_COMMENT) + "',  ";
                }
                sqlstring = sqlstring + " UPDATEDATE = " + "'" + uploadDt + "'";
                // The update is limited to the key and the logged-in second group.
                sqlstring = sqlstring + " WHERE CUST_KEY = " + "'" + SqlEscape(tempInfo.CUST_KEY) + "'" + " AND SECOND_GID = " + "'" + MOD_Define.gs_GroupLoginCD2 + "'";

                if (Mod_dbmySQL.myRs_Execute(sqlstring) == 1)
                {
                    MessageBox.Show("수정이 완료 되었습니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    // The parent's list query is awaited before the form is cleared.
                    await _ctrlCitizen.Query();
                    ClearData();
                }
                else
                {
                    MessageBox.Show("수정이 완료 되지 않았습니다. 다시 한번 확인 부탁드립니다..", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    Mod_etc.SQL_log("수정이 완료 되지 않았습니다. 다시 한번 확인 부탁드립니다..TB_CUST_INFO" + sqlstring);
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlCitizenInfo.xaml.cs btnUP_Click Exception :" + ex.Message);
            }
        }
        /// <summary>
        /// Marks the record approved (CITIZEN_KIND '2'), stamps the reviewer ID, name and time, and
        /// blanks the reject comment. It has no department check before the update; the WHERE
        /// clause limits the update to the logged-in second group.
        /// </summary>
        private async void btnAccept_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MOD_Define.CitizenInfo beforeInfo;
                MOD_Define.CitizenInfo tempInfo;

                beforeInfo = _ctrlCitizen.SelectCitizenList();
                if (beforeInfo == null)
                {
                    Mod_etc.SQL_log("ctrlCitizenInfo btnAccept_Click 선택된 대상자 [X]--> 중복에서 확인.");
                    beforeInfo = CheckcitizenInfo;
                    if (beforeInfo == null)
                    {
                        Mod_etc.SQL_log("ctrlCitizenInfo btnAccept_Click 선택된 대상자 [X]" + _ctrlCitizen.SelectCitizenKey);
                        MessageBox.Show("선택된 대상자가 없습니다. 확인 부탁드립니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);

                        return;
                    }
                }
                tempInfo = beforeInfo;


                string uploadDt = DateTime.Now.ToString("yyyyMMddHHmmss");
                flagoverlapping = false;

                string sqlstring = " UPDATE TB_CITIZEN_INFO SET ";
                sqlstring += " CITIZEN_KIND = '" + "2" + "', ";
                sqlstring = sqlstring + " CHECK_ID = " + "'" + MOD_Define.gs_ID + "', ";
                sqlstring = sqlstring + " CHECK_NAME = " + "'" + MOD_Define.gs_Name + "', ";
                sqlstring = sqlstring + " CHECK_DATE = " + "'" + uploadDt + "', ";
                // Approval empties any earlier reject comment.
                sqlstring += " REJECT_COMMENT = " +"'" + "' ";
                sqlstring = sqlstring + " WHERE CUST_KEY = " + "'" + SqlEscape(tempInfo.CUST_KEY) + "'" + " AND SECOND_GID = " + "'" + MOD_Define.gs_GroupLoginCD2 + "'";

                if (Mod_dbmySQL.myRs_Execute(sqlstring) == 1)
                {
                    MessageBox.Show("승인이 완료 되었습니다. ", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    await _ctrlCitizen.Query();
                    ClearData();
                }
                else
                {
                    MessageBox.Show("승인이 완료 되지 않았습니다. 다시 한번 확인 부탁드립니다..", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    Mod_etc.SQL_log("승인이 완료 되지 않았습니다. 다시 한번 확인 부탁드립니다..TB_CUST_INFO" + sqlstring);
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlCitizenInfo.xaml.cs btnAccept_Click Exception :" + ex.Message);
            }
        }

        /// <summary>
        /// Marks the record rejected (CITIZEN_KIND '3'), taking the reason from cboReject or, for
        /// item 5, from txtReject. Unlike approval, the form is not cleared afterwards.
        /// </summary>
        private async void btnReject_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MOD_Define.CitizenInfo beforeInfo;
                MOD_Define.CitizenInfo tempInfo;

                beforeInfo = _ctrlCitizen.SelectCitizenList();
                if (beforeInfo == null)
                {
                    Mod_etc.SQL_log("ctrlCitizenInfo btnReject_Click 선택된 대상자 [X]--> 중복에서 확인.");
                    beforeInfo = CheckcitizenInfo;
                    if (beforeInfo == null)
                    {
                        Mod_etc.SQL_log("ctrlCitizenInfo btnReject_Click 선택된 대상자 [X]" + _ctrlCitizen.SelectCitizenKey);
                        MessageBox.Show("선택된 대상자가 없습니다. 확인 부탁드립니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);

                        return;
                    }
                }
                tempInfo = beforeInfo;


                string uploadDt = DateTime.Now.ToString("yyyyMMddHHmmss");
                flagoverlapping = false;
                // Having no reason selected, or choosing item 5 with an empty text box, aborts
                // before any update.
                if (cboReject.SelectedIndex == -1)
                {
                    MessageBox.Show("반려사유를 선택해주세요.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    return;

                }
                else if (cboReject.SelectedIndex == 5 && txtReject.Text == "")
                {
                    MessageBox.Show("반려사유를 입력해주세요.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    return;
                }
                // Item 5 takes the typed reason, and any other item uses the combo's displayed
                // text. The reason is stored on the shared record, which btnUP_Click later
                // compares with the database.
                if (cboReject.SelectedIndex == 5)
                {
                    tempInfo.REJECT_COMMENT = txtReject.Text;
                }
                else if (cboReject.SelectedIndex != -1 && cboReject.SelectedIndex != 5)
                {
                    tempInfo.REJECT_COMMENT = cboReject.Text;
                }

                string sqlstring = " UPDATE TB_CITIZEN_INFO SET ";
                sqlstring += " CITIZEN_KIND = '" + "3" + "', ";
                sqlstring = sqlstring + " CHECK_ID = " + "'" + MOD_Define.gs_ID + "', ";
                sqlstring = sqlstring + " CHECK_NAME = " + "'" + MOD_Define.gs_Name + "', ";
                sqlstring = sqlstring + " CHECK_DATE = " + "'" + uploadDt + "', ";
                sqlstring = sqlstring + " REJECT_COMMENT = " + "'" + SqlEscape(tempInfo.REJECT_COMMENT) + "' ";
                sqlstring = sqlstring + " WHERE CUST_KEY = " + "'" + SqlEscape(tempInfo.CUST_KEY) + "'" + " AND SECOND_GID = " + "'" + MOD_Define.gs_GroupLoginCD2 + "'; ";

                if (Mod_dbmySQL.myRs_Execute(sqlstring) == 1)
                {
                    MessageBox.Show("반려요청이 완료 되었습니다. ", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    await _ctrlCitizen.Query();
                }
                else
                {
                    MessageBox.Show("반려요청이 완료 되지 않았습니다. 다시 한번 확인 부탁드립니다..", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    Mod_etc.SQL_log("반려요청이 완료 되지 않았습니다. 다시 한번 확인 부탁드립니다..TB_CITIZEN_INFO" + sqlstring);
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlCitizenInfo.xaml.cs btnReject_Click Exception :" + ex.Message);
            }
        }

        /// <summary>
        /// Combo items are TextBlocks. Only the item reading 기타사유 enables free text; every other
        /// choice disables and empties txtReject so that an earlier typed reason is not kept.
        /// </summary>
        private void cboReject_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                TextBlock sel = ((ComboBox)sender).SelectedValue as TextBlock;
                if (sel != null)
                {
                    if (sel.Text == "기타사유")
                    {
                        txtReject.IsEnabled = true;
                    }
                    else
                    {
                        txtReject.IsEnabled = false;
                        txtReject.Text = "";
                    }
                }

            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlCitizenInfo.xaml.cs cboReject_SelectionChanged Exception :" + ex.Message);
            }
        }
        #endregion

    }
}
