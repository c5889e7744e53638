/*
 * Parses a hex string into a Color and falls back to Color.Default for null, empty or non-string
 * input. ConvertBack turns a Color into hex text and anything else into null.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace SelraRa.Framework.Views.Converters
{
    public class StringToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.IsNullOrEmpty(value as string) ? Color.Default : Color.FromHex((string)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Color color ? color.ToHex() : null;
        }
    }
}
