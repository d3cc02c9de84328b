/*
 * Provides the same Insert key blocking as the RichTextBox version, as a separate attached
 * property owned by this class and applied only to a TextBox. Setting it true adds a binding that
 * swallows Insert; setting it false removes that binding; both steps log to Mod_etc.SQL_log.
 */
using AWCS;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace AutoPath
{
    public static class TextBoxExtensions
    {
        /// <summary>
        /// Same property name as the RichTextBox version, but it is a separate property because the
        /// owner type differs.
        /// </summary>
        public static readonly DependencyProperty DisableInsertKeyProperty =
            DependencyProperty.RegisterAttached("DisableInsertKey", typeof(bool), typeof(TextBoxExtensions),
                new PropertyMetadata(false, OnDisableInsertKeyChanged));

        public static bool GetDisableInsertKey(DependencyObject obj)
        {
            return (bool)obj.GetValue(DisableInsertKeyProperty);
        }

        public static void SetDisableInsertKey(DependencyObject obj, bool value)
        {
            obj.SetValue(DisableInsertKeyProperty, value);
        }

        /// <summary>
        /// Runs only on a real change from false to true or back; any non-TextBox target is
        /// skipped.
        /// </summary>
        private static void OnDisableInsertKeyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TextBox textBox)
            {
                if ((bool)e.NewValue)
                {
                    // Insert 키에 대한 입력 바인딩 추가
                    var keyBinding = new KeyBinding(ApplicationCommands.NotACommand,
                                                    new KeyGesture(Key.Insert));
                    // Binding to NotACommand runs no command for Insert, which keeps overwrite
                    // mode from being toggled.
                    textBox.InputBindings.Add(keyBinding);

                    Mod_etc.SQL_log("Insert key disabled on " + textBox.Name);
                }
                else
                {
                    // Insert 키에 대한 입력 바인딩 제거
                    var keyBinding = textBox.InputBindings
                                            .OfType<KeyBinding>()
                                            .FirstOrDefault(kb => kb.Key == Key.Insert);
                    // Matching is by key alone, so the first Insert key binding found is removed,
                    // and nothing is logged when none exists.
                    if (keyBinding != null)
                    {
                        textBox.InputBindings.Remove(keyBinding);
                        Mod_etc.SQL_log("Insert key enabled  on " + textBox.Name);
                    }
                }


            }
        }
    }
}
