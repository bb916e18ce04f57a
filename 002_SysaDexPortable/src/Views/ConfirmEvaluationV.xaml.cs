/*
 * Declares a compiled-XAML page, derived from Helpers.ViewMenuBase, whose code-behind only builds
 * the layout declared in its markup.
 */
using SysaDex.Portable.Models;
using SysaDex.Portable.Services;
using SysaDex.Portable.ViewModels;
using MyResourcesX;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaDex.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmEvaluationV : Helpers.ViewMenuBase
    {


        public ConfirmEvaluationV()
        {
            // Loads the compiled XAML, so markup-named controls stay unset until this runs.
            InitializeComponent();
        }

    }
}
