/*
 * Code-behind for a page derived from ViewMenuBase whose constructor only builds its XAML-compiled
 * layout.
 */
using SysaDex.Portable.Helpers;
using SysaDex.Portable.ViewModels;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaDex.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PreinscriptionV : ViewMenuBase
    {
        public PreinscriptionV()
        {

            // Named XAML elements stay null until this call creates them.
            InitializeComponent();
        }
    }
}
