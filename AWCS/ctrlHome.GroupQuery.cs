/*
 * Builds a per-group call-result report for the date range in the two date pickers and shows it in
 * DataGrid4. Query checks which monthly traffic tables exist, unions one grouped aggregate per
 * table, and wraps them in an outer sum per SECOND_NAME. It fills _arrGroupCallstts with zeroed
 * rows from arraySecondCD and arraySecondNM, optionally limited to the chosen group IDs, and puts
 * a total row at index 0. A worker thread then adds the query's counts into those rows, and
 * percentages are computed afterwards before binding.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;


using LiveCharts;
using LiveCharts.Wpf;
using LiveCharts.Defaults;



namespace AWCS
{
	/// <summary>
	/// ctrlHome.xaml 의 상호 작용 논리
	/// </summary>
	public partial class ctrlHome : UserControl
	{
		/// <summary>
		/// Trims the value, doubles backslashes and single quotes, and wraps it in single quotes,
		/// so " a'b " becomes 'a''b'. Trim means a null value throws.
		/// </summary>
		private static string QuoteSqlLiteral(string value)
		{
			return "'" + value.Trim().Replace("\\", "\\\\").Replace("'", "''") + "'";
		}

		/// <summary>
		/// secondgid is either the exact text 'all' including its quotes, or a comma-separated list
		/// of group IDs that may be quoted, such as 'A1','B2'.
		/// </summary>
		private async System.Threading.Tasks.Task Query(string secondgid)
		{
			string rSql = "";
			try
			{
				string trafTable;
				string unionSql;
				string showSql;
				// SelectedDate.Value throws when a picker has no date; the catch below only logs
				// it.
				string iSdate = dpt1_1.SelectedDate.Value.ToString("yyyyMMdd");
				string iEdate = dpt1_2.SelectedDate.Value.ToString("yyyyMMdd");
				DateTime endDt = (DateTime)dpt1_2.SelectedDate;
				DateTime startDt = (DateTime)dpt1_1.SelectedDate;
				_arrGroupCallstts = new List<MOD_Define.arrGroupCallstts>();
				// Counts whole calendar months between the two dates. A start in November and an
				// end in the following February gives 12 + (2 − 11) = 3, so the loop visits four
				// monthly tables.
				int monthDiff = (endDt.Year - startDt.Year) * 12 + (endDt.Month - startDt.Month);
				// If no monthly table exists, this keeps its single null entry, so the filtered
				// branch below adds no group rows.
				string[] sgidArray = new string[1];
				unionSql = "";
				rSql = " SELECT SECOND_NAME, SUM(CNT10) AS CNT10, SUM(CNT11) AS CNT11, SUM(CNT12) AS CNT12, SUM(CNT13) AS CNT13, SUM(CNT14) AS CNT14, SUM(CNT15) AS CNT15 FROM ( ";

				for (int cnt = 0; cnt <= monthDiff; cnt++)
				{
					trafTable = "TB_CALL_TRAF_HR_" + startDt.AddMonths(cnt).ToString("yyyyMM");
					// Only months whose table is present are added to the union, so gaps in the
					// monthly tables are skipped rather than failing the query.
					showSql = "show tables where tables_in_" + MOD_Define.gs_myDBName + "= '" + trafTable + "'";
					if (Mod_dbmySQL.myRs_Open(1, showSql) == 1)
					{
						// UNION ALL keeps rows for the same SECOND_NAME from different months, so
						// the outer SUM can add them together.
						if (unionSql != "")
						{
							unionSql += " UNION ALL ";
						}
						unionSql += " SELECT  SECOND_NAME, ";
						unionSql += " SUM(CASE WHEN SRESULT = '10' THEN IMAKECNT ELSE 0 END) AS CNT10, ";
						unionSql += " SUM(CASE WHEN SRESULT = '11' THEN IMAKECNT ELSE 0 END) AS CNT11, ";
						unionSql += " SUM(CASE WHEN SRESULT = '12' THEN IMAKECNT ELSE 0 END) AS CNT12, ";
						unionSql += " SUM(CASE WHEN SRESULT = '13' THEN IMAKECNT ELSE 0 END) AS CNT13, ";
						unionSql += " SUM(CASE WHEN SRESULT = '14' THEN IMAKECNT ELSE 0 END) AS CNT14, ";
						unionSql += " SUM(CASE WHEN SRESULT = '15' THEN IMAKECNT ELSE 0 END) AS CNT15  ";
						unionSql += " FROM " + trafTable + " A JOIN TB_CUST_GROUP B ON (A.SSECOND_GID = B.SECOND_GID) ";
						// Both bounds are yyyyMMdd strings, and the same full range is applied to
						// every monthly table.
						unionSql += " WHERE SCALLDATE BETWEEN '" + iSdate + "' AND '" + iEdate + "'";

						if (secondgid != "'all'")
						{
							// Quotes are stripped before splitting, and each ID is re-quoted by
							// QuoteSqlLiteral. For example, 'A1','B2' becomes A1 and B2, which are
							// written back as 'A1','B2'.
							sgidArray = secondgid.Replace("'", "").Split(',');
							unionSql += " AND SSECOND_GID IN (" + string.Join(",", Array.ConvertAll(sgidArray, QuoteSqlLiteral)) + ")";
						}
						else
                        {
							sgidArray = new string[1];
							sgidArray[0] = "all";
						}
						unionSql += " AND SRESULT <> '0'";
						unionSql += " GROUP BY SECOND_NAME ";
					}
				}
				// The outer query sums the per-month partial results again, giving one row per
				// SECOND_NAME across the whole range.
				rSql += unionSql;
				rSql += " ) TT";
				rSql += " GROUP BY SECOND_NAME";
				rSql += " ORDER BY SECOND_NAME";

                // Seeds one zeroed row per known group, either for every group or only for groups
                // whose code appears in sgidArray. The break stops a group from being added twice.
                for (int i = 0; i < arraySecondCD.Length; i++)
                {
					if (secondgid != "'all'")
					{
						for (int j = 0; j < sgidArray.Length; j++)
						{
							if (arraySecondCD[i] == sgidArray[j])
							{
                                MOD_Define.arrGroupCallstts row = new MOD_Define.arrGroupCallstts
                                {
                                    mon = arraySecondNM[i],
                                    monID = arraySecondCD[i],
                                    all = "0",
                                    cnt10 = "0",
                                    cnt11 = "0",
                                    cnt12 = "0",
                                    cnt13 = "0",
                                    cnt14 = "0",
                                    cnt15 = "0",
                                    per1 = "0",
                                    per2 = "0"
                                };
                                _arrGroupCallstts.Add(row);
                                break;
							}
						}
					}
					else
					{
                        MOD_Define.arrGroupCallstts row = new MOD_Define.arrGroupCallstts
                        {
                            mon = arraySecondNM[i],
                            monID = arraySecondCD[i],
                            all = "0",
                            cnt10 = "0",
                            cnt11 = "0",
                            cnt12 = "0",
                            cnt13 = "0",
                            cnt14 = "0",
                            cnt15 = "0",
                            per1 = "0",
                            per2 = "0"
                        };
                        _arrGroupCallstts.Add(row);
					}
                }

                MOD_Define.arrGroupCallstts totalRow = new MOD_Define.arrGroupCallstts
                {
                    mon = "합계",
                    monID = "all",
                    all = "0",
                    cnt10 = "0",
                    cnt11 = "0",
                    cnt12 = "0",
                    cnt13 = "0",
                    cnt14 = "0",
                    cnt15 = "0",
                    per1 = "0",
                    per2 = "0"
                };
                // The total row is inserted after the group rows, so group rows start at index 1.
                // The idx > 0 test below relies on this.
                _arrGroupCallstts.Insert(0, totalRow);

                if (await System.Threading.Tasks.Task.Run(() =>
				{
					// Uses recordset slot 1, the same slot as the table checks above, so it must
					// run only after they finish.
					if (Mod_dbmySQL.myRs_Open(1, rSql) == 1)
					{
						for (int i = 0; i < Mod_dbmySQL.myRs[1].RecordCount; i++)
						{
							string searchStr = Convert.ToString(Mod_dbmySQL.myRs[1].Fields["SECOND_NAME"].Value);
							// Rows are matched by display name rather than code. FindIndex returns
							// the first match, or -1 when the name was not seeded.
							int idx = _arrGroupCallstts.FindIndex(item => item.mon == searchStr);

							// Counts are stored as N0-formatted strings, so the separators are
							// removed, the value is parsed, added to and reformatted. For example,
							// "1,200" plus 35 becomes "1,235".
							_arrGroupCallstts[0].cnt10 = (int.Parse(_arrGroupCallstts[0].cnt10.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[1].Fields["CNT10"].Value))).ToString("N0");
							_arrGroupCallstts[0].cnt11 = (int.Parse(_arrGroupCallstts[0].cnt11.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[1].Fields["CNT11"].Value))).ToString("N0");
							_arrGroupCallstts[0].cnt12 = (int.Parse(_arrGroupCallstts[0].cnt12.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[1].Fields["CNT12"].Value))).ToString("N0");
							_arrGroupCallstts[0].cnt13 = (int.Parse(_arrGroupCallstts[0].cnt13.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[1].Fields["CNT13"].Value))).ToString("N0");
							_arrGroupCallstts[0].cnt14 = (int.Parse(_arrGroupCallstts[0].cnt14.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[1].Fields["CNT14"].Value))).ToString("N0");
							_arrGroupCallstts[0].cnt15 = (int.Parse(_arrGroupCallstts[0].cnt15.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[1].Fields["CNT15"].Value))).ToString("N0");
							
							// The all column is recomputed from the six buckets after each record,
							// so it always equals their current sum.
							int sum = Convert.ToInt32(_arrGroupCallstts[0].cnt10.Replace(",", "")) + Convert.ToInt32(_arrGroupCallstts[0].cnt11.Replace(",", "")) + Convert.ToInt32(_arrGroupCallstts[0].cnt12.Replace(",", "")) + Convert.ToInt32(_arrGroupCallstts[0].cnt13.Replace(",", "")) + Convert.ToInt32(_arrGroupCallstts[0].cnt14.Replace(",", "")) + Convert.ToInt32(_arrGroupCallstts[0].cnt15.Replace(",", ""));
							_arrGroupCallstts[0].all = sum.ToString("N0");

							// A result whose name matches no seeded row, or matches only the total
							// row, still adds to the total but to no group row.
							if (idx > 0)
                            {
								_arrGroupCallstts[idx].cnt10 = (int.Parse(_arrGroupCallstts[idx].cnt10.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[1].Fields["CNT10"].Value))).ToString("N0");
								_arrGroupCallstts[idx].cnt11 = (int.Parse(_arrGroupCallstts[idx].cnt11.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[1].Fields["CNT11"].Value))).ToString("N0");
								_arrGroupCallstts[idx].cnt12 = (int.Parse(_arrGroupCallstts[idx].cnt12.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[1].Fields["CNT12"].Value))).ToString("N0");
								_arrGroupCallstts[idx].cnt13 = (int.Parse(_arrGroupCallstts[idx].cnt13.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[1].Fields["CNT13"].Value))).ToString("N0");
								_arrGroupCallstts[idx].cnt14 = (int.Parse(_arrGroupCallstts[idx].cnt14.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[1].Fields["CNT14"].Value))).ToString("N0");
								_arrGroupCallstts[idx].cnt15 = (int.Parse(_arrGroupCallstts[idx].cnt15.Replace(",", "")) + int.Parse(Convert.ToString(Mod_dbmySQL.myRs[1].Fields["CNT15"].Value))).ToString("N0");

								int sum2 = Convert.ToInt32(_arrGroupCallstts[idx].cnt10.Replace(",", "")) + Convert.ToInt32(_arrGroupCallstts[idx].cnt11.Replace(",", "")) + Convert.ToInt32(_arrGroupCallstts[idx].cnt12.Replace(",", "")) + Convert.ToInt32(_arrGroupCallstts[idx].cnt13.Replace(",", "")) + Convert.ToInt32(_arrGroupCallstts[idx].cnt14.Replace(",", "")) + Convert.ToInt32(_arrGroupCallstts[idx].cnt15.Replace(",", ""));
								_arrGroupCallstts[idx].all = sum2.ToString("N0");
							}
							// Advances the recordset; without it every pass would re-read the
							// first record.
							Mod_dbmySQL.myRs[1].MoveNext();
						}
					}
					// The task always returns true, so the percentage step runs whenever no
					// exception was thrown.
					return true;
				}))
				{
					for (int i = 0; i < _arrGroupCallstts.Count; i++)
					{
						// Rows with no calls get 0% directly, which avoids dividing by zero.
						if (_arrGroupCallstts[i].all != "0")
						{
							// per1 is the share of CNT13 in the row total. For example, 25 of 200
							// gives 12.5%.
							double per1 = (Convert.ToInt32(_arrGroupCallstts[i].cnt13.Replace(",", "")) / Convert.ToDouble(_arrGroupCallstts[i].all.Replace(",", ""))) * 100;
							_arrGroupCallstts[i].per1 = per1.ToString("F1") + "%";

							// per2 is the combined share of CNT12 through CNT15, so it is never
							// smaller than per1.
							double per2 = Convert.ToDouble(_arrGroupCallstts[i].cnt12.Replace(",", "")) + Convert.ToDouble(_arrGroupCallstts[i].cnt13.Replace(",", "")) + Convert.ToDouble(_arrGroupCallstts[i].cnt14.Replace(",", "")) + Convert.ToDouble(_arrGroupCallstts[i].cnt15.Replace(",", ""));
							per2 = (per2 / Convert.ToDouble(_arrGroupCallstts[i].all.Replace(",", ""))) * 100;
							_arrGroupCallstts[i].per2 = per2.ToString("F1") + "%";
						}
						else
						{
							_arrGroupCallstts[i].per1 = "0%";
							_arrGroupCallstts[i].per2 = "0%";
						}
					}
					DataGrid4.ItemsSource = _arrGroupCallstts;
					// Refresh redraws rows whose string properties were changed in place.
					DataGrid4.Items.Refresh();
				}
			}
			catch (Exception e1)
			{
				// Failures are only logged, so the grid keeps whatever it showed before.
				Mod_etc.SQL_log("ctrlHome Query Exception :" + e1.Message);
			}
		}
	}
}
