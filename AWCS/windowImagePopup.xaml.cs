/*
 * Displays a given bitmap in a popup window, falling back to a bundled placeholder picture when
 * none is given or loading fails. The window can be dragged by its title label or by the image
 * itself, and closed with a button.
 */
using System;
using System.Drawing.Imaging;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace AWCS {
    /// <summary>
    /// windowImagePopup.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class windowImagePopup : Window {

        /// <summary>
        /// Main window handed to the constructor.
        /// </summary>
        windowMain _windowMain;

        public windowImagePopup(windowMain windowMain1) {
            InitializeComponent();

            _windowMain = windowMain1;
        }

        public void openImage(BitmapImage bitmap) {
            string strPath = "/AWCS;component/Resources/pic.png";
            try {
                // The placeholder is set first, so a null bitmap leaves it showing.
                imgPicSave.Source = new BitmapImage(new Uri(strPath, UriKind.RelativeOrAbsolute));
                if (bitmap == null) return;
                imgPicSave.Source = bitmap;
            } catch (Exception e) {
                // On any failure the placeholder is restored and the message is logged.
                imgPicSave.Source = new BitmapImage(new Uri(strPath, UriKind.RelativeOrAbsolute));
                Mod_etc.SQL_log("windowImagePopup openImage Exception :" + e.Message);
            }

        }

        private void lbTitle_MouseDown(object sender, MouseButtonEventArgs e) {
            // DragMove is only valid while the left button is down.
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
        }

        private void Window_Closed(object sender, EventArgs e) {
        }

        private void btnClose_Click(object sender, RoutedEventArgs e) {
            this.Close();
        }

        private void imgPicSave_MouseDown(object sender, MouseButtonEventArgs e) {
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }
    }
}
