using System;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using AWCS.Service;
using System.Reflection;
using System.IO;
using System.Threading;

namespace AWCS
{
    public partial class ctrlCustInfo : UserControl
    {
        /// <summary>
        /// While true, the campaign and department SelectionChanged handlers return at once.
        /// SetInit sets it around its programmatic selections.
        /// </summary>
        private bool IsProgramChange = false;
        public object _callback { get; set; }
        public string _telno { get; set; }

        /// <summary>
        /// This is sent as FILE_UPDATE on save. It is "100" in editing mode and "101" otherwise.
        /// </summary>
        string fileupdate = "101";
        DataTable DataTable01 = null;
        DataTable file = null;

        /// <summary>
        /// This becomes 1 once BindTelHeight has loaded a number's rows. While it is 1, saving uses
        /// the update procedure and Bind does nothing.
        /// </summary>
        int wrClicked = 0;
        int wrClicked1 = 0;

        /// <summary>
        /// The load sequence runs only while this is 1. Clear and Cancel set it to 0, so a later
        /// Loaded event does not run the sequence again.
        /// </summary>
        int Gubn = 1;
        Point currentPoint;
        int filecnt = 0;
        int filecnt1 = 0;

        string upload = "FILE";

        DataTable DataTable02 = null;

        public ctrlCustInfo()
        {
            InitializeComponent();
        }

        #region [ Event Method ]

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire more than once in WPF, for example when the control is re-attached.
            // The Gubn check limits the initial binding.
            if (Gubn == 1) {
                SetInit();

                Bind_Mentcava();
                Bind();
                UpDateWork();

                BindTel();
                SearchTelHeight();
                filedelete();
            }

        }

        private void cboCampKind_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (IsProgramChange) return; // 프로그램에 의해 변경될 때는 무시합니다

