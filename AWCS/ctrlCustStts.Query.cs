/*
 * Builds a row of group toggle buttons from the enabled rows of TB_CUST_GROUP and keeps the all
 * button and the specific group buttons mutually exclusive. On Query, it turns the checked buttons
 * into a quoted, comma-separated group list that drives three data loads and a six-point line
 * chart. SelectGroup must run before Query so that grpGroup holds the buttons whose Tag values
 * become that list. A _isQueryRunning flag stops a second Query from starting while one is still
 * in flight.
 */
using LiveCharts;
using LiveCharts.Wpf;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Controls.Primitives;
using System.Threading;

namespace AWCS
{
    /// <summary>
    /// ctrlCustStts.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ctrlCustStts : UserControl
    {
        /// <summary>
        /// Fills grpGroup with one all button followed by one button per enabled group, then checks
        /// the all button so the first query covers every group.
        /// </summary>
        private void SelectGroup()
        {
            try
            {
                //그룹 첫번째
                string sql = " SELECT * FROM TB_CUST_GROUP WHERE USE_YN = 'Y'";

                // Buttons are built only when the open returns 1. Otherwise no all button exists
                // and btnall below is null.
                if (Mod_dbmySQL.myRs_Open(1, sql) == 1)
                {
                    // Both arrays are sized from RecordCount and filled in cursor order, so index
                    // i of the code array and index i of the name array describe the same row.
                    arraySecondCD = new string[Mod_dbmySQL.myRs[1].RecordCount];
                    arraySecondNM = new string[Mod_dbmySQL.myRs[1].RecordCount];


                    // The all button is added first and carries Tag 0, the value that Query and
                    // the click handler treat as all.
                    CreateDynamicToggleButton("전체", "btn_all", 0);

                    for (int i = 0; i < Mod_dbmySQL.myRs[1].RecordCount; i++)
                    {
                        arraySecondCD[i] = Convert.ToString(Mod_dbmySQL.myRs[1].Fields["SECOND_GID"].Value);
                        arraySecondNM[i] = Convert.ToString(Mod_dbmySQL.myRs[1].Fields["SECOND_NAME"].Value);

                        // SECOND_GID becomes the button's integer Tag, and a non-numeric id throws
                        // here, ending the loop so later groups get no button. Group buttons are
                        // told apart by Tag, not Name; the name only needs the btn prefix that the
                        // click handler and Query filter on.
                        CreateDynamicToggleButton(arraySecondNM[i], "btn_", int.Parse(arraySecondCD[i]));
                        // Advancing the cursor after each row is what makes the next iteration
                        // read the next group.
                        Mod_dbmySQL.myRs[1].MoveNext();
                    }
                    
                }

                // The all button is found by its exact name, so only the button created with
                // btn_all is checked by default.
                var btnall = grpGroup.Children.OfType<ToggleButton>()
                           .FirstOrDefault(tb => tb.Name == "btn_all");

                if (btnall != null)
                {
                    btnall.IsChecked = true;
                }               
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlCustStts SelectGroup Exception :" + ex.Message);
            }
        }
        /// <summary>
        /// Builds one toggle button whose content is a horizontal StackPanel holding a single
        /// TextBlock with the caption, wires it to btnGoup_Click and appends it to grpGroup. Query
        /// later reads that first TextBlock back as the group name. If the styleimgToggle2 resource
        /// is missing, FindResource throws, the error is logged at the catch and no button is
        /// added.
        /// </summary>
        private void CreateDynamicToggleButton(string txt,string nm, int buttonIndex)
        {
            try
            {
                // ToggleButton 생성
                ToggleButton btn = new ToggleButton
                {
                    Name = nm,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center,
                    Width = 90, // 너비 설정
                    Height = 30, // 높이 설정
                    Margin = new Thickness(5, 10, 10, 0), // 여백 설정
                    HorizontalContentAlignment = HorizontalAlignment.Center, // 내용 중앙 정렬
                    VerticalContentAlignment = VerticalAlignment.Center, // 수직 중앙 정렬
                    Style = (Style)this.FindResource("styleimgToggle2"),
                    Tag = buttonIndex // Tag 속성에 인덱스 저장

                };
                // ToggleButton 이벤트 핸들러 추가
                btn.Click += btnGoup_Click;

                // StackPanel 생성
                StackPanel stackPanel = new StackPanel
                {
                    Orientation = Orientation.Horizontal, // 수평 레이아웃
                    HorizontalAlignment = HorizontalAlignment.Center, // 중앙 정렬
                    VerticalAlignment = VerticalAlignment.Center // 수직 중앙 정렬
                };

                // TextBlock 생성
                TextBlock textBlock = new TextBlock
                {
                    Name = "txt_" + buttonIndex.ToString(),
                    Text = txt,
                    HorizontalAlignment = HorizontalAlignment.Center, // 중앙 정렬
                    VerticalAlignment = VerticalAlignment.Center, // 수직 중앙 정렬
                    FontSize = 14, // 글씨 크기 설정
                    Margin = new Thickness(7, 0, 0, 0) // 여백 설정
                };

                // StackPanel에 TextBlock 추가
                stackPanel.Children.Add(textBlock);

                // ToggleButton의 Content를 StackPanel로 설정
                btn.Content = stackPanel;
                // 버튼을 WrapPanel에 추가
                grpGroup.Children.Add(btn);
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlCustStts CreateDynamicToggleButton Exception :" + ex.Message);
            }
        }

        /// <summary>
        /// Enforces the selection rule. Clicking all clears every other btn button, while clicking
        /// any group clears only the all button, so several groups can be checked together but
        /// never alongside all.
        /// </summary>
        private void btnGoup_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton clickedButton = sender as ToggleButton;

            if (clickedButton != null)
            {
                // The cast unboxes the int stored in Tag by CreateDynamicToggleButton.
                int index = (int)clickedButton.Tag; // Tag로 저장된 인덱스를 가져옴

                if (index == 0) // All인경우
                {
                    if (clickedButton != null && clickedButton.Name.StartsWith("btn"))
                    {
                        // WrapPanel의 모든 하위 요소(VisualTree)에서 ToggleButton 검색
                        foreach (var child in GetVisualChildren(grpGroup))
                        {
                            // The walk also visits elements inside each button's template, so both
                            // the type test and the btn prefix are needed to touch only group
                            // buttons.
                            if (child is ToggleButton toggleButton && toggleButton.Name.StartsWith("btn"))
                            {
                                // 클릭되지 않은 버튼만 해제
                                if (toggleButton != clickedButton)
                                {
                                    toggleButton.IsChecked = false; // 다른 버튼 해제
                                }
                            }
                        }
                    }
                }
                else // All외 선택
                {
                    // WrapPanel 내 전체 버튼 찾기
                    var btnall = grpGroup.Children.OfType<ToggleButton>()
                                               .FirstOrDefault(tb => tb.Name == "btn_all");

                    // 전체 버튼이 존재하면 체크 상태를 해제
                    if (btnall != null)
                    {
                        btnall.IsChecked = false; // 선택 해제
                    }
                }
            }
        }
        /// <summary>
        /// Yields every descendant depth-first, each parent before its children, lazily and by
        /// recursion, so callers see nested template elements as well as direct children.
        /// </summary>
        public static IEnumerable<DependencyObject> GetVisualChildren(DependencyObject parent)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                yield return child;

