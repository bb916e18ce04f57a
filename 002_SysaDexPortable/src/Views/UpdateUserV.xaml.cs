/*
 * Code-behind for a XAML page that derives from ViewMenuBase; its XAML is compiled at build time.
 */
using Xamarin.Forms;
using SysaDex.Portable.ViewModels;
using Xamarin.Forms.Xaml;
using SysaDex.Portable.Helpers;

namespace SysaDex.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdateUserV : ViewMenuBase
    {
        public UpdateUserV()
        {
            // Builds the controls declared in the XAML, so none of them exist before this call.
            InitializeComponent();
        }
    }
}
