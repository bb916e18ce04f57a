/*
 * Turns a bound value into a status color for one-way XAML bindings, and serves as its own markup
 * extension.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaDex.Portable.Helpers
{
    public class EstadoCobranzaToColorConverter : IValueConverter, IMarkupExtension
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            var _color = Color.Red;

            if (value != null)
            {
                int val;
                // Text that fails to parse leaves val at 0, so null, non-numeric text and values
                // up to 1 all stay red; 2 gives yellow and 3 or more gives green.
                int.TryParse(value.ToString(), out val);

                if (val > 1)
                {
                    if (val == 2)
                        _color = Color.Yellow;
                    else
                        _color = Color.Green;
                }
            }

            return _color;
        }


        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Only one way bindings are supported with this converter");
        }

        public Object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
