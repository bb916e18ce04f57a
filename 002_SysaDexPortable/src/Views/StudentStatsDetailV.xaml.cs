/*
 * Code-behind for a compiled XAML page built on ViewMenuBase that only loads its markup.
 */
using Xamarin.Forms.Xaml;

namespace SysaDex.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StudentStatsDetailV : SysaDex.Portable.Helpers.ViewMenuBase
    {
        public StudentStatsDetailV()
        {
            // Builds the layout declared in the XAML, so named elements exist only after this
            // call.
            InitializeComponent();
        }
    }
}
