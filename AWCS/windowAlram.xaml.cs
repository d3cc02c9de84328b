using System.Windows;
using System.Windows.Input;

namespace AWCS
{
    /// <summary>
    /// windowAlram.xaml에 대한 상호 작용 논리 (발신 현황 ctrlARSTop, STT 조회 ctrlARS)
    /// </summary>
    public partial class windowAlram : Window
    {
        windowMain _windowMain;

        public windowAlram(windowMain windowMain1)
        {
            InitializeComponent();

            _windowMain = windowMain1;

            // Both tab views are created here with this window as their owner, so each one exists
            // before the window is shown.
            TabTop.Content = new ctrlARSTop(_windowMain, this);
            TabSTT.Content = new ctrlARS(_windowMain, this);
        }

        private void lbTitle_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove may only be called while the left button is down.
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
