// Stand-in for Telerik UI for Xamarin's RadPopup (Telerik.XamarinForms.Primitives): a popup attached to a page
// through RadPopup.Popup; when open, its content is Content or the content of ContentTemplate.
using Xamarin.Forms;

namespace Telerik.XamarinForms.Primitives
{
    public enum PlacementMode
    {
        Top,
        Bottom,
        Center
    }

    public enum PopupAnimationType
    {
        None,
        Fade,
        Zoom
    }

    public class RadPopup : ContentView
    {
        #region Attached property
        public static readonly BindableProperty PopupProperty =
            BindableProperty.CreateAttached("Popup", typeof(RadPopup), typeof(RadPopup), null, propertyChanged: OnPopupChanged);

        public static RadPopup GetPopup(BindableObject target)
        {
            return (RadPopup)target.GetValue(PopupProperty);
        }

        public static void SetPopup(BindableObject target, RadPopup value)
        {
            target.SetValue(PopupProperty, value);
        }

        private static void OnPopupChanged(BindableObject target, object oldValue, object newValue)
        {
            if (oldValue is RadPopup old)
            {
                target.BindingContextChanged -= old.OnTargetBindingContextChanged;
                old.Parent = null;
            }
            if (newValue is RadPopup popup)
            {
                // The popup takes the binding context of the element it is attached to, now and
                // after every change.
                target.BindingContextChanged += popup.OnTargetBindingContextChanged;
                popup.Parent = target as Element;
                SetInheritedBindingContext(popup, target.BindingContext);
            }
        }

        private void OnTargetBindingContextChanged(object sender, System.EventArgs e)
        {
            SetInheritedBindingContext(this, ((BindableObject)sender).BindingContext);
        }
        #endregion

        #region Properties
        public static readonly BindableProperty IsOpenProperty =
            BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(RadPopup), false, propertyChanged: OnIsOpenChanged);
        public static readonly BindableProperty IsModalProperty =
            BindableProperty.Create(nameof(IsModal), typeof(bool), typeof(RadPopup), false);
        public static readonly BindableProperty PlacementProperty =
            BindableProperty.Create(nameof(Placement), typeof(PlacementMode), typeof(RadPopup), PlacementMode.Center);
        public static readonly BindableProperty OutsideBackgroundColorProperty =
            BindableProperty.Create(nameof(OutsideBackgroundColor), typeof(Color), typeof(RadPopup), Color.Default);
        public static readonly BindableProperty AnimationTypeProperty =
            BindableProperty.Create(nameof(AnimationType), typeof(PopupAnimationType), typeof(RadPopup), PopupAnimationType.Fade);
        public static readonly BindableProperty ContentTemplateProperty =
            BindableProperty.Create(nameof(ContentTemplate), typeof(DataTemplate), typeof(RadPopup), null);

        public bool IsOpen
        {
            get => (bool)GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }

        public bool IsModal
        {
            get => (bool)GetValue(IsModalProperty);
            set => SetValue(IsModalProperty, value);
        }

        public PlacementMode Placement
        {
            get => (PlacementMode)GetValue(PlacementProperty);
            set => SetValue(PlacementProperty, value);
        }

        public Color OutsideBackgroundColor
        {
            get => (Color)GetValue(OutsideBackgroundColorProperty);
            set => SetValue(OutsideBackgroundColorProperty, value);
        }

        public PopupAnimationType AnimationType
        {
            get => (PopupAnimationType)GetValue(AnimationTypeProperty);
            set => SetValue(AnimationTypeProperty, value);
        }

        public DataTemplate ContentTemplate
        {
            get => (DataTemplate)GetValue(ContentTemplateProperty);
            set => SetValue(ContentTemplateProperty, value);
        }
        #endregion

        /// <summary>
        /// Opening only builds Content here and shows nothing, unlike Telerik's RadPopup, which
        /// displays the popup on screen when IsOpen becomes true.
        /// </summary>
        private static void OnIsOpenChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var popup = (RadPopup)bindable;
            // On first opening the template's content becomes the popup's content and so shares
            // its binding context.
            if ((bool)newValue && popup.Content == null && popup.ContentTemplate != null)
            {
                var content = popup.ContentTemplate.CreateContent();
                popup.Content = content as View ?? (content as ViewCell)?.View;
            }
        }
    }
}
