/*
 * Code-behind for a XAML page that derives from ViewMenuBase; its constructor just builds the
 * compiled XAML layout.
 */
using SysaDex.Portable.Helpers;
using SysaDex.Portable.Models;
using MyResourcesX;
using Telerik.XamarinForms.Primitives;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace SysaDex.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdateUserEMailV : ViewMenuBase
    {
        public UpdateUserEMailV()
        {
            // Loads the controls declared in XAML, so it must run before any code touches named
            // elements.
            InitializeComponent();
        }
    }
}