            if (cboCampKind.SelectedValue != null)
            {
                // These tooltips are set only for the "00000137" kind. They are not reset after
                // switching to another kind.
                if (Convert.ChildObject(cboCampKind.SelectedValue) == "00000137")
                {
                    txtCustNM.ToolTip = "범용하고자 하는 용도를 입력해 주세요.";
                    txtMemo.ToolTip = "정식명칭 또는 메모내용을 입력해주세요([캠페인명]-[발신부서]-[주요내용]-[기타정보])";
                }
            }
        }

        private void cboDeptKind_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (IsProgramChange) return; // 프로그램에 의해 변경될 때는 무시합니다

            if (cboDeptKind.SelectedValue != null)
            {
                if (Convert.ChildObject(cboDeptKind.SelectedValue) == "00000137")
                {
                    txtEtc.ToolTip = "범용하고자 하는 용도를 입력해 주세요.";
                }
            }
        }


        private void btnOverlapping_Click(object sender, RoutedEventArgs e)
        {
            // Raw text length is checked, so hyphens count. "02-123-456" has 10 characters and
            // passes.
            if (txtTelno.Text.Length < 10)
            {
                ctrlMsg msg = new ctrlMsg();
                msg.Owner = Window.GetWindow(this);
                msg.messageContent = "번호는 최소 10자리 이상 입력하여 주십시오.";
                msg.Show();
                return;
            }

            string strQuery = GetQuery("Overlapping");
            ServiceHelper tspd = CommonServices.GetDataTable(strQuery);


            // More than one row is treated as already registered. No rows opens an empty memo
            // popup. Exactly one row opens the memo popup if it has no memo, otherwise the detail
            // window.
            if(tspd.DataTable.Rows.Count > 1)
                {
                    ctrlMsg msg = new ctrlMsg();
                    msg.Owner = Window.GetWindow(this);
                    msg.messageContent = "이미 등록된 전화번호입니다.";
                    msg.Show();
                return;
                }
            else if(tspd.DataTable.Rows.Count == 0)
            {
                ctrlCustMemoPop uc = new ctrlCustMemoPop(this);
                uc.Owner = Window.GetWindow(this);
                uc.Init(CommonServices.UserInfo.UserID, "", "CALLBACK", CommonServices.UserInfo.UserIP, "");
                uc.SearchCusToMemoExist();
                uc.Show();
            }
            else
            {
                string CUST_CD = tspd.DataTable.Rows[0]["CUST_CD"].ToString();
                string CUST_MEMO = tspd.DataTable.Rows[0]["CUST_MEMO"].ToString();

                if (string.IsNullOrEmpty(CUST_MEMO))
                {
                    ctrlCustMemoPop uc = new ctrlCustMemoPop(this);
                    uc.Owner = Window.GetWindow(this);
                    uc.Init(CommonServices.UserInfo.UserID, "", "CALLBACK", CommonServices.UserInfo.UserIP, CUST_CD);
                    uc.SearchCusToMemoExist();
                    uc.Show();
                }
                else
                {
                    CommonWindow form = new CommonWindow(tspd, "M007");
                    form.Owner = Window.GetWindow(this);
                    form.CustCD = CUST_CD;
                    form.callback = "detail";
                    form.ShowDialog();
                    return;
                }
            }
        }

        #region [ - Private Method( override ) - ]


        private void rdoSTime2_Checked(object sender, RoutedEventArgs e)
        {
            cboSTime.IsEnabled = false;
        }
        private void rdoSTime1_Checked(object sender, RoutedEventArgs e)
        {
            cboSTime.IsEnabled = true;
        }




        private void rdoGapTime2_Checked(object sender, RoutedEventArgs e)
        {
            cboGapTimeH.IsEnabled = false;
            cboGapTimeM.IsEnabled = false;
            cboGapTimeS.IsEnabled = false;
        }

        private void rdoGapTime1_Checked(object sender, RoutedEventArgs e)
        {
            cboGapTimeH.IsEnabled = true;
        }

        private void rdoGapTime3_Checked(object sender, RoutedEventArgs e)
        {
            cboGapTimeH.IsEnabled = true;
        }


        private void rdoETime2_Checked(object sender, RoutedEventArgs e)
        {
            cboETime.IsEnabled = false;
        }

        private void rdoETime1_Checked(object sender, RoutedEventArgs e)
        {
            cboETime.IsEnabled = true;
        }

        private void rdoMent2_Checked(object sender, RoutedEventArgs e)
        {
            cboMent.IsEnabled = false;
        }

        private void rdoMent1_Checked(object sender, RoutedEventArgs e)
        {
            cboMent.IsEnabled = true;
        }

        private void rdoTrycnt1_Checked(object sender, RoutedEventArgs e)
        {
            txtTrycnts.IsEnabled = true;
        }

        private void rdoTrycnt2_Checked(object sender, RoutedEventArgs e)
        {
            txtTrycnts.IsEnabled = false;
        }
        private void rdoConcnt1_Checked(object sender, RoutedEventArgs e)
        {
            txtConcnts.IsEnabled = true;
        }

        private void rdoConcnt2_Checked(object sender, RoutedEventArgs e)
        {
            txtConcnts.IsEnabled = false;
        }

        private void rdoOBDays1_Checked(object sender, RoutedEventArgs e)
        {
            txtOBdays.IsEnabled = true;
        }

        private void rdoOBDays2_Checked(object sender, RoutedEventArgs e)
        {
            txtOBdays.IsEnabled = false;
        }

        private void MenuItemImgadd1_Click(object sender, RoutedEventArgs e)
        {
            // filecnt is reset so that only the first file from the dialog is copied and shown.
            // Every later item calls RepleaseFile, which empties imgdir.
            filecnt = 0;
            BindTelHeight();

            WindowREfile wrfile = new WindowREfile();

            string[] ImagArray = wrfile.Imgarr;
            int len = ImagArray.Length;

            String ifileFullName = ""; //파일전체 path

            if (wrfile.ShowDialog() == true)
            {

                // MAX(IMGIDX) for this number's image group is kept in file. The image-delete
                // confirmation later reads its first row.
                file = CommonServices.GetDataTable("Select MAX(IMGIDX) as IMGIDX from TB_CBTL_IMG where CUST_GRP_CD = (Select GRP_CD from TB_CBTL where CB_TL = "+ Convert.StringObject(SafeTelno(txtTelno.Text)) + ")").DataTable; //파일카운터 체크 로직

                foreach (var item in ImagArray)
                {
                    if (filecnt == 0) // 배열을 통한 선택파일 dialog의 파일 수만큼 for문실행
                    {
                        string sourceFile = item;
                        ifileFullName = System.IO.Path.GetFileName(sourceFile);
                        File.Copy(sourceFile, System.IO.Directory.GetCurrentDirectory() + @"\\imgdir\\" + ifileFullName, true); //파일을 지정한 경로에 복사

                        // The previous image is dropped before the copy overwrites a file of the
                        // same name.
                        imgPic.Source = null;
                        GC.Collect();

                        if (File.Exists(System.IO.Directory.GetCurrentDirectory() + @"\\imgdir\\" + ifileFullName)) //파일을 한번더 체크함 
                        {

                            imgPic.RenderTransform = new ScaleTransform();

                            filecnt++;
                            txtTelno.IsEnabled = false;
                            var bitmap = new BitmapImage();
                            using (var stream = new FileStream(
                                System.IO.Directory.GetCurrentDirectory() + @"\\imgdir\\" + ifileFullName,
                                FileMode.Open,
                                FileAccess.Read,
                                FileShare.ReadWrite))
                            {
                                bitmap.BeginInit();
                                bitmap.StreamSource = stream;
                                // OnLoad decodes the whole image before the using block closes the
                                // stream. The file is then not held open, so it can later be
                                // overwritten or deleted by RepleaseFile.
                                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                                bitmap.EndInit();
                            }

                            // A frozen bitmap is immutable and can be used from any thread.
                            bitmap.Freeze();

                            imgPic.Source = bitmap;
                            // The empty Render-priority invoke makes pending layout and render
                            // work run before the method continues.
                            imgPic.Dispatcher.Invoke(new Action(() => { }), System.Windows.Threading.DispatcherPriority.Render); //Render

                            file = CommonServices.GetDataTable("Select MAX(IMGIDX) as IMGIDX from TB_CBTL_IMG where CUST_GRP_CD = (Select GRP_CD from TB_CBTL where CB_TL = " + Convert.StringObject(SafeTelno(txtTelno.Text)) + ")").DataTable;

                            //전화번호에 관해서 이미지정보 binding
                        }
                    }
                    else
                    {
                        RepleaseFile();
                    }
                }

            }

        }

        private static string SafeTelno(string telno)
        {
            // Keeps only digits and hyphens, e.g. "02-12a3" becomes "02-123". Null becomes an
            // empty string.
            return Regex.Replace(telno ?? string.Empty, @"[^0-9\-]", "");
        }

        #region [- Private Service -]

        private void RepleaseFile()
        {

            string path = System.IO.Directory.GetCurrentDirectory() + @"\\imgdir\\";

            try
            {

                foreach (FileInfo File in new DirectoryInfo(path).GetFiles())
                {
                    if ((File.FullName.Length > 0) == true)
                    {
                        File.Delete();
                    }

                }

                // The directory itself is removed after its files, then recreated below. Only
                // IOException is logged; other exceptions propagate.
                Directory.Delete(path);
            }
            catch (IOException ex)
            {
                Log.Instance.Info(ex.Message);
            }

            // The pause gives the deletion time to finish before the existence check and
            // recreation.
            Thread.Sleep(100);

            if (Directory.Exists(path) == false)
            {
                Directory.CreateDirectory(path);
            }
        }
        #endregion

        private void DataGrid1_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            if (DataGrid1.CurrentColumn == null)
            {
                return;
            }

            string file = String.Empty;

            

            // The value is read as SelectedItem.Row.ItemArray through reflection, and the array is
            // passed to Convert.ChildObject. An empty result shows nothing.
            if (Convert.ChildObject(sender.GetType().GetProperty("SelectedItem").GetValue(sender, null)) != null)
            {
                file = Convert.ChildObject(
                    sender.GetType().GetProperty("SelectedItem").GetValue(sender, null).GetType().GetProperty("Row").
                        GetValue(sender.GetType().GetProperty("SelectedItem").GetValue(sender, null), null).GetType().
                        GetProperty("ItemArray").GetValue(
                            sender.GetType().GetProperty("SelectedItem").GetValue(sender, null).GetType().GetProperty(
                                "Row").GetValue(
                                sender.GetType().GetProperty("SelectedItem").GetValue(sender, null), null), null));
            }

            // upload is set to "FILE" only when a grid row yields a value to load.
            if (file == "") return;

            upload = "FILE";
            InitImg(file);
        }

        #endregion

        #endregion

        #region [ - Private Method - ]

        private void SetInit()
        {
            fileload();
            wrClicked = 0;

            // Radio IsChecked assignments below fire their Checked handlers, which change combo
            // enablement. The explicit IsEnabled lines that follow set the final state.
            IsProgramChange = true ;
            // Media radio button & combobox
            (cboCampKind.Parent as GroupBox).Header = "캠페인 종류";
            cboCampKind.SelectedValue = "00000069";
            cboDeptKind.SelectedValue = "00000036";
                rdoSTime2.IsChecked = true;
            cboSTime.SelectedValue = "101";
            cboSTime.SelectedValue = "424";

            rdoETime1.IsChecked = true;
            cboETime.SelectedValue = "101";
            cboETime.SelectedValue = "523";

            rdoGapTime2.IsChecked = true;
            cboGapTimeH.SelectedValue = "101";
            cboGapTimeM.SelectedValue = "101";
            cboGapTimeS.SelectedValue = "101";

            rdoTrycnt1.IsChecked = true;
            rdoConcnt1.IsChecked = true;
            rdoOBDays2.IsChecked = true;
            rdoMent1.IsChecked = true;
            cboMent.SelectedValue = "101";
            imgPic.Source = null;

            // These defaults (1 try, 2 connections, 30 days) match the fallbacks in SetData and
            // btnSave_Click.
            txtTrycnts.Text = "1";
            txtConcnts.Text = "2";
            txtOBdays.Text = "30";

            cboSTime.IsEnabled = false;
            cboETime.IsEnabled = false;

            cboGapTimeH.IsEnabled = false;
            cboGapTimeM.IsEnabled = false;
            cboGapTimeS.IsEnabled = false;

            cboMent.IsEnabled = false;

            txtConcnts.IsEnabled = false;
            txtOBdays.IsEnabled = false;
            // Delete and reorder start disabled on every reset.
            btnDelete.IsEnabled = false;
            btnUP.IsEnabled = false;
            IsProgramChange = false;
        }

        /// <summary>
        /// Only the first row is used. Nothing changes when disconnected or when there are no rows.
        /// </summary>
        private void SetData(DataTable dt)
        {
            if (Api.IsConnected == false)
                return;
            if (dt.Rows.Count == 0) return;

            cboCampKind.SelectedValue= Convert.ChildObject(dt.Rows[0]["SPEC_SET_01"]);
            cboDeptKind.SelectedValue = Convert.ChildObject(dt.Rows[0]["SPEC_SET_02"]);

            string STime = Convert.ChildObject(dt.Rows[0]["SPEC_SET_03"]);

            // Four-character times gain a colon to match the combo values, e.g. "0930" becomes
            // "09:30". Other lengths are used as they are.
            if (STime.Length == 4)
                STime = STime.Insert(2, ":");
            
            cboSTime.SelectedValue = STime;

            string ETime = Convert.ChildObject(dt.Rows[0]["SPEC_SET_04"]);

            if (ETime.Length == 4)
                ETime = ETime.Insert(2, ":");

            cboETime.SelectedValue = ETime;

            rdoSTime1.IsChecked = Convert.ChildObject(dt.Rows[0]["START_CALL_YN"]) == "Y";
            rdoSTime2.IsChecked = Convert.ChildObject(dt.Rows[0]["START_CALL_YN"]) == "N";
            rdoETime1.IsChecked = Convert.ChildObject(dt.Rows[0]["END_CALL_YN"]) == "Y";
            rdoETime2.IsChecked = Convert.ChildObject(dt.Rows[0]["END_CALL_YN"]) == "N";


            // Gap option 1 or 3 needs GAP_CALL_YN "Y" together with flag "1" or "2". Any other
            // combination leaves both unchecked.
            rdoGapTime1.IsChecked = Convert.ChildObject(dt.Rows[0]["GAP_CALL_YN"]) == "Y" && Convert.ChildObject(dt.Rows[0]["GAP_CALL_TIME_FLAG"]) == "1";
            rdoGapTime2.IsChecked = Convert.ChildObject(dt.Rows[0]["GAP_CALL_YN"]) == "N";
            rdoGapTime3.IsChecked = Convert.ChildObject(dt.Rows[0]["GAP_CALL_YN"]) == "Y" && Convert.ChildObject(dt.Rows[0]["GAP_CALL_TIME_FLAG"]) == "2";

            cboGapTimeH.SelectedValue = Convert.ChildObject(dt.Rows[0]["SPEC_SET_05"]);
            cboGapTimeM.SelectedValue = Convert.ChildObject(dt.Rows[0]["SPEC_SET_06"]);
            cboGapTimeS.SelectedValue= Convert.ChildObject(dt.Rows[0]["SPEC_SET_07"]);

            rdoOBDays2.IsChecked = Convert.ChildObject(dt.Rows[0]["OB_DAY_YN"]) == "N";
            rdoOBDays1.IsChecked = Convert.ChildObject(dt.Rows[0]["OB_DAY_YN"]) == "Y";


            // When a limit is switched off, its box shows the default rather than the stored
            // value: 30 days, 2 connections, 1 try.
            if (rdoOBDays2.IsChecked == true)
                txtOBdays.Text = "30";
            else
                txtOBdays.Text = Convert.ChildObject(dt.Rows[0]["SPEC_SET_10"]);

            rdoConcnt2.IsChecked = Convert.ChildObject(dt.Rows[0]["CON_CNT_YN"]) == "N";
            rdoConcnt1.IsChecked = Convert.ChildObject(dt.Rows[0]["CON_CNT_YN"]) == "Y";

            if (rdoConcnt2.IsChecked == true)
                txtConcnts.Text =  "2";
            else
                txtConcnts.Text= Convert.ChildObject(dt.Rows[0]["SPEC_SET_11"]);

			

            rdoTrycnt2.IsChecked = Convert.ChildObject(dt.Rows[0]["DIAL_CNT_YN"]) == "N";
            rdoTrycnt1.IsChecked = Convert.ChildObject(dt.Rows[0]["DIAL_CNT_YN"]) == "Y";

            if (rdoTrycnt2.IsChecked == true)
                txtTrycnts.Text =  "1";
            else
                txtTrycnts.Text = Convert.ChildObject(dt.Rows[0]["SPEC_SET_09"]);
		

            // Any REC_CNT other than "0", including empty, selects the announcement option.
            rdoMent2 .IsChecked= Convert.ChildObject(dt.Rows[0]["REC_CNT"]) == "0";
            rdoMent1.IsChecked= Convert.ChildObject(dt.Rows[0]["REC_CNT"]) != "0";

            cboMent.SelectedValue = Convert.ChildObject(dt.Rows[0]["SPEC_SET_08"]);


        }

        private void Bind()
        {
            // The campaign-dependent setup runs only outside editing mode (wrClicked 0).
            if (wrClicked == 0) // 부서쪽 ...
            {

               
                // Other campaign kinds reload the department list, select its first entry and lock
                // the free-text limit boxes. The "00000137" kind does the reverse.
                if (Convert.ChildObject(cboCampKind.SelectedValue) != "00000137")
                {
                    cboDeptKind.IsEnabled = true;
                    txtEtc.IsEnabled = false;
                    txtOBdays.IsEnabled = false;
                    txtConcnts.IsEnabled = false;
                    txtTrycnts.IsEnabled = false;

                    ServiceHelper tspd;
                    
                    string strQuery = GetQuery("Data03"); //부서

                    tspd = CommonServices.GetDataTable(strQuery);

                   // ItemsSource is cleared before it is assigned again whenever the combo already
                   // has items.
                   if (cboDeptKind.Items.Count != 0)
                   {
                       cboDeptKind.ItemsSource = null;
                   }
                   cboDeptKind.ItemsSource = tspd.DataTable.DefaultView;
                   
                    cboDeptKind.DisplayMemberPath = "CD_NM";
                    cboDeptKind.SelectedValuePath = "CD";
                    cboDeptKind.SelectedIndex = 0;

                    
                   

                }
                else if (Convert.ChildObject(cboCampKind.SelectedValue) == "00000137")
                {
                    cboDeptKind.IsEnabled = false;
                    txtEtc.IsEnabled = true;
                    txtOBdays.IsEnabled = true;
                    txtConcnts.IsEnabled = true;
                    txtTrycnts.IsEnabled = true;
                }
            }
        }
        private void Bind_Mentcava()
        {
            ServiceHelper tspd;
            string strQuery = GetQuery("Mentcava");

            tspd = CommonServices.GetDataTable(strQuery);

            if (cboMent.Items.Count != 0)
            {
                cboMent.ItemsSource = null;
            }

                cboMent.ItemsSource = tspd.DataTable.DefaultView;
            
                cboMent.DisplayMemberPath = "CD_NM";
                cboMent.SelectedValuePath = "CD";
                cboMent.SelectedIndex = 0;
        }

        /// <summary>
        /// Only the first failing check is reported and focused, and it returns false. The checks
        /// run in screen order.
        /// </summary>
        private bool CheckData()
        {
            bool IsTrue = true;

            if (string.IsNullOrEmpty(txtCustNM.Text) == true)
            {
                ctrlMsg msg = new ctrlMsg();
                msg.Owner = Window.GetWindow(this);
                msg.messageContent = "캠페인명을 반드시 입력해주세요";
                msg.Show();
                txtCustNM.Focus();

                IsTrue = false;

            }
            else if (rdoSTime1.IsChecked == true && cboSTime.SelectedItem == null)
            {
                ctrlMsg msg = new ctrlMsg();
                msg.Owner = Window.GetWindow(this);
                msg.messageContent = "시간을 선택해주세요";
                msg.Show();
                cboSTime.Focus();

                IsTrue = false;

            }
            else if (rdoETime1.IsChecked == true && cboETime.SelectedItem == null)
            {
                ctrlMsg msg = new ctrlMsg();
                msg.Owner = Window.GetWindow(this);
                msg.messageContent = "시간을 선택해주세요";
                msg.Show();
                cboETime.Focus();
                IsTrue = false;

            }
            else if (rdoGapTime1.IsChecked == true && cboGapTimeH.SelectedItem == null)
            {
                ctrlMsg msg = new ctrlMsg();
                msg.Owner = Window.GetWindow(this);
                msg.messageContent = "재시도 간격을 입력해주세요";
                msg.Show();
                cboGapTimeH.Focus();

                IsTrue = false;

            }
            else if ((rdoOBDays1.IsChecked == true) && (txtOBdays.Text == string.Empty || Convert.Int(txtOBdays.Text) < 1 ||
                                                        Api.IsNumeric(txtOBdays.Text) == false))
            {
                ctrlMsg msg = new ctrlMsg();
                msg.Owner = Window.GetWindow(this);
                msg.messageContent = "시도 기간를 입력해주세요";

                msg.Show();
                txtOBdays.Focus();

                IsTrue = false;
            }
            else if ((rdoTrycnt1.IsChecked == true) && (txtTrycnts.Text == string.Empty || Api.IsNumeric(txtTrycnts.Text) == false))
            {
                ctrlMsg msg = new ctrlMsg();
                msg.Owner = Window.GetWindow(this);
                msg.messageContent = "시도회수를 입력해주세요";

                msg.Show();
                txtTrycnts.Focus();

                IsTrue = false;
            }

            else if ((rdoConcnt1.IsChecked == true) && (txtConcnts.Text == string.Empty || Api.IsNumeric(txtConcnts.Text) == false))
            {
                ctrlMsg msg = new ctrlMsg();
                msg.Owner = Window.GetWindow(this);
                msg.messageContent = "연결회수를 입력해주세요";
                msg.Show();
                txtConcnts.Focus();

                IsTrue = false;
            }
            else if ((rdoConcnt1.IsChecked == true) && Convert.Int(txtConcnts.Text) < 1)
            {
                ctrlMsg msg = new ctrlMsg();
                msg.Owner = Window.GetWindow(this);
                msg.messageContent = "한번이상의 연결을 허용해주세요";
                msg.Show();
                txtConcnts.Focus();

                IsTrue = false;
            }
            else if (rdoMent1.IsChecked == true && cboMent.SelectedItem == null)
            {
                ctrlMsg msg = new ctrlMsg();
                msg.Owner = Window.GetWindow(this);
                msg.messageContent = "사용할 멘트를 선택해주세요";
                msg.Show();
                cboMent.Focus();

                IsTrue = false;
            }

            return IsTrue;
        }
        public void BindTel()
        {
            ServiceHelper tspd;
            string strQuery = GetQuery("BindTel");

            tspd = CommonServices.GetDataTable(strQuery);

            DataGrid1.AutoGenerateColumns = false;
            DataGrid1.ItemsSource = null;

            DataGrid1.ItemsSource = tspd.DataTable.DefaultView;

            DataGrid1.Columns[0].Header = "파일 명";
            DataGrid1.Columns[0].Width = 315;

        }



        private void UpdateDataLoad()
        {
            fileupdate = "100";
            txtTelno.IsEnabled = true;


            string Scid = "CBTL";
            ParameterHelper pameter = new ParameterHelper(Scid);

            pameter.Add("PMODE", "DATA01");
            pameter.Add("USR_ID", CommonServices.UserInfo.UserID);
            pameter.Add("USR_IP", CommonServices.UserInfo.UserIP);
            pameter.Add("CB_TL", txtTelno.Text);

            DataTable01 = Api.Instance.GetDataSet(pameter, true).Tables[0];

            SetData(DataTable01);
        }

        public void SearchTelHeight()
        {
            string Scid = "CBTL";
            ParameterHelper pameter = new ParameterHelper(Scid);

            pameter.Add("PMODE", "DATAHEIGHT");
            pameter.Add("USR_ID", CommonServices.UserInfo.UserID);
            pameter.Add("USR_IP", CommonServices.UserInfo.UserIP);
            pameter.Add("CB_TL", txtTelno.Text);

            DataTable DataTable03 = Api.Instance.GetDataSet(pameter).Tables[0];

            // With no rows, editing mode is cleared and nothing scrolls. Otherwise the first cell
            // is used as an index into DataGrid1.Items and must be within the grid bound by
            // BindTel.
            int heightCount = DataTable03.Rows.Count; // 높이카운트

            if (heightCount == 0) { wrClicked = 0; return; }
            int rowIndex = 0;

            rowIndex = Convert.Int(DataTable03.Rows[0][0]);

            DataGrid1.ScrollIntoView(DataGrid1.Items[rowIndex]);
        }

        private void BindTelHeight() //DataGrid조회 로직
        {
            string Scid = "CBTL";
            ParameterHelper pameter = new ParameterHelper(Scid);

            pameter.Add("PMODE", "DATA03");
            pameter.Add("USR_ID", CommonServices.UserInfo.UserID);
            pameter.Add("USR_IP", CommonServices.UserInfo.UserIP);
            pameter.Add("CB_TL", txtTelno.Text);

            DataTable01 = Api.Instance.GetDataSet(pameter).Tables[0];

            DataGrid1.AutoGenerateColumns = false;
            DataGrid1.ItemsSource = null;

            DataGrid1.ItemsSource = DataTable01.DefaultView;

            DataGrid1.Columns[0].Header = "파일 명";
            DataGrid1.Columns[0].Width = 315;
            // Loading a number's rows puts the screen into editing mode.
            wrClicked = 1;
        }
        private void InitImg(string file)
        {
            imgPic.Source = null;
            GC.Collect();

            Console.Write(file);

            if (!(Directory.Exists(System.IO.Directory.GetCurrentDirectory() + @".\\imgdir")))
            {
                Directory.CreateDirectory(System.IO.Directory.GetCurrentDirectory() + @".\\imgdir");
            }


            if (string.IsNullOrEmpty(file))
            {
                CommonServices.MessageBox("이미지를 불러오지 못했습니다.", "이미지", UCMessageBoxButtons.OK, UCMessageBoxIcon.Warning);
                return;
            }

            try
            {
                byte[] WriteBuffer;

                // The source is opened with read-write access, so a file that cannot be opened for
                // writing throws. The exception text is shown by the catch below.
                using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
                    WriteBuffer = ReadToEnd(fs);
                // The bytes pass through a Base64 round trip before a copy with the same file name
                // is written into imgdir. The copy, not the source, is displayed.
                string basecode = Convert.Base64Encode(WriteBuffer);

                byte[] bytes = Convert.Base64Decode(basecode);


                // Any earlier copy with this name is removed first, then recreated with
                // FileMode.Create.
                if (File.Exists(System.IO.Directory.GetCurrentDirectory() + @".\\imgdir\\" + System.IO.Path.GetFileName(file)))
                    File.Delete(System.IO.Directory.GetCurrentDirectory() + @".\\imgdir\\" + System.IO.Path.GetFileName(file));

                using (FileStream fsSource = new FileStream(System.IO.Directory.GetCurrentDirectory() + @".\\imgdir\\" + System.IO.Path.GetFileName(file), FileMode.Create, FileAccess.Write))
                {
                    fsSource.Write(bytes, 0, bytes.Length);
                    fsSource.Flush();
                }

                imgPic.RenderTransform = new ScaleTransform();

                var bitmap = new BitmapImage();
                using (var stream = new FileStream(
                    System.IO.Directory.GetCurrentDirectory() + @".\\imgdir\\" + System.IO.Path.GetFileName(file),
                    FileMode.Open,
                    FileAccess.Read,
                    FileShare.ReadWrite))
                {
                    bitmap.BeginInit();
                    bitmap.StreamSource = stream;
                    bitmap.CacheOption = BitmapCacheOption.OnLoad;
                    bitmap.EndInit();
                }

                bitmap.Freeze();

                imgPic.Source = bitmap;
                imgPic.Dispatcher.Invoke(new Action(() => { }), System.Windows.Threading.DispatcherPriority.Render); //Render


            }
            catch (Exception ex)
            {
                CommonServices.MessageBox(ex.ToString(), "이미지", UCMessageBoxButtons.OK, UCMessageBoxIcon.Error);
            }
        }

        // 파일에서 바이트 배열로 바이너리 데이타 로드
        public static byte[] ReadToEnd(System.IO.Stream stream)
        {
            long originalPosition = 0;

            // Reading always starts at position 0 of a seekable stream, and the finally block puts
            // the caller's position back. A non-seekable stream is read from wherever it currently
            // is.
            if (stream.CanSeek)
            {
                originalPosition = stream.Position;
                stream.Position = 0;
            }

            try
            {
                byte[] readBuffer = new byte[4096];

                int totalBytesRead = 0;
                int bytesRead;

                // Each read fills the buffer from totalBytesRead onward. When it is full, one byte
                // is peeked; if there is one, the buffer doubles and that byte is stored at the
                // old end. For a 5000-byte stream: 4096 bytes are read, the peeked byte makes 4097
                // in an 8192-byte buffer, the next read adds 903, and the result is trimmed to
                // 5000.
                while ((bytesRead = stream.Read(readBuffer, totalBytesRead, readBuffer.Length - totalBytesRead)) > 0)
                {
                    totalBytesRead += bytesRead;

                    if (totalBytesRead == readBuffer.Length)
                    {
                        int nextByte = stream.ReadByte();
                        if (nextByte != -1)
                        {
                            byte[] temp = new byte[readBuffer.Length * 2];
                            Buffer.BlockCopy(readBuffer, 0, temp, 0, readBuffer.Length);
                            Buffer.SetByte(temp, totalBytesRead, (byte)nextByte);
                            readBuffer = temp;
                            totalBytesRead++;
                        }
                    }
                }

                byte[] buffer = readBuffer;
                // The array is trimmed only when it has spare room. A stream that ends exactly at
                // a buffer boundary, such as 4096 bytes, returns the working buffer itself.
                if (readBuffer.Length != totalBytesRead)
                {
                    buffer = new byte[totalBytesRead];
                    Buffer.BlockCopy(readBuffer, 0, buffer, 0, totalBytesRead);
                }
                return buffer;
            }
            finally
            {
                if (stream.CanSeek)
                {
                    stream.Position = originalPosition;
                }
            }
        }
        #endregion
        #region [ - File methods - ]
        private void btnClear_Click(object sender, RoutedEventArgs e)
        {


            // Clear does nothing while wrClicked1 is 0.
            if (wrClicked1 == 0) { return; }

            // Gubn 0 stops Loaded from repeating the initial sequence after the reset.
            Gubn = 0; wrClicked = 1; wrClicked1 = 0;

            btnSave.Content = "저장";
            txtTelno.IsEnabled = true;
            cboMent.IsEnabled = false;

            SetInit();
            SetImgDel();
            fileload();
            filedelete();
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {

            if (Api.IsConnected == false)
                return;
            if (string.IsNullOrEmpty(txtTelno.Text))
                return;

            ctrlMsg msg = new ctrlMsg();
            // The delete runs only from Messenger_Responded, and only when the user confirms.
            msg.Responded += Messenger_Responded;
            msg.Owner = Window.GetWindow(this);
            msg.messageContent = "선택 하신 전화번호를 삭제 하시겠습니까?";
            msg.Show();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {

            if (wrClicked1 == 0) { return; }

            Gubn = 0; wrClicked = 1; wrClicked1 = 0;

            btnSave.Content = "저장";
            txtTelno.IsEnabled = true;
            cboMent.IsEnabled = false;

            SetInit();
            SetImgDel();
            fileload();
            filedelete();
        }

        private void btnImgDelete_Click(object sender, RoutedEventArgs e)
        {
            ctrlMsg msg = new ctrlMsg();
            msg.Responded += Messenger_Responded1;
            msg.Owner = Window.GetWindow(this);
            msg.messageContent = "이미지를 삭제 하시겠습니까?";
            msg.Show();


        }

        private void imgPic_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            imagePopup.IsOpen = true;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e) //Data를 저장하는 메서드
        {

            // Editing mode (wrClicked 1) sends FILE_UPDATE "100" and uses the _UPDATE procedure.
            // Otherwise it sends "101" and uses _INSERT.
            fileupdate = ((wrClicked == 1) ? "100" : "101");

            if (Api.IsConnected == false)
                return;

            if (CheckData() == false)
                return;

            string Scid = "CBTL";

            if (wrClicked == 1)
                Scid = Scid + "_UPDATE";
            else
                Scid = Scid + "_INSERT";

            string file_nm = null;
            string imgstr = null;

            if (imgPic.Source != null)
            {
                // Only the text after the last '/' of the image source is sent as the file name. A
                // source string with no '/' leaves file_nm null while IMG_AVB is still "Y".
                string[] imgarr = imgPic.Source.ToString().Split('/');

                if (imgarr.Length > 1) file_nm = imgarr[imgarr.Length - 1];
                imgstr = "Y";
            }
            else
            {
                file_nm = "NoFile.png";
                imgstr = "N";
            }

            ParameterHelper pameter = new ParameterHelper(Scid);

            pameter.Add("USR_ID", CommonServices.UserInfo.UserID);
            pameter.Add("USR_IP", CommonServices.UserInfo.UserIP);
            pameter.Add("CB_TL", txtTelno.Text);
            pameter.Add("CUST_NM", txtCustNM.Text);

            if (rdoSTime1.IsChecked == true)
                pameter.Add("STRT_TM", Convert.ChildObject(cboSTime.SelectedValue));
            else pameter.Add("STRT_TM", "");

            if (rdoETime1.IsChecked == true)
                pameter.Add("END_TM", Convert.ChildObject(cboETime.SelectedValue));
            else pameter.Add("END_TM", "");

            if (rdoGapTime1.IsChecked == true)
                pameter.Add("GAP_CALL_HOUR", Convert.ChildObject(cboGapTimeH.SelectedValue));
            else pameter.Add("GAP_CALL_HOUR", "0");

            // If a count box is empty, the same defaults SetInit and SetData use (30, 2, 1) are
            // sent here. Change them together.
            pameter.Add("OB_DAYS", ((string.IsNullOrEmpty(txtOBdays.Text)) ? "30" : txtOBdays.Text));
            pameter.Add("CON_CNTS", ((string.IsNullOrEmpty(txtConcnts.Text)) ? "2" : txtConcnts.Text));
            pameter.Add("DIAL_CNTS", ((string.IsNullOrEmpty(txtTrycnts.Text)) ? "1" : txtTrycnts.Text));


            if (rdoMent1.IsChecked == true) pameter.Add("PNT_CD", cboMent.SelectedValue);


            else pameter.Add("PNT_CD", "");

            pameter.Add("IMG_AVB", imgstr);
            pameter.Add("FILE_TYPE", "JPG");
            pameter.Add("FILE_NM", file_nm);
            pameter.Add("FILE_STR", null);

            pameter.Add("GOAL_CALLS", "0");
            pameter.Add("DELA_NOTE_VISIT", null);
            pameter.Add("AREA_CNT", "0");

            pameter.Add("SPEC_SET_13", "");
            pameter.Add("SPEC_SET_14", "");

            pameter.Add("SPEC_SET_15", "");

            pameter.Add("SPEC_SET_16", "");
            pameter.Add("SPEC_SET_17", "");
            pameter.Add("SPEC_SET_18", "");
            pameter.Add("SPEC_SET_19", "");
            pameter.Add("SPEC_SET_20", "");


            pameter.Add("CB_ETC", txtMemo.Text);

            pameter.Add("CALL_PLAN_LIST", "|101|102|103");

            pameter.Add("RECT", "");
            pameter.Add("ID_GBN", "");

            if (cboCampKind.SelectedValue != null)
                pameter.Add("SPEC_SET_01", Convert.ChildObject(cboCampKind.SelectedValue));
            else pameter.Add("SPEC_SET_01", "");

            pameter.Add("CAMP_TYPE", "");

            if (cboDeptKind.SelectedValue != null)
                pameter.Add("SPEC_SET_02", Convert.ChildObject(cboDeptKind.SelectedValue));
            else pameter.Add("SPEC_SET_02", "");

            pameter.Add("CAMP_CLSFY_CD", "");


            // 되돌려받을 파라미터
            pameter.Add("FILE_UPDATE", fileupdate);
            pameter.Add("ACTION_FLAG", "");

            // Exactly one of the three gap options is expected to be checked. If none is, neither
            // GAP_CALL_YN nor GAP_CALL_TIME_FLAG is added.
            if (rdoGapTime1.IsChecked == true)
            {
                pameter.Add("GAP_CALL_YN", "Y");
                pameter.Add("GAP_CALL_TIME_FLAG", "1");
            }
            else if (rdoGapTime2.IsChecked == true)
            {
                pameter.Add("GAP_CALL_YN", "N");
                pameter.Add("GAP_CALL_TIME_FLAG", "0");
            }
            else if (rdoGapTime3.IsChecked == true)
            {
                pameter.Add("GAP_CALL_YN", "Y");
                pameter.Add("GAP_CALL_TIME_FLAG", "2");
            }

            if (Convert.ChildObject(cboCampKind.SelectedValue) == "00000137")
                pameter.Add("SPEC_SET_04", txtCustNM.Text); //새로 생성된 데이터 대분류에 CampKind 중에 하나 00000137 가 있고 범용 checker.
            else pameter.Add("SPEC_SET_04", "");

            if (rdoOBDays1.IsChecked == true)
                pameter.Add("OB_DAY_YN", "Y");
            else pameter.Add("OB_DAY_YN", "N");

            if (rdoConcnt1.IsChecked == true)
                pameter.Add("CON_CNT_YN", "Y");
            else pameter.Add("CON_CNT_YN", "N");

            if (rdoTrycnt1.IsChecked == true)
                pameter.Add("DIAL_CNT_YN", "Y");
            else pameter.Add("DIAL_CNT_YN", "N");

            if (rdoMent1.IsChecked == true)
                pameter.Add("REC_CNT", "1"); //Checked하면 1보내고 멘트 combobox 요소선택 
            else pameter.Add("REC_CNT", "0");

            if (rdoSTime1.IsChecked == true)
                pameter.Add("START_CALL_YN", "Y");
            else pameter.Add("START_CALL_YN", "N");

            if (rdoETime1.IsChecked == true)
                pameter.Add("END_CALL_YN", "Y");
            else pameter.Add("END_CALL_YN", "N");

            // These send the raw box text with no fallback, so an empty box is sent empty even
            // though the counts above fell back to defaults.
            pameter.Add("SPEC_SET_09", txtTrycnts.Text);
            pameter.Add("SPEC_SET_10", txtOBdays.Text);
            pameter.Add("SPEC_SET_11", txtConcnts.Text);

            // For each editable combo, text typed into its PART_EditableTextBox wins over the
            // selected value. This relies on the combo template being applied and containing a
            // TextBox with that name.
            if (cboSTime.SelectedValue != null)
                pameter.Add("SPEC_SET_07", (string.IsNullOrEmpty(((TextBox)cboSTime.Template.FindName("PART_EditableTextBox", cboSTime)).Text) == false) ? ((TextBox)cboSTime.Template.FindName("PART_EditableTextBox", cboSTime)).Text : cboSTime.SelectedValue.ToString());
            else pameter.Add("SPEC_SET_07", "");

            if (cboETime.SelectedValue != null)
                pameter.Add("SPEC_SET_06", (string.IsNullOrEmpty(((TextBox)cboETime.Template.FindName("PART_EditableTextBox", cboETime)).Text) == false) ? ((TextBox)cboETime.Template.FindName("PART_EditableTextBox", cboETime)).Text : cboETime.SelectedValue.ToString());
            else pameter.Add("SPEC_SET_06", "");

            if (cboGapTimeH.SelectedValue != null)
                pameter.Add("SPEC_SET_05", (string.IsNullOrEmpty(((TextBox)cboGapTimeH.Template.FindName("PART_EditableTextBox", cboGapTimeH)).Text) == false) ? ((TextBox)cboGapTimeH.Template.FindName("PART_EditableTextBox", cboGapTimeH)).Text : cboGapTimeH.SelectedValue.ToString());
            else pameter.Add("SPEC_SET_05", "");

            if (cboGapTimeM.SelectedValue != null)
                pameter.Add("SPEC_SET_03", (string.IsNullOrEmpty(((TextBox)cboGapTimeM.Template.FindName("PART_EditableTextBox", cboGapTimeM)).Text) == false) ? ((TextBox)cboGapTimeM.Template.FindName("PART_EditableTextBox", cboGapTimeM)).Text : cboGapTimeM.SelectedValue.ToString());
            else pameter.Add("SPEC_SET_03", "");

            if (cboGapTimeS.SelectedValue != null)
                pameter.Add("SPEC_SET_08", (string.IsNullOrEmpty(((TextBox)cboGapTimeS.Template.FindName("PART_EditableTextBox", cboGapTimeS)).Text) == false) ? ((TextBox)cboGapTimeS.Template.FindName("PART_EditableTextBox", cboGapTimeS)).Text : cboGapTimeS.SelectedValue.ToString());
            else pameter.Add("SPEC_SET_08", "");


            Api.Instance.ExecuteDataSet(pameter.HashParameter());

            filedelete();

            MessageBox.Show("저장되었습니다.");
            SetImgDel();
            filedelete();
            SetInit();
            Bind();
            BindTel();

            ((ctrlCustInfoList)this._callback).DataFilter.Clear();
            ((ctrlCustInfoList)this._callback).SearchList();
            WindowsClose();

        }

        private void btnUP_Click(object sender, RoutedEventArgs e)
        {
            Messenger_Responded2();


            ((ctrlCustInfoList)this._callback).DataFilter.Clear();
            ((ctrlCustInfoList)this._callback).SearchList();
            WindowsClose();
        }

        private void fileload()
        {
            ctrlFile.OpenFile(String.Empty, "C");
            // upload records the last mode passed to ctrlFile.OpenFile.
            upload = "C";
        }

        private void filedelete()
        {
            ctrlFile.OpenFile(String.Empty, "D");
            upload = "D";
        }

        private void Messenger_Responded(object sender, MessengerResponseEventArgs e)
        {
            if (e.Response)
            {
                ParameterHelper pameter = new ParameterHelper("CBTL_DELETE");

                pameter.Add("USR_ID", CommonServices.UserInfo.UserID);
                pameter.Add("USR_IP", CommonServices.UserInfo.UserIP);
                pameter.Add("CB_TL", txtTelno.Text);

                Api.Instance.ExecuteDataSet(pameter.HashParameter());



                MessageBox.Show("삭제 되었습니다.");
                // After a delete the form resets, the owning list refreshes, and the window
                // closes.
                fileupdate = "100";
                SetInit();
                Bind();
                BindTel();

                ((ctrlCustInfoList)this._callback).DataFilter.Clear();
                ((ctrlCustInfoList)this._callback).SearchList();
                WindowsClose();

            }
        }

        private void Messenger_Responded1(object sender, MessengerResponseEventArgs e)
        {
            if (e.Response)
            {
                ParameterHelper pameter = new ParameterHelper("CBTL_IMG");

                pameter.Add("PMODE", "DELETE");
                // IMGIDX comes from the first row of file, and only the image-add handler fills
                // file. The image must have been added in this session before this runs.
                pameter.Add("IMGIDX", Convert.Int(((DataRowView)file.DefaultView[0]).Row.ItemArray[0]));
                pameter.Add("CB_TL", txtTelno.Text);
                pameter.Add("USR_ID", CommonServices.UserInfo.UserID);
                pameter.Add("USR_IP", CommonServices.UserInfo.UserIP);

                Api.Instance.ExecuteDataSet(pameter.HashParameter());
                ((ctrlCustInfoList)this._callback).DataFilter.Clear();
                ((ctrlCustInfoList)this._callback).SearchList();
                RepleaseFile();
                SetImgDel();
                filedelete();
            }
        }

        private void Messenger_Responded2()
        {
            ParameterHelper pameter = new ParameterHelper("CBTL_UPDOWN");

            // The direction comes from _callback read as a string. "UP" sends Y with the literal
            // text "null", and "DOWN" sends N with the text "NOW()". Any other value adds neither
            // parameter.
            if((_callback as string) == "UP")
            {
                pameter.Add("UP_YN", "Y");
                pameter.Add("UP_DT", "null");
            }
            else if((_callback as string) == "DOWN")
            {
                pameter.Add("UP_YN", "N");
                pameter.Add("UP_DT", "NOW()");
            }


            pameter.Add("USR_ID", CommonServices.UserInfo.UserID);
            pameter.Add("USR_IP", CommonServices.UserInfo.UserIP);
            pameter.Add("CB_TL", this._telno);

            Api.Instance.ExecuteDataSet(pameter.HashParameter());
        }

        private void UpDateWork()
        {
            // This runs only when _telno is set.
            if (string.IsNullOrEmpty(this._telno) == true) return;

            wrClicked = 0;

            Gubn = 1;
            // The defaults and bindings come first, so that UpdateDataLoad can overwrite them with
            // the stored row.
            SetInit();

            Bind_Mentcava();
            Bind();

            BindTel();

            SearchTelHeight();
            filedelete();


            txtTelno.IsEnabled = false;
            UpdateDataLoad();
            BindTelHeight();

            fileload();
            SearchTelHeight();
            filedelete();

            // BindTelHeight set wrClicked to 1, so it is put back to 0 after loading.
            wrClicked = 0;

            cboCampKind.Focus();
        }

        private void SetImgDel()
        {
            imgPic.Source = null;
            // Forces collection of the dropped image right away.
            GC.Collect();
        }

        private void WindowsClose()
        {
            //윈도우 닫아주기.

            foreach (Window win in Application.Current.Windows)
            {
                // Only the first window with this title is closed.
                if (win.Title == "전화번호관리")
                {
                    win.Close();

                    break;
                }

            }
        }
        #endregion
    }
}
