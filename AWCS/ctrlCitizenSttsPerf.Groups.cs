/*
 * Keeps the toggle buttons inside grpGroup from being checked in conflicting ways. The click
 * handler reads the clicked button's Tag. A Tag of 0 unchecks every other toggle whose name starts
 * with "btn", found anywhere below grpGroup by the recursive visual-tree walker. Any other Tag
 * unchecks only btn_all.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using static AWCS.MOD_Define;
using System.Data.SqlClient;
using System.Windows.Threading;
using Excel = Microsoft.Office.Interop.Excel;
using Microsoft.Office.Interop.Excel;
using System.Windows.Controls.Primitives;



namespace AWCS
{
    /// <summary>
    /// ctrlCitizenSttsPerf.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ctrlCitizenSttsPerf : UserControl
    {
        private void btnGoup_Click(object sender, RoutedEventArgs e)
        {
            var tBtn = sender as System.Windows.Controls.Primitives.ToggleButton;
            if (tBtn != null)
            {
                // The unboxing cast throws if Tag is null or holds anything other than a boxed
                // Int32.
                if ((Int32)tBtn.Tag == 0)
                { 
                    if (tBtn != null && tBtn.Name.StartsWith("btn"))
                    {
                        foreach (var child in GetVisualChildren(grpGroup))
                        {
                            var childBtn = child as System.Windows.Controls.Primitives.ToggleButton;
                            if (childBtn != null && childBtn.Name.StartsWith("btn") && childBtn != tBtn)
                            {
                                childBtn.IsChecked = false;
                            }
                        }
                    }
                }
                else
                {
                    // Only direct children of grpGroup are searched here, unlike the recursive
                    // walk used for Tag 0.
                    var allBtn = grpGroup.Children.OfType<System.Windows.Controls.Primitives.ToggleButton>().FirstOrDefault(tb => tb.Name == "btn_all");
                    if (allBtn != null)
                        allBtn.IsChecked = false;
                }
            }
        }
        public static IEnumerable<DependencyObject> GetVisualChildren(DependencyObject parent)
        {
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                yield return child;
                // Depth-first pre-order: each child is yielded before its own descendants, and
                // items are produced lazily as the caller iterates.
                foreach (var descendant in GetVisualChildren(child))
                    yield return descendant;
            }
        }

        private void citizenGroupTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
        }
    }
    



}
