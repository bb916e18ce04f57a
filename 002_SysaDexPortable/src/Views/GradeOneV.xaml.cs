/*
 * Code-behind for a compiled XAML page built on ViewMenuBase.
 */
using SysaDex.Portable.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaDex.Portable.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class GradeOneV : ViewMenuBase
	{
		public GradeOneV ()
		{
			// Builds the elements declared in the paired XAML markup.
			InitializeComponent ();
		}
	}
}
