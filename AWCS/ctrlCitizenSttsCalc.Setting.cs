/*
 * Loads citizen groups for the chosen date range and tree selection, pairing each group with a
 * fixed set of department codes and any joined registration rows. InitSetting reads the dates and
 * the date-kind combo from _ctrlCitizenStts and the selected node from citizenGroupTreeView. It
 * builds SQL, quoting ids through EscapeSql, opens recordset slot 1, and copies each row into the
 * parallel arrays and the nodeArea list held as class fields. Exceptions are logged through
 * Mod_etc.SQL_log, not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.IO;

using Path = System.IO.Path;
using static AWCS.MOD_Define;

namespace AWCS
{
    /// <summary>
    /// ctrlCitizenSttsCalc.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ctrlCitizenSttsCalc : UserControl
    {
        /// <summary>
        /// Doubles backslashes and single quotes so the value can sit inside a quoted MySQL
        /// literal, for example a'b becomes a''b. A null value becomes an empty string through
        /// Convert.ToString.
        /// </summary>
        private static string EscapeSql(object value)
        {
            return Convert.ToString(value).Replace("\\", "\\\\").Replace("'", "''");
        }

        private void InitSetting()
        {
            try
            {
                string strSQL = "";

                //날짜 기준
                string sFromDate = _ctrlCitizenStts.dpt1_1.SelectedDate.Value.ToString("yyyyMMdd");
                // Both bounds are yyyyMMdd strings, so the BETWEEN below compares them as text
                // against the first eight characters of the date column, inclusive at both ends.
                // SelectedDate.Value throws if a picker has no date, and the catch logs that.
                string sToDate = _ctrlCitizenStts.dpt1_2.SelectedDate.Value.ToString("yyyyMMdd");

                //민원기준
                string sDateKind = "";
                // "등록일자" selects INSERTDATE, "승인일자" selects CHECK_DATE, and any other combo text
                // falls back to CITIZEN_DATE.
                if (_ctrlCitizenStts.cboDate.Text == "등록일자")
                {
                    sDateKind = "INSERTDATE";
                }
                else if (_ctrlCitizenStts.cboDate.Text == "승인일자")
                {
                    sDateKind = "CHECK_DATE";
                }
                else
                {
                    sDateKind = "CITIZEN_DATE";
                }

                CitizenGroupInfo selected = citizenGroupTreeView.SelectedItem as CitizenGroupInfo;

                // The CTE yields three department codes. The CROSS JOIN repeats every group row
                // once per code, and a code with no tb_dept_info match gets DeptName '합계'.
                strSQL = " WITH DeptInfo AS ( SELECT '0000' AS n UNION ALL SELECT '1001'  UNION ALL SELECT '1002' ) ";
                strSQL += " SELECT DISTINCT A.*, B.CITIZEN_NAME AS PARENT_NAME, C.n COLLATE euckr_korean_ci AS DeptID, IFNULL(D.DeptName, '합계') AS DeptName, E.INSERTID, E.INSERTNAME ";
                strSQL += " FROM TB_CITIZEN_GROUP A LEFT JOIN TB_CITIZEN_GROUP B ON (A.PARENT_GID  = B.CITIZEN_GID) ";
                strSQL += " CROSS JOIN DeptInfo C LEFT JOIN tb_dept_info D ON (C.n COLLATE euckr_korean_ci  = D.DeptGID) ";
                // The date filter sits in the ON clause rather than WHERE, so groups with no
                // registrations in range still appear, with null INSERTID and INSERTNAME.
                strSQL += " LEFT JOIN tb_citizen_info E ON (A.CITIZEN_NAME  = E.CITIZEN_AREA AND SUBSTRING(" + sDateKind + ",1,8) BETWEEN '" + sFromDate + "' AND '" + sToDate + "') ";
                strSQL += " WHERE A.USE_YN = 'Y' ";

                //선택한 항목에 따라
                if (selected.level == 3)
                {
                    // A level 3 node keeps only its own row and its parent's row.
                    strSQL += " AND (A.CITIZEN_GID = '" + EscapeSql(selected.citizenID) + "' OR A.CITIZEN_GID = '" + EscapeSql(selected.parentID) + "' ) "; 
                }
                else if(selected.level == 2)
                {
                    // A level 2 node keeps its own row and the rows whose parent it is; other
                    // levels add no filter.
                    strSQL += " AND (A.PARENT_GID = '" + EscapeSql(selected.citizenID) + "' OR A.CITIZEN_GID = '" + EscapeSql(selected.citizenID) + "' ) "; 
                }
                // AND binds tighter than OR, so this term admits the row with CITIZEN_GID '10000'
                // regardless of USE_YN or the tree filter.
                strSQL += " OR A.CITIZEN_GID = '10000' ORDER BY CITIZEN_GID, LEVEL, sortno, INSERTNAME, DeptID";


                int iRst = Mod_dbmySQL.myRs_Open(1, strSQL);
                // Any result other than 1 skips the copy, so the arrays and nodeArea keep their
                // previous contents.
                if (iRst == 1)
                {
                    arrayCitizenCD = new string[Mod_dbmySQL.myRs[1].RecordCount];
                    arrayCitizenNM = new string[Mod_dbmySQL.myRs[1].RecordCount];

                    arrayParentCD = new string[Mod_dbmySQL.myRs[1].RecordCount];
                    arrayParentNM = new string[Mod_dbmySQL.myRs[1].RecordCount];

                    arrayDeptCD = new string[Mod_dbmySQL.myRs[1].RecordCount];
                    arrayDeptNM = new string[Mod_dbmySQL.myRs[1].RecordCount];

                    // nodeArea is replaced before the loop, so an exception mid-loop leaves it
                    // holding only the rows read so far.
                    nodeArea = new List<arrMonthSttsCalc>();

                    for (int i = 0; i < Mod_dbmySQL.myRs[1].RecordCount; i++)
                    {
                        arrayCitizenCD[i] = Convert.ToString(Mod_dbmySQL.myRs[1].Fields["CITIZEN_GID"].Value);
                        arrayCitizenNM[i] = Convert.ToString(Mod_dbmySQL.myRs[1].Fields["CITIZEN_NAME"].Value);

                        arrayParentCD[i] = Convert.ToString(Mod_dbmySQL.myRs[1].Fields["PARENT_GID"].Value);
                        arrayParentNM[i] = Convert.ToString(Mod_dbmySQL.myRs[1].Fields["PARENT_NAME"].Value);

                        arrayDeptCD[i] = Convert.ToString(Mod_dbmySQL.myRs[1].Fields["DeptID"].Value);
                        arrayDeptNM[i] = Convert.ToString(Mod_dbmySQL.myRs[1].Fields["DeptName"].Value);

                        string insertName = Mod_etc.chk_null(Convert.ToString(Mod_dbmySQL.myRs[1].Fields["INSERTNAME"].Value), "");

                        arrMonthSttsCalc arrdt = new arrMonthSttsCalc();
                        arrdt.citizenID = arrayCitizenCD[i];
                        arrdt.citizenName = arrayCitizenNM[i];
                        // int.Parse throws on an empty or non-numeric Level, which ends the loop
                        // through the catch.
                        arrdt.level = int.Parse(Convert.ToString(Mod_dbmySQL.myRs[1].Fields["Level"].Value));
                        arrdt.parentID = arrayParentCD[i];
                        arrdt.parentName = arrayParentNM[i];
                        arrdt.insertID = Mod_etc.chk_null(Convert.ToString(Mod_dbmySQL.myRs[1].Fields["INSERTID"].Value), "");
                        // An empty INSERTNAME, as when no registration joined, is shown as "-".
                        if (insertName == "")
                        {
                            arrdt.insertName = "-";
                        }
                        else { arrdt.insertName = insertName; }
                        
                        arrdt.deptID = arrayDeptCD[i];
                        arrdt.deptName = arrayDeptNM[i];
                        nodeArea.Add(arrdt);

                        // Without MoveNext every iteration would read the same row.
                        Mod_dbmySQL.myRs[1].MoveNext();
                    }
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlCallSttsCalc InitSetting Exception :" + ex.Message);
            }
        }
    }
}
