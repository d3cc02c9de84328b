/*
 * Rebuilds the citizen group tree from the active rows of TB_CITIZEN_GROUP. Rows are read in GID
 * order, each row's parent ID is derived from its level and GID prefix, and a dictionary keyed by
 * GID links each row to a parent read earlier. Only the root rows are bound to
 * citizenGroupTreeView; deeper rows are reached through SubCitizenGroupInfo. Errors are logged,
 * not rethrown.
 */
using System;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using static AWCS.MOD_Define;
using System.Windows;
using Microsoft.Win32;
using System.Windows.Threading;
using System.Resources;
using LiveCharts;
using LiveCharts.Configurations;
using LiveCharts.Wpf;
using LiveCharts.Defaults;

namespace AWCS
{
    /// <summary>
    /// Ctrl_CitizenSttsPerf.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ctrlCitizenSttsPerf : UserControl
    {
        #region 시민 그룹 조회
        public void citizenGroupQuery()
        {

            try
            {
                // The binding is cleared first, so if the query throws before rebinding, the tree
                // stays empty rather than showing the old groups.
                citizenGroupInfoTreeView = new MOD_Define.CitizenGroupInfoTreeView();
                citizenGroupTreeView.ItemsSource = null;
                citizenGroupTreeView.Items.Refresh();

                string SQL = "";

                // Sorting by CITIZEN_GID first places each parent before its children, which the
                // dictionary lookup below relies on.
                SQL = @" SELECT * FROM TB_CITIZEN_GROUP
                        WHERE USE_YN = 'Y' ORDER BY CITIZEN_GID, Level ASC, CITIZEN_NAME ASC, sortno ASC";

                List<MOD_Define.CitizenGroupInfo> rootGroups = new List<MOD_Define.CitizenGroupInfo>();
                Dictionary<string, MOD_Define.CitizenGroupInfo> citizenGroup_dic = new Dictionary<string, MOD_Define.CitizenGroupInfo>();

                if (Mod_dbmySQL.myRs_Open(0, SQL) == 1)
                {
                    int recordCount = Mod_dbmySQL.myRs[0].RecordCount;

                    for (int i = 0; i < recordCount; i++)
                    {
                        string gid = Mod_etc.chk_null(Mod_dbmySQL.myRs[0].Fields["CITIZEN_GID"].Value.ToString(), "");

                        string name = Mod_etc.chk_null(Mod_dbmySQL.myRs[0].Fields["CITIZEN_NAME"].Value.ToString(), "");

                        // A null or non-numeric Level makes int.Parse throw, which ends the whole
                        // load in the catch block.
                        int level = int.Parse(Mod_etc.chk_null(Mod_dbmySQL.myRs[0].Fields["Level"].Value.ToString(), ""));

                        string parentID = "";

                        if (level == 3)
                        {
                            // For example, level 3 GID "12345" gets parent "12300", whose own
                            // parent as level 2 is "10000".
                            parentID = gid.Substring(0, 3) + "00";

                        }
                        else if (level == 2)
                        {
                            parentID = gid.Substring(0, 1) + "0000";
                        }
                        else if (level == 1)
                        {
                            parentID = "00000";
                        }

                        CitizenGroupInfo row = new CitizenGroupInfo
                        {
                            citizenID = gid,
                            citizenName = name,
                            level = level,
                            parentID = parentID,

                            Expand = false,

                            SubCitizenGroupInfo = new ObservableCollection<MOD_Define.CitizenGroupInfo>()
                        };

                        // A duplicate GID replaces the dictionary entry, so later children attach
                        // to the last row read with that GID.
                        citizenGroup_dic[gid] = row;

                        // Level 0 and level 1 rows are both top-level nodes and start expanded. A
                        // level 1 row's "00000" parent is never looked up.
                        if (level == 0 || level == 1)
                        {
                            row.Expand = true;
                            rootGroups.Add(row);
                        }
                        else if (level == 2)
                        {
                            // A child whose parent GID was not read earlier is silently left out
                            // of the tree. Levels outside 0 to 3 are stored in the dictionary but
                            // never shown.
                            if (citizenGroup_dic.ContainsKey(row.parentID))
                                citizenGroup_dic[row.parentID].SubCitizenGroupInfo.Add(row);
                        }
                        else if (level == 3 && citizenGroup_dic.ContainsKey(row.parentID))
                        {
                            citizenGroup_dic[row.parentID].SubCitizenGroupInfo.Add(row);
                        }

                        // Without advancing the cursor, every pass would read the same record.
                        Mod_dbmySQL.myRs[0].MoveNext();
                    }
                }

                citizenGroupInfoTreeView.Items = new ObservableCollection<MOD_Define.CitizenGroupInfo>(rootGroups);
                citizenGroupTreeView.ItemsSource = citizenGroupInfoTreeView.Items;

                Mod_etc.ScrollToTop(citizenGroupTreeView);

                citizenGroupTreeView.Items.Refresh();
            }
            catch (Exception e)
            {
                Mod_etc.SQL_log("ctrlCitizenSttsCalc.xaml.cs citizenGroupQuery Exception : " + e.Message);
            }
        }
        #endregion
    }
}
