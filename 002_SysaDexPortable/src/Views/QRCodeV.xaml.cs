/*
 * Page showing a barcode; clicking its button hands the barcode's Value to Xamarin.Essentials,
 * which opens it in the system browser.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SysaDex.Portable.Helpers;
using SysaDex.Portable.ViewModels;
using SysaDex.Portable.Models;

namespace SysaDex.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QRCodeV : ViewMenuBase
    {
        public QRCodeV()
        {
            // Loads the compiled XAML layout for this page.
            InitializeComponent();
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            Xamarin.Essentials.Browser.OpenAsync(barcode.Value);
        }
    }
}
