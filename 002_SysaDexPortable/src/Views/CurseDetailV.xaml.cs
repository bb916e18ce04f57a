/*
 * Code-behind for a compiled XAML page based on Helpers.ViewMenuBase; construction only loads its
 * markup.
 */
using SysaDex.Portable.ViewModels;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaDex.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CurseDetailV : Helpers.ViewMenuBase
    {
        public CurseDetailV()
        {
            // Builds the XAML-declared controls; named elements are unset until this runs.
            InitializeComponent();
        }
    }
}
