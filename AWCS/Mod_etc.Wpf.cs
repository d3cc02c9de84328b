using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AWCS
{
    /// <summary>
    /// The helpers that use WPF types (kept apart so the tests can compile the rest of Mod_etc).
    /// </summary>
    public static partial class Mod_etc
    {
        // DataGrid / TreeView 안의 ScrollViewer 를 찾아 맨 위로 이동
        public static void ScrollToTop(DependencyObject itemsControl)
        {
            ScrollViewer sv = FindChild<ScrollViewer>(itemsControl);
            if (sv != null) sv.ScrollToTop();
        }

        private static T FindChild<T>(DependencyObject parent) where T : DependencyObject
        {
            if (parent == null) return null;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                T found = child as T ?? FindChild<T>(child);
                if (found != null) return found;
            }
            return null;
        }

        // 상위 컨트롤 중 T 형식을 찾음 (없으면 null)
        public static T FindParent<T>(DependencyObject child) where T : DependencyObject
        {
            DependencyObject parent = child is Visual ? VisualTreeHelper.GetParent(child) : LogicalTreeHelper.GetParent(child);
            if (parent == null) return null;
            return parent as T ?? FindParent<T>(parent);
        }
    }
}
