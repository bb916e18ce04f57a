/*
 * Code-behind for a page based on ViewMenuBase; its constructor only builds the layout declared in
 * the page's compiled XAML.
 */
using SysaDex.Portable.Helpers;
using SysaDex.Portable.Models;
using SysaDex.Portable.ViewModels;
using Telerik.XamarinForms.Primitives;
using Xamarin.Essentials;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaDex.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DocumentsV : ViewMenuBase
    {
        public DocumentsV()
        {
            // Creates the controls from the XAML markup; any named elements stay null until this
            // call returns.
            InitializeComponent();
        }
    }
}
