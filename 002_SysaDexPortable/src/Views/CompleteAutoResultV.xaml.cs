/*
 * Code-behind for a XAML-compiled page derived from ViewMenuBase, whose constructor only loads its
 * markup.
 */
using SysaDex.Portable.Helpers;
using SysaDex.Portable.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaDex.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CompleteAutoResultV : ViewMenuBase
    {
        public CompleteAutoResultV()
        {
            // Builds the controls declared in the XAML; without it the page shows nothing.
            InitializeComponent();
        }
    }
}
