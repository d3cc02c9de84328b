/*
 * Shows a grid of call-transcript rows from the last seven days, joined with customer, department,
 * code and group data. The user can read a row's transcript, play its recording, and put checked
 * customers back in the dialing queue or stop dialing them. Query fills _arrCustList and binds it
 * to DataGrid1. The check-all handlers and both menu handlers work on the IsSelected flags in that
 * same list, and each menu handler writes to the database and then calls Query to reload.
 * Recordings are downloaded over HTTP and played from memory through static NAudio objects that
 * every instance shares, and playSeq lets a newer play, stop or unload cancel a download that is
 * still pending. Most handlers catch exceptions and log them through Mod_etc.SQL_log instead of
 * showing them.
 */
using NAudio.Wave;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using static AWCS.MOD_Define;

namespace AWCS
{
	/// <summary> ctrlARS.xaml 에 대한 상호 작용 논리 </summary>
	public partial class ctrlARS : UserControl
	{
		#region 변수

		private windowMain _windowMain;
		private windowAlram _windowAlram;
		private List<MOD_Define.CustInfo> _arrCustList { get; set; }


		#endregion 변수
		#region 생성자
		/// <summary> 생성자 </summary>
		public ctrlARS(windowMain windowMain1, windowAlram windowAlram1)
		{
			InitializeComponent();

			this._windowMain = windowMain1;
			this._windowAlram = windowAlram1;

			// Query also runs from UserControl_Loaded, so the list is loaded at construction and
			// again each time the control is loaded.
			Query();
		}

		#endregion 생성자

		#region 함수

		#region EscapeSql
		/// <summary> EscapeSql </summary>
		private static string EscapeSql(string value)
		{
			// Doubles each backslash and each single quote, so a'b\c becomes a''b\\c. It is used
			// for values placed between single quotes in the SQL built below. A null value returns
			// null, and concatenating null adds nothing, which leaves an empty '' literal.
			return value?.Replace("\\", "\\\\").Replace("'", "''");
		}
		#endregion EscapeSql

