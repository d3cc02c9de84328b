/*
 * Event handlers for the call-status control. A group of toggle buttons in grpGroup acts as filter
 * buttons: the button tagged 0 clears every other "btn" button, and any other button clears only
 * the "btn_all" button. A typing demo writes a fixed sentence into txtEtc1 one character at a
 * time. Selecting a row in DataGrid2 shows that row's customer details, except on the total row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Net.Http;
using static AWCS.MOD_Define;
using System.Windows.Threading;
using LiveCharts;
using LiveCharts.Wpf;
using LiveCharts.Defaults;
using System.Timers;
using System.Net.Http.Headers;
using System.Net.Sockets;

namespace AWCS
{
    /// <summary>
    /// ctrlCallStts.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ctrlCallStts : UserControl
    {
        private void btnGoup_Click(object sender, RoutedEventArgs e)
        {
            // ToggleButton 체크
            if (sender is ToggleButton tBtn)
            {
                // Tag 0 marks the "all" button, so checking it turns off every other "btn" toggle
                // anywhere under grpGroup.
                if((int)tBtn.Tag == 0)       // 전체를 선택하는 경우 => 나머지 다 해제
                {
                    if (tBtn != null && tBtn.Name.StartsWith("btn"))
                    {
                        // The walk is recursive, so toggles nested inside other elements are
                        // reached too, and the clicked button is skipped.
                        foreach (var child in GetVisualChildren(grpGroup))
                        {
                            if (child is ToggleButton toggleButton && toggleButton.Name.StartsWith("btn") && toggleButton != tBtn)
                            {
                                toggleButton.IsChecked = false;
                            }
                        }
                    }
                }
                else
                {
                    // ★★★ 검색할 키 값을 정의
                    string searchKey = "btn_all";

                    // StackPanel 내의 ToggleButton을 찾아서 IsChecked를 false로 설정
                    ToggleButton targetButton = grpGroup.Children
                        .OfType<ToggleButton>()
                        .FirstOrDefault(tb => tb.Name == searchKey);

                    // Only direct children of grpGroup are searched here; if no child is named
                    // "btn_all", nothing changes.
                    if (targetButton != null)
                    {
                        targetButton.IsChecked = false; // ★★ "전체" 버튼 체크 해제
                    }
                }
            }
        }

        // 재귀적으로 모든 자식 요소를 반환하는 Helper 함수
        public static IEnumerable<DependencyObject> GetVisualChildren(DependencyObject parent)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                yield return child;
                // Depth-first, each child is yielded before its own descendants: for children A
                // (holding A1) and B, the order is A, A1, B.
                foreach (var descendant in GetVisualChildren(child))
                {
                    yield return descendant;
                }
            }
        }

        private async void StartTyping_Click(object sender, RoutedEventArgs e)
        {
            string sentenceToType = "안녕하세요 예시상사 홍길동입니다. 그럼 수고하십시오.\r\n이것도되나?";
            await ShowTypingEffect(sentenceToType, 50); // 50ms 간격으로 글자 출력
        }

        private async Task ShowTypingEffect(string text, int delay)
        {
            // 빈 문자열로 초기화한 후 한 글자씩 추가
            txtEtc1.Text = "";
            foreach (char c in text)
            {
                // Each await resumes on the UI thread, so the text grows visibly; 20 characters at
                // 50 ms take about one second.
                txtEtc1.Text += c;
                await Task.Delay(delay); // 딜레이 추가로 글자마다 출력되는 시간 간격 조절
            }
        }




        private void DataGrid2_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            try
            {
                if (DataGrid2.SelectedItem is MOD_Define.arrMonthCallstts selectCstts)
                {
                    // The "합계" key marks the total row, which has no customer, so it is ignored.
                    if (selectCstts.key == "합계")
                    {
                        return;
                    }
                    else
                    {
                        // 고객 정보 표시
                        selectCustInfo(selectCstts.key);
                    }
                }

            }
            catch (Exception ex)
            {
                // Failures, including those from selectCustInfo, are logged and not rethrown, so
                // the grid keeps working.
                Mod_etc.SQL_log("ctrlCallStts DataGrid2_SelectedCellsChanged Exception :" + ex.Message);
            }
        }
    }
}
