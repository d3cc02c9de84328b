/*
 * Reloads the department choices whenever the campaign kind selection changes. The selected
 * campaign name is mapped to its code through _arrCampKindList, and that code filters a
 * TB_DEPT_INFO query scoped to the logged-in group IDs. Each returned row is stored in
 * _arrDeptKindList and its name is shown in cboDeptKind. The two lists are kept index-aligned, so
 * a later lookup by cboDeptKind's index finds the matching department record.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace AWCS
{
    /// <summary>
    /// ctrlCustInfo.xaml에 대한 상호 작용 논리
    /// 고객 정보를 설정할 수 있는 UserControl입니다.
    /// </summary>
    public partial class ctrlCustInfo : UserControl
    {
        /// <summary>
        /// 캠페인 구분 선택이 변경되면 부서 목록을 다시 불러옵니다.
        /// </summary>
        /// <param name="sender">전송자</param>
        /// <param name="e">이벤트 인수</param>
        private void cboCampKind_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // A set flag suppresses exactly one reload and is cleared here, so the next change
                // reloads as usual.
                if (cbocampflag)
                {
                    cbocampflag = false;
                    return;
                }

                ComboBox campCombo = sender as ComboBox;

                // The combo is reset to a single "선택" placeholder before any query, so it shows
                // only that entry if the query fails or returns nothing.
                cboDeptKind.Items.Clear();
                cboDeptKind.Items.Add("선택");
                cboDeptKind.Text = cboDeptKind.Items[0].ToString();

                int cboindexnum = campCombo.SelectedIndex;
                object cboget = campCombo.SelectedItem;
                string searchStr = "";
                int arrIndex = 0;
                string kind1cd = "";

                //캠페인코드 검색용 문자열에 cboget 전달
                if (cboget != null && cboindexnum > 0)
                {
                    // Index 0 is the placeholder entry, so kind1cd stays empty for it (and for no
                    // selection), which later means no campaign filter.
                    searchStr = cboget.ToString();
                    //캠페인코드 검색용 문자열이 _arrCampKindList 에 있으면 arrIndex 에 전달
                    arrIndex = _arrCampKindList.FindIndex(item => item.kind1nm == searchStr);
                    kind1cd = _arrCampKindList[arrIndex].kind1cd;
                }

                _arrDeptKindList = new List<MOD_Define.arrDeptKindList>();

                // Backslashes are doubled and single quotes doubled because both IDs are spliced
                // directly into the SQL text.
                string primaryGid = MOD_Define.gs_GroupLoginCD.Replace("\\", "\\\\").Replace("'", "''");
                string secondGid = MOD_Define.gs_GroupLoginCD2.Replace("\\", "\\\\").Replace("'", "''");

                string mysqlStr = " SELECT * FROM TB_DEPT_INFO ";
                mysqlStr += " WHERE PRIMARYGID = '" + primaryGid + "' AND SECONDGID ='" + secondGid + "' AND USE_YN = 'Y'";
                // 분류를 선택했으면 해당 분류의 유형만 불러온다. "선택"이면 전체 유형.
                object[] args = new object[0];
                if (kind1cd != "")
                {
                    // The campaign code goes in as a bound parameter rather than being
                    // concatenated like the group IDs.
                    mysqlStr += " AND CAMPKIND = ?";
                    args = new object[] { kind1cd };
                }

                // Rows are read only when the open call returns 1.
                if (Mod_dbmySQL.myRs_Open(0, mysqlStr, args) == 1)
                {
                    for (int i = 0; i < Mod_dbmySQL.myRs[0].RecordCount; i++)
                    {
                        var dept_name = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["DEPTNAME"].Value);
                        MOD_Define.arrDeptKindList deptItem = new MOD_Define.arrDeptKindList
                        {
                            primarygid = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["PRIMARYGID"].Value),
                            secondgid = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["SECONDGID"].Value),
                            deptgid = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["DEPTGID"].Value),   //그룹코드
                            deptgnm = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["DEPTNAME"].Value),  //그룹명
                            stime = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["STIME"].Value),
                            etime = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["ETIME"].Value),
                            days = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["OBDAYS"].Value),
                            campkind = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["CAMPKIND"].Value),
                            cust_count = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["CUST_COUNT"].Value),
                            ment = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["MENT_NO"].Value),
                            timegap = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["TIME_CNT"].Value),
                            trycnt = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["TRYCNT"].Value)
                        };
                        _arrDeptKindList.Add(deptItem);
                        cboDeptKind.Items.Add(dept_name);
                        // Advances the recordset. Without this, every iteration would re-read the
                        // same row.
                        Mod_dbmySQL.myRs[0].MoveNext();
                    }
                }
                // Runs whether or not rows were read, and aligns the list with the combo's "선택"
                // slot. For two rows A and B, the combo becomes ["선택", A, B] and the list becomes
                // ["all", A, B].
                _arrDeptKindList.Insert(0, new MOD_Define.arrDeptKindList { primarygid = "all", secondgid = "all", deptgid = "all", deptgnm = "전체" });
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so the combo can be left holding only the
                // placeholder.
                Mod_etc.SQL_log("ctrlCustInfo cboCampKind_SelectionChanged Exception :" + ex.Message);
            }
        }
    }
}