		#region Query
		/// <summary> Query </summary>
		private void Query()
		{
			try
			{
				// Unchecking chkAll fires chkAll_Unchecked if it was checked, which clears the
				// flags on the old list before it is replaced.
				chkAll.IsChecked = false;
				txtSttContent.Text = "";

				string strQuery;
				// BETWEEN is inclusive, so the window covers eight calendar days: today plus the
				// seven before it.
				DateTime EndDate = DateTime.Today;
				DateTime StDate = EndDate.AddDays(-7);

				// Unbinding first means that if anything below throws, the grid is left empty
				// rather than showing stale rows.
				DataGrid1.ItemsSource = null;

				strQuery = " SELECT SUBSTRING(A.INSERTDATETIME, 1, 8) AS INSERTDATETIME, B.CUST_NAME, A.TELNO, D.DEPTGID, D.DEPTNAME, A.CUST_KEY, A.stt_context, A.OB_CNT, A.STT_FILEPATH, ";
				strQuery += " B.RESULT, C.NAME AS CAMPKINDNM, CUST_ETC, B.CUST_COUNT, B.INSERTDATE AS INDT, B.CUST_LEVEL, B.STOPDATE, B.MAKE_CNT, B.INSERTNAME, F.NAME AS RESULTNM, G.SECOND_NAME, ";
				strQuery += " B.TRY_CNT, B.PRIMARY_GID, B.SECOND_GID, B.MENT_NO , B.TIME_CNT, D.CAMPKIND  ";
				strQuery += " FROM TB_STT_CALL A JOIN TB_CUST_INFO B ON (A.CUST_KEY = B.CUST_KEY)";
				strQuery += " JOIN TB_DEPT_INFO D ON (B.DEPT_GID = D.DEPTGID AND B.PRIMARY_GID = D.PRIMARYGID AND B.SECOND_GID = D.SECONDGID)";
				strQuery += " JOIN TB_CODEMAST C ON (D.CAMPKIND = C.CODE AND GUBUN = 'CAMPKIND') ";
				strQuery += " JOIN TB_CODEMAST F ON (B.RESULT = F.CODE AND F.GUBUN = 'STATE') ";
				strQuery += " JOIN TB_CUST_GROUP G ON (B.PRIMARY_GID = G.PRIMARY_GID AND G.SECOND_GID = B.SECOND_GID) ";
				// Both sides are eight-digit yyyyMMdd strings, so comparing them as text orders
				// them the same way as dates.
				strQuery += " WHERE SUBSTRING(INSERTDATETIME,1,8) BETWEEN '" + StDate.ToString("yyyyMMdd") + "' AND '" + EndDate.ToString("yyyyMMdd") + "'";
                strQuery += " AND OB_CNT >= 2 AND SIMILARITY >= 80 ";
				// Only when gs_SearchFlag is "3" are rows limited to the logged-in user's second
				// group code; otherwise every group is listed.
				if (MOD_Define.gs_SearchFlag == "3")
					strQuery += " AND B.SECOND_GID = '" + EscapeSql(gs_GroupLoginCD2) + "'";
                strQuery += " ORDER BY INSERTDATETIME, OB_CNT ";

				_arrCustList = new List<CustInfo>();
				// Slot 10 of Mod_dbmySQL.myRs holds this result set. Any return value other than 1
				// leaves the list empty, and the grid is bound to no rows.
				if (Mod_dbmySQL.myRs_Open(10, strQuery) == 1)
				{
					for (int i = 0; i < Mod_dbmySQL.myRs[10].RecordCount; i++)
					{
						string InDt = Convert.ToString(Mod_dbmySQL.myRs[10].Fields["INDT"].Value);
						// Takes characters 2 through 7 and inserts slashes, so "12345678" becomes
						// "345678", then "3456/78", then "34/56/78". The slash at index 4 is
						// inserted first so that index 2 is not shifted. A value shorter than
						// eight characters makes Substring throw, and the catch then logs it.
						InDt = InDt.Substring(2, 6).Insert(4, "/").Insert(2, "/");

						string StopDt = Convert.ToString(Mod_dbmySQL.myRs[10].Fields["STOPDATE"].Value);
						// An empty stop date stays empty instead of being sliced.
						if (!string.IsNullOrEmpty(StopDt))
							StopDt = StopDt.Substring(2, 6).Insert(4, "/").Insert(2, "/");

						// orderby is a 1-based row number in query order. The menu handlers later
						// strip hyphens from telno before writing it back.
						CustInfo data = new CustInfo()
						{
							orderby = (i + 1),
							IsSelected = false,
                            custkey = Convert.ToString(Mod_dbmySQL.myRs[10].Fields["CUST_KEY"].Value),
                            result = Convert.ToString(Mod_dbmySQL.myRs[10].Fields["RESULT"].Value),
                            resultnm = Convert.ToString(Mod_dbmySQL.myRs[10].Fields["RESULTNM"].Value),
                            secondnm = Convert.ToString(Mod_dbmySQL.myRs[10].Fields["SECOND_NAME"].Value),
							campkindnm = Convert.ToString(Mod_dbmySQL.myRs[10].Fields["CAMPKINDNM"].Value),
                            campkindcd = Convert.ToString(Mod_dbmySQL.myRs[10].Fields["CAMPKIND"].Value),
							custnm = Convert.ToString(Mod_dbmySQL.myRs[10].Fields["CUST_NAME"].Value),
                            deptnm = Convert.ToString(Mod_dbmySQL.myRs[10].Fields["DEPTNAME"].Value),
                            deptcd = Convert.ToString(Mod_dbmySQL.myRs[10].Fields["DEPTGID"].Value),
                            etc = Convert.ToString(Mod_dbmySQL.myRs[10].Fields["CUST_ETC"].Value),
							telno = Mod_etc.TelNo_Ins(Convert.ToString(Mod_dbmySQL.myRs[10].Fields["TELNO"].Value)),
							makecnt = Convert.ToString(Mod_dbmySQL.myRs[10].Fields["MAKE_CNT"].Value),
							custcount = Convert.ToString(Mod_dbmySQL.myRs[10].Fields["CUST_COUNT"].Value),
							custlevel = Convert.ToString(Mod_dbmySQL.myRs[10].Fields["CUST_LEVEL"].Value),
							insertdt = InDt,
							stopdate = StopDt,
							stt = Convert.ToString(Mod_dbmySQL.myRs[10].Fields["stt_context"].Value),
							sttPath = Convert.ToString(Mod_dbmySQL.myRs[10].Fields["STT_FILEPATH"].Value),
							trycnt = Convert.ToString(Mod_dbmySQL.myRs[10].Fields["TRY_CNT"].Value),
							primarycd = Convert.ToString(Mod_dbmySQL.myRs[10].Fields["PRIMARY_GID"].Value),
							secondcd = Convert.ToString(Mod_dbmySQL.myRs[10].Fields["SECOND_GID"].Value),
							ment = Convert.ToString(Mod_dbmySQL.myRs[10].Fields["MENT_NO"].Value),
							timegap = Convert.ToString(Mod_dbmySQL.myRs[10].Fields["TIME_CNT"].Value),
						};

						_arrCustList.Add(data);
						// Advances the record cursor. The loop count comes from RecordCount, not
						// from an end-of-data test.
						Mod_dbmySQL.myRs[10].MoveNext();
					}
				}

				DataGrid1.ItemsSource = _arrCustList;
				// Refresh and ScrollToTop make the new list show from its first row.
				DataGrid1.Items.Refresh();
				Mod_etc.ScrollToTop(DataGrid1);
			}
			catch (Exception ex)
			{
				Mod_etc.SQL_log("ctrlARS Query Exception :" + ex.Message);
			}
		}
        #endregion Query
        
