/*
 * Code-behind for a XAML page based on ViewMenuBase, with markup compiled at build time.
 */
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaDex.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PresentialHourDetailV : SysaDex.Portable.Helpers.ViewMenuBase
	{

        public PresentialHourDetailV()
        {
            // Builds the page from its XAML; named elements are null before this call.
            InitializeComponent();

        }
    }
}
