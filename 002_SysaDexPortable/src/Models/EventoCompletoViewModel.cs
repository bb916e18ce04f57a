using System.Collections.Generic;
using Xamarin.Forms;

namespace SysaDex.Portable.Models
{
    /// <summary>
    /// One class (event) with its text and files.
    /// </summary>
    public class EventoCompletoViewModel
    {
        public string Nombre { get; set; }
        /// <summary>
        /// Text of the class, as HTML.
        /// </summary>
        public string Descripcion { get; set; }
        public List<ArchivosResult> Archivos { get; set; }

        public HtmlWebViewSource HtmlSource { get { return new HtmlWebViewSource { Html = Descripcion }; } }
    }
}
