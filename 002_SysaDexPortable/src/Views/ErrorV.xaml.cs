/*
 * Shows the error page from compiled XAML, with its data coming from a supplied error view model.
 */
using SysaDex.Portable.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaDex.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ErrorV : ContentPage
    {
        public ErrorV(ErrorVM viewmodel)
        {
            InitializeComponent();
            // Child elements inherit this context, so the XAML bindings resolve against the view
            // model.
            BindingContext = viewmodel;
        }
    }
}
