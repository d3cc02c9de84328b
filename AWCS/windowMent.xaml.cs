/*
 * Maintains the ment rows in TB_MENTLIST: you can list, view, add, edit, delete and listen to
 * them. On load, initSetting fills the group combo and reads the speech-service settings, and then
 * Query loads the rows into DataGrid1. Selecting a row copies it into the edit controls and keeps
 * its number and group as the key. Save inserts a row when no key is held and updates the keyed
 * row otherwise; Delete removes the selected row, and both then reload the grid and clear the
 * form. Play posts the edited text to the configured speech service and plays the returned WAV
 * through a SoundPlayer, which Stop and closing the window halt. When gs_SearchFlag is "3", both
 * the group list and the ment list are limited to the login's second group.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Media;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using static AWCS.MOD_Define;

namespace AWCS
{
    public partial class windowMent : Window
    {
        /// <summary>
        /// Static, so every instance of this window shares it; Query builds a new list on each load
        /// and binds the grid directly to it.
        /// </summary>
        static List<arrMentList> _arrMentList { get; set; } = null;
        /// <summary>
        /// Filled by initSetting in the same order as cboSecond's items, so a combo index is also
        /// an index into this list; MentDetail and btnSave depend on that.
        /// </summary>
        static List<arrGroupList> _arrGroupList { get; set; } = null;

        windowMain _windowMain;
        /// <summary>
        /// Last player created by ConvertTextToSpeech, kept so that Stop and closing the window can
        /// halt it; null until the first play.
        /// </summary>
        SoundPlayer player;
        /// <summary>
        /// The speech-service URL, ID and key are read from TB_CODEMAST rows with GUBUN 'TTS' in
        /// initSetting and stay null if no matching row exists.
        /// </summary>
        string TTSurl;
        string TTSid;
        string TTSkey;
        /// <summary>
        /// Empty means no row is chosen, so Save inserts; otherwise it holds the MENT_NO that keys
        /// the UPDATE and tells Cancel to reload the row.
        /// </summary>
        string SelectMentNo = "";
        /// <summary>
        /// Group half of the UPDATE key, set together with SelectMentNo and read only while
        /// SelectMentNo is non-empty.
        /// </summary>
        string SelectMentGroup = "";

        public windowMent(windowMain mainWindow)
        {
            InitializeComponent();
            _windowMain = mainWindow;
        }

        /// <summary>
        /// Prepares a value for a single-quoted SQL literal by doubling backslashes and then single
        /// quotes, so O'Brien\ becomes O''Brien\\; null is returned unchanged.
        /// </summary>
        private static string SqlText(string value)
        {
            if (value == null)
            {
                return value;
            }
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void lbTitle_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only a left-button press on the title label drags the borderless window.
            if (e.LeftButton == MouseButtonState.Pressed) 
            {
                DragMove();
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Halts any ment still playing so audio does not outlive the window; errors are
                // only logged.
                if (player != null)
                {
                    player.Stop();
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log($"windowMent Window_Closed Exception :{ex.Message}");
            }
        }

        //초기 설정
        private void initSetting()
        {
            // Both queries reuse recordset slot 6, so the group rows must be fully read before the
            // code-master query reopens that slot.
            try
            {
                cboSecond.Items.Clear();

                _arrGroupList = new List<arrGroupList>();

                string sSql;

                sSql = " SELECT * FROM TB_CUST_GROUP ";
                // Flag "3" restricts the combo to the login's own second group; the combo is then
                // disabled further down so it cannot be changed.
                if (gs_SearchFlag == "3")
                {
                    sSql = sSql + " WHERE SECOND_GID = '" + SqlText(gs_GroupLoginCD2) + "'";
                }
                sSql = sSql + "ORDER BY SECOND_GID";

                if (Mod_dbmySQL.myRs_Open(6, sSql) == 1)
                {
                    for (int i = 0; i < Mod_dbmySQL.myRs[6].RecordCount; i++)
                    {
                        arrGroupList group = new ()
                        {
                           primarygid = Convert.ToString(Mod_dbmySQL.myRs[6].Fields["PRIMARY_GID"].Value),
                           primarynm = Convert.ToString(Mod_dbmySQL.myRs[6].Fields["PRIMARY_NAME"].Value),
                           secondgid = Convert.ToString(Mod_dbmySQL.myRs[6].Fields["SECOND_GID"].Value),
                           secondnm = Convert.ToString(Mod_dbmySQL.myRs[6].Fields["SECOND_NAME"].Value),
                        };

                        _arrGroupList.Add(group);
                        cboSecond.Items.Add(group.secondnm);

                        // Preselects the login's group. Items[i] is the name just added, because
                        // the combo and the list grow together one row at a time.
                        if(group.secondgid == gs_GroupLoginCD2)
                        {
                            cboSecond.Text = (string)cboSecond.Items[i];
                        }

                        Mod_dbmySQL.myRs[6].MoveNext();
                    }
                }

                if(gs_SearchFlag == "3")
                {
                    cboSecond.IsEnabled = false;
                }
             

                sSql = " SELECT * FROM TB_CODEMAST ";
                sSql += " WHERE GUBUN = 'TTS' ";
           

                if (Mod_dbmySQL.myRs_Open(6, sSql) == 1)
                {
                    for (int i= 0; i< Mod_dbmySQL.myRs[6].RecordCount; i++)
                    {
                        // Codes other than URL, ID and KEY are ignored, and a repeated code
                        // overwrites the value read before it.
                        switch (Convert.ToString(Mod_dbmySQL.myRs[6].Fields["CODE"].Value))
                        {
                            case "URL":
                                TTSurl = Convert.ToString(Mod_dbmySQL.myRs[6].Fields["NAME"].Value);
                                break;
                            case "ID":
                                // ID and KEY are stored encrypted and decrypted with AES256_De;
                                // the URL is stored as plain text.
                                TTSid = Mod_etc.AES256_De(Convert.ToString(Mod_dbmySQL.myRs[6].Fields["NAME"].Value));
                                break;
                            case "KEY":
                                TTSkey = Mod_etc.AES256_De(Convert.ToString(Mod_dbmySQL.myRs[6].Fields["NAME"].Value));
                                break;
                        }
                        Mod_dbmySQL.myRs[6].MoveNext();
                    }
                }


            }
            catch (Exception ex)
            {
                // Failures are only logged; the window stays open with whatever was loaded before
                // the error.
                Mod_etc.SQL_log($"windowMent initSetting Exception :{ex.Message}");
            }

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Order matters: the group list must exist before rows can be selected, so that
                // MentDetail can map a row's SECOND_GID to a combo index.
                initSetting();
                Query();
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log($"windowMent InitSetting Exception :{ex.Message}");
            }

        }

        //조회
        private void Query()
        {
            try
            {
                // Clearing first means that if the recordset fails to open, the grid is left empty
                // rather than showing stale rows.
                DataGrid1.ItemsSource = null;

                string sSql;

                // There is no ORDER BY, so rows appear in whatever order the database returns
                // them.
                sSql = " SELECT * FROM TB_MENTLIST ";
                if (gs_SearchFlag == "3")
                {
                    sSql = sSql + " WHERE SECOND_GID = '" + SqlText(gs_GroupLoginCD2) + "'";
                }

                _arrMentList = new();

                if (Mod_dbmySQL.myRs_Open(6, sSql) == 1)
                {
                    for (int i = 0; i < Mod_dbmySQL.myRs[6].RecordCount; i++)
                    {
                        // idx is a 1-based running number for display; the third row read gets 3.
                        arrMentList row = new ()
                        {
                            idx = i + 1,
                            mentcd = Convert.ToString(Mod_dbmySQL.myRs[6].Fields["MENT_NO"].Value),
                            mentnm = Convert.ToString(Mod_dbmySQL.myRs[6].Fields["MENT_COMMENT"].Value),
                            ment = Convert.ToString(Mod_dbmySQL.myRs[6].Fields["MENT"].Value),
                            mentgender= Convert.ToString(Mod_dbmySQL.myRs[6].Fields["GENDER"].Value),
                            mentinsertID = Convert.ToString(Mod_dbmySQL.myRs[6].Fields["INSERTID"].Value),
                            mentinsertNm= Convert.ToString(Mod_dbmySQL.myRs[6].Fields["INSERTNAME"].Value),
                            secondCD= Convert.ToString(Mod_dbmySQL.myRs[6].Fields["SECOND_GID"].Value),
                            useyn = Convert.ToString(Mod_dbmySQL.myRs[6].Fields["USE_YN"].Value),
                        };

                        _arrMentList.Add(row);

                        Mod_dbmySQL.myRs[6].MoveNext();
                    }

                    // The grid is bound only when the recordset opened successfully.
                    DataGrid1.ItemsSource = _arrMentList;
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log($"windowMent Query Exception :{ex.Message}");
            }
        }

        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            // Placeholder handling: an empty box shows its Tag text in gray.
            if (string.IsNullOrEmpty(textBox.Text))
            {
                textBox.Foreground = new SolidColorBrush(Colors.Gray);
                textBox.Text = (string)textBox.Tag;
            }
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            // The box is cleared only when it still shows its Tag text, so real input is kept when
            // the box gains focus.
            if (textBox.Text == (string)textBox.Tag)
            {
                textBox.Text = string.Empty;
                textBox.Foreground = new SolidColorBrush(Colors.Black);
            }
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            // A box left empty gets its gray Tag text back when focus leaves it.
            if (string.IsNullOrEmpty(textBox.Text))
            {
                textBox.Foreground = new SolidColorBrush(Colors.Gray);
                textBox.Text = (string)textBox.Tag;
            }
        }

        //멘트 듣기
        private void btnPlay_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The gender strings passed here are the same ones ConvertTextToSpeech compares
                // and btnSave stores.
                if(rdoMentW.IsChecked == true)
                {
                    ConvertTextToSpeech(txtMent.Text, "여자");
                }
                else if(rdoMentM.IsChecked == true)
                {
                    ConvertTextToSpeech(txtMent.Text, "남자");
                }
                else
                {
                    // With neither gender chosen, nothing is sent to the speech service.
                    MessageBox.Show("성별이 선택되어 있지 않습니다. 확인 성별을 선택 해주세요.", gs_PROGRAM_LOG, MessageBoxButton.OK);
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log($"windowMent btnPlay_Click Exception :{ex.Message}");
            }

        }

        private void ConvertTextToSpeech(string txt, string gender)
        {
            // Rewrites symbols into words or spaces before sending, e.g. "50%" -> "50퍼센트".
            string txtconvert = txt.Replace("%","퍼센트").Replace("-", " ").Replace("*","별");

            try
            {
                // The URL comes from initSetting; if it was never loaded, Create throws and the
                // catch below logs it.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(TTSurl);

                string speaker = "dara";
                // The male string picks one speaker; any other gender string, including the female
                // one, picks the other.
                if(gender == "남자")
                {
                    speaker = "nseonghoon";
                }
                else
                {
                    speaker = "nara_call";
                }

                // The decrypted ID and key go out as request headers, not in the body.
                request.Headers.Add("X-NCP-APIGW-API-KEY-ID", TTSid);
                request.Headers.Add("X-NCP-APIGW-API-KEY", TTSkey);
                request.Method = "POST";
                // Form body with volume, speed and pitch fixed at 0 and WAV output for
                // SoundPlayer; the text is percent-escaped, so "A&B" is sent as text=A%26B and
                // cannot split the form fields.
                byte[] byteDataParams = System.Text.Encoding.UTF8.GetBytes("speaker=" + speaker + "&volume=0&speed=0&pitch=0&format=wav&text=" + Uri.EscapeDataString(txtconvert));

                request.ContentType = "application/x-www-form-urlencoded";
                // The length is counted in UTF-8 bytes, not characters; each Korean syllable takes
                // three bytes.
                request.ContentLength = byteDataParams.Length;
                using (Stream st = request.GetRequestStream())
                {
                    st.Write(byteDataParams, 0, byteDataParams.Length);
                }

                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    using (Stream stream = response.GetResponseStream())
                    {
                        // The response stream is handed to a new SoundPlayer, and the field keeps
                        // this latest player for Stop and Window_Closed.
                        player = new System.Media.SoundPlayer(stream);
                        player.Play();
                    }
                }
            }
            catch (Exception ex)
            {
                // Network or playback failures are only logged; the user sees no message.
                Mod_etc.SQL_log($"windowMent ConvertTextToSpeech Exception :{ex.Message}");
            }
        }

        //멘트 중지
        private void btnStop_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if(player != null)
                {
                    // Only the player from the most recent play is stopped.
                    player.Stop();
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log($"windowMent btnStop_Click Exception :{ex.Message}");
            }

        }

        private void DataClear()
        {
            // Puts the gray placeholder "내용 입력" back in all three boxes and unchecks every radio.
            // It also empties SelectMentNo, so the next Save inserts.
            try
            {
                txtMent.Text = "내용 입력";
                txtMentNo.Text = "내용 입력";
                txtMentTitle.Text = "내용 입력";
                txtMent.Foreground = new SolidColorBrush(Colors.Gray);
                txtMentNo.Foreground = new SolidColorBrush(Colors.Gray);
                txtMentTitle.Foreground = new SolidColorBrush(Colors.Gray);
                rdoMentM.IsChecked = false;
                rdoMentW.IsChecked = false;
                rdoUSEN.IsChecked=false;
                rdoUSEY.IsChecked=false;
                SelectMentNo = "";
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log($"windowMent DataClear Exception :{ex.Message}");
            }
        }
        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            DataClear();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            //초기 상태
            if (SelectMentNo != "")
            {
                arrMentList selected = DataGrid1.SelectedItem as arrMentList;

                if (selected != null)
                {
                    MentDetail(selected);
                } 
            }
            else
            {
                //신규 등록시
                DataClear();
            }

            
        }

        private void MentDetail(arrMentList Ment)
        {
            try
            {
                // A null row leaves the form unchanged.
                if (Ment == null)
                {
                    return;
                }

                // Values are shown in black so the placeholder logic treats them as real input.
                txtMent.Text = Ment.ment;
                txtMent.Foreground = Brushes.Black;
                txtMentNo.Text = Ment.mentcd;
                txtMentNo.Foreground = Brushes.Black;
                txtMentTitle.Text =Ment.mentnm;
                txtMentTitle.Foreground = Brushes.Black;

                // 멘트의 그룹을 그룹 콤보에 표시
                int index = _arrGroupList == null ? -1 : _arrGroupList.FindIndex(item => item.secondgid == Ment.secondCD);
                // If the row's group is not in the combo list, the combo keeps its current
                // selection.
                if (index >= 0)
                {
                    cboSecond.SelectedIndex = index;
                }

                // Any gender other than the female string shows as male, and any use flag other
                // than "Y" shows as N.
                if(Ment.mentgender == "여자")
                {
                    rdoMentW.IsChecked = true;
                }
                else
                {
                    rdoMentM.IsChecked = true;
                }

                if(Ment.useyn == "Y")
                {
                    rdoUSEY.IsChecked = true;
                }
                else
                {
                    rdoUSEN.IsChecked = true;
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log($"windowMent MentDetail Exception :{ex.Message}");
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Checks, in this order, number, title, gender, use flag and content. The first
            // missing item shows a message and returns, and nothing is written.
            try
            {
                string sSql;

                arrMentList Ment = new();

                // The placeholder text is removed before the empty test, so a box that shows only
                // the placeholder counts as empty.
                if(txtMentNo.Text.Replace("내용 입력","")=="")
                {
                    MessageBox.Show("문구번호를 입력해주세요.", gs_PROGRAM_LOG, MessageBoxButton.OK);
                    return;
                }
                else
                {
                    Ment.mentcd = txtMentNo.Text;
                }


                if (txtMentTitle.Text.Replace("내용 입력", "") == "")
                {
                    MessageBox.Show("문구색인을 입력해주세요.", gs_PROGRAM_LOG, MessageBoxButton.OK);
                    return;
                }
                else
                {
                    Ment.mentnm = txtMentTitle.Text;
                }

                if (rdoMentM.IsChecked == false && rdoMentW.IsChecked == false)
                {
                    MessageBox.Show("음성성별을 선택해주세요.", gs_PROGRAM_LOG, MessageBoxButton.OK);
                    return;
                }
                else
                {
                    if(rdoMentM.IsChecked==true)
                    {
                        Ment.mentgender = "남자";
                    }
                    else
                    {
                        Ment.mentgender = "여자";
                    }
                    
                }

                if (rdoUSEY.IsChecked == false && rdoUSEN.IsChecked == false)
                {
                    MessageBox.Show("사용유무를 선택해주세요.", gs_PROGRAM_LOG, MessageBoxButton.OK);
                    return;
                }
                else
                {
                    if (rdoUSEY.IsChecked == true)
                    {
                        Ment.useyn = "Y";
                    }
                    else
                    {
                        Ment.useyn = "N";
                    }

                }

                if (txtMent.Text.Replace("내용 입력", "") == "")
                {
                    MessageBox.Show("멘트 내용을 입력해주세요.", gs_PROGRAM_LOG, MessageBoxButton.OK);
                    return;
                }
                else
                {
                    Ment.ment =txtMent.Text;
                }

                // The group code of a new ment comes from the group combo, the inserting user from
                // the session.
                Ment.secondCD = cboSecond.SelectedIndex >= 0 ? _arrGroupList[cboSecond.SelectedIndex].secondgid : gs_GroupLoginCD2;
                // The inserting user's ID and name come from the session globals.
                Ment.mentinsertID = gs_ID;
                Ment.mentinsertNm = gs_Name;


                // Nothing is written unless the user confirms with OK.
                if (MessageBox.Show("해당 멘트를 저장 하시겠습니까?", gs_PROGRAM_LOG, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    // No selected row key means a new row, so an INSERT is built; otherwise an
                    // UPDATE is built.
                    if (String.IsNullOrEmpty(SelectMentNo))
                    {
                        // PRIMARY_GID comes from gs_GroupLoginCD and SECOND_GID from the group
                        // combo.
                        sSql = " INSERT INTO TB_MENTLIST (PRIMARY_GID, SECOND_GID, MENT_NO, MENT_COMMENT, MENT, USE_YN, INSERTID, INSERTNAME, GENDER, BATCHFLAG) VALUES ( ";
                        // BATCHFLAG is written as 'N' both here and in the UPDATE.
                        sSql = sSql + " '"+ SqlText(gs_GroupLoginCD) + "', '" + SqlText(Ment.secondCD) + "', '" + SqlText(Ment.mentcd) + "', '" + SqlText(Ment.mentnm) + "',";
                        sSql = sSql + " '" + SqlText(Ment.ment) + "', '" + SqlText(Ment.useyn) + "', '" + SqlText(Ment.mentinsertID) + "', '" + SqlText(Ment.mentinsertNm) + "', '" + SqlText(Ment.mentgender) + "', 'N') ";
                    }
                    else
                    {
                        //Update
                        sSql = " UPDATE TB_MENTLIST SET  ";
                        // The UPDATE sets only comment, text, use flag, gender and batch flag.
                        // MENT_NO and SECOND_GID keep their values, so edits to the number box or
                        // the combo do not change an existing row.
                        sSql = sSql + " MENT_COMMENT = '" + SqlText(Ment.mentnm) + "', MENT = '" + SqlText(Ment.ment) + "', ";
                        sSql = sSql + " USE_YN = '" + SqlText(Ment.useyn) + "',GENDER = '" + SqlText(Ment.mentgender) + "', BATCHFLAG = 'N'";
                        // 선택한 행의 멘트번호와 그룹으로 찾는다.
                        sSql = sSql + " WHERE MENT_NO = '" + SqlText(SelectMentNo) + "' AND SECOND_GID = '" + SqlText(SelectMentGroup) + "'";
                    }
                    

                    // On success the grid is reloaded and the form cleared, which also resets the
                    // key, so the next Save inserts.
                    if (Mod_dbmySQL.myRs_Execute(sSql) == 1)
                    {
                        Query();
                        DataClear();
                        MessageBox.Show("멘트가 저장 되었습니다.", gs_PROGRAM_LOG, MessageBoxButton.OK);
                    }
                    else
                    {
                        // A result other than 1 from myRs_Execute is treated as a failure and the
                        // form keeps its values.
                        MessageBox.Show("멘트가 저장되지 않았습니다. 확인 부탁드립니다.", gs_PROGRAM_LOG, MessageBoxButton.OK);
                    }
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log($"windowMent btnSave_Click Exception :{ex.Message}");
            }

        }
    
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The user must confirm before anything is deleted.
                if (MessageBox.Show("해당 멘트를 정말로 삭제 하시겠습니까? \r\n운영에 문제가 생길수도 있습니다. 확인 후 선택 해주세요.", gs_PROGRAM_LOG, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {

                    // The keys come from the grid's current row rather than from SelectMentNo;
                    // with no row selected, nothing happens after the confirmation.
                    arrMentList selected = DataGrid1.SelectedItem as arrMentList;

                    if (selected != null)
                    {            
                        if(Mod_dbmySQL.myRs_Execute(" DELETE FROM TB_MENTLIST WHERE SECOND_GID = '" + SqlText(selected.secondCD) + "' AND MENT_NO = '" + SqlText(selected.mentcd) + "'") == 1) 
                        {
                            Query();
                            DataClear();
                            MessageBox.Show("멘트가 삭제 되었습니다.", gs_PROGRAM_LOG, MessageBoxButton.OK);
                        }
                        else
                        {
                            MessageBox.Show("멘트가 삭제되지 않았습니다. 확인 부탁드립니다.", gs_PROGRAM_LOG, MessageBoxButton.OK);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log($"windowMent btnDelete_Click Exception :{ex.Message}");
            }
        }
        private void DataGrid1_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            try
            {
                //Datagrid 선택 이벤트
                arrMentList selected = DataGrid1.SelectedItem as arrMentList;

                // Every selection change refills the form, overwriting unsaved edits in it.
                if (selected != null)
                {
                    // Keeps the selected row's number and group as the key for a later UPDATE,
                    // and the number as the cancel state.
                    SelectMentNo = selected.mentcd;
                    SelectMentGroup = selected.secondCD;
                    MentDetail(selected);
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log($"windowMent DataGrid1_SelectedCellsChanged Exception :{ex.Message}");
            }

        }
    }
}
