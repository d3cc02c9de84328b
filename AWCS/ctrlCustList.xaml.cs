/*
 * Loads customer call targets from a spreadsheet into a grid, checks each field, and saves the
 * rows to the customer, image and outbound queue tables. On load, the control caches the group's
 * active departments (with their campaign kinds) and its active ment numbers in static lists. The
 * spreadsheet reader and the checker both look up names and numbers in these lists. Upload fills a
 * shared list bound to the grid, Check paints bad cells and sets a flag, and Save refuses to run
 * until that flag is set, then writes each row and paints it by result. Uploading, clearing, a
 * finished save and a failed save each clear the flag, so every save needs a fresh check.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using NAudio.Wave;

using MOD_Define = AWCS.MOD_Define;
using excel = Microsoft.Office.Interop.Excel;

namespace AWCS
{
    /// <summary>
    /// ctrlCustList.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ctrlCustList : UserControl
    {
        // 전역변수 정리
        private windowMain _windowMain;
        private ctrlCust _ctrlCust;

        // Excel 업로드 시 리스트 저장
        private static List<MOD_Define.CustInfo> updateCustData = new List<MOD_Define.CustInfo>();
        /// <summary>
        /// These lookups are static, so every instance shares them. UserControl_Loaded rebuilds
        /// both each time a control loads, and excelUpload and IsValidData read them by campaign
        /// name, department name or ment number. They stay null until the first load runs.
        /// </summary>
        private static List<MOD_Define.arrDeptKindList> _arrDeptKindList { get; set; }
        private static List<MOD_Define.arrMentList> _arrMentList { get; set; }

        // 엑셀 파일을 업로드한 후 저장된 폴더에 이미지 저장을 위한 폴더 위치
        private string excelFolderPath;

        // 업로드 정보 필드에 잘못된 값이 있으면 저장을 안되게 하기 위한 플래그
        private bool checkFlag = false;

        public ctrlCustList(windowMain windowMain1, ctrlCust ctrlCust1)
        {
            InitializeComponent();

            _windowMain = windowMain1;
            _ctrlCust = ctrlCust1;
        }

        // SQL 문자열 값의 따옴표 처리
        private static string SqlStr(string value)
        {
            // Doubles each backslash and each single quote so a value can sit inside a
            // single-quoted SQL literal, and turns null into an empty string; O'Neil becomes
            // O''Neil and a\b becomes a\\b. In this file every spliced user value goes through
            // here; date stamps built from DateTime and fixed codes are spliced directly.
            return value == null ? "" : value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// ctrlCustList.xaml 화면을 loading 할 때 처리하는 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Both lookups use record set slot 2 one after the other, so the first list must be
            // fully read before the second query reuses the slot. Any exception is only logged,
            // which can leave a list empty or partly filled; later lookups of names missing from
            // it then fail, and the check marks those cells.
            try
            {
                //  부서, 캠페인구분 가져오기
                _arrDeptKindList = new List<MOD_Define.arrDeptKindList>();

                // Joins each department to its code master row of kind CAMPKIND, so each cached
                // entry carries both the department name and its campaign kind name. Only
                // departments of the logged-in primary and second group with USE_YN = 'Y' are
                // kept.
                string sSQL = " SELECT * FROM TB_DEPT_INFO A JOIN TB_CODEMAST B ON (A.CAMPKIND = B.CODE AND GUBUN = 'CAMPKIND') ";
                sSQL += " WHERE PRIMARYGID = '" + SqlStr(MOD_Define.gs_GroupLoginCD) + "' AND SECONDGID ='" + SqlStr(MOD_Define.gs_GroupLoginCD2) + "' AND A.USE_YN = 'Y'";

                // Rows are read only when the open call returns 1; the loop runs RecordCount times
                // and builds one cached entry per row.
                if (Mod_dbmySQL.myRs_Open(2, sSQL) == 1)
                {
                    for (int i = 0; i < Mod_dbmySQL.myRs[2].RecordCount; i++)
                    {
                        MOD_Define.arrDeptKindList arrDeptKindList1 = new MOD_Define.arrDeptKindList();
                        arrDeptKindList1.primarygid = Convert.ToString(Mod_dbmySQL.myRs[2].Fields["PRIMARYGID"].Value);
                        arrDeptKindList1.secondgid = Convert.ToString(Mod_dbmySQL.myRs[2].Fields["SECONDGID"].Value);
                        arrDeptKindList1.deptgid = Convert.ToString(Mod_dbmySQL.myRs[2].Fields["DEPTGID"].Value);
                        arrDeptKindList1.deptgnm = Convert.ToString(Mod_dbmySQL.myRs[2].Fields["DEPTNAME"].Value);
                        arrDeptKindList1.stime = Convert.ToString(Mod_dbmySQL.myRs[2].Fields["STIME"].Value);
                        arrDeptKindList1.etime = Convert.ToString(Mod_dbmySQL.myRs[2].Fields["ETIME"].Value);
                        arrDeptKindList1.days = Convert.ToString(Mod_dbmySQL.myRs[2].Fields["OBDAYS"].Value);
                        arrDeptKindList1.campkind = Convert.ToString(Mod_dbmySQL.myRs[2].Fields["CAMPKIND"].Value);
                        arrDeptKindList1.campkindnm = Convert.ToString(Mod_dbmySQL.myRs[2].Fields["NAME"].Value);
                        arrDeptKindList1.cust_count = Convert.ToString(Mod_dbmySQL.myRs[2].Fields["CUST_COUNT"].Value);
                        arrDeptKindList1.ment = Convert.ToString(Mod_dbmySQL.myRs[2].Fields["MENT_NO"].Value);
                        arrDeptKindList1.timegap = Convert.ToString(Mod_dbmySQL.myRs[2].Fields["TIME_CNT"].Value);
                        arrDeptKindList1.trycnt = Convert.ToString(Mod_dbmySQL.myRs[2].Fields["TRYCNT"].Value);

                        _arrDeptKindList.Add(arrDeptKindList1);
                        // MoveNext must run on every pass, or the same record would be read
                        // RecordCount times.
                        Mod_dbmySQL.myRs[2].MoveNext();
                    }
                }


                // 멘트번호 가져오기
                _arrMentList = new List<MOD_Define.arrMentList>();
                // Active ment numbers of the second group; IsValidData later accepts a ment number
                // only if it matches one of these MENT_NO values as text.
                sSQL = " SELECT * FROM TB_MENTLIST WHERE SECOND_GID = '" + SqlStr(MOD_Define.gs_GroupLoginCD2) + "' AND USE_YN ='Y'";
                if (Mod_dbmySQL.myRs_Open(2, sSQL) == 1)
                {
                    for (int i = 0; i < Mod_dbmySQL.myRs[2].RecordCount; i++)
                    {
                        MOD_Define.arrMentList arrMentList1 = new MOD_Define.arrMentList();
                        arrMentList1.mentcd = Convert.ToString(Mod_dbmySQL.myRs[2].Fields["MENT_NO"].Value);
                        arrMentList1.mentnm = Convert.ToString(Mod_dbmySQL.myRs[2].Fields["MENT_COMMENT"].Value);

                        _arrMentList.Add(arrMentList1);
                        Mod_dbmySQL.myRs[2].MoveNext();
                    }
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlCustList UserControl_Loaded Exception :" + ex.Message);
            }
        }



        #region 엑셀연동 ---------------------------------------------

        //  엑셀을 읽어서 Datagrid에 채우기 함수
        private void excelUpload(string filePath)
        {
            // Declared before the try so the catch can close the workbook and end the Excel
            // process even when opening fails partway.
            excel.Application ExcelApp = null;
            excel.Workbook ExcelWorkbook = null;
            excel.Worksheet ExcelWorkSheet = null;

            try
            {
                ExcelApp = new Microsoft.Office.Interop.Excel.Application();
                ExcelWorkbook = ExcelApp.Workbooks.Open(filePath);
                // Only the first worksheet is read.
                ExcelWorkSheet = ExcelWorkbook.Sheets[1];

                // A new list replaces the previous one, so each upload holds only the rows of this
                // file.
                updateCustData = new List<MOD_Define.CustInfo>();

                // The row count comes from the contiguous block around A1, so the first fully
                // blank row ends the data. Rows 1 to 5 are header rows and data starts at row 6; a
                // block ending at row 15 gives rows 6 to 15, ten customers.
                int rowCount = ExcelWorkSheet.Cells[1, 1].CurrentRegion.Rows.Count;
                // Columns come from the used range; the switch below maps columns 1 to 13 and
                // ignores any further column.
                int colCount = ExcelWorkSheet.UsedRange.Columns.Count;

                for (int i = 6; i <= rowCount; i++)
                {
                    MOD_Define.CustInfo custInfo1 = new MOD_Define.CustInfo();

                    for (int j = 1; j <= colCount; j++)
                    {
                        // Text returns the cell as displayed, so times and numbers arrive in the
                        // sheet's display format rather than as raw values.
                        string value = System.Convert.ToString((ExcelWorkSheet.Cells[i, j] as excel.Range).Text);
                        // orderby numbers customers from 1: sheet row 6 gives 1, row 7 gives 2.
                        custInfo1.orderby = i - 5;
                        int index = 0;
                        string code = "";

                        switch (j)
                        {
                            case 1:   // 캠페인명
                                // Looks up the campaign kind by its display name and keeps the
                                // first match's code. An unknown name keeps its text with an empty
                                // code, and the check step then marks that cell as invalid.
                                index = ctrlCustList._arrDeptKindList.FindIndex(item => item.campkindnm == value);

                                if (index >= 0)
                                {
                                    code = ctrlCustList._arrDeptKindList[index].campkind;
                                    custInfo1.campkindnm = value;
                                    custInfo1.campkindcd = code;
                                }
                                else
                                {
                                    custInfo1.campkindnm = value;
                                    custInfo1.campkindcd = "";
                                }
                                break;
                            case 2:   // 소속명
                                // Same lookup for the department name. The first department loaded
                                // with this name supplies deptgid, so two departments sharing a
                                // name resolve to the first one.
                                index = ctrlCustList._arrDeptKindList.FindIndex(item => item.deptgnm == value);
                                if (index >= 0)
                                {
                                    code = ctrlCustList._arrDeptKindList[index].deptgid;
                                    custInfo1.deptnm = value;
                                    custInfo1.deptcd = code;
                                }
                                else
                                {
                                    custInfo1.deptnm = value;
                                    custInfo1.deptcd = "";
                                }
                                break;
                            case 3:   // 고객이름 ( REQ001 )
                                custInfo1.custnm = value;
                                break;
                            case 4:   // 기타
                                custInfo1.etc = value;
                                break;
                            case 5:   // 전화번호
                                string telNo = value;
                                // A phone number that lost its leading zero, as a numeric cell
                                // does, gets one back: 1012345678 becomes 01012345678. An empty
                                // value is passed on unchanged.
                                if (telNo != "" && telNo.Substring(0, 1) != "0")
                                    telNo = "0" + telNo;

                                custInfo1.telno = Mod_etc.TelNo_Ins(telNo);
                                break;
                            case 6:   // 발신시작시간( REQ001 ) & ex) 9:0
                                string stime = value;
                                // Only the hour is zero-padded: 9:30 gives stime 09:30 and stimeR
                                // 093000, while 9:0 gives stime 09:0 (which the check rejects) and
                                // stimeR 09000. A value without exactly one colon, such as
                                // 9:30:00, leaves stime unset and copies the raw text into stimeR.
                                string[] stimes = stime.Split(':');
                                if (stimes.Length == 2)
                                {
                                    if (stimes[0].Length == 1) stimes[0] = "0" + stimes[0];
                                    stime = stimes[0] + stimes[1] + "00";
                                    custInfo1.stime = stimes[0] + ":" + stimes[1];

                                }
                                custInfo1.stimeR = stime;
                                break;
                            case 7:   // 발신종료시간( REQ001 ) & ex) 18:0
                                string etime = value;
                                // The end time follows the same rule as the start time: 18:00
                                // gives etime 18:00 and etimeR 180000.
                                string[] etimes = etime.Split(':');
                                if (etimes.Length == 2)
                                {
                                    if (etimes[0].Length == 1) etimes[0] = "0" + etimes[0];
                                    etime = etimes[0] + etimes[1] + "00";
                                    custInfo1.etime = etimes[0] + ":" + etimes[1];
                                }
                                custInfo1.etimeR = etime;

                                break;
                            case 8:  //시도 간격시간
                                // Columns 8 to 13 are kept as typed. btnCheck_Click validates
                                // them, and btnSave_Click removes unit suffixes and converts the
                                // unlimited keyword.
                                custInfo1.timegap = value;
                                break;
                            case 9:  //시도기간
                                custInfo1.obdays = value;
                                break;
                            case 10:  // 시도횟수
                                custInfo1.trycnt = value;
                                break;

                            case 11:  // 일 발신수
                                custInfo1.custcount = value;
                                break;

                            case 12:  // 멘트 번호
                                custInfo1.ment = value;
                                break;
                            case 13: // 이미지 파일명
                                // Only the image file name is kept; the spreadsheet's folder is
                                // added when the file is checked and saved.
                                custInfo1.listimg = value;
                                break;
                        }
                    }
                    // Every row in the block is added, including rows with blank cells, so the
                    // check can report the blanks.
                    updateCustData.Add(custInfo1);
                }

                // The grid is bound to this same list object, so grid row x and updateCustData[x]
                // are the same customer. The check and save rely on this when painting by index.
                DataGrid1.ItemsSource = updateCustData; // 데이터를 읽으면 바로 리스트에 할당
                ExcelWorkbook.Close();
                // On success the workbook is closed and the Excel process is ended through
                // ReleaseObject.
                ReleaseObject(ExcelApp);
            }
            catch (Exception ex)
            {
                // Any failure while opening or reading ends here. The workbook is closed if it was
                // opened and the Excel process is still released, so a bad file does not leave its
                // Excel instance behind when the release succeeds.
                MessageBox.Show("엑셀파일 양식이 틀립니다. 확인 부탁드립니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);

                if (ExcelWorkbook != null)
                {
                    ExcelWorkbook.Close();
                }

                ReleaseObject(ExcelApp);
                Mod_etc.SQL_log("ctrlCustList excelUpload Exception :" + ex.Message);
            }
        }

        // 엑셀파일을 읽은 후 프로그램이 종료가 되지 않고, 엑셀도 종료 되지 않기 때문에 아래 기능을 통해 종료시키기
        public void ReleaseObject(object obj)
        {
            try
            {
                // The process id is read from the application's window handle first, while the
                // object is still live. Quit is then requested, and the process is closed and
                // killed so it does not linger even if COM references remain.
                if (obj != null)
                {
                    // 프로세스 ID를 가져오기 위한 함수 호출
                    Mod_etc.GetWindowThreadProcessId((IntPtr)((dynamic)obj).Hwnd, out int processId);
                    ((dynamic)obj).Quit();

                    // A zero id means no process was found for the handle, so only Quit was
                    // attempted.
                    if (processId != 0)
                    {
                        // GetProcessById throws when the process has already exited after Quit;
                        // that lands in the catch below and is only written to the console.
                        System.Diagnostics.Process process = System.Diagnostics.Process.GetProcessById(processId);

                        if (process != null)
                        {
                            process.CloseMainWindow();
                            process.Refresh();
                            process.Kill();
                        }
                    }
                    obj = null;
                }
            }
            catch (Exception ex)
            {
                // Failures here go to the console rather than the SQL log used elsewhere in this
                // control.
                Console.WriteLine("Error releasing object: " + ex.Message);
                obj = null;
            }
            finally
            {
                // The forced collection and finalizer wait run in every case, to release the
                // runtime wrappers around the COM objects.
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }

        #endregion


        #region DataGrid 관련 이벤트

        // 엑셀양식 (다운로드 누를 경우)
        private void btnDown_Click(object sender, RoutedEventArgs e)
        {
            // Process.Start is given a URL rather than a file, so the shell opens it with the
            // system's default handler; any failure is only logged.
            try
            {
                // 양식 파일은 이미지 서버의 FORM 폴더에서 받는다 (config.ini [URL] IMGDOWN_URL).
                System.Diagnostics.Process.Start(MOD_Define.gs_IMGDownURL + "/FORM/CUST_UPLOAD_SAMPLE.xlsx");
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlCustList btnDown_Click Exception :" + ex.Message);
            }
        }

        // 클리어 버튼을 누를 시 리스트 클린하는 이벤트
        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            DataGrid1.ItemsSource = null;
            // Clearing also drops the uploaded list and the check result, so the next save needs
            // a new upload and check.
            updateCustData = new List<MOD_Define.CustInfo>();
            // excelFolderPath is emptied so image checks no longer resolve against the previous
            // file's folder.
            excelFolderPath = "";
            checkFlag = false;

        }

        // 기존 대상자 파일 그리드에 업로드 하는 부분
        private void btnUp_Click(object sender, RoutedEventArgs e)
        {
            // 파일선택창 객체 생성
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog
            {
                Title = "엑셀파일 선택",
                Filter = "excel Files|*.xlsx;*.xls"
            };

            // ShowDialog returns true only when a file was picked; cancelling leaves the current
            // list, folder and check flag as they were.
            bool? result = openFileDialog.ShowDialog();

            if (result == true)
            {
                // 엑셀 파일 등록 시 이미지를 같은 폴더에서 조회해야 하기 때문
                string filePath = openFileDialog.FileName;
                // The spreadsheet's folder is remembered because image names in column 13 are
                // looked up in this folder by the check and joined to it by the save.
                excelFolderPath = System.IO.Path.GetDirectoryName(filePath);
                // A new file needs a new check before it can be saved.
                checkFlag = false;

                // 엑셀업로드 함수 호출
                excelUpload(filePath);
            }
        }

        // 업로드 시 입력 사항에 대한 관리사항
        private void DataGridBackground(int irow, int icol, String flag)
        {
            // flag selects the painting: CELL paints one cell red, ROW_O paints a whole row sky
            // blue after a successful save, and ROW_X paints it red after a failed one. Only rows
            // the grid has built can be painted; an unrealised row yields null and is skipped
            // quietly, and any other flag does nothing.
            try
            {
                // 잘못된 값이 있는 셀에 대한 백그라운드 색상 처리
                if (flag == "CELL")
                {
                    DataGridCell cell = GetCell(DataGrid1, irow, icol);
                    if (cell != null)
                    {
                        cell.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#F78F8F")); // 색상 원하는 걸로 바꾸시면 될듯
                    }
                }
                else if (flag == "ROW_O")
                {
                    // irow is the index in updateCustData, which matches the grid's row order
                    // because the grid is bound to that list.
                    DataGridRow row = (DataGridRow)DataGrid1.ItemContainerGenerator.ContainerFromIndex(irow);
                    if (row != null)
                    {
                        row.Background = new SolidColorBrush(Colors.SkyBlue); // 색상 원하는 걸로 바꾸시면 될듯
                    }
                }
                else if (flag == "ROW_X")
                {
                    DataGridRow row = (DataGridRow)DataGrid1.ItemContainerGenerator.ContainerFromIndex(irow);
                    if (row != null)
                    {
                        row.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#F78F8F")); // 색상 원하는 걸로 바꾸시면 될듯
                    }
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlCustList DataGridBackground Exception :" + ex.Message);
            }
        }

        // 셀의 위치를 통해 셀값을 가져오는 함수
        private DataGridCell GetCell(DataGrid dataGrid, int rowIndex, int columnIndex)
        {
            // ContainerFromIndex returns null for a row the grid has not generated, such as one
            // far out of view; in that case no cell is returned.
            DataGridRow rowContainer = (DataGridRow)dataGrid.ItemContainerGenerator.ContainerFromIndex(rowIndex);
            if (rowContainer != null)
            {
                DataGridCellsPresenter presenter = FindVisualChild<DataGridCellsPresenter>(rowContainer);
                // When the row exists but its cells are not yet in the visual tree, scrolling to
                // the row and column forces them to be created, and the search is repeated once.
                if (presenter == null)
                {
                    dataGrid.ScrollIntoView(rowContainer.Item, dataGrid.Columns[columnIndex]);
                    presenter = FindVisualChild<DataGridCellsPresenter>(rowContainer);
                }
                if (presenter != null)
                {
                    // columnIndex counts grid columns from 0, so the indexes passed in must follow
                    // the column order defined for DataGrid1.
                    return (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(columnIndex);
                }
            }
            return null;
        }

        // 셀의 위치를 통해 자식의 셀들을 가져오는 함수
        private T FindVisualChild<T>(DependencyObject obj) where T : DependencyObject
        {
            // Depth-first search that checks each child, then that child's subtree, before moving
            // to the next sibling. It returns the first descendant of type T, or null when none
            // exists.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is T)
                {
                    return (T)child;
                }
                else
                {
                    T childOfChild = FindVisualChild<T>(child);
                    if (childOfChild != null)
                    {
                        return childOfChild;
                    }
                }
            }
            return null;
        }

        // DataGrid 입력사항의 유효성점검을 위한 함수 (숫자, 시간 포맷, 소속, 캠페인구분, 멘트번호, 이미지가 있는지 등...)
        public bool IsValidData(string sdata, string flag)
        {
            try
            {
                // An empty or null value fails every check except IMG, because the image column is
                // optional.
                if (sdata == "" || sdata == null)
                {
                    return flag == "IMG";
                }

                // "연속" passes only the interval check and "무제한" only the number checks, which
                // are the columns whose save step converts these keywords.
                if ((sdata == "연속" && flag == "HH") || (sdata == "무제한" && flag == "NUMBER"))
                {
                    return true;
                }

                // MM takes hour:minute with a two-digit hour and minute from 00:00 to 23:59, plus
                // 24:00; 09:30 passes while 9:30 and 24:30 fail.
                if (flag == "MM")
                {
                    string TimePattern = "^((0[0-9]|1[0-9]|2[0-3]):([0-5][0-9])|24:00)$";
                    return Regex.IsMatch(sdata, TimePattern);
                }
                else if (flag == "CK")
                {
                    // CK and DT check the name against the cached department list, by campaign
                    // kind name and by department name respectively.
                    int index = ctrlCustList._arrDeptKindList.FindIndex(item => item.campkindnm == sdata);
                    return index >= 0;
                }
                else if (flag == "DT")
                {
                    int index = ctrlCustList._arrDeptKindList.FindIndex(item => item.deptgnm == sdata);
                    return index >= 0;
                }
                else if (flag == "HH")
                {
                    // HH takes hour:minute:second, such as 00:30:00 for a thirty-minute gap;
                    // 0:30:00 fails for lacking the leading zero.
                    string TimePattern = "^(0[0-9]|1[0-9]|2[0-3]):([0-5][0-9]):([0-5][0-9])$";
                    return Regex.IsMatch(sdata, TimePattern);
                }
                else if (flag == "NUMBER")
                {
                    // NUMBER takes one or more digits and nothing else, so callers remove unit
                    // suffixes first: 7일 becomes 7 before the check.
                    string numberPattern = "^\\d+$";
                    return Regex.IsMatch(sdata, numberPattern);
                }
                else if (flag == "IMG")
                {
                    // IMG passes only when the named file exists in the folder of the uploaded
                    // spreadsheet.
                    return File.Exists(excelFolderPath + "\\" + sdata);
                }
                else if (flag == "MENT")
                {
                    // MENT first requires digits, then a cached ment number with exactly the same
                    // text, so 07 does not match 7.
                    string numberPattern = "^\\d+$";
                    if (!Regex.IsMatch(sdata, numberPattern))
                    {
                        return false;
                    }

                    int index = ctrlCustList._arrMentList.FindIndex(item => item.mentcd == sdata);
                    return index >= 0;
                }

                // An unknown flag fails.
                return false;

            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlCustList IsValidData Exception :" + ex.Message);
                // Any exception counts as invalid.
                return false;
            }
        }

        // 업로드 시 입력사항에 대한 점검 실시 함수
        private void btnCheck_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The shared upload list is read directly, so the indexes here match the grid
                // rows.
                List<MOD_Define.CustInfo> orgCustInfo = updateCustData;

                string flag = "CELL"; // 값에 이상이 있을 시 셀에 "CELL"값으로 백그라운드 처리를 실시함.

                // The flag starts true and any failed field clears it. All rows and fields are
                // still checked, so every bad cell is painted in one pass.
                this.checkFlag = true;
                for (int x = 0; x < orgCustInfo.Count; x++)
                {
                    // The phone number is only checked for being present, not for its format.
                    if (orgCustInfo[x].telno == "" || orgCustInfo[x].telno == null)
                    {
                        DataGridBackground(x, 5, flag);
                        checkFlag = false;
                    }

                    if (!IsValidData(orgCustInfo[x].campkindnm, "CK"))
                    {
                        DataGridBackground(x, 1, flag);
                        checkFlag = false;
                    }

                    if (!IsValidData(orgCustInfo[x].deptnm, "DT"))
                    {
                        DataGridBackground(x, 2, flag);
                        checkFlag = false;
                    }

                    if (!IsValidData(orgCustInfo[x].stime, "MM"))
                    {
                        DataGridBackground(x, 6, flag);
                        checkFlag = false;
                    }

                    if (!IsValidData(orgCustInfo[x].etime, "MM"))
                    {
                        DataGridBackground(x, 7, flag);
                        checkFlag = false;
                    }

                    if (!IsValidData(orgCustInfo[x].timegap, "HH"))
                    {
                        DataGridBackground(x, 8, flag);
                        checkFlag = false;
                    }

                    // Unit suffixes are removed before the digit check: 7일 becomes 7 and 3회
                    // becomes 3, while 무제한 passes unchanged as the unlimited keyword.
                    if (!IsValidData(orgCustInfo[x].obdays.Replace("일", ""), "NUMBER"))
                    {
                        DataGridBackground(x, 9, flag);
                        checkFlag = false;
                    }

                    if (!IsValidData(orgCustInfo[x].trycnt.Replace("회", ""), "NUMBER"))
                    {
                        DataGridBackground(x, 10, flag);
                        checkFlag = false;
                    }

                    if (!IsValidData(orgCustInfo[x].custcount.Replace("회", ""), "NUMBER"))
                    {
                        DataGridBackground(x, 11, flag);
                        checkFlag = false;
                    }

                    if (!IsValidData(orgCustInfo[x].ment, "MENT"))
                    {
                        DataGridBackground(x, 12, flag);
                        checkFlag = false;
                    }

                    // An empty image name passes; a non-empty one must exist beside the
                    // spreadsheet.
                    if (!IsValidData(orgCustInfo[x].listimg, "IMG"))
                    {
                        DataGridBackground(x, 13, flag);
                        checkFlag = false;
                    }
                }

                // The message reflects the final flag, which btnSave_Click requires to be true.
                if (!this.checkFlag)
                {
                    MessageBox.Show("[점검완료X]-입력사항에서 잘못된 값이 있습니다. \r\n확인 부탁드립니다. ", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                }
                else
                {
                    MessageBox.Show("[점검완료O]-잘못된 값이 없습니다. 저장해주세요.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlCustList btnCheck_Click Exception :" + ex.Message);
            }
        }

        // 업로드 시 저장 버튼을 누른후
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Saving is refused unless the last check passed and nothing since then has
                // cleared the flag.
                if (this.checkFlag == false)
                {
                    MessageBox.Show("입력사항을 점검 하지 않았거나, 입력사항에서 잘못된 값이 있습니다. \r\n확인 부탁드립니다. ", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    return;
                }
                else
                {
                    string sSQL;
                    List<MOD_Define.CustInfo> orgCustInfo = updateCustData;

                    // The folder and the year-to-second timestamp are taken once, so every row of
                    // this save shares the same insert and update time.
                    string filepath = this.excelFolderPath;

                    string sCurrDate1 = DateTime.Now.ToString("yyyyMMddHHmmss");

                    int okCount = 0;
                    // Each row adds exactly one to either okCount or failCount.
                    int failCount = 0;

                    for (int i = 0; i < orgCustInfo.Count; i++)
                    {
                        MOD_Define.CustInfo custInfo1 = new MOD_Define.CustInfo();

                        custInfo1.campkindcd = orgCustInfo[i].campkindcd;
                        custInfo1.campkindnm = orgCustInfo[i].campkindnm;
                        custInfo1.deptcd = orgCustInfo[i].deptcd;
                        custInfo1.deptnm = orgCustInfo[i].deptnm;
                        // Hyphens, closing brackets and spaces are removed from the phone number,
                        // so 010-1234-5678 is saved as 01012345678.
                        custInfo1.telno = orgCustInfo[i].telno.Replace("-", "").Replace(")", "").Replace(" ", "");
                        // The save uses the stimeR and etimeR forms built by excelUpload with any
                        // colons removed, so 9:30 is stored as 093000.
                        custInfo1.stime = orgCustInfo[i].stimeR.Replace(":", "");
                        custInfo1.etime = orgCustInfo[i].etimeR.Replace(":", "");
                        custInfo1.custnm = orgCustInfo[i].custnm;
                        custInfo1.etc = orgCustInfo[i].etc;
                        custInfo1.timegap = Mod_etc.sec_return(orgCustInfo[i].timegap);

                        // 무제한 days is stored as 0; otherwise the 일 suffix is removed, so 7일 is
                        // stored as 7.
                        if (orgCustInfo[i].obdays == "무제한")
                        {
                            custInfo1.obdays = "0";
                        }
                        else
                        {
                            custInfo1.obdays = orgCustInfo[i].obdays.Replace("일", "");
                        }

                        string edaten;

                        // An obdays of 0 sets the end date 3650 days ahead; otherwise the end date
                        // is today plus that many days, so obdays 7 ends seven days after today. A
                        // non-numeric value makes double.Parse throw, which stops the save at this
                        // row.
                        if (custInfo1.obdays == "0")
                        {
                            edaten = DateTime.Today.AddDays(3650).ToString("yyyyMMdd");
                        }
                        else
                        {
                            edaten = DateTime.Today.AddDays(double.Parse(custInfo1.obdays)).ToString("yyyyMMdd");
                        }

                        // The start date is always the day of the save.
                        custInfo1.sdate = DateTime.Today.ToString("yyyyMMdd");
                        custInfo1.edate = edaten;

                        // The try count and daily count follow the same rule: 무제한 becomes 0 and
                        // the 회 suffix is removed.
                        if (orgCustInfo[i].trycnt == "무제한")
                        {
                            custInfo1.trycnt = "0";
                        }
                        else
                        {
                            custInfo1.trycnt = orgCustInfo[i].trycnt.Replace("회", "");
                        }

                        if (orgCustInfo[i].custcount == "무제한")
                        {
                            custInfo1.custcount = "0";
                        }
                        else
                        {
                            custInfo1.custcount = orgCustInfo[i].custcount.Replace("회", "");
                        }

                        custInfo1.ment = orgCustInfo[i].ment;

                        string campGubun;

                        // campGubun goes only into CAMP_KIND of the outbound queue: 2 for campaign
                        // kind code 5, 0 for every other code.
                        if (custInfo1.campkindcd == "5")
                        {
                            campGubun = "2";
                        }
                        else
                        {
                            campGubun = "0";
                        }



                        custInfo1.listimg = orgCustInfo[i].listimg;
                        // A non-empty image name is joined to the spreadsheet's folder, giving the
                        // local path that uploadData reads.
                        if (custInfo1.listimg != "")
                        {
                            custInfo1.listimg = filepath + "\\" + orgCustInfo[i].listimg;
                        }



                        // The customer key is the current time to the second, the login id and the
                        // row number from 001 up, so rows saved in the same second get different
                        // keys. It is used only when no customer with this phone number exists in
                        // the same group.
                        string sCustKey = DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + MOD_Define.gs_ID + "_" + (i + 1).ToString("000");

                        // 이미 있는 대상자인지 체크 함 있으면 UPDATE 없으면 INSERT에서 사용하기 위함
                        // $$ 이미 있는 대상자인 경우 이미지 경로를 가지고 있을 수 있음.


                        sSQL = " SELECT * FROM TB_CUST_INFO WHERE TELNO = '" + SqlStr(custInfo1.telno) + "'";
                        sSQL += " AND PRIMARY_GID = '" + SqlStr(MOD_Define.gs_GroupLoginCD) + "'  AND SECOND_GID = '" + SqlStr(MOD_Define.gs_GroupLoginCD2) + "' ";
                        // Looks for an existing customer by phone number within the same primary
                        // and second group. When the lookup returns 1, that customer's CUST_KEY
                        // replaces the generated key, so the image name, queue entry and log row
                        // all refer to the existing customer.
                        if (Mod_dbmySQL.myRs_Open(2, sSQL) == 1)
                        {
                            sCustKey = Convert.ToString(Mod_dbmySQL.myRs[2].Fields["CUST_KEY"].Value);


                            // The image is uploaded before the SQL is built so the returned server
                            // path can be stored. An upload failure returns an empty path, and
                            // then no image row is written.
                            if (custInfo1.listimg != "")
                            {
                                custInfo1.listimg = uploadData(sCustKey, custInfo1.listimg);
                            }
                            // 고객 정보 업데이트
                            sSQL = " UPDATE TB_CUST_INFO SET ";
                            // The update rewrites the schedule and counters, resets MAKE_CNT,
                            // CONCNT, the stop flag and the stop date, and sets RESULT to 1. It
                            // raises CUST_LEVEL by one, treating a missing level as 1: null
                            // becomes 2 and 3 becomes 4. The phone number and image path columns
                            // are left as they were.
                            sSQL += " UPDATEDATE = '" + sCurrDate1 + "', DEPT_GID = '" + SqlStr(custInfo1.deptcd) + "',  ";
                            sSQL += " CUST_NAME = '" + SqlStr(custInfo1.custnm) + "', TIME_CNT = '" + SqlStr(custInfo1.timegap) + "',  ";
                            sSQL += " TRY_CNT = '" + SqlStr(custInfo1.trycnt) + "', MENT_NO = '" + SqlStr(custInfo1.ment) + "',  ";
                            sSQL += " MAKE_CNT = '0', RESULT = '1',  ";
                            sSQL += " CUST_ETC = '" + SqlStr(custInfo1.etc) + "', MEMO = '" + SqlStr(custInfo1.memo) + "',  ";
                            sSQL += " OBDAYS = '" + SqlStr(custInfo1.obdays) + "', CONCNT = '0',  ";
                            sSQL += " CUST_COUNT = '" + SqlStr(custInfo1.custcount) + "', CUST_LEVEL = IFNULL(CUST_LEVEL,1) + 1, ";
                            sSQL += " STARTDATE = '" + custInfo1.sdate + "', STARTTIME = '" + SqlStr(custInfo1.stime) + "',  ";
                            sSQL += " ENDDATE = '" + custInfo1.edate + "', ENDTIME = '" + SqlStr(custInfo1.etime) + "',  ";
                            sSQL += " STOPYN = 'N', STOPDATE = ''";
                            sSQL += " WHERE CUST_KEY = '" + SqlStr(sCustKey) + "'";
                        }
                        else
                        {
                            // For a new customer the generated key names the image and the row.
                            // The insert stores IMG_PATH, starts MAKE_CNT and CONCNT at 0 and
                            // RESULT and CUST_LEVEL at 1, and uses the same timestamp for
                            // INSERTDATE and UPDATEDATE.
                            if (custInfo1.listimg != "")
                            {
                                custInfo1.listimg = uploadData(sCustKey, custInfo1.listimg);
                            }

                            // 이미 없는 대상자인 경우
                            sSQL = " INSERT INTO TB_CUST_INFO (CUST_KEY, PRIMARY_GID, SECOND_GID, DEPT_GID, CUST_NAME, ";
                            sSQL += " TELNO, IMG_PATH, TIME_CNT, TRY_CNT, INSERTID, ";
                            sSQL += " INSERTNAME, INSERTDATE, MAKE_CNT, RESULT, ";
                            sSQL += " MENT_NO, SERVER_CODE, CUST_ETC,  ";
                            sSQL += " UPDATEDATE, CUST_COUNT, OBDAYS, CONCNT, ";
                            sSQL += " STARTDATE, ENDDATE, STARTTIME, ENDTIME, CUST_LEVEL ) VALUES ( ";
                            sSQL += " '" + SqlStr(sCustKey) + "', '" + SqlStr(MOD_Define.gs_GroupLoginCD) + "', '" + SqlStr(MOD_Define.gs_GroupLoginCD2) + "', '" + SqlStr(custInfo1.deptcd) + "', '" + SqlStr(custInfo1.custnm) + "',";
                            sSQL += " '" + SqlStr(custInfo1.telno) + "', '" + SqlStr(custInfo1.listimg) + "', '" + SqlStr(custInfo1.timegap) + "', '" + SqlStr(custInfo1.trycnt) + "', '" + SqlStr(MOD_Define.gs_ID) + "',";
                            sSQL += " '" + SqlStr(MOD_Define.gs_Name) + "', '" + sCurrDate1 + "', '0', '1', ";
                            sSQL += " '" + SqlStr(custInfo1.ment) + "', '0', '" + SqlStr(custInfo1.etc) + "', ";
                            sSQL += " '" + sCurrDate1 + "', '" + SqlStr(custInfo1.custcount) + "', '" + SqlStr(custInfo1.obdays) + "', '0',";
                            sSQL += " '" + custInfo1.sdate + "', '" + custInfo1.edate + "', '" + SqlStr(custInfo1.stime) + "', '" + SqlStr(custInfo1.etime) + "', '1')";
                        }

                        // The image row, queue entry and insert log are written only when the
                        // customer write returns 1; otherwise the row is painted red and counted
                        // as failed.
                        if (Mod_dbmySQL.myRs_Execute(sSQL) == 1)
                        {
                            if (custInfo1.listimg != "")
                            {
                                // Each saved image adds a row linking the customer key to the
                                // uploaded path.
                                sSQL = "INSERT INTO TB_IMAGE_TABLE(CUST_KEY, IMG_PATH, INSERTDATE, INSERTID, INSERTNM) VALUES (";
                                sSQL += " '" + SqlStr(sCustKey) + "', '" + SqlStr(custInfo1.listimg) + "', '" + sCurrDate1 + "' , '" + SqlStr(MOD_Define.gs_ID) + "', '" + SqlStr(MOD_Define.gs_Name) + "') ";

                                if (Mod_dbmySQL.myRs_Execute(sSQL) == 1)
                                {
                                    Mod_etc.SQL_log("ctrlCustList 대상자저장-이미지 저장2");
                                }
                            }

                            // OB_QUEUE 에 데이터 넣기
                            sSQL = "SELECT * FROM TB_OB_QUEUE WHERE TELNO = '" + SqlStr(custInfo1.telno) + "' AND CUST_KEY = '" + SqlStr(sCustKey) + "'";
                            sSQL += " AND PRIMARY_GID = '" + SqlStr(MOD_Define.gs_GroupLoginCD) + "'  AND SECOND_GID = '" + SqlStr(MOD_Define.gs_GroupLoginCD2) + "' ";
                            // The queue is matched on phone number, customer key and group. An
                            // existing entry has MAKE_CNT, QTIME and RESULT reset and its gap, try
                            // count, ment and CAMP_KIND refreshed; a new entry is inserted with
                            // campaign code all.
                            if (Mod_dbmySQL.myRs_Open(2, sSQL) == 1)
                            {
                                sSQL = " UPDATE TB_OB_QUEUE SET ";
                                sSQL += " TIME_CNT = '" + SqlStr(custInfo1.timegap) + "', TRY_CNT = '" + SqlStr(custInfo1.trycnt) + "', ";
                                sSQL += " MAKE_CNT = '0', RESULT = '1', ";
                                sSQL += " QTIME = '0', MENT_NO = '" + SqlStr(custInfo1.ment) + "', ";
                                sSQL += " CAMP_KIND = '" + campGubun + "'";
                                sSQL += " WHERE CUST_KEY = '" + SqlStr(sCustKey) + "'";
                            }
                            else
                            {
                                sSQL = " INSERT INTO TB_OB_QUEUE (CAMPAIGN_CODE, PRIMARY_GID, CUST_KEY, TELNO, TIME_CNT, ";
                                sSQL += " TRY_CNT, MAKE_CNT, QTIME, RESULT, MENT_NO,";
                                sSQL += " INSERTDATE, CAMP_KIND, SECOND_GID ) VALUES (";
                                sSQL += " 'all', '" + SqlStr(MOD_Define.gs_GroupLoginCD) + "', '" + SqlStr(sCustKey) + "', '" + SqlStr(custInfo1.telno) + "', '" + SqlStr(custInfo1.timegap) + "',";
                                sSQL += " '" + SqlStr(custInfo1.trycnt) + "', '0', '0', '1', '" + SqlStr(custInfo1.ment) + "',";
                                sSQL += " '0', '" + campGubun + "', '" + SqlStr(MOD_Define.gs_GroupLoginCD2) + "') ";
                            }

                            // Success and the row's colour depend on the queue write, so a row
                            // whose customer write succeeded but whose queue write failed counts
                            // as failed.
                            if (Mod_dbmySQL.myRs_Execute(sSQL) == 1)
                            {
                                DataGridBackground(i, 0, "ROW_O");
                                okCount = okCount + 1;
                            } else {
                                DataGridBackground(i, 0, "ROW_X");
                                failCount = failCount + 1;
                            }

                            // TB_CUST_INSERT
                            sSQL = " INSERT INTO TB_CUST_INSERT (INSERTDATE, INSERTID, INSERTNM, PRIMARY_GID, SECOND_GID, DEPT_GID, CUST_KEY) VALUES (";
                            // This log row is written whenever the customer write succeeded,
                            // whatever the queue result, and its own outcome is not checked.
                            sSQL += " '" + sCurrDate1 + "', '" + SqlStr(MOD_Define.gs_ID) + "', '" + SqlStr(MOD_Define.gs_Name) + "', ";
                            sSQL += " '" + SqlStr(MOD_Define.gs_GroupLoginCD) + "', '" + SqlStr(MOD_Define.gs_GroupLoginCD2) + "', '" + SqlStr(custInfo1.deptcd) + "', '" + SqlStr(sCustKey) + "') ";
                            Mod_dbmySQL.myRs_Execute(sSQL);

                        } else {
                            DataGridBackground(i, 0, "ROW_X");
                            failCount = failCount + 1;
                        }
                    }


                    // okCount plus failCount equals the number of uploaded rows unless an
                    // exception cut the loop short.
                    MessageBox.Show("등록을 완료 했습니다. \r\n등록성공[ " + okCount + " ]\r\n등록실패[ " + failCount + " ]확인 부탁드립니다. ", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    // Clearing the flag means saving the same list again needs another check.
                    this.checkFlag = false;
                }
            }
            catch (Exception ex)
            {
                // Rows before the failure may already be saved, so saving again needs a new check.
                this.checkFlag = false;
                MessageBox.Show("저장 중 오류가 발생했습니다: " + ex.Message, MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                Mod_etc.SQL_log("ctrlCustList btnSave_Click Exception :" + ex.Message);
            }
        }
        #endregion



        #region Http uploadData

        // 저장 클릭시 이미지 업로드 처리를 위한 함수
        private string uploadData(string custkey, string imgpath)
        {
            try
            {
                // An empty path returns an empty string without touching the disk.
                if (imgpath == "")
                {
                    return "";
                }

                string filePath = imgpath;
                var dic = new System.Collections.Specialized.NameValueCollection();

                string description = "";

                // The whole file is read into memory first, so the local file is not kept open
                // during the upload.
                using (MemoryStream stream = new MemoryStream(File.ReadAllBytes(filePath)))
                {
                    var image = new BitmapImage();

                    image.BeginInit();
                    image.StreamSource = stream;
                    // OnLoad decodes the image during EndInit, so the preview in imgPicSave stays
                    // valid after the stream is disposed.
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    image.EndInit();
                    imgPicSave.Source = image;

                    List<string> dirList = filePath.Split(new char[] { '\\' }).ToList<string>();
                    string fileName = custkey + "_" + MOD_Define.gs_GroupLoginCD2 + "_" + dirList[dirList.Count - 1];
                    // Backslashes in the returned server path become forward slashes before the
                    // path is stored in the customer and image tables.
                    return Mod_etc.HttpUploadFile(stream, fileName, description, dic, "", MOD_Define.gs_GroupLoginCD2).Replace("\\", "/");
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlCustList btnSave_Click Exception :" + ex.Message);
                // Any failure yields an empty path, which the save treats as no image.
                return "";
            }
        }
        #endregion
    }
}
