/*
 * Loads the citizen group tree, selects its top node and then runs Query when the control loads.
 * InitSetting reads the tree's selected node and builds a group query scoped to that node's level.
 * It copies the returned rows into four parallel arrays and a fresh list of CitizenGroupInfo
 * nodes. EscapeSql doubles backslashes and single quotes in each ID before it is spliced into the
 * SQL text.
 */
using static AWCS.MOD_Define;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Media.Animation;

namespace AWCS
{
    /// <summary>
    /// ctrlCitizenSttsPerf.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ctrlCitizenSttsPerf : UserControl
    {
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            citizenGroupQuery();
            // 트리 항목 컨테이너를 먼저 생성해야 최상위 노드를 선택할 수 있다.
            this.citizenGroupTreeView.UpdateLayout();
            // 최상위 노드를 선택하도록 한다.
            TreeViewItem item = this.citizenGroupTreeView.ItemContainerGenerator.ContainerFromIndex(0) as TreeViewItem;
            // The container is null only when the tree is empty; Query still runs.
            if (item != null)
            {
                item.IsSelected = true;            //Set the IsSelected property true
                item.Focus();                      //Also focus the item, which in this case means the first item
            }

            // Runs whether or not a top node could be selected.
            Query();
        }
        private void InitSetting()
        {
            String sqlquery;
            try
            {
                // Cleared before the query, so grpGroup stays empty if the query fails or throws.
                grpGroup.Children.Clear();

                CitizenGroupInfo nodeInfo;
                // If nothing is selected, nodeInfo is null and the level check below throws into
                // the catch.
                nodeInfo            =  this.citizenGroupTreeView.SelectedItem as CitizenGroupInfo;

                sqlquery = " SELECT A.*, B.CITIZEN_NAME AS PARENT_NAME FROM TB_CITIZEN_GROUP A ";
                sqlquery += " LEFT JOIN TB_CITIZEN_GROUP B ON (A.PARENT_GID  = B.CITIZEN_GID) WHERE A.USE_YN = 'Y' ";

                // Level 3 keeps the node and its parent, level 2 keeps the node and its direct
                // children, and any other level adds no filter, so every group with USE_YN = 'Y'
                // is returned.
                if(nodeInfo.level == 3)
                {
                    sqlquery += " AND (A.CITIZEN_GID = '" + EscapeSql(nodeInfo.citizenID) + "' OR A.CITIZEN_GID = '" + EscapeSql(nodeInfo.parentID) + "' ) ";
                }
                else if (nodeInfo.level == 2)
                {
                    sqlquery += " AND (A.PARENT_GID = '" + EscapeSql(nodeInfo.citizenID) + "' OR A.CITIZEN_GID = '" + EscapeSql(nodeInfo.citizenID) + "' ) ";
                }
                // AND binds tighter than OR, so group '10000' is returned even when it falls
                // outside the level filter or USE_YN.
                sqlquery += " OR A.CITIZEN_GID = '10000' ";

                // The arrays and nodeArea are rebuilt only when this returns 1; otherwise their
                // previous contents stay.
                if (Mod_dbmySQL.myRs_Open(1, sqlquery) == 1)
                {
                    arrayCitizenCD      = new string[Mod_dbmySQL.myRs[1].RecordCount];
                    arrayCitizenNM      = new string[Mod_dbmySQL.myRs[1].RecordCount];
                    arrayParentCD       = new string[Mod_dbmySQL.myRs[1].RecordCount];
                    arrayParentNM       = new string[Mod_dbmySQL.myRs[1].RecordCount];

                    nodeArea            = new List<CitizenGroupInfo>();

                    // Each pass reads the current record and then advances with MoveNext, so index
                    // i matches the i-th row.
                    for (int i = 0; i < Mod_dbmySQL.myRs[1].RecordCount; i++)
                    {
                        arrayCitizenCD[i] = Convert.ToString(Mod_dbmySQL.myRs[1].Fields["CITIZEN_GID"].Value);
                        arrayCitizenNM[i] = Convert.ToString(Mod_dbmySQL.myRs[1].Fields["CITIZEN_NAME"].Value);
                        arrayParentCD[i]  = Convert.ToString(Mod_dbmySQL.myRs[1].Fields["PARENT_GID"].Value);
                        arrayParentNM[i]  = Convert.ToString(Mod_dbmySQL.myRs[1].Fields["PARENT_NAME"].Value);

                        CitizenGroupInfo             node   = new CitizenGroupInfo
                        {
                            citizenID    = arrayCitizenCD[i],
                            citizenName  = arrayCitizenNM[i],
                            level        = Int32.Parse( Convert.ToString(Mod_dbmySQL.myRs[1].Fields["Level"].Value) ),
                            parentID     = arrayParentCD[i],
                            parentName   = arrayParentNM[i],
                            Expand       = false
                        };
                        nodeArea.Add(node);
                        Mod_dbmySQL.myRs[1].MoveNext();
                    }
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlCallStts SelectGroup Exception :" + ex.Message);
            }
        }

        private static string EscapeSql(string value)
        {
            if (value == null)
            {
                return null;
            }
            // For example, O'Brien becomes O''Brien and a\b becomes a\\b.
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }

    }
}
