/*
 * Reads a non-public instance property of any object by name through reflection and casts it to T,
 * either as an extension call or with the target passed last.
 */
using AWCS;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
namespace AWCS
{
    public static class ControlSelectorExtension
    {
        public static T FindByName<T>(this object targetClass, string name)
        {
            return (T)targetClass.GetType().GetProperty(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(targetClass, null);
        }

        public static T FindByName<T>(string name, object targetClass)
        {
            return (T)targetClass.GetType().GetProperty(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(targetClass, null);
        }
    }
}
