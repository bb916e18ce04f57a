/*
 * Code-behind for a XAML page built on ViewMenuBase; its constructor only loads the compiled
 * markup.
 */
using SysaDex.Portable.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaDex.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateVideoConferenceV : Helpers.ViewMenuBase
    {
        public CreateVideoConferenceV()
        {
            // Builds the markup's controls; named elements are unset until this runs.
            InitializeComponent();
        }
    }
}
