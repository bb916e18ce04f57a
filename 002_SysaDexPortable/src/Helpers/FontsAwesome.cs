/*
 * Produces per-platform Label styles and font attributes for the three Font Awesome families,
 * Regular, Solid and Brands. GetFont picks the font family string for the running platform and
 * GetAttribute adds Bold for Solid on iOS; the static properties are shortcuts that call them with
 * a fixed type.
 */
using Xamarin.Forms;

namespace SysaDex.Portable.Helpers
{
    public class FontsAwesome
    {
        public static FontAttributes AttributeSolid
        {
            get { return GetAttribute(FontAwesomeType.Solid); }
        }

        /// <summary>
        /// Each read builds a new Style object.
        /// </summary>
        public static Xamarin.Forms.Style FontRegular
        {
            get { return GetFont(FontAwesomeType.Regular); }
        }
        public static Xamarin.Forms.Style FontSolid
        {
            get { return GetFont(FontAwesomeType.Solid); }
        }
        public static Xamarin.Forms.Style FontBrands
        {
            get { return GetFont(FontAwesomeType.Brands); }
        }
        public static FontAttributes GetAttribute(FontAwesomeType type)
        {
            var f = FontAttributes.None;
            // On iOS, Regular and Solid share one family name, so this Bold attribute is what sets
            // Solid apart from Regular there; the other platforms tell them apart by font file
            // instead.
            if (Device.RuntimePlatform == "iOS" && type == FontAwesomeType.Solid)
                f = FontAttributes.Bold;
            return f;
        }
        public static Xamarin.Forms.Style GetFont(FontAwesomeType type)
        {

            var Font = new Xamarin.Forms.Style(typeof(Xamarin.Forms.Label));
            if (Device.RuntimePlatform == "iOS")
            {
                // Brands, and any other value, takes the else branch on every platform.
                if (type == FontAwesomeType.Regular || type == FontAwesomeType.Solid)
                    Font.Setters.Add(new Setter { Property = Xamarin.Forms.Label.FontFamilyProperty, Value = "Font Awesome 5 Free" });
                else
                    Font.Setters.Add(new Setter { Property = Xamarin.Forms.Label.FontFamilyProperty, Value = "Font Awesome 5 Brands" });
            }
            else if (Device.RuntimePlatform == "Android")
            {
                // Android values use the "file#family" form: the bundled font file, then the
                // family name inside it.
                if (type == FontAwesomeType.Regular)
                    Font.Setters.Add(new Setter { Property = Xamarin.Forms.Label.FontFamilyProperty, Value = "fa-regular-400.ttf#Font Awesome 5 Free Regular" });
                else if (type == FontAwesomeType.Solid)
                    Font.Setters.Add(new Setter { Property = Xamarin.Forms.Label.FontFamilyProperty, Value = "fa-solid-900.ttf#Font Awesome 5 Free Solid" });
                else
                    Font.Setters.Add(new Setter { Property = Xamarin.Forms.Label.FontFamilyProperty, Value = "fa-brands-400.ttf#Font Awesome 5 Free Brands" });
            }
            else if (Device.RuntimePlatform == "UWP")
            {
                // UWP uses the same form, with the file under Assets/.
                if (type == FontAwesomeType.Regular)
                    Font.Setters.Add(new Setter { Property = Xamarin.Forms.Label.FontFamilyProperty, Value = "Assets/fa-regular-400.ttf#Font Awesome 5 Free" });
                else if (type == FontAwesomeType.Solid)
                    Font.Setters.Add(new Setter { Property = Xamarin.Forms.Label.FontFamilyProperty, Value = "Assets/fa-solid-900.ttf#Font Awesome 5 Free Solid" });
                else
                    Font.Setters.Add(new Setter { Property = Xamarin.Forms.Label.FontFamilyProperty, Value = "Assets/fa-brands-400.ttf#Font Awesome 5 Free Brands" });
            }
            // On any other platform no setter is added and the Label keeps its default font.
            return Font;
        }
    }
}
