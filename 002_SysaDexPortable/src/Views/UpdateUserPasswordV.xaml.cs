/*
 * Code-behind for a XAML-compiled page built on ViewMenuBase that only loads its markup.
 */
using SysaDex.Portable.Helpers;
using SysaDex.Portable.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaDex.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdateUserPasswordV : ViewMenuBase
    {
        public UpdateUserPasswordV()
        {
            // Builds the XAML-declared controls, which must exist before any are used.
            InitializeComponent();
        }
    }
}
