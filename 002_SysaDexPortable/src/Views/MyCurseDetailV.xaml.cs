using SysaDex.Portable.Helpers;
using SysaDex.Portable.Models;
using SysaDex.Portable.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaDex.Portable.Views
{    
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyCurseDetailV : ViewMenuBase
    {
        public MyCurseDetailV()
        {
            // Builds the compiled XAML; named elements stay null until this runs.
            InitializeComponent();
        }        
    }
}
