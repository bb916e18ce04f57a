// Stand-in for Telerik UI for Xamarin's RadBarcode and QRCode symbology (Telerik.XamarinForms.Barcode): the
// barcode holds the value it encodes.
using Xamarin.Forms;

namespace Telerik.XamarinForms.Barcode
{
    public enum SizingMode
    {
        Manual,
        Stretch
    }

    /// <summary>
    /// This stub draws nothing, unlike Telerik's control, which renders the encoded value; it only
    /// stores Value and Symbology.
    /// </summary>
    public class RadBarcode : View
    {
        public static readonly BindableProperty ValueProperty =
            BindableProperty.Create(nameof(Value), typeof(string), typeof(RadBarcode), null);
        public static readonly BindableProperty SymbologyProperty =
            BindableProperty.Create(nameof(Symbology), typeof(SymbologyBase), typeof(RadBarcode), null);

        public string Value
        {
            get => (string)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public SymbologyBase Symbology
        {
            get => (SymbologyBase)GetValue(SymbologyProperty);
            set => SetValue(SymbologyProperty, value);
        }
    }

    public abstract class SymbologyBase : BindableObject
    {
    }

    public class QRCode : SymbologyBase
    {
        public static readonly BindableProperty SizingModeProperty =
            BindableProperty.Create(nameof(SizingMode), typeof(SizingMode), typeof(QRCode), SizingMode.Manual);

        public SizingMode SizingMode
        {
            get => (SizingMode)GetValue(SizingModeProperty);
            set => SetValue(SizingModeProperty, value);
        }
    }
}
