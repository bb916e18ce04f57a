/*
 * Formats a bound number as text with exactly two decimals. Null stays null, and non-numeric
 * values pass through as their own text.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace SysaDex.Portable.Helpers
{
    public class NumberToString2DecConverter : IValueConverter, IMarkupExtension
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            double doubleValue;

            if (value != null && double.TryParse(value.ToString(), out doubleValue))
            {
                // Parsing uses the current culture, but the output always uses a dot, so 3.456
                // becomes "3.46".
                return doubleValue.ToString("0.00", CultureInfo.InvariantCulture);
            }

            return value?.ToString();
        }

        public Object ConvertBack(Object value, Type targetType, Object paramater, CultureInfo culture)
        {
            // Returns the value unchanged, so a two-way binding sends back the formatted string.
            return value;
        }

        public Object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
