/*
 * Code-behind for a XAML page derived from ViewMenuBase, whose XAML is compiled at build time; it
 * only loads that markup.
 */
using SysaDex.Portable.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaDex.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgotMyPassV : ViewMenuBase
    {
        public ForgotMyPassV()
        {
            // Builds the controls declared in the XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
