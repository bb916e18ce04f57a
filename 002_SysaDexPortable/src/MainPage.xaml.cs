using SysaDex.Portable.Helpers;
using SysaDex.Portable.LIB;
using SysaDex.Portable.Services;
using SysaDex.Portable.Resources;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace SysaDex.Portable
{
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            // Creates the drawer declared in XAML; until then the drawer field is null.
            InitializeComponent();
        }
    }
}
