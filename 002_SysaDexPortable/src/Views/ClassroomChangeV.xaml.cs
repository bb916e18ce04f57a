/*
 * Declares a XAML-compiled page deriving from Helpers.ViewMenuBase, with no logic beyond building
 * its markup.
 */
using SysaDex.Portable.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaDex.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClassroomChangeV : Helpers.ViewMenuBase
    {
        public ClassroomChangeV()
        {
            // Builds the controls declared in the XAML, so named elements exist only after this
            // call.
            InitializeComponent();
        }
    }
}
