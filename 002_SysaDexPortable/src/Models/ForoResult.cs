using System;
using Xamarin.Forms;

namespace SysaDex.Portable.Models
{
    /// <summary>
    /// One billboard post.
    /// </summary>
    public class ForoResult
    {
        public string Nombre { get; set; }
        public string NombreCreador { get; set; }
        public DateTime FechaHoraCreacion { get; set; }
        /// <summary>
        /// Body of the post, as HTML.
        /// </summary>
        public string Descripcion { get; set; }

        public HtmlWebViewSource HtmlSource { get { return new HtmlWebViewSource { Html = Descripcion }; } }
    }
}
