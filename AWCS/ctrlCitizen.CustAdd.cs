/*
 * Registers the citizens selected in the list as outbound-call customers, one at a time, in the
 * MySQL tables reached through Mod_dbmySQL. For each selected item it copies calling settings from
 * the matching department row and checks whether the phone number already has a matching customer
 * row. It then inserts a new customer and queue row, or updates the existing customer and its
 * queue entry. Images are downloaded from gs_IMGDownURL and re-uploaded under the customer key
 * before the rows are written, and each registered item is logged to TB_CUST_INSERT. SqlText
 * escapes the text values placed inside the quoted SQL literals.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace AWCS
{
    /// <summary>
    /// ctrlCitizen.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ctrlCitizen : UserControl
    {
        /// <summary>
        /// Handles the register-customer menu item. Processing stops at the first cancelled prompt
        /// or failed write. Rows written for earlier items, or earlier in the same item, stay in
        /// place.
        /// </summary>
        private async void MenuItemCustAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only items with IsSelected set are registered, in list order. If _arrCitizenList
                // is null this is null, and the foreach below throws into the catch.
                List<MOD_Define.CitizenInfo> citizenListSelected = _arrCitizenList?.Where(item => item.IsSelected).ToList();


                string sSQL;
                string strCustKey = "";
                // Holds the path returned by the most recent upload; each image overwrites it.
                string imgPath = "";

                // One instance is reused for every item; each field read later is reassigned from
                // the department row on every pass.
                MOD_Define.CustInfo _custInfo = new MOD_Define.CustInfo();

                string campkind;

                // Taken once, so all items in one click share the same fourteen-digit timestamp
                // for new keys, INSERTDATE and UPDATEDATE values.
                string _date = DateTime.Now.ToString("yyyyMMddHHmmss");

                foreach (MOD_Define.CitizenInfo item in citizenListSelected)
                {

                    // If no department matches DEPT_GID, FindIndex returns -1 and the indexer
                    // below throws, which ends the whole loop through the catch.
                    int index = _arrDeptKindList.FindIndex(deptItem => deptItem.deptgid == item.DEPT_GID);

                    _custInfo.stime = _arrDeptKindList[index].stime;
                    _custInfo.etime = _arrDeptKindList[index].etime;
                    _custInfo.timegap = _arrDeptKindList[index].timegap;

                    _custInfo.obdays = _arrDeptKindList[index].days;

                    string _enddate;
                    // An OBDAYS of "0" is turned into an end date 3650 days after today. Any other
                    // value is parsed as a day count, so "30" gives today plus 30 days in yyyyMMdd
                    // form. A non-numeric value makes Double.Parse throw.
                    if (_custInfo.obdays == "0")
                    {
                        DateTime endDay = DateTime.Today;
                        endDay = endDay.AddDays(3650); // today 날짜로부터 원하는 날짜 더해서 날짜계산
                        _enddate = endDay.ToString("yyyyMMdd");

                    }
                    else
                    {
                        DateTime endDay = DateTime.Today;
                        endDay = endDay.AddDays(Double.Parse(_custInfo.obdays)); // today 날짜로부터 원하는 날짜 더해서 날짜계산
                        _enddate = endDay.ToString("yyyyMMdd");
                    }

                    _custInfo.sdate = DateTime.Today.ToString("yyyyMMdd");
                    _custInfo.edate = _enddate;

                    _custInfo.trycnt = _arrDeptKindList[index].trycnt;

                    _custInfo.custcount = _arrDeptKindList[index].cust_count;
                    _custInfo.ment = _arrDeptKindList[index].ment;
                    _custInfo.deptcd = _arrDeptKindList[index].deptgid;
                    _custInfo.campkindcd = _arrDeptKindList[index].campkind;

                    // Department campaign kind "5" is written to the queue as CAMP_KIND "2"; every
                    // other kind becomes "0".
                    if (_custInfo.campkindcd == "5")
                    {
                        campkind = "2";
                    }
                    else
                    {
                        campkind = "0";
					}


                    // Looks for a row with the same phone number, dashes removed, with RESULT '2'
                    // under the current primary and secondary group codes.
                    sSQL = "SELECT * FROM TB_CUST_INFO WHERE TELNO = '" + SqlText(item.TELNO.Replace("-", "")) + "' AND RESULT = '2' ";
                    sSQL = sSQL + " AND PRIMARY_GID = '" + MOD_Define.gs_GroupLoginCD + "'  AND SECOND_GID = '" + MOD_Define.gs_GroupLoginCD2 + "' ";

                    // Reset at the start of each item from _custInfo.custkey, which nothing in
                    // this method assigns, so a key found or built for the previous item is
                    // replaced.
                    strCustKey = _custInfo.custkey;

                    // A match needs a decision from the user; without one, strCustKey keeps its
                    // reset value.
                    if (Mod_dbmySQL.myRs_Open(0, sSQL) == 1)
                    {

                        // Cancel ends the whole loop, so neither this item nor any later selected
                        // item is registered, logged or cleared.
                        if (MessageBox.Show("해당 대상자에 대해 발신중입니다.\r\n그래도 등록하시겠습니까?", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
                        {
                            break;
                        }
                        else
                        {
                            // Confirming reuses the CUST_KEY of the first matching row, which
                            // sends this item down the update branch below.
                            strCustKey = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["CUST_KEY"].Value);
                        }

                    }

                    // No key means a new customer: a key is built, images are uploaded under it,
                    // and then the customer and queue rows are inserted.
                    if (strCustKey == "" || strCustKey == null)
                    {
                        
                        // The key joins the click timestamp, the login ID and the item's 1-based
                        // position in the selection, padded to three digits, so the third selected
                        // item ends in "_003".
                        strCustKey = _date + "_" + MOD_Define.gs_ID + "_" + (citizenListSelected.IndexOf(item) + 1).ToString("000");

                        string changeIMG, originIMG, imgPathInsertURL, imgPathInsertURL2;
                        imgPathInsertURL = "";
                        imgPathInsertURL2 = "";
                        changeIMG = item.IMG_PATH;
                        originIMG = item.IMG_PATH2;

                        // The last '/'-separated segment of each image path becomes the file-name
                        // part of the upload name; the result is kept in the notInsetIMGFile
                        // fields.
                        var pathParts = item.IMG_PATH.Split('/');
                        notInsetIMGFile = pathParts[pathParts.Length - 1];

                        var pathParts2 = originIMG.Split('/');
                        notInsetIMGFile2 = pathParts2[pathParts2.Length - 1];

                        using (System.Net.WebClient wc = new System.Net.WebClient())
                        {
                            // An empty path skips both download and upload. A path not already
                            // starting with "/IMAGE/" gets that prefix before the base URL, so
                            // "a/b.jpg" becomes gs_IMGDownURL + "/IMAGE/a/b.jpg".
                            if (changeIMG != "")
                            {
                                if (changeIMG.Substring(0, 7) != "/IMAGE/")
                                {
                                    imgPathInsertURL = MOD_Define.gs_IMGDownURL + "/IMAGE/" + changeIMG;
                                }
                                else
                                {
                                    imgPathInsertURL = MOD_Define.gs_IMGDownURL + changeIMG;
                                }

                                // The downloaded bytes are wrapped in a MemoryStream. With OnLoad
                                // caching, EndInit decodes the whole stream as a bitmap, so bytes
                                // that are not an image throw here before any upload.
                                using (MemoryStream stream = new MemoryStream(wc.DownloadData(imgPathInsertURL)))
                                {
                                    System.Windows.Media.Imaging.BitmapImage bitmapImage = new System.Windows.Media.Imaging.BitmapImage();
                                    bitmapImage.BeginInit();
                                    bitmapImage.StreamSource = stream;
                                    bitmapImage.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                                    bitmapImage.EndInit();

                                    System.Collections.Specialized.NameValueCollection nameValueCollection = new System.Collections.Specialized.NameValueCollection();
                                    string stringData = "";
                                    string fileName = notInsetIMGFile;

                                    // Upload name is key, secondary group code and file name
                                    // joined by underscores, for example "KEY_G2_photo.jpg".
                                    string sendfileName = strCustKey + "_" + MOD_Define.gs_GroupLoginCD2 + "_" + fileName;

                                    // Backslashes in the returned server path are turned into
                                    // forward slashes. An empty result means no TB_IMAGE_TABLE row
                                    // is written for this image.
                                    imgPath = Mod_etc.HttpUploadFile(stream, sendfileName, stringData, nameValueCollection, "", MOD_Define.gs_GroupLoginCD2).Replace("\\", "/");
                                    if (imgPath != "")
                                    {
                                        sSQL = "INSERT INTO TB_IMAGE_TABLE(CUST_KEY, IMG_PATH, INSERTDATE, INSERTID, INSERTNM) VALUES (";
                                        sSQL = sSQL + " '" + strCustKey + "', '" + SqlText(imgPath) + "', '" + _date + "' , '" + MOD_Define.gs_ID + "', '" + MOD_Define.gs_Name + "') ";

                                        // An image-row failure is only logged; registration of the
                                        // customer carries on.
                                        if (Mod_dbmySQL.myRs_Execute(sSQL) == 1)
                                        {
                                            Mod_etc.SQL_log("ctrlCustInfo 대상자저장-이미지 저장");
                                        }
                                        else
                                        {
                                            Mod_etc.SQL_log("실패1");
                                        }

                                    }
                                    else
                                    {
                                        imgPath = "";
                                    }
                                }
                            }
                            // The original image (IMG_PATH2) follows the same steps, so when both
                            // paths are set the key gets two TB_IMAGE_TABLE rows.
                            if (originIMG != "")
                            {
                                if (originIMG.Substring(0, 7) != "/IMAGE/")
                                {
                                    imgPathInsertURL2 = MOD_Define.gs_IMGDownURL + "/IMAGE/" + originIMG;
                                }
                                else
                                {
                                    imgPathInsertURL2 = MOD_Define.gs_IMGDownURL + originIMG;
                                }

                                using (MemoryStream stream = new MemoryStream(wc.DownloadData(imgPathInsertURL2)))
                                {
                                    System.Windows.Media.Imaging.BitmapImage bitmapImage = new System.Windows.Media.Imaging.BitmapImage();
                                    bitmapImage.BeginInit();
                                    bitmapImage.StreamSource = stream;
                                    bitmapImage.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                                    bitmapImage.EndInit();

                                    System.Collections.Specialized.NameValueCollection nameValueCollection = new System.Collections.Specialized.NameValueCollection();
                                    string stringData = "";
                                    string fileName = notInsetIMGFile2;

                                    string sendfileName = strCustKey + "_" + MOD_Define.gs_GroupLoginCD2 + "_" + fileName;

                                    imgPath = Mod_etc.HttpUploadFile(stream, sendfileName, stringData, nameValueCollection, "", MOD_Define.gs_GroupLoginCD2).Replace("\\", "/");
                                    if (imgPath != "")
                                    {
                                        sSQL = "INSERT INTO TB_IMAGE_TABLE(CUST_KEY, IMG_PATH, INSERTDATE, INSERTID, INSERTNM) VALUES (";
                                        sSQL = sSQL + " '" + strCustKey + "', '" + SqlText(imgPath) + "', '" + _date + "' , '" + MOD_Define.gs_ID + "', '" + MOD_Define.gs_Name + "') ";

                                        if (Mod_dbmySQL.myRs_Execute(sSQL) == 1)
                                        {
                                            Mod_etc.SQL_log("ctrlCustInfo 대상자저장-이미지 저장");
                                        }
                                        else
                                        {
                                            Mod_etc.SQL_log("실패1");
                                        }

                                    }
                                    else
                                    {
                                        imgPath = "";
                                    }
                                }
                            }
                        }

                        // New customer row: RESULT '1', MAKE_CNT and CONCNT '0', CUST_LEVEL '1',
                        // and empty CUST_NAME and MEMO. IMG_PATH stores the item's own path, not
                        // the uploaded one.
                        sSQL = " INSERT INTO TB_CUST_INFO (CUST_KEY, PRIMARY_GID, SECOND_GID, DEPT_GID, CUST_NAME, ";
                        sSQL = sSQL + " TELNO, IMG_PATH, TIME_CNT, TRY_CNT, INSERTID, ";
                        sSQL = sSQL + " INSERTNAME, INSERTDATE, MAKE_CNT, RESULT, ";
                        sSQL = sSQL + " MENT_NO, SERVER_CODE, CUST_ETC, MEMO, ";
                        sSQL = sSQL + " UPDATEDATE, CUST_COUNT, OBDAYS, CONCNT, ";
                        sSQL = sSQL + " STARTDATE, ENDDATE, STARTTIME, ENDTIME, CUST_LEVEL ) VALUES ( ";
                        sSQL = sSQL + " '" + strCustKey + "', '" + MOD_Define.gs_GroupLoginCD + "', '" + MOD_Define.gs_GroupLoginCD2 + "', '" + SqlText(item.DEPT_GID) + "', '', ";

                        sSQL = sSQL + " '" + SqlText(item.TELNO.Replace("-", "")) + "', '" + SqlText(item.IMG_PATH) + "', '" + _custInfo.timegap +
                            "', '" + _custInfo.trycnt + "', '" + MOD_Define.gs_ID + "',";

                        sSQL = sSQL + " '" + MOD_Define.gs_Name + "', '" + _date + "', '0', '1', ";
                        sSQL = sSQL + " '" + _custInfo.ment + "', '0', '" + SqlText(item.CUST_ETC) + "', '', ";
                        sSQL = sSQL + " '" + _date + "', '" + _custInfo.custcount + "', '" + _custInfo.obdays + "', '0',";
                        sSQL = sSQL + " '" + _custInfo.sdate + "', '" + _custInfo.edate + "', '" + _custInfo.stime + "', '" + _custInfo.etime + "', '1')";

                        // The queue row is written only after the customer insert reports 1, and
                        // it shares the same CUST_KEY and phone number.
                        if (Mod_dbmySQL.myRs_Execute(sSQL) == 1)
                        {

                            sSQL = " INSERT INTO TB_OB_QUEUE (CAMPAIGN_CODE, PRIMARY_GID, CUST_KEY, TELNO, TIME_CNT, ";
                            sSQL = sSQL + " TRY_CNT, MAKE_CNT, QTIME, RESULT, MENT_NO,";
                            sSQL = sSQL + " INSERTDATE, CAMP_KIND, SECOND_GID ) VALUES (";

                            // The queue entry is filed under campaign code 'all' with MAKE_CNT,
                            // QTIME and INSERTDATE all '0' and RESULT '1'.
                            sSQL = sSQL + " 'all', '" + MOD_Define.gs_GroupLoginCD + "', '" + strCustKey + "', '" + SqlText(item.TELNO.Replace("-", "")) + "', " +
                                   "'" + _custInfo.timegap + "',";

                            sSQL = sSQL + " '" + _custInfo.trycnt + "', '0', '0', '1', '" + _custInfo.ment + "',";
                            sSQL = sSQL + " '0', '" + campkind + "', '" + MOD_Define.gs_GroupLoginCD2 + "') ";

                            if (Mod_dbmySQL.myRs_Execute(sSQL) == 1)
                            {
                                // Each item that succeeds shows its own confirmation. The 300 ms
                                // sleep runs on the UI thread before the main window switches to
                                // its second tab.
                                MessageBox.Show("등록이 완료 되었습니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);

                                System.Threading.Thread.Sleep(300);
                                _windowMain.tabControl.SelectedIndex = 1;
                            }
                            else
                            {
                                // A failed queue insert stops the loop; the TB_CUST_INFO row
                                // inserted just before is not removed here.
                                MessageBox.Show("등록이 완료 되지 않았습니다. 다시 한번 확인 부탁드립니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                                break;
                            }

                            


                        }
                        else
                        {
                            MessageBox.Show("등록이 완료 되지 않았습니다. 다시 한번 확인 부탁드립니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                            break;
                        }
                        
                    }
                    else
                    {

                        // Existing-key branch: images are uploaded under the existing key, the
                        // customer row is reset for another round, and its queue entry is updated
                        // or created.
                        string changeIMG, originIMG;
                        string imgPathInsertURL, imgPathInsertURL2;
                        imgPathInsertURL = "";
                        imgPathInsertURL2 = "";

                        changeIMG = item.IMG_PATH;
                        originIMG = item.IMG_PATH2;

                        if (changeIMG != "")
                        {
                            // Same URL rule as the new-key branch, applied before the download
                            // block.
                            if (changeIMG.Substring(0, 7) != "/IMAGE/")
                            {
                                imgPathInsertURL = MOD_Define.gs_IMGDownURL + "/IMAGE/" + changeIMG;
                            }
                            else
                            {
                                imgPathInsertURL = MOD_Define.gs_IMGDownURL + changeIMG;
                            }
                        }
                        if (originIMG != "")
                        {
                            if (originIMG.Substring(0, 7) != "/IMAGE/")
                            {
                                imgPathInsertURL2 = MOD_Define.gs_IMGDownURL + "/IMAGE/" + originIMG;
                            }
                            else
                            {
                                imgPathInsertURL2 = MOD_Define.gs_IMGDownURL + originIMG;
                            }
                        }

                        var pathParts = item.IMG_PATH.Split('/');
                        notInsetIMGFile = pathParts[pathParts.Length - 1];

                        var pathParts2 = item.IMG_PATH2.Split('/');
                        notInsetIMGFile2 = pathParts2[pathParts2.Length - 1];

                        using (System.Net.WebClient wc = new System.Net.WebClient())
                        {
                            // This if has no braces and governs the using block that follows, so
                            // an empty path skips the download entirely.
                            if (changeIMG != "")
                            using (MemoryStream stream = new MemoryStream(wc.DownloadData(imgPathInsertURL)))
                            {
                                System.Windows.Media.Imaging.BitmapImage bitmapImage = new System.Windows.Media.Imaging.BitmapImage();
                                bitmapImage.BeginInit();
                                bitmapImage.StreamSource = stream;
                                bitmapImage.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                                bitmapImage.EndInit();

                                System.Collections.Specialized.NameValueCollection nameValueCollection = new System.Collections.Specialized.NameValueCollection();
                                string stringData = "";
                                string fileName = notInsetIMGFile;

                                string sendfileName = strCustKey + "_" + MOD_Define.gs_GroupLoginCD2 + "_" + fileName;

                                // Unlike the new-key branch, the image row is inserted whatever
                                // HttpUploadFile returns, including an empty path.
                                imgPath = Mod_etc.HttpUploadFile(stream, sendfileName, stringData, nameValueCollection, "", MOD_Define.gs_GroupLoginCD2).Replace("\\", "/");

                                sSQL = "INSERT INTO TB_IMAGE_TABLE(CUST_KEY, IMG_PATH, INSERTDATE, INSERTID, INSERTNM) VALUES (";
                                sSQL = sSQL + " '" + strCustKey + "', '" + SqlText(imgPath) + "', '" + _date + "' , '" + MOD_Define.gs_ID + "', '" + MOD_Define.gs_Name + "') ";

                                if (Mod_dbmySQL.myRs_Execute(sSQL) == 1)
                                {
                                    Mod_etc.SQL_log("마우스 클릭 -이미지 저장");
                                }
                                else
                                {
                                    Mod_etc.SQL_log("실패2");
                                }
                            }
                            // The original image is handled the same way under the same key.
                            if (originIMG != "")
                            using (MemoryStream stream = new MemoryStream(wc.DownloadData(imgPathInsertURL2)))
                            {
                                System.Windows.Media.Imaging.BitmapImage bitmapImage = new System.Windows.Media.Imaging.BitmapImage();
                                bitmapImage.BeginInit();
                                bitmapImage.StreamSource = stream;
                                bitmapImage.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                                bitmapImage.EndInit();

                                System.Collections.Specialized.NameValueCollection nameValueCollection = new System.Collections.Specialized.NameValueCollection();
                                string stringData = "";
                                string fileName = notInsetIMGFile2;

                                string sendfileName = strCustKey + "_" + MOD_Define.gs_GroupLoginCD2 + "_" + fileName;

                                imgPath = Mod_etc.HttpUploadFile(stream, sendfileName, stringData, nameValueCollection, "", MOD_Define.gs_GroupLoginCD2).Replace("\\", "/");

                                sSQL = "INSERT INTO TB_IMAGE_TABLE(CUST_KEY, IMG_PATH, INSERTDATE, INSERTID, INSERTNM) VALUES (";
                                sSQL = sSQL + " '" + strCustKey + "', '" + SqlText(imgPath) + "', '" + _date + "' , '" + MOD_Define.gs_ID + "', '" + MOD_Define.gs_Name + "') ";

                                if (Mod_dbmySQL.myRs_Execute(sSQL) == 1)
                                {
                                    Mod_etc.SQL_log("마우스 클릭 -이미지 저장");
                                }
                                else
                                {
                                    Mod_etc.SQL_log("실패2");
                                }
                            }
                        }


                        // Resets the attempt counters to zero, sets RESULT to '1', and clears the
                        // stop flag and stop date. It also reloads dates, times and counts from
                        // the current department.
                        sSQL = " UPDATE TB_CUST_INFO SET ";
                        sSQL = sSQL + " UPDATEDATE = '" + _date + "', DEPT_GID = '" + SqlText(item.DEPT_GID) + "', ";
                        sSQL = sSQL + " TIME_CNT = '" + _custInfo.timegap + "', TRY_CNT = '" + _custInfo.trycnt + "', ";
                        sSQL = sSQL + " MENT_NO = '" + _custInfo.ment + "', MAKE_CNT = '0', ";
                        sSQL = sSQL + " RESULT = '1',  CUST_ETC = '" + SqlText(item.CUST_ETC) + "',  ";

                        sSQL = sSQL + " OBDAYS = '" + _custInfo.obdays + "', CONCNT = '0',  ";
                        // CUST_LEVEL goes up by one on every re-registration, with NULL counted as
                        // 1, so a NULL level becomes 2 and a level of 3 becomes 4.
                        sSQL = sSQL + " CUST_COUNT = '" + _custInfo.custcount + "', CUST_LEVEL = IFNULL(CUST_LEVEL,1) + 1, ";
                        sSQL = sSQL + " STARTDATE = '" + _custInfo.sdate + "', STARTTIME = '" + _custInfo.stime + "',  ";
                        sSQL = sSQL + " ENDDATE = '" + _custInfo.edate + "', ENDTIME = '" + _custInfo.etime + "',  ";
                        sSQL = sSQL + " STOPYN = 'N', STOPDATE = ''";

                        sSQL = sSQL + " WHERE CUST_KEY = '" + strCustKey + "'";

                        if (Mod_dbmySQL.myRs_Execute(sSQL) == 1)
                        {

                            // The queue statement depends on whether a queue row already exists
                            // for this key. Either statement is only built here and is run by the
                            // single execute below.
                            sSQL = "SELECT * FROM TB_OB_QUEUE WHERE CUST_KEY = '" + strCustKey + "'";
                            if (Mod_dbmySQL.myRs_Open(0, sSQL) == 1)
                            {

                                // An existing queue entry keeps its campaign code, phone number
                                // and group codes. Only counters, result, message and kind are
                                // refreshed.
                                sSQL = " UPDATE TB_OB_QUEUE SET ";
                                sSQL = sSQL + " TIME_CNT = '" + _custInfo.timegap + "', TRY_CNT = '" + _custInfo.trycnt + "', ";
                                sSQL = sSQL + " MAKE_CNT = '0', RESULT = '1', ";
                                sSQL = sSQL + " QTIME = '0', MENT_NO = '" + _custInfo.ment + "', ";
                                sSQL = sSQL + " CAMP_KIND = '" + campkind + "'";
                                sSQL = sSQL + " WHERE CUST_KEY = '" + strCustKey + "'";

                            }
                            else
                            {
                                // No queue row yet, so one is inserted with the same defaults as
                                // the new-customer path.
                                string telno = item.TELNO.Replace("-", "");

                                sSQL = " INSERT INTO TB_OB_QUEUE (CAMPAIGN_CODE, PRIMARY_GID, CUST_KEY, TELNO, TIME_CNT, ";
                                sSQL = sSQL + " TRY_CNT, MAKE_CNT, QTIME, RESULT, MENT_NO,";
                                sSQL = sSQL + " INSERTDATE, CAMP_KIND, SECOND_GID ) VALUES (";

                                sSQL = sSQL + " 'all', '" + MOD_Define.gs_GroupLoginCD + "', '" + strCustKey + "', '" + SqlText(telno) + "', '" + _custInfo.timegap + "',";

                                sSQL = sSQL + " '" + _custInfo.trycnt + "', '0', '0', '1', '" + _custInfo.ment + "',";
                                sSQL = sSQL + " '0', '" + campkind + "', '" + MOD_Define.gs_GroupLoginCD2 + "') ";

                            }

                            // Runs whichever queue statement was chosen above; failure ends the
                            // loop.
                            if (Mod_dbmySQL.myRs_Execute(sSQL) == 1)
                            {
                                MessageBox.Show("등록이 완료 되었습니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);

                                System.Threading.Thread.Sleep(300);
                                _windowMain.tabControl.SelectedIndex = 1;
                            }
                            else
                            {
                                // The customer row updated above keeps its new values when this
                                // fails.
                                MessageBox.Show("등록이 완료 되지 않았습니다. 다시 한번 확인 부탁드립니다..", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                                break;
                            }

                        }
                        else
                        {
                            MessageBox.Show("등록이 완료 되지 않았습니다. 다시 한번 확인 부탁드립니다..", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                            break;
                        }
                    }

                    // Every item that gets here, new or updated, leaves one TB_CUST_INSERT row
                    // with the click timestamp and department code. The execute result is not
                    // checked.
                    sSQL = " INSERT INTO TB_CUST_INSERT (INSERTDATE, INSERTID, INSERTNM, PRIMARY_GID, SECOND_GID, DEPT_GID, CUST_KEY) VALUES (";
                    sSQL = sSQL + " '" + _date + "', '" + MOD_Define.gs_ID + "', '" + MOD_Define.gs_Name + "', ";
                    sSQL = sSQL + " '" + MOD_Define.gs_GroupLoginCD + "', '" + MOD_Define.gs_GroupLoginCD2 + "', '" + _custInfo.deptcd + "', '" + strCustKey + "') ";

                    Mod_dbmySQL.myRs_Execute(sSQL);

                    // The detail control is cleared after each item that reaches this point.
                    _ctrlCitizenInfo.ClearData();
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as a failed download, an unmatched department or a bad day
                // count, is only logged. It stops the remaining items, and writes already made
                // stay.
                Mod_etc.SQL_log("ctrlCitizen.xaml.cs MenuItemCustAdd_Click Exception :" + ex.Message);
            }
        }

        /// <summary>
        /// Backslashes are doubled first and single quotes second, so "O'Neil" becomes "O''Neil"
        /// and "a\b" becomes "a\\b". A null input returns null, which concatenates into an empty
        /// SQL literal.
        /// </summary>
        private static string SqlText(string value)
        {
            return value?.Replace("\\", "\\\\").Replace("'", "''");
        }
    }
}
