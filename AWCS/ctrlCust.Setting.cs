/*
 * Fills the filter combo boxes of ctrlCust from database tables. For each box backed by the
 * database, it also builds a parallel list of codes whose entries line up with the box's items.
 * Every box starts with a "전체" item, and each list gets a matching "all" entry at index 0 after
 * loading, so item i of a combo corresponds to entry i of its list. All queries use recordset slot
 * 0 in turn, and each one is read fully before the next is opened. Any exception is logged and
 * ends setup.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace AWCS
{
    public partial class ctrlCust : UserControl
    {
        /// <summary>
        /// Doubles backslashes and single quotes so the value can sit inside a single-quoted SQL
        /// literal; for example O'Neil becomes O''Neil. A null value is returned as null.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            if (value == null) return null;
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Recreates the four code lists and clears each box before refilling it, so calling this
        /// again replaces earlier contents rather than appending to them.
        /// </summary>
        private void initSetting()
        {
            try
            {
                string sql;
                // Combo index to select for the logged-in user's group; it stays 0 (the "전체" item)
                // when no row matches.
                int loginGroupIndex = 0;

                // 그룹 리스트 SELECT
                cboGroup.Items.Clear();
                cboGroup.Items.Add("전체"); // 공통 : "전체"

                _arrGroupList = new List<MOD_Define.arrGroupList>();
                _arrCampKindList = new List<MOD_Define.arrCampKindList>();
                _arrDeptKindList = new List<MOD_Define.arrDeptKindList>();
                _arrStateList = new List<MOD_Define.arrStateList>();

                sql = " SELECT * FROM TB_CUST_GROUP WHERE USE_YN = 'Y'";
                // A return of 1 is treated as success; on any other result the group box holds
                // only "전체", and _arrGroupList stays empty with no "all" entry.
                if (Mod_dbmySQL.myRs_Open(0, sql) == 1)
                {
                    for (int i = 0; i < Mod_dbmySQL.myRs[0].RecordCount; i++)
                    {
                        // Convert.ToString turns a DBNull field into an empty string, so a row
                        // with a null name still adds an item.
                        object _itemName = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["SECOND_NAME"].Value);

                        var _GroupList = new MOD_Define.arrGroupList
                        {
                            primarygid = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["PRIMARY_GID"].Value),
                            primarynm = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["PRIMARY_NAME"].Value),
                            secondgid = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["SECOND_GID"].Value),
                            secondnm = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["SECOND_NAME"].Value),
                        };
                        _arrGroupList.Add(_GroupList);

                        if (_GroupList.secondgid == MOD_Define.gs_GroupLoginCD2)
                        {
                            // Offset by one because "전체" occupies combo index 0; for example, a
                            // match on the third row (i = 2) selects combo index 3.
                            loginGroupIndex = i + 1;
                            // When the search flag is "3", the box is locked on the user's own
                            // group.
                            if (MOD_Define.gs_SearchFlag == "3")
                            {
                                cboGroup.IsEnabled = false;
                            }
                        }

                        // 3. ComboBox 추가
                        cboGroup.Items.Add(_itemName);
                        // Advances the cursor; the loop counts rows with RecordCount rather than
                        // testing for end of file.
                        Mod_dbmySQL.myRs[0].MoveNext();
                    }
                    // Inserted after the loop so the list stays aligned with the combo items,
                    // which also begin with "전체".
                    _arrGroupList.Insert(0, new MOD_Define.arrGroupList
                    {
                        primarygid = "all",
                        primarynm = "전체",
                        secondgid = "all",
                        secondnm = "전체",
                    });
                }

                // Selects by setting Text to the item string; the items are strings stored as
                // object, so the cast succeeds.
                cboGroup.Text = cboGroup.Items[loginGroupIndex] as string;

                // 캠페인1 : 캠페인2 리스트 SELECT
                cboCampKind1.Items.Clear();
                cboCampKind1.Items.Add("전체");

                sql = " SELECT * FROM TB_CODEMAST";
                sql += " WHERE GUBUN = 'CAMPKIND' AND USE_YN = 'Y'";

                if (Mod_dbmySQL.myRs_Open(0, sql) == 1)
                {
                    for (int i = 0; i < Mod_dbmySQL.myRs[0].RecordCount; i++)
                    {
                        object _itemName = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["NAME"].Value);

                        var _CampKindList = new MOD_Define.arrCampKindList
                        {
                            kind1cd = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["CODE"].Value),
                            kind1nm = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["NAME"].Value),
                        };
                        _arrCampKindList.Add(_CampKindList);

                        // 3. ComboBox 추가
                        cboCampKind1.Items.Add(_itemName);
                        Mod_dbmySQL.myRs[0].MoveNext();
                    }

                    _arrCampKindList.Insert(0, new MOD_Define.arrCampKindList
                    {
                        kind1cd = "all",
                        kind1nm = "전체",
                    });
                }

                // "전체" is preselected; unlike the group box, there is no default based on the
                // login.
                cboCampKind1.Text = cboCampKind1.Items[0] as string;

                // 부서1 : 부서2 리스트
                cboDeptKind2.Items.Clear();
                cboDeptKind2.Items.Add("전체");

                sql = " SELECT * FROM TB_DEPT_INFO ";
                // Lists only departments under the logged-in user's primary and secondary group
                // codes; both codes pass through EscapeSqlValue.
                sql += "WHERE PRIMARYGID = '" + EscapeSqlValue(MOD_Define.gs_GroupLoginCD) + "' AND SECONDGID ='" + EscapeSqlValue(MOD_Define.gs_GroupLoginCD2) + "' AND USE_YN = 'Y'";

                if (Mod_dbmySQL.myRs_Open(0, sql) == 1)
                {
                    for (int i = 0; i < Mod_dbmySQL.myRs[0].RecordCount; i++)
                    {
                        object _itemName = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["DEPTNAME"].Value);

                        var _DeptKindList = new MOD_Define.arrDeptKindList
                        {
                            primarygid = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["PRIMARYGID"].Value),
                            secondgid = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["SECONDGID"].Value),
                            deptgid = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["DEPTGID"].Value),
                            deptgnm = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["DEPTNAME"].Value),
                        };
                        _arrDeptKindList.Add(_DeptKindList);

                        // 3. ComboBox 추가
                        cboDeptKind2.Items.Add(_itemName);
                        Mod_dbmySQL.myRs[0].MoveNext();
                    }
                }

                // Unlike the other lists, this "all" entry is inserted even when the department
                // query fails, so _arrDeptKindList always has at least one element.
                _arrDeptKindList.Insert(0, new MOD_Define.arrDeptKindList
                {
                    primarygid = "all",
                    secondgid = "all",
                    deptgid = "all",
                    deptgnm = "전체",
                });

                cboDeptKind2.Text = cboDeptKind2.Items[0] as string;

                // 상태 : 리스트 SELECT
                cboState.Items.Clear();
                cboState.Items.Add("전체");

                sql = " SELECT * FROM TB_CODEMAST";
                // Rows come back sorted by the ORDERBY column, which sets the order of the state
                // items in the box.
                sql += " WHERE GUBUN = 'STATE' AND USE_YN = 'Y' ORDER BY ORDERBY";

                if (Mod_dbmySQL.myRs_Open(0, sql) == 1)
                {
                    for (int i = 0; i < Mod_dbmySQL.myRs[0].RecordCount; i++)
                    {
                        object _itemName = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["NAME"].Value);

                        var _StateList = new MOD_Define.arrStateList
                        {
                            cd = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["CODE"].Value),
                            nm = Convert.ToString(Mod_dbmySQL.myRs[0].Fields["NAME"].Value),
                        };
                        _arrStateList.Add(_StateList);

                        // 3. ComboBox 추가
                        cboState.Items.Add(_itemName);
                        Mod_dbmySQL.myRs[0].MoveNext();
                    }

                    _arrStateList.Insert(0, new MOD_Define.arrStateList
                    {
                        cd = "all",
                        nm = "전체",
                    });
                }
                cboState.Text = cboState.Items[0] as string;

                // 부재중 리스트
                cboMissYN.Items.Clear();
                // Fixed choices, not read from the database and with no parallel code list.
                cboMissYN.Items.Add("전체");
                cboMissYN.Items.Add("Y");
                cboMissYN.Items.Add("N");
                cboMissYN.Text = cboMissYN.Items[0] as string;
            }

            catch (Exception ex)
            {
                // Logs only the message text. Boxes filled before the failure keep their new
                // items, and boxes not yet reached keep whatever they held before.
                Mod_etc.SQL_log("ctrlCust initSetting Exception :" + ex.Message);
                return;
            }
        }
    }
}
