using Xamarin.Forms;

namespace SysaDex.Portable.Models
{
    /// <summary>
    /// One tool, opened in the browser at URL.
    /// </summary>
    public class HerramientasResult
    {
        public string Nombre { get; set; }
        public string URL { get; set; }
        /// <summary>
        /// Description of the tool, as HTML.
        /// </summary>
        public string Descripcion { get; set; }

        public HtmlWebViewSource HtmlSource { get { return new HtmlWebViewSource { Html = Descripcion }; } }
    }
}
