/*
 * Code-behind for a build-time compiled XAML page based on ViewMenuBase; it only loads its markup.
 */
using SysaDex.Portable.Helpers;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaDex.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QualifyDetailV : ViewMenuBase
    {
        public QualifyDetailV()
        {
            // Builds the controls declared in the XAML; named elements are unavailable before this
            // call.
            InitializeComponent();
        }
    }
}
