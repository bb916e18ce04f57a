// Stand-in for Telerik UI for Xamarin's RadSideDrawer (Telerik.XamarinForms.Primitives): a main content and a
// drawer content shown while IsOpen.
using Xamarin.Forms;

namespace Telerik.XamarinForms.Primitives
{
    public class RadSideDrawer : View
    {
        public static readonly BindableProperty MainContentProperty =
            BindableProperty.Create(nameof(MainContent), typeof(View), typeof(RadSideDrawer), null, propertyChanged: ChildView.OnChanged);
        public static readonly BindableProperty DrawerContentProperty =
            BindableProperty.Create(nameof(DrawerContent), typeof(View), typeof(RadSideDrawer), null, propertyChanged: ChildView.OnChanged);
        public static readonly BindableProperty IsOpenProperty =
            BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(RadSideDrawer), false, BindingMode.TwoWay);

        public View MainContent
        {
            get => (View)GetValue(MainContentProperty);
            set => SetValue(MainContentProperty, value);
        }

        public View DrawerContent
        {
            get => (View)GetValue(DrawerContentProperty);
            set => SetValue(DrawerContentProperty, value);
        }

        /// <summary>
        /// IsOpen only stores the value here; Telerik's RadSideDrawer opens the drawer on it.
        /// </summary>
        public bool IsOpen
        {
            get => (bool)GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            ChildView.Inherit(this, MainContent);
            ChildView.Inherit(this, DrawerContent);
        }
    }
}
