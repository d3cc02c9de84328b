/*
 * Counts TB_CUST_INSERT rows per SECOND_GID for the date range chosen on _ctrlStts and shows the
 * counts in DataGrid1. It first builds one zero-count row for each selected code from
 * arraySecondCD, with the name at the same index of arraySecondNM, and puts a total row at index
 * 0. It then runs the grouped query through Mod_dbmySQL and adds each group's count to both its
 * own row and the total. Any exception is only logged.
 */
using static AWCS.MOD_Define;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace AWCS
{
    /// <summary>
    /// ctrlCustStts.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ctrlCustStts : UserControl
    {
        private void SelectCustInsert(string SID)
        {

            try
            {
                string sSql;
                // SelectedDate.Value throws when no date is picked, which ends in the catch below.
                // The yyyyMMdd text is compared as a string with the first eight characters of
                // INSERTDATE, and both ends of the range are inclusive.
                string sStts_d = _ctrlStts.dpt1_1.SelectedDate.Value.ToString("yyyyMMdd");
                string eStts_d = _ctrlStts.dpt1_2.SelectedDate.Value.ToString("yyyyMMdd");

                string[] arrSID = new string[] { };

                sSql = " SELECT IFNULL(COUNT(*),0) AS CNT, SECOND_GID FROM TB_CUST_INSERT ";
                sSql += " WHERE SUBSTRING(INSERTDATE,1,8) BETWEEN '" + sStts_d + "' AND '" + eStts_d + "'";

                // Only the exact literal 'all', quotes included, skips the filter.
                if (SID != "'all'")
                {
                    // Each code has its quotes stripped and is trimmed, then re-quoted: 'A1', 'B2'
                    // becomes IN ('A1','B2'). arrSID keeps the same trimmed codes for the rows below.
                    sSql += " AND SECOND_GID IN (" + string.Join(",", SID.Replace("'", "").Split(',').Select(x => "'" + x.Trim().Replace("\\", "\\\\") + "'")) + ")";

                    arrSID = SID.Replace("'", "").Split(',').Select(x => x.Trim()).ToArray();
                }
                else
                {
                    arrSID = new string[] { "all" };
                }

                sSql += " GROUP BY SECOND_GID ";

                _arrCustinsert = new List<arrCustInsert>();
                //화면 기본 생성
                for (int i = 0; i < arraySecondCD.Length; i++)
                {
                    // Rows follow the order of arraySecondCD, not the order of codes in SID, and
                    // codes absent from arraySecondCD get no row.
                    if (SID != "'all'")
                    {
                        for (int j = 0; j < arrSID.Length; j++)
                        {
                            if (arraySecondCD[i] == arrSID[j])
                            {
                                //Row추가
                                arrCustInsert _arrRow = new arrCustInsert()
                                {
                                    secondCD = arraySecondCD[i],
                                    mon = arraySecondNM[i],
                                    InsertCnt = 0
                                };
                                _arrCustinsert.Add(_arrRow);

                                // Stopping at the first match keeps a code listed twice in SID
                                // from adding a second row.
                                break;
                            }
                        }
                    }
                    else
                    {
                        //Row추가
                        arrCustInsert _arrRow = new arrCustInsert()
                        {
                            secondCD = arraySecondCD[i],
                            mon = arraySecondNM[i],
                            InsertCnt = 0
                        };
                        _arrCustinsert.Add(_arrRow);
                    }
                }

                //합계 Row 추가
                _arrCustinsert.Insert(0, new arrCustInsert() { secondCD = "all", mon = "합계", InsertCnt = 0 });

                // Rows are read only when myRs_Open returns 1; otherwise the grid shows the zero
                // rows.
                if (Mod_dbmySQL.myRs_Open(1, sSql) == 1)
                {
                    for (int i = 0; i < Mod_dbmySQL.myRs[1].RecordCount; i++)
                    {

                        String searchStr = Convert.ToString(Mod_dbmySQL.myRs[1].Fields["SECOND_GID"].Value);

                        // searchStr에 일치하는 arrCustinsert의 Index 검색
                        int idx = _arrCustinsert.FindIndex(item => item.secondCD == searchStr);

                        // Groups with no row on screen are skipped, so the total sums only the
                        // rows that are shown.
                        if (idx >= 0)   //검색 Data가 있을경우
                        {
                            // Index 0 is the total row inserted above.
                            _arrCustinsert[0].InsertCnt += int.Parse(Convert.ToString(Mod_dbmySQL.myRs[1].Fields["CNT"].Value));
                            _arrCustinsert[idx].InsertCnt += int.Parse(Convert.ToString(Mod_dbmySQL.myRs[1].Fields["CNT"].Value));
                        }

                        // Without this the same record would be read on every pass.
                        Mod_dbmySQL.myRs[1].MoveNext();
                    }
                }

                DataGrid1.ItemsSource = _arrCustinsert;
                DataGrid1.Items.Refresh();
            }
            catch (Exception ex)
            {
                // The grid is not rebound if the failure happens before the ItemsSource
                // assignment.
                Mod_etc.SQL_log("ctrlCustStts SelectCustInsert Exception :" + ex.Message);
            }
        }
    }
}
