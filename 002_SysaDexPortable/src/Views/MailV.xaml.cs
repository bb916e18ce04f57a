using SysaDex.Portable.Helpers;
using Xamarin.Forms.Xaml;

namespace SysaDex.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MailV : ViewMenuBase
    {
        public MailV()
        {
            // The XAML creates the MailVM binding context, which loads the received mails.
            InitializeComponent();
        }
    }
}
