using SysaDex.Portable.Helpers;
using Xamarin.Forms.Xaml;

namespace SysaDex.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CalendarV : ViewMenuBase
    {
        public CalendarV()
        {
            // The XAML creates the CalendarVM binding context, which loads the scheduler.
            InitializeComponent();
        }
    }
}
