/*
 * Adds an attached bool property that, when set true on a RichTextBox, blocks the Insert key and,
 * when set false, unblocks it. The change callback adds or removes an input binding and writes a
 * message to Mod_etc.SQL_log on each change.
 */
using AWCS;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace AutoPath
{
    public static class RichTextBoxExtensions
    {
        /// <summary>
        /// Registered with a default of false; the callback runs only when the value actually
        /// changes, so setting true twice adds just one binding.
        /// </summary>
        public static readonly DependencyProperty DisableInsertKeyProperty =
            DependencyProperty.RegisterAttached("DisableInsertKey", typeof(bool), typeof(RichTextBoxExtensions),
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
        /// Any element other than a RichTextBox is ignored, even though the property can be
        /// attached to any DependencyObject.
        /// </summary>
        private static void OnDisableInsertKeyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is RichTextBox richTextBox)
            {
                if ((bool)e.NewValue)
                {
                    // Insert 키에 대한 입력 바인딩 추가
                    var keyBinding = new KeyBinding(ApplicationCommands.NotACommand,
                                                    new KeyGesture(Key.Insert));
                    // Binding the Insert gesture to NotACommand means the key press triggers no
                    // command, so the editor does not switch its insert and overwrite mode.
                    richTextBox.InputBindings.Add(keyBinding);

                    // The control's Name is empty unless one was given, so the message may not
                    // identify it.
                    Mod_etc.SQL_log("Insert key disabled  on " + richTextBox.Name);
                }
                else
                {
                    // Insert 키에 대한 입력 바인딩 제거
                    var keyBinding = richTextBox.InputBindings
                                            .OfType<KeyBinding>()
                                            .FirstOrDefault(kb => kb.Key == Key.Insert);
                    // The first Insert key binding is removed whatever its command; if none
                    // exists, nothing is removed and nothing is logged.
                    if (keyBinding != null)
                    {
                        richTextBox.InputBindings.Remove(keyBinding);
                        Mod_etc.SQL_log("Insert key enabled  on " + richTextBox.Name);
                    }
                }


            }
        }
    }
}
