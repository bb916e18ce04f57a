/*
 * Code-behind for a XAML page derived from ViewMenuBase that only loads its compiled markup.
 */
using SysaDex.Portable.Helpers;
using SysaDex.Portable.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaDex.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PresentialHoursV : ViewMenuBase
    {
        public PresentialHoursV()
        {
            // Builds the controls declared in XAML, so nothing may touch them before this call.
            InitializeComponent();
        }
    }
}
