/*
 * Maps a bool to a double for WPF bindings: 1 for true, 0.56 for false; converting back yields
 * null.
 */
using System;

namespace VAS3000.Converter
{
    public sealed class BoolToDoubleConverter : System.Windows.Data.IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The conditional is typed double, so true boxes as 1.0 rather than an int.
            return (((bool)value) == true) ? 1 : 0.56;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
