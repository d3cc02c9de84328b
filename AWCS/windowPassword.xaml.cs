/*
 * Lets the signed-in manager change their password in a borderless dialog. Return in each password
 * box moves focus to the next box, and Return in the last one runs the same handler as the update
 * button. That handler checks the input against the current password in MOD_Define.gs_Pw and a
 * series of strength rules. The first failing check shows a message and returns, leaving the
 * dialog open. Only when every check passes does it write Mod_etc.PasswordHash of the new password
 * to TB_MANAGER_INFO for MOD_Define.gs_ID.
 */
using System;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Input;

namespace AWCS
{
    /// <summary>
    /// windowPassword.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class windowPassword : Window
    {
        public windowPassword()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Focus starts on the old-password box, so typing and pressing Return walks through
            // all three boxes in order.
            txtBeforePW.Focus();
        }
       

        private void Window_Closed(object sender, EventArgs e)
        {

        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // WPF's DragMove throws unless the left button is held, so the press is checked first;
            // this lets the border act as the title bar of the borderless window.
            if (e.LeftButton == MouseButtonState.Pressed) DragMove();
        }

        private void btnMinimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Closing through this button is logged, and DialogResult is never set to true on this
            // path.
            Mod_etc.SQL_log("windowPassword -> btnClose_Click");
            this.Close();
        }

        /// <summary>
        /// Checks run in a fixed order inside one if/else chain: empty fields, old password, reuse
        /// of the current password, confirmation match, length, then letter, digit and symbol
        /// content. A run of three identical characters is checked last, and only then does the
        /// database update run. Any exception, including one from the update, is shown and logged.
        /// </summary>
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // 기존 비밀번호 OR 신규 비밀번호가 입력이 되지 않았을때
                if (txtBeforePW.Password == "")
                {
                    MessageBox.Show("기존비밀번호를 입력해주세요.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    txtBeforePW.Focus();
                    return;
                }
                else if ((txtNewPW1.Password == "") || (txtNewPW2.Password == ""))
                {
                    MessageBox.Show("변경할 패스워드를 입력해주세요.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    // Focus goes to the first empty new-password box; if both are empty, that is
                    // the first one.
                    if (txtNewPW1.Password == "")
                    {
                        txtNewPW1.Focus();
                    }
                    else if (txtNewPW2.Password == "")
                    {
                        txtNewPW2.Focus();
                    }
                    return;
                }

                // 기존비밀번호 일치여부, 변경할 비밀 번호 vs 현재구성된 비밀번호
                else if (txtBeforePW.Password != MOD_Define.gs_Pw) // 기존 비밀번호가 일치하지 않습니다. 확인 필요
                {
                    // The typed old password is compared as plain text with MOD_Define.gs_Pw.
                    MessageBox.Show("기존비밀번호가 맞지 않습니다. 다시한번 확인해주세요.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    return;
                }
                else if (txtNewPW1.Password == MOD_Define.gs_Pw) //변경할 비밀 번호 == 현재비밀 번호 변경전
                {
                    // The new password may not equal the current one in MOD_Define.gs_Pw.
                    MessageBox.Show("변경된 비밀번호와 현재 비밀번호가 동일합니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    return;
                }

                // 신규 비밀번호 일치여부
                else if (Mod_etc.SHA256(txtNewPW1.Password) != Mod_etc.SHA256(txtNewPW2.Password))
                {
                    // Both new entries pass through Mod_etc.SHA256, and the two results are
                    // compared to decide whether they match.
                    MessageBox.Show("새로운 비밀번호가 맞지 않습니다. \r'새로운 비밀번호'와 '새 비밀번호 확인'을 동일하게 입력해주세요", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    return;
                }
                else if (txtNewPW1.Password.Length < 8 || txtNewPW1.Password.Length > 20)
                {
                    // Both bounds are inclusive: 7 characters is rejected, while 8 and 20 are
                    // accepted.
                    MessageBox.Show("비밀번호 8자 이상 20자 이하로 입력해주세요.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    return;
                }
                else if (Mod_etc.filterWord(txtNewPW1.Password.ToUpper(), "ABCDEDEFGHIJKLMNOPQRSTUVWXYZ") != "GOOD")
                {
                    // The password is upper-cased first, so lowercase letters are tested against
                    // the uppercase set. The flow goes on only when filterWord returns "GOOD".
                    MessageBox.Show("패스워드 중에 영어를 입력해주세요.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    return;
                }
                else if (Mod_etc.filterWord(txtNewPW1.Password, "1234567890") != "GOOD")
                {
                    // As with letters, the flow goes on only when filterWord returns "GOOD" for
                    // this digit set.
                    MessageBox.Show("패스워드 중에 숫자를 입력해주세요.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    return;
                }
                else if (Mod_etc.filterWord(txtNewPW1.Password, "~!,*&^%$#@~;()") != "GOOD")
                {
                    // The same "GOOD" test, using this fixed set of symbol characters.
                    MessageBox.Show("패스워드 중에 특수문자를 입력해주세요.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    return;
                }
                else
                {
                    String strDub1 = "";
                    String strDub2 = "";
                    String strDub3 = "";

                    // The bound Length - 2 keeps i + 2 inside the string. The length check above
                    // guarantees at least 8 characters, so this loop runs at least 6 times. For
                    // example, "ab111cd!" stops at i = 2, where positions 2, 3 and 4 all hold '1'.
                    for (int i = 0; i < txtNewPW1.Password.Length - 2; i++)
                    {
                        strDub1 = txtNewPW1.Password[i].ToString();
                        strDub2 = txtNewPW1.Password[i + 1].ToString();
                        strDub3 = txtNewPW1.Password[i + 2].ToString();

                        if (strDub1 == strDub2 && strDub2 == strDub3)
                        {
                            MessageBox.Show("동일문자를 3번 이상 사용할 수 없습니다.");
                            return;
                        }
                    }
                }
                //DB(원격/내부)에 접근해서 정보 저장 
                String sManId = (MOD_Define.gs_ID ?? "").Replace("\\", "\\\\").Replace("'", "''");
                // The id has backslashes and single quotes doubled so it cannot end the quoted SQL
                // literal early. Only the salted hash of the new password is stored, and PWD_CHG_DATE
                // gets today's date as yyyyMMdd.
                String sSql = "  UPDATE TB_MANAGER_INFO SET MAN_PW = '" + Mod_etc.PasswordHash(txtNewPW1.Password) + "'," +
                              " PWD_CHG_DATE = '" + DateTime.Today.ToString("yyyyMMdd") + "'" +
                              " WHERE MAN_ID = '" + sManId + "' ";

                // Only a return value of exactly 1 counts as success. Any other value shows the
                // failure message and leaves the dialog open for another try.
                if (Mod_dbmySQL.myRs_Execute(sSql) == 1)
                {
                    MessageBox.Show("비밀번호가 변경되었습니다. 다음 로그인부터 적용이 됩니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    // In WPF, setting DialogResult closes a window opened with ShowDialog and
                    // gives true to the caller.
                    this.DialogResult = true;
                }
                else
                {
                    MessageBox.Show("비밀번호가 변경되지 않았습니다. 다시한번 확인해주시기바랍니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                }
            }
            catch (Exception ex)
            {
                // The dialog stays open for another try.
                MessageBox.Show("비밀번호 변경 중 오류가 발생했습니다: " + ex.Message, MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                Mod_etc.SQL_log("windowPassword btnUpdate_Click Exception " + ex.Message);
            }
        }

        /// <summary>
        /// The Return key moves from the old password to the first new-password box.
        /// </summary>
        private void txtBeforePW_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    txtNewPW1.Focus();
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("windowPassword txtBeforePW_KeyDown Exception " + ex.Message);
            }
        }

        private void txtNewPW1_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    // Return moves from the first new-password box to the confirmation box.
                    txtNewPW2.Focus();
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("windowPassword txtNewPW1_KeyDown Exception " + ex.Message);
            }
        }

        private void txtNewPW2_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    // The event arguments are null here, which works because btnUpdate_Click never
                    // reads sender or e.
                    btnUpdate_Click(this, null);
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("windowPassword txtNewPW2_KeyDown Exception " + ex.Message);
            }
        }

    }
}
