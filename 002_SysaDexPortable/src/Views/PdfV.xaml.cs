/*
 * Page that shows a PDF by pointing the pdfViewer control, built from XAML, at the address the
 * caller gives.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using SysaDex.Portable.Helpers;

namespace SysaDex.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PdfV : SysaDex.Portable.Helpers.ViewMenuBase
    {
        public PdfV(string fileurl)
        {
            InitializeComponent();
            // This throws for a null, relative or malformed string.
            var url = new System.Uri(fileurl);
            pdfViewer.Source = url;

        }
    }
}
