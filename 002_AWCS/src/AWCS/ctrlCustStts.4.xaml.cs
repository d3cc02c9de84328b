using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Microsoft.Win32;


namespace AWCS
{
    /// <summary>
    /// ctrlCustStts.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ctrlCustStts : UserControl
    {
        private void SelectMonthCustInsert(string secondgid)
        {
            try
            {
                string strStat = "";

                string date1 = _ctrlStts.dpt1_1.SelectedDate.Value.ToString("yyyyMMdd");
                string date2 = _ctrlStts.dpt1_2.SelectedDate.Value.ToString("yyyyMMdd");

                _arrCustMonthinsert = new List<MOD_Define.arrCustMonthInsert>();

                DataGrid2.ItemsSource = null;
                for (int j = 0; j < 13; j++)
                {
                    string strMonth;

                    if (j == 0) strMonth = "합계";
                    else strMonth = j.ToString("D2") + "월";

                    MOD_Define.arrCustMonthInsert temp = new MOD_Define.arrCustMonthInsert
                    {
                        mon = strMonth,
                        kind0 = "0",
                        kind1 = "0",
                        kind2 = "0",
                        kind3 = "0",
                        kind4 = "0",
                        kind5 = "0",
                        kind6 = "0"
                    };
                    _arrCustMonthinsert.Add(temp);
                }

                strStat = " SELECT SUBSTRING(INSERTDATE,5,2) AS DT, IFNULL(COUNT(*),0) AS CNT, C.`NAME` AS NM, C.`CODE` AS CD ";
                strStat += " FROM TB_CUST_INSERT  A JOIN TB_DEPT_INFO B ON (A.SECOND_GID = B.SECONDGID AND A.DEPT_GID = B.DEPTGID ) ";
                strStat += " JOIN TB_CODEMAST C ON (B.CAMPKIND = C.`CODE` AND C.GUBUN='CAMPKIND') ";

                strStat += " WHERE SUBSTRING(INSERTDATE, 1, 8) BETWEEN '" + date1 + "' AND '" + date2 + "'";

                if (secondgid != "'all'")
                {
                    strStat += " AND A.SECOND_GID IN (" + secondgid + ")";
                }

                strStat += " GROUP BY SUBSTRING(INSERTDATE,5,2), C.`NAME`, C.`CODE`";


                if (Mod_dbmySQL.myRs_Open(1, strStat) == 1)
                {
                    for (int i = 0; i < Mod_dbmySQL.myRs[1].RecordCount; i++)
                    {
                        string searchStr = Convert.ToString(Convert.ToString(Mod_dbmySQL.myRs[1].Fields["DT"].Value) + "월");
                        int index = _arrCustMonthinsert.FindIndex(item => item.mon == searchStr);
                        if (index >= 0)
                        {
                            _arrCustMonthinsert[index].kind0 = (int.Parse(_arrCustMonthinsert[index].kind0.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[1].Fields["CNT"].Value))).ToString("N0");
                            _arrCustMonthinsert[0].kind0 = (int.Parse(_arrCustMonthinsert[0].kind0.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[1].Fields["CNT"].Value))).ToString("N0");

                            switch (Convert.ToString(Mod_dbmySQL.myRs[1].Fields["CD"].Value))
                            {
                                case "1":

                                    _arrCustMonthinsert[0].kind1 = (int.Parse(_arrCustMonthinsert[0].kind1.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[1].Fields["CNT"].Value))).ToString("N0");
                                    _arrCustMonthinsert[index].kind1 = (int.Parse(_arrCustMonthinsert[index].kind1.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[1].Fields["CNT"].Value))).ToString("N0");

                                    break;
                                case "2":

                                    _arrCustMonthinsert[0].kind2 = (int.Parse(_arrCustMonthinsert[0].kind2.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[1].Fields["CNT"].Value))).ToString("N0");
                                    _arrCustMonthinsert[index].kind2 = (int.Parse(_arrCustMonthinsert[index].kind2.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[1].Fields["CNT"].Value))).ToString("N0");

                                    break;

                                case "3":
                                    _arrCustMonthinsert[0].kind3 = (int.Parse(_arrCustMonthinsert[0].kind3.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[1].Fields["CNT"].Value))).ToString("N0");
                                    _arrCustMonthinsert[index].kind3 = (int.Parse(_arrCustMonthinsert[index].kind3.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[1].Fields["CNT"].Value))).ToString("N0");

                                    break;

                                case "4":
                                    _arrCustMonthinsert[0].kind4 = (int.Parse(_arrCustMonthinsert[0].kind4.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[1].Fields["CNT"].Value))).ToString("N0");
                                    _arrCustMonthinsert[index].kind4 = (int.Parse(_arrCustMonthinsert[index].kind4.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[1].Fields["CNT"].Value))).ToString("N0");

                                    break;

                                case "5":
                                    _arrCustMonthinsert[0].kind5 = (int.Parse(_arrCustMonthinsert[0].kind5.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[1].Fields["CNT"].Value))).ToString("N0");
                                    _arrCustMonthinsert[index].kind5 = (int.Parse(_arrCustMonthinsert[index].kind5.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[1].Fields["CNT"].Value))).ToString("N0");

                                    break;
                                case "6":
                                    _arrCustMonthinsert[0].kind6 = (int.Parse(_arrCustMonthinsert[0].kind6.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[1].Fields["CNT"].Value))).ToString("N0");
                                    _arrCustMonthinsert[index].kind6 = (int.Parse(_arrCustMonthinsert[index].kind6.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[1].Fields["CNT"].Value))).ToString("N0");

                                    break;
                            }


                        }

                        Mod_dbmySQL.myRs[1].MoveNext();
                    }
                }

                DataGrid2.ItemsSource = _arrCustMonthinsert;
                DataGrid2.Items.Refresh();

            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlCustStts SelectMonthCustInsert Exception :" + ex.Message);
            }
        }
    }
}
