/*
 * Code-behind for a XAML-compiled Xamarin.Forms page deriving from ViewMenuBase.
 */
using SysaDex.Portable.Helpers;
using SysaDex.Portable.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaDex.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VideoConferenceV : ViewMenuBase
    {
        public VideoConferenceV()
        {
            // Builds the XAML-declared elements, so named controls exist only after this call.
            InitializeComponent();
        }
    }
}
