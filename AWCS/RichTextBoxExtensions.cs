/*
 * An attached property. Setting it true on a RichTextBox binds the Insert key to
 * ApplicationCommands.NotACommand, and setting it false removes that binding. Each change is
 * passed to Mod_etc.SQL_log.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AWCS
{
    public static class RichTextBoxExtensions
    {
        public static readonly DependencyProperty DisableInsertKeyProperty =
            DependencyProperty.RegisterAttached(
                "DisableInsertKey",
                typeof(bool),
                typeof(RichTextBoxExtensions),
                new PropertyMetadata(false, OnDisableInsertKeyChanged));

        public static bool GetDisableInsertKey(DependencyObject obj) =>
            (bool)obj.GetValue(DisableInsertKeyProperty);

        public static void SetDisableInsertKey(DependencyObject obj, bool value) =>
            obj.SetValue(DisableInsertKeyProperty, value);

        private static void OnDisableInsertKeyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Targets that are not a RichTextBox are ignored, so the property has no effect on
            // them.
            if (d is RichTextBox richTextBox)
            {
                if ((bool)e.NewValue)
                {
                    // The gesture has no modifiers, so only a bare Insert press matches it.
                    var binding = new KeyBinding(ApplicationCommands.NotACommand, new KeyGesture(Key.Insert));
                    richTextBox.InputBindings.Add(binding);
                    Mod_etc.SQL_log($"Insert key disabled  on {richTextBox.Name}");
                }
                else
                {
                    // Removes only the first KeyBinding whose key is Insert, whichever code added
                    // it; if none exists, nothing is removed or logged.
                    var binding = richTextBox.InputBindings.OfType<KeyBinding>()
                        .FirstOrDefault(kb => kb.Key == Key.Insert);
                    if (binding != null)
                    {
                        richTextBox.InputBindings.Remove(binding);
                        Mod_etc.SQL_log($"Insert key enabled  on {richTextBox.Name}");
                    }
                }
            }
        }
    }
}
