/*
 * Turns a bool into Visible or Collapsed for WPF bindings; a converter parameter of "False"
 * inverts the result, and converting back is refused.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows;

namespace AlnoRio
{
    public class BoolToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool boolValue = (bool)value;
            bool invert = parameter?.ToString() == "False";

            // XOR applies the inversion: true with "False" gives Collapsed.
            return (boolValue ^ invert) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
