/*
 * Handles the duplicate-number check button for a customer entry form. It strips dashes and line
 * breaks from the typed number and queries for a customer with that number in the login's second
 * group, joining group, department and campaign-kind names. On a match it formats the row into a
 * CustInfo and asks whether to load it. flagoverlapping is set true before the query and stays
 * true on a free number or an accepted load. Cancel, any other return code or an exception clears
 * it.
 */
using System;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
namespace AWCS {
    public partial class ctrlCustInfo : UserControl {
        /// <summary>
        /// Checks whether the typed number is already a call target in the login group.
        /// flagoverlapping stays true unless the user cancels loading an existing record or the
        /// check fails.
        /// </summary>
        private void btnOverlapping_Click(object sender, RoutedEventArgs e) {
            try {
                // An empty box returns before flagoverlapping is assigned, so the flag keeps
                // whatever value it had.
                if(txtTelno.Text == "") {
                    MessageBox.Show("전화번호를 입력해주세요.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    return;
                }
                string strSql;
                // Only dashes and "\r\n" pairs are removed, so "010-1234-5678" becomes
                // "01012345678".
                string vtelno = txtTelno.Text.Replace("-", "").Replace("\r\n", "");
                // Set before the query so that every later branch only has to clear it.
                flagoverlapping = true;
                strSql = " SELECT A.*, B.SECOND_NAME, C.DEPTNAME, C.CAMPKIND, D.NAME AS CAMPNM ";
                strSql += " FROM TB_CUST_INFO A LEFT JOIN TB_CUST_GROUP B ON (A.PRIMARY_GID = B.PRIMARY_GID AND A.SECOND_GID = B.SECOND_GID) ";
                strSql += " LEFT JOIN TB_DEPT_INFO C ON (A.DEPT_GID = C.DEPTGID AND A.PRIMARY_GID = C.PRIMARYGID AND A.SECOND_GID = C.SECONDGID)  ";
                // This join is outer too, so a customer whose department or CAMPKIND code is missing
                // is still found.
                strSql += " LEFT JOIN TB_CODEMAST D ON (C.CAMPKIND = D.CODE AND GUBUN = 'CAMPKIND') ";
                // Backslashes are doubled before quotes are doubled, so "O'k" becomes "O''k". The
                // added quotes are never re-escaped. The SECOND_GID filter limits the check to the
                // login's own second group.
                strSql = strSql + " WHERE A.TELNO = '" + vtelno.Replace("\\", "\\\\").Replace("'", "''") + "' AND A.SECOND_GID = '" + MOD_Define.gs_GroupLoginCD2.Replace("\\", "\\\\").Replace("'", "''") + "'";
                // 1 is a match and 0 is free to save. A negative value is a failed query.
                int iRet = Mod_dbmySQL.myRs_Open(0, strSql);
                if(iRet == 1) {
                    MOD_Define.CustInfo ci = new MOD_Define.CustInfo();
                    // stime and etime are kept raw here because they are sliced into two formats
                    // further down.
                    string stime = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["STARTTIME"].Value);
                    string etime = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["ENDTIME"].Value);
                    string timeCnt1 = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["TIME_CNT"].Value);
                    string obdays1 = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["OBDAYS"].Value);
                    string concnt1 = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["CUST_COUNT"].Value);
                    string insertDate1 = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["INSERTDATE"].Value);
                    string updateDate1 = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["UPDATEDATE"].Value);
                    string memo1 = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["MEMO"].Value);
                    string tryCnt1 = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["TRY_CNT"].Value);
                    string stopDate1 = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["STOPDATE"].Value);
                    // int.Parse throws on an empty or non-numeric TIME_CNT. The catch below tells
                    // the user and clears the flag.
                    if(int.Parse(timeCnt1) <= 1) {
                        timeCnt1 = "연속";
                    } else {
                        timeCnt1 = Mod_etc.time_return(long.Parse(timeCnt1));
                    }

                    // "0" means unlimited for both fields. Other values get a unit suffix, so "3"
                    // becomes "3일".
                    if(obdays1 == "0") { obdays1 = "무제한"; } else { obdays1 += "일"; }
                    if(concnt1 == "0") { concnt1 = "무제한"; } else { concnt1 += "회"; }
                    // Substring(2, 6) keeps characters 2 to 7, and the inserts run right to left
                    // so the first insert does not shift the second. For example, "12345678"
                    // becomes "345678", then "3456/78", then "34/56/78". An INSERTDATE shorter
                    // than 8 characters makes Substring throw, which lands in the catch.
                    insertDate1 = insertDate1.Substring(2, 6).Insert(4, "/").Insert(2, "/");
                    // An empty UPDATEDATE stays empty instead of being sliced. STOPDATE below is
                    // handled the same way.
                    if(updateDate1 == "") { updateDate1 = ""; } else { updateDate1 = updateDate1.Substring(2, 6).Insert(4, "/").Insert(2, "/"); }
                    if(tryCnt1 == "0") { tryCnt1 = "무제한"; } else { tryCnt1 += "회"; }
                    if(stopDate1 == "") { stopDate1 = ""; } else { stopDate1 = stopDate1.Substring(2, 6).Insert(4, "/").Insert(2, "/"); }

                    // campcd is fixed to "all" rather than read from the row.
                    ci.campcd = "all";
                    // ci.concnt holds the raw CONCNT column, while custcount below holds the
                    // formatted CUST_COUNT.
                    ci.concnt = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["CONCNT"].Value);
                    ci.custnm = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["CUST_NAME"].Value);
                    ci.deptcd = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["DEPT_GID"].Value);
                    ci.edate = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["ENDDATE"].Value);
                    ci.etc = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["CUST_ETC"].Value);
                    // "HHmm…" becomes "HH:mm"; the R form keeps "HH:mm:ss" as ctrlCust.Query does.
                    ci.etime = etime.Substring(0, 4).Insert(2, ":");
                    ci.etimeR = etime.Substring(0, 6).Insert(4, ":").Insert(2, ":");
                    ci.memo = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["MEMO"].Value);
                    // Backslashes become slashes in the memo kept on ci; quotes are escaped on save.
                    ci.memo = ci.memo.Replace(@"\", "/");
                    ci.ment = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["MENT_NO"].Value);
                    ci.obdays = obdays1;
                    ci.sdate = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["STARTDATE"].Value);
                    // The same slicing as for etime: "093000" gives "09:30" here and "09:30:00"
                    // for stimeR. Fewer than 6 characters throws.
                    ci.stime = stime.Substring(0, 4).Insert(2, ":");
                    ci.stimeR = stime.Substring(0, 6).Insert(4, ":").Insert(2, ":");
                    ci.telno = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["TELNO"].Value);
                    ci.timegap = timeCnt1;
                    ci.trycnt = tryCnt1;
                    ci.insertdt = insertDate1;
                    ci.updatedt = updateDate1;
                    ci.custlevel = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["CUST_LEVEL"].Value);
                    ci.makecnt = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["MAKE_CNT"].Value);
                    // campnm and campkindnm both come from the CAMPNM alias, the TB_CODEMAST name
                    // joined on CAMPKIND.
                    ci.campnm = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["CAMPNM"].Value);
                    ci.deptnm = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["DEPTNAME"].Value);
                    ci.secondnm = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["SECOND_NAME"].Value);
                    ci.secondcd = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["SECOND_GID"].Value);
                    ci.result = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["RESULT"].Value);
                    ci.campkindcd = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["CAMPKIND"].Value);
                    ci.campkindnm = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["CAMPNM"].Value);
                    ci.custkey = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["CUST_KEY"].Value);
                    ci.custcount = concnt1;
                    ci.stopdate = stopDate1;
                    // MessageBox.Show is modal, so the method waits here until the user answers.
                    // OK loads the existing record and Cancel abandons the check.
                    if(MessageBox.Show("해당 전화번호에 대해서 대상자가 등록되어 있습니다." + Environment.NewLine + "부서명 : [" + ci.secondnm + "]" +
                                       Environment.NewLine + "유형명: [" + ci.deptnm + "]" +
                                       Environment.NewLine + "업체명 : [" + ci.custnm + "]" +
                                       Environment.NewLine + "등록횟수 : [" + Mod_etc.chk_null(ci.custlevel, "1") +  "회]" +
                                       Environment.NewLine + "최초등록일자 : [" + ci.insertdt + "]" +
                                       Environment.NewLine + "최종수정일자 : [" + ci.updatedt + "]" +
                                       Environment.NewLine + "누적연결횟수 : [" + ci.concnt + "]" + 
                                       Environment.NewLine + "해당 정보를 불러 오시겠습니까? ", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OKCancel) == MessageBoxResult.OK) {
                        // The form is filled from ci before ci is stored in _Selectcustinfo.
                        // flagoverlapping stays true on this path.
                        selectCustInfo(ci);
                        _Selectcustinfo = ci;                        
                    } else {
                        // Declining to load the existing record means the number is not treated as
                        // checked.
                        flagoverlapping = false;
                        return;
                    }                    
                } else if(iRet == 0) {
                    // No row matched, so the number may be saved. The flag is already true from
                    // before the query.
                    flagoverlapping = true;
                    MessageBox.Show("해당 전화번호는 저장이 가능한 전화번호입니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                } else {
                    // Any return code other than 1 or 0 is treated as a failed check.
                    flagoverlapping = false;
                    MessageBox.Show("중복 확인이 되지 않았습니다. 다시 한번 확인 부탁드립니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                }
            } catch(Exception ex) {
                // The check did not finish, so it does not count as passed.
                flagoverlapping = false;
                MessageBox.Show("조회 중 오류가 발생했습니다: " + ex.Message, MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                // The log entry is written only after the user dismisses the modal error box.
                Mod_etc.SQL_log("ctrlCustInfo btnOverlapping_Click Exception :" + ex.Message);
                return;
            }
        }
    }
}
