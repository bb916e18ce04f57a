/*
 * Code-behind for a compiled XAML view derived from ViewMenuBase; its constructor only loads the
 * markup.
 */
using SysaDex.Portable.Helpers;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaDex.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContentV : ViewMenuBase
    {
        public ContentV()
        {
            // Builds the elements declared in the paired XAML, so named elements are null before
            // this call.
            InitializeComponent();
        }
    }
}
