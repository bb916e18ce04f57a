/*
 * Code-behind for a Xamarin.Forms page built on ViewMenuBase, whose layout is defined in XAML.
 */
using SysaDex.Portable.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaDex.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PayV : Helpers.ViewMenuBase
    {
        public PayV()
        {
            // Builds the XAML-defined controls; elements named in markup are null until this runs.
            InitializeComponent();
        }
    }
}
