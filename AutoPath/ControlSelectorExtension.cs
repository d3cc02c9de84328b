/*
 * Exposes two helpers that read a control's value from an object by property name through
 * reflection, casting it to T; the second is the same lookup with its arguments reversed.
 */
using System.Windows.Controls;

namespace AutoPath
{
    public static class ControlSelectorExtension
    {
        public static T FindByName<T>(this object targetClass, string name)
        {
            // Only non-public instance properties are searched, so a public property of that name
            // is not found.
            return (T)targetClass.GetType().GetProperty(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(targetClass, null);
        }

        public static T FindByName<T>(string name, object targetClass)
        {
            return (T)targetClass.GetType().GetProperty(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(targetClass, null);
        }
    }
}
