using SysaDex.Portable.Helpers;
using System;
using Xamarin.Forms;

namespace SysaDex.Portable.Models
{
    /// <summary>
    /// One task with a due date, for the news page.
    /// </summary>
    public class TareasConVtoResult
    {
        /// <summary>
        /// The class (event) the task belongs to.
        /// </summary>
        public int IdEvento { get; set; }
        public string Nombre { get; set; }
        public string NombreImagen { get; set; }
        public DateTime FechaVto { get; set; }

        public string LineaVto { get { return MyResourcesX.Resources.VENCIMIENTO_318 + ": " + Varios.GetFechaAbreviada(FechaVto); } }

        /// <summary>
        /// Bold once the due date has come.
        /// </summary>
        public FontAttributes FA { get { return FechaVto <= DateTime.Now ? FontAttributes.Bold : FontAttributes.None; } }
    }
}
