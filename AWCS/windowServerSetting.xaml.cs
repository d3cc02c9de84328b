/*
 * Edits the database connection settings and the update server address. Loading copies the current
 * MOD_Define values into the fields. Saving writes each field, encrypted with Mod_etc.AES256_En,
 * to config.ini and Update_Config.ini. It then puts the plain entered values back into MOD_Define
 * and closes the window. An exception keeps the window open and logs the message.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;

namespace AWCS
{
    /// <summary>
    /// windowServerSetting.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class windowServerSetting : Window
    {
        public windowServerSetting()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The DB password goes into a PasswordBox through its Password property, not Text.
            txtDBID.Text = MOD_Define.gs_myDBID;
            txtDBIP.Text = MOD_Define.gs_myDBIP;
            txtDBPW.Password = MOD_Define.gs_myDBPW;
            txtDBNM.Text = MOD_Define.gs_myDBName;
            txtDBPort.Text = MOD_Define.gs_myDBPort;
            txturl.Text = MOD_Define.gs_UpdateIP;
        }

        private void Window_Closed(object sender, EventArgs e)
        {

        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed) DragMove();
        }

        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Both files are found under Environment.CurrentDirectory, the process working
                // directory, which is not always the executable's folder.
                String sPath = Path.Combine(Environment.CurrentDirectory, "config.ini");
                String sUpdatePath = Path.Combine(Environment.CurrentDirectory, "Update_Config.ini");

                IniReader ini = new IniReader(sPath);
                IniReader iniUpdate = new IniReader(sUpdatePath);

                // The stored values are decrypted into MOD_Define before the new ones are written.
                // On success they are overwritten further down by the field values.
                MOD_Define.gs_myDBID = Mod_etc.AES256_De(ini.ReadString("MYSQLDB", "DBID", ""));
                MOD_Define.gs_myDBPW = Mod_etc.AES256_De(ini.ReadString("MYSQLDB", "DBPW", ""));
                MOD_Define.gs_myDBName = Mod_etc.AES256_De(ini.ReadString("MYSQLDB", "DBNM", ""));
                MOD_Define.gs_myDBIP = Mod_etc.AES256_De(ini.ReadString("MYSQLDB", "DBIP", ""));
                // The default port is passed through AES256_En, so the same AES256_De call handles
                // a missing DBPORT key like any stored value.
                MOD_Define.gs_myDBPort = Mod_etc.AES256_De(ini.ReadString("MYSQLDB", "DBPORT", Mod_etc.AES256_En("56033")));

                ini.Write("MYSQLDB", "DBIP", Mod_etc.AES256_En(txtDBIP.Text));
                ini.Write("MYSQLDB", "DBID", Mod_etc.AES256_En(txtDBID.Text));
                ini.Write("MYSQLDB", "DBPW", Mod_etc.AES256_En(txtDBPW.Password));
                ini.Write("MYSQLDB", "DBNM", Mod_etc.AES256_En(txtDBNM.Text));
                ini.Write("MYSQLDB", "DBPORT", Mod_etc.AES256_En(txtDBPort.Text));

                iniUpdate.Write("SERVER", "SET_IP", Mod_etc.AES256_En(txturl.Text));
                // The application file name and program name are fixed values, not taken from the
                // form.
                iniUpdate.Write("SERVER", "SET_AP", Mod_etc.AES256_En("AWCS.exe"));
                iniUpdate.Write("SERVER", "SET_NM", Mod_etc.AES256_En("AWCS"));

                MessageBox.Show("저장이 완료 되었습니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                // MOD_Define gets the plain entered values, so later readers of these settings see
                // what was just saved.
                MOD_Define.gs_myDBID = txtDBID.Text;
                MOD_Define.gs_myDBIP = txtDBIP.Text;
                MOD_Define.gs_myDBPW = txtDBPW.Password;
                MOD_Define.gs_myDBName = txtDBNM.Text;
                MOD_Define.gs_myDBPort = txtDBPort.Text;
                MOD_Define.gs_UpdateIP = txturl.Text;

                this.Close();
            }
            catch (Exception ex)
            {
                // If the failure happens after the reads above, MOD_Define may already hold the
                // values decrypted from the file.
                MessageBox.Show("설정 저장 중 오류가 발생했습니다: " + ex.Message, MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                Mod_etc.SQL_log("windowServerSetting btnUpdate_Click Exception :" + ex.Message);
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnMinimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }
    }
}
