/*
 * Code-behind for a compiled XAML view based on MailNewBaseV; the constructor only loads its
 * markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SysaDex.Portable.ViewModels;

namespace SysaDex.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MailNewV : MailNewBaseV
    {
        public MailNewV()
        {
            // Builds the XAML-declared controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
