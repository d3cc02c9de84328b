/*
 * Loads a chosen customer record into this form and manages that customer's stored images.
 * selectCustInfo finds the record's campaign and department codes in _arrCampKindList and
 * _arrDeptKindList. For each outbound setting it then checks either the "department default" radio
 * button or an explicit value, and finally calls selectIMGData. selectIMGData reads TB_IMAGE_TABLE
 * through recordset slot 0 of Mod_dbmySQL, fills DataGrid1 newest first, and passes the newest
 * path to IMGDown, which downloads it into imgPic and imgPicSave. The delete button removes the
 * selected grid row and reloads through selectIMGData.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using System.Net.Http;
using System.Net;

namespace AWCS
{
    /// <summary>
    /// ctrlCustInfo.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ctrlCustInfo : UserControl
    {
        // 고객정보 선택
        public void selectCustInfo(MOD_Define.CustInfo custInfo)
        {
            try
            {
                CheckcustInfo = custInfo;
                // custkey is read here, before the null check below, so a null argument ends up in
                // the catch block.
                _ctrlCust.SelectCusyKey = custInfo.custkey;

                // 선택한곳이 있으면
                if (custInfo != null)
                {
                    flagoverlapping = true;

                    // 캠페인 구분별 코드
                    string searchStr = custInfo.campkindcd;                                            // 찾을 문자열

                    int index = _arrCampKindList.FindIndex(item => item.kind1cd == searchStr);      // 찾으면 인덱스번호, 못 찾으면 -1 반환

                    // Only a match past the first entry changes the selection; a match at position
                    // 0 or no match (-1) leaves cboCampKind as it was.
                    if (index > 0)
                    {
                        this.cboCampKind.SelectedIndex = index;     // 분류 (해당 분류의 유형 목록을 다시 불러옴)
                    }

                    // 담당부서별 코드
                    searchStr = custInfo.deptcd;                                                       // 찾을 문자열

                    index = _arrDeptKindList.FindIndex(item => item.deptgid == searchStr);          // 찾으면 인덱스번호, 못 찾으면 -1 반환

                    // When no department matches, index is forced to 0, so every later default
                    // comparison uses _arrDeptKindList[0]. For example, an unknown deptcd gives
                    // FindIndex -1, then index 0.
                    if (index > 0)
                    {
                        this.cboDeptKind.SelectedIndex = index;     // 담당부서명
                    }
                    else
                    {
                        this.cboDeptKind.SelectedIndex = 0;         // 담당부서명
                        index = 0;                                  // 유형이 없으면 "전체" 항목과 비교 (기본값 없음)
                    }

                    this.txtCustNM.Text = custInfo.custnm; // 업체명
                    this.txtEtc.Text = custInfo.etc; // 기타사항
                    this.txtTelno.Text = custInfo.telno;   // 전화번호
                    this.txtMemo.Text = custInfo.memo; // 메모

                    ////-----------------------------------------------
                    // '아웃바운드전용 발신시간
                    if (this._arrDeptKindList[index].stime == custInfo.stimeR.Replace(":", ""))
                    {
                        this.rdoSTime1.IsChecked = true;
                    }
                    else
                    {
                        // The hour is the first two characters of stime and is used as a position
                        // in cboSTime.Items. For example, "11:00" gives "11", so item 11 is shown.
                        string cboStimeResult = custInfo.stime.Substring(0, 2);   // 시작시간이 11:00 일때 => 11 으로 들어가있음 그래서 

                        int cboTimeNumber = int.Parse(cboStimeResult);     // string cboTime -> int cboTimeNumber

                        this.rdoSTime2.IsChecked = true;

                        this.cboSTime.Text = (string)cboSTime.Items[cboTimeNumber];
                    }

                    ////-----------------------------------------------
                    // ~'아웃바운드전용 발신종료 시
                    if (this._arrDeptKindList[index].etime == custInfo.etimeR.Replace(":", ""))
                    {
                        this.rdoETime1.IsChecked = true;
                    }
                    else
                    {
                        string cboEtimeResult = custInfo.etime.Substring(0, 2);   // 종료시간이 11:00 일때 => 11 으로 들어가있음 그래서 

                        int cboTimeNumber = int.Parse(cboEtimeResult);     // string cboTime -> int cboTimeNumber

                        this.rdoETime2.IsChecked = true;

                        this.cboETime.Text = (string)cboETime.Items[cboTimeNumber];

                    }

                    ////-----------------------------------------------
                    // ~'아웃바운드전용 재시도(콜백) 시간
                    string secResult = Mod_etc.sec_return(custInfo.timegap);

                    // secResult is compared with the department's timegap. The string "1" picks
                    // the third option instead of an explicit time.
                    if (this._arrDeptKindList[index].timegap == secResult)
                    {
                        this.rdoGapTime1.IsChecked = true;
                    }
                    else if (secResult == "1")
                    {
                        this.rdoGapTime3.IsChecked = true; // "초단위, 설정서버 참조로 설정될때" 
                    }
                    else
                    {
                        this.rdoGapTime2.IsChecked = true;
                        // timegap is expected as three colon-separated numbers, and each one is a
                        // position in its combo. For example, "01:30:00" selects hour item 1,
                        // minute item 30 and second item 0. Fewer than three parts throws into the
                        // catch.
                        string[] gaptime = custInfo.timegap.Split(':');

                        cboGapTimeH.Text = (string)cboGapTimeH.Items[int.Parse(gaptime[0])];
                        cboGapTimeM.Text = (string)cboGapTimeM.Items[int.Parse(gaptime[1])];
                        cboGapTimeS.Text = (string)cboGapTimeS.Items[int.Parse(gaptime[2])];
                    }

                    ////-----------------------------------------------
                    // ~'아웃바운드전용 미션처리기간(일)
                    if ("0" == custInfo.obdays.Replace("일", "").Replace("무제한", "0"))
                    {
                        this.rdoOBDays1.IsChecked = true;
                        this.txtOBdays.Text = "";
                    }
                    else
                    {
                        this.rdoOBDays2.IsChecked = true;
                        this.txtOBdays.Text = custInfo.obdays.Replace("일", "");
                    }
                    ////-----------------------------------------------
                    // ~'아웃바운드전용 미션처리시도 횟수(일)
                    if (custInfo.trycnt.Replace("무제한", "") == "")
                    {
                        this.rdoTrycnt1.IsChecked = true;
                        this.txtTrycnts.Text = "";
                    }
                    else
                    {
                        this.rdoTrycnt2.IsChecked = true;
                        this.txtTrycnts.Text = custInfo.trycnt.Replace("회", "");
                    }
                    ////-----------------------------------------------
                    // ~'아웃바운드전용 유효호 종료 횟수(건)
                    if (custInfo.custcount == "무제한")
                    {
                        this.rdoConcnt1.IsChecked = true;
                        this.txtConcnts.Text = "";
                    }
                    else
                    {
                        this.rdoConcnt2.IsChecked = true;
                        this.txtConcnts.Text = custInfo.custcount.Replace("회", "");
                    }

                    ////-----------------------------------------------
                    // '상담원 멘트구분
                    if (this._arrDeptKindList[index].ment == custInfo.ment)
                    {
                        this.rdoMent1.IsChecked = true;
                    }
                    else
                    {
                        // 멘트코드로 찾기
                        searchStr = custInfo.ment;                                      // 찾을 문자열

                        int indexMent = _arrMentList.FindIndex(item => item.mentcd == searchStr);           // 찾으면 인덱스번호, 못 찾으면 -1 반환

                        this.rdoMent2.IsChecked = true;

                        // A match at position 0 and no match both fall back to the first cboMent
                        // item.
                        if (indexMent > 0)
                        {
                            this.cboMent.Text = (string)cboMent.Items[indexMent];     // 상담원멘트
                        }
                        else
                        {
                            this.cboMent.Text = (string)cboMent.Items[0];     // 상담원멘트
                        }
                    }

                    // Images are loaded last, so any exception in the fields above skips the image
                    // reload.
                    this.selectIMGData(custInfo.custkey);
                }
            }
            catch (Exception e)
            {
                // Controls filled before the failure keep their new values and later ones keep
                // their old values, so the user is told the form is incomplete.
                MessageBox.Show("조회 중 오류가 발생했습니다: " + e.Message, MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                Mod_etc.SQL_log("ctrlCustInfo selectCustInfo Exception :" + e.Message);

            }           
        }

        private void selectIMGData(string custkey)
        {
            try
            {
                // The grid and both images are reset first, so a failed or empty query leaves the
                // default image and an empty grid.
                this.DataGrid1.ItemsSource = null;

                this.imgPic.Source = new BitmapImage(new Uri(defaultImagePath, UriKind.RelativeOrAbsolute));
                this.imgPicSave.Source = new BitmapImage(new Uri(defaultImagePath, UriKind.RelativeOrAbsolute));

                // SQL
                string strSQL = " SELECT * FROM TB_IMAGE_TABLE WHERE CUST_KEY = '" + EscapeSql(custkey) + "' ORDER BY INSERTDATE DESC ";

                // A result of 1 from myRs_Open is taken as success; any other value leaves the
                // reset state from above.
                if (Mod_dbmySQL.myRs_Open(0, strSQL) == 1)
                {
                    _arrImageList = new List<MOD_Define.arrImageList>();

                    // 내용을 하나씩 Read함.
                    for (int ii = 0; ii < Mod_dbmySQL.myRs[0].RecordCount; ii++)
                    {
                        string Inseretdt = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["INSERTDATE"].Value);
                        // INSERTDATE is stored as yyyyMMddHHmmss and shown as yyyy-MM-dd HH:mm:ss.
                        // The inserts run from the highest offset down, so each earlier offset
                        // still points into the original digits. A value shorter than 12
                        // characters throws.
                        Inseretdt = Inseretdt.Insert(12, ":").Insert(10, ":").Insert(8, " ").Insert(6, "-").Insert(4, "-");

                        MOD_Define.arrImageList arrImageListDetail = new MOD_Define.arrImageList()
                        {
                            insertdt = Inseretdt,
                            imgpath = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["IMG_PATH"].Value)
                        };

                        // custkey is kept on each row because the delete handler needs it to build
                        // its WHERE clause.
                        arrImageListDetail.custkey = custkey;

                        _arrImageList.Add(arrImageListDetail);

                        Mod_dbmySQL.myRs[0].MoveNext();
                    }

                    this.DataGrid1.ItemsSource = _arrImageList;
                    // Refresh forces the grid to redraw even when it is rebound to a list object
                    // it already displayed.
                    this.DataGrid1.Items.Refresh();

                    // 이미지 로드
                    this.IMGDown(_arrImageList[0].imgpath);
                }
            }
            catch (Exception e)
            {
                Mod_etc.SQL_log("ctrlCustInfo selectIMGData Exception :" + e.Message);
            }
        }

        private void IMGDown(string url)
        {
            try
            {
                // An empty path shows the default image on both controls and makes no request.
                if (url == "")
                {
                    this.imgPic.Source = new BitmapImage(new Uri(defaultImagePath, UriKind.RelativeOrAbsolute));
                    this.imgPicSave.Source = new BitmapImage(new Uri(defaultImagePath, UriKind.RelativeOrAbsolute));
                    return;
                }

                string imgUrl;

                // Stored paths may or may not already start with "/IMAGE/". For example, "a.jpg"
                // and "/IMAGE/a.jpg" both become gs_IMGDownURL + "/IMAGE/a.jpg".
                if (!url.StartsWith("/IMAGE/", StringComparison.Ordinal))
                {
                    imgUrl = MOD_Define.gs_IMGDownURL + "/IMAGE/" + url;
                }
                else
                {
                    imgUrl = MOD_Define.gs_IMGDownURL + url;
                }
                         

                using (WebClient wc = new WebClient())
                {
                    // DownloadData runs synchronously, so the UI waits until the whole image has
                    // arrived.
                    using (MemoryStream ms = new MemoryStream(wc.DownloadData(imgUrl)))
                    {
                        BitmapImage bi = new BitmapImage();
                        bi.BeginInit();
                        bi.StreamSource = ms;
                        // OnLoad decodes the full image during EndInit. This is required because
                        // the MemoryStream is disposed when the using block ends, and later reads
                        // from it would fail.
                        bi.CacheOption = BitmapCacheOption.OnLoad;
                        bi.EndInit();
                        this.imgPic.Source = bi;
                        // Both controls share the same decoded BitmapImage.
                        this.imgPicSave.Source = bi;
                    }
                }
            }
            catch (Exception e)
            {
                this.imgPic.Source = new BitmapImage(new Uri(defaultImagePath, UriKind.RelativeOrAbsolute));
                Mod_etc.SQL_log("ctrlCustInfo IMGDown Exception :" + e.Message);
            }
        }

        private void btnImgDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Without a selected row the handler does nothing.
                MOD_Define.arrImageList selectedImage = this.DataGrid1.SelectedItem as MOD_Define.arrImageList;

                if (selectedImage != null)
                {
                    string custKey = selectedImage.custkey;
                    string imgPath = selectedImage.imgpath;
                    // This undoes the display formatting from selectIMGData and turns insertdt
                    // back into the stored 14-digit INSERTDATE value for matching.
                    string insertDt = selectedImage.insertdt.Replace(" ", "").Replace("-", "").Replace(":", "");

                    string strSQL = " DELETE FROM TB_IMAGE_TABLE ";
                    strSQL = strSQL + " WHERE CUST_KEY = '" + EscapeSql(custKey) + "'";
                    strSQL = strSQL + " AND IMG_PATH = '" + EscapeSql(imgPath) + "'";
                    // All three columns together identify the row, so only the image with this
                    // customer, path and timestamp is targeted.
                    strSQL = strSQL + " AND INSERTDATE = '" + EscapeSql(insertDt) + "'";

                    if (Mod_dbmySQL.myRs_Execute(strSQL) == 1)
                    {
                        MessageBox.Show("해당 이미지가 삭제 되었습니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                        // Reloading rebuilds the grid and shows the newest remaining image. If
                        // none remain, the default image stays.
                        selectIMGData(custKey);
                    }
                    else
                    {
                        MessageBox.Show("이미지가 삭제되지 않았습니다. 다시 한번 확인 부탁드립니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged, so the user sees no message when an exception occurs
                // here.
                Mod_etc.SQL_log("ctrlCustInfo btnImgDelete_Click Exception :" + ex.Message);
            }
        }
    }
}
