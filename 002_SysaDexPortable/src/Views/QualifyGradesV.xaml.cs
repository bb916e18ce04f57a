/*
 * Xamarin.Forms page extending ViewMenuBase; its XAML layout is compiled at build time and loaded
 * by InitializeComponent.
 */
using SysaDex.Portable.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaDex.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QualifyGradesV : ViewMenuBase
    {
        public QualifyGradesV()
        {
            InitializeComponent();
        }
    }
}
