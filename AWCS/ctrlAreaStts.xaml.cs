/*
 * Builds a row of toggle buttons from the active rows of TB_CUST_GROUP, with an "전체" (all) button
 * first and one button per group after it. It also keeps the all button exclusive of the group
 * buttons. The constructor stores the main window and stats control, then calls SelectGroup.
 * SelectGroup clears grpGroup, reads recordset slot 1 and calls CreateDynamicToggleButton for each
 * row. Each button's Tag holds its group id, or 0 for the all button, and btnGoup_Click reads it
 * to choose which buttons to uncheck. Exceptions in SelectGroup and CreateDynamicToggleButton are
 * logged through Mod_etc.SQL_log and not rethrown.
 */
using static AWCS.MOD_Define;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Markup;
using LiveCharts;
using LiveCharts.Defaults;
using LiveCharts.Wpf;
using System.Net.Http;
using System.Windows.Controls.Primitives;

namespace AWCS
{
    /// <summary>
    /// ctrlAreaStts.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ctrlAreaStts : UserControl
    {
        private windowMain _windowMain;
        private ctrlStts _ctrlStts;
        public List<arrMonthCallstts> _arrMonthCallstts { get; set; }

        public List<arrMonthCallstts> _arrMonthCallstts1 { get; set; }

        /// <summary>
        /// Parallel arrays sized to the record count: index i holds the SECOND_GID and SECOND_NAME
        /// of the i-th row read.
        /// </summary>
        string[] arraySecondCD;
        string[] arraySecondNM;
        bool _isQueryRunning = false;
        public ctrlAreaStts(windowMain windowMain1, ctrlStts ctrlStts1)
        {
            InitializeComponent();

            _windowMain = windowMain1;
            _ctrlStts = ctrlStts1;

            // Runs after InitializeComponent because it fills grpGroup, which must already exist.
            SelectGroup();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Bindings in the XAML resolve against this control's own public properties.
            this.DataContext = this;
        }


        private void SelectGroup()
        {
            try
            {
                grpGroup.Children.Clear();

                string _query;
                _query = " SELECT * FROM TB_CUST_GROUP WHERE USE_YN = 'Y'";
                
                // Buttons are built only when the open returns 1. Otherwise grpGroup stays empty,
                // not even the all button is created, and the lookup below finds nothing.
                if (Mod_dbmySQL.myRs_Open(1, _query) == 1)
                {
                    arraySecondCD = new string[Mod_dbmySQL.myRs[1].RecordCount];
                    arraySecondNM = new string[Mod_dbmySQL.myRs[1].RecordCount];

                    // 첫 번째 요소는 전체 버튼
                    CreateDynamicToggleButton("전체", "btn_all", 0);

                    for (int i = 0; i < Mod_dbmySQL.myRs[1].RecordCount; i++)
                    {
                        arraySecondCD[i] = Convert.ToString(Mod_dbmySQL.myRs[1].Fields["SECOND_GID"].Value);
                        arraySecondNM[i] = Convert.ToString(Mod_dbmySQL.myRs[1].Fields["SECOND_NAME"].Value);

                        // Every group button gets the same Name "btn_", so group buttons are told
                        // apart by Tag, not by name. For example, a SECOND_GID of "3" gives Tag 3.
                        // A non-numeric id makes int.Parse throw, which stops the loop and keeps
                        // only the buttons already added.
                        CreateDynamicToggleButton(arraySecondNM[i], "btn_", int.Parse(arraySecondCD[i]));
                        // Advances the recordset; without it every pass would read the first row
                        // again.
                        Mod_dbmySQL.myRs[1].MoveNext();
                    }
                }

                // The all button starts checked, so the initial selection is every group.
                var allButton = grpGroup.Children.OfType<ToggleButton>()
                                               .FirstOrDefault(tb => tb.Name == "btn_all");
                if (allButton != null)
                {
                    allButton.IsChecked = true;
                }
            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlAreaStts SelectGroup Exception :" + ex.Message);
            }
        }

        private void CreateDynamicToggleButton(string txt, string nm, int buttonIndex)
        {
            try
            {
                // If the "styleimgToggle2" resource cannot be found, FindResource throws, the
                // error is logged and this button is never added.
                ToggleButton tglbtn = new ToggleButton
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
                    Tag = buttonIndex // 버튼 인덱스 저장
                };
                // All buttons share one handler, which branches on the Tag value.
                tglbtn.Click += btnGoup_Click;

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

                tglbtn.Content = stackPanel;
                grpGroup.Children.Add(tglbtn);

            }
            catch (Exception ex)
            {
                Mod_etc.SQL_log("ctrlAreaStts CreateDynamicToggleButton Exception :" + ex.Message);
            }
        }


        private void btnGoup_Click(object sender, RoutedEventArgs e)
        {
            var clickedButton = sender as ToggleButton;
            if (clickedButton != null)
            {
                // Unboxing to int works because Tag was always set from an int in
                // CreateDynamicToggleButton.
                int buttonIndex = (int)clickedButton.Tag;
                if (buttonIndex == 0) //0 : 전체버튼
                {
                    // 전체 버튼(btn_all)을 클릭했을 때, 다른 모든 버튼을 해제
                    if (clickedButton != null && clickedButton.Name.StartsWith("btn"))
                    {
                        // Walks the whole visual tree under grpGroup, not only its direct
                        // children. Every ToggleButton whose name starts with "btn", other than
                        // the one clicked, is unchecked.
                        foreach (var child in GetVisualChildren(grpGroup))
                        {
                            var button = child as ToggleButton;
                            if (button != null && button.Name.StartsWith("btn") && button != clickedButton)
                            {
                                button.IsChecked = false; // 다른 버튼 해제
                            }
                        }
                    }
                }
                else
                {
                    // A group click only clears the all button, so several group buttons can be
                    // checked at the same time.
                    var allButton = grpGroup.Children.OfType<ToggleButton>()
                                               .FirstOrDefault(tb => tb.Name == "btn_all");
                    if (allButton != null)
                    {
                        allButton.IsChecked = false;
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first, parent before children: for children A and B, where A has child A1, it
        /// yields A, A1, B.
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
    }
}
