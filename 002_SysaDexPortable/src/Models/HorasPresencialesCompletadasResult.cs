/*
 * Holds one presential hours certificate of a student, with two read-only display values derived
 * from the stored fields.
 */
using SysaDex.Portable.Helpers;
using System;

namespace SysaDex.Portable.Models
{
    /// <summary>
    /// One presential hours certificate of a student.
    /// </summary>
    public class HorasPresencialesCompletadasResult
    {
        public int IdHoraPresencial { get; set; }
        public DateTime Fecha { get; set; }
        public string Institucion { get; set; }
        public double CantidadHoras { get; set; }
        public string TipoCertificadoPresencial { get; set; }
        public string Observaciones { get; set; }

        /// <summary>
        /// Built from the institution name, e.g. "Hospital Central" gives "HC". An empty or null
        /// name gives an empty string.
        /// </summary>
        public string Iniciales { get { return Varios.GetInitials(Institucion); } }

        public string FechaAbreviada { get { return Varios.GetFechaAbreviada(Fecha); } }
    }
}
