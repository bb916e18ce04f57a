/*
 * Shows a bound number as a price: "$ " plus two decimals with a dot and no thousands separator,
 * so 1234.5 becomes "$ 1234.50".
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace SysaDex.Portable.Helpers
{
    public class NumberToStringP2DecConverter : IValueConverter, IMarkupExtension
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            double doubleValue;

            if (value != null && double.TryParse(value.ToString(), out doubleValue))
            {
                return "$ " + doubleValue.ToString("0.00", CultureInfo.InvariantCulture);
            }

            // Null stays null, and unparsable values come back as their own text without the "$ "
            // prefix.
            return value?.ToString();
        }

        public Object ConvertBack(Object value, Type targetType, Object paramater, CultureInfo culture)
        {
            // Returns the value unchanged, including any "$ " prefix, with no parsing back to a
            // number.
            return value;
        }

        public Object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
