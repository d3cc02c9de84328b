/*
 * Supplies the grid's column headers and fetches the report rows for one part of this partial user
 * control. As the grid auto-generates a column per property, known properties get headers, monthly
 * quantity and settlement columns are recognised by name pattern, and every other property is
 * hidden. Query requests the current year's figures over HTTP, parses the JSON and replaces the
 * grid's ItemsSource. The file also holds a recursive visual-tree walker and keeps the tree view's
 * last selected group.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Security.Cryptography;

namespace AWCS
{
    public partial class ctrlCitizenSttsCalc : UserControl
    {

        private void DataGrid1_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            try
            {
                // Runs before any check, so it counts every generated column, including ones
                // cancelled below.
                columnIndex++;
                if (e.PropertyName == "group1")
                {
                    e.Column.Header = "지역구";
                }
                else if (e.PropertyName == "group2")
                {
                    e.Column.Header = "소속";
                }
                else if (e.PropertyName == "insertName")
                {
                    e.Column.Header = "이름";
                }
                else if (e.PropertyName == "deptName")
                {
                    e.Column.Header = "분류";
                }
                else if (e.PropertyName == "all")
                {
                    e.Column.Header = "수량합계";
                }
                else if (e.PropertyName == "allCalc")
                {
                    e.Column.Header = "정산합계";
                }
                else
                {
                    bool flag = false;
                    // Monthly names are built for 1 to 12; for example, "month12" matches at i =
                    // 11 and gets the header "12월".
                    for (int i = 0; i < 12; i++)
                    {
                        if (e.PropertyName == string.Format("month{0}", i + 1))
                        {
                            e.Column.Header = string.Format("{0}월", i + 1);
                            flag = true;
                            break;
                        }
                    }
                    // A name such as "month3Calc" fails every comparison in the first loop and
                    // only matches here, at i = 2, giving "3월__정산".
                    for (int i = 0; i < 12; i++)
                    {
                        if (e.PropertyName == string.Format("month{0}Calc", i + 1))
                        {
                            e.Column.Header = string.Format("{0}월__정산", i + 1);
                            flag = true;
                            break;
                        }
                    }

                    // Any property not named above, and no monthly pattern, is left out of the
                    // grid.
                    if (!flag)
                    {
                        e.Cancel = true;
                    }

                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, so generation continues and the column keeps its default
                // header.
                Mod_etc.SQL_log("ctrlCitizenSttsPerf DataGrid1_AutoGeneratingColumn Exception :" + ex.Message);
            }
        }


        public async Task Query()
        {
            try
            {
                #region 쿼리조회

                // The year comes from the local clock, so the report always covers the current
                // calendar year.
                int year = DateTime.Now.Year;
                // 응답내용
                string responseBody = await Mod_Prodc.ExecuteHttpClient("piTH_ReportCitizenSttsCalc", new { AccYear = year });

                // JSON 데이터를 파싱하여 CitizenSttsInfo 리스트로 변환
                var parsedData = Mod_etc.JsonToCalcCitizenSttsInfoList(responseBody);

                // 데이터를 DataGrid에 표시
                DataGrid1.ItemsSource = parsedData;

                #endregion
            }
            catch (Exception ex)
            {
                // On failure the assignment to ItemsSource is skipped, so the grid keeps whatever
                // it showed before, and the user is told.
                MessageBox.Show("조회 중 오류가 발생했습니다: " + ex.Message, MOD_Define.gs_PROGRAM_LOG, MessageBoxButton.OK);
                Mod_etc.SQL_log("Query : " + ex.Message);
            }
        }

        private void btnGoup_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton toggleButton = sender as ToggleButton;

            if (toggleButton != null)
            {
                // Tag must hold a boxed int, or this unboxing cast throws, and nothing in this
                // handler catches it.
                int myTag = (int)toggleButton.Tag;
                //병합
                if (myTag == 0 && toggleButton != null)
                {
                    if (toggleButton.Name.StartsWith("btn"))
                    {

                    }
                }

            }
        }

        /// <summary>
        /// Yields descendants lazily in depth-first pre-order: each child is yielded before its own
        /// subtree, then the walk moves on to the next sibling.
        /// </summary>
        public static IEnumerable<DependencyObject> GetVisualChildren(DependencyObject parent)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                yield return child;
                foreach (var grandChild in GetVisualChildren(child))
                {
                    yield return grandChild;
                }
            }
        }

        /// <summary>
        /// 직전에 선택한 트리뷰아이템을 가지고 있을 속성
        /// </summary>
        public MOD_Define.CitizenGroupInfo SelectedCitizenGroupInfo { get; set; }

        /// <summary>
        /// Remembers the most recent selection so other code can read it through
        /// SelectedCitizenGroupInfo.
        /// </summary>
        private void citizenGroupTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                TreeView tree = sender as TreeView;
                // If the sender is not a TreeView, tree is null; the resulting exception is caught
                // and logged below.
                if (tree.SelectedItem != null)
                {
                    // A selected item of another type becomes null through the as-cast and
                    // overwrites the earlier value, while a null selection keeps it.
                    SelectedCitizenGroupInfo = tree.SelectedItem as MOD_Define.CitizenGroupInfo;
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlCitizenSttsCalc.xaml.cs citizenGroupTreeView_SelectedItemChanged Exception : " + ex.Message);
            }

        }
    }
}