        #region UserControl_Loaded
        /// <summary> UserControl_Loaded </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			// Reloads every time the control is loaded, for example when it is shown again after
			// another menu.
			Query();
		}
		#endregion UserControl_Loaded

		#region DownloadMp3Async
		/// <summary> DownloadMp3Async </summary>
		private static async Task<byte[]> DownloadMp3Async(string url)
		{
			using (HttpClient client = new HttpClient())
			{
				// GetByteArrayAsync throws on a failed request or a non-success status. The
				// exception reaches the catch in btnPlay_Click.
				return await client.GetByteArrayAsync(url);
			}
		}
		#endregion DownloadMp3Async

		#region StopPlayback
		/// <summary> StopPlayback </summary>
		private static void StopPlayback()
		{
			// The player, reader and stream are static, so this stops playback started by any
			// instance. The player is stopped and disposed before the reader and the stream it
			// reads from. A download still pending is dropped by the new sequence number.
			playSeq++;
			// Each field is set to null after it is disposed, so calling StopPlayback again with
			// nothing playing does nothing.
			if (waveOut != null)
			{
				waveOut.Stop();
				waveOut.Dispose();
				waveOut = null;
			}

			if (mp3Reader != null)
			{
				mp3Reader.Dispose();
				mp3Reader = null;
			}

			if (mp3Stream != null)
			{
				mp3Stream.Dispose();
				mp3Stream = null;
			}
		}
		#endregion StopPlayback

		#region PlayMp3FromMemory
		/// <summary> PlayMp3FromMemory </summary>
		private static void PlayMp3FromMemory(Stream mp3Stream)
		{
			// The reader wraps the caller's stream. Both are kept in static fields so
			// StopPlayback can release them.
			mp3Reader = new Mp3FileReader(mp3Stream);
			waveOut = new WaveOutEvent();
			waveOut.Init(mp3Reader);
			// WaveOutEvent plays on its own thread, so Play returns at once and the UI stays
			// responsive.
			waveOut.Play();
		}
		#endregion PlayMp3FromMemory

