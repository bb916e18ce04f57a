/*
 * Code-behind for a XAML page deriving from ViewMenuBase, which only builds its compiled markup
 * when constructed.
 */
using SysaDex.Portable.Helpers;
using SysaDex.Portable.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaDex.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyCursesV : ViewMenuBase
    {
        public MyCursesV()
        {
            // Named XAML elements are unset until this call runs.
            InitializeComponent ();
        }
	}
}
