/*
 * Loads citizen records for the grid: Query builds one SQL string from the date range, the search
 * combos and the text boxes, then runs it on a worker thread. Each row of the first recordset
 * becomes a CitizenInfo with reformatted dates, a status label and a one-based ORDERBY number. The
 * list is stored in _arrCitizenList and bound to DataGrid1 back on the UI thread. EscapeSql
 * doubles backslashes and single quotes in user text before it is placed inside quoted SQL
 * literals.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Win32;

namespace AWCS
{
    public partial class ctrlCitizen : UserControl
    {
        /// <summary>
        /// Any exception is only logged, so on failure the grid and count text keep whatever they
        /// showed before.
        /// </summary>
        public async Task Query()
        {
            try
            {
                string sSql = "";
                // Both pickers are turned into 8-digit yyyyMMdd strings, which compare against the
                // first 8 characters of the stored timestamps in the WHERE clause below.
                string fDate = dpt1_1.SelectedDate.Value.ToString("yyyyMMdd"); //시작일
                string tDate = dpt1_2.SelectedDate.Value.ToString("yyyyMMdd"); //종료일

                //체크 초기화
                chkAll.IsChecked = false;

                //검색 쿼리
                sSql = " SELECT *, C.DEPTNAME , E.CITIZEN_NAME AS CITIZEN1_NAME, D.CITIZEN_NAME AS CITIZEN2_NAME FROM TB_CITIZEN_INFO A ";
                sSql += " JOIN TB_DEPT_INFO C ON (A.DEPT_GID = C.DEPTGID AND A.SECOND_GID = C.SECONDGID) ";
                sSql += " JOIN TB_CITIZEN_GROUP D ON (A.SECOND_GID = D.CITIZEN_GID) ";
                sSql += " LEFT JOIN TB_CITIZEN_GROUP E ON (D.PARENT_GID = E.CITIZEN_GID) ";

                // The date combo picks which timestamp column the range filters on; any text other
                // than the first two options falls back to CITIZEN_DATE.
                if (cboDate.Text == "등록일자")
                {
                    sSql = sSql + " WHERE SUBSTRING(INSERTDATE,1,8) BETWEEN '" + fDate + "' AND '" + tDate + "'";
                }
                else if (cboDate.Text == "승인일자")
                {
                    sSql = sSql + " WHERE SUBSTRING(CHECK_DATE,1,8) BETWEEN '" + fDate + "' AND '" + tDate + "'";
                }
                else
                {
                    sSql = sSql + " WHERE SUBSTRING(CITIZEN_DATE,1,8) BETWEEN '" + fDate + "' AND '" + tDate + "'";
                }

                //소속사용자
                if (MOD_Define.gs_SearchFlag == "3")
                {
                    sSql = sSql + " AND SECOND_GID = '" + MOD_Define.gs_GroupLoginCD2 + "'";
                }

                // State index 1, 2 or 3 filters CITIZEN_KIND to the same digit; index 0 adds no
                // condition.
                if (cboState.SelectedIndex == 1)
                {
                    sSql += " AND CITIZEN_KIND = '1' ";
                }
                else if (cboState.SelectedIndex == 2)
                {
                    sSql += " AND CITIZEN_KIND = '2' ";
                }
                else if (cboState.SelectedIndex == 3)
                {
                    sSql += " AND CITIZEN_KIND = '3' ";
                }

                // Index 0 of each group combo means no filter; otherwise the selected text is
                // matched against the parent (E) or child (D) group name.
                if (cboGroup1.SelectedIndex != 0)
                {
                    sSql += string.Format(@" AND E.CITIZEN_NAME = '{0}' ", EscapeSql(Convert.ToString(cboGroup1.SelectedItem)));
                }

                if (cboGroup2.SelectedIndex != 0)
                {
                    sSql += string.Format(@" AND D.CITIZEN_NAME = '{0}' ", EscapeSql(Convert.ToString(cboGroup2.SelectedItem)));
                }

                if (txtCustNM.Text != "")
                {
                    sSql = sSql + " AND INSERTNAME LIKE '%" + EscapeSql(txtCustNM.Text) + "%'";
                }

                // The combo index is used directly into _arrDeptKindList, so that list must line
                // up with the combo's items position by position.
                if (cboDeptKind.SelectedIndex != 0)
                {
                    sSql = sSql + " AND DEPT_GID = '" + _arrDeptKindList[cboDeptKind.SelectedIndex].deptgid + "' ";
                }

                if (txtTelno.Text != "")
                {
                    // Dashes and CRLF are removed before the LIKE match, so typing 12-34 searches
                    // for %1234%.
                    sSql = sSql + " AND TELNO LIKE '%" + EscapeSql(txtTelno.Text.Replace("-", "").Replace("\r\n", "")) + "%'";
                }

                if (cboCitizenArea.SelectedIndex != 0)
                {
                    sSql += string.Format(@" AND CITIZEN_AREA = '{0}' ", EscapeSql(Convert.ToString(cboCitizenArea.SelectedItem)));
                }

                // Newest updates come first, and ORDERBY numbers below follow this order.
                sSql += " ORDER BY UPDATEDATE DESC ";
                // Reading runs off the UI thread; anything touching controls inside it goes
                // through Dispatcher.Invoke.
                var result = await Task.Run(() =>
                {
                    DateTime dtINSERTDATE;
                    DateTime dtsUPDATEDATE;
                    DateTime dtsCITIZEN_DATE;
                    DateTime dtsCHECK_DATE;

                    // Any return value other than 1 is treated as no data: the count shows 0 and
                    // the grid is cleared.
                    if (Mod_dbmySQL.myRs_Open(0, sSql) == 1)
                    {
                        // A fresh list is built each time, so the grid never mixes old and new
                        // rows.
                        _arrCitizenList = new List<MOD_Define.CitizenInfo>();

                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            //레코드 카운트    
                            txtallcnt.Text = ("총 조회 건수 : " + Mod_dbmySQL.myRs[0].RecordCount.ToString() + "건");
                        });

                        // The recordset is walked by cursor; MoveNext at the end of each pass is
                        // what advances to the next row.
                        for (int i = 0; i < Mod_dbmySQL.myRs[0].RecordCount; i++)
                        {
                            //등록일시
                            DateTime.TryParseExact(Convert.ToString(Mod_etc.chk_null(typeof(DateTime), Convert.ToString(Mod_dbmySQL.myRs[0].Fields["INSERTDATE"].Value), "")), "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out dtINSERTDATE);
                            //수정
                            DateTime.TryParseExact(Convert.ToString(Mod_etc.chk_null(typeof(DateTime), Convert.ToString(Mod_dbmySQL.myRs[0].Fields["UPDATEDATE"].Value), "")), "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out dtsUPDATEDATE);
                            //요청일시
                            DateTime.TryParseExact(Convert.ToString(Mod_etc.chk_null(typeof(DateTime), Convert.ToString(Mod_dbmySQL.myRs[0].Fields["CITIZEN_DATE"].Value), "")), "yyyyMMddHHmm", CultureInfo.InvariantCulture, DateTimeStyles.None, out dtsCITIZEN_DATE);
                            //승인일시
                            DateTime.TryParseExact(Convert.ToString(Mod_etc.chk_null(typeof(DateTime), Convert.ToString(Mod_dbmySQL.myRs[0].Fields["CHECK_DATE"].Value), "")), "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out dtsCHECK_DATE);

                            //민원구분
                            string sCITIZEN_KIND = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["CITIZEN_KIND"].Value);

                            // Kind "3" becomes rejected and "2" approved; "1", empty and any other
                            // value all show as request.
                            switch (sCITIZEN_KIND)
                            {
                                case "3":
                                    sCITIZEN_KIND = "반려";
                                    break;
                                case "2":
                                    sCITIZEN_KIND = "승인";
                                    break;
                                default:
                                    sCITIZEN_KIND = "요청";
                                    break;
                            }

                            // ORDERBY is i + 1, so the first row read is numbered 1.
                            MOD_Define.CitizenInfo sDataItem = new MOD_Define.CitizenInfo
                            {
                                ORDERBY = i + 1,

                                CUST_KEY = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["CUST_KEY"].Value),
                                PRIMARY_GID = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["PRIMARY_GID"].Value),
                                SECOND_GID = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["SECOND_GID"].Value),
                                TELNO = Mod_etc.TelNo_Ins(Convert.ToString(Mod_dbmySQL.myRs[0].Fields["TELNO"].Value)),
                                CITIZEN1_NAME = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["CITIZEN1_NAME"].Value),
                                CITIZEN2_NAME = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["CITIZEN2_NAME"].Value),
                                DEPT_GID = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["DEPT_GID"].Value),
                                DEPTNAME = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["DEPTNAME"].Value),
                                CUST_NAME = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["CUST_NAME"].Value),
                                CUST_ETC = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["CUST_ETC"].Value),
                                IMG_PATH = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["IMG_PATH"].Value),
                                IMG_PATH2 = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["IMG_PATH2"].Value),
                                INSERTID = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["INSERTID"].Value),
                                INSERTNAME = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["INSERTNAME"].Value),
                                INSERTDATE = dtINSERTDATE.ToString("yy/MM/dd HH:mm"),
                                UPDATEDATE = dtsUPDATEDATE.ToString("yy/MM/dd HH:mm"),
                                CITIZEN_KIND = sCITIZEN_KIND,
                                CITIZEN_DATE = dtsCITIZEN_DATE.ToString("yy/MM/dd HH:mm"),
                                CITIZEN_AREA = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["CITIZEN_AREA"].Value),
                                CHECK_ID = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["CHECK_ID"].Value),
                                CHECK_NAME = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["CHECK_NAME"].Value),
                                CHECK_DATE = dtsCHECK_DATE.ToString("yy/MM/dd HH:mm") == "01-01-01 00:00" ? "" : dtsCHECK_DATE.ToString("yy/MM/dd HH:mm"),
                                REJECT_COMMENT = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["REJECT_COMMENT"].Value)
                            };

                            _arrCitizenList.Add(sDataItem);

                            Mod_dbmySQL.myRs[0].MoveNext();
                        }

                        // The bool tells the UI-thread code below whether _arrCitizenList holds
                        // fresh results to bind.
                        return true;
                    }
                    else
                    {
                        Application.Current.Dispatcher.Invoke(() => { txtallcnt.Text = ("총 조회 건수 : 0건"); });
                        return false;
                    }
                });

                if (result)
                {
                    // Binding and scrolling happen after the await, back on the UI thread; the
                    // grid is scrolled to its first row for the new result set.
                    DataGrid1.ItemsSource = _arrCitizenList;
                    Mod_etc.ScrollToTop(DataGrid1);
                    DataGrid1.Items.Refresh();
                }
                else
                {
                    // Clearing ItemsSource empties the grid when the query returned nothing.
                    DataGrid1.ItemsSource = null;
                    DataGrid1.Items.Refresh();
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlCust Query Exception :" + ex.Message);
            }
        }

        private static string EscapeSql(string value)
        {
            // Null becomes an empty string; a backslash is doubled before quotes so the two
            // replacements don't interact, e.g. it's becomes it''s and a\b becomes a\\b.
            return (value ?? "").Replace("\\", "\\\\").Replace("'", "''");
        }
    }
}
