/*
 * Colors a bound grade for one-way XAML bindings: green from 6 up, red below 6, and black when
 * there is no value at all.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaDex.Portable.Helpers
{
    public class GradeToColorConverter : IValueConverter, IMarkupExtension
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            var _color = Color.Black;

            if (value != null)
            {
                double grade = 0;
                // Only the text before the first space is parsed, with English number rules, so
                // "7.5 pts" reads as 7.5; unparsable text leaves grade at 0 and turns red.
                double.TryParse(value.ToString().Split(' ')[0], NumberStyles.Any, new CultureInfo("en", false), out grade);

                if (grade >= 6)
                    _color = Color.Green;
                else
                    _color = Color.Red;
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
