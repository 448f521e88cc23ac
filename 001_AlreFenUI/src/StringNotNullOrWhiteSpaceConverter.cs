/*
 * Converts a binding value to true for a string with at least one non-whitespace character, and to
 * false for null, non-strings or blank text; ConvertBack always throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace AlreFen.UI
{
    public sealed class StringNotNullOrWhiteSpaceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.IsNullOrWhiteSpace(value as string) == false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
