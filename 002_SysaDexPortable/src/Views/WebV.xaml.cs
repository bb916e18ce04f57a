/*
 * Shows a web page from the given address, then hides the busy indicator once navigation finishes.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SysaDex.Portable.Helpers;

namespace SysaDex.Portable.Views
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class WebV : ViewMenuBase
	{
		public WebV (string url)
		{
			InitializeComponent ();
			// A null, relative or malformed address throws here, before anything loads.
			Uri uri = new Uri(url);
			WebViewer.Source = uri;
		}

		private void WebViewer_Navigated(object sender, WebNavigatedEventArgs e)
		{
			BusyIndicator.IsBusy = false;
			BusyIndicator.IsVisible = false;
		}

	}
}
