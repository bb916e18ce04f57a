/*
 * Code-behind for a XAML-compiled Xamarin.Forms page deriving from ViewMenuBase, adding no logic
 * of its own.
 */
using SysaDex.Portable.Helpers;
using SysaDex.Portable.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaDex.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PresentialHoursListV : ViewMenuBase
    {
        public PresentialHoursListV()
        {
            // Builds the controls declared in the paired XAML markup.
            InitializeComponent();
        }
    }
}
