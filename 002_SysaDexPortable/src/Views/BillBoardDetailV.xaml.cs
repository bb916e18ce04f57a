/*
 * Code-behind for a XAML-defined page deriving from ViewMenuBase, holding no logic beyond building
 * its layout.
 */
using SysaDex.Portable.Helpers;
using SysaDex.Portable.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaDex.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BillBoardDetailV : ViewMenuBase
    {
        public BillBoardDetailV()
        {
            // Builds the page's controls from its compiled XAML; named elements stay unset until
            // this runs.
            InitializeComponent();
        }
    }
}
