// Stand-in for Telerik UI for Xamarin's RadExpander and ExpanderHeader (Telerik.XamarinForms.Primitives): a
// header that is always shown and a content shown while IsExpanded.
using Xamarin.Forms;

namespace Telerik.XamarinForms.Primitives
{
    public class RadExpander : ContentView
    {
        public static readonly BindableProperty IsExpandedProperty =
            BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(RadExpander), false, BindingMode.TwoWay);
        public static readonly BindableProperty HeaderProperty =
            BindableProperty.Create(nameof(Header), typeof(ExpanderHeader), typeof(RadExpander), null, propertyChanged: ChildView.OnChanged);

        public bool IsExpanded
        {
            get => (bool)GetValue(IsExpandedProperty);
            set => SetValue(IsExpandedProperty, value);
        }

        public ExpanderHeader Header
        {
            get => (ExpanderHeader)GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            ChildView.Inherit(this, Header);
        }
    }

    public class ExpanderHeader : ContentView
    {
    }

    /// <summary>
    /// Views held in properties other than Content: they get the owner as parent and follow its
    /// binding context.
    /// </summary>
    internal static class ChildView
    {
        public static void OnChanged(BindableObject owner, object oldValue, object newValue)
        {
            if (oldValue is Element old)
                old.Parent = null;
            if (newValue is Element view)
                view.Parent = (Element)owner;
        }

        public static void Inherit(BindableObject owner, BindableObject view)
        {
            if (view != null)
                BindableObject.SetInheritedBindingContext(view, owner.BindingContext);
        }
    }
}
