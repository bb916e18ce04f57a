/*
 * Maps any bound value to whether it is non-null, for one-way XAML bindings. As its own markup
 * extension, it needs no resource entry.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaDex.Portable.Helpers
{
    /// <summary>
    /// True when there is a value.
    /// </summary>
    public class IsNotNullConverter : IValueConverter, IMarkupExtension
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            return value != null;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // Only one-way bindings work; a binding that writes back throws here.
            throw new NotSupportedException();
        }

        public Object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
