// Stand-in for Telerik UI for Xamarin's RadNumericInput (Telerik.XamarinForms.Input): a number kept between
// Minimum and Maximum.
using System;
using Xamarin.Forms;

namespace Telerik.XamarinForms.Input
{
    public class RadNumericInput : View
    {
        public static readonly BindableProperty ValueProperty =
            BindableProperty.Create(nameof(Value), typeof(double?), typeof(RadNumericInput), null, BindingMode.TwoWay, coerceValue: Clamp);
        public static readonly BindableProperty MinimumProperty =
            BindableProperty.Create(nameof(Minimum), typeof(double), typeof(RadNumericInput), double.MinValue, propertyChanged: OnRangeChanged);
        public static readonly BindableProperty MaximumProperty =
            BindableProperty.Create(nameof(Maximum), typeof(double), typeof(RadNumericInput), double.MaxValue, propertyChanged: OnRangeChanged);
        public static readonly BindableProperty StepProperty =
            BindableProperty.Create(nameof(Step), typeof(double), typeof(RadNumericInput), 1d);
        public static readonly BindableProperty StringFormatProperty =
            BindableProperty.Create(nameof(StringFormat), typeof(string), typeof(RadNumericInput), null);

        public double? Value
        {
            get => (double?)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public double Minimum
        {
            get => (double)GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }

        public double Maximum
        {
            get => (double)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        public double Step
        {
            get => (double)GetValue(StepProperty);
            set => SetValue(StepProperty, value);
        }

        public string StringFormat
        {
            get => (string)GetValue(StringFormatProperty);
            set => SetValue(StringFormatProperty, value);
        }

        private static object Clamp(BindableObject bindable, object value)
        {
            var input = (RadNumericInput)bindable;
            var number = (double?)value;
            return number == null ? null : (object)Math.Min(Math.Max(number.Value, input.Minimum), input.Maximum);
        }

        private static void OnRangeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // A narrower range pulls the current value into it.
            var input = (RadNumericInput)bindable;
            input.Value = input.Value;
        }
    }
}
