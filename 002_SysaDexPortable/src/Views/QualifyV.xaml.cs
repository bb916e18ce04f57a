/*
 * Code-behind for a XAML page compiled at build time, based on ViewMenuBase.
 */
using SysaDex.Portable.Helpers;
using SysaDex.Portable.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaDex.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QualifyV : ViewMenuBase
    {
        public QualifyV()
        {
            // Builds the controls declared in the XAML, so named elements exist only after this
            // call.
            InitializeComponent();
        }
    }
}
