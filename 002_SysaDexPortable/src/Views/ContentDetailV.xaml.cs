/*
 * Code-behind for a Xamarin.Forms page built on ViewMenuBase, with its XAML compiled at build
 * time.
 */
using SysaDex.Portable.Helpers;
using SysaDex.Portable.ViewModels;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaDex.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContentDetailV : ViewMenuBase
    {
        public ContentDetailV()
        {
            // Builds the page from its XAML; named elements exist only after this call.
            InitializeComponent();
        }
    }
}