                // 재귀적으로 하위 자식 탐색
                foreach (var grandChild in GetVisualChildren(child))
                {
                    yield return grandChild;
                }
            }
        }
        /// <summary>
        /// Collects the checked groups into SelectionSid and their captions into SelectionSNM,
        /// resets Gindex, then runs the three data loads and redraws the chart.
        /// </summary>
        public async Task Query()
        {
            string selectGroup;
            try
            {
                selectGroup = "";
                // 이미 조회 작업이 진행 중이면 중복 실행 방지
                if (_isQueryRunning)
                {
                    Console.WriteLine("조회 중입니다.");
                    // Returning here leaves SelectionSid and SelectionSNM as the running query set
                    // them.
                    return;
                }
                SelectionSid = "";
                SelectionSNM = "";
                // 작업 시작: 실행 중 상태 플래그 설정
                _isQueryRunning = true;


                // WrapPanel의 모든 하위 요소(VisualTree)에서 ToggleButton 검색
                foreach (var child in GetVisualChildren(grpGroup))
                {
                    if (child is ToggleButton toggleButton && toggleButton.Name.StartsWith("btn"))
                    {
                        if (toggleButton.IsChecked == true)
                        {
                            // Each checked Tag is appended quoted and followed by a comma. With
                            // tags 3 and 5 checked, this gives '3','5', and the trim below removes
                            // the trailing comma to give '3','5'.
                            selectGroup = selectGroup + "'" + toggleButton.Tag + "',";  // 버튼의 Tag 속성 출력
                            StackPanel stackPanel = toggleButton.Content as StackPanel;

                            if (stackPanel != null)
                            {
                                TextBlock textBlock = stackPanel.Children.OfType<TextBlock>().FirstOrDefault();
                                if (textBlock != null)
                                {
                                    SelectionSNM = SelectionSNM + "'" + textBlock.Text + "',";
                                }
                            }                            
                        }
                    }

                }

                if (selectGroup != "")
                {
                    selectGroup = selectGroup.Substring(0, selectGroup.Length - 1);
                }

                if (SelectionSNM != "")
                {
                    SelectionSNM = SelectionSNM.Substring(0, SelectionSNM.Length - 1);
                }

                // Only the all button checked ('0') or nothing checked both become 'all', so
                // unchecking every button still queries all groups.
                if (selectGroup == "'0'" || selectGroup == "")
                {
                    selectGroup = "'all'";
                }
                SelectionSid = selectGroup;


                Gindex = 0;

                // Task.Run immediately hands the work back to the UI thread through
                // Dispatcher.Invoke, so the loads, the 100 ms sleep and LoadData all run on the UI
                // thread. The three loads finish in order before LoadData reads
                // _arrCustMonthinsert.
                await Task.Run(() =>
                {
                    // UI 스레드에서 UI 업데이트를 하기 위해 Dispatcher 사용
                    App.Current.Dispatcher.Invoke(() =>
                    {
                        SelectCustInsert(selectGroup);
                        SelectMonthCustInsert(selectGroup);
                        SelectMonthAreaCustInsert(selectGroup);
                        Thread.Sleep(100);
                        LoadData();
                    });
                    return true;

                });

                // The flag is cleared both here and in the catch, so a failed query does not block
                // later ones.
                _isQueryRunning = false;
            }
            catch (Exception ex)
            {
                _isQueryRunning = false;
                Mod_etc.SQL_log("ctrlCustStts Query Exception :" + ex.Message);                
            }               
        }
        public SeriesCollection MySeries { get; set; }

        public List<string> XLabels { get; set; }

        /// <summary>
        /// Replaces the chart's series with one line of six counts taken from the first entry of
        /// _arrCustMonthinsert. It assumes the chart already has at least one X axis and one Y
        /// axis.
        /// </summary>
        private void LoadData()
        {
            chart.LegendLocation = LegendLocation.None;
            chart.Series.Clear();
            // Thousands separators are stripped before parsing, so "1,234" becomes 1234. Empty or
            // non-numeric text makes int.Parse throw.
            ChartValues<int> values = new ChartValues<int>
            {
                int.Parse(_arrCustMonthinsert[0].kind1.Replace(",","")),
                int.Parse(_arrCustMonthinsert[0].kind2.Replace(",","")),
                int.Parse(_arrCustMonthinsert[0].kind3.Replace(",", "")),
                int.Parse(_arrCustMonthinsert[0].kind4.Replace(",", "")),
                int.Parse(_arrCustMonthinsert[0].kind5.Replace(",", "")),
                int.Parse(_arrCustMonthinsert[0].kind6.Replace(",", ""))
            };

            // Gradient Brush 생성 (주황색 그라데이션)
            LinearGradientBrush gradientBrush = new LinearGradientBrush();
            gradientBrush.StartPoint = new System.Windows.Point(0, 0); // 상단 시작점
            gradientBrush.EndPoint = new System.Windows.Point(0, 1);   // 하단 끝점
            // The vertical gradient runs from opaque orange at the top to fully transparent orange
            // at the bottom, fading the area under the line.
            gradientBrush.GradientStops.Add(new GradientStop(Color.FromRgb(255, 165, 0), 0)); // 주황색 상단
            gradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb(0, 255, 165, 0), 1)); // 투명한 하단 주황색


            // LineSmoothness 0 draws straight segments between the six points, and DataLabels
            // shows each count on its point.
            chart.Series.Add(new LineSeries
            {
                Title = " ",
                Values = values,
                DataLabels = true,
                LineSmoothness = 0,
                Stroke = new SolidColorBrush(Color.FromRgb(255, 165, 0)),
                Fill = gradientBrush
            });

            // X축 라벨
            chart.AxisX[0].Labels = new List<string>
            {
                "현수막",
                "벽보",
                "전단지",
                "명함",
                "선정성",
                "에어라이트"
            };

            // Pinning the minimum at 0 keeps the baseline at zero instead of letting the axis
            // start at the smallest value.
            chart.AxisY[0].MinValue = 0;
        }

   
        #region INotifyPropertyChanged implementation  
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The null check means raising a change with no subscribers does nothing.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }       

        #endregion INotifyPropertyChanged implementation  

    }
}
