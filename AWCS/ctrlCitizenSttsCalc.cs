/*
 * A WPF user control that lays out a citizen group tree beside a count label and a data grid, all
 * built in code without markup. The constructor creates the controls before it stores the main
 * window and citizen status control passed to it. Tree selection changes, grid column generation
 * and the Loaded event are each wired to a handler.
 */
using static AWCS.MOD_Define;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using DataTable = System.Data.DataTable;
using Point = System.Windows.Point;

namespace AWCS {
    public partial class ctrlCitizenSttsCalc : UserControl {
        /// <summary>
        /// Both references come from the constructor and are not reassigned in the code shown.
        /// </summary>
        private windowMain _windowMain;
        private ctrlCitizenStts _ctrlCitizenStts;

        public List<MOD_Define.arrMonthCallstts> _arrMonthCallstts { get; set; }
        public List<MOD_Define.arrMonthCallstts> _arrMonthCallstts1 { get; set; }
        public List<MOD_Define.CustInfo> _CustInfo { get; set; }
        public List<MOD_Define.arrCustInsert> _arrCustinsert { get; set; }
        public List<MOD_Define.arrCustMonthInsert> _arrCustMonthinsert { get; set; }
        public List<MOD_Define.arrCalcMonthGroupInsert> _arrCalcMonthGroupInsert { get; set; }

        /// <summary>
        /// Fixed sizes: 100 slots for citizen codes and names, 5 each for parent and department, so
        /// an index at or past the length throws IndexOutOfRangeException.
        /// </summary>
        private string[] arrayCitizenCD = new string[100];
        private string[] arrayCitizenNM = new string[100];
        private string[] arrayParentCD = new string[5];
        private string[] arrayParentNM = new string[5];
        private string[] arrayDeptCD = new string[5];
        private string[] arrayDeptNM = new string[5];
        private bool _isQueryRunning = false;
        internal MOD_Define.CitizenGroupInfoTreeView citizenGroupInfoTreeView;
        public List<MOD_Define.arrMonthSttsCalc> nodeArea = new List<MOD_Define.arrMonthSttsCalc>();
        int columnIndex = 0;
        string SelectionSid;
        string SelectionSNM;
        int Gindex = 0;

        /// <summary>
        /// These stay null until InitializeComponent creates them.
        /// </summary>
        internal TreeView citizenGroupTreeView;
        internal DataGrid DataGrid1;
        internal Label lbcnt;

        public ctrlCitizenSttsCalc(windowMain windowMain1, ctrlCitizenStts ctrlCitizenStts1) {
            // This runs first so the controls exist and Loaded is hooked before the references are
            // stored.
            InitializeComponent();
            _windowMain = windowMain1;
            _ctrlCitizenStts = ctrlCitizenStts1;
        }

        /// <summary>
        /// Builds the layout in code: a fixed 250-wide tree column spanning both rows, and to its
        /// right the count label in an auto-height top row above the grid, which fills the rest.
        /// The tree shows citizenName with SubCitizenGroupInfo as children and IsExpanded bound to
        /// Expand; Loaded fills it through citizenGroupQuery.
        /// </summary>
        private void InitializeComponent() {
            Grid layoutRoot = new Grid();
            layoutRoot.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(250) });
            layoutRoot.ColumnDefinitions.Add(new ColumnDefinition());
            layoutRoot.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            layoutRoot.RowDefinitions.Add(new RowDefinition());

            citizenGroupTreeView = new TreeView();
            HierarchicalDataTemplate groupTemplate = new HierarchicalDataTemplate { ItemsSource = new Binding("SubCitizenGroupInfo") };
            FrameworkElementFactory groupText = new FrameworkElementFactory(typeof(TextBlock));
            groupText.SetBinding(TextBlock.TextProperty, new Binding("citizenName"));
            groupTemplate.VisualTree = groupText;
            citizenGroupTreeView.ItemTemplate = groupTemplate;
            Style groupItemStyle = new Style(typeof(TreeViewItem));
            groupItemStyle.Setters.Add(new Setter(TreeViewItem.IsExpandedProperty, new Binding("Expand") { Mode = BindingMode.TwoWay }));
            citizenGroupTreeView.ItemContainerStyle = groupItemStyle;
            citizenGroupTreeView.SelectedItemChanged += citizenGroupTreeView_SelectedItemChanged;
            Grid.SetColumn(citizenGroupTreeView, 0);
            Grid.SetRow(citizenGroupTreeView, 0);
            Grid.SetRowSpan(citizenGroupTreeView, 2);
            layoutRoot.Children.Add(citizenGroupTreeView);

            lbcnt = new Label();
            Grid.SetColumn(lbcnt, 1);
            Grid.SetRow(lbcnt, 0);
            layoutRoot.Children.Add(lbcnt);

            DataGrid1 = new DataGrid();
            DataGrid1.AutoGeneratingColumn += DataGrid1_AutoGeneratingColumn;
            Grid.SetColumn(DataGrid1, 1);
            Grid.SetRow(DataGrid1, 1);
            layoutRoot.Children.Add(DataGrid1);

            Content = layoutRoot;
            Loaded += UserControl_Loaded;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // WPF can raise Loaded again when the control is re-added to the visual tree, so the
            // query may run more than once.
            citizenGroupQuery();
        }
    }
}
