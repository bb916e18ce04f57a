/*
 * XAML-compiled Xamarin.Forms view on ViewMenuBase; its constructor only loads its markup.
 */
using SysaDex.Portable.Helpers;
using Xamarin.Forms.Xaml;

namespace SysaDex.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MessageV : ViewMenuBase
    {
        public MessageV()
        {
            // Creates the controls declared in the matching XAML file.
            InitializeComponent();
        }
    }
}
