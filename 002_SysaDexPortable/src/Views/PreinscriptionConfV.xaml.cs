using SysaDex.Portable.Helpers;
using Xamarin.Forms.Xaml;

namespace SysaDex.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PreinscriptionConfV : ViewMenuBase
    {
        /// <summary>
        /// The confirmation of a pre-enrolment; PreinscriptionVM sets the binding context.
        /// </summary>
        public PreinscriptionConfV()
        {
            InitializeComponent();
        }
    }
}
