/*
 * Describes one file entry. HtmlSource builds a new HtmlWebViewSource on every read, with Nombre
 * as its HTML, and Icon is derived from Path through Varios.GetIconFileType.
 */
using SysaDex.Portable.Helpers;
using System;
using Xamarin.Forms;

namespace SysaDex.Portable.Models
{
    public class DocumentosResult
    {

        public DocumentosResult()
        {
        }
        public int IdArchivo { get; set; }
        public string Nombre { get; set; }
        public string Descripcion { get; set; }
        public string Evento { get; set; }
        public string Path { get; set; }
        public DateTime? FechaHoraCreacion { get; set; }
        public string Modulo { get; set; }
        public bool Download { get; set; }

        public HtmlWebViewSource HtmlSource { get { return new HtmlWebViewSource { Html = Nombre }; } }
        public string Icon { get { return Varios.GetIconFileType(Path); } }
    }
}
