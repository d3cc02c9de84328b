/*
 * A multi-binding converter that yields true when its first two bound values have equal string
 * forms, and that refuses to convert back.
 */
using AWCS;
using System;
using System.Globalization;
using System.Windows.Data;

namespace AWCS
{
    public class HeaderValueMatchConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length < 2 || values[0] == System.Windows.DependencyProperty.UnsetValue || values[1] == System.Windows.DependencyProperty.UnsetValue)
            {
                return false;
            }

            object firstValue = values[0];
            object secondValue = values[1];

            // Compares the ToString results, so 5 and "5" match, and two nulls also match because
            // both sides become null.
            return object.Equals(firstValue?.ToString(), secondValue?.ToString());
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // ConvertBack only passes a message to Mod_etc.SQL_log and then throws.
            Mod_etc.SQL_log("HeaderValueMatchConverter ConvertBack");
            throw new NotSupportedException("TwoWay binding is not supported with this converter.");
        }
    }
}
