/*
 * Builds a row of toggle buttons for the active customer groups in TB_CUST_GROUP, with an "all"
 * button first, and then selects that "all" button. SelectGroup reads the rows through recordset
 * slot 1, stores each group's code and name in arraySecondCD and arraySecondNM, and passes them to
 * CreateDynamicToggleButton. That method adds a styled button to grpGroup whose Tag holds the
 * group code and whose Click goes to btnGoup_Click. Errors are logged through Mod_etc.SQL_log
 * instead of being raised.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;

namespace AWCS
{
	public partial class ctrlCallStts : UserControl
	{
		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{

        }

		// 3.그룹 데이터 가져오기
		private void SelectGroup()
		{
			string query;

			try
			{
				// Clearing first keeps repeated calls from stacking duplicate buttons.
				grpGroup.Children.Clear();

				query = " SELECT * FROM TB_CUST_GROUP WHERE USE_YN = 'Y'";

                if (Mod_dbmySQL.myRs_Open(1, query) == 1)
				{
					// Both arrays are sized from RecordCount, so index i lines up with row i in
					// the recordset.
					arraySecondCD = new string[Mod_dbmySQL.myRs[1].RecordCount];
					arraySecondNM = new string[Mod_dbmySQL.myRs[1].RecordCount];


					// 전체 버튼
					CreateDynamicToggleButton("전체", "btn_all", 0);

					for (int i = 0; i < Mod_dbmySQL.myRs[1].RecordCount; i++)
					{
						arraySecondCD[i] = Convert.ToString(Mod_dbmySQL.myRs[1].Fields["SECOND_GID"].Value);
						arraySecondNM[i] = Convert.ToString(Mod_dbmySQL.myRs[1].Fields["SECOND_NAME"].Value);

						// A non-numeric SECOND_GID makes int.Parse throw, and the catch then skips
						// the remaining rows. Every group button gets the same name "btn_", so
						// buttons are told apart only by Tag, where the "all" button has 0.
						CreateDynamicToggleButton(arraySecondNM[i], "btn_", int.Parse(arraySecondCD[i]));

						// Without this step, every button would repeat the first row.
						Mod_dbmySQL.myRs[1].MoveNext();
					}
				}

                // This also runs when the query fails, and then no "btn_all" exists, so nothing
                // gets checked.
                var toggleButton = grpGroup.Children
               .OfType<ToggleButton>()
               .FirstOrDefault(tb => tb.Name == "btn_all");

                if (toggleButton != null)
                {
                    toggleButton.IsChecked = true;
                }

            }
			catch (Exception ex)
			{
				Mod_etc.SQL_log("ctrlCallStts SelectGroup Exception :" + ex.Message);
			}
		}



		// 동적 버튼 생성
		private void CreateDynamicToggleButton(string txt, string nm, int buttonIndex)
		{
			try
			{
				// FindResource throws if "styleimgToggle2" is missing, and the button is then
				// never added.
				ToggleButton toggleButton = new ToggleButton
				{
					Name = nm,
					HorizontalAlignment = HorizontalAlignment.Center,
					VerticalAlignment = VerticalAlignment.Center,
					Width = 90,
					Height = 30,
					Margin = new Thickness(5, 10, 10, 0),

					HorizontalContentAlignment = HorizontalAlignment.Center,
					VerticalContentAlignment = VerticalAlignment.Center,
					Style = (Style)FindResource("styleimgToggle2"),
					Tag = buttonIndex // 버튼을 식별하기 위한 인덱스
				};
				toggleButton.Click += btnGoup_Click;


                StackPanel stackPanel = new StackPanel
                {
                    Orientation = Orientation.Horizontal,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center
                };

                TextBlock textBlock = new TextBlock
                {
                    Text = txt,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center,
                    FontSize = 14,
                    Margin = new Thickness(7, 0, 0, 0)                
                };


                stackPanel.Children.Add(textBlock);

                toggleButton.Content = stackPanel;

                grpGroup.Children.Add(toggleButton);
			}
			catch (Exception ex)
			{
				Mod_etc.SQL_log("ctrlCallStts CreateDynamicToggleButton Exception :" + ex.Message);
			}
		}
	}
}
