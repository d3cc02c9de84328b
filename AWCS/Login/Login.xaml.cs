using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Input;

namespace AWCS
{
    /// <summary>
    /// Login.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class Login : Window
    {
        // DB 접속 여부
        private bool bConnect = false;

        public Login()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // 중복 실행 확인 (MOD_Define.mtx 생성시 bCreated 설정)
                if (!MOD_Define.bCreated)
                {
                    // Shutdown only requests the exit, so the return is needed to keep this second
                    // instance from reading config and connecting.
                    MessageBox.Show("프로그램이 이미 실행 중입니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK, MessageBoxImage.Information);
                    Application.Current.Shutdown();
                    return;
                }

                // Config must be read first, because the connect builds its connection string from
                // the DB fields ReadConfig sets.
                ReadConfig();
                MOD_Define.gs_LoginIP = LocalIP();

                // On failure the settings dialog opens, and it retries the connection itself when
                // it closes.
                bConnect = Mod_dbmySQL.myDB_Connect();
                if (!bConnect)
                {
                    MessageBox.Show("DB 접속에 실패 했습니다. 서버 설정을 확인해주세요.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK, MessageBoxImage.Information);
                    ServerSetting();
                }

                txtID.Focus();
            }
            catch (Exception ex)
            {
                // Exceptions here are only logged, and the user sees no message.
                Mod_etc.SQL_log("Login Window_Loaded Exception :" + ex.Message);
            }
        }

        // config.ini / Update_Config.ini 읽기
        private void ReadConfig()
        {
            try
            {
                // The files are looked up in the process working directory, which is not
                // necessarily the folder of the executable.
                String sPath = Path.Combine(Environment.CurrentDirectory, "config.ini");
                String sUpdatePath = Path.Combine(Environment.CurrentDirectory, "Update_Config.ini");

                IniReader ini = new IniReader(sPath);
                IniReader iniUpdate = new IniReader(sUpdatePath);

                // 정책 값과 서버 주소는 평문
                MOD_Define.gs_UploadURL = ini.ReadString("URL", "UPLOAD_URL", "");
                MOD_Define.gs_IMGDownURL = ini.ReadString("URL", "IMGDOWN_URL", "");
                MOD_Define.gs_STT_SERVER = ini.ReadString("URL", "STT_SERVER", "");
                MOD_Define.gs_SET_URL = ini.ReadString("URL", "SET_URL", "");
                // Policy values stay as raw text. A blank value yields "", which the login step
                // turns into 5 or 90 through ToInt.
                MOD_Define.gs_LOGIN_FAIL = ini.ReadString("POLICY", "LOGIN_FAIL", "5");
                MOD_Define.gs_NO_LOGIN_DAY = ini.ReadString("POLICY", "NO_LOGIN_DAY", "90");
                MOD_Define.gs_NO_PWD_DAY = ini.ReadString("POLICY", "NO_PWD_DAY", "90");

                // DB 정보는 암호화
                MOD_Define.gs_myDBIP = Mod_etc.AES256_De(ini.ReadString("MYSQLDB", "DBIP", ""));
                MOD_Define.gs_myDBID = Mod_etc.AES256_De(ini.ReadString("MYSQLDB", "DBID", ""));
                MOD_Define.gs_myDBPW = Mod_etc.AES256_De(ini.ReadString("MYSQLDB", "DBPW", ""));
                MOD_Define.gs_myDBName = Mod_etc.AES256_De(ini.ReadString("MYSQLDB", "DBNM", ""));
                // The fallback is passed in encrypted form so that it goes through the same
                // decryption as a stored port value.
                MOD_Define.gs_myDBPort = Mod_etc.AES256_De(ini.ReadString("MYSQLDB", "DBPORT", Mod_etc.AES256_En("56033")));

                MOD_Define.gs_UpdateIP = Mod_etc.AES256_De(iniUpdate.ReadString("SERVER", "SET_IP", ""));
            }
            catch (Exception ex)
            {
                // Assignments run in order, so an exception leaves the fields after the failing
                // one unset.
                Mod_etc.SQL_log("Login ReadConfig Exception :" + ex.Message);
            }
        }

        // 로컬 IPv4 주소
        private static string LocalIP()
        {
            try
            {
                // Only IPv4 entries are taken, and the first one in the host list wins even if the
                // machine has several.
                foreach (IPAddress ip in Dns.GetHostEntry(Dns.GetHostName()).AddressList)
                {
                    if (ip.AddressFamily == AddressFamily.InterNetwork)
                    {
                        return ip.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("Login LocalIP Exception :" + ex.Message);
            }
            // With no IPv4 address, or on any error, the loopback address is used.
            return "127.0.0.1";
        }

        // 서버 설정 후 재접속
        private void ServerSetting()
        {
            windowServerSetting setting = new windowServerSetting();
            setting.Owner = this;
            setting.ShowDialog();

            // The close and reconnect run whatever the dialog returns, so values saved by the
            // dialog take effect here.
            Mod_dbmySQL.myDB_Close();
            bConnect = Mod_dbmySQL.myDB_Connect();
            if (!bConnect)
            {
                MessageBox.Show("DB 접속에 실패 했습니다. 서버 설정을 확인해주세요.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        private static int ToInt(string value, int dflt)
        {
            int n;
            // Blank or non-numeric text gives dflt instead of throwing.
            return int.TryParse(value, out n) ? n : dflt;
        }

        // yyyyMMdd 날짜가 오늘 기준 day 일 이전인지
        private static bool IsOver(string date, int day)
        {
            DateTime dt;
            // An unparseable or empty date gives false, so a blank LOGIN_DATE never counts as
            // expired.
            if (!DateTime.TryParseExact(date, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt)) return false;
            // With day 90, a date 91 days before today is over and one exactly 90 days before is
            // not.
            return dt.AddDays(day) < DateTime.Today;
        }

        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The ID is trimmed and the password is not, so leading or trailing spaces in a
                // password count.
                string sID = txtID.Text.Trim();
                string sPW = txtPW.Password;

                if (sID == "")
                {
                    MessageBox.Show("아이디를 입력해주세요.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK, MessageBoxImage.Information);
                    txtID.Focus();
                    return;
                }
                if (sPW == "")
                {
                    MessageBox.Show("비밀번호를 입력해주세요.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK, MessageBoxImage.Information);
                    txtPW.Focus();
                    return;
                }

                // A failed connect at load is retried on each login attempt.
                if (!bConnect)
                {
                    bConnect = Mod_dbmySQL.myDB_Connect();
                    if (!bConnect)
                    {
                        MessageBox.Show("DB 접속에 실패 했습니다. 서버 설정을 확인해주세요.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK, MessageBoxImage.Information);
                        return;
                    }
                }

                // The inner JOIN hides a manager whose SECONDGID has no row in TB_CUST_GROUP, and
                // that ID is then reported as unregistered.
                string sSql = " SELECT A.*, B.PRIMARY_NAME, B.SECOND_NAME FROM TB_MANAGER_INFO A JOIN TB_CUST_GROUP B ON (A.SECONDGID = B.SECOND_GID) WHERE A.MAN_ID = ? ";
                // Slot 6 is read again through myRs[6] below, so both numbers must match.
                int iRet = Mod_dbmySQL.myRs_Open(6, sSql, sID);
                if (iRet == -99)
                {
                    MessageBox.Show("사용자 정보를 조회하지 못했습니다. 서버 설정을 확인해주세요.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }
                // Any result other than -99 or 1 is shown as an unregistered ID.
                if (iRet != 1)
                {
                    MessageBox.Show("등록되지 않은 아이디입니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }

                ADODB.Recordset rs = Mod_dbmySQL.myRs[6];
                string sManID = Convert.ToString(rs.Fields["MAN_ID"].Value);
                string sUseYN = Convert.ToString(rs.Fields["USE_YN"].Value);
                string sManPW = Convert.ToString(rs.Fields["MAN_PW"].Value);
                string sLoginDate = Convert.ToString(rs.Fields["LOGIN_DATE"].Value);
                string sPwdChgDate = Convert.ToString(rs.Fields["PWD_CHG_DATE"].Value);
                // A null or blank PWD_FAIL_CNT counts as 0.
                int iFailCnt = ToInt(Convert.ToString(rs.Fields["PWD_FAIL_CNT"].Value), 0);
                int iLoginFail = ToInt(MOD_Define.gs_LOGIN_FAIL, 5);

                // These checks run before the password is compared, so a stopped, locked or
                // dormant ID never adds to its failure count.
                if (sUseYN != "Y")
                {
                    MessageBox.Show("사용이 중지된 아이디입니다. 관리자에게 문의해주세요.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }
                if (iFailCnt >= iLoginFail)
                {
                    MessageBox.Show("비밀번호 " + iLoginFail + "회 오류로 로그인이 잠겼습니다.\r\n관리자에게 로그인 초기화를 요청해주세요.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }
                if (IsOver(sLoginDate, ToInt(MOD_Define.gs_NO_LOGIN_DAY, 90)))
                {
                    MessageBox.Show(MOD_Define.gs_NO_LOGIN_DAY + "일 이상 로그인하지 않아 사용이 제한된 아이디입니다.\r\n관리자에게 로그인 초기화를 요청해주세요.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }

                // 비밀번호 오류 : 실패 횟수 증가
                if (!Mod_etc.PasswordCheck(sPW, sManPW))
                {
                    // The database increments its own stored count. The local copy is raised only
                    // to pick the message. With limit 5, a stored 3 shows "4/5" and a stored 4
                    // shows the lock message.
                    Mod_dbmySQL.myRs_Execute(" UPDATE TB_MANAGER_INFO SET PWD_FAIL_CNT = PWD_FAIL_CNT + 1 WHERE MAN_ID = ? ", sManID);
                    iFailCnt++;
                    if (iFailCnt >= iLoginFail)
                    {
                        MessageBox.Show("비밀번호 " + iLoginFail + "회 오류로 로그인이 잠겼습니다.\r\n관리자에게 로그인 초기화를 요청해주세요.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    else
                    {
                        MessageBox.Show("비밀번호가 맞지 않습니다. (" + iFailCnt + "/" + iLoginFail + "회)", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    txtPW.Password = "";
                    txtPW.Focus();
                    return;
                }

                // 로그인 성공
                MOD_Define.gs_ID = sManID;
                // gs_Pw keeps the password as typed, not the stored MAN_PW value.
                MOD_Define.gs_Pw = sPW;
                MOD_Define.gs_Name = Convert.ToString(rs.Fields["MAN_NAME"].Value);
                MOD_Define.gs_GroupLoginCD = Convert.ToString(rs.Fields["PRIMARYGID"].Value);
                MOD_Define.gs_GroupLoginNM = Convert.ToString(rs.Fields["PRIMARY_NAME"].Value);
                MOD_Define.gs_GroupLoginCD2 = Convert.ToString(rs.Fields["SECONDGID"].Value);
                MOD_Define.gs_GroupLoginNM2 = Convert.ToString(rs.Fields["SECOND_NAME"].Value);
                MOD_Define.gs_SearchFlag = Convert.ToString(rs.Fields["W_AUTH"].Value);

                // The count reset and login date are written before the password change step, so
                // they remain even if that dialog is cancelled.
                Mod_dbmySQL.myRs_Execute(" UPDATE TB_MANAGER_INFO SET PWD_FAIL_CNT = '0', LOGIN_DATE = ? WHERE MAN_ID = ? ", DateTime.Today.ToString("yyyyMMdd"), sManID);

                // 최초 로그인(비밀번호 초기화 포함) 또는 비밀번호 변경 기간 경과
                if (sPwdChgDate == "" || IsOver(sPwdChgDate, ToInt(MOD_Define.gs_NO_PWD_DAY, 90)))
                {
                    // The explicit empty check is needed because IsOver returns false for an empty
                    // date.
                    MessageBox.Show("최초 로그인이거나 비밀번호 변경 후 " + MOD_Define.gs_NO_PWD_DAY + "일이 지났습니다.\r\n비밀번호를 변경해주세요.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK, MessageBoxImage.Information);
                    windowPassword password = new windowPassword();
                    password.Owner = this;
                    // Anything but true, including closing the dialog, stops here. No login record
                    // is written and this window stays open.
                    if (password.ShowDialog() != true) return;
                }

                // 로그인 기록 ('0' 로그인, '1' 로그아웃 : windowMain)
                Mod_dbmySQL.myRs_Execute(" INSERT INTO TB_LOGINOUT_LIST VALUES (?, ?, '0', ?, ?, ?) ",
                    MOD_Define.gs_GroupLoginCD, DateTime.Now.ToString("yyyyMMddHHmmss"), MOD_Define.gs_ID, MOD_Define.gs_Name, MOD_Define.gs_LoginIP);

                // The main window is reached only after the login row is inserted, whose '0' marks
                // a login.
                windowMain main = new windowMain();
                main.Show();
                this.Close();
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("Login btnLogin_Click Exception :" + ex.Message);
            }
        }

        private void btnSetting_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ServerSetting();
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("Login btnSetting_Click Exception :" + ex.Message);
            }
        }

        private void txtID_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                txtPW.Focus();
            }
        }

        private void txtPW_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Both arguments may be null here, because the handler uses neither.
                btnLogin_Click(this, null);
            }
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, so the check is required.
            if (e.LeftButton == MouseButtonState.Pressed) DragMove();
        }

        private void btnMinimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
