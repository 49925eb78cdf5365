/*
 * Maps a bound bool to a new brush, true to pure red and false to mid gray; conversion runs one
 * way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;



namespace VAS3000.Controls.Converter
{
    public sealed class BoolToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
           
            // The unboxing cast throws for null or any non-bool value.
            return (bool)value ? new SolidColorBrush(Color.FromRgb(0xFF, 0x00, 0x00)) : new SolidColorBrush(Color.FromRgb(0x80, 0x80, 0x80));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

    }

}
