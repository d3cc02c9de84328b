/*
 * Rebuilds the citizen group tree shown in citizenGroupTreeView from the active rows of
 * TB_CITIZEN_GROUP. citizenGroupQuery unbinds the tree and reads each row through record set slot
 * 0 of Mod_dbmySQL. For each row it works out a parent ID from the row's level and ID, and
 * attaches the row under that parent if the parent is already in a lookup dictionary. Level 0 and
 * 1 rows become roots, and the root list is then bound back to the tree. Exceptions are logged and
 * not rethrown, so a failure after the unbind can leave the tree empty.
 */
using LiveCharts;
using LiveCharts.Defaults;
using LiveCharts.Wpf;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Timers;
using System.Windows;
using System.Windows.Controls;

namespace AWCS
{
    /// <summary>
    /// ctrlCitizenSttsCalc.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ctrlCitizenSttsCalc : UserControl
    {
        public void citizenGroupQuery()
        {
            try
            {
                citizenGroupInfoTreeView = new MOD_Define.CitizenGroupInfoTreeView();

                citizenGroupTreeView.ItemsSource = null;
                citizenGroupTreeView.Items.Refresh();

                string strSQL = "";

                // Sorting by CITIZEN_GID first puts each parent before its children, because a
                // parent ID keeps the prefix and pads with zeros: "10000" sorts before "12300",
                // which sorts before "12345".
                strSQL = " SELECT * FROM TB_CITIZEN_GROUP\r\n" +
                        " WHERE USE_YN = 'Y' ORDER BY CITIZEN_GID, Level ASC, CITIZEN_NAME ASC, sortno ASC";


                List<MOD_Define.CitizenGroupInfo> rootGroups = new List<MOD_Define.CitizenGroupInfo>();
                Dictionary<string, MOD_Define.CitizenGroupInfo> groupById = new Dictionary<string, MOD_Define.CitizenGroupInfo>();

                if (Mod_dbmySQL.myRs_Open(0, strSQL) == 1)
                {

                    int rsCnt = Mod_dbmySQL.myRs[0].RecordCount;
                    for (int i = 0; i < rsCnt; i++)
                    {

                        // IDs are assumed to be five characters wide. A parent is found only by
                        // matching its derived ID in groupById, so the ID format fixes the whole tree
                        // shape.
                        string strID = Mod_etc.chk_null(Mod_dbmySQL.myRs[0].Fields["CITIZEN_GID"].Value.ToString(), "");
                        string strName = Mod_etc.chk_null(Mod_dbmySQL.myRs[0].Fields["CITIZEN_NAME"].Value.ToString(), "");
                        // If Level is not an integer, int.Parse throws and the catch block ends
                        // the whole load.
                        int nLevel = int.Parse(Mod_etc.chk_null(Mod_dbmySQL.myRs[0].Fields["Level"].Value.ToString(), ""));

                        string parentID = "";

                        // For example, level 3 ID "12345" gives parent "12300", and level 2 ID
                        // "12300" gives parent "10000". Roots get an empty parentID.
                        if (nLevel == 3)
                        {
                            // Substring throws for IDs shorter than the prefix it takes.
                            parentID = strID.Substring(0, 3) + "00";
                        }
                        else if (nLevel == 2)
                        {
                            parentID = strID.Substring(0, 1) + "0000";
                        }

                        MOD_Define.CitizenGroupInfo citizenGroupInfo = new MOD_Define.CitizenGroupInfo();
                        citizenGroupInfo.citizenID = strID;
                        citizenGroupInfo.citizenName = strName;
                        citizenGroupInfo.level = nLevel;
                        citizenGroupInfo.parentID = parentID;
                        citizenGroupInfo.Expand = false;
                        citizenGroupInfo.SubCitizenGroupInfo = new ObservableCollection<MOD_Define.CitizenGroupInfo>();
                        // If an ID is duplicated, the later row replaces the dictionary entry. The
                        // earlier node stays wherever it was already attached.
                        groupById[strID] = citizenGroupInfo;

                        // Rows at levels other than 0–3 are registered in groupById but never
                        // placed in the tree.
                        if (nLevel == 0 || nLevel == 1)        // 1레벨인 경우.
                        {
                            citizenGroupInfo.Expand = true;

                            rootGroups.Add(citizenGroupInfo);
                        }
                        else if (nLevel == 2)    // 1레벨의 하위인 2레벨인 경우.
                        {
                            // 1레벨이 생성되어 있다면.
                            if (groupById.ContainsKey(parentID))
                            {

                                // A child whose parent has not been read yet is skipped and does
                                // not appear in the tree.
                                groupById[parentID].SubCitizenGroupInfo.Add(citizenGroupInfo);
                            }
                        }
                        else if (nLevel == 3)           // 1레벨의 하부에 2레벨의 하부에 3레벨에 속한다면.
                        {
                            if(groupById.ContainsKey(parentID))
                            {
                                groupById[parentID].SubCitizenGroupInfo.Add(citizenGroupInfo);
                            }
                        }

                        // Advancing the cursor is required. Without it, every iteration would
                        // reread the first row.
                        Mod_dbmySQL.myRs[0].MoveNext();
                    }
                }

                citizenGroupInfoTreeView.Items = new ObservableCollection<MOD_Define.CitizenGroupInfo>(rootGroups);

                citizenGroupTreeView.ItemsSource = citizenGroupInfoTreeView.Items;

                Mod_etc.ScrollToTop(citizenGroupTreeView);

                // Refresh makes the control redraw from the newly bound collection.
                citizenGroupTreeView.Items.Refresh();
            }
            catch (Exception ex)
            {
                // Only the message is logged, and the caller gets no signal that the load failed.
                Mod_etc.SQL_log("ctrlCitizenSttsCalc.xaml.cs citizenGroupQuery Exception : " + ex.Message);
            }

        }
    }
}
