/*
 * Code-behind for a XAML-compiled page derived from ViewMenuBase, adding nothing beyond loading
 * its markup.
 */
using System.Xml.Serialization;
using SysaDex.Portable.Helpers;
using SysaDex.Portable.Models;
using SysaDex.Portable.ViewModels;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaDex.Portable.Views {
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class EvaluationsPendingV : ViewMenuBase {

        public EvaluationsPendingV () {
            // Builds the page's elements from the compiled XAML, so named elements exist only
            // after this call.
            InitializeComponent ();
        }
    }
}
