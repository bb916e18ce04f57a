// Stand-in for Telerik UI for Xamarin's RadBusyIndicator (Telerik.XamarinForms.Primitives): shows BusyContent
// while IsBusy, otherwise its Content.
using Xamarin.Forms;

namespace Telerik.XamarinForms.Primitives
{
    /// <summary>
    /// IsBusy only stores a value here; Telerik's RadBusyIndicator shows its busy content.
    /// </summary>
    public class RadBusyIndicator : ContentView
    {
        public static readonly BindableProperty IsBusyProperty =
            BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(RadBusyIndicator), false);
        public static readonly BindableProperty BusyContentProperty =
            BindableProperty.Create(nameof(BusyContent), typeof(View), typeof(RadBusyIndicator), null);

        public bool IsBusy
        {
            get => (bool)GetValue(IsBusyProperty);
            set => SetValue(IsBusyProperty, value);
        }

        public View BusyContent
        {
            get => (View)GetValue(BusyContentProperty);
            set => SetValue(BusyContentProperty, value);
        }
    }
}
