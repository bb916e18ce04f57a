/*
 * Code-behind for a XAML view built on ViewMenuBase, whose constructor only loads the compiled
 * markup.
 */
using SysaDex.Portable.Helpers;
using SysaDex.Portable.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaDex.Portable.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CloseV: ViewMenuBase
	{
		public CloseV ()
		{
			InitializeComponent ();
		}
	}
}
