/*
 * Code-behind for a Xamarin.Forms page derived from ViewMenuBase; its constructor only builds the
 * XAML-defined interface.
 */
using SysaDex.Portable.Helpers;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaDex.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StudentStatsV : ViewMenuBase
    {
        public StudentStatsV()
        {
            // Builds the compiled XAML tree; named elements are unusable before this call.
            InitializeComponent();
        }
    }
}
