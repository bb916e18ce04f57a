/*
 * Code-behind for a page whose layout is defined in XAML compiled at build time; construction only
 * loads that markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SysaDex.Portable.ViewModels;
using SysaDex.Portable.Helpers;
using Telerik.XamarinForms.Primitives;

namespace SysaDex.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BillBoardV : ViewMenuBase
    {
        public BillBoardV()
        {
            // Must run first, since named XAML elements are null until it builds them.
            InitializeComponent();
        }
    }
}
