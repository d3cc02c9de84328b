using System.Windows;
using System.Windows.Controls;


using Support;

namespace AWCS
{
    public partial class ctrlCallStts : UserControl
    {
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

            rdoETime1 = new RadioButton();
            rdoETime2 = new RadioButton();
            rdoETime3 = new RadioButton();
            rdoETime4 = new RadioButton();

            grpGroup = new WrapPanel();
            grpGroup.Children.Add(rdoETime1);
            grpGroup.Children.Add(rdoETime2);
            grpGroup.Children.Add(rdoETime3);
            grpGroup.Children.Add(rdoETime4);

            DataGrid1 = new DataGrid();

            lbcnt = new Label();

            DataGrid2 = new DataGrid();
            DataGrid2.SelectedCellsChanged += DataGrid2_SelectedCellsChanged;

            DataGrid3 = new DataGrid();

            StackPanel root = new StackPanel();
            root.Children.Add(StartTyping);
            root.Children.Add(txtEtc1);
            root.Children.Add(grpGroup);
            root.Children.Add(DataGrid1);
            root.Children.Add(lbcnt);
            root.Children.Add(DataGrid2);
            root.Children.Add(DataGrid3);

            Content = root;
        }
    }
}
