/*
 * Code-behind for a page whose constructor only loads its compiled XAML layout.
 */
using SysaDex.Portable.Helpers;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaDex.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangeStateGradeV : ViewMenuBase
    {
        public ChangeStateGradeV()
        {
            // Builds the XAML-declared controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
