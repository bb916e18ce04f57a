/*
 * Code-behind for a Xamarin.Forms page deriving from ViewMenuBase, with its XAML compiled at build
 * time.
 */
using SysaDex.Portable.Helpers;
using SysaDex.Portable.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaDex.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountV : ViewMenuBase
    {
        public AccountV()
        {
            // Builds the controls declared in the paired XAML; without this call the page shows
            // none of them.
            InitializeComponent();
        }
    }
}
