/*
 * Negates a bound bool for XAML bindings, in both directions. Since the converter returns itself
 * as a markup extension, XAML can use it inline without declaring a resource.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaDex.Portable.Helpers
{
    /// <summary>
    /// Turns true into false and false into true, both ways.
    /// </summary>
    public class InverseBoolConverter : IValueConverter, IMarkupExtension
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // Anything that is not a bool true becomes true, null included.
            return !(value is bool b && b);
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            return !(value is bool b && b);
        }

        public Object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
