using System.Windows;
using System.Windows.Controls;

namespace AWCS
{
    public partial class ctrlCallStts : UserControl
    {
        private bool _contentLoaded;
        internal Button StartTyping;
        internal TextBlock txtEtc1;
        internal RadioButton rdoETime1, rdoETime2, rdoETime3, rdoETime4;
        internal WrapPanel grpGroup;
        internal DataGrid DataGrid1, DataGrid2, DataGrid3;
        internal Label lbcnt;

        /// <summary>
        /// Builds the screen once; later calls return early, avoiding duplicate handlers.
        /// </summary>
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;

            Loaded += UserControl_Loaded;

            StartTyping = new Button();
            StartTyping.Click += StartTyping_Click;

            txtEtc1 = new TextBlock();

            // 시간 단위: 월별 / 일별 / 시간대별 / 요일별. They sit in their own panel, because
            // SelectGroup clears grpGroup, and 월별 starts checked so Query always has a unit.
            rdoETime1 = new RadioButton { Content = "월별", IsChecked = true, Margin = new Thickness(5) };
            rdoETime2 = new RadioButton { Content = "일별", Margin = new Thickness(5) };
            rdoETime3 = new RadioButton { Content = "시간대별", Margin = new Thickness(5) };
            rdoETime4 = new RadioButton { Content = "요일별", Margin = new Thickness(5) };

            grpGroup = new WrapPanel();
            StackPanel pnlTime = new StackPanel { Orientation = Orientation.Horizontal };
            pnlTime.Children.Add(rdoETime1);
            pnlTime.Children.Add(rdoETime2);
            pnlTime.Children.Add(rdoETime3);
            pnlTime.Children.Add(rdoETime4);

            DataGrid1 = new DataGrid();

            lbcnt = new Label();

            DataGrid2 = new DataGrid();
            DataGrid2.SelectedCellsChanged += DataGrid2_SelectedCellsChanged;

            DataGrid3 = new DataGrid();

            StackPanel root = new StackPanel();
            root.Children.Add(StartTyping);
            root.Children.Add(txtEtc1);
            root.Children.Add(grpGroup);
            root.Children.Add(pnlTime);
            root.Children.Add(DataGrid1);
            root.Children.Add(lbcnt);
            root.Children.Add(DataGrid2);
            root.Children.Add(DataGrid3);

            // A StackPanel gives its grids unlimited height, so the scroll viewer keeps the lower
            // grids (DataGrid3 with the selected number's registration) reachable.
            Content = new ScrollViewer { Content = root };
        }
    }
}
