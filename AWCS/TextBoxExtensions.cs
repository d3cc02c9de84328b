/*
 * The same Insert-key attached property as the RichTextBox version, registered separately and
 * applied only to TextBox targets. Setting it true adds a KeyBinding from Insert to
 * ApplicationCommands.NotACommand, and setting it false removes one.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AWCS
{
    public static class TextBoxExtensions
    {
        /// <summary>
        /// Defaults to false, so nothing changes until a binding or setter makes it true; the
        /// callback runs only when the value actually changes.
        /// </summary>
        public static readonly DependencyProperty DisableInsertKeyProperty =
            DependencyProperty.RegisterAttached(
                "DisableInsertKey",
                typeof(bool),
                typeof(TextBoxExtensions),
                new PropertyMetadata(false, OnDisableInsertKeyChanged));

        public static bool GetDisableInsertKey(DependencyObject obj) =>
            (bool)obj.GetValue(DisableInsertKeyProperty);

        public static void SetDisableInsertKey(DependencyObject obj, bool value) =>
            obj.SetValue(DisableInsertKeyProperty, value);

        private static void OnDisableInsertKeyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TextBox textBox)
            {
                if ((bool)e.NewValue)
                {
                    // Each change to true adds one more binding.
                    var binding = new KeyBinding(ApplicationCommands.NotACommand, new KeyGesture(Key.Insert));
                    textBox.InputBindings.Add(binding);
                    Mod_etc.SQL_log($"Insert key disabled on {textBox.Name}");
                }
                else
                {
                    // Looks up the first Insert KeyBinding in InputBindings; when there is none,
                    // the call returns without logging.
                    var binding = textBox.InputBindings.OfType<KeyBinding>()
                        .FirstOrDefault(kb => kb.Key == Key.Insert);
                    if (binding != null)
                    {
                        textBox.InputBindings.Remove(binding);
                        Mod_etc.SQL_log($"Insert key enabled  on {textBox.Name}");
                    }
                }
            }
        }
    }
}
