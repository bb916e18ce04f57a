/*
 * Code-behind for a XAML page built on ViewMenuBase; its constructor only loads the compiled
 * layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaDex.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdateUserPersonalDataV : Helpers.ViewMenuBase
    {
        public UpdateUserPersonalDataV()
        {
            InitializeComponent();
        }
    }
}
