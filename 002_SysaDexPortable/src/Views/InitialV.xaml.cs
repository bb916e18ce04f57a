/*
 * Builds a compiled XAML page that keeps its content inside the iOS safe area and hides the
 * navigation bar when hosted in a NavigationPage.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SysaDex.Portable.ViewModels;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;


namespace SysaDex.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InitialV : ContentPage
    {
        public InitialV()
        {
            // The safe-area setting is iOS-only and is ignored on other platforms.
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<iOS>(), true);
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
        }
    }
}
