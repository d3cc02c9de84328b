/*
 * Edits one customer record for the customer list control `_ctrlCust` and stores it in MySQL
 * through `Mod_dbmySQL`. Paired radio buttons choose, for each scheduling setting, between the
 * department default from `_arrDeptKindList` and a value the user types. The image handlers show a
 * picked picture, upload it with `Mod_etc.HttpUploadFile` and record the returned path in
 * TB_IMAGE_TABLE. Delete copies the row into TB_DELETE_CUST before removing it, and save inserts
 * or updates TB_CUST_INFO and TB_OB_QUEUE. State shared between the handlers is
 * `_ctrlCust.SelectCusyKey`, `flagoverlapping`, `notInsetIMGFile` and `imgPicSave`, and
 * `ClearData` resets all of it.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Data.Odbc;
using System.Windows.Media.TextFormatting;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Collections.Specialized;

namespace AWCS
{
    /// <summary>
    /// ctrlCustInfo.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ctrlCustInfo : UserControl
    {
        
        #region SET

        /// <summary>
        /// The first radio of each pair makes save take the department default, so the matching
        /// input is disabled because its value would be ignored.
        /// </summary>
        private void rdoSTime1_Checked(object sender, RoutedEventArgs e)
        {
            cboSTime.IsEnabled = false;
        }

        private void rdoSTime2_Checked(object sender, RoutedEventArgs e)
        {
            cboSTime.IsEnabled = true;
            // Index 9 is the same start-hour default that ClearData restores, and save appends
            // "0000" to this text.
            cboSTime.Text = (string)cboSTime.Items[9];
        }

        private void rdoETime1_Checked(object sender, RoutedEventArgs e)
        {
            cboETime.IsEnabled = false;
        }

        private void rdoETime2_Checked(object sender, RoutedEventArgs e)
        {
            cboETime.IsEnabled = true;
            // Index 18 is the end-hour default that ClearData also uses, and save appends "0000"
            // to this text.
            cboETime.Text = (string)cboETime.Items[18];
        }

        /// <summary>
        /// With this option, save copies `timegap` from the selected department entry.
        /// </summary>
        private void rdoGapTime1_Checked(object sender, RoutedEventArgs e)
        {
            cboGapTimeH.IsEnabled = false;
            cboGapTimeM.IsEnabled = false;
            cboGapTimeS.IsEnabled = false;
        }

        /// <summary>
        /// Save joins the three combos as "H:M:S" and converts the result with Mod_etc.sec_return,
        /// so each combo starts at its first item.
        /// </summary>
        private void rdoGapTime2_Checked(object sender, RoutedEventArgs e)
        {
            cboGapTimeH.IsEnabled = true;
            cboGapTimeM.IsEnabled = true;
            cboGapTimeS.IsEnabled = true;
            cboGapTimeH.Text = (string)cboGapTimeH.Items[0];
            cboGapTimeM.Text = (string)cboGapTimeM.Items[0];
            cboGapTimeS.Text = (string)cboGapTimeS.Items[0];
        }

        /// <summary>
        /// With this option, or with no gap radio checked, save stores the fixed timegap "1".
        /// </summary>
        private void rdoGapTime3_Checked(object sender, RoutedEventArgs e)
        {
            //업무시간내 최대한 빠른시간에..
            cboGapTimeH.IsEnabled = false;
            cboGapTimeM.IsEnabled = false;
            cboGapTimeS.IsEnabled = false;
        }

        /// <summary>
        /// With this option, save takes `obdays` from the department's `days` value.
        /// </summary>
        private void rdoOBDays1_Checked(object sender, RoutedEventArgs e)
        {
            txtOBdays.IsEnabled = false;
        }

        private void rdoOBDays2_Checked(object sender, RoutedEventArgs e)
        {
            txtOBdays.IsEnabled = true;
            // The text is cleared so the user must type a day count; save passes it to
            // Double.Parse, so empty or non-numeric text throws and save's catch shows the error.
            txtOBdays.Text = "";
        }

        private void rdoTrycnt1_Checked(object sender, RoutedEventArgs e)
        {
            // With this option, save copies `trycnt` from the department entry.
            txtTrycnts.IsEnabled = false;
        }

        private void rdoTrycnt2_Checked(object sender, RoutedEventArgs e)
        {
            txtTrycnts.IsEnabled = true;
            // Save stores this text unchanged as TRY_CNT in TB_CUST_INFO and TB_OB_QUEUE.
            txtTrycnts.Text = "";
        }

        private void rdoConcnt1_Checked(object sender, RoutedEventArgs e)
        {
            // With this option, save uses the department's `cust_count`.
            txtConcnts.IsEnabled = false;
        }

        private void rdoConcnt2_Checked(object sender, RoutedEventArgs e)
        {
            txtConcnts.IsEnabled = true;
            // This text goes into the CUST_COUNT column, while save always writes CONCNT as '0'.
            txtConcnts.Text = "";
        }

        private void rdoMent1_Checked(object sender, RoutedEventArgs e)
        {
            // With this option, save takes `ment` from the department entry.
            cboMent.IsEnabled = false;
        }

        private void rdoMent2_Checked(object sender, RoutedEventArgs e)
        {
            cboMent.IsEnabled = true;
            // Save keeps only the part before the first ':' of this text, so an item "12:greeting"
            // is stored as MENT_NO "12".
            cboMent.Text = (string)cboMent.Items[0];
        }

        #endregion


        #region 이미지

    

 

        /// <summary>
        /// Shows a chosen image at once and uploads it only when a customer key is selected;
        /// otherwise the picture stays in imgPicSave so that save can upload it for a new customer.
        /// </summary>
        private void MenuItemImgadd1_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string tData = "";
                NameValueCollection nvc = new NameValueCollection();
                string paramName = "";
                OpenFileDialog openFileDialog = new OpenFileDialog();// 파일 선택 대화 상자 객체 생성
                openFileDialog.Title = "이미지 선택"; // 대화 상자 제목 설정
                openFileDialog.Filter = "Image Files|*.jpg;*.jpeg;*.png;*.bmp;*.gif|All Files|*.*"; // 파일 필터 설정
                // 대화 상자 열기 및 파일 선택 여부 확인
                if (openFileDialog.ShowDialog() == true)
                {
                    // Both images are reset to the default first, so if reading or decoding the
                    // file fails they show the placeholder and not the previous customer's
                    // picture.
                    imgPic.Source = new BitmapImage(new Uri(defaultImagePath, UriKind.RelativeOrAbsolute));
                    imgPicSave.Source = new BitmapImage(new Uri(defaultImagePath, UriKind.RelativeOrAbsolute));
                    
                    string pPath = openFileDialog.FileName;

                    // The whole file is read into memory so that the upload and the bitmap share
                    // one stream and the file is not left open.
                    using (MemoryStream pms = new MemoryStream(File.ReadAllBytes(pPath)) )
                    {

                        BitmapImage bi = new BitmapImage();
                        bi.BeginInit();
                        bi.StreamSource = pms;
                        // OnLoad decodes the image during EndInit, so the bitmap stays usable
                        // after the using block disposes the stream.
                        bi.CacheOption = BitmapCacheOption.OnLoad;
                        bi.EndInit();
                        imgPic.Source = bi;
                        imgPicSave.Source = bi;
                        // The name after the last backslash is kept; for example "C:\pics\a.png"
                        // gives "a.png", which save reuses as `notInsetIMGFile` when it uploads
                        // for a new customer.
                        string[] pathParts = pPath.Split('\\');
                        notInsetIMGFile = pathParts[pathParts.Length - 1];

                        string CustKey = _ctrlCust.SelectCusyKey;
                        // With no selected customer the method stops here, after the preview but
                        // before any upload or database write.
                        if (CustKey == "")
                        {
                            return;
                        }
                        // The server name is key, second group code and file name joined by
                        // underscores; key "K1", group "G2" and file "a.png" give "K1_G2_a.png".
                        string serverPutPath = CustKey + "_" + MOD_Define.gs_GroupLoginCD2 + "_" + pathParts[pathParts.Length - 1];

                        tData = Mod_etc.HttpUploadFile(pms, serverPutPath, paramName, nvc, "", MOD_Define.gs_GroupLoginCD2);
                        // The returned path gets forward slashes and doubled single quotes,
                        // because it is placed inside a quoted SQL literal below.
                        tData = tData.Replace(@"\", "/").Replace("'", "''");
                        string sDateTime = DateTime.Now.ToString("yyyyMMddHHmmss");
                        string strSQL = "INSERT INTO TB_IMAGE_TABLE(CUST_KEY, IMG_PATH, INSERTDATE, INSERTID, INSERTNM) VALUES (";
                        strSQL += " '" + CustKey + "', '" + tData + "', '" + sDateTime + "' , '" + MOD_Define.gs_ID + "', '" + MOD_Define.gs_Name + "') ";

                        // Only a return of exactly 1 counts as success; in that case the image
                        // list is reloaded through selectIMGData for the same key.
                        if (Mod_dbmySQL.myRs_Execute(strSQL) == 1)
                        {
                            Mod_etc.SQL_log("마우스 클릭 -이미지 저장");
                            selectIMGData(CustKey);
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
                // Failures are only logged, so the user sees no message.
                Mod_etc.SQL_log("MenuItemImgadd1_Click  Exception :" + ex.Message);
            }
        }

        /// <summary>
        /// The popup shows `imgPicSave`, which holds the picked bitmap, and not `imgPic`.
        /// </summary>
        private void imgPic_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Mod_etc.SQL_log("이미지 클릭 ");
                BitmapImage img = imgPicSave.Source as BitmapImage;

                // A new popup is created when none exists or the old one is hidden; otherwise the
                // visible one is reused, given the new image and brought to the front.
                if (_windowImagePopup == null || _windowImagePopup.IsVisible == false)
                {
                    _windowImagePopup = new windowImagePopup(_windowMain);
                    _windowImagePopup.openImage(img);
                    _windowImagePopup.Show();
                }
                else
                {
                    _windowImagePopup.openImage(img);
                    _windowImagePopup.Activate();
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlCustInfo imgPic_MouseLeftButtonDown Exception :" + ex.Message);
            }
        }

        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ClearData();
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlCustInfo btnClear_Click Exception :" + ex.Message);
            }
        }

        /// <summary>
        /// Returns the form to the state save expects before new input, and also clears the
        /// selection in the list control and the shared customer key.
        /// </summary>
        private void ClearData()
        {
            try
            {
                // Item 0 is the state that save rejects as "no category chosen".
                cboCampKind.Text = (string)cboCampKind.Items[0];
                _ctrlCust.DataGrid1.SelectedIndex = -1;
                txtCustNM.Text = "";
                txtEtc.Text = "";
                txtTelno.Text = "";
                txtMemo.Text = "";

                // With every radio unchecked, save takes the typed branches; for example the start
                // time becomes `cboSTime` text plus "0000", and the gap becomes "1" because
                // neither gap option 1 nor 2 is checked.
                rdoSTime1.IsChecked = false;
                rdoSTime2.IsChecked = false;
                rdoETime1.IsChecked = false;
                rdoETime2.IsChecked = false;

                rdoGapTime1.IsChecked = false;
                rdoGapTime2.IsChecked = false;
                rdoGapTime3.IsChecked = false;

                rdoOBDays1.IsChecked = false;
                rdoOBDays2.IsChecked = false;

                rdoTrycnt1.IsChecked = false;
                rdoTrycnt2.IsChecked = false;

                rdoMent1.IsChecked = false;
                rdoMent2.IsChecked = false;

                rdoConcnt1.IsChecked = false;
                rdoConcnt2.IsChecked = false;


                // Unchecking the radios does not raise their Checked handlers, so the combo
                // defaults and the disabled states below are set here directly.
                cboSTime.Text = (string)cboSTime.Items[9];
                cboETime.Text = (string)cboETime.Items[18];

                cboGapTimeH.Text = (string)cboGapTimeH.Items[0];
                cboGapTimeM.Text = (string)cboGapTimeM.Items[0];
                cboGapTimeS.Text = (string)cboGapTimeS.Items[0];


                txtOBdays.Text = "";

                txtTrycnts.Text = "";

                txtConcnts.Text = "";

                cboMent.Text = (string)cboMent.Items[0];


                cboSTime.IsEnabled = false;
                cboETime.IsEnabled = false;
                cboGapTimeH.IsEnabled = false;
                cboGapTimeM.IsEnabled = false;
                cboGapTimeS.IsEnabled = false;
                txtOBdays.IsEnabled = false;
                txtTrycnts.IsEnabled = false;
                txtConcnts.IsEnabled = false;
                cboMent.IsEnabled = false;

                // Resetting the flag makes save refuse to run until flagoverlapping is set true
                // again.
                flagoverlapping = false;
                CheckcustInfo = null;

                // Save detects "no image" by comparing the source URI with the default resource
                // path, so both images must be reset to it here.
                imgPic.Source = new BitmapImage(new Uri(defaultImagePath, UriKind.RelativeOrAbsolute));
                imgPicSave.Source = new BitmapImage(new Uri(defaultImagePath, UriKind.RelativeOrAbsolute));
                DataGrid1.ItemsSource = null;

                // An open popup is told to clear its image; a closed popup is only logged.
                if (_windowImagePopup == null || _windowImagePopup.IsVisible == false)
                {
                    Mod_etc.SQL_log("초기화 이미지 팝업 열려 있지 않음1.");
                }
                else
                {
                    _windowImagePopup.openImage(null);
                }

                // The shared key is cleared last, so the next save or image upload treats the form
                // as a new customer.
                _ctrlCust.SelectCusyKey = "";
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlCustInfo ClearData Exception :" + ex.Message);
            }
        }

        /// <summary>
        /// Archives and then deletes the customer selected in the list, only for the logged-in
        /// second group.
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string SelectKEY;
                MOD_Define.CustInfo _custinfo = new MOD_Define.CustInfo();
                SelectKEY = _ctrlCust.SelectCusyKey;

                // The customer record is read before the key is checked, and only its `secondcd`
                // is used below.
                _custinfo = _ctrlCust.SelectCustList();
                if (SelectKEY == "" || SelectKEY == null)
                {
                    MessageBox.Show("대상자를 선택 하지 않았습니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    return;
                }

                // A customer whose second group differs from the login's `gs_GroupLoginCD2` cannot
                // be deleted from here.
                if (_custinfo.secondcd != MOD_Define.gs_GroupLoginCD2)
                {
                    MessageBox.Show("등록된 부서의 대상자가 아니어서 삭제를 하지 못합니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    return;
                }

                if (MessageBox.Show("대상자를 삭제 하시겠습니까?", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    // INSERT ... SELECT * with three extra values (timestamp, user id, user name)
                    // and no column list only works if TB_DELETE_CUST has TB_CUST_INFO's columns
                    // followed by three more; nothing is deleted unless exactly one row is copied.
                    if (Mod_dbmySQL.myRs_Execute(" INSERT INTO TB_DELETE_CUST SELECT *, '" + DateTime.Now.ToString("yyyyMMddHHmmss") + "','" + MOD_Define.gs_ID + "','" + MOD_Define.gs_Name + "'  FROM TB_CUST_INFO WHERE CUST_KEY = '" + SelectKEY + "'") != 1)
                    {
                        MessageBox.Show("대상자가 삭제 되지 않았습니다. 다시 한번 확인 부탁드립니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                        return;
                    }
                    if (Mod_dbmySQL.myRs_Execute("DELETE FROM TB_CUST_INFO WHERE CUST_KEY = '" + SelectKEY + "'") == 1)
                    {
                        // The queue rows are removed after the main row, and the result of this
                        // delete is not checked.
                        Mod_dbmySQL.myRs_Execute("DELETE FROM TB_OB_QUEUE " + " WHERE CUST_KEY = '" + SelectKEY + "'");
                        MessageBox.Show("대상자가 삭제 되었습니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                        ClearData();

                        // Raising Click on the list's search button reloads the list without the
                        // deleted customer.
                        _ctrlCust.btnSearch.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));

                    }
                    else
                    {
                        MessageBox.Show("대상자가 삭제 되지 않았습니다. 다시 한번 확인 부탁드립니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    }

                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlCustInfo btnDelete_Click Exception :" + ex.Message);
            }
        }

        /// <summary>
        /// Validates the form, builds a CustInfo and then either inserts a new customer with its
        /// queue row or updates the customer whose phone number already exists; an audit row is
        /// written only when every step succeeded, because each failure returns early.
        /// </summary>
        private async void btnSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MOD_Define.CustInfo _custinfo = new MOD_Define.CustInfo();
                string SQL = "";
                string _selectCustKey = _ctrlCust.SelectCusyKey;

                string fData;
                string chkTel;
                string sDateTime = DateTime.Now.ToString("yyyyMMddHHmmss");

                string returnData;


                // Save refuses to run until flagoverlapping is true, and ClearData sets it back to
                // false.
                if (flagoverlapping == false)
                {
                    MessageBox.Show("중복버튼을 클릭 해주세요.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    return;
                }

                if (cboCampKind.SelectedIndex == 0)
                {
                    MessageBox.Show("분류를 선택 해주세요.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    return;
                }

                // The combo index also indexes `_arrCampKindList`, so the list and the combo items
                // must stay in the same order; `campcd` is always "all".
                _custinfo.campkindcd = _arrCampKindList[cboCampKind.SelectedIndex].kind1cd;
                _custinfo.campcd = "all";
                if (cboDeptKind.SelectedIndex == 0)
                {
                    MessageBox.Show("유형명 선택 해주세요.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    return;
                }
                // `_arrDeptKindList` is indexed the same way, and every department default used
                // below comes from this entry.
                _custinfo.deptcd = _arrDeptKindList[cboDeptKind.SelectedIndex].deptgid;
                _custinfo.custnm = txtCustNM.Text;
                _custinfo.etc = txtEtc.Text;
                if (txtTelno.Text == "")
                {
                    MessageBox.Show("전화번호를 입력해주세요.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    return;
                }
                // Hyphens and CRLF are removed; for example "02-123-4567" becomes "021234567", and
                // this form is used both for the duplicate lookup and for storage.
                _custinfo.telno = txtTelno.Text.Replace("-", "").Replace("\r\n", "");
                _custinfo.memo = txtMemo.Text;

                if (rdoSTime1.IsChecked == true)  // 대상자 시작시간
                {
                    _custinfo.stime = _arrDeptKindList[cboDeptKind.SelectedIndex].stime;
                }
                else
                {
                    // Combo text "10" becomes "100000"; the department value is used as stored.
                    _custinfo.stime = cboSTime.Text + "0000";
                }

                if (rdoETime1.IsChecked == true)
                {
                    _custinfo.etime = _arrDeptKindList[cboDeptKind.SelectedIndex].etime;
                }
                else
                {
                    _custinfo.etime = cboETime.Text + "0000";
                }


                if (rdoGapTime1.IsChecked == true)
                {
                    _custinfo.timegap = _arrDeptKindList[cboDeptKind.SelectedIndex].timegap;
                }
                else  //rdoGapTime3 = 업무시간내 최한한 빠른시간 넣기
                {
                    if (rdoGapTime2.IsChecked == true)
                    {
                        _custinfo.timegap = Mod_etc.sec_return(cboGapTimeH.Text + ":" + cboGapTimeM.Text + ":" + cboGapTimeS.Text);
                    }
                    else
                    {
                        _custinfo.timegap = "1";
                    }
                }

                if (rdoOBDays1.IsChecked == true)
                {
                    _custinfo.obdays = _arrDeptKindList[cboDeptKind.SelectedIndex].days;
                }
                else
                {
                    _custinfo.obdays = txtOBdays.Text;
                }

                // An OB day count of "0" sets the end date 3650 days ahead; any other count is
                // added to today, so "7" gives today plus seven days in yyyyMMdd format.
                if (_custinfo.obdays == "0")
                {
                    _custinfo.edate = DateTime.Today.AddDays(3650).ToString("yyyyMMdd");
                }
                else
                {
                    _custinfo.edate = DateTime.Today.AddDays(Double.Parse(_custinfo.obdays)).ToString("yyyyMMdd");
                }

                _custinfo.sdate = DateTime.Today.ToString("yyyyMMdd");

                if (rdoTrycnt1.IsChecked == true)
                {
                    _custinfo.trycnt = _arrDeptKindList[cboDeptKind.SelectedIndex].trycnt;
                }
                else
                {
                    _custinfo.trycnt = txtTrycnts.Text;
                }

                if (rdoConcnt1.IsChecked == true)
                {
                    _custinfo.custcount = _arrDeptKindList[cboDeptKind.SelectedIndex].cust_count;
                }
                else
                {
                    _custinfo.custcount = txtConcnts.Text;
                }

                if (rdoMent1.IsChecked == true)
                {
                    _custinfo.ment = _arrDeptKindList[cboDeptKind.SelectedIndex].ment;
                }
                else
                {
                    // Only the text before the first ':' is kept; text without a colon is kept
                    // whole.
                    string[] valSplit = cboMent.Text.Split(':');
                    _custinfo.ment = valSplit[0];
                }

                // Campaign kind "5" maps to CAMP_KIND "2" in TB_OB_QUEUE, and every other kind
                // maps to "0".
                if (_custinfo.campkindcd == "5")
                {
                    //업무 즉시
                    fData = "2";
                }
                else
                {
                    //업무 일괄
                    fData = "0";
                }


                // The duplicate lookup is parameterized, using the cleaned phone number and both
                // login group codes.
                chkTel = "SELECT * FROM TB_CUST_INFO WHERE TELNO = ?";
                chkTel += " AND PRIMARY_GID = ?  AND SECOND_GID = ? ";


                if (Mod_dbmySQL.myRs_Open(0, chkTel, _custinfo.telno, MOD_Define.gs_GroupLoginCD, MOD_Define.gs_GroupLoginCD2) == 1)
                {
                    MessageBoxResult result = MessageBox.Show("해당 전화번호의 대상자가 존재 합니다.\r\n대상자 정보를 업데이트 하시겠습니까?", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OKCancel);
                    if (result == MessageBoxResult.Cancel)
                    {
                        return;
                    }
                    else
                    {
                        // The key of the first matching record replaces the list selection, so an
                        // update is chosen by phone number and not by the row the user clicked.
                        _selectCustKey = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["CUST_KEY"].Value);
                    } 
                }
                else
                {
                    // 같은 전화번호가 없으면 목록에서 선택한 대상자가 아닌 신규로 등록
                    _selectCustKey = "";
                }



                if ((_selectCustKey == "" || _selectCustKey == null))     //키 없을시(신규)
                {


                    Random rand = new Random();
                    // A new key is the timestamp, the login id and a random number from 1 to 99
                    // printed as three digits, for example "..._user_007".
                    _selectCustKey = sDateTime + "_" + MOD_Define.gs_ID + "_" + rand.Next(1, 100).ToString("000");


                    //불러온 이미지가 있으나, 불러온 이미지 없는 상태 아님
                    Console.WriteLine(imgPicSave.Source.ToString()); // pack://application:,,,/AWCS;component/Resources/pic.png

                    // The image is re-uploaded only when imgPicSave holds something other than the
                    // default resource, such as a picture picked while no customer was selected.
                    if (!imgPicSave.Source.ToString().EndsWith("/AWCS;component/Resources/pic.png"))
                    {
                        if (imgPicSave.Source != null)
                        {
                            BitmapImage tImg = imgPicSave.Source as BitmapImage;
                            // The displayed bitmap is re-encoded as PNG into memory and rewound to
                            // position 0, so the upload reads it from the start.
                            MemoryStream bitmaps = new MemoryStream();
                            BitmapEncoder encoder = new PngBitmapEncoder();
                            encoder.Frames.Add(BitmapFrame.Create(tImg));
                            encoder.Save(bitmaps);
                            bitmaps.Position = 0;

                            NameValueCollection nvc = new NameValueCollection();
                            string paramName = "";
                            string fileNames = notInsetIMGFile;
                            string serverPut = _selectCustKey + "_" + MOD_Define.gs_GroupLoginCD2 + "_" + fileNames;
                            returnData = Mod_etc.HttpUploadFile(bitmaps, serverPut, paramName, nvc, "", MOD_Define.gs_GroupLoginCD2);

                            returnData = returnData.Replace(@"\", "/");

                            // An empty upload result skips the TB_IMAGE_TABLE row, and the same
                            // value becomes IMG_PATH of the new customer row.
                            if (returnData != "")
                            {
                                string strSQL = "INSERT INTO TB_IMAGE_TABLE(CUST_KEY, IMG_PATH, INSERTDATE, INSERTID, INSERTNM) VALUES (";
                                strSQL += " '" + _selectCustKey + "', '" + returnData.Replace("'", "''") + "', '" + sDateTime + "' , '" + MOD_Define.gs_ID + "', '" + MOD_Define.gs_Name + "') ";

                                if (Mod_dbmySQL.myRs_Execute(strSQL) == 1)
                                {
                                    Mod_etc.SQL_log("ctrlCustInfo 대상자저장-이미지 저장");
                                }
                            }
                        }
                        else
                        {
                            returnData = "";
                        }
                    }
                    else
                    {
                        returnData = "";
                    }



                    // The 22 placeholders are filled in order by the arguments below; MAKE_CNT,
                    // RESULT, SERVER_CODE, CONCNT and CUST_LEVEL are fixed literals, and sDateTime
                    // fills both INSERTDATE and UPDATEDATE.
                    SQL = " INSERT INTO TB_CUST_INFO (CUST_KEY, PRIMARY_GID, SECOND_GID, DEPT_GID, CUST_NAME, ";
                    SQL += " TELNO, IMG_PATH, TIME_CNT, TRY_CNT, INSERTID, ";
                    SQL += " INSERTNAME, INSERTDATE, MAKE_CNT, RESULT, ";
                    SQL += " MENT_NO, SERVER_CODE, CUST_ETC, MEMO, ";
                    SQL += " UPDATEDATE, CUST_COUNT, OBDAYS, CONCNT, ";
                    SQL += " STARTDATE, ENDDATE, STARTTIME, ENDTIME, CUST_LEVEL ) VALUES ( ";
                    SQL += " ?, ?, ?, ?, ?,";
                    SQL += " ?, ?, ?, ?, ?,";
                    SQL += " ?, ?, '0', '1', ";
                    SQL += " ?, '0', ?, ?, ";
                    SQL += " ?, ?, ?, '0',";
                    SQL += " ?, ?, ?, ?, '1')";

                    if (Mod_dbmySQL.myRs_Execute(SQL, _selectCustKey, MOD_Define.gs_GroupLoginCD, MOD_Define.gs_GroupLoginCD2, _custinfo.deptcd, _custinfo.custnm,
                                                 _custinfo.telno, returnData, _custinfo.timegap, _custinfo.trycnt, MOD_Define.gs_ID,
                                                 MOD_Define.gs_Name, sDateTime,
                                                 _custinfo.ment, _custinfo.etc, _custinfo.memo,
                                                 sDateTime, _custinfo.custcount, _custinfo.obdays,
                                                 _custinfo.sdate, _custinfo.edate, _custinfo.stime, _custinfo.etime) == 1)
                    {
                        // The queue row is written only after the customer row succeeds; its nine
                        // placeholders take campcd "all", the group codes, the key and the
                        // schedule values, plus fData as CAMP_KIND.
                        SQL = " INSERT INTO TB_OB_QUEUE (CAMPAIGN_CODE, PRIMARY_GID, CUST_KEY, TELNO, TIME_CNT, ";
                        SQL += " TRY_CNT, MAKE_CNT, QTIME, RESULT, MENT_NO,";
                        SQL += " INSERTDATE, CAMP_KIND, SECOND_GID ) VALUES (";
                        SQL += " ?, ?, ?, ?, ?,";
                        SQL += " ?, '0', '0', '1', ?,";
                        SQL += " '0', ?, ?) ";

                        if (Mod_dbmySQL.myRs_Execute(SQL, _custinfo.campcd, MOD_Define.gs_GroupLoginCD, _selectCustKey, _custinfo.telno, _custinfo.timegap,
                                                     _custinfo.trycnt, _custinfo.ment, fData, MOD_Define.gs_GroupLoginCD2) == 1)
                        {
                            MessageBox.Show("등록이 완료 되었습니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);

                            // The UI thread is blocked for 300 ms before the customer list is
                            // reloaded through Query.
                            System.Threading.Thread.Sleep(300);

                            await _ctrlCust.Query();
                        }
                        else
                        {
                            MessageBox.Show("등록이 완료 되지 않았습니다. 다시 한번 확인 부탁드립니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                            return;
                        }


                    }
                    else
                    {
                        MessageBox.Show("등록이 완료 되지 않았습니다. 다시 한번 확인 부탁드립니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                        return;
                    }
                }
                else
                {
                    // The update resets MAKE_CNT, RESULT and CONCNT, clears the stop flag and
                    // raises CUST_LEVEL by one, treating NULL as 1 so it becomes 2; TELNO, the
                    // group codes and IMG_PATH are left unchanged.
                    SQL = " UPDATE TB_CUST_INFO SET ";
                    SQL += " UPDATEDATE = ?, DEPT_GID = ?,  ";
                    SQL += " CUST_NAME = ?, TIME_CNT = ?,  ";
                    SQL += " TRY_CNT = ?, MENT_NO = ?,  ";
                    SQL += " MAKE_CNT = '0', RESULT = '1',  ";
                    SQL += " CUST_ETC = ?, MEMO = ?,  ";
                    SQL += " OBDAYS = ?, CONCNT = '0',  ";
                    SQL += " CUST_COUNT = ?, CUST_LEVEL = IFNULL(CUST_LEVEL,1) + 1, ";
                    SQL += " STARTDATE = ?, STARTTIME = ?,  ";
                    SQL += " ENDDATE = ?, ENDTIME = ?,  ";
                    SQL += " STOPYN = 'N', STOPDATE = ''";
                    SQL += " WHERE CUST_KEY = ?";

                    if (Mod_dbmySQL.myRs_Execute(SQL, sDateTime, _custinfo.deptcd,
                                                 _custinfo.custnm, _custinfo.timegap,
                                                 _custinfo.trycnt, _custinfo.ment,
                                                 _custinfo.etc, _custinfo.memo,
                                                 _custinfo.obdays,
                                                 _custinfo.custcount,
                                                 _custinfo.sdate, _custinfo.stime,
                                                 _custinfo.edate, _custinfo.etime,
                                                 _selectCustKey) == 1)
                    {
                        object[] args;
                        // An existing queue row is updated with five arguments, and a missing one
                        // is inserted with nine, so each args array must match its placeholders in
                        // order.
                        SQL = "SELECT * FROM TB_OB_QUEUE WHERE CUST_KEY = '" + _selectCustKey + "'";
                        if (Mod_dbmySQL.myRs_Open(0, SQL) == 1)
                        {
                            SQL = " UPDATE TB_OB_QUEUE SET ";
                            SQL += " TIME_CNT = ?, TRY_CNT = ?, ";
                            SQL += " MAKE_CNT = '0', RESULT = '1', ";
                            SQL += " QTIME = '0', MENT_NO = ?, ";
                            SQL += " CAMP_KIND = ?";
                            SQL += " WHERE CUST_KEY = ?";
                            args = new object[] { _custinfo.timegap, _custinfo.trycnt, _custinfo.ment, fData, _selectCustKey };
                        }
                        else
                        {
                            SQL = " INSERT INTO TB_OB_QUEUE (CAMPAIGN_CODE, PRIMARY_GID, CUST_KEY, TELNO, TIME_CNT, ";
                            SQL += " TRY_CNT, MAKE_CNT, QTIME, RESULT, MENT_NO,";
                            SQL += " INSERTDATE, CAMP_KIND, SECOND_GID ) VALUES (";
                            SQL += " ?, ?, ?, ?, ?,";
                            SQL += " ?, '0', '0', '1', ?,";
                            SQL += " '0', ?, ?) ";
                            args = new object[] { _custinfo.campcd, MOD_Define.gs_GroupLoginCD, _selectCustKey, _custinfo.telno, _custinfo.timegap,
                                                  _custinfo.trycnt, _custinfo.ment, fData, MOD_Define.gs_GroupLoginCD2 };
                        }

                        if (Mod_dbmySQL.myRs_Execute(SQL, args) == 1)
                        {
                            MessageBox.Show("등록이 완료 되었습니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);

                            System.Threading.Thread.Sleep(300);
                            
                            await _ctrlCust.Query();
                        }
                        else
                        {
                            MessageBox.Show("등록이 완료 되지 않았습니다. 다시 한번 확인 부탁드립니다..", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                            return;
                        }


                    }
                    else
                    {
                        MessageBox.Show("등록이 완료 되지 않았습니다. 다시 한번 확인 부탁드립니다..", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                        return;
                    }
                }

                // The audit row records who saved which key, and its result is not checked.
                SQL = " INSERT INTO TB_CUST_INSERT (INSERTDATE, INSERTID, INSERTNM, PRIMARY_GID, SECOND_GID, DEPT_GID, CUST_KEY) VALUES (";
                SQL += " '" + sDateTime + "', '" + MOD_Define.gs_ID + "', '" + MOD_Define.gs_Name + "', ";
                SQL += " '" + MOD_Define.gs_GroupLoginCD + "', '" + MOD_Define.gs_GroupLoginCD2 + "', '" + _custinfo.deptcd + "', '" + _selectCustKey + "') ";

                Mod_dbmySQL.myRs_Execute(SQL);

                // The form is cleared only after a full success, so flagoverlapping must be set
                // again before the next save.
                ClearData();
            }
            catch (Exception ex)
            {
                // Any exception, including a Double.Parse failure on the day count, is shown to
                // the user and also logged.
                MessageBox.Show("저장 중 오류가 발생했습니다: " + ex.Message, MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                Mod_etc.SQL_log("ctrlCustInfo btnSave_Click Exception :" + ex.Message);
            }
        }
        #endregion
    }
    }
