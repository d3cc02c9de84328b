/*
 * Edits the customer currently picked in the customer list and keeps the outbound call queue in
 * step with it. The click handler takes the selected customer and reloads the stored row by phone
 * number and login group. It builds the new values from the form and writes to TB_CUST_INFO only
 * the scheduling fields that differ from that row. It then updates or inserts the matching
 * TB_OB_QUEUE row, marks the customer RESULT as '1' and reloads the list. EscapeSql doubles
 * backslashes and single quotes in values that are pasted into the SQL text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics.Eventing.Reader;

using System.Drawing.Text;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace AWCS
{
    /// <summary>
    /// ctrlCustInfo.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ctrlCustInfo : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Null passes straight through. Otherwise each backslash and each single quote is doubled,
        /// so O'Neil becomes O''Neil and a\b becomes a\\b, and the value can sit inside a quoted
        /// SQL literal.
        /// </summary>
        private static string EscapeSql(string value)
        {
            if (value == null)
            {
                return value;
            }
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Runs as async void, so the surrounding try/catch is the only place its failures are
        /// handled, including failures from the awaited list refresh. Every validation failure
        /// shows a message box and returns before anything is written.
        /// </summary>
        private async void btnUP_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string sSql;
                string sCustKey;
                string sDatetime;
                string sNewkindcd;
                // Each bX flag below records whether one form value differs from the stored row.
                // Only flagged columns go into the UPDATE statement.
                MOD_Define.CustInfo tmpCust = new MOD_Define.CustInfo();
                bool bMent = false;
                bool bDept = false;
                bool bStime = false;
                bool bEtime = false;
                bool bGapTime = false;
                bool bObDays = false;
                bool bTryCnt = false;
                bool bConCnt = false;
                System.DateTime dtOut = DateTime.Now;
                // When the list reports no selected row, the handler falls back to
                // _Selectcustinfo. It stops only when both are null.
                tmpCust = _ctrlCust.SelectCustList();
                if (tmpCust == null)
                {
                    Mod_etc.SQL_log("ctrlCustInfo btnUP_Click 선택된 대상자 [X]--> 중복에서 확인.");
                    tmpCust = _Selectcustinfo;

                    if (tmpCust == null)
                    {
                        Mod_etc.SQL_log("ctrlCustInfo btnUP_Click 선택된 대상자 [X]" + _ctrlCust.SelectCusyKey);
                        MessageBox.Show("선택된 대상자가 없습니다. 확인 부탁드립니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                        return;
                    }
                }

                // Only customers whose secondcd matches the logged-in second group code can be
                // edited.
                if (tmpCust.secondcd != MOD_Define.gs_GroupLoginCD2)
                {
                    MessageBox.Show("등록된 부서의 대상자가 아니어서 수정을 하지 못합니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    return;
                }
                tmpCust = tmpCust.DeepCopy();
                sCustKey = _ctrlCust.SelectCusyKey;
                dtOut = DateTime.Now;
                // Gives a fourteen-digit timestamp, year through second, that is written to
                // UPDATEDATE.
                sDatetime = dtOut.ToString("yyyyMMddHHmmss");
                flagoverlapping = false;
                // The lookup uses the selected customer's phone number with dashes removed. It is
                // also limited to both login group codes.
                sSql = "SELECT * FROM TB_CUST_INFO WHERE TELNO = '" + EscapeSql(tmpCust.telno.Replace("-", "")) + "'";
                sSql = sSql + " AND PRIMARY_GID = '" + EscapeSql(MOD_Define.gs_GroupLoginCD) + "'  AND SECOND_GID = '" + EscapeSql(MOD_Define.gs_GroupLoginCD2) + "' ";
                // A result of 0 means no row matched, and nothing is changed.
                if (Mod_dbmySQL.myRs_Open(0, sSql) == 0)
                {

                    MessageBox.Show("해당 전화번호의 대상자가 존재 하지 않습니다. 다시 한번 확인 부탁드립니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    return;
                }

                // From here until the TB_OB_QUEUE lookup, every comparison reads this same first
                // row of recordset slot 0. Opening slot 0 again in between would make the
                // comparisons read a different row.
                tmpCust.custkey = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["CUST_KEY"].Value);
                string sTelno = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["TELNO"].Value);

                // Index 0 of each combo box counts as "nothing chosen". The _arr lists are indexed
                // by the same SelectedIndex, so they must line up with the combo items one for
                // one.
                if (cboCampKind.SelectedIndex == 0)
                {
                    MessageBox.Show("분류를 선택 해주세요.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    return;
                }

                tmpCust.campkindcd = _arrCampKindList[cboCampKind.SelectedIndex].kind1cd;
                tmpCust.campcd = "all";



                if (cboDeptKind.SelectedIndex == 0)
                {
                    MessageBox.Show("유형명 선택 해주세요.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    return;
                }

                if (Convert.ToString(Mod_dbmySQL.myRs[0].Fields["DEPT_GID"].Value) != _arrDeptKindList[cboDeptKind.SelectedIndex].deptgid) { bDept = true; }
                tmpCust.deptcd = _arrDeptKindList[cboDeptKind.SelectedIndex].deptgid;

                tmpCust.custnm = txtCustNM.Text;
                tmpCust.etc = txtEtc.Text;
                if (tmpCust.telno == "")
                {
                    MessageBox.Show("전화번호를 입력해주세요.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    return;
                }
                // The new phone number is stored on the object but never written to TB_CUST_INFO,
                // which matches the final message saying phone numbers are not changed.
                tmpCust.telno = txtTelno.Text.Replace("-", "").Replace("\r\n", "");
                // The memo is escaped here, so it is added to the UPDATE at 201 without another
                // EscapeSql call.
                tmpCust.memo = EscapeSql(txtMemo.Text);


                // With the first radio button checked, the start time comes from the chosen type.
                // Otherwise the hour from the combo box gets "0000" appended, so "09" becomes
                // "090000". End time follows the same rule.
                if (rdoSTime1.IsChecked == true)
                {
                    tmpCust.stime = _arrDeptKindList[cboDeptKind.SelectedIndex].stime;
                }
                else { tmpCust.stime = cboSTime.Text + "0000"; }
                if (Convert.ToString(Mod_dbmySQL.myRs[0].Fields["STARTTIME"].Value) != tmpCust.stime) { bStime = true; }

                if (rdoETime1.IsChecked == true)
                {
                    tmpCust.etime = _arrDeptKindList[cboDeptKind.SelectedIndex].etime;
                }
                else { tmpCust.etime = cboETime.Text + "0000"; }
                if (Convert.ToString(Mod_dbmySQL.myRs[0].Fields["ENDTIME"].Value) != tmpCust.etime) { bEtime = true; }

                // The gap is the type's default, or an H:M:S string from three combo boxes
                // converted by Mod_etc.sec_return, or "1" when neither radio button is checked.
                if (rdoGapTime1.IsChecked == true)
                {
                    tmpCust.timegap = _arrDeptKindList[cboDeptKind.SelectedIndex].timegap;
                }
                else if (rdoGapTime2.IsChecked == true)
                {
                    string strTime = cboGapTimeH.Text + ":" + cboGapTimeM.Text + ":" + cboGapTimeS.Text;
                    tmpCust.timegap = Mod_etc.sec_return(strTime);
                }
                else { tmpCust.timegap = "1"; }
                if (Convert.ToString(Mod_dbmySQL.myRs[0].Fields["TIME_CNT"].Value) != tmpCust.timegap) { bGapTime = true; }

                if (rdoOBDays1.IsChecked == true)
                {
                    tmpCust.obdays = "0";
                }
                else { tmpCust.obdays = txtOBdays.Text; }
                // The start and end dates are reset only when OBDAYS changes. They run from today
                // for the given number of days, so "30" ends thirty days from today. "0" means ten
                // years (3650 days).
                if (Convert.ToString(Mod_dbmySQL.myRs[0].Fields["OBDAYS"].Value) != tmpCust.obdays)
                {
                    bObDays = true;
                    string strEdate;
                    if (tmpCust.obdays == "0")
                    {
                        dtOut = DateTime.Today;
                        dtOut = dtOut.AddDays(3650);
                        strEdate = dtOut.ToString("yyyyMMdd");
                    }
                    else
                    {
                        dtOut = DateTime.Today;
                        dtOut = dtOut.AddDays(Convert.ToDouble(tmpCust.obdays));
                        strEdate = dtOut.ToString("yyyyMMdd");
                    }

                    tmpCust.sdate = DateTime.Today.ToString("yyyyMMdd");
                    tmpCust.edate = strEdate;
                }



                if (rdoTrycnt1.IsChecked == true)
                {
                    tmpCust.trycnt = "0";
                }
                else { tmpCust.trycnt = txtTrycnts.Text; }
                if (Convert.ToString(Mod_dbmySQL.myRs[0].Fields["TRY_CNT"].Value) != tmpCust.trycnt) { bTryCnt = true; }

                if (rdoConcnt1.IsChecked == true)
                {
                    tmpCust.custcount = "0";
                }
                else { tmpCust.custcount = txtConcnts.Text; }
                if (Convert.ToString(Mod_dbmySQL.myRs[0].Fields["CUST_COUNT"].Value) != tmpCust.custcount) { bConCnt = true; }

                if (rdoMent1.IsChecked == true)
                {
                    tmpCust.ment = _arrDeptKindList[cboDeptKind.SelectedIndex].ment;
                }
                else
                {
                    // Keeps only the text before the first colon, so "12:Greeting" gives ment
                    // "12".
                    string[] arrMent = cboMent.Text.Split(':');
                    tmpCust.ment = arrMent[0];
                }
                if (Convert.ToString(Mod_dbmySQL.myRs[0].Fields["MENT_NO"].Value) != tmpCust.ment) { bMent = true; }


                // Campaign kind "5" maps to queue CAMP_KIND "2". Every other kind maps to "0".
                if (tmpCust.campkindcd == "5")
                {
                    sNewkindcd = "2";
                }
                else { sNewkindcd = "0"; }


                // Every SET fragment ends with a comma. UPDATEDATE is always added last, so the
                // column list never ends with a trailing comma.
                sSql = " UPDATE TB_CUST_INFO SET ";
                sSql = sSql + " CUST_NAME = '" + EscapeSql(tmpCust.custnm) + "', ";
                sSql = sSql + " CUST_ETC = '" + EscapeSql(tmpCust.etc) + "', MEMO = '" + tmpCust.memo + "',  ";

                if (bDept)
                {
                    sSql = sSql + " DEPT_GID = '" + EscapeSql(tmpCust.deptcd) + "',  ";
                }

                if (bGapTime)
                {
                    sSql = sSql + " TIME_CNT = '" + EscapeSql(tmpCust.timegap) + "',  ";
                }
                if (bTryCnt)
                {
                    // A changed try count also resets MAKE_CNT to 0.
                    sSql = sSql + " TRY_CNT = '" + EscapeSql(tmpCust.trycnt) + "',";
                    sSql = sSql + " MAKE_CNT = '0', ";
                }
                if (bMent)
                {
                    sSql = sSql + "MENT_NO = '" + EscapeSql(tmpCust.ment) + "',  ";
                }
                if (bStime)
                {
                    sSql = sSql + " STARTTIME = '" + EscapeSql(tmpCust.stime) + "', ";
                }
                if (bEtime)
                {
                    sSql = sSql + " ENDTIME = '" + EscapeSql(tmpCust.etime) + "', ";
                }
                if (bObDays)
                {
                    sSql = sSql + " OBDAYS = '" + EscapeSql(tmpCust.obdays) + "', ";
                    sSql = sSql + " STARTDATE = '" + tmpCust.sdate + "', ";
                    sSql = sSql + " ENDDATE = '" + tmpCust.edate + "',";
                }
                if (bConCnt)
                {
                    sSql = sSql + " CUST_COUNT = '" + EscapeSql(tmpCust.custcount) + "', ";
                    // A changed customer count also resets CONCNT to 0.
                    sSql = sSql + " CONCNT = '0',  ";
                }

                sSql = sSql + " UPDATEDATE = '" + sDatetime + "'";
                // The WHERE clause uses the key read back from the database, limited to the
                // login's second group.
                sSql = sSql + " WHERE CUST_KEY = '" + EscapeSql(tmpCust.custkey) + "' AND SECOND_GID = '" + EscapeSql(MOD_Define.gs_GroupLoginCD2) + "'";


                // The queue is touched only when this UPDATE returns 1.
                if (Mod_dbmySQL.myRs_Execute(sSql) == 1)
                {
                    // The queue is looked up by the list's selected key (sCustKey), while the
                    // insert path uses the database key read at 78.
                    sSql = "SELECT * FROM TB_OB_QUEUE WHERE CUST_KEY = '" + EscapeSql(sCustKey) + "'";
                    object[] sArgs = new object[0];

                    // When exactly one queue row exists, it is rewritten with fresh counters and
                    // sArgs stays empty. Any other result leads to an insert.
                    if (Mod_dbmySQL.myRs_Open(0, sSql) == 1)
                    {
                        sSql = " UPDATE TB_OB_QUEUE SET ";
                        sSql = sSql + " TIME_CNT = '" + EscapeSql(tmpCust.timegap) + "', ";
                        sSql = sSql + " TRY_CNT = '" + EscapeSql(tmpCust.trycnt) + "', ";
                        sSql = sSql + " MAKE_CNT = '0', RESULT = '1', ";
                        sSql = sSql + " QTIME = '0', MENT_NO = '" + EscapeSql(tmpCust.ment) + "', ";
                        sSql = sSql + " CAMP_KIND = '" + sNewkindcd + "'";
                        sSql = sSql + " WHERE CUST_KEY = '" + EscapeSql(sCustKey) + "' AND SECOND_GID = '" + EscapeSql(MOD_Define.gs_GroupLoginCD2) + "' ";
                    }
                    else
                    {
                        // 대기열에 없으면 새로 넣는다.
                        sSql = " INSERT INTO TB_OB_QUEUE (CAMPAIGN_CODE, PRIMARY_GID, CUST_KEY, TELNO, TIME_CNT, TRY_CNT, MAKE_CNT, QTIME, RESULT, MENT_NO, INSERTDATE, CAMP_KIND, SECOND_GID ) ";
                        // The values bound to the ? placeholders follow the order of the sArgs
                        // array below. The literals fill MAKE_CNT, QTIME, RESULT and INSERTDATE.
                        sSql = sSql + " VALUES ( ?, ?, ?, ?, ?, ?, '0', '0', '1', ?, '0', ?, ? ) ";
                        sArgs = new object[] { tmpCust.campcd, MOD_Define.gs_GroupLoginCD, tmpCust.custkey, sTelno, tmpCust.timegap, tmpCust.trycnt, tmpCust.ment, sNewkindcd, MOD_Define.gs_GroupLoginCD2 };
                    }
                    if (Mod_dbmySQL.myRs_Execute(sSql, sArgs) == 1)
                    {
                        sSql = " UPDATE TB_CUST_INFO SET ";
                        sSql = sSql + " CUST_NAME = '" + EscapeSql(tmpCust.custnm) + "', ";
                        sSql = sSql + " RESULT = '1'  ";
                        sSql = sSql + " WHERE CUST_KEY = '" + EscapeSql(sCustKey) + "' AND SECOND_GID = '" + EscapeSql(MOD_Define.gs_GroupLoginCD2) + "' ";

                        // Runs only after the queue write returned 1. Its own return value is not
                        // checked before the success message is shown.
                        Mod_dbmySQL.myRs_Execute(sSql);

                        MessageBox.Show("수정이 완료 되었습니다. 전화번호는 수정되지 않습니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                        // Reloads the customer list so it shows the saved values.
                        await _ctrlCust.Query();

                        return;
                    }
                    else
                    {
                        MessageBox.Show("수정이 완료 되지 않았습니다. 다시 한번 확인 부탁드립니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                        Mod_etc.SQL_log("수정이 완료 되지 않았습니다. 다시 한번 확인 부탁드립니다..TB_OB_QUEUE " + sSql);

                        return;

                    }

                }
                else
                {
                    MessageBox.Show("수정이 완료 되지 않았습니다. 다시 한번 확인 부탁드립니다..", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                    Mod_etc.SQL_log("수정이 완료 되지 않았습니다. 다시 한번 확인 부탁드립니다..TB_CUST_INFO" + sSql);

                    return;
                }
            }
            catch (Exception err)
            {
                // Any exception, including database errors, is shown to the user and logged.
                // Nothing is rethrown.
                MessageBox.Show("수정 중 오류가 발생했습니다: " + err.Message, MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                Mod_etc.SQL_log("ctrlCustInfo btnUP_Click Exception :" + err.Message);
            }
        }
    }
}
