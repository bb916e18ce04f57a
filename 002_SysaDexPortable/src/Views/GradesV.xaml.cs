/*
 * Code-behind for the grades page: a menu-based view whose compiled XAML is loaded by
 * InitializeComponent.
 */
using SysaDex.Portable.Helpers;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaDex.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GradesV : ViewMenuBase
    {
        public GradesV()
        {
            InitializeComponent();
        }
    }
}
