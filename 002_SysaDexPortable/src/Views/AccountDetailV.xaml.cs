/*
 * Code-behind for a XAML-compiled page derived from ViewMenuBase, whose constructor only loads the
 * markup-defined layout.
 */
using SysaDex.Portable.Helpers;
using MyResourcesX;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaDex.Portable.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountDetailV : ViewMenuBase
    {
        public AccountDetailV ()
		{
			// Generated from the XAML file; named elements stay null until this call has run.
			InitializeComponent ();
		}
	}
}
