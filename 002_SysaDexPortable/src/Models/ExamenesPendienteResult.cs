using SysaDex.Portable.Helpers;
using System;
using Xamarin.Forms;

namespace SysaDex.Portable.Models
{
    /// <summary>
    /// One evaluation still to be taken, for the news page.
    /// </summary>
    public class ExamenesPendienteResult
    {
        public int IdExamen { get; set; }
        /// <summary>
        /// Name of the evaluation.
        /// </summary>
        public string Examen { get; set; }
        public string NombreImagen { get; set; }
        public DateTime FechaVto { get; set; }

        public string LineaVto { get { return MyResourcesX.Resources.VENCIMIENTO_318 + ": " + Varios.GetFechaAbreviada(FechaVto); } }

        /// <summary>
        /// Bold once the due date has come.
        /// </summary>
        public FontAttributes FA { get { return FechaVto <= DateTime.Now ? FontAttributes.Bold : FontAttributes.None; } }
    }
}
