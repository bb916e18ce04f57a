// Stand-in for Telerik UI for Xamarin's RadDateTimePicker (Telerik.XamarinForms.Input): a date and time.
using System;
using Xamarin.Forms;

namespace Telerik.XamarinForms.Input
{
    public class RadDateTimePicker : View
    {
        public static readonly BindableProperty DateProperty =
            BindableProperty.Create(nameof(Date), typeof(DateTime?), typeof(RadDateTimePicker), null, BindingMode.TwoWay);
        public static readonly BindableProperty AreSpinnerHeadersVisibleProperty =
            BindableProperty.Create(nameof(AreSpinnerHeadersVisible), typeof(bool), typeof(RadDateTimePicker), false);

        public DateTime? Date
        {
            get => (DateTime?)GetValue(DateProperty);
            set => SetValue(DateProperty, value);
        }

        public bool AreSpinnerHeadersVisible
        {
            get => (bool)GetValue(AreSpinnerHeadersVisibleProperty);
            set => SetValue(AreSpinnerHeadersVisibleProperty, value);
        }
    }
}
