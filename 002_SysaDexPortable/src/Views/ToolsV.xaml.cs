/*
 * Code-behind for a XAML page built at compile time and derived from ViewMenuBase.
 */
using SysaDex.Portable.Helpers;
using SysaDex.Portable.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaDex.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ToolsV : ViewMenuBase
    {
        public ToolsV()
        {
            // Builds the controls declared in the matching XAML before any of them are used.
            InitializeComponent();
        }
    }
}