		#region btnPlay_Click
		/// <summary> btnPlay_Click </summary>
		private static NAudio.Wave.IWavePlayer waveOut;
		private static MemoryStream mp3Stream;
		private static Mp3FileReader mp3Reader;
		/// <summary>
		/// Starts at zero and only increases. StopPlayback increments it and btnPlay_Click compares
		/// against it.
		/// </summary>
		private static int playSeq;
		private async void btnPlay_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				MOD_Define.CustInfo selectedmodel = this.DataGrid1.SelectedItem as MOD_Define.CustInfo;

				if (selectedmodel != null)
				{
					// The URL is gs_STT_SERVER and sttPath joined exactly as stored, with nothing
					// added between them.
					if (String.IsNullOrEmpty(gs_STT_SERVER))
					{
						MessageBox.Show("서버 정보에 대한 파일이 없습니다.");
						return;
					}
					if (String.IsNullOrEmpty(selectedmodel.sttPath))
					{
						MessageBox.Show("선택된 정보에 대한 파일이 없습니다.");
						return;
					}

					// Earlier playback is stopped before the download, so two clips never overlap.
					// If the download throws, it is logged, nothing plays and the stream stays
					// null. If another play, a stop or an unload came while it was pending, the
					// download is dropped.
					StopPlayback();
					int nSeq = playSeq;
					// The await resumes on the UI thread, so the static fields below are only
					// touched there.
					byte[] mp3Data = await DownloadMp3Async(gs_STT_SERVER + selectedmodel.sttPath);
					// Example: this click's StopPlayback raises playSeq to 6 and nSeq captures 6.
					// If Stop is pressed during the download, playSeq becomes 7, and when the
					// bytes arrive 6 does not equal 7, so nothing plays.
					if (nSeq != playSeq)
						return;
					// The stream is stored in the static field so that StopPlayback can dispose it
					// later.
					mp3Stream = new MemoryStream(mp3Data);
					PlayMp3FromMemory(mp3Stream);
				}
				else
				{
					MessageBox.Show("선택된 항목이 없습니다.");
				}
			}
			catch (Exception ex)
			{
				Mod_etc.SQL_log("ctrlARS btnPlay_Click Exception :" + ex.Message);
			}
		}
		#endregion btnPlay_Click

		#region btnStop_Click
		/// <summary> btnStop_Click </summary>
		private void btnStop_Click(object sender, RoutedEventArgs e)
		{
			StopPlayback();
		}
		#endregion btnStop_Click

		#region DataGrid1_SelectedCellsChanged
		/// <summary> DataGrid1_SelectedCellsChanged </summary>
		private void DataGrid1_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
		{
			try
			{
				MOD_Define.CustInfo selectedmodel = this.DataGrid1.SelectedItem as MOD_Define.CustInfo;

				if (selectedmodel != null)
				{
					// When the selection is cleared, the last transcript stays in the text box.
					txtSttContent.Text = selectedmodel.stt;
				}

			}
			catch (Exception ex)
			{
				Mod_etc.SQL_log("ctrlARS DataGrid1_SelectedCellsChanged Exception :" + ex.Message);
			}
		}
		#endregion DataGrid1_SelectedCellsChanged

		#region MenuItemReady_Click
		/// <summary> MenuItemReady_Click </summary>
		private void MenuItemReady_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// Acts on the checkbox flags, not on the grid's highlighted row.
				List<MOD_Define.CustInfo> items = _arrCustList?.Where(item => item.IsSelected).ToList();
				string telnoList = "";

				if (items != null && items.Any())
				{
					// Confirmation is only asked when at least one customer is checked.
					if (MessageBox.Show(" 대상자의 발신을 시작 하시겠습니까?", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
						return;

					foreach (var item in items)
					{
						if (item.result == "15") // 결번인 경우 발신 하지 않는다.
						{
							telnoList += item.telno + "\r\n";
						}
						else
						{
							// Each statement runs on its own. If one throws, the catch ends the
							// loop, and customers already handled keep their changes.
							string strQuery = " UPDATE TB_CUST_INFO SET STOPYN = 'N', STOPDATE = '', RESULT = '1', MAKE_CNT = '0' ";
							strQuery += " WHERE CUST_KEY = '" + EscapeSql(item.custkey) + "'";

							Mod_dbmySQL.myRs_Execute(strQuery);

							strQuery = " SELECT * FROM TB_OB_QUEUE ";
							strQuery += " WHERE CUST_KEY = '" + EscapeSql(item.custkey) + "'";

							// Slot 0 is used here, separate from slot 10 that Query reads. A
							// return of 1 means a queue row exists and is reset; any other value
							// inserts a new row.
							if (Mod_dbmySQL.myRs_Open(0, strQuery) != 1)
							{
								string campkind = "";
								if (item.campkindcd == "5") // 실연결일 경우
									campkind = "2";
								else
									campkind = "0";

								string trycnt = "";
								// Unlimited maps to "0"; otherwise the counter suffix is removed,
								// so "3회" becomes "3".
								if (item.trycnt == "무제한")
									trycnt = "0";
								else
									trycnt = item.trycnt.Replace("회", "");

								strQuery = " INSERT INTO TB_OB_QUEUE ( CAMPAIGN_CODE, PRIMARY_GID, SECOND_GID, ";
								strQuery += " CUST_KEY, TELNO, TIME_CNT,";
								strQuery += " TRY_CNT, MAKE_CNT, QTIME, ";
								strQuery += " RESULT, MENT_NO, CAMP_KIND, INSERTDATE) VALUES ( ";
								strQuery += "'all', '" + EscapeSql(item.primarycd) + "','" + EscapeSql(item.secondcd) + "', ";
								// Hyphens are removed from the stored number, so "12-34" is
								// written as "1234".
								strQuery += "'" + EscapeSql(item.custkey) + "', '" + EscapeSql(item.telno.Replace("-", "")) + "', '" + EscapeSql(item.timegap) + "',";
								strQuery += "'" + EscapeSql(trycnt) + "', '0', '0', ";
								strQuery += "'1', '" + EscapeSql(item.ment) + "', '" + campkind + "', '0') ";
							}
							else
							{
								strQuery = "UPDATE TB_OB_QUEUE SET ";
								strQuery += " RESULT = '1', QTIME = '0', MAKE_CNT = '0'  ";
								strQuery += " WHERE CUST_KEY = '" + EscapeSql(item.custkey) + "'";
							}

							Mod_dbmySQL.myRs_Execute(strQuery);

						}
					}

					// Both messages appear before Query reloads the grid, which also clears every
					// checkbox.
					DataGrid1.Items.Refresh();
					MessageBox.Show("선택된 대상자의 발신상태를 대기로 변경 하였습니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);

					if (!string.IsNullOrEmpty(telnoList))
						MessageBox.Show("아래의 대상자는 결번으로 판단이 되어서 다시 발신이 되지 않습니다.\r\n" + "전화번호리스트:\r\n" + telnoList, MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);

					Query();
				}
				else
				{
					MessageBox.Show("선택된 대상자가 없습니다. ", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
				}
			}
			catch (Exception ex)
			{
				Mod_etc.SQL_log("ctrlARS MenuItemReady_Click Exception :" + ex.Message);
			}
		}
		#endregion MenuItemReady_Click

		#region MenuItemStop_Click
		/// <summary> MenuItemStop_Click </summary>
		private void MenuItemStop_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// Unlike the ready action, the confirmation here comes before checking whether
				// anything is selected.
				if (MessageBox.Show("선택된 대상자의 발신을 중지 하시겠습니까?", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
					return;

				// One timestamp is shared by the whole batch, written both as STOPDATE and as the
				// stop-list DATETIME. Its 14 digits begin with yyyyMMdd, so Query's slice of
				// STOPDATE gives the same yy/MM/dd form as the insert date.
				string td = DateTime.Now.ToString("yyyyMMddHHmmss");

				List<MOD_Define.CustInfo> items = _arrCustList?.Where(item => item.IsSelected).ToList();
				string telnoList = "";

				if (items != null && items.Any())
				{
					foreach (var item in items)
					{
						if (item.result == "15") // 결번인 경우 발신 하지 않는다.
						{
							telnoList += item.telno + "\r\n";
						}
						else
						{
							// The steps run in order: mark the customer stopped, remove any queue
							// row, then record the stop. The stop-list row takes its group codes
							// and name from the logged-in user, not from the customer row.
							string strQuery = " UPDATE TB_CUST_INFO SET STOPYN = 'Y', STOPDATE = '" + td + "', RESULT = '3' ";
							strQuery += " WHERE CUST_KEY = '" + EscapeSql(item.custkey) + "'";

							Mod_dbmySQL.myRs_Execute(strQuery);

							strQuery = "DELETE FROM TB_OB_QUEUE ";
							strQuery += " WHERE CUST_KEY = '" + EscapeSql(item.custkey) + "'";

							Mod_dbmySQL.myRs_Execute(strQuery);

							strQuery = " INSERT INTO TB_STOP_LIST (`DATETIME`,`PRIMARY_GID`, `SECOND_GID`, `SECOND_NAME`, `CUST_KEY`, `TELNO`, `CAMPID`, `DEPT_GID`) VALUES ( ";
							strQuery += "'" + td + "', '" + EscapeSql(gs_GroupLoginCD) + "','" + EscapeSql(gs_GroupLoginCD2) + "', ";
							strQuery += "'" + EscapeSql(gs_GroupLoginNM2) + "', '" + EscapeSql(item.custkey) + "','" + EscapeSql(item.telno.Replace("-", "")) + "', ";
							strQuery += "'" + "all" + "', '" + EscapeSql(item.deptcd) + "' )";

							Mod_dbmySQL.myRs_Execute(strQuery);
						}
					}

					DataGrid1.Items.Refresh();
					MessageBox.Show("선택된 대상자의 발신상태를 중지로 변경 하였습니다.", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);

					if (!string.IsNullOrEmpty(telnoList))
						MessageBox.Show("아래의 대상자는 결번으로 판단이 되어서 다시 발신이 되지 않습니다.\r\n" + "전화번호리스트:\r\n" + telnoList, MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);

					Query();
				}
				else
				{
					MessageBox.Show("선택된 대상자가 없습니다. ", MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
				}
			}
			catch (Exception ex)
			{
				Mod_etc.SQL_log("ctrlARS MenuItemStop_Click Exception :" + ex.Message);
			}
		}
		#endregion MenuItemStop_Click

		#region chkAll_Checked
		/// <summary> chkAll_Checked </summary>
		private void chkAll_Checked(object sender, RoutedEventArgs e)
		{
			try
			{
				// Sets the flag on every row of the current list. Refresh redraws the rows so the
				// checkboxes show the new values.
				if (_arrCustList != null && _arrCustList.Any())
				{
					foreach (var item in _arrCustList)
					{
						item.IsSelected = true;
					}

					this.DataGrid1.Items.Refresh();
				}
			}
			catch (Exception ex)
			{
				Mod_etc.SQL_log("ctrlARS chkAll_Checked Exception :" + ex.Message);
			}
		}
		#endregion chkAll_Checked

		#region chkAll_Unchecked
		/// <summary> chkAll_Unchecked </summary>
		private void chkAll_Unchecked(object sender, RoutedEventArgs e)
		{
			try
			{
				// Also runs when Query unchecks chkAll before it reloads.
				if (_arrCustList != null && _arrCustList.Any())
				{
					foreach (var item in _arrCustList)
					{
						item.IsSelected = false;
					}

					this.DataGrid1.Items.Refresh();
				}
			}
			catch (Exception ex)
			{
				Mod_etc.SQL_log("ctrlARS chkAll_Unchecked Exception :" + ex.Message);
			}
		}
		#endregion chkAll_Unchecked

		#region UserControl_Unloaded
		/// <summary> UserControl_Unloaded </summary>
		private void UserControl_Unloaded(object sender, RoutedEventArgs e)
		{
			// 다른 창으로 메뉴 이동할 수 있으므로, 창이 닫힐 때 재생 중인 음성은 중지 시킨다.
			StopPlayback();
		}
		#endregion UserControl_Unloaded

		#endregion 함수
	}
}
